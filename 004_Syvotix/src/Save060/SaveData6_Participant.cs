/*
 * Gives typed, read-only access to JSON save data through sealed FrozenSaveDto060 views, one class
 * for each schema pointer passed to its base constructor. Each property reads its field from the
 * wrapped JsonValue060 every time it is accessed and converts it: to a Guid through
 * ContractDomains060.Uuid, to a bounded integer, or to a string or bool. Nothing is cached here. A
 * nested object is wrapped in a new view that receives the parent's Lifetime, so a tree of views
 * built from one root shares one lease. The doc0 Account classes match their doc6 counterparts
 * member for member and reuse doc6 types for nested objects, while the allOf if/then classes read
 * the conditional parts of the Participant schema through OptionalField.
 */
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>Immutable view over doc0#/$defs/AccountCaptureBoundary.</summary>
    public sealed class SaveData0_AccountCaptureBoundary : FrozenSaveDto060
    {
        /// <summary>
        /// Binds the value to the doc0 AccountCaptureBoundary pointer. The lifetime argument
        /// defaults to null, is kept as Lifetime, and is passed on unchanged to the modeIdentity
        /// view.
        /// </summary>
        public SaveData0_AccountCaptureBoundary(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc0#/$defs/AccountCaptureBoundary", value, lifetime, false) { }

        /// <summary>
        /// A required identifier. It is fetched with Field and parsed by ContractDomains060.Uuid on
        /// every read, so repeated reads repeat the lookup and the parse; callers that use it often
        /// should keep the result.
        /// </summary>
        public System.Guid captureId => ContractDomains060.Uuid(Field(@"captureId").AsString());
        /// <summary>
        /// A Field result of null and a JSON null both map to a null Guid?, so a caller cannot tell
        /// an absent runId from an explicit null. roomId below follows the same rule.
        /// </summary>
        public System.Guid? runId { get { var _jsonV = Field(@"runId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? ContractDomains060.Uuid(_jsonV.AsString()) : null; } }
        public System.Guid? roomId { get { var _jsonV = Field(@"roomId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? ContractDomains060.Uuid(_jsonV.AsString()) : null; } }
        /// <summary>
        /// The bounds passed are the full Int32 range, -2147483648 to 2147483647. The range check
        /// therefore narrows nothing, and null handling works the same way as for runId.
        /// </summary>
        public int? roomGeneration { get { var _jsonV = Field(@"roomGeneration"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsInt32(-2147483648, 2147483647) : null; } }
        public System.Guid worldInstanceId => ContractDomains060.Uuid(Field(@"worldInstanceId").AsString());
        /// <summary>
        /// Bounds 0 to 4294967295 cover the whole UInt32 range. simulationTick below uses the same
        /// call.
        /// </summary>
        public uint levelEpoch => Field(@"levelEpoch").AsUInt32(0, 4294967295U);
        /// <summary>
        /// The 64-bit counters are read through AsUInt64Decimal with the full UInt64 range, 0 to
        /// 18446744073709551615. terrainRevision, originRevision, rosterEpoch and mappingEpoch use
        /// the same call and bounds.
        /// </summary>
        public ulong nativeTickEpoch => Field(@"nativeTickEpoch").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public uint simulationTick => Field(@"simulationTick").AsUInt32(0, 4294967295U);
        /// <summary>
        /// The four SHA-256 fields are returned as the stored strings. This view checks neither
        /// their length nor their character set.
        /// </summary>
        public string configurationSha256 => Field(@"configurationSha256").AsString();
        public string contentSha256 => Field(@"contentSha256").AsString();
        public string sourceSha256 => Field(@"sourceSha256").AsString();
        public string catalogSha256 => Field(@"catalogSha256").AsString();
        public ulong terrainRevision => Field(@"terrainRevision").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public ulong originRevision => Field(@"originRevision").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public ulong rosterEpoch => Field(@"rosterEpoch").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public ulong mappingEpoch => Field(@"mappingEpoch").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public System.Guid checkpointMomentId => ContractDomains060.Uuid(Field(@"checkpointMomentId").AsString());
        /// <summary>
        /// The nested object is typed as the doc6 modeIdentity view, not a doc0 type. Each read
        /// builds a new wrapper that shares this view's Lifetime.
        /// </summary>
        public SaveData6_CaptureBoundary_modeIdentity modeIdentity => new SaveData6_CaptureBoundary_modeIdentity(Field(@"modeIdentity"), Lifetime);
    }

    /// <summary>Immutable view over doc6#/$defs/CaptureBoundary.</summary>
    public sealed class SaveData6_CaptureBoundary : FrozenSaveDto060
    {
        /// <summary>
        /// Has the same fields, conversions and null rules as SaveData0_AccountCaptureBoundary but
        /// binds to the doc6 CaptureBoundary pointer. Editing one class without the other makes the
        /// two shapes diverge.
        /// </summary>
        public SaveData6_CaptureBoundary(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/CaptureBoundary", value, lifetime, false) { }

        public System.Guid captureId => ContractDomains060.Uuid(Field(@"captureId").AsString());
        /// <summary>
        /// Nullable like the doc0 runId: an absent field and a JSON null both give null.
        /// </summary>
        public System.Guid? runId { get { var _jsonV = Field(@"runId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? ContractDomains060.Uuid(_jsonV.AsString()) : null; } }
        public System.Guid? roomId { get { var _jsonV = Field(@"roomId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? ContractDomains060.Uuid(_jsonV.AsString()) : null; } }
        public int? roomGeneration { get { var _jsonV = Field(@"roomGeneration"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsInt32(-2147483648, 2147483647) : null; } }
        public System.Guid worldInstanceId => ContractDomains060.Uuid(Field(@"worldInstanceId").AsString());
        public uint levelEpoch => Field(@"levelEpoch").AsUInt32(0, 4294967295U);
        public ulong nativeTickEpoch => Field(@"nativeTickEpoch").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public uint simulationTick => Field(@"simulationTick").AsUInt32(0, 4294967295U);
        public string configurationSha256 => Field(@"configurationSha256").AsString();
        public string contentSha256 => Field(@"contentSha256").AsString();
        public string sourceSha256 => Field(@"sourceSha256").AsString();
        public string catalogSha256 => Field(@"catalogSha256").AsString();
        public ulong terrainRevision => Field(@"terrainRevision").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public ulong originRevision => Field(@"originRevision").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public ulong rosterEpoch => Field(@"rosterEpoch").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public ulong mappingEpoch => Field(@"mappingEpoch").AsUInt64Decimal(0UL, 18446744073709551615UL);
        public System.Guid checkpointMomentId => ContractDomains060.Uuid(Field(@"checkpointMomentId").AsString());
        /// <summary>
        /// Returns the same modeIdentity view type as the doc0 boundary, so code that consumes
        /// modeIdentity works with either boundary.
        /// </summary>
        public SaveData6_CaptureBoundary_modeIdentity modeIdentity => new SaveData6_CaptureBoundary_modeIdentity(Field(@"modeIdentity"), Lifetime);
    }

    /// <summary>Immutable view over doc6#/$defs/CaptureBoundary/properties/modeIdentity.</summary>
    public sealed class SaveData6_CaptureBoundary_modeIdentity : FrozenSaveDto060
    {
        /// <summary>
        /// Holds two required fields. kind is returned as a plain string, and id goes through
        /// ContractDomains060.Uuid on each read.
        /// </summary>
        public SaveData6_CaptureBoundary_modeIdentity(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/CaptureBoundary/properties/modeIdentity", value, lifetime, false) { }

        public string kind => Field(@"kind").AsString();
        public System.Guid id => ContractDomains060.Uuid(Field(@"id").AsString());
    }

    /// <summary>Immutable view over doc0#/$defs/AccountPreferenceOwnerRef.</summary>
    public sealed class SaveData0_AccountPreferenceOwnerRef : FrozenSaveDto060
    {
        /// <summary>
        /// Binds to the doc0 AccountPreferenceOwnerRef pointer. Its members match
        /// SaveData6_PreferenceOwnerRef one for one.
        /// </summary>
        public SaveData0_AccountPreferenceOwnerRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc0#/$defs/AccountPreferenceOwnerRef", value, lifetime, false) { }

        public System.Guid ownerId => ContractDomains060.Uuid(Field(@"ownerId").AsString());
        /// <summary>
        /// The minimum is written as -9223372036854775807L - 1L because the literal
        /// 9223372036854775808 does not fit in a long. The bounds are therefore the full Int64
        /// range, as they are for settingsRevision and acceptedSessionGeneration.
        /// </summary>
        public long profileRevision => Field(@"profileRevision").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
        public long settingsRevision => Field(@"settingsRevision").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
        /// <summary>
        /// Required, so the field is wrapped without a null check and typed as the doc6
        /// preferenceBlob view. Each read creates a new view under this object's Lifetime.
        /// </summary>
        public SaveData6_PreferenceOwnerRef_preferenceBlob preferenceBlob => new SaveData6_PreferenceOwnerRef_preferenceBlob(Field(@"preferenceBlob"), Lifetime);
        public string authorizationPublicationSha256 => Field(@"authorizationPublicationSha256").AsString();
        public long acceptedSessionGeneration => Field(@"acceptedSessionGeneration").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
    }

    /// <summary>Immutable view over doc6#/$defs/PreferenceOwnerRef.</summary>
    public sealed class SaveData6_PreferenceOwnerRef : FrozenSaveDto060
    {
        /// <summary>
        /// The doc6 counterpart of SaveData0_AccountPreferenceOwnerRef, with the same member set
        /// and conversions.
        /// </summary>
        public SaveData6_PreferenceOwnerRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/PreferenceOwnerRef", value, lifetime, false) { }

        public System.Guid ownerId => ContractDomains060.Uuid(Field(@"ownerId").AsString());
        public long profileRevision => Field(@"profileRevision").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
        public long settingsRevision => Field(@"settingsRevision").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
        /// <summary>
        /// Like the doc0 class, this returns the shared doc6 preferenceBlob view type.
        /// </summary>
        public SaveData6_PreferenceOwnerRef_preferenceBlob preferenceBlob => new SaveData6_PreferenceOwnerRef_preferenceBlob(Field(@"preferenceBlob"), Lifetime);
        public string authorizationPublicationSha256 => Field(@"authorizationPublicationSha256").AsString();
        public long acceptedSessionGeneration => Field(@"acceptedSessionGeneration").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
    }

    /// <summary>Immutable view over doc6#/$defs/PreferenceOwnerRef/properties/preferenceBlob.</summary>
    public sealed class SaveData6_PreferenceOwnerRef_preferenceBlob : FrozenSaveDto060
    {
        /// <summary>
        /// This blob shape (identifier, kind, schema reference and hash, content hash, length,
        /// optional owner and actor, required flag, revision) matches the nativeBodyBlob and
        /// botContinuationBlob views later in this file member for member.
        /// </summary>
        public SaveData6_PreferenceOwnerRef_preferenceBlob(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/PreferenceOwnerRef/properties/preferenceBlob", value, lifetime, false) { }

        public System.Guid blobId => ContractDomains060.Uuid(Field(@"blobId").AsString());
        public string kind => Field(@"kind").AsString();
        public string schemaRef => Field(@"schemaRef").AsString();
        public string schemaSha256 => Field(@"schemaSha256").AsString();
        public string blobSha256 => Field(@"blobSha256").AsString();
        /// <summary>
        /// A signed Int32 checked against its full range, so this accessor accepts a negative
        /// byteLength.
        /// </summary>
        public int byteLength => Field(@"byteLength").AsInt32(-2147483648, 2147483647);
        /// <summary>
        /// ownerId and actorId are the blob's only nullable members. Both return null for an absent
        /// field or a JSON null.
        /// </summary>
        public System.Guid? ownerId { get { var _jsonV = Field(@"ownerId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? ContractDomains060.Uuid(_jsonV.AsString()) : null; } }
        public string actorId { get { var _jsonV = Field(@"actorId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        /// <summary>
        /// A required bool read through AsBoolean, with no null path.
        /// </summary>
        public bool required => Field(@"required").AsBoolean();
        /// <summary>
        /// A full-range Int64 revision, bounded the same way as the owner-ref revisions.
        /// </summary>
        public long revision => Field(@"revision").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
    }

    /// <summary>Immutable view over doc0#/$defs/AccountParticipant.</summary>
    public sealed class SaveData0_AccountParticipant : FrozenSaveDto060
    {
        /// <summary>
        /// Binds to the doc0 AccountParticipant pointer and has the same members as
        /// SaveData6_Participant. Its four optional nested objects use the doc6 anyOf Branch0 view
        /// types.
        /// </summary>
        public SaveData0_AccountParticipant(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc0#/$defs/AccountParticipant", value, lifetime, false) { }

        public System.Guid participantId => ContractDomains060.Uuid(Field(@"participantId").AsString());
        public string memberKind => Field(@"memberKind").AsString();
        public string presence => Field(@"presence").AsString();
        /// <summary>
        /// localSlot is nullable, while globalSeat and team are required Int32 values over the full
        /// range.
        /// </summary>
        public int? localSlot { get { var _jsonV = Field(@"localSlot"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsInt32(-2147483648, 2147483647) : null; } }
        public int globalSeat => Field(@"globalSeat").AsInt32(-2147483648, 2147483647);
        public int team => Field(@"team").AsInt32(-2147483648, 2147483647);
        public System.Guid? ownerId { get { var _jsonV = Field(@"ownerId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? ContractDomains060.Uuid(_jsonV.AsString()) : null; } }
        /// <summary>
        /// publicActorId, equipmentUserId, characterKey and resolvedRandomCharacterKey are nullable
        /// strings: an absent field or a JSON null gives null.
        /// </summary>
        public string publicActorId { get { var _jsonV = Field(@"publicActorId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        public string equipmentUserId { get { var _jsonV = Field(@"equipmentUserId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        /// <summary>
        /// life is required here as a full-range UInt32, unlike the Branch2 then view, where it is
        /// optional.
        /// </summary>
        public uint life => Field(@"life").AsUInt32(0, 4294967295U);
        public string characterKey { get { var _jsonV = Field(@"characterKey"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        public string resolvedRandomCharacterKey { get { var _jsonV = Field(@"resolvedRandomCharacterKey"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        /// <summary>
        /// Returns null when the field is absent or JSON null. Otherwise it wraps the value as the
        /// first anyOf branch view under this object's Lifetime, so a non-null value is always
        /// given that branch type.
        /// </summary>
        public SaveData6_Participant_nativeBodyBlob_anyOf_Branch0 nativeBodyBlob { get { var _jsonV = Field(@"nativeBodyBlob"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? new SaveData6_Participant_nativeBodyBlob_anyOf_Branch0(_jsonV, Lifetime) : null; } }
        public SaveData6_Participant_botContinuationBlob_anyOf_Branch0 botContinuationBlob { get { var _jsonV = Field(@"botContinuationBlob"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? new SaveData6_Participant_botContinuationBlob_anyOf_Branch0(_jsonV, Lifetime) : null; } }
        public SaveData6_Participant_humanPreferences_anyOf_Branch0 humanPreferences { get { var _jsonV = Field(@"humanPreferences"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? new SaveData6_Participant_humanPreferences_anyOf_Branch0(_jsonV, Lifetime) : null; } }
        /// <summary>
        /// permanentlyLost is required and has no null path.
        /// </summary>
        public bool permanentlyLost => Field(@"permanentlyLost").AsBoolean();
        public SaveData6_Participant_botRuntimeState_anyOf_Branch0 botRuntimeState { get { var _jsonV = Field(@"botRuntimeState"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? new SaveData6_Participant_botRuntimeState_anyOf_Branch0(_jsonV, Lifetime) : null; } }
    }

    /// <summary>Immutable view over doc6#/$defs/Participant.</summary>
    public sealed class SaveData6_Participant : FrozenSaveDto060
    {
        /// <summary>
        /// Binds to the doc6 Participant pointer. Its members, conversions and null rules are the
        /// same as SaveData0_AccountParticipant's.
        /// </summary>
        public SaveData6_Participant(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant", value, lifetime, false) { }

        public System.Guid participantId => ContractDomains060.Uuid(Field(@"participantId").AsString());
        public string memberKind => Field(@"memberKind").AsString();
        public string presence => Field(@"presence").AsString();
        public int? localSlot { get { var _jsonV = Field(@"localSlot"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsInt32(-2147483648, 2147483647) : null; } }
        public int globalSeat => Field(@"globalSeat").AsInt32(-2147483648, 2147483647);
        public int team => Field(@"team").AsInt32(-2147483648, 2147483647);
        /// <summary>
        /// Nullable here, even though the allOf then views below also expose an ownerId. This
        /// accessor does not read those views.
        /// </summary>
        public System.Guid? ownerId { get { var _jsonV = Field(@"ownerId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? ContractDomains060.Uuid(_jsonV.AsString()) : null; } }
        public string publicActorId { get { var _jsonV = Field(@"publicActorId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        public string equipmentUserId { get { var _jsonV = Field(@"equipmentUserId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        public uint life => Field(@"life").AsUInt32(0, 4294967295U);
        public string characterKey { get { var _jsonV = Field(@"characterKey"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        public string resolvedRandomCharacterKey { get { var _jsonV = Field(@"resolvedRandomCharacterKey"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        public SaveData6_Participant_nativeBodyBlob_anyOf_Branch0 nativeBodyBlob { get { var _jsonV = Field(@"nativeBodyBlob"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? new SaveData6_Participant_nativeBodyBlob_anyOf_Branch0(_jsonV, Lifetime) : null; } }
        public SaveData6_Participant_botContinuationBlob_anyOf_Branch0 botContinuationBlob { get { var _jsonV = Field(@"botContinuationBlob"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? new SaveData6_Participant_botContinuationBlob_anyOf_Branch0(_jsonV, Lifetime) : null; } }
        /// <summary>
        /// Like the other optional nested objects, this returns null for an absent field or a JSON
        /// null, and otherwise a new Branch0 view sharing Lifetime.
        /// </summary>
        public SaveData6_Participant_humanPreferences_anyOf_Branch0 humanPreferences { get { var _jsonV = Field(@"humanPreferences"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? new SaveData6_Participant_humanPreferences_anyOf_Branch0(_jsonV, Lifetime) : null; } }
        public bool permanentlyLost => Field(@"permanentlyLost").AsBoolean();
        public SaveData6_Participant_botRuntimeState_anyOf_Branch0 botRuntimeState { get { var _jsonV = Field(@"botRuntimeState"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? new SaveData6_Participant_botRuntimeState_anyOf_Branch0(_jsonV, Lifetime) : null; } }
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/0/if.</summary>
    public sealed class SaveData6_Participant_allOf_Branch0_if : FrozenSaveDto060
    {
        /// <summary>
        /// Exposes only memberKind. OptionalField returns null when the field is absent, and the
        /// property then returns null instead of reading.
        /// </summary>
        public SaveData6_Participant_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/0/if", value, lifetime, false) { }

        public string memberKind { get { var _jsonV = OptionalField(@"memberKind"); return _jsonV != null ? _jsonV.AsString() : null; } }
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/0/then.</summary>
    public sealed class SaveData6_Participant_allOf_Branch0_then : FrozenSaveDto060
    {
        /// <summary>
        /// Unlike the Participant views, which call Field and then check the result, these
        /// then-clause views read every member through OptionalField.
        /// </summary>
        public SaveData6_Participant_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/0/then", value, lifetime, false) { }

        /// <summary>
        /// An absent ownerId yields default(Guid), not null, because the property type is a
        /// non-nullable Guid.
        /// </summary>
        public System.Guid ownerId { get { var _jsonV = OptionalField(@"ownerId"); return _jsonV != null ? ContractDomains060.Uuid(_jsonV.AsString()) : default; } }
        /// <summary>
        /// Returns null when the field is absent. Otherwise it returns a new view typed for this
        /// then-clause's humanPreferences, not the shared PreferenceOwnerRef type.
        /// </summary>
        public SaveData6_Participant_allOf_Branch0_then_humanPreferences humanPreferences { get { var _jsonV = OptionalField(@"humanPreferences"); return _jsonV != null ? new SaveData6_Participant_allOf_Branch0_then_humanPreferences(_jsonV, Lifetime) : null; } }
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/0/then/properties/humanPreferences.</summary>
    public sealed class SaveData6_Participant_allOf_Branch0_then_humanPreferences : FrozenSaveDto060
    {
        /// <summary>
        /// Has the same six members and conversions as SaveData6_PreferenceOwnerRef. Its
        /// preferenceBlob reuses the shared doc6 preferenceBlob view.
        /// </summary>
        public SaveData6_Participant_allOf_Branch0_then_humanPreferences(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/0/then/properties/humanPreferences", value, lifetime, false) { }

        public System.Guid ownerId => ContractDomains060.Uuid(Field(@"ownerId").AsString());
        public long profileRevision => Field(@"profileRevision").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
        public long settingsRevision => Field(@"settingsRevision").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
        public SaveData6_PreferenceOwnerRef_preferenceBlob preferenceBlob => new SaveData6_PreferenceOwnerRef_preferenceBlob(Field(@"preferenceBlob"), Lifetime);
        public string authorizationPublicationSha256 => Field(@"authorizationPublicationSha256").AsString();
        public long acceptedSessionGeneration => Field(@"acceptedSessionGeneration").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/1/if.</summary>
    public sealed class SaveData6_Participant_allOf_Branch1_if : FrozenSaveDto060
    {
        /// <summary>
        /// Reads memberKind the same way as the Branch0 if view: null when absent.
        /// </summary>
        public SaveData6_Participant_allOf_Branch1_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/1/if", value, lifetime, false) { }

        public string memberKind { get { var _jsonV = OptionalField(@"memberKind"); return _jsonV != null ? _jsonV.AsString() : null; } }
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/1/then.</summary>
    public sealed class SaveData6_Participant_allOf_Branch1_then : FrozenSaveDto060
    {
        /// <summary>
        /// Reads the then-clause of allOf entry 1. Two of its members are returned without
        /// conversion.
        /// </summary>
        public SaveData6_Participant_allOf_Branch1_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/1/then", value, lifetime, false) { }

        /// <summary>
        /// ownerId and humanPreferences are handed back as raw JsonValue060, or null when absent.
        /// Callers must inspect Kind themselves.
        /// </summary>
        public JsonValue060 ownerId { get { var _jsonV = OptionalField(@"ownerId"); return _jsonV != null ? _jsonV : null; } }
        public JsonValue060 humanPreferences { get { var _jsonV = OptionalField(@"humanPreferences"); return _jsonV != null ? _jsonV : null; } }
        /// <summary>
        /// Returns null when absent. Otherwise it wraps the field in this branch's own
        /// botContinuationBlob view under the parent's Lifetime.
        /// </summary>
        public SaveData6_Participant_allOf_Branch1_then_botContinuationBlob botContinuationBlob { get { var _jsonV = OptionalField(@"botContinuationBlob"); return _jsonV != null ? new SaveData6_Participant_allOf_Branch1_then_botContinuationBlob(_jsonV, Lifetime) : null; } }
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/1/then/properties/botContinuationBlob.</summary>
    public sealed class SaveData6_Participant_allOf_Branch1_then_botContinuationBlob : FrozenSaveDto060
    {
        /// <summary>
        /// Has the same members and conversions as the shared preferenceBlob view but binds to the
        /// allOf 1 then-clause pointer.
        /// </summary>
        public SaveData6_Participant_allOf_Branch1_then_botContinuationBlob(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/1/then/properties/botContinuationBlob", value, lifetime, false) { }

        public System.Guid blobId => ContractDomains060.Uuid(Field(@"blobId").AsString());
        public string kind => Field(@"kind").AsString();
        public string schemaRef => Field(@"schemaRef").AsString();
        public string schemaSha256 => Field(@"schemaSha256").AsString();
        public string blobSha256 => Field(@"blobSha256").AsString();
        public int byteLength => Field(@"byteLength").AsInt32(-2147483648, 2147483647);
        /// <summary>
        /// Reads with Field plus a null check, as the top-level blob views do, so a JSON null gives
        /// null here too.
        /// </summary>
        public System.Guid? ownerId { get { var _jsonV = Field(@"ownerId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? ContractDomains060.Uuid(_jsonV.AsString()) : null; } }
        public string actorId { get { var _jsonV = Field(@"actorId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        public bool required => Field(@"required").AsBoolean();
        public long revision => Field(@"revision").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/2/if.</summary>
    public sealed class SaveData6_Participant_allOf_Branch2_if : FrozenSaveDto060
    {
        /// <summary>
        /// Reads presence instead of memberKind, so the Branch2 if clause tests a different field
        /// from the other if views in this file.
        /// </summary>
        public SaveData6_Participant_allOf_Branch2_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/2/if", value, lifetime, false) { }

        public string presence { get { var _jsonV = OptionalField(@"presence"); return _jsonV != null ? _jsonV.AsString() : null; } }
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/2/then.</summary>
    public sealed class SaveData6_Participant_allOf_Branch2_then : FrozenSaveDto060
    {
        /// <summary>
        /// Each member goes through OptionalField, so any of them may be absent in the wrapped
        /// value.
        /// </summary>
        public SaveData6_Participant_allOf_Branch2_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/2/then", value, lifetime, false) { }

        /// <summary>
        /// equipmentUserId and publicActorId return null when absent; they are not converted beyond
        /// AsString.
        /// </summary>
        public string equipmentUserId { get { var _jsonV = OptionalField(@"equipmentUserId"); return _jsonV != null ? _jsonV.AsString() : null; } }
        public string publicActorId { get { var _jsonV = OptionalField(@"publicActorId"); return _jsonV != null ? _jsonV.AsString() : null; } }
        /// <summary>
        /// Returns null when absent. Otherwise it wraps the field in this branch's nativeBodyBlob
        /// view under the parent's Lifetime.
        /// </summary>
        public SaveData6_Participant_allOf_Branch2_then_nativeBodyBlob nativeBodyBlob { get { var _jsonV = OptionalField(@"nativeBodyBlob"); return _jsonV != null ? new SaveData6_Participant_allOf_Branch2_then_nativeBodyBlob(_jsonV, Lifetime) : null; } }
        /// <summary>
        /// An absent life returns 0U, so a caller cannot tell a missing field from a stored 0.
        /// Present values are checked against the full UInt32 range.
        /// </summary>
        public uint life { get { var _jsonV = OptionalField(@"life"); return _jsonV != null ? _jsonV.AsUInt32(0, 4294967295U) : 0U; } }
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/2/then/properties/nativeBodyBlob.</summary>
    public sealed class SaveData6_Participant_allOf_Branch2_then_nativeBodyBlob : FrozenSaveDto060
    {
        /// <summary>
        /// Has the same blob members as the shared preferenceBlob view, bound to the allOf 2
        /// then-clause pointer.
        /// </summary>
        public SaveData6_Participant_allOf_Branch2_then_nativeBodyBlob(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/2/then/properties/nativeBodyBlob", value, lifetime, false) { }

        public System.Guid blobId => ContractDomains060.Uuid(Field(@"blobId").AsString());
        public string kind => Field(@"kind").AsString();
        public string schemaRef => Field(@"schemaRef").AsString();
        public string schemaSha256 => Field(@"schemaSha256").AsString();
        public string blobSha256 => Field(@"blobSha256").AsString();
        public int byteLength => Field(@"byteLength").AsInt32(-2147483648, 2147483647);
        public System.Guid? ownerId { get { var _jsonV = Field(@"ownerId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? ContractDomains060.Uuid(_jsonV.AsString()) : null; } }
        public string actorId { get { var _jsonV = Field(@"actorId"); return _jsonV != null && _jsonV.Kind != JsonKind060.Null ? _jsonV.AsString() : null; } }
        /// <summary>
        /// A required bool, read with no null path as in the other blob views.
        /// </summary>
        public bool required => Field(@"required").AsBoolean();
        public long revision => Field(@"revision").AsInt64Decimal(-9223372036854775807L - 1L, 9223372036854775807L);
    }

    /// <summary>Immutable view over doc6#/$defs/Participant/allOf/3/if.</summary>
    public sealed class SaveData6_Participant_allOf_Branch3_if : FrozenSaveDto060
    {
        /// <summary>
        /// Reads memberKind through OptionalField, as the Branch0 and Branch1 if views do, and
        /// returns null when it is absent.
        /// </summary>
        public SaveData6_Participant_allOf_Branch3_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base(@"doc6#/$defs/Participant/allOf/3/if", value, lifetime, false) { }

        public string memberKind { get { var _jsonV = OptionalField(@"memberKind"); return _jsonV != null ? _jsonV.AsString() : null; } }
    }
}
