/*
 * Typed, read-only views over parsed save JSON. Each sealed class wraps one JsonValue060 node and
 * an optional SaveDtoLease060, and passes the base a schema location string. Its getters read
 * named fields on demand. No getter caches: each call runs Field again and converts the result,
 * and nested objects or lists get a fresh wrapper that receives the same Lifetime, so a whole tree
 * of views shares one lease. Several classes read identical field sets under different schema
 * locations, and some doc0 views nest doc3 types.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060 {
/// <summary>
/// View of a work continuation's stage: countdown floats, activity flags, optional target strings,
/// a pose and a list of receipt ids. The cell and travelTarget getters reuse the NpcNativeStage
/// view types instead of types of their own.
/// </summary>
public sealed class SaveData0_NpcWorkContinuation_stage : FrozenSaveDto060 {
    /// <summary>
    /// The lifetime argument defaults to null and is forwarded to the base together with the schema
    /// location; nested getters below pass the base's Lifetime on, so children share whatever lease
    /// this view got.
    /// </summary>
    public SaveData0_NpcWorkContinuation_stage(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcWorkContinuation/properties/stage", value, lifetime, false) { }
        /// <summary>
        /// Required strings call AsString directly with no null or kind check, so a missing or
        /// non-string field is handled entirely by Field and AsString.
        /// </summary>
        public string reaction { get { return Field("reaction").AsString(); } }
        /// <summary>
        /// Optional string pattern: if Field returns null or a value whose Kind is
        /// JsonKind060.Null, the getter yields null; otherwise it converts with AsString. For
        /// example, "aggressorId": null gives null, and "aggressorId": "a7" gives "a7".
        /// </summary>
        public string aggressorId { get { JsonValue060 v = Field("aggressorId"); return v != null && v.Kind != JsonKind060.Null ? v.AsString() : null; } }
        /// <summary>
        /// The bounds passed to AsSingle are the full float range, so these getters add no range
        /// limit of their own beyond what AsSingle enforces.
        /// </summary>
        public float stateRemaining { get { return Field("stateRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextActionRemaining { get { return Field("nextActionRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextMischiefRemaining { get { return Field("nextMischiefRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float workRemaining { get { return Field("workRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextHopRemaining { get { return Field("nextHopRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextQuipRemaining { get { return Field("nextQuipRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Boolean flags are read independently; nothing here checks combinations such as working
        /// together with building or escort.
        /// </summary>
        public bool working { get { return Field("working").AsBoolean(); } }
        public bool building { get { return Field("building").AsBoolean(); } }
        public bool decoyWork { get { return Field("decoyWork").AsBoolean(); } }
        public bool escort { get { return Field("escort").AsBoolean(); } }
        public bool courier { get { return Field("courier").AsBoolean(); } }
        public bool attackCommitted { get { return Field("attackCommitted").AsBoolean(); } }
        /// <summary>
        /// A new cell wrapper is built on every access, so two reads return different objects over
        /// the same JSON node and the same lease; compare their contents, not their references.
        /// </summary>
        public SaveData0_NpcNativeStage_cell cell { get { return new SaveData0_NpcNativeStage_cell(Field("cell"), Lifetime); } }
        public SaveData0_NpcNativeStage_travelTarget travelTarget { get { return new SaveData0_NpcNativeStage_travelTarget(Field("travelTarget"), Lifetime); } }
        /// <summary>
        /// workTarget, workEquipment, workHazard and tacticalCover all use the optional pattern and
        /// may be null, unlike reaction and pose, which are read as required strings.
        /// </summary>
        public string workTarget { get { JsonValue060 v = Field("workTarget"); return v != null && v.Kind != JsonKind060.Null ? v.AsString() : null; } }
        public string workEquipment { get { JsonValue060 v = Field("workEquipment"); return v != null && v.Kind != JsonKind060.Null ? v.AsString() : null; } }
        public string workHazard { get { JsonValue060 v = Field("workHazard"); return v != null && v.Kind != JsonKind060.Null ? v.AsString() : null; } }
        public string tacticalCover { get { JsonValue060 v = Field("tacticalCover"); return v != null && v.Kind != JsonKind060.Null ? v.AsString() : null; } }
        public bool coverAttack { get { return Field("coverAttack").AsBoolean(); } }
        /// <summary>
        /// coverRemaining is read on its own and is not tied to coverAttack or tacticalCover by
        /// this getter.
        /// </summary>
        public float coverRemaining { get { return Field("coverRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public string pose { get { return Field("pose").AsString(); } }
        /// <summary>
        /// Each call builds a new SaveMappedList060 over the field's Items and converts every
        /// element with ContractDomains060.Uuid applied to its string form. A malformed id surfaces
        /// from that conversion, not from this getter.
        /// </summary>
        public IReadOnlyList<Guid> effectReceiptIds { get { return new SaveMappedList060<Guid>(Field("effectReceiptIds").Items, x => ContractDomains060.Uuid(x.AsString())); } }
}

/// <summary>
/// View of a continuation's action clock: an animation time, a list of effect views, and a restore
/// policy string read as given.
/// </summary>
public sealed class SaveData0_NpcWorkContinuation_actionClock : FrozenSaveDto060 {
    public SaveData0_NpcWorkContinuation_actionClock(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcWorkContinuation/properties/actionClock", value, lifetime, false) { }
        public float animationTime { get { return Field("animationTime").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Each element becomes a SaveData0_ActorActionClock_effects_items view sharing this
        /// object's Lifetime; the element type comes from the ActorActionClock schema location, not
        /// NpcWorkContinuation.
        /// </summary>
        public IReadOnlyList<SaveData0_ActorActionClock_effects_items> effects { get { return new SaveMappedList060<SaveData0_ActorActionClock_effects_items>(Field("effects").Items, x => new SaveData0_ActorActionClock_effects_items(x, Lifetime)); } }
        public string restorePolicy { get { return Field("restorePolicy").AsString(); } }
}

/// <summary>
/// One oneOf branch of the continuation registry whose state has no typed view: callers get the raw
/// JsonValue060 and must interpret it themselves.
/// </summary>
public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch5 : FrozenSaveDto060 {
    public SaveData0_NativeContinuationRegistry_oneOf_Branch5(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/5", value, lifetime, false) { }
        public string kind { get { return Field("kind").AsString(); } }
        /// <summary>
        /// Returns exactly what Field yields, with no null or kind check, so the caller must handle
        /// a null result or a JSON null itself.
        /// </summary>
        public JsonValue060 state { get { return Field("state"); } }
}

/// <summary>
/// Another registry branch, identified by the same kind string field, whose state is wrapped in the
/// typed view below. Picking the right branch class for a given registry entry is left to the
/// caller.
/// </summary>
public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch6 : FrozenSaveDto060 {
    public SaveData0_NativeContinuationRegistry_oneOf_Branch6(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/6", value, lifetime, false) { }
        public string kind { get { return Field("kind").AsString(); } }
        /// <summary>
        /// State is required here: the view is built without the null check used for optional
        /// objects.
        /// </summary>
        public SaveData0_NativeContinuationRegistry_oneOf_Branch6_state state { get { return new SaveData0_NativeContinuationRegistry_oneOf_Branch6_state(Field("state"), Lifetime); } }
}

/// <summary>
/// View of the branch 6 state. Position, Velocity, Actions and Decoys reuse doc3
/// TargetCivilianPilotSnapshot view types, so a change to those doc3 classes changes what this doc0
/// view exposes.
/// </summary>
public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch6_state : FrozenSaveDto060 {
    public SaveData0_NativeContinuationRegistry_oneOf_Branch6_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/6/properties/state", value, lifetime, false) { }
        /// <summary>
        /// Id is read as a required string, while CatalogId beside it follows the optional pattern
        /// and may be null.
        /// </summary>
        public string Id { get { return Field("Id").AsString(); } }
        public string CatalogId { get { JsonValue060 v = Field("CatalogId"); return v != null && v.Kind != JsonKind060.Null ? v.AsString() : null; } }
        public SaveData3_TargetCivilianPilotSnapshot_Position Position { get { return new SaveData3_TargetCivilianPilotSnapshot_Position(Field("Position"), Lifetime); } }
        public SaveData3_TargetCivilianPilotSnapshot_Velocity Velocity { get { return new SaveData3_TargetCivilianPilotSnapshot_Velocity(Field("Velocity"), Lifetime); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Style and AlphaSupplies are passed the full Int32 range, so a JSON number outside Int32
        /// is left for AsInt32 to reject.
        /// </summary>
        public int Style { get { return Field("Style").AsInt32(int.MinValue, int.MaxValue); } }
        public int AlphaSupplies { get { return Field("AlphaSupplies").AsInt32(int.MinValue, int.MaxValue); } }
        public bool Opportunistic { get { return Field("Opportunistic").AsBoolean(); } }
        /// <summary>
        /// Actions is optional: a null from Field or a JSON null gives null, and anything else is
        /// wrapped as anyOf branch 0 with no further check of which anyOf shape it matches.
        /// </summary>
        public SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0 Actions { get { JsonValue060 v = Field("Actions"); return v != null && v.Kind != JsonKind060.Null ? new SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0(v, Lifetime) : null; } }
        /// <summary>
        /// Decoys is read as a required array: Items is taken without a null check, and each
        /// element gets its own doc3 Decoys_items view.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetCivilianPilotSnapshot_Decoys_items> Decoys { get { return new SaveMappedList060<SaveData3_TargetCivilianPilotSnapshot_Decoys_items>(Field("Decoys").Items, x => new SaveData3_TargetCivilianPilotSnapshot_Decoys_items(x, Lifetime)); } }
}

/// <summary>
/// Branch 1 of the botState anyOf, describing a separate blob section by id, kind, format
/// reference, hashes, byte count and a required flag.
/// </summary>
public sealed class SaveData0_ParticipantPart_botState_anyOf_Branch1 : FrozenSaveDto060 {
    public SaveData0_ParticipantPart_botState_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/properties/botState/anyOf/1", value, lifetime, false) { }
        /// <summary>
        /// blobId goes through ContractDomains060.Uuid on every access rather than being parsed
        /// once and stored.
        /// </summary>
        public Guid blobId { get { return ContractDomains060.Uuid(Field("blobId").AsString()); } }
        public string sectionKind { get { return Field("sectionKind").AsString(); } }
        public string formatRef { get { return Field("formatRef").AsString(); } }
        /// <summary>
        /// sha256 and schemaSha256 come back as the raw strings; no hash is computed or compared
        /// here.
        /// </summary>
        public string sha256 { get { return Field("sha256").AsString(); } }
        /// <summary>
        /// byteCount is limited only to the Int32 range, so a negative value passes this getter
        /// unchanged.
        /// </summary>
        public int byteCount { get { return Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } }
        public bool required { get { return Field("required").AsBoolean(); } }
        public string schemaSha256 { get { return Field("schemaSha256").AsString(); } }
}

/// <summary>
/// Branch 1 of the preferenceRef anyOf: a participant id, an owner, a revision number, a settings
/// payload, an access scope and a capture clock, with the nested parts using PreferenceRef view
/// types.
/// </summary>
public sealed class SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1 : FrozenSaveDto060 {
    public SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/properties/preferenceRef/anyOf/1", value, lifetime, false) { }
        public Guid participantId { get { return ContractDomains060.Uuid(Field("participantId").AsString()); } }
        public SaveData0_PreferenceRef_owner owner { get { return new SaveData0_PreferenceRef_owner(Field("owner"), Lifetime); } }
        /// <summary>
        /// preferenceRevision is read as Int64 through AsInt64Decimal with the full long range as
        /// bounds.
        /// </summary>
        public long preferenceRevision { get { return Field("preferenceRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public SaveData0_PreferenceRef_settingsPayload settingsPayload { get { return new SaveData0_PreferenceRef_settingsPayload(Field("settingsPayload"), Lifetime); } }
        public string accessScope { get { return Field("accessScope").AsString(); } }
        public SaveData0_PreferenceRef_captureClock captureClock { get { return new SaveData0_PreferenceRef_captureClock(Field("captureClock"), Lifetime); } }
}

/// <summary>
/// Array element view for NoncampaignScene Invaders. It reads exactly the fields
/// NoncampaignInvaderActor reads and uses its nested types, but it is a separate type, so an edit
/// to one field list does not carry over to the other.
/// </summary>
public sealed class SaveData0_NoncampaignScene_Invaders_items : FrozenSaveDto060 {
    public SaveData0_NoncampaignScene_Invaders_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Invaders/items", value, lifetime, false) { }
        public string StableId { get { return Field("StableId").AsString(); } }
        public string CatalogId { get { return Field("CatalogId").AsString(); } }
        public string OwnerId { get { return Field("OwnerId").AsString(); } }
        public bool Hero { get { return Field("Hero").AsBoolean(); } }
        public bool Detached { get { return Field("Detached").AsBoolean(); } }
        /// <summary>
        /// Position and Velocity are built without a null check, unlike Native below.
        /// </summary>
        public SaveData0_NoncampaignInvaderActor_Position Position { get { return new SaveData0_NoncampaignInvaderActor_Position(Field("Position"), Lifetime); } }
        public SaveData0_NoncampaignInvaderActor_Velocity Velocity { get { return new SaveData0_NoncampaignInvaderActor_Velocity(Field("Velocity"), Lifetime); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public float Armor { get { return Field("Armor").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Native is optional: a null from Field or a JSON null gives null, and otherwise the value
        /// is wrapped as anyOf branch 0.
        /// </summary>
        public SaveData0_NoncampaignInvaderActor_Native_anyOf_Branch0 Native { get { JsonValue060 v = Field("Native"); return v != null && v.Kind != JsonKind060.Null ? new SaveData0_NoncampaignInvaderActor_Native_anyOf_Branch0(v, Lifetime) : null; } }
        /// <summary>
        /// HeroCharges and HeroArmor each build a new mapped list over the array's Items on every
        /// access, converting each element with AsInt32 over the full Int32 range.
        /// </summary>
        public IReadOnlyList<int> HeroCharges { get { return new SaveMappedList060<int>(Field("HeroCharges").Items, x => x.AsInt32(int.MinValue, int.MaxValue)); } }
        public IReadOnlyList<int> HeroArmor { get { return new SaveMappedList060<int>(Field("HeroArmor").Items, x => x.AsInt32(int.MinValue, int.MaxValue)); } }
        /// <summary>
        /// localSlot is the only nullable number here: "localSlot": 2 gives 2, while a JSON null or
        /// a null from Field gives a null int?. globalSeat below has no such check.
        /// </summary>
        public int? localSlot { get { JsonValue060 v = Field("localSlot"); return v != null && v.Kind != JsonKind060.Null ? v.AsInt32(int.MinValue, int.MaxValue) : null; } }
        public int globalSeat { get { return Field("globalSeat").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// participantId is converted to a Guid through ContractDomains060.Uuid on each read.
        /// </summary>
        public Guid participantId { get { return ContractDomains060.Uuid(Field("participantId").AsString()); } }
        public string publicActorId { get { return Field("publicActorId").AsString(); } }
}

/// <summary>
/// Standalone invader actor view at the $defs level. Its getters match the Invaders item view above
/// one for one.
/// </summary>
public sealed class SaveData0_NoncampaignInvaderActor : FrozenSaveDto060 {
    public SaveData0_NoncampaignInvaderActor(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignInvaderActor", value, lifetime, false) { }
        public string StableId { get { return Field("StableId").AsString(); } }
        public string CatalogId { get { return Field("CatalogId").AsString(); } }
        public string OwnerId { get { return Field("OwnerId").AsString(); } }
        public bool Hero { get { return Field("Hero").AsBoolean(); } }
        public bool Detached { get { return Field("Detached").AsBoolean(); } }
        /// <summary>
        /// Returns a new Position wrapper on every access, sharing this view's Lifetime.
        /// </summary>
        public SaveData0_NoncampaignInvaderActor_Position Position { get { return new SaveData0_NoncampaignInvaderActor_Position(Field("Position"), Lifetime); } }
        public SaveData0_NoncampaignInvaderActor_Velocity Velocity { get { return new SaveData0_NoncampaignInvaderActor_Velocity(Field("Velocity"), Lifetime); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public float Armor { get { return Field("Armor").AsSingle(float.MinValue, float.MaxValue); } }
        public SaveData0_NoncampaignInvaderActor_Native_anyOf_Branch0 Native { get { JsonValue060 v = Field("Native"); return v != null && v.Kind != JsonKind060.Null ? new SaveData0_NoncampaignInvaderActor_Native_anyOf_Branch0(v, Lifetime) : null; } }
        public IReadOnlyList<int> HeroCharges { get { return new SaveMappedList060<int>(Field("HeroCharges").Items, x => x.AsInt32(int.MinValue, int.MaxValue)); } }
        public IReadOnlyList<int> HeroArmor { get { return new SaveMappedList060<int>(Field("HeroArmor").Items, x => x.AsInt32(int.MinValue, int.MaxValue)); } }
        public int? localSlot { get { JsonValue060 v = Field("localSlot"); return v != null && v.Kind != JsonKind060.Null ? v.AsInt32(int.MinValue, int.MaxValue) : null; } }
        public int globalSeat { get { return Field("globalSeat").AsInt32(int.MinValue, int.MaxValue); } }
        public Guid participantId { get { return ContractDomains060.Uuid(Field("participantId").AsString()); } }
        public string publicActorId { get { return Field("publicActorId").AsString(); } }
}

/// <summary>
/// Plain x and y pair for an invader's position, each read as a full-range float.
/// </summary>
public sealed class SaveData0_NoncampaignInvaderActor_Position : FrozenSaveDto060 {
    public SaveData0_NoncampaignInvaderActor_Position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignInvaderActor/properties/Position", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
}

/// <summary>
/// Same x and y shape as Position, but a distinct type, so the two cannot be swapped by mistake at
/// compile time.
/// </summary>
public sealed class SaveData0_NoncampaignInvaderActor_Velocity : FrozenSaveDto060 {
    public SaveData0_NoncampaignInvaderActor_Velocity(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignInvaderActor/properties/Velocity", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
}

/// <summary>
/// Weapon and timer snapshot for an invader. Armor here is read as an Int32, while the actor's own
/// Armor is read as a float, so the two fields are not interchangeable.
/// </summary>
public sealed class SaveData0_NoncampaignInvaderActor_Native_anyOf_Branch0 : FrozenSaveDto060 {
    public SaveData0_NoncampaignInvaderActor_Native_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignInvaderActor/properties/Native/anyOf/0", value, lifetime, false) { }
        public int Magazine { get { return Field("Magazine").AsInt32(int.MinValue, int.MaxValue); } }
        public int Reserve { get { return Field("Reserve").AsInt32(int.MinValue, int.MaxValue); } }
        public int SuperCharges { get { return Field("SuperCharges").AsInt32(int.MinValue, int.MaxValue); } }
        public int Armor { get { return Field("Armor").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// ActionTime and the four remaining-time floats are each read on their own; no getter
        /// relates them to one another or to Magazine and Reserve.
        /// </summary>
        public float ActionTime { get { return Field("ActionTime").AsSingle(float.MinValue, float.MaxValue); } }
        public float FireRemaining { get { return Field("FireRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float ReloadRemaining { get { return Field("ReloadRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float SuperRemaining { get { return Field("SuperRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float JumpRemaining { get { return Field("JumpRemaining").AsSingle(float.MinValue, float.MaxValue); } }
}

/// <summary>
/// Array element view for CastleWorld segments. It reads the same three fields as CastleSegment and
/// shares its position type, but it is declared separately.
/// </summary>
public sealed class SaveData0_CastleWorld_segments_items : FrozenSaveDto060 {
    public SaveData0_CastleWorld_segments_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleWorld/properties/segments/items", value, lifetime, false) { }
        /// <summary>
        /// segment is read as an Int64, while variant is an Int32, so mixing them in arithmetic
        /// needs explicit casts.
        /// </summary>
        public long segment { get { return Field("segment").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public SaveData0_CastleSegment_position position { get { return new SaveData0_CastleSegment_position(Field("position"), Lifetime); } }
        public int variant { get { return Field("variant").AsInt32(int.MinValue, int.MaxValue); } }
}

/// <summary>
/// CastleSegment at the $defs level, matching the segments item view field for field.
/// </summary>
public sealed class SaveData0_CastleSegment : FrozenSaveDto060 {
    public SaveData0_CastleSegment(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleSegment", value, lifetime, false) { }
        public long segment { get { return Field("segment").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public SaveData0_CastleSegment_position position { get { return new SaveData0_CastleSegment_position(Field("position"), Lifetime); } }
        public int variant { get { return Field("variant").AsInt32(int.MinValue, int.MaxValue); } }
}

/// <summary>
/// Shared position type for both castle segment views, with x and y read as full-range floats.
/// </summary>
public sealed class SaveData0_CastleSegment_position : FrozenSaveDto060 {
    public SaveData0_CastleSegment_position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleSegment/properties/position", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
}

/// <summary>
/// Array element view for CastleWorld enemies. It mirrors CastleSpawn and reuses CastleSpawn's
/// position and nativeEnemy types.
/// </summary>
public sealed class SaveData0_CastleWorld_enemies_items : FrozenSaveDto060 {
    public SaveData0_CastleWorld_enemies_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleWorld/properties/enemies/items", value, lifetime, false) { }
        /// <summary>
        /// spawnId and segment are Int64 reads; nothing here checks that segment matches any entry
        /// in the segments list.
        /// </summary>
        public long spawnId { get { return Field("spawnId").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long segment { get { return Field("segment").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public string kind { get { return Field("kind").AsString(); } }
        public SaveData0_CastleSpawn_position position { get { return new SaveData0_CastleSpawn_position(Field("position"), Lifetime); } }
        public int rewardCoins { get { return Field("rewardCoins").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// claimed is a plain stored flag; this view does not derive it from rewardCoins or from
        /// anything else.
        /// </summary>
        public bool claimed { get { return Field("claimed").AsBoolean(); } }
        public SaveData0_CastleSpawn_nativeEnemy nativeEnemy { get { return new SaveData0_CastleSpawn_nativeEnemy(Field("nativeEnemy"), Lifetime); } }
}

/// <summary>
/// CastleSpawn at the $defs level, reading the same seven fields as the enemies item view above.
/// </summary>
public sealed class SaveData0_CastleSpawn : FrozenSaveDto060 {
    public SaveData0_CastleSpawn(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleSpawn", value, lifetime, false) { }
        public long spawnId { get { return Field("spawnId").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long segment { get { return Field("segment").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public string kind { get { return Field("kind").AsString(); } }
        public SaveData0_CastleSpawn_position position { get { return new SaveData0_CastleSpawn_position(Field("position"), Lifetime); } }
        public int rewardCoins { get { return Field("rewardCoins").AsInt32(int.MinValue, int.MaxValue); } }
        public bool claimed { get { return Field("claimed").AsBoolean(); } }
        public SaveData0_CastleSpawn_nativeEnemy nativeEnemy { get { return new SaveData0_CastleSpawn_nativeEnemy(Field("nativeEnemy"), Lifetime); } }
}

public sealed class SaveData0_CastleSpawn_position : FrozenSaveDto060 {
    public SaveData0_CastleSpawn_position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleSpawn/properties/position", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
}

/// <summary>
/// Enemy state embedded in a castle spawn. It reads the same fields as doc3 TargetMvpRiftEnemy and
/// reuses that type's Position, Velocity, ActionState and PortalAction views.
/// </summary>
public sealed class SaveData0_CastleSpawn_nativeEnemy : FrozenSaveDto060 {
    public SaveData0_CastleSpawn_nativeEnemy(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleSpawn/properties/nativeEnemy", value, lifetime, false) { }
        /// <summary>
        /// Archetype and UserId are read as required strings, while CatalogId is optional and may
        /// come back null.
        /// </summary>
        public string Archetype { get { return Field("Archetype").AsString(); } }
        public string UserId { get { return Field("UserId").AsString(); } }
        public string CatalogId { get { JsonValue060 v = Field("CatalogId"); return v != null && v.Kind != JsonKind060.Null ? v.AsString() : null; } }
        public SaveData3_TargetMvpRiftEnemy_Position Position { get { return new SaveData3_TargetMvpRiftEnemy_Position(Field("Position"), Lifetime); } }
        public SaveData3_TargetMvpRiftEnemy_Velocity Velocity { get { return new SaveData3_TargetMvpRiftEnemy_Velocity(Field("Velocity"), Lifetime); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public float Armor { get { return Field("Armor").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// ActionState is null only when Field returns null or a JSON null; the separately stored
        /// HasActionState flag is not consulted, so the two can disagree and callers choose which
        /// to trust.
        /// </summary>
        public SaveData3_TargetMvpRiftEnemy_ActionState_anyOf_Branch0 ActionState { get { JsonValue060 v = Field("ActionState"); return v != null && v.Kind != JsonKind060.Null ? new SaveData3_TargetMvpRiftEnemy_ActionState_anyOf_Branch0(v, Lifetime) : null; } }
        public bool HasActionState { get { return Field("HasActionState").AsBoolean(); } }
        /// <summary>
        /// PortalAction uses the same optional pattern and is wrapped as anyOf branch 0 when
        /// present.
        /// </summary>
        public SaveData3_TargetMvpRiftEnemy_PortalAction_anyOf_Branch0 PortalAction { get { JsonValue060 v = Field("PortalAction"); return v != null && v.Kind != JsonKind060.Null ? new SaveData3_TargetMvpRiftEnemy_PortalAction_anyOf_Branch0(v, Lifetime) : null; } }
}

/// <summary>
/// The doc3 enemy definition whose nested types the doc0 nativeEnemy view borrows; its getters are
/// identical to that view's.
/// </summary>
public sealed class SaveData3_TargetMvpRiftEnemy : FrozenSaveDto060 {
    public SaveData3_TargetMvpRiftEnemy(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetMvpRiftEnemy", value, lifetime, false) { }
        public string Archetype { get { return Field("Archetype").AsString(); } }
        public string UserId { get { return Field("UserId").AsString(); } }
        public string CatalogId { get { JsonValue060 v = Field("CatalogId"); return v != null && v.Kind != JsonKind060.Null ? v.AsString() : null; } }
        public SaveData3_TargetMvpRiftEnemy_Position Position { get { return new SaveData3_TargetMvpRiftEnemy_Position(Field("Position"), Lifetime); } }
        public SaveData3_TargetMvpRiftEnemy_Velocity Velocity { get { return new SaveData3_TargetMvpRiftEnemy_Velocity(Field("Velocity"), Lifetime); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public float Armor { get { return Field("Armor").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Like the doc0 copy, ActionState and HasActionState are read independently of each other.
        /// </summary>
        public SaveData3_TargetMvpRiftEnemy_ActionState_anyOf_Branch0 ActionState { get { JsonValue060 v = Field("ActionState"); return v != null && v.Kind != JsonKind060.Null ? new SaveData3_TargetMvpRiftEnemy_ActionState_anyOf_Branch0(v, Lifetime) : null; } }
        public bool HasActionState { get { return Field("HasActionState").AsBoolean(); } }
        public SaveData3_TargetMvpRiftEnemy_PortalAction_anyOf_Branch0 PortalAction { get { JsonValue060 v = Field("PortalAction"); return v != null && v.Kind != JsonKind060.Null ? new SaveData3_TargetMvpRiftEnemy_PortalAction_anyOf_Branch0(v, Lifetime) : null; } }
}

/// <summary>
/// View for allOf branch 0 of TargetMvpRiftEnemy. It declares no getters, so it only binds a node
/// and lease to that schema location.
/// </summary>
public sealed class SaveData3_TargetMvpRiftEnemy_allOf_Branch0 : FrozenSaveDto060 {
    public SaveData3_TargetMvpRiftEnemy_allOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetMvpRiftEnemy/allOf/0", value, lifetime, false) { }
}

/// <summary>
/// View for the if clause inside that allOf branch. Unlike the parent's optional CatalogId getter,
/// this one reads CatalogId as a required string with no null or kind check.
/// </summary>
public sealed class SaveData3_TargetMvpRiftEnemy_allOf_Branch0_if : FrozenSaveDto060 {
    public SaveData3_TargetMvpRiftEnemy_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetMvpRiftEnemy/allOf/0/if", value, lifetime, false) { }
        public string CatalogId { get { return Field("CatalogId").AsString(); } }
}
}
