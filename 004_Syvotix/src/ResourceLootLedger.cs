using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// The deterministic side of loot: stable hashes, drop ids, the build cost of a block and the
    /// table of resource sources hidden in a map's terrain. The same map always yields the same
    /// table, so a client and a server agree on every source without exchanging it.
    /// </summary>
    public static class ResourceLootLedger
    {
        /// <summary>
        /// FNV-1a over the UTF-16 code units; null or empty gives the offset basis.
        /// </summary>
        public static uint Hash(string value)
        {
            uint hash = 2166136261;
            if (!string.IsNullOrEmpty(value)) foreach (char character in value) hash = (hash ^ character) * 16777619;
            return hash;
        }

        /// <summary>
        /// The id of the index-th drop of a source.
        /// </summary>
        public static string DropId(string sourceId, int index)
        {
            if (string.IsNullOrEmpty(sourceId) || index < 0) throw new ArgumentException("Drop requires a source and a non-negative index.");
            return sourceId + "#" + index.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Materials that one built block of the material costs, as the run's save rules price built
        /// blocks: soft blocks 4, stone and masonry 8, metal 12.
        /// </summary>
        public static int ConstructionCost(BlockMaterial material)
        {
            switch (material)
            {
                case BlockMaterial.Empty: return 0;
                case BlockMaterial.Dirt: case BlockMaterial.Wood: case BlockMaterial.Sand: case BlockMaterial.Mud: case BlockMaterial.Clay:
                case BlockMaterial.Log: case BlockMaterial.TimberBeam: case BlockMaterial.LightPartition: case BlockMaterial.Snow: return 4;
                case BlockMaterial.Metal: case BlockMaterial.SteelBeam: case BlockMaterial.SheetMetal: case BlockMaterial.TechPanel: case BlockMaterial.ReinforcedConcrete: return 12;
                default: return 8;
            }
        }

        /// <summary>
        /// Terrain sources are breakable surface cells (solid with open air above) picked by the
        /// hash of their id: one in eight, and never fewer than the sixteen a campaign map's coin
        /// budget needs while enough cells exist. Ids read "MAP:cell:X:Y". Metal gives parts,
        /// everything else materials. With budget, CampaignUpgradeCoinBudget turns the first
        /// sixteen into the map's hidden coin sources.
        /// </summary>
        public static List<ResourceSource> TerrainTable(BlockWorld world, string map, bool budget)
        {
            if (world == null || string.IsNullOrEmpty(map)) throw new ArgumentException("Terrain table requires a world and a map.");
            var candidates = new List<(uint Hash, int X, int Y, BlockMaterial Material)>();
            for (int y = 0; y + 1 < world.Height; y++)
                for (int x = 0; x < world.Width; x++)
                {
                    if (!world.IsSolid(x, y) || world.IsSolid(x, y + 1)) continue;
                    var material = world.GetMaterial(x, y);
                    if (BlockMaterials.Health(material) <= 0f) continue;
                    candidates.Add((Hash(CellId(map, x, y)), x, y, material));
                }
            int wanted = Math.Min(candidates.Count, Math.Max(CampaignUpgradeCoinBudget.SourcesPerMap, candidates.Count / 8));
            var table = new List<ResourceSource>();
            foreach (var cell in candidates.OrderBy(c => c.Hash).ThenBy(c => c.X).ThenBy(c => c.Y).Take(wanted).OrderBy(c => c.X).ThenBy(c => c.Y))
            {
                bool metal = ConstructionCost(cell.Material) >= 12;
                table.Add(new ResourceSource
                {
                    Id = CellId(map, cell.X, cell.Y), Position = new Vector2(cell.X, cell.Y), Material = cell.Material, Terrain = true,
                    Kind = metal ? MvpResourceKind.Parts : MvpResourceKind.Materials, Amount = 1 + (int)(cell.Hash % 3u),
                    Materials = metal ? 0 : 1 + (int)(cell.Hash % 3u), Parts = metal ? 1 : 0
                });
            }
            if (budget) CampaignUpgradeCoinBudget.Apply(table, map);
            return table;
        }

        static string CellId(string map, int x, int y) =>
            map + ":cell:" + x.ToString(CultureInfo.InvariantCulture) + ":" + y.ToString(CultureInfo.InvariantCulture);
    }
}
