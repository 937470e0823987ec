/*
 * Tracks running handler tasks so shutdown can wait for them: TryStart registers each one, Stop
 * closes admission, and Drain waits on whatever remains.
 */
namespace Syvotix.Online
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>Stops admissions and supplies the deterministic shutdown barrier.</summary>
    public sealed class HandleLifetime
    {
        private readonly object sync = new object();
        private readonly HashSet<Task> active = new HashSet<Task>();
        private bool stopped;
        public bool IsStopped { get { lock (sync) return stopped; } }
        public int Count { get { lock (sync) return active.Count; } }

        public bool TryStart(Func<Task> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            TaskCompletionSource<bool> owner = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (sync)
            {
                if (stopped) return false;
                // Registration happens under the lock before the handler starts, so a Drain after
                // Stop always includes it.
                active.Add(owner.Task);
            }
            Run(handler, owner);
            return true;
        }

        /// <summary>
        /// Handler faults are swallowed and the tracked task always completes with true, so Drain
        /// never faults; each task leaves the set when it finishes.
        /// </summary>
        private async Task Run(Func<Task> handler, TaskCompletionSource<bool> source)
        {
            try { await handler().ConfigureAwait(false); source.TrySetResult(true); }
            catch { source.TrySetResult(true); }
            finally { lock (sync) active.Remove(source.Task); }
        }

        public void Stop() { lock (sync) stopped = true; }

        public Task Drain()
        {
            lock (sync)
            {
                // Once stopped, no task can be added, so this snapshot is final.
                if (!stopped) throw new InvalidOperationException("Stop admissions before drain");
                Task[] snapshot = new Task[active.Count];
                active.CopyTo(snapshot);
                return Task.WhenAll(snapshot);
            }
        }
    }
}
