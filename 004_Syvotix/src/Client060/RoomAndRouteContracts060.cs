/*
 * Typed read-only views over decoded JSON for room records: private and bot seat bindings, public
 * participant cards, actor ids, occupied lives, and bound or reserved groups with their seats.
 * Each class pairs a JsonValue060 with one schema reference string, handing both to the
 * ContractModel060 base. Its static Decode passes raw bytes, that same reference and a byte limit
 * to FrozenSchema060.Decode, then wraps the result. Properties look up their JSON field by name on
 * every read; nested values are rewrapped as ContractModel060 or typed arrays under their own
 * references. No class holds any state beyond the wrapped value.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Client060 {
    /// <summary>
    /// Seat binding that ties one global seat and actor to an owner, group, lease and local slot,
    /// plus the configuration, content and eligibility data bound with it.
    /// </summary>
    public sealed class RoomPrivateSeatBinding060 : ContractModel060 {
        /// <summary>
        /// The constructor and Decode both use this reference, so changing it changes which
        /// definition FrozenSchema060.Decode is given and how the base model is tagged.
        /// </summary>
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/PrivateSeatBinding";
        public RoomPrivateSeatBinding060(JsonValue060 value) : base(value, Reference) { }
        /// <summary>
        /// maximumBytes goes straight to FrozenSchema060.Decode; this method adds no size check of
        /// its own.
        /// </summary>
        public static RoomPrivateSeatBinding060 Decode(byte[] bytes, int maximumBytes) => new RoomPrivateSeatBinding060(FrozenSchema060.Decode(bytes, Reference, maximumBytes));
        public string OwnerId => Field("ownerId").AsString();
        /// <summary>
        /// The generation is not converted to a number: a new ContractModel060 tagged with the
        /// positive unsigned 64-bit decimal definition is built on each read, so callers compare or
        /// parse it through that model.
        /// </summary>
        public ContractModel060 OwnerGeneration => new ContractModel060(Field("ownerGeneration"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public string GroupId => Field("groupId").AsString();
        public string LeaseId => Field("leaseId").AsString();
        public int LocalSlot => Field("localSlot").AsInt32();
        public int GlobalSeat => Field("globalSeat").AsInt32();
        public string ActorId => Field("actorId").AsString();
        public ContractModel060 AuthorityEpoch => new ContractModel060(Field("authorityEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        /// <summary>
        /// Calls Field twice and returns null only when the field's kind is JSON null. For
        /// "profileRevision": null the result is null; for any non-null value the raw JsonValue060
        /// comes back unconverted.
        /// </summary>
        public JsonValue060 ProfileRevision => Field("profileRevision").Kind != JsonKind060.Null ? Field("profileRevision") : null;
        public string ConfigurationHash => Field("configurationHash").AsString();
        public string ContentVersion => Field("contentVersion").AsString();
        public string SourceKind => Field("sourceKind").AsString();
        /// <summary>
        /// Life is read as an unsigned 32-bit value, while slot and seat indexes are read as signed
        /// Int32.
        /// </summary>
        public uint Life => Field("life").AsUInt32();
        /// <summary>
        /// Eligibility is tagged with a definition from the availability schema document, not the
        /// room schema used by the rest of this class.
        /// </summary>
        public ContractModel060 Eligibility => new ContractModel060(Field("eligibility"), "server060-whole-party-consolidation1--control-auth--availability.schema.proposal.json#/$defs/BoundAdmissionEligibility");
    }

    /// <summary>
    /// Bot seat binding: it carries a seat, actor, controller epoch, source kind, configuration
    /// hash and life, with no owner, group, lease or local slot.
    /// </summary>
    public sealed class RoomBotBinding060 : ContractModel060 {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/BotBinding";
        public RoomBotBinding060(JsonValue060 value) : base(value, Reference) { }
        public static RoomBotBinding060 Decode(byte[] bytes, int maximumBytes) => new RoomBotBinding060(FrozenSchema060.Decode(bytes, Reference, maximumBytes));
        public int GlobalSeat => Field("globalSeat").AsInt32();
        public string ActorId => Field("actorId").AsString();
        /// <summary>
        /// Uses the same positive decimal definition as the epochs on private bindings, returned as
        /// a new wrapper per access.
        /// </summary>
        public ContractModel060 ControllerEpoch => new ContractModel060(Field("controllerEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public string SourceKind => Field("sourceKind").AsString();
        public string ConfigurationHash => Field("configurationHash").AsString();
        public uint Life => Field("life").AsUInt32();
    }

    /// <summary>
    /// Public card exposing only the global seat, character id and display name.
    /// </summary>
    public sealed class RoomPublicParticipantCard060 : ContractModel060 {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/PublicParticipantCard";
        public RoomPublicParticipantCard060(JsonValue060 value) : base(value, Reference) { }
        public static RoomPublicParticipantCard060 Decode(byte[] bytes, int maximumBytes) => new RoomPublicParticipantCard060(FrozenSchema060.Decode(bytes, Reference, maximumBytes));
        public int GlobalSeat => Field("globalSeat").AsInt32();
        public string CharacterId => Field("characterId").AsString();
        public string DisplayName => Field("displayName").AsString();
    }

    /// <summary>
    /// Declares no properties of its own; the value is read through ContractModel060's members, and
    /// the reference only selects the ActorId definition.
    /// </summary>
    public sealed class RoomActorId060 : ContractModel060 {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/ActorId";
        public RoomActorId060(JsonValue060 value) : base(value, Reference) { }
        public static RoomActorId060 Decode(byte[] bytes, int maximumBytes) => new RoomActorId060(FrozenSchema060.Decode(bytes, Reference, maximumBytes));
    }

    /// <summary>
    /// Like RoomActorId060, a bare wrapper whose content is reached through the base class.
    /// </summary>
    public sealed class RoomOccupiedLife060 : ContractModel060 {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/OccupiedLife";
        public RoomOccupiedLife060(JsonValue060 value) : base(value, Reference) { }
        public static RoomOccupiedLife060 Decode(byte[] bytes, int maximumBytes) => new RoomOccupiedLife060(FrozenSchema060.Decode(bytes, Reference, maximumBytes));
    }

    /// <summary>
    /// Group bound to a lease and owner generation, with roster and mapping epochs, an eligibility
    /// state string and its list of bound seats.
    /// </summary>
    public sealed class RoomBoundOwnedGroup060 : ContractModel060 {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/BoundOwnedGroup";
        public RoomBoundOwnedGroup060(JsonValue060 value) : base(value, Reference) { }
        public static RoomBoundOwnedGroup060 Decode(byte[] bytes, int maximumBytes) => new RoomBoundOwnedGroup060(FrozenSchema060.Decode(bytes, Reference, maximumBytes));
        public string GroupId => Field("groupId").AsString();
        public string LeaseId => Field("leaseId").AsString();
        public ContractModel060 OwnerGeneration => new ContractModel060(Field("ownerGeneration"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public ContractModel060 RosterEpoch => new ContractModel060(Field("rosterEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public ContractModel060 MappingEpoch => new ContractModel060(Field("mappingEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        /// <summary>
        /// Array maps each element of "seats" to a new RoomBoundOwnedSeat060, so each read of Seats
        /// builds fresh wrappers.
        /// </summary>
        public IReadOnlyList<RoomBoundOwnedSeat060> Seats => Array(Field("seats"), v => new RoomBoundOwnedSeat060(v));
        public string EligibilityState => Field("eligibilityState").AsString();
    }

    /// <summary>
    /// One seat inside a bound group: local slot, global seat, actor, mapping epoch, life and wire
    /// index, plus an eligibility model.
    /// </summary>
    public sealed class RoomBoundOwnedSeat060 : ContractModel060 {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/BoundOwnedSeat";
        public RoomBoundOwnedSeat060(JsonValue060 value) : base(value, Reference) { }
        public static RoomBoundOwnedSeat060 Decode(byte[] bytes, int maximumBytes) => new RoomBoundOwnedSeat060(FrozenSchema060.Decode(bytes, Reference, maximumBytes));
        public int LocalSlot => Field("localSlot").AsInt32();
        public int GlobalSeat => Field("globalSeat").AsInt32();
        public string ActorId => Field("actorId").AsString();
        /// <summary>
        /// Each seat carries its own mapping epoch, separate from the group-level MappingEpoch.
        /// </summary>
        public ContractModel060 MappingEpoch => new ContractModel060(Field("mappingEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public uint Life => Field("life").AsUInt32();
        /// <summary>
        /// WireIndex is read as Int32 alongside the slot and seat indexes.
        /// </summary>
        public int WireIndex => Field("wireIndex").AsInt32();
        public ContractModel060 Eligibility => new ContractModel060(Field("eligibility"), "server060-whole-party-consolidation1--control-auth--availability.schema.proposal.json#/$defs/BoundAdmissionEligibility");
    }

    /// <summary>
    /// Seat request inside a reserved group: the slot and global seat it targets and the fighter
    /// asked for.
    /// </summary>
    public sealed class RoomReservedSeatIntent060 : ContractModel060 {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/ReservedSeatIntent";
        public RoomReservedSeatIntent060(JsonValue060 value) : base(value, Reference) { }
        public static RoomReservedSeatIntent060 Decode(byte[] bytes, int maximumBytes) => new RoomReservedSeatIntent060(FrozenSchema060.Decode(bytes, Reference, maximumBytes));
        public int LocalSlot => Field("localSlot").AsInt32();
        public int GlobalSeat => Field("globalSeat").AsInt32();
        /// <summary>
        /// The fighter id is tagged with a definition from the fighter eligibility schema document.
        /// </summary>
        public ContractModel060 RequestedFighterId => new ContractModel060(Field("requestedFighterId"), "release060-fighter-eligibility-companion-root9--eligibility.schema.proposal.json#/$defs/fighterId");
    }

    /// <summary>
    /// Reserved group: it has the same group, lease, owner generation and eligibility state fields
    /// as RoomBoundOwnedGroup060, but no roster or mapping epochs.
    /// </summary>
    public sealed class RoomReservedGroup060 : ContractModel060 {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--room.schema.proposal.json#/$defs/ReservedGroup";
        public RoomReservedGroup060(JsonValue060 value) : base(value, Reference) { }
        public static RoomReservedGroup060 Decode(byte[] bytes, int maximumBytes) => new RoomReservedGroup060(FrozenSchema060.Decode(bytes, Reference, maximumBytes));
        public string GroupId => Field("groupId").AsString();
        public string LeaseId => Field("leaseId").AsString();
        public ContractModel060 OwnerGeneration => new ContractModel060(Field("ownerGeneration"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        public string EligibilityState => Field("eligibilityState").AsString();
        /// <summary>
        /// Seats here are intents, not bound seats, so they carry no actor, life or wire index; the
        /// list is rebuilt on each read.
        /// </summary>
        public IReadOnlyList<RoomReservedSeatIntent060> Seats => Array(Field("seats"), v => new RoomReservedSeatIntent060(v));
    }
}
