/*
 * Produces three 8x8 projectile sprites, choosing freezing over bouncing over plain, and builds
 * each one on its first request before reusing it.
 */
using UnityEngine;

namespace Syvotix.Art
{
    public static class NativeProjectilePixels
    {
        private static Sprite bullet, fire, ice;
        public static Sprite Get(bool bouncing, bool freezing)
        {
            if (freezing) return ice != null ? ice : (ice = Make(new[] { "...a....", "..aba...", "abbwbbaa", ".abwbb..", "..aba...", "...a...." }, new Color32(91, 186, 219, 255), new Color32(178, 237, 247, 255)));
            if (bouncing) return fire != null ? fire : (fire = Make(new[] { "...a....", "..aab...", ".aabbba.", "aabwbbba", ".abbbba.", "..aaaa.." }, new Color32(236, 79, 38, 255), new Color32(255, 174, 61, 255)));
            return bullet != null ? bullet : (bullet = Make(new[] { "........", "..aaab..", "aaabwbb.", "..aaab..", "........", "........" }, new Color32(225, 158, 71, 255), new Color32(255, 220, 128, 255)));
        }

        private static Sprite Make(string[] rows, Color32 a, Color32 b)
        {
            var t = new Texture2D(8, 8, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            var p = new Color32[64];
            // 'a' and 'b' take the two colors passed in and any other non-'.' character takes a
            // fixed highlight; row 0 lands on texture row 7 because textures count from the
            // bottom.
            for (int y = 0; y < rows.Length; y++) for (int x = 0; x < rows[y].Length; x++) if (rows[y][x] != '.') p[(7 - y) * 8 + x] = rows[y][x] == 'b' ? b : (rows[y][x] == 'a' ? a : new Color32(255, 250, 219, 255));
            t.SetPixels32(p); t.Apply();
            // At 16 pixels per unit the sprite is half a world unit wide.
            return Sprite.Create(t, new Rect(0, 0, 8, 8), new Vector2(.5f, .5f), 16);
        }
    }
}
