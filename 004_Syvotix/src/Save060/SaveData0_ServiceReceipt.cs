/*
 * Read-only typed views over parsed JSON save data for service receipts, service requests, timers,
 * NPC stage snapshots and queued NPC work services. Each class passes a JSON Schema location
 * string to its FrozenSaveDto060 base, and its property getters read and convert one field of the
 * wrapped JsonValue060 on every access. The classes hold no fields of their own, so repeated reads
 * repeat the lookup and the conversion. Nested objects come back as new wrapper instances that
 * receive the parent's Lifetime, so every view reached from one root shares that root's lease
 * object. Several classes expose identical members under different schema locations, and
 * SaveData0_NpcWorkContinuation_queuedServices_items reaches the request, body, receipt, stage and
 * deadline views.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// View of the ServiceReceipt definition. Its members match
    /// SaveData0_SavedService_receipt_anyOf_Branch1 one for one, including the nested reference
    /// type it returns, so a field added to or removed from one of them leaves the two out of step.
    /// </summary>
    public sealed class SaveData0_ServiceReceipt : FrozenSaveDto060
    {
        /// <summary>
        /// The lifetime parameter defaults to null. The value and lifetime go to the base
        /// unchanged, together with this definition's schema location and false; no other work
        /// happens in the constructor.
        /// </summary>
        public SaveData0_ServiceReceipt(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ServiceReceipt", value, lifetime, false) { }
        /// <summary>
        /// ContractDomains060.Uuid converts the field's string form each time the property is read.
        /// There is no null branch here, so unlike the nullable members below, no fallback value is
        /// ever substituted.
        /// </summary>
        public global::System.Guid receiptId { get { return ContractDomains060.Uuid(Field("receiptId").AsString()); } }
        public global::System.Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
        /// <summary>
        /// The hash is returned as the stored string, with no decoding or length check in this
        /// getter.
        /// </summary>
        public string originalBodySha256 { get { return Field("originalBodySha256").AsString(); } }
        public string nativeSourceEquipmentOwnerId { get { return Field("nativeSourceEquipmentOwnerId").AsString(); } }
        /// <summary>
        /// AsInt64Decimal is given bounds that span all of long, so no range narrower than the
        /// return type is requested for this field or for the two revision fields that follow.
        /// </summary>
        public long sourceBoundaryId { get { return Field("sourceBoundaryId").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long stockBaseRevision { get { return Field("stockBaseRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long stockResultRevision { get { return Field("stockResultRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        /// <summary>
        /// Each read builds a new SaveMappedList060 over the field's Items, using a lambda that
        /// converts each element through ContractDomains060.Uuid. Code that walks the list several
        /// times can keep one returned instance rather than reading the property again.
        /// </summary>
        public IReadOnlyList<global::System.Guid> effectReceiptIds { get { return new SaveMappedList060<global::System.Guid>(Field("effectReceiptIds").Items, x => ContractDomains060.Uuid(x.AsString())); } }
        /// <summary>
        /// Elements are mapped with AsString only, so they come back as stored strings with no
        /// further parsing.
        /// </summary>
        public IReadOnlyList<string> resultEntityIds { get { return new SaveMappedList060<string>(Field("resultEntityIds").Items, x => x.AsString()); } }
        /// <summary>
        /// The timestamp string is turned into a DateTime by ContractDomains060.Utc7 on each read,
        /// and no parsed value is cached.
        /// </summary>
        public global::System.DateTime committedAt { get { return ContractDomains060.Utc7(Field("committedAt").AsString()); } }
        public string durabilityScope { get { return Field("durabilityScope").AsString(); } }
        /// <summary>
        /// The property returns null both when Field gives back null and when the value's Kind is
        /// JsonKind060.Null. For example, "protectedOriginalReceiptRef": null yields null, while an
        /// object yields a branch-1 view that shares this receipt's Lifetime.
        /// </summary>
        public SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1 protectedOriginalReceiptRef { get { var value = Field("protectedOriginalReceiptRef"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1(value, Lifetime); } }
    }

    /// <summary>
    /// View of the if part of the first allOf entry of ServiceReceipt. It exposes only
    /// durabilityScope, the one field that part reads.
    /// </summary>
    public sealed class SaveData0_ServiceReceipt_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData0_ServiceReceipt_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ServiceReceipt/allOf/0/if", value, lifetime, false) { }
        public string durabilityScope { get { return Field("durabilityScope").AsString(); } }
    }

    /// <summary>
    /// View of the matching then part. Its single member is optional and uses a different lookup
    /// from the receipt view's nullable reference.
    /// </summary>
    public sealed class SaveData0_ServiceReceipt_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData0_ServiceReceipt_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ServiceReceipt/allOf/0/then", value, lifetime, false) { }
        /// <summary>
        /// OptionalField is used here instead of Field. Only a null return from it yields null, and
        /// no JsonKind060.Null check is made before wrapping the value with this object's Lifetime.
        /// </summary>
        public SaveData0_ServiceReceipt_allOf_Branch0_then_protectedOriginalReceiptRef protectedOriginalReceiptRef { get { var value = OptionalField("protectedOriginalReceiptRef"); return value == null ? null : new SaveData0_ServiceReceipt_allOf_Branch0_then_protectedOriginalReceiptRef(value, Lifetime); } }
    }

    /// <summary>
    /// Blob reference reached from the then part. It has the same four members as
    /// SaveData0_SavedService_originalBody and the anyOf branch-1 reference below.
    /// </summary>
    public sealed class SaveData0_ServiceReceipt_allOf_Branch0_then_protectedOriginalReceiptRef : FrozenSaveDto060
    {
        public SaveData0_ServiceReceipt_allOf_Branch0_then_protectedOriginalReceiptRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ServiceReceipt/allOf/0/then/properties/protectedOriginalReceiptRef", value, lifetime, false) { }
        public global::System.Guid blobId { get { return ContractDomains060.Uuid(Field("blobId").AsString()); } }
        public string formatRef { get { return Field("formatRef").AsString(); } }
        public string sha256 { get { return Field("sha256").AsString(); } }
        /// <summary>
        /// The count is read as a 32-bit int with full-range bounds, so int.MaxValue is the largest
        /// byte count this view can return.
        /// </summary>
        public int byteCount { get { return Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } }
    }

    /// <summary>
    /// Branch 1 of the anyOf on ServiceReceipt.protectedOriginalReceiptRef. Both receipt views
    /// return this type for their reference property, so changing it affects both.
    /// </summary>
    public sealed class SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ServiceReceipt/properties/protectedOriginalReceiptRef/anyOf/1", value, lifetime, false) { }
        public global::System.Guid blobId { get { return ContractDomains060.Uuid(Field("blobId").AsString()); } }
        public string formatRef { get { return Field("formatRef").AsString(); } }
        public string sha256 { get { return Field("sha256").AsString(); } }
        public int byteCount { get { return Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } }
    }

    /// <summary>
    /// Request stored inside a saved service. It has the same members as SaveData0_ServiceRequest,
    /// and it returns the ServiceRequest deadline and clock view types for its nested objects
    /// rather than types of its own.
    /// </summary>
    public sealed class SaveData0_SavedService_request : FrozenSaveDto060
    {
        public SaveData0_SavedService_request(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedService/properties/request", value, lifetime, false) { }
        public global::System.Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public string serviceKind { get { return Field("serviceKind").AsString(); } }
        public string initiatorKind { get { return Field("initiatorKind").AsString(); } }
        /// <summary>
        /// This getter combines null and the Uuid result into a Guid?. A missing value or a JSON
        /// null gives a Guid? with no value; any other value must convert through AsString and
        /// Uuid.
        /// </summary>
        public global::System.Guid? requesterParticipantId { get { var value = Field("requesterParticipantId"); return value == null || value.Kind == JsonKind060.Null ? null : ContractDomains060.Uuid(value.AsString()); } }
        /// <summary>
        /// The requester owner id has no null branch, unlike the recipient, target and item ids
        /// that follow it.
        /// </summary>
        public string requesterEquipmentOwnerId { get { return Field("requesterEquipmentOwnerId").AsString(); } }
        /// <summary>
        /// This getter and the two after it return C# null for a null field or JSON null, not an
        /// empty string, so callers have to check for null.
        /// </summary>
        public string recipientEquipmentOwnerId { get { var value = Field("recipientEquipmentOwnerId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string targetEntityId { get { var value = Field("targetEntityId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string offeredItemId { get { var value = Field("offeredItemId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        /// <summary>
        /// Unlike the optional strings above, these nested objects are wrapped with no null check,
        /// so whatever Field returns is passed straight to the constructor.
        /// </summary>
        public SaveData0_ServiceRequest_deadlineRemaining deadlineRemaining { get { return new SaveData0_ServiceRequest_deadlineRemaining(Field("deadlineRemaining"), Lifetime); } }
        public SaveData0_ServiceRequest_sourceClock sourceClock { get { return new SaveData0_ServiceRequest_sourceClock(Field("sourceClock"), Lifetime); } }
    }

    /// <summary>
    /// View of the ServiceRequest definition itself. Its members and nested types match the
    /// saved-service request view above one for one.
    /// </summary>
    public sealed class SaveData0_ServiceRequest : FrozenSaveDto060
    {
        public SaveData0_ServiceRequest(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ServiceRequest", value, lifetime, false) { }
        public global::System.Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public string serviceKind { get { return Field("serviceKind").AsString(); } }
        public string initiatorKind { get { return Field("initiatorKind").AsString(); } }
        public global::System.Guid? requesterParticipantId { get { var value = Field("requesterParticipantId"); return value == null || value.Kind == JsonKind060.Null ? null : ContractDomains060.Uuid(value.AsString()); } }
        public string requesterEquipmentOwnerId { get { return Field("requesterEquipmentOwnerId").AsString(); } }
        public string recipientEquipmentOwnerId { get { var value = Field("recipientEquipmentOwnerId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string targetEntityId { get { var value = Field("targetEntityId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string offeredItemId { get { var value = Field("offeredItemId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public SaveData0_ServiceRequest_deadlineRemaining deadlineRemaining { get { return new SaveData0_ServiceRequest_deadlineRemaining(Field("deadlineRemaining"), Lifetime); } }
        public SaveData0_ServiceRequest_sourceClock sourceClock { get { return new SaveData0_ServiceRequest_sourceClock(Field("sourceClock"), Lifetime); } }
    }

    /// <summary>
    /// Remaining-deadline object of a request. Its four members match SaveData0_SavedTimer and
    /// SaveData0_SavedService_deadlineRemaining.
    /// </summary>
    public sealed class SaveData0_ServiceRequest_deadlineRemaining : FrozenSaveDto060
    {
        public SaveData0_ServiceRequest_deadlineRemaining(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ServiceRequest/properties/deadlineRemaining", value, lifetime, false) { }
        public string timerId { get { return Field("timerId").AsString(); } }
        public string domain { get { return Field("domain").AsString(); } }
        /// <summary>
        /// Seconds are read as a float with bounds of float.MinValue to float.MaxValue, so no sign
        /// or size limit narrower than the type is asked for.
        /// </summary>
        public float remainingSeconds { get { return Field("remainingSeconds").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// The policy is returned as the stored string. This view does not check it against the
        /// SavedTimer if/then rule.
        /// </summary>
        public string elapsedOfflinePolicy { get { return Field("elapsedOfflinePolicy").AsString(); } }
    }

    /// <summary>
    /// View of the SavedTimer definition. It repeats the deadline view's members under its own
    /// schema location.
    /// </summary>
    public sealed class SaveData0_SavedTimer : FrozenSaveDto060
    {
        public SaveData0_SavedTimer(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTimer", value, lifetime, false) { }
        public string timerId { get { return Field("timerId").AsString(); } }
        public string domain { get { return Field("domain").AsString(); } }
        public float remainingSeconds { get { return Field("remainingSeconds").AsSingle(float.MinValue, float.MaxValue); } }
        public string elapsedOfflinePolicy { get { return Field("elapsedOfflinePolicy").AsString(); } }
    }

    /// <summary>
    /// If part of the first allOf entry of SavedTimer. It reads only domain.
    /// </summary>
    public sealed class SaveData0_SavedTimer_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData0_SavedTimer_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTimer/allOf/0/if", value, lifetime, false) { }
        public string domain { get { return Field("domain").AsString(); } }
    }

    /// <summary>
    /// Then part of the same entry. Its one member can be absent.
    /// </summary>
    public sealed class SaveData0_SavedTimer_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData0_SavedTimer_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTimer/allOf/0/then", value, lifetime, false) { }
        /// <summary>
        /// OptionalField returning null makes the property null. Otherwise the value is converted
        /// with AsString, with no JSON-null check before it.
        /// </summary>
        public string elapsedOfflinePolicy { get { var value = OptionalField("elapsedOfflinePolicy"); return value == null ? null : value.AsString(); } }
    }

    /// <summary>
    /// Clock snapshot attached to a request. It holds one 32-bit tick counter, four 64-bit unsigned
    /// counters, a step length and a pause flag.
    /// </summary>
    public sealed class SaveData0_ServiceRequest_sourceClock : FrozenSaveDto060
    {
        public SaveData0_ServiceRequest_sourceClock(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ServiceRequest/properties/sourceClock", value, lifetime, false) { }
        /// <summary>
        /// The bounds run from 0 to uint.MaxValue, which covers the whole unsigned 32-bit range.
        /// </summary>
        public uint tick { get { return Field("tick").AsUInt32(0, uint.MaxValue); } }
        /// <summary>
        /// The three revision getters that follow use the same pattern: AsUInt64Decimal bounded
        /// from 0UL to ulong.MaxValue, the full unsigned 64-bit range.
        /// </summary>
        public ulong tickEpoch { get { return Field("tickEpoch").AsUInt64Decimal(0UL, ulong.MaxValue); } }
        public ulong terrainRevision { get { return Field("terrainRevision").AsUInt64Decimal(0UL, ulong.MaxValue); } }
        public ulong originRevision { get { return Field("originRevision").AsUInt64Decimal(0UL, ulong.MaxValue); } }
        public ulong rosterRevision { get { return Field("rosterRevision").AsUInt64Decimal(0UL, ulong.MaxValue); } }
        /// <summary>
        /// The step length is read as a float with full-range bounds, so this view allows zero or
        /// negative values.
        /// </summary>
        public float stepSeconds { get { return Field("stepSeconds").AsSingle(float.MinValue, float.MaxValue); } }
        public bool paused { get { return Field("paused").AsBoolean(); } }
    }

    /// <summary>
    /// Blob reference for a saved service's original body. The receipt's originalBodySha256 is held
    /// as a separate string, and this view does not compare the two.
    /// </summary>
    public sealed class SaveData0_SavedService_originalBody : FrozenSaveDto060
    {
        public SaveData0_SavedService_originalBody(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedService/properties/originalBody", value, lifetime, false) { }
        public global::System.Guid blobId { get { return ContractDomains060.Uuid(Field("blobId").AsString()); } }
        public string formatRef { get { return Field("formatRef").AsString(); } }
        public string sha256 { get { return Field("sha256").AsString(); } }
        public int byteCount { get { return Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } }
    }

    /// <summary>
    /// Branch 1 of the anyOf on SavedService.receipt. It is a member-for-member copy of
    /// SaveData0_ServiceReceipt under a different schema location.
    /// </summary>
    public sealed class SaveData0_SavedService_receipt_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_SavedService_receipt_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedService/properties/receipt/anyOf/1", value, lifetime, false) { }
        public global::System.Guid receiptId { get { return ContractDomains060.Uuid(Field("receiptId").AsString()); } }
        public global::System.Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public string originalBodySha256 { get { return Field("originalBodySha256").AsString(); } }
        public string nativeSourceEquipmentOwnerId { get { return Field("nativeSourceEquipmentOwnerId").AsString(); } }
        public long sourceBoundaryId { get { return Field("sourceBoundaryId").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long stockBaseRevision { get { return Field("stockBaseRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long stockResultRevision { get { return Field("stockResultRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public IReadOnlyList<global::System.Guid> effectReceiptIds { get { return new SaveMappedList060<global::System.Guid>(Field("effectReceiptIds").Items, x => ContractDomains060.Uuid(x.AsString())); } }
        public IReadOnlyList<string> resultEntityIds { get { return new SaveMappedList060<string>(Field("resultEntityIds").Items, x => x.AsString()); } }
        public global::System.DateTime committedAt { get { return ContractDomains060.Utc7(Field("committedAt").AsString()); } }
        public string durabilityScope { get { return Field("durabilityScope").AsString(); } }
        /// <summary>
        /// The null rule matches the receipt view: a missing value or a JSON null gives null, and
        /// anything else is wrapped in the shared branch-1 reference type.
        /// </summary>
        public SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1 protectedOriginalReceiptRef { get { var value = Field("protectedOriginalReceiptRef"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1(value, Lifetime); } }
    }

    /// <summary>
    /// Branch 1 of the anyOf on SavedService.nativeStageRef. It mirrors SaveData0_NpcNativeStage,
    /// including the cell and travelTarget types it returns.
    /// </summary>
    public sealed class SaveData0_SavedService_nativeStageRef_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_SavedService_nativeStageRef_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedService/properties/nativeStageRef/anyOf/1", value, lifetime, false) { }
        public string reaction { get { return Field("reaction").AsString(); } }
        /// <summary>
        /// The aggressor is nullable through the usual null and JSON-null check, while reaction
        /// above has no null branch.
        /// </summary>
        public string aggressorId { get { var value = Field("aggressorId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        /// <summary>
        /// The six remaining-time getters that start here all read float values with full-range
        /// bounds.
        /// </summary>
        public float stateRemaining { get { return Field("stateRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextActionRemaining { get { return Field("nextActionRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextMischiefRemaining { get { return Field("nextMischiefRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float workRemaining { get { return Field("workRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextHopRemaining { get { return Field("nextHopRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextQuipRemaining { get { return Field("nextQuipRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// The six flags that start here are read with AsBoolean and have no null branch.
        /// </summary>
        public bool working { get { return Field("working").AsBoolean(); } }
        public bool building { get { return Field("building").AsBoolean(); } }
        public bool decoyWork { get { return Field("decoyWork").AsBoolean(); } }
        public bool escort { get { return Field("escort").AsBoolean(); } }
        public bool courier { get { return Field("courier").AsBoolean(); } }
        public bool attackCommitted { get { return Field("attackCommitted").AsBoolean(); } }
        /// <summary>
        /// Both nested positions are wrapped without a null check. The cell uses int coordinates,
        /// while the travel target uses float coordinates.
        /// </summary>
        public SaveData0_NpcNativeStage_cell cell { get { return new SaveData0_NpcNativeStage_cell(Field("cell"), Lifetime); } }
        public SaveData0_NpcNativeStage_travelTarget travelTarget { get { return new SaveData0_NpcNativeStage_travelTarget(Field("travelTarget"), Lifetime); } }
        /// <summary>
        /// The four work and cover strings that start here return null for a missing value or a
        /// JSON null.
        /// </summary>
        public string workTarget { get { var value = Field("workTarget"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string workEquipment { get { var value = Field("workEquipment"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string workHazard { get { var value = Field("workHazard"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string tacticalCover { get { var value = Field("tacticalCover"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public bool coverAttack { get { return Field("coverAttack").AsBoolean(); } }
        public float coverRemaining { get { return Field("coverRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public string pose { get { return Field("pose").AsString(); } }
        /// <summary>
        /// Each read builds a new mapped list whose elements are converted by
        /// ContractDomains060.Uuid, as in the receipt views.
        /// </summary>
        public IReadOnlyList<global::System.Guid> effectReceiptIds { get { return new SaveMappedList060<global::System.Guid>(Field("effectReceiptIds").Items, x => ContractDomains060.Uuid(x.AsString())); } }
    }

    /// <summary>
    /// View of the NpcNativeStage definition. Any member added here is not picked up by the
    /// nativeStageRef branch view, which declares its own copy of every member.
    /// </summary>
    public sealed class SaveData0_NpcNativeStage : FrozenSaveDto060
    {
        public SaveData0_NpcNativeStage(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcNativeStage", value, lifetime, false) { }
        public string reaction { get { return Field("reaction").AsString(); } }
        public string aggressorId { get { var value = Field("aggressorId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public float stateRemaining { get { return Field("stateRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextActionRemaining { get { return Field("nextActionRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextMischiefRemaining { get { return Field("nextMischiefRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float workRemaining { get { return Field("workRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextHopRemaining { get { return Field("nextHopRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float nextQuipRemaining { get { return Field("nextQuipRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public bool working { get { return Field("working").AsBoolean(); } }
        public bool building { get { return Field("building").AsBoolean(); } }
        public bool decoyWork { get { return Field("decoyWork").AsBoolean(); } }
        public bool escort { get { return Field("escort").AsBoolean(); } }
        public bool courier { get { return Field("courier").AsBoolean(); } }
        public bool attackCommitted { get { return Field("attackCommitted").AsBoolean(); } }
        public SaveData0_NpcNativeStage_cell cell { get { return new SaveData0_NpcNativeStage_cell(Field("cell"), Lifetime); } }
        public SaveData0_NpcNativeStage_travelTarget travelTarget { get { return new SaveData0_NpcNativeStage_travelTarget(Field("travelTarget"), Lifetime); } }
        public string workTarget { get { var value = Field("workTarget"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string workEquipment { get { var value = Field("workEquipment"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string workHazard { get { var value = Field("workHazard"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public string tacticalCover { get { var value = Field("tacticalCover"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        public bool coverAttack { get { return Field("coverAttack").AsBoolean(); } }
        public float coverRemaining { get { return Field("coverRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public string pose { get { return Field("pose").AsString(); } }
        public IReadOnlyList<global::System.Guid> effectReceiptIds { get { return new SaveMappedList060<global::System.Guid>(Field("effectReceiptIds").Items, x => ContractDomains060.Uuid(x.AsString())); } }
    }

    /// <summary>
    /// Grid cell of a stage, with full-range Int32 coordinates.
    /// </summary>
    public sealed class SaveData0_NpcNativeStage_cell : FrozenSaveDto060
    {
        public SaveData0_NpcNativeStage_cell(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcNativeStage/properties/cell", value, lifetime, false) { }
        public int x { get { return Field("x").AsInt32(int.MinValue, int.MaxValue); } }
        public int y { get { return Field("y").AsInt32(int.MinValue, int.MaxValue); } }
    }

    /// <summary>
    /// Travel target of a stage. Unlike the cell, its coordinates are floats, so the two positions
    /// are not interchangeable without a conversion.
    /// </summary>
    public sealed class SaveData0_NpcNativeStage_travelTarget : FrozenSaveDto060
    {
        public SaveData0_NpcNativeStage_travelTarget(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcNativeStage/properties/travelTarget", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// Deadline object of a saved service. It is a separate type from the request's deadline view
    /// even though the members are the same.
    /// </summary>
    public sealed class SaveData0_SavedService_deadlineRemaining : FrozenSaveDto060
    {
        public SaveData0_SavedService_deadlineRemaining(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedService/properties/deadlineRemaining", value, lifetime, false) { }
        public string timerId { get { return Field("timerId").AsString(); } }
        public string domain { get { return Field("domain").AsString(); } }
        public float remainingSeconds { get { return Field("remainingSeconds").AsSingle(float.MinValue, float.MaxValue); } }
        public string elapsedOfflinePolicy { get { return Field("elapsedOfflinePolicy").AsString(); } }
    }

    /// <summary>
    /// One entry of NpcWorkContinuation.queuedServices, the widest entry point in this code, from
    /// which the request, body, receipt, native stage and deadline views are reached.
    /// </summary>
    public sealed class SaveData0_NpcWorkContinuation_queuedServices_items : FrozenSaveDto060
    {
        public SaveData0_NpcWorkContinuation_queuedServices_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcWorkContinuation/properties/queuedServices/items", value, lifetime, false) { }
        /// <summary>
        /// The request and the original body are always wrapped, with no null check, and each
        /// shares this item's Lifetime.
        /// </summary>
        public SaveData0_SavedService_request request { get { return new SaveData0_SavedService_request(Field("request"), Lifetime); } }
        public SaveData0_SavedService_originalBody originalBody { get { return new SaveData0_SavedService_originalBody(Field("originalBody"), Lifetime); } }
        /// <summary>
        /// The phase is returned as a plain string, and prepareRemainingSeconds is a full-range
        /// float, so this view does not limit either one.
        /// </summary>
        public string phase { get { return Field("phase").AsString(); } }
        public float prepareRemainingSeconds { get { return Field("prepareRemainingSeconds").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// The receipt is optional: a missing value or a JSON null gives null, and anything else
        /// gives the branch-1 receipt view.
        /// </summary>
        public SaveData0_SavedService_receipt_anyOf_Branch1 receipt { get { var value = Field("receipt"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData0_SavedService_receipt_anyOf_Branch1(value, Lifetime); } }
        public string restorePolicy { get { return Field("restorePolicy").AsString(); } }
        /// <summary>
        /// The native stage reference follows the same null rule as the receipt and returns the
        /// branch-1 stage view.
        /// </summary>
        public SaveData0_SavedService_nativeStageRef_anyOf_Branch1 nativeStageRef { get { var value = Field("nativeStageRef"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData0_SavedService_nativeStageRef_anyOf_Branch1(value, Lifetime); } }
        /// <summary>
        /// This getter uses SaveData0_SavedService_deadlineRemaining, not the request's deadline
        /// type, although the two expose the same four members.
        /// </summary>
        public SaveData0_SavedService_deadlineRemaining deadlineRemaining { get { return new SaveData0_SavedService_deadlineRemaining(Field("deadlineRemaining"), Lifetime); } }
    }
}
