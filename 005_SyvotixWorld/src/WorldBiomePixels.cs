/*
 * Builds procedural pixel-art backdrop layers as flat Color32 arrays. A scene keyword or a
 * free-text location is mapped to an EarthBackdropBiome, which picks a six-colour palette and a
 * set of drawing routines. A hash of the input strings seeds the variations, such as building
 * heights, lit windows and peak heights, so the same inputs give the same pixels. RenderScene
 * draws one of three depth layers into a Pixels canvas through Sky, Landscape or NearFrame,
 * Invasion and rain. RenderGroundedScene shifts such a layer up by a ground pad and paints a
 * ground band beneath it. Shapes are built from row 0 upward and clipped to the canvas by the
 * Pixels primitives.
 */
using System;
using UnityEngine;

namespace Syvotix.World
{
    public static class WorldBiomePixels
    {
        /// <summary>
        /// Maps free text to a biome by substring search on the lower-cased input, testing each
        /// pair of a Cyrillic and an English keyword. The first matching check wins, so order
        /// matters: "data metro" gives DataCentre because that test runs before the Underground
        /// one. Null, empty or unmatched text falls through to City. Example: "Old Town" becomes
        /// "old town", misses every earlier test and hits Historic through "old town".
        /// </summary>
        public static EarthBackdropBiome Resolve(string earthBiome)
        {
            string value = (earthBiome ?? "").ToLowerInvariant();
            bool Has(string ru, string en) { return value.Contains(ru) || value.Contains(en); }
            if (Has("дата", "data")) return EarthBackdropBiome.DataCentre;
            if (Has("метро", "metro")) return EarthBackdropBiome.Underground;
            if (Has("шпицберген", "arctic") || Has("снеж", "snow")) return EarthBackdropBiome.Arctic;
            if (Has("исланд", "iceland") || Has("геотерм", "geothermal")) return EarthBackdropBiome.Geothermal;
            if (Has("кения", "savanna")) return EarthBackdropBiome.Savanna;
            if (Has("гиза", "desert") || Has("пустын", "pyramid")) return EarthBackdropBiome.Desert;
            if (Has("куско", "mountain") || Has("археолог", "highland")) return EarthBackdropBiome.Mountain;
            if (Has("карьер", "quarry")) return EarthBackdropBiome.Quarry;
            if (Has("порт", "coast") || Has("побереж", "harbour")) return EarthBackdropBiome.Coast;
            if (Has("киото", "forest") || Has("галис", "rural") || Has("сельск", "woodland") || Has("храм", "garden")) return EarthBackdropBiome.Forest;
            if (Has("краков", "historic") || Has("афины", "athens") || Has("историчес", "old town")) return EarthBackdropBiome.Historic;
            if (Has("завод", "factory") || Has("комбинат", "steel") || Has("комплекс", "industrial")) return EarthBackdropBiome.Industrial;
            return EarthBackdropBiome.City;
        }

        /// <summary>
        /// Matches sceneBiome exactly and case-sensitively against fixed scene keywords. A null or
        /// unknown keyword reaches the default branch, which falls back to the free-text Resolve on
        /// earthLocation, so a scene keyword always takes precedence over the location.
        /// </summary>
        public static EarthBackdropBiome ResolveScene(string sceneBiome, string earthLocation)
        {
            switch (sceneBiome)
            {
                case "basement": case "mine": case "metro": case "tunnel": case "reactor": case "test": case "server": case "ship": case "biolab": case "cave": return EarthBackdropBiome.Underground;
                case "desert": return EarthBackdropBiome.Desert;
                case "temple": case "bath": case "oldtown": case "historic": case "monument": return EarthBackdropBiome.Historic;
                case "quarry": return EarthBackdropBiome.Quarry;
                case "ruins": case "tomb": return EarthBackdropBiome.Mountain;
                case "garden": case "shrine": case "estate": case "castle": return EarthBackdropBiome.Forest;
                case "snow": return EarthBackdropBiome.Arctic;
                case "volcanic": return EarthBackdropBiome.Geothermal;
                case "dryland": case "signal": return EarthBackdropBiome.Savanna;
                case "data": case "administrative": return EarthBackdropBiome.DataCentre;
                case "subtropical-courtyard": return EarthBackdropBiome.SubtropicalCourtyard;
                case "factory": case "steelworks": case "launch": return EarthBackdropBiome.Industrial;
                case "slope": case "reservoir": case "dock": return EarthBackdropBiome.Coast;
                case "street": case "boiler": case "cinema": case "club": case "stadium": case "hill": case "office": case "bridge": case "shopping": case "fashion": return EarthBackdropBiome.City;
                default: return Resolve(earthLocation);
            }
        }

        /// <summary>
        /// Lower-cases the enum name, so DataCentre gives "datacentre" and SubtropicalCourtyard
        /// gives "subtropicalcourtyard".
        /// </summary>
        public static string PaletteKey(EarthBackdropBiome biome) { return biome.ToString().ToLowerInvariant(); }

        /// <summary>
        /// FNV-1a over the UTF-16 chars, using the standard 32-bit offset basis and prime, with
        /// each whole char XORed in rather than single bytes. The top bit is masked off, so the
        /// seed is never negative and the later seed % n steps stay in 0..n-1. Null hashes the same
        /// as "".
        /// </summary>
        private static int Hash(string value)
        {
            unchecked
            {
                uint hash = 2166136261U;
                string text = value ?? "";
                for (int i = 0; i < text.Length; i++) { hash = (hash ^ text[i]) * 16777619U; }
                return (int)(hash & int.MaxValue);
            }
        }

        /// <summary>
        /// Builds an opaque colour; each argument is truncated to its low byte.
        /// </summary>
        private static Color32 C(int r, int g, int b) { return new Color32((byte)r, (byte)g, (byte)b, 255); }
        /// <summary>
        /// Six roles used by the drawing code: Sky is the background fill, Far and Mid are fills
        /// for the far and middle layers, Edge outlines shapes, and Detail and Accent mark small
        /// features such as windows and rack lights.
        /// </summary>
        private struct Palette { public Color32 Sky, Far, Mid, Edge, Detail, Accent; public Palette(Color32 sky, Color32 far, Color32 mid, Color32 edge, Color32 detail, Color32 accent) { Sky = sky; Far = far; Mid = mid; Edge = edge; Detail = detail; Accent = accent; } }
        private static Palette Colours(EarthBackdropBiome b)
        {
            switch (b)
            {
                case EarthBackdropBiome.Coast: return new Palette(C(16,29,37),C(22,38,44),C(27,44,49),C(35,52,54),C(40,59,61),C(45,60,52));
                case EarthBackdropBiome.Quarry: return new Palette(C(25,28,30),C(33,35,34),C(40,40,36),C(49,48,41),C(53,52,46),C(44,56,52));
                case EarthBackdropBiome.Desert: return new Palette(C(32,27,29),C(41,34,31),C(49,40,33),C(61,49,38),C(65,54,43),C(65,54,46));
                case EarthBackdropBiome.Mountain: return new Palette(C(20,28,34),C(27,37,40),C(33,43,43),C(43,53,48),C(48,60,53),C(48,54,50));
                case EarthBackdropBiome.Forest: return new Palette(C(15,28,27),C(20,36,32),C(26,43,35),C(35,52,41),C(42,58,45),C(58,50,39));
                case EarthBackdropBiome.SubtropicalCourtyard: return new Palette(C(37,64,73),C(29,55,49),C(34,67,49),C(46,83,57),C(66,107,65),C(84,99,70));
                case EarthBackdropBiome.Historic: return new Palette(C(23,27,34),C(31,34,41),C(40,41,47),C(49,49,51),C(56,55,54),C(61,50,39));
                case EarthBackdropBiome.Arctic: return new Palette(C(21,31,42),C(28,41,52),C(35,50,58),C(47,61,68),C(53,69,74),C(48,62,62));
                case EarthBackdropBiome.Underground: return new Palette(C(15,24,29),C(20,31,35),C(26,39,42),C(35,46,45),C(41,52,47),C(55,49,38));
                case EarthBackdropBiome.Geothermal: return new Palette(C(19,28,34),C(26,37,42),C(32,46,46),C(43,56,51),C(48,61,55),C(45,64,51));
                case EarthBackdropBiome.Savanna: return new Palette(C(30,29,31),C(37,38,34),C(45,47,37),C(55,56,43),C(60,62,47),C(49,60,51));
                case EarthBackdropBiome.DataCentre: return new Palette(C(16,22,34),C(21,29,44),C(28,38,53),C(37,46,64),C(43,55,67),C(51,50,70));
                case EarthBackdropBiome.Industrial: return new Palette(C(19,27,34),C(26,34,40),C(34,42,46),C(44,50,51),C(49,57,56),C(57,53,41));
                // City and any other enum value without a case of its own.
                default: return new Palette(C(17,27,35),C(24,34,42),C(31,41,48),C(41,50,54),C(48,57,58),C(61,54,43));
            }
        }
        /// <summary>
        /// Plain render with no scene keyword, weather or regional palette, so the biome comes only
        /// from Resolve(earthBiome).
        /// </summary>
        public static Color32[] Render(string earthBiome, string sourceGroup, int layer, int width, int height)
        { return RenderScene(earthBiome, sourceGroup, null, null, null, null, layer, width, height); }

        /// <summary>
        /// layer 0 is the sky plus the far landscape on an opaque background. layer 1 is the middle
        /// landscape plus the group marker, and layer 2 is the near frame plus optional rain.
        /// Layers 1 and 2 start from the default all-zero Color32 array, so pixels left undrawn
        /// stay fully transparent.
        /// </summary>
        public static Color32[] RenderScene(string earthBiome, string sourceGroup, string sceneBiome, string season, string weather, string regionalPalette, int layer, int width, int height)
        {
            // Rejects any layer outside 0..2 and any canvas under 32 pixels on a side; the drawing
            // offsets assume at least that much room.
            if (layer < 0 || layer > 2 || width < 32 || height < 32) throw new ArgumentOutOfRangeException();
            EarthBackdropBiome biome = ResolveScene(sceneBiome, earthBiome); Palette p = Colours(biome);
            // With an explicit scene keyword, every biome except Underground and DataCentre gets a
            // lighter sky: one tint for Arctic, one for Desert and one shared by the rest.
            if (!string.IsNullOrEmpty(sceneBiome) && biome != EarthBackdropBiome.Underground && biome != EarthBackdropBiome.DataCentre) p.Sky = biome == EarthBackdropBiome.Arctic ? C(51,81,105) : biome == EarthBackdropBiome.Desert ? C(78,98,103) : C(43,75,93);
            var result = new Pixels(width, height);
            // Weather and season are not part of the seed, so changing them leaves the layout
            // unchanged. In C# a null string concatenates as empty, so null and "" inputs give the
            // same seed.
            int seed = Hash(earthBiome + "|" + sourceGroup + "|" + sceneBiome + "|" + regionalPalette);
            // Only layer 0 fills the whole canvas; the other layers draw over transparent pixels.
            if (layer == 0) { result.Rect(0, 0, width, height, p.Sky); Sky(result, p, biome, seed); }
            Landscape(result, p, biome, layer, seed);
            Invasion(result, p, sourceGroup ?? "", layer, seed);
            // Twenty-two short diagonal streaks in a translucent colour (alpha 95), spread by
            // stepping the seed 47 columns and 71 rows per streak, with positions wrapped by the
            // canvas size.
            if (layer == 2 && weather == "rain") for (int r = 0; r < 22; r++) { int x=(seed+r*47)%width,y=(seed/7+r*71)%height; result.Line(x,y,x-2,y-5,new Color32(107,139,153,95)); }
            return result.Values;
        }

        /// <summary>
        /// Renders a layer raised by groundPad rows above a solid ground band. Grounded layer 0 is
        /// sky only, and grounded layers 1 to 3 are RenderScene layers 0 to 2 drawn on a canvas
        /// groundPad rows shorter. The width is checked only by the inner RenderScene call, for
        /// layers 1 to 3.
        /// </summary>
        public static Color32[] RenderGroundedScene(string earthBiome, string sourceGroup, string sceneBiome, string season, string weather, string regionalPalette, int layer, int width, int height, int groundPad)
        {
            if (layer < 0 || layer > 3 || groundPad < 0 || height - groundPad < 32) throw new ArgumentOutOfRangeException();
            EarthBackdropBiome biome = ResolveScene(sceneBiome, earthBiome); Palette p = Colours(biome);
            if (!string.IsNullOrEmpty(sceneBiome) && biome != EarthBackdropBiome.Underground && biome != EarthBackdropBiome.DataCentre) p.Sky = biome == EarthBackdropBiome.Arctic ? C(51,81,105) : biome == EarthBackdropBiome.Desert ? C(78,98,103) : C(43,75,93);
            // The sky layer is seeded from earthBiome and sourceGroup only, so its cloud placement
            // can differ from the one RenderScene would produce for the same scene.
            if (layer == 0) { var sky=new Pixels(width,height); sky.Rect(0,0,width,height,p.Sky); Sky(sky,p,biome,Hash(earthBiome+"|"+sourceGroup)); return sky.Values; }
            Pixels result = new Pixels(width, height);
            // RenderScene validates this shortened height; the check above already ensures it is
            // at least 32.
            Color32[] origin = RenderScene(earthBiome, sourceGroup, sceneBiome, season, weather, regionalPalette, layer - 1, width, height - groundPad);
            // Copies each source row y into row y + groundPad. For grounded layer 1, any pixel
            // whose RGB equals the sky colour becomes transparent, including shapes drawn in p.Sky
            // such as the Underground arch openings. This leaves the far landscape over a
            // see-through sky.
            for (int y = 0; y < height - groundPad; y++) for (int x = 0; x < width; x++) { Color32 value = origin[y * width + x]; if (layer == 1 && value.r == p.Sky.r && value.g == p.Sky.g && value.b == p.Sky.b) value.a = 0; result.Values[(y + groundPad) * width + x] = value; }
            int shadow = layer == 1 ? 35 : 28;
            // Paints the ground pad plus a further band of 35 rows (layer 1) or 28 rows (layers 2
            // and 3) from row 0. This overwrites the bottom of the copied image, so with groundPad
            // 20 on layer 1, rows 0 to 54 become p.Far.
            result.Rect(0, 0, width, groundPad + shadow, layer == 1 ? p.Far : p.Mid);
            return result.Values;
        }

        /// <summary>
        /// Draws three cloud streaks and, for Arctic, four slanted lines across the sky.
        /// Underground and DataCentre get no sky features.
        /// </summary>
        private static void Sky(Pixels x, Palette p, EarthBackdropBiome b, int seed)
        {
            if (b == EarthBackdropBiome.Underground || b == EarthBackdropBiome.DataCentre) return;
            // Each cloud is three offset 2-row bars, placed 24 rows lower per index from 55 rows
            // below the top. The column is (i*97 + seed%43) % W, so it stays inside the canvas.
            for (int i=0;i<3;i++) { int px=(i*97+seed%43)%x.W, py=x.H-55-i*24; x.Rect(px-24,py,53,2,p.Far); x.Rect(px-14,py+2,32,2,p.Far); x.Rect(px+8,py-2,22,2,p.Far); }
            if (b == EarthBackdropBiome.Arctic) for (int i=0;i<4;i++) { x.Line(0,x.H-100+i*4,x.W-1,x.H-65+i*3,p.Far); }
        }

        /// <summary>
        /// Draws the landscape for layers 0 and 1 and hands layer 2 to NearFrame. Layer 0 uses Far
        /// for fill and Mid for edges from baseline row 35; layer 1 uses Mid and Edge from row 10,
        /// so the middle layer sits lower and reads darker.
        /// </summary>
        private static void Landscape(Pixels x, Palette p, EarthBackdropBiome b, int layer, int seed)
        {
            Color32 fill = layer == 0 ? p.Far : p.Mid, edge = layer == 0 ? p.Mid : p.Edge;
            int y = layer == 0 ? 35 : layer == 1 ? 10 : 0;
            if (layer == 2)
            {
                NearFrame(x, p, b, seed); return;
            }
            switch (b)
            {
                case EarthBackdropBiome.City:
                    // Buildings every 38 columns from x = -13, so the first one is partly cut off.
                    // The height is 57 + (seed/(n+1) + n*31) % 80, in 57..136; with seed 1000,
                    // building 0 is 97 tall and building 1 is 108. Every third building gets a
                    // small block with a vertical line on its roof.
                    for (int n=0,px=-13;px<x.W;px+=38,n++) { int h=57+(seed/(n+1)+n*31)%80; Building(x,px,y,31,h,fill,edge,p.Detail,seed+n); if(n%3==0){x.Rect(px+6,y+h,12,6,edge);x.Line(px+12,y+h+6,px+12,y+h+22,edge);} } break;
                case EarthBackdropBiome.Coast:
                    // Fills the lower band, then scatters 14-pixel dashes every 7 rows, with the
                    // starting column shifted by row and seed.
                    x.Rect(0,0,x.W,y+23,fill); for(int py=4;py<y+22;py+=7) for(int px=(py*7+seed)%19;px<x.W;px+=27) x.Rect(px,py,14,1,edge);
                    for(int i=13;i<x.W;i+=88){ Building(x,i,y+23,59,32,fill,edge,p.Detail,seed);Crane(x,i+52,y+23,69,edge);} break;
                case EarthBackdropBiome.Quarry:
                    // Four terraces, each inset 29 pixels per side more than the one below and 22
                    // rows higher, each with an edge stripe and a row of short marks.
                    for(int step=0;step<4;step++){int inset=step*29;x.Rect(inset,y+step*22,x.W-inset*2,19,fill);x.Rect(inset,y+step*22+17,x.W-inset*2,2,edge);for(int px=inset+4;px<x.W-inset;px+=13)x.Rect(px,y+step*22+5,7,1,p.Detail);}
                    x.Line(7,y+83,x.W-25,y+49,edge); for(int px=18;px<x.W;px+=42){x.Rect(px,y+80,3,23,edge);x.Rect(px-7,y+100,18,4,edge);} break;
                case EarthBackdropBiome.Desert:
                    x.Rect(0,0,x.W,y+13,fill);
                    // Pyramids every 137 columns with the apex 101 rows up. The course lines use
                    // inset = ly*60/101 to follow the left slope, so at ly = 15 the inset is 8
                    // pixels from each side.
                    for(int cx=-30;cx<x.W;cx+=137){x.Triangle(cx,y,cx+59,y+101,cx+125,y,fill);x.Line(cx+59,y+101,cx+95,y,edge);for(int ly=15;ly<90;ly+=11){int inset=(ly*60)/101;x.Line(cx+inset,y+ly,cx+124-inset,y+ly,edge);}}
                    for(int px=22;px<x.W;px+=111){Column(x,px,y,41,edge,p.Detail);Palm(x,px+49,y+2,35,edge);} break;
                case EarthBackdropBiome.Mountain:
                case EarthBackdropBiome.Arctic:
                    // Mountain and Arctic share the ridge. The peak height is y + 117 +
                    // (seed/(n+3)) % 44, since / and % bind left to right; with seed 1000, peak 0
                    // is y + 142. Arctic adds lines on each peak.
                    for(int cx=-60,n=0;cx<x.W;cx+=115,n++){int peak=y+117+seed/(n+3)%44;x.Triangle(cx,0,cx+67,peak,cx+135,0,fill);x.Triangle(cx+67,peak,cx+82,peak-32,cx+132,0,edge);if(b==EarthBackdropBiome.Arctic){x.Line(cx+46,peak-37,cx+67,peak,p.Detail);x.Line(cx+67,peak,cx+85,peak-34,p.Detail);x.Line(cx+45,peak-37,cx+60,peak-31,p.Detail);}}
                    // Layer 1 adds, every 87 columns, either a building with a dish (Arctic) or a
                    // ruin (Mountain) near the ground.
                    if(layer==1)for(int px=20;px<x.W;px+=87){if(b==EarthBackdropBiome.Arctic){Building(x,px,12,51,36,fill,edge,p.Detail,seed);x.Rect(px-3,48,58,3,p.Detail);Dish(x,px+23,51,edge);}else Ruin(x,px,11,39,fill,edge);} break;
                case EarthBackdropBiome.Forest:
                    // Trees every 29 columns, heights 52 + (seed/(n+2) + n*17) % 54, giving
                    // 52..105. Every third tree has a flat canopy.
                    for(int cx=-10,n=0;cx<x.W;cx+=29,n++){int h=52+(seed/(n+2)+n*17)%54;Tree(x,cx,y,h,fill,edge,n%3==0);}
                    // seed % 3 picks one style for the whole layer: pagodas, or buildings with a
                    // pitched roof.
                    if(layer==1)for(int px=28;px<x.W;px+=111){if(seed%3==0)Pagoda(x,px,9,fill,edge);else{Building(x,px,7,47,35,fill,edge,p.Detail,seed);x.Triangle(px-6,42,px+23,65,px+54,42,edge);x.Line(px+3,49,px+20,62,p.Detail);}} break;
                case EarthBackdropBiome.SubtropicalCourtyard:
                    // Only layer 0 draws the hills and the building-and-tank row behind the
                    // plants.
                    if(layer==0){for(int cx=-40;cx<x.W;cx+=127)x.Triangle(cx,y,cx+68,y+96,cx+147,y,fill);for(int px=16;px<x.W;px+=111){Building(x,px,y,52,39,fill,edge,p.Detail,seed);Tank(x,px+48,y,12,55,edge,p.Detail);}}
                    // Each plant is a trunk with two branches and three filled leaf clusters at
                    // heights 64..122. Every third adds a palm, and on layer 1 every second adds a
                    // stem and a fan of lines from its base.
                    for(int cx=-12,n=0;cx<x.W;cx+=34,n++){int h=64+(seed/(n+3)+n*19)%59;x.Rect(cx-2,y,4,h-18,edge);x.Line(cx,y+h-28,cx-17,y+h-15,edge);x.Line(cx,y+h-31,cx+20,y+h-19,edge);x.Ellipse(cx-12,y+h-13,23,13,fill,true);x.Ellipse(cx+14,y+h-19,24,14,fill,true);x.Ellipse(cx,y+h,20,14,fill,true);x.Line(cx-14,y+h-13,cx+4,y+h-7,edge);x.Line(cx+2,y+h-17,cx+23,y+h-21,edge);if(n%3==0)Palm(x,cx+16,y+2,h-5,edge);if(layer==1&&n%2==0){x.Line(cx+12,y+h-10,cx+9,y+h-47,p.Detail);x.Line(cx+9,y+h-47,cx+15,y+h-62,p.Detail);for(int j=0;j<4;j++){int jy=y+10+j*4;x.Line(cx-11,y,cx-16-j*3,jy,p.Detail);x.Line(cx-11,y,cx-3+j*3,jy,p.Detail);}}} break;
                case EarthBackdropBiome.Historic:
                    // Facades every 73 columns; the parity of seed + cx chooses a rounded or a
                    // triangular top for each. Each window is an edge-coloured oval and rectangle
                    // with a smaller fill-coloured copy inside, leaving a frame.
                    for(int cx=-4;cx<x.W;cx+=73){Building(x,cx,y,62,49,fill,edge,p.Detail,seed);if((seed+cx)%2==0){x.Ellipse(cx+31,y+50,26,17,edge,true);x.Rect(cx+2,y+37,58,14,fill);}else x.Triangle(cx-4,y+49,cx+31,y+75,cx+68,y+49,edge);for(int i=8;i<55;i+=17){x.Ellipse(cx+i+5,y+17,6,12,edge,true);x.Rect(cx+i-1,y,13,16,edge);x.Ellipse(cx+i+5,y+17,3,8,fill,true);x.Rect(cx+i+2,y,7,16,fill);}}
                    // On layer 1 two columns and a lintel are drawn at fixed positions near the
                    // left edge.
                    if(layer==1){Column(x,31,y,77,edge,p.Detail);Column(x,66,y,77,edge,p.Detail);x.Rect(23,y+75,51,8,edge);} break;
                case EarthBackdropBiome.Industrial:
                    // Each block gets two stacks with caps, a walkway bar, two vertical lines and
                    // a tank.
                    for(int cx=-9;cx<x.W;cx+=94){Building(x,cx,y,77,54,fill,edge,p.Detail,seed);x.Rect(cx+9,y+50,11,53,edge);x.Rect(cx+7,y+99,15,4,p.Detail);x.Rect(cx+46,y+43,17,72,edge);x.Rect(cx+44,y+112,21,4,p.Detail);x.Rect(cx+16,y+31,64,3,edge);x.Line(cx+25,y+3,cx+25,y+32,edge);x.Line(cx+71,y+3,cx+71,y+32,edge);Tank(x,cx+65,y+1,27,43,edge,p.Detail);} break;
                case EarthBackdropBiome.Underground:
                    // Each arch is a filled ellipse with a slightly smaller ellipse in p.Sky
                    // inside, leaving a rim, plus side piers, a platform, a bench and a round
                    // clock face.
                    for(int cx=-7;cx<x.W;cx+=101){x.Ellipse(cx+50,y+46,48,67,fill,true);x.Ellipse(cx+50,y+43,42,61,p.Sky,true);x.Rect(cx+2,0,10,y+49,fill);x.Rect(cx+89,0,10,y+49,fill);x.Rect(cx+8,y+105,86,3,edge);x.Rect(cx+17,y+76,54,2,edge);x.Rect(cx+17,y+76,3,15,edge);x.Ellipse(cx+75,y+53,11,11,edge,true);x.Ellipse(cx+75,y+53,8,8,fill,true);x.Line(cx+75,y+53,cx+75,y+59,p.Detail);x.Line(cx+75,y+53,cx+81,y+53,p.Detail);}
                    // A rail strip near the baseline with sleepers every 17 columns.
                    x.Rect(0,y+2,x.W,3,edge);for(int px=0;px<x.W;px+=17)x.Rect(px,y-1,7,2,p.Detail); break;
                case EarthBackdropBiome.Geothermal:
                    // Cliff slabs every 42 columns rising from row 0, height y + 35 + (seed/(n+4))
                    // % 43, each with a notched top and slanted strata every 16 rows.
                    for(int cx=-12,n=0;cx<x.W;cx+=42,n++){int h=35+seed/(n+4)%43;x.Rect(cx,0,35,y+h,fill);x.Line(cx,y+h,cx+19,y+h+7,edge);x.Line(cx+19,y+h+7,cx+35,y+h-3,edge);for(int ly=14;ly<y+h;ly+=16)x.Line(cx+3,ly,cx+31,ly+3,edge);}
                    // Layer 1 adds buildings with two flattened ellipses in p.Far beside each,
                    // plus a row of short dashes along row 3.
                    if(layer==1){for(int px=26;px<x.W;px+=96){Building(x,px,8,57,31,fill,edge,p.Detail,seed);x.Rect(px+6,37,46,3,edge);x.Ellipse(px+76,55,12,5,p.Far,true);x.Ellipse(px+71,69,10,4,p.Far,true);}
                    for(int px=6;px<x.W;px+=31)x.Line(px,3,px+15,3,p.Detail);} break;
                case EarthBackdropBiome.Savanna:
                    x.Rect(0,0,x.W,y+10,fill);
                    // Low hills every 84 columns, each with a flat-canopy tree.
                    for(int cx=-9;cx<x.W;cx+=84){x.Triangle(cx,y,cx+38,y+26,cx+89,y,fill);Tree(x,cx+41,y,62,fill,edge,true);}
                    // On layer 1 a single hut, a mast and a dish are drawn at fixed positions.
                    if(layer==1){Building(x,22,10,39,19,fill,edge,p.Detail,seed);x.Rect(81,10,4,55,edge);Dish(x,83,64,edge);} break;
                case EarthBackdropBiome.DataCentre:
                    // Tall server racks every 41 columns; each 11-row slot gets a bay, a Detail
                    // light and an Accent strip, and a slanted line sits above each rack.
                    for(int cx=-4;cx<x.W;cx+=41){Building(x,cx,y,34,119,fill,edge,p.Detail,seed);for(int py=y+12;py<y+111;py+=11){x.Rect(cx+5,py,25,7,edge);x.Rect(cx+8,py+2,3,2,p.Detail);x.Rect(cx+15,py+2,9,1,p.Accent);}x.Line(cx+31,y+119,cx+35,y+145,edge);}
                    break;
            }
        }
        /// <summary>
        /// Draws one large foreground frame at the left edge, chosen by biome. Any biome not named
        /// in the first four branches (City, Coast, Underground, DataCentre, Industrial) gets the
        /// post-and-beam structure in the last branch, and Coast adds two diagonal lines to it.
        /// </summary>
        private static void NearFrame(Pixels x,Palette p,EarthBackdropBiome b,int seed)
        { if(b==EarthBackdropBiome.SubtropicalCourtyard){Palm(x,16,0,106,p.Mid);x.Line(2,0,25,28,p.Edge);x.Line(4,0,30,14,p.Detail);for(int i=0;i<4;i++){x.Line(x.W-17,0,x.W-31-i*6,26+i*7,p.Mid);x.Line(x.W-17,0,x.W-5+i*4,18+i*6,p.Edge);}}
          else if(b==EarthBackdropBiome.Forest||b==EarthBackdropBiome.Savanna)Tree(x,15,0,107,p.Mid,p.Edge,b==EarthBackdropBiome.Savanna);
          else if(b==EarthBackdropBiome.Desert||b==EarthBackdropBiome.Historic)Ruin(x,9,0,75,p.Mid,p.Edge);
          else if(b==EarthBackdropBiome.Mountain||b==EarthBackdropBiome.Arctic||b==EarthBackdropBiome.Geothermal||b==EarthBackdropBiome.Quarry){x.Triangle(-17,0,13,78,42,0,p.Mid);x.Line(13,78,22,49,p.Edge);if(b==EarthBackdropBiome.Arctic)x.Line(3,60,13,78,p.Detail);}
          else {x.Rect(12,0,5,92,p.Mid);x.Rect(10,89,42,5,p.Mid);x.Rect(47,91,5,44,p.Mid);x.Rect(45,119,9,3,p.Edge);if(b==EarthBackdropBiome.Coast){x.Line(16,93,48,131,p.Edge);x.Line(48,131,92,102,p.Edge);}else{x.Rect(9,56,12,3,p.Edge);x.Rect(9,33,12,3,p.Edge);}}
        }
        /// <summary>
        /// Fills the block, then adds an edge stripe along its base row and left side. Windows sit
        /// on a 10-by-13 grid; one is lit in the window colour when (seed + wy*3 + wx) % 5 &lt; 2.
        /// With seed 0 the first window (wx 7, wy 8) gives 31 % 5 = 1 and is lit. Two top blocks
        /// finish it.
        /// </summary>
        private static void Building(Pixels x,int left,int y,int w,int h,Color32 fill,Color32 edge,Color32 window,int seed)
        { x.Rect(left,y,w,h,fill);x.Rect(left,y+h-3,w,3,edge);x.Rect(left,y,2,h,edge);for(int wy=8;wy<h-8;wy+=13)for(int wx=7;wx<w-5;wx+=10)if((seed+wy*3+wx)%5<2)x.Rect(left+wx,y+wy,3,4,window);else x.Rect(left+wx,y+wy,3,4,edge);x.Rect(left+5,y,7,12,edge);x.Rect(left+w-12,y,6,16,edge); }
        /// <summary>
        /// The trunk is three quarters of h tall. A flat tree gets two branches and a wide oval
        /// canopy; otherwise three triangles stack downward from the top, each h/5 lower and 5
        /// pixels wider. With h = 60 the tiers start at y+60, y+48 and y+36 with half-widths 12, 17
        /// and 22.
        /// </summary>
        private static void Tree(Pixels x,int cx,int y,int h,Color32 fill,Color32 edge,bool flat)
        { x.Rect(cx-2,y,4,h*3/4,edge);if(flat){x.Line(cx,y+h*2/3,cx-17,y+h-12,edge);x.Line(cx,y+h*2/3,cx+21,y+h-8,edge);x.Ellipse(cx,y+h-7,29,8,fill,true);x.Ellipse(cx-15,y+h-10,15,6,edge,true);x.Rect(cx-24,y+h-13,51,3,fill);}else for(int i=0;i<3;i++){int top=y+h-i*h/5,width=h/5+i*5;x.Triangle(cx-width,top-h/3,cx,top,cx+width,top-h/3,fill);x.Line(cx-width+2,top-h/3,cx+width-1,top-h/3,edge);} }
        /// <summary>
        /// Shaft 10 pixels wide with 16-pixel caps at top and bottom and two fluting lines inset
        /// from the caps.
        /// </summary>
        private static void Column(Pixels x,int cx,int y,int h,Color32 fill,Color32 detail)
        { x.Rect(cx-5,y,10,h,fill);x.Rect(cx-8,y,16,4,detail);x.Rect(cx-8,y+h-5,16,5,detail);x.Line(cx-2,y+7,cx-2,y+h-8,detail);x.Line(cx+2,y+7,cx+2,y+h-8,detail); }
        /// <summary>
        /// A slightly leaning trunk ending at (cx+3, y+h), with five two-segment fronds fanning out
        /// for i from -2 to 2.
        /// </summary>
        private static void Palm(Pixels x,int cx,int y,int h,Color32 c)
        { x.Line(cx,y,cx+3,y+h,c);for(int i=-2;i<=2;i++){x.Line(cx+3,y+h,cx+i*9,y+h-5-Math.Abs(i)*4,c);x.Line(cx+i*9,y+h-5-Math.Abs(i)*4,cx+i*13,y+h-13-Math.Abs(i)*3,c);} }
        /// <summary>
        /// Mast from y up h rows, then a jib and hook line near the top, and zigzag bracing every
        /// 13 rows up the mast.
        /// </summary>
        private static void Crane(Pixels x,int cx,int y,int h,Color32 c)
        { x.Rect(cx,y,4,h,c);x.Line(cx+2,y+h,cx-35,y+h+11,c);x.Line(cx-35,y+h+11,cx+30,y+h+11,c);x.Line(cx+30,y+h+11,cx+30,y+29,c);for(int yy=3;yy<h-7;yy+=13){x.Line(cx,y+yy,cx+12,y+yy+11,c);x.Line(cx+12,y+yy+11,cx,y+yy+11,c);} }
        /// <summary>
        /// Centred body with an oval cap at its top row, two bands at one and two thirds of its
        /// height, and a vertical seam.
        /// </summary>
        private static void Tank(Pixels x,int cx,int y,int w,int h,Color32 fill,Color32 detail)
        { x.Rect(cx-w/2,y,w,h,fill);x.Ellipse(cx,y+h,w/2,5,detail,true);x.Rect(cx-w/2,y+h/3,w,2,detail);x.Rect(cx-w/2,y+h*2/3,w,2,detail);x.Line(cx+w/2-4,y,cx+w/2-4,y+h,detail); }
        private static void Dish(Pixels x,int cx,int y,Color32 c)
        { x.Line(cx,y,cx,y+14,c);x.Line(cx-18,y+20,cx-10,y+9,c);x.Line(cx-10,y+9,cx+8,y+6,c);x.Line(cx+8,y+6,cx+18,y+18,c);x.Line(cx-18,y+20,cx+18,y+18,c);x.Line(cx,y+13,cx+7,y+25,c);x.Rect(cx+5,y+23,4,4,c); }
        /// <summary>
        /// Two columns, the right one 9 rows shorter, with rubble blocks at their tops and short
        /// cross marks along the left shaft.
        /// </summary>
        private static void Ruin(Pixels x,int cx,int y,int h,Color32 fill,Color32 edge){Column(x,cx,y,h,fill,edge);Column(x,cx+24,y,h-9,fill,edge);x.Rect(cx-8,y+h-7,17,7,edge);x.Rect(cx+18,y+h-16,15,6,edge);for(int oy=14;oy<h-7;oy+=13)x.Line(cx-4,y+oy,cx+4,y+oy,edge);}
        /// <summary>
        /// Three tiers, each 17 rows higher with the roof narrowing 47, 38, 29; each tier has
        /// walls, a sloped roof, an eave bar and a central post, then a finial on top.
        /// </summary>
        private static void Pagoda(Pixels x,int cx,int y,Color32 fill,Color32 edge)
        { for(int i=0;i<3;i++){int roof=47-i*9;int yy=y+i*17;x.Rect(cx-roof/2+6,yy,roof-12,15,fill);x.Line(cx-roof/2,yy+14,cx,yy+21,edge);x.Line(cx,yy+21,cx+roof/2,yy+14,edge);x.Rect(cx-roof/2,yy+14,roof,2,edge);x.Rect(cx-2,yy,4,13,edge);}x.Line(cx,y+55,cx,y+64,edge); }
        /// <summary>
        /// Draws a marker only on layer 1, anchored 56 columns from the right edge and 25 rows up.
        /// The shape is picked by exact match on the group code, and an empty or unknown code gets
        /// the default ring. Several cases reuse Building, Column, Tank, Dish and Pagoda with the
        /// palette roles swapped.
        /// </summary>
        private static void Invasion(Pixels x,Palette p,string group,int layer,int seed)
        { if(layer!=1)return;int ux=x.W-56,uy=25;switch(group){case"E09":x.Rect(ux-8,uy,16,36,p.Edge);x.Rect(ux-11,uy+33,22,5,p.Detail);x.Ellipse(ux+23,uy+13,13,7,p.Edge,true);x.Rect(ux+20,uy,6,10,p.Detail);break;case"E10":x.Ellipse(ux,uy+37,22,22,p.Edge,false);x.Ellipse(ux,uy+37,19,19,p.Detail,false);x.Rect(ux-29,uy,58,3,p.Edge);break;case"E19":for(int n=0;n<4;n++)for(int c=0;c<3;c++){int px=ux+c*10-15,py=uy+n*10;x.Rect(px,py,9,9,p.Edge);x.Rect(px+2,py+2,3,3,n%2==0?p.Accent:p.Detail);} break;case"E02":x.Rect(ux-10,uy,22,29,p.Edge);x.Rect(ux-7,uy+16,16,9,p.Accent);x.Line(ux-4,uy+17,ux+5,uy+22,p.Detail);x.Rect(ux-4,uy+3,10,9,p.Mid);break;case"E03":x.Rect(ux-22,uy,45,25,p.Edge);x.Rect(ux-19,uy+3,39,18,p.Mid);x.Rect(ux-18,uy+26,43,4,p.Accent);for(int n=0;n<4;n++)x.Rect(ux-14+n*9,uy+7,4,10,p.Detail);break;case"E04":Column(x,ux-11,uy,49,p.Edge,p.Detail);Column(x,ux+17,uy,49,p.Edge,p.Detail);x.Rect(ux-19,uy+45,44,7,p.Edge);x.Ellipse(ux+3,uy+51,6,4,p.Accent,true);break;case"E14":x.Rect(ux-21,uy,42,9,p.Edge);x.Rect(ux-16,uy+9,32,9,p.Detail);x.Rect(ux-11,uy+18,22,9,p.Edge);x.Rect(ux-5,uy+27,10,10,p.Detail);break;case"E07":x.Rect(ux-16,uy,32,28,p.Edge);x.Triangle(ux-22,uy+27,ux,uy+49,ux+22,uy+27,p.Detail);x.Rect(ux-5,uy+7,10,15,p.Mid);break;case"E08":Pagoda(x,ux,uy,p.Edge,p.Detail);x.Rect(ux-19,uy+7,3,9,p.Accent);x.Rect(ux+17,uy+7,3,9,p.Accent);break;case"E06":Column(x,ux-18,uy,47,p.Edge,p.Detail);Column(x,ux+17,uy,47,p.Edge,p.Detail);x.Rect(ux-27,uy+45,53,6,p.Detail);x.Triangle(ux-29,uy+51,ux,uy+66,ux+28,uy+51,p.Edge);break;case"E18":x.Rect(ux-24,uy+22,48,4,p.Accent);x.Triangle(ux-25,uy+26,ux,uy+33,ux+25,uy+26,p.Edge);for(int h=-18;h<=18;h+=9)x.Rect(ux+h,uy+7,5,12,p.Detail);break;case"E17":x.Ellipse(ux,uy+26,27,27,p.Edge,false);x.Ellipse(ux,uy+26,22,22,p.Accent,false);x.Line(ux-15,uy+11,ux+13,uy+39,p.Detail);x.Rect(ux-31,uy-1,62,3,p.Edge);break;case"E11":x.Rect(ux-17,uy,34,46,p.Edge);x.Rect(ux-11,uy+7,22,31,p.Mid);for(int y=11;y<34;y+=8)x.Rect(ux-6,uy+y,12,3,p.Accent);x.Rect(ux-24,uy+3,7,21,p.Detail);break;case"E13":Building(x,ux-24,uy,48,24,p.Edge,p.Detail,p.Mid,seed);x.Rect(ux-25,uy+24,50,3,p.Detail);Dish(x,ux,uy+28,p.Edge);break;case"E21":x.Rect(ux-23,uy,46,56,p.Edge);for(int y=6;y<53;y+=9)x.Line(ux-18,uy+y,ux+18,uy+y,p.Detail);x.Line(ux-15,uy,ux+14,uy+54,p.Accent);break;case"E15":Building(x,ux-21,uy,42,25,p.Edge,p.Detail,p.Mid,seed);x.Triangle(ux-25,uy+25,ux,uy+43,ux+25,uy+25,p.Edge);x.Rect(ux-5,uy+32,10,6,p.Accent);x.Line(ux-10,uy+29,ux+11,uy+7,p.Mid);break;case"E22":x.Ellipse(ux,uy+27,21,25,p.Edge,true);x.Ellipse(ux,uy+27,17,21,p.Mid,true);x.Rect(ux-23,uy,46,5,p.Detail);x.Rect(ux-11,uy+13,23,9,p.Accent);break;case"E20":x.Rect(ux-18,uy,36,58,p.Edge);x.Triangle(ux-18,uy+58,ux,uy+73,ux+18,uy+58,p.Detail);x.Rect(ux-25,uy+7,7,47,p.Detail);x.Rect(ux+18,uy+7,7,47,p.Detail);x.Rect(ux-7,uy+34,14,8,p.Accent);break;case"E12":x.Rect(ux-15,uy,30,38,p.Edge);x.Ellipse(ux,uy+38,15,6,p.Detail,true);x.Ellipse(ux,uy+2,15,5,p.Detail,true);x.Rect(ux-9,uy+9,18,23,p.Mid);x.Ellipse(ux,uy+22,7,9,p.Accent,false);break;case"E05":x.Line(ux-25,uy,ux-19,uy+52,p.Edge);x.Line(ux+25,uy,ux+19,uy+52,p.Edge);x.Rect(ux-25,uy+49,50,7,p.Edge);x.Ellipse(ux,uy+29,18,23,p.Accent,false);break;case"E16":x.Rect(ux-17,uy,34,48,p.Edge);x.Ellipse(ux,uy+42,17,16,p.Detail,true);x.Rect(ux-13,uy+5,26,39,p.Mid);x.Rect(ux-8,uy+15,16,19,p.Accent);x.Line(ux-7,uy+12,ux+8,uy+31,p.Detail);break;case"E01":Tank(x,ux,uy,34,49,p.Edge,p.Detail);x.Rect(ux-25,uy+16,9,17,p.Accent);x.Rect(ux+16,uy+16,9,17,p.Accent);x.Line(ux-24,uy+17,ux-34,uy+7,p.Edge);break;default:x.Ellipse(ux,uy+29,23,27,p.Edge,false);x.Ellipse(ux,uy+29,19,23,p.Accent,false);x.Rect(ux-9,uy+20,18,18,p.Mid);for(int i=0;i<3;i++)x.Line(ux-8+i*8,uy+22,ux-8+i*8,uy+35,p.Detail);break; } }

        /// <summary>
        /// Row-major canvas: pixel (x, y) lives at Values[y * W + x]. Every primitive clips to the
        /// canvas, so shapes may extend past any edge.
        /// </summary>
        private sealed class Pixels
        {
            public readonly int W, H;
            public readonly Color32[] Values;
            public Pixels(int w, int h) { W = w; H = h; Values = new Color32[w * h]; }
            public void Dot(int x, int y, Color32 c) { if (x >= 0 && x < W && y >= 0 && y < H) Values[y * W + x] = c; }
            public void Rect(int x, int y, int w, int h, Color32 c)
            { for (int py = Math.Max(0, y); py < Math.Min(H, y + h); py++) for (int px = Math.Max(0, x); px < Math.Min(W, x + w); px++) Values[py * W + px] = c; }
            /// <summary>
            /// Integer Bresenham for all directions with a single error term; both endpoints are
            /// drawn. Off-canvas steps are still walked but dropped by Dot.
            /// </summary>
            public void Line(int x0, int y0, int x1, int y1, Color32 c)
            {
                int dx = Math.Abs(x1 - x0), sx = x0 < x1 ? 1 : -1, dy = -Math.Abs(y1 - y0), sy = y0 < y1 ? 1 : -1, err = dx + dy;
                while (true)
                {
                    Dot(x0, y0, c);
                    if (x0 == x1 && y0 == y1) return;
                    int twice = err * 2;
                    if (twice >= dy) { err += dy; x0 += sx; }
                    if (twice <= dx) { err += dx; y0 += sy; }
                }
            }
            /// <summary>
            /// Scans the clamped bounding box and plots each pixel whose three edge tests share a
            /// sign, so either winding fills and edge pixels count. For collinear corners the three
            /// values sum to zero, so only pixels exactly on the line pass.
            /// </summary>
            public void Triangle(int ax, int ay, int bx, int by, int cx, int cy, Color32 c)
            {
                int minX = Math.Max(0, Math.Min(ax, Math.Min(bx, cx))), maxX = Math.Min(W - 1, Math.Max(ax, Math.Max(bx, cx)));
                int minY = Math.Max(0, Math.Min(ay, Math.Min(by, cy))), maxY = Math.Min(H - 1, Math.Max(ay, Math.Max(by, cy)));
                for (int py = minY; py <= maxY; py++)
                    for (int px = minX; px <= maxX; px++)
                    {
                        long e0 = Side(px, py, ax, ay, bx, by), e1 = Side(px, py, bx, by, cx, cy), e2 = Side(px, py, cx, cy, ax, ay);
                        if ((e0 >= 0 && e1 >= 0 && e2 >= 0) || (e0 <= 0 && e1 <= 0 && e2 <= 0)) Dot(px, py, c);
                    }
            }
            /// <summary>
            /// Scans the clamped bounding box with the integer test ox²·ry² + oy²·rx² ≤ rx²·ry²,
            /// held in long to avoid overflow.
            /// </summary>
            public void Ellipse(int cx, int cy, int rx, int ry, Color32 c, bool filled)
            {
                for (int py = Math.Max(0, cy - ry); py <= Math.Min(H - 1, cy + ry); py++)
                    for (int px = Math.Max(0, cx - rx); px <= Math.Min(W - 1, cx + rx); px++)
                    {
                        long ox = px - cx, oy = py - cy;
                        if (ox * ox * ry * ry + oy * oy * rx * rx > (long)rx * rx * ry * ry) continue;
                        // For an outline, points strictly inside an ellipse with both radii
                        // reduced by 2 are skipped, leaving a ring about 2 pixels thick. With
                        // radius 1 or less the shape is drawn filled.
                        if (!filled && rx > 1 && ry > 1)
                        {
                            long ix = rx - 2, iy = ry - 2;
                            if (ox * ox * iy * iy + oy * oy * ix * ix < ix * ix * iy * iy) continue;
                        }
                        Dot(px, py, c);
                    }
            }
            /// <summary>
            /// Cross product of (p − v) and (u − v); its sign tells which side of the line through
            /// u and v the point p lies on, and it is zero on the line. Long arithmetic keeps the
            /// products from overflowing.
            /// </summary>
            internal static long Side(int px, int py, int ux, int uy, int vx, int vy) { return (long)(px - vx) * (uy - vy) - (long)(ux - vx) * (py - vy); }
        }
    }
}
