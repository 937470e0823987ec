/*
 * Builds boss attack kernels from a catalog id and runs the physical appendages a boss throws out,
 * each of which travels from an origin to a destination and back while striking actors and
 * terrain. AlphaBossPatterns maps each supported id to two or three phases, and the first value of
 * those phases falls from 1 toward smaller values. AlphaBossLimb is spawned from an
 * AlphaBossLimbState and steers itself each physics step under the owning boss's timing. It
 * damages what it touches and reports when it breaks. Capture turns a live limb back into that
 * same state type, so the limb can be saved and rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Syvotix
{
    /// <summary>
    /// An id with no case throws ArgumentException instead of returning null, so callers must pass
    /// only ids listed here.
    /// </summary>
    public static class AlphaBossPatterns{public static AlphaBossKernel Create(string catalogId){switch(catalogId){case"E01-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.75f,.9f,1.4f,default(AlphaBossAttack)),new AlphaBossPhase(.55f,.8f,.9f,1.7f,AlphaBossAttack.FootSlam,AlphaBossAttack.RocketVolley));case"E02-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.8f,.8f,1.6f,AlphaBossAttack.FloorPress),new AlphaBossPhase(.5f,.85f,1f,1.9f,AlphaBossAttack.SteamLane,AlphaBossAttack.FloorPress));case"E09-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.65f,1.1f,1.5f,AlphaBossAttack.FlameCone),new AlphaBossPhase(.6f,.8f,1.1f,1.8f,AlphaBossAttack.BoilerHop,AlphaBossAttack.FlameCone),new AlphaBossPhase(.25f,.65f,.8f,1.9f,AlphaBossAttack.FlameCone,AlphaBossAttack.BoilerHop));case"E10-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.85f,1.5f,1.6f,AlphaBossAttack.ChainSwing),new AlphaBossPhase(.5f,.9f,.9f,1.8f,AlphaBossAttack.HatchVolley,AlphaBossAttack.ChainSwing));case"E12-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.8f,.85f,2f,AlphaBossAttack.Dive),new AlphaBossPhase(.45f,.85f,.8f,2.2f,AlphaBossAttack.TailSweep,AlphaBossAttack.Dive));case"BOSS_SUPERINTELLIGENCE":return new AlphaBossKernel(new AlphaBossPhase(1f,.8f,.9f,1.4f,AlphaBossAttack.ShutterVolley),new AlphaBossPhase(.66f,1f,1f,1.8f,AlphaBossAttack.PortalAdds,AlphaBossAttack.ShutterVolley),new AlphaBossPhase(.33f,.95f,1f,2.2f,AlphaBossAttack.FloorPulse,AlphaBossAttack.ShutterVolley));case"E03-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.8f,.9f,1.5f,AlphaBossAttack.EyeVolley,AlphaBossAttack.StoneThrow),new AlphaBossPhase(.5f,.9f,1f,2f,AlphaBossAttack.StoneThrow,AlphaBossAttack.StoneThrow,AlphaBossAttack.EyeVolley));case"E04-5":return new AlphaBossKernel(new AlphaBossPhase(1f,1f,.8f,2f,AlphaBossAttack.HandPress),new AlphaBossPhase(.55f,1.1f,1.2f,2.4f,AlphaBossAttack.HandPress,AlphaBossAttack.RubbleShower));case"E05-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.9f,1f,1.8f,AlphaBossAttack.LegStep,AlphaBossAttack.CannonSweep),new AlphaBossPhase(.5f,.9f,.8f,2.3f,AlphaBossAttack.HatchVolley));case"E06-5":return new AlphaBossKernel(new AlphaBossPhase(1f,1f,.9f,1.8f,AlphaBossAttack.LightningColumn),new AlphaBossPhase(.55f,1.1f,1.1f,2.5f,AlphaBossAttack.LightningColumn,AlphaBossAttack.VerticalStomp));case"E07-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.85f,.9f,2f,AlphaBossAttack.DeliveryDive,AlphaBossAttack.CargoDrop),new AlphaBossPhase(.5f,.9f,.9f,2.4f,AlphaBossAttack.DeliveryDive,AlphaBossAttack.ClawSwipes));case"E08-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.85f,.75f,1.8f,AlphaBossAttack.BoarCharge,AlphaBossAttack.ReflectorOrb),new AlphaBossPhase(.5f,.9f,.75f,2.1f,AlphaBossAttack.BoarCharge,AlphaBossAttack.BoarCharge,AlphaBossAttack.ReflectorOrb));case"E11-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.9f,.9f,1.7f,AlphaBossAttack.CannonSwap,AlphaBossAttack.HatchVolley),new AlphaBossPhase(.5f,1f,.9f,2.1f,AlphaBossAttack.CannonSwap,AlphaBossAttack.RollingBomb));case"E13-5":return new AlphaBossKernel(new AlphaBossPhase(1f,1f,.7f,1.6f,AlphaBossAttack.RailShot,AlphaBossAttack.LegStep),new AlphaBossPhase(.5f,1f,.9f,2.2f,AlphaBossAttack.LegStep,AlphaBossAttack.RocketVolley));case"E14-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.9f,.75f,2f,AlphaBossAttack.BiteLunge),new AlphaBossPhase(.5f,1f,.85f,2.4f,AlphaBossAttack.TailSweep,AlphaBossAttack.BiteLunge));case"E15-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.9f,1f,1.9f,AlphaBossAttack.RootJab,AlphaBossAttack.SporeBurst),new AlphaBossPhase(.55f,1.1f,1f,2.5f,AlphaBossAttack.RootJab));case"E16-5":return new AlphaBossKernel(new AlphaBossPhase(1f,1f,1f,1.8f,AlphaBossAttack.HandVolley),new AlphaBossPhase(.5f,1.1f,1f,2.5f,AlphaBossAttack.HandPress,AlphaBossAttack.HandVolley));case"E17-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.9f,.65f,2.1f,AlphaBossAttack.HammerSlam),new AlphaBossPhase(.5f,.95f,.75f,2.6f,AlphaBossAttack.ShoulderRush,AlphaBossAttack.HammerSlam));case"E18-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.9f,.8f,1.9f,AlphaBossAttack.EnergyFlight),new AlphaBossPhase(.5f,1f,.9f,2.5f,AlphaBossAttack.VerticalStomp,AlphaBossAttack.EnergyFlight));case"E19-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.9f,1f,1.8f,AlphaBossAttack.DragonSwoop,AlphaBossAttack.AcidSpit),new AlphaBossPhase(.5f,1f,1f,2.7f,AlphaBossAttack.DragonSwoop,AlphaBossAttack.TailSweep));case"E20-5":return new AlphaBossKernel(new AlphaBossPhase(1f,1f,1f,1.9f,AlphaBossAttack.TentacleLane),new AlphaBossPhase(.55f,1.1f,1.1f,2.4f,AlphaBossAttack.TentacleLane,AlphaBossAttack.RubbleShower));case"E21-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.9f,.8f,2.2f,AlphaBossAttack.ShoulderRush,AlphaBossAttack.FootSlam),new AlphaBossPhase(.5f,1f,.9f,2.8f,AlphaBossAttack.PalmStrike));case"E22-5":return new AlphaBossKernel(new AlphaBossPhase(1f,.85f,.8f,1.9f,AlphaBossAttack.BearCharge,AlphaBossAttack.ClawSwipes),new AlphaBossPhase(.5f,.95f,.9f,2.6f,AlphaBossAttack.BearCharge,AlphaBossAttack.FootSlam));default:throw new System.ArgumentException("Boss motor not implemented: "+catalogId);}}}
    /// <summary>
    /// Serializable snapshot of one limb: Create reads it to spawn the limb, FixedUpdate advances
    /// Remaining, Progress and Returning in place, and Capture produces a fresh copy.
    /// </summary>
    [System.Serializable]public sealed class AlphaBossLimbState{public string Id;public Vector2 Position;public Vector2 Velocity;public Vector2 Origin;public Vector2 Destination;public Vector2 Size;public float Remaining;public float Health;public float Progress;public float Duration;public bool Returning;public int Kind;}
    public sealed class AlphaBossLimb:PrototypeActor
    {
        /// <summary>
        /// The struck set limits each actor to one hit per leg, because it is cleared when the limb
        /// turns back.
        /// </summary>
        public event System.Action<AlphaBossLimb> Broken; private AlphaBossController boss;private World.BlockWorld world;private AlphaBossLimbState state;private readonly HashSet<PrototypeActor> struck=new HashSet<PrototypeActor>();
        public string StableId=>state.Id;
        public static AlphaBossLimb Create(AlphaBossController owner,World.BlockWorld world,AlphaBossLimbState state,Sprite sprite)
        {
            // Returns null when a dependency is missing or the state is already spent (Health or
            // Remaining at or below zero), so restoring an exhausted snapshot spawns nothing and
            // callers must accept null.
            if(!owner||!world||state==null||!sprite||state.Health<=0f||state.Remaining<=0f)return null;
            // Spawning is refused when any solid collider overlaps a box shrunk to 95% of the
            // limb's size, unless that collider belongs to the boss's own body.
            foreach(var existing in Physics2D.OverlapBoxAll(state.Position,state.Size*.95f,0f))if(!existing.isTrigger&&existing.attachedRigidbody!=owner.Actor.Body)return null;
            // The root is parented to the world rather than to the boss, so the limb moves
            // independently of the boss's transform.
            var root=new GameObject("Physical boss appendage "+state.Id);root.transform.SetParent(world.transform);root.transform.position=state.Position;var limb=root.AddComponent<AlphaBossLimb>();limb.boss=owner;limb.world=world;limb.state=state;limb.Health=state.Health;
            // The art is offset by the negative sprite-bounds centre, which centres the sprite on
            // the root. Gravity is off and continuous collision detection is used so the steering
            // in FixedUpdate alone moves the limb.
            var artObject=new GameObject("Appendage pixel art");artObject.transform.SetParent(root.transform,false);limb.torso=artObject.AddComponent<SpriteRenderer>();limb.torso.sprite=sprite;limb.torso.sortingOrder=7;artObject.transform.localPosition=-sprite.bounds.center;var collider=root.AddComponent<BoxCollider2D>();collider.size=state.Size;limb.Body=root.AddComponent<Rigidbody2D>();limb.Body.gravityScale=0f;limb.Body.mass=3f;limb.Body.freezeRotation=true;limb.Body.collisionDetectionMode=CollisionDetectionMode2D.Continuous;limb.Body.linearVelocity=state.Velocity;
            // Collisions with every collider under the boss are ignored, so the limb never pushes
            // or hits its owner.
            foreach(var other in owner.GetComponentsInChildren<Collider2D>())Physics2D.IgnoreCollision(collider,other);return limb;
        }
        /// <summary>
        /// The limb removes itself once the boss is gone or dead. It does nothing while the boss is
        /// outside active simulation.
        /// </summary>
        private void FixedUpdate(){if(!boss||!boss.Actor||!boss.Actor.Alive){Destroy(gameObject);return;}if(!boss.ActiveSimulation)return;
            // While the boss is frozen, velocity is zeroed and the timers do not advance.
            // Otherwise time is scaled: a 0.02 s step at scale 0.5 takes 0.01 from Remaining and
            // adds 0.01 to Progress.
            if(boss.Actor.ActionFrozen){Body.linearVelocity=Vector2.zero;return;}float delta=Time.fixedDeltaTime*boss.Actor.ActionTimeScale;state.Remaining-=delta;state.Progress+=delta;if(state.Remaining<=0f){Destroy(gameObject);return;}
            // Once Progress reaches Duration the outbound leg ends.
            if(!state.Returning&&state.Progress>=state.Duration){state.Returning=true;struck.Clear();}
            // The desired speed is eight times the remaining distance, capped at 6 times the time
            // scale: at 2 units away it clamps to 6, and at 0.5 units it gives 4. Velocity then
            // changes by at most 20×delta per step, which is 0.4 for a 0.02 step.
            var target=state.Returning?state.Origin:state.Destination;var desired=Vector2.ClampMagnitude((target-Body.position)*8f,6f*boss.Actor.ActionTimeScale);Body.linearVelocity=Vector2.MoveTowards(Body.linearVelocity,desired,20f*delta);
            // The return leg ends once the limb is within 0.12 units of its origin.
            if(state.Returning&&Vector2.Distance(Body.position,target)<.12f)Destroy(gameObject);}
        private void OnCollisionEnter2D(Collision2D hit){if(!boss||!Alive)return;var occupant=hit.collider.GetComponentInParent<PrototypeActor>();
            // Heroes take 1 damage and other actors take 20, with knockback along the travel
            // direction plus an upward push. The return skips the terrain branch for that contact.
            if(occupant&&occupant!=boss.Actor&&occupant.Alive&&struck.Add(occupant)){occupant.TakeHit(occupant.IsHero?1:20,Body.linearVelocity.normalized*5f+Vector2.up*2f);return;}
            // Terrain from this limb's own world takes 30 damage at the contact point nudged 0.06
            // units against the contact normal, and the limb turns back immediately.
            if(hit.collider.GetComponentInParent<World.BlockWorld>()==world&&hit.contactCount>0){var contact=hit.GetContact(0);world.DamageAt(contact.point-contact.normal*.06f,30f);state.Returning=true;}}
        /// <summary>
        /// Damage is ignored while the boss resolves its own slam. Die runs once because of the
        /// Alive guard, and it raises Broken before the object is destroyed.
        /// </summary>
        public override void TakeDamage(float damage){if(boss&&boss.ResolvingOwnSlam)return;base.TakeDamage(damage);}protected override void Die(){if(!Alive)return;Alive=false;Broken?.Invoke(this);PrototypeCombatVisuals.PixelBurst(transform.position,Color.yellow,6,5f);Destroy(gameObject);}
        /// <summary>
        /// Position, velocity and health come from the live body and actor rather than the stored
        /// state, because physics and damage change them outside that state.
        /// </summary>
        public new AlphaBossLimbState Capture()=>new AlphaBossLimbState{Id=state.Id,Position=Body.position,Velocity=Body.linearVelocity,Origin=state.Origin,Destination=state.Destination,Size=state.Size,Remaining=state.Remaining,Health=Health,Progress=state.Progress,Duration=state.Duration,Returning=state.Returning,Kind=state.Kind};
    }
    /// <summary>
    /// Serializable cable-trap snapshot holding arming and expiry countdowns, a spent flag and its
    /// owner's identity.
    /// </summary>
    [System.Serializable]public sealed class AlphaCableTrapSnapshot{public string Id;public string OwnerEquipmentUserId;public Vector2 Position;public float ArmRemaining;public float ExpiryRemaining;public bool Spent,OwnerIsEnemy;}
}
