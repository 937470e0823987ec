/*
 * Typed read-only views over the JSON bodies of a group save flow: uploading parts, preparing a
 * manifest, committing, receipts and checkpoint heads, restoring, and reporting completion. Each
 * class wraps a JsonValue060 together with the schema pointer it was generated for. Each property
 * reads its field from that value when it is accessed and does not cache the result. Nested
 * objects and list items are wrapped in further view types that are given the parent's Lifetime,
 * so a whole tree of views is tied to one lease. Owner fields that can take either ProfileOwner
 * shape expose IsBranch0/IsBranch1 tests and matching AsBranch0/AsBranch1 conversions, and a
 * caller picks a branch by testing before converting.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060;

/// <summary>
/// Second allOf branch of an npcStates item, carrying only sectionKind. It is read through
/// OptionalField with a null-conditional call, so an absent key gives null instead of a string.
/// </summary>
public sealed class SaveData0_GroupManifest_npcStates_items_allOf_Branch1 : FrozenSaveDto060 {
    public SaveData0_GroupManifest_npcStates_items_allOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/npcStates/items/allOf/1", value, lifetime, false) { }
    public string sectionKind => OptionalField("sectionKind")?.AsString();
}
/// <summary>
/// A botStates item view with no accessors of its own. Its fields are reached by wrapping the same
/// value in the allOf branch types below: Branch0 for the part descriptor and Branch1 for the
/// optional sectionKind.
/// </summary>
public sealed class SaveData0_GroupManifest_botStates_items : FrozenSaveDto060 {
    public SaveData0_GroupManifest_botStates_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/botStates/items", value, lifetime, false) { }
}
/// <summary>
/// First allOf branch of a botStates item, holding a part descriptor. It has the same seven fields
/// as compiledContent and UploadPart.part, so a change to the descriptor has to be repeated in all
/// three classes.
/// </summary>
public sealed class SaveData0_GroupManifest_botStates_items_allOf_Branch0 : FrozenSaveDto060 {
    public SaveData0_GroupManifest_botStates_items_allOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/botStates/items/allOf/0", value, lifetime, false) { }
    /// <summary>
    /// Each access reads the string again and converts it through ContractDomains060.Uuid. A caller
    /// that needs the id several times should keep the Guid in a local.
    /// </summary>
    public Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString());
    public string sectionKind => Field("sectionKind").AsString();
    public string formatRef => Field("formatRef").AsString();
    public string sha256 => Field("sha256").AsString();
    /// <summary>
    /// The bounds passed are the full Int32 range, so this accessor imposes no range tighter than
    /// int itself.
    /// </summary>
    public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
    /// <summary>
    /// The @ prefix lets the C# property use the JSON key name required exactly, without clashing
    /// with the required modifier keyword.
    /// </summary>
    public bool @required => Field("required").AsBoolean();
    public string schemaSha256 => Field("schemaSha256").AsString();
}
/// <summary>
/// Second allOf branch of a botStates item. Like the npcStates counterpart, it only carries an
/// optional sectionKind that reads as null when absent.
/// </summary>
public sealed class SaveData0_GroupManifest_botStates_items_allOf_Branch1 : FrozenSaveDto060 {
    public SaveData0_GroupManifest_botStates_items_allOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/botStates/items/allOf/1", value, lifetime, false) { }
    public string sectionKind => OptionalField("sectionKind")?.AsString();
}
/// <summary>
/// Descriptor of the compiled content part inside a group manifest, with the same field set as a
/// botStates part.
/// </summary>
public sealed class SaveData0_GroupManifest_compiledContent : FrozenSaveDto060 {
    public SaveData0_GroupManifest_compiledContent(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/compiledContent", value, lifetime, false) { }
    public Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString());
    public string sectionKind => Field("sectionKind").AsString();
    public string formatRef => Field("formatRef").AsString();
    public string sha256 => Field("sha256").AsString();
    public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
    public bool @required => Field("required").AsBoolean();
    public string schemaSha256 => Field("schemaSha256").AsString();
}
/// <summary>
/// Upload request for one part. operation carries the operation header, part describes the blob,
/// and payloadBase64 is returned as the raw string with no decoding done here.
/// </summary>
public sealed class SaveData0_UploadPart : FrozenSaveDto060 {
    public SaveData0_UploadPart(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/UploadPart", value, lifetime, false) { }
    /// <summary>
    /// A new operation view is built on every access and is handed this object's Lifetime, so the
    /// child is tied to the same lease as the parent.
    /// </summary>
    public SaveData0_UploadPart_operation operation => new(Field("operation"), Lifetime);
    public SaveData0_UploadPart_part part => new(Field("part"), Lifetime);
    public string payloadBase64 => Field("payloadBase64").AsString();
}
/// <summary>
/// Operation header used in UploadPart, Prepare, Commit and RestorePrepare. All four header classes
/// expose the same three fields and return the shared SaveData0_Operation_owner type, but each is
/// bound to its own schema pointer.
/// </summary>
public sealed class SaveData0_UploadPart_operation : FrozenSaveDto060 {
    public SaveData0_UploadPart_operation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/UploadPart/properties/operation", value, lifetime, false) { }
    public Guid operationId => ContractDomains060.Uuid(Field("operationId").AsString());
    public SaveData0_Operation_owner owner => new(Field("owner"), Lifetime);
    /// <summary>
    /// The full Int64 range is passed as bounds, so any long value is accepted by this accessor.
    /// </summary>
    public long expectedRevision => Field("expectedRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
}
/// <summary>
/// Part descriptor of an upload, with the same seven fields as compiledContent and a botStates
/// Branch0.
/// </summary>
public sealed class SaveData0_UploadPart_part : FrozenSaveDto060 {
    public SaveData0_UploadPart_part(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/UploadPart/properties/part", value, lifetime, false) { }
    public Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString());
    public string sectionKind => Field("sectionKind").AsString();
    public string formatRef => Field("formatRef").AsString();
    public string sha256 => Field("sha256").AsString();
    public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
    public bool @required => Field("required").AsBoolean();
    public string schemaSha256 => Field("schemaSha256").AsString();
}
/// <summary>
/// Prepare request that pairs an operation header with a complete group manifest.
/// </summary>
public sealed class SaveData0_Prepare : FrozenSaveDto060 {
    public SaveData0_Prepare(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Prepare", value, lifetime, false) { }
    public SaveData0_Prepare_operation operation => new(Field("operation"), Lifetime);
    public SaveData0_Prepare_manifest manifest => new(Field("manifest"), Lifetime);
}
public sealed class SaveData0_Prepare_operation : FrozenSaveDto060 {
    public SaveData0_Prepare_operation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Prepare/properties/operation", value, lifetime, false) { }
    public Guid operationId => ContractDomains060.Uuid(Field("operationId").AsString());
    public SaveData0_Operation_owner owner => new(Field("owner"), Lifetime);
    public long expectedRevision => Field("expectedRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
}
/// <summary>
/// Manifest carried by Prepare. Most nested objects use the GroupManifest view types, so their
/// accessors are shared with every other place that reads those GroupManifest sub-objects.
/// </summary>
public sealed class SaveData0_Prepare_manifest : FrozenSaveDto060 {
    public SaveData0_Prepare_manifest(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Prepare/properties/manifest", value, lifetime, false) { }
    public Guid snapshotId => ContractDomains060.Uuid(Field("snapshotId").AsString());
    public Guid groupId => ContractDomains060.Uuid(Field("groupId").AsString());
    public SaveData0_GroupManifest_owner owner => new(Field("owner"), Lifetime);
    public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
    /// <summary>
    /// revision and expectedRevision are read independently, and nothing in this class compares
    /// them or operation.expectedRevision.
    /// </summary>
    public long expectedRevision => Field("expectedRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public Guid originalOperationId => ContractDomains060.Uuid(Field("originalOperationId").AsString());
    public SaveData0_GroupManifest_context context => new(Field("context"), Lifetime);
    public SaveData0_GroupManifest_captureClock captureClock => new(Field("captureClock"), Lifetime);
    public SaveData0_GroupManifest_settings settings => new(Field("settings"), Lifetime);
    public SaveData0_GroupManifest_team team => new(Field("team"), Lifetime);
    public SaveData0_GroupManifest_worldNative worldNative => new(Field("worldNative"), Lifetime);
    public SaveData0_GroupManifest_runState runState => new(Field("runState"), Lifetime);
    /// <summary>
    /// Each read of this property builds a new SaveMappedList060 over the participants array. Each
    /// element is mapped to an item view that receives this object's Lifetime. Keep the list in a
    /// local when it is used more than once.
    /// </summary>
    public IReadOnlyList<SaveData0_GroupManifest_participants_items> participants => new SaveMappedList060<SaveData0_GroupManifest_participants_items>(Field("participants").Items, x => new SaveData0_GroupManifest_participants_items(x, Lifetime));
    /// <summary>
    /// npcStates and botStates follow the same pattern. To read an item's allOf branches, wrap that
    /// item's value again in the branch view types.
    /// </summary>
    public IReadOnlyList<SaveData0_GroupManifest_npcStates_items> npcStates => new SaveMappedList060<SaveData0_GroupManifest_npcStates_items>(Field("npcStates").Items, x => new SaveData0_GroupManifest_npcStates_items(x, Lifetime));
    public IReadOnlyList<SaveData0_GroupManifest_botStates_items> botStates => new SaveMappedList060<SaveData0_GroupManifest_botStates_items>(Field("botStates").Items, x => new SaveData0_GroupManifest_botStates_items(x, Lifetime));
    /// <summary>
    /// Commit carries its own requiredPartsSha256, and this class does not compare the two values.
    /// </summary>
    public string requiredPartsSha256 => Field("requiredPartsSha256").AsString();
    /// <summary>
    /// totalDecodedBytes is an int read across the full Int32 range, so a total above
    /// Int32.MaxValue cannot be returned by this accessor.
    /// </summary>
    public int totalDecodedBytes => Field("totalDecodedBytes").AsInt32(int.MinValue, int.MaxValue);
    public SaveData0_GroupManifest_compiledContent compiledContent => new(Field("compiledContent"), Lifetime);
}
/// <summary>
/// Commit request that names a snapshot by snapshotId and carries two hash strings, manifestSha256
/// and requiredPartsSha256, next to the operation header.
/// </summary>
public sealed class SaveData0_Commit : FrozenSaveDto060 {
    public SaveData0_Commit(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Commit", value, lifetime, false) { }
    public SaveData0_Commit_operation operation => new(Field("operation"), Lifetime);
    public Guid snapshotId => ContractDomains060.Uuid(Field("snapshotId").AsString());
    public string manifestSha256 => Field("manifestSha256").AsString();
    public string requiredPartsSha256 => Field("requiredPartsSha256").AsString();
}
public sealed class SaveData0_Commit_operation : FrozenSaveDto060 {
    public SaveData0_Commit_operation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Commit/properties/operation", value, lifetime, false) { }
    public Guid operationId => ContractDomains060.Uuid(Field("operationId").AsString());
    public SaveData0_Operation_owner owner => new(Field("owner"), Lifetime);
    public long expectedRevision => Field("expectedRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
}
/// <summary>
/// Receipt for a committed group save. baseRevision and resultRevision are separate longs read
/// across the full range, and committedAt is parsed through ContractDomains060.Utc7 on every
/// access.
/// </summary>
public sealed class SaveData0_GroupCommitReceipt : FrozenSaveDto060 {
    public SaveData0_GroupCommitReceipt(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupCommitReceipt", value, lifetime, false) { }
    public Guid receiptId => ContractDomains060.Uuid(Field("receiptId").AsString());
    public SaveData0_GroupCommitReceipt_owner owner => new(Field("owner"), Lifetime);
    public Guid operationId => ContractDomains060.Uuid(Field("operationId").AsString());
    public string originalBodySha256 => Field("originalBodySha256").AsString();
    public long baseRevision => Field("baseRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public long resultRevision => Field("resultRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public Guid snapshotId => ContractDomains060.Uuid(Field("snapshotId").AsString());
    public string manifestSha256 => Field("manifestSha256").AsString();
    public DateTime committedAt => ContractDomains060.Utc7(Field("committedAt").AsString());
}
/// <summary>
/// Owner union of a receipt. The branch schemas are named by pointer into ProfileOwner, so the same
/// two branch view types serve every owner union in this file.
/// </summary>
public sealed class SaveData0_GroupCommitReceipt_owner : FrozenSaveDto060 {
    public SaveData0_GroupCommitReceipt_owner(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupCommitReceipt/properties/owner", value, lifetime, false) { }
    /// <summary>
    /// Is tests the stored Value against the branch schema and returns a bool, which makes it the
    /// check to run before calling AsBranch0.
    /// </summary>
    public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", Value);
    /// <summary>
    /// FrozenSaveShape060.Require is run against the branch schema first, and the branch view is
    /// built from the same Value and Lifetime only after that call returns. Calling this without
    /// testing IsBranch0 first leaves a mismatch to Require.
    /// </summary>
    public SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", Value); return new SaveData0_ProfileOwner_oneOf_Branch0(Value, Lifetime); }
    public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", Value);
    public SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", Value); return new SaveData0_ProfileOwner_oneOf_Branch1(Value, Lifetime); }
}
/// <summary>
/// Checkpoint head of a profile: its revision, the snapshot and manifest hash it points at, the id
/// of the commit receipt behind it, and updatedAt parsed through ContractDomains060.Utc7.
/// </summary>
public sealed class SaveData0_ProfileCheckpointHead : FrozenSaveDto060 {
    public SaveData0_ProfileCheckpointHead(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ProfileCheckpointHead", value, lifetime, false) { }
    public SaveData0_ProfileCheckpointHead_owner owner => new(Field("owner"), Lifetime);
    public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public Guid snapshotId => ContractDomains060.Uuid(Field("snapshotId").AsString());
    public string manifestSha256 => Field("manifestSha256").AsString();
    public Guid commitReceiptId => ContractDomains060.Uuid(Field("commitReceiptId").AsString());
    public DateTime updatedAt => ContractDomains060.Utc7(Field("updatedAt").AsString());
}
/// <summary>
/// Same two-branch owner union as the receipt owner, under the ProfileCheckpointHead pointer.
/// </summary>
public sealed class SaveData0_ProfileCheckpointHead_owner : FrozenSaveDto060 {
    public SaveData0_ProfileCheckpointHead_owner(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ProfileCheckpointHead/properties/owner", value, lifetime, false) { }
    public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", Value);
    public SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", Value); return new SaveData0_ProfileOwner_oneOf_Branch0(Value, Lifetime); }
    public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", Value);
    public SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", Value); return new SaveData0_ProfileOwner_oneOf_Branch1(Value, Lifetime); }
}
/// <summary>
/// Restore prepare request. expectedActiveGroupRevision is a field separate from
/// operation.expectedRevision, and the two are read independently.
/// </summary>
public sealed class SaveData0_RestorePrepare : FrozenSaveDto060 {
    public SaveData0_RestorePrepare(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RestorePrepare", value, lifetime, false) { }
    public SaveData0_RestorePrepare_operation operation => new(Field("operation"), Lifetime);
    public string manifestSha256 => Field("manifestSha256").AsString();
    public Guid snapshotId => ContractDomains060.Uuid(Field("snapshotId").AsString());
    public long expectedActiveGroupRevision => Field("expectedActiveGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public SaveData0_RestorePrepare_requestingProfile requestingProfile => new(Field("requestingProfile"), Lifetime);
}
public sealed class SaveData0_RestorePrepare_operation : FrozenSaveDto060 {
    public SaveData0_RestorePrepare_operation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RestorePrepare/properties/operation", value, lifetime, false) { }
    public Guid operationId => ContractDomains060.Uuid(Field("operationId").AsString());
    public SaveData0_Operation_owner owner => new(Field("owner"), Lifetime);
    public long expectedRevision => Field("expectedRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
}
/// <summary>
/// Profile asking for the restore, as a two-branch ProfileOwner union. A caller has to test
/// IsBranch0 or IsBranch1 before calling the matching conversion.
/// </summary>
public sealed class SaveData0_RestorePrepare_requestingProfile : FrozenSaveDto060 {
    public SaveData0_RestorePrepare_requestingProfile(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RestorePrepare/properties/requestingProfile", value, lifetime, false) { }
    public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", Value);
    public SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", Value); return new SaveData0_ProfileOwner_oneOf_Branch0(Value, Lifetime); }
    public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", Value);
    public SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", Value); return new SaveData0_ProfileOwner_oneOf_Branch1(Value, Lifetime); }
}
/// <summary>
/// Result of preparing a restore. The three booleans are returned as plain flags, and namespace is
/// a nested view sharing this object's Lifetime.
/// </summary>
public sealed class SaveData0_PreparedRestore : FrozenSaveDto060 {
    public SaveData0_PreparedRestore(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PreparedRestore", value, lifetime, false) { }
    public Guid snapshotId => ContractDomains060.Uuid(Field("snapshotId").AsString());
    public string manifestSha256 => Field("manifestSha256").AsString();
    public long expectedActiveGroupRevision => Field("expectedActiveGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public bool newRuntimeBindingsRequired => Field("newRuntimeBindingsRequired").AsBoolean();
    public bool oldLiveGrantsRestored => Field("oldLiveGrantsRestored").AsBoolean();
    public bool effectsReplayed => Field("effectsReplayed").AsBoolean();
    public SaveData0_PreparedRestore_namespace @namespace => new(Field("namespace"), Lifetime);
}
/// <summary>
/// Same field set as SaveData0_PreparedNamespace but bound to the PreparedRestore pointer. Both
/// classes return SaveData0_PreparedNamespace_owner, yet a field added to one does not appear in
/// the other.
/// </summary>
public sealed class SaveData0_PreparedRestore_namespace : FrozenSaveDto060 {
    public SaveData0_PreparedRestore_namespace(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PreparedRestore/properties/namespace", value, lifetime, false) { }
    public Guid namespaceId => ContractDomains060.Uuid(Field("namespaceId").AsString());
    public SaveData0_PreparedNamespace_owner owner => new(Field("owner"), Lifetime);
    public long expectedActiveGroupRevision => Field("expectedActiveGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public Guid worldInstanceId => ContractDomains060.Uuid(Field("worldInstanceId").AsString());
    public string actorRegistrySha256 => Field("actorRegistrySha256").AsString();
    public string equipmentRegistrySha256 => Field("equipmentRegistrySha256").AsString();
    public string npcOverlaySha256 => Field("npcOverlaySha256").AsString();
    public string settingsTransactionSha256 => Field("settingsTransactionSha256").AsString();
    public string preparedGraphSha256 => Field("preparedGraphSha256").AsString();
    /// <summary>
    /// Both reserved byte counts are read across the full Int32 range, so no lower bound is applied
    /// by these accessors.
    /// </summary>
    public int reservedNativeBytes => Field("reservedNativeBytes").AsInt32(int.MinValue, int.MaxValue);
    public int reservedManagedBytes => Field("reservedManagedBytes").AsInt32(int.MinValue, int.MaxValue);
    /// <summary>
    /// state is returned as the raw string, with no mapping to a fixed set of values here.
    /// </summary>
    public string state => Field("state").AsString();
    public bool globalRegistrationSuppressed => Field("globalRegistrationSuppressed").AsBoolean();
    public bool oldOwnerUntouched => Field("oldOwnerUntouched").AsBoolean();
}
/// <summary>
/// Standalone prepared namespace view, with fields identical to the PreparedRestore namespace view.
/// </summary>
public sealed class SaveData0_PreparedNamespace : FrozenSaveDto060 {
    public SaveData0_PreparedNamespace(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PreparedNamespace", value, lifetime, false) { }
    public Guid namespaceId => ContractDomains060.Uuid(Field("namespaceId").AsString());
    public SaveData0_PreparedNamespace_owner owner => new(Field("owner"), Lifetime);
    public long expectedActiveGroupRevision => Field("expectedActiveGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    public Guid worldInstanceId => ContractDomains060.Uuid(Field("worldInstanceId").AsString());
    public string actorRegistrySha256 => Field("actorRegistrySha256").AsString();
    public string equipmentRegistrySha256 => Field("equipmentRegistrySha256").AsString();
    public string npcOverlaySha256 => Field("npcOverlaySha256").AsString();
    public string settingsTransactionSha256 => Field("settingsTransactionSha256").AsString();
    public string preparedGraphSha256 => Field("preparedGraphSha256").AsString();
    public int reservedNativeBytes => Field("reservedNativeBytes").AsInt32(int.MinValue, int.MaxValue);
    public int reservedManagedBytes => Field("reservedManagedBytes").AsInt32(int.MinValue, int.MaxValue);
    public string state => Field("state").AsString();
    public bool globalRegistrationSuppressed => Field("globalRegistrationSuppressed").AsBoolean();
    public bool oldOwnerUntouched => Field("oldOwnerUntouched").AsBoolean();
}
/// <summary>
/// Owner union of a prepared namespace, resolved through the same ProfileOwner branch pointers as
/// the other owner unions.
/// </summary>
public sealed class SaveData0_PreparedNamespace_owner : FrozenSaveDto060 {
    public SaveData0_PreparedNamespace_owner(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PreparedNamespace/properties/owner", value, lifetime, false) { }
    public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", Value);
    public SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", Value); return new SaveData0_ProfileOwner_oneOf_Branch0(Value, Lifetime); }
    public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", Value);
    public SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", Value); return new SaveData0_ProfileOwner_oneOf_Branch1(Value, Lifetime); }
}
/// <summary>
/// Completion report for an operation. manifestSha256, resultRevision and receipt can each be null,
/// so callers must handle null for all three; the other fields are read directly.
/// </summary>
public sealed class SaveData0_Completion : FrozenSaveDto060 {
    public SaveData0_Completion(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Completion", value, lifetime, false) { }
    public Guid operationId => ContractDomains060.Uuid(Field("operationId").AsString());
    public Guid snapshotId => ContractDomains060.Uuid(Field("snapshotId").AsString());
    /// <summary>
    /// The result of Field is bound to a, and it is converted only when it is non-null and its Kind
    /// differs from the enum's default; otherwise the property returns null.
    /// </summary>
    public string manifestSha256 => Field("manifestSha256") is { } a && a.Kind != default ? a.AsString() : null;
    public string outcome => Field("outcome").AsString();
    /// <summary>
    /// Returns a nullable long: null under the rule above, otherwise the value read across the full
    /// Int64 range. A revision of 0 therefore stays distinguishable from a missing one here, unlike
    /// in the then-branch view.
    /// </summary>
    public long? resultRevision => Field("resultRevision") is { } a && a.Kind != default ? a.AsInt64Decimal(long.MinValue, long.MaxValue) : null;
    /// <summary>
    /// Whenever the value passes the same rule, it is wrapped directly in the anyOf Branch1 view,
    /// and no shape test is made first.
    /// </summary>
    public SaveData0_Completion_receipt_anyOf_Branch1 receipt => Field("receipt") is { } a && a.Kind != default ? new SaveData0_Completion_receipt_anyOf_Branch1(a, Lifetime) : null;
    public string durabilityScope => Field("durabilityScope").AsString();
    public string reason => Field("reason").AsString();
}
/// <summary>
/// Condition part of the Completion allOf/0 if-then pair, exposing only outcome.
/// </summary>
public sealed class SaveData0_Completion_allOf_Branch0_if : FrozenSaveDto060 {
    public SaveData0_Completion_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Completion/allOf/0/if", value, lifetime, false) { }
    public string outcome => Field("outcome").AsString();
}
/// <summary>
/// Consequence part of the Completion allOf/0 pair. All three fields are read through
/// OptionalField, so each one may be absent.
/// </summary>
public sealed class SaveData0_Completion_allOf_Branch0_then : FrozenSaveDto060 {
    public SaveData0_Completion_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Completion/allOf/0/then", value, lifetime, false) { }
    /// <summary>
    /// Unlike Completion.receipt, only absence yields null here; the Kind test is not applied.
    /// </summary>
    public SaveData0_Completion_allOf_Branch0_then_receipt receipt => OptionalField("receipt") is { } a ? new SaveData0_Completion_allOf_Branch0_then_receipt(a, Lifetime) : null;
    public string manifestSha256 => OptionalField("manifestSha256")?.AsString();
    /// <summary>
    /// An absent resultRevision returns 0L. An object without the key and one whose resultRevision
    /// converts to 0 both read as 0, so the two cases cannot be told apart through this property.
    /// </summary>
    public long resultRevision => OptionalField("resultRevision") is { } a ? a.AsInt64Decimal(long.MinValue, long.MaxValue) : 0L;
}
