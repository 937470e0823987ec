/*
 * Generates 16x16 pixel art for terrain tiles, rubble chips and a pressure drum, packs each result
 * into a 16px slot of 512x512 atlas pages, and hands back cached sprites. Tile normalizes its
 * arguments into a unique integer key and returns a cached sprite when one is still alive.
 * Otherwise RenderTilePixels draws the image: it hand-draws a few materials from the shared
 * palette, shades the rest from their material profile in ProfilePixel, then overlays cracks and
 * exposed-edge borders. Store writes the pixels into the next free slot and records the sprite
 * under its key. The cache and pages are static and are destroyed at subsystem registration.
 * CosmeticChip is a short-lived falling rubble sprite that reports back to its world when
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Syvotix.World
{
    /// <summary>Deterministic 16x16 terrain sprites plus rubble chips and the pressure drum.</summary>
    public static class WorldVisuals
    {
        /// <summary>
        /// Key ranges never overlap. Tiles stay below 9,500, chips use 100000 + material*4 +
        /// variant, and the drum uses 100500/100501.
        /// </summary>
        static readonly Dictionary<int, Sprite> sprites = new Dictionary<int, Sprite>();
        static readonly List<Texture2D> atlasPages = new List<Texture2D>();
        static Texture2D atlas;
        /// <summary>
        /// Counts every sprite ever stored. Modulo 1024 it gives the slot on the current page,
        /// since a 512px page holds 32x32 slots of 16px.
        /// </summary>
        static int nextSlot;
        /// <summary>
        /// Indexed by the ids chosen in the hand-drawn tile cases, in Crack and in Chip, so
        /// reordering entries changes those images.
        /// </summary>
        static readonly Color32[] Palette = new[]
        {
            C(0x17232b), C(0x293b43), C(0x48605c), C(0x778579), C(0x392826), C(0x65402d),
            C(0x95603c), C(0xc08b52), C(0x315537), C(0x528b43), C(0x91bb57), C(0xd4db78),
            C(0x503634), C(0x82504a), C(0xb57155), C(0xe0a879), C(0x402d27), C(0x855230),
            C(0xb88248), C(0xe0b96b), C(0x173f45), C(0x286f73), C(0x58b8ad), C(0xb4ece0),
            C(0xd19b43), C(0xf1d57a), C(0x283339), C(0x52616a)
        };

        /// <summary>
        /// Runs before scene load, so a new play session starts with an empty cache and no atlas
        /// pages left over in static fields. The truthiness checks skip objects Unity has already
        /// destroyed.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void ResetCache()
        {
            foreach (var cached in sprites.Values) if (cached) Object.Destroy(cached);
            sprites.Clear();
            foreach (var page in atlasPages) if (page) Object.Destroy(page);
            atlasPages.Clear();
            atlas = null; nextSlot = 0;
        }
        /// <summary>
        /// Splits 0xRRGGBB into bytes by shifting and truncating, always with full alpha. For
        /// example, 0xAABBCC becomes (0xAA, 0xBB, 0xCC, 255).
        /// </summary>
        static Color32 C(uint hex) => new Color32((byte)(hex >> 16), (byte)(hex >> 8), (byte)hex, 255);
        /// <summary>
        /// Because ^ binds looser than +, this is (x*73 + y*151 + variant*47) XOR (x*y*19), masked
        /// to 0..31. For example, x=1, y=0, variant=0 gives 73 ^ 0 = 73, and 73 &amp; 31 = 9.
        /// </summary>
        static int Noise(int x, int y, int variant) => (x * 73 + y * 151 + variant * 47 ^ x * y * 19) & 31;

        public static Sprite Tile(BlockMaterial material, int stage = 0, bool exposedTop = false,
            int variant = 0, int exposedSides = 0)
        {
            if (!BlockMaterials.IsKnown(material)) throw new System.ArgumentException("Unknown MaterialId.");
            // Bedrock always renders undamaged. Other stages clamp to 0..2, so 5 becomes 2.
            stage = material == BlockMaterial.Bedrock ? 0 : Mathf.Clamp(stage, 0, 2);
            // Wraps to 0..3, so 5 becomes 1 and -1 becomes 3.
            variant &= 3;
            // Bit 0 is the top row (y=15), bit 1 the column x=15, bit 2 the row y=0, and bit 3 the
            // column x=0. Passing exposedSides=1 alone also turns exposedTop on.
            int exposures = (exposedSides & 15) | (exposedTop ? 1 : 0); exposedTop = (exposures & 1) != 0;
            // The fields cannot collide, since variant < 4, exposures*4 <= 60 and stage*64 <= 128.
            // For example, Stone (2) at stage 1 with exposures 5 and variant 3 gives 512+64+20+3 =
            // 599.
            int key = (int)material * 256 + stage * 64 + exposures * 4 + variant;
            // A sprite that was destroyed but is still in the dictionary fails the check and is
            // rendered again.
            if (sprites.TryGetValue(key, out var existing) && existing) return existing;
            var pixels = RenderTilePixels(material, stage, exposedTop, variant, exposures);
            return Store(key, pixels, $"R01 {material} D{stage}{(exposedTop ? " surface" : " core")} V{variant}");
        }

        /// <summary>Deterministic material substrate. Exposure adds soil/stone edge faces.</summary>
        public static Color32[] RenderTilePixels(BlockMaterial material, int stage = 0, bool exposedTop = false,
            int variant = 0, int exposedSides = 0)
        {
            if (!BlockMaterials.IsKnown(material)) throw new System.ArgumentException("Unknown MaterialId.");
            // Repeats Tile's normalization so a direct call draws exactly what Tile would cache
            // under the same key.
            stage = material == BlockMaterial.Bedrock ? 0 : Mathf.Clamp(stage, 0, 2);
            variant &= 3;
            int exposures = (exposedSides & 15) | (exposedTop ? 1 : 0); exposedTop = (exposures & 1) != 0;
            // Row-major 16x16, indexed y*16+x, with row 0 at the bottom as Texture2D pixel order
            // expects.
            var pixels = new Color32[256];
            for (int y = 0; y < 16; y++) for (int x = 0; x < 16; x++)
            {
                int noise = Noise(x, y, variant); int id;
                switch (material)
                {
                    // Fully transparent, and continue skips both the palette lookup and the glass
                    // alpha.
                    case BlockMaterial.Empty: pixels[y * 16 + x] = new Color32(0, 0, 0, 0); continue;
                    case BlockMaterial.Dirt:
                        pixels[y * 16 + x] = C(0x493c32);
                        int stone = 3 + variant * 2;
                        // Draws a 4x3 patch with its corners cut, except on the middle row.
                        // Variant 0 covers columns 3-6 and variant 3 covers columns 9-12.
                        if (y is >= 4 and <= 6 && x >= stone && x <= stone + 3 && (y == 5 || x != stone && x != stone + 3)) pixels[y * 16 + x] = C(0x3e352e);
                        if (y is >= 9 and <= 11 && x >= 8 - variant && x <= 12 - variant && (y == 10 || x != 8 - variant && x != 12 - variant)) pixels[y * 16 + x] = C(0x514236);
                        // Repeats every 9 columns. Clump values 2 and 3 mark the taller tufts of
                        // the exposed top band.
                        int clump = (x + variant * 3) % 9;
                        if (exposedTop && y == 15) pixels[y * 16 + x] = C(clump is 2 or 3 ? 0x7b8e51u : 0x697d47u);
                        else if (exposedTop && y >= 13 && (clump is 2 or 3 || y == 14)) pixels[y * 16 + x] = C(0x4f633e);
                        continue;
                    case BlockMaterial.Stone:
                        pixels[y * 16 + x] = C(0x41474a);
                        if (y == 6 && x >= 4 + variant && x <= 5 + variant) pixels[y * 16 + x] = C(0x484f51);
                        if (y == 10 && x == 12 - variant) pixels[y * 16 + x] = C(0x383e42);
                        if (exposedTop && y == 15) pixels[y * 16 + x] = C(0x68746b);
                        else if (exposedTop && y == 14) pixels[y * 16 + x] = C(0x505b54);
                        continue;
                    case BlockMaterial.Wood:
                        // Columns repeat every 8 pixels. Palette id 16 fills the board's edge
                        // columns and 19 its second column, and later ifs override these ids.
                        int sx = x % 8; id = sx == 0 ? 16 : sx == 7 ? 16 : sx == 1 ? 19 : 17;
                        if (sx is > 1 and < 7 && (y + sx * 2 + variant) % 7 == 0) id = 18;
                        if ((y is 2 or 13) && (x is 3 or 11)) id = 3;
                        if ((y is 1 or 12) && (x is 3 or 11)) id = 0;
                        if (exposedTop && y == 15) id = 19;
                        // Unlike Dirt and Stone, these cases only choose a palette id and fall
                        // through to the shared lookup below.
                        break;
                    case BlockMaterial.Metal:
                        // Each later condition overwrites the id, so the order of these lines
                        // decides which pattern wins.
                        id = x == 0 || y == 0 ? 0 : x == 15 || y == 15 ? 3 : 2;
                        if (x is > 2 and < 13 && y is > 3 and < 12) id = 8;
                        if (x is > 3 and < 12 && y is > 4 and < 11) id = 9;
                        if ((x == 2 || x == 13) && (y == 2 || y == 13)) id = 23;
                        if ((y == 6 || y == 9) && x >= 5 && x <= 10) id = 0;
                        if (x == 11 && y == 12) id = 24;
                        break;
                    case BlockMaterial.Glass:
                        id = x == 0 || y == 0 ? 0 : x == 15 || y == 15 ? 3 : 20;
                        if (x is > 1 and < 14 && y is > 1 and < 14) id = 21;
                        if (x + y is 17 or 18) id = 22;
                        if (x + y == 20 && x is > 3 and < 12) id = 23;
                        break;
                    case BlockMaterial.Bedrock:
                        id = x is >= 2 and <= 13 && y is >= 2 and <= 13 ? 27 : 26;
                        // Both diagonals cross the tile, and the row 14 pattern below overrides
                        // them, alternating ids every 3 columns.
                        if (x == y || x == 15 - y) id = 1;
                        if ((x == 3 || x == 12) && (y == 3 || y == 12)) id = 3;
                        if (y == 14) id = x / 3 % 2 == 0 ? 24 : 0;
                        break;
                    default:
                        // Every material without a hand-drawn case is shaded from its profile,
                        // including per-pixel edge shading.
                        pixels[y * 16 + x] = ProfilePixel(material, x, y, noise, variant, exposures);
                        continue;
                }
                var color = Palette[id];
                // Only glass interiors are translucent, while its one-pixel border stays opaque.
                if (material == BlockMaterial.Glass && x > 0 && x < 15 && y > 0 && y < 15) color.a = 155;
                pixels[y * 16 + x] = color;
            }
            // Cracks are drawn over the finished base, so they cover any material, including
            // exposed bands.
            if (stage > 0) Crack(pixels, variant, stage);
            // Other materials already darken their exposed sides inside ProfilePixel, so only
            // these two get an explicit border here.
            if (material == BlockMaterial.Dirt || material == BlockMaterial.Stone)
            {
                var dark = C(material == BlockMaterial.Dirt ? 0x2e2b28u : 0x282f34u);
                var light = C(material == BlockMaterial.Dirt ? 0x3b332cu : 0x373e42u);
                for (int i = 0; i < 16; i++)
                {
                    // The inner light column stops before rows 14 and 15, leaving the top band as
                    // drawn.
                    if ((exposures & 8) != 0) { pixels[i * 16] = dark; if (i < 14) pixels[i * 16 + 1] = light; }
                    if ((exposures & 2) != 0) { pixels[i * 16 + 15] = dark; if (i < 14) pixels[i * 16 + 14] = light; }
                    if ((exposures & 4) != 0) { pixels[i] = dark; pixels[16 + i] = light; }
                }
            }
            return pixels;
        }

        /// <summary>
        /// Multiplies the profile pigment by a brightness factor chosen per surface family, then by
        /// the edge factors. Channels clamp to 0..1 and alpha is kept, so a factor of .5 on red .8
        /// gives .4, and anything above 1 clips.
        /// </summary>
        static Color32 ProfilePixel(BlockMaterial material, int x, int y, int noise, int variant, int edges)
        {
            var profile = BlockMaterials.Profile(material);
            Color c = profile.Pigment;
            float drawn = 1;
            switch (profile.Surface)
            {
                case MaterialSurface.Earth:
                    drawn = noise < 3 ? .86f : noise > 28 ? 1.09f : 1;
                    break;
                case MaterialSurface.Aggregate:
                    drawn = (x / 3 + y / 3 + variant) % 4 == 0 ? .74f : noise < 7 ? 1.12f : 1;
                    break;
                case MaterialSurface.Rock:
                    drawn = (x + y * 2 + variant * 3) % 19 == 0 ? .78f : noise < 4 ? 1.14f : 1;
                    break;
                case MaterialSurface.Masonry:
                    // Mortar rows fall every 8 pixels, and vertical joints fall every 16 pixels,
                    // shifted 8 on the upper course, giving x=0 below row 8 and x=8 above it. The
                    // material checks after this replace or add to that pattern.
                    drawn = y % 8 == 0 || ((x + (y / 8 % 2) * 8) % 16 == 0) ? .63f : noise < 3 ? 1.08f : 1;
                    if (material == BlockMaterial.Marble && (x + y / 3 + variant * 3) % 13 < 2) drawn = .73f;
                    if (material == BlockMaterial.Concrete || material == BlockMaterial.ReinforcedConcrete)
                        drawn = noise < 3 ? .87f : noise > 29 ? 1.1f : 1f;
                    if (material == BlockMaterial.ReinforcedConcrete && (x % 8 == 1 || y % 8 == 1)) drawn = .57f;
                    break;
                case MaterialSurface.Plaster:
                    drawn = material == BlockMaterial.LightPartition && (x == 0 || y == 0) ? .68f : noise < 2 ? .9f : 1f;
                    break;
                case MaterialSurface.Timber:
                    drawn = x % 8 == 0 ? .64f : (y + x / 2 + variant) % 9 == 0 ? 1.24f : 1f;
                    break;
                case MaterialSurface.Steel:
                    drawn = x == 0 || y == 0 ? .52f : x == 15 || y == 15 ? 1.35f : ((x == 3 || x == 12) && (y == 3 || y == 12)) ? 1.6f : 1f;
                    if (material == BlockMaterial.SteelBeam && x > 4 && x < 11) drawn = .62f;
                    // Returns before the edge factors, so these stripes ignore exposure.
                    if (material == BlockMaterial.TechPanel && (y == 6 || y == 9) && x > 3 && x < 12) return C(y == 6 ? 0x8fae75u : 0x253b48u);
                    break;
                case MaterialSurface.Ceramic:
                    // Tiles are 8 wide, offset 4 on alternate courses, and the last row of each
                    // course is brightened.
                    drawn = y % 8 == 0 || ((x + (y / 8 % 2) * 4) % 8 == 0) ? .57f : y % 8 == 7 ? 1.23f : 1f;
                    break;
                case MaterialSurface.Snow:
                    drawn = noise < 6 ? .92f : (edges & 1) != 0 && y == 15 ? 1.05f : 1f;
                    break;
                case MaterialSurface.Ice:
                    drawn = x + y == 17 || x + y == 18 ? 1.38f : x == 0 || y == 0 ? .66f : 1f;
                    break;
                case MaterialSurface.Organic:
                    if (material == BlockMaterial.Leaves)
                    {
                        // Uses an 8x8 repeating cell, shifted 3 rows vertically in the right half
                        // (x >= 8) so the halves do not line up.
                        int leafX = (x + variant * 3) % 8, leafY = (y + x / 8 * 3) % 8;
                        drawn = leafX + leafY == 7 ? .65f : leafX == leafY ? 1.28f : leafX < 2 && leafY < 2 || leafX > 5 && leafY > 5 ? .73f : noise < 3 ? 1.16f : 1f;
                    }
                    else drawn = (x * 3 + y + variant) % 11 < 3 ? .6f : noise < 4 ? 1.3f : 1f;
                    break;
                case MaterialSurface.Alien:
                    drawn = (x / 3 + y / 3 + variant) % 4 == 0 ? .6f : x + y == 15 ? 1.4f : 1f;
                    break;
            }
            // Exposed top or x=15 edges brighten and y=0 or x=0 edges darken. At a corner both
            // factors multiply, so .63 mortar on an exposed top row becomes about .71.
            if ((edges & 1) != 0 && y == 15 || (edges & 2) != 0 && x == 15) drawn *= 1.13f;
            if ((edges & 4) != 0 && y == 0 || (edges & 8) != 0 && x == 0) drawn *= .58f;
            return new Color(Mathf.Clamp01(c.r * drawn), Mathf.Clamp01(c.g * drawn), Mathf.Clamp01(c.b * drawn), c.a);
        }

        /// <summary>
        /// Stage 1 draws a jagged vertical crack in columns 6-8 whose column shifts every 3 rows,
        /// with a palette-7 pixel beside it. Stage 2 widens rows 6-10, adds a horizontal crack in
        /// rows 5-8 and notches a 3-2-1 pixel triangle out of the bottom-left corner.
        /// </summary>
        static void Crack(Color32[] pixels, int variant, int stage)
        {
            for (int t = 2; t < 15; t++)
            {
                int x = 6 + (t / 3 + variant) % 3;
                pixels[t * 16 + x] = Palette[0];
                if (x + 1 < 16) pixels[t * 16 + x + 1] = Palette[7];
                if (stage == 2 && t > 5 && t < 11) pixels[t * 16 + x - 1] = Palette[0];
            }
            if (stage >= 2)
                for (int t = 2; t < 15; t++)
                {
                    int y = 5 + (t / 3 + variant) % 4;
                    pixels[y * 16 + t] = Palette[0];
                    if (t % 3 == 0) pixels[(y + 1) * 16 + t] = Palette[0];
                }
            if (stage < 2) return;
            for (int y = 0; y < 3; y++) for (int x = 0; x < 3 - y; x++) pixels[y * 16 + x] = Palette[0];
        }

        public static Sprite Chip(BlockMaterial material, int variant = 0)
        {
            variant &= 3;
            // Chips skip the IsKnown check and key by material*4 + variant above 100000.
            int key = 100000 + (int)material * 4 + variant;
            if (sprites.TryGetValue(key, out var value) && value) return value;
            var p = new Color32[256];
            // Row 10 reads baseShade+1, and Glass's 22 gives 23, still inside the 28-entry
            // palette.
            int baseShade = material == BlockMaterial.Stone ? 14 : material == BlockMaterial.Wood ? 18 :
                material == BlockMaterial.Metal ? 9 : material == BlockMaterial.Glass ? 22 : 6;
            for (int y = 6; y <= 10; y++) for (int x = 6; x <= 10; x++)
            {
                // Notches two corners and punches holes wherever (x+y+variant) % 11 == 0, so each
                // variant differs.
                if ((x == 6 && y < 8 || x == 10 && y > 8 || (x + y + variant) % 11 == 0)) continue;
                p[y * 16 + x] = Palette[y == 6 ? 0 : y == 10 ? baseShade + 1 : baseShade];
            }
            return Store(key, p, "Pixel rubble " + material + " " + variant);
        }

        /// <summary>Fixed 16px pressure drum; the armed drum uses a brighter band.</summary>
        public static Sprite Barrel(bool armed = false)
        {
            int key = 100500 + (armed ? 1 : 0);
            if (sprites.TryGetValue(key, out var value) && value) return value;
            var p = new Color32[256];
            // Written top row first. Each digit indexes drumPalette, and '.' stays transparent.
            string[] rows =
            {
                "................",
                "....00000000....",
                "...0333333330...",
                "...0311111130...",
                "...0355555130...",
                "...0255555120...",
                "...0355555130...",
                "...0350005130...",
                "...0350405130...",
                "...0354445130...",
                "...0350405130...",
                "...0255555120...",
                "...0311111130...",
                "...0333333330...",
                "....00000000....",
                "................"
            };
            var drumPalette = new[] { C(0x17232b), C(0x792e32), C(0x56656b), C(0xacbab4), C(0xf2ca63),
                C(armed ? 0xffbc62u : 0xb95140u) };
            for (int y = 0; y < 16; y++) for (int x = 0; x < 16; x++)
            {
                char code = rows[y][x];
                // 15-y flips the rows because texture row 0 is the bottom.
                if (code != '.') p[(15 - y) * 16 + x] = drumPalette[code - '0'];
            }
            return Store(key, p, "16px pressure drum");
        }
        static Sprite Store(int key, Color32[] pixels, string label)
        {
            // A new page starts when none exists or nextSlot is a multiple of 1024. At nextSlot
            // 1024 a second page opens and the slot wraps to 0.
            if (!atlas || nextSlot % 1024 == 0)
            {
                atlas = new Texture2D(512, 512, TextureFormat.RGBA32, false)
                { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp,
                  name = "Native 16px world atlas page " + atlasPages.Count };
                // Fills the whole page with transparent pixels before any slot is written.
                atlas.SetPixels32(new Color32[512 * 512]);
                atlasPages.Add(atlas);
            }
            // For example, slot 33 maps to x=16, y=16.
            int slot = nextSlot++ % 1024, x = slot % 32 * 16, y = slot / 32 * 16;
            atlas.SetPixels32(x, y, 16, 16, pixels);
            // Uploads the page after every stored sprite so the new sprite is usable immediately.
            atlas.Apply(false, false);
            // The pivot is centered and there are 16 pixels per unit, so each sprite spans one
            // world unit.
            var sprite = Sprite.Create(atlas, new Rect(x, y, 16, 16), Vector2.one * .5f, 16, 0, SpriteMeshType.FullRect);
            sprite.name = label;
            sprites[key] = sprite;
            return sprite;
        }
    }

    public sealed class CosmeticChip : MonoBehaviour
    {
        Vector2 velocity;
        float age;
        BlockWorld owner;
        /// <summary>
        /// Must be called after spawning. Otherwise the chip has no owner and keeps whatever sprite
        /// it already had.
        /// </summary>
        public void Initialize(BlockWorld world, Vector2 value, BlockMaterial material = BlockMaterial.Dirt,
            int variant = 0)
        {
            owner = world; velocity = value; transform.localScale = Vector3.one;
            var sprite = GetComponent<SpriteRenderer>();
            if (sprite) sprite.sprite = WorldVisuals.Chip(material, variant);
        }
        /// <summary>
        /// The truthiness check skips uninitialized chips and worlds that are already destroyed.
        /// </summary>
        void OnDestroy() { if (owner) owner.ReleaseChip(); }
        void Update()
        {
            age += Time.deltaTime;
            // Applies a downward acceleration of 18 units/s², updating velocity before position in
            // each frame.
            velocity += Vector2.down * 18f * Time.deltaTime;
            transform.position += (Vector3)(velocity * Time.deltaTime);
            // Snaps rotation in 90-degree steps, 12 steps per second, so at age .25 it sits at 270
            // degrees.
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Floor(age * 12) * 90);
            // Self-destructs after .6 s, which also triggers the ReleaseChip call in OnDestroy.
            if (age > .6f) Destroy(gameObject);
        }
    }
}
