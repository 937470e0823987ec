/*
 * Holds one captured cooperative completion at a time and gives waiters a task that finishes when
 * its participants' leases may be released. Hold records the result, maps each participant's user
 * id to its lease id and starts a one-shot timer. GetReleaseTask hands out the pending task only
 * for a matching user and lease pair. The task is completed by a matching receipt, a park, Stop or
 * the timer, whichever comes first. One lock guards all state, including the timer callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.ServerResults
{
    public sealed class CapturedLeaseReleaseBarrier : IDisposable
    {
        private readonly TimeSpan bound;
        private readonly object sync = new object();
        private readonly Dictionary<Guid, Guid> owners = new Dictionary<Guid, Guid>();
        private Timer deadline;
        private RoomResult held;
        private TaskCompletionSource<bool> completion;
        private bool stopped;
        public CapturedLeaseReleaseBarrier(TimeSpan? maximumHold = null)
        {
            // With no argument the hold lasts 60 seconds; any value must be above zero and at most
            // 60 seconds, so 90 seconds throws.
            bound = maximumHold ?? TimeSpan.FromSeconds(60);
            if (bound <= TimeSpan.Zero || bound > TimeSpan.FromSeconds(60)) throw new ArgumentOutOfRangeException("maximumHold");
        }
        public void Hold(RoomResult result)
        {
            if (result == null || result.Mode != "coop" || result.Outcome != "completed" || result.Participants.Count > 4)
                throw new ArgumentException("Captured cooperative completion required.");
            lock (sync)
            {
                if (stopped) throw new ObjectDisposedException("CapturedLeaseReleaseBarrier");
                // Repeating Hold for the held ResultId does nothing if room and JSON are
                // unchanged, and conflicts if either differs.
                if (held != null && held.ResultId == result.ResultId)
                {
                    if (held.RoomId != result.RoomId || held.Json != result.Json) throw new OutboxConflictException();
                    return;
                }
                // A different result is refused while the earlier task is still pending; once
                // completed, the new one replaces it.
                if (completion != null && !completion.Task.IsCompleted) throw new InvalidOperationException("Previous captured leases still held.");
                if (deadline != null) deadline.Dispose();
                owners.Clear();
                held = result;
                // Dictionary.Add throws if two participants share a UserId.
                foreach (ResultParticipant participant in result.Participants) owners.Add(participant.UserId, participant.LeaseId);
                // Continuations run asynchronously, so awaiting code never runs inline inside
                // TrySetResult while the lock is held.
                completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                // The timer compares against this captured source, so a timer from an earlier hold
                // cannot complete a later one.
                TaskCompletionSource<bool> current = completion;
                deadline = new Timer(delegate {
                    lock (sync)
                    {
                        if (ReferenceEquals(completion, current)) Complete();
                    }
                }, null, bound, Timeout.InfiniteTimeSpan);
            }
        }
        public Task GetReleaseTask(Guid user, Guid lease)
        {
            lock (sync)
            {
                Guid expected;
                // Unknown users, wrong leases, no hold or a stopped barrier all get an already
                // completed task, so such callers never wait.
                return completion != null && !stopped && owners.TryGetValue(user, out expected) && expected == lease ? completion.Task : Task.CompletedTask;
            }
        }
        public void ReceiptCommitted(RoomResult result, ResultReceipt receipt)
        {
            lock (sync)
            {
                // The receipt must echo the held result's id, room, generation, mode and outcome,
                // and report between zero and the participant count of updated users.
                if (held == null || result == null || held.RoomId != result.RoomId || held.ResultId != result.ResultId || held.Json != result.Json ||
                    receipt == null || receipt.ResultId != held.ResultId || receipt.RoomId != held.RoomId || receipt.Generation != held.Generation ||
                    receipt.Mode != held.Mode || receipt.Outcome != held.Outcome || receipt.ProgressUpdatedUsers < 0 || receipt.ProgressUpdatedUsers > held.Participants.Count)
                    throw new InvalidOperationException("Matching durable receipt required to release captured leases.");
                Complete();
            }
        }
        public bool TryPark(RoomResult result)
        {
            lock (sync)
            {
                if (held == null || result == null || held.RoomId != result.RoomId || held.ResultId != result.ResultId || held.Json != result.Json) return false;
                Complete();
                return true;
            }
        }
        public void Park(RoomResult result)
        {
            if (!TryPark(result)) throw new OutboxConflictException();
        }
        /// <summary>
        /// Callers already hold the lock; TrySetResult makes repeated completion harmless.
        /// </summary>
        private void Complete()
        {
            if (deadline != null) deadline.Dispose();
            deadline = null;
            if (completion != null) completion.TrySetResult(true);
        }
        public void Stop()
        {
            lock (sync)
            {
                // After this flag is set, Hold throws and GetReleaseTask returns a completed task.
                stopped = true;
                Complete();
            }
        }
        public void Dispose()
        {
            Stop();
        }
    }
}
