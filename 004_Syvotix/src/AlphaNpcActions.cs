/*
 * Drives one civilian NPC each physics step: a self-defense reaction state machine, services a
 * hero asks for that are bounded by a stock counter, autonomous jobs such as repair, healing,
 * turret freezing and building, and saving and loading of that state. Initialize must run first,
 * because session, actor, definition and profile are read almost everywhere. Step advances a
 * private clock, lets React own the actor while any reaction is active, and then moves queued
 * work, escorts and idle service attempts forward. Observe, Warn, HearWarning, Reconcile and
 * Disarm are the outside inputs that change the reaction; TryInteract starts services that Step
 * finishes later through CompleteWork.
 */
using System.Collections.Generic;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// Short authored NPC jobs around the first block. They are intentionally
    /// inspectable and limited by stock so service text cannot become a deliberate exploit.
    /// </summary>
    public sealed class AlphaNpcActions : MonoBehaviour
    {
        /// <summary>
        /// States of the self-defense machine. Restore clamps saved values to the range
        /// Calm..Disarmed, so the two cover states at the end are never restored directly.
        /// </summary>
        enum Reaction { Calm, Warning, Telegraph, Retaliating, Recovery, Retreat, Afraid, Disarmed, CoverApproach, CoverWait }
        /// <summary>
        /// Per-source record of deliberate hits, keyed by the attacker's EquipmentUserId with
        /// ordinal comparison. Its timestamps use Time.time, not the scaled clock.
        /// </summary>
        readonly Dictionary<string, Memory> memories=new Dictionary<string, Memory>(System.StringComparer.Ordinal);
        PrototypeGameSession session;CivilianPilot actor;AlphaActorDefinition definition;AlphaNpcProfile profile;
        /// <summary>
        /// The float timers (stateUntil, nextAction, nextMischief, workUntil, nextHop, nextQuip)
        /// are all measured against now. now is the NPC's own scaled clock, so a slowed NPC also
        /// waits longer in real time.
        /// </summary>
        string aggressorId;PrototypeActor aggressor;Reaction reaction=Reaction.Calm;float now,stateUntil,nextAction,nextMischief,workUntil,nextHop,nextQuip;
        /// <summary>
        /// Ids of weapons already taken in barter, so the same weapon cannot be traded twice for
        /// stock.
        /// </summary>
        readonly HashSet<string> tradedIds=new HashSet<string>(System.StringComparer.Ordinal);
        /// <summary>
        /// working means a service job or door job is in progress; building means a block or decoy
        /// is being placed; decoyWork marks which of the two. escort and courier drive the travel
        /// branch in Step toward travelTarget, and attackCommitted limits each Retaliating phase to
        /// one attack.
        /// </summary>
        int supplies,tools;bool working,building,decoyWork,escort,courier,attackCommitted;Vector2Int cell;Vector2 travelTarget;
        PrototypeActor workTarget;
        RuntimeSharedEquipment workEquipment;RuntimeMapHazard workHazard;
        /// <summary>
        /// Time-scale source for this NPC. Step adds its output to now, and Move multiplies walking
        /// speed by its Factor.
        /// </summary>
        readonly RuntimeActorActionClock clock=new RuntimeActorActionClock();
        /// <summary>
        /// Bush chosen by TrySeekCover. coverAttack stays set after the cover phase so that later
        /// attack states can abort when the bush is destroyed, and coverDeadline caps the whole
        /// cover attempt.
        /// </summary>
        RuntimeBush tacticalCover;bool coverAttack;float coverDeadline;
        public string Pose{get;private set;}="idle";public int SuppliesRemaining=>supplies;public int ToolsRemaining=>tools;
        public bool Building=>building;public bool SeekingCover=>reaction==Reaction.CoverApproach;
        /// <summary>
        /// True only while waiting in a bush that still exists and whose cover bounds fully contain
        /// the actor's collider.
        /// </summary>
        public bool VegetationConcealed=>reaction==Reaction.CoverWait&&CoverStillUsable()&&tacticalCover.Contains(actor.GetComponent<Collider2D>().bounds);
        /// <summary>
        /// mischief is the number of prank decoys left, starting at 3 and clamped to 0..3 on
        /// restore. sequence makes the ids of spawned pickups and decoys unique for this actor.
        /// </summary>
        int mischief=3;int sequence;readonly List<Vector2Int> constructed=new List<Vector2Int>();
        public AlphaNpcProfile Profile=>profile;
        public float MotionScale=>clock.Factor;public float AnimationTime=>clock.AnimationTime;
        /// <summary>
        /// Counts only the states in which the NPC is preparing or delivering a counterattack, and
        /// only while the aggressor is still visible through ThreatVisible.
        /// </summary>
        public bool ActiveRetaliation=>Aggressor&&(reaction==Reaction.Telegraph||reaction==Reaction.Retaliating||reaction==Reaction.CoverApproach||reaction==Reaction.CoverWait)&&ThreatVisible();
        public bool HostileToHeroes=>ActiveRetaliation&&Aggressor.IsHero;
        /// <summary>
        /// Resolves the current aggressor from aggressorId. If the cached reference died or now
        /// carries a different id, it scans all actors for a live one with that id, so the threat
        /// can be found again after the reference is lost. It returns null when the id is empty or
        /// no live actor matches.
        /// </summary>
        public PrototypeActor Aggressor
        {
            get
            {
                if(aggressor&&aggressor.Alive&&aggressor.EquipmentUserId==aggressorId)return aggressor;
                aggressor=null;
                if(!string.IsNullOrEmpty(aggressorId))
                    foreach(PrototypeActor candidate in PrototypeActor.All)
                        if(candidate&&candidate.Alive&&candidate.EquipmentUserId==aggressorId){aggressor=candidate;break;}
                return aggressor;
            }
        }

        /// <summary>
        /// Throws when the definition has no service profile, so a missing profile is never
        /// silently ignored. Stock is clamped to 0..12 and tools to 0..6. The first idle action
        /// comes at 2 and the first prank at 8 on the NPC clock, which starts at zero.
        /// </summary>
        public void Initialize(PrototypeGameSession game,CivilianPilot owner,AlphaActorDefinition definition)
        {
            session=game;actor=owner;this.definition=definition;
            if(!AlphaNpcProfiles.TryGet(definition.Id,out profile))throw new System.InvalidOperationException("Missing NPC service profile: "+definition.Id);
            supplies=Mathf.Clamp(profile.Stock,0,12);tools=Mathf.Clamp(profile.ToolStock,0,6);nextAction=2;nextMischief=8;
        }

        /// <summary>
        /// Delegates to the action clock, keyed by the source's instance id. A null source is
        /// ignored.
        /// </summary>
        public void SetActionTimeScale(PrototypeActor source,float factor,float seconds)
        { if(source)clock.Set(source.GetInstanceID(),factor,seconds,Time.time); }

        /// <summary>
        /// Clamps to the profile's Stock, or to 3 if the profile is null, and drops any job in
        /// progress so it cannot complete against the new stock.
        /// </summary>
        public void RestoreSupplies(int count)
        {
            supplies=Mathf.Clamp(count,0,profile?.Stock??3);
            CancelWork();
        }

        /// <summary>
        /// Clears every job flag and target together. Any input that disturbs the NPC calls this,
        /// so a half-finished job never completes later.
        /// </summary>
        void CancelWork(){working=building=decoyWork=false;workTarget=null;workEquipment=null;workHazard=null;}

        /// <summary>
        /// A warning counts as a deliberate, non-splash act by source, so it can start the Warning
        /// state exactly like a direct shot.
        /// </summary>
        public void Warn(PrototypeActor source){Observe(source,true,false);}

        /// <summary>
        /// Only a calm NPC becomes Afraid, for 0.8 on its clock. Any state that is already active
        /// is left alone, but work is always cancelled.
        /// </summary>
        public void HearWarning()
        {
            if(reaction==Reaction.Calm){reaction=Reaction.Afraid;stateUntil=now+.8f;}
            CancelWork();
        }

        /// <summary>
        /// Entry point for gunfire, blasts and warnings. Work is always cancelled first. A source
        /// that is missing, is the NPC itself, is out of sight, is a hidden hero or has no id only
        /// frightens the NPC through HearWarning. Only a deliberate non-splash act raises the acts
        /// count and can name an aggressor.
        /// </summary>
        public void Observe(PrototypeActor source,bool deliberate,bool splash)
        {
            CancelWork();
            if(source&&source!=actor&&Visible(source.Body.position)&&!((source as PrototypeHeroController)?.Hidden??false))
            {
                // Every nearby bot hears/sees close gunfire or an explosion. However,
                // only direct fire at this NPC authorizes the self-defense reaction.
                string id=source.EquipmentUserId;if(string.IsNullOrEmpty(id)){HearWarning();return;}
                if(!memories.TryGetValue(id,out Memory memory))memories.Add(id,memory=new Memory());
                // Two acts at most 3 seconds apart form a streak; a longer gap restarts the count
                // at 1. Last is refreshed for every visible event from this source, splash ones
                // included.
                bool recent=Time.time-memory.Last<=3;
                // Prank nails and audible trap sensors startle a bot. They are not
                // attempted murder and must not flip neutral pedestrians hostile.
                if(deliberate&&!splash)memory.Acts=recent?memory.Acts+1:1;memory.Last=Time.time;
                // Splash or accidental events stop here after updating memory, so they never set
                // aggressorId.
                if(!deliberate||splash){HearWarning();return;}
                // A new aggressor, or an NPC that is calm or already backing off, re-enters
                // Warning for 1.2. A repeat hit by the same aggressor during Warning or an attack
                // state only raises the acts count. Example: a shot at time 0 gives Acts=1 and
                // Warning; a second shot at time 1 gives Acts=2, and Warning keeps its original
                // expiry.
                if(aggressorId!=id||reaction==Reaction.Calm||reaction==Reaction.Retreat||reaction==Reaction.Afraid)
                {aggressorId=id;aggressor=source;reaction=Reaction.Warning;stateUntil=now+1.2f;attackCommitted=false;CancelCover();
                    // A speech line keyed "warning" is tried first; the profile's warning quip is
                    // the fallback.
                    if(!RuntimeActorSpeech.TrySay(actor,"warning"))
                        RuntimeBotQuip.Say(actor,session.Text(profile.WarningRu,profile.WarningEn));}
            }
            else HearWarning();
        }

        /// <summary>
        /// Forgives source completely: its memory entry is removed, and if it was the active
        /// aggressor the NPC returns to Calm at once, drops its cover plan and speaks a
        /// de-escalation line.
        /// </summary>
        public void Reconcile(PrototypeActor source)
        {
            if(!source)return;
            memories.Remove(source.EquipmentUserId);
            if(aggressorId==source.EquipmentUserId)
            {aggressorId=null;aggressor=null;reaction=Reaction.Calm;CancelCover();
                if(!RuntimeActorSpeech.TrySay(actor,"deescalate"))
                    RuntimeBotQuip.Say(actor,session.Text("Ладно. Только без стрельбы по моим вещам.","Fine. Keep the shots away from my stuff."));}
            CancelWork();
        }

        /// <summary>
        /// Takes every tool and drops the held pickup, then shows the disarmed state for 1 before
        /// the normal retreat timeout returns the NPC to Calm. The aggressor is cleared and
        /// progress saved so the lost tools persist.
        /// </summary>
        public void Disarm()
        {
            tools=0;RuntimeWeaponPickup.TryDrop(actor);
            reaction=Reaction.Disarmed;CancelCover();stateUntil=now+1;aggressorId=null;aggressor=null;CancelWork();
            session.SaveNpcProgress();
        }

        /// <summary>
        /// Line of sight from the actor's body to point. Triggers, the actor's own rigidbody, every
        /// actor collider and the actor's own worn mounted gear never block. With conversation,
        /// weapon pickups are also ignored. With surface, a hit within 0.72 of the end is ignored,
        /// so the target block's own collider does not hide it: for a cell 2 units away, a hit at
        /// 1.4 is skipped because 1.4 ≥ 1.28.
        /// </summary>
        bool Visible(Vector2 point,bool surface=false,bool conversation=false)
        {
            Vector2 delta=point-actor.Body.position;
            foreach(RaycastHit2D hit in Physics2D.RaycastAll(actor.Body.position,delta.normalized,delta.magnitude))
            {
                if(conversation&&hit.collider.GetComponentInParent<RuntimeWeaponPickup>())continue;
                // The actor's own held or wearable equipment is not an obstacle to
                // the civilian standing beside it.
                RuntimeSharedEquipment gear=hit.collider.GetComponentInParent<RuntimeSharedEquipment>();
                if(gear&&gear==actor.MountedEquipment&&gear.Profile.Wearable)continue;
                if(!hit.collider.isTrigger&&hit.rigidbody!=actor.Body&&!hit.collider.GetComponentInParent<PrototypeActor>())
                {
                    if(surface&&hit.distance>=delta.magnitude-.72f)continue;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The aggressor must be alive, have a body, not be a hidden hero, be within 10 units and
        /// be in line of sight. Every escalation step depends on this.
        /// </summary>
        bool ThreatVisible()
        {PrototypeActor source=Aggressor;return source&&source.Alive&&source.Body&&!((source as PrototypeHeroController)?.Hidden??false)&&Vector2.Distance(actor.Body.position,source.Body.position)<10f&&Visible(source.Body.position);}

        /// <summary>
        /// Same sight test as Visible, except that colliders belonging to the target equipment
        /// itself do not count as blocking.
        /// </summary>
        bool VisibleEquipment(RuntimeSharedEquipment equipment)
        {
            Vector2 delta=equipment.Body.position-actor.Body.position;
            foreach(RaycastHit2D hit in Physics2D.RaycastAll(actor.Body.position,delta.normalized,delta.magnitude))
                if(!hit.collider.isTrigger&&hit.rigidbody!=actor.Body&&!hit.collider.GetComponentInParent<PrototypeActor>()
                   &&hit.collider.GetComponentInParent<RuntimeSharedEquipment>()!=equipment)return false;
            return true;
        }

        /// <summary>
        /// Condition for escalating: the threat is visible, its source has at least two deliberate
        /// acts, and the last one is recent. The window grows from 3 to 8 seconds during a cover
        /// attack, because reaching a bush can alone take up to the 4.5 cover deadline.
        /// ThreatVisible is checked first, so the lookup is never reached without an aggressor.
        /// </summary>
        bool RecentRepeatedThreat()
        {return ThreatVisible()&&memories.TryGetValue(aggressorId,out Memory memory)&&memory.Acts>=2&&Time.time-memory.Last<=(coverAttack?8f:3f);}

        void CancelCover(){tacticalCover=null;coverAttack=false;coverDeadline=0;}
        bool CoverStillUsable()=>tacticalCover&&!tacticalCover.Destroyed&&tacticalCover.isActiveAndEnabled;
        /// <summary>
        /// Accepts a cover point only if it is at foot level (within 0.18) and outside protected
        /// zones. Then it samples every 0.25 along x between actor and point, and each sample needs
        /// solid ground under the feet and no solid non-actor collider in a box 95% of the body
        /// size.
        /// </summary>
        bool ClearCoverRoute(Vector2 point)
        {
            // A cover may not require climbing/jumping in the first prototype.
            float feet=actor.Body.position.y-definition.Height*.5f;
            if(Mathf.Abs(point.y-feet)>.18f||Protected(point))return false;
            float min=Mathf.Min(point.x,actor.Body.position.x),max=Mathf.Max(point.x,actor.Body.position.x);
            for(float x=min;x<=max+.1f;x+=.25f)
            {
                if(!session.World.IsSolid(Mathf.FloorToInt(x),Mathf.FloorToInt(feet-.1f)))return false;
                // Actors cannot pass through an actual wall, a fence, or another
                // solid prop merely because their bounding box reaches the cover.
                foreach(Collider2D blocker in Physics2D.OverlapBoxAll(new Vector2(x,feet+definition.Height*.5f),definition.BodySize*.95f,0))
                    if(!blocker.isTrigger&&blocker.attachedRigidbody!=actor.Body&&!blocker.GetComponentInParent<PrototypeActor>())return false;
            }
            return true;
        }

        /// <summary>
        /// Picks the nearest bush by horizontal distance, under 3.2, that is intact, large enough
        /// to hold the whole body in both height and width, and reachable by ClearCoverRoute.
        /// Success starts CoverApproach with a 4.5 deadline and requests an ambush quip. Mounted
        /// NPCs and moods other than Mischievous or Cautious never hide.
        /// </summary>
        bool TrySeekCover()
        {
            // Keep hiding characterful and avoid turning cowardly jobs into a
            // deliberate whack-the-bush puzzle.
            if(actor.MountedEquipment||(profile.Mood!=AlphaNpcDisposition.Mischievous&&profile.Mood!=AlphaNpcDisposition.Cautious))return false;
            RuntimeBush best=null;float bestDistance=3.2f;
            foreach(RuntimeBush bush in RuntimeEnvironmentProps.Bushes)
            {
                if(!bush||bush.Destroyed||!bush.isActiveAndEnabled)continue;
                if(definition.Height>bush.CoverBounds.size.y||definition.Width>bush.CoverBounds.size.x)continue;
                float distance=Vector2.Distance(actor.Body.position,new Vector2(bush.transform.position.x,actor.Body.position.y));
                if(distance<bestDistance&&ClearCoverRoute(bush.transform.position)){best=bush;bestDistance=distance;}
            }
            if(!best)return false;
            tacticalCover=best;coverAttack=true;coverDeadline=now+4.5f;reaction=Reaction.CoverApproach;
            RuntimeBotQuip.Request(actor,BotFaction.Neutral,BotQuipContext.Ambush,session.Russian);
            return true;
        }

        /// <summary>
        /// Zones where NPCs may not hide, build or open doors: within 4 units of the exit, spawn,
        /// portal node, any recovery anchor or any rescue point. A missing layout makes every point
        /// protected.
        /// </summary>
        bool Protected(Vector2 point)
        {
            var layout=session.Layout;
            if(layout==null||Vector2.Distance(point,layout.Exit)<4f||Vector2.Distance(point,layout.Spawn)<4f||
               Vector2.Distance(point,layout.PortalNodePosition)<4f)return true;
            foreach(Vector2 anchor in layout.RecoveryAnchors)if(Vector2.Distance(point,anchor)<4f)return true;
            foreach(Vector2 rescue in layout.RescuePoints)if(Vector2.Distance(point,rescue)<4f)return true;
            return false;
        }

        /// <summary>
        /// A cell can hold a new block only if it is empty inside the world and has solid floor
        /// below, two free cells above, solid floor under both neighbours and free space beside it
        /// at head height. It must also be outside protected zones and overlap no solid collider.
        /// </summary>
        bool SafeCell(int x,int y)
        {
            var world=session.World;
            if(!world.Contains(x,y)||world.IsSolid(x,y)||!world.IsSolid(x,y-1)||world.IsSolid(x,y+1)||world.IsSolid(x,y+2))return false;
            Vector2 center=new Vector2(x+.5f,y+.5f);
            if(Protected(center)||!world.IsSolid(x-1,y-1)||!world.IsSolid(x+1,y-1)||world.IsSolid(x-1,y+1)||world.IsSolid(x+1,y+1))return false;
            foreach(Collider2D hit in Physics2D.OverlapBoxAll(center,Vector2.one*.95f,0))if(!hit.isTrigger)return false;
            return true;
        }

        /// <summary>
        /// Probes half a body width plus 0.3 ahead in direction. Movement is allowed only if ground
        /// exists just below the feet there and the tile at knee height is empty, so the NPC stops
        /// at ledges and at any one-tile step or wall.
        /// </summary>
        bool SupportedMove(int direction)
        {
            Vector2 point=actor.Body.position;
            float feet=point.y-definition.Height*.5f;
            float x=point.x+direction*(definition.Width*.5f+.3f);
            return session.World.IsSolid(Mathf.FloorToInt(x),Mathf.FloorToInt(feet-.15f))&&
                   !session.World.IsSolid(Mathf.FloorToInt(x),Mathf.FloorToInt(feet+.4f));
        }

        /// <summary>
        /// Horizontal speed is scaled by the action clock and zeroed when the step ahead is
        /// unsupported. Hop-role actors also jump with 6.5 upward when nearly at rest vertically,
        /// at most once per 1.1 of NPC time.
        /// </summary>
        void Move(int direction,float speed)
        {
            actor.Body.linearVelocity=new Vector2(SupportedMove(direction)?direction*speed*clock.Factor:0f,actor.Body.linearVelocity.y);
            if(definition.MovementRole==AlphaMovementRole.Hop&&Mathf.Abs(actor.Body.linearVelocity.y)<.08f&&now>=nextHop&&SupportedMove(direction))
            {actor.Body.linearVelocity+=Vector2.up*6.5f;nextHop=now+(1.1f);}
        }
        void Stop(){actor.Body.linearVelocity=new Vector2(0,actor.Body.linearVelocity.y);}

        /// <summary>
        /// Common exit from any attack or cover branch: drop the cover, retreat for 1, and allow a
        /// new attack later.
        /// </summary>
        void FinishReaction(){CancelCover();reaction=Reaction.Retreat;stateUntil=now+1;attackCommitted=false;}
        /// <summary>
        /// Runs the reaction state machine and returns false only while Calm, so Step yields to it
        /// in every other state. The normal chain is Warning, optional cover, Telegraph 0.8,
        /// Retaliating 0.2 with one attack, Recovery 1, Retreat 1, Calm. direction is rewritten to
        /// face the aggressor, or away from it while retreating.
        /// </summary>
        bool React(ref int direction)
        {
            if(reaction==Reaction.Calm)return false;
            PrototypeActor target=Aggressor;bool threat=ThreatVisible();
            if(target&&threat)direction=target.Body.position.x>=actor.Body.position.x?1:-1;
            // An attack already being prepared is dropped as soon as the repeated threat is no
            // longer recent or visible.
            if((reaction==Reaction.Telegraph||reaction==Reaction.Retaliating)&&!RecentRepeatedThreat())FinishReaction();
            if(reaction==Reaction.Warning)
            {
                Pose="warning";Stop();
                if(now>=stateUntil)
                {
                    // The first branch is empty because TrySeekCover sets the cover state itself.
                    // Without cover, a threat that has been repeated and a weapon or tools lead
                    // straight to Telegraph; anything else ends in retreat.
                    if(RecentRepeatedThreat()&&(tools>0||RuntimeWeaponPickup.HeldBy(actor))&&TrySeekCover()){}
                    else if(RecentRepeatedThreat()&&(tools>0||RuntimeWeaponPickup.HeldBy(actor))){reaction=Reaction.Telegraph;stateUntil=now+.8f;Pose="attack_anticipation";}
                    else FinishReaction();
                }
                return true;
            }
            if(reaction==Reaction.CoverApproach||reaction==Reaction.CoverWait)
            {
                // The cover attempt ends if the bush breaks, the 4.5 deadline passes, the threat
                // is no longer current or another enemy is near.
                if(!CoverStillUsable()||now>=coverDeadline||!RecentRepeatedThreat()||LocalDanger(target)){FinishReaction();Pose="retreat";Stop();return true;}
                if(reaction==Reaction.CoverApproach)
                {
                    float deltaX=tacticalCover.transform.position.x-actor.Body.position.x;
                    // Arrival means within 0.08 horizontally. The NPC then hides for 0.65 before
                    // it may telegraph, and only while fully inside the bush.
                    if(Mathf.Abs(deltaX)<.08f){Stop();reaction=Reaction.CoverWait;stateUntil=now+.65f;Pose="hide";tacticalCover.Rustle();}
                    else {
                        // Re-check every frame because the attacker can break the
                        // cover between deciding to move and physically reaching it.
                        if(!ClearCoverRoute(tacticalCover.transform.position)){FinishReaction();Stop();return true;}
                        direction=deltaX>0?1:-1;Pose="run";Move(direction,definition.Speed);
                    }
                }
                else {Stop();Pose="hide";if(now>=stateUntil&&tacticalCover.Contains(actor.GetComponent<Collider2D>().bounds)){reaction=Reaction.Telegraph;stateUntil=now+.8f;Pose="attack_anticipation";tacticalCover.Rustle();}}
                return true;
            }
            // After a cover phase, losing the bush also cancels a telegraph or attack still in
            // progress.
            if(coverAttack&&!CoverStillUsable()){FinishReaction();Stop();Pose="retreat";return true;}
            if(reaction==Reaction.Telegraph){Pose="attack_anticipation";Stop();if(now>=stateUntil&&RecentRepeatedThreat()){reaction=Reaction.Retaliating;stateUntil=now+.2f;attackCommitted=false;}return true;}
            if(reaction==Reaction.Retaliating)
            {
                Pose="attack_active";Stop();
                // attackCommitted allows a single attack per Retaliating phase, even though this
                // branch runs on every step of its 0.2 duration. A held pickup weapon fires first;
                // otherwise a tool is thrown while any remain. Mounted non-wearable equipment
                // prevents both.
                if(!attackCommitted&&RecentRepeatedThreat())
                {attackCommitted=true;Vector2 aim=FreeAim.Normalize(target.Body.position-actor.Body.position,direction);if(!actor.MountedEquipment||actor.MountedEquipment.Profile.Wearable)
                {if(RuntimeWeaponPickup.HeldBy(actor))RuntimeWeaponPickup.Fire(actor,aim);else if(tools>0)
                    {
                        tools--;
                        // The launch velocity adds an upward component of 2 to a speed of 10 along
                        // the aim, so the tool flies in an arc. Each throw spends one tool and
                        // saves progress.
                        var tool=PrototypeProjectile.Launch(session.World,actor,FreeAim.Muzzle(actor.Body.position,aim,.62f),aim*10+Vector2.up*2,new Color(.65f,.6f,.5f),12,.75f,true);
                        Sprite toolSprite=AlphaNpcPropAnimation.ProjectileSprite(definition);
                        if(toolSprite)tool.SetVisual(toolSprite);
                        session.PlaySfx("melee");
                        session.SaveNpcProgress();
                    }}}
                if(now>=stateUntil){reaction=Reaction.Recovery;stateUntil=now+1;}
                return true;
            }
            if(reaction==Reaction.Recovery){Pose="attack_recovery";Stop();if(now>=stateUntil)FinishReaction();return true;}
            // Reached only by Retreat, Afraid and Disarmed. The NPC moves away while the threat is
            // visible, and when the timer ends it returns to Calm, clears the aggressor and speaks
            // a de-escalation line.
            Pose=reaction==Reaction.Disarmed?"disarm":reaction==Reaction.Afraid?"fear":"retreat";
            if(target&&threat){direction=-direction;Move(direction,definition.Speed);}else Stop();
            if(now>=stateUntil){reaction=Reaction.Calm;aggressorId=null;aggressor=null;Pose="idle";
                if(!RuntimeActorSpeech.TrySay(actor,"deescalate"))
                    RuntimeBotQuip.Say(actor,session.Text("На сегодня хватит геройства.","That is enough heroics for today."));}
            return true;
        }
        // A civilian may ordinarily fear turret gunfire, but may deliberately
        // choose this visible threat when disabling that exact camera. Never
        // grant such a permit to self-defense against the next attacker.
        PrototypeActor ServiceDangerAllowance()
        {
            if(profile.ServiceRole!=AlphaNpcRole.DisableCamera)return null;
            foreach(PrototypeActor candidate in PrototypeActor.All)
                if(candidate is PrototypeEnemy enemy&&enemy.Alive&&
                   enemy.Archetype==EnemyArchetype.NervousTurret&&
                   Vector2.Distance(enemy.Body.position,actor.Body.position)<4f&&
                   Visible(enemy.Body.position))return enemy;
            return null;
        }
        /// <summary>
        /// True when any other live PrototypeEnemy, except permittedTarget, is within 6 units and
        /// visible. Services, work, pranks and cover all stop on it.
        /// </summary>
        bool LocalDanger(PrototypeActor permittedTarget=null)
        {foreach(PrototypeActor other in PrototypeActor.All)if(other&&other!=actor&&other!=permittedTarget&&other.Alive&&other is PrototypeEnemy&&Vector2.Distance(other.Body.position,actor.Body.position)<6&&Visible(other.Body.position))return true;return false;}

        /// <summary>
        /// Limits the service line to one every 7 on the NPC clock.
        /// </summary>
        void SayService(){if(now>=nextQuip){nextQuip=now+7;RuntimeBotQuip.Say(actor,profile.Service(session.Russian));}}
        // 0.6.0 makes account identity and server progression unavailable in
        // this single-player game. Do not expose a local substitute service menu.
        public bool AccountServicesUnavailable060=>session&&session.OnlineInputs!=null;
        /// <summary>
        /// Returns false when the NPC cannot be spoken to at all: a hidden, dead or distant hero,
        /// no line of sight, a busy, mounted or non-calm NPC, or unavailable services. Every
        /// refusal that comes after those checks still returns true, because the interaction was
        /// handled.
        /// </summary>
        public bool TryInteract(PrototypeHeroController hero)
        {
            if(AccountServicesUnavailable060)return false;
            if(!hero||!hero.Alive||hero.Hidden||actor.MountedEquipment||reaction!=Reaction.Calm||working||building||
               Vector2.Distance(hero.Body.position,actor.Body.position)>profile.ServiceRadius||!Visible(hero.Body.position,conversation:true))return false;
            if(LocalDanger(ServiceDangerAllowance())){RuntimeBotQuip.Say(actor,session.Text("Сначала уберите стрельбу от прилавка!","Clear the gunfire from my counter first!"));return true;}
            // Traders go straight to Barter. Other roles say their service line, and the ones
            // below need stock.
            if(profile.ServiceRole==AlphaNpcRole.Trade)return Barter(hero);SayService();
            if(supplies<=0){RuntimeBotQuip.Say(actor,session.Text("Запас кончился. Я тоже не из меню читов.","Out of stock. I am not a cheat menu."));return true;}
            // Guide, Survey, Radio, Cheer and Escort spend stock here. Courier, Supply, door,
            // repair, medic, camera and build roles spend it in Step when the trip or job
            // completes, so progress is saved here only if stock changed.
            int before=supplies;
            switch(profile.ServiceRole)
            {
                case AlphaNpcRole.Guide:travelTarget=NextSafePoint(hero.Body.position);escort=true;supplies--;ShowPoint(travelTarget);break;
                case AlphaNpcRole.Survey:Survey();supplies--;break;
                case AlphaNpcRole.Radio:Broadcast();supplies--;break;
                case AlphaNpcRole.Cheer:Pose="cheer";nextAction=now+2;supplies--;break;
                // Nearby visible civilians that are not hostile to heroes join the escort toward
                // the same point; EscortTo accepts only calm non-trader NPCs.
                case AlphaNpcRole.Escort:
                    travelTarget=NextSafePoint(hero.Body.position);escort=true;supplies--;
                    foreach(PrototypeActor ally in PrototypeActor.All)
                        if(ally is CivilianPilot pilot&&pilot!=actor&&pilot.Alive&&!pilot.HostileToHeroes&&
                           Vector2.Distance(pilot.Body.position,actor.Body.position)<6&&Visible(pilot.Body.position))
                            ally.GetComponent<AlphaNpcActions>()?.EscortTo(travelTarget);
                    ShowPoint(travelTarget);break;
                case AlphaNpcRole.Courier:
                    travelTarget=NextSafePoint(hero.Body.position);courier=escort=true;
                    break;
                case AlphaNpcRole.Supply:BeginWork(hero,null,default);break;
                case AlphaNpcRole.OpenSideDoor:
                    // Opening a door is started here but damages the block only when CompleteWork
                    // runs after WorkSeconds.
                    if(FindSideDoor(out cell)){working=true;workUntil=now+profile.WorkSeconds;}
                    else RuntimeBotQuip.Say(actor,session.Text("Запертых боковых дверей рядом нет.","No locked side door nearby."));break;
                case AlphaNpcRole.Repair:case AlphaNpcRole.Medic:case AlphaNpcRole.DisableCamera:
                    TryStartService();break;
                case AlphaNpcRole.Build:case AlphaNpcRole.BuildDecoy:TryBuild(1);break;
            }
            if(before!=supplies)session.SaveNpcProgress();
            return true;
        }

        void EscortTo(Vector2 destination){if(reaction==Reaction.Calm&&profile.ServiceRole!=AlphaNpcRole.Trade){travelTarget=destination;escort=true;}}

        /// <summary>
        /// Swaps one hero weapon for a new pickup. The weapon must hold some rounds, must not have
        /// been traded before and the hero must stand within 1.05. The NPC's own weapon is dropped
        /// first. If the hero's weapon cannot be dropped or claimed, it is offered back to the hero
        /// and nothing is spent.
        /// </summary>
        bool Barter(PrototypeHeroController hero)
        {
            RuntimeWeaponPickup heroWeapon=RuntimeWeaponPickup.HeldBy(hero);
            if(supplies<=0){RuntimeBotQuip.Say(actor,session.Text("Распродано. Даже табличка не продаётся.","Sold out. Even the sign is not for sale."));return true;}
            if(!heroWeapon||heroWeapon.State.Magazine+heroWeapon.State.Reserve<=0||tradedIds.Contains(heroWeapon.Id))
            {RuntimeBotQuip.Say(actor,session.Text("Обмен: одно ваше рабочее подобранное оружие на мой товар.","Trade one working picked-up weapon for my stock."));return true;}
            if(Vector2.Distance(actor.Body.position,hero.Body.position)>1.05f)
            {RuntimeBotQuip.Say(actor,session.Text("Подойдите к прилавку для обмена.","Come closer to trade."));return true;}
            if(RuntimeWeaponPickup.HeldBy(actor))RuntimeWeaponPickup.TryDrop(actor);
            if(!RuntimeWeaponPickup.TryDrop(hero)||!heroWeapon.TryClaim(actor)){heroWeapon.TryClaim(hero);return true;}
            tradedIds.Add(heroWeapon.Id);supplies--;
            // The new weapon kind is the profile's TradeWeapon clamped to 0..5. It appears 0.65
            // toward the hero's side and is claimed by the hero at once; its id joins the actor id
            // and an increasing sequence number.
            var world=session.World;var host=actor.transform.parent;int kind=Mathf.Clamp(profile.TradeWeapon,0,5);
            Vector2 place=actor.Body.position+Vector2.right*(hero.Body.position.x>=actor.Body.position.x?.65f:-.65f);
            RuntimeWeaponPickup.Create(world,host,(PickupWeaponKind)kind,place,actor.EquipmentUserId+".trade."+(++sequence)).TryClaim(hero);
            Pose="interact";nextAction=now+2;
            RuntimeBotQuip.Say(actor,session.Text("Обмен честный. Патроны считайте сами.","Fair trade. Count the rounds yourself."));
            session.SaveNpcProgress();return true;
        }

        /// <summary>
        /// Nearest recovery anchor that lies more than 1 unit to the right of from, with the exit
        /// as fallback. Example: from x=10 with anchors at 10.5, 14 and 30 it picks 14; 10.5 is too
        /// close.
        /// </summary>
        Vector2 NextSafePoint(Vector2 from)
        { var layout=session.Layout;Vector2 best=layout.Exit;float value=float.MaxValue;
          foreach(Vector2 anchor in layout.RecoveryAnchors)
          {
              float d=Vector2.Distance(anchor,from);
              if(anchor.x>from.x+1&&d<value){value=d;best=anchor;}
          }
          return best; }

        /// <summary>
        /// Shows a temporary marker above target for 5 seconds and posts a notice.
        /// </summary>
        void ShowPoint(Vector2 target)
        {
            var hint=new GameObject("NPC optional route hint");
            hint.transform.SetParent(actor.transform,false);
            // A local child keeps the temporary marker with the moving NPC.
            hint.AddComponent<AlphaNpcRouteHint>().Initialize(target+Vector2.up*1.5f);
            var sprite=hint.AddComponent<SpriteRenderer>();sprite.sprite=CombatPixelArt.Warning();sprite.color=new Color(.6f,1,.75f);sprite.sortingOrder=13;
            Destroy(hint,5);
            session.Notify(session.Text("Проводник отметил следующую безопасную точку.","The guide marked the next safe point."));
        }

        /// <summary>
        /// Reports one item only, checked in order: the first unowned visible pickup within 7 (kind
        /// and total rounds, also marked), else the first visible live enemy within 9 (health
        /// rounded up), else a generic route line.
        /// </summary>
        void Survey()
        {
            string russian="Рядом: ",english="Nearby: ";bool found=false;
            foreach(var pickup in RuntimeWeaponPickup.All)
                if(pickup&&!pickup.Owner&&Vector2.Distance(pickup.transform.position,actor.Body.position)<7&&Visible(pickup.transform.position))
                {russian+=pickup.State.Kind+", заряд "+(pickup.State.Magazine+pickup.State.Reserve);english+=pickup.State.Kind+", rounds "+(pickup.State.Magazine+pickup.State.Reserve);ShowPoint(pickup.transform.position);found=true;break;}
            if(!found)foreach(PrototypeActor other in PrototypeActor.All)
                if(other is PrototypeEnemy enemy&&enemy.Alive&&Vector2.Distance(enemy.Body.position,actor.Body.position)<9&&Visible(enemy.Body.position))
                {russian+="замечен противник, здоровье "+Mathf.CeilToInt(enemy.Health);english+="visible enemy, health "+Mathf.CeilToInt(enemy.Health);found=true;break;}
            if(!found){russian+="обязательный путь открыт; укрытие не бессмертно.";english+="main route open; cover is destructible.";}
            session.Notify(session.Text(russian,english));
        }

        /// <summary>
        /// Every other visible NPC with this component within 8 units gets HearWarning, so calm
        /// ones become Afraid and all of them drop their work.
        /// </summary>
        void Broadcast()
        {
            foreach(AlphaNpcActions other in FindObjectsByType<AlphaNpcActions>(FindObjectsSortMode.None))
                if(other!=this&&Vector2.Distance(other.transform.position,transform.position)<8&&Visible(other.transform.position))other.HearWarning();
            session.PlaySfx("pickup");session.Notify(session.Text("Связист предупредил ближайших гражданских.","Radio warning reached nearby civilians."));
        }

        /// <summary>
        /// Scans a 7-wide window of the two rows above foot level, starting at the left, for a wood
        /// block with empty cells on both sides, outside protected zones and visible with surface
        /// tolerance. The first match is used.
        /// </summary>
        bool FindSideDoor(out Vector2Int result)
        {
            Vector2 point=actor.Body.position;int feet=Mathf.FloorToInt(point.y-definition.Height*.5f);
            for(int dx=-3;dx<=3;dx++)for(int dy=1;dy<=2;dy++)
            {
                int x=Mathf.FloorToInt(point.x)+dx,y=feet+dy;
                if(session.World.GetMaterial(x,y)==BlockMaterial.Wood&&!Protected(new Vector2(x+.5f,y+.5f))&&
                   !session.World.IsSolid(x-1,y)&&!session.World.IsSolid(x+1,y)&&Visible(new Vector2(x+.5f,y+.5f),true))
                {result=new Vector2Int(x,y);return true;}
            }
            result=default;return false;
        }

        /// <summary>
        /// The job lasts WorkSeconds, but never less than 0.9.
        /// </summary>
        void BeginWork(PrototypeActor target,RuntimeSharedEquipment equipment,Vector2Int workCell)
        {workTarget=target;workEquipment=equipment;cell=workCell;working=true;workUntil=now+Mathf.Max(.9f,profile.WorkSeconds);Pose="interact";}

        /// <summary>
        /// Finds a job for the role without spending stock. Repair prefers damaged equipment within
        /// 3 and then a damaged wood block nearby. Medic needs a wounded civilian within 2.2.
        /// DisableCamera targets a nervous turret within 4 and, for the trap variant, an
        /// operational steam, fan or drip hazard. It returns false when there is no stock or no
        /// target.
        /// </summary>
        bool TryStartService()
        {
            if(supplies<=0)return false;
            Vector2 point=actor.Body.position;
            if(profile.ServiceRole==AlphaNpcRole.Repair)
            {
                foreach(var equipment in RuntimeSharedEquipment.All)
                {
                    // Max health comes from the equipment's own definition, so only equipment that
                    // is actually damaged qualifies.
                    if(!equipment||equipment.Destroyed||equipment.Health>=equipment.State.Definition.MaxHealth||
                       Vector2.Distance(equipment.Body.position,point)>=3||!VisibleEquipment(equipment))continue;
                    BeginWork(null,equipment,default);return true;
                }
                for(int x=Mathf.FloorToInt(point.x)-2;x<=point.x+2;x++)
                    for(int y=Mathf.FloorToInt(point.y)-1;y<=point.y+1;y++)
                        if(session.World.GetMaterial(x,y)==BlockMaterial.Wood&&session.World.GetDamageStage(x,y)>0&&
                           Visible(new Vector2(x+.5f,y+.5f),true)){BeginWork(null,null,new Vector2Int(x,y));return true;}
            }
            if(profile.ServiceRole==AlphaNpcRole.Medic)
                foreach(PrototypeActor ally in PrototypeActor.All)
                    if(ally is CivilianPilot pilot&&ally!=actor&&ally.Alive&&ally.Health<(pilot.AlphaDefinition?.Health??24)&&
                       Vector2.Distance(ally.Body.position,point)<2.2f&&Visible(ally.Body.position))
                    {BeginWork(ally,null,default);return true;}
            if(profile.ServiceRole==AlphaNpcRole.DisableCamera)
                foreach(PrototypeActor other in PrototypeActor.All)
                    if(other is PrototypeEnemy enemy&&enemy.Alive&&enemy.Archetype==EnemyArchetype.NervousTurret&&
                       Vector2.Distance(enemy.Body.position,point)<4f&&Visible(enemy.Body.position))
                    {BeginWork(enemy,null,default);return true;}
            if(profile.ServiceRole==AlphaNpcRole.DisableCamera&&profile.Variant=="trap")
                foreach(RuntimeMapHazard hazard in FindObjectsByType<RuntimeMapHazard>(FindObjectsSortMode.None))
                    if(hazard.SourceOperational&&!hazard.StorySuppressed&&(hazard.Kind==MapHazardKind.Steam||
                       hazard.Kind==MapHazardKind.Fan||hazard.Kind==MapHazardKind.ChemicalDrip)&&
                       Vector2.Distance(hazard.transform.position,point)<4f&&
                       Visible((Vector2)hazard.transform.position+Vector2.up*.5f))
                {BeginWork(null,null,default);workHazard=hazard;return true;}
            return false;
        }

        /// <summary>
        /// Rechecks the target when the job finishes, since it may have moved, died or been fixed
        /// meanwhile; only a true result costs stock in Step. The medic range is 2.3 here against
        /// 2.2 at the start, which allows small drift.
        /// </summary>
        bool CompleteWork()
        {
            if(supplies<=0)return false;
            if(profile.ServiceRole==AlphaNpcRole.Repair)
            {
                if(workEquipment&&!workEquipment.Destroyed&&Vector2.Distance(workEquipment.Body.position,actor.Body.position)<3f&&
                   VisibleEquipment(workEquipment))
                    return workEquipment.TryRepair(35);
                if(session.World.GetMaterial(cell.x,cell.y)==BlockMaterial.Wood&&session.World.GetDamageStage(cell.x,cell.y)>0&&
                   Visible(cell+Vector2.one*.5f,true))
                {session.World.SetCell(cell.x,cell.y,BlockMaterial.Wood,true);return true;}
            }
            if(profile.ServiceRole==AlphaNpcRole.Medic&&workTarget is CivilianPilot ally&&ally.Alive&&
               Vector2.Distance(ally.Body.position,actor.Body.position)<2.3f&&Visible(ally.Body.position)&&ally.Health<(ally.AlphaDefinition?.Health??24))
            {ally.RestoreHealth(Mathf.Min(ally.AlphaDefinition?.Health??24,ally.Health+8));return true;}
            if(profile.ServiceRole==AlphaNpcRole.DisableCamera&&workTarget is PrototypeEnemy turret&&turret.Alive&&
               Vector2.Distance(turret.Body.position,actor.Body.position)<4f&&Visible(turret.Body.position))
            {turret.Freeze(4);return true;}
            if(profile.ServiceRole==AlphaNpcRole.DisableCamera&&workHazard&&!workHazard.StorySuppressed&&
               Vector2.Distance(workHazard.transform.position,actor.Body.position)<4f&&
               Visible((Vector2)workHazard.transform.position+Vector2.up*.5f))
            {workHazard.SetStorySuppressed(true);return true;}
            if(profile.ServiceRole==AlphaNpcRole.Supply&&workTarget&&workTarget.Alive&&
               Vector2.Distance(workTarget.Body.position,actor.Body.position)<3f&&Visible(workTarget.Body.position))
            {SpawnSupply();return true;}
            if(profile.ServiceRole==AlphaNpcRole.OpenSideDoor&&session.World.GetMaterial(cell.x,cell.y)==BlockMaterial.Wood&&
               !Protected(cell+Vector2.one*.5f)&&Visible(cell+Vector2.one*.5f,true))
            {session.World.DamageAt(cell+Vector2.one*.5f,100);return true;}
            return false;
        }

        /// <summary>
        /// The pickup kind is TradeWeapon clamped to 0..5, placed half a unit in the facing
        /// direction with a ".supply." id.
        /// </summary>
        void SpawnSupply()
        {
            var world=session.World;var host=actor.transform.parent;int kind=Mathf.Clamp(profile.TradeWeapon,0,5);
            Vector2 place=actor.Body.position+Vector2.right*actor.Facing*.5f;
            RuntimeWeaponPickup.Create(world,host,(PickupWeaponKind)kind,place,actor.EquipmentUserId+".supply."+(++sequence));
            session.PlaySfx("pickup");
        }

        /// <summary>
        /// Cells no longer wood are pruned first, so destroyed blocks free capacity. Each NPC keeps
        /// at most 2 blocks, and all NPCs within 20 units share a cap of 4. Example: own 1 plus
        /// others 2 is allowed, but own 1 plus others 3 reaches 4 and is refused. Decoy builders
        /// also need a prank left.
        /// </summary>
        bool TryBuild(int direction)
        {
            constructed.RemoveAll(p=>session.World.GetMaterial(p.x,p.y)!=BlockMaterial.Wood);
            if(supplies<=0||constructed.Count>=2||(profile.ServiceRole==AlphaNpcRole.BuildDecoy&&mischief<=0))return false;
            // The target cell is two tiles ahead at foot level; the extra 0.15 absorbs small
            // sinking below the floor line.
            int x=Mathf.FloorToInt(actor.Body.position.x)+direction*2;int feet=Mathf.FloorToInt(actor.Body.position.y-definition.Height*.5f+.15f);
            if(!SafeCell(x,feet))return false;
            int active=0;foreach(AlphaNpcActions other in FindObjectsByType<AlphaNpcActions>(FindObjectsSortMode.None))
                if(other!=this&&Vector2.Distance(other.transform.position,transform.position)<20)active+=other.constructed.Count;
            if(active+constructed.Count>=4)return false;
            cell=new Vector2Int(x,feet);building=true;decoyWork=profile.ServiceRole==AlphaNpcRole.BuildDecoy;workUntil=now+1.5f;Pose="build";
            return true;
        }

        /// <summary>
        /// Mischievous NPCs with stock may start a decoy when the cooldown is over and no enemy is
        /// near. Only one decoy build is active within 20 units at a time, and the five cells
        /// centered on the target must all have floor below and free space above.
        /// </summary>
        void TryMischief()
        {
            if(mischief<=0||supplies<=0||now<nextMischief||profile.Mood!=AlphaNpcDisposition.Mischievous||LocalDanger())return;
            foreach(AlphaNpcActions other in FindObjectsByType<AlphaNpcActions>(FindObjectsSortMode.None))
                if(other!=this&&other.decoyWork&&Vector2.Distance(other.transform.position,transform.position)<20)return;
            int x=Mathf.FloorToInt(actor.Body.position.x)+actor.Facing*2;int feet=Mathf.FloorToInt(actor.Body.position.y-definition.Height*.5f+.15f);
            if(!SafeCell(x,feet))return;
            for(int dx=-2;dx<=2;dx++)if(!session.World.IsSolid(x+dx,feet-1)||session.World.IsSolid(x+dx,feet+1))return;
            cell=new Vector2Int(x,feet);building=decoyWork=true;workUntil=now+1.5f;Pose="build";
            RuntimeBotQuip.Say(actor,session.Text("Сейчас заведу утку. Она всего лишь громкая!","Winding up the duck. It is only loud!"));
        }

        /// <summary>
        /// The ignoredAggressor and ignoredVisible parameters are not read; Aggressor and
        /// ThreatVisible supply the threat instead. The order matters: the clock advances, mounted
        /// handling, motor lock, reactions, service lock, jobs, escort, then idle tasks, and the
        /// earlier branches return before the later ones run.
        /// </summary>
        public bool Step(PrototypeActor ignoredAggressor,bool ignoredVisible,ref int direction)
        {
            now+=clock.Step(Time.time,Time.fixedDeltaTime);
            // A mounted NPC cannot use a bush, so cover states end while React still runs; the
            // result is false in this case.
            if(actor.MountedEquipment)
            {
                if(reaction==Reaction.CoverApproach||reaction==Reaction.CoverWait)FinishReaction();
                React(ref direction);return false;
            }
            if(Time.time<actor.MotorLockedUntil){CancelWork();Pose="hit";return true;}
            if(React(ref direction))return true;
            if(AccountServicesUnavailable060)
            {Pose="service-unavailable";return false;}
            if(working||building)
            {
                Pose=building?"build":"interact";Stop();
                // Danger interrupts the job, with the turret being disabled excepted, and pushes
                // the next action back 4 and the next prank back 8.
                if(LocalDanger(profile.ServiceRole==AlphaNpcRole.DisableCamera?workTarget:null)){CancelWork();nextAction=now+4;nextMischief=now+8;return true;}
                if(now>=workUntil)
                {
                    bool completed=false;
                    // The target cell is checked again at completion. A decoy always counts as
                    // done, but a wood block counts only when the session accepts the placement.
                    if(building&&SafeCell(cell.x,cell.y)&&supplies>0)
                    {
                        if(decoyWork){
                            AlphaNpcDecoy.Create(session,actor.EquipmentUserId,actor.transform.parent,
                                (Vector2)cell+Vector2.one*.5f,actor.EquipmentUserId+".decoy."+(++sequence));
                            mischief--;nextMischief=now+12;
                        }
                        else if(session.TryPlaceConstruction(actor,cell.x,cell.y,BlockMaterial.Wood)){constructed.Add(cell);completed=true;}
                        if(decoyWork)completed=true;
                    }
                    else if(working)completed=CompleteWork();
                    // One unit of stock is spent for any completed job or build. A success waits 9
                    // before the next action and a failure only 3.
                    if(completed)
                    {supplies--;session.Notify(session.Text(definition.Name+": дело сделано. Запас: "+supplies,profile.EnglishName+": job done. Stock: "+supplies));session.SaveNpcProgress();}
                    CancelWork();nextAction=now+(completed?9:3);
                }
                return true;
            }
            if(escort)
            {
                float remaining=travelTarget.x-actor.Body.position.x;
                // Arrival means within 0.8 horizontally. A courier then drops its supply and
                // spends stock only on arrival.
                if(Mathf.Abs(remaining)<.8f)
                {
                    escort=false;Stop();Pose="cheer";nextAction=now+2;
                    if(courier&&supplies>0){SpawnSupply();supplies--;courier=false;session.SaveNpcProgress();}
                    return true;
                }
                direction=remaining>0?1:-1;Pose="run";Move(direction,definition.Speed);
                // When the path ahead is unsupported the escort stops and the marker is shown, so
                // the hero still sees the destination.
                if(!SupportedMove(direction)){escort=false;courier=false;ShowPoint(travelTarget);}
                return true;
            }
            // During the cooldown a cheer or interact pose is kept and anything else becomes idle.
            // After it, idle tasks are tried every 2.
            if(now<nextAction){Pose=Pose=="cheer"||Pose=="interact"?Pose:"idle";return false;}nextAction=now+2;Pose="idle";
            if((profile.ServiceRole==AlphaNpcRole.Repair||profile.ServiceRole==AlphaNpcRole.Medic||profile.ServiceRole==AlphaNpcRole.DisableCamera)&&TryStartService())return true;
            if(profile.ServiceRole==AlphaNpcRole.Build&&TryBuild(direction))return true;
            if(profile.ServiceRole==AlphaNpcRole.Radio&&supplies>0&&LocalDanger())
            {Broadcast();supplies--;nextAction=now+6;session.SaveNpcProgress();}
            TryMischief();
            // Definitions that cannot use items follow the nearest visible hero within 5,
            // approaching at 65% speed until 2 units away, and otherwise stand still.
            if(!definition.CanUseItems)
            {
                PrototypeHeroController hero=session.NearestHero(actor.Body.position);
                if(hero&&hero.Alive&&Vector2.Distance(hero.Body.position,actor.Body.position)<5&&Visible(hero.Body.position))
                {
                    direction=hero.Body.position.x>=actor.Body.position.x?1:-1;
                    if(Vector2.Distance(hero.Body.position,actor.Body.position)>2){Move(direction,definition.Speed*.65f);Pose="run";return true;}
                }
                Stop();return true;
            }
            return false;
        }

        /// <summary>
        /// Memory ages are taken against Time.time, and timers are saved as remaining durations
        /// against now. Both are therefore independent of either clock when loaded.
        /// </summary>
        public AlphaNpcActionSnapshot Capture()
        {
            var memoryList=new List<AlphaNpcMemorySnapshot>();
            foreach(var item in memories)memoryList.Add(new AlphaNpcMemorySnapshot{ActorId=item.Key,DeliberateActs=item.Value.Acts,LastActAge=Mathf.Max(0,Time.time-item.Value.Last)});
            return new AlphaNpcActionSnapshot{Supplies=supplies,Tools=tools,MischiefRemaining=mischief,
                ActionSequence=sequence,TradedIds=new List<string>(tradedIds).ToArray(),
                AggressorId=aggressorId,Memories=memoryList.ToArray(),Reaction=(int)reaction,
                ReactionRemaining=Mathf.Max(0,stateUntil-now),ActionCooldown=Mathf.Max(0,nextAction-now),
                MischiefCooldown=Mathf.Max(0,nextMischief-now),EscortActive=escort,CourierActive=courier,
                TravelTarget=travelTarget,Structures=constructed.ToArray()};
        }

        /// <summary>
        /// Rebuilds the state from a save and clamps every count to the profile's limits. It does
        /// nothing on null. Memory ages are turned back into Time.time stamps, and timers are
        /// measured from the current now.
        /// </summary>
        public void Restore(AlphaNpcActionSnapshot saved)
        {
            if(saved==null)return;
            supplies=Mathf.Clamp(saved.Supplies,0,profile.Stock);tools=Mathf.Clamp(saved.Tools,0,profile.ToolStock);
            mischief=Mathf.Clamp(saved.MischiefRemaining,0,3);sequence=Mathf.Max(0,saved.ActionSequence);
            tradedIds.Clear();if(saved.TradedIds!=null)foreach(string id in saved.TradedIds)if(!string.IsNullOrEmpty(id))tradedIds.Add(id);
            memories.Clear();
            if(saved.Memories!=null)foreach(AlphaNpcMemorySnapshot memory in saved.Memories)
                if(!string.IsNullOrEmpty(memory.ActorId))memories[memory.ActorId]=new Memory{Acts=Mathf.Clamp(memory.DeliberateActs,0,100),Last=Time.time-Mathf.Max(0,memory.LastActAge)};
            aggressorId=saved.AggressorId;aggressor=null;reaction=(Reaction)Mathf.Clamp(saved.Reaction,0,(int)Reaction.Disarmed);
            stateUntil=now+Mathf.Max(0,saved.ReactionRemaining);
            nextAction=now+Mathf.Max(0,saved.ActionCooldown);nextMischief=now+Mathf.Max(0,saved.MischiefCooldown);
            escort=saved.EscortActive;courier=saved.CourierActive;travelTarget=saved.TravelTarget;
            constructed.Clear();if(saved.Structures!=null)foreach(Vector2Int place in saved.Structures)
                if(constructed.Count<2&&!constructed.Contains(place)&&session.World.GetMaterial(place.x,place.y)==BlockMaterial.Wood)constructed.Add(place);
            CancelWork();CancelCover();if(saved.Reaction==8||saved.Reaction==9){reaction=Reaction.Retreat;stateUntil=now+1;}
            // A restored attack counts as already delivered, so loading a save
            // cannot fire it a second time.
            attackCommitted=reaction==Reaction.Retaliating;
            clock.Clear();
        }

        /// <summary>
        /// Restores only the economy (stock, tools, pranks, sequence and traded ids) and leaves
        /// reaction, memories and timers as they are.
        /// </summary>
        public void RestoreEconomicState(int stock,int carriedTools,int pranks,int nextSequence,string[] paidItems)
        {
            supplies=Mathf.Clamp(stock,0,profile.Stock);
            tools=Mathf.Clamp(carriedTools,0,profile.ToolStock);
            mischief=Mathf.Clamp(pranks,0,3);
            sequence=Mathf.Max(0,nextSequence);
            tradedIds.Clear();
            if(paidItems!=null)foreach(string item in paidItems)if(!string.IsNullOrEmpty(item))tradedIds.Add(item);
        }
        /// <summary>
        /// Acts is the current streak of deliberate acts; Last is the Time.time of the most recent
        /// event.
        /// </summary>
        sealed class Memory{public int Acts;public float Last;}
    }
}
