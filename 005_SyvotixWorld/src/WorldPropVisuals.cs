/*
 * Draws pixel-art sprites for a fixed set of world props in code and hands them out through a
 * shared cache. Create builds a scene object whose SpriteRenderer gets its sprite from Get. Get
 * checks the kind and clamps variant and state. On a cache miss it sizes a Pixels canvas, runs the
 * kind's drawing routine and then Detail, and turns the canvas into a texture-backed sprite. The
 * drawing routines paint only through Pixels, which clips at the canvas edge and maps letters to
 * colours. Bushes also get a WorldPropBushVisual, which swaps sprites by state and shakes on
 * request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.World
{
    public static class WorldPropVisuals
    {
        /// <summary>
        /// Every kind Get accepts; a name missing from this array throws, so a new prop needs an
        /// entry here as well as a drawing branch in Get.
        /// </summary>
        public static readonly string[] Kinds = { "house_wood", "house_brick", "window_wood", "window_brick", "door_wood", "door_brick", "shed", "fence_wood", "fence_wire", "railing", "tree_oak", "tree_pine", "tree_bare", "bush", "grass", "crate", "tires", "lamp", "sign", "barrel" };
        /// <summary>
        /// Static and shared by all callers, keyed "kind/variant/state" after clamping, so each
        /// combination is drawn once and the same Sprite instance is returned afterwards; entries
        /// are never removed.
        /// </summary>
        static readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();
        /// <summary>
        /// A scale that is not finite or lies outside (0, 4] throws before any object is made;
        /// sortingOrder is clamped to -5..-2 whatever the caller passes. The position is set in
        /// world space after parenting.
        /// </summary>
        public static GameObject Create(Transform parent, string kind, Vector2 position, int variant = 0, float scale = 1f, int sortingOrder = -3)
        {
            if (!float.IsFinite(scale) || scale <= 0f || scale > 4f) throw new ArgumentOutOfRangeException("scale");
            var go = new GameObject("Pixel prop " + kind); go.transform.SetParent(parent, false); go.transform.position = position; go.transform.localScale = Vector3.one * scale;
            var sr = go.AddComponent<SpriteRenderer>(); sr.sprite = Get(kind, variant); sr.sortingOrder = Mathf.Clamp(sortingOrder, -5, -2);
            // Only bushes get the animated helper; it receives the unclamped variant, and Get
            // clamps it again on each sprite swap.
            if (kind == "bush") go.AddComponent<WorldPropBushVisual>().Initialize(sr, variant);
            return go;
        }

        public static Sprite Get(string kind, int variant = 0, int state = 0)
        {
            if (Array.IndexOf(Kinds, kind) < 0) throw new ArgumentException("Unknown native prop: " + kind, nameof(kind));
            // Out-of-range values are clamped rather than rejected, so variant 7 draws as variant
            // 2 and shares its cache entry. Only the bush drawing reads state.
            variant = Mathf.Clamp(variant, 0, 2); state = Mathf.Clamp(state, 0, 2);
            string key = kind + "/" + variant + "/" + state;
            Sprite cached;
            if (cache.TryGetValue(key, out cached)) return cached;
            // Canvas size in pixels; kinds not listed here (grass, fences, railing, crate, tires,
            // barrel, sign) keep 32x32. At 16 pixels per unit a 128x80 house spans 8x5 units.
            int w = 32, h = 32;
            if (kind.StartsWith("house_")) { w = 128; h = 80; }
            else if (kind == "shed") { w = 64; h = 40; }
            else if (kind.StartsWith("tree_")) { w = 48; h = 80; }
            else if (kind == "bush") { w = 40; h = 32; }
            else if (kind == "lamp") { w = 16; h = 48; }
            else if (kind.StartsWith("window_") || kind.StartsWith("door_")) { w = 16; h = 24; }
            var p = new Pixels(w, h, variant);
            // Each branch paints on a transparent canvas; in the Stamp rows '.' leaves a pixel
            // untouched and every other letter is a pigment from Pixels.Color.
            if (kind.StartsWith("house_") || kind == "shed") House(p, kind);
            else if (kind.StartsWith("tree_")) Tree(p, kind);
            else if (kind.StartsWith("window_")) Window(p, 2, 4);
            else if (kind.StartsWith("door_")) Door(p, 2, 3);
            else if (kind == "bush") Bush(p, variant, state);
            else if (kind == "grass") p.Stamp(new[]{"...a.......a....","...ab..a..ab....",".a..ab.ab.ab..a.",".ab.ab.abab..ab.","..abababab.abab.","..aabababababab.","...aaaaaaaaaaa.."}, 8, 25, 1);
            else if (kind.StartsWith("fence_") || kind == "railing") Fence(p, kind);
            else if (kind == "crate") p.Stamp(new[]{"oooooooooooooooo","owwwwwwwwwwwwwwo","owqqqqqqqqqqqqwo","owwqqqqqqqqqqwwo","owqwqqqqqqqqwqwo","owqqwqqqqqqwqqwo","owqqqwqqqqwqqqwo","owqqqqwqqwqqqqwo","owqqqqqwwqqqqqwo","owqqqqwqqwqqqqwo","owqqqwqqqqwqqqwo","owqqwqqqqqqwqqwo","owqwqqqqqqqqwqwo","owwqqqqqqqqqqwwo","owwwwwwwwwwwwwwo","oooooooooooooooo"}, 8, 16, 1);
            else if (kind == "tires") { Tire(p, 3, 23); Tire(p, 14, 23); Tire(p, 9, 15); }
            else if (kind == "barrel") p.Stamp(new[]{"..oooooooo..",".ohhhhhhhho.","ohwwwwwwwwho","ohhhhhhhhhho","osssssssssso","oqqqqqqqqqqo","oqqqqqqqqqqo","oqqqqqqqqqqo","osssssssssso","oqqqqqqqqqqo","oqqqqqqqqqqo","ohhhhhhhhhho",".oooooooooo."}, 10, 19, 1);
            else if (kind == "sign") { p.Fill(14,16,3,16,'q'); p.Stamp(new[]{"..oooooooooooo..",".owwwwwwwwwwwwo.","owqqwwqwwwqqwwwo","owqwwqwwwqwwwwoo","owqqwwqwwwqqwwwo",".owwwwwwwwwwwwo.","..oooooooooooo.."}, 8, 10, 1); }
            else if (kind == "lamp") { p.Fill(7,9,2,39,'s'); p.Fill(6,47,4,1,'o'); p.Stamp(new[]{"...ooo....","..osssso..",".oswwwwso.","oswwyywwso",".oswwwwso.","..osssso..","...ooo...."}, 3, 3, 1); }
            // Runs after the main drawing so its accents overwrite it; kinds without a case pass
            // through unchanged.
            Detail(p, kind);
            // Add follows the failed lookup above, so the key is new when calls come from one
            // thread.
            var result = p.Sprite(kind); cache.Add(key, result); return result;
        }

        static void Detail(Pixels p, string kind)
        {
            if (kind == "crate") { for (int y=19;y<29;y+=3){ p.Fill(11,y,4,1,'d'); p.Fill(20,y,3,1,'d'); } foreach (int x in new[]{9,22}) foreach (int y in new[]{17,29}) p.Dot(x,y,'h'); }
            if (kind == "tires") { p.Fill(6,24,3,1,'h'); p.Fill(17,24,3,1,'h'); p.Fill(12,16,3,1,'h'); p.Dot(4,27,'s'); p.Dot(22,28,'s'); }
            if (kind == "barrel") { p.Fill(13,22,2,3,'h'); p.Fill(19,26,1,4,'d'); p.Fill(12,28,2,1,'r'); p.Fill(19,31,2,2,'r'); p.Fill(15,30,3,1,'w'); p.Dot(13,34,'o'); }
            if (kind == "lamp") { p.Fill(5,12,1,29,'h'); p.Fill(6,40,4,2,'s'); p.Fill(4,47,7,1,'s'); p.Dot(8,20,'h'); }
            if (kind == "sign") { p.Fill(14,19,1,11,'w'); p.Dot(10,13,'h'); p.Dot(21,13,'h'); p.Line(11,15,14,14,'d',1); p.Fill(17,16,3,1,'d'); }
            if (kind == "grass") { p.Line(12,30,10,24,'b',1); p.Line(19,31,23,25,'c',1); p.Dot(16,27,'c'); }
        }
        /// <summary>
        /// A width x height colour buffer addressed with y growing downward; Sprite uploads it as a
        /// texture. Entries never painted keep the default Color32, which is fully transparent.
        /// </summary>
        sealed class Pixels
        {
            public readonly int Width; readonly int height; readonly Color32[] colors; readonly int variant;
            public int Height { get { return height; } }
            public int Variant { get { return variant; } }
            /// <summary>
            /// Integer Bresenham walk from (x, y) to (endX, endY), stamping a thick x thick square
            /// with its top-left corner at the current point, so thick lines grow right and down.
            /// The loop ends only when the point lands exactly on the end, which the error term
            /// brings about.
            /// </summary>
            public void Line(int x, int y, int endX, int endY, char c, int thick = 1)
            {
                int dx=Math.Abs(endX-x), sx=x<endX?1:-1, dy=-Math.Abs(endY-y), sy=y<endY?1:-1, err=dx+dy;
                while (true)
                {
                    Fill(x,y,thick,thick,c); if (x==endX && y==endY) return; int e=err*2;
                    if (e>=dy) { err+=dy; x+=sx; }
                    if (e<=dx) { err+=dx; y+=sy; }
                }
            }
            public Pixels(int w, int h, int v) { Width = w; height = h; colors = new Color32[w*h]; variant=v; }
            /// <summary>
            /// Off-canvas points are ignored, so Fill, Stamp and Line clip at the edges. The row is
            /// flipped because texture rows start at the bottom: with height 32, y = 0 is stored in
            /// row 31.
            /// </summary>
            public void Dot(int x, int y, char c) { if (x<0 || y<0 || x>=Width || y>=height) return; colors[(height-1-y)*Width+x] = Color(c); }
            public void Fill(int x, int y, int w, int h, char c) { for (int yy=y; yy<y+h; yy++) for (int xx=x; xx<x+w; xx++) Dot(xx,yy,c); }
            /// <summary>
            /// Each character covers a scale x scale block at (x + column*scale, y + row*scale);
            /// '.' keeps what is already there, which lets stamps layer over earlier paint.
            /// </summary>
            public void Stamp(string[] rows, int x, int y, int scale = 1) { for (int r=0;r<rows.Length;r++) for(int c=0;c<rows[r].Length;c++) if(rows[r][c]!='.') Fill(x+c*scale,y+r*scale,scale,scale,rows[r][c]); }
            Color32 Color(char c)
            {
                // 'a' changes with variant 1 and 'b' with variant 2, which is how foliage and
                // grass differ between variants; any unlisted letter throws.
                switch (c)
                {
                    case 'o': return new Color32(34,37,36,255); case 'q': return new Color32(133,92,54,255); case 'w': return new Color32(203,169,103,255); case 's': return new Color32(67,66,61,255); case 'h': return new Color32(110,115,109,255); case 'v': return new Color32(96,155,167,255); case 'y': return new Color32(234,203,110,255); case 'r': return new Color32(154,79,58,255); case 'd': return new Color32(94,53,43,255); case 'n': return new Color32(30,52,35,255); case 'a': return variant == 1 ? new Color32(40, 63, 51, 255) : new Color32(44, 70, 42, 255); case 'b': return variant == 2 ? new Color32(103, 112, 52, 255) : new Color32(66, 101, 49, 255); case 'c': return new Color32(107, 137, 67, 255);
                    default: throw new ArgumentException("Unknown authored pigment " + c);
                }
            }
            /// <summary>
            /// Point filtering and clamping keep pixel edges hard; the pivot is bottom centre, so a
            /// prop stands on its position, and 16 pixels make one world unit.
            /// </summary>
            public Sprite Sprite(string name) { var t = new Texture2D(Width, height, TextureFormat.RGBA32, false) { name = "Own native prop " + name, filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp }; t.SetPixels32(colors); t.Apply(); var sprite = UnityEngine.Sprite.Create(t, new Rect(0,0,Width,height), new Vector2(.5f,0), 16f); sprite.name = name; return sprite; }
        }
        static void House(Pixels p, string kind)
        {
            bool shed = kind == "shed", brick = kind == "house_brick";
            // Wall bounds mirror around the centre: a house's walls run from x 12 to 116 on its
            // 128-pixel canvas, a shed's from 5 to 59 on 64. Below baseTop is wall, above it is
            // roof.
            int left = shed ? 5 : 12, right = p.Width-left, baseTop = shed?11:28;
            p.Fill(left,baseTop,right-left,p.Height-baseTop-1,brick?'r':'q'); p.Fill(right-5,baseTop,5,p.Height-baseTop,'d');
            // Brick courses repeat every 6 rows and shift by 6 pixels on alternate courses
            // ((y/6)%2), giving a staggered bond; wood gets plank lines every 5 rows.
            for (int y=baseTop+2;y<p.Height-2;y+=brick?6:5) { p.Fill(left,y,right-left,1,brick?'d':'s'); if (brick) { for(int x=left+((y/6)%2)*6;x<right;x+=12){ p.Fill(x,y-4,1,4,'d'); p.Fill(x+2,y-3,Mathf.Min(7,right-x-2),1,'w'); if(x+8<right)p.Dot(x+8,y-1,'d'); } } else { p.Fill(left,y+1,right-left-5,1,'w'); for(int x=left+4;x<right-4;x+=17){ p.Fill(x,y-2,5,1,'d'); p.Dot(x+7,y-1,'s'); p.Dot(x+9,y+2,'o'); } } }
            if (!brick) { p.Fill(left,baseTop,3,p.Height-baseTop-2,'s'); p.Fill(right-4,baseTop,3,p.Height-baseTop-2,'s'); p.Fill(p.Width/2-1,baseTop,2,20,'d'); }
            // The roof half-width grows linearly from the peak at roofA down to baseTop and is
            // capped to the canvas. For a house at y = 28 it is (28-5)*(104+10)/(2*23) = 57, under
            // the cap of 62. For a shed at y = 11 it is 8*64/16 = 32, capped to 30.
            int roofA = shed ? 3 : 5; for (int y=roofA;y<=baseTop;y++) { int extent = Mathf.Min((p.Width-3)/2, (y-roofA)*((right-left)+10)/(2*(baseTop-roofA))); p.Fill(p.Width/2-extent,y,extent*2+1,1,'o'); if(extent>2){p.Fill(p.Width/2-extent+2,y,extent*2-3,1,'s'); if(y%4==0)p.Fill(p.Width/2-extent+3,y,extent*2-5,1,'h'); for(int x=p.Width/2-extent+6+((y/4)%2)*5;x<p.Width/2+extent-3;x+=11)p.Dot(x,y,'o');}}
            // Drawn after the roof so the eave strip overwrites the roof's lowest row, and the
            // ground band overwrites the wall bottom.
            p.Fill(left-3,baseTop,right-left+6,2,'o'); p.Fill(left-2,baseTop,right-left+4,1,'h'); p.Fill(left,p.Height-4,right-left,2,'s'); p.Fill(left,p.Height-2,right-left,2,'o');
            if (!shed)
            {
                p.Fill(25,8,8,14,'r'); p.Fill(25,12,8,1,'d'); p.Fill(25,17,8,1,'d'); p.Fill(24,7,10,2,'o'); p.Fill(26,9,5,1,'w');
                // Fixed coordinates assume the 128x80 house canvas; the shed branch below uses its
                // own positions for the 64x40 canvas.
                Window(p, 23, 35); Window(p, 48, 35); Window(p, 78, 35); Window(p, 101, 35); Window(p, 24, 58); Window(p, 99, 58); Door(p, 60, 58);
                p.Fill(18,34,3,14,'s'); p.Fill(36,34,3,14,'q'); for(int y=36;y<48;y+=3){p.Fill(18,y,3,1,'h');p.Fill(36,y,3,1,'d');}
                p.Fill(right-2,baseTop+3,2,p.Height-baseTop-5,'h'); p.Dot(right-3,baseTop+4,'o'); p.Fill(57,p.Height-3,18,1,'h'); p.Fill(55,p.Height-1,22,1,'s'); p.Fill(60,22,8,5,'o'); p.Fill(62,23,4,3,'v'); p.Fill(63,23,1,3,'w');
            }
            else { Door(p, 25, 18); Window(p, 44, 18); p.Line(8,16,22,35,'w',1); p.Line(9,16,23,35,'d',1); p.Fill(8,15,16,2,'s'); p.Dot(10,16,'h'); p.Dot(21,16,'h'); p.Fill(11,33,8,2,'o'); p.Line(40,11,58,17,'d',1); }
        }
        static void Window(Pixels p, int x, int y)
        {
            // Nested frame, sash and glass in a 14x15 box starting at (x-1, y-1), with a two-row
            // sill from y+13; callers pass the top-left of the inner frame.
            p.Fill(x-1,y-1,14,15,'o'); p.Fill(x,y,12,13,'w'); p.Fill(x+1,y+1,10,11,'s'); p.Fill(x+2,y+2,8,9,'v'); p.Fill(x+2,y+8,8,3,'s'); p.Line(x+3,y+3,x+6,y+2,'h',1); p.Line(x+7,y+5,x+9,y+3,'w',1); p.Fill(x+5,y+1,1,11,'q'); p.Fill(x+1,y+6,10,1,'q'); p.Fill(x-2,y+13,16,2,'s'); p.Fill(x-1,y+13,14,1,'w'); p.Dot(x,y,'y'); p.Dot(x+11,y,'h');
        }
        static void Door(Pixels p, int x, int y)
        {
            // Same convention as Window in a 14x22 box, with the threshold row at y+20.
            p.Fill(x-1,y-1,14,22,'s'); p.Fill(x,y,12,21,'o'); p.Fill(x+1,y+1,10,19,'q'); p.Fill(x+2,y+2,1,17,'w'); p.Fill(x+4,y+3,5,6,'d'); p.Fill(x+4,y+4,4,1,'h'); p.Fill(x+4,y+11,5,6,'d'); p.Fill(x+4,y+12,4,1,'w'); p.Fill(x+9,y+10,1,2,'y'); p.Dot(x+8,y+11,'o'); p.Fill(x-1,y+20,14,1,'h');
        }
        /// <summary>
        /// Fills an ellipse of radii rx, ry around (cx, cy); a point is inside when x²/rx² + y²/ry²
        /// &lt;= 1. The noise is a deterministic 0..15 hash of offset and seed, so the same seed
        /// always gives the same clump. Rim points (d &gt; 0.86) with noise under 5 are dropped to
        /// roughen the edge.
        /// </summary>
        static void LeafCluster(Pixels p, int cx, int cy, int rx, int ry, int seed)
        {
            // Lower points and most of the body take 'a', the upper-left diagonal and some inner
            // points 'b', a few upper-left points 'c' as highlights, and rare lower points 'n' as
            // shadow.
            for (int y=-ry;y<=ry;y++) for (int x=-rx;x<=rx;x++) { float d=(float)(x*x)/(rx*rx)+(float)(y*y)/(ry*ry); int noise=((x*13+y*19+seed*17)^(x*x*3+y*y*5+x*y*7))&15; if(d>1||(d>.86f&&noise<5)) continue; char shade = y > ry/3 ? 'a' : x+y < -ry/2 ? 'b' : 'a'; if (d < .72f && noise > 10) shade='b'; if(y<0&&x<rx/2&&noise<3)shade='c'; p.Dot(cx+x,cy+y,shade); if (y>ry/2&&noise==7)p.Dot(cx+x,cy+y,'n'); }
            p.Line(cx-rx/2,cy-ry/3,cx-rx/2+3,cy-ry/3-1,'c',1);
        }
        static void Tree(Pixels p, string kind)
        {
            // Trunk and main branches are shared by all three tree kinds; each crown is drawn over
            // them.
            p.Fill(21,18,6,62,'d'); p.Fill(21,22,3,54,'q'); p.Line(24,28,23,76,'w',1); p.Fill(20,74,2,5,'q'); p.Fill(27,76,4,3,'s'); p.Fill(17,79,17,1,'o'); for(int y=28;y<77;y+=7){p.Fill(21,y,2,3,'s');p.Fill(25,y+2,1,4,'q');p.Dot(23,y+2,'d');}
            p.Line(22,48,8,30,'q',2); p.Line(25,51,39,32,'q',2); p.Line(24,32,32,20,'q',2); p.Line(22,61,13,52,'q',1);
            // Pines stack five tiers of 13 rows that start 10 rows apart, so each tier overlaps
            // the next by 3. The half-width 2 + row + tier reaches 18 on the last row of the final
            // tier. The last three rows of each tier are notched where (x + tier*3) % 7 < 2. Oaks
            // feed the variant into two cluster seeds, so each variant gets a different crown.
            if (kind == "tree_bare") { p.Line(23,30,22,8,'q',2); p.Line(22,20,14,12,'q',1); p.Line(13,36,6,21,'q',1); p.Line(32,42,43,24,'q',1); p.Line(38,32,35,21,'q',1); p.Line(22,12,29,5,'d',1); p.Line(15,15,11,7,'s',1); }
            else if (kind == "tree_pine") { for(int tier=0;tier<5;tier++)for(int y=0;y<13;y++){int hw=2+y+tier;int yy=5+tier*10+y;for(int x=24-hw;x<=24+hw;x++){ if (y>9&&((x+tier*3)%7)<2)continue; p.Dot(x,yy,((x+y)%9==0)?'c':y>9?'n':x<24?'b':'a'); }} p.Line(24,5,23,17,'c',1); }
            else { LeafCluster(p,20,15,14,12,1+p.Variant); LeafCluster(p,33,25,13,14,2); LeafCluster(p,12,32,11,14,3); LeafCluster(p,25,41,15,13,4+p.Variant); LeafCluster(p,9,48,8,9,5); LeafCluster(p,37,45,9,10,6); p.Line(23,55,21,47,'q',1); p.Line(25,58,31,51,'d',1); }
        }
        /// <summary>
        /// State 0 draws three upper leaf clusters plus the low ones; state 1 draws only the low
        /// clusters, with a flatter centre and broken twigs; state 2 draws only stems and returns
        /// early. Each variant step moves the upper-left cluster up and the upper-right one down by
        /// a pixel.
        /// </summary>
        static void Bush(Pixels p, int variant, int state)
        {
            if (state == 2) { p.Line(15,31,12,28,'q',1); p.Line(21,31,24,28,'q',1); p.Line(17,31,17,27,'a',1); p.Dot(27,30,'b'); return; }
            p.Line(8,31,31,31,'n',1); p.Line(18,31,15,21,'q',1); p.Line(21,31,27,23,'q',1);
            if (state == 0) { LeafCluster(p,11,17-variant,9,9,2); LeafCluster(p,26,15+variant,10,10,3); LeafCluster(p,19,12,8,8,4); }
            LeafCluster(p,8,26,7,5,5); LeafCluster(p,30,25,8,6,6); LeafCluster(p,19,state==0?24:27,10,state==0?7:4,7);
            if(state==1){p.Line(17,30,15,23,'q',1);p.Line(23,31,26,25,'w',1);p.Dot(12,30,'c');}
        }
        /// <summary>
        /// Stamps a 10x8 ring; Get places two side by side and a third on top.
        /// </summary>
        static void Tire(Pixels p, int x, int y) { p.Stamp(new[]{"..oooooo..",".osssssso.","ossoooosso","osso..osso","osso..osso","ossoooosso",".osssssso.","..oooooo.."},x,y,1); }
        static void Fence(Pixels p, string kind)
        {
            // Railing also comes here with wood false, so it gets the grey posts and rails before
            // its own top rail.
            bool wood = kind == "fence_wood";
            p.Fill(1,21,30,2,wood?'d':'s'); p.Fill(1,28,30,2,wood?'q':'h');
            // Posts stand at x = 2, 9, 16 and 23 and reach the bottom row; wood variant 1 lowers
            // the x = 16 post by 5 pixels.
            for (int x=2;x<30;x+=7) { int top = wood ? 16+(p.Variant==1&&x==16?5:0) : 15; p.Fill(x,top,3,32-top,wood?'q':'s'); p.Fill(x,top,1,32-top,wood?'w':'h'); p.Dot(x+1,top-1,'o'); p.Dot(x+1,22,'h'); p.Dot(x+1,29,'o'); if(wood)p.Fill(x+2,top+3,1,5,'d'); }
            // Dots lie where x+y or x-y is a multiple of 6, forming a diamond mesh over x 4..28, y
            // 17..28.
            if(kind=="fence_wire") { for(int y=17;y<29;y++)for(int x=4;x<29;x++)if((x+y)%6==0||(x-y+36)%6==0)p.Dot(x,y,'h'); p.Fill(2,16,28,1,'s'); p.Dot(15,19,'w'); }
            if(kind=="railing") { p.Fill(1,16,30,2,'h'); p.Fill(2,18,29,1,'s'); for(int x=6;x<28;x+=4)p.Fill(x,19,1,9,'o'); }
            // Wood variant 2 adds a two-tone diagonal brace across the rails.
            if(wood&&p.Variant==2){p.Line(4,23,26,29,'q',1);p.Line(4,24,26,30,'w',1);}
        }
    }

    /// <summary>
    /// Swaps the bush sprite by state and, after Rustle, shakes the object sideways for 0.4
    /// seconds.
    /// </summary>
    public sealed class WorldPropBushVisual : MonoBehaviour
    {
        SpriteRenderer visual; int variant; float rustle; float age; Vector3 origin;
        /// <summary>
        /// Records the local position as the rest point; during a shake LateUpdate writes rest
        /// point plus offset each frame, so a position set elsewhere meanwhile is overwritten.
        /// </summary>
        public void Initialize(SpriteRenderer renderer, int choice) { visual = renderer; variant = choice; origin = transform.localPosition; }
        /// <summary>
        /// Does nothing before Initialize; sprites come from the shared cache, so returning to a
        /// state already seen costs no redraw.
        /// </summary>
        public void SetState(int state) { if (visual != null) visual.sprite = WorldPropVisuals.Get("bush", variant, state); }
        /// <summary>
        /// Strength is clamped to 0..2 and age reset, so each call restarts the fade from full.
        /// </summary>
        public void Rustle(float strength = 1f) { rustle = Mathf.Clamp(strength, 0f, 2f); age = 0f; }
        void LateUpdate()
        {
            if (rustle <= 0f) return; age += Time.deltaTime; float fade = Mathf.Max(0f, 1f - age / .4f);
            // The offset is sin(age*35) times strength, a linear fade and 2, rounded to whole
            // pixels and divided by 16 pixels per unit. At strength 2 and age 0.05 s: 0.98 × 2 ×
            // 0.875 × 2 ≈ 3.4, rounded to 3, giving 0.1875 units.
            transform.localPosition = origin + Vector3.right * (Mathf.Round(Mathf.Sin(age * 35f) * rustle * fade * 2f) / 16f);
            // Once the fade reaches zero the shake ends and the object snaps back to its rest
            // point.
            if (fade <= 0f) { rustle = 0f; transform.localPosition = origin; }
        }
    }
}
