/*
 * Builds enemy body and weapon sprites at runtime from character-grid pixel patterns and caches
 * them by integer key. Body checks the archetype, clamps the pose and wraps the frame. It then
 * returns a cached sprite, hands archetype id 11 to Bruiser's procedural 48px painter, or stamps
 * patterns onto a 32px Canvas, with Human and Feet supplying shared limbs and per-pose bob and
 * lean offsets. Weapon follows the same cache-then-stamp path for the archetypes it lists. Canvas
 * maps each pattern character to a colour, lets later stamps overwrite earlier ones and turns the
 * buffer into a point-filtered sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.Art
{
    /// <summary>Native pixel-art enemy body stages, armour and dedicated 32px weapons used by the combat model.</summary>
    public static class EnemySpriteVisuals
    {
        /// <summary>
        /// Frames per pose, indexed by pose 0 to 8. Body wraps any frame number into range with
        /// these counts, so the frame digit of a cache key always stays below 10.
        /// </summary>
        public static readonly int[] FrameCounts = { 2, 8, 3, 3, 4, 2, 2, 3, 2 };

        /// <summary>
        /// Body sprite cache keyed by id*100 + pose*10 + frame, shared by the Canvas path and
        /// Bruiser.
        /// </summary>
        private static readonly Dictionary<int, Sprite> bodies = new Dictionary<int, Sprite>();
        /// <summary>
        /// Weapon sprite cache keyed by archetype id. Archetypes that have no weapon are never
        /// stored.
        /// </summary>
        private static readonly Dictionary<int, Sprite> weapons = new Dictionary<int, Sprite>();
        /// <summary>
        /// Head patterns where each character names a pigment in Canvas.Color and '.' leaves the
        /// pixel untouched. Human picks one by index and Creeperish stamps index 5 directly. The
        /// Replace calls remove or change characters that Color would reject with an exception.
        /// </summary>
        private static readonly string[][] Heads =
        {
            new[]{
                "..oooooo..", ".obbbhbbo.", "obbbbbbbbo", "ooffffffoo", "offovvoffo", ".offddffo.",
                "..oooooo.."},
            new[]{
                "..oooooo..", ".osbbbsso.", "osbbhhbbso", "osooooooSo".Replace('S','s'), "offovvoffo", ".offddffo.",
                "..oooooo.."},
            new[]{
                "...oooo...", "..orrrro..", ".orwrwwro.", "orrrrrrrro", "orwwrrwwro", ".offfffoo.",
                ".ofovvfo..", "..ooooo..."},
            new[]{
                ".oo.....oo.", "offo...offo", ".ofdo.odfo.", "..oddddo...", "..ofvvfo...", "...offo...."},
            new[]{
                ".o......o.", ".oro...oro", "..orroorro", "..orrhrrro", ".orvvrrvvo", ".orrddrrro",
                "..oroooro."},
            new[]{
                ".oooooooo.", ".obbbhbbo.", ".obbbbbbo.", ".obovvobo.", ".obovvobo.", ".obboobbo.",
                ".obbbhbbo.", ".oooooooo."},
            new[]{
                "ooooooooooo", "owqqqqqqqwo", "oqwqqqqqwqo", "oqqwhhwqqqo", "oqqoooooqqo", "oqovvvvvoqo",
                "oqowwwwwoqo", "ooooooooooo"},
            new[]{"..oooooo..", ".ossbbss o.".Replace(" ",""), "ossbbhhbso", "osssssssso", "osovvvvoso",
                ".ossff sso.".Replace(" ",""), "..orrooo.."},
        };
        /// <summary>
        /// Torso pattern shared by every archetype drawn through Human.
        /// </summary>
        private static readonly string[] Torso =
        {
            "..oooooo..", ".obbbhbbo.", "obbos sobbo".Replace(" ",""), "obbwwwwbbo", "obbbssbbfo", ".obboobbo.",
            "..oooooo.." };
        /// <summary>
        /// Vertical leg offset per walk frame. Callers add i*2 or 4 to the index so legs move out
        /// of phase, e.g. at frame 0 leg 1 reads Swing[2] = -1.
        /// </summary>
        private static readonly int[] Swing = { 0,0,-1,-2,0,0,1,2 };
        /// <summary>
        /// Eight leg step frames. Human draws the back leg with step (f+4)%8 and the front leg with
        /// f, which keeps them half a cycle apart.
        /// </summary>
        private static readonly string[][] Steps =
        {
            new[]{"op...","opp..",".opp.","..oss"}, new[]{".op..",".opp.","..op.","..oss"},
            new[]{"..op.","..op.",".opp.",".oss."}, new[]{".opp.","opp..","oss..",".oo.."},
            new[]{"...po","..ppo",".ppo.","sso.."}, new[]{"..po.",".ppo.",".po..","sso.."},
            new[]{".po..",".po..",".ppo.",".sso."}, new[]{".ppo.","..ppo","..sso","..oo."},
        };

        public static Sprite Body(EnemyArchetype type, int pose, int frame)
        {
            // Ids outside 0..11 throw. An out-of-range pose silently falls back to 0.
            int id = (int)type; if (id < 0 || id > 11) throw new ArgumentOutOfRangeException("type");
            pose = pose < 0 || pose >= FrameCounts.Length ? 0 : pose;
            // Positive modulo so negative or large frame counters wrap, e.g. pose 1 with frame -1
            // gives ((-1%8)+8)%8 = 7.
            frame = ((frame % FrameCounts[pose]) + FrameCounts[pose]) % FrameCounts[pose];
            // Packs id, pose and frame into decimal digits, e.g. id 3, pose 2, frame 1 gives 321.
            // Keys stay unique because pose and frame are both below 10.
            int key = id * 100 + pose * 10 + frame; Sprite cached;
            if (bodies.TryGetValue(key, out cached)) return cached;
            // Id 11 is painted procedurally at 48px instead of on a 32px Canvas, and Bruiser
            // stores its own result in the cache.
            if (id == 11) return Bruiser(pose, frame, key);
            // The Canvas keeps the archetype id, which selects the colour of 'b' pixels.
            var p = new Canvas(id);
            // Vertical body offset per pose and frame, in canvas pixels where larger y is lower,
            // e.g. pose 0 frame 1 gives 1 and pose 6 frame 0 gives -2.
            int bob = pose == 1 ? new[] { 0, -1, 0, 1, 0, -1, 0, 1 }[frame] :
                pose == 0 ? frame :
                pose == 6 ? -2 + frame : pose == 4 ? new[] { 0, -1, 0, 1 }[frame] :
                pose == 3 ? new[] { 0, -1, 1 }[frame] : pose == 8 ? 1 : 0;
            // Horizontal shift per pose and frame, e.g. pose 2 frame 0 gives -1 and pose 4 frame 3
            // gives 2.
            int lean = pose == 7 ? new[] { -1, 2, 1 }[frame] : pose == 2 ? frame - 1 :
                pose == 5 ? -1 + frame : pose == 4 ? new[] { -1, 1, -2, 2 }[frame] : 0;
            // Each case stamps its parts back to front, because a later stamp overwrites earlier
            // pixels wherever its characters are not '.'.
            switch (type)
            {
                case EnemyArchetype.GuardBrawler: Human(p, 0, pose, frame, bob, lean); break;
                case EnemyArchetype.GuardShooter: Human(p, 1, pose, frame, bob, lean); break;
                case EnemyArchetype.MushroomTrooper:
                    p.Stamp(new[]{"......oooooo......","....oorrrrrroo....","...orwwrrrrwwro...",
                        "..orrrrrwwrrrrro..",".orrrwwrrrrwwrrro.","orrrwwrrwwrrwwrrro",
                        ".oooooooooooooooo.","....offffffo......","....ofovvffo......",
                        ".....offffo.......",".....oooooo......."}, 7 + lean, 8 + bob);
                    Feet(p, pose, frame, 11, 19 + bob, 21); break;
                case EnemyArchetype.ArmoredTurtle:
                    // Four legs spaced 4px apart. On pose 1 each leg also takes a Swing offset
                    // shifted by i*2 frames.
                    for (int i=0;i<4;i++)p.Stamp(new[]{"ofo","offo","oooo"},7+i*4,20+bob+(pose==1?Swing[(frame+i*2)%8]:0));
                    p.Stamp(new[]{"....ooooooo.....","..oorhhhhhr oo...".Replace(" ",""),
                        ".orhhrrrrhhro...","orhrrhrrhrhhro..","orhhrrhhrrhhro..","orrrrrrrrrrrro..",
                        ".owwwwwwwwwo....","..ooooooooo....."},6+lean,11+bob);
                    // In pose 7 this pattern slides one pixel right per frame, on top of lean.
                    p.Stamp(new[]{".oooo.","ofvvfo","offffo",".oooo."}, 22 + lean + (pose == 7 ? frame : 0), 15 + bob); break;
                case EnemyArchetype.HeadPest:
                    p.Stamp(new[]{"..oooooooooo..",".ohhhwwhhhhho.","ohhfffffffhhho",".oooooooooooo."},
                        9 + lean, 13 + bob);
                    for (int i = 0; i < 4; i++)
                    {
                        int x = 7 + i * 5;
                        // Per-leg offset: pose 7 slides with the frame, pose 1 follows a wave
                        // phased by i*2, and other poses use a fixed 1.
                        int shift = pose == 7 ? frame :
                            pose == 1 ? new[] { 0, 1, 2, 1, 0, -1, -2, -1 }[(frame + i * 2) % 8] : 1;
                        p.Stamp(new[]{"ow.",".wo","..o"}, x + shift, 16 + bob);
                    }
                    p.Stamp(new[]{".oo...","o..wo.","...oww",".....o"}, 23 + lean, 10 + bob); break;
                case EnemyArchetype.EmberImp:
                    Human(p, 4, pose, frame, bob, lean);
                    p.Stamp(new[]{"..orrro..",".orwwrro.","orrwwrrro",".ooooooo."},
                        11 + lean, 14 + bob);
                    // Drawn only in pose 7, at a fixed position that ignores bob and lean.
                    if (pose == 7) p.Stamp(new[]{".r..","ryr.","rwwr",".rr."}, 24, 13); break;
                case EnemyArchetype.Creeperish:
                    p.Stamp(Heads[5], 11 + lean, 7 + bob);
                    p.Stamp(new[]{"..oooooo..",".obhhbbbo.",".obbbbbbo.",".obbsbsbo.",
                        ".obbbhbbo.","..oooooo.."}, 11 + lean, 15 + bob);
                    for (int i = 0; i < 4; i++)
                    {
                        int x = 10 + i * 3; int y = 21 + bob + (pose == 1 ? Swing[(frame + i * 2) % 8] : 0);
                        p.Stamp(new[]{"obo","obo","oso"}, x, y);
                    }
                    if (pose == 2)
                    {
                        // The second pixel alternates colour between even and odd frames.
                        p.Dot(14,11,'r'); p.Dot(18,11,frame % 2 == 0 ? 'w' : 'r');
                    }
                    break;
                case EnemyArchetype.CardboardCommando:
                    Human(p, 6, pose, frame, bob, lean);
                    p.Stamp(new[]{"ooooooo","owqqqwo","oqwqwqo","oqqwqqo","oqwqwqo","owqqqwo",
                        "ooooooo"}, 12 + lean, 14 + bob); break;
                case EnemyArchetype.AshNinja:
                    Human(p, 7, pose, frame, bob, lean);
                    p.Stamp(new[]{"..rrrrr","rrrwwrr",".rrrrr.","..rr..."}, 4 + frame % 2, 12 + bob); break;
                case EnemyArchetype.NervousTurret:
                    p.Stamp(new[]{"...oooooooo...","..ohhhhhhhho..",".ohhsssshhhho.","ohhssvvvsshhho",
                        "ohhsvwwwvshhho","ohhssvvvsshhho",".ohhssssh hhho.".Replace(" ",""),
                        "..oooooooooo.."}, 9 + lean, 8 + bob);
                    p.Stamp(new[]{"...osso...","..osssso..","..ohhhho..",".osssssso.","oooooooooo"},
                        11, 16 + bob);
                    for (int i = 0; i < 3; i++)
                        p.Stamp(new[]{"oso","oso","oso","ooo"}, 8 + i * 7, 21 + (pose == 1 ? Swing[(frame + i * 2) % 8] : 0));
                    if (pose == 2 || pose == 7) { p.Dot(16,12,'w'); p.Dot(17,12,frame % 2 == 0 ? 'y' : 'r'); }
                    break;
                case EnemyArchetype.Fanghound:
                    for (int i=0;i<4;i++)p.Stamp(new[]{"oso","ofo","ooo"},8+i*5,19+bob+(pose==1?Swing[(frame+i*2)%8]:0));
                    p.Stamp(new[]{".oooooooooooo....","ohhhshhhhshhh o..".Replace(" ",""),
                        "ohhsssssshhhffo..",".ohhhshhhhfffffo.","..ooooooooooooo.."},6+lean,14+bob);
                    p.Stamp(new[]{"..oo..oo..","..osoo so..".Replace(" ",""),".offffffo.","ofvvfffvfo",
                        "offfffff fo".Replace(" ",""),".owwwwwo..","..ooooo..."},20+lean,10+bob);
                    p.Stamp(new[]{"os..",".so.","..oo"},3,12+bob); break;
            }
            // Pose overlays come last so they sit over the body. They move one pixel down per
            // frame and ignore lean.
            if (pose == 3) p.Stamp(new[]{".y.","yyy",".y."},24,6 + frame);
            if (pose == 4) p.Stamp(new[]{".v","vw",".v"},26,5 + frame);
            if (pose == 8) p.Stamp(new[]{"w.w",".w.","w.w"},24,7 + frame);
            // The name joins the enum name, pose and frame. Add cannot meet an existing key,
            // because the lookup above already returned for cached keys.
            Sprite sprite = p.Build(type + "/" + pose + "/" + frame); bodies.Add(key, sprite); return sprite;
        }

        static void Human(Canvas p, int head, int pose, int frame, int bob, int lean)
        {
            // Leg step index: pose 1 uses the frame, pose 4 doubles it (frames 0..3 map to steps
            // 0, 2, 4, 6), pose 6 uses 2+frame, and all other poses use step 0.
            int f = pose == 1 || pose == 4 ? pose == 4 ? frame * 2 : frame : pose == 6 ? 2 + frame : 0;
            // Back leg first, then torso and head, then the front leg so it overlaps the body.
            p.Stamp(Steps[(f + 4) % 8], 10, 21 + bob);
            p.Stamp(Torso, 11 + lean, 14 + bob);
            p.Stamp(Heads[head], 11 + lean, 7 + bob);
            p.Stamp(Steps[f], 17, 21 + bob);
            // Poses 3 and 4 get two side blocks, and only the right one follows lean. Poses 2 and
            // 7 get one wide block in front, and all other poses get a single narrow block.
            if (pose == 3 || pose == 4)
            {
                p.Stamp(new[]{"oooo","offo","obbo","obbo","oooo"}, 7, 10 + bob);
                p.Stamp(new[]{"oooo","offo","obbo","obbo","oooo"}, 21 + lean, 10 + bob);
            }
            else if (pose == 2 || pose == 7)
            {
                p.Stamp(new[]{"ooooooo","obbbffo","obbbffo","ooooooo"}, 19 + lean, 15 + bob);
            }
            else
            {
                p.Stamp(new[]{"ooo","obo","ofo","ofo","ooo"}, 21 + lean, 17 + bob);
            }
        }

        static Sprite Bruiser(int pose, int frame, int key)
        {
            // 48x48 buffer. Entries never written keep the default Color32, which is fully
            // transparent.
            var data = new Color32[48*48];
            // On pose 1 the whole figure alternates between 0 and 1 pixel of vertical offset.
            int walk = pose == 1 ? frame % 2 : 0;
            // Scans a 27x38 region and paints only points inside at least one of the four
            // overlapping rectangles.
            for (int y=0;y<38;y++) for (int x=0;x<27;x++)
            {
                bool head = y<9 && x>6 && x<21;
                bool body = y>=9 && y<20 && x>1 && x<26;
                bool legs = y>=15 && y<27 && x>5 && x<22;
                bool arms = y>=27 && ((x>5 && x<12) || (x>16 && x<23));
                if (!head && !body && !legs && !arms) continue;
                // Source x is shifted 10 right. On pose 1 the rows from y 27 shift sideways in
                // opposite directions, e.g. frame 2 moves x<14 by +1 and the rest by -1.
                int use = x + 10 + (arms && pose == 1 ? (x < 14 ? (frame % 3) - 1 : 1 - (frame % 3)) : 0);
                // Outline colour on the listed rows and columns, otherwise a colour by region and
                // pose. The three ifs below paint stripes over this result.
                var c = x==7 || x==20 || y==0 || y==37 || y==9
                    ? new Color32(30,32,35,255)
                    : y<9 ? new Color32(142,65,52,255)
                        : pose == 5 ? new Color32(155,95,77,255)
                            : new Color32(83,98,83,255);
                if (y==4 && x>10 && x<19) c=new Color32(245,192,57,255);
                if (y==15 && x>9 && x<18) c=new Color32(169,170,134,255);
                if ((y==12 || y==21) && x%4==0) c=new Color32(215,209,160,255);
                // Flips rows, since y counts from the top and texture rows from the bottom, after
                // a top offset of 5 plus walk, e.g. y 0 with walk 1 lands in texture row 41.
                data[(47-(5+y+walk))*48+use]=c;
            }
            var tex = new Texture2D(48,48,TextureFormat.RGBA32,false)
            { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            tex.SetPixels32(data); tex.Apply();
            var sprite = Sprite.Create(tex,new Rect(0,0,48,48),new Vector2(.5f,.5f),16f);
            // The indexer stores the sprite in the same cache that Body checks first.
            sprite.name = "Own Bruiser " + pose + " " + frame; bodies[key] = sprite; return sprite;
        }

        static void Feet(Canvas p,int pose,int frame,int left,int y,int right)
        {
            // On pose 1 the sway table moves the feet apart and together. The right foot mirrors
            // the sway and reads Swing four frames ahead, so the feet alternate.
            int sway=pose==1 ? new[]{-2,-1,0,1,2,1,0,-1}[frame] : pose==6 ? 1 : 0;
            p.Stamp(new[]{"ofo","offo","oooo"},left+sway,y+(pose==1?Swing[frame]:0));
            p.Stamp(new[]{"ofo","offo","oooo"},right-sway,y+(pose==1?Swing[(frame+4)%8]:0));
        }

        /// <summary>
        /// Only x varies, with the turret getting its own value; y is always 0.
        /// </summary>
        public static Vector2 WeaponAnchor(EnemyArchetype type)
        { return new Vector2(type == EnemyArchetype.NervousTurret ? 0.42f : 0.35f, 0f); }

        public static Sprite Weapon(EnemyArchetype type)
        {
            int id=(int)type; Sprite cached;
            if (weapons.TryGetValue(id, out cached)) return cached;
            string[] rows;
            switch (type)
            {
                case EnemyArchetype.GuardBrawler: rows = new[]{"...ooo..","...ow o..".Replace(" ",""),"...owo..",
                    "..owwo..",".owwwo..","..ooo..."}; break;
                // These two share a pattern but are cached under separate ids, and each Canvas id
                // can change the 'b' colour.
                case EnemyArchetype.GuardShooter: case EnemyArchetype.CardboardCommando:
                    rows = new[]{"...oooooooooooo..","..ohhsssshhhwwwo.","oohhss oooooooo..".Replace(" ",""),
                    "obbbso..........",".obbo...........","..oo............"}; break;
                case EnemyArchetype.AshNinja: rows = new[]{"............wo","..........owwo","........owwo..",
                    "......owwo....","....owwo......","...rrwo.......","..osso........",".osso........."}; break;
                case EnemyArchetype.NervousTurret: rows = new[]{"..oooooooooo....",".ohhhhhhhsssoooo",
                    "ohssshhhhwwwvvvo",".ohhhhhhhsssoooo","..oooooooooo...."}; break;
                // Archetypes without a case return null without caching, so every later call runs
                // the switch again.
                default: return null;
            }
            // Every weapon pattern is stamped at the same canvas offset (8,12).
            var p = new Canvas(id); p.Stamp(rows, 8, 12); Sprite sprite = p.Build("weapon " + type);
            weapons.Add(id, sprite); return sprite;
        }

        /// <summary>
        /// 32x32 pixel buffer for one sprite, addressed with y=0 at the top row.
        /// </summary>
        sealed class Canvas
        {
            readonly int type;
            readonly Color32[] pixels=new Color32[32*32];
            public Canvas(int t) { type=t; }
            public void Dot(int x,int y,char key)
            {
                // Out-of-range points are dropped, so an offset that pushes a pattern past an edge
                // just clips it. Rows are flipped because texture row 0 is the bottom.
                if (x<0 || y<0 || x>=32 || y>=32) return; pixels[(31-y)*32+x] = Color(key);
            }
            public void Stamp(string[] rows,int x,int y)
            {
                // '.' marks a transparent cell that keeps whatever was drawn before.
                for (int sy=0;sy<rows.Length;sy++)for (int sx=0;sx<rows[sy].Length;sx++)
                    if (rows[sy][sx]!='.') Dot(x+sx,y+sy,rows[sy][sx]);
            }
            Color32 Color(char c)
            {
                switch (c)
                {
                    case 'o': return new Color32(29,34,37,255); case 's': return new Color32(62,68,62,255);
                    case 'f': return new Color32(202,170,123,255); case 'd': return new Color32(110,82,61,255);
                    case 'v': return new Color32(125,221,208,255); case 'w': return new Color32(233,224,188,255);
                    case 'y': return new Color32(250,197,73,255); case 'r': return new Color32(181,66,47,255);
                    case 'q': return new Color32(160,114,69,255); case 'p': return new Color32(84,86,75,255);
                    // 'b' depends on the id passed to the constructor, and ids without their own
                    // branch get the last colour.
                    case 'b': return type==5 ? new Color32(158,56,48,255) : type==6 ? new Color32(91,139,68,255)
                        : type==1 ? new Color32(88,112,116,255) : type==8 ? new Color32(88,85,92,255)
                            : type==7 ? new Color32(160,114,69,255) : new Color32(132,129,78,255);
                    case 'h': return new Color32(174,178,129,255);
                    // Any character not listed here throws, a space included.
                    default: throw new ArgumentException("Undefined authored enemy pigment " + c);
                }
            }
            public Sprite Build(string name)
            {
                Texture2D tex=new Texture2D(32,32,TextureFormat.RGBA32,false){ name="Own native enemy "+name,
                    filterMode=FilterMode.Point, wrapMode=TextureWrapMode.Clamp };
                tex.SetPixels32(pixels); tex.Apply();
                // PPU 16 turns one bitmap pixel into one 1/16-unit world pixel.
                Sprite sprite=Sprite.Create(tex,new Rect(0,0,32,32),new Vector2(.5f,.5f),16f);
                sprite.name=name; return sprite;
            }
        }
    }
}
