/*
 * Builds and animates the throwaway combat visuals: physics-driven corpse copies of actors, impact
 * flashes, explosions, hit chips, smoke, hit-flash tinting and procedural limb sway.
 * CombatPixelArt paints every 32×32 pixel sprite in code from character masks and a 16-entry
 * palette, and caches each sprite by an integer key. The effect spawners look sprites up there
 * frame by frame. PrototypePixelEffect keeps a shared live count that Flash and Explosion check
 * before spawning, which caps how many of those effects exist at once. Static state is cleared at
 * subsystem registration, so it starts fresh even when domain reload is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
    public static class PrototypeCombatVisuals
    {
        /// <summary>
        /// Shared by every live actor and corpse collider respectively; each is created at most
        /// once until ResetResources destroys it.
        /// </summary>
        private static PhysicsMaterial2D actorMaterial;
        private static PhysicsMaterial2D corpseMaterial;

        /// <summary>
        /// SubsystemRegistration runs before the first scene loads, so materials and corpse records
        /// from a previous play session never leak into the next one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetResources()
        {
            // Only the queue's records are dropped here; the corpse objects themselves are not
            // destroyed by this method.
            corpses.Clear();
            if (actorMaterial) Object.Destroy(actorMaterial);
            if (corpseMaterial) Object.Destroy(corpseMaterial);
            actorMaterial = null;
            corpseMaterial = null;
        }

        // Created on first use rather than during subsystem registration.
        public static PhysicsMaterial2D ActorMaterial
        {
            get
            {
                if (actorMaterial == null)
                {
                    actorMaterial = new PhysicsMaterial2D("Arcade actor friction")
                    { friction = 0f, bounciness = 0f };
                }

                return actorMaterial;
            }
        }

        /// <summary>
        /// Oldest corpse at the front. Entries can become Unity-null once the 4-second timed
        /// Destroy in Corpse fires, so readers skip or prune null entries.
        /// </summary>
        private static readonly Queue<GameObject> corpses =
            new Queue<GameObject>();

        /// <summary>
        /// Spawns a cosmetic ragdoll that copies the actor's visible sprites into one rigidbody,
        /// then launches it with the actor's momentum. The actor itself is left untouched, and the
        /// copy destroys itself after 4 seconds.
        /// </summary>
        public static void Corpse(PrototypeActor actor)
        {
            while (corpses.Count > 0 && corpses.Peek() == null) corpses.Dequeue();
            while (corpses.Count >= 16) Object.Destroy(corpses.Dequeue());

            GameObject body = new GameObject("Cosmetic flying body");
            // Layer 2 is Unity's built-in Ignore Raycast layer, so raycasts that use default masks
            // pass through the corpse.
            body.layer = 2;
            body.transform.position = actor.transform.position;
            var alpha = actor.GetComponent<AlphaActorVisual>();
            foreach (SpriteRenderer source in actor.GetComponentsInChildren<SpriteRenderer>())
            {
                // Hidden renderers, renderers without a sprite and the attack warning marker are
                // not copied into the corpse.
                if (!source.enabled || !source.sprite || source.name == "Attack warning") continue;
                if (alpha != null && alpha.OwnsWeapon(source))
                {
                    // Authored weapon art stays on the parent actor.
                    continue;
                }
                GameObject part = new GameObject(source.name);
                part.transform.SetParent(body.transform, false);
                part.transform.position = source.transform.position;
                part.transform.rotation = source.transform.rotation;
                // The part is parented without keeping world position, so the world scale is
                // reused as local scale; this holds because the new body root has unit scale and
                // no rotation.
                part.transform.localScale = source.transform.lossyScale;
                SpriteRenderer copy = part.AddComponent<SpriteRenderer>();
                copy.sprite = source.sprite;
                copy.color = source.color;
                copy.flipX = source.flipX;
                copy.flipY = source.flipY;
                copy.sortingOrder = source.sortingOrder;
                copy.sortingLayerID = source.sortingLayerID;
                Art.HeroSpritePresenter presenter = source.GetComponent<Art.HeroSpritePresenter>();
                // Both hooks run after the base properties are copied, so any death look they
                // apply overrides the copied sprite or color.
                if (presenter != null) presenter.CopyDeathTo(copy);
                if (alpha != null && alpha.OwnsBody(source)) alpha.CopyDeathTo(copy);
            }

            Rigidbody2D rigidbody = body.AddComponent<Rigidbody2D>();
            rigidbody.mass = 0.65f;
            rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            rigidbody.interpolation = RigidbodyInterpolation2D.Interpolate;
            var collider = body.AddComponent<BoxCollider2D>();
            var bounds = actor.GetComponent<BoxCollider2D>();
            // Without a BoxCollider2D on the actor, a 0.6 × 1 box with zero offset is used.
            collider.size = bounds ? bounds.size : new Vector2(0.6f, 1f);
            if (bounds)
            {
                collider.offset = bounds.offset;
                collider.edgeRadius = bounds.edgeRadius;
            }
            // Created lazily here, not through a property like ActorMaterial; ResetResources
            // destroys it either way.
            if (corpseMaterial == null)
            {
                corpseMaterial = new PhysicsMaterial2D("Body bounce")
                { friction = 0.55f, bounciness = 0.18f };
            }
            collider.sharedMaterial = corpseMaterial;
            // The corpse must not push or block living actors, so collisions with every collider
            // of each registered actor are turned off. Actors spawned later must call IgnoreBodies
            // to get the same treatment.
            foreach (PrototypeActor other in PrototypeActor.All)
            {
                if (other == null) continue;
                foreach (Collider2D otherCollider in other.GetComponents<Collider2D>())
                    Physics2D.IgnoreCollision(collider, otherCollider);
            }

            Vector2 carried = actor.Body != null ? actor.Body.linearVelocity : Vector2.zero;
            // Horizontal speed is capped to ±24, and vertical speed always gets a 4 upward kick
            // clamped into 4..20. Example: carried (30, -10) gives (24, 4); carried (-5, 12) gives
            // (-5, 16).
            rigidbody.linearVelocity = new Vector2(
                Mathf.Clamp(carried.x, -24, 24),
                Mathf.Clamp(carried.y + 4f, 4f, 20f));
            // The integer Random.Range overload yields 180..459 degrees per second, and the body
            // spins in the direction of travel. Zero horizontal velocity counts as positive.
            rigidbody.angularVelocity =
                Random.Range(180, 460) * (carried.x < 0 ? -1 : 1);
            corpses.Enqueue(body);
            Object.Destroy(body, 4f);
        }

        /// <summary>
        /// Deactivates each body before destroying it so it disappears and stops simulating this
        /// frame; Destroy itself only takes effect at the end of the frame.
        /// </summary>
        public static void ClearBodies()
        {
            while (corpses.Count > 0)
            {
                GameObject body = corpses.Dequeue();
                if (body != null)
                {
                    body.SetActive(false);
                    Object.Destroy(body);
                }
            }
        }

        /// <summary>
        /// Counterpart of the loop in Corpse for an actor collider that appears after corpses
        /// already exist.
        /// </summary>
        public static void IgnoreBodies(Collider2D actor)
        {
            foreach (GameObject body in corpses)
            {
                if (body == null) continue;
                foreach (Collider2D other in body.GetComponents<Collider2D>())
                    Physics2D.IgnoreCollision(actor, other);
            }
        }

        /// <summary>
        /// Drops the flash entirely once 96 pixel effects are live. The lifetime is never shorter
        /// than 0.045 seconds, so even a tiny duration shows at least a couple of frames.
        /// </summary>
        public static void Flash(Vector2 point, float size, Color color,
            float duration = 0.07f)
        {
            if (PrototypePixelEffect.ActiveCount >= 96) return;
            GameObject flash = new GameObject("Impact flash");
            flash.transform.position = point;
            SpriteRenderer renderer = flash.AddComponent<SpriteRenderer>();
            renderer.sprite = CombatPixelArt.Effect(0, 0);
            renderer.color = color;
            // Sorting order 16 draws the flash above the explosion lobes and chips (15) and the
            // smoke (13) when they share a sorting layer.
            renderer.sortingOrder = 16;
            flash.AddComponent<PrototypePixelEffect>()
                .Initialize(0, Mathf.Max(0.045f, duration));
        }

        /// <summary>
        /// Builds one explosion from a centre flash, up to eight ring lobes, twelve embers and a
        /// smoke cloud. Only the flash and lobes count against the 96 cap. Embers and smoke always
        /// spawn, even when the cap has already blocked the rest.
        /// </summary>
        public static void Explosion(Vector2 point, float radius)
        {
            if (PrototypePixelEffect.ActiveCount >= 96) return;
            GameObject flash = new GameObject("Pixel explosion");
            flash.transform.position = point;
            SpriteRenderer renderer = flash.AddComponent<SpriteRenderer>();
            renderer.sprite = CombatPixelArt.Effect(1, 0);
            renderer.sortingOrder = 16;
            flash.AddComponent<PrototypePixelEffect>().Initialize(1, 0.28f);

            // The cap is rechecked on each iteration, so a burst that starts near 96 gets only
            // some of its lobes.
            for (int i = 0; i < 8 && PrototypePixelEffect.ActiveCount < 96; i++)
            {
                // Steps of π/4 place the eight lobes every 45°. The ring sits at radius − 0.8 and
                // collapses onto the centre for radii up to 0.8.
                float angle = i * Mathf.PI * 0.25f;
                Vector2 direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle))
                    * Mathf.Max(0f, radius - 0.8f);
                GameObject lobe = new GameObject("Native blast lobe");
                // Offsets snap to 1/16 units, one texel at the 16 pixels-per-unit the sprites use,
                // which keeps lobes on the pixel grid. Example: radius 2 at 45° gives 1.2 × 0.707
                // ≈ 0.849, ×16 = 13.6, rounded to 14, so the offset is 0.875.
                lobe.transform.position = point + new Vector2(
                    Mathf.Round(direction.x * 16f) / 16f,
                    Mathf.Round(direction.y * 16f) / 16f);
                SpriteRenderer sprite = lobe.AddComponent<SpriteRenderer>();
                sprite.sprite = CombatPixelArt.Effect(1, 0);
                sprite.sortingOrder = 15;
                lobe.AddComponent<PrototypePixelEffect>().Initialize(1, 0.2f);
            }

            for (int i = 0; i < 12; i++)
            {
                GameObject ember = new GameObject("Pixel blast ember");
                ember.transform.position = point;
                SpriteRenderer sprite = ember.AddComponent<SpriteRenderer>();
                var archetype = Syvotix.World.BlockMaterial.Rock;
                sprite.sprite = Syvotix.World.WorldVisuals.Chip(archetype, i);
                sprite.sortingOrder = 15;
                sprite.color = new Color(1f, 0.6f, 0.3f);
                PrototypeMote mote = ember.AddComponent<PrototypeMote>();
                // Embers start at the centre with random velocities of magnitude up to 12 and live
                // 0.3 seconds.
                mote.Velocity = Random.insideUnitCircle * 12f;
                mote.Lifetime = 0.3f;
            }

            GameObject cloud = new GameObject("Explosion smoke");
            cloud.transform.position = point;
            cloud.AddComponent<PrototypeSmoke>().Initialize(radius);
        }

        /// <summary>
        /// Count is clamped to 0..16, so a negative count spawns nothing. Velocities are uniform
        /// within a disc of the given strength, and each chip lives 0.15 to 0.35 seconds. These
        /// chips do not count against the pixel effect cap.
        /// </summary>
        public static void PixelBurst(Vector2 point, Color color,
            int count = 8, float strength = 5f)
        {
            count = Mathf.Clamp(count, 0, 16);
            for (int i = 0; i < count; i++)
            {
                GameObject chip = new GameObject("Native hit chip");
                chip.transform.position = point;
                SpriteRenderer renderer = chip.AddComponent<SpriteRenderer>();
                var archetype = Syvotix.World.BlockMaterial.Rock;
                renderer.sprite = Syvotix.World.WorldVisuals.Chip(archetype, i);
                renderer.color = color;
                renderer.sortingOrder = 15;
                PrototypeMote mote = chip.AddComponent<PrototypeMote>();
                mote.Velocity = Random.insideUnitCircle * strength;
                mote.Lifetime = Random.Range(0.15f, 0.35f);
            }
        }
    }

    /// <summary>
    /// Sways two limb transforms and an arm around the local positions captured in Initialize,
    /// driven by the rigidbody's velocity.
    /// </summary>
    public sealed class PrototypeActorMotion : MonoBehaviour
    {
        private Rigidbody2D body;
        private Transform left, right, arm;
        private Vector3 leftHome, rightHome, armHome;

        /// <summary>
        /// All three transforms must be non-null; their current local positions become the rest
        /// poses that every later frame offsets from.
        /// </summary>
        public void Initialize(Rigidbody2D value, Transform a, Transform b, Transform c)
        {
            body = value;
            left = a;
            right = b;
            arm = c;
            leftHome = a.localPosition;
            rightHome = b.localPosition;
            armHome = c.localPosition;
        }

        /// <summary>
        /// Until Initialize assigns a body, the null check skips all work.
        /// </summary>
        private void LateUpdate()
        {
            if (body == null) return;
            float speed = body.linearVelocity.x;
            // Stride swings at 25 radians per second, and its amplitude grows with horizontal
            // speed up to 0.17 at speed 6. Example: speed 3 gives at most 0.085.
            float stride = Mathf.Sin(Time.time * 25f)
                * Mathf.Clamp01(Mathf.Abs(speed) / 6f) * 0.17f;
            // Vertical speed above 2 in either direction counts as airborne and swaps the swing
            // for a fixed splayed pose.
            bool airborne = Mathf.Abs(body.linearVelocity.y) > 2f;
            // On the ground the two limbs swing in opposite directions, and each lifts only while
            // its stride term is positive, so the lift alternates between them.
            left.localPosition = leftHome + new Vector3(stride,
                airborne ? 0.1f : Mathf.Max(0f, -stride * 0.4f), 0f);
            right.localPosition = rightHome + new Vector3(-stride,
                airborne ? -0.04f : Mathf.Max(0f, stride * 0.4f), 0f);
            arm.localPosition = armHome + Vector3.right * stride * 0.3f;
            left.localRotation = Quaternion.Euler(0f, 0f,
                airborne ? -18f : stride * 80f);
            right.localRotation = Quaternion.Euler(0f, 0f,
                airborne ? 18f : -stride * 80f);
        }
    }

    /// <summary>
    /// While attached, tints every child sprite white for 0.065 seconds, then restores the colors
    /// captured in Awake and removes itself.
    /// </summary>
    public sealed class PrototypeHitFlash : MonoBehaviour
    {
        private SpriteRenderer[] sprites;
        private Color[] colors;
        private float until;

        private void Awake()
        {
            // The colors are snapshotted once on creation, so renderers added later are neither
            // whitened nor restored.
            sprites = GetComponentsInChildren<SpriteRenderer>();
            colors = new Color[sprites.Length];
            for (int i = 0; i < sprites.Length; i++) colors[i] = sprites[i].color;
            until = Time.time + 0.065f;
        }

        private void LateUpdate()
        {
            bool bright = Time.time < until;
            for (int i = 0; i < sprites.Length; i++)
                if (sprites[i] != null)
                    sprites[i].color = bright ? Color.white : colors[i];
            // Only the component is destroyed; the host object stays.
            if (!bright) Destroy(this);
        }
    }

    /// <summary>
    /// Rising puff cluster that steps through the four smoke frames, fades, and destroys its whole
    /// object after 0.65 seconds.
    /// </summary>
    public sealed class PrototypeSmoke : MonoBehaviour
    {
        private float age;
        private readonly List<SpriteRenderer> puffs = new List<SpriteRenderer>();

        public void Initialize(float radius)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject puff = new GameObject("Pixel smoke puff");
                puff.transform.SetParent(transform, false);
                // Puffs sit within 0.35 × radius of the centre, snapped to 1/16 units like the
                // explosion lobes.
                Vector2 point = UnityEngine.Random.insideUnitCircle * radius * 0.35f;
                puff.transform.localPosition = new Vector3(
                    Mathf.Round(point.x * 16f) / 16f,
                    Mathf.Round(point.y * 16f) / 16f, 0f);
                SpriteRenderer renderer = puff.AddComponent<SpriteRenderer>();
                renderer.sprite = CombatPixelArt.Effect(2, i % 4);
                renderer.sortingOrder = 13;
                puffs.Add(renderer);
            }
        }

        private void Update()
        {
            age += Time.deltaTime;
            transform.position += Vector3.up * Time.deltaTime * 1.4f;
            foreach (SpriteRenderer puff in puffs)
            {
                // At 6 frames per second the frame index reaches 3 at age 0.5 and holds there.
                // Alpha falls from 0.8 by 1 per second, so it is about 0.15 when the object is
                // destroyed.
                puff.sprite = CombatPixelArt.Effect(2,
                    Mathf.Min(3, (int)(age * 6f)));
                puff.color = new Color(1f, 1f, 1f,
                    Mathf.Max(0f, 0.8f - age));
            }
            if (age > 0.65f) Destroy(gameObject);
        }
    }

    /// <summary>
    /// Plays a four-frame cached effect over a set duration. The static counter tracks live
    /// instances so the spawners can refuse new ones past their cap.
    /// </summary>
    public sealed class PrototypePixelEffect : MonoBehaviour
    {
        public static int ActiveCount { get; private set; }

        private int kind;
        private float age;
        private float duration;
        private SpriteRenderer renderer;

        /// <summary>
        /// The counter follows enable state rather than existence, so disabled effects do not
        /// count. The decrement is clamped so the counter cannot go negative.
        /// </summary>
        private void OnEnable() { ActiveCount++; }
        private void OnDisable() { ActiveCount = Mathf.Max(0, ActiveCount - 1); }
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetCount() { ActiveCount = 0; }

        /// <summary>
        /// The object must already have its SpriteRenderer, because it is only looked up here.
        /// Until this runs, duration is 0, so the first Update destroys the object.
        /// </summary>
        public void Initialize(int effect, float seconds)
        {
            kind = effect;
            duration = seconds;
            renderer = GetComponent<SpriteRenderer>();
        }

        private void Update()
        {
            age += Time.deltaTime;
            // Frame = ⌊age / duration × 4⌋, capped at 3. Example: duration 0.28 at age 0.14 gives
            // frame 2.
            if (renderer)
                renderer.sprite = CombatPixelArt.Effect(kind,
                    Mathf.Min(3, (int)(age / duration * 4f)));
            if (age >= duration) Destroy(gameObject);
        }
    }

    /// <summary>
    /// Paints every combat sprite at runtime into 32×32 textures from palette-index masks, and
    /// caches the results. Keys by range: enemies use kind×1000 + pose×8 + frame, weapons 5000 +
    /// kind, the warning 5100, and effects 6000 + kind×4 + frame.
    /// </summary>
    public static class CombatPixelArt
    {
        private static readonly Dictionary<int, Sprite> cache =
            new Dictionary<int, Sprite>();
        private static readonly List<Texture2D> textures =
            new List<Texture2D>();

        private static readonly uint[] colors =
        {
            0x14232C, 0x35444E, 0x61707A, 0xA8B5B1, 0xE6C38D, 0xB67B51,
            0x844130, 0xCD693D, 0xF0AC50, 0x355E66, 0x548792, 0x9ED9CE,
            0x883951, 0xCF6181, 0xFFE6A1, 0xEFF7DC
        };

        /// <summary>
        /// Unpacks a 0xRRGGBB entry into an opaque Color32. Pixels never stamped keep the default
        /// all-zero Color32, which is fully transparent.
        /// </summary>
        private static Color32 ColorAt(int i)
        {
            return new Color32((byte)(colors[i] >> 16), (byte)(colors[i] >> 8),
                (byte)colors[i], 255);
        }

        /// <summary>
        /// Destroys the runtime-created sprites and textures from a previous play session and
        /// empties the cache, so every sprite is rebuilt on next request.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Reset()
        {
            foreach (Sprite sprite in cache.Values)
                if (sprite) Object.Destroy(sprite);
            cache.Clear();
            foreach (Texture2D texture in textures)
                if (texture) Object.Destroy(texture);
            textures.Clear();
        }

        /// <summary>
        /// Draws mask rows downward from texel row top, because textures count y from the bottom.
        /// '.' leaves the pixel as it is. Pixels outside the 32×32 texture are clipped.
        /// </summary>
        private static void Stamp(Color32[] p, string[] mask, int x, int top,
            int replace = -1)
        {
            for (int row = 0; row < mask.Length; row++)
            for (int column = 0; column < mask[row].Length; column++)
            {
                char key = mask[row][column];
                if (key == '.') continue;
                int tx = x + column;
                int ty = top - row;
                if (tx < 0 || tx >= 32 || ty < 0 || ty >= 32) continue;
                // Digits map to palette indices 0–9 and lowercase letters to 10 onward, so 'a' is
                // 10 and 'f' is 15.
                int index = key <= '9' ? key - 48 : 10 + key - 97;
                // With a replace value, mask indices 7 and 8 become replace and replace + 1.
                // Example: replace 9 turns 7 into 9 and 8 into 10.
                if (replace >= 0 && (index == 7 || index == 8))
                    index = replace + index - 7;
                p[ty * 32 + tx] = ColorAt(index);
            }
        }

        /// <summary>
        /// Point filtering and 16 pixels per unit make each sprite 2 × 2 world units with a centre
        /// pivot. The texture is kept in the list so Reset can destroy it.
        /// </summary>
        private static Sprite Save(int key, Color32[] p, string name)
        {
            Texture2D texture = new Texture2D(32, 32,
                TextureFormat.RGBA32, false)
            {
                filterMode = FilterMode.Point,
                wrapMode = TextureWrapMode.Clamp,
                name = name
            };
            texture.SetPixels32(p);
            texture.Apply(false, false);
            textures.Add(texture);
            Sprite sprite = Sprite.Create(texture,
                new Rect(0, 0, 32, 32), Vector2.one * 0.5f, 16f,
                0, SpriteMeshType.FullRect);
            sprite.name = name;
            cache[key] = sprite;
            return sprite;
        }

        /// <summary>
        /// Frame wraps to 0..7. Example: kind 2, pose 1, frame 11 becomes frame 3 and key 2011.
        /// </summary>
        public static Sprite Enemy(int kind, int pose, int frame = 0)
        {
            frame &= 7;
            int key = kind * 1000 + pose * 8 + frame;
            // The cached sprite is reused only if it still exists; a destroyed one is repainted
            // and replaces the entry.
            if (cache.TryGetValue(key, out Sprite cached) && cached)
                return cached;

            Color32[] p = new Color32[32 * 32];
            bool tank = kind == 2;
            // Body bob over the eight frames is 0, 1, 2, 1, 0, -1, -2, -1, applied only for poses
            // 1 and 4. Those poses also raise the body stamps by one texel on frames 1 and 5.
            int[,] walk = new[,] { { 0, 1, 2, 1, 0, -1, -2, -1 } };
            int bodyBob = pose == 1 || pose == 4
                ? walk[0, frame] : 0;
            int legStep = (pose == 1 || pose == 4) &&
                (frame == 1 || frame == 5) ? 1 : 0;
            int bodyX = tank ? 5 : 9;
            int bodyY = tank ? 29 : 24;
            if (tank)
            {
                Stamp(p, new[]
                {
                    "....000000000000....", "...07777777777770...",
                    "..0788888888888770..", ".007777700077777700.",
                    "00000000000000000000", "..0444403333044440..",
                    "..0454403bb3044540..", "...05550000005550...",
                    "....055000005550...."
                }, bodyX, bodyY + legStep, -1);
                Stamp(p, new[]
                {
                    "...000000000000...", "..078778888778870..",
                    ".07887777777788770.", "078844447777448870",
                    "077845447777548770", "077700009900007770",
                    ".0770333aa3330770.", "..00000000000000.."
                }, 6, 20 + legStep, -1);
            }
            else if (kind == 0)
            {
                Stamp(p, new[]
                {
                    "...0000000....", "..077888770...", ".07888887770..",
                    "0000000000000.", "..0444444440..", "..04540f04440.",
                    "...055000450..", "....0555550..."
                }, bodyX, bodyY + legStep, -1);
                Stamp(p, new[]
                {
                    "..00000000..", ".0788778870.", "078887788870",
                    "078840048870", ".0784004870.", ".0703333070.",
                    "..00000000.."
                }, 10, 17 + legStep, -1);
            }
            else
            {
                Stamp(p, new[]
                {
                    "....000000....", "...03333330...", "..0322222230..",
                    ".032000000230.", ".030dd0dd0030.", "..0222222220..",
                    "...00111100...", "....000000...."
                }, bodyX, bodyY + legStep, -1);
                Stamp(p, new[]
                {
                    "..00000000..", ".09aaddaa90.", "09aaa11aaa90",
                    "09aa1bb1aa90", ".09a1bb1a90.", ".0903333090.",
                    "..00000000.."
                }, 10, 17 + legStep, -1);
            }

            int legY = tank ? 13 : 10;
            string[] leg = tank ? new[]
            {
                "0111110", "0122210", "0122210", "0122210", "0111110",
                "0122210", "0122210", "0122210", "0111110", "01222200",
                "01222220", "00000000"
            } : new[]
            {
                "0110", "0120", "01200", "00000"
            };
            // Positive bob raises the first leg, while negative bob raises the second and shifts
            // it sideways. Pose 6 moves the first leg up by 2 and the second down by 2.
            int lunge = pose == 6 ? 2 : 0;
            Stamp(p, leg, tank ? 9 : 12,
                legY + Mathf.Max(0, bodyBob) + lunge, -1);
            Stamp(p, leg, (tank ? 17 : 17) + bodyBob,
                legY + Mathf.Max(0, -bodyBob) - lunge, -1);

            // The arm height depends on pose. Poses 4, 3 and 2 use 1 below, 1 above and 2 below
            // the body top; every other pose uses 9 below.
            int arm = pose == 4 ? bodyY - 1
                : pose == 3 ? bodyY + 1
                : pose == 2 ? bodyY - 2 : bodyY - 9;
            if (pose == 2 || pose == 3 || pose == 4)
                Stamp(p, new[]
                {
                    "..00", "..70", ".770", ".770", "0770", "070.", "000."
                }, tank ? 24 : 20, tank ? 24 : 21,
                    kind == 1 ? 9 : -1);
            else if (tank)
                Stamp(p, new[]{"00000", "07770", "07770", "00000"}, 23,
                    19, -1);
            Stamp(p, new[]{"000", "040", "050", "070", "000"},
                tank ? 26 : 22, arm, kind == 1 ? 9 : -1);

            if (pose == 3)
                Stamp(p, new[]{".e.", "eee", ".e."}, tank ? 27 : 24,
                    bodyY + 5, -1);
            if (pose == 4)
                Stamp(p, new[]{"b.", "bb", ".b"}, tank ? 2 : 6,
                    bodyY + 2, -1);
            if (pose == 5)
                Stamp(p, new[]{".ee.", "e..e", ".ee."}, tank ? 15 : 14,
                    bodyY + 2, -1);

            // The last stamps drawn overwrite earlier ones, so the per-pose marks added last sit
            // on top of the limbs.
            return Save(key, p, $"Native enemy {kind} pose {pose} frame {frame}");
        }

        /// <summary>
        /// Kind 1 gets one mask and any other kind the other, but each kind still caches under its
        /// own key.
        /// </summary>
        public static Sprite Weapon(int kind)
        {
            int key = 5000 + kind;
            if (cache.TryGetValue(key, out Sprite cached) && cached)
                return cached;
            Color32[] p = new Color32[1024];
            if (kind == 1)
            {
                Stamp(p, new[]{
                    "...000000000000...", "..03333333333330..",
                    "003222222222222000", "032222233332222330",
                    "000000000000000000", "....0220..0dd0....",
                    "....000....00....."}, 6, 19, -1);
            }
            else
            {
                Stamp(p, new[]{
                    "....00....00....", "...0330..0330...",
                    "...0333003330...", "....03333330....",
                    ".....003300.....", "......0330......",
                    "......0330......", "......0330......",
                    "......0330......", "......0330......",
                    "......0330......", "......0000......"},
                    8, 23, -1);
            }
            return Save(key, p, $"Native guard weapon {kind}");
        }

        public static Sprite Warning()
        {
            if (cache.TryGetValue(5100, out Sprite cached) && cached) return cached;
            Color32[] p = new Color32[1024];
            Stamp(p, new[]{"..000..", ".0eee0.", ".0eee0.", ".0eee0.",
                "..0e0..", "..000..", ".......", "..000..", "..0e0..",
                "..000.."}, 12, 25, -1);
            return Save(5100, p, "Visible attack warning");
        }

        /// <summary>
        /// Frame is clamped to 0..3 before building the key, so out-of-range frames reuse the end
        /// frames.
        /// </summary>
        public static Sprite Effect(int kind, int frame)
        {
            frame = Mathf.Clamp(frame, 0, 3);
            int key = 6000 + kind * 4 + frame;
            if (cache.TryGetValue(key, out Sprite cached) && cached) return cached;
            Color32[] p = new Color32[1024];
            if (kind == 0)
            {
                string[][] flash =
                {
                    new[]{"...e...",".e.f.e.","..efe..","efffffe","..efe..",".e.f.e.","...e..."},
                    new[]{"e.....e","..e.e..",".efffe.","..fff..",".efffe.","..e.e..","e.....e"},
                    new[]{"e.......e","...e.e...",".........",".e.....e.",".........","...e.e...","e.......e"},
                    new[]{"e.......e",".........",".........",".........","e.......e"}
                };
                // The stamp origin moves one texel left and one up from frame 2, which roughly
                // keeps the wider masks centred.
                Stamp(p, flash[frame], 12 - frame / 2, 20 + frame / 2, -1);
            }
            else
            {
                // Any kind other than 0 fills a disc whose radius grows over the frames, using one
                // radius table for kind 1 and another for all other kinds.
                int radius = kind == 1
                    ? new[]{ 5, 10, 13, 14 }[frame]
                    : new[]{ 7, 10, 12, 13 }[frame];
                for (int y = 1; y < 31; y++)
                for (int x = 1; x < 31; x++)
                {
                    int dx = x - 16, dy = y - 16;
                    int distance = dx * dx + dy * dy;
                    // The edge is jittered in 3-texel blocks by −12, 0 or +12 on the squared
                    // radius. Example: radius 10 accepts squared distances up to 88, 100 or 112
                    // depending on the block.
                    int threshold = radius * radius +
                        ((x / 3 + y / 3) % 3 - 1) * 12;
                    if (distance > threshold) continue;
                    // Kind 2 alternates between two indices in horizontal stripes every 5 rows.
                    // Other kinds use rings by squared distance: inside r²/4, r²/2 and 3r²/4, and
                    // outside those.
                    int index = kind == 2
                        ? (y % 5 == 0 ? 2 : 1)
                        : distance < radius * radius / 4 ? 15
                        : distance < radius * radius / 2 ? 14
                        : distance < radius * radius * 3 / 4 ? 8 : 7;
                    // On frames 2 and 3 of kind 1 the centre is left empty, within a squared
                    // distance of 20 and then 90, which hollows the disc as it expands.
                    if (kind == 1 && frame >= 2 &&
                        distance < (frame == 3 ? 90 : 20)) continue;
                    p[y * 32 + x] = ColorAt(index);
                }
            }
            return Save(key, p, $"Pixel effect {kind} {frame}");
        }
    }
}
