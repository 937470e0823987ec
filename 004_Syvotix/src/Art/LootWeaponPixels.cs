/*
 * Builds and caches 32x32 point-filtered sprites for pickup weapons and their projectiles from
 * grids of characters. Each call turns the kind into a cache key and returns the cached sprite if
 * there is one; otherwise it paints the grid into a new texture and stores the result.
 */
using System.Collections.Generic;
using Syvotix.World;
using UnityEngine;

namespace Syvotix.Art
{
    /// <summary>32x32 pixel weapon sprites for pickups and their projectiles.</summary>
    public static class LootWeaponPixels
    {
        private static readonly Dictionary<int, Sprite> cache = new Dictionary<int, Sprite>();

        public static Sprite Get(PickupWeaponKind kind) { return Build((int)kind, false); }
        public static Sprite Projectile(PickupWeaponKind kind) { return Build((int)kind, true); }

        private static Sprite Build(int kind, bool projectile)
        {
            // Projectile sprites share the cache with an offset of 10, so kind 2 uses key 2 for
            // the pickup and 12 for its projectile.
            int key = kind + (projectile ? 10 : 0);
            if (cache.TryGetValue(key, out Sprite existing)) return existing;
            string[][] frames = new[]
            {
                new[] { ".oooooooooo.", "ohhhhhhhwwwo", ".oossoooooo.", "..osso......", "..osso......", "..oooo......" },
                new[] { "..oooooooooooooooooo", ".ohhwwhhhhwwhhhhhhho", "obbbbooooooooooooooo", "obbbbo..osso........", ".oooo...oooo........" },
                new[] { ".ooooooooooooooooooo", "ohhhhwwhhhsshhwwhhho", ".obboooossssooooooo.", ".obbo...osso........", "..oo....osso........", "........oooo........" },
                new[] { "....oooooooooooo..", "...oyyyhsshhyyyo..", "oobboooosssooooooo", "obbo....osso......", "oooo....oooo......" },
                new[] { "......yyyy....", ".....ywwwy....", "....yvwwwyyyy.", "....ywwwyyyyyo", "oooooyyyyoooo.", "obbbosssso....", ".obbosso......", "..oooooo......" },
                new[] { ".....ooooooo....", "....ovvvwwvvo...", "ooossoooooooosoo", "obbsso...osso...", ".obbo....osso...", "..oo.....oooo..." },
            };
            // Kind 4 has its own projectile grid and every other kind shares one; pickup grids are
            // indexed from the six-entry table, so only kinds 0 to 5 have pickup art.
            string[] rows = projectile ? (kind == 4 ? new[] { "..yyy..", ".ywvy..", "yywwwyy", ".yyyyy.", "..yyy.." } : new[] { "..www..", ".wvvvw.", "wvvvvvw", ".wvvvw.", "..www.." }) : frames[kind];
            Color32[] pixels = new Color32[32 * 32];
            for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
            {
                char c = rows[y][x];
                if (c == '.') continue;
                // Each letter maps to one color, and any character that is not '.' or one of the
                // listed letters gets the final fallback color.
                Color32 color = c == 'o' ? new Color32(25, 29, 35, 255) :
                    c == 'w' ? new Color32(229, 231, 210, 255) :
                    c == 'h' ? new Color32(116, 130, 135, 255) :
                    c == 'y' ? new Color32(247, 192, 45, 255) :
                    c == 'b' ? new Color32(117, 72, 44, 255) :
                    c == 'v' ? new Color32(80, 212, 211, 255) : new Color32(62, 72, 78, 255);
                // Textures count rows from the bottom, so grid row y goes to texture row
                // 31-(12+y), placing the art 12 rows from the top and 5 columns from the left.
                // Example: y 0, x 0 writes index 19*32+5 = 613.
                pixels[(31 - (12 + y)) * 32 + 5 + x] = color;
            }
            var texture = new Texture2D(32, 32, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            texture.SetPixels32(pixels);
            texture.Apply();
            // At 16 pixels per unit each sprite is 2 by 2 world units, pivoted at its center.
            var sprite = Sprite.Create(texture, new Rect(0, 0, 32, 32), new Vector2(.5f, .5f), 16);
            sprite.name = "Own loot " + key;
            cache[key] = sprite;
            return sprite;
        }
    }
}
