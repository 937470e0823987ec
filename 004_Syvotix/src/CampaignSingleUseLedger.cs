/*
 * Declares two serializable records: a proof describing one upgrade-coin source drop and its grid
 * cell, and a collection record tying a drop to its collector, room, lease, generation and tick.
 * Both default series to the same string.
 */
using System;

namespace Syvotix
{
    [Serializable] public sealed class CampaignUpgradeSourceProof
    {
        public string map, sourceId, dropId, receipt;
        public int ordinal, amount, cellX, cellY;
        public string series = "upgrade-coins-v1";
    }
    [Serializable] public sealed class TrustedCampaignCollection
    {
        public string map, dropId, sourceId, collectorActorId, admittedProfileId, controllerProfileId, roomId, leaseId, contentVersion, sourceTableSha256;
        public long generation, simulationTick;
        public bool botCollector;
        public string series = "upgrade-coins-v1";
    }
}
