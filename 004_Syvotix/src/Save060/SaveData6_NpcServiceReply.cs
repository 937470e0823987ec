/*
 * Read-only typed views over parsed JSON save values for NPC service replies, receipts, effect
 * markers, signed publications and account participant continuations. Each class hands
 * FrozenSaveDto060 a schema pointer, the JSON value and an optional lease, then exposes each
 * schema property as an expression-bodied getter. Each getter looks the name up with Field and
 * converts it on every read, so nothing is cached. Nested objects become new view instances that
 * receive the same Lifetime, so a whole tree of views shares one lease. Nullable properties follow
 * one pattern: a null from Field or a JSON null yields C# null instead of a wrapper or number.
 */
using Syvotix.Contracts060;

namespace Syvotix.Save060 {

/// <summary>
/// Top-level reply view. observedStockRevision, originalReceipt, error and signedReceiptDelivery
/// are each null-checked on their own, and nothing here ties their presence to outcome, so callers
/// must test each one before use.
/// </summary>
public sealed class SaveData6_NpcServiceReply : FrozenSaveDto060 {
    /// <summary>
    /// The pointer string selects the schema location this view binds to; a null lifetime is
    /// forwarded unchanged to the base.
    /// </summary>
    public SaveData6_NpcServiceReply(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcServiceReply", value, lifetime, false) { }
    /// <summary>
    /// Returned as the raw string; no mapping to a fixed set of values happens here.
    /// </summary>
    public string outcome => Field("outcome").AsString();
    /// <summary>
    /// The property pattern fails both for a null reference and for JsonKind060.Null, so either
    /// case gives null. Each read builds a new wrapper, so two reads return different objects over
    /// the same value.
    /// </summary>
    public SaveData6_NpcServiceReply_originalReceipt_anyOf_Branch0 originalReceipt => Field("originalReceipt") is { Kind: not JsonKind060.Null } __v ? new SaveData6_NpcServiceReply_originalReceipt_anyOf_Branch0(__v, Lifetime) : null;
    /// <summary>
    /// Unlike its neighbours this property has no null check. Every read allocates a new
    /// SaveMappedList060 over Field("deliveryMarkers").Items, and the lambda wraps each element in
    /// an item view that shares this reply's Lifetime.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<SaveData6_NpcServiceReply_deliveryMarkers_items> deliveryMarkers => new SaveMappedList060<SaveData6_NpcServiceReply_deliveryMarkers_items>(Field("deliveryMarkers").Items, x => new SaveData6_NpcServiceReply_deliveryMarkers_items(x, Lifetime));
    /// <summary>
    /// The bounds span the whole long range, so the call narrows nothing beyond what long can hold.
    /// A missing or null revision comes back as null, not 0, which keeps "not observed" apart from
    /// revision zero.
    /// </summary>
    public long? observedStockRevision => Field("observedStockRevision") is { Kind: not JsonKind060.Null } __v ? __v.AsInt64Decimal(long.MinValue, long.MaxValue) : null;
    /// <summary>
    /// Present only when the field is non-null; when present, callers read code, retryable and
    /// outcomeKnowledge from it.
    /// </summary>
    public SaveData6_NpcServiceReply_error_anyOf_Branch0 error => Field("error") is { Kind: not JsonKind060.Null } __v ? new SaveData6_NpcServiceReply_error_anyOf_Branch0(__v, Lifetime) : null;
    /// <summary>
    /// Null unless a delivery object is stored; its original part is then required and its
    /// authorization part is optional.
    /// </summary>
    public SaveData6_NpcServiceReply_signedReceiptDelivery_anyOf_Branch0 signedReceiptDelivery => Field("signedReceiptDelivery") is { Kind: not JsonKind060.Null } __v ? new SaveData6_NpcServiceReply_signedReceiptDelivery_anyOf_Branch0(__v, Lifetime) : null;
}

/// <summary>
/// Holds the same ten fields as SaveData0_ProtectedNpcServiceOriginalReceipt but binds to a
/// different schema pointer and is a separate type. An instance of one can't be passed where the
/// other is expected, though both can be built over the same JsonValue060. A field change must be
/// made in both.
/// </summary>
public sealed class SaveData6_NpcServiceReply_originalReceipt_anyOf_Branch0 : FrozenSaveDto060 {
    public SaveData6_NpcServiceReply_originalReceipt_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcServiceReply/properties/originalReceipt/anyOf/0", value, lifetime, false) { }
    /// <summary>
    /// The string form is turned into a Guid by ContractDomains060.Uuid; the same conversion is
    /// used for every identifier in these views.
    /// </summary>
    public System.Guid receiptId => ContractDomains060.Uuid(Field("receiptId").AsString());
    public System.Guid operationId => ContractDomains060.Uuid(Field("operationId").AsString());
    public System.Guid ownerId => ContractDomains060.Uuid(Field("ownerId").AsString());
    public System.Guid npcStateId => ContractDomains060.Uuid(Field("npcStateId").AsString());
    /// <summary>
    /// Kept as the stored string; no hashing or comparison happens in this view.
    /// </summary>
    public string originalBodySha256 => Field("originalBodySha256").AsString();
    public string serviceRole => Field("serviceRole").AsString();
    /// <summary>
    /// Base and result revisions are read independently over the full long range; no ordering
    /// between them is enforced here.
    /// </summary>
    public long baseStockRevision => Field("baseStockRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public long resultStockRevision => Field("resultStockRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    /// <summary>
    /// Required: the mutation wrapper is built without a null check and reuses the doc6 receipt
    /// mutation view.
    /// </summary>
    public SaveData6_NpcServiceReceipt_mutation mutation => new SaveData6_NpcServiceReceipt_mutation(Field("mutation"), Lifetime);
    /// <summary>
    /// The stored string goes through ContractDomains060.Utc7 to become a DateTime on every read.
    /// </summary>
    public System.DateTime recordedAt => ContractDomains060.Utc7(Field("recordedAt").AsString());
}

/// <summary>
/// Element view for deliveryMarkers. Its field list matches SaveData6_NpcEffectMarkerRecord, but it
/// binds to the items pointer instead.
/// </summary>
public sealed class SaveData6_NpcServiceReply_deliveryMarkers_items : FrozenSaveDto060 {
    public SaveData6_NpcServiceReply_deliveryMarkers_items(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcServiceReply/properties/deliveryMarkers/items", value, lifetime, false) { }
    public System.Guid recordId => ContractDomains060.Uuid(Field("recordId").AsString());
    /// <summary>
    /// The body is wrapped with the effect-marker body view, so list items and standalone marker
    /// records expose the same body shape.
    /// </summary>
    public SaveData6_NpcEffectMarkerRecord_body body => new SaveData6_NpcEffectMarkerRecord_body(Field("body"), Lifetime);
    /// <summary>
    /// The base64 text and the SHA-256 string below are returned untouched. Nothing here decodes
    /// the base64, hashes it, or compares either value with the structured body.
    /// </summary>
    public string exactBodyBase64 => Field("exactBodyBase64").AsString();
    public string exactBodySha256 => Field("exactBodySha256").AsString();
}

/// <summary>
/// Standalone effect-marker record: a record id, a structured body, and the exact body bytes as
/// base64 with their SHA-256 string.
/// </summary>
public sealed class SaveData6_NpcEffectMarkerRecord : FrozenSaveDto060 {
    public SaveData6_NpcEffectMarkerRecord(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcEffectMarkerRecord", value, lifetime, false) { }
    public System.Guid recordId => ContractDomains060.Uuid(Field("recordId").AsString());
    public SaveData6_NpcEffectMarkerRecord_body body => new SaveData6_NpcEffectMarkerRecord_body(Field("body"), Lifetime);
    public string exactBodyBase64 => Field("exactBodyBase64").AsString();
    public string exactBodySha256 => Field("exactBodySha256").AsString();
}

/// <summary>
/// Body of an effect marker. It links one effect to a receipt, an NPC state and an operation by
/// Guid, and records a consumer incarnation and native binding alongside a state string.
/// </summary>
public sealed class SaveData6_NpcEffectMarkerRecord_body : FrozenSaveDto060 {
    public SaveData6_NpcEffectMarkerRecord_body(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcEffectMarkerRecord/properties/body", value, lifetime, false) { }
    public System.Guid effectId => ContractDomains060.Uuid(Field("effectId").AsString());
    public System.Guid receiptId => ContractDomains060.Uuid(Field("receiptId").AsString());
    public System.Guid npcStateId => ContractDomains060.Uuid(Field("npcStateId").AsString());
    public System.Guid operationId => ContractDomains060.Uuid(Field("operationId").AsString());
    public string effectBodySha256 => Field("effectBodySha256").AsString();
    /// <summary>
    /// Required Guid; there is no nullable branch, so a stored null goes straight into the string
    /// conversion.
    /// </summary>
    public System.Guid consumerIncarnationId => ContractDomains060.Uuid(Field("consumerIncarnationId").AsString());
    public System.Guid nativeBindingId => ContractDomains060.Uuid(Field("nativeBindingId").AsString());
    /// <summary>
    /// Free string; no allowed values are checked in this view.
    /// </summary>
    public string state => Field("state").AsString();
    public System.DateTime recordedAt => ContractDomains060.Utc7(Field("recordedAt").AsString());
}

/// <summary>
/// Error branch of the reply. Only code, retryable and outcomeKnowledge are converted to plain CLR
/// types.
/// </summary>
public sealed class SaveData6_NpcServiceReply_error_anyOf_Branch0 : FrozenSaveDto060 {
    public SaveData6_NpcServiceReply_error_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcServiceReply/properties/error/anyOf/0", value, lifetime, false) { }
    public string code => Field("code").AsString();
    /// <summary>
    /// Read with AsBoolean and has no null branch, so the field is treated as always present.
    /// </summary>
    public bool retryable => Field("retryable").AsBoolean();
    /// <summary>
    /// Returned as the raw JsonValue060 without conversion. The caller must check its Kind and
    /// choose the numeric read, including any null case.
    /// </summary>
    public JsonValue060 retryAfterSeconds => Field("retryAfterSeconds");
    /// <summary>
    /// The operation id is wrapped in the doc1 CommonError operationId view rather than parsed into
    /// a Guid. The wrapper is built even when the stored value is null.
    /// </summary>
    public SaveData1_CommonError_operationId operationId => new SaveData1_CommonError_operationId(Field("operationId"), Lifetime);
    public string outcomeKnowledge => Field("outcomeKnowledge").AsString();
}

/// <summary>
/// Same three members as SaveData6_NpcSignedReceiptDelivery, bound to the reply's anyOf branch
/// pointer.
/// </summary>
public sealed class SaveData6_NpcServiceReply_signedReceiptDelivery_anyOf_Branch0 : FrozenSaveDto060 {
    public SaveData6_NpcServiceReply_signedReceiptDelivery_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcServiceReply/properties/signedReceiptDelivery/anyOf/0", value, lifetime, false) { }
    /// <summary>
    /// original is read unconditionally, while authorization below may be null.
    /// </summary>
    public SaveData6_NpcSignedReceiptDelivery_original original => new SaveData6_NpcSignedReceiptDelivery_original(Field("original"), Lifetime);
    public SaveData6_NpcSignedReceiptDelivery_authorization_anyOf_Branch0 authorization => Field("authorization") is { Kind: not JsonKind060.Null } __v ? new SaveData6_NpcSignedReceiptDelivery_authorization_anyOf_Branch0(__v, Lifetime) : null;
    public string deliveryOutcome => Field("deliveryOutcome").AsString();
}

public sealed class SaveData6_NpcSignedReceiptDelivery : FrozenSaveDto060 {
    public SaveData6_NpcSignedReceiptDelivery(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcSignedReceiptDelivery", value, lifetime, false) { }
    public SaveData6_NpcSignedReceiptDelivery_original original => new SaveData6_NpcSignedReceiptDelivery_original(Field("original"), Lifetime);
    public SaveData6_NpcSignedReceiptDelivery_authorization_anyOf_Branch0 authorization => Field("authorization") is { Kind: not JsonKind060.Null } __v ? new SaveData6_NpcSignedReceiptDelivery_authorization_anyOf_Branch0(__v, Lifetime) : null;
    public string deliveryOutcome => Field("deliveryOutcome").AsString();
}

/// <summary>
/// Signed publication view with twelve fields. The same twelve names and conversions appear in
/// SaveData6_SignedNpcServiceOriginal and in both authorization views below, so a change to the
/// field list has to be mirrored four times.
/// </summary>
public sealed class SaveData6_NpcSignedReceiptDelivery_original : FrozenSaveDto060 {
    public SaveData6_NpcSignedReceiptDelivery_original(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcSignedReceiptDelivery/properties/original", value, lifetime, false) { }
    public System.Guid publicationId => ContractDomains060.Uuid(Field("publicationId").AsString());
    public string purpose => Field("purpose").AsString();
    public string issuerRole => Field("issuerRole").AsString();
    public System.Guid issuerId => ContractDomains060.Uuid(Field("issuerId").AsString());
    public string keyId => Field("keyId").AsString();
    /// <summary>
    /// Millisecond Unix timestamps are read as long across the full range. No check that
    /// expiresAtUnixMs follows observedAtUnixMs is made here.
    /// </summary>
    public long observedAtUnixMs => Field("observedAtUnixMs").AsInt64Decimal(long.MinValue, long.MaxValue);
    public long expiresAtUnixMs => Field("expiresAtUnixMs").AsInt64Decimal(long.MinValue, long.MaxValue);
    /// <summary>
    /// Unsigned with a lower bound of 0, so the full ulong range is accepted, including values
    /// above long.MaxValue.
    /// </summary>
    public ulong revokeEpoch => Field("revokeEpoch").AsUInt64Decimal(0, ulong.MaxValue);
    /// <summary>
    /// Payload, its SHA-256 string, the algorithm name and the signature are all passed through as
    /// strings. Signature checking, if any, happens outside these views.
    /// </summary>
    public string payloadBase64 => Field("payloadBase64").AsString();
    public string payloadSha256 => Field("payloadSha256").AsString();
    public string signatureAlgorithm => Field("signatureAlgorithm").AsString();
    public string signatureBase64 => Field("signatureBase64").AsString();
}

/// <summary>
/// Standalone signed original; its members match the delivery's original view field for field.
/// </summary>
public sealed class SaveData6_SignedNpcServiceOriginal : FrozenSaveDto060 {
    public SaveData6_SignedNpcServiceOriginal(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/SignedNpcServiceOriginal", value, lifetime, false) { }
    public System.Guid publicationId => ContractDomains060.Uuid(Field("publicationId").AsString());
    public string purpose => Field("purpose").AsString();
    public string issuerRole => Field("issuerRole").AsString();
    public System.Guid issuerId => ContractDomains060.Uuid(Field("issuerId").AsString());
    public string keyId => Field("keyId").AsString();
    public long observedAtUnixMs => Field("observedAtUnixMs").AsInt64Decimal(long.MinValue, long.MaxValue);
    public long expiresAtUnixMs => Field("expiresAtUnixMs").AsInt64Decimal(long.MinValue, long.MaxValue);
    public ulong revokeEpoch => Field("revokeEpoch").AsUInt64Decimal(0, ulong.MaxValue);
    public string payloadBase64 => Field("payloadBase64").AsString();
    public string payloadSha256 => Field("payloadSha256").AsString();
    public string signatureAlgorithm => Field("signatureAlgorithm").AsString();
    public string signatureBase64 => Field("signatureBase64").AsString();
}

/// <summary>
/// Optional authorization inside a signed receipt delivery; read only when the field is non-null.
/// </summary>
public sealed class SaveData6_NpcSignedReceiptDelivery_authorization_anyOf_Branch0 : FrozenSaveDto060 {
    public SaveData6_NpcSignedReceiptDelivery_authorization_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcSignedReceiptDelivery/properties/authorization/anyOf/0", value, lifetime, false) { }
    public System.Guid publicationId => ContractDomains060.Uuid(Field("publicationId").AsString());
    public string purpose => Field("purpose").AsString();
    public string issuerRole => Field("issuerRole").AsString();
    public System.Guid issuerId => ContractDomains060.Uuid(Field("issuerId").AsString());
    public string keyId => Field("keyId").AsString();
    public long observedAtUnixMs => Field("observedAtUnixMs").AsInt64Decimal(long.MinValue, long.MaxValue);
    public long expiresAtUnixMs => Field("expiresAtUnixMs").AsInt64Decimal(long.MinValue, long.MaxValue);
    public ulong revokeEpoch => Field("revokeEpoch").AsUInt64Decimal(0, ulong.MaxValue);
    public string payloadBase64 => Field("payloadBase64").AsString();
    public string payloadSha256 => Field("payloadSha256").AsString();
    public string signatureAlgorithm => Field("signatureAlgorithm").AsString();
    public string signatureBase64 => Field("signatureBase64").AsString();
}

/// <summary>
/// Standalone signed authorization with the same twelve-field layout as the other signed
/// publication views.
/// </summary>
public sealed class SaveData6_SignedNpcServiceAuthorization : FrozenSaveDto060 {
    public SaveData6_SignedNpcServiceAuthorization(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/SignedNpcServiceAuthorization", value, lifetime, false) { }
    public System.Guid publicationId => ContractDomains060.Uuid(Field("publicationId").AsString());
    public string purpose => Field("purpose").AsString();
    public string issuerRole => Field("issuerRole").AsString();
    public System.Guid issuerId => ContractDomains060.Uuid(Field("issuerId").AsString());
    public string keyId => Field("keyId").AsString();
    public long observedAtUnixMs => Field("observedAtUnixMs").AsInt64Decimal(long.MinValue, long.MaxValue);
    public long expiresAtUnixMs => Field("expiresAtUnixMs").AsInt64Decimal(long.MinValue, long.MaxValue);
    public ulong revokeEpoch => Field("revokeEpoch").AsUInt64Decimal(0, ulong.MaxValue);
    public string payloadBase64 => Field("payloadBase64").AsString();
    public string payloadSha256 => Field("payloadSha256").AsString();
    public string signatureAlgorithm => Field("signatureAlgorithm").AsString();
    public string signatureBase64 => Field("signatureBase64").AsString();
}

/// <summary>
/// Pairs a participant view with a continuation view. Both are required, and each read wraps the
/// current Field value in a new view sharing this Lifetime.
/// </summary>
public sealed class SaveData0_AccountParticipantContinuation : FrozenSaveDto060 {
    public SaveData0_AccountParticipantContinuation(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc0#/$defs/AccountParticipantContinuation", value, lifetime, false) { }
    public SaveData0_AccountParticipantContinuation_participant participant => new SaveData0_AccountParticipantContinuation_participant(Field("participant"), Lifetime);
    public SaveData0_AccountParticipantContinuation_continuation continuation => new SaveData0_AccountParticipantContinuation_continuation(Field("continuation"), Lifetime);
}

/// <summary>
/// Participant snapshot mixing required seat data with many optional identity and blob fields taken
/// from doc6 Participant definitions.
/// </summary>
public sealed class SaveData0_AccountParticipantContinuation_participant : FrozenSaveDto060 {
    public SaveData0_AccountParticipantContinuation_participant(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc0#/$defs/AccountParticipantContinuation/properties/participant", value, lifetime, false) { }
    public System.Guid participantId => ContractDomains060.Uuid(Field("participantId").AsString());
    public string memberKind => Field("memberKind").AsString();
    public string presence => Field("presence").AsString();
    /// <summary>
    /// localSlot may be null, while globalSeat and team below are required ints read over the full
    /// int range.
    /// </summary>
    public int? localSlot => Field("localSlot") is { Kind: not JsonKind060.Null } __v ? __v.AsInt32(int.MinValue, int.MaxValue) : null;
    public int globalSeat => Field("globalSeat").AsInt32(int.MinValue, int.MaxValue);
    public int team => Field("team").AsInt32(int.MinValue, int.MaxValue);
    /// <summary>
    /// Uuid runs only on the non-null branch, so a null owner yields a null Guid? instead of a
    /// parse attempt.
    /// </summary>
    public System.Guid? ownerId => Field("ownerId") is { Kind: not JsonKind060.Null } __v ? ContractDomains060.Uuid(__v.AsString()) : null;
    public string publicActorId => Field("publicActorId") is { Kind: not JsonKind060.Null } __v ? __v.AsString() : null;
    public string equipmentUserId => Field("equipmentUserId") is { Kind: not JsonKind060.Null } __v ? __v.AsString() : null;
    /// <summary>
    /// Read as uint with a lower bound of 0; a negative stored value is rejected by the range
    /// check.
    /// </summary>
    public uint life => Field("life").AsUInt32(0, uint.MaxValue);
    public string characterKey => Field("characterKey") is { Kind: not JsonKind060.Null } __v ? __v.AsString() : null;
    public string resolvedRandomCharacterKey => Field("resolvedRandomCharacterKey") is { Kind: not JsonKind060.Null } __v ? __v.AsString() : null;
    /// <summary>
    /// Each optional blob or state reuses a doc6 Participant branch view and is null when the
    /// stored field is null.
    /// </summary>
    public SaveData6_Participant_nativeBodyBlob_anyOf_Branch0 nativeBodyBlob => Field("nativeBodyBlob") is { Kind: not JsonKind060.Null } __v ? new SaveData6_Participant_nativeBodyBlob_anyOf_Branch0(__v, Lifetime) : null;
    public SaveData6_Participant_botContinuationBlob_anyOf_Branch0 botContinuationBlob => Field("botContinuationBlob") is { Kind: not JsonKind060.Null } __v ? new SaveData6_Participant_botContinuationBlob_anyOf_Branch0(__v, Lifetime) : null;
    public SaveData6_Participant_humanPreferences_anyOf_Branch0 humanPreferences => Field("humanPreferences") is { Kind: not JsonKind060.Null } __v ? new SaveData6_Participant_humanPreferences_anyOf_Branch0(__v, Lifetime) : null;
    /// <summary>
    /// Required boolean with no null branch.
    /// </summary>
    public bool permanentlyLost => Field("permanentlyLost").AsBoolean();
    public SaveData6_Participant_botRuntimeState_anyOf_Branch0 botRuntimeState => Field("botRuntimeState") is { Kind: not JsonKind060.Null } __v ? new SaveData6_Participant_botRuntimeState_anyOf_Branch0(__v, Lifetime) : null;
}

/// <summary>
/// Continuation part with its own participantId. Nothing here checks that it equals the sibling
/// participant's participantId.
/// </summary>
public sealed class SaveData0_AccountParticipantContinuation_continuation : FrozenSaveDto060 {
    public SaveData0_AccountParticipantContinuation_continuation(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc0#/$defs/AccountParticipantContinuation/properties/continuation", value, lifetime, false) { }
    public System.Guid participantId => ContractDomains060.Uuid(Field("participantId").AsString());
    public string availability => Field("availability").AsString();
    /// <summary>
    /// Optional Guid: null when the actor instance field is null, otherwise parsed with Uuid.
    /// </summary>
    public System.Guid? actualActorInstanceId => Field("actualActorInstanceId") is { Kind: not JsonKind060.Null } __v ? ContractDomains060.Uuid(__v.AsString()) : null;
    /// <summary>
    /// The optional parts below use the doc0 ParticipantPart anyOf branch views.
    /// </summary>
    public SaveData0_ParticipantPart_nativeState_anyOf_Branch1 nativeState => Field("nativeState") is { Kind: not JsonKind060.Null } __v ? new SaveData0_ParticipantPart_nativeState_anyOf_Branch1(__v, Lifetime) : null;
    public string inventoryOwnerId => Field("inventoryOwnerId") is { Kind: not JsonKind060.Null } __v ? __v.AsString() : null;
    /// <summary>
    /// Required: the scene reference view is built without a null check, unlike its optional
    /// neighbours.
    /// </summary>
    public SaveData0_ParticipantPart_inventorySceneRef inventorySceneRef => new SaveData0_ParticipantPart_inventorySceneRef(Field("inventorySceneRef"), Lifetime);
    public SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1 nativeContinuation => Field("nativeContinuation") is { Kind: not JsonKind060.Null } __v ? new SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1(__v, Lifetime) : null;
    public SaveData0_ParticipantPart_botState_anyOf_Branch1 botState => Field("botState") is { Kind: not JsonKind060.Null } __v ? new SaveData0_ParticipantPart_botState_anyOf_Branch1(__v, Lifetime) : null;
    public SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1 preferenceRef => Field("preferenceRef") is { Kind: not JsonKind060.Null } __v ? new SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1(__v, Lifetime) : null;
    /// <summary>
    /// Required string, unlike publicActorId below, which may be null.
    /// </summary>
    public string controlSource => Field("controlSource").AsString();
    public string publicActorId => Field("publicActorId") is { Kind: not JsonKind060.Null } __v ? __v.AsString() : null;
}

/// <summary>
/// doc0 counterpart of the reply's originalReceipt branch, with identical fields and conversions,
/// including the reused doc6 mutation view.
/// </summary>
public sealed class SaveData0_ProtectedNpcServiceOriginalReceipt : FrozenSaveDto060 {
    public SaveData0_ProtectedNpcServiceOriginalReceipt(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc0#/$defs/ProtectedNpcServiceOriginalReceipt", value, lifetime, false) { }
    public System.Guid receiptId => ContractDomains060.Uuid(Field("receiptId").AsString());
    public System.Guid operationId => ContractDomains060.Uuid(Field("operationId").AsString());
    public System.Guid ownerId => ContractDomains060.Uuid(Field("ownerId").AsString());
    public System.Guid npcStateId => ContractDomains060.Uuid(Field("npcStateId").AsString());
    public string originalBodySha256 => Field("originalBodySha256").AsString();
    public string serviceRole => Field("serviceRole").AsString();
    public long baseStockRevision => Field("baseStockRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public long resultStockRevision => Field("resultStockRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public SaveData6_NpcServiceReceipt_mutation mutation => new SaveData6_NpcServiceReceipt_mutation(Field("mutation"), Lifetime);
    public System.DateTime recordedAt => ContractDomains060.Utc7(Field("recordedAt").AsString());
}

/// <summary>
/// Original-service record in the record-id, body, exact-base64, exact-SHA-256 layout. The body
/// uses the doc6 original record body view.
/// </summary>
public sealed class SaveData0_AccountNpcServiceOriginalRecord : FrozenSaveDto060 {
    public SaveData0_AccountNpcServiceOriginalRecord(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc0#/$defs/AccountNpcServiceOriginalRecord", value, lifetime, false) { }
    public System.Guid recordId => ContractDomains060.Uuid(Field("recordId").AsString());
    public SaveData6_NpcServiceOriginalRecord_body body => new SaveData6_NpcServiceOriginalRecord_body(Field("body"), Lifetime);
    public string exactBodyBase64 => Field("exactBodyBase64").AsString();
    public string exactBodySha256 => Field("exactBodySha256").AsString();
}

/// <summary>
/// doc0 stock head record. It shares its body view with SaveData6_NpcStockHeadRecord, so both
/// expose the same body fields.
/// </summary>
public sealed class SaveData0_AccountNpcStockHeadRecord : FrozenSaveDto060 {
    public SaveData0_AccountNpcStockHeadRecord(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc0#/$defs/AccountNpcStockHeadRecord", value, lifetime, false) { }
    public System.Guid recordId => ContractDomains060.Uuid(Field("recordId").AsString());
    public SaveData6_NpcStockHeadRecord_body body => new SaveData6_NpcStockHeadRecord_body(Field("body"), Lifetime);
    public string exactBodyBase64 => Field("exactBodyBase64").AsString();
    public string exactBodySha256 => Field("exactBodySha256").AsString();
}

/// <summary>
/// doc6 stock head record in the same four-field layout. As elsewhere, the exact body strings are
/// not compared with the structured body.
/// </summary>
public sealed class SaveData6_NpcStockHeadRecord : FrozenSaveDto060 {
    public SaveData6_NpcStockHeadRecord(JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc6#/$defs/NpcStockHeadRecord", value, lifetime, false) { }
    public System.Guid recordId => ContractDomains060.Uuid(Field("recordId").AsString());
    public SaveData6_NpcStockHeadRecord_body body => new SaveData6_NpcStockHeadRecord_body(Field("body"), Lifetime);
    public string exactBodyBase64 => Field("exactBodyBase64").AsString();
    public string exactBodySha256 => Field("exactBodySha256").AsString();
}

} // namespace Syvotix.Save060
