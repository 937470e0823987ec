/*
 * Keeps a rectangular grid of block cells, each with a material, health and optional authored tint
 * and maximum health, and shows each solid cell as a child object with a sprite and a box collider
 * merged into one composite terrain collider. Point damage and explosions lower cell health. Each
 * destroyed cell adds its neighbours as support seeds, and these are queued as delayed collapses.
 * FixedUpdate later resolves them, turning connected unsupported cells into falling debris bodies,
 * and then steps the optional liquid grid. Configure must run before any cell call; it enters a
 * build mode in which SetCell does not regenerate collider geometry, and Rebuild or any damage
 * call ends that mode. Snapshots capture, validate and restore cells, foundations, pending
 * collapses, debris, barrels and liquid together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.World
{
    public sealed partial class BlockWorld : MonoBehaviour
    {
        /// <summary>
        /// Once true, SealFoundations no longer derives foundations. It is set by
        /// SetFoundationAnchors, by SealFoundations itself and by restoring a snapshot that has a
        /// foundation list; Configure clears it.
        /// </summary>
        bool foundationsSealed;
        /// <summary>
        /// Blast origin and strength used by Detach to throw debris. Each queued collapse stores
        /// its own copy, and ProcessPendingCollapses puts that copy back here before resolving it.
        /// </summary>
        Vector2 collapseCenter;
        float collapseImpulse;
        /// <summary>
        /// Largest piece ResolveSupport cuts from an unsupported section while body slots remain
        /// free. Larger pieces are marked aggregate.
        /// </summary>
        public const int MaxDebrisCells=12;
        /// <summary>
        /// Soft limit on live debris bodies. Once it is reached, ResolveSupport cuts larger,
        /// aggregate pieces.
        /// </summary>
        public const int MaxPhysicalDebris=96;
        /// <summary>
        /// Live chip count. EmitChips stops at 256 and ReleaseChip lowers it, never below zero.
        /// </summary>
        int cosmeticChips;
        WorldLiquidSurface liquidSurface;
        CompositeCollider2D terrainComposite;
        /// <summary>
        /// Set whenever a cell view or collider is added or removed. FlushTerrainGeometry
        /// regenerates the composite only while this is set.
        /// </summary>
        bool terrainGeometryDirty;
        /// <summary>
        /// While true, FlushTerrainIfLive does nothing, so batches of SetCell calls regenerate the
        /// composite once, in CompleteTerrainBuild.
        /// </summary>
        bool terrainBuildInProgress;

        /// <summary>
        /// Raised with the cell coordinates and the material the cell now holds, including Empty
        /// when the cell is destroyed or detached.
        /// </summary>
        public event Action<int, int, BlockMaterial> CellChanged;
        public event Action<Vector2, float> ExplosionOccurred;
        /// <summary>
        /// Raised with the cell centre, the material before the hit, and whether the hit emptied
        /// the cell.
        /// </summary>
        public event Action<Vector2, BlockMaterial, bool> TerrainImpacted;
        public int Width { get; private set; }
        public int Height { get; private set; }
        public bool Contains(int x, int y) => x >= 0 && y >= 0 && x < Width && y < Height;
        /// <summary>
        /// Row-major index. For example, with Width 10 the cell (3,2) is at 23.
        /// </summary>
        int Index(int x, int y) => y * Width + x;
        /// <summary>
        /// Off-grid cells read as Empty, so IsSolid is false past the edges and grid borders count
        /// as exposed faces in UpdateView.
        /// </summary>
        public BlockMaterial GetMaterial(int x, int y) => Contains(x,y)?cells[Index(x,y)].material:BlockMaterial.Empty;
        public bool IsSolid(int x, int y) => GetMaterial(x,y)!=BlockMaterial.Empty;
        public float GetHealth(int x, int y) => Contains(x,y)?cells[Index(x,y)].health:0f;
        /// <summary>
        /// Maps lost health to stage 0–2. With maximum 100 and health 40, (1-0.4)*3=1.8 floors to
        /// 1. At zero health the clamp gives 2, and a zero maximum gives 0.
        /// </summary>
        public int GetDamageStage(int x,int y) { float maximum=GetMaximumHealth(x,y); return maximum<=0f?0:Mathf.Clamp(Mathf.FloorToInt((1f-GetHealth(x,y)/maximum)*3f),0,2); }

        /// <summary>
        /// Resets the world to an empty grid and enters build mode; call Rebuild or a damage method
        /// afterwards to generate collider geometry.
        /// </summary>
        public void Configure(int width, int height)
        {
            // Both sides must be in 1–2048, although the exception always names width.
            if(width<=0||height<=0||width>2048||height>2048) throw new ArgumentOutOfRangeException("width");
            // Entities, liquids and the old views are removed while the old arrays are still in
            // place, because views must be read before it is replaced.
            ClearEntities();
            ResetLiquids();
            foreach(var old in views) Remove(old);
            // Enters build mode before cells change, so the SetCell calls that follow do not each
            // regenerate the composite collider.
            BeginTerrainBuild();
            Width=width;
            Height=height;
            cells=new CellState[width*height];
            views=new GameObject[cells.Length];
            supportSeeds.Clear();
            pendingCollapses.Clear();
            foundations.Clear();
            foundationsSealed=false;
            // Ids start at 1; 0 is the "no body" answer of MovingMatterId.
            nextEntityId=1;
        }
        /// <summary>
        /// Replaces the foundation set with every bedrock cell, every solid cell in row 0, and the
        /// given anchors, then seals it so SealFoundations keeps it. A bad anchor throws before the
        /// existing set is cleared.
        /// </summary>
        public void SetFoundationAnchors(IEnumerable<Vector2Int> anchors) {
            if(anchors==null) throw new ArgumentNullException("anchors");
            var resolved=new HashSet<int>();
            // An index below Width is a row-0 cell.
            for(int i=0;i<cells.Length;i++) if(cells[i].material==BlockMaterial.Bedrock||(i<Width&&cells[i].material!=BlockMaterial.Empty)) resolved.Add(i);
            foreach(var a in anchors) { if(!Contains(a.x,a.y)||!IsSolid(a.x,a.y)) throw new ArgumentException("Foundation anchor must address actual solid matter."); resolved.Add(Index(a.x,a.y)); }
            foundations.Clear(); foreach(var i in resolved) foundations.Add(i); foundationsSealed=true;
        }
        /// <summary>
        /// A maximum health of 0 keeps the material's default; otherwise it must be 1–10000. Every
        /// tint channel must be finite and in 0–1. Health is reset to the new maximum.
        /// </summary>
        public void SetAuthoredCellProperties(int x,int y,float maximumHealth,Color tint) {
            if(!Contains(x,y)||!Finite(maximumHealth)||(maximumHealth!=0f&&(maximumHealth<1f||maximumHealth>10000f))||!SnapshotTint(tint)) throw new ArgumentException("Invalid authored cell properties.");
            // Empty cells cannot take properties, and bedrock cannot take a positive maximum
            // because damage never applies to it.
            int index=Index(x,y); CellState c=cells[index]; if(c.material==BlockMaterial.Empty) throw new ArgumentException("Empty cells do not have authored physical properties."); if(c.material==BlockMaterial.Bedrock&&maximumHealth>0f) throw new ArgumentException("Bedrock remains indestructible.");
            // Only this cell's view is updated because its exposed faces do not change. No
            // CellChanged event is raised.
            c.authoredMaxHealth=maximumHealth; c.health=maximumHealth>0f?maximumHealth:BlockMaterials.Health(c.material); c.authoredTint=tint; c.hasAuthoredTint=true; cells[index]=c; UpdateView(index);
        }
        public Color GetAuthoredTint(int x,int y) => Contains(x,y)&&cells[Index(x,y)].hasAuthoredTint?cells[Index(x,y)].authoredTint:Color.white;
        public float GetMaximumHealth(int x,int y) => Contains(x,y)&&cells[Index(x,y)].authoredMaxHealth>0f?cells[Index(x,y)].authoredMaxHealth:BlockMaterials.Health(GetMaterial(x,y));
        /// <summary>
        /// Copies the materials into a flat array in cell order; the returned flags use the same
        /// indices as cells.
        /// </summary>
        bool[] SupportedCells() { var materials=new BlockMaterial[cells.Length]; for(int i=0;i<cells.Length;i++) materials[i]=cells[i].material; return BlockSupportGraph.Supported(Width,Height,materials,foundations); }

        /// <summary>
        /// Replaces the whole cell state, so any authored tint or maximum health on that cell is
        /// lost and health returns to the material default.
        /// </summary>
        public void SetCell(int x, int y, BlockMaterial material, bool requiresSupport=false) {
            if(!Contains(x,y)) throw new ArgumentOutOfRangeException("x");
            if(!BlockMaterials.IsKnown(material)) throw new ArgumentException("Unknown MaterialId.","material");
            // Refuses to place a block that holds less water than the liquid already in that cell.
            if(Liquids!=null&&Liquids.GetUnits(x,y)>BlockMaterials.Profile(material).WaterCapacity) throw new InvalidOperationException("Drain the occupied fluid cell before inserting an impermeable block.");
            int index=Index(x,y);
            // Bedrock and Empty never require support, whatever the caller passes.
            cells[index]=new CellState{material=material,health=BlockMaterials.Health(material),requiresSupport=requiresSupport&&material!=BlockMaterial.Bedrock&&material!=BlockMaterial.Empty};
            // Bedrock and solid row-0 cells become foundations. Nothing here removes an index from
            // foundations when a cell is emptied.
            if(material==BlockMaterial.Bedrock||(y==0&&material!=BlockMaterial.Empty)) foundations.Add(index);
            // Neighbours are refreshed too, because their exposed-face mask depends on this cell.
            RefreshLocalViews(index);
            FlushTerrainIfLive();
            CellChanged?.Invoke(x,y,material);
        }

        /// <summary>
        /// Updates every view, then ends build mode and generates the composite geometry once.
        /// </summary>
        public void Rebuild() {
            for(int i=0;i<cells.Length;i++) UpdateView(i);
            CompleteTerrainBuild();
        }

        /// <summary>
        /// Creates, updates or removes the child object for one cell. Any creation or removal marks
        /// the terrain geometry dirty.
        /// </summary>
        void UpdateView(int index) {
            CellState cell=cells[index];
            if(cell.material==BlockMaterial.Empty) { if(views[index]) terrainGeometryDirty=true; Remove(views[index]); views[index]=null; return; }
            if(views[index]==null) {
                var go=new GameObject("Block "+index);
                go.transform.SetParent(transform);
                // The object sits at the cell centre, for example (3.5,2.5) for cell (3,2).
                go.transform.position=new Vector3((index%Width)+.5f,(index/Width)+.5f,0f);
                go.AddComponent<SpriteRenderer>();
                var c=go.AddComponent<BoxCollider2D>();
                // Merge makes each box part of the composite collider on this object instead of a
                // separate shape.
                c.compositeOperation=Collider2D.CompositeOperation.Merge;
                views[index]=go;
                terrainGeometryDirty=true;
            }
            int x=index%Width,y=index/Width;
            int up=IsSolid(x,y+1)?0:1;
            // Bits mark exposed sides: 1 up, 2 right, 4 down, 8 left. A cell with air only above
            // and to its left gets 1|8=9.
            int faces=up|(IsSolid(x+1,y)?0:2)|(IsSolid(x,y-1)?0:4)|(IsSolid(x-1,y)?0:8);
            // The variant (x*13+y*7)&3 lies in 0–3. For cell (2,1) it is 33&3=1.
            views[index].GetComponent<SpriteRenderer>().sprite=WorldVisuals.Tile(cell.material,GetDamageStage(x,y),false,(x*13+y*7)&3,faces);
            views[index].GetComponent<SpriteRenderer>().color=cell.hasAuthoredTint?cell.authoredTint:Color.white;
            // The collider is reset on every update and takes the contact material of the current
            // cell material.
            var coll=views[index].GetComponent<BoxCollider2D>(); coll.size=Vector2.one; coll.offset=Vector2.zero; coll.isTrigger=false; coll.sharedMaterial=BlockMaterials.ContactMaterial(cell.material);
        }
        /// <summary>
        /// Updates a cell and its four neighbours. The x checks stop index±1 from wrapping into the
        /// next or previous row.
        /// </summary>
        void RefreshLocalViews(int index) {
            UpdateView(index); int x=index%Width,y=index/Width;
            if(x>0) UpdateView(index-1); if(x+1<Width) UpdateView(index+1);
            if(y>0) UpdateView(index-Width); if(y+1<Height) UpdateView(index+Width);
        }

        /// <summary>
        /// Non-finite points and non-positive damage are ignored.
        /// </summary>
        public void DamageAt(Vector2 point,float damage) {
            if(!(Finite(damage)&&damage>0f&&Finite(point.x)&&Finite(point.y))) return;
            // Foundations are derived from the terrain as it is before the first damage.
            SealFoundations();
            collapseCenter=point;
            // Point damage has no impulse, so Detach gives debris from it zero linear and angular
            // velocity.
            collapseImpulse=0f;
            int x=Mathf.FloorToInt(point.x),y=Mathf.FloorToInt(point.y);
            if(Contains(x,y)) DamageCell(Index(x,y),damage,point,Vector2.zero);
            QueueSupport();
            CompleteTerrainBuild();
        }

        static bool Finite(float value) => !float.IsNaN(value) && !float.IsInfinity(value);

        /// <summary>
        /// Lowers one cell's health. When health reaches zero the cell is cleared, chips are
        /// emitted and all in-grid neighbours become support seeds. The caller must then call
        /// QueueSupport.
        /// </summary>
        void DamageCell(int index,float damage,Vector2 source,Vector2 impulse) {
            CellState cell=cells[index];
            // Empty and bedrock cells ignore damage.
            if(cell.material==BlockMaterial.Empty||cell.material==BlockMaterial.Bedrock) return;
            if(!Finite(damage)||damage<=0f) return;
            var material=cell.material; float previous=cell.health; cell.health-=damage;
            // Stops when subtraction leaves health unchanged, for example when a tiny amount is
            // lost to float rounding on a large health value. No event is raised then.
            if(cell.health>=previous) return;
            if(cell.health<=0f) {
                Vector2 center=new Vector2((index%Width)+.5f,(index/Width)+.5f);
                EmitChips(center,cell.material,impulse);
                cells[index]=default;
                // Neighbours are seeded whether or not they are empty; ResolveSupport skips empty
                // seeds.
                foreach(int n in Neighbors(index)) supportSeeds.Add(n);
            } else {
                cells[index]=cell;
            }
            RefreshLocalViews(index);
            CellChanged?.Invoke(index%Width,index/Width,cells[index].material);
            TerrainImpacted?.Invoke(new Vector2((index%Width)+.5f,(index/Width)+.5f),material,cells[index].material==BlockMaterial.Empty);
        }

        /// <summary>
        /// Uses one radius for terrain and actors, with no excluded target and no fixed multiplier.
        /// </summary>
        public void Explode(Vector2 center,float radius,float damage,float impulse)
            => Explode(center,radius,radius,damage,impulse,null,-1f,null);

        public void Explode(Vector2 center,float terrainRadius,float actorRadius,float damage,float impulse)
            => Explode(center,terrainRadius,actorRadius,damage,impulse,null,-1f,null);

        /// <summary>
        /// Damages terrain in a circle and actors in a circle, both scaled by linear falloff and by
        /// line-of-sight transmission. Actor damage and impulses are applied before any terrain
        /// damage.
        /// </summary>
        public void Explode(Vector2 center,float terrainRadius,float actorRadius,float damage,float impulse,IWorldDamageable ignoreTarget,float fixedSourceMultiplier=-1f,IWorldDamageable damageSource=null) {
            // A zero or invalid actor radius cancels the whole explosion, including terrain
            // damage.
            if(!Finite(actorRadius)||actorRadius<=0f) return;
            float radius=terrainRadius;
            // A terrain radius of 0 is valid and means no terrain cells are damaged.
            if(!Finite(radius)||!Finite(damage)||!Finite(impulse)||!Finite(center.x)||!Finite(center.y)||radius<0f||damage<0f||impulse<0f) return;
            SealFoundations();
            collapseCenter=center;
            collapseImpulse=impulse;
            // Terrain hits are collected first and applied after actors, so every transmission
            // value, for cells and for actors, is measured through the terrain as it was before
            // this blast.
            var damaged=new List<(int index, float amount, Vector2 impulse)>();
            if(radius>0f){
            int minY=Mathf.Max(0,Mathf.FloorToInt(center.y-radius)),maxY=Mathf.Min(Height-1,Mathf.FloorToInt(center.y+radius));
            for(int y=minY;y<=maxY;y++){
                int minX=Mathf.Max(0,Mathf.FloorToInt(center.x-radius)),maxX=Mathf.Min(Width-1,Mathf.FloorToInt(center.x+radius));
                for(int x=minX;x<=maxX;x++){
                    Vector2 offset=new Vector2(x+.5f,y+.5f)-center;
                    float distance=offset.magnitude; if(distance>radius) continue;
                    // Linear falloff. With radius 4, a cell centre 1 unit away gets 0.75 before
                    // transmission.
                    float amount=1f-distance/radius;
                    amount*=Transmission(center,center+offset);
                    // Push direction is from the blast to the cell centre, or straight up when the
                    // blast sits on the centre.
                    damaged.Add((Index(x,y),amount,offset.sqrMagnitude>.001f?offset.normalized:Vector2.up));
                }
            }
            }
            // Ends build mode and flushes pending geometry so the overlap query sees current
            // terrain colliders.
            CompleteTerrainBuild();

            var hits=Physics2D.OverlapCircleAll(center,actorRadius);
            var actors=new HashSet<IWorldDamageable>(); var bodies=new HashSet<Rigidbody2D>();
            // The explicit damage source wins; otherwise the ignored target is reported as the
            // source.
            var source=damageSource??ignoreTarget;
            // A fixed multiplier in 1–2 is used as given. Otherwise the source's own multiplier is
            // clamped to 1–2, so 3 becomes 2, and a source without one gives 1. The default of -1
            // means no fixed value.
            float fixedMultiplier=fixedSourceMultiplier>=1f&&fixedSourceMultiplier<=2f?fixedSourceMultiplier:(source is IWorldDamageSource multiplier?Mathf.Clamp(multiplier.WorldDamageMultiplier,1f,2f):1f);
            foreach(var c in hits) {
                if(!c||!c.gameObject.activeInHierarchy) continue;
                var components=c.GetComponentsInParent<MonoBehaviour>();
                // Trigger colliders are hit only when a parent component is
                // IWorldTriggerDamageable.
                if(c.isTrigger){
                    bool trigger=false;
                    foreach(var p in components) if(p is IWorldTriggerDamageable) { trigger=true; break; }
                    if(!trigger) continue;
                }
                bool excluded=false;
                // Skips any collider whose parent chain contains the ignored target.
                if(ignoreTarget!=null) foreach(var p in components) if(p==ignoreTarget) { excluded=true; break; }
                if(excluded) continue;
                bool acceptsDamage=true;
                bool acceptsImpulse=true;
                // A combat receiver that refuses this source blocks both damage and impulse.
                foreach(var p in components) {
                    if(p is IWorldCombatReceiver receiver && !receiver.AcceptsWorldDamage(source)) {
                        acceptsDamage=false;
                        acceptsImpulse=false;
                    }
                }
                // An impulse receiver's answer replaces acceptsImpulse even after a combat
                // refusal, and with several receivers the last one decides.
                foreach(var p in components) if(p is IWorldImpulseReceiver receiver) acceptsImpulse=receiver.AcceptsWorldImpulse(source);
                if(!acceptsDamage && !acceptsImpulse) continue;
                Vector2 targetCenter=c.bounds.center;
                Vector2 offset=targetCenter-center;
                // Falloff uses the collider bounds centre. Bedrock on the line makes transmission
                // 0, and the collider is skipped.
                float amount=Mathf.Clamp01(1f-offset.magnitude/actorRadius)*Transmission(center,targetCenter);
                if(amount<=0f) continue;
                Vector2 direction=(offset.sqrMagnitude>.001f?offset.normalized:Vector2.up)*impulse*amount;
                var body=c.attachedRigidbody;
                // The bodies set gives each dynamic rigidbody one impulse, even when several of
                // its colliders are hit.
                if(acceptsImpulse&&body&&body.bodyType==RigidbodyType2D.Dynamic&&bodies.Add(body)) body.AddForce(direction,ForceMode2D.Impulse);
                // The actors set damages each target once per explosion across all its colliders.
                // Combat receivers are also told the source.
                foreach(var p in components) if(acceptsDamage&&p is IWorldDamageable target&&actors.Add(target)) {
                    if(target is IWorldCombatReceiver receiver) receiver.ApplySourcedWorldDamage(damage*amount*fixedMultiplier,direction,source);
                    else target.ApplyWorldDamage(damage*amount*fixedMultiplier,direction);
                }
            }

            // The push vector for chips is the unit direction scaled by impulse and falloff.
            foreach(var item in damaged) DamageCell(item.index,damage*item.amount,center,item.impulse*impulse*item.amount);
            QueueSupport();
            CompleteTerrainBuild();
            // Reports the larger of the two radii.
            ExplosionOccurred?.Invoke(center,Mathf.Max(terrainRadius,actorRadius));
        }

        /// <summary>
        /// Returns the share of a blast reaching the target: 0 if bedrock lies between, otherwise
        /// the product of each solid cell's BlastTransmission along the line.
        /// </summary>
        float Transmission(Vector2 source,Vector2 target) {
            // Consecutive duplicate cells are deduplicated.
            float distance=Vector2.Distance(source,target);
            float transmission=1f;
            // Samples three points per unit of distance. A distance of 2 gives 6 steps and samples
            // at 1/6 to 5/6; at 1/3 or less there are no samples and the result is 1.
            int steps=Mathf.CeilToInt(distance*3f), previous=-1, targetX=Mathf.FloorToInt(target.x), targetY=Mathf.FloorToInt(target.y), sourceX=Mathf.FloorToInt(source.x), sourceY=Mathf.FloorToInt(source.y);
            for(int step=1;step<steps;step++){
                Vector2 point=Vector2.Lerp(source,target,step/(float)steps);
                int x=Mathf.FloorToInt(point.x),y=Mathf.FloorToInt(point.y);
                // The source and target cells, and off-grid points, never reduce transmission.
                if(!Contains(x,y)||x==targetX&&y==targetY||x==sourceX&&y==sourceY) continue;
                int index=Index(x,y); if(index==previous) continue; previous=index;
                var material=cells[index].material;
                if(material==BlockMaterial.Bedrock) return 0f;
                if(material!=BlockMaterial.Empty) transmission*=BlockMaterials.Profile(material).BlastTransmission;
            }
            return transmission;
        }

        /// <summary>
        /// Yields the up to four edge neighbours inside the grid. There are no diagonals, and row
        /// ends do not wrap.
        /// </summary>
        IEnumerable<int> Neighbors(int index) {
            int x=index%Width,y=index/Width;
            if(x>0) yield return index-1;
            if(x+1<Width) yield return index+1;
            if(y>0) yield return index-Width;
            if(y+1<Height) yield return index+Width;
        }

        /// <summary>
        /// Runs once. For each 4-connected solid cluster it finds the lowest row among cells that
        /// do not require support, then marks the cluster's bedrock and those bottom-row cells as
        /// foundations, adding to the existing set.
        /// </summary>
        void SealFoundations() {
            if(foundationsSealed) return;
            foundationsSealed=true;
            var visited=new HashSet<int>();
            for(int start=0;start<cells.Length;start++) {
                if(cells[start].material==BlockMaterial.Empty||!visited.Add(start)) continue;
                var queue=new Queue<int>(); var cluster=new List<int>(); queue.Enqueue(start); int bottom=int.MaxValue;
                // A cluster made only of cells that require support keeps bottom at int.MaxValue,
                // so none of its cells become foundations.
                while(queue.Count>0) { int i=queue.Dequeue(); cluster.Add(i); if(!cells[i].requiresSupport) bottom=Mathf.Min(bottom,i/Width); foreach(int n in Neighbors(i)) if(cells[n].material!=BlockMaterial.Empty&&visited.Add(n)) queue.Enqueue(n); }
                // For example, a pillar standing on empty space from y=5 to y=9 gets its y=5 cells
                // as foundations and keeps standing until damaged.
                foreach(int i in cluster) if(cells[i].material==BlockMaterial.Bedrock||(!cells[i].requiresSupport&&i/Width==bottom)) foundations.Add(i);
            }
        }

        /// <summary>
        /// Moves the current seeds into one pending collapse, together with the current blast
        /// centre and impulse, and clears them.
        /// </summary>
        void QueueSupport() {
            if(supportSeeds.Count==0) return;
            // The delay is the longest CollapseDelay among the seeds' current materials, but at
            // least 0.04 seconds.
            float delay=0.04f;
            foreach(int seed in supportSeeds) {
                var material=cells[seed].material;
                delay=Mathf.Max(delay,BlockMaterials.Profile(material).CollapseDelay);
            }
            pendingCollapses.Add(new PendingCollapseState{remaining=delay,seeds=new List<int>(supportSeeds).ToArray(),center=collapseCenter,impulse=collapseImpulse});
            supportSeeds.Clear();
        }

        /// <summary>
        /// Collapses are resolved before liquids are stepped.
        /// </summary>
        void FixedUpdate() { ProcessPendingCollapses(Time.fixedDeltaTime); ProcessLiquids(); }

        /// <summary>
        /// Public so callers can advance collapses by any positive time. Each collapse that falls
        /// due restores its blast values, feeds its seeds back in and is resolved at once.
        /// </summary>
        public void ProcessPendingCollapses(float elapsed) {
            if(!Finite(elapsed) || elapsed<=0f) return;
            // Walks backwards so RemoveAt does not skip entries.
            for(int i=pendingCollapses.Count-1;i>=0;i--){
                var pending=pendingCollapses[i]; pending.remaining-=elapsed;
                if(pending.remaining>0f) continue;
                pendingCollapses.RemoveAt(i); collapseCenter=pending.center; collapseImpulse=pending.impulse;
                // Seeds outside the current grid are dropped.
                foreach(int seed in pending.seeds) if(seed>=0&&seed<cells.Length) supportSeeds.Add(seed);
                ResolveSupport();
            }
            // Regenerates collider geometry only outside build mode.
            FlushTerrainIfLive();
        }

        /// <summary>
        /// For each seed, flood-fills the connected solid region and collects its unsupported
        /// cells. That section is cut into pieces of at most maxCells connected cells, and each
        /// piece is detached.
        /// </summary>
        void ResolveSupport() {
            // Support is computed once per call, before any detachment in it.
            bool[] supported=SupportedCells();
            var visited=new HashSet<int>();
            foreach(int seed in supportSeeds) {
                // visited is shared across seeds, so a region reached from several seeds is
                // handled once.
                if(cells[seed].material==BlockMaterial.Empty||!visited.Add(seed)) continue;
                var section=new List<int>(); var queue=new Queue<int>(); queue.Enqueue(seed);
                while(queue.Count>0) {
                    int i=queue.Dequeue();
                    if(!supported[i]) section.Add(i);
                    foreach(int n in Neighbors(i)) if(cells[n].material!=BlockMaterial.Empty && visited.Add(n)) queue.Enqueue(n);
                }
                // A fully supported region detaches nothing.
                if(section.Count==0) continue;
                debris.RemoveAll(x=>!x||!x.gameObject.activeSelf);
                // Free body slots, at least 1.
                int capacity=Mathf.Max(1,MaxPhysicalDebris-debris.Count);
                // With 90 live bodies there are 6 free slots, so a 120-cell section gives
                // ceil(20)=20 cells per piece. With 50 live bodies and 30 cells the result stays
                // at 12.
                int maxCells=Mathf.Max(MaxDebrisCells,Mathf.CeilToInt(section.Count/(float)capacity));
                // Pieces are aggregate when they exceed the normal size or when the body limit is
                // already reached.
                bool aggregate=maxCells>MaxDebrisCells || debris.Count>=MaxPhysicalDebris;
                var unassigned=new HashSet<int>(section);
                while(unassigned.Count>0) {
                    // Each piece starts from the first unassigned cell in section order.
                    int root=-1; foreach(int candidate in section) if(unassigned.Contains(candidate)) { root=candidate; break; }
                    var piece=new List<int>(); queue.Clear(); queue.Enqueue(root); unassigned.Remove(root);
                    while(queue.Count>0) {
                        int i=queue.Dequeue(); piece.Add(i);
                        // Grows only through unassigned section cells and stops adding once the
                        // piece plus its queue reaches maxCells, so every piece is edge-connected.
                        foreach(int n in Neighbors(i)) if(piece.Count+queue.Count<maxCells && unassigned.Remove(n)) queue.Enqueue(n);
                    }
                    Detach(piece,aggregate);
                }
            }
            supportSeeds.Clear();
        }

        /// <summary>
        /// Clears the given cells from the grid and creates one debris body from them, centred on
        /// their mean cell centre, with material, tint and offset per cell.
        /// </summary>
        void Detach(List<int> section,bool aggregate) {
            var offsets=new Vector2[section.Count]; var types=new BlockMaterial[section.Count]; var colors=new Color[section.Count];
            Vector2 center=Vector2.zero;
            foreach(int i in section) center+=new Vector2((i%Width)+.5f,(i/Width)+.5f);
            // The body's health is the sum of the cells' non-negative health, and its mass is the
            // sum of material masses.
            center/=section.Count; float mass=0f,health=0f;
            for(int i=0;i<section.Count;i++) {
                int index=section[i];
                offsets[i]=new Vector2((index%Width)+.5f,(index/Width)+.5f)-center;
                colors[i]=cells[index].hasAuthoredTint?cells[index].authoredTint:Color.white;
                types[i]=cells[index].material;
                // Each cell is cleared inside the loop, so later neighbour refreshes already see
                // earlier cells as empty.
                mass+=BlockMaterials.Mass(types[i]); health+=Mathf.Max(0f,cells[index].health);
                cells[index]=default;
                RefreshLocalViews(index);
                CellChanged?.Invoke(index%Width,index/Width,BlockMaterial.Empty);
            }
            debris.RemoveAll(x=>!x||!x.gameObject.activeSelf);
            // Throws the body away from the blast centre. If the two points coincide, the
            // normalized vector is zero and the body gets no velocity.
            Vector2 direction=(center-collapseCenter).normalized;
            // Speed is impulse divided by mass (at least 1), capped at 12. Impulse 30 with mass 2
            // gives 15, capped to 12.
            Vector2 linear=direction*Mathf.Min(12f,collapseImpulse/Mathf.Max(1f,mass));
            // Spin follows the horizontal push, impulse times 3, clamped to ±60.
            CreateDebris(new DebrisState{id=nextEntityId++,position=center,velocity=linear,angularVelocity=Mathf.Clamp(direction.x*collapseImpulse*3f,-60f,60f),health=health,offsets=offsets,materials=types,tints=colors,aggregate=aggregate});
        }

        /// <summary>
        /// Only in play mode. Spawns up to three small chips, but no more while 256 are alive.
        /// </summary>
        internal void EmitChips(Vector2 point,BlockMaterial material,Vector2 impulse) {
            if(!Application.isPlaying) return;
            for(int i=0;i<3 && cosmeticChips<256;i++) {
                var go=new GameObject("Cosmetic chip"); go.transform.SetParent(transform); go.transform.position=point;
                go.transform.localScale=Vector3.one*.13f; go.AddComponent<SpriteRenderer>().sprite=WorldVisuals.Tile(material,0,false,0,0);
                // Base velocities are (-2,4), (0,4) and (2,4), plus 30% of the impulse.
                cosmeticChips++; go.AddComponent<CosmeticChip>().Initialize(this,new Vector2(i-1,2f)*2f+impulse*.3f,material,i);
            }
        }
        internal void ReleaseChip() => cosmeticChips=Mathf.Max(0,cosmeticChips-1);

        /// <summary>Detaches one solid terrain cell as a physical body using its authored tint.</summary>
        public WorldDebris DetachCellAsDebris(int x,int y) {
            // Off-grid, empty and bedrock cells yield null.
            if(!Contains(x,y) || GetMaterial(x,y)==BlockMaterial.Empty || GetMaterial(x,y)==BlockMaterial.Bedrock) return null;
            // The cell is copied first because SetCell replaces it, authored values included.
            var cell=cells[Index(x,y)];
            SetCell(x,y,BlockMaterial.Empty);
            CompleteTerrainBuild();
            // Authored cells keep their current health, and all others get 40. The body starts
            // with one cell at its centre, moving down.
            var state=new DebrisState{id=nextEntityId++,position=new Vector2(x+.5f,y+.5f),health=cell.authoredMaxHealth>0f?cell.health:40f,tints=new[]{cell.hasAuthoredTint?cell.authoredTint:Color.white},offsets=new[]{Vector2.zero},materials=new[]{cell.material},velocity=Vector2.down};
            return CreateDebris(state);
        }
        /// <summary>
        /// Every body created here is tracked in debris for limits, lookup and snapshots.
        /// </summary>
        WorldDebris CreateDebris(DebrisState state) {
            var go=new GameObject("Falling section "+state.id); go.transform.SetParent(transform);
            var item=go.AddComponent<WorldDebris>(); item.Initialize(this,state); debris.Add(item); return item;
        }
        /// <summary>
        /// Adds the barrel once, but draws a new id on every call.
        /// </summary>
        internal int RegisterBarrel(ExplosiveBarrel barrel) { if(!barrels.Contains(barrel)) barrels.Add(barrel); return nextEntityId++; }

        /// <summary>
        /// Foundations are sealed first, so a snapshot always carries a full foundation list. Dead
        /// bodies and barrels are pruned before capture.
        /// </summary>
        public WorldSnapshot CaptureSnapshot() {
            SealFoundations();
            debris.RemoveAll(x=>!x||!x.gameObject.activeSelf);
            barrels.RemoveAll(x=>!x||!x.gameObject.activeSelf);
            return new WorldSnapshot{width=Width,height=Height,nextEntityId=nextEntityId,cells=(CellState[])cells.Clone(),
                pendingCollapses=pendingCollapses.ConvertAll(x=>x.Clone()).ToArray(),foundations=new List<int>(foundations).ToArray(),debris=debris.ConvertAll(x=>x.Capture()).ToArray(),barrels=barrels.ConvertAll(x=>x.Capture()).ToArray(),liquid=Liquids?.Capture()};
        }

        /// <summary>
        /// Throws ArgumentException on any invalid part. It may also alter the snapshot: an empty
        /// liquid record becomes null and empty debris tint arrays become null.
        /// </summary>
        public static void ValidateSnapshot(WorldSnapshot snapshot) {
            // The long product keeps a large width times height from overflowing int.
            if(snapshot==null||snapshot.width<=0||snapshot.height<=0||snapshot.cells==null||snapshot.cells.Length!=(long)snapshot.width*snapshot.height) throw new ArgumentException("Invalid world snapshot","snapshot");
            NormalizeAbsentLiquid(snapshot);
            ValidateEntitySnapshot(snapshot);
            // Cell health must be 0–100000. An authored maximum must be 0 or 1–10000, and positive
            // only for non-bedrock cells; authored tints must be in 0–1.
            foreach(var cell in snapshot.cells) if(!BlockMaterials.IsKnown(cell.material)||!Finite(cell.health)||cell.health<0f||cell.health>100000f||!Finite(cell.authoredMaxHealth)||cell.authoredMaxHealth<0f||cell.authoredMaxHealth>10000f||(cell.authoredMaxHealth>0f&&cell.authoredMaxHealth<1f)||(cell.material==BlockMaterial.Bedrock&&cell.authoredMaxHealth>0f)||(cell.hasAuthoredTint&&!SnapshotTint(cell.authoredTint))) throw new ArgumentException("Invalid persistent cell material/properties.","snapshot");
            if(snapshot.liquid!=null) {
                if(snapshot.liquid.Width!=snapshot.width||snapshot.liquid.Height!=snapshot.height) throw new ArgumentException("Liquid and terrain dimensions differ.","snapshot");
                if(snapshot.liquid.Cursor<0||snapshot.liquid.Step<0) throw new ArgumentException("Invalid liquid simulation clock.","snapshot");
                // Saved liquid may not exceed what the saved material in its cell can hold.
                foreach(var record in snapshot.liquid.Cells??Array.Empty<LiquidCellState>()) if(record.Index<0||record.Index>=snapshot.cells.Length||record.Units>BlockMaterials.Profile(snapshot.cells[record.Index].material).WaterCapacity) throw new ArgumentException("Liquid volume overlaps impermeable saved terrain.","snapshot");
                // Rebuilds a grid from the saved liquid using saved-terrain capacities; the result
                // is not kept.
                DiscreteLiquidGrid.Restore(snapshot.liquid,(x,y)=>BlockMaterials.Profile(snapshot.cells[y*snapshot.width+x].material).WaterCapacity);
            }
        }

        /// <summary>
        /// Replaces the whole world with the snapshot. Validation runs before any state changes, so
        /// a rejected snapshot leaves the world as it was.
        /// </summary>
        public void RestoreSnapshot(WorldSnapshot snapshot) {
            // The saved limits (width up to 1024, height up to 512) are tighter than Configure's
            // 2048.
            ValidateSnapshot(snapshot);
            Configure(snapshot.width,snapshot.height);
            cells=(CellState[])snapshot.cells.Clone();
            // A present foundation list, even an empty one, is sealed as is. Without one,
            // SealFoundations derives foundations on the next damage or capture.
            if(snapshot.foundations!=null){foreach(int i in snapshot.foundations)if(i>=0&&i<cells.Length)foundations.Add(i);foundationsSealed=true;}
            if(snapshot.pendingCollapses!=null) foreach(var pending in snapshot.pendingCollapses) pendingCollapses.Add(pending.Clone());
            Rebuild();
            if(snapshot.debris!=null) foreach(var item in snapshot.debris) CreateDebris(item);
            if(snapshot.barrels!=null) foreach(var saved in snapshot.barrels) { var go=new GameObject("Barrel "+saved.id); go.transform.SetParent(transform); go.AddComponent<ExplosiveBarrel>().Restore(this,saved); }
            // Set after entities are recreated, so any ids drawn while restoring them do not shift
            // the saved counter.
            nextEntityId=snapshot.nextEntityId;
            // Syncs the new transforms with physics before restored liquid capacities are computed
            // from overlap queries.
            Physics2D.SyncTransforms();
            RestoreLiquids(snapshot.liquid);
        }

        void OnDestroy() { ClearEntities(); }
        void ClearEntities() {
            // Destroys all tracked bodies and barrels and any chip objects under this world.
            foreach(var item in debris) if(item) Remove(item.gameObject); debris.Clear();
            foreach(var barrel in barrels) if(barrel) Remove(barrel.gameObject); barrels.Clear();
            foreach(var chip in GetComponentsInChildren<CosmeticChip>()) Remove(chip.gameObject);
        }
        /// <summary>
        /// Deactivating first makes the object count as dead in every activeSelf check at once,
        /// because Destroy is deferred. DestroyImmediate is used outside play mode.
        /// </summary>
        internal static void Remove(GameObject go) { if(!go) return; go.SetActive(false); if(Application.isPlaying) Destroy(go); else DestroyImmediate(go); }

        /// <summary>
        /// Null until ConfigureLiquids or a snapshot with liquid sets it; Configure clears it.
        /// </summary>
        public DiscreteLiquidGrid Liquids { get; private set; }

        public void ConfigureLiquids(
            IEnumerable<LiquidReservoirDefinition> reservoirs=null,
            IEnumerable<LiquidSourceDefinition> sources=null,
            IEnumerable<LiquidDrainDefinition> drains=null,
            LiquidSimulationBudget budget=null)
        {
            // LiquidCellCapacity is passed so the grid asks this world what each cell can hold.
            Liquids=new DiscreteLiquidGrid(Width,Height,LiquidCellCapacity,reservoirs,sources,drains,budget);
            RefreshLiquidSurface();
        }

        /// <summary>
        /// A cell holds its material's water capacity unless a non-trigger collider at its centre
        /// belongs to an IWorldLiquidObstacle that blocks liquid. Off-grid cells hold 0.
        /// </summary>
        int LiquidCellCapacity(int x,int y) {
            if(!Contains(x,y)) return 0;
            var material=GetMaterial(x,y);
            int materialCapacity=BlockMaterials.Profile(material).WaterCapacity;
            // Outside play mode, physics is not queried.
            if(materialCapacity==0||!Application.isPlaying) return materialCapacity;
            // Results go into the fixed 32-slot buffer.
            int hits=Physics2D.OverlapPoint(new Vector2(x+.5f,y+.5f),new ContactFilter2D{useTriggers=false},liquidObstacleHits);
            if(hits>=liquidObstacleHits.Length) return 0; // Count overflow is conservative rather than silently missing an obstacle.
            for(int i=0;i<hits;i++) {
                var hit=liquidObstacleHits[i]; if(!hit||hit.isTrigger) continue;
                foreach(var behaviour in hit.GetComponentsInParent<MonoBehaviour>())
                    if(behaviour is IWorldLiquidObstacle obstacle&&obstacle.BlocksLiquid) return 0;
            }
            return materialCapacity;
        }

        /// <summary>
        /// Advances the liquid grid one step, then redraws the surface and, in play mode, applies
        /// surface contacts for one fixed step.
        /// </summary>
        public void ProcessLiquids() {
            if(Liquids==null) return;
            Liquids.Step();
            RefreshLiquidSurface();
            if(Application.isPlaying&&liquidSurface) liquidSurface.ApplyContacts(Time.fixedDeltaTime);
        }
        /// <summary>
        /// Drops the grid and destroys the shared surface object.
        /// </summary>
        void ResetLiquids() { Liquids=null; if(liquidSurface) Remove(liquidSurface.gameObject); liquidSurface=null; }
        void RestoreLiquids(LiquidSnapshot snapshot) {
            // A null snapshot means the world has no liquid.
            if(snapshot==null){ResetLiquids();return;}
            if(snapshot.Width!=Width||snapshot.Height!=Height) throw new ArgumentException("Liquid and terrain snapshot dimensions differ.");
            Liquids=DiscreteLiquidGrid.Restore(snapshot,LiquidCellCapacity);
            RefreshLiquidSurface();
        }
        /// <summary>
        /// Creates the single shared surface object on first use, then refreshes it.
        /// </summary>
        void RefreshLiquidSurface() {
            if(Liquids==null) return;
            if(!liquidSurface) {
                var go=new GameObject("Shared discrete water volume");
                go.transform.SetParent(transform,false);
                liquidSurface=go.AddComponent<WorldLiquidSurface>();
                liquidSurface.Initialize(this);
            }
            liquidSurface.Refresh();
        }

        /// <summary>
        /// Prunes dead bodies before counting.
        /// </summary>
        public int ActiveMatterBodies { get { debris.RemoveAll(x=>!x||!x.gameObject.activeSelf); return debris.Count; } }
        public int MovingMatterChunkLimit(int connectedCells) => MovingMatterPolicy.ChunkLimit(connectedCells,ActiveMatterBodies);
        /// <summary>
        /// Validates the given state, then spawns a copy with its own arrays and a new id; the id
        /// in the given state is ignored.
        /// </summary>
        public WorldDebris SpawnMovingMatter(DebrisState state) {
            MovingMatterPolicy.Validate(state);
            // The body is forced aggregate when it has more than 12 cells or the body limit is
            // reached.
            var material=new DebrisState {
                id=nextEntityId++,position=state.position,velocity=state.velocity,rotation=state.rotation,angularVelocity=state.angularVelocity,health=state.health,
                offsets=(Vector2[])state.offsets.Clone(),materials=(BlockMaterial[])state.materials.Clone(),tints=state.tints==null?null:(Color[])state.tints.Clone(),
                aggregate=state.aggregate || state.offsets.Length>MaxDebrisCells || ActiveMatterBodies>=MaxPhysicalDebris
            };
            return CreateDebris(material);
        }
        /// <summary>
        /// Searches live tracked bodies by captured id; ids of 0 or below find nothing.
        /// </summary>
        public WorldDebris FindMovingMatter(int id) {
            if(id<=0) return null;
            foreach(var item in debris) if(item&&item.gameObject.activeSelf&&item.Capture().id==id) return item;
            return null;
        }
        /// <summary>
        /// Returns 0 for null, inactive or untracked bodies.
        /// </summary>
        public int MovingMatterId(WorldDebris piece) => piece&&piece.gameObject.activeSelf&&debris.Contains(piece)?piece.Capture().id:0;

        /// <summary>
        /// Treats a liquid record that has zero size, zero counters, no cells, sources or drains,
        /// and a null, all-zero or listed default budget as no liquid, and sets it to null.
        /// </summary>
        static void NormalizeAbsentLiquid(WorldSnapshot snapshot) {
            var liquid=snapshot.liquid; if(liquid==null) return;
            var budget=liquid.Budget;
            bool defaultBudget=budget==null||(budget.MaxTotalUnits==0&&budget.MaxActiveCells==0&&budget.MaxReservoirs==0&&budget.MaxSources==0&&budget.MaxDrains==0&&budget.MaxWorkPerStep==0)||(
                budget.MaxTotalUnits==65536&&
                budget.MaxActiveCells==4096&&
                budget.MaxReservoirs==32&&
                budget.MaxSources==32&&
                budget.MaxDrains==32&&
                budget.MaxWorkPerStep==4096);
            if(liquid.Width==0&&liquid.Height==0&&liquid.Cursor==0&&liquid.Step==0&&liquid.InitialUnits==0&&liquid.InjectedUnits==0&&liquid.DrainedUnits==0&&defaultBudget&&(liquid.Cells==null||liquid.Cells.Length==0)&&(liquid.Sources==null||liquid.Sources.Length==0)&&(liquid.Drains==null||liquid.Drains.Length==0)) snapshot.liquid=null;
        }

        /// <summary>
        /// Positions may lie up to 512 units outside the grid on each side.
        /// </summary>
        static bool SnapshotPoint(Vector2 p,int width,int height) => float.IsFinite(p.x)&&float.IsFinite(p.y)&&p.x>=-512f&&p.x<=width+512f&&p.y>=-512f&&p.y<=height+512f;
        static bool SnapshotValue(float value,float min,float max) => float.IsFinite(value)&&value>=min&&value<=max;
        static bool SnapshotTint(Color c) => SnapshotValue(c.r,0f,1f)&&SnapshotValue(c.g,0f,1f)&&SnapshotValue(c.b,0f,1f)&&SnapshotValue(c.a,0f,1f);
        /// <summary>
        /// Checks grid limits, unique in-range foundations, entity counts, pending collapses, and
        /// debris and barrels, whose ids must all be unique together and below nextEntityId.
        /// </summary>
        static void ValidateEntitySnapshot(WorldSnapshot s) {
            if(s.width>1024||s.height>512||s.nextEntityId<1) throw new ArgumentException("Unsupported bounded world snapshot.");
            var foundations=new HashSet<int>();
            foreach(int index in s.foundations??Array.Empty<int>()) if(index<0||index>=s.cells.Length||!foundations.Add(index)) throw new ArgumentException("Invalid finite foundation identity.");
            if((s.pendingCollapses?.Length??0)>4096||(s.debris?.Length??0)>4096||(s.barrels?.Length??0)>2048) throw new ArgumentException("Persistent physical entity budget exceeded.");
            foreach(var pending in s.pendingCollapses??Array.Empty<PendingCollapseState>()) {
                // Collapse delay must be 0–60 and impulse 0–100000; seeds may not outnumber cells.
                if(pending==null||pending.seeds==null||pending.seeds.Length>s.cells.Length||!SnapshotValue(pending.remaining,0f,60f)||!SnapshotValue(pending.impulse,0f,100000f)||!SnapshotPoint(pending.center,s.width,s.height)) throw new ArgumentException("Invalid pending physical collapse.");
                foreach(int index in pending.seeds) if(index<0||index>=s.cells.Length) throw new ArgumentException("Invalid physical collapse seed.");
            }
            var ids=new HashSet<int>();
            foreach(var item in s.debris??Array.Empty<DebrisState>()) {
                // Velocity is limited to a speed of 1000, and a body needs 1–65536 cells with one
                // material per cell offset.
                if(item==null||item.id<1||item.id>=s.nextEntityId||!ids.Add(item.id)||!SnapshotPoint(item.position,s.width,s.height)||!float.IsFinite(item.velocity.x)||!float.IsFinite(item.velocity.y)||item.velocity.sqrMagnitude>1000000f||!float.IsFinite(item.rotation)||!SnapshotValue(item.angularVelocity,-100000f,100000f)||!SnapshotValue(item.health,0f,100000f)||item.offsets==null||item.offsets.Length<1||item.offsets.Length>65536||item.materials==null||item.materials.Length!=item.offsets.Length) throw new ArgumentException("Invalid shared world debris.");
                // An empty tint array is treated as no tints.
                if(item.tints!=null&&item.tints.Length==0) item.tints=null;
                if(item.tints!=null&&item.tints.Length!=item.offsets.Length) throw new ArgumentException("Invalid shared debris palette.");
                var unique=new HashSet<Vector2>();
                for(int i=0;i<item.offsets.Length;i++) if(!float.IsFinite(item.offsets[i].x)||!float.IsFinite(item.offsets[i].y)||Mathf.Abs(item.offsets[i].x)>s.width+256||Mathf.Abs(item.offsets[i].y)>s.height+128||!unique.Add(item.offsets[i])||!BlockMaterials.IsKnown(item.materials[i])||item.materials[i]==BlockMaterial.Empty||item.materials[i]==BlockMaterial.Bedrock||(item.tints!=null&&!SnapshotTint(item.tints[i]))) throw new ArgumentException("Invalid shared debris cell.");
            }
            // Armed barrels may have health down to -100000; unarmed ones need 0 or more.
            foreach(var item in s.barrels??Array.Empty<BarrelState>()) if(item==null||item.id<1||item.id>=s.nextEntityId||!ids.Add(item.id)||!SnapshotPoint(item.position,s.width,s.height)||!float.IsFinite(item.velocity.x)||!float.IsFinite(item.velocity.y)||item.velocity.sqrMagnitude>1000000f||!float.IsFinite(item.rotation)||!SnapshotValue(item.angularVelocity,-100000f,100000f)||!SnapshotValue(item.health,item.armed?-100000f:0f,100000f)||!SnapshotValue(item.radius,0f,100f)||!SnapshotValue(item.actorRadius,0f,100f)||!SnapshotValue(item.damage,0f,100000f)||!SnapshotValue(item.impulse,0f,100000f)||!SnapshotValue(item.fuse,0f,60f)||!SnapshotValue(item.remainingFuse,0f,60f)) throw new ArgumentException("Invalid shared explosive body.");
        }

        /// <summary>
        /// On first use, adds a static body and a composite collider with manual generation, so the
        /// geometry changes only when FlushTerrainGeometry runs. Then it enters build mode and
        /// regenerates once.
        /// </summary>
        void BeginTerrainBuild() {
            if(!terrainComposite) {
                var body=GetComponent<Rigidbody2D>();if(!body)body=gameObject.AddComponent<Rigidbody2D>();
                body.bodyType=RigidbodyType2D.Static;
                terrainComposite=GetComponent<CompositeCollider2D>();if(!terrainComposite)terrainComposite=gameObject.AddComponent<CompositeCollider2D>();
                terrainComposite.geometryType=CompositeCollider2D.GeometryType.Polygons;
                terrainComposite.generationType=CompositeCollider2D.GenerationType.Manual;
                terrainComposite.vertexDistance=.001f;terrainComposite.offsetDistance=.001f;
            }
            terrainBuildInProgress=true;terrainGeometryDirty=true;FlushTerrainGeometry();
        }
        void FlushTerrainIfLive(){if(!terrainBuildInProgress)FlushTerrainGeometry();}
        void CompleteTerrainBuild(){terrainBuildInProgress=false;FlushTerrainGeometry();}
        /// <summary>
        /// Regenerates only when dirty. Syncing before makes newly placed boxes count, and syncing
        /// after lets queries see the new shape.
        /// </summary>
        void FlushTerrainGeometry() {
            if(!terrainGeometryDirty||!terrainComposite)return;
            Physics2D.SyncTransforms();terrainComposite.GenerateGeometry();Physics2D.SyncTransforms();
            terrainGeometryDirty=false;
        }

        CellState[] cells=Array.Empty<CellState>();
        GameObject[] views=Array.Empty<GameObject>();
        readonly List<WorldDebris> debris=new List<WorldDebris>();
        readonly List<ExplosiveBarrel> barrels=new List<ExplosiveBarrel>();
        /// <summary>
        /// Cells to check for lost support on the next QueueSupport; ResolveSupport clears it.
        /// </summary>
        readonly HashSet<int> supportSeeds=new HashSet<int>();
        int nextEntityId=1;
        /// <summary>
        /// Cell indices treated as supported ground by BlockSupportGraph.
        /// </summary>
        readonly HashSet<int> foundations=new HashSet<int>();
        readonly List<PendingCollapseState> pendingCollapses=new List<PendingCollapseState>();
        /// <summary>
        /// Reused buffer for LiquidCellCapacity's overlap query; a full buffer counts as blocked.
        /// </summary>
        readonly Collider2D[] liquidObstacleHits=new Collider2D[32];
    }
}
