/*
 * Builds pixel-art equipment sprites from character grids and caches one per kind and style
 * parity. A sprite is made on first request and returned from the cache afterwards. Its texture is
 * recorded so Reset, which Unity calls at subsystem registration, can destroy every texture and
 * sprite from an earlier play session before the caches are cleared. Car draws from the wide grid
 * and every other kind from the tall grid, while the style's low bit picks a warm or cool accent
 * palette.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Syvotix
{
    internal static class SharedEquipmentPixels
    {
        /// <summary>
        /// Keys are kind * 2 + (style &amp; 1), so only the lowest bit of style matters: kind 3
        /// with style 5 gives key 7, the same as style 1.
        /// </summary>
        static readonly Dictionary<int, Sprite> sprites = new Dictionary<int, Sprite>();
        static readonly List<Texture2D> textures = new List<Texture2D>();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void Reset()
        {
            // Unity's bool conversion skips objects that are already destroyed.
            foreach (var sprite in sprites.Values) if (sprite) Object.Destroy(sprite);
            foreach (var texture in textures) if (texture) Object.Destroy(texture);
            sprites.Clear(); textures.Clear();
        }

        public static Sprite Body(SharedEquipmentKind kind, int style)
        {
            int key = (int)kind * 2 + (style & 1);
            if (sprites.TryGetValue(key, out var cached)) return cached;
            // Spaces in the rows are removed before use, so only the remaining characters take up
            // columns.
            string[] lux = new[] {
"............................................",
".............oooooooooooooo.................",
"............ohhhhhhhhhhppppo................",
"...........opoooooopooooopppo...............",
"..........opobbbbboopbbbbooppo..............",
".........oppobbbbwboopbbbbwopppo.............",
"........opppobbbbbboopbbbbboopppo............",
".......oppppooooooooopoooooopppppoooooooo...",
"...oooohhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhho..",
"..oppppppppppppppppppppppppppppppppppppwo.",
".ohpppppppppppppppppppppppppppppppppppppwo.",
"oppppppooooooppppppppppppppppooooooppppppo.",
"opppppottttttoppppppppppppppottttttopppppo.",
"osssssottoo ttosssssssssssssottoo ttossssso.",
".ooooootowwottooooooooooooootowwottooooooo..",
"......ottwwtto.............ottwwtto.........",
".......otttto...............otttto..........",
"........oooo.................oooo..........."}.Select(r => r.Replace(" ", "")).ToArray();
            string[] stridewatt = new[] {
"........................",
".........oooooo.........",
"........ohhhhppo........",
".......opoooooppo.......",
".......opobbbwppo.......",
".......opobbbbppo.......",
".......opoooooppo.......",
".....ooohhhhhhhhooo.....",
"...oohpppppppppppphoo...",
"..oppppooooooooppppppo..",
".oppppoobbbbbbooppppppo.",
".oppppoobbbbwb ooppppppo.",
".ossssoobbbbbboosssssso.",
".ossssoooooooooosssssso.",
".ohttoooppppppooottho o.",
".oppo..oppppppo..oppo...",
".oppo..oppooppo..oppo...",
".otto..ossoosso..otto...",
"..oo...ottootto...oo....",
".......ottootto.........",
"......oppooopppo........",
"......oppooopppo........",
"......osso.oosso........",
"......otto..otto........",
"......otto..otto........",
".....ohppo..oppho.......",
".....opppo..opppo.......",
"....osssso..osssso......",
"....oooooo..oooooo......"}.Select(r => r.Replace(" ", "")).ToArray();
            // Car uses the 44x20 grid; every other kind uses the 24x36 grid.
            int width = kind == SharedEquipmentKind.Car ? 44 : 24;
            int height = kind == SharedEquipmentKind.Car ? 20 : 36;
            var pixels = new Color32[width * height];
            string[] source = kind == SharedEquipmentKind.Car ? lux : stridewatt;
            // This centres the rows vertically: the tall grid has 29 rows in a height of 36, so
            // offset = (36 - 29) / 2 = 3, and the 18 car rows in a height of 20 give offset 1.
            int offset = (height - source.Length) / 2;
            Color32 accent = (style & 1) == 0 ? new Color32(188, 113, 52, 255) : new Color32(70, 145, 161, 255);
            Color32 shine = (style & 1) == 0 ? new Color32(232, 184, 103, 255) : new Color32(148, 218, 220, 255);
            // Columns past the width are cut off. Cells a short row never reaches keep the default
            // Color32, which is transparent.
            for (int r = 0; r < source.Length; r++)
                for (int c = 0; c < Mathf.Min(width, source[r].Length); c++)
                {
                    // A '.' stays transparent, and any character not listed below falls to the
                    // brown default.
                    char ch = source[r][c]; if (ch == '.') continue;
                    // Texture rows start at the bottom, so string row r is flipped. In the tall
                    // grid, r = 0 lands on y = 36 - 3 - 0 - 1 = 32.
                    pixels[(height - offset - r - 1) * width + c] = ch switch
                    {
                        'o' => new Color32(24, 27, 33, 255), 'p' => accent, 'h' => shine,
                        'w' => new Color32(233, 226, 177, 255), 'b' => new Color32(41, 70, 86, 255),
                        't' => new Color32(51, 57, 62, 255), _ => new Color32(84, 72, 59, 255)
                    };
                }
            var texture = new Texture2D(width, height, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            // Apply(false, true) uploads the pixels and makes the texture unreadable afterwards,
            // so SetPixels32 has to come before it.
            textures.Add(texture); texture.SetPixels32(pixels); texture.Apply(false, true);
            // The pivot is at the centre, at 16 pixels per world unit.
            var sprite = Sprite.Create(texture, new Rect(0,0,width,height), Vector2.one * .5f, 16f);
            sprites[key] = sprite; return sprite;
        }
    }
}
