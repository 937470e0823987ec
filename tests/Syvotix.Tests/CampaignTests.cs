/*
 * Builds catalogue levels into a BlockWorld and checks the result against its LevelLayout.
 * Malformed authored JSON is written under Resources/AlphaCampaign and must be refused by
 * AlphaCampaignMapImporter. The tests also bind stories to the generated layout, block an authored
 * route until CampaignRouteProbe reports it, resolve region exits through CampaignRegionRouter,
 * and check the unlock order in CampaignCatalog. Only the map test touches disk, and it deletes
 * its file afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Syvotix.Campaign;
using Syvotix.World;
using UnityEngine;
using Xunit;

namespace Syvotix.Tests
{
    public class CampaignTests
    {
        [Theory]
        [InlineData("R05.02", null)]        // authored map from Resources/AlphaCampaign
        [InlineData("R01.01", "legacy034")] // old save: legacy procedural first region
        [InlineData("R02.03", "legacy034")] // old save: legacy procedural second region
        [InlineData("R05.02", "legacy034")] // old save: Resources/AlphaCampaignLegacy034
        public void CatalogueLevelIsBuiltIntoTheBlockWorld(string id, string revision)
        {
            BlockWorld world = new GameObject("world").AddComponent<BlockWorld>();
            LevelLayout layout = CampaignLevelBuilder.Build(world, id, revision);
            Assert.Equal(id, layout.LevelId);
            // Only the legacy cases name a revision; the authored case passes null, so its
            // geometry version is left unchecked.
            if (revision != null) Assert.Equal(revision, layout.GeometryVersion);
            Assert.Equal((layout.Width, layout.Height), (world.Width, world.Height));
            // Blocks is row-major (y * Width + x, as the wall loop below indexes it), so Width + 5
            // is cell (5, 1).
            Assert.Equal(layout.Blocks[layout.Width + 5], world.GetMaterial(5, 1));
            // The spawn is a body point 0.9 above the feet; for a spawn of (12.5, 3.95) the feet
            // cell is (12, 3).
            Vector2Int feet = new Vector2Int(Mathf.FloorToInt(layout.Spawn.x), Mathf.FloorToInt(layout.Spawn.y - .9f));
            // The cell under the feet must be ground and the feet cell itself open, so the hero
            // starts standing rather than stuck or falling.
            Assert.True(world.IsSolid(feet.x, feet.y - 1));
            Assert.False(world.IsSolid(feet.x, feet.y));
            Assert.Equal(2, layout.RescuePoints.Count);
            Assert.Empty(CampaignRouteProbe.ValidateInitialMain(layout));
        }

        /// <summary>
        /// Rows holds one row while Height is 2.
        /// </summary>
        [Theory]
        [InlineData("{\"MapKey\":\"K\",\"Width\":2,\"Height\":2,\"Rows\":[\"BB\"],\"Route\":[{\"x\":0,\"y\":1},{\"x\":1,\"y\":1}]}")]
        [InlineData("{\"MapKey\":\"K\",\"Width\":2,\"Height\":2,\"Rows\":[\"BB\",\"...\"],\"Route\":[{\"x\":0,\"y\":1},{\"x\":1,\"y\":1}]}")]
        [InlineData("{\"MapKey\":\"Other\",\"Width\":2,\"Height\":2,\"Rows\":[\"BB\",\"..\"],\"Route\":[{\"x\":0,\"y\":1},{\"x\":1,\"y\":1}]}")]
        public void MalformedMapIsRefused(string json)
        {
            // A fresh key per run keeps the file from meeting another run's map or a leftover one.
            string key = "CampaignTests-" + Guid.NewGuid().ToString("N");
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "AlphaCampaign", key + ".json");
            // Only the literal "K" is swapped for the key, which is how the third case keeps a
            // mismatched MapKey.
            File.WriteAllText(path, json.Replace("\"K\"", "\"" + key + "\""));
            // The finally clause removes the map even when the assertion fails, so it does not
            // linger in the output folder.
            try { Assert.Throws<InvalidOperationException>(() => AlphaCampaignMapImporter.Generate(key)); }
            finally { File.Delete(path); }
        }

        [Fact]
        public void MapSymbolsDecodeToDeclaredMaterialsOnly()
        {
            Assert.Equal(BlockMaterial.Bedrock, AlphaCampaignMapImporter.DecodeMaterial('B'));
            Assert.Equal(BlockMaterial.Empty, AlphaCampaignMapImporter.DecodeMaterial('.'));
            // A symbol outside the built-in set is an error rather than a silent Empty cell.
            Assert.Throws<InvalidOperationException>(() => AlphaCampaignMapImporter.DecodeMaterial('Z'));
            var palette = new[] { new CampaignMaterialSymbol { Symbol = "#", MaterialId = "Lava" } };
            // A palette entry whose MaterialId is not decoded is refused as well, so the palette
            // cannot bring in materials of its own.
            Assert.Throws<InvalidOperationException>(() => AlphaCampaignMapImporter.DecodeMaterial('#', palette));
        }

        [Fact]
        public void StoryIsBoundToTheLiveLayout()
        {
            LevelLayout layout = CampaignLevelBuilder.Generate("R05.02");
            AlphaStoryEpisode story = AlphaCampaignMapImporter.GetStory("R05.02", layout);
            // The exit beat's Feet uses the same 0.9 offset below the body point as the spawn
            // check above.
            Assert.Equal(layout.Exit - Vector2.up * .9f, story.Beats.Single(b => b.TargetId == "exit").Feet);
            // Early maps link their authored mechanism to the generated hazard of the expected kind.
            LevelLayout early = CampaignLevelBuilder.Generate("R01.02");
            AlphaStoryEpisode valve = AlphaCampaignMapImporter.GetStory("R01.02", early);
            // The one authored object must list exactly the id of hazard 1 of the generated
            // layout.
            Assert.Equal(new[] { early.Hazards[1].Id }, valve.Objects.Single().LinkedHazardIds);
            Assert.Equal("Steam", early.Hazards[1].Kind);
        }

        [Fact]
        public void BlockedRouteIsReported()
        {
            LevelLayout layout = CampaignLevelBuilder.Generate("R05.02");
            // Cells 2 and 3 are consecutive points of the first authored route, and the report
            // below names them by these indices.
            Vector2Int a = layout.AuthoredRoutes[0].Cells[2], b = layout.AuthoredRoutes[0].Cells[3];
            Assert.True(CampaignRouteProbe.CanTraverse(layout, a, b));
            // A wall five cells high across the walk cannot be jumped.
            for (int y = a.y; y < a.y + 5; y++) layout.Blocks[y * layout.Width + (a.x + b.x) / 2] = BlockMaterial.Bedrock;
            Assert.False(CampaignRouteProbe.CanTraverse(layout, a, b));
            Assert.False(CampaignRouteProbe.CanTraverse(layout, a, b, true));
            Assert.Equal(new[] { "No body-clear route segment: 2 -> 3" }, CampaignRouteProbe.ValidateInitialMain(layout));
        }

        /// <summary>
        /// Feet is the bottom centre of the zone, so Size (2, 3) spans x 9 to 11 and y 4 to 7:
        /// (10.9, 6.9) lies inside, and (11.1, 5) lies outside.
        /// </summary>
        static CampaignExitZone Zone(string kind, string target, bool terminal) =>
            new CampaignExitZone { Id = "exit", Kind = kind, TargetMapKey = target, TerminalRegion = terminal, Feet = new Vector2(10, 4), Size = new Vector2(2, 3) };

        [Fact]
        public void RegionExitLeadsToTheNeighbourOrTheHelicopter()
        {
            var middle = new CampaignRegionTransition { RegionId = "R05", Episode = 2, Forward = Zone("Door", "R05.03", false), Reverse = Zone("Door", "R05.01", false) };
            CampaignDeparture next = CampaignRegionRouter.Resolve("R05.02", middle, false, true);
            Assert.Equal((CampaignDepartureKind.Neighbor, "R05.03"), (next.Kind, next.TargetMapKey));
            // With the third argument true the Reverse zone's target is taken.
            Assert.Equal("R05.01", CampaignRegionRouter.Resolve("R05.02", middle, true, true).TargetMapKey);
            var last = new CampaignRegionTransition { RegionId = "R05", Episode = 3, Forward = Zone("Helicopter", "", true) };
            Assert.Equal(CampaignDepartureKind.Helicopter, CampaignRegionRouter.Resolve("R05.03", last, false, true).Kind);
            // With the fourth argument false no departure is made.
            Assert.Equal(CampaignDepartureKind.None, CampaignRegionRouter.Resolve("R05.02", middle, false, false).Kind);
            // The current map must belong to the transition's region.
            Assert.Throws<ArgumentException>(() => CampaignRegionRouter.Resolve("R04.02", middle, false, true));
            middle.Forward.TargetMapKey = "R06.01";
            // A forward target in another region is refused as well.
            Assert.Throws<ArgumentException>(() => CampaignRegionRouter.Resolve("R05.02", middle, false, true));
            Assert.True(middle.Forward.Contains(new Vector2(10.9f, 6.9f)));
            Assert.False(middle.Forward.Contains(new Vector2(11.1f, 5)));
        }

        [Fact]
        public void RegionsAndMapsUnlockInOrder()
        {
            // 69 maps over 23 regions gives three maps per region.
            Assert.Equal(69, CampaignCatalog.Levels.Count);
            Assert.Equal(23, CampaignCatalog.Regions.Count);
            Assert.True(CampaignCatalog.IsRegionUnlocked("R01", null));
            // A region opens only once the last map of the previous region is finished; R01.02
            // alone is not enough.
            Assert.False(CampaignCatalog.IsLevelUnlocked("R02.01", new[] { "R01.02" }));
            Assert.True(CampaignCatalog.IsLevelUnlocked("R02.01", new[] { "R01.03" }));
            // Within a region each map needs the one before it.
            Assert.False(CampaignCatalog.IsLevelUnlocked("R02.02", new[] { "R01.03" }));
            Assert.True(CampaignCatalog.IsLevelUnlocked("R02.02", new[] { "R01.03", "R02.01" }));
            // Act 2 opens after three finished act-1 regions.
            string[] two = { "R01.03", "R02.03", "R03.03" };
            // With R01 to R03 finished, R06 stays locked; adding R04.03 opens it.
            Assert.False(CampaignCatalog.IsRegionUnlocked("R06", two));
            Assert.True(CampaignCatalog.IsRegionUnlocked("R06", two.Append("R04.03")));
        }
    }
}
