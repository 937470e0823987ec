/*
 * Keeps a stored record, keyed by operation id, of each operation's exact request body together
 * with its state and last response, so the same bytes can be found again by id.
 * JournalOperation060 is an immutable snapshot that turns into a JSON record and back, checking
 * the stored body hash when read. OriginalJournal060 runs every store access through one
 * semaphore. PrepareAsync writes the first record for an id or returns the one already stored,
 * TransitionAsync moves a record to a new state and response, and LoadAsync and PendingAsync read
 * records back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Syvotix.Contracts060;

namespace Syvotix.Client060
{
    /// <summary>
    /// Immutable value: every byte array is copied on the way in and on the way out, and BodySha256
    /// is always computed from the body here rather than taken from a caller.
    /// </summary>
    public sealed class JournalOperation060
    {
        public readonly string Id, Method, Route, Family, Kind, Context, BodySha256;
        public readonly OriginalState060 State;
        private readonly byte[] body;
        private readonly byte[] response;
        /// <summary>
        /// Each read returns a fresh copy, so editing the returned array cannot change the stored
        /// body or response.
        /// </summary>
        public byte[] BodyBytes { get { return (byte[])body.Clone(); } }
        public byte[] ResponseBytes { get { return (byte[])response.Clone(); } }

        public JournalOperation060(string id, string method, string route, string family, string kind, string context,
            byte[] exactBody, OriginalState060 state, byte[] exactResponse = null)
        {
            // The id is handed to ContractDomains060.Uuid before any field is set, and its result
            // is discarded, so any check it makes runs first.
            ContractDomains060.Uuid(id);
            if (exactBody == null || context == null || family == null || kind == null) { throw new ArgumentNullException(); }
            Id = id; Method = method; Route = route; Family = family; Kind = kind; Context = context;
            // Cloned so that later writes to the caller's array cannot change the body after its
            // hash is taken.
            body = (byte[])exactBody.Clone();
            // A null response becomes a zero-length array, so Record and ResponseBytes never meet
            // null.
            response = exactResponse == null ? new byte[0] : (byte[])exactResponse.Clone();
            BodySha256 = ExactHash060.Sha256(body);
            State = state;
        }

        /// <summary>
        /// Builds a copy through the constructor, which recomputes the hash. A null response keeps
        /// the current bytes: With(Committed) after an InFlight record that held response R yields
        /// Committed with R.
        /// </summary>
        internal JournalOperation060 With(OriginalState060 state, byte[] response = null)
        {
            return new JournalOperation060(Id, Method, Route, Family, Kind, Context, body, state, response ?? this.response);
        }

        /// <summary>
        /// Compares identity only: State and response are ignored, so a record that has since
        /// advanced still matches the caller's earlier copy. The hash check is a cheap early exit,
        /// and the byte loop confirms the match.
        /// </summary>
        internal bool Same(JournalOperation060 other)
        {
            if (Id != other.Id || Method != other.Method || Route != other.Route || Family != other.Family ||
                Kind != other.Kind || Context != other.Context || BodySha256 != other.BodySha256 ||
                body.Length != other.body.Length) { return false; }
            for (int i = 0; i < body.Length; i++) { if (body[i] != other.body[i]) { return false; } }
            return true;
        }

        /// <summary>
        /// Bytes are stored as base64 strings and the state as its enum name. Read expects exactly
        /// these keys.
        /// </summary>
        internal byte[] Record()
        {
            return JsonWrite060.Object(new[] { "id", JsonWrite060.Quote(Id), "method", JsonWrite060.Quote(Method), "route", JsonWrite060.Quote(Route),
                "family", JsonWrite060.Quote(Family), "kind", JsonWrite060.Quote(Kind), "context", JsonWrite060.Quote(Context),
                "body", JsonWrite060.Quote(Convert.ToBase64String(body)), "bodySha256", JsonWrite060.Quote(BodySha256), "state", JsonWrite060.Quote(State.ToString()),
                "response", JsonWrite060.Quote(Convert.ToBase64String(response)) });
        }

        internal static JournalOperation060 Read(byte[] record)
        {
            // Parser and reader errors propagate to the caller, because nothing here catches them.
            JsonObjectReader060 r = new JsonObjectReader060(StrictJson060.Parse(record, new JsonLimits060(4 << 20, 3, 32, 3 << 20, 0, 12)));
            string id = r.Required("id").AsString(), method = r.Required("method").AsString(), route = r.Required("route").AsString(),
                family = r.Required("family").AsString(), kind = r.Required("kind").AsString(), context = r.Required("context").AsString();
            byte[] body = Convert.FromBase64String(r.Required("body").AsString());
            string sha = r.Required("bodySha256").AsString();
            // Enum.TryParse also accepts numeric strings, so "42" would parse. IsDefined then
            // rejects any value that has no named member, and matching is case-sensitive because
            // ignoreCase is false.
            OriginalState060 state; if (!Enum.TryParse<OriginalState060>(r.Required("state").AsString(), false, out state) || !Enum.IsDefined(typeof(OriginalState060), state)) { throw new InvalidDataException("invalid_metadata"); }
            // Complete is called only after every expected field has been read.
            byte[] response = Convert.FromBase64String(r.Required("response").AsString()); r.Complete();
            JournalOperation060 operation = new JournalOperation060(id, method, route, family, kind, context, body, state, response);
            // The constructor hashed the decoded body, so a mismatch means the body and the stored
            // hash disagree.
            if (operation.BodySha256 != sha) { throw new InvalidDataException("invalid_metadata"); }
            return operation;
        }
    }

    /// <summary>
    /// Every public method except the constructor holds serial while it touches the store, so reads
    /// and writes through one instance never overlap.
    /// </summary>
    public sealed class OriginalJournal060
    {
        private readonly IPrivateJournalStore060 store;
        /// <summary>
        /// SemaphoreSlim is not reentrant, so the locked methods call LoadCoreAsync and not
        /// LoadAsync, which would wait on itself forever.
        /// </summary>
        private readonly SemaphoreSlim serial = new SemaphoreSlim(1, 1);
        public OriginalJournal060(IPrivateJournalStore060 durablePrivateStore) { store = durablePrivateStore ?? throw new ArgumentNullException("durablePrivateStore"); }

        /// <summary>
        /// Repeating this call with the same operation is harmless: the first call writes the
        /// record and later calls return the stored one.
        /// </summary>
        public async Task<JournalOperation060> PrepareAsync(JournalOperation060 operation, CancellationToken cancellation)
        {
            await serial.WaitAsync(cancellation).ConfigureAwait(false);
            try {
                byte[] existing = await store.ReadAsync(operation.Id, cancellation).ConfigureAwait(false);
                // Returns the stored copy rather than the argument, so the caller sees any state
                // or response already recorded for this id.
                if (existing != null) { JournalOperation060 found = JournalOperation060.Read(existing); if (!found.Same(operation)) { throw new InvalidDataException("operation_body_conflict"); } return found; }
                await store.CommitAsync(operation.Id, operation.Record(), cancellation).ConfigureAwait(false); return operation;
            } finally { serial.Release(); }
        }

        public async Task<JournalOperation060> LoadAsync(string id, CancellationToken cancellation)
        {
            await serial.WaitAsync(cancellation).ConfigureAwait(false);
            try { return await LoadCoreAsync(id, cancellation).ConfigureAwait(false); }
            finally { serial.Release(); }
        }

        /// <summary>
        /// Takes no lock, so the caller must already hold serial. It returns null when the store
        /// has nothing for the id.
        /// </summary>
        private async Task<JournalOperation060> LoadCoreAsync(string id, CancellationToken cancellation)
        {
            byte[] found = await store.ReadAsync(id, cancellation).ConfigureAwait(false);
            return found == null ? null : JournalOperation060.Read(found);
        }

        public async Task<IReadOnlyList<JournalOperation060>> PendingAsync(CancellationToken cancellation)
        {
            // The type check runs before waiting on serial, so a store without an index fails at
            // once without taking the lock.
            IPrivateJournalIndex060 index = store as IPrivateJournalIndex060; if (index == null) { throw new InvalidOperationException("Durable pending index provider required."); }
            await serial.WaitAsync(cancellation).ConfigureAwait(false);
            try
            {
                List<JournalOperation060> pending = new List<JournalOperation060>();
                IReadOnlyList<string> ids = await index.OperationIdsAsync(cancellation).ConfigureAwait(false);
                foreach (string id in ids)
                {
                    JournalOperation060 operation = await LoadCoreAsync(id, cancellation).ConfigureAwait(false);
                    // An id listed by the index but missing from the store fails the whole call
                    // rather than being skipped.
                    if (operation == null) { throw new InvalidDataException("original_body_unavailable"); }
                    // Committed and RejectedNoMutation are left out, so only records still able to
                    // change are returned.
                    if (operation.State == OriginalState060.Prepared || operation.State == OriginalState060.InFlight || operation.State == OriginalState060.Unknown) { pending.Add(operation); }
                }
                return pending.AsReadOnly();
            }
            finally { serial.Release(); }
        }

        public async Task<JournalOperation060> TransitionAsync(JournalOperation060 operation, OriginalState060 state, byte[] response, CancellationToken cancellation)
        {
            await serial.WaitAsync(cancellation).ConfigureAwait(false);
            try
            {
                JournalOperation060 current = await LoadCoreAsync(operation.Id, cancellation).ConfigureAwait(false);
                if (current == null || !current.Same(operation)) { throw new InvalidDataException("operation_body_conflict"); }
                // Terminal states are never rewritten. For example, a Committed record asked to
                // become Unknown is returned unchanged, with no error.
                if (current.State == OriginalState060.Committed || current.State == OriginalState060.RejectedNoMutation)
                {
                    if (state != current.State) { return current; }
                    // When the requested state is the same terminal state, a given response must
                    // match the stored one byte for byte. A null response is accepted.
                    if (response != null && !ExactHash060.EqualBytes(current.ResponseBytes, response)) { throw new InvalidDataException("operation_terminal_conflict"); }
                    return current;
                }
                // From a non-terminal state, the requested state is written as is, and a null
                // response keeps the previously stored bytes.
                JournalOperation060 next = current.With(state, response);
                await store.CommitAsync(next.Id, next.Record(), cancellation).ConfigureAwait(false);
                return next;
            } finally { serial.Release(); }
        }
    }
}
