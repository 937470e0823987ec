using System;
using System.Linq;
using UnityEngine;

namespace Syvotix.Online.Client
{
    public static partial class OnlineHumanRoomsWire056
    {
        [Serializable] private sealed class CreateRequest056
        {
            public string operationId, displayName, configurationHash, canonicalJson;
            public long expectedProfileRevision;
            public HumanJoinParticipant056[] participants;
        }

        /// <summary>
        /// The body of POST /api/human-rooms: the creator's canonical configuration with its hash,
        /// the local participants and the profile revision they were read at. Null when any part
        /// would be refused.
        /// </summary>
        public static string CreateJson(string operationId, string displayName, NativeUserHumanConfig056 blueprint, HumanJoinParticipant056[] participants, long profileRevision)
        {
            if (!Guid.TryParseExact(operationId, "D", out _) || blueprint == null || !blueprint.Valid() || !Participants(participants) || profileRevision < 1 ||
                displayName == null || displayName.Length < 1 || displayName.Length > 64 || displayName.Any(char.IsControl))
                return null;
            return JsonUtility.ToJson(new CreateRequest056
            {
                operationId = operationId, displayName = displayName, configurationHash = blueprint.ConfigurationHash(), canonicalJson = blueprint.Canonical(),
                expectedProfileRevision = profileRevision, participants = participants.OrderBy(p => p.localSlot).ToArray()
            });
        }
    }
}
