/*
 * Holds the campaign catalog of regions and levels, loaded from one JSON resource on first access
 * and kept in a static field. It also holds the progression rules that decide which regions and
 * levels are unlocked from a set of completed level ids. PlayableLevelIds lists the 69 map keys
 * from AlphaCampaignMapImporter without reading the catalog. The other types are serializable
 * records filled by the importer: level and region definitions, placed content, and the
 * LevelLayout that Generate returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;

namespace Syvotix.Campaign {
public static class CampaignCatalog {
    [Serializable] sealed class CatalogData { public List<RegionDefinition> Regions; public List<LevelDefinition> Levels; }
    static CatalogData data;
    /// <summary>
    /// Builds 69 keys in index order, "R01.01" through "R23.03", and wraps them read-only.
    /// </summary>
    static IReadOnlyList<string> CreatePlayableIds() {
        string[] result = new string[69];
        for (int index = 0; index < result.Length;index++) result[index]=AlphaCampaignMapImporter.MapKeyForIndex(index);
        return Array.AsReadOnly(result);
    }
    static CatalogData Data {
        get {
            if (data != null) return data;
            // Reached only while data is still null, so the resource is parsed once and later
            // calls reuse it.
            TextAsset asset = Resources.Load<TextAsset>("SyvotixCampaignCatalog");
            if (asset == null) throw new InvalidOperationException("Missing authored SyvotixCampaignCatalog resource.");
            data = JsonUtility.FromJson<CatalogData>(asset.text);
            if (data?.Levels == null || data.Regions == null) throw new InvalidOperationException("Invalid campaign catalog.");
            return data;
        }
    }
    public static IReadOnlyList<RegionDefinition> Regions => Data.Regions;
    public static IReadOnlyList<LevelDefinition> Levels => Data.Levels;
    /// <summary>
    /// Linear search by id; an unknown id throws ArgumentException instead of returning null.
    /// </summary>
    public static LevelDefinition GetLevel(string id) => Data.Levels.Find(level => level.Id==id) ?? throw new ArgumentException("Unknown campaign level: "+id,nameof(id));
    public static RegionDefinition GetRegion(string id) => Data.Regions.Find(region => region.Id==id) ?? throw new ArgumentException("Unknown campaign region: "+id,nameof(id));
    /// <summary>
    /// Unlocking is cumulative: act 0 is always open, every later act first needs "R01.03", and
    /// each act above that also needs the thresholds of the acts below. For example, an act 3
    /// region needs "R01.03", three act 1 regions cleared and four act 2 regions cleared.
    /// </summary>
    public static bool IsRegionUnlocked(string id, IEnumerable<string> completedLevels) {
        RegionDefinition region=GetRegion(id); HashSet<string> done=new HashSet<string>(completedLevels??Array.Empty<string>());
        if (region.Act == 0) return true;
        if (!done.Contains("R01.03")) return false;
        if (region.Act == 1) return true;
        if (CompletedInAct(1,done)<3) return false;
        if (region.Act == 2) return true;
        if (CompletedInAct(2,done)<4) return false;
        if (region.Act == 3) return true;
        if (CompletedInAct(3,done)<4) return false;
        // Acts above 4 also need four act 4 regions cleared.
        return region.Act == 4 || CompletedInAct(4,done)>=4;
    }
    /// <summary>
    /// A region counts as cleared when its ".03" level is completed, for example "R05.03" for
    /// region "R05"; duplicate ids in the input collapse in the set.
    /// </summary>
    static int CompletedInAct(int act, HashSet<string> completed) { int count=0; foreach (RegionDefinition region in Regions) if (region.Act==act && completed.Contains(region.Id+".03")) count++; return count; }
    public static bool IsLevelUnlocked(string id, IEnumerable<string> completedLevels) {
        LevelDefinition level = GetLevel(id); HashSet<string> done = new HashSet<string>(completedLevels ?? Array.Empty<string>());
        if (!IsRegionUnlocked(level.RegionId, done)) return false;
        // The last two characters give the map number, so "R03.02" unlocks only after "R03.01",
        // and map 01 opens with its region.
        int number = int.Parse(id.Substring(id.Length - 2)); return number == 1 || done.Contains(level.RegionId + "." + (number - 1).ToString("00"));
    }
    /// <summary>
    /// Set when the type is initialized, independent of the catalog resource.
    /// </summary>
    public static IReadOnlyList<string> PlayableLevelIds { get; } = CreatePlayableIds();
}
[Serializable] public sealed class RegionDefinition {
    public string Id, Title, EnemyGroup, EarthLocation;
    public int Act;
    public List<string> HeroIds = new List<string>(), LevelIds = new List<string>();
}
[Serializable] public sealed class LevelDefinition {
    public string Id, RegionId, Title, Objective, RouteDescription, Finale, BossId, ScenarioBeat;
    public int Difficulty, Sections, RequiredRescues, Width, Height, Seed;
    public GeometryKind Geometry;
    public LevelPacing Pacing; public int TargetFirstClearSeconds, TargetCheckpointTravelSeconds; public float TargetEnemiesPer100RouteCells;
    public BlockMaterial MainMaterial, AccentMaterial;
    public int[] RouteHeights;
}
/// <summary>
/// The importer fills EnemyId from the placement's CatalogId.
/// </summary>
[Serializable] public sealed class EnemySpawn { public Vector2 Position; public string EnemyId; public EnemySpawn(Vector2 position,string enemyId) { Position=position; EnemyId=enemyId; } }
[Serializable] public sealed class AuthoredRoute { public string Id; public bool RequiresBreach; public List<Vector2Int> Cells=new List<Vector2Int>(); public string[] TraversalKinds=Array.Empty<string>(), MechanismIds=Array.Empty<string>(); }
[Serializable] public sealed class LevelProp { public string Kind; public Vector2 Position; public int Variant; public bool ProvidesConcealment; public float Scale=1f; }
[Serializable] public sealed class LevelHazard { public string Id; public string Kind; public Vector2 Position, Size, Travel; public float Period, Phase; }
[Serializable] public sealed class LevelLight { public Vector2 Position; public bool Portal; public float Radius=6f, Intensity=0.7f, R=1, G=.8f, B=.5f; }
[Serializable] public sealed class LevelLightingZone { public Vector2 Position; public Vector2 Size; public float Ambient=0.3f; }
[Serializable] public sealed class LevelEquipment { public string Id, Kind, CatalogId, StyleId, PaletteId; public Vector2 Position; public int Style; }
[Serializable] public sealed class LevelLoot { public string Id, Kind; public Vector2 Position; }

/// <summary>
/// Produced by AlphaCampaignMapImporter.Generate; array fields default to empty, so consumers can
/// iterate without null checks.
/// </summary>
[Serializable] public sealed class LevelLayout {
    public string LevelId, BossId;
    public string GeometryVersion, GeometryFingerprint, RegionalPaletteId, RouteKind; public CampaignEnvironmentDefinition Environment; public CampaignRegionTransition RegionTransition; public LiquidSimulationBudget LiquidBudget;
    public int Width, Height;
    /// <summary>
    /// Row-major cells indexed y*Width+x, with row 0 at y = 0; RequiresSupport uses the same
    /// indexing.
    /// </summary>
    public BlockMaterial[] Blocks;
    public bool[] RequiresSupport;
    // Cells outside the map read as air.
    public BlockMaterial At(int x, int y) { return x < 0 || y < 0 || x >= Width || y >= Height ? BlockMaterial.Empty : Blocks[y*Width+x]; }
    public CampaignModulePlacement[] ModulePlacements = Array.Empty<CampaignModulePlacement>();
    public CampaignSection[] Sections = Array.Empty<CampaignSection>();
    public CampaignRouteConnection[] RouteConnections = Array.Empty<CampaignRouteConnection>();
    public CampaignElevatorDefinition[] Elevators = Array.Empty<CampaignElevatorDefinition>();
    public CampaignTransportDefinition[] Transports = Array.Empty<CampaignTransportDefinition>();
    public CampaignLiftBreakerDefinition[] LiftBreakers = Array.Empty<CampaignLiftBreakerDefinition>();
    public CampaignPlatformDefinition[] Platforms = Array.Empty<CampaignPlatformDefinition>();
    public Vector2Int[] FoundationAnchors = Array.Empty<Vector2Int>();
    public LiquidReservoirDefinition[] LiquidReservoirs = Array.Empty<LiquidReservoirDefinition>();
    public LiquidSourceDefinition[] LiquidSources = Array.Empty<LiquidSourceDefinition>();
    public LiquidDrainDefinition[] LiquidDrains = Array.Empty<LiquidDrainDefinition>();
    /// <summary>
    /// In living-feet space, 0.9 above the map document's feet.
    /// </summary>
    public Vector2 Spawn, Exit, BossSpawn, PortalNodePosition;
    public bool IsPortalFinale;
    public string Objective;
    public List<Vector2> Checkpoints = new List<Vector2>();
    /// <summary>
    /// One entry per checkpoint, in the same order as Checkpoints.
    /// </summary>
    public List<float> CheckpointRouteIntervals = new List<float>();
    public List<Vector2> RescuePoints = new List<Vector2>();
    public List<string> RescueHeroIds = new List<string>();
    public List<EnemySpawn> EnemySpawns = new List<EnemySpawn>();
    public List<Vector2> BarrelPositions = new List<Vector2>();
    public List<LevelProp> Props = new List<LevelProp>();
    public List<LevelHazard> Hazards = new List<LevelHazard>();
    public List<LevelLight> Lights = new List<LevelLight>();
    public List<LevelLightingZone> LightingZones = new List<LevelLightingZone>();
    public List<LevelEquipment> Equipment = new List<LevelEquipment>();
    public List<LevelLoot> Loot = new List<LevelLoot>();
    /// <summary>
    /// One point per map column, holding the height of the route point nearest that column.
    /// </summary>
    public List<Vector2Int> SafeRoute = new List<Vector2Int>();
    public List<Vector2> RecoveryAnchors = new List<Vector2>();
    public List<AuthoredRoute> AuthoredRoutes=new List<AuthoredRoute>();
    /// <summary>
    /// SafeRouteLength is the Euclidean length of the authored route; EnemiesPer100RouteCells
    /// divides the enemy count by it, with a floor of 1.
    /// </summary>
    public float SafeRouteLength, EnemiesPer100RouteCells;
    /// <summary>
    /// Difference between the highest and lowest route point y.
    /// </summary>
    public int Verticality;
}
}
