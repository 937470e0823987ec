/*
 * Moves special enemies and plans brief tactical maneuvers for ground enemies.
 * AlphaEnemyMotor.Navigate steers hovering bodies within a height band around a remembered home,
 * and lets crawlers climb walls by switching gravity off. It returns false when the caller should
 * fall back to ordinary movement. AlphaEnemyTactics remembers the last hero sighting, relays
 * warnings to nearby allies, and through TryGoal picks a retreat, cover or flank goal, each with
 * its own timer and replanning cooldown. Capture and Restore snapshot that state, and both classes
 * shift their stored world positions when the floating origin moves.
 */
using UnityEngine;
namespace Syvotix {
public sealed class AlphaEnemyMotor:MonoBehaviour {
    /// <summary>
    /// hoverHome is the spawn height plus 1.5; hovering targets are clamped to within 3 units of
    /// it.
    /// </summary>
    private PrototypeEnemy actor; private AlphaActorDefinition definition; private float hoverHome;
    public void OnFloatingOriginShift(Vector2 delta){hoverHome+=delta.y;}
    /// <summary>
    /// Navigate and Hit read actor and definition, so Initialize must run before either is called.
    /// </summary>
    public void Initialize(PrototypeEnemy owner,AlphaActorDefinition profile){actor=owner;definition=profile;hoverHome=owner.Body.position.y+1.5f;if(profile.MovementRole==AlphaMovementRole.Hover)actor.Body.gravityScale=0;}
    private bool Hit(Vector2 origin,Vector2 direction,float distance,out RaycastHit2D nearest){
        // This returns the first hit in the array that is solid, is not the actor's own body and
        // does not belong to any actor, using a box shrunk to 85% of the body.
        foreach(RaycastHit2D hit in Physics2D.BoxCastAll(origin,definition.BodySize*0.85f,0,direction,distance))
            if(hit.collider&&!hit.collider.isTrigger&&hit.rigidbody!=actor.Body&&hit.collider.GetComponentInParent<PrototypeActor>()==null){nearest=hit;return true;}
        nearest=default(RaycastHit2D);return false;
    }
    public bool Navigate(Vector2 goal,float speed){
        Rigidbody2D body=actor.Body;
        if(definition.MovementRole==AlphaMovementRole.Hover){
            // For example, with hoverHome 5 and goal.y 10, the wanted height 11.5 is clamped to 8.
            body.gravityScale=0;float heightGoal=Mathf.Clamp(goal.y+1.5f,hoverHome-3,hoverHome+3);
            // Within 3 units horizontally the enemy only adjusts height; otherwise velocity is
            // twice the offset, capped at speed. An offset of (0,2) at speed 3 gives (0,4), capped
            // to (0,3).
            Vector2 target=new Vector2(goal.x-body.position.x,heightGoal-body.position.y);if(Mathf.Abs(target.x)<3)target.x=0;Vector2 velocity=Vector2.ClampMagnitude(target*2,speed);
            // When blocked within 0.5 units, the enemy slides along the surface at 60% speed. The
            // tangent is flipped so its vertical part follows the sign of target.y, going upward
            // when target.y is zero.
            if(Hit(body.position,velocity.normalized,0.5f,out RaycastHit2D blocked)){Vector2 slide=Vector2.Perpendicular(blocked.normal);velocity=slide*Mathf.Sign(slide.y)*Mathf.Sign(target.y==0?1:target.y)*speed*0.6f;}
            // This accelerates toward the wanted velocity by at most 12 units per second per
            // second, scaled by the action time scale. It uses fixedDeltaTime, so it expects to be
            // called from the physics step.
            body.linearVelocity=Vector2.MoveTowards(body.linearVelocity,velocity,12*Time.fixedDeltaTime*actor.ActionTimeScale);return true;
        }
        if(definition.MovementRole==AlphaMovementRole.Crawler){
            int direction=goal.x>=body.position.x?1:-1;
            // The enemy climbs only when a mostly vertical wall (|normal.x| > 0.65) is within 0.25
            // units ahead and the goal is more than 0.2 units higher. Gravity is turned off, and a
            // small push keeps the body against the wall.
            if(Hit(body.position,Vector2.right*direction,0.25f,out RaycastHit2D wall)&&Mathf.Abs(wall.normal.x)>0.65f&&goal.y>body.position.y+0.2f){body.gravityScale=0;body.linearVelocity=new Vector2(direction*0.5f,Mathf.Min(2.7f,speed));return true;}
            body.gravityScale=1;
        }
        // Returning false hands ground movement back to the caller.
        return false;
    }
    private void FixedUpdate(){
        if(!actor||!actor.Alive)return;
        // Gravity is restored once no wall lies ahead in the facing direction, so a clinging
        // crawler drops when it is no longer in front of a wall.
        if(definition.MovementRole==AlphaMovementRole.Crawler&&!Hit(actor.Body.position,Vector2.right*actor.Facing,0.3f,out _))actor.Body.gravityScale=1;
    }
}
internal sealed class AlphaEnemyTactics {
    private enum Mode { None,Retreat,Flank,Cover }
    private readonly AlphaEnemyBrain brain;private readonly PrototypeEnemy actor;private readonly PrototypeGameSession session;private readonly AlphaActorDefinition definition;private readonly float fullHealth;
    /// <summary>
    /// remaining is the current maneuver's timer, decision the cooldown before the next plan,
    /// report the relay cooldown, and hold the dwell time at the goal. observationAge counts
    /// seconds since the last sighting and is capped at 60. cover is not snapshotted; coverFeet is
    /// used to find the bush again.
    /// </summary>
    private Mode mode;private float remaining,decision,report,observationAge,lastObservationClock,hold;private bool hasObservation;private Vector2 goal,observed,coverFeet;private string allyId;private RuntimeBush cover;
    public void OnFloatingOriginShift(Vector2 delta){goal+=delta;observed+=delta;coverFeet+=delta;}
    public string Intent { get { return mode==Mode.Retreat?"retreat-to-help":mode==Mode.Flank?"flank":mode==Mode.Cover?"cover-ambush":""; } }
    public Vector2 Goal { get { return goal; } }
    /// <summary>
    /// Turrets, near-zero speed, hover movers and bodies with gravity switched off are treated as
    /// immobile.
    /// </summary>
    public bool Mobile { get { return definition.BehaviorId!="turret" && definition.Speed>0.01f && definition.MovementRole!=AlphaMovementRole.Hover && actor.Body.gravityScale>0; } }
    /// <summary>
    /// An observationAge of 60 starts the sighting as stale, and decision delays the first plan by
    /// 1.1 seconds.
    /// </summary>
    public AlphaEnemyTactics(AlphaEnemyBrain owner,PrototypeGameSession game,PrototypeEnemy body,AlphaActorDefinition data){brain=owner;session=game;actor=body;definition=data;fullHealth=data.EnemyProfile().Health;decision=1.1f;observationAge=60;lastObservationClock=Time.time;}
    /// <summary>
    /// The age includes the time elapsed since the last Observe, so the snapshot reflects the
    /// current moment.
    /// </summary>
    public Syvotix.Progression.MvpEnemyTacticalState Capture(){return new Syvotix.Progression.MvpEnemyTacticalState{Mode=(int)mode,Remaining=Mathf.Max(0,remaining),DecisionRemaining=Mathf.Max(0,decision),ReportRemaining=Mathf.Max(0,report),ObservationAge=Mathf.Min(60,observationAge+Mathf.Max(0,Time.time-lastObservationClock)),HoldRemaining=Mathf.Max(0,hold),HasObservation=hasObservation,Goal=goal,Observed=observed,CoverFeet=coverFeet,AllyId=allyId};}
    public void Restore(Syvotix.Progression.MvpEnemyTacticalState state) {
        lastObservationClock=Time.time;
        // A null snapshot resets everything to the same fresh state the constructor sets up.
        if(state==null){mode=Mode.None;remaining=report=hold=0f;decision=1.1f;observationAge=60f;hasObservation=false;observed=goal=coverFeet=Vector2.zero;allyId=null;cover=null;return;}
        if(!state.IsValid())throw new System.ArgumentException("Invalid native enemy tactical snapshot");
        lastObservationClock=Time.time;mode=(Mode)state.Mode;remaining=state.Remaining;decision=state.DecisionRemaining;report=state.ReportRemaining;observationAge=state.ObservationAge;hold=state.HoldRemaining;
        hasObservation=state.HasObservation;goal=state.Goal;observed=state.Observed;coverFeet=state.CoverFeet;allyId=state.AllyId;cover=null;
    }
    /// <summary>
    /// The time to live is 2 minus the age: a sighting 0.5 seconds old is reported for 1.5 more
    /// seconds.
    /// </summary>
    public bool Report(out Vector2 position,out float ttl){position=observed;ttl=Mathf.Max(0,2-observationAge);return hasObservation&&ttl>0;}
    public void Observe(float dt,PrototypeHeroController target,bool visible){
        // Timers tick by dt, but the observation age advances by real Time.time elapsed.
        remaining=Mathf.Max(0,remaining-dt);decision=Mathf.Max(0,decision-dt);report=Mathf.Max(0,report-dt);float wall=Mathf.Max(0,Time.time-lastObservationClock);lastObservationClock=Time.time;observationAge=Mathf.Min(60,observationAge+wall);
        if(visible){observed=target.Body.position;hasObservation=true;observationAge=0;}
        // Relaying happens only with a sighting under 2 seconds old, and at most once every 1.4
        // seconds.
        if(report>0||!hasObservation||observationAge>=2)return;report=1.4f;
        RuntimeBotProfile tactics=new RuntimeBotProfile((int)session.Difficulty,BotGoal.Engage,0,session.EffectiveDifficultyProfile);if((tactics.PlanningCapabilities&BotPlanningCapabilities.Coordination)==0)return;
        // This warns living allies in the same session that are within 6 units and in sight,
        // stopping after 4 have accepted the warning.
        int relayed=0;foreach(PrototypeActor other in PrototypeActor.All){PrototypeEnemy ally=other as PrototypeEnemy;if(ally==null||ally==actor||!ally.Alive||ally.Brain==null||ally.Brain.TacticalSession!=session||Vector2.Distance(ally.Body.position,actor.Body.position)>6||!actor.HasLineOfSight(ally.Body.position))continue;if(ally.Brain.ReceiveTacticalWarning(actor)&&++relayed>=4)break;}
    }
    public bool TryPrecisionApproach(Vector2 destination){
        if(mode!=Mode.Cover || remaining<=0 || !Mobile || actor.MountedEquipment || !cover || cover.Destroyed || !cover.isActiveAndEnabled)return false;
        // The precise approach applies only when the destination is exactly the cover goal, the
        // goal is within 1.25 units, and the route is flat.
        if((destination-goal).sqrMagnitude>0.0001f || Vector2.Distance(actor.Body.position,goal)>1.25f || !FlatRoute(goal))return false;
        float dx=goal.x-actor.Body.position.x;if(Mathf.Abs(dx)<0.01f)return false;
        // This is a proportional approach: dx 0.1 gives speed 0.6, clamped to the definition
        // speed, while vertical velocity is kept.
        float precise=Mathf.Clamp(dx*6,-definition.Speed,definition.Speed)*actor.ActionTimeScale;actor.Body.linearVelocity=new Vector2(precise,actor.Body.linearVelocity.y);return true;
    }
    private bool FlatRoute(Vector2 destination){
        // A route is flat when the height differs by no more than 0.35 and every sample taken each
        // 0.3 units has a solid block just below the feet. Each sample must also have no solid
        // collider overlapping the 94% body box other than actors, the own body or weapon pickups.
        // A 0.6 route samples 0, 0.3 and 0.6.
        Vector2 start=actor.Body.position;if(Mathf.Abs(destination.y-start.y)>0.35f)return false;
        float floor=start.y-definition.Height*0.5f;float distance=Mathf.Abs(destination.x-start.x);for(float traveled=0;traveled<=distance+0.01f;traveled+=0.3f){float x=Mathf.Lerp(start.x,destination.x,distance>0.001f?Mathf.Min(1,traveled/distance):0);if(!session.World.IsSolid(Mathf.FloorToInt(x),Mathf.FloorToInt(floor-0.12f)))return false;foreach(Collider2D hit in Physics2D.OverlapBoxAll(new Vector2(x,start.y),definition.BodySize*0.94f,0))if(hit&&!hit.isTrigger&&hit.attachedRigidbody!=actor.Body&&hit.GetComponentInParent<PrototypeActor>()==null&&hit.GetComponentInParent<RuntimeWeaponPickup>()==null)return false;}return true;
    }
    private PrototypeEnemy NearestAlly(bool safer){
        PrototypeEnemy best=null;float bestDistance=10;foreach(PrototypeActor other in PrototypeActor.All){PrototypeEnemy ally=other as PrototypeEnemy;
        // A safer ally must be at least 0.5 units farther from the sighting than this actor;
        // otherwise the ally must be mobile. Either way, it must be within 10 units, in sight and
        // reachable on a flat route.
        if(ally==null||ally==actor||!ally.Alive||ally.Body==null||ally.Brain==null||ally.Brain.TacticalSession!=session||ally.MountedEquipment||(!safer&&!ally.Brain.TacticalMobile))continue;float d=Vector2.Distance(actor.Body.position,ally.Body.position);if(d>=bestDistance||!actor.HasLineOfSight(ally.Body.position))continue;if(safer&&Vector2.Distance(ally.Body.position,observed)<Vector2.Distance(actor.Body.position,observed)+0.5f)continue;Vector2 landing=new Vector2(ally.Body.position.x,actor.Body.position.y);if(FlatRoute(landing)){best=ally;bestDistance=d;}}return best;
    }
    private RuntimeBush FindCover(){
        // A bush must be within 3.4 units and exceed the body by 0.08 on both axes. The goal puts
        // the body centre half a height above the bush origin.
        RuntimeBush best=null;float bestDistance=3.4f;foreach(RuntimeBush bush in RuntimeEnvironmentProps.Bushes){if(bush==null||bush.Destroyed||!bush.isActiveAndEnabled||definition.Width>bush.CoverBounds.size.x-0.08f||definition.Height>bush.CoverBounds.size.y-0.08f)continue;Vector2 feet=new Vector2(bush.transform.position.x,bush.transform.position.y+definition.Height*0.5f);float d=Vector2.Distance(actor.Body.position,feet);if(d>=bestDistance||!FlatRoute(feet))continue;best=bush;bestDistance=d;}return best;
    }
    private void Begin(Mode next,Vector2 point,float duration,PrototypeEnemy ally=null,RuntimeBush bush=null){
        // Retreat blocks replanning for 7 seconds and the other modes for 5. Holding lasts 0.5
        // seconds in cover and 0.1 seconds otherwise.
        mode=next;goal=point;remaining=duration;decision=next==Mode.Retreat?7:5;hold=next==Mode.Cover?0.5f:0.1f;allyId=ally==null?null:ally.EquipmentUserId;cover=bush;coverFeet=bush==null?Vector2.zero:(Vector2)bush.transform.position;RuntimeBotQuip.Request(actor,BotFaction.Hostile,next==Mode.Cover?BotQuipContext.Ambush:next==Mode.Retreat?BotQuipContext.Retreat:BotQuipContext.Rally,session.Russian);
    }
    private void Cancel(){mode=Mode.None;remaining=0;hold=0;cover=null;allyId=null;coverFeet=Vector2.zero;}
    public bool TryGoal(float dt,PrototypeHeroController target,bool visible,out Vector2 destination,out bool wait){
        destination=goal;wait=false;if(!Mobile || actor.MountedEquipment){Cancel();return false;}
        if(mode!=Mode.None){
            if(remaining<=0){Cancel();return false;}
            // After Restore, cover is null, so the bush is found again by matching its position
            // within 0.05.
            if(mode==Mode.Cover && cover==null){foreach(RuntimeBush bush in RuntimeEnvironmentProps.Bushes)if(bush && !bush.Destroyed && Vector2.Distance(bush.transform.position,coverFeet)<0.05f){cover=bush;break;}}
            // Cover is abandoned as soon as the hero is not visible.
            if(mode==Mode.Cover && (!cover || cover.Destroyed || !cover.isActiveAndEnabled || !visible)){Cancel();return false;}
            if(mode==Mode.Retreat && allyId!=null){bool alive=false;foreach(PrototypeActor other in PrototypeActor.All){PrototypeEnemy ally=other as PrototypeEnemy;if(ally!=null&&ally.Alive&&ally.EquipmentUserId==allyId){alive=true;break;}}if(!alive){Cancel();return false;}}
            // A blocked route cancels the maneuver and caps decision at 1 second, so a new plan
            // comes soon.
            if(!FlatRoute(goal)){Cancel();decision=Mathf.Min(decision,1);return false;}
            // Arrival means being inside the bush bounds for cover, or within 0.45 units of the
            // goal otherwise. The enemy then waits until hold runs out, after which the maneuver
            // ends.
            if(mode==Mode.Cover?actor.GetComponent<Collider2D>()!=null&&cover.Contains(actor.GetComponent<Collider2D>().bounds):Vector2.Distance(actor.Body.position,goal)<0.45f){hold=Mathf.Max(0,hold-dt);wait=hold>0;if(!wait){Cancel();return false;}}
            destination=goal;return true;
        }
        if(decision>0 || !visible || !hasObservation)return false;
        RuntimeBotProfile profile=new RuntimeBotProfile((int)session.Difficulty,BotGoal.Engage,0,session.EffectiveDifficultyProfile);
        // allies counts living heroes this actor can detect. threat starts at 1 and counts allied
        // enemies within 6 units and in sight.
        float health=actor.Health/Mathf.Max(1,fullHealth);int allies=0,threat=1;foreach(PrototypeActor other in PrototypeActor.All){PrototypeHeroController hero=other as PrototypeHeroController;if(hero!=null&&hero.Alive&&actor.CanDetect(hero))allies++;else{PrototypeEnemy ally=other as PrototypeEnemy;if(ally!=null&&ally!=actor&&ally.Alive&&ally.Brain!=null&&ally.Brain.TacticalSession==session&&Vector2.Distance(ally.Body.position,actor.Body.position)<6&&actor.HasLineOfSight(ally.Body.position))threat++;}}
        if((profile.PlanningCapabilities&BotPlanningCapabilities.Retreat)!=0 && (health<0.4f || allies>=threat+1)){
            PrototypeEnemy ally=NearestAlly(true);float away=Mathf.Sign(actor.Body.position.x-observed.x);if(away==0)away=actor.Facing;
            // Example: at x 5 with the sighting at x 8, away is -1. Without an ally the landing is
            // x 2.5; with an ally it is 0.8 units beyond that ally's x, on the side away from the
            // hero.
            Vector2 landing=ally==null?actor.Body.position+Vector2.right*away*2.5f:new Vector2(ally.Body.position.x-away*0.8f,actor.Body.position.y);
            if(FlatRoute(landing)){Begin(Mode.Retreat,landing,3,ally);destination=goal;return true;}
        }
        // Cover is chosen only at 40% to 80% health and only for definitions that can use items.
        if((profile.PlanningCapabilities&BotPlanningCapabilities.Deception)!=0 && health<0.8f && health>=0.4f && definition.CanUseItems){RuntimeBush bush=FindCover();if(bush){Begin(Mode.Cover,new Vector2(bush.transform.position.x,bush.transform.position.y+definition.Height*0.5f),3.5f,null,bush);destination=goal;return true;}}
        // The ordinal id comparison gives the two partners opposite signs, so they flank 2.8 units
        // to either side of the sighting. A flank must move the enemy more than 0.8 units.
        if((profile.PlanningCapabilities&BotPlanningCapabilities.Coordination)!=0 && Vector2.Distance(actor.Body.position,observed)>3.4f){PrototypeEnemy ally=NearestAlly(false);if(ally!=null&&ally.CanDetect(target)){int side=string.Compare(actor.EquipmentUserId,ally.EquipmentUserId,System.StringComparison.Ordinal)<0?-1:1;Vector2 landing=new Vector2(observed.x+side*2.8f,actor.Body.position.y);if(Mathf.Abs(landing.x-actor.Body.position.x)>0.8f&&FlatRoute(landing)){Begin(Mode.Flank,landing,1.8f,ally);destination=goal;return true;}}}
        // With no maneuver chosen, the next attempt waits for the profile's planning interval.
        decision=profile.PlanningSeconds;return false;
    }
}
}
