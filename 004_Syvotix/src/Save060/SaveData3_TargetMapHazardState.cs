/*
 * Gives typed, read-only views over parsed save JSON for map hazards, cable traps, a boss snapshot
 * and scene runtime state. Each class wraps one JsonValue060 and an optional SaveDtoLease060, and
 * passes a schema path string to FrozenSaveDto060. Every property getter calls Field with its JSON
 * name each time it runs, then converts the result with AsSingle, AsInt32, AsBoolean or AsString.
 * Nested objects and arrays come back as new wrappers built over the child value and given the
 * parent's Lifetime, so a whole tree of views shares one lease. Several pairs of classes read the
 * same fields under different schema paths, so one JSON shape can be read wherever the schema puts
 * it.
 */
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// One element of a hazards array in the mission runtime snapshot. It reads the same field
    /// names with the same conversions as SaveData3_TargetMapHazardState below. It also reuses that
    /// class's Debris, SourceSupportCell and PuddlePosition wrapper types, so a hazard read from
    /// this array and one read as a standalone definition give the same nested views.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Hazards_items : FrozenSaveDto060
    {
        /// <summary>
        /// The lifetime argument defaults to null. Whatever is passed becomes Lifetime, and every
        /// getter that builds a nested wrapper or a mapped list item forwards it. The schema path
        /// string is the only difference from the standalone hazard state constructor.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Hazards_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Hazards/items", value, lifetime, false) { }
        /// <summary>
        /// The bounds float.MinValue and float.MaxValue cover every finite float, so this call sets
        /// no narrower range than the type itself. The same bounds appear on every AsSingle call in
        /// this file.
        /// </summary>
        public float Clock { get { return Field("Clock").AsSingle(float.MinValue, float.MaxValue); } }
        public float Warning { get { return Field("Warning").AsSingle(float.MinValue, float.MaxValue); } }
        public float Puddle { get { return Field("Puddle").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Collapsed { get { return Field("Collapsed").AsBoolean(); } }
        public bool StorySuppressed { get { return Field("StorySuppressed").AsBoolean(); } }
        /// <summary>
        /// Debris is optional. If Field returns null or a value of kind JsonKind060.Null, the
        /// property returns null, so callers must check before using it. Otherwise the value is
        /// wrapped as the first anyOf branch. For example, "Debris": null gives null, while
        /// "Debris": {"id": 4} gives a wrapper whose id reads 4.
        /// </summary>
        public SaveData3_TargetMapHazardState_Debris_anyOf_Branch0 Debris { get { var v = Field("Debris"); return v == null || v.Kind == JsonKind060.Null ? null : new SaveData3_TargetMapHazardState_Debris_anyOf_Branch0(v, Lifetime); } }
        public bool HasDamageState { get { return Field("HasDamageState").AsBoolean(); } }
        public bool HasSourceSupport { get { return Field("HasSourceSupport").AsBoolean(); } }
        public float SourceHealth { get { return Field("SourceHealth").AsSingle(float.MinValue, float.MaxValue); } }
        public float EmissionAngle { get { return Field("EmissionAngle").AsSingle(float.MinValue, float.MaxValue); } }
        public float SupportHealth { get { return Field("SupportHealth").AsSingle(float.MinValue, float.MaxValue); } }
        public float AuthoredMaximum { get { return Field("AuthoredMaximum").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Unlike Debris, this getter makes no null check and hands whatever Field returns straight
        /// to the wrapper constructor. A new wrapper is built on each read, so two reads of
        /// SourceSupportCell give two distinct objects over the same value.
        /// </summary>
        public SaveData3_TargetMapHazardState_SourceSupportCell SourceSupportCell { get { return new SaveData3_TargetMapHazardState_SourceSupportCell(Field("SourceSupportCell"), Lifetime); } }
        public SaveData3_TargetMapHazardState_PuddlePosition PuddlePosition { get { return new SaveData3_TargetMapHazardState_PuddlePosition(Field("PuddlePosition"), Lifetime); } }
    }

    /// <summary>
    /// The standalone hazard state definition. Its members match the hazards array element above
    /// name for name, conversion for conversion and nested type for nested type. A change to one
    /// class's field list has to be copied to the other to keep them alike.
    /// </summary>
    public sealed class SaveData3_TargetMapHazardState : FrozenSaveDto060
    {
        public SaveData3_TargetMapHazardState(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetMapHazardState", value, lifetime, false) { }
        public float Clock { get { return Field("Clock").AsSingle(float.MinValue, float.MaxValue); } }
        public float Warning { get { return Field("Warning").AsSingle(float.MinValue, float.MaxValue); } }
        public float Puddle { get { return Field("Puddle").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Collapsed { get { return Field("Collapsed").AsBoolean(); } }
        public bool StorySuppressed { get { return Field("StorySuppressed").AsBoolean(); } }
        /// <summary>
        /// Same null rule as the array element's Debris: a null lookup or a JSON null both give
        /// null, and any other value is wrapped with this object's Lifetime.
        /// </summary>
        public SaveData3_TargetMapHazardState_Debris_anyOf_Branch0 Debris { get { var v = Field("Debris"); return v == null || v.Kind == JsonKind060.Null ? null : new SaveData3_TargetMapHazardState_Debris_anyOf_Branch0(v, Lifetime); } }
        public bool HasDamageState { get { return Field("HasDamageState").AsBoolean(); } }
        public bool HasSourceSupport { get { return Field("HasSourceSupport").AsBoolean(); } }
        public float SourceHealth { get { return Field("SourceHealth").AsSingle(float.MinValue, float.MaxValue); } }
        public float EmissionAngle { get { return Field("EmissionAngle").AsSingle(float.MinValue, float.MaxValue); } }
        public float SupportHealth { get { return Field("SupportHealth").AsSingle(float.MinValue, float.MaxValue); } }
        public float AuthoredMaximum { get { return Field("AuthoredMaximum").AsSingle(float.MinValue, float.MaxValue); } }
        public SaveData3_TargetMapHazardState_SourceSupportCell SourceSupportCell { get { return new SaveData3_TargetMapHazardState_SourceSupportCell(Field("SourceSupportCell"), Lifetime); } }
        public SaveData3_TargetMapHazardState_PuddlePosition PuddlePosition { get { return new SaveData3_TargetMapHazardState_PuddlePosition(Field("PuddlePosition"), Lifetime); } }
    }

    /// <summary>
    /// Wrapper for the non-null branch of the optional Debris field. It holds an integer id, a
    /// boolean, nested position and velocity objects, three scalar floats, and three arrays. Only
    /// the tints array is allowed to be null.
    /// </summary>
    public sealed class SaveData3_TargetMapHazardState_Debris_anyOf_Branch0 : FrozenSaveDto060
    {
        public SaveData3_TargetMapHazardState_Debris_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetMapHazardState/properties/Debris/anyOf/0", value, lifetime, false) { }
        /// <summary>
        /// The bounds -2147483648 and 2147483647 are exactly int.MinValue and int.MaxValue, so this
        /// call sets no narrower range than int. The same bounds are used by every AsInt32 call in
        /// this file.
        /// </summary>
        public int id { get { return Field("id").AsInt32(-2147483648, 2147483647); } }
        public bool aggregate { get { return Field("aggregate").AsBoolean(); } }
        /// <summary>
        /// The position and velocity wrapper types come from the TargetDebrisState definitions, not
        /// from the hazard definitions. Each read builds a new wrapper without a null check.
        /// </summary>
        public SaveData3_TargetDebrisState_position position { get { return new SaveData3_TargetDebrisState_position(Field("position"), Lifetime); } }
        public SaveData3_TargetDebrisState_velocity velocity { get { return new SaveData3_TargetDebrisState_velocity(Field("velocity"), Lifetime); } }
        public float rotation { get { return Field("rotation").AsSingle(float.MinValue, float.MaxValue); } }
        public float angularVelocity { get { return Field("angularVelocity").AsSingle(float.MinValue, float.MaxValue); } }
        public float health { get { return Field("health").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Each read builds a new SaveMappedList060 over the Items of the offsets value. The
        /// mapping lambda wraps each element as an offsets item under this object's Lifetime. There
        /// is no null check here, unlike tints below.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetDebrisState_offsets_items> offsets { get { return new SaveMappedList060<SaveData3_TargetDebrisState_offsets_items>(Field("offsets").Items, x => new SaveData3_TargetDebrisState_offsets_items(x, Lifetime)); } }
        /// <summary>
        /// The mapping lambda converts each element to a plain int with the full int range, so
        /// materials holds numbers rather than wrapper objects.
        /// </summary>
        public IReadOnlyList<int> materials { get { return new SaveMappedList060<int>(Field("materials").Items, x => x.AsInt32(-2147483648, 2147483647)); } }
        /// <summary>
        /// If tints is a null lookup or a JSON null, the property returns null, not an empty list,
        /// so code that treats both the same must check for both. Any other value's Items are
        /// mapped, and each element is wrapped as the second anyOf branch's item type.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetDebrisState_tints_anyOf_Branch1_items> tints { get { var v = Field("tints"); return v == null || v.Kind == JsonKind060.Null ? null : new SaveMappedList060<SaveData3_TargetDebrisState_tints_anyOf_Branch1_items>(v.Items, x => new SaveData3_TargetDebrisState_tints_anyOf_Branch1_items(x, Lifetime)); } }
    }

    /// <summary>
    /// An integer x and y pair. PuddlePosition below holds floats instead, so the two nested shapes
    /// differ in the numeric conversion they use, not in their field names.
    /// </summary>
    public sealed class SaveData3_TargetMapHazardState_SourceSupportCell : FrozenSaveDto060
    {
        public SaveData3_TargetMapHazardState_SourceSupportCell(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetMapHazardState/properties/SourceSupportCell", value, lifetime, false) { }
        public int x { get { return Field("x").AsInt32(-2147483648, 2147483647); } }
        public int y { get { return Field("y").AsInt32(-2147483648, 2147483647); } }
    }

    /// <summary>
    /// Float x and y read over the full float range, with no check relating them to
    /// SourceSupportCell's integer coordinates.
    /// </summary>
    public sealed class SaveData3_TargetMapHazardState_PuddlePosition : FrozenSaveDto060
    {
        public SaveData3_TargetMapHazardState_PuddlePosition(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetMapHazardState/properties/PuddlePosition", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// An element of the mission snapshot's underground array with float x and y. It is read the
    /// same way as PuddlePosition and the cable trap Position, but it is its own type with its own
    /// schema path.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Underground_items : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Underground_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Underground/items", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// One element of the cables array. It matches SaveData3_TargetAlphaCableTrapSnapshot below
    /// member for member, and it reuses that definition's Position wrapper type.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Cables_items : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Cables_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Cables/items", value, lifetime, false) { }
        /// <summary>
        /// Id has no null check and goes straight to AsString, unlike OwnerEquipmentUserId on the
        /// next line.
        /// </summary>
        public string Id { get { return Field("Id").AsString(); } }
        /// <summary>
        /// Returns null both when Field returns null and when the stored value is JSON null. The
        /// two cases can't be told apart through this property. Any other value is converted with
        /// AsString.
        /// </summary>
        public string OwnerEquipmentUserId { get { var v = Field("OwnerEquipmentUserId"); return v == null || v.Kind == JsonKind060.Null ? null : v.AsString(); } }
        public SaveData3_TargetAlphaCableTrapSnapshot_Position Position { get { return new SaveData3_TargetAlphaCableTrapSnapshot_Position(Field("Position"), Lifetime); } }
        public float ArmRemaining { get { return Field("ArmRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float ExpiryRemaining { get { return Field("ExpiryRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Spent { get { return Field("Spent").AsBoolean(); } }
        public bool OwnerIsEnemy { get { return Field("OwnerIsEnemy").AsBoolean(); } }
    }

    /// <summary>
    /// The standalone cable trap definition. Its members are the same as the cables array element
    /// above, so a trap gives the same values whichever type reads it.
    /// </summary>
    public sealed class SaveData3_TargetAlphaCableTrapSnapshot : FrozenSaveDto060
    {
        public SaveData3_TargetAlphaCableTrapSnapshot(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetAlphaCableTrapSnapshot", value, lifetime, false) { }
        public string Id { get { return Field("Id").AsString(); } }
        public string OwnerEquipmentUserId { get { var v = Field("OwnerEquipmentUserId"); return v == null || v.Kind == JsonKind060.Null ? null : v.AsString(); } }
        /// <summary>
        /// A new Position wrapper is built on each read, with no null check, and gets this trap's
        /// Lifetime.
        /// </summary>
        public SaveData3_TargetAlphaCableTrapSnapshot_Position Position { get { return new SaveData3_TargetAlphaCableTrapSnapshot_Position(Field("Position"), Lifetime); } }
        public float ArmRemaining { get { return Field("ArmRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float ExpiryRemaining { get { return Field("ExpiryRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Spent { get { return Field("Spent").AsBoolean(); } }
        public bool OwnerIsEnemy { get { return Field("OwnerIsEnemy").AsBoolean(); } }
    }

    /// <summary>
    /// Float x and y, read the same way as the underground and puddle positions.
    /// </summary>
    public sealed class SaveData3_TargetAlphaCableTrapSnapshot_Position : FrozenSaveDto060
    {
        public SaveData3_TargetAlphaCableTrapSnapshot_Position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetAlphaCableTrapSnapshot/properties/Position", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// Wrapper for the first anyOf branch of the mission snapshot's Boss property. All its nested
    /// object and list item types are the TargetAlphaBossSnapshot ones, so its shape is read the
    /// way that snapshot's is.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Boss_anyOf_Branch0 : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Boss_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Boss/anyOf/0", value, lifetime, false) { }
        public string CatalogId { get { return Field("CatalogId").AsString(); } }
        /// <summary>
        /// Each nested object getter in this class builds a new wrapper on every read, with no null
        /// check. Holding the result in a local avoids repeating the lookup when several of its
        /// fields are needed.
        /// </summary>
        public SaveData3_TargetAlphaBossSnapshot_Kernel Kernel { get { return new SaveData3_TargetAlphaBossSnapshot_Kernel(Field("Kernel"), Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_LockedTarget LockedTarget { get { return new SaveData3_TargetAlphaBossSnapshot_LockedTarget(Field("LockedTarget"), Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_Home Home { get { return new SaveData3_TargetAlphaBossSnapshot_Home(Field("Home"), Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_BodyPosition BodyPosition { get { return new SaveData3_TargetAlphaBossSnapshot_BodyPosition(Field("BodyPosition"), Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_BodyVelocity BodyVelocity { get { return new SaveData3_TargetAlphaBossSnapshot_BodyVelocity(Field("BodyVelocity"), Lifetime); } }
        public float BodyRotation { get { return Field("BodyRotation").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// ShotsRemaining, ChainDebrisId and PersistentNodeMask are read as raw ints over the full
        /// int range. No count, id or bit rule is checked here.
        /// </summary>
        public int ShotsRemaining { get { return Field("ShotsRemaining").AsInt32(-2147483648, 2147483647); } }
        public int ChainDebrisId { get { return Field("ChainDebrisId").AsInt32(-2147483648, 2147483647); } }
        public int PersistentNodeMask { get { return Field("PersistentNodeMask").AsInt32(-2147483648, 2147483647); } }
        public bool ChainAttached { get { return Field("ChainAttached").AsBoolean(); } }
        public bool PersistentValveBroken { get { return Field("PersistentValveBroken").AsBoolean(); } }
        public float ShotDelay { get { return Field("ShotDelay").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Each element is converted to float by the mapping lambda. No getter here compares the
        /// length of NodeHealth with Limbs, PersistentNodeMask or any other field.
        /// </summary>
        public IReadOnlyList<float> NodeHealth { get { return new SaveMappedList060<float>(Field("NodeHealth").Items, x => x.AsSingle(float.MinValue, float.MaxValue)); } }
        /// <summary>
        /// Limbs and Bombs each build a new mapped list on every read. Each element is wrapped with
        /// this object's Lifetime.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Limbs_items> Limbs { get { return new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Limbs_items>(Field("Limbs").Items, x => new SaveData3_TargetAlphaBossSnapshot_Limbs_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Bombs_items> Bombs { get { return new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Bombs_items>(Field("Bombs").Items, x => new SaveData3_TargetAlphaBossSnapshot_Bombs_items(x, Lifetime)); } }
        public SaveData3_TargetAlphaBossSnapshot_AdvancedDirection AdvancedDirection { get { return new SaveData3_TargetAlphaBossSnapshot_AdvancedDirection(Field("AdvancedDirection"), Lifetime); } }
        public bool AdvancedHit { get { return Field("AdvancedHit").AsBoolean(); } }
        /// <summary>
        /// Returned as a plain int over the full int range. No enum mapping or narrower check is
        /// applied here.
        /// </summary>
        public int CannonMode { get { return Field("CannonMode").AsInt32(-2147483648, 2147483647); } }
    }

    /// <summary>
    /// The second oneOf branch of a native scene part: a kind string and a state object. The kind
    /// getter returns the string without comparing it to anything, so picking this branch is left
    /// to the code that builds this wrapper.
    /// </summary>
    public sealed class SaveData0_NativeScenePart_oneOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_NativeScenePart_oneOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart/oneOf/1", value, lifetime, false) { }
        public string kind { get { return Field("kind").AsString(); } }
        /// <summary>
        /// A new state wrapper is built on each read, with no null check, and gets this object's
        /// Lifetime.
        /// </summary>
        public SaveData0_NativeScenePart_oneOf_Branch1_state state { get { return new SaveData0_NativeScenePart_oneOf_Branch1_state(Field("state"), Lifetime); } }
    }

    /// <summary>
    /// Scene runtime state: a map index, two geometry strings, several arrays and a world object.
    /// All nested types are the TargetConquestRuntimeMain ones. CampaignInvadersScene below has
    /// exactly the same members.
    /// </summary>
    public sealed class SaveData0_NativeScenePart_oneOf_Branch1_state : FrozenSaveDto060
    {
        public SaveData0_NativeScenePart_oneOf_Branch1_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart/oneOf/1/properties/state", value, lifetime, false) { }
        public int MapIndex { get { return Field("MapIndex").AsInt32(-2147483648, 2147483647); } }
        public string GeometryVersion { get { return Field("GeometryVersion").AsString(); } }
        public string GeometryFingerprint { get { return Field("GeometryFingerprint").AsString(); } }
        /// <summary>
        /// Every array getter from here down follows the same pattern. It takes the Items of the
        /// named field and maps each element into its TargetConquestRuntimeMain item wrapper under
        /// this Lifetime. A new list is built on each read.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Lifts_items> Lifts { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Lifts_items>(Field("Lifts").Items, x => new SaveData3_TargetConquestRuntimeMain_Lifts_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Transports_items> Transports { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Transports_items>(Field("Transports").Items, x => new SaveData3_TargetConquestRuntimeMain_Transports_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Platforms_items> Platforms { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Platforms_items>(Field("Platforms").Items, x => new SaveData3_TargetConquestRuntimeMain_Platforms_items(x, Lifetime)); } }
        /// <summary>
        /// DeadSlots elements are converted straight to ints over the full int range rather than
        /// wrapped.
        /// </summary>
        public IReadOnlyList<int> DeadSlots { get { return new SaveMappedList060<int>(Field("DeadSlots").Items, x => x.AsInt32(-2147483648, 2147483647)); } }
        /// <summary>
        /// EntryStateJson and EntryRuntimeJson are returned as ordinary strings. Nothing here
        /// parses their contents, so a caller that wants structured data must parse them
        /// separately.
        /// </summary>
        public string EntryStateJson { get { return Field("EntryStateJson").AsString(); } }
        public string EntryRuntimeJson { get { return Field("EntryRuntimeJson").AsString(); } }
        /// <summary>
        /// The World getter builds a new wrapper on every read, with no null check.
        /// </summary>
        public SaveData3_TargetConquestRuntimeMain_World World { get { return new SaveData3_TargetConquestRuntimeMain_World(Field("World"), Lifetime); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Actors_items> Actors { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Actors_items>(Field("Actors").Items, x => new SaveData3_TargetConquestRuntimeMain_Actors_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Weapons_items> Weapons { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Weapons_items>(Field("Weapons").Items, x => new SaveData3_TargetConquestRuntimeMain_Weapons_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Equipment_items> Equipment { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Equipment_items>(Field("Equipment").Items, x => new SaveData3_TargetConquestRuntimeMain_Equipment_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Hazards_items> Hazards { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Hazards_items>(Field("Hazards").Items, x => new SaveData3_TargetConquestRuntimeMain_Hazards_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items> PortalAmbient060 { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items>(Field("PortalAmbient060").Items, x => new SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items(x, Lifetime)); } }
    }

    /// <summary>
    /// The same fields and conversions as the NativeScenePart branch-1 state, under its own schema
    /// path. This lets the same scene runtime shape be read through either type, with identical
    /// results for identical JSON.
    /// </summary>
    public sealed class SaveData0_CampaignInvadersScene : FrozenSaveDto060
    {
        public SaveData0_CampaignInvadersScene(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CampaignInvadersScene", value, lifetime, false) { }
        /// <summary>
        /// MapIndex is read over the full int range. No getter here checks it against the geometry
        /// strings or the arrays.
        /// </summary>
        public int MapIndex { get { return Field("MapIndex").AsInt32(-2147483648, 2147483647); } }
        public string GeometryVersion { get { return Field("GeometryVersion").AsString(); } }
        public string GeometryFingerprint { get { return Field("GeometryFingerprint").AsString(); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Lifts_items> Lifts { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Lifts_items>(Field("Lifts").Items, x => new SaveData3_TargetConquestRuntimeMain_Lifts_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Transports_items> Transports { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Transports_items>(Field("Transports").Items, x => new SaveData3_TargetConquestRuntimeMain_Transports_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Platforms_items> Platforms { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Platforms_items>(Field("Platforms").Items, x => new SaveData3_TargetConquestRuntimeMain_Platforms_items(x, Lifetime)); } }
        /// <summary>
        /// DeadSlots is mapped element by element to int. An empty array gives an empty list rather
        /// than null.
        /// </summary>
        public IReadOnlyList<int> DeadSlots { get { return new SaveMappedList060<int>(Field("DeadSlots").Items, x => x.AsInt32(-2147483648, 2147483647)); } }
        public string EntryStateJson { get { return Field("EntryStateJson").AsString(); } }
        public string EntryRuntimeJson { get { return Field("EntryRuntimeJson").AsString(); } }
        /// <summary>
        /// As in the scene part state, a new World wrapper is built on each read and gets this
        /// scene's Lifetime.
        /// </summary>
        public SaveData3_TargetConquestRuntimeMain_World World { get { return new SaveData3_TargetConquestRuntimeMain_World(Field("World"), Lifetime); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Actors_items> Actors { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Actors_items>(Field("Actors").Items, x => new SaveData3_TargetConquestRuntimeMain_Actors_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Weapons_items> Weapons { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Weapons_items>(Field("Weapons").Items, x => new SaveData3_TargetConquestRuntimeMain_Weapons_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Equipment_items> Equipment { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Equipment_items>(Field("Equipment").Items, x => new SaveData3_TargetConquestRuntimeMain_Equipment_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_Hazards_items> Hazards { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_Hazards_items>(Field("Hazards").Items, x => new SaveData3_TargetConquestRuntimeMain_Hazards_items(x, Lifetime)); } }
        /// <summary>
        /// PortalAmbient060 is the last array. Like the others, it is remapped on every access, and
        /// each item is wrapped under the shared Lifetime.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items> PortalAmbient060 { get { return new SaveMappedList060<SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items>(Field("PortalAmbient060").Items, x => new SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items(x, Lifetime)); } }
    }
}
