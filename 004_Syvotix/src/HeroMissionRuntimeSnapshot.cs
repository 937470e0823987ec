/*
 * Holds a serializable snapshot of a mission's runtime state and decides whether it can be
 * restored for a given run and world size. Valid first normalizes some optional nested data in
 * place. It then checks run identity, map key, world shape, and each section's counts, ranges,
 * enum values and unique ids. Next it runs a reflection scan with one shared step budget over
 * several sections, and finally hands the snapshot to the owner contract check. Every numeric
 * helper applies one rule: the value must be finite and lie within inclusive bounds.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    /// <summary>Versioned runtime sections above the existing world/run snapshot.</summary>
    [Serializable]
    public sealed class HeroMissionRuntimeSnapshot
    {
        public int MapIndex;
        public int ActiveCheckpoint;
        public int Kills;
        public string MapKey;
        public string RunId;
        public string GeometryVersion;
        public string GeometryFingerprint;
        public bool BossDead;
        public bool PortalClosed;
        public Vector2 Spawn;
        public WorldSnapshot World;
        public AlphaBossSnapshot Boss;
        public bool HasBoss;
        public float BossHealth;

        /// <summary>
        /// Valid accepts only versions 1 and 2, and the version is passed to each enemy's
        /// portal-state check.
        /// </summary>
        public int Version=1;

        /// <summary>
        /// These arrays default to empty, so a fresh snapshot has no null sections; Valid still
        /// rejects any section set to null.
        /// </summary>
        public CampaignElevatorState[] Lifts=Array.Empty<CampaignElevatorState>();
        public CampaignTransportState[] Transports=Array.Empty<CampaignTransportState>();
        public CampaignPlatformState[] Platforms=Array.Empty<CampaignPlatformState>();
        public HeroMissionActorState[] Heroes=Array.Empty<HeroMissionActorState>();
        public int[] DeadSlots=Array.Empty<int>();
        /// <summary>
        /// Valid requires exactly four entries, each between 0 and 60.
        /// </summary>
        public float[] ReviveRemaining=new float[4];
        public HeroMissionEnemyState[] Enemies=Array.Empty<HeroMissionEnemyState>();
        public CivilianPilotSnapshot[] Npcs=Array.Empty<CivilianPilotSnapshot>();
        public WeaponPickupSnapshot[] Weapons=Array.Empty<WeaponPickupSnapshot>();
        public HeroMissionEquipmentState[] Equipment=Array.Empty<HeroMissionEquipmentState>();
        public MapHazardState[] Hazards=Array.Empty<MapHazardState>();
        public float[] Bushes=Array.Empty<float>();
        public Vector2[] Underground=Array.Empty<Vector2>();
        public AlphaCableTrapSnapshot[] Cables=Array.Empty<AlphaCableTrapSnapshot>();

        /// <summary>
        /// The normalization below mutates this snapshot even when the method returns false. The
        /// run must match by level index and campaign run id. The world must have exactly the given
        /// width and height.
        /// </summary>
        public bool Valid(MvpRunState run,int width,int height)
        {
            // Scrub transient containers before validation so they can never leak
            // into a persisted save.
            if(!HasBoss)Boss=null;
            // Empty brains are dropped, and so are empty tactical parts, so that later validation
            // sees null rather than an empty container.
            if(Enemies!=null)
                foreach(var enemy in Enemies)
                    if(enemy?.Brain!=null){
                        if(enemy.Brain.IsEmpty())enemy.Brain=null;
                        else if(enemy.Brain.Tactical!=null&&enemy.Brain.Tactical.IsEmpty())enemy.Brain.Tactical=null;
                    }
            // A debris entry with id 0 and no offsets is cleared. A nonzero id or any offset keeps
            // it as it is.
            if(Hazards!=null)
                foreach(var hazard in Hazards)
                    if(hazard?.Debris!=null&&hazard.Debris.id==0){
                        if(hazard.Debris.offsets==null||hazard.Debris.offsets.Length==0)hazard.Debris=null;
                    }
            // Empty occupant strings become null, so an empty seat is stored in only one form.
            if(Equipment!=null) foreach(var item in Equipment)
                if(item?.State?.Occupants!=null) for(int slot=0;slot<item.State.Occupants.Length;slot++)
                    if(string.IsNullOrEmpty(item.State.Occupants[slot]))item.State.Occupants[slot]=null;
            // MapKey is derived from MapIndex in groups of three. For example, MapIndex 4 gives
            // 4/3+1 = 2 and 4%3+1 = 2, so the key must be "R02.02". Hero slots must be distinct,
            // below the run's player count and absent from DeadSlots. Enemy, NPC, weapon,
            // equipment-definition and cable ids must each be unique within their section.
            if(run==null||(Version!=1&&Version!=2)||MapIndex!=run.LevelIndex||RunId!=run.CampaignRunId||
               MapKey!="R"+(MapIndex/3+1).ToString("00")+"."+(MapIndex%3+1).ToString("00")||World==null||World.width!=width||World.height!=height||!ValidWorld(World)||
               !Point(Spawn,width,height)||Kills<0||Kills>100000||ActiveCheckpoint<-1||ActiveCheckpoint>256||
               run.MapGeometryVersion=="alpha-geography-1"&&(GeometryVersion!=run.MapGeometryVersion||string.IsNullOrEmpty(GeometryFingerprint))||
               Heroes==null||Heroes.Length>4||Heroes.Any(h=>h==null||h.Slot<0||h.Slot>=run.PlayerCount||!MvpRunState.SupportedHero(h.HeroId)||!run.IsAvailable(h.HeroId)||
                  !Point(h.Position,width,height)||!Velocity(h.Velocity)||!Positive(h.Health,10000f)||h.Native==null||!h.Native.Valid()||h.Charges==null||h.Charges.Length!=26||
                  h.Charges.Any(c=>c<0||c>3)||h.Armor==null||h.Armor.Length!=26||h.Armor.Any(c=>c<-1||c>10000))||
               Heroes.Select(h=>h.Slot).Distinct().Count()!=Heroes.Length||
               DeadSlots==null||DeadSlots.Length>4||DeadSlots.Any(s=>s<0||s>=run.PlayerCount)||
               DeadSlots.Distinct().Count()!=DeadSlots.Length||Heroes.Any(h=>DeadSlots.Contains(h.Slot))||
               ReviveRemaining==null||ReviveRemaining.Length!=4||ReviveRemaining.Any(t=>!Range(t,0,60))||
               Enemies==null||Enemies.Length>256||Enemies.Any(e=>e==null||!Id(e.Id)||!Enum.IsDefined(typeof(EnemyArchetype),e.Archetype)||
                  !Point(e.Position,width,height)||!Velocity(e.Velocity)||!Positive(e.Health,1e5f)||!Range(e.Armor,0,1e5f)||e.PortalPoint<-1||e.PortalPoint>32||
                  !e.PortalStateValid060(Version,width,height)||
                  (e.Brain!=null&&(!e.Brain.IsValid()||e.Brain.CatalogId!=e.CatalogId)))||
               Enemies.Select(e=>e.Id).Distinct().Count()!=Enemies.Length||
               Npcs==null||Npcs.Length>64||Npcs.Any(n=>n==null||!Id(n.Id)||!Point(n.Position,width,height)||!Velocity(n.Velocity)||
                  !Positive(n.Health,1e5f)||n.Style<0||n.Style>10000||n.AlphaSupplies<0||n.AlphaSupplies>10000)||
               Npcs.Select(n=>n.Id).Distinct().Count()!=Npcs.Length||
               Weapons==null||Weapons.Length>256||Weapons.Any(w=>w==null||!Id(w.Id)||!Enum.IsDefined(typeof(PickupWeaponKind),w.Kind)||
                  !Point(w.Position,width,height)||!Velocity(w.Velocity)||w.Magazine<0||w.Magazine>256||w.Reserve<0||w.Reserve>10000||!Range(w.ReloadRemaining,0,60)||
                  !Range(w.ShotRemaining,0,60)||(w.OwnerId!=null&&w.OwnerId.Length>160))||
               Weapons.Select(w=>w.Id).Distinct().Count()!=Weapons.Length||
               Equipment==null||Equipment.Length>64||
               Equipment.Any(e=>e==null||e.Definition==null||!Id(e.Definition.Id)||!Enum.IsDefined(typeof(SharedEquipmentKind),e.Definition.Kind)||e.State==null||!e.State.Valid()||e.State.DefinitionId!=e.Definition.Id)||Equipment.Select(e=>e.Definition.Id).Distinct().Count()!=Equipment.Length||
               Hazards==null||Hazards.Length>256||Hazards.Any(h=>h==null)||Bushes==null||Bushes.Length>512||Bushes.Any(h=>!Range(h,0,10000))||
               Underground==null||Underground.Length>256||
               Cables==null||Cables.Length>256||Cables.Any(c=>c==null||!Id(c.Id)||!Range(c.ArmRemaining,0,60)||!Range(c.ExpiryRemaining,0,60)))return false;
            // Cheap bounded pre-scan of the remaining numeric fields.
            int budget=300000;
            // One budget of 300000 is shared across all scanned sections, so a large NPC list
            // leaves fewer steps for hazards, underground points, cables and the boss. The boss
            // and its health are checked only when HasBoss is set.
            if(!(FiniteFields(Npcs,0,ref budget)&&FiniteFields(Hazards,0,ref budget)&&
                 FiniteFields(Underground,0,ref budget)&&FiniteFields(Cables,0,ref budget))||
               HasBoss&&(Boss==null||!Positive(BossHealth,100000f)||!FiniteFields(Boss,0,ref budget)))
                return false;
            // This final check runs only after every structural and numeric check above has
            // passed.
            return HeroMissionOwnerContract060.Valid(this);
        }

        /// <summary>
        /// Only ArgumentException from the block-world validator is turned into false. Any other
        /// exception propagates to the caller.
        /// </summary>
        private static bool ValidWorld(WorldSnapshot world)
        {
            try { BlockWorld.ValidateSnapshot(world); }
            catch(ArgumentException) { return false; }
            // The bounds are a width of 16 to 1024 and a height of 8 to 512. The cell count must
            // equal width times height, computed as a long to avoid int overflow. Each foundation
            // index must point inside the cells.
            if(world.width<16||world.width>1024||world.height<8||world.height>512||world.nextEntityId<1||
               world.cells==null||world.cells.Length!=(long)world.width*world.height||
               world.foundations==null||world.foundations.Length>world.cells.Length||world.foundations.Any(i=>i<0||i>=world.cells.Length)||
               world.pendingCollapses==null||world.pendingCollapses.Length>4096||
               world.debris==null||world.debris.Length>4096||
               world.barrels==null||world.barrels.Length>2048)return false;
            // Cells with sane dimensions can still carry NaN/Infinity data, so reject precisely.
            foreach(var cell in world.cells)
                if(!Enum.IsDefined(typeof(BlockMaterial),cell.material)||!Range(cell.health,0,1e5f)||
                   !Range(cell.authoredMaxHealth,0,1e5f)||!ColorValid(cell.authoredTint))return false;
            // Each pending collapse needs non-null, in-range seed indices, a remaining time of 0
            // to 60, and a center inside the padded world area.
            foreach(var pending in world.pendingCollapses)
                if(pending==null||pending.seeds==null||pending.seeds.Length>world.cells.Length||
                   pending.seeds.Any(i=>i<0||i>=world.cells.Length)||!Range(pending.remaining,0,60)||
                   !Range(pending.impulse,0,1e5f)||!Point(pending.center,world.width,world.height))return false;
            foreach(var debris in world.debris)
                if(!Debris(debris,world.width,world.height))return false;
            // An armed barrel may hold health down to -1e5, while an unarmed barrel needs health
            // of zero or more.
            foreach(var barrel in world.barrels)
                if(barrel==null||barrel.id<1||!Point(barrel.position,world.width,world.height)||!Velocity(barrel.velocity)||
                   !Range(barrel.health,barrel.armed?-1e5f:0,1e5f)||
                   !float.IsFinite(barrel.rotation)||
                   !Range(barrel.angularVelocity,-1e5f,1e5f)||!Range(barrel.radius,0,100)||!Range(barrel.actorRadius,0,100)||
                   !Range(barrel.damage,0,1e5f)||!Range(barrel.impulse,0,1e5f)||!Range(barrel.fuse,0,60)||!Range(barrel.remainingFuse,0,60))return false;
            // Debris and barrel ids share one id space. For example, with nextEntityId 5, the ids
            // {1, 2, 4} pass, while a duplicate id or an id of 5 fails.
            int[] identities=world.debris.Select(d=>d.id).Concat(world.barrels.Select(b=>b.id)).ToArray();
            return identities.Distinct().Count()==identities.Length&&identities.All(id=>id<world.nextEntityId);
        }
        /// <summary>
        /// Offsets and materials must have equal lengths between 1 and 65536. Tints are optional,
        /// but when present they need the same length and colors within 0 to 1.
        /// </summary>
        private static bool Debris(DebrisState d,int width,int height)
        {
            return d!=null&&d.id>=1&&Point(d.position,width,height)&&Velocity(d.velocity)&&float.IsFinite(d.rotation)&&Range(d.angularVelocity,-1e5f,1e5f)&&
                   Range(d.health,0,1e5f)&&d.offsets!=null&&d.offsets.Length>0&&d.offsets.Length<=65536&&
                   d.materials!=null&&d.materials.Length==d.offsets.Length&&d.materials.All(m=>Enum.IsDefined(typeof(BlockMaterial),m))&&
                   d.offsets.All(v=>float.IsFinite(v.x)&&float.IsFinite(v.y))&&
                   (d.tints==null||d.tints.Length==d.offsets.Length&&d.tints.All(ColorValid));
        }
        // Reflection walk over the prepared sections: NaN/Infinity or anomalous finite
        // magnitude anywhere in persisted gameplay state rejects the save.
        private static bool FiniteFields(object value,int depth,ref int budget)
        {
            // A null reference counts as valid, so optional nested objects pass.
            if(value==null)return true;
            // Every visited value costs one budget step, including null-free array elements and
            // struct fields. Nesting deeper than 24 levels is rejected.
            if(depth>24|| --budget<0)return false;
            if(value is float f)return float.IsFinite(f)&&Mathf.Abs(f)<=1e6f;
            if(value is double d)return double.IsFinite(d)&&Math.Abs(d)<=1e6;
            if(value is string s)return s.Length<=4096;
            // Arrays longer than 65536 fail before any element is visited. Each element is scanned
            // one level deeper.
            if(value is Array arr){
                if(arr.Length>65536)return false;
                foreach(var element in arr)if(!FiniteFields(element,depth+1,ref budget))return false;
                return true;
            }
            // Integers, booleans and enums pass without range checks here. Their limits come only
            // from the explicit checks in Valid.
            var type=value.GetType();
            if(type.IsPrimitive||type.IsEnum)return true;
            // Only public instance fields are walked, so properties and private fields are not
            // scanned. Structs such as Vector2 are reached through their public x and y fields.
            foreach(var field in type.GetFields(BindingFlags.Instance|BindingFlags.Public))
                if(!FiniteFields(field.GetValue(value),depth+1,ref budget))return false;
            return true;
        }
        private static bool ColorValid(Color c)=>Range(c.r,0,1)&&Range(c.g,0,1)&&Range(c.b,0,1)&&Range(c.a,0,1);
        private static bool Id(string s)=>!string.IsNullOrEmpty(s)&&s.Length<=160;
        /// <summary>
        /// Positions may extend 32 units beyond every edge except the top, which allows 64. For
        /// example, in a 100 by 50 world, y = 110 passes and y = 115 fails.
        /// </summary>
        private static bool Point(Vector2 p,int w,int h)=>Range(p.x,-32,w+32)&&Range(p.y,-32,h+64);
        /// <summary>
        /// A squared magnitude of at most 1e6 limits the speed to 1000.
        /// </summary>
        private static bool Velocity(Vector2 v)=>float.IsFinite(v.x)&&float.IsFinite(v.y)&&v.sqrMagnitude<=1e6f;
        /// <summary>
        /// The lower bound of float.Epsilon rejects zero and negative values, so a dead actor fails
        /// this check.
        /// </summary>
        private static bool Positive(float f,float max)=>Range(f,float.Epsilon,max);
        private static bool Range(float f,float min,float max)=>float.IsFinite(f)&&f>=min&&f<=max;
    }
}
