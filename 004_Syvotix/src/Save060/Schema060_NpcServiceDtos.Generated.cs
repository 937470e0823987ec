/*
 * Typed, read-only views over parsed JSON save data for an NPC service flow: commit requests,
 * original records, stock mutations, effects, wallet joins, receipts, effect markers and replies.
 * Each class passes a schema pointer, the JSON value and an optional lease to FrozenSaveDto060,
 * then exposes one getter per JSON property that reads through Field on each access. Nested
 * objects come back as new wrapper instances built from the child value and the parent's Lifetime,
 * so a tree of views shares the parent's lease. Optional properties return null when the field is
 * missing or holds JSON null, while required ones convert directly. Several classes expose
 * identical accessors and differ only in the pointer they hand to the base, such as a definition
 * and the property that embeds it.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060 {
/// <summary>
/// View of the original property inside a commit request. Its accessors match
/// SaveData6_NpcServiceOriginalRecord, but the base receives the pointer under
/// NpcServiceCommitRequest, so the pointer records where this value sits in the request rather than
/// in the standalone definition.
/// </summary>
public sealed class SaveData6_NpcServiceCommitRequest_original : FrozenSaveDto060 {
/// <summary>
/// The pointer string, the JSON value, the lease (null when the caller omits it) and false go
/// straight to the base; any edit to the pointer must keep it naming the schema path this class
/// models.
/// </summary>
public SaveData6_NpcServiceCommitRequest_original(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceCommitRequest/properties/original", value, lifetime, false) {}
/// <summary>
/// Parsed from the stored string through ContractDomains060.Uuid on every read; the getter keeps no
/// copy, so repeated reads repeat the conversion.
/// </summary>
public System.Guid recordId { get { return ContractDomains060.Uuid(Field("recordId").AsString()); } }
/// <summary>
/// Reuses the OriginalRecord body wrapper, so a commit request's original and a stored original
/// record share one body shape, and the new wrapper carries this object's Lifetime.
/// </summary>
public SaveData6_NpcServiceOriginalRecord_body body { get { return new SaveData6_NpcServiceOriginalRecord_body(Field("body"), Lifetime); } }
/// <summary>
/// Returned as stored text; this getter neither decodes the Base64 nor compares it with
/// exactBodySha256.
/// </summary>
public string exactBodyBase64 { get { return Field("exactBodyBase64").AsString(); } }
public string exactBodySha256 { get { return Field("exactBodySha256").AsString(); } }
}
/// <summary>
/// Stored original record with the same four accessors as the commit-request original, bound to the
/// NpcServiceOriginalRecord definition pointer instead.
/// </summary>
public sealed class SaveData6_NpcServiceOriginalRecord : FrozenSaveDto060 {
public SaveData6_NpcServiceOriginalRecord(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceOriginalRecord", value, lifetime, false) {}
public System.Guid recordId { get { return ContractDomains060.Uuid(Field("recordId").AsString()); } }
public SaveData6_NpcServiceOriginalRecord_body body { get { return new SaveData6_NpcServiceOriginalRecord_body(Field("body"), Lifetime); } }
public string exactBodyBase64 { get { return Field("exactBodyBase64").AsString(); } }
public string exactBodySha256 { get { return Field("exactBodySha256").AsString(); } }
}
/// <summary>
/// Body of an original record: the operation and requester identities, group, NPC, service role,
/// the stock revision the requester expects, boundary and target sub-objects, an optional incoming
/// item, a service source hash and two timestamps.
/// </summary>
public sealed class SaveData6_NpcServiceOriginalRecord_body : FrozenSaveDto060 {
public SaveData6_NpcServiceOriginalRecord_body(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceOriginalRecord/properties/body", value, lifetime, false) {}
public System.Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
public System.Guid requesterOwnerId { get { return ContractDomains060.Uuid(Field("requesterOwnerId").AsString()); } }
/// <summary>
/// requesterActorId and requesterEquipmentUserId are plain strings, unlike requesterOwnerId, which
/// goes through Uuid parsing.
/// </summary>
public string requesterActorId { get { return Field("requesterActorId").AsString(); } }
public string requesterEquipmentUserId { get { return Field("requesterEquipmentUserId").AsString(); } }
public System.Guid groupId { get { return ContractDomains060.Uuid(Field("groupId").AsString()); } }
/// <summary>
/// npc, boundary and target reuse wrapper types defined under NpcServiceRequest, so this body
/// shares their shapes; each read builds a new wrapper with this object's Lifetime.
/// </summary>
public SaveData6_NpcServiceRequest_npc npc { get { return new SaveData6_NpcServiceRequest_npc(Field("npc"), Lifetime); } }
public string serviceRole { get { return Field("serviceRole").AsString(); } }
/// <summary>
/// Read with AsInt64Decimal bounded by the full long range, so this getter adds no limit narrower
/// than the type itself.
/// </summary>
public long expectedStockRevision { get { return Field("expectedStockRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
public SaveData6_NpcServiceRequest_boundary boundary { get { return new SaveData6_NpcServiceRequest_boundary(Field("boundary"), Lifetime); } }
public SaveData6_NpcServiceRequest_target target { get { return new SaveData6_NpcServiceRequest_target(Field("target"), Lifetime); } }
/// <summary>
/// Optional: returns null when Field yields null or a value whose Kind is JsonKind060.Null,
/// otherwise the string. For example {"incomingItemId": null} gives null and {"incomingItemId":
/// "abc"} gives "abc".
/// </summary>
public string incomingItemId { get { JsonValue060 value = Field("incomingItemId"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
/// <summary>
/// Nullable on its own; nothing here requires it to be present exactly when incomingItemId is.
/// </summary>
public string incomingItemStateSha256 { get { JsonValue060 value = Field("incomingItemStateSha256"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
public string serviceSourceSha256 { get { return Field("serviceSourceSha256").AsString(); } }
/// <summary>
/// Converted from the stored string through ContractDomains060.Utc7 on each read.
/// </summary>
public DateTime requestedAt { get { return ContractDomains060.Utc7(Field("requestedAt").AsString()); } }
/// <summary>
/// Parsed the same way as requestedAt; this getter does not check that the deadline falls after the
/// request time.
/// </summary>
public DateTime deadlineAt { get { return ContractDomains060.Utc7(Field("deadlineAt").AsString()); } }
}
/// <summary>
/// View of the prepared mutation in a commit request. Its accessors match
/// SaveData6_NpcStockMutation and the receipt's mutation, but it passes the preparedMutation
/// pointer to the base.
/// </summary>
public sealed class SaveData6_NpcServiceCommitRequest_preparedMutation : FrozenSaveDto060 {
public SaveData6_NpcServiceCommitRequest_preparedMutation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceCommitRequest/properties/preparedMutation", value, lifetime, false) {}
/// <summary>
/// The @ prefix lets the property carry the JSON name base, which is a C# keyword. base and result
/// share the same stock-head fields through two wrapper types with different pointers.
/// </summary>
public SaveData6_NpcStockMutation_base @base { get { return new SaveData6_NpcStockMutation_base(Field("base"), Lifetime); } }
public SaveData6_NpcStockMutation_result result { get { return new SaveData6_NpcStockMutation_result(Field("result"), Lifetime); } }
/// <summary>
/// Optional item id, null when absent or JSON null, independent of whether effectRecords is empty.
/// </summary>
public string consumedIncomingItemId { get { JsonValue060 value = Field("consumedIncomingItemId"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
/// <summary>
/// Each read builds a new SaveMappedList060 over the array's Items and maps every element into an
/// effect record wrapper carrying this object's Lifetime. The field is treated as required: Items
/// is taken directly from Field without the null check the optional fields use.
/// </summary>
public IReadOnlyList<SaveData6_NpcStockMutation_effectRecords_items> effectRecords { get { return new SaveMappedList060<SaveData6_NpcStockMutation_effectRecords_items>(Field("effectRecords").Items, x => new SaveData6_NpcStockMutation_effectRecords_items(x, Lifetime)); } }
/// <summary>
/// Nullable: the first anyOf branch wrapper is returned only when the value is present and not JSON
/// null, otherwise null.
/// </summary>
public SaveData6_NpcStockMutation_walletActionJoin_anyOf_Branch0 walletActionJoin { get { JsonValue060 value = Field("walletActionJoin"); return value != null && value.Kind != JsonKind060.Null ? new SaveData6_NpcStockMutation_walletActionJoin_anyOf_Branch0(value, Lifetime) : null; } }
}
/// <summary>
/// Stock mutation definition: the stock state before and after, an optional consumed incoming item,
/// the effect records and an optional wallet action join.
/// </summary>
public sealed class SaveData6_NpcStockMutation : FrozenSaveDto060 {
public SaveData6_NpcStockMutation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcStockMutation", value, lifetime, false) {}
public SaveData6_NpcStockMutation_base @base { get { return new SaveData6_NpcStockMutation_base(Field("base"), Lifetime); } }
public SaveData6_NpcStockMutation_result result { get { return new SaveData6_NpcStockMutation_result(Field("result"), Lifetime); } }
public string consumedIncomingItemId { get { JsonValue060 value = Field("consumedIncomingItemId"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
public IReadOnlyList<SaveData6_NpcStockMutation_effectRecords_items> effectRecords { get { return new SaveMappedList060<SaveData6_NpcStockMutation_effectRecords_items>(Field("effectRecords").Items, x => new SaveData6_NpcStockMutation_effectRecords_items(x, Lifetime)); } }
public SaveData6_NpcStockMutation_walletActionJoin_anyOf_Branch0 walletActionJoin { get { JsonValue060 value = Field("walletActionJoin"); return value != null && value.Kind != JsonKind060.Null ? new SaveData6_NpcStockMutation_walletActionJoin_anyOf_Branch0(value, Lifetime) : null; } }
}
/// <summary>
/// Stock state before a mutation; SaveData6_NpcStockMutation_result holds the same fields under its
/// own pointer.
/// </summary>
public sealed class SaveData6_NpcStockMutation_base : FrozenSaveDto060 {
public SaveData6_NpcStockMutation_base(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcStockMutation/properties/base", value, lifetime, false) {}
/// <summary>
/// identity comes back as the NpcStockHead identity wrapper, so base and result identities can be
/// compared field by field.
/// </summary>
public SaveData6_NpcStockHead_identity identity { get { return new SaveData6_NpcStockHead_identity(Field("identity"), Lifetime); } }
/// <summary>
/// Full-range long read; no relation to the result revision is checked here.
/// </summary>
public long revision { get { return Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
/// <summary>
/// Counts are read with AsInt32 bounded by int.MinValue and int.MaxValue, so the bounds allow
/// negative values such as -5 as well as positive ones.
/// </summary>
public int supplies { get { return Field("supplies").AsInt32(int.MinValue, int.MaxValue); } }
public int tools { get { return Field("tools").AsInt32(int.MinValue, int.MaxValue); } }
public int mischief { get { return Field("mischief").AsInt32(int.MinValue, int.MaxValue); } }
public int nativeSequence { get { return Field("nativeSequence").AsInt32(int.MinValue, int.MaxValue); } }
/// <summary>
/// Each element is converted with AsString as the mapped list supplies it; the list is rebuilt on
/// every read.
/// </summary>
public IReadOnlyList<string> tradedItemIds { get { return new SaveMappedList060<string>(Field("tradedItemIds").Items, x => x.AsString()); } }
/// <summary>
/// Nullable Guid: JSON null or a missing field gives (Guid?)null, and a string goes through
/// ContractDomains060.Uuid.
/// </summary>
public System.Guid? lastReceiptId { get { JsonValue060 value = Field("lastReceiptId"); return value != null && value.Kind != JsonKind060.Null ? ContractDomains060.Uuid(value.AsString()) : (System.Guid?)null; } }
/// <summary>
/// Full-range long read, like revision.
/// </summary>
public long consumedWatermark { get { return Field("consumedWatermark").AsInt64Decimal(long.MinValue, long.MaxValue); } }
}
/// <summary>
/// Stock state after a mutation, with the same accessors as the base state but the result pointer.
/// </summary>
public sealed class SaveData6_NpcStockMutation_result : FrozenSaveDto060 {
public SaveData6_NpcStockMutation_result(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcStockMutation/properties/result", value, lifetime, false) {}
public SaveData6_NpcStockHead_identity identity { get { return new SaveData6_NpcStockHead_identity(Field("identity"), Lifetime); } }
public long revision { get { return Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
public int supplies { get { return Field("supplies").AsInt32(int.MinValue, int.MaxValue); } }
public int tools { get { return Field("tools").AsInt32(int.MinValue, int.MaxValue); } }
public int mischief { get { return Field("mischief").AsInt32(int.MinValue, int.MaxValue); } }
public int nativeSequence { get { return Field("nativeSequence").AsInt32(int.MinValue, int.MaxValue); } }
/// <summary>
/// Mapped the same way as the base list; the two lists are not compared here.
/// </summary>
public IReadOnlyList<string> tradedItemIds { get { return new SaveMappedList060<string>(Field("tradedItemIds").Items, x => x.AsString()); } }
/// <summary>
/// Null when absent or JSON null, otherwise parsed as a Guid.
/// </summary>
public System.Guid? lastReceiptId { get { JsonValue060 value = Field("lastReceiptId"); return value != null && value.Kind != JsonKind060.Null ? ContractDomains060.Uuid(value.AsString()) : (System.Guid?)null; } }
public long consumedWatermark { get { return Field("consumedWatermark").AsInt64Decimal(long.MinValue, long.MaxValue); } }
}
/// <summary>
/// One element of the effectRecords array, with the same accessors as SaveData6_NpcEffect but the
/// items pointer.
/// </summary>
public sealed class SaveData6_NpcStockMutation_effectRecords_items : FrozenSaveDto060 {
public SaveData6_NpcStockMutation_effectRecords_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcStockMutation/properties/effectRecords/items", value, lifetime, false) {}
public System.Guid effectId { get { return ContractDomains060.Uuid(Field("effectId").AsString()); } }
public string kind { get { return Field("kind").AsString(); } }
/// <summary>
/// Wrapped in the NpcEffect target type, so effect records and standalone effects share one target
/// shape.
/// </summary>
public SaveData6_NpcEffect_target target { get { return new SaveData6_NpcEffect_target(Field("target"), Lifetime); } }
/// <summary>
/// outputItemId and outputItemSourceSha256 are each nullable on their own.
/// </summary>
public string outputItemId { get { JsonValue060 value = Field("outputItemId"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
public string outputItemSourceSha256 { get { JsonValue060 value = Field("outputItemSourceSha256"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
public string effectBodySha256 { get { return Field("effectBodySha256").AsString(); } }
/// <summary>
/// Full-range int read with no check against other sequence fields.
/// </summary>
public int nativeEffectSequence { get { return Field("nativeEffectSequence").AsInt32(int.MinValue, int.MaxValue); } }
/// <summary>
/// Read with AsBoolean and no null fallback, unlike the optional fields.
/// </summary>
public bool nativeApplied { get { return Field("nativeApplied").AsBoolean(); } }
}
/// <summary>
/// Standalone effect definition sharing its accessors with the effectRecords element type.
/// </summary>
public sealed class SaveData6_NpcEffect : FrozenSaveDto060 {
public SaveData6_NpcEffect(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcEffect", value, lifetime, false) {}
public System.Guid effectId { get { return ContractDomains060.Uuid(Field("effectId").AsString()); } }
public string kind { get { return Field("kind").AsString(); } }
public SaveData6_NpcEffect_target target { get { return new SaveData6_NpcEffect_target(Field("target"), Lifetime); } }
public string outputItemId { get { JsonValue060 value = Field("outputItemId"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
public string outputItemSourceSha256 { get { JsonValue060 value = Field("outputItemSourceSha256"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
public string effectBodySha256 { get { return Field("effectBodySha256").AsString(); } }
public int nativeEffectSequence { get { return Field("nativeEffectSequence").AsInt32(int.MinValue, int.MaxValue); } }
public bool nativeApplied { get { return Field("nativeApplied").AsBoolean(); } }
}
/// <summary>
/// Effect target: kind is required, and every other field returns null when absent or JSON null.
/// </summary>
public sealed class SaveData6_NpcEffect_target : FrozenSaveDto060 {
public SaveData6_NpcEffect_target(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcEffect/properties/target", value, lifetime, false) {}
public string kind { get { return Field("kind").AsString(); } }
public string targetId { get { JsonValue060 value = Field("targetId"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
public string targetEquipmentOwner { get { JsonValue060 value = Field("targetEquipmentOwner"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
/// <summary>
/// Returns int?, so a missing or null coordinate comes back as null rather than 0; {"cellX": 3}
/// gives 3.
/// </summary>
public int? cellX { get { JsonValue060 value = Field("cellX"); return value != null && value.Kind != JsonKind060.Null ? value.AsInt32(int.MinValue, int.MaxValue) : (int?)null; } }
public int? cellY { get { JsonValue060 value = Field("cellY"); return value != null && value.Kind != JsonKind060.Null ? value.AsInt32(int.MinValue, int.MaxValue) : (int?)null; } }
public string targetSourceSha256 { get { JsonValue060 value = Field("targetSourceSha256"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
/// <summary>
/// Null when absent or JSON null, otherwise the string parsed through ContractDomains060.Uuid.
/// </summary>
public System.Guid? recipientOwnerId { get { JsonValue060 value = Field("recipientOwnerId"); return value != null && value.Kind != JsonKind060.Null ? ContractDomains060.Uuid(value.AsString()) : (System.Guid?)null; } }
}
/// <summary>
/// First alternative of the walletActionJoin anyOf, as the pointer ending anyOf/0 shows; its fields
/// match SaveData6_WalletActionJoin.
/// </summary>
public sealed class SaveData6_NpcStockMutation_walletActionJoin_anyOf_Branch0 : FrozenSaveDto060 {
public SaveData6_NpcStockMutation_walletActionJoin_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcStockMutation/properties/walletActionJoin/anyOf/0", value, lifetime, false) {}
/// <summary>
/// actionKind is returned as raw text with no mapping to a fixed set of values.
/// </summary>
public string actionKind { get { return Field("actionKind").AsString(); } }
public System.Guid originalOperationId { get { return ContractDomains060.Uuid(Field("originalOperationId").AsString()); } }
public string originalTupleSha256 { get { return Field("originalTupleSha256").AsString(); } }
/// <summary>
/// Parsed as a Guid, while the payload hash beside it stays a string.
/// </summary>
public System.Guid signedReceiptPublicationId { get { return ContractDomains060.Uuid(Field("signedReceiptPublicationId").AsString()); } }
public string signedReceiptPayloadSha256 { get { return Field("signedReceiptPayloadSha256").AsString(); } }
}
/// <summary>
/// WalletActionJoin definition, the same five accessors as the anyOf branch under its own pointer.
/// </summary>
public sealed class SaveData6_WalletActionJoin : FrozenSaveDto060 {
public SaveData6_WalletActionJoin(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/WalletActionJoin", value, lifetime, false) {}
public string actionKind { get { return Field("actionKind").AsString(); } }
public System.Guid originalOperationId { get { return ContractDomains060.Uuid(Field("originalOperationId").AsString()); } }
public string originalTupleSha256 { get { return Field("originalTupleSha256").AsString(); } }
public System.Guid signedReceiptPublicationId { get { return ContractDomains060.Uuid(Field("signedReceiptPublicationId").AsString()); } }
public string signedReceiptPayloadSha256 { get { return Field("signedReceiptPayloadSha256").AsString(); } }
}
/// <summary>
/// Receipt under the doc0 document. Its fields match SaveData6_NpcServiceReceipt, and its nested
/// mutation uses the doc6 wrapper type.
/// </summary>
public sealed class SaveData0_AccountNpcServiceReceipt : FrozenSaveDto060 {
public SaveData0_AccountNpcServiceReceipt(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountNpcServiceReceipt", value, lifetime, false) {}
public System.Guid receiptId { get { return ContractDomains060.Uuid(Field("receiptId").AsString()); } }
public System.Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
public System.Guid ownerId { get { return ContractDomains060.Uuid(Field("ownerId").AsString()); } }
public System.Guid npcStateId { get { return ContractDomains060.Uuid(Field("npcStateId").AsString()); } }
public string originalBodySha256 { get { return Field("originalBodySha256").AsString(); } }
public string serviceRole { get { return Field("serviceRole").AsString(); } }
/// <summary>
/// baseStockRevision and resultStockRevision are both full-range long reads; nothing here checks
/// how one relates to the other.
/// </summary>
public long baseStockRevision { get { return Field("baseStockRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
public long resultStockRevision { get { return Field("resultStockRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
/// <summary>
/// Each read returns a new mutation wrapper carrying this receipt's Lifetime.
/// </summary>
public SaveData6_NpcServiceReceipt_mutation mutation { get { return new SaveData6_NpcServiceReceipt_mutation(Field("mutation"), Lifetime); } }
/// <summary>
/// Converted through ContractDomains060.Utc7 from the stored string.
/// </summary>
public DateTime recordedAt { get { return ContractDomains060.Utc7(Field("recordedAt").AsString()); } }
}
/// <summary>
/// Receipt under doc6 with the same accessors as the doc0 account receipt.
/// </summary>
public sealed class SaveData6_NpcServiceReceipt : FrozenSaveDto060 {
public SaveData6_NpcServiceReceipt(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceReceipt", value, lifetime, false) {}
public System.Guid receiptId { get { return ContractDomains060.Uuid(Field("receiptId").AsString()); } }
public System.Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
public System.Guid ownerId { get { return ContractDomains060.Uuid(Field("ownerId").AsString()); } }
public System.Guid npcStateId { get { return ContractDomains060.Uuid(Field("npcStateId").AsString()); } }
public string originalBodySha256 { get { return Field("originalBodySha256").AsString(); } }
public string serviceRole { get { return Field("serviceRole").AsString(); } }
public long baseStockRevision { get { return Field("baseStockRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
public long resultStockRevision { get { return Field("resultStockRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
/// <summary>
/// Mutation view built with this object's Lifetime on each read.
/// </summary>
public SaveData6_NpcServiceReceipt_mutation mutation { get { return new SaveData6_NpcServiceReceipt_mutation(Field("mutation"), Lifetime); } }
public DateTime recordedAt { get { return ContractDomains060.Utc7(Field("recordedAt").AsString()); } }
}
/// <summary>
/// Mutation embedded in a receipt, with the same accessors as SaveData6_NpcStockMutation under the
/// receipt's mutation pointer.
/// </summary>
public sealed class SaveData6_NpcServiceReceipt_mutation : FrozenSaveDto060 {
public SaveData6_NpcServiceReceipt_mutation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceReceipt/properties/mutation", value, lifetime, false) {}
public SaveData6_NpcStockMutation_base @base { get { return new SaveData6_NpcStockMutation_base(Field("base"), Lifetime); } }
public SaveData6_NpcStockMutation_result result { get { return new SaveData6_NpcStockMutation_result(Field("result"), Lifetime); } }
public string consumedIncomingItemId { get { JsonValue060 value = Field("consumedIncomingItemId"); return value != null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
/// <summary>
/// Rebuilt on each read, mapping every array element into an effect record wrapper.
/// </summary>
public IReadOnlyList<SaveData6_NpcStockMutation_effectRecords_items> effectRecords { get { return new SaveMappedList060<SaveData6_NpcStockMutation_effectRecords_items>(Field("effectRecords").Items, x => new SaveData6_NpcStockMutation_effectRecords_items(x, Lifetime)); } }
/// <summary>
/// Null when absent or JSON null, otherwise the first anyOf branch wrapper.
/// </summary>
public SaveData6_NpcStockMutation_walletActionJoin_anyOf_Branch0 walletActionJoin { get { JsonValue060 value = Field("walletActionJoin"); return value != null && value.Kind != JsonKind060.Null ? new SaveData6_NpcStockMutation_walletActionJoin_anyOf_Branch0(value, Lifetime) : null; } }
}
/// <summary>
/// Effect marker under doc0, linking an effect to its receipt, NPC state, operation, consumer
/// incarnation and native binding.
/// </summary>
public sealed class SaveData0_AccountNpcEffectMarker : FrozenSaveDto060 {
public SaveData0_AccountNpcEffectMarker(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountNpcEffectMarker", value, lifetime, false) {}
public System.Guid effectId { get { return ContractDomains060.Uuid(Field("effectId").AsString()); } }
public System.Guid receiptId { get { return ContractDomains060.Uuid(Field("receiptId").AsString()); } }
public System.Guid npcStateId { get { return ContractDomains060.Uuid(Field("npcStateId").AsString()); } }
public System.Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
public string effectBodySha256 { get { return Field("effectBodySha256").AsString(); } }
public System.Guid consumerIncarnationId { get { return ContractDomains060.Uuid(Field("consumerIncarnationId").AsString()); } }
public System.Guid nativeBindingId { get { return ContractDomains060.Uuid(Field("nativeBindingId").AsString()); } }
/// <summary>
/// state is returned as raw text; no enumeration or validation happens in this getter.
/// </summary>
public string state { get { return Field("state").AsString(); } }
public DateTime recordedAt { get { return ContractDomains060.Utc7(Field("recordedAt").AsString()); } }
}
/// <summary>
/// doc6 counterpart of the account effect marker, with identical accessors.
/// </summary>
public sealed class SaveData6_NpcEffectMarker : FrozenSaveDto060 {
public SaveData6_NpcEffectMarker(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcEffectMarker", value, lifetime, false) {}
public System.Guid effectId { get { return ContractDomains060.Uuid(Field("effectId").AsString()); } }
public System.Guid receiptId { get { return ContractDomains060.Uuid(Field("receiptId").AsString()); } }
public System.Guid npcStateId { get { return ContractDomains060.Uuid(Field("npcStateId").AsString()); } }
public System.Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
public string effectBodySha256 { get { return Field("effectBodySha256").AsString(); } }
public System.Guid consumerIncarnationId { get { return ContractDomains060.Uuid(Field("consumerIncarnationId").AsString()); } }
public System.Guid nativeBindingId { get { return ContractDomains060.Uuid(Field("nativeBindingId").AsString()); } }
public string state { get { return Field("state").AsString(); } }
public DateTime recordedAt { get { return ContractDomains060.Utc7(Field("recordedAt").AsString()); } }
}
/// <summary>
/// Reply under doc0: outcome and deliveryMarkers are read as required, while originalReceipt,
/// observedStockRevision, error and signedReceiptDelivery each return null when absent or JSON
/// null.
/// </summary>
public sealed class SaveData0_AccountNpcServiceReply : FrozenSaveDto060 {
public SaveData0_AccountNpcServiceReply(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountNpcServiceReply", value, lifetime, false) {}
public string outcome { get { return Field("outcome").AsString(); } }
public SaveData6_NpcServiceReply_originalReceipt_anyOf_Branch0 originalReceipt { get { JsonValue060 value = Field("originalReceipt"); return value != null && value.Kind != JsonKind060.Null ? new SaveData6_NpcServiceReply_originalReceipt_anyOf_Branch0(value, Lifetime) : null; } }
/// <summary>
/// Rebuilt on each read; each element is wrapped in a delivery marker view carrying this reply's
/// Lifetime.
/// </summary>
public IReadOnlyList<SaveData6_NpcServiceReply_deliveryMarkers_items> deliveryMarkers { get { return new SaveMappedList060<SaveData6_NpcServiceReply_deliveryMarkers_items>(Field("deliveryMarkers").Items, x => new SaveData6_NpcServiceReply_deliveryMarkers_items(x, Lifetime)); } }
/// <summary>
/// Returns long?: {"observedStockRevision": null} gives null, and {"observedStockRevision": "7"} or
/// 7 goes through AsInt64Decimal with the full long range.
/// </summary>
public long? observedStockRevision { get { JsonValue060 value = Field("observedStockRevision"); return value != null && value.Kind != JsonKind060.Null ? value.AsInt64Decimal(long.MinValue, long.MaxValue) : (long?)null; } }
/// <summary>
/// Null unless an error value is present and not JSON null, in which case the first anyOf branch
/// wrapper is returned.
/// </summary>
public SaveData6_NpcServiceReply_error_anyOf_Branch0 error { get { JsonValue060 value = Field("error"); return value != null && value.Kind != JsonKind060.Null ? new SaveData6_NpcServiceReply_error_anyOf_Branch0(value, Lifetime) : null; } }
/// <summary>
/// Follows the same nullable pattern as error and originalReceipt.
/// </summary>
public SaveData6_NpcServiceReply_signedReceiptDelivery_anyOf_Branch0 signedReceiptDelivery { get { JsonValue060 value = Field("signedReceiptDelivery"); return value != null && value.Kind != JsonKind060.Null ? new SaveData6_NpcServiceReply_signedReceiptDelivery_anyOf_Branch0(value, Lifetime) : null; } }
}
}
