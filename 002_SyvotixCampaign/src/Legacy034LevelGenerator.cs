/*
 * Builds block-based levels from catalog definitions and can write the result into a BlockWorld.
 * Generate chooses a generator by the definition's region. The two table-driven generators build a
 * height profile from knot lists. They then stamp tunnels, bridges, towers, galleries and buried
 * rooms, all sharing one per-column floor array of surface rows. Helpers write blocks through Put
 * and update floor where they move the surface, so flat pads, SafeRoute, spawn points, equipment
 * pockets and metrics have to run after every terrain edit. Build copies each non-empty cell into
 * the world and rebuilds it once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;
namespace Syvotix.Campaign
{
    /// <summary>
    /// Holds no static state. Every helper works on the LevelLayout and floor array passed to it,
    /// so generating one level cannot affect the next.
    /// </summary>
    public static class Legacy034LevelGenerator
    {
        public static LevelLayout Build(BlockWorld world, string levelId)
        {
            // A null world throws before any generation or world mutation happens.
            if (!world) throw new ArgumentNullException("world");
            LevelLayout layout = Generate(levelId);
            // Configure must come before any SetCell. Cells are addressed row-major, index y *
            // Width + x, which is the same indexing Put uses.
            world.Configure(layout.Width, layout.Height);
            for (int y = 0; y < layout.Height; y++)
                for (int x = 0; x < layout.Width; x++)
                {
                    int index = y * layout.Width + x;
                    // Empty cells are skipped rather than written. The support flag is passed only
                    // for blocks that are actually placed.
                    if (layout.Blocks[index] != BlockMaterial.Empty)
                        world.SetCell(x, y, layout.Blocks[index], layout.RequiresSupport[index]);
                }
            // Rebuild runs once, after all cells are set, rather than after each SetCell.
            world.Rebuild();
            return layout;
        }

        public static LevelLayout Generate(string levelId)
        {
            // The region id alone picks the generator. R01 and R02 are built here, and every other
            // region goes to the importer with the "legacy034" tag.
            LevelDefinition d = Legacy034CampaignCatalog.GetLevel(levelId);
            if (d.RegionId == "R01") return GenerateMvp(d);
            if (d.RegionId == "R02") return GenerateSecondRegion(d);
            return AlphaCampaignMapImporter.Generate(levelId, "legacy034");
        }

        static int[] MakeFloor(LevelDefinition d)
        {
            // Spreads RouteHeights evenly between column 8 and a right limit. Columns left of 8
            // get the first height and columns past the limit get the last. The limit is Width - 9
            // without a boss and Width - 38 with one. Example: Width 100, no boss, three heights:
            // the limit is 91; x = 49 gives (41 / 83) * 2 ≈ 0.99, so segment 0 at t ≈ 0.99, which
            // is nearly RouteHeights[1]. At least two heights are required.
            int[] floor = new int[d.Width];
            int horizontalLimit = d.Width - (string.IsNullOrEmpty(d.BossId) ? 9 : 38);
            for (int x = 0; x < d.Width; x++)
            {
                float progress = Mathf.Clamp01((x - 8f) / (horizontalLimit - 8f)) * (d.RouteHeights.Length - 1);
                // The Min keeps segment + 1 in range when progress reaches exactly Length - 1 at
                // or past the limit.
                int segment = Mathf.Min((int)progress, d.RouteHeights.Length - 2);
                floor[x] = Mathf.RoundToInt(Mathf.Lerp(d.RouteHeights[segment], d.RouteHeights[segment + 1], progress - segment));
            }
            return floor;
        }

        static void Flatten(int[] floor, int center, int radius)
        {
            // Levels the window to the centre column's height, then walks outward to both array
            // ends. Each column is clamped to within one row of its inner neighbour, so afterwards
            // no step on either side exceeds one row. Example: centre 44 at height 9, radius 3:
            // columns 41..47 become 9; a column 40 of 12 becomes 10, and a column 39 of 15 then
            // becomes 11.
            int height = floor[center];
            int left = Mathf.Max(0, center - radius), right = Mathf.Min(floor.Length - 1, center + radius);
            for (int x = left; x <= right; x++) floor[x] = height;
            for (int x = left - 1; x >= 0; x--) floor[x] = Mathf.Clamp(floor[x], floor[x + 1] - 1, floor[x + 1] + 1);
            for (int x = right + 1; x < floor.Length; x++) floor[x] = Mathf.Clamp(floor[x], floor[x - 1] - 1, floor[x - 1] + 1);
        }

        /// <summary>
        /// Returns the column centre, 1.9 above the floor row index, which is a standing point just
        /// above the surface cell.
        /// </summary>
        static Vector2 Standing(int x, int[] floor) { return new Vector2(x + .5f, floor[x] + 1.9f); }

        static void Put(LevelLayout l, int x, int y, BlockMaterial material, bool support = false)
        {
            // Out-of-range writes are dropped silently. This lets callers stamp shapes near map
            // edges without bounds checks of their own.
            if (x < 0 || y < 0 || x >= l.Width || y >= l.Height) return;
            int index = y * l.Width + x;
            // The support flag survives only for non-Empty, non-Stone cells. Writing Stone or
            // Empty always clears it, so bedrock and recovery pads never need support.
            l.Blocks[index] = material; l.RequiresSupport[index] = support && material != BlockMaterial.Empty && material != BlockMaterial.Stone;
        }

        static bool Protected(int x, int[] checkpoints, int width)
        {
            // True within 12 columns of the left edge, past width - 10, or within 8 columns of
            // either checkpoint. It keeps enemies, barrels and bushes out of those zones. Example
            // with checkpoints {44, 92} and width 135: x = 40 (4 from 44) and x = 130 are
            // protected, while x = 30 is not.
            return !(x >= 12 && x <= width - 10 && Mathf.Abs(x - checkpoints[0]) >= 8) || Mathf.Abs(x - checkpoints[1]) < 8;
        }

        static bool NearRescue(int x, LevelLayout l)
        {
            // Compares the column centre x + 0.5 with each rescue point's x, using a 4-unit
            // radius. It only filters once RescuePoints has been filled.
            foreach (Vector2 p in l.RescuePoints) if (Mathf.Abs(x + .5f - p.x) < 4f) return true;
            return false;
        }

        static int AwayFrom(int x, int[] checkpoints, int width)
        {
            // Tests checkpoint 0 and then checkpoint 1, so a column pushed past the first is still
            // checked against the second. The result is capped at width - 12. Example: x = 42 with
            // {44, 92} moves to 51 and stays there.
            for (int i = 0; i < 2; i++) if (Mathf.Abs(x - checkpoints[i]) < 6) x = checkpoints[i] + 7;
            return Mathf.Min(x, width - 12);
        }

        static void AddStructure(LevelLayout l, LevelDefinition d, int x0, int length, int y, int section)
        {
            // Rows grow upward from bedrock at row 0. The method lays an AccentMaterial deck on
            // row y from x0 to x0 + length inclusive, a Wood post on the middle column from just
            // above the deck to the second-to-top row, and a MainMaterial cell in the top row. It
            // then adds shapes above the deck according to Geometry.
            int center = x0 + length / 2;
            Put(l, center, l.Height - 1, d.MainMaterial);
            for (int row = y + 1; row < l.Height - 1; row++) Put(l, center, row, BlockMaterial.Wood, true);
            for (int x = x0; x <= x0 + length; x++) Put(l, x, y, d.AccentMaterial, true);
            switch (d.Geometry)
            {
                case GeometryKind.Hills:
                    // Heights cycle with (x - x0) % 3: x0+1 fills rows 1–2, x0+2 fills rows 1–3,
                    // x0+3 fills row 1 only, and the pattern repeats.
                    for (int x = x0 + 1; x < x0 + length; x++) for (int row = 1; row <= 1 + (x - x0) % 3; row++) Put(l, x, y + row, d.MainMaterial, true); break;
                case GeometryKind.Descent:
                    // A roof at y+3 across the whole deck plus two-row end walls forms a closed
                    // box.
                    for (int x = x0; x <= x0 + length; x++) Put(l, x, y + 3, d.MainMaterial, true);
                    for (int row = 1; row < 3; row++) { Put(l, x0, y + row, d.MainMaterial, true); Put(l, x0 + length, y + row, d.MainMaterial, true); }
                    break;
                case GeometryKind.Ascent:
                    // Rises one row every three columns: offsets 0–2 sit at y+1, offsets 3–5 at
                    // y+2, and so on.
                    for (int x = x0; x <= x0 + length; x++) Put(l, x, y + 1 + (x - x0) / 3, d.MainMaterial, true); break;
                case GeometryKind.Terraces:
                    // The shelf at y+3 leaves two columns open at the left end and one at the
                    // right. The next loop fills rows y+1..y+2 of the centre column.
                    for (int x = x0 + 2; x < x0 + length - 1; x++) Put(l, x, y + 3, d.MainMaterial, true);
                    for (int row = 1; row < 3; row++) Put(l, center, y + row, BlockMaterial.Wood, true); break;
                case GeometryKind.Interior:
                    for (int row = 1; row <= 4; row++) { Put(l, x0, y + row, d.MainMaterial, true); Put(l, x0 + length, y + row, d.MainMaterial, true); }
                    // Even section numbers get a Glass ceiling at y+4; odd ones get MainMaterial.
                    for (int x = x0 + 1; x < x0 + length; x++) Put(l, x, y + 4, section % 2 == 0 ? BlockMaterial.Glass : d.MainMaterial, true); break;
                case GeometryKind.Arena:
                    // Same walls-and-ceiling shape as Interior, but one row lower and always with
                    // a Glass ceiling.
                    for (int row = 1; row <= 3; row++) { Put(l, x0, y + row, d.MainMaterial, true); Put(l, x0 + length, y + row, d.MainMaterial, true); }
                    for (int x = x0 + 1; x < x0 + length; x++) Put(l, x, y + 3, BlockMaterial.Glass, true); break;
            }
        }

        static LevelLayout GenerateMvp(LevelDefinition d)
        {
            // Both arrays hold Width * Height cells in the row-major order Put and Build use.
            LevelLayout l = new LevelLayout
            {
                LevelId = d.Id, Width = d.Width, Height = d.Height,
                BossId = d.BossId, Objective = d.Objective, IsPortalFinale = !string.IsNullOrEmpty(d.BossId),
                Blocks = new BlockMaterial[d.Width * d.Height], RequiresSupport = new bool[d.Width * d.Height]
            };
            // Reads the level number from character 4 onward; a non-numeric tail throws. Any
            // number other than 1 or 2 takes the third set of every table below.
            int number = int.Parse(d.Id.Substring(4));
            // Knots are (column, height) pairs that Profile reads two values at a time. Heights
            // are floor rows above bedrock.
            int[] knots = number == 1
                ? new[] { 0, 8, 12, 8, 23, 15, 34, 15, 44, 9, 52, 9, 62, 5, 74, 5, 86, 15, 98, 15, 110, 22, 120, 16, 135, 16 }
                : number == 2
                    ? new[] { 0, 18, 12, 18, 28, 5, 48, 5, 66, 12, 80, 12, 96, 7, 112, 7, 128, 18, 144, 18, 160, 11, 171, 11 }
                    : new[] { 0, 7, 12, 7, 28, 17, 40, 17, 56, 8, 68, 8, 82, 18, 94, 18, 110, 10, 159, 10 };
            int[] floor = Profile(d.Width, knots);
            int[] checkpoints = number == 1 ? new[] { 44, 92 } : number == 2 ? new[] { 54, 122 } : new[] { 48, 116 };
            // Flattening at column 4 first clamps the whole profile to one-row steps. Flattening
            // each checkpoint and the exit afterwards keeps that rule and makes those windows
            // level.
            Flatten(floor, 4, 4); foreach (int checkpoint in checkpoints) Flatten(floor, checkpoint, 3); Flatten(floor, d.Width - 5, 3);
            for (int x = 0; x < d.Width; x++)
            {
                Put(l, x, 0, BlockMaterial.Stone);
                // Rows 1 and 2 are Gravel and rows 3 up to the floor are Rock. None of these cells
                // carries a support flag.
                for (int y = 1; y <= floor[x]; y++) Put(l, x, y, y < 3 ? BlockMaterial.Gravel : BlockMaterial.Rock);
                // This route is provisional. It is cleared and rebuilt once all terrain edits are
                // done.
                l.SafeRoute.Add(new Vector2Int(x, floor[x] + 1));
            }
            // Feature order matters. Each helper reads floor as earlier ones left it, and Tunnel
            // and the decks below raise it.
            if (number == 1)
            {
                Tunnel(l, floor, 52, 78, 18, "sewer-vs-roof");
                Bridge(l, floor, 23, 34, 6, "water-main-bridge");
                Tower(l, floor, 96, 102, "dispatch-watchtower");
                BreachableGallery(l, floor, 104, 117, 10, "tower-undercut");
            }
            else if (number == 2)
            {
                Tunnel(l, floor, 25, 46, 17, "left-service-pipe");
                Tunnel(l, floor, 92, 111, 20, "right-service-pipe");
                Bridge(l, floor, 66, 80, 3, "pump-catwalk");
                Tower(l, floor, 134, 143, "power-stack");
                BreachableGallery(l, floor, 130, 150, 8, "power-stack-flank");
            }
            else
            {
                Bridge(l, floor, 28, 40, 4, "furnace-approach");
                Tunnel(l, floor, 55, 68, 21, "boiler-bypass");
                Tower(l, floor, 83, 94, "boiler-tower");
                // Runs twice, for left = 127 and left = 135, placing two posts carrying
                // five-column Metal decks on row 13.
                for (int left = 127; left <= 135; left += 8)
                {
                    for (int row = 11; row <= 12; row++) Put(l, left, row, BlockMaterial.Wood, true);
                    // floor is forced to 13 under each deck, so the pads, routes and spawns placed
                    // later treat the deck as the surface.
                    for (int x = left - 2; x <= left + 2; x++) { Put(l, x, 13, BlockMaterial.Metal, true); floor[x] = 13; }
                    GradeApproaches(l, floor, left - 2, left + 2);
                }
            }
            // Each pad (spawn, both checkpoints, exit) is raised to the highest floor within three
            // columns, then graded. Example: floor 9 at 44 and 11 at 46 makes columns 41–47 all
            // 11.
            foreach (int flat in new[] { 4, checkpoints[0], checkpoints[1], d.Width - 5 })
            {
                int target = floor[flat];
                // floor[flat + x - flat] is floor[x]. Each pad column must satisfy flat ≥ 3 and
                // flat + 3 < Width.
                for (int x = flat - 3; x <= flat + 3; x++) target = Mathf.Max(target, floor[flat + x - flat]);
                for (int x = flat - 3; x <= flat + 3; x++) RaiseSurface(l, floor, x, target);
                GradeApproaches(l, floor, flat - 3, flat + 3);
            }
            DressNeighborhood(l, floor, number);
            // Rebuilt only after DressNeighborhood, when terrain is final. It has one cell per
            // column, standing on the floor.
            l.SafeRoute.Clear(); for (int x = 0; x < d.Width; x++) l.SafeRoute.Add(new Vector2Int(x, floor[x] + 1));
            l.Spawn = Standing(4, floor); l.Exit = Standing(d.Width - 5, floor);
            // Both positions are set even without a boss; AuthorLighting reads PortalNodePosition
            // for the portal light.
            l.BossSpawn = Standing(d.Width - 18, floor); l.PortalNodePosition = Standing(d.Width - 9, floor);
            foreach (int x in checkpoints) l.Checkpoints.Add(Standing(x, floor));
            // The anchors have to exist before the concealment filter below reads RecoveryAnchors.
            foreach (int x in new[] { 4, checkpoints[0], checkpoints[1], d.Width - 5 }) AddRecoveryAnchor(l, x, floor[x]);
            int[] rescues = number == 1 ? new[] { 18, 78 } : number == 2 ? new[] { 18, 103 } : new[] { 19, 72 };
            List<string> heroes = Legacy034CampaignCatalog.GetRegion(d.RegionId).HeroIds;
            // Every rescue here gets the region's first hero id, so HeroIds must not be empty.
            foreach (int x in rescues) { l.RescuePoints.Add(Standing(x, floor)); l.RescueHeroIds.Add(heroes[0]); }
            // Drops only concealing props: those within 4 units of an anchor or rescue point, or
            // within 5 of the boss spawn in a portal finale.
            l.Props.RemoveAll(p => p.ProvidesConcealment && (l.RecoveryAnchors.Exists(a => Mathf.Abs(a.x - p.Position.x) < 4) || l.RescuePoints.Exists(a => Mathf.Abs(a.x - p.Position.x) < 4) || (l.IsPortalFinale && Mathf.Abs(l.BossSpawn.x - p.Position.x) < 5)));
            int[] enemies = number == 1 ? new[] { 12, 17, 24, 27, 30, 35, 57, 60, 63, 70, 73, 80, 103, 108, 111, 115, 123 }
                : number == 2 ? new[] { 12, 18, 25, 28, 32, 35, 39, 42, 65, 68, 72, 75, 79, 90, 93, 96, 99, 103, 106, 110, 132, 135, 139, 143, 147, 151, 155 }
                : new[] { 18, 25, 31, 37, 60, 66, 74, 81, 89, 96, 104 };
            int enemyCount = 0;
            foreach (int x in enemies)
            {
                // Spawns that Tunnel already added are not filtered here, but Metrics counts them.
                // Only kept candidates advance enemyCount, so the kept spawns at counts 2, 5, 8...
                // get the second enemy id.
                if (Protected(x, checkpoints, d.Width) || NearRescue(x, l)) continue;
                l.EnemySpawns.Add(new EnemySpawn(Standing(x, floor), enemyCount++ % 3 == 2 ? "E09-2" : "E09-1"));
            }
            int[] barrels = number == 1 ? new[] { 27, 60, 62, 68, 100, 112 } : number == 2 ? new[] { 34, 69, 71, 77, 98, 137, 145 } : new[] { 32, 62, 85, 87, 93, 129, 143 };
            foreach (int x in barrels) if (!Protected(x, checkpoints, d.Width) && !NearRescue(x, l)) l.BarrelPositions.Add(Standing(x, floor));
            // Inserted at index 0 so initial-main comes before every route the feature helpers
            // appended.
            AuthoredRoute surface = new AuthoredRoute { Id = "initial-main" }; surface.Cells.AddRange(l.SafeRoute); l.AuthoredRoutes.Insert(0, surface);
            // Metrics needs the final SafeRoute and every enemy spawn, so it has to follow both.
            Metrics(l, floor, checkpoints);
            AuthorHazards(l, floor, number);
            AuthorLighting(l, floor, number);

            int carX = number == 1 ? 64 : number == 2 ? 35 : 31;
            int exoX = number == 1 ? 73 : number == 2 ? 139 : 89;
            // Equipment needs a pocket under the surface. The lowest row that is solid under
            // columns x-1..x+1, with the three rows above all empty, is searched only below floor
            // - 3.
            foreach (int x in new[] { carX, exoX })
            {
                int floorY = -1;
                // The floorY < 0 test stops the scan at the first match, which makes the lowest
                // pocket win.
                for (int y = 1; y < floor[x] - 3 && floorY < 0; y++)
                {
                    bool clear = true;
                    for (int dx = -1; dx <= 1; dx++)
                    {
                        if (l.At(x + dx, y) == BlockMaterial.Empty) clear = false;
                        for (int height = 1; height <= 3; height++) if (l.At(x + dx, y + height) != BlockMaterial.Empty) clear = false;
                    }
                    if (clear) floorY = y + 1;
                }
                // With no pocket the item is skipped silently. The car and exosuit each check
                // their own column.
                if (floorY >= 0) l.Equipment.Add(new LevelEquipment { Id = l.LevelId + (x == carX ? "-car" : "-exo"), Kind = x == carX ? "Car" : "Exosuit", Position = new Vector2(x + .5f, floorY), Style = x == carX ? 0 : 1 });
            }
            int[] lootX = number == 1 ? new[] { 25, 105 } : number == 2 ? new[] { 63, 145 } : new[] { 40, 110 };
            string[] lootKinds = number == 1 ? new[] { "Pistol", "Shotgun" } : number == 2 ? new[] { "MachineGun", "GrenadeLauncher" } : new[] { "DuckShooter", "AirBurst" };
            // Loot stands on the surface of its column. Ids are numbered by list position.
            for (int i = 0; i < lootX.Length; i++) l.Loot.Add(new LevelLoot { Id = l.LevelId + "-loot-" + i, Kind = lootKinds[i], Position = Standing(lootX[i], floor) });
            return l;
        }

        static void AuthorLighting(LevelLayout l, int[] floor, int episode)
        {
            // The values are (start, end) column pairs. Each pair becomes a zone from (start, 1),
            // end - start + 1 wide and 24 tall. Example: episode 1's pair 52..78 gives a 27-wide
            // zone.
            int[] underground = episode == 1 ? new[] { 52, 78, 96, 117 } : episode == 2 ? new[] { 25, 46, 92, 111 } : new[] { 55, 68, 83, 108 };
            for (int i = 0; i < underground.Length; i += 2) l.LightingZones.Add(new LevelLightingZone { Position = new Vector2(underground[i], 1), Size = new Vector2(underground[i + 1] - underground[i] + 1, 24), Ambient = episode == 3 ? .32f : .38f });
            int[] fixtures = episode == 1 ? new[] { 15, 39, 59, 74, 99, 121 } : episode == 2 ? new[] { 16, 34, 63, 97, 137, 153 } : new[] { 19, 35, 61, 90, 110 };
            foreach (int x in fixtures)
            {
                float y = floor[x] + 3;
                // The lamp prop stands on the surface, the light hangs two rows above it, and the
                // variant is episode - 1.
                AddProp(l, "lamp", x + .5f, floor[x] + 1, episode - 1, 1, false);
                l.Lights.Add(new LevelLight { Position = new Vector2(x + .5f, y), Radius = 6f, Intensity = .65f });
            }
            // Only portal finales get this tinted light, placed at the portal node set earlier in
            // GenerateMvp.
            if (l.IsPortalFinale) l.Lights.Add(new LevelLight { Position = l.PortalNodePosition, Radius = 9, Intensity = .85f, R = .25f, G = .85f, B = 1f, Portal = true });
        }

        static void AuthorHazards(LevelLayout l, int[] floor, int episode)
        {
            // The struct is filled locally and passed by ref, so Add can read floor and append to
            // this layout without extra parameters.
            HazardContext context;
            context.Floor = floor;
            context.Layout = l;
            if (episode == 1)
            {
                // Each call supplies the column, hazard size, travel vector, period and phase. Add
                // works out the height.
                Add("WaterDrip", 10, new Vector2(1.2f, 2.2f), default, 4, 0, ref context);
                Add("MovingPlatform", 34, new Vector2(3, .3f), new Vector2(0, 2), 6, 0, ref context);
                Add("CrumblePlatform", 105, new Vector2(3, .3f), default, 7, 1, ref context);
                Add("WaterDrip", 64, new Vector2(1.2f, 2.2f), default, 3, 1, ref context);
            }
            else if (episode == 2)
            {
                Add("Fan", 74, new Vector2(2.5f, 2), new Vector2(1, 0), 6, 0, ref context);
                Add("Steam", 88, new Vector2(1.2f, 2.2f), default, 7, 2, ref context);
                Add("ChemicalDrip", 138, new Vector2(1.2f, 2.2f), default, 8, 4, ref context);
                Add("MovingPlatform", 36, new Vector2(3, .3f), new Vector2(0, 2), 6, 1, ref context);
            }
            else
            {
                Add("MovingPlatform", 34, new Vector2(3, .3f), new Vector2(3, 0), 7, 0, ref context);
                Add("CrumblePlatform", 89, new Vector2(3, .3f), default, 8, 1, ref context);
                Add("Steam", 104, new Vector2(1.2f, 2.2f), default, 8, 3, ref context);
                Add("WaterDrip", 58, new Vector2(1.2f, 2.2f), default, 4, 2, ref context);
            }
        }

        static void DressNeighborhood(LevelLayout l, int[] floor, int episode)
        {
            // Each entry is the left column of an eight-column room buried under the surface.
            int[] homes = episode == 1 ? new[] { 11, 82, 119 } : episode == 2 ? new[] { 12, 82, 151 } : new[] { 13, 99 };
            foreach (int left in homes)
            {
                int right = left + 7;
                // The room floor is five rows below the lowest surface across its span, but never
                // below row 2. Example: a flat surface at 15 puts Wood at row 10, leaves rows
                // 11–14 open between the Wood end walls, and roofs the room with Wood at row 15.
                int top = floor[left] - 5;
                for (int x = left; x <= right; x++) top = Mathf.Min(top, floor[x] - 5);
                top = Mathf.Max(2, top);
                for (int x = left; x <= right; x++)
                {
                    Put(l, x, top, BlockMaterial.Wood, true);
                    // Interior cells are written Empty. Put clears their support flag even though
                    // true is passed.
                    for (int y = top + 1; y < floor[x]; y++) Put(l, x, y, x == left || x == right ? BlockMaterial.Wood : BlockMaterial.Empty, true);
                    Put(l, x, floor[x], BlockMaterial.Wood, true);
                }
                // Props stand inside the room, one row above its floor.
                AddProp(l, episode == 2 ? "shed" : episode == 3 ? "house_brick" : "house_wood", left + 4, top + 1, episode - 1, episode == 2 ? 2 : 1, false);
                AddProp(l, "door_wood", left + 3, top + 1, episode - 1, 1, false);
                AddProp(l, "window_wood", left + 5, top + 3, episode - 1, 1, false);
            }
            int[] trees = episode == 1 ? new[] { 9, 21, 39, 50, 83, 105, 124 } : episode == 2 ? new[] { 9, 22, 60, 85, 115, 148, 161 } : new[] { 10, 23, 46, 70, 100, 112, 138 };
            foreach (int x in trees)
            {
                AddProp(l, episode == 2 ? "tree_bare" : episode == 3 ? "tree_oak" : "tree_pine", x + .5f, floor[x] + 1, episode - 1);
                // The bush two columns right is the concealing prop that the filter in GenerateMvp
                // may later drop.
                AddProp(l, "bush", x + 2 + .5f, floor[x + 2] + 1, episode - 1, 1, true);
            }
            // Decoration repeats every 11 columns and stops 12 short of the right edge, which
            // keeps x + 5 inside floor.
            for (int x = 9; x < l.Width - 12; x += 11)
            {
                AddProp(l, episode == 2 ? "fence_wire" : "fence_wood", x + .5f, floor[x] + 1, episode - 1);
                AddProp(l, "grass", x + 3.5f, floor[x + 3] + 1, episode - 1);
                AddProp(l, episode == 2 ? "tires" : episode == 3 ? "crate" : "lamp", x + 5.5f, floor[x + 5] + 1, episode - 1);
            }
            AddProp(l, "sign", 7.5f, floor[7] + 1, episode - 1);
        }

        static void AddProp(LevelLayout l, string kind, float x, float y, int variant, float scale = 1f, bool cover = false)
        {
            l.Props.Add(new LevelProp { Kind = kind, Position = new Vector2(x, y), Variant = variant, Scale = scale, ProvidesConcealment = cover });
        }

        static int[] Profile(int width, int[] knots)
        {
            // segment indexes the x of the current knot pair.
            int[] result = new int[width]; int segment = 0;
            for (int x = 0; x < width; x++)
            {
                while (segment + 5 < knots.Length && x > knots[segment + 2]) segment += 2;
                // The loop moves on while x is past the next knot's x and a further pair exists.
                // Columns beyond the last knot therefore stay on the final segment, and Mathf.Lerp
                // clamps t to 1 there. Example with level 1's knots: x = 18 lies between (12, 8)
                // and (23, 15): t = 6/11 ≈ 0.545, giving 11.8, rounded to 12.
                float t = (x - knots[segment]) / (float)(knots[segment + 2] - knots[segment]);
                result[x] = Mathf.RoundToInt(Mathf.Lerp(knots[segment + 1], knots[segment + 3], t));
            }
            return result;
        }

        static void AddRecoveryAnchor(LevelLayout l, int x, int floor)
        {
            // Lays seven Stone cells on the floor row and clears three rows above them, leaving a
            // level, unsupported pad. floor itself is not changed.
            for (int dx = -3; dx <= 3; dx++) { Put(l, x + dx, floor, BlockMaterial.Stone); for (int y = 1; y <= 3; y++) Put(l, x + dx, floor + y, BlockMaterial.Empty); }
            l.RecoveryAnchors.Add(new Vector2(x + .5f, floor + 1.9f));
        }

        static void Tunnel(LevelLayout l, int[] floor, int start, int end, int ceiling, string id)
        {
            // The surface route runs over the new fill. The breach route follows the original
            // ground through the passage.
            AuthoredRoute surface = new AuthoredRoute { Id = id + "-surface" }, breach = new AuthoredRoute { Id = id + "-breach", RequiresBreach = true };
            for (int x = start; x <= end; x++)
            {
                int oldFloor = floor[x];
                breach.Cells.Add(new Vector2Int(x, oldFloor + 1));
                // The new surface is at ceiling, or six rows above the old floor, whichever is
                // higher.
                int lower = Mathf.Max(ceiling, floor[x] + 6);
                // The rock starts five rows above the old floor, one row higher at offsets 2, 7,
                // 12..., which gives a ribbed passage ceiling. Example: old floor 5 and ceiling 18
                // fill rows 10–18, with the passage at rows 6–9.
                int centerCeiling = oldFloor + 5 + ((x - start) % 5 == 2 ? 1 : 0);
                for (int y = centerCeiling; y <= lower; y++) Put(l, x, y, BlockMaterial.Rock, true);
                // Wood walls at both end columns close the passage to the outside.
                if (x == start || x == end) for (int y = oldFloor + 1; y < oldFloor + 5; y++) Put(l, x, y, BlockMaterial.Wood, true);
                // floor now holds the top of the fill, so the approaches, routes and spawns placed
                // later use the raised surface.
                floor[x] = lower;
                surface.Cells.Add(new Vector2Int(x, lower + 1));
            }
            GradeApproaches(l, floor, start, end); l.AuthoredRoutes.Add(surface); l.AuthoredRoutes.Add(breach);
            // The centre column indexes breach.Cells. The barrel needs center + 3 ≤ end, or the
            // index is out of range.
            int center = (start + end) / 2; Vector2Int c = breach.Cells[center - start];
            l.EnemySpawns.Add(new EnemySpawn(new Vector2(center + .5f, c.y + .9f), "E09-1"));
            l.BarrelPositions.Add(new Vector2(center + 3.5f, breach.Cells[center + 3 - start].y + .9f));
        }

        static void RaiseSurface(LevelLayout l, int[] floor, int x, int target)
        {
            if (x < 0 || x >= l.Width) return;
            // Only fills upward with Rock; a target below the current floor leaves the column
            // unchanged.
            for (int y = floor[x] + 1; y <= target; y++) Put(l, x, y, BlockMaterial.Rock);
            floor[x] = Mathf.Max(floor[x], target);
        }

        static void GradeApproaches(LevelLayout l, int[] floor, int start, int end)
        {
            // Walks outward from each side of the span, raising any column more than one row below
            // its inner neighbour to one row below it. Example: a span at 18 beside a column at 10
            // produces 17, 16, 15... until a column is already close enough.
            for (int x = start - 1; x >= 0 && floor[x] < floor[x + 1] - 1; x--) RaiseSurface(l, floor, x, floor[x + 1] - 1);
            for (int x = end + 1; x < l.Width && floor[x] < floor[x - 1] - 1; x++) RaiseSurface(l, floor, x, floor[x - 1] - 1);
        }

        static void Bridge(LevelLayout l, int[] floor, int start, int end, int lowerFloor, string id)
        {
            AuthoredRoute lower = new AuthoredRoute { Id = id + "-lower-breach", RequiresBreach = true };
            for (int x = start; x <= end; x++)
            {
                // Hollows everything between lowerFloor + 1 and the deck. Posts go at both ends
                // and the middle, and the two top rows become a Wood deck. floor is unchanged.
                for (int y = lowerFloor + 1; y < floor[x]; y++) Put(l, x, y, BlockMaterial.Empty);
                Put(l, x, floor[x], BlockMaterial.Wood, true); Put(l, x, floor[x] - 1, BlockMaterial.Wood, true);
                if (x == start || x == end || x == (start + end) / 2) for (int y = lowerFloor + 1; y < floor[x]; y++) Put(l, x, y, BlockMaterial.Wood, true);
                lower.Cells.Add(new Vector2Int(x, lowerFloor + 1));
            }
            l.AuthoredRoutes.Add(lower);
        }

        static void Tower(LevelLayout l, int[] floor, int start, int end, string id)
        {
            // Interior space starts at row 3, so rows 1–2 of the original ground stay solid.
            int oldCeiling = 2;
            for (int x = start; x <= end; x++)
            {
                for (int y = oldCeiling + 1; y < floor[x]; y++) Put(l, x, y, BlockMaterial.Empty);
                // The roof is Wood on the surface row with Metal just below it.
                Put(l, x, floor[x], BlockMaterial.Wood, true); Put(l, x, floor[x] - 1, BlockMaterial.Metal, true);
                if (x == start || x == end) for (int y = oldCeiling + 1; y < floor[x]; y++) Put(l, x, y, BlockMaterial.Wood, true);
                if (x > start && x < end && floor[x] > 12)
                {
                    // Inner floors are built only where the surface is above row 12. Row 7 stops
                    // two columns short of the right wall.
                    if (x < end - 2) Put(l, x, 7, BlockMaterial.Wood, true);
                    // Row 11 is added only when it stays at least three rows under the surface,
                    // that is when floor ≥ 14.
                    if (x > start + 2 && 11 < floor[x] - 2) Put(l, x, 11, BlockMaterial.Wood, true);
                    // Stairs near the left wall: start+1 fills rows 3–4, start+2 rows 3–5, and
                    // start+3 rows 3–6.
                    if (x <= start + 3) for (int y = oldCeiling + 1; y <= 3 + x - start; y++) Put(l, x, y, BlockMaterial.Wood, true);
                }
            }
            AuthoredRoute roof = new AuthoredRoute { Id = id + "-roof" }; for (int x = start; x <= end; x++) roof.Cells.Add(new Vector2Int(x, floor[x] + 1)); l.AuthoredRoutes.Add(roof);
        }

        static void BreachableGallery(LevelLayout l, int[] floor, int start, int end, int y, string id)
        {
            AuthoredRoute route = new AuthoredRoute { Id = id + "-mine-entrances", RequiresBreach = true };
            // Opens three rows above y for columns start+2..end-2, skipping any cell at floor - 1
            // or higher, so the top two surface rows stay intact.
            for (int x = start + 2; x < end - 1; x++) for (int height = 1; height <= 3; height++) if (y + height < floor[x] - 1) Put(l, x, y + height, BlockMaterial.Empty);
            // The route covers the full span, including the columns that were not opened.
            for (int x = start; x <= end; x++) route.Cells.Add(new Vector2Int(x, y + 1));
            l.AuthoredRoutes.Add(route);
        }

        static void Metrics(LevelLayout l, int[] floor, int[] cp)
        {
            // Tracks the lowest floor; Verticality is the highest floor minus it.
            int values = floor[0];
            int top = floor[0];
            for (int x = 0; x < floor.Length; x++)
            {
                values = Mathf.Min(values, floor[x]);
                top = Mathf.Max(top, floor[x]);
                // Consecutive route cells are 1 apart on a flat step and √2 apart on a one-row
                // step. This relies on SafeRoute holding one cell per floor column, in order.
                if (x > 0) l.SafeRouteLength += Vector2Int.Distance(l.SafeRoute[x - 1], l.SafeRoute[x]);
            }
            l.Verticality = top - values;
            // Example: 20 spawns over a route length of 160 gives 12.5.
            l.EnemiesPer100RouteCells = 100 * l.EnemySpawns.Count / l.SafeRouteLength;
            int previous = 4;
            // Three intervals: spawn column 4 to the first checkpoint, then to the second, then to
            // the exit.
            foreach (int checkpoint in new[] { cp[0], cp[1], l.Width - 5 })
            {
                float distance = 0f;
                for (int x = previous + 1; x <= checkpoint; x++) distance += Vector2Int.Distance(l.SafeRoute[x - 1], l.SafeRoute[x]);
                l.CheckpointRouteIntervals.Add(distance);
                previous = checkpoint;
            }
        }

        static LevelLayout GenerateSecondRegion(LevelDefinition d)
        {
            LevelLayout l = new LevelLayout
            {
                LevelId = d.Id, Width = d.Width, Height = d.Height,
                BossId = d.BossId, Objective = d.Objective, IsPortalFinale = !string.IsNullOrEmpty(d.BossId),
                Blocks = new BlockMaterial[d.Width * d.Height], RequiresSupport = new bool[d.Width * d.Height]
            };
            // Same parsing as GenerateMvp; numbers other than 1 and 2 use the third tables.
            int number = int.Parse(d.Id.Substring(4));
            int[] knots = number == 1 ? new[] { 0, 7, 12, 7, 30, 22, 44, 22, 63, 10, 80, 10, 101, 26, 117, 26, 137, 12, 163, 12 }
                : number == 2 ? new[] { 0, 22, 18, 22, 38, 8, 62, 8, 83, 20, 104, 20, 124, 6, 145, 6, 166, 24, 182, 18, 199, 18 }
                : new[] { 0, 9, 15, 9, 34, 24, 51, 24, 72, 12, 88, 12, 110, 28, 124, 28, 146, 12, 187, 12 };
            int[] floor = Profile(d.Width, knots); int[] checkpoints = number == 1 ? new[] { 50, 119 } : number == 2 ? new[] { 70, 153 } : new[] { 58, 137 };
            int[] rescues = number == 1 ? new[] { 20, 102 } : number == 2 ? new[] { 25, 132 } : new[] { 23, 101 };
            // No Flatten here, so step heights come only from the knot slopes and later grading.
            // Level 2 also uses Gravel on every row divisible by 7.
            for (int x = 0; x < d.Width; x++) { Put(l, x, 0, BlockMaterial.Stone); for (int y = 1; y <= floor[x]; y++) Put(l, x, y, y < 4 || (number == 2 && y % 7 == 0) ? BlockMaterial.Gravel : BlockMaterial.Rock); }
            if (number == 1) { Bridge(l, floor, 31, 43, 5, "freight-viaduct"); Tunnel(l, floor, 64, 81, 20, "orchard-service-cellar"); Tower(l, floor, 106, 115, "sorting-office"); BreachableGallery(l, floor, 126, 143, 6, "dock-drain"); }
            else if (number == 2) { Tunnel(l, floor, 37, 60, 19, "chemical-inlet"); Bridge(l, floor, 84, 102, 4, "sorting-conveyor"); Tunnel(l, floor, 122, 144, 18, "waste-return"); Tower(l, floor, 169, 178, "dispatch-stack"); }
            else { Bridge(l, floor, 35, 50, 6, "dry-dock-crane"); Tunnel(l, floor, 73, 88, 23, "cargo-vault"); Tower(l, floor, 112, 123, "portal-control"); BreachableGallery(l, floor, 151, 170, 6, "arena-undercut"); }
            // Same pad rule as GenerateMvp: raise to the highest floor within three columns, then
            // grade.
            foreach (int flat in new[] { 4, checkpoints[0], checkpoints[1], d.Width - 5 })
            {
                int target = floor[flat]; for (int x = -3; x <= 3; x++) target = Mathf.Max(target, floor[flat + x]);
                for (int x = -3; x <= 3; x++) RaiseSurface(l, floor, flat + x, target);
                GradeApproaches(l, floor, flat - 3, flat + 3);
            }
            int[] homes = number == 1 ? new[] { 10, 85, 145 } : number == 2 ? new[] { 10, 108, 181 } : new[] { 10, 91, 151 };
            foreach (int left in homes)
            {
                int top = floor[left] - 5;
                // Same buried room as DressNeighborhood, but with only the house prop.
                for (int x = left; x <= left + 7; x++) top = Mathf.Min(top, floor[x] - 5);
                top = Mathf.Max(2, top);
                for (int x = left; x <= left + 7; x++) { Put(l, x, top, BlockMaterial.Wood, true); for (int y = top + 1; y < floor[x]; y++) Put(l, x, y, x == left || x == left + 7 ? BlockMaterial.Wood : BlockMaterial.Empty, true); Put(l, x, floor[x], BlockMaterial.Wood, true); }
                AddProp(l, number == 1 ? "house_wood" : number == 2 ? "shed" : "house_brick", left + 4, top + 1, number - 1, number == 2 ? 2 : 1, false);
            }
            // Built after all terrain edits, one standing cell per column.
            l.SafeRoute.Clear(); for (int x = 0; x < d.Width; x++) l.SafeRoute.Add(new Vector2Int(x, floor[x] + 1));
            l.Spawn = Standing(4, floor); l.Exit = Standing(d.Width - 5, floor);
            l.BossSpawn = Standing(d.Width - 18, floor); l.PortalNodePosition = Standing(d.Width - 9, floor);
            foreach (int x in checkpoints) l.Checkpoints.Add(Standing(x, floor));
            foreach (int x in new[] { 4, checkpoints[0], checkpoints[1], d.Width - 5 }) AddRecoveryAnchor(l, x, floor[x]);
            // Rescue points are added before the bush check below, which reads them through
            // NearRescue.
            foreach (int x in rescues) { l.RescuePoints.Add(Standing(x, floor)); l.RescueHeroIds.Add("H10"); }
            for (int x = 9; x < d.Width - 12; x += 9) { AddProp(l, number == 2 ? "fence_wire" : "fence_wood", x + .5f, floor[x] + 1, number - 1); AddProp(l, "grass", x + 2.5f, floor[x + 2] + 1, number - 1); AddProp(l, number == 2 ? "tires" : "crate", x + 4.5f, floor[x + 4] + 1, number - 1); }
            // Trees go every 19 columns. The bush three columns right is skipped where Protected
            // or NearRescue would reject it.
            for (int x = 15; x < d.Width - 20; x += 19) { AddProp(l, number == 1 ? "tree_pine" : number == 2 ? "tree_bare" : "tree_oak", x + .5f, floor[x] + 1, number - 1); int bush = x + 3; if (!Protected(bush, checkpoints, d.Width) && !NearRescue(bush, l)) AddProp(l, "bush", bush + .5f, floor[bush] + 1, number - 1, 1, true); }
            // Unlike GenerateMvp, this filter has no boss-spawn clause.
            l.Props.RemoveAll(p => p.ProvidesConcealment && (l.RecoveryAnchors.Exists(a => Mathf.Abs(a.x - p.Position.x) < 4) || l.RescuePoints.Exists(a => Mathf.Abs(a.x - p.Position.x) < 4)));
            // In portal finales, enemies stop 40 columns from the right edge; otherwise they stop
            // 13 short.
            int enemyLimit = l.IsPortalFinale ? d.Width - 40 : d.Width - 13;
            int enemyCount = 0;
            // Candidates use a fixed stride from column 12: 7 in level 2 and 8 otherwise.
            // Protected and NearRescue thin them.
            for (int x = 12; x < enemyLimit; x += number == 2 ? 7 : 8)
            {
                if (Protected(x, checkpoints, d.Width) || NearRescue(x, l)) continue;
                l.EnemySpawns.Add(new EnemySpawn(Standing(x, floor), enemyCount++ % 3 == 2 ? "E10-2" : "E10-1"));
            }
            int[] barrels = number == 1 ? new[] { 34, 36, 69, 71, 109, 133 } : number == 2 ? new[] { 44, 46, 89, 91, 125, 173 } : new[] { 39, 41, 77, 79, 116, 157, 165 };
            foreach (int x in barrels) if (!Protected(x, checkpoints, d.Width) && !NearRescue(x, l)) l.BarrelPositions.Add(Standing(x, floor));
            int[] lights = number == 1 ? new[] { 16, 40, 69, 96, 113, 148 } : number == 2 ? new[] { 20, 45, 88, 128, 174, 189 } : new[] { 17, 43, 78, 117, 155, 173 };
            foreach (int x in lights) { AddProp(l, "lamp", x + .5f, floor[x] + 1, number - 1); l.Lights.Add(new LevelLight { Position = new Vector2(x + .5f, floor[x] + 3), Radius = 7, Intensity = .7f }); }
            // Both zones have fixed positions and sizes, chosen only by level number.
            l.LightingZones.Add(new LevelLightingZone { Position = new Vector2(number == 2 ? 37 : 64, 1), Size = new Vector2(28, 30), Ambient = .38f });
            l.LightingZones.Add(new LevelLightingZone { Position = new Vector2(number == 2 ? 122 : 106, 1), Size = new Vector2(25, 34), Ambient = .32f });
            if (l.IsPortalFinale) l.Lights.Add(new LevelLight { Position = l.PortalNodePosition, Radius = 9, Intensity = .85f, Portal = true });
            int[] hazards = number == 1 ? new[] { 36, 75, 92, 133 } : number == 2 ? new[] { 47, 92, 116, 174 } : new[] { 43, 80, 119, 158 };
            string[] kinds = number == 1 ? new[] { "MovingPlatform", "WaterDrip", "Fan", "CrumblePlatform" } : number == 2 ? new[] { "ChemicalDrip", "MovingPlatform", "Steam", "Fan" } : new[] { "MovingPlatform", "WaterDrip", "CrumblePlatform", "Steam" };
            for (int i = 0; i < 4; i++)
            {
                // Same height rule as Add: a name ending in "Platform" rises four rows above the
                // highest floor within five columns.
                int x = hazards[i]; int y = floor[x]; bool platform = kinds[i].EndsWith("Platform");
                if (platform) for (int dx = -5; dx <= 5; dx++) y = Mathf.Max(y, floor[x + dx]);
                // Period grows by one per hazard and phase by 0.2. Only MovingPlatform gets
                // travel.
                l.Hazards.Add(new LevelHazard { Id = d.Id + "-hazard-" + i, Kind = kinds[i], Position = new Vector2(x + .5f, y + (platform ? 4 : 1)), Size = platform ? new Vector2(3, .3f) : new Vector2(1.2f, 2.2f), Travel = kinds[i] == "MovingPlatform" ? new Vector2(0, 2) : default, Period = 7 + i, Phase = i * .2f });
            }
            int[] carrierX = number == 1 ? new[] { 68, 77 } : number == 2 ? new[] { 43, 134 } : new[] { 77, 84 };
            for (int i = 0; i < 2; i++)
            {
                int x = carrierX[i]; int y = -1;
                // Same pocket search as GenerateMvp: the lowest solid row under three columns with
                // three empty rows above it.
                for (int row = 1; row < floor[x] - 3; row++) { bool clear = true; for (int dx = -1; dx <= 1; dx++) { if (l.At(x + dx, row) == BlockMaterial.Empty) clear = false; for (int height = 1; height <= 3; height++) if (l.At(x + dx, row + height) != BlockMaterial.Empty) clear = false; } if (clear) { y = row + 1; break; } }
                // Unlike GenerateMvp, a missing pocket stops generation with an exception.
                if (y < 0) throw new InvalidOperationException("No clear equipment pocket: " + d.Id + " at " + x);
                l.Equipment.Add(new LevelEquipment { Id = d.Id + (i == 0 ? "-car" : "-exo"), Kind = i == 0 ? "Car" : "Exosuit", Style = i, Position = new Vector2(x + .5f, y) });
            }
            string[] loot = number == 1 ? new[] { "Shotgun", "DuckShooter" } : number == 2 ? new[] { "MachineGun", "GrenadeLauncher" } : new[] { "AirBurst", "Pistol" };
            int[] lootX = number == 1 ? new[] { 26, 130 } : number == 2 ? new[] { 31, 161 } : new[] { 29, 149 };
            for (int i = 0; i < 2; i++) l.Loot.Add(new LevelLoot { Id = d.Id + "-loot-" + i, Kind = loot[i], Position = Standing(lootX[i], floor) });
            // Inserted first, ahead of the feature routes, before Metrics reads SafeRoute.
            AuthoredRoute surface = new AuthoredRoute { Id = "initial-main" }; surface.Cells.AddRange(l.SafeRoute); l.AuthoredRoutes.Insert(0, surface);
            Metrics(l, floor, checkpoints); return l;
        }

        static void Add(string kind, int x, Vector2 size, Vector2 travel, float period, float phase, ref HazardContext context)
        {
            // Only these two kinds are treated as platforms; every other kind sits one row above
            // the floor.
            bool platform = kind == "MovingPlatform" || kind == "CrumblePlatform";
            int deckTop = context.Floor[x];
            // Platforms clear the highest floor within five columns either side, which requires x
            // - 5 ≥ 0 and x + 5 < floor length.
            if (platform) for (int dx = -5; dx <= 5; dx++) deckTop = Mathf.Max(deckTop, context.Floor[x + dx]);
            context.Layout.Hazards.Add(new LevelHazard
            {
                Id = context.Layout.LevelId + "-hazard-" + context.Layout.Hazards.Count, Kind = kind,
                Position = new Vector2(x + .5f, deckTop + (platform ? 4 : 1)), Size = size, Travel = travel, Period = period, Phase = phase
            });
        }

        /// <summary>
        /// Bundles the floor array and the target layout so Add receives both through one ref
        /// parameter.
        /// </summary>
        struct HazardContext
        {
            public int[] Floor;
            public LevelLayout Layout;
        }
    }
}
