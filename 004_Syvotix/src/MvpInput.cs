/*
 * Turns device state into one HeroInput per player slot (0–3) and keeps the static table of which
 * device owns which slot. The assignment methods fill the ownership fields, and most of them
 * switch on explicit routing; legacy routing instead derives ownership from GamepadsOnly and the
 * default pad order. CapturePlayerDevices and RestorePlayerDevices carry that table across a scene
 * change as a dictionary with negative sentinel keys. Read checks, in order, the online provider,
 * per-slot frame suppression, keyboard bindings, the once-per-frame touch sample and the slot's
 * gamepad. Read and DrawTouchControls share touch state through static fields, and changes to
 * touch ownership, touch preferences or layout reset touchFrame so the next call resamples.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix
{
    /// <summary>
    /// Local and online player input. Remote reads override every device;
    /// keyboard roles, gamepads and one primary touchscreen are assigned to as
    /// many as four player slots, and touch controls supplement the primary
    /// keyboard participant.
    /// </summary>
    public static class MvpInput
    {
        /// <summary>
        /// Optional online read provider. When assigned every device, shortcut
        /// and touch path is bypassed; null preserves local behavior.
        /// </summary>
        public static Func<int, HeroInput> OnlineRead;

        /// <summary>Optional fixed online participants; every other slot is hidden.</summary>
        public static Func<int, bool> OnlineDevice;

        /// <summary>
        /// PlayerPrefs key under which TouchMode stores its integer value.
        /// </summary>
        public const string TouchModePreference = "Syvotix.Controls.TouchMode.v1";

        /// <summary>
        /// Explicit gamepad owners, mapping a player slot (0–3) to a pad's Input System deviceId.
        /// GamepadForSlot resolves the id against Gamepad.all on each call, so a pad that is no
        /// longer added or enabled yields null instead of a stale object.
        /// </summary>
        private static readonly Dictionary<int, int> slotPads = new Dictionary<int, int>();
        /// <summary>
        /// Set by BeginExplicitPlayerDevices, AssignKeyboard, AssignTouchPrimary and restores, but
        /// not by AssignGamepad. Once true, keyboard roles come only from the two slot fields and
        /// unassigned slots get no pad by default order.
        /// </summary>
        private static bool explicitDeviceRouting;
        /// <summary>
        /// Slot that owns each keyboard role, or -1. These are read only while
        /// explicitDeviceRouting is true; otherwise KeyboardSlotForRole derives the owner.
        /// </summary>
        private static int primaryKeyboardSlot = -1;
        private static int secondaryKeyboardSlot = -1;
        /// <summary>
        /// deviceId of the assigned touchscreen, or -1. It is paired with touchSlot, and
        /// IsTouchSlot needs both to be set.
        /// </summary>
        private static int primaryTouchDeviceId = -1;
        private static int touchSlot = -1;
        /// <summary>
        /// Per-slot Time.frameCount recorded by SuppressPlayerActionsThisFrame. Read blanks a slot
        /// only while the frame count still matches, so suppression lapses by itself on the next
        /// frame.
        /// </summary>
        private static readonly int[] suppressedFrames = { -1, -1, -1, -1 };
        /// <summary>
        /// Normalized rects (fractions of the safe area, y measured from the top) for eleven touch
        /// controls, indexed like Labels. DefaultTouchAreas appends Pause as index 11.
        /// </summary>
        private static readonly Rect[] DefaultButtons = {
            new Rect(0.01f, 0.76f, 0.11f, 0.22f), new Rect(0.13f, 0.76f, 0.11f, 0.22f),
            new Rect(0.4f, 0.76f, 0.11f, 0.22f), new Rect(0.52f, 0.76f, 0.11f, 0.22f),
            new Rect(0.64f, 0.76f, 0.11f, 0.22f), new Rect(0.76f, 0.76f, 0.11f, 0.22f),
            new Rect(0.88f, 0.76f, 0.11f, 0.22f), new Rect(0.25f, 0.76f, 0.065f, 0.22f),
            new Rect(0.325f, 0.76f, 0.065f, 0.22f), new Rect(0.25f, 0.62f, 0.14f, 0.12f),
            new Rect(0.01f, 0.62f, 0.11f, 0.12f)
        };
        /// <summary>
        /// Captions drawn by DrawTouchControls, indexed like the touch areas.
        /// </summary>
        private static readonly string[] Labels = { "<", ">", "JUMP", "FIRE", "SUPER", "USE", "MELEE",
            "SECONDARY", "DROP", "AIM UP", "BUILD" };
        /// <summary>
        /// Per-button state rebuilt by every SampleTouch. Held is set while the finger that claimed
        /// a button stays inside its area, and Pressed is set only on the frame that finger went
        /// down.
        /// </summary>
        private static readonly bool[] Held = new bool[11];
        private static readonly bool[] Pressed = new bool[11];
        /// <summary>
        /// Frame of the last SampleTouch. The value -1 forces the next call to resample even within
        /// the same frame, which is why setters and ownership changes reset it.
        /// </summary>
        private static int touchFrame = -1;
        /// <summary>
        /// Maps a touch id to an owner code: -2 is the move stick, -3 the aim stick, 2–11 a button
        /// or Pause, and -1 a finger that claimed nothing and is ignored until lifted.
        /// </summary>
        private static readonly Dictionary<int, int> touchOwners = new Dictionary<int, int>();
        /// <summary>
        /// Scratch set of ids still pressed in the current sample, used to drop owners of touches
        /// that left the touch list.
        /// </summary>
        private static readonly HashSet<int> touchLive = new HashSet<int>();
        /// <summary>
        /// Device id seen by the previous sample. Together with sampledTouchScreen and
        /// sampledTouchSafeArea, it detects device, resolution or safe-area changes that move the
        /// control rects.
        /// </summary>
        private static int sampledTouchDevice = -1;

        public static bool GamepadsOnly;
        /// <summary>
        /// Text for the gamepad control currently bound to the action, taken from the shared
        /// binding table.
        /// </summary>
        public static string GamepadBindingLabel(MvpInputAction action) {
            return MvpGamepadBindings.Label(MvpGamepadBindings.Binding(action));
        }

        /// <summary>Persisted phone-control selection; saved immediately.</summary>
        public static bool ForceTouchControls
        {
            // Stored as 0 or 1; a missing key reads as false.
            get { return PlayerPrefs.GetInt("Syvotix.Controls.ForceTouch.v1", 0) != 0; }
            set
            {
                // Saves at once and notifies the settings snapshot. Resetting touchFrame makes
                // touch visibility re-evaluate on the next sample.
                PlayerPrefs.SetInt("Syvotix.Controls.ForceTouch.v1", value ? 1 : 0);
                PlayerPrefs.Save();
                SyvotixSettingsSnapshot.NotifyLocalCommit();
                touchFrame = -1;
            }
        }

        /// <summary>Single/Two-player assignments take precedence; legacy callers stay compatible until a request exists.</summary>
        public static bool ExplicitDeviceRouting { get { return explicitDeviceRouting; } }
        /// <summary>
        /// True only when explicit routing is on and at least one device is actually owned. Right
        /// after BeginExplicitPlayerDevices, with nothing assigned yet, menus still behave as under
        /// legacy routing.
        /// </summary>
        private static bool HasExplicitAssignments {
            get { return explicitDeviceRouting && (slotPads.Count > 0 || primaryKeyboardSlot >= 0 || secondaryKeyboardSlot >= 0 || touchSlot >= 0); }
        }

        /// <summary>The menu reserves only an owning keyboard's Escape.</summary>
        public static Keyboard MenuKeyboard
        {
            get
            {
                // With explicit owners, the keyboard counts only if a slot holds one of its roles;
                // under legacy routing it counts unless GamepadsOnly is set. Returning null lets
                // callers skip keyboard shortcuts with one check.
                return Keyboard.current != null && (HasExplicitAssignments ? primaryKeyboardSlot >= 0 || secondaryKeyboardSlot >= 0 : !GamepadsOnly)
                    ? Keyboard.current : null;
            }
        }

        /// <summary>With explicit assignments only assigned gamepads navigate menus.</summary>
        public static bool IsMenuGamepad(Gamepad pad)
        {
            if (pad == null) {
                return false;
            }
            if (!HasExplicitAssignments) {
                return true;
            }
            // Compares device ids, so a pad is accepted only if some slot owns exactly that
            // device.
            foreach (int deviceId in slotPads.Values) {
                if (deviceId == pad.deviceId) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Menus accept one authorized Escape or Gamepad East for BACK.</summary>
        public static bool MenuBackPressed
        {
            get
            {
                // Escape is the only keyboard key checked, and only when MenuKeyboard allows the
                // keyboard.
                Keyboard duetKeyboard = MenuKeyboard;
                if (duetKeyboard != null && duetKeyboard.escapeKey.wasPressedThisFrame) {
                    return true;
                }
                // The East button of any authorized pad counts, and the first match returns.
                foreach (Gamepad pad in Gamepad.all) {
                    if (IsMenuGamepad(pad) && pad.buttonEast.wasPressedThisFrame) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Needs both roles to resolve to slots. Under legacy routing the secondary role always
        /// resolves to -1, so this is false there.
        /// </summary>
        public static bool KeyboardDuet { get { return KeyboardSlotForRole(LocalKeyboardRole.Primary) >= 0 && KeyboardSlotForRole(LocalKeyboardRole.Secondary) >= 0; } }
        /// <summary>Releases every local participant, including fixed touch ownership.</summary>
        public static void ResetPlayerDevices()
        {
            // Returns to legacy routing, clearing every owner and all per-slot suppression.
            // GamepadsOnly, the online delegates and the live touch owner map are left as they
            // are.
            slotPads.Clear();
            explicitDeviceRouting = false;
            // The chained assignment sets all four fields to -1.
            touchSlot = primaryTouchDeviceId = secondaryKeyboardSlot = primaryKeyboardSlot = -1;
            touchFrame = -1;
            Array.Fill(suppressedFrames, -1);
        }

        /// <summary>Starts a fresh explicit participant graph before assigning slots.</summary>
        public static void BeginExplicitPlayerDevices()
        {
            // Resets first so no earlier owner survives, then sets explicit mode so unassigned
            // slots stay empty instead of taking pads by default order.
            ResetPlayerDevices();
            explicitDeviceRouting = true;
        }

        /// <summary>Captures device routing for an exact RunScene transition.</summary>
        public static Dictionary<int, int> CapturePlayerDevices()
        {
            // Copies the pad table so later assignments do not alter the snapshot. Non-negative
            // keys keep slot→deviceId; negative keys are sentinels that cannot collide with slots:
            // -1 marks explicit routing, -2 and -3 hold the keyboard role slots, and -4 and -5
            // hold the touch device id and touch slot.
            Dictionary<int, int> saved = new Dictionary<int, int>(slotPads);
            if (explicitDeviceRouting) {
                saved[-1] = 1;
                saved[-2] = primaryKeyboardSlot;
                saved[-3] = secondaryKeyboardSlot;
                // Touch keys are written only when a touchscreen is assigned. Example: explicit
                // routing with the primary keyboard on slot 0 and pad 12 on slot 1 gives {1:12,
                // -1:1, -2:0, -3:-1}.
                if (primaryTouchDeviceId >= 0) {
                    saved[-4] = primaryTouchDeviceId;
                    saved[-5] = touchSlot;
                }
            }
            return saved;
        }

        /// <summary>Restores a captured local/touch participant graph atomically.</summary>
        public static void RestorePlayerDevices(Dictionary<int, int> saved)
        {
            if (saved != null) {
                // Every check runs before ResetPlayerDevices, so a rejected snapshot throws and
                // leaves the current routing intact.
                HashSet<int> padOwners = new HashSet<int>();
                foreach (KeyValuePair<int, int> entry in saved) {
                    // Each slot key must be 0–3, and each pad id may appear only once; negative
                    // keys skip this check.
                    if (entry.Key >= 0 && (entry.Key > 3 || !padOwners.Add(entry.Value))) {
                        throw new ArgumentException("Invalid or duplicate restored gamepad ownership.");
                    }
                }
                // Missing role keys read as -1, the same as unassigned.
                int primaryKeyboard = saved.TryGetValue(-2, out int keyboard) ? keyboard : -1;
                int secondaryKeyboard = saved.TryGetValue(-3, out int echo) ? echo : -1;
                int touchParticipant = saved.TryGetValue(-5, out int touchValue) ? touchValue : -1;
                // Rejects role slots outside -1..3, one slot holding two of the three roles
                // (primary keyboard, secondary keyboard, touch), and any role slot that also
                // appears as a gamepad key.
                if (primaryKeyboard > 3 || secondaryKeyboard > 3 || touchParticipant > 3 || primaryKeyboard < -1 ||
                    secondaryKeyboard < -1 || touchParticipant < -1 ||
                    (primaryKeyboard >= 0 && primaryKeyboard == secondaryKeyboard) ||
                    (touchParticipant >= 0 && (touchParticipant == primaryKeyboard ||
                                               touchParticipant == secondaryKeyboard)) ||
                    (primaryKeyboard >= 0 && saved.ContainsKey(primaryKeyboard)) ||
                    (secondaryKeyboard >= 0 && saved.ContainsKey(secondaryKeyboard)) ||
                    (touchParticipant >= 0 && saved.ContainsKey(touchParticipant))) {
                    throw new ArgumentException("Conflicting restored participant ownership.");
                }
            }
            ResetPlayerDevices();
            if (saved == null) {
                return;
            }
            // Without the -1 marker, only gamepad entries are restored and the keyboard and touch
            // keys are ignored, which leaves legacy routing.
            explicitDeviceRouting = saved.ContainsKey(-1);
            if (explicitDeviceRouting) {
                primaryKeyboardSlot = saved.TryGetValue(-2, out int keyboard) ? keyboard : -1;
                secondaryKeyboardSlot = saved.TryGetValue(-3, out int echo) ? echo : -1;
                primaryTouchDeviceId = saved.TryGetValue(-4, out int touchDevice) ? touchDevice : -1;
                // When a touch device is stored but no touch slot is, the primary keyboard slot
                // becomes the touch slot and its keyboard role is cleared below. Example: {-1:1,
                // -2:0, -4:7} restores touch device 7 on slot 0 with no keyboard owner.
                touchSlot = saved.TryGetValue(-5, out int touchParticipant) ? touchParticipant : primaryTouchDeviceId >= 0 ? primaryKeyboardSlot : -1;
                if (!saved.ContainsKey(-5) && primaryTouchDeviceId >= 0) {
                    primaryKeyboardSlot = -1;
                }
            }
            // Sentinel keys are negative, so this copies only slot→pad entries.
            foreach (KeyValuePair<int, int> entry in saved) {
                if (entry.Key >= 0 && entry.Key < 4) {
                    slotPads[entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>The keyboard is shared by one or both players under the compatibility selection rule.</summary>
        public static int KeyboardSlotForRole(LocalKeyboardRole role)
        {
            // Any other role value owns no slot.
            if (role != LocalKeyboardRole.Primary && role != LocalKeyboardRole.Secondary) {
                return -1;
            }
            // Legacy rule: the primary role owns slot 0 unless GamepadsOnly is set or slot 0
            // already has an explicit pad, and the secondary role owns nothing. Example: with
            // GamepadsOnly false and no pads stored, primary resolves to 0 and secondary to -1.
            return explicitDeviceRouting ? (role == LocalKeyboardRole.Primary ? primaryKeyboardSlot : secondaryKeyboardSlot) :
                role == LocalKeyboardRole.Primary && !GamepadsOnly && !slotPads.ContainsKey(0) ? 0 : -1;
        }

        /// <summary>Returns whether a player slot is owned by a keyboard role.</summary>
        public static bool IsKeyboardSlot(int slot)
        {
            // The slot >= 0 guard below matters because an unowned role returns -1 and would
            // otherwise match slot -1.
            int primarySlot = KeyboardSlotForRole(LocalKeyboardRole.Primary);
            int secondarySlot = KeyboardSlotForRole(LocalKeyboardRole.Secondary);
            return slot >= 0 && (primarySlot == slot || secondarySlot == slot);
        }

        public static int TouchSlot { get { return touchSlot; } }
        /// <summary>
        /// Needs both a matching slot and a stored device id; a negative slot never matches.
        /// </summary>
        public static bool IsTouchSlot(int slot) { return slot >= 0 && slot == touchSlot && primaryTouchDeviceId >= 0; }
        public static Touchscreen TouchscreenForSlot(int slot) {
            if (!IsTouchSlot(slot)) {
                return null;
            }
            // Looks the device up by id on every call and returns null once the touchscreen is
            // removed or disabled. Read and HasPlayerDevice treat that as no input.
            Touchscreen device = InputSystem.GetDeviceById(primaryTouchDeviceId) as Touchscreen;
            return device != null && device.added && device.enabled ? device : null;
        }
        public static void AssignTouchPrimary(int slot, Touchscreen screen) {
            // Only one touch owner is allowed. An assigned touch slot must be released before
            // another assignment; otherwise this throws before anything is released.
            if (slot < 0 || slot > 3 || screen == null || !screen.added || !screen.enabled || touchSlot >= 0) {
                throw new ArgumentException("Invalid primary touch assignment.");
            }
            // Drops any pad or keyboard role the slot held, so the slot ends up with a single
            // owner.
            ReleasePlayerDevice(slot);
            touchSlot = slot;
            primaryTouchDeviceId = screen.deviceId;
            // Touch ownership counts as an explicit assignment, which ends default-order pad
            // fallback for every slot.
            explicitDeviceRouting = true;
            touchFrame = -1;
        }
        /// <summary>Returns whether a player slot currently has an input device.</summary>
        public static bool HasPlayerDevice(int slot)
        {
            // The online predicate replaces every local check, including the slot range check.
            if (OnlineDevice != null) return OnlineDevice(slot);
            if (slot < 0 || slot > 3) return false;
            if (IsTouchSlot(slot)) return TouchscreenForSlot(slot) != null;
            // The primary keyboard slot also counts as present with only a touchscreen, because
            // Read merges touch controls into that slot.
            if (IsKeyboardSlot(slot)) return Keyboard.current != null || (slot == KeyboardSlotForRole(LocalKeyboardRole.Primary) && Touchscreen.current != null);
            return GamepadForSlot(slot) != null;
        }

        /// <summary>Assigns a keyboard role to a slot, releasing the slot's previous device.</summary>
        public static void AssignKeyboard(int slot, LocalKeyboardRole role = LocalKeyboardRole.Primary)
        {
            // Validates the arguments before any state changes.
            if (slot < 0 || slot > 3 || (role != LocalKeyboardRole.Primary && role != LocalKeyboardRole.Secondary)) {
                throw new ArgumentException("Invalid local keyboard assignment.");
            }
            int existing = KeyboardSlotForRole(role);
            // Under explicit routing, a role owned by another slot must be released first;
            // reassigning the same slot is allowed. Under legacy routing, the derived slot-0 owner
            // is not an obstacle and the new slot wins.
            if (explicitDeviceRouting && existing >= 0 && existing != slot) {
                throw new ArgumentException("Keyboard role is already owned.");
            }
            ReleasePlayerDevice(slot);
            if (role == LocalKeyboardRole.Primary) {
                primaryKeyboardSlot = slot;
                // The primary keyboard slot decides which slot receives touch controls, so touch
                // resamples.
                touchFrame = -1;
            } else {
                secondaryKeyboardSlot = slot;
            }
            // The first keyboard assignment switches to explicit routing, so from then on other
            // slots lose default-order gamepads.
            explicitDeviceRouting = true;
        }

        /// <summary>Releases any input ownership from a player slot and clears its frame suppression.</summary>
        public static void ReleasePlayerDevice(int slot)
        {
            // Checks every owner kind and tolerates slots that own nothing.
            slotPads.Remove(slot);
            if (primaryKeyboardSlot == slot) {
                primaryKeyboardSlot = -1;
            }
            if (touchSlot == slot) {
                // Releasing the touch slot also forgets the device id, so IsTouchSlot becomes
                // false for every slot.
                touchSlot = primaryTouchDeviceId = -1;
                touchFrame = -1;
            }
            if (secondaryKeyboardSlot == slot) {
                secondaryKeyboardSlot = -1;
            }
            if (slot >= 0 && slot < 4) {
                suppressedFrames[slot] = -1;
            }
        }

        /// <summary>
        /// Blanks Read for the slot during the current frame only; slots outside 0–3 are ignored.
        /// </summary>
        public static void SuppressPlayerActionsThisFrame(
            int slot)
        {
            if (slot >= 0 && slot < 4) {
                suppressedFrames[slot] = Time.frameCount;
            }
        }

        /// <summary>Legacy broad-ownership test; keyboard/duet slots reserve gamepads.</summary>
        public static Gamepad GamepadForSlot(int slot)
        {
            // Keyboard and touch slots never receive a pad, so keyboard and gamepad input cannot
            // both write to one slot in Read.
            if (slot < 0 || slot > 3 || IsKeyboardSlot(slot) || IsTouchSlot(slot)) {
                return null;
            }
            // An explicit pad is returned only while it is in Gamepad.all and both added and
            // enabled.
            if (slotPads.TryGetValue(slot, out int deviceId)) {
                foreach (Gamepad g in Gamepad.all) {
                    if (g.deviceId == deviceId && g.added && g.enabled) {
                        return g;
                    }
                }
            }
            // A custom roster assigns only named participants. Once an explicit
            // slot is vacated, later roster players must never consume a real
            // controller by default index.
            if (slotPads.ContainsKey(slot) || explicitDeviceRouting) {
                return null;
            }
            // Legacy default order: with the keyboard on slot 0, pads start at slot 1 (slot 2
            // takes Gamepad.all[1]); with GamepadsOnly, slot 0 takes Gamepad.all[0]. Indexes
            // outside the list give null.
            int index = GamepadsOnly ? slot : slot - 1;
            Gamepad fallback = index < 0 || index >= Gamepad.all.Count
                ? null : Gamepad.all[index];
            return fallback != null && fallback.added && fallback.enabled
                ? fallback : null;
        }

        /// <summary>Assigns a gamepad to a slot, rejecting a pad already owned by another slot.</summary>
        public static void AssignGamepad(int slot, Gamepad pad)
        {
            if (slot < 0 || slot > 3 || pad == null) {
                throw new ArgumentException("Invalid local device assignment.");
            }
            // Checks other slots only, so assigning a pad to the slot that already holds it
            // passes.
            foreach (KeyValuePair<int, int> pair in slotPads) {
                if (pair.Value == pad.deviceId && pair.Key != slot) {
                    throw new ArgumentException("Gamepad is already owned.");
                }
            }
            ReleasePlayerDevice(slot);
            slotPads[slot] = pad.deviceId;
        }

        /// <summary>Persisted touch-control mode; out-of-range stored values read as Auto.</summary>
        public static TouchControlMode TouchMode
        {
            get
            {
                // A missing key reads as 0. Any stored value outside 0..2 reads as Auto instead of
                // being cast to an undefined enum value.
                int value = PlayerPrefs.GetInt(TouchModePreference, 0);
                return value < 0 || value > 2 ? TouchControlMode.Auto : (TouchControlMode)value;
            }
            set
            {
                // Out-of-range values are rejected rather than clamped.
                if (value < TouchControlMode.Auto || value > TouchControlMode.Off) {
                    throw new ArgumentOutOfRangeException("value");
                }
                PlayerPrefs.SetInt(TouchModePreference, (int)value);
                PlayerPrefs.Save();
                SyvotixSettingsSnapshot.NotifyLocalCommit();
                touchFrame = -1;
            }
        }

        /// <summary>
        /// Latched to true the first time a touch is seen pressed; nothing in this class clears it.
        /// </summary>
        private static bool observedTouchPress;
        /// <summary>
        /// Pause pulse from the Pause area, valid only for the frame that was sampled.
        /// </summary>
        private static bool touchPause;
        /// <summary>
        /// Stick vectors from the last sample, with y pointing up and magnitude 0..1 after the dead
        /// zone.
        /// </summary>
        private static Vector2 touchMove;
        private static Vector2 touchAim;
        /// <summary>
        /// True while a finger owns the aim stick, even when that finger sits in the dead zone.
        /// </summary>
        private static bool touchAimActive;
        private static Rect sampledTouchSafeArea;
        private static Vector2Int sampledTouchScreen;

        private static bool TouchUiRequested
        {
            get
            {
                // Asks once without scanning touches, so an already granted request skips the
                // scan.
                if (TouchPreference060.Requested((int)TouchMode, ForceTouchControls,
                    Application.platform == RuntimePlatform.WebGLPlayer, Application.isMobilePlatform,
                    observedTouchPress)) {
                    return true;
                }
                // Uses the assigned touchscreen when there is one, otherwise the current one.
                Touchscreen primary = primaryTouchDeviceId >= 0 ? TouchscreenForSlot(touchSlot) : Touchscreen.current;
                if (primary != null) {
                    foreach (var touch in primary.touches) {
                        if (touch.press.isPressed) {
                            observedTouchPress = true;
                            break;
                        }
                    }
                }
                // Asks again, now that a fresh press may have set the latch.
                return TouchPreference060.Requested((int)TouchMode, ForceTouchControls,
                    Application.platform == RuntimePlatform.WebGLPlayer, Application.isMobilePlatform,
                    observedTouchPress);
            }
        }

        /// <summary>True when a usable touchscreen exists and touch controls are requested.</summary>
        public static bool TouchJoinAvailable
        {
            // Checks Touchscreen.current rather than an assigned device, and tests that TouchMode
            // is not Off before TouchUiRequested runs, since that call may latch
            // observedTouchPress.
            get { return Touchscreen.current != null && Touchscreen.current.added &&
                    Touchscreen.current.enabled && TouchMode != TouchControlMode.Off && TouchUiRequested; }
        }

        public static bool ShowTouchControls
        {
            get
            {
                // Under explicit routing, controls appear only when a touch slot or primary
                // keyboard slot exists, because touch merges into one of them. Legacy routing
                // hides them under GamepadsOnly, and Off always hides them.
                if ((explicitDeviceRouting ? touchSlot < 0 && KeyboardSlotForRole(LocalKeyboardRole.Primary) < 0 : GamepadsOnly) || TouchMode == TouchControlMode.Off) {
                    return false;
                }
                // An assigned touchscreen that has gone away hides the controls rather than
                // falling back to another screen.
                if (primaryTouchDeviceId >= 0 && TouchscreenForSlot(touchSlot) == null) {
                    return false;
                }
                return TouchUiRequested;
            }
        }

        public static int LocalPlayerCapacity
        {
            get
            {
                // Online sessions always report four slots.
                if (OnlineDevice != null) return 4;
                int gamepads = Gamepad.all.Count;
                // Explicit routing counts two keyboard roles when a keyboard exists, one slot for
                // a lone touchscreen, and otherwise zero; legacy routing counts one keyboard
                // unless GamepadsOnly. Example: explicit routing with a keyboard and three pads
                // gives 5, clamped to 4; no devices at all clamps up to 1.
                int keyboards = explicitDeviceRouting ? (Keyboard.current == null ? (Touchscreen.current == null ? 0 : 1) : 2) : (GamepadsOnly ? 0 : 1);
                return Mathf.Clamp(gamepads + keyboards, 1, 4);
            }
        }

        /// <summary>
        /// Live areas from MvpTouchLayout; PauseButton reads index 11, so the array must hold at
        /// least twelve rects.
        /// </summary>
        private static Rect[] Buttons => MvpTouchLayout.Areas;

        internal static Rect[] DefaultTouchAreas
        {
            get {
                // Builds a fresh array on each call, so callers can edit it without touching the
                // defaults. Index 11 is Pause, in the top-right corner.
                Rect[] areas = new Rect[12];
                Array.Copy(DefaultButtons, areas, 11);
                areas[11] = new Rect(.9f, .02f, .08f, .08f);
                return areas;
            }
        }

        /// <summary>Releases live touch mappings when a new safe-area layout is supplied.</summary>
        public static void InvalidateTouchLayout()
        {
            // Clears the map, then marks every currently pressed finger -1, so fingers held
            // through a layout change activate nothing until lifted. The reset fields and
            // touchFrame make the next sample rebuild stick and button state.
            touchOwners.Clear(); Touchscreen primary = primaryTouchDeviceId >= 0 ? TouchscreenForSlot(touchSlot) : Touchscreen.current;
            if (primary != null) {
                foreach (var oldTouch in primary.touches) {
                    if (oldTouch.press.isPressed) {
                        touchOwners[oldTouch.touchId.ReadValue()] = -1;
                    }
                }
            }
            touchMove = touchAim = Vector2.zero;
            touchAimActive = false;
            touchFrame = -1;
        }
        private static Rect PauseButton => Buttons[11];

        /// <summary>Reads one slot's input from the online provider, its keyboard/touch controls or its gamepad.</summary>
        public static HeroInput Read(int index)
        {
            // The online read skips the range check, suppression, keyboard, touch and gamepad
            // paths.
            if (OnlineRead != null) {
                return OnlineRead(index);
            }
            HeroInput input = default;
            // An out-of-range or suppressed slot gets default input, with every field zero or
            // false.
            if (index < 0 || index >= 4 || suppressedFrames[index] == Time.frameCount) {
                return input;
            }
            // A touch slot whose device has disappeared gets neutral input.
            if (IsTouchSlot(index) && TouchscreenForSlot(index) == null) {
                return input;
            }
            if (IsKeyboardSlot(index) || IsTouchSlot(index)) {
                // A touch slot counts as primary so it receives the touch merge below. It owns no
                // keyboard role, so the keyboard block is skipped for it.
                bool primaryKeyboard = IsTouchSlot(index) || index == KeyboardSlotForRole(LocalKeyboardRole.Primary);
                if (!IsTouchSlot(index)) {
                    // Bindings are read through the shared EditingRole. It is switched to this
                    // slot's role and restored in finally, so an exception cannot leave it
                    // pointing at the wrong role.
                    var originalRole = MvpKeyboardBindings.EditingRole;
                    MvpKeyboardBindings.EditingRole = primaryKeyboard ? LocalKeyboardRole.Primary : LocalKeyboardRole.Secondary;
                    try {
                        // Right minus left, so holding both gives 0.
                        input.Move = (MvpKeyboardBindings.Held(MvpInputAction.Right) ? 1 : 0) -
                            (MvpKeyboardBindings.Held(MvpInputAction.Left) ? 1 : 0);
                        input.JumpPressed = MvpKeyboardBindings.Pressed(MvpInputAction.Jump);
                        input.JumpHeld = MvpKeyboardBindings.Held(MvpInputAction.Jump);
                        input.FireHeld = MvpKeyboardBindings.Held(MvpInputAction.Fire);
                        input.SecondaryFireHeld = MvpKeyboardBindings.Held(MvpInputAction.SecondaryFire);
                        input.DropPressed = MvpKeyboardBindings.Pressed(MvpInputAction.Drop);
                        input.SuperPressed = MvpKeyboardBindings.Pressed(MvpInputAction.Super);
                        input.MeleePressed = MvpKeyboardBindings.Pressed(MvpInputAction.Melee);
                        input.InteractPressed = MvpKeyboardBindings.Pressed(MvpInputAction.Interact);
                        input.BuildPressed = MvpKeyboardBindings.Pressed(MvpInputAction.Build);
                        // Mouse aim applies only outside classic bindings and when a mouse exists;
                        // the position is in screen pixels.
                        input.MouseAim = !MvpKeyboardBindings.IsClassic && Mouse.current != null;
                        if (input.MouseAim) input.PointerPosition = Mouse.current.position.ReadValue();
                        input.AimUp = MvpKeyboardBindings.Held(MvpInputAction.AimUp);
                        input.PausePressed = MvpKeyboardBindings.Pressed(MvpInputAction.Pause);
                    } finally {
                        MvpKeyboardBindings.EditingRole = originalRole;
                    }
                }
                // Touch merges only into the touch slot, or into the primary keyboard slot when no
                // touch slot is assigned, so a secondary keyboard player never receives touch
                // input.
                if (primaryKeyboard && (IsTouchSlot(index) || touchSlot < 0)) {
                    SampleTouch();
                    // A finger that owns a stick or button (any owner other than -1) turns mouse
                    // aim off, so touch aim takes over.
                    foreach (int owner in touchOwners.Values) {
                        if (owner != -1) { input.MouseAim = false; break; }
                    }
                    // Keyboard and stick movement are added, then clamped. Example: keyboard right
                    // (1) plus a stick at 0.4 still gives 1.
                    input.Move = Mathf.Clamp(input.Move + touchMove.x, -1f, 1f);
                    // Button indexes follow Labels: 2 jump, 3 fire, 4 super, 5 use (interact), 6
                    // melee, 7 secondary, 8 drop, 10 build. OR-ing lets keyboard and touch both
                    // trigger an action.
                    input.JumpPressed |= Pressed[2];
                    input.JumpHeld |= Held[2];
                    input.FireHeld |= Held[3];
                    input.SuperPressed |= Pressed[4];
                    input.InteractPressed |= Pressed[5];
                    input.MeleePressed |= Pressed[6];
                    input.SecondaryFireHeld |= Held[7];
                    input.DropPressed |= Pressed[8];
                    // With the aim stick owned, direction comes from the stick (zero inside its
                    // dead zone), and AimUp is derived from its y.
                    if (touchAimActive) {
                        input.AimDirection = touchAim.sqrMagnitude > 0f ? FreeAim.Normalize(touchAim) : Vector2.zero;
                        input.AimUp = input.AimDirection.y > 0f;
                    } else {
                        // Otherwise aim comes from AimUp and movement with a 0.15 dead zone.
                        // Example: Move 0.1 without AimUp gives no aim.
                        input.AimDirection = !input.AimUp && Mathf.Abs(input.Move) < .15f
                            ? Vector2.zero : FiveWayAim.Resolve(input.AimUp, input.Move, 0);
                    }
                    input.PausePressed |= touchPause;
                    input.BuildPressed |= Pressed[10];
                } else {
                    // Keyboard slots that receive no touch use the same five-way aim.
                    input.AimDirection = !input.AimUp && Mathf.Abs(input.Move) < .15f
                        ? Vector2.zero : FiveWayAim.Resolve(input.AimUp, input.Move, 0);
                }
            }

            // Keyboard and touch slots get null here, so this block fills only gamepad slots, and
            // it assigns fields rather than OR-ing them.
            Gamepad gamepad = GamepadForSlot(index);
            if (gamepad != null) {
                Gamepad active = gamepad;
                input.Move = Mathf.Clamp(
                    MvpGamepadBindings.Strength(active, MvpInputAction.Right) -
                    MvpGamepadBindings.Strength(active, MvpInputAction.Left), -1f, 1f);
                // The d-pad is used only when the analog bindings give less than 0.15 and the
                // binding table allows the fallback.
                if (Mathf.Abs(input.Move) < .15f && MvpGamepadBindings.DpadFallback(active)) {
                    input.Move = active.dpad.x.ReadValue();
                }
                input.JumpPressed = MvpGamepadBindings.Pressed(active, MvpInputAction.Jump);
                input.JumpHeld = MvpGamepadBindings.Held(active, MvpInputAction.Jump);
                input.FireHeld = MvpGamepadBindings.Held(active, MvpInputAction.Fire);
                input.SecondaryFireHeld = MvpGamepadBindings.Held(active, MvpInputAction.SecondaryFire);
                input.DropPressed = MvpGamepadBindings.Pressed(active, MvpInputAction.Drop);
                input.SuperPressed = MvpGamepadBindings.Pressed(active, MvpInputAction.Super);
                input.MeleePressed = MvpGamepadBindings.Pressed(active, MvpInputAction.Melee);
                input.InteractPressed = MvpGamepadBindings.Pressed(active, MvpInputAction.Interact);
                input.BuildPressed = MvpGamepadBindings.Pressed(active, MvpInputAction.Build);
                input.PausePressed = MvpGamepadBindings.Pressed(active, MvpInputAction.Pause);
                Vector2 stick = active.rightStick.ReadValue();
                // Comparing squared length with 0.15² applies the dead zone without a square root.
                input.AimDirection = stick.sqrMagnitude > .15f * .15f ? FreeAim.Normalize(stick) : Vector2.zero;
                input.AimUp = MvpGamepadBindings.Held(active, MvpInputAction.AimUp) ||
                    input.AimDirection.y > 0f;
                // Aim-up held with a centered stick resolves to a five-way upward direction using
                // the current movement.
                if (input.AimDirection == Vector2.zero && input.AimUp) {
                    input.AimDirection = FiveWayAim.Resolve(true, input.Move, 0);
                }
            }
            return input;
        }

        private static HeroInput ReadDuetKeyboard(bool primary)
        {
            Keyboard keyboard = Keyboard.current; HeroInput input = default;
            input.Move = (primary ? keyboard.dKey : keyboard.rightArrowKey).isPressed ? 1 : 0;
            input.Move -= (primary ? keyboard.aKey : keyboard.leftArrowKey).isPressed ? 1 : 0;
            input.AimUp = primary ? keyboard.wKey.isPressed : keyboard.upArrowKey.isPressed;
            input.JumpPressed = primary ? keyboard.spaceKey.wasPressedThisFrame : keyboard.rightShiftKey.wasPressedThisFrame;
            input.JumpHeld = primary ? keyboard.spaceKey.isPressed : keyboard.rightShiftKey.isPressed;
            input.FireHeld = primary ? keyboard.fKey.isPressed : keyboard.jKey.isPressed;
            input.SuperPressed = primary ? keyboard.gKey.wasPressedThisFrame : keyboard.kKey.wasPressedThisFrame;
            input.MeleePressed = primary ? keyboard.hKey.wasPressedThisFrame : keyboard.lKey.wasPressedThisFrame;
            input.InteractPressed = primary ? keyboard.eKey.wasPressedThisFrame : keyboard.oKey.wasPressedThisFrame;
            input.SecondaryFireHeld = primary ? keyboard.qKey.isPressed : keyboard.uKey.isPressed;
            input.DropPressed = primary ? keyboard.rKey.wasPressedThisFrame : keyboard.pKey.wasPressedThisFrame;
            input.BuildPressed = primary ? keyboard.tKey.wasPressedThisFrame : keyboard.iKey.wasPressedThisFrame;
            input.PausePressed = primary ? keyboard.escapeKey.wasPressedThisFrame : keyboard.backspaceKey.wasPressedThisFrame;
            input.MouseAim = primary && !MvpKeyboardBindings.IsClassic && Mouse.current != null;
            if (input.MouseAim) {
                input.PointerPosition = Mouse.current.position.ReadValue();
                // Mouse buttons are OR-ed into fire (left) and super (right).
                input.FireHeld |= Mouse.current.leftButton.isPressed;
                input.SuperPressed |= Mouse.current.rightButton.wasPressedThisFrame;
            }
            input.AimDirection = !input.AimUp && Mathf.Abs(input.Move) < .15f
                ? Vector2.zero : FiveWayAim.Resolve(input.AimUp, input.Move, 0);
            return input;
        }

        // Samples the primary touchscreen once per frame; each finger keeps the
        // stick or button it first pressed until it is released.
        private static void SampleTouch()
        {
            // This guard makes repeated calls in one frame, from Read per slot and from
            // DrawTouchControls per GUI event, reuse a single sample.
            if (touchFrame == Time.frameCount) {
                return;
            }
            touchFrame = Time.frameCount;
            // Outputs are cleared first, so every early return leaves neutral touch input.
            touchPause = false;
            touchMove = touchAim = Vector2.zero;
            touchAimActive = false;
            for (int i = 0; i < Held.Length; i++) {
                Held[i] = false;
                Pressed[i] = false;
            }
            // Hidden controls drop all finger ownership.
            if (!ShowTouchControls) {
                touchOwners.Clear();
                return;
            }

            Touchscreen primaryScreen = primaryTouchDeviceId >= 0 ? TouchscreenForSlot(touchSlot) : Touchscreen.current;
            // Without a screen or with a zero-sized screen, nothing can be mapped.
            if (primaryScreen == null || Screen.width <= 0 || Screen.height <= 0) {
                touchOwners.Clear();
                return;
            }

            Vector2Int screen = new Vector2Int(Screen.width, Screen.height);
            Rect safeArea = TouchSafeGuiArea;
            // A new device, resolution or safe area moves the control rects, so the old owners no
            // longer fit.
            if (sampledTouchDevice != primaryScreen.deviceId || sampledTouchScreen != screen || sampledTouchSafeArea != safeArea) {
                // Only on the same device that was sampled before with owners present are current
                // presses marked -1, so they cannot land on controls that moved. A different
                // device simply clears the map; its already pressed touches are not new presses,
                // so they get -1 below anyway.
                bool deviceReplaced = sampledTouchDevice == primaryScreen.deviceId && sampledTouchScreen.x > 0 && touchOwners.Count > 0;
                touchOwners.Clear();
                if (deviceReplaced) {
                    foreach (var oldTouch in primaryScreen.touches) {
                        if (oldTouch.press.isPressed) {
                            touchOwners[oldTouch.touchId.ReadValue()] = -1;
                        }
                    }
                }
                sampledTouchDevice = primaryScreen.deviceId;
                sampledTouchScreen = screen;
                sampledTouchSafeArea = safeArea;
            }

            // The layout is captured once, so every touch in this sample uses the same rects.
            MvpTouchLayoutState layout = MvpTouchLayout.CaptureLayout();
            touchLive.Clear();
            foreach (var raw in primaryScreen.touches) {
                int id = raw.touchId.ReadValue();
                // A released touch frees its owner.
                if (!raw.press.isPressed) {
                    touchOwners.Remove(id); continue;
                }
                touchLive.Add(id);
                Vector2 position = raw.position.ReadValue();
                // Input System positions use a bottom-left origin; flipping y matches the top-left
                // GUI rects.
                position.y = Screen.height - position.y;
                if (!touchOwners.TryGetValue(id, out int owner)) {
                    owner = -1;
                    // Only a finger that went down this frame can claim a control. Each stick
                    // accepts at most one finger and sticks are checked before buttons, so a stick
                    // overlapping a button wins.
                    if (raw.press.wasPressedThisFrame) {
                        if (TouchStickContains(position, TouchGuiRect(layout.moveStick)) && !touchOwners.ContainsValue(-2)) {
                            owner = -2;
                        } else if (TouchStickContains(position, TouchGuiRect(layout.aimStick)) && !touchOwners.ContainsValue(-3)) {
                            owner = -3;
                        } else {
                            // Buttons are tried in index order from 2 to 11, and the first active
                            // area containing the point wins; index 11 is Pause.
                            for (int b = 2; b < 12; b++) {
                                if (MvpTouchLayout.IsButtonActive(b) && TouchGuiRect(layout.areas[b]).Contains(position)) {
                                    owner = b;
                                    break;
                                }
                            }
                        }
                    }
                    // The owner is stored even when it is -1, so a finger that missed cannot claim
                    // a control by sliding onto it later.
                    touchOwners[id] = owner;
                }
                if (owner == -2) {
                    touchMove = TouchStickVector(position, TouchGuiRect(layout.moveStick));
                } else if (owner == -3) {
                    touchAim = TouchStickVector(position, TouchGuiRect(layout.aimStick));
                    touchAimActive = true;
                } else if (owner >= 0 && TouchGuiRect(layout.areas[owner]).Contains(position)) {
                    if (owner == 11) {
                        // Pause only ever produces a pulse, never a held state.
                        touchPause |= raw.press.wasPressedThisFrame;
                    } else {
                        // Held state is continuous; press pulses come only from a proven press transition.
                        Held[owner] = true;
                        Pressed[owner] |= raw.press.wasPressedThisFrame;
                    }
                }
            }
            // Ids absent from the current touch list are collected first and removed afterwards,
            // so the dictionary is not modified while being enumerated.
            var stale = new List<int>();
            foreach (int id in touchOwners.Keys) if (!touchLive.Contains(id)) stale.Add(id);
            foreach (int id in stale) touchOwners.Remove(id);
        }

        // True when the point lies inside the circle inscribed in the area.
        private static bool TouchStickContains(Vector2 point, Rect area)
        {
            // Compares squared distances. Example: a 200×160 area gives a circle of radius 80
            // around its center.
            return (point - area.center).sqrMagnitude <=
                Mathf.Pow(Mathf.Min(area.width, area.height) * .5f, 2f);
        }

        // Stick deflection with a 0.15 dead zone, rescaled to a 0..1 magnitude.
        private static Vector2 TouchStickVector(Vector2 point, Rect area)
        {
            // The floor of 1 prevents division by zero when the rect has collapsed.
            float radius = Mathf.Max(1f, Mathf.Min(area.width, area.height) * .5f);
            Vector2 value = (point - area.center) / radius;
            value.y = -value.y; // convert GUI down-positive to action/game aim-up-positive.
            float magnitude = value.magnitude;
            if (magnitude <= .15f) {
                return Vector2.zero;
            }
            // Rescales past the dead zone. With radius 100, a point 50 px right of center gives
            // raw 0.5, then (0.5−0.15)/0.85 ≈ 0.41, so (0.41, 0). At 85 px the result is 0.82, and
            // beyond the radius it clamps to 1.
            return value / magnitude * Mathf.Clamp01((magnitude - .15f) / .85f);
        }

        public static float TouchGameplayTop {
            get {
                MvpTouchLayoutState layout = MvpTouchLayout.CaptureLayout();
                // The smallest GUI y is the top edge of the highest control. The loop stops at
                // index 10, so Pause is excluded.
                float top = Mathf.Min(TouchGuiRect(layout.moveStick).y, TouchGuiRect(layout.aimStick).y);
                for (int control = 2; control < 11; control++) {
                    if (MvpTouchLayout.IsButtonActive(control)) {
                        top = Mathf.Min(top, TouchGuiRect(layout.areas[control]).y);
                    }
                }
                return top;
            }
        }

        /// <summary>
        /// Textures built lazily and shared by every stick draw.
        /// </summary>
        private static Texture2D touchCircle;
        private static Texture2D touchKnob;

        private static Texture2D TouchDisc(int size, bool ring)
        {
            Texture2D texture = new Texture2D(size, size, TextureFormat.RGBA32, false) {
                filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp
            };
            var pixels = new Color32[size * size];
            // Radius is inset one pixel from the edge. For size 64 the radius is 31: a ring keeps
            // alpha 180 in the 2 px band from 29 to 31 and alpha 30 inside, while a plain disc is
            // alpha 180 throughout.
            float radius = size * .5f - 1f;
            for (int y = 0; y < size; y++) {
                for (int x = 0; x < size; x++) {
                    float distance = new Vector2(x + .5f - size * .5f, y + .5f - size * .5f).magnitude;
                    bool inside = distance <= radius;
                    pixels[y * size + x] = inside
                        ? new Color32(255, 255, 255, (byte)(ring && distance < radius - 2f ? 30 : 180))
                        : new Color32(0, 0, 0, 0);
                }
            }
            texture.SetPixels32(pixels);
            // Uploads the pixels without generating mipmaps and keeps the texture readable.
            texture.Apply(false, false);
            return texture;
        }

        private static void DrawTouchStick(Rect area, Vector2 value, string label)
        {
            // Unity's bool check on objects is also false for destroyed textures, so they are
            // rebuilt after destruction.
            if (!touchCircle) {
                touchCircle = TouchDisc(64, true);
            }
            if (!touchKnob) {
                touchKnob = TouchDisc(24, false);
            }
            float side = Mathf.Min(area.width, area.height);
            Vector2 center = area.center;
            GUI.DrawTexture(new Rect(center.x - side * .5f, center.y - side * .5f, side, side), touchCircle);
            // y is negated back to GUI down-positive. At full deflection the knob center sits 0.32
            // × side from the stick center.
            Vector2 offset = new Vector2(value.x, -value.y) * side * .32f;
            float knob = side * .30f;
            GUI.DrawTexture(new Rect(center.x + offset.x - knob * .5f, center.y + offset.y - knob * .5f, knob, knob), touchKnob);
            // The caption sits in the lower quarter of the stick square.
            GUI.Label(new Rect(center.x - side * .5f, center.y + side * .25f, side, 24f), label,
                new GUIStyle(GUI.skin.label) { alignment = TextAnchor.MiddleCenter, fontSize = 11 });
        }

        /// <summary>Draws both sticks, the active action areas and Pause as translucent IMGUI overlays.</summary>
        public static void DrawTouchControls()
        {
            if (!ShowTouchControls) {
                return;
            }
            // Sampling here makes the highlights match the current frame, and it shares the
            // per-frame cache with Read.
            SampleTouch();
            MvpTouchLayoutState layout = MvpTouchLayout.CaptureLayout();
            Color old = GUI.color;
            try {
                DrawTouchStick(TouchGuiRect(layout.moveStick), touchMove, "MOVE");
                DrawTouchStick(TouchGuiRect(layout.aimStick), touchAim, "AIM");
                // Draws buttons 2 through 10, skipping inactive ones; held buttons are tinted
                // green.
                for (int i = 2; i < Held.Length; i++) {
                    if (!MvpTouchLayout.IsButtonActive(i)) {
                        continue;
                    }
                    GUI.color = Held[i] ? new Color(.5f, 1f, .8f, .85f) : new Color(1f, 1f, 1f, .6f);
                    GUI.Box(TouchGuiRect(layout.areas[i]), Labels[i]);
                }
                // Pause is drawn with the caller's color; the finally block also restores that
                // color if drawing throws.
                GUI.color = old;
                GUI.Box(TouchGuiRect(layout.areas[11]), "PAUSE");
            } finally {
                GUI.color = old;
            }
        }

        /// <summary>Safe-area bounds in GUI pixel coordinates; falls back to the full screen when the safe area is empty.</summary>
        public static Rect TouchSafeGuiArea {
            get {
                // Screen.safeArea uses a bottom-left origin; an empty area falls back to the full
                // screen.
                Rect safe = Screen.safeArea;
                if (safe.width <= 0 || safe.height <= 0) {
                    safe = new Rect(0, 0, Screen.width, Screen.height);
                }
                // Converts to a top-left origin. Example: screen height 1000 with a safe area at y
                // 50 and height 900 has yMax 950, so GUI y = 50.
                return new Rect(safe.x, Screen.height - safe.yMax, safe.width, safe.height);
            }
        }

        /// <summary>Maps a normalized 0..1 rect into the touch safe area, returning pixel GUI coordinates.</summary>
        public static Rect TouchGuiRect(Rect normalized)
        {
            // Example: with a safe area of (0, 50, 2000, 900), the rect (0.25, 0.76, 0.065, 0.22)
            // maps to (500, 734, 130, 198).
            Rect area = TouchSafeGuiArea;
            return new Rect(area.x + normalized.x * area.width,
                            area.y + normalized.y * area.height,
                            normalized.width * area.width,
                            normalized.height * area.height);
        }

        private static Rect ToSafeGuiRect(Rect normalized) { return TouchGuiRect(normalized); }
    }
}
