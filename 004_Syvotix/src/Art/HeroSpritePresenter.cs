/*
 * Drives a hero's pixel-art body, weapon and offhand sprites from gameplay state. TryAttach loads
 * a sprite pack, from a Resources asset first and the native factory second, validates it, and
 * builds a child object that holds the body renderer plus separate weapon and offhand renderers.
 * Gameplay code calls SetMotion, SetAim, SetWeaponCadence and the action methods, which only
 * record state or switch the current clip. LateUpdate then advances the clip clock, picks the
 * frame, and places, rotates and tints the weapons each frame. A one-shot action clip hands back
 * to the motion clip when it ends, while Death holds its last frame.
 */
using Syvotix.World;
using UnityEngine;

namespace Syvotix.Art
{
    public sealed class HeroSpritePresenter : MonoBehaviour
    {
        private HeroSpritePack pack;
        private SpriteRenderer body;
        private SpriteRenderer weapon;
        /// <summary>
        /// Holds one renderer per native weapon beyond the first, so it stays empty when the pack
        /// has at most one.
        /// </summary>
        private SpriteRenderer[] offhand = System.Array.Empty<SpriteRenderer>();
        private HeroSpriteClip clip;
        private HeroSpriteState motion;
        private float elapsed;
        /// <summary>
        /// True while a one-shot clip plays; while it is set, SetMotion will not replace the clip
        /// until LateUpdate ends it.
        /// </summary>
        private bool action;
        private bool secondary;
        private WeaponCadencePhase cadencePhase;
        /// <summary>
        /// Holds only +1 or -1, because SetMotion maps any negative direction to -1 and everything
        /// else to 1.
        /// </summary>
        private int facing = 1;
        private Vector2 aim = Vector2.right;
        /// <summary>
        /// Starts true so that the first grounded SetMotion does not start a Land clip.
        /// </summary>
        private bool previousGrounded = true;

        public void SetAim(Vector2 direction)
        {
            // Uses the facing stored by the most recent SetMotion call.
            aim = FreeAim.Normalize(direction, facing);
        }

        public static HeroSpritePresenter TryAttach(Transform parent, string heroID, out string error)
        {
            var p = Resources.Load<HeroSpritePack>("SyvotixArt/" + heroID);
            // The native factory is tried only when no Resources asset exists.
            if (p == null) p = NativeHeroSpriteFactory.Load(heroID);
            if (p == null)
            {
                error = "No accepted sprite pack at Resources/SyvotixArt/" + heroID;
                return null;
            }
            // A pack that fails Validate is rejected with Validate's own error text, and no object
            // is created.
            if (!p.Validate(out error)) return null;
            var go = new GameObject("Pixel hero " + heroID);
            go.transform.SetParent(parent, false);
            var p2 = go.AddComponent<HeroSpritePresenter>();
            p2.pack = p;
            var collider = parent.GetComponent<BoxCollider2D>();
            // The foot line is the collider's bottom edge, offset.y minus half its height; with no
            // collider a fixed fallback is used. Example: offset.y 0 and size.y 1.2 give footY
            // -0.6.
            float footY = collider != null ? collider.offset.y - collider.size.y * 0.5f : -0.59375f;
            // Raises the object by the pack's pivot height in world units so the sprite pivot sits
            // on the foot line.
            go.transform.localPosition = new Vector3(0, footY + p.PivotPixels.y / p.PixelsPerUnit, 0);
            p2.body = go.AddComponent<SpriteRenderer>();
            p2.body.sortingOrder = 6;
            var wo = new GameObject("Separate pixel weapon");
            wo.transform.SetParent(go.transform, false);
            p2.weapon = wo.AddComponent<SpriteRenderer>();
            p2.weapon.sprite = p.Weapon;
            // Weapons draw at order 7, one above the body's 6.
            p2.weapon.sortingOrder = 7;
            p2.offhand = new SpriteRenderer[Mathf.Max(0, p.NativeWeaponCount - 1)];
            for (int i = 0; i < p2.offhand.Length; i++)
            {
                var off = new GameObject("Separate native offhand weapon " + i);
                off.transform.SetParent(go.transform, false);
                p2.offhand[i] = off.AddComponent<SpriteRenderer>();
                p2.offhand[i].sprite = p.Weapon;
                p2.offhand[i].sortingOrder = 7;
            }
            // Starts on Idle as a looping motion clip, not as an action.
            p2.Play(HeroSpriteState.Idle, false);
            return p2;
        }

        public void SetMotion(Vector2 velocity, bool grounded, int direction, bool wallSlide = false, bool ledgeClimb = false)
        {
            facing = direction < 0 ? -1 : 1;
            // Priority is ledge climb, then wall slide, then airborne (Jump when rising faster
            // than 0.1, else Fall), then grounded Run when the horizontal speed exceeds 0.15, else
            // Idle. Example: grounded with velocity (0.1, 0) gives Idle.
            motion = ledgeClimb ? HeroSpriteState.LedgeClimb : wallSlide ? HeroSpriteState.WallSlide : !grounded ? (velocity.y > 0.1f ? HeroSpriteState.Jump : HeroSpriteState.Fall) : (Mathf.Abs(velocity.x) > 0.15f ? HeroSpriteState.Run : HeroSpriteState.Idle);
            // Touching down after being airborne starts Land as an action so it plays once before
            // motion resumes; this is skipped while another action plays.
            if (grounded && !previousGrounded && !action) Play(HeroSpriteState.Land, true);
            previousGrounded = grounded;
            // Restarts the clip only when the state changes, so a running loop keeps its timing
            // across calls.
            if (!action && (clip == null || clip.State != motion)) Play(motion, false);
            body.flipX = weapon.flipX = facing < 0;
            // Socket offset from the pivot in world units, mirrored on x by facing; LateUpdate
            // overwrites this position each frame.
            Vector2 socket = (pack.WeaponSocketPixels - pack.PivotPixels) / pack.PixelsPerUnit;
            weapon.transform.localPosition = new Vector3(socket.x * facing, socket.y, 0);
        }

        public void PlayAction(HeroSpriteState state)
        {
            Play(state, true);
        }

        public bool PlayNamed(string name, bool isAction = true)
        {
            HeroSpriteClip c = pack.FindNamed(name);
            if (c == null) return false;
            // A repeat call with the same clip and action flag does nothing, so the animation is
            // not restarted.
            if (clip == c && action == isAction) return true;
            clip = c;
            elapsed = 0;
            action = isAction;
            body.sprite = clip.Frames[0];
            return true;
        }

        public Vector2 CurrentMuzzleWorld
        {
            get
            {
                // Falls back to the presenter's own position when there is no weapon sprite.
                if (weapon == null || weapon.sprite == null) return transform.position;
                var b = weapon.sprite.bounds;
                // Muzzle is the right edge of the weapon sprite at mid-height, mirrored about the
                // pivot when flipped, so it follows the renderer's rotation and position.
                var local = new Vector3(weapon.flipX ? -b.max.x : b.max.x, (b.min.y + b.max.y) * 0.5f, 0);
                return weapon.transform.TransformPoint(local);
            }
        }

        /// <summary>
        /// Computes the muzzle from the actor's center instead of the renderer transforms,
        /// following LateUpdate's placement for the frame currently shown.
        /// </summary>
        public Vector2 ResolveMuzzlePosition(Vector2 actorCenter, Vector2 direction, int actorFacing)
        {
            var collider = transform.parent.GetComponent<BoxCollider2D>();
            float footY = collider != null ? collider.offset.y - collider.size.y * 0.5f : -0.59375f;
            // Uses the same frame index as LateUpdate, clamped so that a finished one-shot clip
            // reads its last frame.
            int renderedFrame = clip == null ? 0 : Mathf.Clamp(clip.Loop ? FrameIndex(clip, elapsed) % clip.Frames.Length : FrameIndex(clip, elapsed), 0, clip.Frames.Length - 1);
            // Per-frame sockets are used only when the clip has exactly one socket entry per
            // frame.
            var sockets = clip != null && clip.Sockets.Length == clip.Frames.Length ? clip.Sockets[renderedFrame] : null;
            Vector2 weaponSocket = ((sockets != null ? sockets.Grip : pack.WeaponSocketPixels) - pack.PivotPixels) / pack.PixelsPerUnit;
            // The socket's x is mirrored by facing; y adds up the foot line, pivot height, socket
            // height and the frame's foot offset.
            Vector2 exactSocket = actorCenter + new Vector2(weaponSocket.x * (actorFacing < 0 ? -1 : 1), footY + pack.PivotPixels.y / pack.PixelsPerUnit + weaponSocket.y + (sockets != null ? sockets.FootOffsetPixels / pack.PixelsPerUnit : 0));
            // When the frame hides the weapon, shots leave from the grip point itself.
            if (sockets != null && !sockets.WeaponVisible) return exactSocket;

            foreach (var layer in pack.WeaponLayers)
            {
                // Only the layer named by the frame socket, or weapon.png when there are no
                // sockets, is used.
                if (layer.Name != (sockets != null ? sockets.WeaponLayer : "weapon.png")) continue;
                Vector2 anchoredMuzzle = (layer.Muzzle - layer.Grip) / pack.PixelsPerUnit;
                var facing = FreeAim.Normalize(direction, actorFacing);
                var up = new Vector2(-facing.y, facing.x);
                // Rotates the grip-to-muzzle offset into the aim direction and mirrors the
                // perpendicular part when facing left. Example: with a normalized aim of (1,0)
                // facing right, an offset of (0.5, 0.1) lands at socket + (0.5, 0.1).
                return exactSocket + facing * anchoredMuzzle.x + up * anchoredMuzzle.y * (actorFacing < 0 ? -1 : 1);
            }
            // With no matching layer, falls back to FreeAim.Muzzle at distance 0.6 from the
            // center.
            return FreeAim.Muzzle(actorCenter, direction, 0.6f);
        }

        public void SetSecondaryWeapon(bool enabled)
        {
            // LateUpdate reads this, and it only matters when the pack has a SecondaryWeapon
            // sprite.
            secondary = enabled;
        }

        public void SetWeaponCadence(WeaponCadenceSnapshot value)
        {
            // Only the phase is kept; LateUpdate turns it into kick and tint.
            cadencePhase = value.Phase;
        }

        public void SetAppearance(bool hidden, bool powered)
        {
            // Hidden takes priority over powered. The powered state switches between gold and
            // white every twelfth of a second of Time.time, so the flicker only shows if this is
            // called every frame.
            body.color = hidden
                ? new Color(.62f, .62f, .62f, .48f)
                : powered
                    ? (Mathf.FloorToInt(Time.time * 12) % 2 == 0 ? new Color(1, .86f, .35f) : Color.white)
                    : Color.white;
        }

        public void CopyDeathTo(SpriteRenderer target)
        {
            // Adds a HeroDeathPlayback so the death frames keep playing on another renderer;
            // nothing happens when the pack has no Death clip.
            var c = pack.Find(HeroSpriteState.Death);
            if (c != null)
            {
                var playback = target.gameObject.AddComponent<HeroDeathPlayback>();
                playback.Initialize(target, c, facing);
            }
        }

        private void Play(HeroSpriteState state, bool isAction)
        {
            var c = pack.Find(state);
            // A missing clip is ignored, which leaves the current clip and action flag unchanged.
            if (c == null) return;
            clip = c;
            elapsed = 0;
            action = isAction;
            body.sprite = clip.Frames[0];
        }

        private void LateUpdate()
        {
            if (clip == null) return;
            elapsed += Time.deltaTime;
            int frame = FrameIndex(clip, elapsed);
            // A one-shot action that has passed its last frame hands back to the motion clip;
            // Death and one-shots that are not actions hold the final frame instead.
            if (frame >= clip.Frames.Length && !clip.Loop)
            {
                if (clip.State != HeroSpriteState.Death && action) { Play(motion, false); return; }
                frame = clip.Frames.Length - 1;
            }
            // Looping clips timed by uniform FrameSeconds return an index that keeps growing, so
            // it is wrapped here.
            int safeFrame = clip.Loop ? frame % clip.Frames.Length : frame;
            // Dedicated left-facing frames are used only when there is one for every right frame;
            // otherwise the right frames are flipped.
            bool nativeLeft = facing < 0 && clip.LeftFrames.Length == clip.Frames.Length;
            body.sprite = nativeLeft ? clip.LeftFrames[safeFrame] : clip.Frames[safeFrame];
            body.flipX = !nativeLeft && facing < 0;
            var sockets = clip.Sockets.Length == clip.Frames.Length ? clip.Sockets[safeFrame] : null;
            if (sockets != null)
            {
                var collider = transform.parent.GetComponent<BoxCollider2D>();
                float footY = collider != null ? collider.offset.y - collider.size.y * 0.5f : -0.59375f;
                // The frame's foot offset shifts the whole body object vertically.
                transform.localPosition = new Vector3(0, footY + pack.PivotPixels.y / pack.PixelsPerUnit + sockets.FootOffsetPixels / pack.PixelsPerUnit, 0);
            }
            if (weapon != null)
            {
                int weaponFrame = clip.Loop ? frame % clip.Frames.Length : frame;
                // The weapon is hidden during Death, wall slide and ledge climb, when the frame
                // socket says so, or when the pack has no native weapons.
                weapon.enabled = clip.State != HeroSpriteState.Death && motion != HeroSpriteState.WallSlide && motion != HeroSpriteState.LedgeClimb;
                if (sockets != null) weapon.enabled &= sockets.WeaponVisible;
                if (pack.NativeWeaponCount == 0) weapon.enabled = false;
                // Pack H01's Super clip swaps in a special sprite; otherwise the secondary sprite
                // is used when it is enabled and present.
                weapon.sprite = clip.State == HeroSpriteState.Super && pack.HeroID == "H01"
                    ? NativeSuperPixels.Get("rocket")
                    : secondary && pack.SecondaryWeapon != null ? pack.SecondaryWeapon : pack.Weapon;
                // Melee takes a swing angle from a per-frame table; frames past the sixth reuse
                // the last entry.
                float kick = clip.State == HeroSpriteState.Melee ? new[] { -35, -70, 20, 65, 30, 0 }[Mathf.Clamp(weaponFrame, 0, 5)] : 0;
                // Outside actions, a non-ready cadence phase replaces the kick: -25 while
                // Recovering and 35 for any other phase.
                if (!action && cadencePhase != WeaponCadencePhase.Ready) kick = cadencePhase == WeaponCadencePhase.Recovering ? -25 : 35;
                weapon.color = cadencePhase == WeaponCadencePhase.Venting ? new Color(.63f, .88f, 1f) : cadencePhase == WeaponCadencePhase.Reloading ? new Color(1f, .82f, .55f) : Color.white;
                // Aim angle in degrees; facing left subtracts 180 so the flipped sprite points
                // along the aim. Example: aim (0,1) facing right gives 90, and aim (-1,0) facing
                // left gives 0.
                float aimAngle = clip.State == HeroSpriteState.Melee ? 0 : Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg - (facing < 0 ? 180 : 0);
                weapon.transform.localRotation = Quaternion.Euler(0, 0, aimAngle + kick * facing);
                Vector2 gripPixels = (pack.WeaponSocketPixels - pack.PivotPixels) / pack.PixelsPerUnit;
                // Frame sockets supply the grip, a fixed angle that replaces the kick, and the
                // weapon layer sprite.
                if (sockets != null)
                {
                    gripPixels = (sockets.Grip - pack.PivotPixels) / pack.PixelsPerUnit;
                    kick = sockets.WeaponAngle;
                    weapon.sprite = pack.FindWeaponLayer(sockets.WeaponLayer);
                }
                weapon.transform.localRotation = Quaternion.Euler(0, 0, aimAngle + kick * facing);
                // The second frame of Fire pulls the weapon back 0.125 units along the aim as
                // recoil.
                float punch = clip.State == HeroSpriteState.Fire && weaponFrame == 1 ? -.125f : 0;
                Vector2 fireAim = clip.State == HeroSpriteState.Melee ? (Vector2)(Vector3.right * facing) : aim;
                // With sockets the weapon sits at the mirrored grip. Without them, the grip x
                // distance is projected along the aim and added to grip y. Example: aim (0,1) with
                // grip (0.4, 0.2) places it at (0, 0.6).
                weapon.transform.localPosition = sockets != null
                    ? new Vector3(gripPixels.x * facing, gripPixels.y, 0)
                    : new Vector3(fireAim.x * (gripPixels.x + punch), gripPixels.y + fireAim.y * (gripPixels.x + punch), 0);

                for (int i = 0; i < offhand.Length; i++)
                {
                    var off = offhand[i];
                    // Offhand i shows only while the main weapon does and, when the frame gives a
                    // non-negative WeaponCount, only if i+1 is below it. Example: a WeaponCount of
                    // 2 shows offhand 0 only.
                    off.enabled = weapon.enabled && (sockets == null || sockets.WeaponCount < 0 || i + 1 < sockets.WeaponCount);
                    off.sprite = pack.HeroID == "H18" && i > 0 ? pack.FindWeaponLayer("shoe-native.png") : weapon.sprite;
                    off.flipX = weapon.flipX;
                    off.transform.localRotation = weapon.transform.localRotation;
                    off.color = weapon.color;
                    Vector2 s = sockets != null ? (sockets.Support - pack.PivotPixels) / pack.PixelsPerUnit : new Vector2(-.35f, .55f);
                    // The first offhand sits at the frame's support point or at a fixed offset;
                    // later offhands are fixed at -0.2 or 0.2 on x.
                    if (i > 0) s = new Vector2(i == 1 ? -.2f : .2f, 0);
                    off.transform.localPosition = new Vector3(s.x * facing, s.y, 0);
                }
            }
        }

        private static int FrameIndex(HeroSpriteClip c, float t)
        {
            // Without one duration per frame, frames step evenly by FrameSeconds and the index can
            // pass the frame count.
            if (c.FrameDurations.Length != c.Frames.Length) return Mathf.FloorToInt(t / c.FrameSeconds);
            float total = 0;
            foreach (float d in c.FrameDurations) total += d;
            // Looping clips wrap time by the total duration; a total of zero skips the wrap.
            if (c.Loop && total > 0) t %= total;
            for (int i = 0; i < c.FrameDurations.Length; i++)
            {
                if (t < c.FrameDurations[i]) return i;
                t -= c.FrameDurations[i];
            }
            // Time past the last duration returns Frames.Length, which LateUpdate treats as
            // finished.
            return c.Frames.Length;
        }
    }

    /// <summary>
    /// Plays a death clip once on another renderer and holds the last frame; the component removes
    /// itself once the renderer or clip is gone.
    /// </summary>
    public sealed class HeroDeathPlayback : MonoBehaviour
    {
        private SpriteRenderer target;
        private HeroSpriteClip clip;
        private Sprite[] frames;
        private float elapsed;

        public void Initialize(SpriteRenderer renderer, HeroSpriteClip death, int facing = 1)
        {
            target = renderer;
            clip = death;
            bool nativeLeft = facing < 0 && clip.LeftFrames.Length == clip.Frames.Length;
            frames = nativeLeft ? clip.LeftFrames : clip.Frames;
            target.flipX = !nativeLeft && facing < 0;
            target.sprite = frames[0];
        }

        private void Update()
        {
            if (target == null || clip == null) { Destroy(this); return; }
            elapsed += Time.deltaTime;
            // Steps evenly by FrameSeconds only and clamps to the final frame.
            target.sprite = frames[Mathf.Min(frames.Length - 1, Mathf.FloorToInt(elapsed / clip.FrameSeconds))];
        }
    }
}
