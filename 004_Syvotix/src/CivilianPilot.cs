/*
 * Runs a non-hero NPC that follows one of two paths. A legacy pilot, made by Create, wanders
 * ledges, holds a grudge against attackers and shoots back. An alpha pilot, made by CreateAlpha
 * from an AlphaActorDefinition, hands behaviour, poses and economy to AlphaNpcActions. FixedUpdate
 * tries the alpha step first, then equipment AI, item pickup, legacy firing and, last, patrol, and
 * each stage that acts ends the frame. CaptureState/Restore and the persistent-resource pair
 * rebuild a pilot and its state across saves.
 */
using Syvotix.Art;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// An empty CatalogId marks a legacy pilot, and Restore uses it to pick the factory.
    /// AlphaSupplies is used only when Actions is null.
    /// </summary>
    [System.Serializable]
    public sealed class CivilianPilotSnapshot
    {
        public string Id; public string CatalogId; public Vector2 Position, Velocity; public float Health; public int Style; public int AlphaSupplies; public bool Opportunistic;
        public AlphaNpcActionSnapshot Actions; public AlphaNpcDecoySnapshot[] Decoys;
    }
    public sealed class CivilianPilot : PrototypeActor
    {
        /// <summary>
        /// direction is always +1 or -1. changeAt, nextPickup, defendAt and forgetAggressorAt are
        /// Time.time deadlines.
        /// </summary>
        private PrototypeGameSession session; private int style, direction = 1; private float changeAt, nextPickup, defendAt, forgetAggressorAt;
        /// <summary>
        /// Tracks the attacker only for legacy pilots; alpha pilots keep their aggressor inside
        /// AlphaNpcActions.
        /// </summary>
        private PrototypeActor legacyAggressor;
        private RuntimeWeaponPickup lootGoal; private AlphaActorVisual alphaVisual; private AlphaNpcActions alphaActions;
        public AlphaActorDefinition AlphaDefinition { get; private set; }
        /// <summary>
        /// Null for legacy pilots, which is what marks them in snapshots and persistent resources.
        /// </summary>
        public string CatalogId => AlphaDefinition?.Id;
        /// <summary>
        /// Legacy pilots have no definition, so they may always use items and drive equipment.
        /// </summary>
        public bool CanUseItems => AlphaDefinition == null || AlphaDefinition.CanUseItems;
        public bool CanDriveEquipment => AlphaDefinition == null || AlphaDefinition.CanDriveEquipment;
        /// <summary>
        /// A legacy pilot stays hostile only while its attacker is a living hero and the 8-second
        /// memory set in NotifyAggression has not run out.
        /// </summary>
        public bool HostileToHeroes => alphaActions ? alphaActions.HostileToHeroes : legacyAggressor && legacyAggressor.IsHero && legacyAggressor.Alive && Time.time < forgetAggressorAt;
        public string PickupQuip => GetComponent<RuntimeBotQuip>()?.Line ?? "";
        public bool Opportunistic { get; private set; }
        public bool VegetationConcealed => alphaActions && alphaActions.VegetationConcealed;
        public int Facing => direction;
        /// <summary>
        /// The root is placed at feet plus 0.575, half of the default 1.15 body height, so the
        /// collider rests on the given foot point.
        /// </summary>
        public static CivilianPilot Create(PrototypeGameSession game, Transform parent, string id, Vector2 feet, int style = 0)
        {
            GameObject root = new(  "Civilian mechanic " + id); root.transform.SetParent(parent,false); root.transform.position = feet + Vector2.up * .575f;
            CivilianPilot pilot = root.AddComponent<CivilianPilot>(); pilot.Initialize(game,id,style); return pilot;
        }
        /// <summary>
        /// AlphaDefinition must be set before Initialize, which reads it for size, health and
        /// components. The ID is a fresh GUID in "N" form, so each spawn gets its own
        /// EquipmentUserId.
        /// </summary>
        public static CivilianPilot CreateAlpha(PrototypeGameSession game, Transform parent, AlphaActorDefinition definition, Vector2 feet)
        {
            GameObject root = new(definition.Id+" "+definition.Name); root.transform.SetParent(parent,false); root.transform.position = feet + Vector2.up*(definition.Height*.5f);
            CivilianPilot pilot = root.AddComponent<CivilianPilot>(); pilot.AlphaDefinition = definition;
            pilot.Initialize(game,System.Guid.NewGuid().ToString("N"),0); return pilot;
        }
        private void Initialize(PrototypeGameSession game, string id, int appearance)
        {
            // Bit 0 of appearance sets the legacy Opportunistic flag: style 3 is opportunistic,
            // style 2 is not. Alpha pilots overwrite this below.
            session=game; EquipmentUserId=id; style=appearance; Health=24; Opportunistic = (appearance&1)!=0;
            CreateBody(new Color(.25f,.63f,.62f),AlphaDefinition?.Width??.65f,AlphaDefinition?.Height??1.15f);
            if(AlphaDefinition!=null) Health=AlphaDefinition.Health;
            GetComponent<BoxCollider2D>().edgeRadius=.035f;
            // The generic motion component is removed because FixedUpdate drives Body directly.
            PrototypeActorMotion generic=GetComponent<PrototypeActorMotion>(); if(generic) { generic.enabled=false; Destroy(generic); }
            // Only the torso renderer is kept; every other child sprite object is destroyed.
            foreach(SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>()) if(renderer!=torso) { renderer.enabled=false; Destroy(renderer.gameObject); }
            torso.transform.localPosition=Vector3.zero; torso.transform.localScale=Vector3.one; torso.sprite=CivilianSpriteVisuals.Body(style,0,0); torso.color=Color.white;
            if(AlphaDefinition!=null)
            {
                // The carried tool gets its own renderer at sorting order 7 so AlphaActorVisual
                // and the prop animation can draw it apart from the torso.
                GameObject rig=new("NPC separate carried tool"); rig.transform.SetParent(transform,false);
                SpriteRenderer carried=rig.AddComponent<SpriteRenderer>(); carried.sortingOrder=7;
                alphaVisual=gameObject.AddComponent<AlphaActorVisual>(); alphaVisual.Initialize(AlphaDefinition,torso,carried);
                alphaActions=gameObject.AddComponent<AlphaNpcActions>(); alphaActions.Initialize(game,this,AlphaDefinition);
                gameObject.AddComponent<AlphaNpcPropAnimation>().Initialize(this,carried);
                Opportunistic=alphaActions.Profile.Mood==AlphaNpcDisposition.Opportunist;
                // Hovering NPCs ignore gravity and keep only the velocities set by their actions.
                if(AlphaDefinition.MovementRole==AlphaMovementRole.Hover) Body.gravityScale=0;
            }
        }
        public void NotifyAggression(PrototypeActor source)
        {
            // Treats the hit as deliberate and not splash.
            NotifyAggression(source,true,false);
        }
        public void NotifyAggression(PrototypeActor source, bool deliberate, bool splash)
        {
            // A legacy pilot ignores null and self sources. It remembers the attacker for 8
            // seconds and waits 0.6 seconds before it may shoot back.
            if(alphaActions) alphaActions.Observe(source,deliberate,splash); else if (source && source!=this) { legacyAggressor=source; forgetAggressorAt=Time.time+8; defendAt=Time.time+.6f; RuntimeBotQuip.Request(this,BotFaction.Neutral,BotQuipContext.Attack,session.Russian); }
        }
        public void SetActionTimeScale(PrototypeActor source, float factor, float seconds) { alphaActions?.SetActionTimeScale(source,factor,seconds); }
        /// <summary>
        /// The legacy aggressor is cleared only if it is the same actor being reconciled.
        /// </summary>
        public void Reconcile(PrototypeActor source) { alphaActions?.Reconcile(source); if(legacyAggressor==source) legacyAggressor=null; }
        public void Disarm() { alphaActions?.Disarm(); legacyAggressor=null; RuntimeWeaponPickup.TryDrop(this); }
        public bool TryInteract(PrototypeHeroController hero)
        {
            return Alive && alphaActions && alphaActions.TryInteract(hero);
        }
        /// <summary>
        /// Picks the nearest living alpha pilot strictly within 2.2 units. Ties keep the first one
        /// found. Legacy pilots are skipped because they have no interaction.
        /// </summary>
        public static bool TryInteractNearest(PrototypeHeroController hero)
        {
            if (!hero || !hero.Alive) return false; CivilianPilot best=null; float score=2.2f;
            foreach(PrototypeActor actor in All) if(actor is CivilianPilot pilot && pilot.Alive && pilot.alphaActions){ float d=Vector2.Distance(hero.Body.position,pilot.Body.position); if(d<score){score=d;best=pilot;} }
            return best && best.TryInteract(hero);
        }
        private void LateUpdate()
        {
            // State codes for the legacy sprites: 8 while the motor is locked, 2 during the legacy
            // defend wind-up, 1 when horizontal speed is above 0.2, otherwise 0. A pilot in
            // equipment is not drawn here.
            if(!Alive||!torso||MountedEquipment) return; int state=Time.time<MotorLockedUntil?8:(legacyAggressor&&Time.time<defendAt?2:Mathf.Abs(Body.linearVelocity.x)>.2f?1:0);
            if(alphaVisual)
            {
                // An action pose other than "idle" wins; otherwise hit, then fall when vertical
                // speed is above 1, then run, then idle.
                string pose=alphaActions!=null&&alphaActions.Pose!="idle"?alphaActions.Pose:state==8?"hit":Mathf.Abs(Body.linearVelocity.y)>1?"fall":state==1?"run":"idle";
                alphaVisual.Show(pose,direction,Vector2.right*direction,false,alphaActions?.AnimationTime??-1f);
            }
            else { torso.sprite=CivilianSpriteVisuals.Body(style,state,Mathf.FloorToInt(Time.time/.1f)%8); torso.flipX=direction<0; torso.color=Color.white; }
        }
        public CivilianPilotSnapshot CaptureState() => new() { Id=EquipmentUserId, Position=Body.position, Velocity=Body.linearVelocity, Health=Health, Style=style, Opportunistic=Opportunistic, CatalogId=CatalogId, AlphaSupplies=alphaActions?alphaActions.SuppliesRemaining:0, Actions=alphaActions?.Capture(), Decoys=AlphaNpcDecoy.CaptureOwned(session,EquipmentUserId) };
        /// <summary>
        /// Returns null for legacy, dead or catalog-less pilots, so callers must handle a missing
        /// record.
        /// </summary>
        public Syvotix.Progression.MvpNpcResourceState CapturePersistentResources(int level)
        {
            if(!alphaActions||!Alive||string.IsNullOrEmpty(CatalogId)) return null;
            var actions=alphaActions.Capture();
            return new Syvotix.Progression.MvpNpcResourceState{Level=level,
                UserId=EquipmentUserId,CatalogId=CatalogId,Supplies=actions.Supplies,Tools=actions.Tools,
                MischiefRemaining=actions.MischiefRemaining,ActionSequence=actions.ActionSequence,
                TradedIds=actions.TradedIds};
        }
        public bool RestorePersistentResources(Syvotix.Progression.MvpNpcResourceState resources)
        {
            // Rejects records that belong to a different user ID or catalog ID, so one NPC's
            // supplies are never applied to another.
            if(!alphaActions||resources==null||!resources.Valid()
                || resources.UserId!=EquipmentUserId||resources.CatalogId!=CatalogId) return false;
            alphaActions.RestoreEconomicState(resources.Supplies,resources.Tools,
                resources.MischiefRemaining,resources.ActionSequence,resources.TradedIds);
            return true;
        }
        /// <summary>
        /// A full action snapshot wins; older snapshots restore only the supply count. Decoys are
        /// looked up by EquipmentUserId, so the ID is set first.
        /// </summary>
        public void RestoreState(CivilianPilotSnapshot state) { EquipmentUserId=state.Id; Body.position=state.Position; Body.linearVelocity=state.Velocity; RestoreHealth(state.Health); Opportunistic=state.Opportunistic; if(state.Actions!=null) alphaActions?.Restore(state.Actions); else alphaActions?.RestoreSupplies(state.AlphaSupplies); AlphaNpcDecoy.RestoreOwned(session,EquipmentUserId,transform.parent,state.Decoys); }
        public static CivilianPilot Restore(PrototypeGameSession game, Transform parent, CivilianPilotSnapshot state)
        {
            CivilianPilot pilot;
            // Snapshot positions are body centres. They are turned back into feet by half the
            // height, because the factories add it again.
            if(!string.IsNullOrEmpty(state.CatalogId))
            {
                // Throws rather than making a wrong actor if the catalog ID is unknown, not
                // runtime-ready or not an NPC.
                if(!AlphaActorRegistry.TryGet(state.CatalogId,out AlphaActorDefinition def)
                    || !def.RuntimeReady || def.Kind!=AlphaActorKind.Npc)
                    throw new System.InvalidOperationException("Cannot restore unavailable NPC catalog ID: "+state.CatalogId);
                pilot=CreateAlpha(game,parent,def,state.Position-Vector2.up*(def.Height*.5f));
            }
            else pilot=Create(game,parent,state.Id,state.Position-Vector2.up*.575f,state.Style);
            pilot.RestoreState(state); return pilot;
        }
        private bool CanSee(PrototypeActor target)
        {
            // Sight reaches 10 units (squared distance 100), and hidden heroes are never seen.
            if (!target || !target.Alive || !target.Body || (target is PrototypeHeroController concealed && concealed.Hidden)) return false;
            Vector2 delta=target.Body.position-Body.position; if(delta.sqrMagnitude>100f) return false;
            foreach(var hit in Physics2D.RaycastAll(Body.position,delta.normalized,delta.magnitude))
            {
                RuntimeSharedEquipment worn=hit.collider.GetComponentInParent<RuntimeSharedEquipment>();
                // Colliders of the wearable equipment this pilot wears never block. Otherwise any
                // solid collider that is neither this body nor part of an actor blocks the line.
                if(!worn||worn!=MountedEquipment||!worn.Profile.Wearable)
                    if(!hit.collider.isTrigger && hit.collider.attachedRigidbody!=Body && hit.collider.GetComponentInParent<PrototypeActor>()==null) return false;
            }
            return true;
        }
        private void FixedUpdate()
        {
            // Falling below y = -6 kills the pilot with 1000 damage.
            if(!Alive||!session||!session.Playing) return; if (Body.position.y<-6f) { TakeDamage(1000f); return; }
            if(legacyAggressor && Time.time>=forgetAggressorAt) legacyAggressor=null;
            // When the alpha step handles the frame, none of the fallback AI runs.
            if(alphaActions && alphaActions.Step(null,false,ref direction)) return;
            PrototypeActor enemy=alphaActions?alphaActions.Aggressor:legacyAggressor;
            bool combat=alphaActions?alphaActions.ActiveRetaliation:(enemy!=null);
            // Equipment AI runs when mounted, or when the pilot may drive and is legacy,
            // opportunistic or in combat. It is given the enemy only when that enemy is visible
            // during combat. A true result ends the frame.
            if ((MountedEquipment||CanDriveEquipment&&((AlphaDefinition==null||Opportunistic)|combat))&&RuntimeSharedEquipment.UpdateAI(this,CanSee(enemy)&&combat?enemy:null,combat))
            {
                // Only a legacy pilot in wearable gear also fires its held weapon, after the
                // defend wind-up.
                if(MountedEquipment&&MountedEquipment.Profile.Wearable&&!alphaActions&&combat&&CanSee(enemy)&&Time.time>=defendAt)
                {
                    RuntimeAIItemDecisions.DropExhausted(this);
                    if (RuntimeWeaponPickup.HeldBy(this)) RuntimeWeaponPickup.Fire(this, FreeAim.Normalize(enemy.Body.position-Body.position,direction));
                }
                return;
            }
            if (Time.time<MotorLockedUntil) return;
            RuntimeAIItemDecisions.DropExhausted(this);
            // Re-plans the loot goal once per BotPlanning interval from the difficulty profile.
            if (CanUseItems && Time.time>=nextPickup) { lootGoal=RuntimeAIItemDecisions.ChooseUpgrade(this,combat&&CanSee(enemy)?enemy:null,session.World,(int)session.Difficulty,session.EffectiveDifficultyProfile); nextPickup=Time.time+session.EffectiveDifficultyProfile.BotPlanning; }
            // Chases loot only while it is unowned, loaded and reachable on foot, at 1.7 units per
            // second times any action motion scale.
            if(lootGoal&&!lootGoal.Owner&&RuntimeAIItemDecisions.HasAmmo(lootGoal)&&RuntimeAIItemDecisions.WalkableTo(this,lootGoal,session.World))
            {
                if(lootGoal.TryClaim(this)) { RuntimeBotQuip.Request(this,BotFaction.Neutral,BotQuipContext.WeaponAcquired,session.Russian); lootGoal=null; }
                else { direction=lootGoal.transform.position.x>Body.position.x?1:-1; Body.linearVelocity=new(direction*1.7f*(alphaActions?.MotionScale??1),Body.linearVelocity.y); return; }
            }
            // An armed legacy pilot stops, faces the enemy and fires once the 0.6-second wind-up
            // has passed.
            if(combat && CanSee(enemy) && RuntimeWeaponPickup.HeldBy(this) && alphaActions==null) { direction=enemy.Body.position.x>=Body.position.x?1:-1; Body.linearVelocity=new Vector2(0,Body.linearVelocity.y); if(Time.time>=defendAt) RuntimeWeaponPickup.Fire(this,FreeAim.Normalize(enemy.Body.position-Body.position,direction)); return; }
            // Patrol reverses every 2.5 seconds even on open ground.
            if(Time.time>=changeAt) { direction=-direction; changeAt=Time.time+2.5f; }
            float halfHeight=AlphaDefinition?.Height*.5f??.575f;
            // Probes the cell 0.65 ahead and 0.1 below the feet. At (10.3, 5.6) facing +1 with
            // half-height 0.575 this gives cell (10, 4), and the pilot walks only if (10, 4) is
            // solid and (10, 5) is empty.
            int cx=Mathf.FloorToInt(Body.position.x+direction*.65f),cy=Mathf.FloorToInt(Body.position.y-halfHeight-.1f);
            bool legacyFloor=session.World.IsSolid(cx,cy)&&!session.World.IsSolid(cx,cy+1);
            // Walks at 0.6 times the motion scale; at a ledge or wall it stops and turns round.
            Body.linearVelocity=new(legacyFloor?direction*.6f*(alphaActions?.MotionScale??1):0,Body.linearVelocity.y);
            if(!legacyFloor) direction=-direction;
        }
        public override void TakeDamage(float damage)
        {
            // Only positive, finite damage to a living pilot alerts the alpha actions.
            if(damage>0 && float.IsFinite(damage) && Alive) alphaActions?.HearWarning();
            base.TakeDamage(damage);
        }
        protected override void Die()
        {
            // The weapon is dropped before base.Die, and the Alive guard stops a second drop on
            // repeated death calls.
            if(!Alive) return; RuntimeWeaponPickup.DropOnDeath(this); base.Die();
        }
    }
}
