/*
 * Keeps the touch layout: twelve button areas plus move-stick and aim-stick rectangles, all in
 * screen fractions, cached in memory and stored in PlayerPrefs as JSON. Ensure loads the layout
 * once and falls back to the defaults, and readers get a copy. Version 1 data, which held only the
 * areas, is migrated by fitting stick positions around those areas. Saves validate the whole
 * layout, persist it, and only then replace the cache and tell MvpInput to drop its copy.
 */
using UnityEngine;

namespace Syvotix
{
    public static class MvpTouchLayout
    {
        public const string PreferenceKey = "Syvotix.Controls.TouchAreas.v1";
        static MvpTouchLayoutState layout;

        /// <summary>
        /// Indices 0, 1 and 9 are not buttons here, so ValidateLayout lets those areas overlap
        /// anything.
        /// </summary>
        public static bool IsButtonActive(int index) { return index >= 2 && index < 12 && index != 9; }
        public static Rect[] Areas { get { return CaptureLayout().areas; } }

        public static MvpTouchLayoutState CaptureDefaults() {
            MvpTouchLayoutState state = new MvpTouchLayoutState();
            state.areas = new[] { new Rect(.01f,.01f,.03f,.03f), new Rect(.05f,.01f,.03f,.03f), new Rect(.84f,.82f,.065f,.11f), new Rect(.84f,.68f,.065f,.11f), new Rect(.92f,.71f,.065f,.11f), new Rect(.24f,.68f,.085f,.12f), new Rect(.92f,.85f,.065f,.11f), new Rect(.72f,.56f,.075f,.11f), new Rect(.34f,.83f,.075f,.12f), new Rect(.09f,.01f,.03f,.03f), new Rect(.24f,.83f,.085f,.12f), new Rect(.90f,.02f,.08f,.08f) };
            state.moveStick = new Rect(.03f,.70f,.20f,.26f); state.aimStick = new Rect(.62f,.70f,.20f,.26f);
            return state;
        }

        /// <summary>
        /// Cloning the areas array stops a caller's edits from reaching the cache. Rect is a value
        /// type, so the stick fields copy by assignment.
        /// </summary>
        static MvpTouchLayoutState Copy(MvpTouchLayoutState value) { return new MvpTouchLayoutState { version = value.version, areas = (Rect[])value.areas.Clone(), moveStick = value.moveStick, aimStick = value.aimStick }; }
        static void Ensure() { if (layout != null) return; layout = CaptureDefaults(); MvpTouchLayoutState saved; if (TryDecodeLayout(PlayerPrefs.GetString(PreferenceKey, ""), out saved)) layout = saved; }
        public static MvpTouchLayoutState CaptureLayout() { Ensure(); return Copy(layout); }

        static bool Finite(float f) { return !float.IsNaN(f) && !float.IsInfinity(f); }
        /// <summary>
        /// Each rect must lie within 0..1, with sides from 0.03 to 0.5. For example,
        /// (.90,.02,.08,.08) ends at .98 and passes.
        /// </summary>
        static bool ValidRect(Rect r) { return Finite(r.x) && Finite(r.y) && Finite(r.width) && Finite(r.height) && r.x >= 0f && r.y >= 0f && r.width >= 0.03f && r.height >= 0.03f && r.width <= 0.5f && r.height <= 0.5f && r.xMax <= 1f && r.yMax <= 1f; }
        public static bool Valid(Rect[] value) { return value != null && value.Length == 12 && System.Linq.Enumerable.All(value, ValidRect); }
        public static bool ValidateLayout(MvpTouchLayoutState value) {
            if (value == null || value.version != 2 || !Valid(value.areas) || !ValidRect(value.moveStick) || !ValidRect(value.aimStick) || value.moveStick.Overlaps(value.aimStick)) return false;
            // Each active button must clear both sticks and every earlier active button, which
            // checks each pair once.
            for (int a=0;a<12;a++) { if (!IsButtonActive(a)) continue; if (value.areas[a].Overlaps(value.moveStick)||value.areas[a].Overlaps(value.aimStick)) return false; for (int b=0;b<a;b++) if (IsButtonActive(b)&&value.areas[a].Overlaps(value.areas[b])) return false; }
            return true;
        }
        /// <summary>
        /// If the legacy areas validate with the default sticks, that layout is kept. Otherwise
        /// shorter sticks are tried, six positions each with the move stick on the left and the aim
        /// stick on the right. The first of the 36 pairs that validates is returned. If none does,
        /// the defaults are returned and the legacy areas are dropped.
        /// </summary>
        public static MvpTouchLayoutState FromLegacy(Rect[] value) { if (!Valid(value)) throw new System.ArgumentException("Twelve bounded legacy touch areas required."); MvpTouchLayoutState state = CaptureDefaults(); state.areas = (Rect[])value.Clone(); if (ValidateLayout(state)) return state; float[] ys = { .44f, .24f, .04f }, xs = { .03f, .25f }, xs2 = { .76f, .54f }; foreach (float y in ys) foreach (float x in xs) { state.moveStick = new Rect(x,y,.20f,.18f); foreach (float y2 in ys) foreach (float x2 in xs2) { state.aimStick = new Rect(x2,y2,.20f,.18f); if (ValidateLayout(state)) return state; } } return CaptureDefaults(); }
        public static bool TryDecodeLayout(string raw, out MvpTouchLayoutState value) {
            value = null; if (string.IsNullOrEmpty(raw) || raw.Length > 65536) return false;
            try { Saved saved = JsonUtility.FromJson<Saved>(raw); if (saved == null) return false;
                if (saved.version == 1) { if (!Valid(saved.areas)) return false; value = FromLegacy(saved.areas); return true; }
                // Any version other than 1 must pass ValidateLayout, which accepts only version 2.
                MvpTouchLayoutState state = new MvpTouchLayoutState { version = saved.version, areas = saved.areas, moveStick = saved.moveStick, aimStick = saved.aimStick }; if (!ValidateLayout(state)) return false; value = state; return true;
            } catch (System.ArgumentException) { return false; }
        }
        public static bool TrySaveLayout(MvpTouchLayoutState value) {
            // The previous value and whether the key existed are recorded, so a failed write can
            // be undone exactly.
            if (!ValidateLayout(value)) return false; MvpTouchLayoutState next = Copy(value); bool had = PlayerPrefs.HasKey(PreferenceKey); string previous = PlayerPrefs.GetString(PreferenceKey, "");
            try { PlayerPrefs.SetString(PreferenceKey, JsonUtility.ToJson(next)); PlayerPrefs.Save(); } catch (PlayerPrefsException) { if (had) PlayerPrefs.SetString(PreferenceKey, previous); else PlayerPrefs.DeleteKey(PreferenceKey); return false; }
            layout = next; MvpInput.InvalidateTouchLayout(); SyvotixSettingsSnapshot.NotifyLocalCommit(); return true;
        }
        /// <summary>
        /// Edits one area on a copy and saves the whole layout, so a change that overlaps a stick
        /// or another active button is refused.
        /// </summary>
        public static bool Set(int index, Rect value) { if (index < 0 || index >= 12) return false; MvpTouchLayoutState state = CaptureLayout(); state.areas[index] = value; return TrySaveLayout(state); }
        public static void Reset() { TrySaveLayout(CaptureDefaults()); }
        /// <summary>
        /// Clears the cache, so the next read reloads from PlayerPrefs.
        /// </summary>
        public static void Invalidate() { layout = null; MvpInput.InvalidateTouchLayout(); }
        [System.Serializable]
        sealed class Saved { public int version; public Rect[] areas; public Rect moveStick; public Rect aimStick; }
    }
}
