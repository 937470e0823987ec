/*
 * Provides read-only typed views over JSON documents for room search, creation, configuration,
 * queueing, cancelling, tickets, reconnects, grace, group ownership, leaving, operation
 * observations and conflicts. Each class wraps one JsonValue060 and binds it to a JSON Schema
 * `$defs` reference held in its Reference constant. Its static Decode passes raw bytes, that
 * reference and the caller's byte limit to FrozenSchema060.Decode, then wraps the result.
 * Properties are computed on every access: each looks up a field by its JSON name, converts it,
 * and builds a fresh wrapper for nested definitions or arrays. The members shown here cache
 * nothing, so repeated reads redo the lookup and conversion.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Client060
{
    /// <summary>
    /// View of a room search request. Cursor is its only optional field; every other accessor reads
    /// its field unconditionally.
    /// </summary>
    public sealed class RoomSearchQuery060 : ContractModel060
    {
        /// <summary>
        /// JSON Schema pointer into the `$defs` of the room schema file. The constructor and Decode
        /// both pass this same constant, so a model built from a JsonValue060 and one decoded from
        /// bytes name the same definition.
        /// </summary>
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/SearchQuery";
        public RoomSearchQuery060(JsonValue060 value) : base(value, Reference) { }
        /// <summary>
        /// The byte limit comes from the caller, while the trailing 16 is fixed and is the same in
        /// every Decode in this file. Nothing here catches or inspects what FrozenSchema060.Decode
        /// does on bad input; its outcome reaches the caller directly.
        /// </summary>
        public static RoomSearchQuery060 Decode(byte[] bytes, int maximumBytes) { return new RoomSearchQuery060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string ContentVersion => Field("contentVersion").AsString();
        public string RequirementsHash => Field("requirementsHash").AsString();
        /// <summary>
        /// Array applies the lambda to each element, so every entry goes through AsString. Because
        /// the property is expression-bodied, each access calls Array again and reconverts every
        /// element, so a caller that loops several times should keep the returned list.
        /// </summary>
        public IReadOnlyList<string> GameKinds => Array(Field("gameKinds"), v => v.AsString());
        /// <summary>
        /// The bounds passed are the full Int32 range, so this accessor adds no limit of its own. A
        /// zero or negative slot count is not rejected by these bounds.
        /// </summary>
        public int GroupSlots => Field("groupSlots").AsInt32(int.MinValue, int.MaxValue);
        public string Visibility => Field("visibility").AsString();
        /// <summary>
        /// PageSize uses the same full-range bounds as GroupSlots, so any size limit has to be
        /// enforced by the schema or by the caller.
        /// </summary>
        public int PageSize => Field("pageSize").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// The JSON null kind is checked before AsString, which turns an explicit null into a C#
        /// null. For example, `"cursor": null` yields null and `"cursor": "abc"` yields "abc". On
        /// the non-null path Field is called a second time.
        /// </summary>
        public string Cursor => Field("cursor").Kind == JsonKind060.Null ? null : Field("cursor").AsString();
    }
    /// <summary>
    /// Search result view. It holds a catalog revision, a list of room descriptors, an optional
    /// next cursor and an observation time.
    /// </summary>
    public sealed class RoomSearchReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/SearchReply";
        public RoomSearchReply060(JsonValue060 value) : base(value, Reference) { }
        public static RoomSearchReply060 Decode(byte[] bytes, int maximumBytes) { return new RoomSearchReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        /// <summary>
        /// Wrapped in the base ContractModel060 with the shared PositiveUInt64Decimal definition
        /// from the common schema rather than a typed subclass. The caller gets no named accessor
        /// for its content here. Every revision, epoch and owner-generation property in this file
        /// uses this same pattern.
        /// </summary>
        public ContractModel060 CatalogRevision => new ContractModel060(Field("catalogRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        /// <summary>
        /// Every element is wrapped in a new RoomRoomDescriptor060 on each access. The list
        /// reflects the wrapped value at the time of the call.
        /// </summary>
        public IReadOnlyList<RoomRoomDescriptor060> Rooms => Array(Field("rooms"), v => new RoomRoomDescriptor060(v));
        /// <summary>
        /// Follows the same null mapping as RoomSearchQuery060.Cursor: JSON null becomes C# null,
        /// and any other value goes through AsString.
        /// </summary>
        public string NextCursor => Field("nextCursor").Kind == JsonKind060.Null ? null : Field("nextCursor").AsString();
        /// <summary>
        /// The timestamp stays a string and is never parsed here. Format checks, if any, come from
        /// the schema definition or from the caller.
        /// </summary>
        public string ObservedAt => Field("observedAt").AsString();
    }
    /// <summary>
    /// Room creation request. It carries the configuration together with the hash and catalog
    /// revision the sender expects, plus the creator participants and visibility.
    /// </summary>
    public sealed class RoomCreateRequest060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/CreateRequest";
        public RoomCreateRequest060(JsonValue060 value) : base(value, Reference) { }
        public static RoomCreateRequest060 Decode(byte[] bytes, int maximumBytes) { return new RoomCreateRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string DisplayName => Field("displayName").AsString();
        /// <summary>
        /// A new RoomroomConfiguration060 wrapper is built around the same field on every access.
        /// The same accessor appears on RoomCreatorReply060 and RoomConfigurationReply060.
        /// </summary>
        public RoomroomConfiguration060 Configuration => new RoomroomConfiguration060(Field("configuration"));
        public string ExpectedConfigurationHash => Field("expectedConfigurationHash").AsString();
        public ContractModel060 ExpectedCatalogRevision => new ContractModel060(Field("expectedCatalogRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        /// <summary>
        /// Each participant element is wrapped in RoomParticipantIntent060. The queue and ticket
        /// requests reuse this element type for their participant lists.
        /// </summary>
        public IReadOnlyList<RoomParticipantIntent060> CreatorParticipants => Array(Field("creatorParticipants"), v => new RoomParticipantIntent060(v));
        public string Visibility => Field("visibility").AsString();
    }
    /// <summary>
    /// Creation receipt. Besides being decoded on its own, it is reused as the nested Creation of
    /// RoomCreatorReply060. It carries the generation as a plain int next to a separate revision
    /// model.
    /// </summary>
    public sealed class RoomCreationReceipt060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/CreationReceipt";
        public RoomCreationReceipt060(JsonValue060 value) : base(value, Reference) { }
        public static RoomCreationReceipt060 Decode(byte[] bytes, int maximumBytes) { return new RoomCreationReceipt060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string RoomId => Field("roomId").AsString();
        public string ConfigurationHash => Field("configurationHash").AsString();
        /// <summary>
        /// The generation is read as a 32-bit int, unlike the revision fields, which stay wrapped
        /// in the PositiveUInt64Decimal model.
        /// </summary>
        public int CreatedGeneration => Field("createdGeneration").AsInt32(int.MinValue, int.MaxValue);
        public ContractModel060 CreationRevision => new ContractModel060(Field("creationRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public string PendingExpiresAt => Field("pendingExpiresAt").AsString();
        public string State => Field("state").AsString();
        public string CreatorGroupId => Field("creatorGroupId").AsString();
    }
    /// <summary>
    /// Combines a creation receipt, a room descriptor and a configuration, each as a typed wrapper.
    /// It also has an optional creator group left untyped and a creator revision.
    /// </summary>
    public sealed class RoomCreatorReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/CreatorReply";
        public RoomCreatorReply060(JsonValue060 value) : base(value, Reference) { }
        public static RoomCreatorReply060 Decode(byte[] bytes, int maximumBytes) { return new RoomCreatorReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public RoomCreationReceipt060 Creation => new RoomCreationReceipt060(Field("creation"));
        public RoomRoomDescriptor060 Room => new RoomRoomDescriptor060(Field("room"));
        public RoomroomConfiguration060 Configuration => new RoomroomConfiguration060(Field("configuration"));
        /// <summary>
        /// Returns the raw JsonValue060 rather than a typed model, and returns null only when the
        /// JSON kind is null. Any other kind is returned as is, so callers must check for null and
        /// interpret the value themselves.
        /// </summary>
        public JsonValue060 CreatorGroup => Field("creatorGroup").Kind == JsonKind060.Null ? null : Field("creatorGroup");
        public ContractModel060 CreatorRevision => new ContractModel060(Field("creatorRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
    }
    /// <summary>
    /// Configuration snapshot for a room. The RoomId/Generation/ConfigurationHash trio here also
    /// appears in RoomConnectDescriptor060 and RoomOwnGroupReply060.
    /// </summary>
    public sealed class RoomConfigurationReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/ConfigurationReply";
        public RoomConfigurationReply060(JsonValue060 value) : base(value, Reference) { }
        public static RoomConfigurationReply060 Decode(byte[] bytes, int maximumBytes) { return new RoomConfigurationReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string RoomId => Field("roomId").AsString();
        public int Generation => Field("generation").AsInt32(int.MinValue, int.MaxValue);
        public string ConfigurationHash => Field("configurationHash").AsString();
        public ContractModel060 ConfigurationRevision => new ContractModel060(Field("configurationRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public RoomroomConfiguration060 Configuration => new RoomroomConfiguration060(Field("configuration"));
        public string SelectedContractSha256 => Field("selectedContractSha256").AsString();
    }
    /// <summary>
    /// Request to join a queue. FriendGroupId is the only optional field; the expected catalog
    /// revision, configuration hash and content version are read unconditionally.
    /// </summary>
    public sealed class RoomQueueCreateRequest060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/QueueCreateRequest";
        public RoomQueueCreateRequest060(JsonValue060 value) : base(value, Reference) { }
        public static RoomQueueCreateRequest060 Decode(byte[] bytes, int maximumBytes) { return new RoomQueueCreateRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string CapabilityId => Field("capabilityId").AsString();
        public ContractModel060 ExpectedCatalogRevision => new ContractModel060(Field("expectedCatalogRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public string ExpectedConfigurationHash => Field("expectedConfigurationHash").AsString();
        public string ContentVersion => Field("contentVersion").AsString();
        public IReadOnlyList<RoomParticipantIntent060> Participants => Array(Field("participants"), v => new RoomParticipantIntent060(v));
        public string FriendGroupId => Field("friendGroupId").Kind == JsonKind060.Null ? null : Field("friendGroupId").AsString();
    }
    /// <summary>
    /// Queue state reply. Room, ReservationId and Failure may each be JSON null. Room and Failure
    /// are handed back as raw JsonValue060, not typed models.
    /// </summary>
    public sealed class RoomQueueReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/QueueReply";
        public RoomQueueReply060(JsonValue060 value) : base(value, Reference) { }
        public static RoomQueueReply060 Decode(byte[] bytes, int maximumBytes) { return new RoomQueueReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string RequestId => Field("requestId").AsString();
        public ContractModel060 RequestRevision => new ContractModel060(Field("requestRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public string State => Field("state").AsString();
        public JsonValue060 Room => Field("room").Kind == JsonKind060.Null ? null : Field("room");
        public string ExpiresAt => Field("expiresAt").AsString();
        /// <summary>
        /// A string reservation id, or C# null for JSON null. RoomTicketRequest060.ReservationId
        /// reads the same way.
        /// </summary>
        public string ReservationId => Field("reservationId").Kind == JsonKind060.Null ? null : Field("reservationId").AsString();
        public JsonValue060 Failure => Field("failure").Kind == JsonKind060.Null ? null : Field("failure");
    }
    /// <summary>
    /// Cancel request. ExpectedRequestRevision uses the same common definition as
    /// RoomQueueReply060.RequestRevision.
    /// </summary>
    public sealed class RoomCancelRequest060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/CancelRequest";
        public RoomCancelRequest060(JsonValue060 value) : base(value, Reference) { }
        public static RoomCancelRequest060 Decode(byte[] bytes, int maximumBytes) { return new RoomCancelRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string RequestId => Field("requestId").AsString();
        public ContractModel060 ExpectedRequestRevision => new ContractModel060(Field("expectedRequestRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
    }
    /// <summary>
    /// Cancel outcome. Result is a free string here, and ReservationReleased is read through
    /// AsBoolean.
    /// </summary>
    public sealed class RoomCancelReceipt060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/CancelReceipt";
        public RoomCancelReceipt060(JsonValue060 value) : base(value, Reference) { }
        public static RoomCancelReceipt060 Decode(byte[] bytes, int maximumBytes) { return new RoomCancelReceipt060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string RequestId => Field("requestId").AsString();
        public string Result => Field("result").AsString();
        public ContractModel060 RequestRevision => new ContractModel060(Field("requestRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public bool ReservationReleased => Field("reservationReleased").AsBoolean();
    }
    /// <summary>
    /// Ticket request. It pairs an int expected generation with two revision models, a participant
    /// list, an optional reservation id and a requirements hash.
    /// </summary>
    public sealed class RoomTicketRequest060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/TicketRequest";
        public RoomTicketRequest060(JsonValue060 value) : base(value, Reference) { }
        public static RoomTicketRequest060 Decode(byte[] bytes, int maximumBytes) { return new RoomTicketRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string RoomId => Field("roomId").AsString();
        /// <summary>
        /// As with every other int field in this file, the bounds passed are the full Int32 range
        /// and add no check of their own.
        /// </summary>
        public int ExpectedGeneration => Field("expectedGeneration").AsInt32(int.MinValue, int.MaxValue);
        public string ExpectedConfigurationHash => Field("expectedConfigurationHash").AsString();
        public ContractModel060 ExpectedConfigurationRevision => new ContractModel060(Field("expectedConfigurationRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public ContractModel060 ExpectedRosterEpoch => new ContractModel060(Field("expectedRosterEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public IReadOnlyList<RoomParticipantIntent060> Participants => Array(Field("participants"), v => new RoomParticipantIntent060(v));
        public string ReservationId => Field("reservationId").Kind == JsonKind060.Null ? null : Field("reservationId").AsString();
        public string RequirementsHash => Field("requirementsHash").AsString();
    }
    /// <summary>
    /// Connection details for a room. Besides standalone Decode, it is the nested Connect of
    /// RoomTicketReply060. WssUrl is returned as an unparsed string.
    /// </summary>
    public sealed class RoomConnectDescriptor060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/ConnectDescriptor";
        public RoomConnectDescriptor060(JsonValue060 value) : base(value, Reference) { }
        public static RoomConnectDescriptor060 Decode(byte[] bytes, int maximumBytes) { return new RoomConnectDescriptor060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string WssUrl => Field("wssUrl").AsString();
        public string RoomId => Field("roomId").AsString();
        public int Generation => Field("generation").AsInt32(int.MinValue, int.MaxValue);
        public string ConfigurationHash => Field("configurationHash").AsString();
        public string ContentVersion => Field("contentVersion").AsString();
        public string RequirementsHash => Field("requirementsHash").AsString();
        public string SelectedContractSha256 => Field("selectedContractSha256").AsString();
    }
    /// <summary>
    /// Ticket issued for a room. It holds the ticket string, two expiry times, the owned group,
    /// connect details, a reservation revision and an admission string.
    /// </summary>
    public sealed class RoomTicketReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/TicketReply";
        public RoomTicketReply060(JsonValue060 value) : base(value, Reference) { }
        public static RoomTicketReply060 Decode(byte[] bytes, int maximumBytes) { return new RoomTicketReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string Ticket => Field("ticket").AsString();
        public string TicketExpiresAt => Field("ticketExpiresAt").AsString();
        public string LeaseExpiresAt => Field("leaseExpiresAt").AsString();
        /// <summary>
        /// Unlike the Group fields of RoomGraceObservation060 and RoomOwnGroupReply060, no
        /// null-kind check happens here. The field is always wrapped in RoomOwnedGroup060.
        /// </summary>
        public RoomOwnedGroup060 Group => new RoomOwnedGroup060(Field("group"));
        public RoomConnectDescriptor060 Connect => new RoomConnectDescriptor060(Field("connect"));
        public ContractModel060 ReservationRevision => new ContractModel060(Field("reservationRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public string Admission => Field("admission").AsString();
    }
    /// <summary>
    /// Reconnect request. It carries the lease and group ids, an int expected generation, three
    /// revision-model expectations and the list of seats claimed as owned.
    /// </summary>
    public sealed class RoomReconnectRequest060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/ReconnectRequest";
        public RoomReconnectRequest060(JsonValue060 value) : base(value, Reference) { }
        public static RoomReconnectRequest060 Decode(byte[] bytes, int maximumBytes) { return new RoomReconnectRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string RoomId => Field("roomId").AsString();
        public int ExpectedGeneration => Field("expectedGeneration").AsInt32(int.MinValue, int.MaxValue);
        public string ExpectedConfigurationHash => Field("expectedConfigurationHash").AsString();
        public string LeaseId => Field("leaseId").AsString();
        public string GroupId => Field("groupId").AsString();
        public ContractModel060 ExpectedMappingEpoch => new ContractModel060(Field("expectedMappingEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public ContractModel060 ExpectedRosterEpoch => new ContractModel060(Field("expectedRosterEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public ContractModel060 ExpectedOwnerGeneration => new ContractModel060(Field("expectedOwnerGeneration"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        /// <summary>
        /// Each element is wrapped in RoomOwnedSeat060 on every access.
        /// </summary>
        public IReadOnlyList<RoomOwnedSeat060> OwnedSeats => Array(Field("ownedSeats"), v => new RoomOwnedSeat060(v));
    }
    /// <summary>
    /// Grace period report for a group. The two times stay strings and GraceSeconds is a full-range
    /// int, so nothing here checks them against each other.
    /// </summary>
    public sealed class RoomGraceObservation060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/GraceObservation";
        public RoomGraceObservation060(JsonValue060 value) : base(value, Reference) { }
        public static RoomGraceObservation060 Decode(byte[] bytes, int maximumBytes) { return new RoomGraceObservation060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string GroupId => Field("groupId").AsString();
        public string State => Field("state").AsString();
        public string OriginalDisconnectedAt => Field("originalDisconnectedAt").AsString();
        public string GraceExpiresAt => Field("graceExpiresAt").AsString();
        public int GraceSeconds => Field("graceSeconds").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// A raw JsonValue060, or null when the JSON value is null.
        /// </summary>
        public JsonValue060 Group => Field("group").Kind == JsonKind060.Null ? null : Field("group");
    }
    /// <summary>
    /// Caller's view of its own group in a room. Group, Grace and DiagnosticAuthorization are
    /// optional and untyped. DiagnosticAuthorizationState and State are read unconditionally as
    /// strings.
    /// </summary>
    public sealed class RoomOwnGroupReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/OwnGroupReply";
        public RoomOwnGroupReply060(JsonValue060 value) : base(value, Reference) { }
        public static RoomOwnGroupReply060 Decode(byte[] bytes, int maximumBytes) { return new RoomOwnGroupReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string RoomId => Field("roomId").AsString();
        public int Generation => Field("generation").AsInt32(int.MinValue, int.MaxValue);
        public string ConfigurationHash => Field("configurationHash").AsString();
        public JsonValue060 Group => Field("group").Kind == JsonKind060.Null ? null : Field("group");
        public JsonValue060 Grace => Field("grace").Kind == JsonKind060.Null ? null : Field("grace");
        public string State => Field("state").AsString();
        /// <summary>
        /// Read through AsBoolean with no default, so the field is expected to be present.
        /// </summary>
        public bool ResumeAllowed => Field("resumeAllowed").AsBoolean();
        public string DiagnosticAuthorizationState => Field("diagnosticAuthorizationState").AsString();
        public JsonValue060 DiagnosticAuthorization => Field("diagnosticAuthorization").Kind == JsonKind060.Null ? null : Field("diagnosticAuthorization");
    }
    /// <summary>
    /// Leave request. It carries the room, group and lease ids plus the expected int generation and
    /// mapping epoch.
    /// </summary>
    public sealed class RoomLeaveRequest060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/LeaveRequest";
        public RoomLeaveRequest060(JsonValue060 value) : base(value, Reference) { }
        public static RoomLeaveRequest060 Decode(byte[] bytes, int maximumBytes) { return new RoomLeaveRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string RoomId => Field("roomId").AsString();
        public string GroupId => Field("groupId").AsString();
        public string LeaseId => Field("leaseId").AsString();
        public int ExpectedGeneration => Field("expectedGeneration").AsInt32(int.MinValue, int.MaxValue);
        public ContractModel060 ExpectedMappingEpoch => new ContractModel060(Field("expectedMappingEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
    }
    /// <summary>
    /// Leave outcome. It holds a state string and a release revision.
    /// </summary>
    public sealed class RoomLeaveReceipt060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/LeaveReceipt";
        public RoomLeaveReceipt060(JsonValue060 value) : base(value, Reference) { }
        public static RoomLeaveReceipt060 Decode(byte[] bytes, int maximumBytes) { return new RoomLeaveReceipt060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string GroupId => Field("groupId").AsString();
        public string State => Field("state").AsString();
        public ContractModel060 ReleaseRevision => new ContractModel060(Field("releaseRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
    }
    /// <summary>
    /// Status of an earlier operation, found by its id. The string Kind property here is separate
    /// from JsonValue060.Kind: the null check on ReceiptDigest calls Kind on the field value, not
    /// on this model.
    /// </summary>
    public sealed class RoomRoomOperationObservation060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/RoomOperationObservation";
        public RoomRoomOperationObservation060(JsonValue060 value) : base(value, Reference) { }
        public static RoomRoomOperationObservation060 Decode(byte[] bytes, int maximumBytes) { return new RoomRoomOperationObservation060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string OperationId => Field("operationId").AsString();
        public string Kind => Field("kind").AsString();
        public string State => Field("state").AsString();
        /// <summary>
        /// Optional digest: JSON null yields C# null, and any other value goes through AsString.
        /// </summary>
        public string ReceiptDigest => Field("receiptDigest").Kind == JsonKind060.Null ? null : Field("receiptDigest").AsString();
        public string CurrentValidity => Field("currentValidity").AsString();
    }
    /// <summary>
    /// Conflict report. Error is wrapped with the common CommonError definition, CurrentRevision is
    /// an optional untyped value, and OriginalOperationId is a required string.
    /// </summary>
    public sealed class RoomRoomConflict060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/RoomConflict";
        public RoomRoomConflict060(JsonValue060 value) : base(value, Reference) { }
        public static RoomRoomConflict060 Decode(byte[] bytes, int maximumBytes) { return new RoomRoomConflict060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public ContractModel060 Error => new ContractModel060(Field("error"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/CommonError");
        public string Reason => Field("reason").AsString();
        /// <summary>
        /// Returned raw rather than as a PositiveUInt64Decimal model, unlike the other revision
        /// fields. Callers get the JsonValue060 or null.
        /// </summary>
        public JsonValue060 CurrentRevision => Field("currentRevision").Kind == JsonKind060.Null ? null : Field("currentRevision");
        public string OriginalOperationId => Field("originalOperationId").AsString();
    }
}
