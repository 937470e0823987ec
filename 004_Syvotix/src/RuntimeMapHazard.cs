/*
 * Runs one map hazard per component: steam jets, fans, chemical or water drips, moving platforms
 * and crumbling platforms. Each one advances in FixedUpdate from a clock that is turned into a
 * 0..1 cycle. Initialize must run first: it stores the world and definition, builds child sprites
 * and, for platform kinds, a kinematic body and collider, then sets up the damage response. Steam,
 * fan and drip sources have health: damage tilts their emission, and at zero they stop emitting,
 * sounding and dripping. A solid support cell next to the emitter, watched through the world's
 * CellChanged event, pulls source health down as the cell weakens. CaptureState and RestoreState
 * round-trip the timing, collapse, debris and damage fields.
 */
using System.Collections.Generic;
using Syvotix.Audio;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed class RuntimeMapHazard : MonoBehaviour, IWorldDamageable
    {
        /// <summary>
        /// Restored maxima outside 1..10000 fall back to the default. Once health is at or below
        /// WeakenedFraction of the authored maximum, damage tilts the emitter 90 degrees instead of
        /// 45. With a maximum of 60, that happens at 30 or less.
        /// </summary>
        const float DefaultSourceHealth = 60f, WeakenedFraction = .5f;
        public const float MaxSourceHealth = DefaultSourceHealth;
        readonly List<SpriteRenderer> panels = new();
        readonly List<Drop> drops = new();
        /// <summary>
        /// Maps an actor's instance ID to the Time.time before which it can't be hurt again. The
        /// steam jet and the puddle both use it, and it is cleared on source destruction and on
        /// restore.
        /// </summary>
        readonly Dictionary<int, float> damageCooldown = new();
        /// <summary>
        /// Scratch set, cleared before each overlap query, so a rigidbody with several colliders is
        /// pushed or carried only once per step.
        /// </summary>
        readonly HashSet<Rigidbody2D> pushed = new();
        /// <summary>
        /// Crumble countdown in seconds; any negative value means no actor has stepped on the
        /// platform yet.
        /// </summary>
        float warning = -1f;
        public float AuthoredSourceMaximum { get; private set; } = DefaultSourceHealth;
        float sourceHealth = DefaultSourceHealth;
        /// <summary>
        /// Degrees added to the base emission direction; ApplyWorldDamage and restore keep it
        /// within -90..90.
        /// </summary>
        float emissionAngle;
        /// <summary>
        /// Health the support cell had when found (at least 1); the baseline that
        /// CheckSourceSupport divides by.
        /// </summary>
        float supportHealth;
        Vector2 puddlePosition;
        Vector2Int sourceSupportCell;
        bool hasSourceSupport, damageResponseInitialized, supportSubscribed;
        BoxCollider2D sourceCollider;
        AudioSource sourceSound;
        MvpAudio sourceMixer;
        BlockWorld world;
        MapHazardDefinition definition;
        PrototypeGameSession session;
        Rigidbody2D platform;
        BoxCollider2D platformCollider;
        WorldDebris fallen;
        SpriteRenderer emitter, cue;
        /// <summary>
        /// clock advances only on steps that actually run, so a paused or suppressed hazard keeps
        /// its cycle position; puddle is the remaining puddle lifetime in seconds; nextDrop is the
        /// clock value at which the next drop may spawn.
        /// </summary>
        float clock, puddle, nextDrop;
        bool collapsed, storySuppressed;
        /// <summary>
        /// Carry velocity from the previous platform step; MovePlatform compares riders against it.
        /// </summary>
        Vector2 lastCarryVelocity;
        /// <summary>
        /// Throws unless this is an intact damageable source and health is finite within 1..10000.
        /// It needs definition, so it only works after Initialize. It restores full health and
        /// straightens the emitter.
        /// </summary>
        public void SetAuthoredHealth(float health)
        {
            if (!DamageableSource || !float.IsFinite(health) || health < 1f || health > 10000f || SourceDestroyed) throw new System.ArgumentException("Invalid authored source health.");
            AuthoredSourceMaximum = health;
            sourceHealth = health;
            emissionAngle = 0f;
            RefreshEmitterPose();
        }
        /// <summary>
        /// Only steam, fan and the two drip kinds have health; this stays false until Initialize
        /// sets definition.
        /// </summary>
        public bool DamageableSource => definition != null && (Kind == MapHazardKind.Steam || Kind == MapHazardKind.Fan || Kind == MapHazardKind.ChemicalDrip || Kind == MapHazardKind.WaterDrip);
        public bool SourceOperational => !DamageableSource || sourceHealth > 0f;
        public bool SourceDestroyed => DamageableSource && sourceHealth <= 0f;
        public float SourceHealth => sourceHealth;
        public float EmissionAngle => emissionAngle;
        /// <summary>
        /// Drip emitters point down from the ceiling, the rest point up, then both rotate by
        /// emissionAngle. For example, steam at 45 degrees turns up into roughly (-0.71, 0.71), up
        /// and to the left.
        /// </summary>
        public Vector2 EmissionDirection => (Vector2)(Quaternion.Euler(0f, 0f, emissionAngle) * ((Kind == MapHazardKind.ChemicalDrip || Kind == MapHazardKind.WaterDrip) && DamageableSource ? Vector3.down : Vector3.up));
        /// <summary>
        /// Drip sources emit from the top of their area, Size.y above the transform; other kinds
        /// emit from the transform itself.
        /// </summary>
        public Vector2 EmissionOrigin => (Vector2)transform.position + (((Kind == MapHazardKind.ChemicalDrip || Kind == MapHazardKind.WaterDrip) && DamageableSource) ? Vector2.up * definition.Size.y : Vector2.zero);
        public Vector2 EmissionAreaCenter => EmissionOrigin + EmissionDirection * definition.Size.y * .5f;
        public Collider2D SourceCollider => sourceCollider;
        public AudioSource SourceAudio => sourceSound;
        /// <summary>
        /// Counts Play calls that actually happened, not throttled or skipped ones.
        /// </summary>
        public int SourceSoundPlayRequests { get; private set; }
        public bool HasSourceSupport => hasSourceSupport;
        public Vector2Int SourceSupportCell => sourceSupportCell;
        /// <summary>
        /// True when an axis-aligned body overlaps the current danger zone: the active steam jet
        /// rectangle, or a chemical puddle or drop path. Every other kind, and any destroyed or
        /// suppressed source, reports false.
        /// </summary>
        public bool ThreatensBounds(Bounds body)
        {
            if (!SourceOperational || storySuppressed) return false;
            if (Kind == MapHazardKind.Steam)
            {
                if (!ActiveJet) return false;
                Vector2 difference = (Vector2)body.center - EmissionAreaCenter;
                Vector2 across = (Vector2)(Quaternion.Euler(0f, 0f, emissionAngle) * Vector3.right), outward = EmissionDirection;
                // Separating-axis test between the rotated jet rectangle and the unrotated body
                // box. The world axes cover the box and the jet's own axes cover the rectangle. A
                // gap on any axis larger than the two projected half-sizes means there is no
                // overlap.
                Vector2[] axes = { Vector2.right, Vector2.up, across, outward };
                foreach (Vector2 axis in axes)
                {
                    // Projected half-size of the jet rectangle on this axis. At angle 0 with the
                    // up axis, across contributes 0 and outward contributes 1, giving Size.y / 2.
                    float halfArea = definition.Size.x * .5f * Mathf.Abs(Vector2.Dot(across, axis)) + definition.Size.y * .5f * Mathf.Abs(Vector2.Dot(outward, axis));
                    float halfBody = body.extents.x * Mathf.Abs(axis.x) + body.extents.y * Mathf.Abs(axis.y);
                    if (Mathf.Abs(Vector2.Dot(difference, axis)) > halfArea + halfBody) return false;
                }
                return true;
            }
            if (Kind != MapHazardKind.ChemicalDrip) return false;
            // Same box the puddle damage query in UpdateDrops uses: Size.x wide and .24 tall,
            // sitting on puddlePosition.
            if (puddle > 0f && body.Intersects(new Bounds((Vector3)(puddlePosition + Vector2.up * .12f), new Vector3(definition.Size.x, .24f, 1f)))) return true;
            foreach (Drop drop in drops)
            {
                // Rough look-ahead: about .35 s of current velocity plus a fixed extra drop of
                // about 1.1 units. The path box spans from the drop to that point, padded by .25
                // in each axis.
                Vector2 predicted = drop.Position + drop.Velocity * .35f + Vector2.down * 1.05f * 1.05f;
                Bounds path = new((Vector3)((drop.Position + predicted) * .5f), new Vector3(Mathf.Abs(predicted.x - drop.Position.x) + .25f, Mathf.Abs(predicted.y - drop.Position.y) + .25f, 1f));
                if (body.Intersects(path)) return true;
            }
            return false;
        }
        /// <summary>
        /// Records the puddle's default spot, then, for damageable kinds only, adds a solid hitbox
        /// at the emission origin and a non-spatial AudioSource. The source is registered with the
        /// session's MvpAudio when one is found. Support is found, the source subscribes to cell
        /// changes, and the pose is applied with the new collider in place.
        /// </summary>
        void InitializeDamageResponse()
        {
            damageResponseInitialized = true;
            puddlePosition = transform.position;
            if (!DamageableSource) return;
            sourceCollider = gameObject.AddComponent<BoxCollider2D>();
            sourceCollider.size = new Vector2(.55f, .4f);
            sourceCollider.offset = EmissionOrigin - (Vector2)transform.position;
            sourceCollider.isTrigger = false;
            sourceCollider.sharedMaterial = PrototypeCombatVisuals.ActorMaterial;
            sourceSound = gameObject.AddComponent<AudioSource>();
            sourceSound.playOnAwake = false;
            sourceSound.loop = false;
            sourceSound.spatialBlend = 0f;
            sourceSound.dopplerLevel = 0f;
            sourceSound.volume = .55f;
            if (session) sourceMixer = session.GetComponentInChildren<MvpAudio>(true);
            if (sourceMixer) sourceMixer.RegisterExternalSource(sourceSound, MvpAudioBus.Sfx, .55f, true, StopSourceSound);
            FindSourceSupport();
            SubscribeSupport();
            RefreshEmitterPose();
        }
        /// <summary>
        /// Probes four points .36 units from the emission origin: first toward the mounting surface
        /// (above for drips, below otherwise), then left, right and finally the opposite side. The
        /// first solid cell wins. For example, a non-drip origin at (3.5, 2.2) probes (3.5, 1.84)
        /// first, which is cell (3, 1).
        /// </summary>
        void FindSourceSupport()
        {
            hasSourceSupport = false;
            if (!world) return;
            Vector2 origin = EmissionOrigin;
            bool ceilingSource = Kind == MapHazardKind.ChemicalDrip || Kind == MapHazardKind.WaterDrip;
            Vector2[] candidates = { ceilingSource ? Vector2.up * .36f : Vector2.down * .36f, Vector2.left * .36f, Vector2.right * .36f, ceilingSource ? Vector2.down * .36f : Vector2.up * .36f };
            foreach (Vector2 offset in candidates)
            {
                Vector2 position = origin + offset;
                int cellX = Mathf.FloorToInt(position.x), cellY = Mathf.FloorToInt(position.y);
                if (!world.IsSolid(cellX, cellY)) continue;
                sourceSupportCell = new Vector2Int(cellX, cellY);
                supportHealth = Mathf.Max(1f, world.GetHealth(cellX, cellY));
                hasSourceSupport = true;
                return;
            }
        }
        void SubscribeSupport()
        {
            // OnEnable can run before Initialize has set anything up; the initialized and
            // subscribed flags prevent subscribing too early or twice.
            if (!damageResponseInitialized || !DamageableSource || !world || supportSubscribed) return;
            world.CellChanged += SourceSupportChanged;
            supportSubscribed = true;
        }
        void UnsubscribeSupport()
        {
            if (world && supportSubscribed) world.CellChanged -= SourceSupportChanged;
            supportSubscribed = false;
        }
        /// <summary>
        /// Ignores every change except one to the recorded support cell.
        /// </summary>
        void SourceSupportChanged(int x, int y, BlockMaterial material)
        {
            if (hasSourceSupport && x == sourceSupportCell.x && y == sourceSupportCell.y) CheckSourceSupport();
        }
        /// <summary>
        /// Returns whether the source still works. Losing solidity in the support cell destroys the
        /// source. Otherwise health is mapped to AuthoredSourceMaximum * clamp01(cellHealth /
        /// supportHealth) and only ever lowered. For example, maximum 60, baseline 40 and cell now
        /// 20 give 30; a full source takes 30 damage and tilts 90 degrees.
        /// </summary>
        bool CheckSourceSupport()
        {
            if (!DamageableSource || !hasSourceSupport || !world) return SourceOperational;
            if (!SourceOperational) return false;
            if (!world.IsSolid(sourceSupportCell.x, sourceSupportCell.y)) { DestroySource(); return false; }
            if (world.GetMaterial(sourceSupportCell.x, sourceSupportCell.y) == BlockMaterial.Empty) return true;
            float health = world.GetHealth(sourceSupportCell.x, sourceSupportCell.y);
            if (float.IsFinite(health) && float.IsFinite(supportHealth) && supportHealth > 0f)
            {
                float mapped = AuthoredSourceMaximum * Mathf.Clamp01(health / supportHealth);
                // The .001 margin keeps float noise from applying tiny repeat damage every step.
                if (mapped < sourceHealth - .001f) ApplyWorldDamage(sourceHealth - mapped, Vector2.zero);
            }
            return SourceOperational;
        }
        /// <summary>
        /// Ignores non-damageable or already destroyed sources and non-finite or non-positive
        /// damage; lethal damage destroys the source without tilting.
        /// </summary>
        public void ApplyWorldDamage(float damage, Vector2 impulse)
        {
            if (!DamageableSource || !SourceOperational || !float.IsFinite(damage) || damage <= 0f) return;
            sourceHealth = Mathf.Max(0f, sourceHealth - damage);
            if (sourceHealth <= 0f) { DestroySource(); return; }
            // Tilt sign: keep an existing tilt's side, otherwise lean opposite to the impulse's x.
            // With neither, use the parity of the floored cell coordinates: an even sum gives -1.
            // At (4.2, 7.9), 4 + 7 = 11 is odd, so +1.
            float maximumTilt = Mathf.Abs(emissionAngle) > .01f ? Mathf.Sign(emissionAngle) : float.IsFinite(impulse.x) && Mathf.Abs(impulse.x) > .01f ? -Mathf.Sign(impulse.x) : ((Mathf.FloorToInt(transform.position.x) + Mathf.FloorToInt(transform.position.y)) & 1) == 0 ? -1 : 1;
            // Tilt is 45 degrees above the weakened threshold and 90 at or below it; it never
            // shrinks again until SetAuthoredHealth or a restore.
            emissionAngle = maximumTilt * (sourceHealth <= AuthoredSourceMaximum * WeakenedFraction ? 90 : 45);
            RefreshEmitterPose();
        }
        /// <summary>
        /// Syncs the hitbox, emitter sprite and cue with current health and angle; the emitter is
        /// tinted once health falls below the maximum.
        /// </summary>
        void RefreshEmitterPose()
        {
            if (!DamageableSource) return;
            if (sourceCollider)
            {
                sourceCollider.enabled = SourceOperational;
                sourceCollider.offset = EmissionOrigin - (Vector2)transform.position;
            }
            if (emitter)
            {
                emitter.enabled = SourceOperational;
                emitter.transform.localRotation = Quaternion.Euler(0f, 0f, emissionAngle);
                emitter.color = sourceHealth < AuthoredSourceMaximum ? new Color(.8f, .68f, .55f) : Color.white;
            }
            if (cue)
            {
                // Returning here is harmless because the cue block is the last step.
                if (!SourceOperational || storySuppressed) { cue.enabled = false; return; }
                if (Kind == MapHazardKind.Steam || Kind == MapHazardKind.Fan)
                {
                    cue.transform.localRotation = Quaternion.Euler(0f, 0f, emissionAngle);
                    cue.transform.localPosition = EmissionDirection * (Kind == MapHazardKind.Fan ? .9f : ActiveJet ? definition.Size.y * .5f : .4f);
                }
            }
        }
        /// <summary>
        /// Also reached through support loss, so it forces health to zero itself. It removes drops
        /// and the puddle, forgets cooldowns and silences the source. The support subscription
        /// stays, but later CheckSourceSupport calls stop early because the source is no longer
        /// operational.
        /// </summary>
        void DestroySource()
        {
            sourceHealth = 0f;
            ClearDrops();
            puddle = 0f;
            damageCooldown.Clear();
            StopSourceSound();
            RefreshEmitterPose();
        }
        /// <summary>
        /// Clamps restored health to 0..maximum and the angle to -90..90. States without damage
        /// data reset to full health with no tilt and search for support again. Clearing nextSound
        /// lets the next sound play at once.
        /// </summary>
        void RestoreDamageResponse(MapHazardState state)
        {
            StopSourceSound(); nextSound = 0f;
            AuthoredSourceMaximum = state.AuthoredMaximum >= 1f && state.AuthoredMaximum <= 10000f ? state.AuthoredMaximum : DefaultSourceHealth;
            sourceHealth = state.HasDamageState && float.IsFinite(state.SourceHealth) ? Mathf.Clamp(state.SourceHealth, 0f, AuthoredSourceMaximum) : AuthoredSourceMaximum;
            emissionAngle = state.HasDamageState && float.IsFinite(state.EmissionAngle) ? Mathf.Clamp(state.EmissionAngle, -90f, 90f) : 0f;
            puddlePosition = state.HasDamageState ? state.PuddlePosition : (Vector2)transform.position;
            if (state.HasDamageState) { hasSourceSupport = state.HasSourceSupport; sourceSupportCell = state.SourceSupportCell; supportHealth = state.SupportHealth; }
            else FindSourceSupport();
            if (SourceDestroyed) DestroySource(); else RefreshEmitterPose();
        }
        /// <summary>
        /// Loads the clip by id from Resources on each call and silently skips missing clips. It
        /// re-registers with the mixer before every play.
        /// </summary>
        void PlaySourceSound(string id)
        {
            if (!SourceOperational || storySuppressed || !sourceSound) return;
            AudioClip clip = Resources.Load<AudioClip>("SyvotixAudio/" + id);
            if (!clip) return;
            sourceSound.clip = clip;
            if (sourceMixer) sourceMixer.RegisterExternalSource(sourceSound, MvpAudioBus.Sfx, .55f, true, StopSourceSound);
            sourceSound.Play();
            SourceSoundPlayRequests++;
        }
        void StopSourceSound() { if (sourceSound) { sourceSound.Stop(); sourceSound.clip = null; } }
        void OnEnable() { SubscribeSupport(); }
        void OnDisable() { StopSourceSound(); UnsubscribeSupport(); }
        /// <summary>
        /// Unregisters from the mixer only when both the mixer and the audio source exist, after
        /// the support subscription and sound are stopped.
        /// </summary>
        void DisposeDamageResponse() { UnsubscribeSupport(); StopSourceSound(); if (sourceMixer && sourceSound) sourceMixer.UnregisterExternalSource(sourceSound); }
        public MapHazardKind Kind => definition.Kind;
        /// <summary>
        /// The jet fires for cycle 0.28..0.53, a quarter of each period; with a period of 4 that is
        /// one second.
        /// </summary>
        public bool ActiveJet => SourceOperational && !storySuppressed && Kind == MapHazardKind.Steam && Cycle >= .28f && Cycle < .53f;
        public bool StorySuppressed => storySuppressed;
        /// <summary>
        /// Turning suppression on clears sound, drops, puddle, cue and platform velocity at once.
        /// Turning it off only lets FixedUpdate resume.
        /// </summary>
        public void SetStorySuppressed(bool value)
        {
            storySuppressed = value;
            if (!value) return;
            StopSourceSound();
            ClearDrops();
            puddle = 0f;
            if (cue) cue.enabled = false;
            if (platform) platform.linearVelocity = Vector2.zero;
        }
        public bool Collapsed => collapsed;
        public Rigidbody2D PlatformBody => platform;
        /// <summary>
        /// Clock over the period (at least 2 seconds) plus phase, wrapped to [0, 1). For example,
        /// clock 5, period 4 and phase .5 give 1.75, which wraps to .75.
        /// </summary>
        float Cycle => Mathf.Repeat(clock / Mathf.Max(2f, definition.Period) + definition.Phase, 1f);
        /// <summary>
        /// Must run before the first physics step, since nearly every member reads definition. Size
        /// is clamped to at least .4 by .2 before any visuals or colliders use it.
        /// </summary>
        public void Initialize(BlockWorld terrain, MapHazardDefinition value)
        {
            world = terrain; definition = value; session = GetComponentInParent<PrototypeGameSession>();
            definition.Size = new Vector2(Mathf.Max(.4f, value.Size.x), Mathf.Max(.2f, value.Size.y));
            emitter = Visual("Emitter", HazardPixels.Sprite(Kind == MapHazardKind.Fan ? 1 : 0), Vector2.zero, 4);
            cue = Visual("Warning / jet", HazardPixels.Sprite(2), Vector2.up * .35f, 5);
            cue.enabled = false;
            if (Kind == MapHazardKind.ChemicalDrip || Kind == MapHazardKind.WaterDrip) emitter.transform.localPosition = Vector2.up * definition.Size.y;
            if (Kind == MapHazardKind.MovingPlatform || Kind == MapHazardKind.CrumblePlatform)
            {
                emitter.enabled = false;
                platform = gameObject.AddComponent<Rigidbody2D>();
                platform.bodyType = RigidbodyType2D.Kinematic;
                platform.interpolation = RigidbodyInterpolation2D.Interpolate;
                platform.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
                platformCollider = gameObject.AddComponent<BoxCollider2D>();
                platformCollider.size = definition.Size;
                platformCollider.sharedMaterial = PrototypeCombatVisuals.ActorMaterial;
                // One plank per unit of width, rounded up. A width of 2.5 gives 3 planks about .83
                // wide, centred at -.83, 0 and .83.
                int plankCount = Mathf.Max(1, Mathf.CeilToInt(definition.Size.x));
                for (int index = 0; index < plankCount; index++)
                {
                    SpriteRenderer plank = Visual("Platform plank", WorldVisuals.Tile(Kind == MapHazardKind.MovingPlatform ? BlockMaterial.StoneMasonry : BlockMaterial.Clay, 0, false), new Vector2(-definition.Size.x * .5f + (index + .5f) * definition.Size.x / plankCount, 0f), 3);
                    plank.transform.localScale = new Vector3(definition.Size.x / plankCount, definition.Size.y, 1f);
                    panels.Add(plank);
                }
            }
            InitializeDamageResponse();
        }
        SpriteRenderer Visual(string name, Sprite sprite, Vector2 offset, int order)
        {
            GameObject child = new(name); child.transform.SetParent(transform, false); child.transform.localPosition = offset;
            SpriteRenderer renderer = child.AddComponent<SpriteRenderer>(); renderer.sprite = sprite; renderer.sortingOrder = order; return renderer;
        }
        /// <summary>
        /// Always marks HasDamageState so a restore uses these saved damage fields instead of
        /// re-deriving them.
        /// </summary>
        public MapHazardState CaptureState() { return new MapHazardState { Clock = clock, Warning = warning, Puddle = puddle, Collapsed = collapsed, StorySuppressed = storySuppressed, Debris = fallen ? fallen.Capture() : null, HasDamageState = true, SourceHealth = sourceHealth, AuthoredMaximum = AuthoredSourceMaximum, EmissionAngle = emissionAngle, HasSourceSupport = hasSourceSupport, SourceSupportCell = sourceSupportCell, SupportHealth = supportHealth, PuddlePosition = puddlePosition }; }
        /// <summary>
        /// Ignores null. Existing drops and fallen debris are destroyed before fields are
        /// overwritten, and the next drop waits .2 s past the restored clock. The damage response
        /// is restored before colliders and position; a moving platform snaps to its cycle position
        /// and a crumble platform to its authored spot.
        /// </summary>
        public void RestoreState(MapHazardState state)
        {
            if (state == null) return;
            ClearDrops(); if (fallen) { fallen.gameObject.SetActive(false); Destroy(fallen.gameObject); } fallen = null;
            clock = state.Clock; warning = state.Warning; puddle = state.Puddle; collapsed = state.Collapsed; storySuppressed = state.StorySuppressed; nextDrop = clock + .2f;
            damageCooldown.Clear();
            RestoreDamageResponse(state);
            if (platformCollider) platformCollider.enabled = !collapsed;
            foreach (SpriteRenderer plank in panels) plank.enabled = !collapsed;
            if (platform) platform.position = Kind == MapHazardKind.MovingPlatform ? PlatformPosition() : definition.Position;
            if (state.Debris != null) CreateFallen(state.Debris);
            if (storySuppressed && cue) cue.enabled = false;
        }
        /// <summary>
        /// Cosine ease out and back: the fraction of Travel is 0 at cycle 0, 1 at 0.5 and 0 again
        /// at 1. At cycle .25 it is .5 - .5 * cos(π/2) = .5, halfway.
        /// </summary>
        Vector2 PlatformPosition() { return definition.Position + definition.Travel * (.5f - .5f * Mathf.Cos(Cycle * Mathf.PI * 2f)); }
        void FixedUpdate()
        {
            // A destroyed, suppressed or paused hazard silences itself and skips the step, clock
            // included.
            if (!SourceOperational || storySuppressed || session && !session.Playing) { StopSourceSound(); return; }
            // Checked every step; for kinds without health this just returns true.
            if (!CheckSourceSupport()) return;
            float dt = Time.fixedDeltaTime; clock += dt;
            if (Kind == MapHazardKind.MovingPlatform) { MovePlatform(dt); return; }
            if (Kind == MapHazardKind.CrumblePlatform) { UpdateCrumble(dt); return; }
            if (Kind == MapHazardKind.Steam)
            {
                // The warning cue shows during 0.12..0.28, just before the jet window.
                bool warningCue = Cycle >= .12f && Cycle < .28f;
                cue.enabled = warningCue || ActiveJet; cue.color = warningCue ? new Color(1f, .65f, .2f) : new Color(.75f, .85f, .86f, .85f);
                cue.transform.localScale = ActiveJet ? new Vector3(definition.Size.x * 2f, definition.Size.y * 2f, 1f) : Vector3.one; cue.transform.localPosition = EmissionDirection * (ActiveJet ? definition.Size.y * .5f : .4f);
                cue.transform.localRotation = Quaternion.Euler(0f, 0f, emissionAngle);
                // The jet deals 1 damage per actor at most every .65 s and pushes along the
                // emission direction with impulse 5.
                if (ActiveJet) { AffectArea(1f, EmissionDirection * 5f, .65f); Sound("steam", .8f); } else StopSourceSound();
            }
            else if (Kind == MapHazardKind.Fan)
            {
                // The fan blows for the first 70% of each cycle, spinning its sprite at 600
                // degrees per second on top of the tilt.
                bool blowing = Cycle < .7f; emitter.transform.localRotation = Quaternion.Euler(0f, 0f, emissionAngle + (blowing ? clock * 600f : 0f)); cue.enabled = blowing; cue.color = new Color(.6f, .78f, .8f, .4f); cue.transform.localPosition = EmissionDirection * .9f; cue.transform.localRotation = Quaternion.Euler(0f, 0f, emissionAngle);
                // An impulse of 110 * dt each step acts like a steady force; at dt .02 that is 2.2
                // per step, multiplied by mass in AffectArea.
                if (blowing) { AffectArea(0f, EmissionDirection * 110f * dt, 0f); Sound("fan", 2f); } else StopSourceSound();
            }
            else UpdateDrops(dt);
        }
        float nextSound;
        /// <summary>
        /// A single timer throttles all ids. Damageable sources play through their own AudioSource,
        /// other kinds through session.PlaySfx.
        /// </summary>
        void Sound(string id, float interval) { if (!SourceOperational || Time.time < nextSound) return; if (DamageableSource) { PlaySourceSound(id); nextSound = Time.time + interval; return; } if (session) { session.PlaySfx(id); nextSound = Time.time + interval; } }
        /// <summary>
        /// Queries a box of Size rotated by emissionAngle at the emission area centre. On damaging
        /// calls, an actor still on cooldown is skipped entirely, push included.
        /// </summary>
        void AffectArea(float damage, Vector2 impulse, float cooldown)
        {
            Vector2 center = EmissionAreaCenter;
            pushed.Clear();
            foreach (Collider2D collider in Physics2D.OverlapBoxAll(center, definition.Size, emissionAngle))
            {
                if (collider.isTrigger) continue;
                PrototypeActor actor = collider.GetComponentInParent<PrototypeActor>();
                if (damage > 0f && actor && actor.Alive)
                {
                    int id = actor.GetInstanceID();
                    if (damageCooldown.TryGetValue(id, out float until) && Time.time < until) continue;
                    damageCooldown[id] = Time.time + cooldown;
                }
                Rigidbody2D body = collider.attachedRigidbody;
                // Multiplying by mass gives the same velocity change for any mass. Under a
                // damaging jet, bodies with no actor get the impulse scaled by fixedDeltaTime * 7;
                // at .02 s, 5 becomes .7.
                if (body && body.bodyType == RigidbodyType2D.Dynamic && pushed.Add(body)) body.AddForce(impulse * (damage > 0f && !actor ? Time.fixedDeltaTime * 7f : 1f) * body.mass, ForceMode2D.Impulse);
                if (damage > 0f && actor && actor.Alive) actor.ApplyWorldDamage(damage, Vector2.zero);
            }
        }
        /// <summary>
        /// Carries dynamic bodies found in a thin strip just above the platform top, .13 tall and
        /// .08 narrower. Bodies rising faster than 2, as when jumping, are left alone. The platform
        /// moves with MovePosition after riders are adjusted.
        /// </summary>
        void MovePlatform(float dt)
        {
            Vector2 next = PlatformPosition(), delta = next - platform.position;
            Vector2 liftCenter = platform.position + Vector2.up * (definition.Size.y * .5f + .065f);
            pushed.Clear();
            foreach (Collider2D collider in Physics2D.OverlapBoxAll(liftCenter, new Vector2(definition.Size.x - .08f, .13f), 0f))
            {
                Rigidbody2D body = collider.attachedRigidbody;
                if (collider.isTrigger || !body || body == platform || body.bodyType != RigidbodyType2D.Dynamic || !pushed.Add(body) || body.linearVelocity.y > 2f) continue;
                Vector2 velocity = body.linearVelocity, platformVelocity = delta / Mathf.Max(.001f, dt);
                // Horizontal speed eases toward the platform at 35 units/s² only when the rider
                // was already moving near last step's carry speed (within 1.5); a rider moving its
                // own way keeps its speed.
                if (Mathf.Abs(velocity.x - lastCarryVelocity.x) < 1.5f) velocity.x = Mathf.MoveTowards(velocity.x, platformVelocity.x, 35f * dt);
                // When descending, riders are pulled down at least as fast as the platform so they
                // don't hover above it.
                if (platformVelocity.y < 0f) velocity.y = Mathf.Min(velocity.y, platformVelocity.y);
                body.linearVelocity = velocity;
            }
            lastCarryVelocity = delta / Mathf.Max(.001f, dt);
            platform.MovePosition(next);
        }
        /// <summary>
        /// Any non-trigger actor collider touching the strip above the top starts a .65 s
        /// countdown, which then runs whether or not the actor stays. Planks flash every .05 s. At
        /// zero the platform collapses into clay debris with one block per unit of width, rounded,
        /// centred. A width of 3 gives offsets -1, 0 and 1.
        /// </summary>
        void UpdateCrumble(float dt)
        {
            if (collapsed) return;
            if (warning < 0f)
            {
                foreach (Collider2D collider in Physics2D.OverlapBoxAll((Vector2)transform.position + Vector2.up * (definition.Size.y * .5f + .08f), new Vector2(definition.Size.x, .16f), 0f))
                    if (!collider.isTrigger && collider.GetComponentInParent<PrototypeActor>()) { warning = .65f; break; }
            }
            if (warning < 0f) return; warning -= dt; cue.enabled = true; cue.color = new Color(1f, .65f, .2f);
            foreach (SpriteRenderer plank in panels) plank.color = Mathf.Repeat(clock * 10f, 1f) < .5f ? new Color(1f, .7f, .4f) : Color.white;
            if (warning > 0f) return;
            collapsed = true; platformCollider.enabled = false; cue.enabled = false;
            foreach (SpriteRenderer plank in panels) plank.enabled = false;
            int count = Mathf.Max(1, Mathf.RoundToInt(definition.Size.x));
            Vector2[] offsets = new Vector2[count];
            BlockMaterial[] materials = new BlockMaterial[count];
            for (int index = 0; index < count; index++)
            {
                offsets[index] = new Vector2(index - (count - 1) * .5f, 0f);
                materials[index] = BlockMaterial.Clay;
            }
            CreateFallen(new DebrisState { position = transform.position, health = 80f, offsets = offsets, materials = materials, velocity = Vector2.down, aggregate = true });
            Sound("wood_break", 1f);
        }
        /// <summary>
        /// Parents the debris to the hazard's parent so it moves independently of the hazard;
        /// OnDestroy still destroys it. Scale is one block's share of the platform width.
        /// </summary>
        void CreateFallen(DebrisState state)
        {
            GameObject child = new("Falling hazardous platform"); child.transform.SetParent(transform.parent, true);
            fallen = child.AddComponent<WorldDebris>(); fallen.Initialize(world, state); child.transform.localScale = new Vector3(definition.Size.x / state.offsets.Length, definition.Size.y, 1f);
        }
        /// <summary>
        /// Keeps at most 8 drops and spawns one every .7 s for chemical or .35 s for water. The
        /// spawn point sways along the perpendicular by up to .32 * Size.x.
        /// </summary>
        void UpdateDrops(float dt)
        {
            bool stain = Kind == MapHazardKind.ChemicalDrip;
            if (clock >= nextDrop && drops.Count < 8)
            {
                nextDrop = clock + (stain ? .7f : .35f);
                Vector2 across = new(-EmissionDirection.y, EmissionDirection.x), position = EmissionOrigin + across * Mathf.Sin(clock * 7f) * definition.Size.x * .32f;
                SpriteRenderer renderer = Visual("Falling drop", HazardPixels.Sprite(3), Vector2.zero, 5); renderer.color = stain ? new Color(.63f, .9f, .23f) : new Color(.32f, .66f, .9f); renderer.transform.position = position;
                drops.Add(new Drop { Position = position, Velocity = EmissionDirection * 2f, Renderer = renderer });
            }
            for (int index = drops.Count - 1; index >= 0; index--)
            {
                // Gravity of 18 units/s² acts on a starting speed of 2 along the emission
                // direction.
                Drop drop = drops[index]; drop.Velocity += Vector2.down * 18f * dt;
                // A drop also ends once it falls to the hazard's authored height, even with
                // nothing hit.
                Vector2 movement = drop.Velocity * dt, next = drop.Position + movement; bool hit = next.y <= definition.Position.y;
                foreach (RaycastHit2D raycast in Physics2D.RaycastAll(drop.Position, movement.normalized, movement.magnitude))
                {
                    // Triggers and the source's own hitbox don't stop drops; the first other hit
                    // ends the drop at the hit point, and only chemical drops hurt the actor hit.
                    if (raycast.collider.isTrigger || raycast.collider == sourceCollider) continue;
                    PrototypeActor actor = raycast.collider.GetComponentInParent<PrototypeActor>();
                    if (actor && stain) actor.TakeDamage(.2f);
                    next = raycast.point; hit = true; break;
                }
                if (hit)
                {
                    // Each landing chemical drop resets the puddle to 1.6 s at the landing point.
                    if (stain) { puddle = 1.6f; puddlePosition = next; }
                    Destroy(drop.Renderer.gameObject); drops.RemoveAt(index); Sound("drip", .5f);
                }
                else { drop.Position = next; drop.Renderer.transform.position = next; }
            }
            puddle = Mathf.Max(0f, puddle - dt);
            cue.enabled = stain && puddle > 0f; cue.color = new Color(.5f, .75f, .18f); cue.transform.localPosition = puddlePosition - (Vector2)transform.position + Vector2.up * .06f; cue.transform.localRotation = Quaternion.identity; cue.transform.localScale = new Vector3(definition.Size.x * 2f, .3f, 1f);
            if (stain && puddle > 0f)
            {
                foreach (Collider2D collider in Physics2D.OverlapBoxAll(puddlePosition + Vector2.up * .12f, new Vector2(definition.Size.x, .24f), 0f))
                {
                    PrototypeActor actor = collider.GetComponentInParent<PrototypeActor>(); if (!actor || !actor.Alive) continue;
                    int id = actor.GetInstanceID();
                    // The puddle deals .2 damage per actor at most every .5 s.
                    if (!damageCooldown.TryGetValue(id, out float until) || Time.time >= until) { damageCooldown[id] = Time.time + .5f; actor.TakeDamage(.2f); }
                }
            }
        }
        void ClearDrops() { foreach (Drop drop in drops) if (drop.Renderer) Destroy(drop.Renderer.gameObject); drops.Clear(); }
        /// <summary>
        /// Releases the audio registration and subscription, then removes drop sprites and any
        /// fallen debris this hazard spawned.
        /// </summary>
        void OnDestroy() { DisposeDamageResponse(); ClearDrops(); if (fallen) Destroy(fallen.gameObject); }
        /// <summary>
        /// A class, so field changes made through the loop variable in UpdateDrops persist in the
        /// list.
        /// </summary>
        sealed class Drop { public Vector2 Position, Velocity; public SpriteRenderer Renderer; }
    }
}
