/*
 * Typed, read-only views over parsed JSON save-protocol objects: group save commits, part
 * durability receipts, save receipts and replies, common errors, and restore prepare requests and
 * results. Each class hands the FrozenSaveDto060 base a schema pointer such as
 * doc6#/$defs/GroupSaveReply, the JSON value and an optional lease. Field-based getters look up a
 * named field and convert it on every access rather than caching it. Nested objects and list
 * elements become new views that receive the parent's Lifetime, so one lease travels down the
 * whole tree. Several doc0 and doc6 classes have identical members and differ only in their
 * pointer.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Save060 {
    /// <summary>
    /// View of the manifest object embedded in a group save commit request; its boundary and list
    /// element types come from the GroupManifest definitions, not from the commit request.
    /// </summary>
    public sealed class SaveData6_GroupSaveCommitRequest_manifest:FrozenSaveDto060 {
        /// <summary>
        /// The pointer names the schema node this view stands for; lifetime is optional and goes to
        /// the base, and the getters below pass Lifetime to each nested view and object list
        /// element they build.
        /// </summary>
        public SaveData6_GroupSaveCommitRequest_manifest(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/GroupSaveCommitRequest/properties/manifest",value,lifetime) {}
        /// <summary>
        /// Identifier fields arrive as JSON strings and go through ContractDomains060.Uuid to
        /// become a Guid; groupId, ownerId and operationId follow the same steps.
        /// </summary>
        public System.Guid manifestId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        public System.Guid groupId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("groupId").AsString()); } }
        public System.Guid ownerId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("ownerId").AsString()); } }
        public System.Guid operationId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        /// <summary>
        /// Hash fields stay as the raw string from AsString; this view applies no format check of
        /// its own.
        /// </summary>
        public string originalRequestSha256 { get { return Field("originalRequestSha256").AsString(); } }
        /// <summary>
        /// Both revisions pass the full Int64 range as bounds, so the bounds add no limit beyond
        /// the type; the expected and result revisions are read separately and nothing here relates
        /// one to the other.
        /// </summary>
        public long expectedGroupRevision { get { return Field("expectedGroupRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public long resultGroupRevision { get { return Field("resultGroupRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public string gameKind { get { return Field("gameKind").AsString(); } }
        /// <summary>
        /// lifeMode is the only optional scalar in this class: a null from Field or a value whose
        /// Kind is Null both give a null string without calling AsString, so {"lifeMode":null}
        /// reads as null.
        /// </summary>
        public string lifeMode { get { var q=Field("lifeMode"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? q.AsString() : null; } }
        /// <summary>
        /// slot uses the whole Int32 range as bounds, so only the type's own limits apply.
        /// </summary>
        public int slot { get { return Field("slot").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        /// <summary>
        /// A new boundary view is built over the same field and the same Lifetime each time this
        /// property is read.
        /// </summary>
        public SaveData6_GroupManifest_boundary boundary { get { return new SaveData6_GroupManifest_boundary(Field("boundary"),Lifetime); } }
        /// <summary>
        /// The list wraps the field's Items in a SaveMappedList060 whose lambda turns each JSON
        /// element into an item view carrying this object's Lifetime; a new wrapper is made on each
        /// get.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupManifest_participants_items> participants { get { return new SaveMappedList060<SaveData6_GroupManifest_participants_items>(Field("participants").Items,p=>new SaveData6_GroupManifest_participants_items(p,Lifetime)); } }
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupManifest_parts_items> parts { get { return new SaveMappedList060<SaveData6_GroupManifest_parts_items>(Field("parts").Items,p=>new SaveData6_GroupManifest_parts_items(p,Lifetime)); } }
        /// <summary>
        /// String elements are mapped with AsString alone, so unlike the object lists this lambda
        /// captures no Lifetime.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> mandatoryPartKinds { get { return new SaveMappedList060<string>(Field("mandatoryPartKinds").Items,p=>p.AsString()); } }
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupManifest_npcDurableHeads_items> npcDurableHeads { get { return new SaveMappedList060<SaveData6_GroupManifest_npcDurableHeads_items>(Field("npcDurableHeads").Items,p=>new SaveData6_GroupManifest_npcDurableHeads_items(p,Lifetime)); } }
        /// <summary>
        /// Timestamps are strings converted to a DateTime by ContractDomains060.Utc7.
        /// </summary>
        public System.DateTime createdAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("createdAt").AsString()); } }
        /// <summary>
        /// totalDecodedBytes is a plain Int32 read with full-range bounds.
        /// </summary>
        public int totalDecodedBytes { get { return Field("totalDecodedBytes").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        public string requiredPartsSha256 { get { return Field("requiredPartsSha256").AsString(); } }
    }
    /// <summary>
    /// One element of the commit request's partDurabilityReceipts array; it has the same six
    /// members as SaveData6_PartDurabilityReceipt, but its pointer is the array-items node and the
    /// two C# types are distinct.
    /// </summary>
    public sealed class SaveData6_GroupSaveCommitRequest_partDurabilityReceipts_items:FrozenSaveDto060 {
        public SaveData6_GroupSaveCommitRequest_partDurabilityReceipts_items(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/GroupSaveCommitRequest/properties/partDurabilityReceipts/items",value,lifetime) {}
        public System.Guid blobId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString()); } }
        public string blobSha256 { get { return Field("blobSha256").AsString(); } }
        /// <summary>
        /// byteLength is read as an Int32 and storageOutcome below is kept as the raw string, with
        /// no enumeration of allowed outcomes in this view.
        /// </summary>
        public int byteLength { get { return Field("byteLength").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        public string storageOutcome { get { return Field("storageOutcome").AsString(); } }
        public System.Guid durabilityReceiptId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("durabilityReceiptId").AsString()); } }
        public System.DateTime recordedAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("recordedAt").AsString()); } }
    }
    /// <summary>
    /// Standalone PartDurabilityReceipt definition; members and conversions match the commit
    /// request's receipt items one for one.
    /// </summary>
    public sealed class SaveData6_PartDurabilityReceipt:FrozenSaveDto060 {
        public SaveData6_PartDurabilityReceipt(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/PartDurabilityReceipt",value,lifetime) {}
        public System.Guid blobId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString()); } }
        public string blobSha256 { get { return Field("blobSha256").AsString(); } }
        public int byteLength { get { return Field("byteLength").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        public string storageOutcome { get { return Field("storageOutcome").AsString(); } }
        public System.Guid durabilityReceiptId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("durabilityReceiptId").AsString()); } }
        public System.DateTime recordedAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("recordedAt").AsString()); } }
    }
    /// <summary>
    /// Account-level doc0 receipt with the same ten members as SaveData6_GroupSaveReceipt and the
    /// reply's originalReceipt branch; only the schema pointer passed to the base differs.
    /// </summary>
    public sealed class SaveData0_AccountGroupSaveReceipt:FrozenSaveDto060 {
        public SaveData0_AccountGroupSaveReceipt(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/AccountGroupSaveReceipt",value,lifetime) {}
        public System.Guid receiptId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("receiptId").AsString()); } }
        public System.Guid ownerId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("ownerId").AsString()); } }
        public System.Guid groupId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("groupId").AsString()); } }
        public System.Guid operationId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public string originalRequestSha256 { get { return Field("originalRequestSha256").AsString(); } }
        public System.Guid manifestId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        /// <summary>
        /// manifestSha256 is carried beside manifestId as a raw string; this view does not relate
        /// the two.
        /// </summary>
        public string manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        /// <summary>
        /// baseRevision and resultRevision each use full Int64 bounds and are read independently;
        /// no ordering between them is checked here.
        /// </summary>
        public long baseRevision { get { return Field("baseRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public long resultRevision { get { return Field("resultRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public System.DateTime recordedAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("recordedAt").AsString()); } }
    }
    /// <summary>
    /// doc6 group save receipt, member for member the same as the doc0 account receipt above.
    /// </summary>
    public sealed class SaveData6_GroupSaveReceipt:FrozenSaveDto060 {
        public SaveData6_GroupSaveReceipt(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/GroupSaveReceipt",value,lifetime) {}
        public System.Guid receiptId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("receiptId").AsString()); } }
        public System.Guid ownerId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("ownerId").AsString()); } }
        public System.Guid groupId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("groupId").AsString()); } }
        public System.Guid operationId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public string originalRequestSha256 { get { return Field("originalRequestSha256").AsString(); } }
        public System.Guid manifestId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        public string manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        public long baseRevision { get { return Field("baseRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public long resultRevision { get { return Field("resultRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public System.DateTime recordedAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("recordedAt").AsString()); } }
    }
    /// <summary>
    /// doc0 reply whose originalReceipt and error getters build the doc6 GroupSaveReply branch
    /// views, so those nested views carry doc6 pointers even when reached from this doc0 object.
    /// </summary>
    public sealed class SaveData0_AccountGroupSaveReply:FrozenSaveDto060 {
        public SaveData0_AccountGroupSaveReply(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/AccountGroupSaveReply",value,lifetime) {}
        /// <summary>
        /// outcome is the raw string; which of originalReceipt, observedGroupRevision and error are
        /// set is not tied to it here, since each getter checks only its own field.
        /// </summary>
        public string outcome { get { return Field("outcome").AsString(); } }
        /// <summary>
        /// originalReceipt is optional: a null from Field or a JSON null gives null, otherwise the
        /// value is wrapped as the first anyOf branch with this object's Lifetime.
        /// </summary>
        public SaveData6_GroupSaveReply_originalReceipt_anyOf_Branch0 originalReceipt { get { var q=Field("originalReceipt"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData6_GroupSaveReply_originalReceipt_anyOf_Branch0(q,Lifetime) : null; } }
        /// <summary>
        /// Returns Nullable&lt;long&gt;: a JSON null or absent field yields null, while a present
        /// value, say 42, goes through AsInt64Decimal with full Int64 bounds and comes back as 42.
        /// </summary>
        public System.Nullable<System.Int64> observedGroupRevision { get { var q=Field("observedGroupRevision"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? q.AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue) : null; } }
        /// <summary>
        /// error follows the same null check and, when present, is wrapped as the first anyOf
        /// branch of the doc6 error.
        /// </summary>
        public SaveData6_GroupSaveReply_error_anyOf_Branch0 error { get { var q=Field("error"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData6_GroupSaveReply_error_anyOf_Branch0(q,Lifetime) : null; } }
    }
    /// <summary>
    /// doc6 group save reply with the same four members and the same null handling as the doc0
    /// reply above.
    /// </summary>
    public sealed class SaveData6_GroupSaveReply:FrozenSaveDto060 {
        public SaveData6_GroupSaveReply(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/GroupSaveReply",value,lifetime) {}
        public string outcome { get { return Field("outcome").AsString(); } }
        public SaveData6_GroupSaveReply_originalReceipt_anyOf_Branch0 originalReceipt { get { var q=Field("originalReceipt"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData6_GroupSaveReply_originalReceipt_anyOf_Branch0(q,Lifetime) : null; } }
        public System.Nullable<System.Int64> observedGroupRevision { get { var q=Field("observedGroupRevision"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? q.AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue) : null; } }
        public SaveData6_GroupSaveReply_error_anyOf_Branch0 error { get { var q=Field("error"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData6_GroupSaveReply_error_anyOf_Branch0(q,Lifetime) : null; } }
    }
    /// <summary>
    /// First anyOf branch of GroupSaveReply.originalReceipt, shaped like a group save receipt; both
    /// reply classes build this type.
    /// </summary>
    public sealed class SaveData6_GroupSaveReply_originalReceipt_anyOf_Branch0:FrozenSaveDto060 {
        public SaveData6_GroupSaveReply_originalReceipt_anyOf_Branch0(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/GroupSaveReply/properties/originalReceipt/anyOf/0",value,lifetime) {}
        public System.Guid receiptId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("receiptId").AsString()); } }
        public System.Guid ownerId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("ownerId").AsString()); } }
        public System.Guid groupId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("groupId").AsString()); } }
        public System.Guid operationId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public string originalRequestSha256 { get { return Field("originalRequestSha256").AsString(); } }
        public System.Guid manifestId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        public string manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        public long baseRevision { get { return Field("baseRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public long resultRevision { get { return Field("resultRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public System.DateTime recordedAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("recordedAt").AsString()); } }
    }
    /// <summary>
    /// First anyOf branch of GroupSaveReply.error, with the same five members as
    /// SaveData1_CommonError but its own pointer.
    /// </summary>
    public sealed class SaveData6_GroupSaveReply_error_anyOf_Branch0:FrozenSaveDto060 {
        public SaveData6_GroupSaveReply_error_anyOf_Branch0(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/GroupSaveReply/properties/error/anyOf/0",value,lifetime) {}
        public string code { get { return Field("code").AsString(); } }
        /// <summary>
        /// retryable is required here: the field is passed straight to AsBoolean with no null
        /// check.
        /// </summary>
        public bool retryable { get { return Field("retryable").AsBoolean(); } }
        /// <summary>
        /// retryAfterSeconds is handed back as the raw JsonValue060 with no conversion, so the
        /// caller inspects its Kind and chooses how to read it.
        /// </summary>
        public Syvotix.Contracts060.JsonValue060 retryAfterSeconds { get { return Field("retryAfterSeconds"); } }
        /// <summary>
        /// operationId is a oneOf view rather than a Guid; it is built over whatever Field returns,
        /// and callers test IsBranch0 or IsBranch1 on it before reading a value.
        /// </summary>
        public SaveData1_CommonError_operationId operationId { get { return new SaveData1_CommonError_operationId(Field("operationId"),Lifetime); } }
        public string outcomeKnowledge { get { return Field("outcomeKnowledge").AsString(); } }
    }
    /// <summary>
    /// Shared doc1 error shape; the doc6 reply error branch mirrors these members exactly.
    /// </summary>
    public sealed class SaveData1_CommonError:FrozenSaveDto060 {
        public SaveData1_CommonError(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc1#/$defs/CommonError",value,lifetime) {}
        public string code { get { return Field("code").AsString(); } }
        public bool retryable { get { return Field("retryable").AsBoolean(); } }
        public Syvotix.Contracts060.JsonValue060 retryAfterSeconds { get { return Field("retryAfterSeconds"); } }
        public SaveData1_CommonError_operationId operationId { get { return new SaveData1_CommonError_operationId(Field("operationId"),Lifetime); } }
        public string outcomeKnowledge { get { return Field("outcomeKnowledge").AsString(); } }
    }
    /// <summary>
    /// Two-branch oneOf view over CommonError.operationId: branch 0 reads the value as a UUID
    /// string, branch 1 returns the JSON value unchanged.
    /// </summary>
    public sealed class SaveData1_CommonError_operationId:FrozenSaveDto060 {
        public SaveData1_CommonError_operationId(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc1#/$defs/CommonError/properties/operationId",value,lifetime) {}
        /// <summary>
        /// IsBranch0 and IsBranch1 test the wrapped Value itself, not a named field, against each
        /// oneOf pointer through FrozenSaveShape060.Is.
        /// </summary>
        public bool IsBranch0 { get { return FrozenSaveShape060.Is("doc1#/$defs/CommonError/properties/operationId/oneOf/0",Value); } }
        /// <summary>
        /// Require runs with the branch 0 pointer before Value's string is converted through Uuid,
        /// so the shape check always precedes conversion; check IsBranch0 first to pick the branch.
        /// </summary>
        public System.Guid AsBranch0() { FrozenSaveShape060.Require("doc1#/$defs/CommonError/properties/operationId/oneOf/0",Value); return Syvotix.Contracts060.ContractDomains060.Uuid(Value.AsString()); }
        public bool IsBranch1 { get { return FrozenSaveShape060.Is("doc1#/$defs/CommonError/properties/operationId/oneOf/1",Value); } }
        /// <summary>
        /// After Require on the branch 1 pointer, Value is returned as is, leaving interpretation
        /// to the caller.
        /// </summary>
        public Syvotix.Contracts060.JsonValue060 AsBranch1() { FrozenSaveShape060.Require("doc1#/$defs/CommonError/properties/operationId/oneOf/1",Value); return Value; }
    }
    /// <summary>
    /// doc0 restore prepare request with the same eight members as the doc6 RestorePrepareRequest;
    /// newBoundary resolves to the doc6 boundary type in both.
    /// </summary>
    public sealed class SaveData0_AccountRestorePrepareRequest:FrozenSaveDto060 {
        public SaveData0_AccountRestorePrepareRequest(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/AccountRestorePrepareRequest",value,lifetime) {}
        public System.Guid operationId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public System.Guid requesterOwnerId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("requesterOwnerId").AsString()); } }
        public System.Guid manifestId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        public string manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        /// <summary>
        /// expectedCurrentGroupRevision uses full Int64 bounds; this view does not compare it with
        /// any stored revision.
        /// </summary>
        public long expectedCurrentGroupRevision { get { return Field("expectedCurrentGroupRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public SaveData6_RestorePrepareRequest_newBoundary newBoundary { get { return new SaveData6_RestorePrepareRequest_newBoundary(Field("newBoundary"),Lifetime); } }
        /// <summary>
        /// Each owner element is read as a string and mapped through Uuid by the wrapper's lambda;
        /// it yields Guid values, so no Lifetime is captured.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<System.Guid> authorizedParticipantOwners { get { return new SaveMappedList060<System.Guid>(Field("authorizedParticipantOwners").Items,p=>Syvotix.Contracts060.ContractDomains060.Uuid(p.AsString())); } }
        /// <summary>
        /// deadlineAt is converted through Utc7 like the other timestamps; nothing here compares it
        /// with the current time.
        /// </summary>
        public System.DateTime deadlineAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("deadlineAt").AsString()); } }
    }
    /// <summary>
    /// doc6 restore prepare request, identical in members and conversions to the doc0 request
    /// above.
    /// </summary>
    public sealed class SaveData6_RestorePrepareRequest:FrozenSaveDto060 {
        public SaveData6_RestorePrepareRequest(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/RestorePrepareRequest",value,lifetime) {}
        public System.Guid operationId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public System.Guid requesterOwnerId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("requesterOwnerId").AsString()); } }
        public System.Guid manifestId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        public string manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        public long expectedCurrentGroupRevision { get { return Field("expectedCurrentGroupRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public SaveData6_RestorePrepareRequest_newBoundary newBoundary { get { return new SaveData6_RestorePrepareRequest_newBoundary(Field("newBoundary"),Lifetime); } }
        public System.Collections.Generic.IReadOnlyList<System.Guid> authorizedParticipantOwners { get { return new SaveMappedList060<System.Guid>(Field("authorizedParticipantOwners").Items,p=>Syvotix.Contracts060.ContractDomains060.Uuid(p.AsString())); } }
        public System.DateTime deadlineAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("deadlineAt").AsString()); } }
    }
    /// <summary>
    /// The boundary a restore would move to: required world and checkpoint ids, optional run and
    /// room fields, unsigned counters and four hash strings.
    /// </summary>
    public sealed class SaveData6_RestorePrepareRequest_newBoundary:FrozenSaveDto060 {
        public SaveData6_RestorePrepareRequest_newBoundary(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/RestorePrepareRequest/properties/newBoundary",value,lifetime) {}
        public System.Guid captureId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("captureId").AsString()); } }
        /// <summary>
        /// runId and roomId are optional Guids: a null from Field or a JSON null gives a null
        /// Nullable&lt;Guid&gt;, anything else goes through AsString and Uuid.
        /// </summary>
        public System.Nullable<System.Guid> runId { get { var q=Field("runId"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? Syvotix.Contracts060.ContractDomains060.Uuid(q.AsString()) : null; } }
        public System.Nullable<System.Guid> roomId { get { var q=Field("roomId"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? Syvotix.Contracts060.ContractDomains060.Uuid(q.AsString()) : null; } }
        /// <summary>
        /// roomGeneration is optional on its own; this view does not tie its presence to roomId.
        /// </summary>
        public System.Nullable<System.Int32> roomGeneration { get { var q=Field("roomGeneration"); return q!=null && q.Kind != Syvotix.Contracts060.JsonKind060.Null ? q.AsInt32(System.Int32.MinValue,System.Int32.MaxValue) : null; } }
        public System.Guid worldInstanceId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("worldInstanceId").AsString()); } }
        /// <summary>
        /// levelEpoch and simulationTick use AsUInt32 with lower bound 0u and upper bound
        /// UInt32.MaxValue, 4294967295, unlike the signed fields elsewhere, which pass their type's
        /// minimum.
        /// </summary>
        public UInt32 levelEpoch { get { return Field("levelEpoch").AsUInt32(0u,System.UInt32.MaxValue); } }
        /// <summary>
        /// 64-bit unsigned counters use AsUInt64Decimal with bounds 0 to UInt64.MaxValue
        /// (18446744073709551615); terrainRevision, originRevision, rosterEpoch and mappingEpoch
        /// are read the same way.
        /// </summary>
        public System.UInt64 nativeTickEpoch { get { return Field("nativeTickEpoch").AsUInt64Decimal(0ul,System.UInt64.MaxValue); } }
        public UInt32 simulationTick { get { return Field("simulationTick").AsUInt32(0u,System.UInt32.MaxValue); } }
        /// <summary>
        /// The four hash fields stay raw strings and are read independently of one another.
        /// </summary>
        public string configurationSha256 { get { return Field("configurationSha256").AsString(); } }
        public string contentSha256 { get { return Field("contentSha256").AsString(); } }
        public string sourceSha256 { get { return Field("sourceSha256").AsString(); } }
        public string catalogSha256 { get { return Field("catalogSha256").AsString(); } }
        public System.UInt64 terrainRevision { get { return Field("terrainRevision").AsUInt64Decimal(0ul,System.UInt64.MaxValue); } }
        public System.UInt64 originRevision { get { return Field("originRevision").AsUInt64Decimal(0ul,System.UInt64.MaxValue); } }
        public System.UInt64 rosterEpoch { get { return Field("rosterEpoch").AsUInt64Decimal(0ul,System.UInt64.MaxValue); } }
        public System.UInt64 mappingEpoch { get { return Field("mappingEpoch").AsUInt64Decimal(0ul,System.UInt64.MaxValue); } }
        public System.Guid checkpointMomentId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("checkpointMomentId").AsString()); } }
        /// <summary>
        /// modeIdentity is built with the CaptureBoundary modeIdentity type and this object's
        /// Lifetime, so restore boundaries and capture boundaries share that view.
        /// </summary>
        public SaveData6_CaptureBoundary_modeIdentity modeIdentity { get { return new SaveData6_CaptureBoundary_modeIdentity(Field("modeIdentity"),Lifetime); } }
    }
    /// <summary>
    /// doc0 prepared-restore result; members match the doc6 RestorePrepared below, including its
    /// doc6 newBoundary and item types.
    /// </summary>
    public sealed class SaveData0_AccountRestorePrepared:FrozenSaveDto060 {
        public SaveData0_AccountRestorePrepared(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/AccountRestorePrepared",value,lifetime) {}
        public System.Guid prepareId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("prepareId").AsString()); } }
        public System.Guid operationId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public System.Guid manifestId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        public string manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        public SaveData6_RestorePrepared_newBoundary newBoundary { get { return new SaveData6_RestorePrepared_newBoundary(Field("newBoundary"),Lifetime); } }
        /// <summary>
        /// requiredPartHashes elements are mapped with AsString only; no Lifetime is captured.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> requiredPartHashes { get { return new SaveMappedList060<string>(Field("requiredPartHashes").Items,p=>p.AsString()); } }
        /// <summary>
        /// NPC head and preference ref elements become item views that carry this object's
        /// Lifetime.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData6_RestorePrepared_latestNpcHeads_items> latestNpcHeads { get { return new SaveMappedList060<SaveData6_RestorePrepared_latestNpcHeads_items>(Field("latestNpcHeads").Items,p=>new SaveData6_RestorePrepared_latestNpcHeads_items(p,Lifetime)); } }
        public System.Collections.Generic.IReadOnlyList<SaveData6_RestorePrepared_acceptedPreferenceRefs_items> acceptedPreferenceRefs { get { return new SaveMappedList060<SaveData6_RestorePrepared_acceptedPreferenceRefs_items>(Field("acceptedPreferenceRefs").Items,p=>new SaveData6_RestorePrepared_acceptedPreferenceRefs_items(p,Lifetime)); } }
        /// <summary>
        /// expiresAt is converted through Utc7; this view does not check it against the clock.
        /// </summary>
        public System.DateTime expiresAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("expiresAt").AsString()); } }
        /// <summary>
        /// state is the raw string, with no enumeration of allowed states in this class.
        /// </summary>
        public string state { get { return Field("state").AsString(); } }
    }
    /// <summary>
    /// doc6 prepared-restore result with the same nine members as the doc0 version; only the
    /// pointer passed to the base differs.
    /// </summary>
    public sealed class SaveData6_RestorePrepared:FrozenSaveDto060 {
        public SaveData6_RestorePrepared(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/RestorePrepared",value,lifetime) {}
        public System.Guid prepareId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("prepareId").AsString()); } }
        public System.Guid operationId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public System.Guid manifestId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        public string manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        public SaveData6_RestorePrepared_newBoundary newBoundary { get { return new SaveData6_RestorePrepared_newBoundary(Field("newBoundary"),Lifetime); } }
        public System.Collections.Generic.IReadOnlyList<string> requiredPartHashes { get { return new SaveMappedList060<string>(Field("requiredPartHashes").Items,p=>p.AsString()); } }
        public System.Collections.Generic.IReadOnlyList<SaveData6_RestorePrepared_latestNpcHeads_items> latestNpcHeads { get { return new SaveMappedList060<SaveData6_RestorePrepared_latestNpcHeads_items>(Field("latestNpcHeads").Items,p=>new SaveData6_RestorePrepared_latestNpcHeads_items(p,Lifetime)); } }
        public System.Collections.Generic.IReadOnlyList<SaveData6_RestorePrepared_acceptedPreferenceRefs_items> acceptedPreferenceRefs { get { return new SaveMappedList060<SaveData6_RestorePrepared_acceptedPreferenceRefs_items>(Field("acceptedPreferenceRefs").Items,p=>new SaveData6_RestorePrepared_acceptedPreferenceRefs_items(p,Lifetime)); } }
        public System.DateTime expiresAt { get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("expiresAt").AsString()); } }
        /// <summary>
        /// state is returned as the raw string, exactly as in the doc0 result.
        /// </summary>
        public string state { get { return Field("state").AsString(); } }
    }
}
