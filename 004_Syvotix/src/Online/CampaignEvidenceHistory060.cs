/*
 * Keeps up to four recently emitted full-evidence records, keyed by their full sequence, and turns
 * one into a durable confirmation when an applied intent matches it and a caller predicate says it
 * is still current. Emitted and Confirm both first advance a shared clock. The clock rejects time
 * that goes backwards and prunes records that are eight or more time units old. A second class
 * keeps a start latch closed until a frozen set of seat bindings covers exactly the required
 * seats, groups consistently by connection, and still equals the live bindings. After release, the
 * latch answers only repeats of the same authorization and epoch.
 */
using System;
using System.Collections.Generic;
namespace Syvotix.Online
{
    // Emission time is caller-supplied monotonic time.  One emitted seat/date/hash can
    // have only the durable confirmation created for that first emission.
    public sealed class CampaignEmittedHistory060
    {
        /// <summary>
        /// Confirmation stays null until the first successful Confirm for this entry; every later
        /// match returns that same object.
        /// </summary>
        private sealed class Entry
        {
            public CampaignFullEvidence060 Evidence;
            public double Emitted;
            public CampaignFullConfirmation060 Confirmation;
        }
        private readonly List<Entry> entries = new List<Entry>(4);
        /// <summary>
        /// Starting at -1 lets the first call use any non-negative time, including zero.
        /// </summary>
        private double last = -1d;
        private void Time(double now)
        {
            if (double.IsNaN(now) || double.IsInfinity(now) || now < 0d || now < last) throw new ArgumentException("Monotonic evidence clock");
            last = now;
            // Pruning is inclusive: an entry emitted at 3 is dropped once now reaches 11, because
            // 11 - 3 = 8.
            entries.RemoveAll(e => now - e.Emitted >= 8d);
        }
        public void Emitted(CampaignFullEvidence060 evidence, double now)
        {
            Time(now);
            if (evidence == null) throw new ArgumentNullException("evidence");
            // Only retained entries are checked, so a sequence whose entry was pruned or evicted
            // can be emitted again.
            foreach (Entry existing in entries)
                if (existing.Evidence.FullSequence == evidence.FullSequence) throw new InvalidOperationException("Duplicate emission sequence");
            // At capacity the oldest insertion is evicted to make room.
            if (entries.Count == 4) entries.RemoveAt(0);
            entries.Add(new Entry{ Evidence = evidence, Emitted = now });
        }
        public bool Confirm(CampaignAppliedFullIntent060 intent, double now, Func<CampaignFullEvidence060, bool> current, out CampaignFullConfirmation060 confirmation, out bool first)
        {
            Time(now); confirmation = null; first = false;
            // The clock has already advanced here, even when the call then fails on a null
            // argument.
            if (intent == null || current == null) return false;
            foreach (Entry entry in entries)
            {
                if (!entry.Evidence.Matches(intent)) continue;
                // The first matching entry decides the result; if the predicate rejects it, later
                // entries are not tried.
                if (!current(entry.Evidence)) return false;
                first = entry.Confirmation == null;
                // The confirmation records both the original emission time and the time of this
                // first confirmation.
                if (first) entry.Confirmation = new CampaignFullConfirmation060(entry.Evidence, entry.Emitted, now);
                confirmation = entry.Confirmation;
                return true;
            }
            return false;
        }
        /// <summary>
        /// The clock value is kept, so times after Clear must still not go backwards.
        /// </summary>
        public void Clear() { entries.Clear(); }
        public int Count { get { return entries.Count; } }
    }

    // Fresh-start latch.
    public sealed class CampaignInitialStartLatch060
    {
        public sealed class Binding
        {
            public int Seat, LocalSlot;
            public Guid Owner, Lease, Receipt;
            public long Connection;
            public ulong AuthorityEpoch;
            public uint Life;
            public bool DurableAck, AppliedFull;
            /// <summary>
            /// Equality also requires both sides to carry DurableAck and AppliedFull, so two
            /// otherwise identical unacknowledged bindings are not Same.
            /// </summary>
            public bool Same(Binding other) { return other != null && Seat == other.Seat && LocalSlot == other.LocalSlot && Owner == other.Owner && Lease == other.Lease && Receipt == other.Receipt && Connection == other.Connection && AuthorityEpoch == other.AuthorityEpoch && Life == other.Life && DurableAck && AppliedFull && other.DurableAck && other.AppliedFull; }
            /// <summary>
            /// Seat and LocalSlot must lie in 0..3 so that they fit the four-bit masks used by the
            /// latch.
            /// </summary>
            public bool Valid { get { return Seat >= 0 && Seat < 4 && LocalSlot >= 0 && LocalSlot < 4 && Owner != Guid.Empty && Lease != Guid.Empty && Receipt != Guid.Empty && Connection > 0L && AuthorityEpoch > 0UL && Life > 0U && DurableAck && AppliedFull; } }
        }
        private readonly int requiredMask;
        private long acceptedEpoch;
        private Guid acceptedAuthorization;
        public int RequiredMask { get { return requiredMask; } }
        public bool Held { get; private set; }
        /// <summary>
        /// The mask must be non-zero and use only the low four bits: 5 selects seats 0 and 2, while
        /// 16 is rejected.
        /// </summary>
        public CampaignInitialStartLatch060(int mask) { if (mask <= 0 || (mask & ~15) != 0) throw new ArgumentException("Invalid selected campaign seats"); requiredMask = mask; Held = true; }
        public bool TryRelease(Guid authorization, long epoch, DateTimeOffset expiresAt, DateTimeOffset now, Binding[] frozen, Func<int, Binding> current)
        {
            // Once released, the arguments other than authorization and epoch are ignored, and
            // only the accepted pair returns true.
            if (!Held) return authorization == acceptedAuthorization && epoch == acceptedEpoch;
            if (authorization == Guid.Empty || epoch <= 0L || expiresAt <= now || frozen == null || current == null) return false;
            int seen = 0;
            var connections = new Dictionary<long, List<Binding>>();
            foreach (Binding binding in frozen)
            {
                // A binding fails if it is invalid, sits on a seat outside the mask, or repeats a
                // seat already seen.
                if (binding == null || !binding.Valid || (requiredMask & (1 << binding.Seat)) == 0 || (seen & (1 << binding.Seat)) != 0) return false;
                seen |= 1 << binding.Seat;
                List<Binding> list;
                if (!connections.TryGetValue(binding.Connection, out list)) { list = new List<Binding>(); connections.Add(binding.Connection, list); }
                list.Add(binding);
            }
            // Together with the per-binding check above, this means every required seat appears
            // exactly once.
            if (seen != requiredMask) return false;
            foreach (List<Binding> list in connections.Values)
            { int slots = 0; var first = list[0]; foreach (Binding binding in list) { if (binding.Owner != first.Owner || binding.Lease != first.Lease || (slots & (1 << binding.LocalSlot)) != 0) return false; slots |= 1 << binding.LocalSlot; } if (slots != (1 << list.Count) - 1) return false; }
            // Each frozen binding must still equal the live binding that current returns for its
            // seat.
            foreach (Binding binding in frozen) if (!binding.Same(current(binding.Seat))) return false;
            // State changes only after every check has passed, so a failed attempt leaves the
            // latch held.
            acceptedAuthorization = authorization; acceptedEpoch = epoch; Held = false; return true;
        }
    }
}
