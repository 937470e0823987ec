/*
 * Provides read-only typed views over the JSON tree of a saved editor level layout and its nested
 * objects. Each class passes a schema location string, the JSON node and an optional lease to
 * FrozenSaveDto060. Its properties look a field up by name through Field on every read and convert
 * it with AsString, AsInt32, AsSingle or AsBoolean. Object properties wrap the child node in a new
 * view, and list properties wrap the node's Items in SaveMappedList060 with a per-element mapping.
 * Every nested view is built with the parent's Lifetime, so all views reached from one root share
 * the same lease.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
/// <summary>
/// Root view for the EditorLayout definition. Nothing is cached: reading a property twice calls
/// Field twice, and object or list properties return a new wrapper instance on each read. Compare
/// the values you read rather than the references returned.
/// </summary>
public sealed class SaveData0_EditorLayout : FrozenSaveDto060
{
    /// <summary>
    /// The first base argument names the schema location this view stands for, and each class in
    /// this file passes its own. The lease defaults to null, and whatever is passed here is what
    /// every child view built by this object receives as its lifetime.
    /// </summary>
    public SaveData0_EditorLayout(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorLayout", value, lifetime) {}

    /// <summary>
    /// Optional string pattern used for every string? property in this file. A missing field and a
    /// JSON null both read as null, so callers cannot tell them apart. For example, {} and
    /// {"LevelId":null} both give null, while {"LevelId":"L1"} gives "L1".
    /// </summary>
    public string? LevelId {
        get {
            var valueNode = Field("LevelId");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? BossId {
        get {
            var valueNode = Field("BossId");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? GeometryVersion {
        get {
            var valueNode = Field("GeometryVersion");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? GeometryFingerprint {
        get {
            var valueNode = Field("GeometryFingerprint");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? RegionalPaletteId {
        get {
            var valueNode = Field("RegionalPaletteId");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? RouteKind {
        get {
            var valueNode = Field("RouteKind");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? Objective {
        get {
            var valueNode = Field("Objective");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    /// <summary>
    /// Required numeric fields are converted directly on the node with no missing or Null check
    /// here, unlike the optional string properties above. What a missing or mistyped value produces
    /// is decided by Field and the conversion call.
    /// </summary>
    public int Width     { get { return Field("Width").AsInt32(); } }
    public int Height     { get { return Field("Height").AsInt32(); } }
    public int Verticality     { get { return Field("Verticality").AsInt32(); } }
    /// <summary>
    /// SafeRouteLength and EnemiesPer100RouteCells are read as single-precision floats through
    /// AsSingle, so any fractional part stored in the JSON is kept.
    /// </summary>
    public float SafeRouteLength     { get { return Field("SafeRouteLength").AsSingle(); } }
    public float EnemiesPer100RouteCells     { get { return Field("EnemiesPer100RouteCells").AsSingle(); } }
    /// <summary>
    /// IsPortalFinale is a required boolean with no null guard. PortalNodePosition below is read
    /// the same way whatever this flag holds.
    /// </summary>
    public bool IsPortalFinale     { get { return Field("IsPortalFinale").AsBoolean(); } }
    /// <summary>
    /// Spawn, Exit, BossSpawn and PortalNodePosition are required object fields. They are wrapped
    /// without a Null check, unlike Environment, RegionTransition and LiquidBudget, which can
    /// return null.
    /// </summary>
    public SaveData0_EditorLayout_Spawn Spawn => new SaveData0_EditorLayout_Spawn(Field("Spawn"), Lifetime);
    public SaveData0_EditorLayout_Exit Exit => new SaveData0_EditorLayout_Exit(Field("Exit"), Lifetime);
    public SaveData0_EditorLayout_BossSpawn BossSpawn => new SaveData0_EditorLayout_BossSpawn(Field("BossSpawn"), Lifetime);
    public SaveData0_EditorLayout_PortalNodePosition PortalNodePosition => new SaveData0_EditorLayout_PortalNodePosition(Field("PortalNodePosition"), Lifetime);
    /// <summary>
    /// Wraps the array's Items so that each element is exposed as a ModulePlacements_items view
    /// sharing this object's Lifetime. A fresh list wrapper is built on every read of the property.
    /// </summary>
    public IReadOnlyList<SaveData0_EditorLayout_ModulePlacements_items> ModulePlacements =>
        new SaveMappedList060<SaveData0_EditorLayout_ModulePlacements_items>(
            Field("ModulePlacements").Items, x => new SaveData0_EditorLayout_ModulePlacements_items(x, Lifetime));
    /// <summary>
    /// Optional nested object from an anyOf. A missing field or JSON null gives null. Any other
    /// node is wrapped as the branch-1 view, which only looks fields up when its properties are
    /// read. For example, "Environment":{"Biome":"b"} yields a view whose Biome reads "b".
    /// </summary>
    public SaveData0_EditorLayout_Environment_anyOf_Branch1? Environment {
        get {
            var valueNode = Field("Environment");
            return valueNode is null || valueNode.Kind == JsonKind060.Null
                ? null
                : new SaveData0_EditorLayout_Environment_anyOf_Branch1(valueNode, Lifetime);
        }
    }
    public SaveData0_EditorLayout_RegionTransition_anyOf_Branch1? RegionTransition {
        get {
            var valueNode = Field("RegionTransition");
            return valueNode is null || valueNode.Kind == JsonKind060.Null
                ? null
                : new SaveData0_EditorLayout_RegionTransition_anyOf_Branch1(valueNode, Lifetime);
        }
    }
    /// <summary>
    /// Sections through AuthoredRoutes follow the ModulePlacements pattern. They have no null
    /// guard, unlike Blocks and RequiresSupport at the end of this class.
    /// </summary>
    public IReadOnlyList<SaveData0_EditorLayout_Sections_items> Sections =>
        new SaveMappedList060<SaveData0_EditorLayout_Sections_items>(
            Field("Sections").Items, x => new SaveData0_EditorLayout_Sections_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_RouteConnections_items> RouteConnections =>
        new SaveMappedList060<SaveData0_EditorLayout_RouteConnections_items>(
            Field("RouteConnections").Items, x => new SaveData0_EditorLayout_RouteConnections_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_Elevators_items> Elevators =>
        new SaveMappedList060<SaveData0_EditorLayout_Elevators_items>(
            Field("Elevators").Items, x => new SaveData0_EditorLayout_Elevators_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_Transports_items> Transports =>
        new SaveMappedList060<SaveData0_EditorLayout_Transports_items>(
            Field("Transports").Items, x => new SaveData0_EditorLayout_Transports_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_LiftBreakers_items> LiftBreakers =>
        new SaveMappedList060<SaveData0_EditorLayout_LiftBreakers_items>(
            Field("LiftBreakers").Items, x => new SaveData0_EditorLayout_LiftBreakers_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_Platforms_items> Platforms =>
        new SaveMappedList060<SaveData0_EditorLayout_Platforms_items>(
            Field("Platforms").Items, x => new SaveData0_EditorLayout_Platforms_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_FoundationAnchors_items> FoundationAnchors =>
        new SaveMappedList060<SaveData0_EditorLayout_FoundationAnchors_items>(
            Field("FoundationAnchors").Items, x => new SaveData0_EditorLayout_FoundationAnchors_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_LiquidReservoirs_items> LiquidReservoirs =>
        new SaveMappedList060<SaveData0_EditorLayout_LiquidReservoirs_items>(
            Field("LiquidReservoirs").Items, x => new SaveData0_EditorLayout_LiquidReservoirs_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_LiquidSources_items> LiquidSources =>
        new SaveMappedList060<SaveData0_EditorLayout_LiquidSources_items>(
            Field("LiquidSources").Items, x => new SaveData0_EditorLayout_LiquidSources_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_LiquidDrains_items> LiquidDrains =>
        new SaveMappedList060<SaveData0_EditorLayout_LiquidDrains_items>(
            Field("LiquidDrains").Items, x => new SaveData0_EditorLayout_LiquidDrains_items(x, Lifetime));
    /// <summary>
    /// Follows the same optional anyOf pattern as Environment: null for a missing or Null field,
    /// otherwise a new branch-1 view on the shared lease.
    /// </summary>
    public SaveData0_EditorLayout_LiquidBudget_anyOf_Branch1? LiquidBudget {
        get {
            var valueNode = Field("LiquidBudget");
            return valueNode is null || valueNode.Kind == JsonKind060.Null
                ? null
                : new SaveData0_EditorLayout_LiquidBudget_anyOf_Branch1(valueNode, Lifetime);
        }
    }
    /// <summary>
    /// Checkpoints holds object views. The float list that follows carries plain numbers, so it is
    /// read separately from this list.
    /// </summary>
    public IReadOnlyList<SaveData0_EditorLayout_Checkpoints_items> Checkpoints =>
        new SaveMappedList060<SaveData0_EditorLayout_Checkpoints_items>(
            Field("Checkpoints").Items, x => new SaveData0_EditorLayout_Checkpoints_items(x, Lifetime));
    /// <summary>
    /// Primitive elements are mapped straight through AsSingle. No lease is passed because no view
    /// object is created per element. For example, [10, 25.5] reads as 10f and 25.5f.
    /// </summary>
    public IReadOnlyList<float> CheckpointRouteIntervals => new SaveMappedList060<float>(
        Field("CheckpointRouteIntervals").Items, x => x.AsSingle());
    public IReadOnlyList<SaveData0_EditorLayout_RescuePoints_items> RescuePoints =>
        new SaveMappedList060<SaveData0_EditorLayout_RescuePoints_items>(
            Field("RescuePoints").Items, x => new SaveData0_EditorLayout_RescuePoints_items(x, Lifetime));
    /// <summary>
    /// Each element goes through AsString with no per-element Null check. Element handling here
    /// therefore differs from the single optional string properties, which turn JSON null into a C#
    /// null themselves.
    /// </summary>
    public IReadOnlyList<string> RescueHeroIds => new SaveMappedList060<string>(
        Field("RescueHeroIds").Items, x => x.AsString());
    public IReadOnlyList<SaveData0_EditorLayout_EnemySpawns_items> EnemySpawns =>
        new SaveMappedList060<SaveData0_EditorLayout_EnemySpawns_items>(
            Field("EnemySpawns").Items, x => new SaveData0_EditorLayout_EnemySpawns_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_BarrelPositions_items> BarrelPositions =>
        new SaveMappedList060<SaveData0_EditorLayout_BarrelPositions_items>(
            Field("BarrelPositions").Items, x => new SaveData0_EditorLayout_BarrelPositions_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_Props_items> Props =>
        new SaveMappedList060<SaveData0_EditorLayout_Props_items>(
            Field("Props").Items, x => new SaveData0_EditorLayout_Props_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_Hazards_items> Hazards =>
        new SaveMappedList060<SaveData0_EditorLayout_Hazards_items>(
            Field("Hazards").Items, x => new SaveData0_EditorLayout_Hazards_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_Lights_items> Lights =>
        new SaveMappedList060<SaveData0_EditorLayout_Lights_items>(
            Field("Lights").Items, x => new SaveData0_EditorLayout_Lights_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_LightingZones_items> LightingZones =>
        new SaveMappedList060<SaveData0_EditorLayout_LightingZones_items>(
            Field("LightingZones").Items, x => new SaveData0_EditorLayout_LightingZones_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_Equipment_items> Equipment =>
        new SaveMappedList060<SaveData0_EditorLayout_Equipment_items>(
            Field("Equipment").Items, x => new SaveData0_EditorLayout_Equipment_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_Loot_items> Loot =>
        new SaveMappedList060<SaveData0_EditorLayout_Loot_items>(
            Field("Loot").Items, x => new SaveData0_EditorLayout_Loot_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_SafeRoute_items> SafeRoute =>
        new SaveMappedList060<SaveData0_EditorLayout_SafeRoute_items>(
            Field("SafeRoute").Items, x => new SaveData0_EditorLayout_SafeRoute_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_RecoveryAnchors_items> RecoveryAnchors =>
        new SaveMappedList060<SaveData0_EditorLayout_RecoveryAnchors_items>(
            Field("RecoveryAnchors").Items, x => new SaveData0_EditorLayout_RecoveryAnchors_items(x, Lifetime));
    public IReadOnlyList<SaveData0_EditorLayout_AuthoredRoutes_items> AuthoredRoutes =>
        new SaveMappedList060<SaveData0_EditorLayout_AuthoredRoutes_items>(
            Field("AuthoredRoutes").Items, x => new SaveData0_EditorLayout_AuthoredRoutes_items(x, Lifetime));
    /// <summary>
    /// Unlike the other list properties, Blocks may be null when the field is missing or JSON null.
    /// An empty array still gives a non-null, empty wrapper, so null and empty mean different
    /// things to callers. For example, [3,0,7] reads as the ints 3, 0 and 7.
    /// </summary>
    public IReadOnlyList<int>? Blocks {
        get {
            var valueNode = Field("Blocks");
            return valueNode is null || valueNode.Kind == JsonKind060.Null
                ? null
                : new SaveMappedList060<int>(valueNode.Items, x => x.AsInt32());
        }
    }
    /// <summary>
    /// Follows the same nullable-list pattern as Blocks, with each element read through AsBoolean.
    /// For example, [true,false] gives two entries, while a missing field gives null rather than an
    /// empty list.
    /// </summary>
    public IReadOnlyList<bool>? RequiresSupport {
        get {
            var valueNode = Field("RequiresSupport");
            return valueNode is null || valueNode.Kind == JsonKind060.Null
                ? null
                : new SaveMappedList060<bool>(valueNode.Items, x => x.AsBoolean());
        }
    }
}

/// <summary>
/// Point view with required float x and y, read under lower-case keys. Exit, BossSpawn and
/// PortalNodePosition below read the same keys the same way and differ only in the schema location
/// they pass to the base.
/// </summary>
public sealed class SaveData0_EditorLayout_Spawn : FrozenSaveDto060
{
    public SaveData0_EditorLayout_Spawn(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorLayout/properties/Spawn", value, lifetime) {}

    public float x     { get { return Field("x").AsSingle(); } }
    public float y     { get { return Field("y").AsSingle(); } }
}

public sealed class SaveData0_EditorLayout_Exit : FrozenSaveDto060
{
    public SaveData0_EditorLayout_Exit(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorLayout/properties/Exit", value, lifetime) {}

    public float x     { get { return Field("x").AsSingle(); } }
    public float y     { get { return Field("y").AsSingle(); } }
}

public sealed class SaveData0_EditorLayout_BossSpawn : FrozenSaveDto060
{
    public SaveData0_EditorLayout_BossSpawn(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorLayout/properties/BossSpawn", value, lifetime) {}

    public float x     { get { return Field("x").AsSingle(); } }
    public float y     { get { return Field("y").AsSingle(); } }
}

public sealed class SaveData0_EditorLayout_PortalNodePosition : FrozenSaveDto060
{
    public SaveData0_EditorLayout_PortalNodePosition(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorLayout/properties/PortalNodePosition", value, lifetime) {}

    public float x     { get { return Field("x").AsSingle(); } }
    public float y     { get { return Field("y").AsSingle(); } }
}

/// <summary>
/// Per-element view of a ModulePlacements entry. Its three string properties use the optional null
/// pattern, and its five ints (ModuleVersion, X, Y, GroundY, FoundationDepth) are required.
/// </summary>
public sealed class SaveData0_EditorLayout_ModulePlacements_items : FrozenSaveDto060
{
    public SaveData0_EditorLayout_ModulePlacements_items(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorLayout/properties/ModulePlacements/items", value, lifetime) {}

    public string? Id {
        get {
            var valueNode = Field("Id");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? ModuleId {
        get {
            var valueNode = Field("ModuleId");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? SnapshotHash {
        get {
            var valueNode = Field("SnapshotHash");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public int ModuleVersion     { get { return Field("ModuleVersion").AsInt32(); } }
    public int X     { get { return Field("X").AsInt32(); } }
    public int Y     { get { return Field("Y").AsInt32(); } }
    public int GroundY     { get { return Field("GroundY").AsInt32(); } }
    public int FoundationDepth     { get { return Field("FoundationDepth").AsInt32(); } }
}

/// <summary>
/// Reads exactly the same keys and conversions as SaveData0_EditorLayout_ModulePlacements_items,
/// but reports the $defs/EditorModulePlacement location. The two classes are separate, so a
/// property added to one is not visible through the other.
/// </summary>
public sealed class SaveData0_EditorModulePlacement : FrozenSaveDto060
{
    public SaveData0_EditorModulePlacement(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorModulePlacement", value, lifetime) {}

    public string? Id {
        get {
            var valueNode = Field("Id");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? ModuleId {
        get {
            var valueNode = Field("ModuleId");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? SnapshotHash {
        get {
            var valueNode = Field("SnapshotHash");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public int ModuleVersion     { get { return Field("ModuleVersion").AsInt32(); } }
    public int X     { get { return Field("X").AsInt32(); } }
    public int Y     { get { return Field("Y").AsInt32(); } }
    public int GroundY     { get { return Field("GroundY").AsInt32(); } }
    public int FoundationDepth     { get { return Field("FoundationDepth").AsInt32(); } }
}

/// <summary>
/// View returned by EditorLayout.Environment for its non-null branch. Its accessors match
/// SaveData0_EditorEnvironment one for one, with a different schema location.
/// </summary>
public sealed class SaveData0_EditorLayout_Environment_anyOf_Branch1 : FrozenSaveDto060
{
    public SaveData0_EditorLayout_Environment_anyOf_Branch1(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorLayout/properties/Environment/anyOf/1", value, lifetime) {}

    public string? Biome {
        get {
            var valueNode = Field("Biome");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? Season {
        get {
            var valueNode = Field("Season");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? Weather {
        get {
            var valueNode = Field("Weather");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    /// <summary>
    /// WeatherPhysicsValidated is required and read through AsBoolean with no guard, unlike the
    /// three optional strings before it.
    /// </summary>
    public bool WeatherPhysicsValidated     { get { return Field("WeatherPhysicsValidated").AsBoolean(); } }
    /// <summary>
    /// Items are built as the EditorEnvironment parallax item type. A layer reached through this
    /// branch therefore reports the EditorEnvironment/properties/ParallaxLayers/anyOf/1/items
    /// location, the same as one reached through SaveData0_EditorEnvironment. A missing or Null
    /// field gives null, while an empty array gives an empty list.
    /// </summary>
    public IReadOnlyList<SaveData0_EditorEnvironment_ParallaxLayers_anyOf_Branch1_items>? ParallaxLayers {
        get {
            var valueNode = Field("ParallaxLayers");
            return valueNode is null || valueNode.Kind == JsonKind060.Null
                ? null
                : new SaveMappedList060<SaveData0_EditorEnvironment_ParallaxLayers_anyOf_Branch1_items>(
                    valueNode.Items, x => new SaveData0_EditorEnvironment_ParallaxLayers_anyOf_Branch1_items(x, Lifetime));
        }
    }
}

/// <summary>
/// Standalone EditorEnvironment view with the same properties and conversions as the Environment
/// branch class above. Both classes hand out the same parallax item type.
/// </summary>
public sealed class SaveData0_EditorEnvironment : FrozenSaveDto060
{
    public SaveData0_EditorEnvironment(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorEnvironment", value, lifetime) {}

    public string? Biome {
        get {
            var valueNode = Field("Biome");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? Season {
        get {
            var valueNode = Field("Season");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? Weather {
        get {
            var valueNode = Field("Weather");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public bool WeatherPhysicsValidated     { get { return Field("WeatherPhysicsValidated").AsBoolean(); } }
    /// <summary>
    /// Uses the same nullable-list pattern as the branch class: null for a missing or Null field,
    /// and otherwise one item view per element built on this object's lease.
    /// </summary>
    public IReadOnlyList<SaveData0_EditorEnvironment_ParallaxLayers_anyOf_Branch1_items>? ParallaxLayers {
        get {
            var valueNode = Field("ParallaxLayers");
            return valueNode is null || valueNode.Kind == JsonKind060.Null
                ? null
                : new SaveMappedList060<SaveData0_EditorEnvironment_ParallaxLayers_anyOf_Branch1_items>(
                    valueNode.Items, x => new SaveData0_EditorEnvironment_ParallaxLayers_anyOf_Branch1_items(x, Lifetime));
        }
    }
}

/// <summary>
/// Single parallax layer. Id and Role are optional strings, while Rate is a required float. For
/// example, {"Id":"sky","Rate":0.25} reads Id "sky", Role null and Rate 0.25f.
/// </summary>
public sealed class SaveData0_EditorEnvironment_ParallaxLayers_anyOf_Branch1_items : FrozenSaveDto060
{
    public SaveData0_EditorEnvironment_ParallaxLayers_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorEnvironment/properties/ParallaxLayers/anyOf/1/items", value, lifetime) {}

    public string? Id {
        get {
            var valueNode = Field("Id");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? Role {
        get {
            var valueNode = Field("Role");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public float Rate     { get { return Field("Rate").AsSingle(); } }
}

/// <summary>
/// Reads the same three keys as the parallax layer item, Id, Role and Rate, with the same
/// conversions, but under the $defs/EditorBackdrop location.
/// </summary>
public sealed class SaveData0_EditorBackdrop : FrozenSaveDto060
{
    public SaveData0_EditorBackdrop(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorBackdrop", value, lifetime) {}

    public string? Id {
        get {
            var valueNode = Field("Id");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public string? Role {
        get {
            var valueNode = Field("Role");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public float Rate     { get { return Field("Rate").AsSingle(); } }
}

/// <summary>
/// View returned by EditorLayout.RegionTransition for its non-null branch. RegionId is optional,
/// Episode and RuntimeValidated are required, and Forward and Reverse are optional nested objects.
/// </summary>
public sealed class SaveData0_EditorLayout_RegionTransition_anyOf_Branch1 : FrozenSaveDto060
{
    public SaveData0_EditorLayout_RegionTransition_anyOf_Branch1(JsonValue060 value, SaveDtoLease060? lifetime = null)
        : base("doc0#/$defs/EditorLayout/properties/RegionTransition/anyOf/1", value, lifetime) {}

    public string? RegionId {
        get {
            var valueNode = Field("RegionId");
            return valueNode is null || valueNode.Kind == JsonKind060.Null ? null : valueNode.AsString();
        }
    }
    public int Episode     { get { return Field("Episode").AsInt32(); } }
    public bool RuntimeValidated     { get { return Field("RuntimeValidated").AsBoolean(); } }
    /// <summary>
    /// Forward and Reverse each return null independently for a missing or Null field. Otherwise
    /// they wrap the child node with this view's Lifetime, so one direction can be present while
    /// the other is null.
    /// </summary>
    public SaveData0_EditorRegionTransition_Forward_anyOf_Branch1? Forward {
        get {
            var valueNode = Field("Forward");
            return valueNode is null || valueNode.Kind == JsonKind060.Null
                ? null
                : new SaveData0_EditorRegionTransition_Forward_anyOf_Branch1(valueNode, Lifetime);
        }
    }
    public SaveData0_EditorRegionTransition_Reverse_anyOf_Branch1? Reverse {
        get {
            var valueNode = Field("Reverse");
            return valueNode is null || valueNode.Kind == JsonKind060.Null
                ? null
                : new SaveData0_EditorRegionTransition_Reverse_anyOf_Branch1(valueNode, Lifetime);
        }
    }
}
}
