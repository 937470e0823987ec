/*
 * Adapts an authored level layout to the block world in two steps. ApplyBeforeRebuild extracts
 * transport terrain, sets foundation anchors and tints solid cells from a regional palette;
 * ApplyAfterRebuild configures liquids. SameGeometry and RevisionForExistingRun compare and
 * resolve saved geometry versions.
 */
using Syvotix.World;
using UnityEngine;

namespace Syvotix.Campaign
{
    /// <summary>Campaign adapter from authored geography to the procedural-world rebuild pipeline.</summary>
    public static class CampaignGeography
    {
        public const string CurrentVersion = "alpha-geography-1";
        public const string LegacyVersion = "legacy034";

        public static void ApplyBeforeRebuild(BlockWorld world, LevelLayout layout)
        {
            CampaignTransportTerrain.ExtractBeforeRebuild(world, layout.Transports);
            if (layout.FoundationAnchors != null && layout.FoundationAnchors.Length > 0)
                world.SetFoundationAnchors(layout.FoundationAnchors);
            if (!string.IsNullOrEmpty(layout.RegionalPaletteId))
            {
                // A cell is tinted only when the layout holds a non-empty, non-bedrock material
                // there and the world cell is solid.
                for (var y = 0; y < layout.Height; y++)
                    for (var x = 0; x < layout.Width; x++)
                    {
                        var material = layout.At(x, y);
                        // Empty and bedrock cells never receive a palette tint.
                        if (material == BlockMaterial.Empty || material == BlockMaterial.Bedrock) continue;
                        if (world.IsSolid(x, y)) world.SetAuthoredCellProperties(x, y, 0f, WorldRegionalPalette.Tint(material, layout.RegionalPaletteId));
                    }
            }
        }

        public static void ApplyAfterRebuild(BlockWorld world, LevelLayout layout)
        {
            if (layout.LiquidReservoirs != null && layout.LiquidReservoirs.Length > 0)
                world.ConfigureLiquids(layout.LiquidReservoirs, layout.LiquidSources, layout.LiquidDrains, layout.LiquidBudget);
        }

        /// <summary>
        /// Version and fingerprint must both be non-empty and equal, so a save with a null version
        /// never matches, even if the target's version is also null.
        /// </summary>
        public static bool SameGeometry(string savedVersion, string savedFingerprint, LevelLayout target)
            => !string.IsNullOrEmpty(savedVersion) && savedVersion == target.GeometryVersion
               && !string.IsNullOrEmpty(savedFingerprint) && savedFingerprint == target.GeometryFingerprint;

        /// <summary>
        /// A null or empty saved version resolves to LegacyVersion ("legacy034").
        /// </summary>
        public static string RevisionForExistingRun(string savedVersion) => string.IsNullOrEmpty(savedVersion) ? LegacyVersion : savedVersion;
    }
}
