/*
 * Holds the reply and request shapes for creating and joining human rooms, plus pure checks that
 * decide whether a reply or a local request is well formed before the client acts on it. Room
 * parses the descriptor's canonical JSON into a configuration, stores it on the descriptor, then
 * checks all four seats against it. Availability calls Room first and then reads
 * room.configuration, so it depends on that order. Ticket ties a ticket reply back to the join
 * request that produced it. A null top-level argument makes a check return false rather than
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Syvotix.Online.Client
{
    /// <summary>
    /// Each element of rooms has the shape that Availability checks.
    /// </summary>
    [Serializable]
    public sealed class HumanJoinableRooms056 { public HumanRoomAvailability056[] rooms; }
    [Serializable]
    public sealed class HumanCreationReply056
    {
        public string operationId;
        public string roomId;
        public string configurationHash;
        public string pendingExpiresAt;
        public uint createdGeneration;
    }
    [Serializable]
    public sealed class HumanCreatorSeat056
    {
        public int localSlot;
        public int globalSeat;
        public int originalCard;
        public string characterId;
    }
    [Serializable]
    public sealed class HumanCreatorStatus056
    {
        public HumanCreationReply056 creation;
        public HumanRoomDescriptor056 currentRoom;
        public string currentStatus;
        public HumanCreatorSeat056[] creatorSeats;
    }
    /// <summary>
    /// Ticket compares every identity field here against the join request and the expected content
    /// version.
    /// </summary>
    [Serializable]
    public sealed class HumanTicketReply056
    {
        public string operationId;
        public string ticket;
        public string roomId;
        public string leaseId;
        public string configurationHash;
        public string contentVersion;
        /// <summary>
        /// Ticket accepts both expiry strings only if UtcFuture accepts them.
        /// </summary>
        public string ticketExpiresAt;
        public string leaseExpiresAt;
        public uint generation;
        public int protocol;
        public int slots;
        /// <summary>
        /// Ticket requires this array to have exactly slots entries, each between 0 and 3, with
        /// none repeated.
        /// </summary>
        public int[] assignedSeats;
        public long profileRevision;
    }
    [Serializable]
    public sealed class HumanApiError056
    {
        public string error;
        public string code;
        /// <summary>
        /// This flag counts only together with HTTP 409 and one of the four codes listed in
        /// SelectionRetry.
        /// </summary>
        public bool retryableSelectionFailure;
    }
    [Serializable]
    public sealed class HumanJoinRequest056
    {
        public string operationId;
        public string roomId;
        public string configurationHash;
        public uint generation;
        /// <summary>
        /// Ticket requires the reply's profileRevision to equal this value exactly.
        /// </summary>
        public long expectedProfileRevision;
        public HumanJoinParticipant056[] participants;
    }

    // Pure reply/request validators.
    public static partial class OnlineHumanRoomsWire056
    {
        /// <summary>
        /// A profile passes Profile only when its provenance equals this string exactly, including
        /// case.
        /// </summary>
        public const string Provenance = "ExplicitOwnerLocalImport";
        /// <summary>
        /// Checks the owner id with the same canonical-id rule used for room ids. It also requires
        /// a positive revision, a snapshot hash accepted by TrustedRoomConfiguration and a valid
        /// hero list.
        /// </summary>
        public static bool Profile(HumanOwnerProfile056 profile, string owner)
        {
            return profile != null && OnlineClientContract.IsCanonicalRoom(owner) &&
                   profile.ownerUserId == owner && profile.revision > 0 && profile.provenance == Provenance &&
                   TrustedRoomConfiguration.Hash(profile.snapshotHash) && Heroes(profile.heroes);
        }
        /// <summary>
        /// Requires exactly 26 non-null entries with known character ids, damageRank 0 to 5,
        /// armorRank 0 to 3 and no repeated id. For example, 26 valid entries with one id appearing
        /// twice fail the Distinct count.
        /// </summary>
        public static bool Heroes(HumanHeroProgress056[] heroes)
        {
            return heroes != null && heroes.Length == 26 &&
                   heroes.All(h => h != null && NativeUserHumanConfig056.Hero(h.characterId) &&
                       h.damageRank >= 0 && h.damageRank <= 5 && h.armorRank >= 0 && h.armorRank <= 3) &&
                   heroes.Select(h => h.characterId).Distinct().Count() == 26;
        }
        /// <summary>
        /// True only when an entry with that id is also marked available. A null profile or a null
        /// hero list gives false.
        /// </summary>
        public static bool Owns(HumanOwnerProfile056 profile, string hero)
        {
            return profile?.heroes != null &&
                   profile.heroes.Any(h => h.characterId == hero && h.available);
        }
        public static bool Room(HumanRoomDescriptor056 room, string content, string mode)
        {
            NativeUserHumanConfig056 config;
            // Rejects the descriptor if it has a zero generation, a display name outside 1 to 64
            // characters or containing a control character, or a seat count other than four. It
            // also rejects it if the configuration JSON does not read back under the given hash,
            // content and mode.
            if (room == null || !OnlineClientContract.IsCanonicalRoom(room.roomId) || room.generation == 0 ||
                room.displayName == null || room.displayName.Length < 1 || room.displayName.Length > 64 ||
                room.displayName.Any(char.IsControl) || room.seats == null || room.seats.Length != 4 ||
                !NativeUserHumanConfig056.TryRead(room.canonicalJson, room.configurationHash, content, mode, out config))
                return false;
            // The descriptor remains the sole owner of the inspectable configuration.
            room.configuration = config;
            // By this point room.configuration is already assigned, so a descriptor rejected by
            // the seat loop below still carries the parsed configuration.
            var cards = config.OrderedSeats();
            for (int g = 0; g < 4; g++)
            {
                var seat = room.seats[g]; var c = cards[g];
                // Seat g must sit at index g and match the card and role at the same position in
                // OrderedSeats. A localHuman seat must also match the creator slot. When the
                // configuration names a required hero the seat must name the same one; otherwise
                // the seat's hero must be null or empty.
                if (seat == null || seat.globalSeat != g || seat.originalCard != c.card || seat.role != c.role ||
                    (c.role == "localHuman" && seat.creatorLocalSlot != c.localSlot) ||
                    (c.requiredHero != null ? seat.requiredHero != c.requiredHero : !string.IsNullOrEmpty(seat.requiredHero)))
                    return false;
            }
            return true;
        }
        public static bool Availability(HumanRoomAvailability056 value, string content, string mode)
        {
            // The room must also be ready, occupiedHumanSeats must lie between 0 and the
            // configuration's Humans, and the vacancy array length must equal availableOnlineSlots
            // (0 to 4).
            if (value == null || !Room(value.room, content, mode) || !value.room.ready || value.occupiedHumanSeats < 0 ||
                value.occupiedHumanSeats > value.room.configuration.Humans || value.availableOnlineSlots < 0 ||
                value.availableOnlineSlots > 4 || value.onlineVacancies == null || value.onlineVacancies.Length != value.availableOnlineSlots)
                return false;
            // Catches a repeated global seat. For example, vacancies at seats 2 and 2 fail on the
            // second Add.
            var seen = new HashSet<int>();
            foreach (var v in value.onlineVacancies)
            {
                if (v == null || v.globalSeat < 0 || v.globalSeat > 3 || !seen.Add(v.globalSeat)) return false;
                var s = value.room.seats[v.globalSeat];
                // A vacancy must point at an onlineVacancy seat with the same card. If the seat
                // names a hero the vacancy must name the same one; if not, null and empty are
                // treated alike on the vacancy side.
                if (s.role != "onlineVacancy" || s.originalCard != v.originalCard ||
                    (!string.IsNullOrEmpty(s.requiredHero) ? s.requiredHero != v.requiredHero : !string.IsNullOrEmpty(v.requiredHero)))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// A 409 with code stale_generation but the flag unset returns false, as does any other
        /// status with the flag set.
        /// </summary>
        public static bool SelectionRetry(int http, HumanApiError056 error)
        {
            return http == 409 && error != null && error.retryableSelectionFailure &&
                   (error.code == "stale_generation" || error.code == "stale_configuration" ||
                    error.code == "room_not_ready" || error.code == "insufficient_capacity");
        }
        public static bool UtcFuture(string text)
        {
            // The suffix check admits only an explicit Z or +00:00 ending, so a valid time with
            // another offset such as +03:00 is still rejected.
            if (string.IsNullOrEmpty(text) ||
                (!text.EndsWith("Z", StringComparison.Ordinal) && !text.EndsWith("+00:00", StringComparison.Ordinal)))
                return false;
            DateTimeOffset parsed;
            // The parsed time must be strictly later than the current UTC time, so an expiry equal
            // to now fails.
            return DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture,
                       DateTimeStyles.AssumeUniversal, out parsed) && parsed > DateTimeOffset.UtcNow;
        }
        public static bool Participants(HumanJoinParticipant056[] participants)
        {
            // Local slots must be exactly 0 to n-1 in any order. For example, slots {1, 0, 2}
            // pass, {0, 2} fail, and {0, 0} fail because the sorted values 0, 0 differ from 0, 1.
            return participants != null && participants.Length >= 1 && participants.Length <= 4 &&
                   participants.All(p => p != null && NativeUserHumanConfig056.Hero(p.characterId)) &&
                   participants.OrderBy(p => p.localSlot).Select(p => p.localSlot).SequenceEqual(Enumerable.Range(0, participants.Length));
        }
        public static bool Ticket(HumanTicketReply056 reply, HumanJoinRequest056 request, string content)
        {
            // Besides the echoed fields, this requires protocol 2, a lease id passing the
            // canonical-id rule, a ticket of 1 to 2048 characters, one slot per request
            // participant, and distinct seats 0 to 3.
            return reply != null && request != null && reply.operationId == request.operationId &&
                   reply.roomId == request.roomId && reply.generation == request.generation &&
                   reply.configurationHash == request.configurationHash && reply.contentVersion == content &&
                   reply.protocol == 2 && reply.profileRevision == request.expectedProfileRevision &&
                   OnlineClientContract.IsCanonicalRoom(reply.leaseId) && !string.IsNullOrEmpty(reply.ticket) && reply.ticket.Length <= 2048 &&
                   reply.slots == request.participants.Length && reply.assignedSeats != null &&
                   reply.assignedSeats.Length == reply.slots && reply.assignedSeats.All(i => i >= 0 && i < 4) &&
                   reply.assignedSeats.Distinct().Count() == reply.slots &&
                   UtcFuture(reply.ticketExpiresAt) && UtcFuture(reply.leaseExpiresAt);
        }
    }
}
