/*
 * Typed read-only views over a parsed JSON save tree for compiled editor content. Each class wraps
 * one JsonValue060 node and hands it to FrozenSaveDto060, along with a fixed schema path and an
 * optional SaveDtoLease060. Every property looks up one key with Field and converts it on each
 * read. Nested objects become new wrapper instances, and arrays become SaveMappedList060 lists
 * whose mapping lambdas pass on the same Lifetime, so a tree read from one root shares one lease.
 * Keys treated as optional give null for an absent key or JSON null, while the rest convert the
 * looked-up value directly.
 */
using System.Collections.Generic;

namespace Syvotix.Save060 {
    /// <summary>
    /// Wraps one alternative of the PartPayload choice, picked out by the schema path given to the
    /// base. The node holds a sectionKind string beside a nested value object whose keys match
    /// SaveData0_EditorCompiledContent.
    /// </summary>
    public sealed class SaveData0_PartPayload_oneOf_Branch7 : FrozenSaveDto060 {
        /// <summary>
        /// The schema path and the trailing false are fixed for this class and go to the base with
        /// the node. The lifetime defaults to null when the caller has no lease to share.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch7(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/7", value, lifetime, false) {
        }
        public string sectionKind {
            get {
                // No null check here, unlike the optional keys elsewhere in this file, so whatever
                // Field returns for sectionKind goes straight to AsString.
                return Field("sectionKind").AsString();
            }
        }
        public SaveData0_PartPayload_oneOf_Branch7_value value {
            get {
                // A new wrapper is built on every read and gets this object's Lifetime, so two
                // reads of value give two distinct wrapper objects. The key has no null check, so
                // a missing value is not turned into null here.
                return new SaveData0_PartPayload_oneOf_Branch7_value(Field("value"), Lifetime);
            }
        }
    }
    /// <summary>
    /// Reads the same keys, with the same null rules and the same child wrapper types, as
    /// SaveData0_EditorCompiledContent. Only the schema path given to the base differs, so code
    /// that reads compiled content field by field can read this payload the same way.
    /// </summary>
    public sealed class SaveData0_PartPayload_oneOf_Branch7_value : FrozenSaveDto060 {
        public SaveData0_PartPayload_oneOf_Branch7_value(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/7/properties/value", value, lifetime, false) {
        }
        public string SourceMapId {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("SourceMapId");
                // This is the optional-string rule used throughout the file: a null from Field and
                // a value whose Kind is JsonKind060.Null both give null, so callers cannot tell an
                // absent key from an explicit null. For {} or {"SourceMapId": null} the result is
                // null, and for {"SourceMapId": "m1"} the result is AsString of that value.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public string CustomMapId {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("CustomMapId");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public SaveData0_EditorCompiledContent_Layout Layout {
            get {
                // Layout gets no null check, so whatever Field returns is passed into the Layout
                // wrapper's constructor and base. Unlike Story, this getter never returns null.
                return new SaveData0_EditorCompiledContent_Layout(Field("Layout"), Lifetime);
            }
        }
        public SaveData0_EditorCompiledContent_Story_anyOf_Branch1 Story {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("Story");
                // Story is optional: it is null when the key is missing or holds JSON null,
                // otherwise a new wrapper that shares Lifetime.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_EditorCompiledContent_Story_anyOf_Branch1(field, Lifetime);
            }
        }
        public IReadOnlyList<SaveData0_EditorCompiledContent_Placements_anyOf_Branch1_items> Placements {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("Placements");
                // Optional lists wrap field.Items in a SaveMappedList060 with a lambda that builds
                // one item wrapper per element and captures Lifetime, so every item shares this
                // object's lease. A missing or JSON-null key gives a null list rather than an
                // empty one, so callers must check before iterating.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorCompiledContent_Placements_anyOf_Branch1_items>(field.Items, x => new SaveData0_EditorCompiledContent_Placements_anyOf_Branch1_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorCompiledContent_CellProperties_anyOf_Branch1_items> CellProperties {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("CellProperties");
                // Same optional-list rule as Placements: only a missing key or JSON null leads to
                // null.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorCompiledContent_CellProperties_anyOf_Branch1_items>(field.Items, x => new SaveData0_EditorCompiledContent_CellProperties_anyOf_Branch1_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorCompiledContent_ObjectProperties_anyOf_Branch1_items> ObjectProperties {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("ObjectProperties");
                // An empty JSON array is not turned into null here. It still reaches
                // SaveMappedList060 as field.Items.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorCompiledContent_ObjectProperties_anyOf_Branch1_items>(field.Items, x => new SaveData0_EditorCompiledContent_ObjectProperties_anyOf_Branch1_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorCompiledContent_EnemyPortals_anyOf_Branch1_items> EnemyPortals {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("EnemyPortals");
                // EnemyPortals follows the same rule, and each element becomes a new item wrapper
                // that carries this object's Lifetime.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorCompiledContent_EnemyPortals_anyOf_Branch1_items>(field.Items, x => new SaveData0_EditorCompiledContent_EnemyPortals_anyOf_Branch1_items(x, Lifetime));
            }
        }
    }
    /// <summary>
    /// Root view of the compiled editor content definition. Its six keys and their null handling
    /// match SaveData0_PartPayload_oneOf_Branch7_value one for one, including the shared Layout
    /// child type.
    /// </summary>
    public sealed class SaveData0_EditorCompiledContent : FrozenSaveDto060 {
        public SaveData0_EditorCompiledContent(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorCompiledContent", value, lifetime, false) {
        }
        public string SourceMapId {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("SourceMapId");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public string CustomMapId {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("CustomMapId");
                // CustomMapId is optional on its own account, so it can be null while SourceMapId
                // holds a string, or the other way round.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public SaveData0_EditorCompiledContent_Layout Layout {
            get {
                // Unconditional wrap: a missing Layout key is not mapped to null here, so readers
                // get a Layout object either way.
                return new SaveData0_EditorCompiledContent_Layout(Field("Layout"), Lifetime);
            }
        }
        public SaveData0_EditorCompiledContent_Story_anyOf_Branch1 Story {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("Story");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_EditorCompiledContent_Story_anyOf_Branch1(field, Lifetime);
            }
        }
        public IReadOnlyList<SaveData0_EditorCompiledContent_Placements_anyOf_Branch1_items> Placements {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("Placements");
                // Null when Placements is absent or JSON null. Otherwise each element becomes an
                // item wrapper that shares this object's Lifetime.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorCompiledContent_Placements_anyOf_Branch1_items>(field.Items, x => new SaveData0_EditorCompiledContent_Placements_anyOf_Branch1_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorCompiledContent_CellProperties_anyOf_Branch1_items> CellProperties {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("CellProperties");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorCompiledContent_CellProperties_anyOf_Branch1_items>(field.Items, x => new SaveData0_EditorCompiledContent_CellProperties_anyOf_Branch1_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorCompiledContent_ObjectProperties_anyOf_Branch1_items> ObjectProperties {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("ObjectProperties");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorCompiledContent_ObjectProperties_anyOf_Branch1_items>(field.Items, x => new SaveData0_EditorCompiledContent_ObjectProperties_anyOf_Branch1_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorCompiledContent_EnemyPortals_anyOf_Branch1_items> EnemyPortals {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("EnemyPortals");
                // The last optional list. None of the list getters here cache, so each read builds
                // a new SaveMappedList060 over field.Items.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorCompiledContent_EnemyPortals_anyOf_Branch1_items>(field.Items, x => new SaveData0_EditorCompiledContent_EnemyPortals_anyOf_Branch1_items(x, Lifetime));
            }
        }
    }
    /// <summary>
    /// Layout view with three read styles. Optional strings and nested objects return null for a
    /// missing or JSON-null key. Required numbers, booleans, nested objects and most lists convert
    /// the looked-up value with no null check. Blocks and RequiresSupport are optional arrays of
    /// primitives.
    /// </summary>
    public sealed class SaveData0_EditorCompiledContent_Layout : FrozenSaveDto060 {
        public SaveData0_EditorCompiledContent_Layout(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorCompiledContent/properties/Layout", value, lifetime, false) {
        }
        public string LevelId {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("LevelId");
                // LevelId through Objective are seven strings that all follow the optional rule,
                // so each one may come back null on its own.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public string BossId {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("BossId");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public string GeometryVersion {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("GeometryVersion");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public string GeometryFingerprint {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("GeometryFingerprint");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public string RegionalPaletteId {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("RegionalPaletteId");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public string RouteKind {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("RouteKind");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public string Objective {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("Objective");
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : field.AsString();
            }
        }
        public int Width {
            get {
                // AsInt32 gets the whole int range as its bounds, so this getter adds no narrower
                // limit. For "Width": 12 it returns 12. There is no null check, so a missing Width
                // is left to AsInt32.
                return Field("Width").AsInt32(int.MinValue, int.MaxValue);
            }
        }
        public int Height {
            get {
                // Height is read the same way as Width, with nothing enforced here beyond the int
                // range.
                return Field("Height").AsInt32(int.MinValue, int.MaxValue);
            }
        }
        public int Verticality {
            get {
                // Verticality is also a required int over the full range. Negative values are not
                // rejected by this getter.
                return Field("Verticality").AsInt32(int.MinValue, int.MaxValue);
            }
        }
        public float SafeRouteLength {
            get {
                // AsSingle gets float.MinValue and float.MaxValue, the full finite float range, so
                // any rejection of a value comes from AsSingle itself rather than from this
                // getter.
                return Field("SafeRouteLength").AsSingle(float.MinValue, float.MaxValue);
            }
        }
        public float EnemiesPer100RouteCells {
            get {
                // The stored number is returned as is. It is not worked out here from
                // SafeRouteLength or EnemySpawns.
                return Field("EnemiesPer100RouteCells").AsSingle(float.MinValue, float.MaxValue);
            }
        }
        public bool IsPortalFinale {
            get {
                // Required boolean, read with AsBoolean and no null check, unlike the optional
                // keys.
                return Field("IsPortalFinale").AsBoolean();
            }
        }
        public SaveData0_EditorLayout_Spawn Spawn {
            get {
                // Spawn, Exit, BossSpawn and PortalNodePosition are each wrapped with no null
                // check. A missing key is not turned into null, and each read gives a new wrapper
                // that shares Lifetime.
                return new SaveData0_EditorLayout_Spawn(Field("Spawn"), Lifetime);
            }
        }
        public SaveData0_EditorLayout_Exit Exit {
            get {
                return new SaveData0_EditorLayout_Exit(Field("Exit"), Lifetime);
            }
        }
        public SaveData0_EditorLayout_BossSpawn BossSpawn {
            get {
                return new SaveData0_EditorLayout_BossSpawn(Field("BossSpawn"), Lifetime);
            }
        }
        public SaveData0_EditorLayout_PortalNodePosition PortalNodePosition {
            get {
                return new SaveData0_EditorLayout_PortalNodePosition(Field("PortalNodePosition"), Lifetime);
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_ModulePlacements_items> ModulePlacements {
            get {
                // Required lists call Items on Field's result directly and never return null from
                // this getter. Each element is mapped by a lambda that captures Lifetime, so item
                // wrappers share this layout's lease.
                return new SaveMappedList060<SaveData0_EditorLayout_ModulePlacements_items>(Field("ModulePlacements").Items, x => new SaveData0_EditorLayout_ModulePlacements_items(x, Lifetime));
            }
        }
        public SaveData0_EditorLayout_Environment_anyOf_Branch1 Environment {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("Environment");
                // Environment is an optional nested object, returning null for a missing key or
                // JSON null.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_EditorLayout_Environment_anyOf_Branch1(field, Lifetime);
            }
        }
        public SaveData0_EditorLayout_RegionTransition_anyOf_Branch1 RegionTransition {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("RegionTransition");
                // RegionTransition follows the same optional rule as Environment.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_EditorLayout_RegionTransition_anyOf_Branch1(field, Lifetime);
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Sections_items> Sections {
            get {
                // Sections is a required list with no null check, mapped one wrapper per element.
                return new SaveMappedList060<SaveData0_EditorLayout_Sections_items>(Field("Sections").Items, x => new SaveData0_EditorLayout_Sections_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_RouteConnections_items> RouteConnections {
            get {
                // RouteConnections is a required list and gets the same element mapping as
                // Sections.
                return new SaveMappedList060<SaveData0_EditorLayout_RouteConnections_items>(Field("RouteConnections").Items, x => new SaveData0_EditorLayout_RouteConnections_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Elevators_items> Elevators {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_Elevators_items>(Field("Elevators").Items, x => new SaveData0_EditorLayout_Elevators_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Transports_items> Transports {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_Transports_items>(Field("Transports").Items, x => new SaveData0_EditorLayout_Transports_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_LiftBreakers_items> LiftBreakers {
            get {
                // LiftBreakers is another required list, built as a new SaveMappedList060 on every
                // read.
                return new SaveMappedList060<SaveData0_EditorLayout_LiftBreakers_items>(Field("LiftBreakers").Items, x => new SaveData0_EditorLayout_LiftBreakers_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Platforms_items> Platforms {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_Platforms_items>(Field("Platforms").Items, x => new SaveData0_EditorLayout_Platforms_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_FoundationAnchors_items> FoundationAnchors {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_FoundationAnchors_items>(Field("FoundationAnchors").Items, x => new SaveData0_EditorLayout_FoundationAnchors_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_LiquidReservoirs_items> LiquidReservoirs {
            get {
                // LiquidReservoirs, LiquidSources and LiquidDrains are required lists, while
                // LiquidBudget below is optional. A layout can therefore hold liquid lists while
                // reporting a null budget.
                return new SaveMappedList060<SaveData0_EditorLayout_LiquidReservoirs_items>(Field("LiquidReservoirs").Items, x => new SaveData0_EditorLayout_LiquidReservoirs_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_LiquidSources_items> LiquidSources {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_LiquidSources_items>(Field("LiquidSources").Items, x => new SaveData0_EditorLayout_LiquidSources_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_LiquidDrains_items> LiquidDrains {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_LiquidDrains_items>(Field("LiquidDrains").Items, x => new SaveData0_EditorLayout_LiquidDrains_items(x, Lifetime));
            }
        }
        public SaveData0_EditorLayout_LiquidBudget_anyOf_Branch1 LiquidBudget {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("LiquidBudget");
                // LiquidBudget is null when the key is missing or JSON null, otherwise a new
                // wrapper that shares Lifetime.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_EditorLayout_LiquidBudget_anyOf_Branch1(field, Lifetime);
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Checkpoints_items> Checkpoints {
            get {
                // Checkpoints is required, with no null check before Items.
                return new SaveMappedList060<SaveData0_EditorLayout_Checkpoints_items>(Field("Checkpoints").Items, x => new SaveData0_EditorLayout_Checkpoints_items(x, Lifetime));
            }
        }
        public IReadOnlyList<float> CheckpointRouteIntervals {
            get {
                // Primitive lists map each element straight through AsSingle or AsString instead
                // of building wrappers, so their lambdas capture no Lifetime. Elements get the
                // full float range as bounds, the same as the scalar floats.
                return new SaveMappedList060<float>(Field("CheckpointRouteIntervals").Items, x => x.AsSingle(float.MinValue, float.MaxValue));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_RescuePoints_items> RescuePoints {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_RescuePoints_items>(Field("RescuePoints").Items, x => new SaveData0_EditorLayout_RescuePoints_items(x, Lifetime));
            }
        }
        public IReadOnlyList<string> RescueHeroIds {
            get {
                // Each element goes to AsString with no per-element check, so a JSON null inside
                // the array is not mapped to null here.
                return new SaveMappedList060<string>(Field("RescueHeroIds").Items, x => x.AsString());
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_EnemySpawns_items> EnemySpawns {
            get {
                // EnemySpawns is a required list of item wrappers.
                return new SaveMappedList060<SaveData0_EditorLayout_EnemySpawns_items>(Field("EnemySpawns").Items, x => new SaveData0_EditorLayout_EnemySpawns_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_BarrelPositions_items> BarrelPositions {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_BarrelPositions_items>(Field("BarrelPositions").Items, x => new SaveData0_EditorLayout_BarrelPositions_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Props_items> Props {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_Props_items>(Field("Props").Items, x => new SaveData0_EditorLayout_Props_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Hazards_items> Hazards {
            get {
                // Hazards, like the other required lists, is rebuilt on every read rather than
                // cached.
                return new SaveMappedList060<SaveData0_EditorLayout_Hazards_items>(Field("Hazards").Items, x => new SaveData0_EditorLayout_Hazards_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Lights_items> Lights {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_Lights_items>(Field("Lights").Items, x => new SaveData0_EditorLayout_Lights_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_LightingZones_items> LightingZones {
            get {
                // LightingZones is a required list, separate from the Lights list above, with its
                // own item type.
                return new SaveMappedList060<SaveData0_EditorLayout_LightingZones_items>(Field("LightingZones").Items, x => new SaveData0_EditorLayout_LightingZones_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Equipment_items> Equipment {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_Equipment_items>(Field("Equipment").Items, x => new SaveData0_EditorLayout_Equipment_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_Loot_items> Loot {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_Loot_items>(Field("Loot").Items, x => new SaveData0_EditorLayout_Loot_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_SafeRoute_items> SafeRoute {
            get {
                // SafeRoute is a required list of item wrappers.
                return new SaveMappedList060<SaveData0_EditorLayout_SafeRoute_items>(Field("SafeRoute").Items, x => new SaveData0_EditorLayout_SafeRoute_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_RecoveryAnchors_items> RecoveryAnchors {
            get {
                return new SaveMappedList060<SaveData0_EditorLayout_RecoveryAnchors_items>(Field("RecoveryAnchors").Items, x => new SaveData0_EditorLayout_RecoveryAnchors_items(x, Lifetime));
            }
        }
        public IReadOnlyList<SaveData0_EditorLayout_AuthoredRoutes_items> AuthoredRoutes {
            get {
                // AuthoredRoutes is the last required list before the two optional primitive
                // arrays.
                return new SaveMappedList060<SaveData0_EditorLayout_AuthoredRoutes_items>(Field("AuthoredRoutes").Items, x => new SaveData0_EditorLayout_AuthoredRoutes_items(x, Lifetime));
            }
        }
        public IReadOnlyList<int> Blocks {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("Blocks");
                // Blocks and RequiresSupport are the only optional lists in this class: null for a
                // missing or JSON-null key. Otherwise each Blocks element is converted with
                // AsInt32 over the full int range, so "Blocks": [3, 0, 7] gives a list with one
                // int per element.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<int>(field.Items, x => x.AsInt32(int.MinValue, int.MaxValue));
            }
        }
        public IReadOnlyList<bool> RequiresSupport {
            get {
                Syvotix.Contracts060.JsonValue060 field = Field("RequiresSupport");
                // RequiresSupport applies the same optional rule as Blocks, converting each
                // element with AsBoolean and leaving JSON nulls inside the array to AsBoolean.
                return field is null || field.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : new SaveMappedList060<bool>(field.Items, x => x.AsBoolean());
            }
        }
    }
}
