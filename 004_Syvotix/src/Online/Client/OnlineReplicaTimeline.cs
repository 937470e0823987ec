namespace Syvotix.Online.Client
{
    // Applies only the active world replacement.  Compatible dynamic transport may initially
    // open on the pre-world level/context; it is withheld until the matching full tick arrives.
    public sealed class OnlineReplicaTimeline
    {
        public uint LoadedLevel { get; private set; }
        public uint PendingLevel { get; private set; }
        public uint LastFullTick { get; private set; }
        public uint LastDynamicTick { get; private set; }
        public bool WaitingForWorld { get { return LoadedLevel == 0 || PendingLevel > LoadedLevel; } }

        public bool Full(uint level, uint tick)
        {
            // Level 0 is never valid; an older level, or an older full tick on the same level, is
            // refused.
            if (level == 0 || level < LoadedLevel || (level == LoadedLevel && tick < LastFullTick)) return false;
            if (level != LoadedLevel) LastDynamicTick = 0;
            LoadedLevel = level; LastFullTick = tick;
            // A full snapshot at or above the pending level ends the wait for the world.
            if (PendingLevel <= level) PendingLevel = 0;
            return true;
        }

        public bool Dynamic(uint level, uint tick)
        {
            if (level == 0 || level < LoadedLevel) return false;
            // A dynamic snapshot for a newer level only records it as pending; it applies after
            // that level's full snapshot.
            if (level > LoadedLevel) { if (level > PendingLevel) PendingLevel = level; return false; }
            // Dynamic ticks must not predate the last full snapshot or the last dynamic one.
            if (tick < LastFullTick || tick < LastDynamicTick) return false;
            LastDynamicTick = tick;
            return true;
        }

        // When a full snapshot is ignored because a matching dynamic snapshot is already latest, the
        // dynamic values are still the latest world state.  Only that exact case permits preserving actors.
        public bool PreserveLatestActors(uint level, uint fullTick)
        {
            return level == LoadedLevel && LastDynamicTick >= fullTick;
        }

        public void Reset() { LoadedLevel = PendingLevel = LastFullTick = LastDynamicTick = 0; }
    }
}
