/*
 * Limits campaign reads and writes to one run id inside a parent save backend: every key gets the
 * run id and a slash as a prefix before it reaches the underlying storage. Access goes through
 * WithSelected, which hands the caller read and write delegates; these recheck ownership before
 * and after each storage call and stop working once the operation returns. Ownership holds only
 * while the scope is open, any namespace lease is held, the supplied predicate passes and
 * MvpSaveStore.Backend is still the parent. Disposing the scope disposes its lease.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Syvotix.Progression
{
    public sealed class OwnedBrowserCampaignStorage060 : IDisposable
    {
        private readonly IMvpSaveBackend parent;
        private readonly IMvpSaveBackend storage;
        /// <summary>
        /// Consulted on every Current check; if it throws, the scope treats ownership as lost.
        /// </summary>
        private readonly Func<bool> independentlyReviewedCurrent;
        private readonly string runId;
        private readonly OwnedBrowserNamespaceLease060 namespaceLease;
        private bool closed;
        /// <summary>
        /// Set while WithSelected runs; a call made during another one is refused.
        /// </summary>
        private bool busy;

        public string ExactRunId { get { return runId; } }
        public ulong AcceptedEpoch { get { return 1UL; } }
        /// <summary>
        /// Reading this runs Current, which can dispose a lease-backed scope that fails the check.
        /// </summary>
        public ulong CurrentEpoch { get { return Current() ? 1UL : 0UL; } }

        private OwnedBrowserCampaignStorage060(IMvpSaveBackend parentValue, IMvpSaveBackend actual,
            Func<bool> reviewed, string id, OwnedBrowserNamespaceLease060 lease = null)
        {
            namespaceLease = lease;
            parent = parentValue;
            storage = actual;
            independentlyReviewedCurrent = reviewed;
            runId = id;
        }

        internal static bool TryMintCurrentBrowser(OwnedBrowserNamespaceLease060 lease,
            Func<bool> independentlyReviewedNamespaceOwnershipCurrent, out OwnedBrowserCampaignStorage060 scope)
        {
            _ = lease?.ExactRunId;
            scope = null;
            return false;
        }

        // Native string-boundary fixture only: not Unity, and it does not satisfy security/container/runtime evidence.
        internal static OwnedBrowserCampaignStorage060 CreateNativeStringFixture(IMvpSaveBackend parent, IMvpSaveBackend observedStringStorage, string exactRunId, Func<bool> reviewed)
        {
            Guid parsed;
            // Fixture run ids must be a Guid in "N" format: 32 hex digits without hyphens.
            if (parent == null || observedStringStorage == null || reviewed == null || !Guid.TryParseExact(exactRunId, "N", out parsed)) throw new ArgumentException("Exact fixture context required");
            return new OwnedBrowserCampaignStorage060(parent, observedStringStorage, reviewed, exactRunId);
        }

        /// <summary>
        /// Closed and the lease are checked again after the predicate runs, so a change during it
        /// is still caught. A lease-backed scope that fails disposes itself and stays closed;
        /// without a lease a failure just returns false.
        /// </summary>
        private bool Current()
        {
            try
            {
                var current = !closed && (namespaceLease == null || namespaceLease.IsHeldWithoutCallbacks060) &&
                    independentlyReviewedCurrent() && ReferenceEquals(MvpSaveStore.Backend, parent) &&
                    (namespaceLease == null || namespaceLease.IsHeldWithoutCallbacks060) && !closed;
                if (!current && namespaceLease != null) Dispose();
                return current;
            }
            catch // lose the lease rather than relying on a reviewed predicate's exception safety.
            {
                if (namespaceLease != null) Dispose();
                return false;
            }
        }
        /// <summary>
        /// Once closed, every later Current check fails; a second Dispose changes nothing, because
        /// the lease ignores repeat calls.
        /// </summary>
        public void Dispose()
        {
            closed = true;
            namespaceLease?.Dispose();
        }
        /// <summary>
        /// Same test as Current without the predicate, using PeekCurrentBackend060, so it neither
        /// creates a default backend nor disposes the scope.
        /// </summary>
        public bool CurrentWithoutCallbacks060 { get { return !closed && (namespaceLease == null || namespaceLease.IsHeldWithoutCallbacks060) && ReferenceEquals(MvpSaveStore.PeekCurrentBackend060, parent); } }
        public int LastOperationWritesReported { get; private set; } // observation only; never authority.

        /// <summary>
        /// Runs operation with no terminal step.
        /// </summary>
        public T WithSelected<T>(Func<Func<string, string>, Action<string, string>, T> operation)
        {
            return WithSelected(operation, null);
        }

        // The terminal callback receives only selected-key reads and is fenced by the same authenticated scope as
        // the operation. There is deliberately no Read, Backend parameter, or backend property to call from loaders.
        public T WithSelected<T>(Func<Func<string, string>, Action<string, string>, T> operation,
            Action<Func<string, string>> terminal)
        {
            // A null operation, a call during another one or a scope that is no longer current all
            // throw InvalidOperationException before busy is set.
            if (operation == null || busy || !Current()) throw new InvalidOperationException("Current independently owned browser namespace absent");
            busy = true;
            // The delegates read this captured variable when they run; the finally sets it false,
            // so delegates kept past this call throw.
            bool active = true;
            LastOperationWritesReported = 0;
            try
            {
                // Guards run before and after storage.Read, so a value is returned only if
                // ownership still holds after the read; keys must also pass
                // ExactCampaignMigration060.Key.
                Func<string, string> read = key => { Guard(active, key); var result = storage.Read(runId + "/" + key); Guard(active, key); return result; };
                Action<string, string> write = delegate (string key, string text)
                {
                    Guard(active, key);
                    // Text must be non-null and encode to at most 4194304 bytes of UTF-8; the
                    // throwing encoder also rejects unpaired surrogates. The write count rises
                    // before the closing guard runs.
                    if (text == null || new UTF8Encoding(false, true).GetByteCount(text) > 4194304) throw new InvalidDataException("Bounded browser envelope required");
                    storage.Write(runId + "/" + key, text); LastOperationWritesReported += 1; Guard(active, key);
                };
                var result = operation(read, write);
                // Ownership is checked once more after operation returns; a revoked scope throws
                // instead of returning the result.
                if (!Current()) throw new InvalidOperationException("Browser ownership revoked after observed operation");
                // Terminal reads check CurrentWithoutCallbacks060 instead of Current, so the
                // predicate is not called during them.
                if (terminal != null) terminal(delegate (string key)
                {
                    if (!active || !CurrentWithoutCallbacks060 || !ExactCampaignMigration060.Key(key)) throw new InvalidOperationException("Terminal browser selection closed");
                    var text = storage.Read(runId + "/" + key);
                    if (!CurrentWithoutCallbacks060) throw new InvalidOperationException("Terminal browser scope changed");
                    return text;
                });
                return result;
            }
            finally { active = false; busy = false; }
        }
        /// <summary>
        /// Runs the full Current check, so a failed guard in a lease-backed scope also disposes it.
        /// </summary>
        private void Guard(bool active, string key)
        {
            if (!active || !Current() || !ExactCampaignMigration060.Key(key)) throw new InvalidOperationException("Owned browser selected operation closed");
        }
        private sealed class BrowserBridge : IMvpSaveBackend
        {
            private readonly OwnedBrowserNamespaceLease060 lease;
            internal BrowserBridge(OwnedBrowserNamespaceLease060 value) { lease = value; }
            public string Read(string key) { throw new PlatformNotSupportedException(); }
            public void Write(string key, string value) { throw new PlatformNotSupportedException(); }
            public void Delete(string key) { throw new NotSupportedException("No delete/migration operation provided"); }
        }
    }

    internal sealed class OwnedBrowserNamespaceLease060 : IDisposable
    {
        private static int nextHandle;
        private readonly int handle;
        private readonly string run;
        private readonly string epoch;
        private readonly long began;
        private bool closed;
        internal string ExactRunId { get { return run; } }
        internal int Handle { get { return handle; } }
        internal string Epoch { get { return epoch; } }
        private OwnedBrowserNamespaceLease060(string id, string generation)
        {
            run = id;
            epoch = generation;
            // checked makes handle numbering throw on overflow instead of wrapping.
            handle = checked(++nextHandle);
            began = Stopwatch.GetTimestamp();
        }
        internal static bool TryBegin(string exactRunId, ulong generation, out OwnedBrowserNamespaceLease060 lease)
        {
            lease = null;
            if (generation == 0UL || nextHandle == int.MaxValue || !Guid.TryParseExact(exactRunId, "N", out _) || exactRunId != exactRunId.ToLowerInvariant()) return false;
            return false;
        }
        internal int Poll()
        {
            return -1;
        }
        internal bool IsHeldWithoutCallbacks060
        {
            get { return false; }
        }
        /// <summary>
        /// Only the first call changes state.
        /// </summary>
        public void Dispose()
        {
            if (closed) return;
            closed = true;
        }
    }
}
