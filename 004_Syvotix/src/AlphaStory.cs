/*
 * Builds the story layer of a campaign map from an episode's typed objects and beats, and tracks
 * which beats are complete. Initialize validates the episode and spawns one controller per object,
 * recording placement problems in PlacementFailures instead of throwing. Controllers, Tick, and
 * external callers all report progress through Signal, which marks every beat matching a trigger
 * and target. Whenever a controller changes state, ApplyLinks turns linked hazards and boss
 * switches on or off. Capture and Restore move completion and object state to and from a saved
 * MvpStoryState, and AlphaStoryPixels draws and caches each object's sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using WorldDamageable = Syvotix.World.IWorldDamageable;
using TriggerDamageable = Syvotix.World.IWorldTriggerDamageable;

namespace Syvotix
{
    public sealed class AlphaStoryRuntime : MonoBehaviour
    {
        PrototypeGameSession session;
        AlphaStoryEpisode episode;
        /// <summary>
        /// Ids of finished beats. Signal relies on HashSet.Add returning false for an id already
        /// present, so a beat can finish only once.
        /// </summary>
        readonly HashSet<string> completed = new(StringComparer.Ordinal);
        readonly Dictionary<string, AlphaStoryObjectController> objects = new(StringComparer.Ordinal);
        readonly List<string> failures = new();
        public AlphaStoryEpisode Episode => episode;
        public IReadOnlyList<string> PlacementFailures => failures;
        public IEnumerable<AlphaStoryObjectController> Objects => objects.Values;
        /// <summary>
        /// Optional beats never block completion. An episode with an empty beat list counts as
        /// complete, but a null episode does not.
        /// </summary>
        public bool Complete => episode != null && (episode.Beats ?? Array.Empty<AlphaStoryBeat>()).All(b => b.Optional || completed.Contains(b.Id));
        /// <summary>
        /// The first unfinished required beat, in declaration order. It is null once all required
        /// beats are done, and TryObjective returns false in that case.
        /// </summary>
        public AlphaStoryBeat NextRequired => (episode?.Beats ?? Array.Empty<AlphaStoryBeat>()).FirstOrDefault(b => !b.Optional && !completed.Contains(b.Id));
        public bool HasCompleted(string id) => completed.Contains(id);
        public bool TryObject(string id, out AlphaStoryObjectController value) => objects.TryGetValue(id, out value);
        public void Initialize(PrototypeGameSession game, AlphaStoryEpisode value, Transform environment)
        {
            // All state is cleared and session is assigned before validation. Each controller's
            // Initialize calls back into ApplyLinks, which needs the session to be set.
            session = game; episode = value; completed.Clear(); objects.Clear(); failures.Clear();
            if (value == null || value.Beats == null || value.Objects == null) throw new InvalidOperationException("Missing typed story");
            var ids = new HashSet<string>(StringComparer.Ordinal);
            foreach (var record in value.Objects)
            {
                // Malformed, duplicate, or unsupported object records throw, which aborts the
                // whole load. Geometry problems found later are only added to failures.
                if (record == null || string.IsNullOrWhiteSpace(record.Id) || !ids.Add(record.Id) ||
                    (record.Kind != "UseSwitch" && record.Kind != "DestroyProp") || record.Size.x <= 0 || record.Size.y <= 0)
                    throw new InvalidOperationException("Invalid story object in " + value.MapKey);
                var go = new GameObject("Story " + record.Id); go.transform.SetParent(environment, false); go.transform.position = record.Feet;
                // The controller is initialized before it is added to objects. Its first
                // ApplyLinks call therefore sees only the objects created before it.
                var controller = go.AddComponent<AlphaStoryObjectController>(); controller.Initialize(this, record); objects.Add(record.Id, controller);
                // The placement check covers only the single tile column containing Feet.x. The
                // 0.01 margin keeps an exact-integer top edge from counting one row too many. For
                // example, Feet (3.4, 5.0) with height 1.5 requires tiles (3,5) and (3,6) to be
                // open and (3,4) to be solid.
                int left = Mathf.FloorToInt(record.Feet.x);
                int bottom = Mathf.FloorToInt(record.Feet.y);
                bool clear = true;
                for (int y = bottom; y <= Mathf.FloorToInt(record.Feet.y + record.Size.y - 0.01f); y++)
                    if (session.World.IsSolid(left, y)) clear = false;
                if (!clear || !session.World.IsSolid(left, bottom - 1)) failures.Add(record.Id + ": no live floor/headroom");
                // A linked hazard exists if the session knows it as a geography platform, or if a
                // RuntimeMapHazard child, including inactive ones, has that exact GameObject name.
                foreach (string hazardId in record.LinkedHazardIds ?? Array.Empty<string>())
                    if (!session.HasGeographyFinitePlatform(hazardId) &&
                        !environment.GetComponentsInChildren<RuntimeMapHazard>(true).Any(h => h.gameObject.name == hazardId))
                        failures.Add(record.Id + ": missing linked hazard " + hazardId);
            }
            ids.Clear();
            foreach (var beat in value.Beats)
            {
                if (beat == null || string.IsNullOrWhiteSpace(beat.Id) || !ids.Add(beat.Id) || string.IsNullOrWhiteSpace(beat.TargetId) ||
                    !new[] { "ReachZone", "UseSwitch", "DestroyProp", "RescuePoint", "DefeatBoss" }.Contains(beat.Trigger))
                    throw new InvalidOperationException("Unsupported typed story beat on " + value.MapKey);
                // This parses as DestroyProp, or UseSwitch with a target other than "node". The
                // "node" switch is never a story object, so it is signalled by target name alone,
                // as Restore does.
                if (beat.Trigger == "DestroyProp" || beat.Trigger == "UseSwitch" && beat.TargetId != "node")
                    if (!objects.ContainsKey(beat.TargetId)) throw new InvalidOperationException("Missing story target " + beat.TargetId);
            }
        }

        /// <summary>
        /// Does nothing unless the session is playing. Only ReachZone beats are checked here. A
        /// live hero completes one when its body is within max(0.4, Radius) of a point 0.61 above
        /// the beat's feet, so a Radius of 0.2 still uses 0.4.
        /// </summary>
        public void Tick(IEnumerable<PrototypeHeroController> heroes)
        {
            if (!session.Playing) return;
            foreach (var beat in episode.Beats)
                if (beat.Trigger == "ReachZone" && !completed.Contains(beat.Id) &&
                    heroes.Any(h => h && h.Alive && Vector2.Distance(h.Body.position, beat.Feet + Vector2.up * 0.61f) < Mathf.Max(0.4f, beat.Radius)))
                    Signal("ReachZone", beat.TargetId);
        }

        /// <summary>
        /// Completes every beat that matches both trigger and target, so several beats may share
        /// one event. With announce false, used when replaying saved state, neither the text notice
        /// nor the progress callback fires.
        /// </summary>
        internal void Signal(string trigger, string target, bool announce = true)
        {
            bool changed = false;
            foreach (var beat in episode.Beats)
                if (beat.Trigger == trigger && beat.TargetId == target && completed.Add(beat.Id))
                {
                    changed = true;
                    if (announce) session.Notify(session.Text(beat.TextRu ?? beat.Text, beat.TextEn ?? beat.Text));
                }
            if (changed && announce) session.OnAlphaStoryProgress();
        }

        /// <summary>
        /// Pushes one object's active state to the session's geography device and hazards. A linked
        /// hazard stays suppressed while any other active object also links it, so turning one
        /// switch off does not re-enable a hazard that another switch still holds down.
        /// </summary>
        internal void ApplyLinks(AlphaStoryObject record, bool applied)
        {
            session.ApplyGeographyStoryDevice(record.Id, applied);
            foreach (var id in record.LinkedHazardIds ?? Array.Empty<string>())
                session.ApplyGeographyHazardSuppression(id, applied ||
                    objects.Values.Any(o => o.Id != record.Id && o.LinkActive && o.LinksHazard(id)));
            // Scene hazards are matched by GameObject name against the record's linked ids and are
            // given the same shared-suppression rule as the geography hazards above.
            foreach (var hazard in session.GetComponentsInChildren<RuntimeMapHazard>(true))
                if (Array.Exists(record.LinkedHazardIds ?? Array.Empty<string>(), id => id == hazard.gameObject.name))
                    hazard.SetStorySuppressed(applied || objects.Values.Any(o => o.Id != record.Id && o.LinkActive && o.LinksHazard(hazard.gameObject.name)));
            if (applied && !string.IsNullOrEmpty(record.LinkedBossSwitchId)) ApplyBossLink(record.LinkedBossSwitchId);
        }

        /// <summary>
        /// Only living enemies with a boss controller whose catalog id matches the layout's boss
        /// receive the switch.
        /// </summary>
        void ApplyBossLink(string id)
        {
            foreach (var actor in PrototypeActor.All)
                if (actor is PrototypeEnemy enemy && enemy.Alive && enemy.BossController && enemy.CatalogId == session.Layout.BossId)
                    enemy.BossController.ApplyStorySwitch(id);
        }

        /// <summary>
        /// Reapplies the switch of every active, boss-linked object. Boss controllers that appear
        /// after the switches were used therefore still receive them.
        /// </summary>
        public void RefreshBossBindings()
        {
            foreach (var controller in objects.Values)
                if (controller.LinkActive && !string.IsNullOrEmpty(controller.BossSwitchId)) ApplyBossLink(controller.BossSwitchId);
        }

        /// <summary>
        /// Completed ids are sorted ordinally, so the same progress always produces the same array
        /// order.
        /// </summary>
        public MvpStoryState Capture(bool bossDead, bool nodeClosed) => new()
        {
            Level = AlphaCampaignMapImporter.IndexForMapKey(episode.MapKey),
            Completed = completed.OrderBy(s => s, StringComparer.Ordinal).ToArray(),
            Objects = objects.Values.Select(o => o.Capture()).ToArray(),
            BossDefeated = bossDead,
            NodeClosed = nodeClosed
        };

        /// <summary>
        /// Every controller is first reset to full health and unused, then given any saved state.
        /// Completed ids that are not in this episode, and object states without a matching
        /// controller, are dropped. Rescues, the boss, and the node are then replayed silently. The
        /// boss counts only on portal-finale layouts.
        /// </summary>
        public void Restore(MvpStoryState state, IEnumerable<int> rescued, bool bossDead, bool nodeClosed)
        {
            completed.Clear();
            foreach (var controller in objects.Values) controller.Restore(null);
            if (state != null)
            {
                foreach (string id in state.Completed ?? Array.Empty<string>())
                    if (episode.Beats.Any(b => b.Id == id)) completed.Add(id);
                foreach (var record in state.Objects ?? Array.Empty<MvpStoryObjectState>())
                    if (objects.TryGetValue(record.Id, out var controller)) controller.Restore(record);
            }
            // Rescue beats are keyed as "rescue:" plus the slot number, so slot 3 completes target
            // "rescue:3".
            foreach (int slot in rescued) Signal("RescuePoint", "rescue:" + slot, false);
            if (bossDead && session.Layout.IsPortalFinale) Signal("DefeatBoss", "boss", false);
            if (nodeClosed) Signal("UseSwitch", "node", false);
        }

        /// <summary>
        /// Tries objects from nearest to farthest by squared distance from the hero. The first
        /// successful TryUse ends the search, so one press uses at most one switch.
        /// </summary>
        public bool TryInteract(PrototypeHeroController hero)
        {
            foreach (var controller in objects.Values.OrderBy(o => ((Vector2)(o.transform.position - hero.transform.position)).sqrMagnitude))
                if (controller.TryUse(hero)) return true;
            return false;
        }

        /// <summary>
        /// Turns the next required beat into a companion objective centred 0.61 above the beat's
        /// feet. Rescue and switch goals get interaction radii of 2.2 and 1.75, while destroy and
        /// boss goals leave the radius at its default. A ReachZone beat, the only remaining
        /// trigger, becomes an Extract goal.
        /// </summary>
        public bool TryObjective(PrototypeHeroController actor, out CompanionMissionObjective goal)
        {
            goal = default; var beat = NextRequired; if (beat == null) return false;
            Vector2 center = beat.Feet + Vector2.up * 0.61f;
            if (beat.Trigger == "RescuePoint") goal = new() { Kind = CompanionObjectiveKind.Rescue, Key = beat.TargetId, Position = center, InteractionRadius = 2.2f };
            else if (beat.Trigger == "UseSwitch") goal = new() { Kind = beat.TargetId == "node" ? CompanionObjectiveKind.Node : CompanionObjectiveKind.StorySwitch, Key = beat.TargetId, Position = center, InteractionRadius = 1.75f };
            else if (beat.Trigger == "DestroyProp") goal = new() { Kind = CompanionObjectiveKind.StoryDestroy, Key = beat.TargetId, Position = center };
            else if (beat.Trigger == "DefeatBoss") goal = new() { Kind = CompanionObjectiveKind.Boss, Key = "boss", Position = center };
            else goal = new() { Kind = CompanionObjectiveKind.Extract, Key = beat.TargetId, Position = center };
            return true;
        }
    }

    /// <summary>
    /// One story object in the scene. A UseSwitch is used once by a hero, and a DestroyProp takes
    /// world damage until its health reaches zero. Each state change redraws the sprite, reapplies
    /// links, and signals the runtime.
    /// </summary>
    public sealed class AlphaStoryObjectController : MonoBehaviour, WorldDamageable, TriggerDamageable
    {
        AlphaStoryRuntime story;
        AlphaStoryObject record;
        BoxCollider2D area;
        SpriteRenderer visual;
        public string Id => record.Id;
        public string Kind => record.Kind;
        public float Health { get; private set; }
        public bool Used { get; private set; }
        /// <summary>
        /// Only DestroyProp objects can be destroyed. A switch keeps its health but never reports
        /// Destroyed.
        /// </summary>
        public bool Destroyed => record.Kind == "DestroyProp" && Health <= 0;
        public bool LinkActive => Used || Destroyed;
        public bool LinksHazard(string id) => (record.LinkedHazardIds ?? Array.Empty<string>()).Contains(id);
        public string BossSwitchId => record.LinkedBossSwitchId;
        public Vector2 Center => (Vector2)transform.position + Vector2.up * record.Size.y * 0.5f;

        public void Initialize(AlphaStoryRuntime owner, AlphaStoryObject value)
        {
            // Health starts at no less than 1, so a record with zero or negative health still
            // needs one hit.
            story = owner; record = value; Health = Mathf.Max(1, record.Health);
            // The collider is raised by half its height, so the transform sits at the object's
            // bottom centre on Feet. Non-solid objects use a trigger collider.
            area = gameObject.AddComponent<BoxCollider2D>(); area.isTrigger = !record.Solid; area.size = record.Size; area.offset = Vector2.up * record.Size.y * 0.5f;
            var visualGo = new GameObject("Native story object " + record.Appearance); visualGo.transform.SetParent(transform, false);
            visualGo.transform.localPosition = area.offset;
            visual = visualGo.AddComponent<SpriteRenderer>(); visual.sortingOrder = 4;
            Refresh();
        }

        void Refresh()
        {
            visual.sprite = AlphaStoryPixels.Get(record.Appearance, record.Kind, Used, Destroyed);
            // Generated sprites are 26 by 36 pixels at 32 per unit, which is 0.8125 by 1.125
            // units. Dividing the record's size by these stretches the sprite to fill the box, so
            // a size of (1.625, 1.125) gives a scale of (2, 1).
            visual.transform.localScale = new Vector3(record.Size.x / 0.8125f, record.Size.y / 1.125f, 1);
            area.enabled = !Destroyed; story.ApplyLinks(record, Used || Destroyed);
        }

        public bool TryUse(PrototypeHeroController hero)
        {
            // A switch can be used only once, only by a living hero, and only within 1.75 units of
            // its centre.
            if (Used || record.Kind != "UseSwitch" || !hero || !hero.Alive || Vector2.Distance(hero.Body.position, Center) > 1.75f) return false;
            Vector2 offset = Center - hero.Body.position;
            // Line-of-sight check from the hero's body to the centre. Any solid collider other
            // than this object's own box, the hero's own body, or another actor blocks the use.
            foreach (var hit in Physics2D.RaycastAll(hero.Body.position, offset.normalized, offset.magnitude))
                if (hit.collider != area && !hit.collider.isTrigger && hit.collider.attachedRigidbody != hero.Body && hit.collider.GetComponentInParent<PrototypeActor>() == null) return false;
            Used = true; Refresh(); story.Signal("UseSwitch", Id);
            return true;
        }

        public void ApplyWorldDamage(float damage, Vector2 impulse)
        {
            // Ignores damage to non-props, props that are already destroyed, and damage that is
            // non-finite or not positive. The burst and DestroyProp signal therefore happen once
            // per destruction.
            if (record.Kind != "DestroyProp" || Destroyed || !float.IsFinite(damage) || damage <= 0) return;
            Health = Mathf.Max(0, Health - damage); Refresh();
            if (Destroyed)
            {
                PrototypeCombatVisuals.PixelBurst(Center, new Color(0.75f, 0.61f, 0.30f), 12, 3f);
                story.Signal("DestroyProp", Id);
            }
        }

        public MvpStoryObjectState Capture() => new() { Id = Id, Health = Health, Used = Used };
        public void Restore(MvpStoryObjectState state)
        {
            // A null state means fresh defaults. Saved health is clamped to between 0 and the
            // starting health, so a saved value of 0 restores the prop as destroyed.
            Health = state == null ? Mathf.Max(1, record.Health) : Mathf.Clamp(state.Health, 0, Mathf.Max(1, record.Health));
            Used = state != null && state.Used; Refresh();
        }
    }

    static class AlphaStoryPixels
    {
        /// <summary>
        /// Cache of generated sprites, with their textures kept separately so both can be
        /// destroyed.
        /// </summary>
        static readonly Dictionary<string, Sprite> sprites = new();
        static readonly List<Texture2D> textures = new();
        /// <summary>
        /// Runs when the runtime subsystems register. It destroys and forgets every cached sprite
        /// and texture, so nothing from an earlier play session is reused.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
        static void Reset()
        {
            foreach (var sprite in sprites.Values) if (sprite) UnityEngine.Object.Destroy(sprite);
            foreach (var texture in textures) if (texture) UnityEngine.Object.Destroy(texture);
            sprites.Clear(); textures.Clear();
        }

        public static Sprite Get(string appearance, string kind, bool used, bool destroyed)
        {
            // Sprites are keyed by appearance, kind, used, and destroyed, so each combination is
            // drawn only once.
            string key = appearance + ":" + kind + ":" + used + ":" + destroyed;
            if (sprites.TryGetValue(key, out var existing)) return existing;
            var pixels = new Color32[26 * 36];
            // Dot silently drops any coordinate outside the 26 by 36 canvas. The pixel array is
            // row-major, with index y * 26 + x.
            void Dot(int x, int y, Color32 color) { if (x >= 0 && x < 26 && y >= 0 && y < 36) pixels[y * 26 + x] = color; }
            void Rect(int x, int y, int width, int height, Color32 color) { for (int yy = y; yy < y + height; yy++) for (int xx = x; xx < x + width; xx++) Dot(xx, yy, color); }
            var dark = new Color32(29, 33, 39, 255); var mid = new Color32(119, 139, 143, 255); var hi = new Color32(194, 207, 192, 255);
            // The accent colour shows whether the object has been used.
            var accent = used ? new Color32(105, 208, 76, 255) : new Color32(246, 154, 48, 255);
            if (destroyed)
            {
                Rect(3, 1, 20, 3, dark); Rect(6, 4, 7, 3, mid); Rect(16, 3, 6, 5, mid); Rect(3, 3, 4, 3, hi);
            }
            else
            {
                Rect(10, 1, 6, 7, dark); Rect(7, 1, 12, 2, mid);
                // The appearance text selects the design: "valve" draws a wheel, "seal" or "lock"
                // draws a sealed plate, and anything else draws a panel. A null appearance is
                // treated as empty.
                bool valve = (appearance ?? "").Contains("valve"); bool seal = (appearance ?? "").Contains("seal") || (appearance ?? "").Contains("lock");
                if (valve)
                {
                    // Pixels whose squared distance from (12.5, 19) lies between 65 and 108 form
                    // the wheel's rim. The outer part, above 90, is drawn dark. For example, (22,
                    // 19) has a squared distance of 90.25 and is dark.
                    for (int y = 8; y < 31; y++) for (int x = 2; x < 24; x++) { float dx = x - 12.5f, dy = y - 19; float distance = dx * dx + dy * dy; if (distance < 108 && distance > 65) Dot(x, y, distance > 90 ? dark : accent); }
                    Rect(4, 18, 19, 3, mid); Rect(11, 10, 3, 20, mid); Rect(10, 17, 5, 5, hi);
                    if (used) { Rect(6, 12, 3, 3, accent); Rect(17, 25, 3, 3, accent); }
                }
                else if (seal)
                {
                    Rect(5, 7, 17, 23, dark); Rect(6, 8, 15, 21, new(152, 112, 72, 255)); Rect(7, 10, 13, 17, new(222, 208, 162, 255));
                    Rect(11, 24, 6, 9, dark); Rect(12, 25, 4, 7, mid); Rect(13, 26, 2, 4, new(0, 0, 0, 0));
                    Rect(10, 15, 7, 7, new(160, 48, 52, 255)); Rect(12, 17, 3, 3, accent); Rect(8, 12, 10, 1, dark);
                }
                else
                {
                    Rect(3, 7, 20, 26, dark); Rect(4, 8, 18, 24, mid); Rect(5, 9, 1, 21, hi);
                    Rect(7, 21, 12, 8, dark);
                    Rect(8, 22, 10, 6, used ? new(54, 112, 77, 255) : new(51, 69, 83, 255));
                    Rect(9, 24, 6, 1, accent); Rect(10, 26, 8, 1, hi);
                    Rect(7, 13, 5, 4, accent); Rect(15, 13, 4, 4, dark); Rect(7, 10, 12, 1, dark);
                    // Each character of the appearance name is folded into a 32-bit hash by xor
                    // and then multiply. The low six bits set six bar heights, so different names
                    // give differently marked panels.
                    uint bits = 2166136261; string name = appearance ?? ""; foreach (char c in name) bits = (bits ^ c) * 16777619u;
                    for (int i = 0; i < 6; i++) Rect(7 + i * 2, 18, 1, ((bits >> i) & 1) == 0 ? 1 : 2, accent);
                }
                foreach (int y in new[] { 4, 21 }) foreach (int x in new[] { 8, 30 }) { Dot(y, x, dark); Dot(y + 1, x, hi); }
            }
            // Point filtering and clamping keep the pixel art sharp. The sprite pivot is its
            // centre, but the visual is raised by the collider offset so it sits on the feet.
            var texture = new Texture2D(26, 36, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            texture.SetPixels32(pixels); texture.Apply();
            var sprite = Sprite.Create(texture, new Rect(0, 0, 26, 36), new Vector2(.5f, .5f), 32);
            textures.Add(texture);
            sprites.Add(key, sprite);
            return sprite;
        }
    }
}
