/*
 * Declares plain serializable records that describe a campaign map: a map document with grid size,
 * text rows, routes, marked positions and arrays of placed content, plus nested records for actor
 * placements and for a story episode with its beats and objects. The classes have only public
 * fields and no methods, so they hold values without checking them. Each class is sealed and
 * marked Serializable, so Unity's serializer can read and write the public fields, including the
 * nested arrays and objects.
 */
using System;
using UnityEngine;

namespace Syvotix.Campaign
{
    /// <summary>
    /// One placed actor; its position and size are float vectors, not grid cells.
    /// </summary>
    [Serializable]
    public sealed class AlphaActorPlacement
    {
        public string Id;
        public string CatalogId;
        public string Kind;
        public Vector2 Feet;
        public Vector2 BodySize;
        public bool RuntimeValidated;
    }

    [Serializable]
    public sealed class AlphaStoryBeat
    {
        public string Id;
        public string Kind;
        public string Text;
        public string TextRu;
        public string TextEn;
        public string Trigger;
        public string TargetId;
        public Vector2 Feet;
        public float RouteFraction;
        public bool Optional;
        /// <summary>
        /// This is the only field in the file with a non-zero initializer, so a beat created with
        /// new starts with a radius of 1.75 rather than 0.
        /// </summary>
        public float Radius = 1.75f;
    }

    [Serializable]
    public sealed class AlphaStoryObject
    {
        public string Id;
        public string Kind;
        public string Appearance;
        public Vector2 Feet;
        public Vector2 Size;
        public float RouteFraction;
        public int Health;
        /// <summary>
        /// Unlike the scalar fields, arrays left unset stay null rather than empty, so readers need
        /// to handle both.
        /// </summary>
        public string[] LinkedHazardIds;
        public string LinkedBossSwitchId;
        public bool Solid;
        public bool RuntimeValidated;
    }

    [Serializable]
    public sealed class AlphaStoryEpisode
    {
        public string MapKey;
        public string EarthBiome;
        public string Opening;
        public string Resolution;
        public string MusicCalmKey;
        public string MusicCombatKey;
        public string OpeningRu;
        public string OpeningEn;
        public string ResolutionRu;
        public string ResolutionEn;
        public string[] Actions;
        public AlphaStoryBeat[] Beats;
        public AlphaStoryObject[] Objects;
    }

    [Serializable]
    public sealed class AlphaMapDocument
    {
        public string MapKey;
        public string GeometryVersion;
        public string GeometryFingerprint;
        public string RegionalPaletteId;
        public string RouteKind;
        public string EarthLocation;
        public CampaignMaterialSymbol[] MaterialSymbols;
        public AuthoredRoute[] Routes;
        public CampaignModulePlacement[] ModulePlacements;
        public CampaignEnvironmentDefinition Environment;
        public CampaignRegionTransition RegionTransition;
        public CampaignSection[] Sections;
        public CampaignRouteConnection[] RouteConnections;
        public CampaignElevatorDefinition[] Elevators;
        public CampaignTransportDefinition[] Transports;
        public CampaignLiftBreakerDefinition[] LiftBreakers;
        public CampaignPlatformDefinition[] Platforms;
        /// <summary>
        /// Foundation anchors and the Route below use integer Vector2Int cells, while the Feet
        /// positions use float Vector2.
        /// </summary>
        public Vector2Int[] FoundationAnchors;
        public Syvotix.World.LiquidReservoirDefinition[] LiquidReservoirs;
        public Syvotix.World.LiquidSourceDefinition[] LiquidSources;
        public Syvotix.World.LiquidDrainDefinition[] LiquidDrains;
        public Syvotix.World.LiquidSimulationBudget LiquidBudget;
        public int Width;
        public int Height;
        public string[] Rows;
        public Vector2 SpawnFeet;
        public Vector2 ExitFeet;
        public Vector2 BossFeet;
        public Vector2 NodeFeet;
        public Vector2[] CheckpointFeet;
        public Vector2[] RecoveryFeet;
        public Vector2[] RescueFeet;
        public string[] RescueHeroIds;
        public Vector2Int[] Route;
        public AlphaActorPlacement[] Placements;
        /// <summary>
        /// Nests a single story episode inside the map, and that episode carries its own MapKey
        /// field next to the document's MapKey.
        /// </summary>
        public AlphaStoryEpisode Story;
        public LevelProp[] Props;
        public LevelHazard[] Hazards;
        public LevelLight[] Lights;
        public LevelLightingZone[] LightingZones;
        public LevelEquipment[] Equipment;
        public LevelLoot[] Loot;
        public Vector2[] Barrels;
        public string[] PlacementExceptions;
    }
}
