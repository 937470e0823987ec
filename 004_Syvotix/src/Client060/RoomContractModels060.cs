/*
 * Typed read-only views over room-contract JSON. Definitions such as RoomUuid060, RoomSha256060 or
 * RoomUtc7060 get thin classes with only a constructor and Decode. Composite definitions such as
 * configuration, seats, descriptors and capabilities expose getters that read named fields from
 * the wrapped node. Each class passes its Reference to the ContractModel060 base, and each static
 * Decode runs the bytes through FrozenSchema060.Decode with that same reference before wrapping
 * the node. Getters convert on every call and build new nested wrappers each time, so the JSON
 * node holds all state. Fields defined in other schema files are wrapped as plain ContractModel060
 * with an inline reference.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Syvotix.Contracts060;
using Syvotix.World;

namespace Syvotix.Client060
{
    /// <summary>
    /// Has no accessors and only binds a value to the Uuid definition. The value itself is reached
    /// through the base class.
    /// </summary>
    public sealed class RoomUuid060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/Uuid";
        public RoomUuid060(JsonValue060 value) : base(value, Reference) { }
        /// <summary>
        /// The same decode pattern as every other type here: the caller's byte limit is forwarded,
        /// a fixed 16 is added, and the result is bound to Reference through the constructor.
        /// </summary>
        public static RoomUuid060 Decode(byte[] bytes, int maximumBytes) { return new RoomUuid060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// Like RoomUuid060, a bare binding to one definition, with no getters.
    /// </summary>
    public sealed class RoomSha256060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/Sha256";
        public RoomSha256060(JsonValue060 value) : base(value, Reference) { }
        public static RoomSha256060 Decode(byte[] bytes, int maximumBytes) { return new RoomSha256060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// The unsigned and signed decimal types, and their Positive forms, are separate definitions.
    /// Any difference between them is enforced only by the referenced schema, not by code in these
    /// classes.
    /// </summary>
    public sealed class RoomUInt64Decimal060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/UInt64Decimal";
        public RoomUInt64Decimal060(JsonValue060 value) : base(value, Reference) { }
        public static RoomUInt64Decimal060 Decode(byte[] bytes, int maximumBytes) { return new RoomUInt64Decimal060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// Has no accessors. Getters elsewhere that need a positive unsigned value reference the common
    /// schema's definition, not this class.
    /// </summary>
    public sealed class RoomPositiveUInt64Decimal060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/PositiveUInt64Decimal";
        public RoomPositiveUInt64Decimal060(JsonValue060 value) : base(value, Reference) { }
        public static RoomPositiveUInt64Decimal060 Decode(byte[] bytes, int maximumBytes) { return new RoomPositiveUInt64Decimal060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// A bare binding to the Int64Decimal definition.
    /// </summary>
    public sealed class RoomInt64Decimal060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/Int64Decimal";
        public RoomInt64Decimal060(JsonValue060 value) : base(value, Reference) { }
        public static RoomInt64Decimal060 Decode(byte[] bytes, int maximumBytes) { return new RoomInt64Decimal060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// A bare binding to the PositiveInt64Decimal definition.
    /// </summary>
    public sealed class RoomPositiveInt64Decimal060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/PositiveInt64Decimal";
        public RoomPositiveInt64Decimal060(JsonValue060 value) : base(value, Reference) { }
        public static RoomPositiveInt64Decimal060 Decode(byte[] bytes, int maximumBytes) { return new RoomPositiveInt64Decimal060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// A bare binding to the Utc7 definition. No parsing or time conversion happens in this class.
    /// </summary>
    public sealed class RoomUtc7060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/Utc7";
        public RoomUtc7060(JsonValue060 value) : base(value, Reference) { }
        public static RoomUtc7060 Decode(byte[] bytes, int maximumBytes) { return new RoomUtc7060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// Error body of the room contract. Two of its fields are optional and map JSON null to C#
    /// null, while the rest are read directly.
    /// </summary>
    public sealed class RoomCommonError060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/CommonError";
        public RoomCommonError060(JsonValue060 value) : base(value, Reference) { }
        public static RoomCommonError060 Decode(byte[] bytes, int maximumBytes) { return new RoomCommonError060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string Code { get { return Field("code").AsString(); } }
        public bool Retryable { get { return Field("retryable").AsBoolean(); } }
        /// <summary>
        /// A JSON null gives a null int?, and a value of 30 gives 30. The full Int32 bounds mean no
        /// range check narrower than Int32 is applied here.
        /// </summary>
        public int? RetryAfterSeconds { get { return Field("retryAfterSeconds").Kind != JsonKind060.Null ? Field("retryAfterSeconds").AsInt32(int.MinValue, int.MaxValue) : null; } }
        /// <summary>
        /// Same null mapping as RetryAfterSeconds, but for a string. A missing operation id
        /// surfaces as C# null.
        /// </summary>
        public string OperationId { get { return Field("operationId").Kind != JsonKind060.Null ? Field("operationId").AsString() : null; } }
        /// <summary>
        /// Read with no null branch, unlike OperationId, so callers receive whatever AsString
        /// returns for the node.
        /// </summary>
        public string OutcomeKnowledge { get { return Field("outcomeKnowledge").AsString(); } }
    }
    /// <summary>
    /// Has no accessors. RoomRoomDescriptor060 reads its own "generation" field as a plain int
    /// instead of through this type.
    /// </summary>
    public sealed class RoomRoomGeneration060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/RoomGeneration";
        public RoomRoomGeneration060(JsonValue060 value) : base(value, Reference) { }
        public static RoomRoomGeneration060 Decode(byte[] bytes, int maximumBytes) { return new RoomRoomGeneration060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// Room-side profile summary with three directly converted fields and no optional handling.
    /// </summary>
    public sealed class RoomProfileSummary060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/ProfileSummary";
        public RoomProfileSummary060(JsonValue060 value) : base(value, Reference) { }
        public static RoomProfileSummary060 Decode(byte[] bytes, int maximumBytes) { return new RoomProfileSummary060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string Id { get { return Field("id").AsString(); } }
        public string Nickname { get { return Field("nickname").AsString(); } }
        public bool Guest { get { return Field("guest").AsBoolean(); } }
    }
    /// <summary>
    /// Full room configuration. Scalar fields are converted in place, while four nested parts are
    /// bound to definitions in the separate mode-lifecycle schema.
    /// </summary>
    public sealed class RoomroomConfiguration060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/roomConfiguration";
        public RoomroomConfiguration060(JsonValue060 value) : base(value, Reference) { }
        public static RoomroomConfiguration060 Decode(byte[] bytes, int maximumBytes) { return new RoomroomConfiguration060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string SelectedContractSha256 { get { return Field("selectedContractSha256").AsString(); } }
        public string ContentVersion { get { return Field("contentVersion").AsString(); } }
        public string ConfigurationRevision { get { return Field("configurationRevision").AsString(); } }
        public string GameKind { get { return Field("gameKind").AsString(); } }
        /// <summary>
        /// Wrapped as a generic ContractModel060 with an inline reference into the mode-lifecycle
        /// schema, so there are no typed getters for its contents.
        /// </summary>
        public ContractModel060 ModeSpec { get { return new ContractModel060(Field("modeSpec"), "release060-transport-whole-addressed-root6--mode-lifecycle.schema.addressed.json#/$defs/modeSpec"); } }
        public int Capacity { get { return Field("capacity").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// Returned as the raw node, so it is neither converted to a number nor null-mapped.
        /// </summary>
        public JsonValue060 LocalSlotLimit { get { return Field("localSlotLimit"); } }
        public bool FriendlyFire { get { return Field("friendlyFire").AsBoolean(); } }
        /// <summary>
        /// Like Capacity, converted with the full Int32 bounds, so any Int32 value passes through
        /// unchanged.
        /// </summary>
        public int SupplyDrops { get { return Field("supplyDrops").AsInt32(int.MinValue, int.MaxValue); } }
        public string Visibility { get { return Field("visibility").AsString(); } }
        /// <summary>
        /// Uses the same generic wrapping as ModeSpec, with a different definition in the same
        /// external schema.
        /// </summary>
        public ContractModel060 Map { get { return new ContractModel060(Field("map"), "release060-transport-whole-addressed-root6--mode-lifecycle.schema.addressed.json#/$defs/map"); } }
        public string CharacterCatalogSha256 { get { return Field("characterCatalogSha256").AsString(); } }
        /// <summary>
        /// TeamPolicy and BotPolicy each get a new generic wrapper on every access.
        /// </summary>
        public ContractModel060 TeamPolicy { get { return new ContractModel060(Field("teamPolicy"), "release060-transport-whole-addressed-root6--mode-lifecycle.schema.addressed.json#/$defs/teamPolicy"); } }
        public ContractModel060 BotPolicy { get { return new ContractModel060(Field("botPolicy"), "release060-transport-whole-addressed-root6--mode-lifecycle.schema.addressed.json#/$defs/botPolicy"); } }
    }
    /// <summary>
    /// Per-slot join request: a local slot, a character reference, an optional expected profile
    /// revision and a raw eligibility expectation.
    /// </summary>
    public sealed class RoomParticipantIntent060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/ParticipantIntent";
        public RoomParticipantIntent060(JsonValue060 value) : base(value, Reference) { }
        public static RoomParticipantIntent060 Decode(byte[] bytes, int maximumBytes) { return new RoomParticipantIntent060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public int LocalSlot { get { return Field("localSlot").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// Bound to the fighterId definition in the eligibility schema rather than to a room
        /// definition.
        /// </summary>
        public ContractModel060 CharacterId { get { return new ContractModel060(Field("characterId"), "release060-fighter-eligibility-companion-root9--eligibility.schema.proposal.json#/$defs/fighterId"); } }
        /// <summary>
        /// A JSON null becomes C# null, so null here means the request carries no expected
        /// revision.
        /// </summary>
        public string ExpectedProfileRevision { get { return Field("expectedProfileRevision").Kind != JsonKind060.Null ? Field("expectedProfileRevision").AsString() : null; } }
        /// <summary>
        /// Raw node with no null mapping, so a Null kind is passed through as a node.
        /// </summary>
        public JsonValue060 EligibilityExpectation { get { return Field("eligibilityExpectation"); } }
    }
    /// <summary>
    /// One seat held by the local group, linking a local slot to a global seat, an actor and a
    /// mapping epoch.
    /// </summary>
    public sealed class RoomOwnedSeat060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/OwnedSeat";
        public RoomOwnedSeat060(JsonValue060 value) : base(value, Reference) { }
        public static RoomOwnedSeat060 Decode(byte[] bytes, int maximumBytes) { return new RoomOwnedSeat060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public int LocalSlot { get { return Field("localSlot").AsInt32(int.MinValue, int.MaxValue); } }
        public int GlobalSeat { get { return Field("globalSeat").AsInt32(int.MinValue, int.MaxValue); } }
        public string ActorId { get { return Field("actorId").AsString(); } }
        /// <summary>
        /// Bound to the common schema's PositiveUInt64Decimal, not to RoomPositiveUInt64Decimal060,
        /// so validation follows the common definition.
        /// </summary>
        public ContractModel060 MappingEpoch { get { return new ContractModel060(Field("mappingEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal"); } }
        /// <summary>
        /// Read as unsigned with bounds 0 and uint.MaxValue, which accept every UInt32 value.
        /// </summary>
        public uint Life { get { return Field("life").AsUInt32(0u, uint.MaxValue); } }
        public int WireIndex { get { return Field("wireIndex").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// A JSON null gives C# null, and any other value is returned as the untyped node.
        /// </summary>
        public JsonValue060 Eligibility { get { return Field("eligibility").Kind != JsonKind060.Null ? Field("eligibility") : null; } }
    }
    /// <summary>
    /// Union wrapper. Both methods wrap the same Node, and neither checks which variant the data
    /// matches, so the caller must choose the right one before reading fields.
    /// </summary>
    public sealed class RoomOwnedGroup060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/OwnedGroup";
        public RoomOwnedGroup060(JsonValue060 value) : base(value, Reference) { }
        public static RoomOwnedGroup060 Decode(byte[] bytes, int maximumBytes) { return new RoomOwnedGroup060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        /// <summary>
        /// Reinterprets the node as RoomReservedGroup060 without any check.
        /// </summary>
        public RoomReservedGroup060 AsVariant0() { return new RoomReservedGroup060(Node); }
        /// <summary>
        /// Reinterprets the same node as RoomBoundOwnedGroup060, again without any check.
        /// </summary>
        public RoomBoundOwnedGroup060 AsVariant1() { return new RoomBoundOwnedGroup060(Node); }
    }
    /// <summary>
    /// Snapshot of room occupancy counts. None of the counts are checked against each other here,
    /// for example participants against capacity.
    /// </summary>
    public sealed class RoomCapacityObservation060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/CapacityObservation";
        public RoomCapacityObservation060(JsonValue060 value) : base(value, Reference) { }
        public static RoomCapacityObservation060 Decode(byte[] bytes, int maximumBytes) { return new RoomCapacityObservation060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public int Capacity { get { return Field("capacity").AsInt32(int.MinValue, int.MaxValue); } }
        public int Participants { get { return Field("participants").AsInt32(int.MinValue, int.MaxValue); } }
        public int ConnectedHumans { get { return Field("connectedHumans").AsInt32(int.MinValue, int.MaxValue); } }
        public int ReservedHumans { get { return Field("reservedHumans").AsInt32(int.MinValue, int.MaxValue); } }
        public int GraceHumans { get { return Field("graceHumans").AsInt32(int.MinValue, int.MaxValue); } }
        public int AvailableGroupSlots { get { return Field("availableGroupSlots").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// Returned as a string, whereas descriptor revisions elsewhere are wrapped as
        /// PositiveUInt64Decimal models.
        /// </summary>
        public string ObservationRevision { get { return Field("observationRevision").AsString(); } }
    }
    /// <summary>
    /// Listing entry for one room, combining identity, configuration identity, state flags and a
    /// nested capacity observation.
    /// </summary>
    public sealed class RoomRoomDescriptor060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/RoomDescriptor";
        public RoomRoomDescriptor060(JsonValue060 value) : base(value, Reference) { }
        public static RoomRoomDescriptor060 Decode(byte[] bytes, int maximumBytes) { return new RoomRoomDescriptor060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string RoomId { get { return Field("roomId").AsString(); } }
        public string DisplayName { get { return Field("displayName").AsString(); } }
        /// <summary>
        /// Generation is converted to int with full bounds rather than wrapped as
        /// RoomRoomGeneration060.
        /// </summary>
        public int Generation { get { return Field("generation").AsInt32(int.MinValue, int.MaxValue); } }
        public string ConfigurationHash { get { return Field("configurationHash").AsString(); } }
        /// <summary>
        /// ConfigurationRevision is a generic wrapper bound to the common PositiveUInt64Decimal
        /// definition, and DescriptorRevision below uses the same binding.
        /// </summary>
        public ContractModel060 ConfigurationRevision { get { return new ContractModel060(Field("configurationRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal"); } }
        public string ContentVersion { get { return Field("contentVersion").AsString(); } }
        public string GameKind { get { return Field("gameKind").AsString(); } }
        public string Visibility { get { return Field("visibility").AsString(); } }
        public string State { get { return Field("state").AsString(); } }
        public bool RoomReady { get { return Field("roomReady").AsBoolean(); } }
        /// <summary>
        /// Builds a new RoomCapacityObservation060 from the "capacity" object on every access.
        /// </summary>
        public RoomCapacityObservation060 Capacity { get { return new RoomCapacityObservation060(Field("capacity")); } }
        public ContractModel060 DescriptorRevision { get { return new ContractModel060(Field("descriptorRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal"); } }
    }
    /// <summary>
    /// Three independent flags plus a code. This class does not relate them, so a value can be
    /// supported yet not enabled.
    /// </summary>
    public sealed class RoomCapabilityStatus060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/CapabilityStatus";
        public RoomCapabilityStatus060(JsonValue060 value) : base(value, Reference) { }
        public static RoomCapabilityStatus060 Decode(byte[] bytes, int maximumBytes) { return new RoomCapabilityStatus060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public bool Supported { get { return Field("supported").AsBoolean(); } }
        public bool Enabled { get { return Field("enabled").AsBoolean(); } }
        public bool Verified { get { return Field("verified").AsBoolean(); } }
        public string Code { get { return Field("code").AsString(); } }
    }
    /// <summary>
    /// Describes one offered capability, including its status, a full configuration, and group-slot
    /// and arena-capacity bounds.
    /// </summary>
    public sealed class RoomRoomCapability060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/RoomCapability";
        public RoomRoomCapability060(JsonValue060 value) : base(value, Reference) { }
        public static RoomRoomCapability060 Decode(byte[] bytes, int maximumBytes) { return new RoomRoomCapability060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string CapabilityId { get { return Field("capabilityId").AsString(); } }
        public string GameKind { get { return Field("gameKind").AsString(); } }
        public RoomCapabilityStatus060 Status { get { return new RoomCapabilityStatus060(Field("status")); } }
        public string ConfigurationHash { get { return Field("configurationHash").AsString(); } }
        /// <summary>
        /// Returns the nested configuration wrapped as RoomroomConfiguration060, which gives typed
        /// access to its fields.
        /// </summary>
        public RoomroomConfiguration060 Configuration { get { return new RoomroomConfiguration060(Field("configuration")); } }
        /// <summary>
        /// The minimum and maximum group-slot values, like the arena capacity pair, are read
        /// separately, and no ordering between them is checked here.
        /// </summary>
        public int MinimumGroupSlots { get { return Field("minimumGroupSlots").AsInt32(int.MinValue, int.MaxValue); } }
        public int MaximumGroupSlots { get { return Field("maximumGroupSlots").AsInt32(int.MinValue, int.MaxValue); } }
        public int ArenaMinimumCapacity { get { return Field("arenaMinimumCapacity").AsInt32(int.MinValue, int.MaxValue); } }
        public int ArenaMaximumCapacity { get { return Field("arenaMaximumCapacity").AsInt32(int.MinValue, int.MaxValue); } }
        public string ContentVersion { get { return Field("contentVersion").AsString(); } }
        public string RequirementsHash { get { return Field("requirementsHash").AsString(); } }
        public string CharacterCatalogSha256 { get { return Field("characterCatalogSha256").AsString(); } }
    }
    /// <summary>
    /// Reply listing room capabilities with a batch hash, a catalog revision and an expiry string.
    /// </summary>
    public sealed class RoomCapabilitiesReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/CapabilitiesReply";
        public RoomCapabilitiesReply060(JsonValue060 value) : base(value, Reference) { }
        public static RoomCapabilitiesReply060 Decode(byte[] bytes, int maximumBytes) { return new RoomCapabilitiesReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string ContractBatchSha256 { get { return Field("contractBatchSha256").AsString(); } }
        /// <summary>
        /// Bound to the common PositiveUInt64Decimal definition, like the descriptor revisions.
        /// </summary>
        public ContractModel060 CatalogRevision { get { return new ContractModel060(Field("catalogRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal"); } }
        public string ExpiresAt { get { return Field("expiresAt").AsString(); } }
        /// <summary>
        /// The base Array helper maps each element of "capabilities" through the lambda. A new list
        /// of new wrappers is built on every access, so callers that index it repeatedly should
        /// keep one copy.
        /// </summary>
        public IReadOnlyList<RoomRoomCapability060> Capabilities { get { return Array(Field("capabilities"), v => new RoomRoomCapability060(v)); } }
    }
}
