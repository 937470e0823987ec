/*
 * Runs several runtime combat pieces for a game session: enemy portals that spawn waves of
 * registry enemies while a living hero is near, destructible bushes that give cover, a fixed table
 * of enemy stats, and a helper that walks an actor toward shared equipment. Portals and bushes
 * both take world damage, lose health, and switch off their trigger colliders at zero health. Each
 * bush adds itself to a static list when enabled and removes itself when disabled, and FindCover
 * and DamageNearby read that list. Portal state can be captured and restored as a small struct,
 * and bush state as a single float.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Syvotix.Progression;
using Syvotix.Campaign;
using Syvotix.Audio;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Syvotix
{
    /// <summary>Runtime-only combat state for one simulated editor portal.</summary>
    public readonly struct EditorEnemyPortalState
    {
        /// <summary>
        /// Health, waves spawned so far, and seconds left before the next spawn attempt.
        /// </summary>
        public readonly float Health, Remaining; public readonly int Waves;
        public EditorEnemyPortalState(float health, int waves, float remaining) { Health = health; Waves = waves; Remaining = remaining; }
        public bool Closed => Health <= 0f;
    }
    /// <summary>Marks enemies born from a simulated portal.</summary>
    public sealed class EditorPortalOrigin : MonoBehaviour { public string PortalId; }
    /// <summary>
    /// The countdown runs only while the session is playing and a living hero is within 24 units.
    /// At zero it tries to spawn a wave, then resets the timer to the authored period if anything
    /// spawned, or to one second if nothing did.
    /// </summary>
    public sealed class RuntimeEditorEnemyPortal : MonoBehaviour, IWorldTriggerDamageable
    {
        PrototypeGameSession session; MapEditorEnemyPortal definition; BoxCollider2D targetCollider; SpriteRenderer visual;
        public float Health { get; private set; } public int Waves { get; private set; } float remaining; static Sprite ring;
        public bool Closed => Health <= 0f;
        /// <summary>
        /// Throws if the session is missing or the definition is null. The timer starts at the full
        /// period, so the first wave comes one period after a hero arrives. The trigger box is 1.6
        /// by 2.2 units.
        /// </summary>
        public static RuntimeEditorEnemyPortal Create(PrototypeGameSession game, Transform parent, MapEditorEnemyPortal value)
        {
            if (!game || value == null) throw new ArgumentException("Portal requires an active preview.");
            var g = new GameObject("Editor enemy portal " + value.Id); g.transform.SetParent(parent, false); g.transform.position = value.Position;
            var p = g.AddComponent<RuntimeEditorEnemyPortal>(); p.session = game; p.definition = value; p.Health = value.Health; p.remaining = value.Period;
            p.targetCollider = g.AddComponent<BoxCollider2D>(); p.targetCollider.isTrigger = true; p.targetCollider.size = new Vector2(1.6f, 2.2f);
            var art = new GameObject("Original pixel portal ring"); art.transform.SetParent(g.transform, false); p.visual = art.AddComponent<SpriteRenderer>(); p.visual.sortingOrder = 6;
            p.visual.sprite = PixelRing(); return p;
        }
        public EditorEnemyPortalState CaptureState() => new EditorEnemyPortalState(Health, Waves, remaining);
        /// <summary>
        /// Negative values are clamped to zero. Collider and sprite are not stored in the struct,
        /// so they are set again here from the closed state. The sprite is tinted orange once one
        /// second or less remains, as in Tick.
        /// </summary>
        public void RestoreState(EditorEnemyPortalState state)
        {
            Health = Mathf.Max(0f, state.Health); Waves = Math.Max(0, state.Waves); remaining = Mathf.Max(0f, state.Remaining);
            if (targetCollider) targetCollider.enabled = !Closed;
            if (visual) { visual.enabled = !Closed; visual.color = remaining <= 1f ? new Color(1f, 0.6f, 0.4f) : Color.white; }
        }
        /// <summary>
        /// Built once and cached in the static field, so every portal shares one sprite. For each
        /// pixel, dx = (x-11.5)²/100 + (y-15.5)²/196, an ellipse with radii 10 and 14 centred on
        /// the 24 by 32 grid. Values between 0.64 and 1.12 form the rim, values below 0.64 the
        /// translucent inside, and the rest stay transparent. For example, pixel (3,15) gives
        /// 0.7225 + 0.0013 ≈ 0.72, so it is rim. At 16 pixels per unit the sprite is 1.5 by 2
        /// units.
        /// </summary>
        static Sprite PixelRing()
        {
            if (ring) return ring; var tex = new Texture2D(24, 32, TextureFormat.RGBA32, false); tex.filterMode = FilterMode.Point; tex.wrapMode = TextureWrapMode.Clamp;
            var colors = new Color32[24 * 32];
            for (int y = 0; y < 32; y++) for (int x = 0; x < 24; x++)
            {
                float dx = (x - 11.5f) * (x - 11.5f) / 100f + (y - 15.5f) * (y - 15.5f) / 196f;
                if (dx > 0.64f && dx < 1.12f) colors[y * 24 + x] = ((x + y) & 3) == 0 ? new Color32(255, 208, 106, 255) : new Color32(182, 64, 216, 255);
                else if (dx < 0.64f) colors[y * 24 + x] = ((x + y) & 7) == 0 ? new Color32(82, 38, 118, 170) : new Color32(26, 16, 48, 210);
            }
            tex.SetPixels32(colors); tex.Apply(); ring = Sprite.Create(tex, new Rect(0, 0, 24, 32), Vector2.one * .5f, 16); return ring;
        }
        void Update() { if (session && session.Playing) Tick(Time.deltaTime); }
        public int Tick(float seconds)
        {
            // Non-finite, zero or negative steps do nothing, so the countdown cannot run backward.
            if (Closed || !session || !session.Playing || !float.IsFinite(seconds) || seconds <= 0f) return 0;
            // With no living hero in range the timer stays where it is.
            bool live = PrototypeActor.All.OfType<PrototypeHeroController>().Any(h => h && h.Alive && Vector2.Distance(h.transform.position, transform.position) < 24f);
            if (!live) return 0; remaining = Mathf.Max(0f, remaining - seconds); if (visual) visual.color = remaining <= 1f ? new Color(1f,.6f,.4f) : Color.white;
            if (remaining > 0f) return 0;
            // Enemies are matched by their EquipmentUserId tag. The colon after the id stops
            // portal "a" from counting enemies of portal "ab". The second count covers live wave
            // enemies from every portal.
            int current = PrototypeActor.All.OfType<PrototypeEnemy>().Count(e => e && e.Alive && e.EquipmentUserId.StartsWith("editor-wave:" + definition.Id + ":", StringComparison.Ordinal));
            int total = PrototypeActor.All.OfType<PrototypeEnemy>().Count(e => e && e.Alive && e.EquipmentUserId.StartsWith("editor-wave:", StringComparison.Ordinal));
            // All portals together are capped at 32 live wave enemies; when full, the portal
            // retries in one second.
            if (total >= 32) { remaining = 1f; return 0; }
            // Takes the smallest of the global room, the wave size, and this portal's remaining
            // limit. For example, with total 30, WaveSize 4, EnemyLimit 6 and current 5, the
            // result is min(2, min(4, 1)) = 1.
            int requested = Math.Min(32 - total, Math.Min(definition.WaveSize, Math.Max(0, definition.EnemyLimit - current)));
            int spawned = 0;
            for (int n = 0; n < requested; n++)
            {
                // Catalog entries rotate with the wave count. With three ids and Waves = 1, slots
                // 0, 1 and 2 use entries 1, 2 and 0.
                string id = definition.CatalogIds[(Waves + n) % definition.CatalogIds.Length];
                // Ids that are unknown, not ready at runtime, or not enemies are skipped, and that
                // slot spawns nothing.
                if (!AlphaActorRegistry.TryGet(id, out var defn) || !defn.RuntimeReady || defn.Kind != AlphaActorKind.Enemy) continue;
                // Searches columns 2 to 8 units out, with even slots to the right and odd slots to
                // the left. Rows run from 3 below to 3 above the floored row under the portal; the
                // first valid cell wins.
                for (int side = 2; side <= 8; side++)
                {
                    float x = definition.Position.x + side * (n % 2 == 0 ? 1 : -1); bool placed = false;
                    for (int y = -3; y <= 3; y++)
                    {
                        var at = new Vector2(x, Mathf.Floor(definition.Position.y - 1.1f) + y);
                        if (!MapEditorAuthoring.ClearActor(session.Layout, at, defn.BodySize)) continue;
                        // Walkers need a solid block just under their feet, while hover enemies
                        // can spawn in open air.
                        bool wall = defn.MovementRole == AlphaMovementRole.Hover || session.World.IsSolid(Mathf.FloorToInt(at.x), Mathf.FloorToInt(at.y - .05f));
                        if (!wall) continue; var centre = at + Vector2.up * (defn.Height * .5f + .025f);
                        // The body box, shrunk by 0.08, must not overlap any solid collider at the
                        // spawn centre.
                        if (Physics2D.OverlapBoxAll(centre, defn.BodySize - Vector2.one * .08f, 0f).Any(c => c && !c.isTrigger)) continue;
                        if (!AlphaActorRegistry.TrySpawnEnemy(session, session.transform, id, centre, out var actor)) continue;
                        // The tag holds portal id, wave and slot; the counts above rely on its
                        // prefix.
                        actor.EquipmentUserId = "editor-wave:" + definition.Id + ":" + Waves + ":" + n;
                        actor.gameObject.AddComponent<EditorPortalOrigin>().PortalId = definition.Id;
                        spawned++; placed = true; break;
                    }
                    if (placed) break;
                }
            }
            // Waves goes up only when at least one enemy spawned.
            if (spawned > 0) { Waves++; remaining = definition.Period; session.PlaySfx("portal_spawn"); }
            else remaining = 1f;
            return spawned;
        }
        /// <summary>
        /// The impulse is ignored. At zero health the collider and sprite are switched off, and
        /// Tick returns early from then on.
        /// </summary>
        public void ApplyWorldDamage(float damage, Vector2 impulse)
        {
            if (Closed || !float.IsFinite(damage) || damage <= 0f) return;
            Health = Mathf.Max(0f, Health - damage);
            if (Closed) { targetCollider.enabled = false; visual.enabled = false; }
        }
    }
    /// <summary>Reusable authored enemy roster.</summary>
    public sealed class EnemyDefinition
    {
        public readonly string SourceWorld;
        public readonly Vector2 Size;
        public readonly float Health, Speed, Range, Windup;
        public readonly EnemyAttackPattern Pattern;
        public readonly bool Stationary;
        /// <summary>
        /// True for the four ranged patterns.
        /// </summary>
        public bool Shooter => Pattern == EnemyAttackPattern.Shot || Pattern == EnemyAttackPattern.Burst || Pattern == EnemyAttackPattern.Fireball || Pattern == EnemyAttackPattern.Heavy;
        public EnemyDefinition(string world, float w, float h, float hp, float speed, float range, float windup, EnemyAttackPattern pattern, bool stationary = false)
        { SourceWorld = world; Size = new Vector2(w, h); Health = hp; Speed = speed; Range = range; Windup = windup; Pattern = pattern; Stationary = stationary; }
    }
    public static class RuntimeEnemyArchetypes
    {
        /// <summary>
        /// Indexed by the integer value of EnemyArchetype, so entry order must match that enum. The
        /// arguments are width, height, health, speed, range, windup and pattern; the single
        /// zero-speed entry is also marked stationary.
        /// </summary>
        static readonly EnemyDefinition[] Definitions =
        {
            new EnemyDefinition("original", .65f, 1.15f, 24f, 4.8f, 1.5f, .15f, EnemyAttackPattern.Melee),
            new EnemyDefinition("original", .65f, 1.15f, 24f, 3.2f, 11f, .15f, EnemyAttackPattern.Shot),
            new EnemyDefinition("mario", .9f, .9f, 18f, 3.4f, 3f, .3f, EnemyAttackPattern.Charge),
            new EnemyDefinition("mario", 1f, .9f, 48f, 1.5f, 1.6f, .4f, EnemyAttackPattern.Melee),
            new EnemyDefinition("half-life", .85f, .45f, 12f, 2.8f, 3.6f, .3f, EnemyAttackPattern.Leap),
            new EnemyDefinition("doom", .7f, 1.2f, 30f, 2.2f, 10f, .38f, EnemyAttackPattern.Fireball),
            new EnemyDefinition("minecraft", .65f, 1.25f, 20f, 3.2f, 2.1f, .85f, EnemyAttackPattern.Fuse),
            new EnemyDefinition("metal-gear", .7f, 1.15f, 28f, 3.6f, 11f, .22f, EnemyAttackPattern.Burst),
            new EnemyDefinition("mortal-kombat", .65f, 1.15f, 26f, 4.4f, 3.8f, .34f, EnemyAttackPattern.Dash),
            new EnemyDefinition("portal", .8f, 1.2f, 30f, 0f, 12f, .2f, EnemyAttackPattern.Burst, true),
            new EnemyDefinition("resident-evil", 1.1f, .55f, 20f, 4.5f, 3.2f, .26f, EnemyAttackPattern.Leap),
            new EnemyDefinition("doom", 1.25f, 2.3f, 160f, 1.7f, 10f, .8f, EnemyAttackPattern.Heavy)
        };
        /// <summary>
        /// Out-of-range values are clamped rather than throwing: -1 gives the first entry and any
        /// value past the end gives the last.
        /// </summary>
        public static EnemyDefinition Get(EnemyArchetype type) { return Definitions[Mathf.Clamp((int)type, 0, Definitions.Length - 1)]; }
    }
    public static class RuntimeEnvironmentProps
    {
        /// <summary>
        /// Holds the bushes that are currently enabled. It is cleared at subsystem registration so
        /// references from an earlier play session do not carry over.
        /// </summary>
        internal readonly static List<RuntimeBush> Bushes = new List<RuntimeBush>();
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void Reset() { Bushes.Clear(); }
        /// <summary>
        /// Bush visuals sort at 7 and other props at -3. Only the "bush" kind gets RuntimeBush;
        /// other kinds are visuals only.
        /// </summary>
        public static GameObject Create(BlockWorld world, Transform parent, string kind, Vector2 position, int variant = 0)
        {
            var root = new GameObject("Living " + kind); root.transform.SetParent(parent, false); root.transform.position = position;
            WorldPropVisuals.Create(root.transform, kind, position, variant, 1f, kind == "bush" ? 7 : -3);
            if (kind == "bush") root.AddComponent<RuntimeBush>().Initialize();
            return root;
        }
        public static RuntimeBush FindCover(PrototypeHeroController hero)
        {
            // Returns the first bush whose trigger fully encloses the hero's collider bounds, or
            // null for a dead hero or one without a collider.
            if (hero == null || !hero.Alive) return null; var col = hero.GetComponent<Collider2D>(); if (!col) return null;
            foreach (var bush in Bushes) if (bush && bush.Contains(col.bounds)) return bush; return null;
        }
        public static void DamageNearby(Vector2 point, float radius, float damage, int facing)
        {
            // Iterates over a snapshot array, so the live list can change during the loop.
            foreach (var bush in Bushes.ToArray()) if (bush && !bush.Destroyed)
            {
                // Skips bushes out of range or more than 0.2 units behind the facing side. With
                // facing 1 and point.x 5, a bush centre at 4.7 gives -0.3 and is skipped, while
                // 4.9 gives -0.1 and is hit.
                Vector2 center = bush.CoverBounds.center; if ((center.x - point.x) * facing < -.2f || Vector2.Distance(point, center) > radius) continue;
                Vector2 offset = center - point; bool blocked = false;
                // Only solid colliders belonging to a BlockWorld block the hit; actors and other
                // bodies do not.
                foreach (var hit in Physics2D.RaycastAll(point, offset.normalized, offset.magnitude))
                    if (!hit.collider.isTrigger && hit.collider.GetComponentInParent<BlockWorld>() != null) { blocked = true; break; }
                if (!blocked) bush.ApplyWorldDamage(damage, Vector2.zero);
            }
        }
    }
    public sealed class RuntimeBush : MonoBehaviour, IWorldTriggerDamageable
    {
        BoxCollider2D area; WorldPropBushVisual visual; PrototypeGameSession session; float lastRustle;
        public float Health { get; private set; } = 36f; float authoredMaximum = 36f;
        public bool Destroyed => Health <= 0f;
        public float CaptureState() => Health;
        /// <summary>
        /// Accepts 1 to 10000, makes it the new maximum, and refills health to it.
        /// </summary>
        public void SetAuthoredHealth(float health)
        {
            if (!float.IsFinite(health) || health < 1f || health > 10000f) throw new ArgumentException("Invalid bush health.");
            authoredMaximum = health; RestoreHP(health);
        }
        internal float AuthoredMaximumObserved060 => authoredMaximum;
        /// <summary>
        /// Non-finite input counts as zero. The visual has state 0 when healthy, 1 at or below
        /// half, and 2 when destroyed; the trigger comes back on when health goes above zero again.
        /// </summary>
        public void RestoreHP(float health)
        {
            Health = Mathf.Clamp(float.IsFinite(health) ? health : 0f, 0f, authoredMaximum);
            if (area) area.enabled = !Destroyed;
            if (visual) visual.SetState(Destroyed ? 2 : (Health <= authoredMaximum * .5f ? 1 : 0));
        }
        /// <summary>
        /// Falls back to zero-size bounds at the root when there is no collider.
        /// </summary>
        public Bounds CoverBounds => area ? area.bounds : new Bounds(transform.position, Vector3.zero);
        /// <summary>
        /// Must run after the prop visuals exist as children, because it looks them up here. The
        /// 2.2 by 1.6 trigger is raised by 0.8 so its bottom edge sits at the root.
        /// </summary>
        public void Initialize()
        {
            area = gameObject.AddComponent<BoxCollider2D>(); area.isTrigger = true; area.size = new Vector2(2.2f, 1.6f); area.offset = new Vector2(0, .8f);
            visual = GetComponentInChildren<WorldPropBushVisual>(); if (visual) visual.GetComponent<SpriteRenderer>().sortingOrder = 7;
            session = GetComponentInParent<PrototypeGameSession>();
        }
        void OnEnable() { if (!RuntimeEnvironmentProps.Bushes.Contains(this)) RuntimeEnvironmentProps.Bushes.Add(this); }
        void OnDisable() { RuntimeEnvironmentProps.Bushes.Remove(this); }
        void OnTriggerEnter2D(Collider2D other) { if (other.GetComponentInParent<PrototypeActor>() != null) Rustle(); }
        /// <summary>
        /// While an actor stays inside, it rustles only when moving faster than 0.4 units per
        /// second (0.16 squared).
        /// </summary>
        void OnTriggerStay2D(Collider2D other) { var a = other.GetComponentInParent<PrototypeActor>(); if (a != null && a.Body != null && a.Body.linearVelocity.sqrMagnitude > .16f) Rustle(); }
        /// <summary>
        /// The actor must fit fully inside horizontally; vertically 0.08 of slack is allowed below
        /// and 0.02 above.
        /// </summary>
        public bool Contains(Bounds actor)
        {
            if (Destroyed || !area || !area.enabled || !gameObject.activeInHierarchy) return false;
            Bounds bush = area.bounds; return actor.min.x >= bush.min.x && actor.max.x <= bush.max.x && actor.min.y >= bush.min.y - .08f && actor.max.y <= bush.max.y + .02f;
        }
        public void Rustle()
        {
            // Rustles from triggers and damage share a 0.18 second cooldown.
            if (Time.time - lastRustle < .18f) return; lastRustle = Time.time;
            if (visual) visual.Rustle(1f); if (session) session.PlaySfx("rustle");
        }
        public void ApplyWorldDamage(float damage, Vector2 impulse)
        {
            if (Destroyed || !float.IsFinite(damage) || damage <= 0f) return;
            Health = Mathf.Max(0f, Health - damage); Rustle();
            if (visual) visual.SetState(Destroyed ? 2 : (Health <= authoredMaximum * .5f ? 1 : 0));
            // Turning off the trigger makes Contains fail, so the wreck gives no cover.
            if (!Destroyed) return; area.enabled = false; if (session) session.PlaySfx("wood_break");
            PrototypeCombatVisuals.PixelBurst(transform.position + Vector3.up * .5f, new Color(.4f,.6f,.25f), 6, 3f);
        }
    }
    /// <summary>Approaches a detached shared-use item, but deliberately cannot claim or use it.</summary>
    public static class RuntimeEquipmentApproach
    {
        /// <summary>
        /// Sets the actor's horizontal velocity toward a standing point beside the item and returns
        /// true only when the path is clear and has floor all the way. In every other case it
        /// returns false and leaves velocity untouched.
        /// </summary>
        public static bool TryWalk(PrototypeActor actor, RuntimeSharedEquipment equipment, BlockWorld world)
        {
            // Because && binds tighter than ||, an engine item with no fuel is rejected.
            if (!actor || !actor.Alive || !actor.Body || !world || !equipment || equipment.Destroyed || equipment.HasEngine && equipment.State.Fuel <= 0 || actor.MountedEquipment || Time.time < actor.MotorLockedUntil) return false;
            // An enemy must use humanoid items and must not be stationary; its profile comes from
            // the alpha definition, or from the archetype table when that is null.
            if (actor is PrototypeEnemy enemy && (!enemy.UsesHumanoidItems || (enemy.AlphaDefinition?.EnemyProfile() ?? RuntimeEnemyArchetypes.Get(enemy.Archetype)).Stationary)) return false;
            var collider = actor.GetComponent<BoxCollider2D>(); var item = equipment.GetComponent<BoxCollider2D>(); if (!collider || !item) return false;
            Vector2 from = actor.Body.position, size = Vector2.Scale(collider.size, actor.transform.lossyScale), target = item.ClosestPoint(from);
            if (Vector2.Distance(from, target) > 6f || Mathf.Abs(from.y - equipment.Body.position.y) > 1.2f) return false;
            // Stands beside the near edge of the item, half the body width plus 0.09 away, at the
            // actor's own height. With target.x 10, from.x 7 and width 0.65, standing.x = 10 -
            // 0.415 = 9.585.
            float side = Mathf.Sign(target.x - from.x); Vector2 standing = new Vector2(target.x - side * (size.x * .5f + .09f), from.y), move = standing - from;
            if (Mathf.Abs(move.x) < .04f) return false;
            // A slightly shrunk box cast fails on any solid collider other than the actor's or the
            // item's own body.
            foreach (var hit in Physics2D.BoxCastAll(from, size - Vector2.one * .04f, 0f, move.normalized, move.magnitude))
                if (hit.collider && !hit.collider.isTrigger && hit.rigidbody != actor.Body && hit.rigidbody != equipment.Body) return false;
            // Checks the block row just under the feet every 0.25 units along the move. Every
            // column under the body must be solid, so the actor never walks off a ledge.
            int row = Mathf.FloorToInt(from.y - size.y * .5f - .08f);
            for (float d = 0f; d <= move.magnitude; d += .25f)
            {
                float x = from.x + Mathf.Sign(move.x) * d;
                for (int c = Mathf.FloorToInt(x - size.x * .5f + .04f); c <= Mathf.FloorToInt(x + size.x * .5f - .04f); c++)
                    if (!world.IsSolid(c, row)) return false;
            }
            // Enemy speed is clamped to 1.5 to 4 units per second; other actors use 1.7. Civilians
            // are then scaled by MotionScale and enemies by ActionTimeScale, and vertical velocity
            // is kept.
            float speed = actor is PrototypeEnemy foe ? Mathf.Clamp((foe.AlphaDefinition?.EnemyProfile() ?? RuntimeEnemyArchetypes.Get(foe.Archetype)).Speed, 1.5f, 4f) : 1.7f;
            if (actor is CivilianPilot) { var npcActions = actor.GetComponent<AlphaNpcActions>(); if (npcActions) speed *= npcActions.MotionScale; }
            actor.Body.linearVelocity = new Vector2(Mathf.Sign(move.x) * speed * (actor is PrototypeEnemy enemyScale ? enemyScale.ActionTimeScale : 1f), actor.Body.linearVelocity.y);
            if (actor is PrototypeEnemy combatant) combatant.SetFacingAim(Vector2.right * Mathf.Sign(move.x));
            return true;
        }
    }
}
