/*
 * Base for every combat actor. It keeps a static registry of enabled actors and gates incoming
 * damage and impulses through alive state, the personal pause shield, spawn protection, an
 * invulnerability time and the session's team rules. It remembers the last attacker for 8 seconds
 * and counts frost stacks. It also builds the physics body, collider, box visuals and motion
 * component. Sourced world damage goes through ApplyWorldDamage to TakeDamage, and TakeHit also
 * pushes the body and scales damage first. Health at or below zero calls Die, which destroys the
 * object; subclasses override TakeDamage and Die.
 */
using System.Collections.Generic;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public abstract class PrototypeActor : MonoBehaviour, IWorldCombatReceiver, IWorldDamageable, IWorldImpulseReceiver, IEquipmentUser
    {
        /// <summary>
        /// Holds actors while enabled: OnEnable adds each one once and OnDisable removes it.
        /// </summary>
        public static readonly List<PrototypeActor> All = new();
        public Rigidbody2D Body { get; protected set; }
        public float Health { get; protected set; } = 1;
        public bool Alive { get; protected set; } = true;
        public virtual bool IsHero => false;
        public RuntimeSharedEquipment MountedEquipment { get; internal set; }
        public PrototypeActor EquipmentActor => this;
        /// <summary>
        /// A fresh GUID per instance, formatted "N" as 32 hex digits with no dashes.
        /// </summary>
        public string EquipmentUserId { get; set; } = System.Guid.NewGuid().ToString("N");
        /// <summary>
        /// Set to 0.18 seconds ahead by each hit that gets past the guards in ApplyWorldDamage or
        /// TakeHit.
        /// </summary>
        public float MotorLockedUntil { get; private set; }
        protected float invulnerableUntil;
        protected SpriteRenderer torso;
        private PrototypeActor lastDamageSource;
        private float lastSourcedDamageAt;
        private int frostStacks;
        private float frostExpires;
        /// <summary>
        /// Expires rather than clears: a source recorded at t=10 is returned until t=18, then null,
        /// while the field keeps it.
        /// </summary>
        public PrototypeActor LastDamageSource => Time.time - lastSourcedDamageAt <= 8f ? lastDamageSource : null;
        public void RecordDamageSource(PrototypeActor source)
        {
            lastDamageSource = source;
            lastSourcedDamageAt = Time.time;
        }
        /// <summary>
        /// Protection checks come first. An allied actor source then gets the session's
        /// friendly-fire setting whatever the mode. Otherwise, during a local match or conquest,
        /// another actor is judged by CombatTeams. Non-actor sources, or no session, fall through
        /// to true.
        /// </summary>
        public bool AcceptsWorldDamage(IWorldDamageable source)
        {
            if (!Alive || PersonalCombatProtected || CombatTeams.SpawnProtected(this)) return false;
            var session = GetComponentInParent<PrototypeGameSession>();
            if (session && source is PrototypeActor attacker && session.AreGameplayAllies(attacker, this))
                return session.GameplayFriendlyFire;
            if (session && (session.IsLocalMatchActive || session.IsConquestActive)
                && source is PrototypeActor active && active != this)
                return CombatTeams.CanDamage(active, this);
            return true;
        }

        /// <summary>
        /// Unlike damage acceptance, this also rejects during the invulnerability window. Allies
        /// follow FriendlyBlastImpulse instead of friendly fire, and every other case defers to
        /// AcceptsWorldDamage.
        /// </summary>
        public bool AcceptsWorldImpulse(IWorldDamageable source)
        {
            if (!Alive || PersonalCombatProtected || CombatTeams.SpawnProtected(this) || Time.time < invulnerableUntil)
                return false;
            var session = GetComponentInParent<PrototypeGameSession>();
            if (session && source is PrototypeActor attacker && session.AreGameplayAllies(attacker, this))
                return session.GameplayRules.FriendlyBlastImpulse;
            return AcceptsWorldDamage(source);
        }

        public void ApplySourcedWorldDamage(float damage, Vector2 impulse, IWorldDamageable source)
        {
            if (!AcceptsWorldDamage(source) || Time.time < invulnerableUntil) return;
            // A source that is not a PrototypeActor stores null here, so a non-actor hit clears
            // the remembered attacker.
            lastDamageSource = source as PrototypeActor;
            lastSourcedDamageAt = Time.time;
            ApplyWorldDamage(damage, impulse);
        }protected bool PersonalCombatProtected => GetComponent<RuntimePersonalPauseShield>() is { Active: true };
        /// <summary>
        /// Reads 0 once the window has lapsed; the stored count is only reset by the next AddFrost.
        /// </summary>
        public int FrostStacks => Time.time < frostExpires ? frostStacks : 0;
        /// <summary>
        /// Every call extends the window to 2 seconds from now, and a call after expiry starts
        /// again from zero. Calls at t=0, 1 and 2.5 give stacks 1, 2, 3, because 2.5 is before the
        /// expiry of 3 set at t=1. The third stack returns true and resets the count to 0.
        /// </summary>
        public bool AddFrost()
        {
            if (Time.time >= frostExpires) frostStacks = 0;
            frostExpires = Time.time + 2f;
            frostStacks++;
            if (frostStacks < 3) return false;
            frostStacks = 0;
            return true;
        }
        protected virtual void OnEnable() { if (!All.Contains(this)) All.Add(this); }
        protected virtual void OnDisable() => All.Remove(this);

        /// <summary>
        /// Adds a Rigidbody2D and BoxCollider2D, so it runs once per object, and it sets torso for
        /// subclasses. Visual parts scale from width and height: with the default height of 1.1875,
        /// the torso is about 0.558 tall and sits 0.095 below centre.
        /// </summary>
        protected void CreateBody(Color color, float width = 0.625f, float height = 1.1875f)
        {
            Body = gameObject.AddComponent<Rigidbody2D>();
            Body.freezeRotation = true;
            Body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            Body.interpolation = RigidbodyInterpolation2D.Interpolate;
            var collider = gameObject.AddComponent<BoxCollider2D>();
            collider.size = new Vector2(width, height);
            collider.sharedMaterial = PrototypeCombatVisuals.ActorMaterial;
            // Collision exclusions are set up here so actors do not physically collide with these
            // other body, pickup and drop types.
            PrototypeCombatVisuals.IgnoreBodies(collider);
            RuntimeWeaponPickup.IgnoreActorCollisions(this);
            RuntimeResourceDrop.IgnoreActorCollisions(this);

            torso = PrototypeVisuals.Box(transform, "Prototype body",
                new Vector2(width, height * 0.47f), color, Vector2.down * height * 0.08f, 5);
            PrototypeVisuals.Box(transform, "Prototype head",
                new Vector2(width * 0.85f, height * 0.3f), new Color(0.91f, 0.72f, 0.5f),
                Vector2.up * height * 0.32f, 5);
            PrototypeVisuals.Box(transform, "Prototype visor",
                new Vector2(width * 0.73f, 0.11f), new Color(0.12f, 0.13f, 0.16f),
                new Vector2(0.05f, height * 0.35f), 6);
            PrototypeVisuals.Box(transform, "Belt",
                new Vector2(width, 0.1f), new Color(0.12f, 0.13f, 0.16f),
                Vector2.down * height * 0.25f, 6);
            var leftBoot = PrototypeVisuals.Box(transform, "Left boot",
                new Vector2(width * 0.36f, height * 0.23f), new Color(0.12f, 0.13f, 0.16f),
                new Vector2(-width * 0.24f, -height * 0.38f), 5);
            var rightBoot = PrototypeVisuals.Box(transform, "Right boot",
                new Vector2(width * 0.36f, height * 0.23f), new Color(0.12f, 0.13f, 0.16f),
                new Vector2(width * 0.24f, -height * 0.38f), 5);
            var arm = PrototypeVisuals.Box(transform, "Arm",
                new Vector2(width * 0.24f, height * 0.3f), color * 0.8f,
                new Vector2(-width * 0.56f, -height * 0.07f), 6);
            // The motion component animates the boots and arm from the body's movement.
            var motion = gameObject.AddComponent<PrototypeActorMotion>();
            motion.Initialize(Body, leftBoot.transform, rightBoot.transform, arm.transform);
        }

        public virtual void ApplyWorldDamage(float damage, Vector2 impulse)
        {
            // Impulse is not applied on this path; it locks the motor and passes the raw damage
            // on.
            if (!Alive || PersonalCombatProtected || CombatTeams.SpawnProtected(this) || Time.time < invulnerableUntil
                || damage <= 0 || float.IsNaN(damage) || float.IsInfinity(damage)) return;
            MotorLockedUntil = Time.time + 0.18f;
            TakeDamage(damage);
        }

        public void TakeHit(float damage, Vector2 impulse, PrototypeActor source = null, bool damageAlreadyScaled = false)
        {
            if (!Alive || PersonalCombatProtected || CombatTeams.SpawnProtected(this) || Time.time < invulnerableUntil
                || damage <= 0 || float.IsNaN(damage) || float.IsInfinity(damage)) return;
            // Team rules are checked only when a source is given, so sourceless hits skip
            // CombatTeams.
            if (source is not null && !CombatTeams.CanDamage(source, this)) return;
            lastDamageSource = source; lastSourcedDamageAt = Time.time;
            // The push needs a body and finite components, so a NaN impulse still deals damage but
            // adds no force.
            if (Body != null && float.IsFinite(impulse.x) && float.IsFinite(impulse.y)) Body.AddForce(impulse, ForceMode2D.Impulse);
            MotorLockedUntil = Time.time + 0.18f;
            // Damage is scaled by PrototypeCombatDamage using the source unless the caller says it
            // already did.
            TakeDamage(damageAlreadyScaled ? damage : PrototypeCombatDamage.Scale(damage, source));
        }

        /// <summary>
        /// Sets Health to the value instead of adding it, revives the actor and tells the session
        /// whether it was already alive.
        /// </summary>
        public void RestoreHealth(float value)
        {
            if (value <= 0f || float.IsNaN(value) || float.IsInfinity(value)) return;
            bool wasAlive = Alive;
            Health = value;
            Alive = true;
            GetComponentInParent<PrototypeGameSession>()?.NotifyOnlineActorRestored(this, wasAlive);
        }
        public virtual void TakeDamage(float damage)
        {
            // Damage of 1000 or more ignores spawn protection: 999 is blocked while protected,
            // 1000 lands. Health may go below zero.
            if (!Alive || PersonalCombatProtected || (damage < 1000f && CombatTeams.SpawnProtected(this)) || Time.time < invulnerableUntil
                || damage <= 0 || float.IsNaN(damage) || float.IsInfinity(damage)) return;
            Health -= damage;
            GetComponentInParent<PrototypeGameSession>()?.EmitOnlineAudio(
                Syvotix.Online.OnlineAudioKind.Hit, this);
            // Adds a hit flash only when none is present, so quick repeated hits share one.
            if (GetComponent<PrototypeHitFlash>() == null) gameObject.AddComponent<PrototypeHitFlash>();
            PrototypeCombatVisuals.PixelBurst(transform.position, new Color(1f, 0.45f, 0.12f), 6, 5f);
            if (Health <= 0)
            {
                GetComponentInParent<PrototypeGameSession>()?.DropBuildResourceInventoryOnDeath(this);
                GetComponentInParent<PrototypeGameSession>()?.EmitOnlineAudio(
                    Syvotix.Online.OnlineAudioKind.Death, this);
                Die();
            }
        }

        /// <summary>
        /// The Alive guard makes repeated calls harmless, and Alive is cleared before the corpse is
        /// made and the object destroyed.
        /// </summary>
        protected virtual void Die()
        {
            if (!Alive) return;
            GetComponentInParent<PrototypeGameSession>()?.EmitOnlineAudio(
                Syvotix.Online.OnlineAudioKind.Death, this);
            Alive = false;
            PrototypeCombatVisuals.Corpse(this);
            Destroy(gameObject);
        }

    }
}
