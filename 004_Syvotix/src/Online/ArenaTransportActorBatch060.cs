/*
 * Bundles one frame resolver with two actor portions, full and fast, taken from one captured frame
 * against a separately chosen selection. Instances come only from TryPrepare. It builds the
 * resolver, projects full actors, then projects fast actors, and returns false with a null batch
 * if any step fails. Provenance is a fixed value, while Stamp and MatchesCurrent defer to the
 * resolver, so a caller can recheck a newer selection before using the batch.
 */
using Syvotix.World;

namespace Syvotix.Online
{
    /// <summary>Pure transport authority-frame APIs enter only through this exact selected actor bundle.</summary>
    internal sealed class ArenaTransportActorBatch060
    {
        internal readonly ArenaFrameResolver060 Resolver;
        internal readonly ArenaActorPortion060 FullActors, FastActors;

        internal ArenaTransportProvenance060 Provenance
        {
            get { return ArenaTransportProvenance060.SelectedGlobalActorFrame; }
        }

        internal ArenaFrameSelection060 Stamp
        {
            get { return Resolver.Stamp; }
        }

        /// <summary>
        /// Private so that a batch exists only after all three steps in TryPrepare have succeeded.
        /// </summary>
        private ArenaTransportActorBatch060(
            ArenaFrameResolver060 resolver,
            ArenaActorPortion060 full,
            ArenaActorPortion060 fast)
        {
            Resolver = resolver;
            FullActors = full;
            FastActors = fast;
        }

        internal static bool TryPrepare(
            ArenaCapturedFrame060 captured,
            ArenaFrameSelection060 independentlySelected,
            out ArenaTransportActorBatch060 batch)
        {
            batch = null;
            ArenaFrameResolver060 resolver;
            ArenaActorPortion060 full, fast;
            // Short-circuiting keeps the order: no projection is tried without a resolver, and
            // fast actors are projected only after full actors succeed.
            if (!ArenaFrameResolver060.TryCreate(captured, independentlySelected, out resolver)
                || !resolver.TryProjectFullActors(independentlySelected, out full)
                || !resolver.TryProjectFastActors(independentlySelected, out fast))
                return false;
            batch = new ArenaTransportActorBatch060(resolver, full, fast);
            return true;
        }

        internal bool MatchesCurrent(ArenaFrameSelection060 independentlyCurrent)
        {
            return Resolver.MatchesSelected(independentlyCurrent);
        }
    }
}
