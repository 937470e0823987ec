/*
 * Models a breakable barrel: damage lowers its health, and once health reaches zero it arms a
 * short fuse that flashes its sprite, then triggers the world's explosion at its position and
 * destroys the object. Damage comes from weapons, sourced world damage or hard collisions. The
 * source recorded before arming is passed to the blast together with a multiplier clamped to 1..2.
 * Capture and Restore copy its physics and fuse state. ImpactLedger supplies the collision energy
 * formulas and a per-target hit cooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.World
{
    /// <summary>Fragile explosive barrel; damage spends health and, once depleted, arms a short fuse before exploding.</summary>
    public sealed class ExplosiveBarrel : MonoBehaviour, IWorldCombatReceiver, IWorldDamageable
    {
        private BlockWorld world;
        private Rigidbody2D body;
        private SpriteRenderer visual;
        private int id;
        private float health, radius, actorRadius, damage, impulse, fuse, remainingFuse;
        private bool armed, exploded;
        private float sourceMultiplier = 1f;
        private IWorldDamageable damageSource;

        public void SetDamageSource(IWorldDamageable source)
        {
            // Once the fuse is armed the credited source is frozen, so later hits cannot take over
            // the blast.
            if (!armed && !exploded)
            {
                damageSource = source;
                // A destroyed Unity object tests false and yields 1; only an IWorldDamageSource
                // supplies a multiplier, clamped to 1..2.
                sourceMultiplier = source is UnityEngine.Object o && !o ? 1f : source is IWorldDamageSource typed ? Mathf.Clamp(typed.WorldDamageMultiplier, 1f, 2f) : 1f;
            }
        }

        public bool AcceptsWorldDamage(IWorldDamageable source) => !armed && !exploded;

        public void ApplySourcedWorldDamage(float amount, Vector2 push, IWorldDamageable source)
        {
            if (!AcceptsWorldDamage(source)) return;
            // The source is recorded before the damage is applied, so the hit that arms the fuse
            // is the one credited.
            if (source != null) SetDamageSource(source);
            ApplyWorldDamage(amount, push);
        }

        public bool IsArmed => armed;
        public float Health => health;
        /// <summary>
        /// Health can be authored only before arming, as a finite value from 1 to 10000.
        /// </summary>
        public void SetAuthoredHealth(float value) { if (armed || exploded || !float.IsFinite(value) || value < 1f || value > 10000f) throw new ArgumentException("Invalid authored barrel health."); health = value; }

        public void Initialize(BlockWorld world, float health = 30f, float radius = 1.875f, float damage = 120f, float impulse = 8f, float fuseSeconds = 0.12f, float actorRadius = 3.75f)
        {
            // The fuse is never shorter than 0.02 seconds.
            this.world = world; this.health = health; this.radius = radius; this.actorRadius = actorRadius; this.damage = damage; this.impulse = impulse; fuse = Mathf.Max(0.02f, fuseSeconds);
            // Parenting keeps the world position, which Restore relies on by setting the position
            // before calling this.
            transform.SetParent(world.transform, true); id = world.RegisterBarrel(this);
            // An existing body, collider or renderer is reused; missing ones are added with these
            // defaults.
            body = GetComponent<Rigidbody2D>(); if (!body) body = gameObject.AddComponent<Rigidbody2D>(); body.mass = 1.5f; body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            if (!GetComponent<Collider2D>()) gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.7f, 0.9f);
            visual = GetComponent<SpriteRenderer>(); if (!visual) visual = gameObject.AddComponent<SpriteRenderer>(); visual.sprite = WorldVisuals.Barrel(false); visual.color = Color.white; visual.drawMode = SpriteDrawMode.Simple; visual.sortingOrder = 4;
        }

        /// <summary>Direct weapon fire uses the same health/fuse path as explosive shock.</summary>
        public void ApplyWorldDamage(float amount, Vector2 push)
        {
            if (exploded || armed || amount <= 0f) return;
            // Arming happens once; the armed check above then blocks all further damage.
            health -= amount; if (health <= 0f) { armed = true; remainingFuse = fuse; }
        }

        private void FixedUpdate()
        {
            if (!world) { gameObject.SetActive(false); Destroy(gameObject); return; }
            // The scale gives an effective gravity of 62.5 whatever the project setting: with
            // gravity.y at -9.81 the scale is about 6.37.
            if (body) body.gravityScale = 62.5f / Mathf.Max(0.01f, Mathf.Abs(Physics2D.gravity.y)); if (!armed || exploded) return;
            // The sprite toggles every 1/35 second of remaining fuse.
            remainingFuse -= Time.fixedDeltaTime; visual.sprite = WorldVisuals.Barrel(Mathf.FloorToInt(remainingFuse * 35f) % 2 == 0);
            // exploded is set before the blast, so any damage routed back to this barrel during
            // Explode is ignored.
            if (remainingFuse > 0f) return; exploded = true; Vector2 at = transform.position; gameObject.SetActive(false);
            world.Explode(at, radius, actorRadius, damage, impulse, null, sourceMultiplier, damageSource); Destroy(gameObject);
        }

        private void OnCollisionEnter2D(Collision2D hit)
        {
            // Uses the hardest contact; with mass 1.5, a normal speed of 7 gives 0.5 × 1.5 × 49 =
            // 36.75, just above the 36 threshold, dealing 29.4 damage.
            float hardest = 0f; for (int i = 0; i < hit.contactCount; i++) hardest = Mathf.Max(hardest, ImpactLedger.NormalEnergy(hit.relativeVelocity, hit.GetContact(i).normal, body.mass));
            if (hardest > 36f) ApplyWorldDamage(hardest * 0.8f, Vector2.zero);
        }

        public BarrelState Capture() => new BarrelState { id = id, position = transform.position, velocity = body.linearVelocity, rotation = body.rotation, angularVelocity = body.angularVelocity, health = health, radius = radius, actorRadius = actorRadius, damage = damage, impulse = impulse, fuse = fuse, remainingFuse = remainingFuse, armed = armed };
        internal void Restore(BlockWorld owner, BarrelState state)
        {
            transform.position = state.position; transform.rotation = Quaternion.Euler(0, 0, state.rotation);
            // An actorRadius of zero or less falls back to the blast radius.
            Initialize(owner, state.health, state.radius, state.damage, state.impulse, state.fuse, state.actorRadius > 0 ? state.actorRadius : state.radius);
            // The saved id, fuse state and velocities overwrite what Initialize set.
            id = state.id; armed = state.armed; remainingFuse = state.remainingFuse; body.linearVelocity = state.velocity; body.angularVelocity = state.angularVelocity;
        }
    }

    /// <summary>Impact energy formulas and a short per-target hit cooldown.</summary>
    public sealed class ImpactLedger
    {
        public static float NormalEnergy(Vector2 relativeVelocity, Vector2 normal, float mass)
        {
            // Only speed along the contact normal counts; normalizing makes the normal's length
            // irrelevant.
            float normalSpeed = Mathf.Abs(Vector2.Dot(relativeVelocity, normal.normalized));
            // Below 3 units per second the impact is ignored; otherwise the result is kinetic
            // energy, 0.5 m v².
            return normalSpeed < 3f ? 0 : .5f * Mathf.Max(0, mass) * normalSpeed * normalSpeed;
        }

        /// <summary>Limits the received normal speed to the source's own point velocity, so a moving hazard cannot be mistaken for a harder solid actor.</summary>
        public static float MovingSourceNormalEnergy(Vector2 relativeVelocity, Vector2 normal, Vector2 sourcePointVelocity, float mass)
        {
            Vector2 axis = normal.normalized;
            float combined = Mathf.Abs(Vector2.Dot(relativeVelocity, axis)), source = Mathf.Abs(Vector2.Dot(sourcePointVelocity, axis));
            // Combined speed 10 along the normal with a source point speed of 4 gives 4, so the
            // energy is 0.5 × mass × 16.
            float received = Mathf.Min(combined, source);
            return received < 3f ? 0 : .5f * Mathf.Max(0, mass) * received * received;
        }

        /// <summary>
        /// Maps each target key to the time it may next be hit.
        /// </summary>
        private readonly Dictionary<long, float> nextHit = new Dictionary<long, float>();
        private readonly List<long> expired = new List<long>();

        public bool TryHit(int target, float time)
        {
            return Register((uint)target, time);
        }

        public bool TryHitCell(int cell, float time)
        {
            // Bit 32 keeps cells apart from targets, so target 5 and cell 5 have separate
            // cooldowns.
            return Register(1L << 32 | (uint)cell, time);
        }

        private bool Register(long target, float time)
        {
            if (nextHit.TryGetValue(target, out float ready) && time < ready) return false;
            // At 128 entries, keys whose time has passed are collected into a list first and
            // removed afterwards, because a dictionary cannot be changed while it is being
            // enumerated.
            if (nextHit.Count >= 128) { expired.Clear(); foreach (KeyValuePair<long, float> entry in nextHit) if (entry.Value <= time) expired.Add(entry.Key); foreach (long expiredTarget in expired) nextHit.Remove(expiredTarget); }
            // A successful hit blocks the same key for 0.15 seconds.
            nextHit[target] = time + .15f;
            return true;
        }
    }
}
