namespace Syvotix
{
    /// <summary>The campaign start barrier as a room snapshot carries it (phase "waiting" or "started").</summary>
    [System.Serializable]
    public sealed class OnlineCampaignStartSnapshot060
    {
        public string phase, rosterHash;
        public int requiredMask, admittedMask, ackedMask, readyMask;
        public uint levelEpoch;
        public ulong rosterEpoch;
        public long viewEpoch, authorizationEpoch;
    }

    /// <summary>An owned room's verified fighter on one seat, as a room snapshot carries it.</summary>
    [System.Serializable]
    public sealed class OnlineOwnerFighter056
    {
        public int seat, localSlot;
        public string characterId;
        public ulong authorityEpoch;
        public uint currentLife;
    }
}
