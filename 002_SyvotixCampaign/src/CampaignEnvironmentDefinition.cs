using System;

namespace Syvotix.Campaign
{
    /// <summary>Persisted authored module instance.  Identifier/hash, version, chosen offsets,
    /// ground line, and foundation depth are the stable part; terrain remains regeneratable.</summary>
    [Serializable]
    public sealed class CampaignModulePlacement
    {
        /// <summary>
        /// Instance identifier, separate from ModuleId, so one module can be placed more than once
        /// in a campaign.
        /// </summary>
        public string Id;
        public string ModuleId;
        public string SnapshotHash;
        public int ModuleVersion;
        public int X;
        public int Y;
        /// <summary>
        /// GroundY and FoundationDepth are saved with the placement so the module's footing can be
        /// restored when terrain is regenerated.
        /// </summary>
        public int GroundY;
        public int FoundationDepth;
    }

    /// <summary>
    /// Parallax backdrop entry. Fields persist as plain data; nothing shown here constrains Role
    /// values or the range of Rate.
    /// </summary>
    [Serializable]
    public sealed class CampaignBackdropLayer
    {
        public string Id;
        public string Role;
        public float Rate;
    }

    /// <summary>Declarative visual atmosphere: biome, season, weather, and parallax backdrop layers.</summary>
    [Serializable]
    public sealed class CampaignEnvironmentDefinition
    {
        public string Biome;
        public string Season;
        public string Weather;
        /// <summary>Physics-affecting weather must not activate until terrain, fluids, entities, and
        /// validation share one reproducible weather clock.</summary>
        public bool WeatherPhysicsValidated;
        public CampaignBackdropLayer[] ParallaxLayers;
    }
}
