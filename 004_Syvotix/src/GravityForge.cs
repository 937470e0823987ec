/*
 * Gives thrown bodies and projectiles their gravity, hit and damage rules, plus supporting types
 * for damage scaling, generated sprites, weapon cadence validation and account-bound campaign
 * saves. A held body's gravity is zeroed every physics step until its component is disabled. A
 * thrown body or a projectile sweeps its path and routes damage to the first fitting actor,
 * equipment, barrel, debris, hazard, terrain or other damageable. Damage to world objects passes
 * through PrototypeCombatDamage, which multiplies by the source's world-damage multiplier once.
 * The campaign save source answers only while the signed-in profile and account epoch still match
 * the values it was built with, and re-checks that match after each validation step.
 */
using System.Linq;
using UnityEngine; using Syvotix.Audio; using Syvotix.World; using Syvotix.Progression;

namespace Syvotix
{
    // Keeps a held body weightless each physics step and restores its original gravity when disabled.
    [DefaultExecutionOrder(1000)] internal sealed class GravityHeldBody : MonoBehaviour
    {
        /// <summary>
        /// Set by Initialize; until then every hook does nothing, and OnDisable restores the
        /// captured gravity, not whatever the body had when disabled.
        /// </summary>
        Rigidbody2D body; float original;
        public void Initialize(Rigidbody2D held, float gravity) { body = held; original = gravity; }
        /// <summary>
        /// Zeroed on every step rather than once, so any other write to gravityScale is
        /// overwritten; the high execution order makes this run after default-order scripts.
        /// </summary>
        void FixedUpdate() { if (body != null) body.gravityScale = 0; }
        void OnDisable() { if (body != null) body.gravityScale = original; }
    }

    // For two seconds a thrown body hits the first damageable actor in reach, or damages the barrel
    // or terrain it collides with.
    internal sealed class GravityThrownImpact : MonoBehaviour
    {
        /// <summary>
        /// direction is taken from the hero at Initialize, so later turning does not change the
        /// knockback; spent makes the throw deal at most one hit.
        /// </summary>
        PrototypeHeroController owner; BlockWorld world; float expires; int direction; bool spent;
        /// <summary>
        /// The hero must not be null because Facing is read here; the throw stays live for two
        /// seconds from this call.
        /// </summary>
        public void Initialize(PrototypeHeroController hero, BlockWorld terrain) { owner = hero; direction = hero.Facing; world = terrain; expires = Time.time + 2f; }
        void FixedUpdate()
        {
            // Only this component is destroyed; the body itself stays in the world.
            if (Time.time >= expires) { Destroy(this); return; }
            // A 0.55 radius overlap catches hostile actors near the body even without a physics
            // collision.
            foreach (var hit in Physics2D.OverlapCircleAll(transform.position, .55f))
            {
                var actor = hit.GetComponentInParent<PrototypeActor>();
                // Skips an actor on the thrown body's own object, actors the owner cannot damage
                // and any hit after the first; the loop stops at the first valid target.
                if (actor != null && CombatTeams.CanDamage(owner, actor) && actor.gameObject != gameObject && !spent)
                { Strike(actor); spent = true; break; }
            }
        }

        // A thrown body that reaches a hostile actor hits it once and stops being a throw.
        void Strike(PrototypeActor target) { CombatTeams.RegisterAttack(owner); target.TakeHit(60f, new Vector2(direction * 12f, 5f), owner, false); Destroy(this); }

        /// <summary>
        /// Collision path: friendly actors are ignored, and any other first contact spends the
        /// throw.
        /// </summary>
        void OnCollisionEnter2D(Collision2D collision)
        {
            if (spent || collision.contactCount == 0) return;
            var livingTarget = collision.collider.GetComponentInParent<PrototypeActor>();
            // A friendly actor returns without setting spent, so the throw can still hit something
            // later.
            if (livingTarget && !CombatTeams.CanDamage(owner, livingTarget)) return;
            // Marked spent before damage is dealt, so collisions raised during the hit are
            // ignored.
            spent = true;
            if (livingTarget) { Strike(livingTarget); return; }
            var barrel = collision.collider.GetComponentInParent<ExplosiveBarrel>();
            // Barrels take 60 scaled by the owner's multiplier; terrain takes an unscaled 60 at
            // the first contact point, and only if it is the same BlockWorld given at Initialize.
            if (barrel != null) PrototypeCombatDamage.ApplyWorldDamage(barrel, 60f, Vector2.zero, owner);
            else if (collision.collider.GetComponentInParent<BlockWorld>() == world) world.DamageAt(collision.GetContact(0).point, 60f);
            // Any other surface also ends the throw, with no damage.
            Destroy(this);
        }
    }
    /// <summary>
    /// Valid needs both arrays to hold exactly 26 non-null valid entries, both timers finite and
    /// within 0 to 60 seconds, and each index to match HeroCatalog.Prototype. The primary entry
    /// copies the hero's capacity and recovery, with pause Recovering for Fatigue, Venting for
    /// Heat, else Reloading. The melee entry copies primary when NativeMelee is set, else capacity
    /// 3, recovery .65 and Recovering. Floats are compared exactly, so 0.65 must be stored as-is.
    /// </summary>
    [System.Serializable] public sealed class HeroMissionNativeState { public WeaponCadenceState[] Primary, Melee; public float FireRemaining, MeleeRemaining; public bool Valid() { if (Primary == null || Melee == null || Primary.Length != 26 || Melee.Length != 26 || !Primary.All(s => s != null && s.Valid()) || !Melee.All(s => s != null && s.Valid())) return false; if (!float.IsFinite(FireRemaining) || FireRemaining < 0 || FireRemaining > 60f || !float.IsFinite(MeleeRemaining) || MeleeRemaining < 0 || MeleeRemaining > 60f) return false; return Enumerable.Range(0,26).All(MatchesHero); } bool MatchesHero(int index){ var info=HeroCatalog.Prototype[index]; var pause=info.ResourceKind==HeroResourceKind.Fatigue?WeaponCadencePhase.Recovering:info.ResourceKind==HeroResourceKind.Heat?WeaponCadencePhase.Venting:WeaponCadencePhase.Reloading; return Primary[index].Capacity==info.Capacity && Primary[index].Recovery==info.Recovery && Primary[index].Pause==pause && Melee[index].Capacity==(info.NativeMelee?info.Capacity:3) && Melee[index].Recovery==(info.NativeMelee?info.Recovery:.65f) && Melee[index].Pause==(info.NativeMelee?pause:WeaponCadencePhase.Recovering); } }
    public static class PrototypeCombatDamage
    {
        // Damage is scaled by the source's world-damage multiplier and routed to source-aware receivers
        // when the target accepts that source.
        public static float Scale(float damage, PrototypeActor owner) => damage * (owner && owner is IWorldDamageSource source ? source.WorldDamageMultiplier : 1f);
        /// <summary>
        /// A null target is ignored. Pass damageAlreadyScaled when the amount already includes the
        /// multiplier, as projectiles do, so it is not applied twice; with multiplier 1.5 an
        /// unscaled 60 becomes 90. Receivers that reject the source get nothing; plain targets get
        /// the amount with no source.
        /// </summary>
        public static void ApplyWorldDamage(IWorldDamageable target, float damage, Vector2 impulse, PrototypeActor source, bool damageAlreadyScaled = false)
        {
            if (target == null) return;
            float amount = damageAlreadyScaled ? damage : Scale(damage, source);
            if (target is IWorldCombatReceiver receiver) { if (receiver.AcceptsWorldDamage(source)) receiver.ApplySourcedWorldDamage(amount, impulse, source); }
            else target.ApplyWorldDamage(amount, impulse);
        }
    }
    // A sprite projectile used for hero shots and enemy shots.
    public sealed class PrototypeProjectile : MonoBehaviour
    {
        /// <summary>
        /// baseDamage stays unscaled so a change of owner can rescale from it; damage is baseDamage
        /// times the owner's multiplier; life is seconds left.
        /// </summary>
        Vector2 velocity; PrototypeActor owner; bool heroShot; BlockWorld world; float life, damage, baseDamage; bool bounces, freezes; float blastRadius; SpriteRenderer visual;
        // Authority epoch of the current owner; zero for owners that are not hero controllers.
        public ulong CapturedOwnerAuthorityEpoch056 { get; private set; }
        public float CapturedDamage => damage;
        /// <summary>
        /// Refreshed on every ownership change: Launch, Redirect and Reflect.
        /// </summary>
        void CaptureOwnerEpoch056(PrototypeActor source) => CapturedOwnerAuthorityEpoch056 = source is PrototypeHeroController controller ? controller.OwnerAuthorityEpoch056 : 0UL;

        /// <summary>
        /// Trigger damageables already hit, so each takes this shot's damage once even if the ray
        /// crosses it on several frames.
        /// </summary>
        readonly System.Collections.Generic.HashSet<IWorldTriggerDamageable> piercedFoliage = new System.Collections.Generic.HashSet<IWorldTriggerDamageable>();
        /// <summary>
        /// Damage used against heroes: the owner's multiplier applied to 1, not the shot's damage.
        /// </summary>
        float heroDamage = 1f;
        public Vector2 ReadVelocity => velocity;
        public float RemainingLife => life;
        /// <summary>
        /// Non-finite velocity, or a speed below .01, leaves the projectile unchanged; unlike
        /// Reflect, remaining life is not extended.
        /// </summary>
        public void Redirect(PrototypeActor newOwner, Vector2 newVelocity)
        {
            if (!float.IsFinite(newVelocity.x) || !float.IsFinite(newVelocity.y) || newVelocity.sqrMagnitude < .0001f) return;
            owner = newOwner; heroShot = newOwner && newOwner.IsHero; damage = PrototypeCombatDamage.Scale(baseDamage, newOwner); heroDamage = PrototypeCombatDamage.Scale(1f, newOwner); CaptureOwnerEpoch056(newOwner);
            velocity = newVelocity; OrientVisual();
        }
        /// <summary>
        /// Slowdowns keyed by source instance id; a second call from the same source replaces its
        /// entry.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<int, MotionEffect> motionEffects = new System.Collections.Generic.Dictionary<int, MotionEffect>();
        /// <summary>
        /// Reused list, so expired keys are removed after enumeration instead of while enumerating.
        /// </summary>
        readonly System.Collections.Generic.List<int> expiredEffects = new System.Collections.Generic.List<int>();
        struct MotionEffect { public float Scale, Expires; }
        public void SetMotionScale(PrototypeActor source, float scale, float seconds)
        {
            // Scale is clamped to 0..1, so an effect can slow or halt the shot but never speed it
            // up.
            if (!source || !float.IsFinite(scale) || !float.IsFinite(seconds) || seconds <= 0f) return;
            motionEffects[source.GetInstanceID()] = new MotionEffect { Scale = Mathf.Clamp01(scale), Expires = Time.time + seconds };
        }
        /// <summary>
        /// Returns the smallest active scale, or 1 with none; with .5 and .2 active the shot moves
        /// at .2 speed. Expired entries are pruned on each call.
        /// </summary>
        float MotionScale()
        {
            float safest = 1f; expiredEffects.Clear();
            foreach (var effect in motionEffects)
            {
                if (Time.time >= effect.Value.Expires) expiredEffects.Add(effect.Key);
                else safest = Mathf.Min(safest, effect.Value.Scale);
            }
            foreach (int id in expiredEffects) motionEffects.Remove(id);
            return safest;
        }
        // Without an owner, civilians and the opposite team class are hostile; otherwise team rules decide.
        public bool IsHostileTo(PrototypeActor actor)
        {
            if (actor == null || actor == owner) return false;
            // Uses a plain reference check, so an owner whose Unity object was destroyed but still
            // referenced goes to the team rule; an ownerless hero shot hits civilians and
            // non-heroes.
            if (owner is null) return actor is CivilianPilot || heroShot != actor.IsHero;
            return CombatTeams.CanDamage(owner, actor);
        }

        // Hands the projectile to a new owner and sends it back in the given direction.
        public void Reflect(PrototypeActor newOwner, int direction)
        {
            // Damage is rescaled from baseDamage with the new owner's multiplier.
            owner = newOwner; heroShot = newOwner != null && newOwner.IsHero; damage = PrototypeCombatDamage.Scale(baseDamage, newOwner); heroDamage = PrototypeCombatDamage.Scale(1f, newOwner); CaptureOwnerEpoch056(newOwner);
            // Keeps horizontal speed and vertical velocity, pointing horizontally toward the sign
            // of direction.
            velocity = new Vector2(Mathf.Abs(velocity.x) * Mathf.Sign(direction), velocity.y);
            // Slow returns are boosted: x of 5 with direction -1 becomes -20.
            if (Mathf.Abs(velocity.x) < 12f) velocity.x = direction * 20f;
            // Guarantees at least half a second of flight after the reflection.
            life = Mathf.Max(life, .5f); OrientVisual();
        }
        /// <summary>
        /// The attack is registered for the owner before the shot exists.
        /// </summary>
        public static PrototypeProjectile Launch(BlockWorld world, PrototypeActor owner, Vector2 point, Vector2 velocity, Color color, float damage = 24f, float lifetime = 1.3f, bool bounces = false, bool freezes = false, float blastRadius = 0f)
        {
            var go = new GameObject("Projectile");
            CombatTeams.RegisterAttack(owner);
            // Traces from the owner's body to the requested spawn point; the first solid non-actor
            // hit in the results, other than the owner's mounted equipment, pulls the spawn back
            // .02 before it, so shots do not start inside a wall.
            if (owner && owner.Body)
            {
                Vector2 origin = owner.Body.position, delta = point - origin;
                foreach (var edge in Physics2D.RaycastAll(origin, delta.normalized, delta.magnitude))
                {
                    if (!edge.collider.isTrigger && edge.collider.GetComponentInParent<PrototypeActor>() == null)
                    {
                        var attachment = edge.collider.GetComponentInParent<RuntimeSharedEquipment>();
                        if (attachment == null || attachment != owner.MountedEquipment) { point = edge.point - delta.normalized * .02f; break; }
                    }
                }
            }
            go.transform.position = point;
            var p = go.AddComponent<PrototypeProjectile>();
            // Ownership fields are set here exactly as Redirect and Reflect set them, so all three
            // stay consistent.
            p.world = world; p.owner = owner; p.velocity = velocity; p.baseDamage = damage; p.damage = PrototypeCombatDamage.Scale(damage, owner); p.heroDamage = PrototypeCombatDamage.Scale(1f, owner); p.CaptureOwnerEpoch056(owner); p.heroShot = owner != null && owner.IsHero; p.life = lifetime; p.bounces = bounces; p.freezes = freezes; p.blastRadius = blastRadius;
            p.visual = go.AddComponent<SpriteRenderer>();
            // The sprite depends only on the bounce and freeze flags.
            p.visual.sprite = Art.NativeProjectilePixels.Get(bounces, freezes);
            p.visual.sortingOrder = 12;
            p.OrientVisual();
            return p;
        }
        public void SetVisual(Sprite sprite)
        {
            visual.sprite = sprite;
            OrientVisual();
        }
        /// <summary>
        /// Points the sprite along its velocity and flips it vertically when moving left so it is
        /// not drawn upside down; a near-zero velocity keeps the last orientation.
        /// </summary>
        void OrientVisual()
        {
            if (!visual || velocity.sqrMagnitude < .0001f) return;
            visual.flipX = false;
            visual.flipY = velocity.x < 0;
            visual.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg);
        }

        void Update()
        {
            // Life uses unscaled frame time, so a slowed shot still expires on its normal
            // schedule.
            life -= Time.deltaTime;
            if (life <= 0) { Destroy(gameObject); return; }
            // With a motion scale of 0 the shot stays put but keeps ageing.
            float motion = Time.deltaTime * MotionScale();
            // Bouncing shots fall at 20 units per second squared, slowed by the same scale.
            if (bounces) velocity += Vector2.down * (20 * motion);
            OrientVisual();
            Vector2 origin = transform.position, delta = velocity * motion;
            // Sweeps this frame's travel segment; hits are handled in the order returned, and the
            // first that ends the shot returns before the move.
            foreach (var hit in Physics2D.RaycastAll(origin, delta.normalized, delta.magnitude))
            {
                // Triggers never stop the shot unless a projectile region accepts the hit.
                if (hit.collider.isTrigger)
                {
                    foreach (var behaviour in hit.collider.GetComponentsInParent<MonoBehaviour>())
                    {
                        if (behaviour is IActorProjectileRegion region)
                        {
                            if (region.TryHit(owner, damage, velocity.normalized * 5f)) { Impact(hit.point); return; }
                        }
                        else if (behaviour is IWorldTriggerDamageable foliage && piercedFoliage.Add(foliage)) foliage.ApplyWorldDamage(damage, Vector2.zero);
                    }
                    continue;
                }
                var actor = hit.collider.GetComponentInParent<PrototypeActor>();
                // The owner's own colliders are passed through.
                if (actor != null && actor == owner) continue;
                // Knockback is 5 along travel plus 2 upward; heroes take heroDamage, others take
                // damage.
                if (actor != null && actor.Alive && IsHostileTo(actor))
                {
                    if (actor is CivilianPilot aggressedCivilian) aggressedCivilian.NotifyAggression(owner);
                    // The last argument is true only for shots that neither bounce nor explode.
                    using (RuntimeAnnouncerHitProof.ProjectileHit(actor, owner, hit.collider, hit.point, !bounces && blastRadius <= 0f))
                        actor.TakeHit(actor.IsHero ? heroDamage : damage, velocity.normalized * 5f + Vector2.up * 2f, owner, true);
                    // Freezing lasts 2 seconds and only happens when AddFrost returns true.
                    if (freezes && actor.AddFrost())
                    {
                        if (actor is PrototypeEnemy enemy) enemy.Freeze(2f);
                        else if (actor is PrototypeHeroController hero) hero.FreezeFromAbility(owner, 2f);
                    }
                    Impact(hit.point);
                    return;
                }
                // Dead or friendly actors are passed through without stopping the shot.
                if (actor != null) continue;
                var equipment = hit.collider.GetComponentInParent<RuntimeSharedEquipment>();
                if (equipment != null)
                {
                    // Shots pass through the owner's own mounted equipment; any other piece takes the damage.
                    if (owner != null && owner.MountedEquipment == equipment) continue;
                    // A civilian inside the equipment is notified before the equipment takes
                    // damage.
                    if (equipment.Occupant is CivilianPilot inside) inside.NotifyAggression(owner);
                    equipment.ApplyWorldDamage(damage, Vector2.zero); Impact(hit.point); return;
                }
                // Exactly one branch handles a solid non-actor hit. Terrain is damaged .06 past
                // the hit point along the travel direction, so the point lies beyond the surface
                // rather than in front of it.
                var barrel = hit.collider.GetComponentInParent<ExplosiveBarrel>();
                if (barrel != null)
                {
                    // True because damage was already scaled when the owner was set.
                    PrototypeCombatDamage.ApplyWorldDamage(barrel, damage, Vector2.zero, owner, true);
                }
                else if (hit.collider.GetComponentInParent<WorldDebris>() is WorldDebris debris) debris.ApplyWorldDamage(damage, Vector2.zero);
                else if (hit.collider.GetComponentInParent<RuntimeMapHazard>() is RuntimeMapHazard hazard) hazard.ApplyWorldDamage(damage, velocity.normalized * 5f);
                else if (world != null && hit.collider.GetComponentInParent<BlockWorld>() == world)
                    world.DamageAt(hit.point + delta.normalized * .06f, damage);
                else
                {
                    // Fallback: every IWorldDamageable behaviour above the collider takes damage,
                    // trigger-type ones only if not yet hit by this shot.
                    foreach (var behaviour in hit.collider.GetComponentsInParent<MonoBehaviour>())
                        if (behaviour is IWorldDamageable target && (!(behaviour is IWorldTriggerDamageable area) || piercedFoliage.Add(area))) target.ApplyWorldDamage(damage, velocity.normalized * 5f);
                }
                // A bouncing shot without a blast radius that lands on a surface facing mostly
                // upward (normal.y above .5) is lifted .1 off it and sent up at 8 after dealing
                // its damage; anything else ends the shot.
                if (bounces && hit.normal.y > .5f && blastRadius <= 0f) { transform.position = hit.point + hit.normal * .1f; velocity.y = 8; OrientVisual(); return; }
                else { Impact(hit.point); return; }
            }
            // Reached only when nothing stopped the shot; the session is told of the free-flight
            // segment before the move.
            if (owner) owner.GetComponentInParent<PrototypeGameSession>()?.ObserveLocalAnnouncerFreeFlight(owner, GetInstanceID(), origin, origin + delta, !bounces && blastRadius <= 0f);
            transform.position += (Vector3)delta;
        }

        void Impact(Vector2 point)
        {
            // Bursts cyan for freezing shots and orange otherwise; an explosion follows only with
            // a blast radius and a world.
            PrototypeCombatVisuals.PixelBurst(point, freezes ? Color.cyan : new Color(1f, .75f, .2f), 5, 5f);
            if (blastRadius > 0f && world != null) world.Explode(point, blastRadius, blastRadius, damage, 5, null, 1f, owner);
            Destroy(gameObject);
        }
    }

    // Shared generated graphics built from a single solid pixel, without bundled image files.
    public static class PrototypeVisuals
    {
        /// <summary>
        /// Lazily built and shared by every generated sprite.
        /// </summary>
        static Sprite square;
        public static Sprite Square
        {
            get
            {
                // Unity's null comparison also treats a destroyed sprite as missing, so it is
                // rebuilt when needed.
                if (square != null) return square;
                var tex = new Texture2D(1, 1, TextureFormat.RGBA32, false) { name = "Prototype solid pixel" };
                tex.filterMode = FilterMode.Point; tex.SetPixel(0, 0, Color.white); tex.Apply();
                // Centre pivot at one pixel per unit makes the sprite exactly 1x1 units, so a
                // renderer's scale equals its size.
                square = Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.one * .5f, 1f);
                return square;
            }
        }

        /// <summary>
        /// size becomes the local scale, so it is measured in the parent's local units.
        /// </summary>
        public static SpriteRenderer Box(Transform parent, string name, Vector2 size, Color color, Vector2 local = default, int order = 5)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = local;
            go.transform.localScale = size;
            var renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = Square; renderer.color = color; renderer.sortingOrder = order;
            return renderer;
        }

        // Spawns a number of short-lived cosmetic particles that scatter from a point.
        public static void Burst(Vector2 point, Color color, int count = 10, float strength = 4)
        {
            // A count of zero or less spawns nothing.
            for (int i = 0; i < count; i++)
            {
                var spark = new GameObject("Cosmetic spark") { transform = { position = point } };
                var renderer = spark.AddComponent<SpriteRenderer>(); renderer.sprite = Square; renderer.color = color; renderer.sortingOrder = 15;
                // Each spark gets a random size of .06 to .16, a speed up to strength and a life
                // of .18 to .5 seconds.
                spark.transform.localScale = Vector3.one * UnityEngine.Random.Range(.06f, .16f);
                var mote = spark.AddComponent<PrototypeMote>();
                mote.Velocity = UnityEngine.Random.insideUnitCircle * strength; mote.Lifetime = UnityEngine.Random.Range(.18f, .5f);
            }
        }
    }
    public sealed class PrototypeMote : MonoBehaviour
    {
        public Vector2 Velocity; public float Lifetime;
        /// <summary>
        /// Motes fall at 10 units per second squared and destroy themselves when their lifetime
        /// runs out.
        /// </summary>
        void Update()
        {
            Velocity += Vector2.down * 10 * Time.deltaTime; transform.position += (Vector3)(Velocity * Time.deltaTime);
            Lifetime -= Time.deltaTime; if (Lifetime <= 0) Destroy(gameObject);
        }
    }

    // Campaign save source bound to one accepted registered profile and account epoch; it stops
    // answering once the signed-in profile or epoch changes.
    public sealed class RegularCampaignAccountSource060 : IAuthenticatedCampaignSaveSource
    {
        /// <summary>
        /// The profile id and epoch accepted at construction; Current compares the live identity
        /// against them.
        /// </summary>
        readonly Syvotix.Online.Client.OnlineClientIdentity identity; readonly System.Guid owner; readonly long acceptedEpoch;
        readonly System.Func<MvpRunState> heroesCurrent;
        readonly System.Func<ConquestRunState> invadersCurrent;
        readonly string expectedContentVersion;
        readonly PortalSaveCatalog060 portalCatalog;
        readonly System.Func<PortalSaveCatalog060> portalCatalogCurrent;
        public RegularCampaignAccountSource060(Syvotix.Online.Client.OnlineClientIdentity identity, System.Guid owner, long acceptedEpoch, System.Func<MvpRunState> heroesCurrent = null, System.Func<ConquestRunState> invadersCurrent = null, string expectedContentVersion = null, PortalSaveCatalog060 portalCatalog = null, System.Func<PortalSaveCatalog060> portalCatalogCurrent = null)
        {
            // Requires a live identity, a non-empty owner and a positive epoch.
            if (!identity || owner == System.Guid.Empty || acceptedEpoch <= 0) throw new System.ArgumentException("Accepted registered profile context required.");
            // At most one catalogue source; with neither, validation receives null.
            if (portalCatalog != null && portalCatalogCurrent != null) throw new System.ArgumentException("Use one exact catalogue source.");
            this.identity = identity; this.owner = owner; this.acceptedEpoch = acceptedEpoch;
            this.heroesCurrent = heroesCurrent; this.invadersCurrent = invadersCurrent; this.expectedContentVersion = expectedContentVersion; this.portalCatalog = portalCatalog; this.portalCatalogCurrent = portalCatalogCurrent;
        }
        /// <summary>
        /// Reads as an empty id as soon as the binding lapses.
        /// </summary>
        public System.Guid AuthenticatedOwner => Current ? owner : System.Guid.Empty;
        /// <summary>
        /// False after sign-out, a switch to guest, another profile or any epoch change, which
        /// makes every member refuse.
        /// </summary>
        bool Current => identity && identity.HasProfile && !identity.IsGuest && identity.AccountContextEpoch060 == acceptedEpoch && System.Guid.TryParse(identity.ProfileId, out var current) && current == owner;
        /// <summary>
        /// Suppliers are only invoked while the binding is current.
        /// </summary>
        public MvpRunState TrustedHeroesCurrent => Current ? heroesCurrent?.Invoke() : null;
        public ConquestRunState TrustedInvadersCurrent => Current ? invadersCurrent?.Invoke() : null;

        System.Func<CampaignSaveVersion, bool> exactRemoteProof;
        internal void BindExactRemoteProof(System.Func<CampaignSaveVersion, bool> proof)
        {
            // Binds once per accepted account epoch.
            if (exactRemoteProof != null || proof == null) throw new System.InvalidOperationException("Remote provenance verifier binds once per accepted auth epoch.");
            exactRemoteProof = proof;
        }
        /// <summary>
        /// Checks run in order: binding, owner, a bound proof that accepts the save, then
        /// whole-save validation; exceptions, including those from WireLabel, become false.
        /// </summary>
        public bool VerifyExactRemote(CampaignSaveVersion remote)
        {
            if (!Current || remote == null || remote.Key.Owner != owner || exactRemoteProof == null || !exactRemoteProof(remote)) return false;
            try { return ValidateWholeSave(remote.Key, WireLabel(remote), remote.Payload); } catch { return false; }
        }
        System.Func<string, bool> normalNewOperationCurrent060;
        // Without a bound capability every new operation is allowed.
        internal void BindNormalNewOperationCapability060(System.Func<string, bool> current)
        {
            // Both a second bind and a null capability throw.
            if (normalNewOperationCurrent060 != null || current == null) throw new System.InvalidOperationException("Normal capability binds once.");
            normalNewOperationCurrent060 = current;
        }
        internal bool NormalNewOperationCurrent060(string campaign)
        {
            if (normalNewOperationCurrent060 == null) return true;
            // Current is checked before and after the callback, so a profile change during the
            // call fails it.
            try { return Current && normalNewOperationCurrent060(campaign) && Current; } catch { return false; }
        }
        public bool ValidateWholeSave(CampaignSaveKey key, string wireLabel, string payload)
        {
            if (!Current || key == null || key.Owner != owner || payload == null) return false;
            // The live catalogue function is used when supplied, else the fixed catalogue; Current
            // is checked again after validation.
            try { return CampaignCompleteSaveSuccessor060.TryValidateExact(key.Campaign, wireLabel, payload, expectedContentVersion, portalCatalogCurrent == null ? portalCatalog : portalCatalogCurrent(), TrustedHeroesCurrent, TrustedInvadersCurrent, out _) && Current; } catch { return false; }
        }
        /// <summary>
        /// Unbound capability allows any body without reading its format.
        /// </summary>
        internal bool NormalNewOperationBody060(string campaign, string payload)
        {
            if (normalNewOperationCurrent060 == null) return true;
            if (!NormalNewOperationCurrent060(campaign)) return false;
            // Only the current wire format in normal life mode qualifies; the capability is checked before and after.
            if (!CampaignSaveFormatSuccessor060.TryGetWireFormat(campaign, payload, out var format, out _)) return false;
            // Any campaign other than heroes is held to the invaders format.
            string expected = campaign == "heroes" ? "heroes-run-v5" : "invaders-conquest-v1";
            // Life mode must read exactly 0.
            return format == expected && CampaignSaveFormatSuccessor060.TryReadExactLifeMode(campaign, payload, out int lifeMode) && lifeMode == 0 && NormalNewOperationCurrent060(campaign);
        }
        internal bool RevalidateNativeRestore060(CampaignSaveVersion remote)
        {
            // With no capability bound the body check passes, so only whole-save validation and
            // the binding decide.
            return Current && remote != null && remote.Key.Owner == owner && NormalNewOperationBody060(remote.Key.Campaign, remote.Payload) && ValidateWholeSave(remote.Key, WireLabel(remote), remote.Payload) && NormalNewOperationCurrent060(remote.Key.Campaign);
        }
        public string WireLabel(CampaignSaveVersion state)
        {
            // Throws instead of returning false; methods in this class that call it catch the
            // exception.
            if (state == null || state.Key.Owner != owner || !Current) throw new System.InvalidOperationException("Account save context changed.");
            if (!CampaignSaveFormatSuccessor060.TryGetWireFormat(state.Key.Campaign, state.Payload, out string actual, out _)) throw new System.InvalidOperationException("Exact native body wire format unavailable.");
            return actual;
        }
    }

    // A collectable resource location in the world.
    public sealed class ResourceSource { public string Id; public Vector2 Position; public BlockMaterial Material; public bool Terrain; public int Materials, Parts; public Syvotix.Progression.MvpResourceKind Kind; public int Amount; public int WeaponKind; }
}
