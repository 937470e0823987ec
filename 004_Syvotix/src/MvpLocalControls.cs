/*
 * Holds the local keyboard and mouse bindings for twelve game actions, plus a camera that renders
 * on a pixel grid. MvpKeyboardBindings keeps one static binding set for the role being edited. It
 * loads that set lazily from PlayerPrefs JSON, migrates older saves, and writes it back after each
 * rebind or preset change. Held and Pressed resolve each action to a mouse button or key on the
 * current devices. MvpPixelCamera renders into a small point-filtered texture sized from the
 * camera's orthographic size, snaps the camera to the texel grid and draws the texture letterboxed
 * in OnGUI; its helpers map points between screen, world and viewport through that same letterbox
 * rectangle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace Syvotix
{
    public static class MvpKeyboardBindings
    {
        /// <summary>
        /// Each default table holds ActionCount entries indexed by the MvpInputAction value. Load
        /// copies this one over the Classic table when the secondary role is being edited.
        /// </summary>
        static readonly Key[] Secondary = { Key.A, Key.D, Key.LeftShift, Key.F, Key.G, Key.H, Key.E, Key.Backspace, Key.Q, Key.R, Key.W, Key.T };
        static readonly Key[] Classic = { Key.LeftArrow, Key.RightArrow, Key.Space, Key.Z, Key.X, Key.C, Key.E, Key.Escape, Key.V, Key.R, Key.UpArrow, Key.B };
        /// <summary>
        /// Defaults pairs this table with the left and right mouse buttons on Fire and Super.
        /// </summary>
        static readonly Key[] Wasd = { Key.A, Key.D, Key.Space, Key.None, Key.None, Key.LeftShift, Key.E, Key.Escape, Key.V, Key.R, Key.W, Key.B };
        public const int ActionCount = 12;
        static LocalKeyboardRole role = LocalKeyboardRole.Primary;
        /// <summary>
        /// keys and mouse are parallel arrays of ActionCount entries, and a mouse value of -1 means
        /// no button. keys being null marks the bindings as not loaded, which makes Ensure call
        /// Load.
        /// </summary>
        static Key[] keys; static int[] mouse; static MvpControlPreset preset = MvpControlPreset.Classic;

        /// <summary>
        /// Switching role only drops the loaded bindings, so the next query reloads them from the
        /// other role's preference entry.
        /// </summary>
        public static LocalKeyboardRole EditingRole { get { return role; } set { if (role != value) { role = value; keys = null; } } }
        /// <summary>
        /// The primary role and every other role read and write separate PlayerPrefs entries.
        /// </summary>
        static string Pref { get { return role != LocalKeyboardRole.Primary ? "Syvotix.Controls.Keyboard2.v1" : "Syvotix.Controls.v1"; } }
        static void Ensure() { if (keys == null) Load(); }
        /// <summary>
        /// Guards every array access, so the getters return an empty result instead of throwing for
        /// an out-of-range action.
        /// </summary>
        static bool ValidAction(MvpInputAction action) { return action >= 0 && (int)action < ActionCount; }

        /// <summary>
        /// Serialized form of the bindings. Save writes version 4, and versions 1 to 3 stored 8, 10
        /// and 11 actions.
        /// </summary>
        [System.Serializable] sealed class Saved { public int version = 4; public int preset; public int[] keys; public int[] mouse; }

        public static void Load()
        {
            // Starting from Classic defaults means every early return below leaves a complete
            // binding set with the Classic preset.
            Defaults(MvpControlPreset.Classic);
            // The secondary role swaps in its own key table but keeps the Classic preset and the
            // all-unbound mouse array.
            if (role == LocalKeyboardRole.Secondary) keys = (Key[])Secondary.Clone();
            string json = PlayerPrefs.GetString(Pref, "");
            if (string.IsNullOrEmpty(json)) return;
            try
            {
                var saved = JsonUtility.FromJson<Saved>(json);
                // Expected length by version: 1 gives 8, 2 gives 10, 3 gives 11, and 4 gives 12.
                int expected = saved == null ? -1 : saved.version == 1 ? 8 : saved.version == 2 ? 10 : saved.version == 3 ? 11 : ActionCount;
                // Any mismatch rejects the whole save and keeps the defaults; the preset must be 0
                // or 1.
                if (saved == null || saved.version < 1 || saved.version > 4 || saved.keys == null || saved.mouse == null ||
                    saved.keys.Length != expected || saved.mouse.Length != saved.keys.Length ||
                    saved.preset < 0 || saved.preset > 1) return;
                for (int i = 0; i < saved.keys.Length; i++)
                {
                    var key = (Key)saved.keys[i]; int button = saved.mouse[i];
                    // Each action needs exactly one binding: either a key with button -1, or
                    // Key.None with a button from 0 to 2. Having both or neither rejects the save.
                    if (!System.Enum.IsDefined(typeof(Key), key) || button < -1 || button > 2 || (key == Key.None) == (button < 0)) return;
                    // No two actions may share a key or a mouse button, and unbound Key.None and
                    // -1 entries are exempt from the check.
                    for (int j = 0; j < i; j++) if (key != Key.None && saved.keys[j] == (int)key || button >= 0 && saved.mouse[j] == button) return;
                }
                // Values are copied only after every entry has passed, so a bad entry never leaves
                // a half-applied set. Indices past the saved length keep their defaults until the
                // migration below.
                for (int i = 0; i < saved.keys.Length; i++) { keys[i] = (Key)saved.keys[i]; mouse[i] = saved.mouse[i]; }
                // A pre-version-3 Classic save with Jump on UpArrow moves Jump to the first of
                // Space, LeftShift, F, G and T that no other saved action uses. For example, if
                // Space is taken and LeftShift is free, Jump becomes LeftShift; if all five are
                // taken, Jump stays on UpArrow.
                if (saved.version < 3 && saved.preset == (int)MvpControlPreset.Classic && keys[(int)MvpInputAction.Jump] == Key.UpArrow)
                    foreach (var key in new[] { Key.Space, Key.LeftShift, Key.F, Key.G, Key.T })
                    {
                        bool used = false;
                        for (int j = 0; j < saved.keys.Length; j++) if (j != (int)MvpInputAction.Jump) used |= keys[j] == key;
                        if (!used) { keys[(int)MvpInputAction.Jump] = key; break; }
                    }
                if (saved.version < 4)
                {
                    // Actions added after the save's version get keys here. Index i only competes
                    // with lower indices, which already hold saved or newly filled keys, so each
                    // new key avoids all earlier ones.
                    for (int i = saved.keys.Length; i < ActionCount; i++)
                    {
                        var defaults = new[] { Key.None, Key.F, Key.G, Key.T, Key.Y, Key.U };
                        // The candidates are an action-specific first key, then F, G, T, Y and U,
                        // then every Key value in enum order. The first candidate not used by an
                        // earlier index wins, and mouse stays -1 from the defaults.
                        defaults[0] = (MvpInputAction)i == MvpInputAction.Build ? Key.B : (MvpInputAction)i == MvpInputAction.Drop ? Key.R : (MvpInputAction)i == MvpInputAction.SecondaryFire ? Key.V : saved.preset == (int)MvpControlPreset.Classic ? Key.UpArrow : Key.W;
                        foreach (var key in defaults.Concat((Key[])System.Enum.GetValues(typeof(Key))))
                        {
                            if (key == Key.None) continue;
                            bool used = false;
                            for (int j = 0; j < i; j++) used |= keys[j] == key;
                            if (!used) { keys[i] = key; break; }
                        }
                    }
                }
                // The preset is taken from the save only once everything else has succeeded.
                preset = (MvpControlPreset)saved.preset;
            }
            catch (System.ArgumentException) { Defaults(MvpControlPreset.Classic); }
        }

        static void Defaults(MvpControlPreset value)
        {
            preset = value;
            // Cloning means TryRebind and the migration never write into the static default
            // tables.
            keys = (Key[])(value == MvpControlPreset.Classic ? Classic : Wasd).Clone();
            mouse = new int[ActionCount];
            for (int i = 0; i < ActionCount; i++) mouse[i] = -1;
            // WasdMouse binds Fire to the left button (0) and Super to the right button (1).
            if (value == MvpControlPreset.WasdMouse) { mouse[(int)MvpInputAction.Fire] = 0; mouse[(int)MvpInputAction.Super] = 1; }
        }

        static void Save()
        {
            // version keeps its field default of 4, so each save is written in the current layout
            // with all ActionCount entries.
            var data = new Saved { preset = (int)preset, keys = new int[ActionCount], mouse = (int[])mouse.Clone() };
            for (int i = 0; i < ActionCount; i++) data.keys[i] = (int)keys[i];
            PlayerPrefs.SetString(Pref, JsonUtility.ToJson(data)); PlayerPrefs.Save();
            SyvotixSettingsSnapshot.NotifyLocalCommit();
        }
        /// <summary>
        /// The next query reloads the bindings from PlayerPrefs.
        /// </summary>
        public static void Invalidate() { keys = null; }
        /// <summary>
        /// Throws for an undefined preset. Otherwise it replaces every binding, custom ones
        /// included, with that preset's defaults and saves.
        /// </summary>
        public static void SetPreset(MvpControlPreset value) { if (!System.Enum.IsDefined(typeof(MvpControlPreset), value)) throw new System.ArgumentOutOfRangeException("value"); Defaults(value); Save(); }
        public static bool IsClassic { get { Ensure(); return preset == MvpControlPreset.Classic; } }
        /// <summary>
        /// Both getters load on first use, and they return Key.None or -1 for an action outside 0
        /// to ActionCount-1.
        /// </summary>
        public static Key GetKey(MvpInputAction action) { Ensure(); return ValidAction(action) ? keys[(int)action] : Key.None; }
        public static int GetMouseButton(MvpInputAction action) { Ensure(); return ValidAction(action) ? mouse[(int)action] : -1; }
        /// <summary>
        /// Assigning a key clears that action's mouse button, which keeps one binding per action.
        /// Rebinding an action to the key it already has succeeds because its own index is skipped;
        /// a key held by another action is refused, and the error names that action's label.
        /// </summary>
        public static bool TryRebind(MvpInputAction action, Key key, out string error)
        {
            Ensure(); error = "";
            if (!ValidAction(action) || key == Key.None || !System.Enum.IsDefined(typeof(Key), key)) { error = "Choose a valid key."; return false; }
            for (int i = 0; i < ActionCount; i++) if (i != (int)action && keys[i] == key) { error = key + " is already assigned to " + ActionLabel((MvpInputAction)i) + "."; return false; }
            keys[(int)action] = key; mouse[(int)action] = -1; Save(); return true;
        }
        /// <summary>
        /// Same rules for mouse buttons (0 left, 1 right, 2 middle), and the action's key becomes
        /// Key.None.
        /// </summary>
        public static bool TryRebindMouse(MvpInputAction action, int button, out string error)
        {
            Ensure(); error = "";
            if (!ValidAction(action) || button < 0 || button > 2) { error = "Choose left, right or middle mouse button."; return false; }
            for (int i = 0; i < ActionCount; i++) if (i != (int)action && mouse[i] == button) { error = "Mouse button is already assigned to " + ActionLabel((MvpInputAction)i) + "."; return false; }
            keys[(int)action] = Key.None; mouse[(int)action] = button; Save(); return true;
        }

        /// <summary>
        /// A mouse binding takes precedence. The result is null when the needed device is absent or
        /// the action is unbound, and Held and Pressed treat null as not pressed.
        /// </summary>
        static ButtonControl Control(MvpInputAction action)
        {
            Ensure(); int button = GetMouseButton(action);
            if (button >= 0) { var mouse = Mouse.current; return mouse == null ? null : button == 0 ? mouse.leftButton : button == 1 ? mouse.rightButton : mouse.middleButton; }
            var keyboard = Keyboard.current; var key = GetKey(action);
            return keyboard == null || key == Key.None ? null : keyboard[key];
        }

        /// <summary>
        /// Under Classic, for the primary role, Space also triggers Jump as long as no action has Space bound.
        /// </summary>
        static bool ExtraJump(MvpInputAction action)
        {
            // IsClassic runs Ensure, so keys is loaded before the loop reads it. The
            // Keyboard.current check lets Held and Pressed read spaceKey whenever this returns
            // true.
            if (action != MvpInputAction.Jump || role != LocalKeyboardRole.Primary || !IsClassic || Keyboard.current == null) return false;
            for (int i = 0; i < ActionCount; i++) if (keys[i] == Key.Space) return false;
            return true;
        }
        /// <summary>
        /// True when the bound control is down, or, for Jump, when the Space fallback applies and
        /// Space is down. Pressed uses the same rule for the frame the press began.
        /// </summary>
        public static bool Held(MvpInputAction action) { var c = Control(action); return (c != null && c.isPressed) || (ExtraJump(action) && Keyboard.current.spaceKey.isPressed); }
        public static bool Pressed(MvpInputAction action) { var c = Control(action); return (c != null && c.wasPressedThisFrame) || (ExtraJump(action) && Keyboard.current.spaceKey.wasPressedThisFrame); }
        /// <summary>
        /// Also supplies the names used in rebind error messages, and returns Unknown for any value
        /// outside the twelve actions.
        /// </summary>
        public static string ActionLabel(MvpInputAction action)
        {
            switch (action)
            {
                case MvpInputAction.Left: return "Left";
                case MvpInputAction.Right: return "Right";
                case MvpInputAction.Jump: return "Jump";
                case MvpInputAction.Fire: return "Fire";
                case MvpInputAction.Super: return "Super";
                case MvpInputAction.Melee: return "Melee";
                case MvpInputAction.Interact: return "Use";
                case MvpInputAction.Pause: return "Pause";
                case MvpInputAction.SecondaryFire: return "Picked weapon";
                case MvpInputAction.Drop: return "Drop";
                case MvpInputAction.AimUp: return "Aim up";
                case MvpInputAction.Build: return "Build";
                default: return "Unknown";
            }
        }
        public static string BindingLabel(MvpInputAction action)
        {
            // Mouse buttons show as LMB, RMB or MMB. Keys show their enum name with "Arrow"
            // removed, so LeftArrow reads Left and an unbound action reads None.
            int m = GetMouseButton(action); if (m >= 0) return m == 0 ? "LMB" : m == 1 ? "RMB" : "MMB";
            return GetKey(action).ToString().Replace("Arrow", "");
        }
        public static string ControlHint
        {
            // Lists movement, jump, fire, super, melee, use and pause only; the remaining actions
            // are not shown.
            get { return BindingLabel(MvpInputAction.Left) + "/" + BindingLabel(MvpInputAction.Right) + " move | " + BindingLabel(MvpInputAction.Jump) + " jump | " +
                    BindingLabel(MvpInputAction.Fire) + " fire | " + BindingLabel(MvpInputAction.Super) + " super | " + BindingLabel(MvpInputAction.Melee) + " melee | " +
                    BindingLabel(MvpInputAction.Interact) + " use | " + BindingLabel(MvpInputAction.Pause) + " pause"; }
        }
    }

    /// <summary>
    /// Presents the MVP's simulation through a low-resolution render target
    /// on a 0.0625-unit pixel grid; only presentation is scaled.
    /// </summary>
    [RequireComponent(typeof(Camera)), DefaultExecutionOrder(10000)]
    public sealed partial class MvpPixelCamera : MonoBehaviour
    {
        /// <summary>
        /// ConfigureOutput chooses the texture size in renderWidth and renderHeight, and LateUpdate
        /// creates target from them.
        /// </summary>
        Camera view; RenderTexture target; int renderWidth, renderHeight;
        /// <summary>
        /// The part of the screen the presentation may occupy, as fractions from 0 to 1.
        /// </summary>
        public Rect NormalizedViewport { get; private set; } = new Rect(0, 0, 1, 1);
        const int PixelsPerUnit = 16;

        /// <summary>
        /// Screen-pixel rectangle passed to GUI.DrawTexture, which measures y from the top;
        /// ScreenToWorld and ClampPointer account for that.
        /// </summary>
        public Rect OutputRect { get; private set; }
        /// <summary>
        /// Recomputes the output at once, and LateUpdate recomputes it every frame as well.
        /// </summary>
        public void SetViewport(Rect viewport) { NormalizedViewport = viewport; ConfigureOutput(Screen.width, Screen.height); }
        /// <summary>
        /// Scales the texture uniformly to the largest size that fits the viewport and centres it,
        /// leaving bars on the other axis. Example: a 1920x1200 screen and a 384x216 texture give
        /// scale min(5, 5.56) = 5, a 1920x1080 rect and 60-pixel bars. The scale is not rounded,
        /// and the Max guards a zero texture size.
        /// </summary>
        public static Rect FitOutput(Rect viewport, int screenWidth, int screenHeight, int width, int height)
        {
            var pixels = new Rect(viewport.x * screenWidth, viewport.y * screenHeight,
                viewport.width * screenWidth, viewport.height * screenHeight);
            float scale = Mathf.Min(pixels.width / Mathf.Max(1, width), pixels.height / Mathf.Max(1, height));
            return new Rect(pixels.x + (pixels.width - width * scale) * 0.5f,
                pixels.y + (pixels.height - height * scale) * 0.5f,
                width * scale, height * scale);
        }
        void ConfigureOutput(int width, int height)
        {
            if (!view || width < 1 || height < 1) return;
            // Height is the view height at 16 pixels per unit, rounded to a multiple of 8 and at
            // least 128. Example: orthographicSize 6.7 gives 214.4, divided by 8 that is 26.8,
            // which rounds to 27, so 216 rows.
            renderHeight = Mathf.Max(128, Mathf.RoundToInt(view.orthographicSize * 2f * PixelsPerUnit / 8f) * 8);
            // Aspect of the viewport in screen pixels; the Max guards a zero-height viewport.
            float pixelAspect = NormalizedViewport.width * width /
                Mathf.Max(1f, NormalizedViewport.height * height);
            // Width follows that aspect and is at least 64: 216 rows in a 16:9 viewport give 384
            // columns.
            renderWidth = Mathf.Max(64, Mathf.RoundToInt(renderHeight * pixelAspect));
            // The camera's aspect is matched to the texture so the image is not stretched.
            view.aspect = renderWidth / (float)renderHeight;
            OutputRect = FitOutput(NormalizedViewport, width, height, renderWidth, renderHeight);
        }

        /// <summary>
        /// HDR and MSAA are turned off to match the plain ARGB32 texture, which has no
        /// antialiasing.
        /// </summary>
        void Awake() { view = GetComponent<Camera>(); view.allowHDR = false; view.allowMSAA = false; }

        public static Vector3 SnapPosition(Vector3 position)
        {
            // Rounds x and y to the nearest 1/16 unit, one texel, and leaves z unchanged. Example:
            // x = 1.03 is 16.48 texels, which rounds to 16, so 1.0.
            float increment = 1f / PixelsPerUnit;
            return new Vector3(Mathf.Round(position.x / increment) * increment,
                Mathf.Round(position.y / increment) * increment, position.z);
        }

        void LateUpdate()
        {
            // Runs before the batch-mode check so OutputRect and the texture size stay current
            // even when no texture is made.
            ConfigureOutput(Screen.width, Screen.height);
            if (Application.isBatchMode || Screen.width < 1 || Screen.height < 1) return;
            int height = renderHeight;
            int width = renderWidth;
            // The texture is rebuilt only when the computed size changes, such as after a window
            // resize or a new orthographicSize. With DefaultExecutionOrder 10000, this LateUpdate
            // runs after those of lower-order scripts.
            if (target == null || target.width != width || target.height != height)
            {
                // Detaching from the camera first keeps the camera from holding a destroyed
                // texture.
                if (target != null) { view.targetTexture = null; target.Release(); Destroy(target); }
                // Point filtering keeps texels hard-edged when OnGUI scales the texture up, and
                // the 24 requests a depth buffer.
                target = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32)
                {
                    name = "Syvotix native pixel viewport", filterMode = FilterMode.Point,
                    wrapMode = TextureWrapMode.Clamp, antiAliasing = 1,
                    useMipMap = false, autoGenerateMips = false
                };
                target.Create();
                view.targetTexture = target;
            }
            // The snapped position is written back to the transform, so the render uses a
            // whole-texel camera position.
            view.transform.position = SnapPosition(view.transform.position);
        }
        float simulationOrtho; bool projectionSnapped;

        void OnPreCull()
        {
            if (target == null) return;

            // The simulation camera's size is restored immediately after the
            // main camera finishes rendering.
            simulationOrtho = view.orthographicSize;
            projectionSnapped = true;
            // During the render one unit spans exactly 16 texel rows. With 216 rows this size is
            // 6.75, rather than the 6.7 that ConfigureOutput rounded from.
            view.orthographicSize = target.height / (2f * PixelsPerUnit);
        }
        void OnPostRender()
        {
            // Only a size that OnPreCull replaced is restored; without a target nothing was
            // changed.
            if (!projectionSnapped) return;
            view.orthographicSize = simulationOrtho;
            projectionSnapped = false;
        }

        public Vector3 WorldToViewport(Vector3 point)
        {
            // Before ConfigureOutput has run, this defers to the camera's projection. Otherwise it
            // uses the render-time texel scale and ignores rotation: with 216 rows, a point 3.375
            // units above the camera gives y = 0.5 + 3.375*16/216 = 0.75. z is the raw offset from
            // the camera.
            if (renderWidth < 1 || renderHeight < 1) return view.WorldToViewportPoint(point);
            var local = point - view.transform.position;
            return new Vector3(0.5f + local.x * PixelsPerUnit / renderWidth,
                0.5f + local.y * PixelsPerUnit / renderHeight, local.z);
        }

        public Vector2 ScreenToWorld(Vector2 screenPoint)
        {
            // Without a configured output rectangle it defers to the camera.
            if (renderWidth < 1 || OutputRect.width <= 0 || OutputRect.height <= 0)
                return view.ScreenToWorldPoint(screenPoint);
            // screenPoint is measured from the bottom, but OnGUI drew OutputRect from the top, so
            // Screen.height - OutputRect.yMax is the rect's lower edge. x and y become offsets
            // from the rect's centre in the range -0.5 to 0.5, then scale by the texture size in
            // units along the camera's axes.
            float x = (screenPoint.x - OutputRect.x) / OutputRect.width - 0.5f;
            float y = ((screenPoint.y - (Screen.height - OutputRect.yMax)) / OutputRect.height) - 0.5f;
            return (Vector2)view.transform.position +
                (Vector2)view.transform.right * (x * renderWidth / PixelsPerUnit) +
                (Vector2)view.transform.up * (y * renderHeight / PixelsPerUnit);
        }
        /// <summary>
        /// Keeps a pointer inside the drawn rectangle, using the same flipped y range as
        /// ScreenToWorld.
        /// </summary>
        public Vector2 ClampPointer(Vector2 screenPoint)
        {
            return new Vector2(Mathf.Clamp(screenPoint.x, OutputRect.xMin, OutputRect.xMax),
                Mathf.Clamp(screenPoint.y, Screen.height - OutputRect.yMax, Screen.height - OutputRect.yMin));
        }

        void OnGUI()
        {
            if (target == null) return;
            // GUI state is saved and restored so scaling or tint set by other GUI code neither
            // affects this draw nor is lost.
            var previousMatrix = GUI.matrix; var previousColor = GUI.color; int previousDepth = GUI.depth;
            // Depth 100 puts this draw behind GUI from scripts with a lower depth.
            GUI.matrix = Matrix4x4.identity; GUI.color = Color.white; GUI.depth = 100;
            GUI.DrawTexture(OutputRect, target, ScaleMode.StretchToFill, false);
            GUI.matrix = previousMatrix; GUI.color = previousColor; GUI.depth = previousDepth;
        }
        void OnDestroy()
        {
            // The simulation size is restored in case destruction falls between OnPreCull and
            // OnPostRender.
            if (view != null && view.targetTexture == target) view.targetTexture = null;
            if (view != null && projectionSnapped) view.orthographicSize = simulationOrtho;
            if (target != null) { target.Release(); Destroy(target); }
        }
    }

    /// <summary>
    /// Serializable layout data for touch controls; new instances start at version 2.
    /// </summary>
    [System.Serializable]
    public sealed class MvpTouchLayoutState
    {
        public int version = 2;
        public Rect[] areas;
        public Rect moveStick;
        public Rect aimStick;
    }
}
