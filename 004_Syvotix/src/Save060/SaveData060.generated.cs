/*
 * Typed read-only views over JSON save data. Each sealed class wraps one JsonValue060 at the
 * schema location named by the pointer string it passes to FrozenSaveDto060, and exposes that
 * object's keys as properties. Each property reads and converts its field again every time it is
 * accessed. Nested objects and arrays come back as new wrapper instances that receive the parent's
 * Lifetime, so a tree of views built from one root shares that root's lease. Optional keys follow
 * two patterns: Field plus a JSON-null check for nullable properties, and OptionalField for keys
 * in the conditional if/then/else subschemas. No class here declares fields of its own, and no
 * getter caches its result.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// View of one element of the Npcs array. Id and the numeric and boolean fields go through
    /// Field with no null check. CatalogId and Actions return null when their value is JSON null.
    /// Position, Velocity, Actions and Decoys are wrapped in SaveData3_ types, so a change to those
    /// classes changes what this view returns.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Npcs_items : FrozenSaveDto060
    {
        /// <summary>
        /// The pointer string is handed to the base class, and lifetime defaults to null. Whatever
        /// lease is passed here is the one every nested wrapper created below receives through
        /// this.Lifetime.
        /// </summary>
        public SaveData0_NoncampaignScene_Npcs_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Npcs/items", value, lifetime, false) {}
        /// <summary>
        /// A required key: the value from Field goes straight to AsString, with no check for
        /// absence or JSON null as CatalogId has.
        /// </summary>
        public string Id { get { return this.Field("Id").AsString(); } }
        /// <summary>
        /// Returns null in two cases: when Field yields null, and when the stored value's Kind is
        /// Null. Any other kind goes to AsString, so a non-string value is left for AsString to
        /// deal with.
        /// </summary>
        public string CatalogId { get { var value = this.Field("CatalogId"); if (value != null && value.Kind != JsonKind060.Null) return value.AsString(); return null; } }
        public SaveData3_TargetCivilianPilotSnapshot_Position Position { get { return new SaveData3_TargetCivilianPilotSnapshot_Position(this.Field("Position"), this.Lifetime); } }
        public SaveData3_TargetCivilianPilotSnapshot_Velocity Velocity { get { return new SaveData3_TargetCivilianPilotSnapshot_Velocity(this.Field("Velocity"), this.Lifetime); } }
        /// <summary>
        /// AsSingle is given the full float range as bounds, so the only limits are the ones
        /// AsSingle applies itself.
        /// </summary>
        public float Health { get { return this.Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// AsInt32 is given int.MinValue and int.MaxValue, so every Int32 value passes through
        /// unchanged. The same full-range pattern is used for every int field in this file.
        /// </summary>
        public int Style { get { return this.Field("Style").AsInt32(int.MinValue, int.MaxValue); } }
        public int AlphaSupplies { get { return this.Field("AlphaSupplies").AsInt32(int.MinValue, int.MaxValue); } }
        public bool Opportunistic { get { return this.Field("Opportunistic").AsBoolean(); } }
        /// <summary>
        /// Same null pattern as CatalogId, but a non-null value is wrapped in an Actions view that
        /// shares this object's lease instead of being converted to a scalar.
        /// </summary>
        public SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0 Actions { get { var value = this.Field("Actions"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0(value, this.Lifetime); return null; } }
        /// <summary>
        /// Builds a new SaveMappedList060 on every access, over the Items of the Decoys value. The
        /// lambda wraps each element in a Decoys_items view with this object's lease. A caller that
        /// reads the list more than once should keep the returned instance rather than reading the
        /// property again.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetCivilianPilotSnapshot_Decoys_items> Decoys { get { return new SaveMappedList060<SaveData3_TargetCivilianPilotSnapshot_Decoys_items>(this.Field("Decoys").Items, x => new SaveData3_TargetCivilianPilotSnapshot_Decoys_items(x, this.Lifetime)); } }
    }
    /// <summary>
    /// View of one Weapons array element. Only OwnerId may be JSON null. Kind is returned as a raw
    /// int, so any meaning of its values is left to callers.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Weapons_items : FrozenSaveDto060
    {
        public SaveData0_NoncampaignScene_Weapons_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Weapons/items", value, lifetime, false) {}
        public string Id { get { return this.Field("Id").AsString(); } }
        /// <summary>
        /// OwnerId can come back null while Id never goes through a null check. Callers must handle
        /// a weapon with no owner key value.
        /// </summary>
        public string OwnerId { get { var value = this.Field("OwnerId"); if (value != null && value.Kind != JsonKind060.Null) return value.AsString(); return null; } }
        public int Kind { get { return this.Field("Kind").AsInt32(int.MinValue, int.MaxValue); } }
        public int Magazine { get { return this.Field("Magazine").AsInt32(int.MinValue, int.MaxValue); } }
        public int Reserve { get { return this.Field("Reserve").AsInt32(int.MinValue, int.MaxValue); } }
        public float ReloadRemaining { get { return this.Field("ReloadRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float ShotRemaining { get { return this.Field("ShotRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Position and Velocity are required: each access constructs a new wrapper around whatever
        /// Field returns, with no null check.
        /// </summary>
        public SaveData3_TargetWeaponPickupSnapshot_Position Position { get { return new SaveData3_TargetWeaponPickupSnapshot_Position(this.Field("Position"), this.Lifetime); } }
        public SaveData3_TargetWeaponPickupSnapshot_Velocity Velocity { get { return new SaveData3_TargetWeaponPickupSnapshot_Velocity(this.Field("Velocity"), this.Lifetime); } }
    }
    /// <summary>
    /// View of one Equipment array element, holding two required sub-objects. Each access to
    /// Definition or State creates a new wrapper that shares this object's lease.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Equipment_items : FrozenSaveDto060
    {
        public SaveData0_NoncampaignScene_Equipment_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Equipment/items", value, lifetime, false) {}
        public SaveData3_TargetHeroMissionEquipmentState_Definition Definition { get { return new SaveData3_TargetHeroMissionEquipmentState_Definition(this.Field("Definition"), this.Lifetime); } }
        public SaveData3_TargetHeroMissionEquipmentState_State State { get { return new SaveData3_TargetHeroMissionEquipmentState_State(this.Field("State"), this.Lifetime); } }
    }
    /// <summary>
    /// View of one Hazards array element. It holds float timers and health values, boolean flags
    /// and two required nested positions. Debris is the only member that may be null.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Hazards_items : FrozenSaveDto060
    {
        public SaveData0_NoncampaignScene_Hazards_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Hazards/items", value, lifetime, false) {}
        public float Clock { get { return this.Field("Clock").AsSingle(float.MinValue, float.MaxValue); } }
        public float Warning { get { return this.Field("Warning").AsSingle(float.MinValue, float.MaxValue); } }
        public float Puddle { get { return this.Field("Puddle").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Collapsed { get { return this.Field("Collapsed").AsBoolean(); } }
        public bool StorySuppressed { get { return this.Field("StorySuppressed").AsBoolean(); } }
        /// <summary>
        /// Debris returns null for an absent or JSON-null value. Otherwise it wraps the value as
        /// the first anyOf alternative of the Debris definition.
        /// </summary>
        public SaveData3_TargetMapHazardState_Debris_anyOf_Branch0 Debris { get { var value = this.Field("Debris"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData3_TargetMapHazardState_Debris_anyOf_Branch0(value, this.Lifetime); return null; } }
        public bool HasDamageState { get { return this.Field("HasDamageState").AsBoolean(); } }
        public bool HasSourceSupport { get { return this.Field("HasSourceSupport").AsBoolean(); } }
        public float SourceHealth { get { return this.Field("SourceHealth").AsSingle(float.MinValue, float.MaxValue); } }
        public float EmissionAngle { get { return this.Field("EmissionAngle").AsSingle(float.MinValue, float.MaxValue); } }
        public float SupportHealth { get { return this.Field("SupportHealth").AsSingle(float.MinValue, float.MaxValue); } }
        public float AuthoredMaximum { get { return this.Field("AuthoredMaximum").AsSingle(float.MinValue, float.MaxValue); } }
        public SaveData3_TargetMapHazardState_SourceSupportCell SourceSupportCell { get { return new SaveData3_TargetMapHazardState_SourceSupportCell(this.Field("SourceSupportCell"), this.Lifetime); } }
        public SaveData3_TargetMapHazardState_PuddlePosition PuddlePosition { get { return new SaveData3_TargetMapHazardState_PuddlePosition(this.Field("PuddlePosition"), this.Lifetime); } }
    }
    /// <summary>
    /// View of one Underground array element, a pair of floats. The properties x and y are
    /// lowercase because they match the JSON key literals passed to Field. Renaming a property
    /// leaves the read unchanged, but editing a literal reads a different key.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Underground_items : FrozenSaveDto060
    {
        public SaveData0_NoncampaignScene_Underground_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Underground/items", value, lifetime, false) {}
        public float x { get { return this.Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return this.Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }
    /// <summary>
    /// View of one Cables array element. OwnerEquipmentUserId is the only value that may be null.
    /// OwnerIsEnemy is a separate required boolean.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Cables_items : FrozenSaveDto060
    {
        public SaveData0_NoncampaignScene_Cables_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Cables/items", value, lifetime, false) {}
        public string Id { get { return this.Field("Id").AsString(); } }
        public string OwnerEquipmentUserId { get { var value = this.Field("OwnerEquipmentUserId"); if (value != null && value.Kind != JsonKind060.Null) return value.AsString(); return null; } }
        public SaveData3_TargetAlphaCableTrapSnapshot_Position Position { get { return new SaveData3_TargetAlphaCableTrapSnapshot_Position(this.Field("Position"), this.Lifetime); } }
        public float ArmRemaining { get { return this.Field("ArmRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float ExpiryRemaining { get { return this.Field("ExpiryRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Spent { get { return this.Field("Spent").AsBoolean(); } }
        public bool OwnerIsEnemy { get { return this.Field("OwnerIsEnemy").AsBoolean(); } }
    }
    /// <summary>
    /// View for the first anyOf alternative of the Boss property. It holds several required nested
    /// objects, three arrays and scalar state. Every nested object and list is rebuilt on each
    /// access.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Boss_anyOf_Branch0 : FrozenSaveDto060
    {
        public SaveData0_NoncampaignScene_Boss_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Boss/anyOf/0", value, lifetime, false) {}
        public string CatalogId { get { return this.Field("CatalogId").AsString(); } }
        public SaveData3_TargetAlphaBossSnapshot_Kernel Kernel { get { return new SaveData3_TargetAlphaBossSnapshot_Kernel(this.Field("Kernel"), this.Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_LockedTarget LockedTarget { get { return new SaveData3_TargetAlphaBossSnapshot_LockedTarget(this.Field("LockedTarget"), this.Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_Home Home { get { return new SaveData3_TargetAlphaBossSnapshot_Home(this.Field("Home"), this.Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_BodyPosition BodyPosition { get { return new SaveData3_TargetAlphaBossSnapshot_BodyPosition(this.Field("BodyPosition"), this.Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_BodyVelocity BodyVelocity { get { return new SaveData3_TargetAlphaBossSnapshot_BodyVelocity(this.Field("BodyVelocity"), this.Lifetime); } }
        public float BodyRotation { get { return this.Field("BodyRotation").AsSingle(float.MinValue, float.MaxValue); } }
        public int ShotsRemaining { get { return this.Field("ShotsRemaining").AsInt32(int.MinValue, int.MaxValue); } }
        public int ChainDebrisId { get { return this.Field("ChainDebrisId").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// PersistentNodeMask is read as a plain Int32 through the same full-range AsInt32 call as
        /// the counters. Any bit meaning is left to callers.
        /// </summary>
        public int PersistentNodeMask { get { return this.Field("PersistentNodeMask").AsInt32(int.MinValue, int.MaxValue); } }
        public bool ChainAttached { get { return this.Field("ChainAttached").AsBoolean(); } }
        public bool PersistentValveBroken { get { return this.Field("PersistentValveBroken").AsBoolean(); } }
        public float ShotDelay { get { return this.Field("ShotDelay").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Maps each array item through AsSingle with full float bounds, so the list holds floats
        /// rather than wrappers and no lease is passed down. A new list object is returned on every
        /// access.
        /// </summary>
        public IReadOnlyList<float> NodeHealth { get { return new SaveMappedList060<float>(this.Field("NodeHealth").Items, x => x.AsSingle(float.MinValue, float.MaxValue)); } }
        /// <summary>
        /// Limbs and Bombs follow the Decoys pattern: a new mapped list over the array's Items,
        /// where each element becomes a wrapper that shares this lease.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Limbs_items> Limbs { get { return new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Limbs_items>(this.Field("Limbs").Items, x => new SaveData3_TargetAlphaBossSnapshot_Limbs_items(x, this.Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Bombs_items> Bombs { get { return new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Bombs_items>(this.Field("Bombs").Items, x => new SaveData3_TargetAlphaBossSnapshot_Bombs_items(x, this.Lifetime)); } }
        public SaveData3_TargetAlphaBossSnapshot_AdvancedDirection AdvancedDirection { get { return new SaveData3_TargetAlphaBossSnapshot_AdvancedDirection(this.Field("AdvancedDirection"), this.Lifetime); } }
        public bool AdvancedHit { get { return this.Field("AdvancedHit").AsBoolean(); } }
        public int CannonMode { get { return this.Field("CannonMode").AsInt32(int.MinValue, int.MaxValue); } }
    }
    /// <summary>
    /// Reads the same ten keys, with the same conversions, as SaveData0_ImmutableContentRef below,
    /// but is a separate C# type with its own schema pointer. A value of one type cannot be passed
    /// where the other is expected without rewrapping the underlying JsonValue060.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_content : FrozenSaveDto060
    {
        public SaveData0_NoncampaignScene_content(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/content", value, lifetime, false) {}
        /// <summary>
        /// Reads the string with AsString and converts it to a Guid through
        /// ContractDomains060.Uuid. The key is required, so no null check runs first.
        /// </summary>
        public Guid blobId { get { return ContractDomains060.Uuid(this.Field("blobId").AsString()); } }
        public string sha256 { get { return this.Field("sha256").AsString(); } }
        public string schemaRef { get { return this.Field("schemaRef").AsString(); } }
        public string schemaSha256 { get { return this.Field("schemaSha256").AsString(); } }
        /// <summary>
        /// byteCount is read as Int32, so the counts this view can return are limited to the Int32
        /// range that AsInt32 accepts.
        /// </summary>
        public int byteCount { get { return this.Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } }
        public string sourceMapId { get { return this.Field("sourceMapId").AsString(); } }
        /// <summary>
        /// customMapId is the only nullable key in this object. Every other member goes to Field
        /// with no null or Kind check.
        /// </summary>
        public string customMapId { get { var value = this.Field("customMapId"); if (value != null && value.Kind != JsonKind060.Null) return value.AsString(); return null; } }
        public string sourceFingerprint { get { return this.Field("sourceFingerprint").AsString(); } }
        public string geometryVersion { get { return this.Field("geometryVersion").AsString(); } }
        public string geometryFingerprint { get { return this.Field("geometryFingerprint").AsString(); } }
    }
    /// <summary>
    /// Standalone ImmutableContentRef definition. It has the same member list as the content view
    /// above, so a change to one key's conversion would need to be made in both classes to keep
    /// them alike.
    /// </summary>
    public sealed class SaveData0_ImmutableContentRef : FrozenSaveDto060
    {
        public SaveData0_ImmutableContentRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ImmutableContentRef", value, lifetime, false) {}
        public Guid blobId { get { return ContractDomains060.Uuid(this.Field("blobId").AsString()); } }
        public string sha256 { get { return this.Field("sha256").AsString(); } }
        public string schemaRef { get { return this.Field("schemaRef").AsString(); } }
        public string schemaSha256 { get { return this.Field("schemaSha256").AsString(); } }
        public int byteCount { get { return this.Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } }
        public string sourceMapId { get { return this.Field("sourceMapId").AsString(); } }
        public string customMapId { get { var value = this.Field("customMapId"); if (value != null && value.Kind != JsonKind060.Null) return value.AsString(); return null; } }
        public string sourceFingerprint { get { return this.Field("sourceFingerprint").AsString(); } }
        public string geometryVersion { get { return this.Field("geometryVersion").AsString(); } }
        public string geometryFingerprint { get { return this.Field("geometryFingerprint").AsString(); } }
    }
    /// <summary>
    /// View of one participants array element. Its members, names and conversions are identical to
    /// SaveData0_ParticipantPart, but its schema pointer and C# type are separate.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_participants_items : FrozenSaveDto060
    {
        public SaveData0_NoncampaignScene_participants_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/participants/items", value, lifetime, false) {}
        /// <summary>
        /// participantId is required and always goes through Uuid. actualActorInstanceId, on the
        /// next member, is the nullable form.
        /// </summary>
        public Guid participantId { get { return ContractDomains060.Uuid(this.Field("participantId").AsString()); } }
        public string availability { get { return this.Field("availability").AsString(); } }
        /// <summary>
        /// Returns Guid? rather than Guid: null for an absent or JSON-null value, otherwise the
        /// string converted by ContractDomains060.Uuid.
        /// </summary>
        public Guid? actualActorInstanceId { get { var value = this.Field("actualActorInstanceId"); if (value != null && value.Kind != JsonKind060.Null) return ContractDomains060.Uuid(value.AsString()); return null; } }
        /// <summary>
        /// nativeState, nativeContinuation, botState and preferenceRef all use the second anyOf
        /// alternative's wrapper when a value is present, and return null otherwise.
        /// </summary>
        public SaveData0_ParticipantPart_nativeState_anyOf_Branch1 nativeState { get { var value = this.Field("nativeState"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData0_ParticipantPart_nativeState_anyOf_Branch1(value, this.Lifetime); return null; } }
        public string inventoryOwnerId { get { var value = this.Field("inventoryOwnerId"); if (value != null && value.Kind != JsonKind060.Null) return value.AsString(); return null; } }
        /// <summary>
        /// inventorySceneRef is required even though inventoryOwnerId above may be null. The
        /// wrapper is built with no null check.
        /// </summary>
        public SaveData0_ParticipantPart_inventorySceneRef inventorySceneRef { get { return new SaveData0_ParticipantPart_inventorySceneRef(this.Field("inventorySceneRef"), this.Lifetime); } }
        public SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1 nativeContinuation { get { var value = this.Field("nativeContinuation"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1(value, this.Lifetime); return null; } }
        public SaveData0_ParticipantPart_botState_anyOf_Branch1 botState { get { var value = this.Field("botState"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData0_ParticipantPart_botState_anyOf_Branch1(value, this.Lifetime); return null; } }
        public SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1 preferenceRef { get { var value = this.Field("preferenceRef"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1(value, this.Lifetime); return null; } }
        public string controlSource { get { return this.Field("controlSource").AsString(); } }
        public string publicActorId { get { var value = this.Field("publicActorId"); if (value != null && value.Kind != JsonKind060.Null) return value.AsString(); return null; } }
    }
    /// <summary>
    /// Definition-level ParticipantPart view. The conditional classes that follow expose the keys
    /// named in its allOf if/then/else subschemas.
    /// </summary>
    public sealed class SaveData0_ParticipantPart : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart", value, lifetime, false) {}
        public Guid participantId { get { return ContractDomains060.Uuid(this.Field("participantId").AsString()); } }
        public string availability { get { return this.Field("availability").AsString(); } }
        public Guid? actualActorInstanceId { get { var value = this.Field("actualActorInstanceId"); if (value != null && value.Kind != JsonKind060.Null) return ContractDomains060.Uuid(value.AsString()); return null; } }
        public SaveData0_ParticipantPart_nativeState_anyOf_Branch1 nativeState { get { var value = this.Field("nativeState"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData0_ParticipantPart_nativeState_anyOf_Branch1(value, this.Lifetime); return null; } }
        public string inventoryOwnerId { get { var value = this.Field("inventoryOwnerId"); if (value != null && value.Kind != JsonKind060.Null) return value.AsString(); return null; } }
        public SaveData0_ParticipantPart_inventorySceneRef inventorySceneRef { get { return new SaveData0_ParticipantPart_inventorySceneRef(this.Field("inventorySceneRef"), this.Lifetime); } }
        public SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1 nativeContinuation { get { var value = this.Field("nativeContinuation"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1(value, this.Lifetime); return null; } }
        public SaveData0_ParticipantPart_botState_anyOf_Branch1 botState { get { var value = this.Field("botState"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData0_ParticipantPart_botState_anyOf_Branch1(value, this.Lifetime); return null; } }
        public SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1 preferenceRef { get { var value = this.Field("preferenceRef"); if (value != null && value.Kind != JsonKind060.Null) return new SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1(value, this.Lifetime); return null; } }
        public string controlSource { get { return this.Field("controlSource").AsString(); } }
        public string publicActorId { get { var value = this.Field("publicActorId"); if (value != null && value.Kind != JsonKind060.Null) return value.AsString(); return null; } }
    }
    /// <summary>
    /// View of the if subschema of the first allOf entry. It exposes only controlSource, the single
    /// key this subschema reads.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/0/if", value, lifetime, false) {}
        public string controlSource { get { return this.Field("controlSource").AsString(); } }
    }
    /// <summary>
    /// View of the then subschema of the first allOf entry. Both members use OptionalField and
    /// return null when the key is absent. botState is wrapped in a typed view, while preferenceRef
    /// is returned as the raw JsonValue060.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/0/then", value, lifetime, false) {}
        public SaveData0_ParticipantPart_allOf_Branch0_then_botState botState { get { var value = this.OptionalField("botState"); if (value == null) return null; return new SaveData0_ParticipantPart_allOf_Branch0_then_botState(value, this.Lifetime); } }
        /// <summary>
        /// The null check has no effect on the result: the value from OptionalField is returned as
        /// it is in both branches.
        /// </summary>
        public JsonValue060 preferenceRef { get { var value = this.OptionalField("preferenceRef"); if (value == null) return null; return value; } }
    }
    public sealed class SaveData0_ParticipantPart_allOf_Branch0_then_botState : FrozenSaveDto060
    {
        /// <summary>
        /// Typed form of botState under the then branch: a blob descriptor with a Guid id, section
        /// and format strings, hashes, an Int32 byteCount and a required flag. Every key is read
        /// through Field with no null check.
        /// </summary>
        public SaveData0_ParticipantPart_allOf_Branch0_then_botState(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/0/then/properties/botState", value, lifetime, false) {}
        public Guid blobId { get { return ContractDomains060.Uuid(this.Field("blobId").AsString()); } }
        public string sectionKind { get { return this.Field("sectionKind").AsString(); } }
        public string formatRef { get { return this.Field("formatRef").AsString(); } }
        public string sha256 { get { return this.Field("sha256").AsString(); } }
        public int byteCount { get { return this.Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } }
        public bool required { get { return this.Field("required").AsBoolean(); } }
        public string schemaSha256 { get { return this.Field("schemaSha256").AsString(); } }
    }
    /// <summary>
    /// Counterpart of the then view: here botState is the raw JsonValue060 and preferenceRef gets
    /// the typed wrapper. This is the reverse of the then branch, so code that reads both must
    /// check which branch applies.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_allOf_Branch0_else : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_allOf_Branch0_else(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/0/else", value, lifetime, false) {}
        public JsonValue060 botState { get { var value = this.OptionalField("botState"); if (value == null) return null; return value; } }
        /// <summary>
        /// Returns null when OptionalField finds no preferenceRef key. Otherwise it wraps the value
        /// with this object's lease.
        /// </summary>
        public SaveData0_ParticipantPart_allOf_Branch0_else_preferenceRef preferenceRef { get { var value = this.OptionalField("preferenceRef"); if (value == null) return null; return new SaveData0_ParticipantPart_allOf_Branch0_else_preferenceRef(value, this.Lifetime); } }
    }
    public sealed class SaveData0_ParticipantPart_allOf_Branch0_else_preferenceRef : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_allOf_Branch0_else_preferenceRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/0/else/properties/preferenceRef", value, lifetime, false) {}
        public Guid participantId { get { return ContractDomains060.Uuid(this.Field("participantId").AsString()); } }
        public SaveData0_PreferenceRef_owner owner { get { return new SaveData0_PreferenceRef_owner(this.Field("owner"), this.Lifetime); } }
        /// <summary>
        /// The only 64-bit field in this file. It is read with AsInt64Decimal across the full long
        /// range rather than with AsInt32.
        /// </summary>
        public long preferenceRevision { get { return this.Field("preferenceRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public SaveData0_PreferenceRef_settingsPayload settingsPayload { get { return new SaveData0_PreferenceRef_settingsPayload(this.Field("settingsPayload"), this.Lifetime); } }
        public string accessScope { get { return this.Field("accessScope").AsString(); } }
        public SaveData0_PreferenceRef_captureClock captureClock { get { return new SaveData0_PreferenceRef_captureClock(this.Field("captureClock"), this.Lifetime); } }
    }
    /// <summary>
    /// View of the if subschema of the second allOf entry. It exposes only availability, the key
    /// that condition reads.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_allOf_Branch1_if : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_allOf_Branch1_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/1/if", value, lifetime, false) {}
        public string availability { get { return this.Field("availability").AsString(); } }
    }
    /// <summary>
    /// View of the then subschema of the second allOf entry. All three members read through
    /// OptionalField.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_allOf_Branch1_then : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_allOf_Branch1_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/1/then", value, lifetime, false) {}
        public SaveData0_ParticipantPart_allOf_Branch1_then_nativeState nativeState { get { var value = this.OptionalField("nativeState"); if (value == null) return null; return new SaveData0_ParticipantPart_allOf_Branch1_then_nativeState(value, this.Lifetime); } }
        /// <summary>
        /// Unlike the nullable Guid? members elsewhere, this returns default(Guid) when the key is
        /// absent. This property alone cannot tell an absent key apart from a stored default Guid.
        /// </summary>
        public Guid actualActorInstanceId { get { var value = this.OptionalField("actualActorInstanceId"); if (value == null) return default; return ContractDomains060.Uuid(value.AsString()); } }
        /// <summary>
        /// Returns null for an absent key. A present value, including JSON null, is passed to
        /// AsString.
        /// </summary>
        public string inventoryOwnerId { get { var value = this.OptionalField("inventoryOwnerId"); if (value == null) return null; return value.AsString(); } }
    }
    /// <summary>
    /// Same five keys and conversions as SaveData0_NativeActorRef below. It is kept as a separate
    /// type bound to the then-branch schema pointer.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_allOf_Branch1_then_nativeState : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_allOf_Branch1_then_nativeState(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/1/then/properties/nativeState", value, lifetime, false) {}
        public string nativeSceneSha256 { get { return this.Field("nativeSceneSha256").AsString(); } }
        public string actorKind { get { return this.Field("actorKind").AsString(); } }
        public int actorIndex { get { return this.Field("actorIndex").AsInt32(int.MinValue, int.MaxValue); } }
        public string equipmentUserId { get { return this.Field("equipmentUserId").AsString(); } }
        public string nativeSceneKind { get { return this.Field("nativeSceneKind").AsString(); } }
    }
    /// <summary>
    /// NativeActorRef definition. It holds a scene hash, an actor kind and index, an equipment user
    /// id and a scene kind, all required and read through Field.
    /// </summary>
    public sealed class SaveData0_NativeActorRef : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef", value, lifetime, false) {}
        public string nativeSceneSha256 { get { return this.Field("nativeSceneSha256").AsString(); } }
        public string actorKind { get { return this.Field("actorKind").AsString(); } }
        public int actorIndex { get { return this.Field("actorIndex").AsInt32(int.MinValue, int.MaxValue); } }
        public string equipmentUserId { get { return this.Field("equipmentUserId").AsString(); } }
        public string nativeSceneKind { get { return this.Field("nativeSceneKind").AsString(); } }
    }
    /// <summary>
    /// View of the if subschema of NativeActorRef's first allOf entry. It exposes only actorKind,
    /// the key that condition reads.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/0/if", value, lifetime, false) {}
        public string actorKind { get { return this.Field("actorKind").AsString(); } }
    }
}
