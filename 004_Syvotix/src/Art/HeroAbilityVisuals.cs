/*
 * Builds small pixel-art sprites from character maps and caches them, then uses them for
 * short-lived ability effects and for a burning fuse shown on explosive barrels.
 * NativeSuperPixels.Get turns a named map into a point-filtered texture and sprite on first use
 * and returns the cached sprite after that. HeroAbilityCue spawns a child object that bobs or
 * circles around a stored origin, flickers its tint, and destroys itself when its time runs out.
 * HeroFuseDisplay sits on a barrel, reads the barrel's remaining fuse each late update, and
 * shrinks a fuse bar in sixteenth steps. RestorePresentation rebuilds that state for a restored
 * barrel.
 */
using System.Collections.Generic;
using Syvotix.World;
using UnityEngine;

namespace Syvotix.Art
{
    /// <summary>
    /// Sprites are keyed by the kind string. Each map letter selects a fixed colour, and '.' leaves
    /// the pixel transparent.
    /// </summary>
    public static class NativeSuperPixels
    {
        /// <summary>
        /// Shared by all callers. Entries are only added here, so each kind builds its texture at
        /// most once.
        /// </summary>
        static readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();
        public static Sprite Get(string kind)
        {
            Sprite cached;
            if (cache.TryGetValue(kind, out cached)) return cached;
            string[] rows;
            // Each case supplies rows of colour letters, with the top row first.
            switch (kind)
            {
                case "rocket": rows = new[] { "...........oooo.................", "..........osssso................", "....oooooossssssooooooooooo.....", "...orrrrrohhhhhhhhhhhhhhhwwwo...", ".rrrhhrrrohhsssssshhhhhhhhwwwwo.", "rrhwwhrrrohhhhhhhhhhhhhhhwwwwwwwo", ".rrrhhrrrohhsssssshhhhhhhhwwwwo.", "...orrrrrohhhhhhhhhhhhhhhwwwo...", "....oooooossssssooooooooooo.....", "..........osssso................", "...........oooo................." }; break;
                case "star": rows = new[] { ".......yy.......", "......yyyy......", ".....yywwyy.....", ".....yywwyy.....", "yyyyyywwwwyyyyyy", ".yywwwwwwwwwwyy.", "..yywwowwowwyy..", "...ywwowwowwy...", "...yywwwwwwyy...", "...ywwwwwwwwy...", "..yywwyyyywwyy..", "..ywwyy..yywwy..", ".yyyyy....yyyyy.", ".yyy........yyy." }; break;
                case "charge": rows = new[] { "......oo.....oo.........", ".....orrro..orrro.......", "....oooooooooooooooo....", "...oqqqqqqqqqqqqqqqqo...", "..oqqwwwwwwwwwwwwwwqqo..", "..oqqwqqqqqqqqqqqqwqqo..", "..oqqwqqowowowqqqqwqqo..", "..oqqwqqowowowqqqqwqqo..", "..oqqwwwwwwwwwwwwwwqqo..", "..oqrrrrrrrrrrrrrrrrqo..", "..oqrwwrwwrwwrwwrwwrqo..", "..oqrrrrrrrrrrrrrrrrqo..", "..oqqqqqqqqqqqqqqqqqqo..", "...oooooooooooooooooo..." }; break;
                case "icebridge": rows = new[] { "..vvvvvvvvvvv...", "vvvwwvvwvvwwvvvv", "ovvvvovvvvvvovvo", ".ovoo..ovvo..oo." }; break;
                case "icewave": rows = new[] { "....v...........", "...vwv.....v....", "...vwwv...vwv...", "..vwwwwv..vwwv..", "..vwwwwv.vwwwv..", ".vwwwwwwvwwwwwv.", ".vwwwwwwwwwwwwv.", "vwwwvvwwwwvvwwwv", ".vvvvvvvvvvvvvv.", "..v...v....v...." }; break;
                case "gravity": rows = new[] { ".....vvvvvv.....", "....vw....wv....", "..vv........vv..", "..v..........v..", ".v....vv......v.", "vw....ww......wv", "v....vwwv......v", "v....vwwv......v", "vw....ww......wv", ".v....vv......v.", "..v..........v..", "..vv........vv..", "....vw....wv....", ".....vvvvvv....." }; break;
                case "fuse": rows = new[] { "oooooooooooooooo", "oyyyyyyyyyyyyyyo", "owwwwwwwwwwwwwwo", "oooooooooooooooo" }; break;
                // A name outside the listed cases throws before anything is cached.
                default: throw new System.ArgumentException("Unknown own super sprite " + kind);
            }
            int width = 0;
            // Rows may differ in length. The texture takes the width of the longest row, and
            // shorter rows leave their right end transparent because an unassigned Color32 has
            // zero alpha.
            foreach (string row in rows) width = System.Math.Max(width, row.Length);
            Color32[] pixels = new Color32[width * rows.Length];
            for (int row = 0; row < rows.Length; row++)
            {
                for (int column = 0; column < rows[row].Length; column++)
                {
                    char key = rows[row][column];
                    if (key == '.') continue;
                    // Texture rows count up from the bottom, so map row 0 is written to the top
                    // row. In the four-row fuse map, row 0 goes to index 3 * 16 + column. Any
                    // letter not listed, such as 'w', falls through to the last, pale colour.
                    pixels[(rows.Length - 1 - row) * width + column] = key == 'o' ? new Color32(28, 32, 37, 255)
                        : key == 'y' ? new Color32(248, 195, 64, 255)
                        : key == 'r' ? new Color32(222, 76, 40, 255)
                        : key == 'h' ? new Color32(143, 159, 151, 255)
                        : key == 's' ? new Color32(64, 79, 84, 255)
                        : key == 'v' ? new Color32(85, 190, 216, 255)
                        : key == 'q' ? new Color32(153, 116, 62, 255)
                        : new Color32(241, 237, 207, 255);
                }
            }
            Texture2D texture = new Texture2D(width, rows.Length, TextureFormat.RGBA32, false)
            { name = "Own super " + kind };
            // Point filtering and clamping keep the pixel edges hard, with no bleeding from the
            // opposite border.
            texture.filterMode = FilterMode.Point;
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.SetPixels32(pixels);
            texture.Apply();
            // The pivot is at the centre and there are 16 pixels per world unit, so one map pixel
            // spans 1/16 of a unit.
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, width, rows.Length), new Vector2(0.5f, 0.5f), 16f);
            cache.Add(kind, sprite);
            return sprite;
        }
    }
    public sealed class HeroAbilityCue : MonoBehaviour
    {
        SpriteRenderer visual;
        float age;
        float duration;
        bool orbit;
        bool icy;
        Vector3 origin;
        /// <summary>
        /// Moves the stored origin by a world-space delta. The delta is converted into the parent's
        /// local space when there is a parent. This lets the next Update keep positions relative to
        /// the shifted world instead of snapping back to the old origin.
        /// </summary>
        public void OnFloatingOriginShift(Vector2 delta)
        {
            origin += transform.parent != null ? transform.parent.InverseTransformVector(delta) : (Vector3)delta;
        }
        /// <summary>
        /// Creates a child of parent at position in the parent's local space. The cue owns the new
        /// object and destroys it once seconds have passed. The icewave and gravity kinds are
        /// marked icy, which selects the blue flicker tint.
        /// </summary>
        public static HeroAbilityCue Show(Transform parent, string kind, Vector2 position, float seconds = 0.45f, float scale = 1f, bool orbit = false)
        {
            GameObject holder = new GameObject("Super cue " + kind);
            holder.transform.SetParent(parent, false);
            holder.transform.localPosition = position;
            holder.transform.localScale = Vector3.one * scale;
            SpriteRenderer visual = holder.AddComponent<SpriteRenderer>();
            visual.sprite = NativeSuperPixels.Get(kind);
            visual.sortingOrder = 11;
            HeroAbilityCue cue = holder.AddComponent<HeroAbilityCue>();
            cue.visual = visual; cue.duration = seconds; cue.orbit = orbit; cue.icy = kind == "icewave" || kind == "gravity"; cue.origin = position;
            return cue;
        }
        void Update()
        {
            age += Time.deltaTime;
            // Age is checked before moving, so the final frame destroys the object instead of
            // drawing it again.
            if (age >= duration) { Destroy(gameObject); return; }
            // Without orbit, the cue only bobs vertically by at most 2 pixels (2/16 of a unit)
            // around its origin.
            if (orbit)
            {
                // Offsets are rounded to whole pixels and then divided by 16. At age 0 the cue
                // sits 12 pixels (0.75 units) right of its origin, and over time it traces an
                // ellipse 12 pixels wide and 5 pixels tall.
                transform.localPosition = origin + new Vector3(Mathf.Round(Mathf.Cos(age * 9f) * 12f) / 16f, Mathf.Round(Mathf.Sin(age * 9f) * 5f) / 16f, 0f);
                // While circling, the sprite flips horizontally every tenth of a second.
                visual.flipX = Mathf.FloorToInt(age * 10f) % 2 == 0;
            }
            else transform.localPosition = origin + Vector3.up * (Mathf.Round(Mathf.Sin(age * 10f) * 2f) / 16f);
            // Alternates every 1/12 second between white and a tint: pale blue for icy kinds, warm
            // orange otherwise.
            visual.color = Mathf.FloorToInt(age * 12f) % 2 == 0 ? Color.white : (icy ? new Color(0.65f, 0.92f, 1f) : new Color(1f, 0.84f, 0.48f));
        }
    }
    /// <summary>
    /// Lives on the barrel object itself. age holds how much of the fuse has burned, and charge
    /// switches the barrel's own sprite to the charge look.
    /// </summary>
    public sealed class HeroFuseDisplay : MonoBehaviour
    {
        ExplosiveBarrel barrel; SpriteRenderer bar; float duration; float age; bool charge;
        public bool IsLargeCharge { get { return charge; } }
        public float TotalFuseSeconds { get { return duration; } }
        /// <summary>
        /// Adds the display to the barrel, with a fuse bar child 0.70 units above the barrel's
        /// pivot. The bar's sorting order is higher than that of ability cues.
        /// </summary>
        public static void Attach(ExplosiveBarrel source, float seconds, bool largeCharge = false)
        {
            HeroFuseDisplay display = source.gameObject.AddComponent<HeroFuseDisplay>();
            display.barrel = source; display.duration = seconds; display.charge = largeCharge;
            GameObject holder = new GameObject("Visible burning fuse");
            holder.transform.SetParent(source.transform, false);
            holder.transform.localPosition = new Vector3(0f, 0.70f, 0f);
            display.bar = holder.AddComponent<SpriteRenderer>();
            display.bar.sprite = NativeSuperPixels.Get("fuse");
            display.bar.sortingOrder = 13;
        }
        /// <summary>
        /// Reuses an existing display or attaches a new one. It then resets duration and age from
        /// saved values so the bar matches the barrel immediately, without waiting for the next
        /// LateUpdate.
        /// </summary>
        public static void RestorePresentation(ExplosiveBarrel source, float seconds, bool largeCharge, float remainingFuse)
        {
            HeroFuseDisplay display = source.GetComponent<HeroFuseDisplay>();
            if (display == null) { Attach(source, seconds, largeCharge); display = source.GetComponent<HeroFuseDisplay>(); }
            // Duration is kept at 0.02 or more so the division by it in RefreshVisual stays
            // finite.
            display.barrel = source; display.duration = Mathf.Max(0.02f, seconds); display.charge = largeCharge;
            // Example: a 3 s fuse with 1 s remaining gives age 2. An unarmed barrel starts at age
            // 0.
            display.age = source.IsArmed ? Mathf.Clamp(display.duration - remainingFuse, 0f, display.duration) : 0f;
            display.RefreshVisual();
        }
        void LateUpdate()
        {
            if (barrel == null) return;
            // While the barrel is armed, age is recomputed each frame from the barrel's own
            // remaining fuse rather than summed locally, so the bar follows the barrel's timer.
            if (barrel.IsArmed) age = Mathf.Clamp(duration - barrel.Capture().remainingFuse, 0f, duration);
            RefreshVisual();
        }
        void RefreshVisual()
        {
            if (barrel == null || bar == null) return;
            if (barrel.IsArmed)
            {
                // The remaining fraction is rounded up to sixteenths. With age 2 of 3 s, one third
                // remains, Ceil(5.33) = 6, and the bar is 6/16 wide. When the barrel is not armed,
                // the bar keeps its last scale.
                float remaining = Mathf.Max(0f, 1f - age / duration);
                bar.transform.localScale = new Vector3(Mathf.Ceil(remaining * 16f) / 16f, 1f, 1f);
            }
            // A large charge reassigns the barrel's SpriteRenderer to the charge sprite on every
            // refresh. It also flickers that sprite's tint every 1/12 second.
            if (charge)
            {
                SpriteRenderer sprite = barrel.GetComponent<SpriteRenderer>();
                sprite.sprite = NativeSuperPixels.Get("charge");
                sprite.color = Mathf.FloorToInt(age * 12f) % 2 == 0 ? Color.white : new Color(1f, 0.8f, 0.55f);
            }
        }
    }
}
