using System;
using System.Threading.Tasks;

namespace Syvotix.Online {
    /// <summary>Serializes dictionary-mutating disposal after a captured lifetime operation.</summary>
    public static class BoundedLifetimeDisposal {
        public static async Task Drain(
            Task pending,
            TimeSpan maximum,
            Action dispose)
        {
            if (pending == null || dispose == null)
                throw new ArgumentNullException();
            // The wait returns without throwing on timeout, so completion is checked explicitly
            // afterwards.
            await BoundedReleaseWait.Wait(
                pending,
                System.Threading.CancellationToken.None,
                maximum)
                .ConfigureAwait(false);
            if(!pending.IsCompleted)
            {
                // On timeout disposal is deferred until the pending task ends, so dispose never
                // runs alongside it.
                _=AfterDrain(pending,dispose);
                throw new TimeoutException("Host release drain deadline");
            }
            // Runs only once pending has completed within the deadline.
            dispose();
        }

        private static async Task AfterDrain(Task pending,Action dispose)
        {
            // Publish a retryable closure state now; dictionary disposal resumes
            // after the stale task has actually drained.
            try
            {
                await pending.ConfigureAwait(false);
            }
            finally
            {
                dispose();
            }
        }
    }
}
