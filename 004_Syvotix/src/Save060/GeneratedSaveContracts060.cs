/*
 * Typed, read-only views over parsed JSON save documents. Each sealed class wraps one JsonValue060
 * node together with the schema pointer it is bound to, and exposes that node's fields as
 * CLR-typed properties. Nothing is converted up front: every getter calls Field with a literal
 * name on each read and converts the result, so nested objects and lists are fresh wrappers on
 * every access. Child wrappers receive the parent's Lifetime, so a tree read from one root shares
 * a single SaveDtoLease060. Optional members check for a null reference or a JSON null before
 * converting, while required members convert directly.
 */
namespace Syvotix.Save060
{
    /// <summary>
    /// One participant entry in a group manifest's participants array. Its members match
    /// SaveData6_GroupSavePrepareRequest_participants_items name for name and type for type. Only
    /// the schema pointer handed to the base differs, so a value of one class is not a value of the
    /// other even though their fields line up.
    /// </summary>
    public sealed class SaveData6_GroupManifest_participants_items : FrozenSaveDto060
    {
        /// <summary>
        /// Binds the node to its schema pointer. The lifetime parameter defaults to null when a
        /// caller builds the view directly, while parent getters pass their own Lifetime so the
        /// lease follows the tree. The trailing false is passed unchanged to FrozenSaveDto060 by
        /// every constructor in this file.
        /// </summary>
        public SaveData6_GroupManifest_participants_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/GroupManifest/properties/participants/items", value, lifetime, false) { }
        /// <summary>
        /// Required member, so the field's string goes straight to ContractDomains060.Uuid with no
        /// null branch. Any handling of a missing or malformed value is left to Field, AsString and
        /// Uuid.
        /// </summary>
        public System.Guid participantId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("participantId").AsString());
        public string memberKind => Field("memberKind").AsString();
        public string presence => Field("presence").AsString();
        /// <summary>
        /// Optional int pattern. When Field gives back a null reference or a node whose Kind is
        /// JsonKind060.Null, the getter yields a null int?. A stored 2 passes through AsInt32 and
        /// comes back as 2.
        /// </summary>
        public int? localSlot { get { var value = Field("localSlot"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsInt32(int.MinValue, int.MaxValue); return default(int?); } }
        /// <summary>
        /// The bounds cover the whole int range, so this getter applies no range narrower than the
        /// type itself. For example, a stored seat of 7 returns 7.
        /// </summary>
        public int globalSeat => Field("globalSeat").AsInt32(int.MinValue, int.MaxValue);
        public int team => Field("team").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// A present, non-null value becomes a Guid through Uuid. A JSON null or a null reference
        /// gives default(Guid?), which is null rather than Guid.Empty.
        /// </summary>
        public System.Guid? ownerId { get { var value = Field("ownerId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); return default(System.Guid?); } }
        /// <summary>
        /// An optional string returns null, not an empty string, when the field is missing or JSON
        /// null, so callers must test for null before use.
        /// </summary>
        public string publicActorId { get { var value = Field("publicActorId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        public string equipmentUserId { get { var value = Field("equipmentUserId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        /// <summary>
        /// Read as a uint over its full range, so a negative stored number cannot come back through
        /// this property's type.
        /// </summary>
        public uint life => Field("life").AsUInt32(uint.MinValue, uint.MaxValue);
        public string characterKey { get { var value = Field("characterKey"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        public string resolvedRandomCharacterKey { get { var value = Field("resolvedRandomCharacterKey"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        /// <summary>
        /// Builds a new SaveData6_Participant_nativeBodyBlob_anyOf_Branch0 on each read, sharing
        /// this view's Lifetime. It returns null when the field is missing or JSON null.
        /// </summary>
        public SaveData6_Participant_nativeBodyBlob_anyOf_Branch0 nativeBodyBlob { get { var value = Field("nativeBodyBlob"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return new SaveData6_Participant_nativeBodyBlob_anyOf_Branch0(value, Lifetime); return null; } }
        /// <summary>
        /// Same optional-wrapper pattern as nativeBodyBlob. Each read allocates a new wrapper, so a
        /// caller that needs the value several times can keep the first result.
        /// </summary>
        public SaveData6_Participant_botContinuationBlob_anyOf_Branch0 botContinuationBlob { get { var value = Field("botContinuationBlob"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return new SaveData6_Participant_botContinuationBlob_anyOf_Branch0(value, Lifetime); return null; } }
        public SaveData6_Participant_humanPreferences_anyOf_Branch0 humanPreferences { get { var value = Field("humanPreferences"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return new SaveData6_Participant_humanPreferences_anyOf_Branch0(value, Lifetime); return null; } }
        /// <summary>
        /// Required bool, converted directly with AsBoolean and no null branch.
        /// </summary>
        public bool permanentlyLost => Field("permanentlyLost").AsBoolean();
        public SaveData6_Participant_botRuntimeState_anyOf_Branch0 botRuntimeState { get { var value = Field("botRuntimeState"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return new SaveData6_Participant_botRuntimeState_anyOf_Branch0(value, Lifetime); return null; } }
    }
    /// <summary>
    /// One blob part listed in a group manifest. It carries an identifier, a kind, a schema
    /// reference with its hash, the blob's hash and length, an optional owner and actor, a required
    /// flag and a revision. Its members match SaveData6_GroupSavePrepareRequest_parts_items
    /// exactly.
    /// </summary>
    public sealed class SaveData6_GroupManifest_parts_items : FrozenSaveDto060
    {
        public SaveData6_GroupManifest_parts_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/GroupManifest/properties/parts/items", value, lifetime, false) { }
        public System.Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
        public string kind => Field("kind").AsString();
        public string schemaRef => Field("schemaRef").AsString();
        /// <summary>
        /// Hash strings come back exactly as stored. Nothing in this class compares them with any
        /// bytes.
        /// </summary>
        public string schemaSha256 => Field("schemaSha256").AsString();
        public string blobSha256 => Field("blobSha256").AsString();
        /// <summary>
        /// The length is typed as int, so this getter cannot carry a value above int.MaxValue.
        /// </summary>
        public int byteLength => Field("byteLength").AsInt32(int.MinValue, int.MaxValue);
        public System.Guid? ownerId { get { var value = Field("ownerId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); return default(System.Guid?); } }
        public string actorId { get { var value = Field("actorId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        public bool required => Field("required").AsBoolean();
        /// <summary>
        /// The revision is read through AsInt64Decimal across the whole long range.
        /// </summary>
        public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
    }
    /// <summary>
    /// One durable NPC head inside a group manifest. Its members match SaveData6_NpcStockHead
    /// exactly, and its identity uses SaveData6_NpcStockHead_identity rather than
    /// SaveData6_NpcIdentity.
    /// </summary>
    public sealed class SaveData6_GroupManifest_npcDurableHeads_items : FrozenSaveDto060
    {
        public SaveData6_GroupManifest_npcDurableHeads_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/GroupManifest/properties/npcDurableHeads/items", value, lifetime, false) { }
        /// <summary>
        /// The identity is treated as required, so the wrapper is built without a null check. It
        /// shares this view's Lifetime.
        /// </summary>
        public SaveData6_NpcStockHead_identity identity => new SaveData6_NpcStockHead_identity(Field("identity"), Lifetime);
        public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
        public int supplies => Field("supplies").AsInt32(int.MinValue, int.MaxValue);
        public int tools => Field("tools").AsInt32(int.MinValue, int.MaxValue);
        public int mischief => Field("mischief").AsInt32(int.MinValue, int.MaxValue);
        public int nativeSequence => Field("nativeSequence").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// Each read wraps Field("tradedItemIds").Items in a new SaveMappedList060 whose selector
        /// turns each item into a string with AsString. There is no null branch, so the array is
        /// treated as required.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> tradedItemIds => new SaveMappedList060<string>(Field("tradedItemIds").Items, x => x.AsString());
        /// <summary>
        /// Optional receipt id. It is null when the field is missing or JSON null, and otherwise
        /// converted with Uuid.
        /// </summary>
        public System.Guid? lastReceiptId { get { var value = Field("lastReceiptId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); return default(System.Guid?); } }
        /// <summary>
        /// Read through AsInt64Decimal like revision, across the whole long range.
        /// </summary>
        public long consumedWatermark => Field("consumedWatermark").AsInt64Decimal(long.MinValue, long.MaxValue);
    }
    /// <summary>
    /// Stand-alone definition of an NPC stock head. Its member list is identical to
    /// SaveData6_GroupManifest_npcDurableHeads_items, but the base receives the NpcStockHead schema
    /// pointer instead.
    /// </summary>
    public sealed class SaveData6_NpcStockHead : FrozenSaveDto060
    {
        public SaveData6_NpcStockHead(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcStockHead", value, lifetime, false) { }
        /// <summary>
        /// The nested identity is built on each read and shares this view's lease, the same way as
        /// in the manifest item class.
        /// </summary>
        public SaveData6_NpcStockHead_identity identity => new SaveData6_NpcStockHead_identity(Field("identity"), Lifetime);
        public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
        public int supplies => Field("supplies").AsInt32(int.MinValue, int.MaxValue);
        public int tools => Field("tools").AsInt32(int.MinValue, int.MaxValue);
        public int mischief => Field("mischief").AsInt32(int.MinValue, int.MaxValue);
        public int nativeSequence => Field("nativeSequence").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// Each read maps the items of tradedItemIds to strings through a new SaveMappedList060.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> tradedItemIds => new SaveMappedList060<string>(Field("tradedItemIds").Items, x => x.AsString());
        public System.Guid? lastReceiptId { get { var value = Field("lastReceiptId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); return default(System.Guid?); } }
        public long consumedWatermark => Field("consumedWatermark").AsInt64Decimal(long.MinValue, long.MaxValue);
    }
    /// <summary>
    /// Identity block of an NPC stock head. It holds three Guid ids, an equipment user, an optional
    /// catalog id, a source hash, a binding id, a boundary id and a life value. Of these nine
    /// members, catalogId is the only one that tolerates a missing or JSON-null field.
    /// </summary>
    public sealed class SaveData6_NpcStockHead_identity : FrozenSaveDto060
    {
        public SaveData6_NpcStockHead_identity(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcStockHead/properties/identity", value, lifetime, false) { }
        public System.Guid npcStateId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("npcStateId").AsString());
        public System.Guid runId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("runId").AsString());
        public System.Guid worldInstanceId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("worldInstanceId").AsString());
        public string equipmentUserId => Field("equipmentUserId").AsString();
        /// <summary>
        /// Returns null for a missing or JSON-null catalogId, and otherwise returns the stored
        /// string.
        /// </summary>
        public string catalogId { get { var value = Field("catalogId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        public string sourceSha256 => Field("sourceSha256").AsString();
        public System.Guid nativeBindingId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("nativeBindingId").AsString());
        /// <summary>
        /// The boundary id is a long read with AsInt64Decimal over the full range.
        /// </summary>
        public long boundaryId => Field("boundaryId").AsInt64Decimal(long.MinValue, long.MaxValue);
        /// <summary>
        /// Read as a uint over its full range.
        /// </summary>
        public uint life => Field("life").AsUInt32(uint.MinValue, uint.MaxValue);
    }
    /// <summary>
    /// Same nine members as SaveData6_NpcStockHead_identity, but bound to the NpcIdentity
    /// definition's schema pointer.
    /// </summary>
    public sealed class SaveData6_NpcIdentity : FrozenSaveDto060
    {
        public SaveData6_NpcIdentity(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcIdentity", value, lifetime, false) { }
        public System.Guid npcStateId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("npcStateId").AsString());
        public System.Guid runId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("runId").AsString());
        public System.Guid worldInstanceId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("worldInstanceId").AsString());
        public string equipmentUserId => Field("equipmentUserId").AsString();
        /// <summary>
        /// Optional in the same way as the identity block's catalogId.
        /// </summary>
        public string catalogId { get { var value = Field("catalogId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        public string sourceSha256 => Field("sourceSha256").AsString();
        public System.Guid nativeBindingId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("nativeBindingId").AsString());
        public long boundaryId => Field("boundaryId").AsInt64Decimal(long.MinValue, long.MaxValue);
        /// <summary>
        /// Read as a uint over its full range.
        /// </summary>
        public uint life => Field("life").AsUInt32(uint.MinValue, uint.MaxValue);
    }
    /// <summary>
    /// Prepare request bound to a doc0 schema pointer. Its boundary, parts and participants are
    /// returned as doc6 wrapper types, so those nested nodes are read under doc6 schema pointers.
    /// Apart from the root pointer, its members match SaveData6_GroupSavePrepareRequest.
    /// </summary>
    public sealed class SaveData0_AccountGroupSavePrepareRequest : FrozenSaveDto060
    {
        public SaveData0_AccountGroupSavePrepareRequest(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountGroupSavePrepareRequest", value, lifetime, false) { }
        public System.Guid operationId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString());
        public System.Guid ownerId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("ownerId").AsString());
        public System.Guid groupId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("groupId").AsString());
        /// <summary>
        /// The expected group revision is read as a long over the full range and returned as
        /// stored. No comparison happens in this class.
        /// </summary>
        public long expectedGroupRevision => Field("expectedGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
        /// <summary>
        /// The boundary is required, so the wrapper is built without a null check and shares this
        /// view's Lifetime.
        /// </summary>
        public SaveData6_GroupSavePrepareRequest_boundary boundary => new SaveData6_GroupSavePrepareRequest_boundary(Field("boundary"), Lifetime);
        /// <summary>
        /// Each read maps the parts array to new SaveData6_GroupSavePrepareRequest_parts_items
        /// wrappers that all share this view's Lifetime.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupSavePrepareRequest_parts_items> parts => new SaveMappedList060<SaveData6_GroupSavePrepareRequest_parts_items>(Field("parts").Items, x => new SaveData6_GroupSavePrepareRequest_parts_items(x, Lifetime));
        /// <summary>
        /// Same mapping as parts, applied to participants.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupSavePrepareRequest_participants_items> participants => new SaveMappedList060<SaveData6_GroupSavePrepareRequest_participants_items>(Field("participants").Items, x => new SaveData6_GroupSavePrepareRequest_participants_items(x, Lifetime));
        /// <summary>
        /// The deadline string is turned into a DateTime by ContractDomains060.Utc7. There is no
        /// null branch, so it is required.
        /// </summary>
        public System.DateTime deadlineAt => Syvotix.Contracts060.ContractDomains060.Utc7(Field("deadlineAt").AsString());
    }
    /// <summary>
    /// doc6 form of the group save prepare request, with the same members and nested types as the
    /// doc0 account request.
    /// </summary>
    public sealed class SaveData6_GroupSavePrepareRequest : FrozenSaveDto060
    {
        public SaveData6_GroupSavePrepareRequest(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/GroupSavePrepareRequest", value, lifetime, false) { }
        public System.Guid operationId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString());
        public System.Guid ownerId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("ownerId").AsString());
        public System.Guid groupId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("groupId").AsString());
        public long expectedGroupRevision => Field("expectedGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
        /// <summary>
        /// The required boundary is wrapped on each read and shares this view's lease.
        /// </summary>
        public SaveData6_GroupSavePrepareRequest_boundary boundary => new SaveData6_GroupSavePrepareRequest_boundary(Field("boundary"), Lifetime);
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupSavePrepareRequest_parts_items> parts => new SaveMappedList060<SaveData6_GroupSavePrepareRequest_parts_items>(Field("parts").Items, x => new SaveData6_GroupSavePrepareRequest_parts_items(x, Lifetime));
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupSavePrepareRequest_participants_items> participants => new SaveMappedList060<SaveData6_GroupSavePrepareRequest_participants_items>(Field("participants").Items, x => new SaveData6_GroupSavePrepareRequest_participants_items(x, Lifetime));
        /// <summary>
        /// The deadline is parsed by Utc7 with no null branch.
        /// </summary>
        public System.DateTime deadlineAt => Syvotix.Contracts060.ContractDomains060.Utc7(Field("deadlineAt").AsString());
    }
    /// <summary>
    /// Capture boundary carried by a prepare request. captureId is required. runId, roomId and
    /// roomGeneration are optional. Every other member is converted without a null check.
    /// </summary>
    public sealed class SaveData6_GroupSavePrepareRequest_boundary : FrozenSaveDto060
    {
        public SaveData6_GroupSavePrepareRequest_boundary(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/GroupSavePrepareRequest/properties/boundary", value, lifetime, false) { }
        public System.Guid captureId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("captureId").AsString());
        /// <summary>
        /// The run id may be missing or JSON null, in which case the getter returns null instead of
        /// a Guid.
        /// </summary>
        public System.Guid? runId { get { var value = Field("runId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); return default(System.Guid?); } }
        public System.Guid? roomId { get { var value = Field("roomId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); return default(System.Guid?); } }
        /// <summary>
        /// Optional int. A JSON null gives null, and a stored 4 gives 4.
        /// </summary>
        public int? roomGeneration { get { var value = Field("roomGeneration"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsInt32(int.MinValue, int.MaxValue); return default(int?); } }
        public System.Guid worldInstanceId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("worldInstanceId").AsString());
        /// <summary>
        /// Read as a uint over its full range.
        /// </summary>
        public uint levelEpoch => Field("levelEpoch").AsUInt32(uint.MinValue, uint.MaxValue);
        /// <summary>
        /// Read through AsUInt64Decimal across the whole ulong range, so values above long.MaxValue
        /// fit this property.
        /// </summary>
        public ulong nativeTickEpoch => Field("nativeTickEpoch").AsUInt64Decimal(ulong.MinValue, ulong.MaxValue);
        public uint simulationTick => Field("simulationTick").AsUInt32(uint.MinValue, uint.MaxValue);
        /// <summary>
        /// The four hash members come back as raw strings, and nothing here checks their format.
        /// </summary>
        public string configurationSha256 => Field("configurationSha256").AsString();
        public string contentSha256 => Field("contentSha256").AsString();
        public string sourceSha256 => Field("sourceSha256").AsString();
        public string catalogSha256 => Field("catalogSha256").AsString();
        /// <summary>
        /// The terrain, origin, roster and mapping revisions are all ulong values read through
        /// AsUInt64Decimal.
        /// </summary>
        public ulong terrainRevision => Field("terrainRevision").AsUInt64Decimal(ulong.MinValue, ulong.MaxValue);
        public ulong originRevision => Field("originRevision").AsUInt64Decimal(ulong.MinValue, ulong.MaxValue);
        public ulong rosterEpoch => Field("rosterEpoch").AsUInt64Decimal(ulong.MinValue, ulong.MaxValue);
        public ulong mappingEpoch => Field("mappingEpoch").AsUInt64Decimal(ulong.MinValue, ulong.MaxValue);
        /// <summary>
        /// Required Guid, converted through Uuid with no null branch.
        /// </summary>
        public System.Guid checkpointMomentId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("checkpointMomentId").AsString());
        /// <summary>
        /// Reuses the SaveData6_CaptureBoundary_modeIdentity wrapper for this nested field, built
        /// on each read with this view's Lifetime.
        /// </summary>
        public SaveData6_CaptureBoundary_modeIdentity modeIdentity => new SaveData6_CaptureBoundary_modeIdentity(Field("modeIdentity"), Lifetime);
    }
    /// <summary>
    /// Part entry of a prepare request, with members identical to
    /// SaveData6_GroupManifest_parts_items.
    /// </summary>
    public sealed class SaveData6_GroupSavePrepareRequest_parts_items : FrozenSaveDto060
    {
        public SaveData6_GroupSavePrepareRequest_parts_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/GroupSavePrepareRequest/properties/parts/items", value, lifetime, false) { }
        public System.Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
        public string kind => Field("kind").AsString();
        public string schemaRef => Field("schemaRef").AsString();
        public string schemaSha256 => Field("schemaSha256").AsString();
        public string blobSha256 => Field("blobSha256").AsString();
        public int byteLength => Field("byteLength").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// Optional owner. It is null for a missing or JSON-null field.
        /// </summary>
        public System.Guid? ownerId { get { var value = Field("ownerId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); return default(System.Guid?); } }
        public string actorId { get { var value = Field("actorId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        public bool required => Field("required").AsBoolean();
        /// <summary>
        /// The revision is read through AsInt64Decimal over the full long range.
        /// </summary>
        public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
    }
    /// <summary>
    /// Participant entry of a prepare request, with members identical to
    /// SaveData6_GroupManifest_participants_items.
    /// </summary>
    public sealed class SaveData6_GroupSavePrepareRequest_participants_items : FrozenSaveDto060
    {
        public SaveData6_GroupSavePrepareRequest_participants_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/GroupSavePrepareRequest/properties/participants/items", value, lifetime, false) { }
        public System.Guid participantId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("participantId").AsString());
        public string memberKind => Field("memberKind").AsString();
        public string presence => Field("presence").AsString();
        /// <summary>
        /// An optional slot follows the same null-or-AsInt32 pattern as the manifest participant.
        /// </summary>
        public int? localSlot { get { var value = Field("localSlot"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsInt32(int.MinValue, int.MaxValue); return default(int?); } }
        public int globalSeat => Field("globalSeat").AsInt32(int.MinValue, int.MaxValue);
        public int team => Field("team").AsInt32(int.MinValue, int.MaxValue);
        public System.Guid? ownerId { get { var value = Field("ownerId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); return default(System.Guid?); } }
        public string publicActorId { get { var value = Field("publicActorId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        public string equipmentUserId { get { var value = Field("equipmentUserId"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        public uint life => Field("life").AsUInt32(uint.MinValue, uint.MaxValue);
        public string characterKey { get { var value = Field("characterKey"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        public string resolvedRandomCharacterKey { get { var value = Field("resolvedRandomCharacterKey"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return value.AsString(); return null; } }
        /// <summary>
        /// The optional blob wrappers below each return null when their field is missing or JSON
        /// null, and otherwise a new wrapper with this view's Lifetime.
        /// </summary>
        public SaveData6_Participant_nativeBodyBlob_anyOf_Branch0 nativeBodyBlob { get { var value = Field("nativeBodyBlob"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return new SaveData6_Participant_nativeBodyBlob_anyOf_Branch0(value, Lifetime); return null; } }
        public SaveData6_Participant_botContinuationBlob_anyOf_Branch0 botContinuationBlob { get { var value = Field("botContinuationBlob"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return new SaveData6_Participant_botContinuationBlob_anyOf_Branch0(value, Lifetime); return null; } }
        public SaveData6_Participant_humanPreferences_anyOf_Branch0 humanPreferences { get { var value = Field("humanPreferences"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return new SaveData6_Participant_humanPreferences_anyOf_Branch0(value, Lifetime); return null; } }
        public bool permanentlyLost => Field("permanentlyLost").AsBoolean();
        public SaveData6_Participant_botRuntimeState_anyOf_Branch0 botRuntimeState { get { var value = Field("botRuntimeState"); if (value != null && value.Kind != Syvotix.Contracts060.JsonKind060.Null) return new SaveData6_Participant_botRuntimeState_anyOf_Branch0(value, Lifetime); return null; } }
    }
    /// <summary>
    /// Commit request bound to a doc0 schema pointer. Its manifest and receipt entries are returned
    /// as doc6 wrapper types. Apart from the root pointer, its members match
    /// SaveData6_GroupSaveCommitRequest.
    /// </summary>
    public sealed class SaveData0_AccountGroupSaveCommitRequest : FrozenSaveDto060
    {
        public SaveData0_AccountGroupSaveCommitRequest(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountGroupSaveCommitRequest", value, lifetime, false) { }
        public System.Guid operationId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString());
        public System.Guid ownerId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("ownerId").AsString());
        public System.Guid groupId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("groupId").AsString());
        public long expectedGroupRevision => Field("expectedGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
        /// <summary>
        /// The required manifest is wrapped on each read without a null check.
        /// </summary>
        public SaveData6_GroupSaveCommitRequest_manifest manifest => new SaveData6_GroupSaveCommitRequest_manifest(Field("manifest"), Lifetime);
        /// <summary>
        /// The Base64 text and its hash are returned exactly as stored. This class neither decodes
        /// the text nor checks it against the hash or the parsed manifest.
        /// </summary>
        public string exactManifestBase64 => Field("exactManifestBase64").AsString();
        public string exactManifestSha256 => Field("exactManifestSha256").AsString();
        /// <summary>
        /// Each read maps partDurabilityReceipts into new receipt wrappers that share this view's
        /// Lifetime.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupSaveCommitRequest_partDurabilityReceipts_items> partDurabilityReceipts => new SaveMappedList060<SaveData6_GroupSaveCommitRequest_partDurabilityReceipts_items>(Field("partDurabilityReceipts").Items, x => new SaveData6_GroupSaveCommitRequest_partDurabilityReceipts_items(x, Lifetime));
    }
    /// <summary>
    /// doc6 form of the group save commit request, with the same members and nested types as the
    /// doc0 account commit request.
    /// </summary>
    public sealed class SaveData6_GroupSaveCommitRequest : FrozenSaveDto060
    {
        public SaveData6_GroupSaveCommitRequest(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/GroupSaveCommitRequest", value, lifetime, false) { }
        public System.Guid operationId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString());
        public System.Guid ownerId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("ownerId").AsString());
        public System.Guid groupId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("groupId").AsString());
        public long expectedGroupRevision => Field("expectedGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
        /// <summary>
        /// The manifest wrapper is built on each read and shares this view's lease.
        /// </summary>
        public SaveData6_GroupSaveCommitRequest_manifest manifest => new SaveData6_GroupSaveCommitRequest_manifest(Field("manifest"), Lifetime);
        public string exactManifestBase64 => Field("exactManifestBase64").AsString();
        /// <summary>
        /// The hash is returned as a raw string and is not checked here.
        /// </summary>
        public string exactManifestSha256 => Field("exactManifestSha256").AsString();
        /// <summary>
        /// Receipt entries are mapped through a new SaveMappedList060 on every read.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupSaveCommitRequest_partDurabilityReceipts_items> partDurabilityReceipts => new SaveMappedList060<SaveData6_GroupSaveCommitRequest_partDurabilityReceipts_items>(Field("partDurabilityReceipts").Items, x => new SaveData6_GroupSaveCommitRequest_partDurabilityReceipts_items(x, Lifetime));
    }
}
