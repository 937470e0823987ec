/*
 * Performs one time-limited read of the account's save capabilities and then answers whether a
 * campaign's save can currently be used. Begin captures the identity and a start time, opens a
 * gate ticket and issues a GET through the transport. Complete checks the reply's timing,
 * identity, status and size, decodes it, and hands the raw bytes to the gate. Tick enforces the
 * deadline while the reply is pending, and CurrentFor rechecks the stored reply against the clock,
 * identity and gate. Dispose ends the instance for good by bumping a generation counter that every
 * callback and check compares against.
 */
using System;
using Syvotix.Progression;

namespace Syvotix
{
    /// <summary>
    /// Observed and Expires bound the time window that CurrentFor accepts.
    /// </summary>
    internal sealed class NormalSaveAssociation060
    {
        internal readonly string Content, Source, Catalog, Owner, Deployment, Evidence;
        internal readonly long Revision;
        internal readonly DateTimeOffset Observed, Expires;
        internal NormalSaveAssociation060(string content, string source, string catalog, string owner,
            string deployment, string evidence, long revision, DateTimeOffset observed, DateTimeOffset expires)
        {
            Content = content; Source = source; Catalog = catalog; Owner = owner; Deployment = deployment;
            Evidence = evidence; Revision = revision; Observed = observed; Expires = expires;
        }
    }
    internal sealed class NormalSaveEntry060
    {
        internal readonly string Id, Namespace, Format, Reason;
        internal readonly int Schema, Slots, MaximumBytes;
        internal readonly bool Supported, Enabled, Verified;
        internal readonly NormalSaveAssociation060 Association;
        internal NormalSaveEntry060(string id, string ns, string format, int schema, int slots, int maximum,
            bool supported, bool enabled, bool verified, string reason, NormalSaveAssociation060 association)
        {
            Id = id; Namespace = ns; Format = format; Schema = schema; Slots = slots; MaximumBytes = maximum;
            Supported = supported; Enabled = enabled; Verified = verified; Reason = reason; Association = association;
        }
    }
    /// <summary>
    /// Decoded reply holding one entry for each campaign name that CurrentFor accepts.
    /// </summary>
    internal sealed class NormalSaveReply060
    {
        internal readonly NormalSaveEntry060 Heroes, Invaders;
        internal NormalSaveReply060(NormalSaveEntry060 heroes, NormalSaveEntry060 invaders)
        { Heroes = heroes; Invaders = invaders; }
    }
    internal sealed class NormalAccountCapabilityRead060 : IDisposable
    {
        private readonly Func<AccountSaveCapabilityIdentity060> identity;
        private readonly Func<long> clock;
        private readonly ICampaignSaveHttp060 transport;
        private readonly string content;
        private readonly AccountSaveCapabilityGate060 gate;
        private AccountSaveCapabilityIdentity060 selected;
        private AccountSaveCapabilityGate060.ReadTicket ticket;
        private NormalSaveReply060 observation;
        /// <summary>
        /// Only Dispose increments generation. started and deadline come from the injected clock,
        /// with deadline 2000 clock units after started.
        /// </summary>
        private long generation, started, deadline;
        /// <summary>
        /// starting is true only while transport.TryBegin runs, so Complete can tell a callback
        /// made during that call.
        /// </summary>
        private bool alive = true, begun, starting, finished;

        internal NormalAccountCapabilityRead060(Func<AccountSaveCapabilityIdentity060> identity, Func<long> clock,
            ICampaignSaveHttp060 transport, string content, IReviewedOrdinarySaveRegistry060 reviewed = null)
        {
            this.identity = identity;
            this.clock = clock;
            this.transport = transport;
            this.content = content;
            this.gate = new AccountSaveCapabilityGate060(identity, reviewed);
        }

        /// <summary>
        /// Also true after Dispose, so on its own it does not mean a reply was accepted.
        /// </summary>
        internal bool Finished { get { return finished; } }
        private bool IdentityCurrent()
        {
            // The generation is read before identity is invoked, so a Dispose triggered inside
            // that call fails the check; an exception also counts as not current.
            long check = generation;
            try
            {
                var value = identity.Invoke();
                return alive && check == generation && value.Registered && value.Owner == selected.Owner
                    && value.Epoch == selected.Epoch;
            }
            catch { return false; }
        }

        internal bool Begin()
        {
            if (!alive || begun || identity == null || clock == null || transport == null) return false;
            try
            {
                selected = identity.Invoke();
                started = clock.Invoke();
                // Requires a registered identity, a non-empty owner, a positive epoch and a start
                // time that leaves room for +2000 without overflowing long.
                if (!selected.Registered || selected.Owner == Guid.Empty || selected.Epoch <= 0
                    || started < 0 || started > long.MaxValue - 2000) { Dispose(); return false; }
                deadline = started + 2000;
                begun = true;
                // Complete hands this ticket back to the gate together with the response bytes.
                ticket = gate.Begin(content, started);
                long serial = generation;
                if (!IdentityCurrent() || !transport.Online) { Dispose(); return false; }
                // A response delivered synchronously from inside TryBegin sees starting set and
                // disposes the read, so only later callbacks are accepted.
                starting = true;
                var request = new CampaignSaveHttpRequest060("GET", "/api/campaign-saves060/capabilities", null, 8192, null);
                // serial ties the callback to this generation, so after Dispose it no longer
                // matches and the callback returns early.
                bool ok = transport.TryBegin(request, response => Complete(serial, response));
                starting = false;
                if (!ok || !alive || serial != generation) { Dispose(); return false; }
                return true;
            }
            catch { starting = false; Dispose(); return false; }
        }

        private void Complete(long serial, CampaignSaveHttpResponse060 response)
        {
            if (!alive || serial != generation || finished) return;
            if (starting) { Dispose(); return; }
            try
            {
                long now = clock.Invoke();
                // Rejects replies that arrive outside started to deadline, after an identity
                // change, or without status 200 and a body.
                if (now < started || now >= deadline || !IdentityCurrent() || response == null || response.Status != 200 || response.Body == null)
                { Dispose(); return; }
                // The strict encoder throws on malformed text, which the catch turns into Dispose.
                // The 8192-byte cap equals the limit given in the request.
                var encoding = new System.Text.UTF8Encoding(false, true);
                if (encoding.GetByteCount(response.Body) > 8192) { Dispose(); return; }
                byte[] data = encoding.GetBytes(response.Body);
                NormalSaveReply060 decoded;
                // Decoding uses the current UTC time, and any failure ends the read.
                if (!NormalSaveCapabilityCodec060.TryDecode(data, DateTimeOffset.UtcNow, out decoded))
                { Dispose(); return; }
                bool valid = ticket != null && gate.Complete(ticket, data, now);
                // Identity, generation and time are checked again after the gate call, since the
                // callbacks and clock can change in the meantime.
                if (!IdentityCurrent() || serial != generation || !alive) { Dispose(); return; }
                long afterNow = clock.Invoke();
                if (!IdentityCurrent() || afterNow < started || afterNow >= deadline || serial != generation || !alive)
                { Dispose(); return; }
                observation = decoded;
                finished = true;
                // When the gate rejects the bytes, the reply is still stored and finished is set,
                // but the gate is revoked.
                if (!valid) gate.Revoke();
            }
            catch { Dispose(); }
        }

        /// <summary>
        /// Call repeatedly while waiting. An identity change or the clock moving before started
        /// ends the read at any time, but the deadline only applies until a reply is accepted.
        /// </summary>
        internal void Tick()
        {
            if (!alive || !begun) return;
            try
            {
                long now = clock.Invoke();
                if (!IdentityCurrent() || now < started || (!finished && now >= deadline)) Dispose();
            }
            catch { Dispose(); }
        }

        internal bool CurrentFor(string campaign)
        {
            if (!alive || !finished || observation == null) return false;
            long check = generation;
            // Only heroes and invaders select an entry. Any other name, or an unverified entry,
            // returns false without ending the read.
            NormalSaveEntry060 entry = campaign == "heroes" ? observation.Heroes
                : campaign == "invaders" ? observation.Invaders : null;
            if (entry == null || !entry.Verified) return false;
            bool valid = false;
            try
            {
                DateTimeOffset now = DateTimeOffset.UtcNow;
                // The expiry window is checked on both sides of the identity and gate checks, so
                // both UTC readings must fall inside it. Identity is checked before and after
                // gate.Current.
                valid = entry.Association != null && entry.Association.Observed <= now
                    && now < entry.Association.Expires && IdentityCurrent() && gate.Current && IdentityCurrent();
                DateTimeOffset after = DateTimeOffset.UtcNow;
                valid = valid && entry.Association.Observed <= after && after < entry.Association.Expires;
            }
            catch { }
            // Any other failure, an exception included, disposes the instance. Later calls and
            // Begin then return false, so a new instance is needed.
            if (!valid || check != generation || !alive) { if (alive) Dispose(); return false; }
            return true;
        }

        public void Dispose()
        {
            if (!alive) return;
            // Repeated calls do nothing. The generation bump invalidates pending callbacks and
            // in-flight checks, and errors from cancelling are ignored.
            alive = false; finished = true; generation++; observation = null; ticket = null; gate.Revoke();
            try { transport?.CancelOwnedRequest(); } catch { }
        }
    }
}
