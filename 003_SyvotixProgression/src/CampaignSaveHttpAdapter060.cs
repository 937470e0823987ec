/*
 * Runs one authenticated save exchange at a time over an injected HTTP transport: either a plain
 * read of a slot, or, for a pending save, a receipt lookup that falls through to Post on 404,
 * where a 409 on the post becomes a re-read reported as Conflict. Every response callback passes
 * through Start, which drops replies from a superseded generation, re-checks owner and session,
 * and turns any thrown validation error into an Invalid outcome. Accepted remote versions and
 * receipts are remembered for the current session so that VerifyRemote and VerifyReceipt can later
 * vouch for them, and CancelOwnedRequest or Dispose wipes those caches. It also fetches and checks
 * the account's slot list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Syvotix.Progression
{
    public sealed partial class CampaignSaveHttpAdapter060 : ICampaignAccountSaveTransport, IDisposable
    {
        private const string Prefix = "/api/campaign-saves060";
        private readonly ICampaignSaveHttp060 http;
        private readonly ICampaignAccountContext context;
        private readonly IMvpSaveBackend receiptEvidence;
        private readonly Func<CampaignSaveVersion, string> wireFormat;
        private readonly Func<CampaignSaveKey, string, string, bool> trustedNativeState;
        private readonly string content;
        private readonly string heroesInternalJournalTag;
        private readonly string invadersInternalJournalTag;
        /// <summary>
        /// The exchange in flight. While it is set, TryBegin and TryReadSlotList both refuse to
        /// start.
        /// </summary>
        private CampaignAccountExchange active;
        private Action<CampaignAccountExchangeReply> complete;
        /// <summary>
        /// Incremented for each started exchange and on cancel. A callback carrying an older serial
        /// is ignored by Start.
        /// </summary>
        private long generation;
        private bool disposed;
        /// <summary>
        /// Receipts accepted this session, keyed by operation id and capped at 64 operations.
        /// receiptEpochs records the session epoch each receipt was accepted under.
        /// </summary>
        private readonly Dictionary<Guid, CampaignImmutableSaveReceipt> verifiedReceipts = new Dictionary<Guid, CampaignImmutableSaveReceipt>();
        private readonly Dictionary<Guid, long> receiptEpochs = new Dictionary<Guid, long>();
        /// <summary>
        /// Strings built by Proof for remote versions read this session, capped at 96 entries.
        /// </summary>
        private readonly HashSet<string> remoteProofs = new HashSet<string>();
        /// <summary>
        /// The content identity must be "sha256:" followed by 64 lowercase hex digits. The two
        /// internal format tags are stored unchecked and are picked per campaign by InternalFormat.
        /// </summary>
        public CampaignSaveHttpAdapter060(ICampaignSaveHttp060 http, ICampaignAccountContext context, IMvpSaveBackend receiptEvidence,
            string content, string heroesInternalFormat, string invadersInternalFormat, Func<CampaignSaveVersion, string> wireFormat,
            Func<CampaignSaveKey, string, string, bool> trustedNativeState)
        {
            if (http == null) throw new ArgumentNullException("http"); if (context == null) throw new ArgumentNullException("context");
            if (receiptEvidence == null) throw new ArgumentNullException("receiptEvidence"); if (wireFormat == null) throw new ArgumentNullException("wireFormat"); if (trustedNativeState == null) throw new ArgumentNullException("trustedNativeState");
            if (!Content(content)) throw new ArgumentException("Pinned sha256 content identity required.");
            this.http = http; this.context = context; this.receiptEvidence = receiptEvidence; this.content = content; heroesInternalJournalTag = heroesInternalFormat; invadersInternalJournalTag = invadersInternalFormat; this.wireFormat = wireFormat; this.trustedNativeState = trustedNativeState;
        }
        /// <summary>
        /// Body limit for reads and metadata: the heroes campaign allows half the byte count that
        /// any other campaign gets.
        /// </summary>
        private static int Limit(CampaignSaveKey key) { return key.Campaign == "heroes" ? 33554432 : 67108864; }
        private string InternalFormat(CampaignSaveKey key) { return key.Campaign == "heroes" ? heroesInternalJournalTag : invadersInternalJournalTag; }
        /// <summary>
        /// Only lowercase hex is accepted, so an uppercase digest of the right length fails.
        /// </summary>
        private static bool Digest(string s) { return s != null && s.Length == 64 && s.All(c => (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f')); }
        private static bool Content(string s) { return s != null && s.StartsWith("sha256:", StringComparison.Ordinal) && Digest(s.Substring(7)); }
        private static bool WireLabel(string campaign, string format)
        {
            // Allowed wire labels per campaign. Any campaign other than heroes is checked against
            // the invaders labels.
            return campaign == "heroes" ? format == "heroes-run-v5" || format == "heroes-run-v6" : format == "invaders-conquest-v1" || format == "invaders-iron-v2" || format == "invaders-conquest-v2" || format == "invaders-iron-v3";
        }
        /// <summary>
        /// The round-trip comparison demands the canonical lowercase hyphenated form. An uppercase
        /// GUID string parses, but it no longer equals g.ToString("D"), so it is rejected.
        /// </summary>
        private static bool Owner(string text, Guid expected) { Guid g; return Guid.TryParseExact(text, "D", out g) && g == expected && text == g.ToString("D"); }
        public static bool Utc(string text)
        {
            if (text == null) return false;
            // Builds sixteen formats with zero to seven fraction digits, each ending in a literal
            // Z or +00:00. Text with any other offset, or with eight fraction digits, matches none
            // of them.
            var formats = Enumerable.Range(0, 8).SelectMany(n => new[] { "yyyy-MM-dd'T'HH:mm:ss" + (n == 0 ? "" : "." + new string('f', n)) + "'Z'", "yyyy-MM-dd'T'HH:mm:ss" + (n == 0 ? "" : "." + new string('f', n)) + "'+00:00'" }).ToArray();
            return DateTimeOffset.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out _);
        }
        private void Guard(CampaignAccountExchange request)
        {
            // Throws rather than returns, so inside a response callback the exception reaches
            // Start's catch and ends the exchange as Invalid. A zero or negative session epoch is
            // never accepted.
            if (disposed || !context.IsAuthenticatedNonGuest || context.Owner != request.Key.Owner || context.SessionEpoch != request.SessionEpoch || request.SessionEpoch <= 0L) throw new InvalidOperationException("Save HTTP owner/session changed.");
        }
        /// <summary>
        /// Returns false with no side effects when busy, offline or given nulls, but throws if the
        /// request's owner or session no longer matches the context.
        /// </summary>
        public bool TryBegin(CampaignAccountExchange request, Action<CampaignAccountExchangeReply> completed)
        {
            if (active != null || !Online || request == null || completed == null) return false; Guard(request);
            // A pending save is validated against the pinned content and internal format before
            // any traffic is sent, and its wire label must be one this campaign allows.
            if (request.Pending != null) { CampaignSaveSyncPolicy.Validate(request.Key, content, InternalFormat(request.Key), request.Pending.State); if (!WireLabel(request.Key.Campaign, wireFormat(request.Pending.State))) throw new InvalidDataException("Unsupported native save wire format."); }
            // With a pending save, the first request looks up the receipt by operation id, and
            // posting only follows a 404, so an operation the server already recorded is not
            // posted again. Otherwise the slot itself is read.
            active = request; complete = completed; long serial = ++generation; var path = request.Pending == null ? Path(request.Key) : "/api/campaign-saves060/receipts/" + request.Pending.Operation.ToString("D");
            // Receipt lookups cap the response at 16384 bytes; slot reads use the campaign limit.
            // If the transport refuses to start, the busy state is rolled back.
            if (!Start(new CampaignSaveHttpRequest060("GET", path, null, request.Pending == null ? Limit(request.Key) : 16384), serial, request.Pending == null ? ReadReply : ReceiptReply)) { active = null; complete = null; return false; }
            return true;
        }
        public bool TryReadSlotList(Action<CampaignSaveSlotList060> completed, Action<CampaignAccountExchangeOutcome> failed)
        {
            if (active != null || !Online || completed == null || failed == null) return false;
            // A probe exchange for heroes slot 0 serves to run Guard and mark the adapter busy. A
            // failure delivered through Finish is narrowed to its outcome for the failed callback.
            var probe = new CampaignAccountExchange(new CampaignSaveKey(context.Owner, "heroes", 0), context.SessionEpoch, null); Guard(probe); active = probe; complete = r => failed(r.Outcome);
            long serial = ++generation;
            // On success the busy state is cleared by hand and completed is called directly,
            // bypassing Finish.
            if (!Start(new CampaignSaveHttpRequest060("GET", Prefix, null, 16384), serial, (reply, _) => { if (Failure(reply)) return; if (reply.Status != 200) throw new InvalidDataException("Slot list GET rejected."); var list = ParseSlotList(reply.Body); active = null; complete = null; completed(list); })) { active=null;complete=null;return false;}
            return true;
        }
        private bool Start(CampaignSaveHttpRequest060 request, long serial, Action<CampaignSaveHttpResponse060,long> next)
        {
            // Replies that arrive after cancel, after dispose or during a newer exchange are
            // dropped silently. Any exception from Guard or the handler, validation failures
            // included, finishes the exchange as Invalid.
            return http.TryBegin(request, response => { if (active == null || disposed || serial != generation) return; try { Guard(active); next(response, serial); } catch { Finish(new CampaignAccountExchangeReply(CampaignAccountExchangeOutcome.Invalid, null, null)); } });
        }
        private bool Failure(CampaignSaveHttpResponse060 r)
        {
            // No response or status 0 maps to AmbiguousTimeout, and 401 maps to Unauthorized. A
            // non-empty content encoding throws, which Start turns into Invalid. Returns true once
            // the exchange has already been finished.
            if (r == null || r.Status == 0) { Finish(new CampaignAccountExchangeReply(CampaignAccountExchangeOutcome.AmbiguousTimeout, null, null)); return true; }
            if (r.Status == 401) { Finish(new CampaignAccountExchangeReply(CampaignAccountExchangeOutcome.Unauthorized, null, null)); return true; }
            if (!string.IsNullOrEmpty(r.ContentEncoding)) throw new InvalidDataException("Content encoding is forbidden.");
            return false;
        }
        private void ReceiptReply(CampaignSaveHttpResponse060 r, long serial)
        {
            if (Failure(r)) return;
            // A 404 means no receipt exists for this operation yet, so Post is reached under the
            // same serial.
            if (r.Status == 404) { Post(serial); return; }
            if (r.Status != 200) throw new InvalidDataException("Receipt lookup rejected.");
            AcceptReceipt(r.Body);
        }
        private void PostReply(CampaignSaveHttpResponse060 r, long serial)
        {
            if (Failure(r)) return;
            // Both 200 and 201 carry a receipt body, which is checked exactly like a looked-up
            // receipt.
            if (r.Status == 200 || r.Status == 201) { AcceptReceipt(r.Body); return; }
            if (r.Status != 409) throw new InvalidDataException("Save POST rejected.");
            // A 409 means the server holds another revision; it is re-read and reported as Conflict,
            // reusing the same serial so the follow-up reply is not discarded.
            if (!Start(new CampaignSaveHttpRequest060("GET", Path(active.Key), null, Limit(active.Key)), serial, (reply, _) => ReadReply(reply, serial, true))) Finish(new CampaignAccountExchangeReply(CampaignAccountExchangeOutcome.Offline, null, null));
        }
        private void ReadReply(CampaignSaveHttpResponse060 r, long serial) { ReadReply(r, serial, false); }
        /// <summary>
        /// The conflict flag only changes the reported outcome; the body is verified the same way
        /// either way.
        /// </summary>
        private void ReadReply(CampaignSaveHttpResponse060 r, long serial, bool conflict)
        {
            if (Failure(r)) return;
            // A missing slot is reported as Offline, with no version.
            if (r.Status == 404) { Finish(new CampaignAccountExchangeReply(CampaignAccountExchangeOutcome.Offline, null, null)); return; }
            if (r.Status != 200) throw new InvalidDataException("Save GET rejected.");
            // A 200 read is refused unless the transport set AtomicMetadataHeadersValidated for
            // this response.
            if (!r.AtomicMetadataHeadersValidated) throw new InvalidDataException("Exact single same-row read headers are not validated.");
            ValidateMetadata(r.Metadata, active.Key); BoundBody(r.Body, Limit(active.Key));
            // Three checks must all agree with the metadata: the strict UTF-8 byte count, the body
            // hash, and the injected native-state check for this key and format. Example: metadata
            // claiming 10 bytes for a body whose UTF-8 form is 12 bytes is rejected.
            if (new UTF8Encoding(false, true).GetByteCount(r.Body) != r.Metadata.payloadBytes || CampaignSaveVersion.Hash(r.Body) != r.Metadata.payloadSha256 || !trustedNativeState(active.Key, r.Metadata.format, r.Body)) throw new InvalidDataException("Full remote native body/authority differs from metadata.");
            Guard(active); var version = new CampaignSaveVersion(active.Key, r.Metadata.revision, content, InternalFormat(active.Key), r.Body, r.Metadata.payloadSha256);
            // A proof already present is re-added even when the cache holds 96 entries; only a new
            // proof beyond that count is refused.
            var proof = Proof(version, active.SessionEpoch); if (!remoteProofs.Contains(proof) && remoteProofs.Count >= 96) throw new InvalidDataException("Verified remote session cache is full."); remoteProofs.Add(proof);
            Finish(new CampaignAccountExchangeReply(conflict ? CampaignAccountExchangeOutcome.Conflict : CampaignAccountExchangeOutcome.Remote, version, null));
        }
        private void ValidateMetadata(CampaignSaveMetadata060 m, CampaignSaveKey key, bool requireUpdatedAt = false)
        {
            // updatedAt is required only by slot-list validation. payloadBytes must lie between
            // zero and the campaign limit.
            if (m == null || !Owner(m.ownerUserId, key.Owner) || m.@namespace != key.Campaign || m.slot != key.Slot || m.revision <= 0L || m.contentVersion != content || !WireLabel(key.Campaign, m.format) || !Digest(m.payloadSha256) || m.payloadBytes < 0L || m.payloadBytes > Limit(key) || (requireUpdatedAt && !Utc(m.updatedAt))) throw new InvalidDataException("Save metadata rejected.");
        }
        /// <summary>
        /// The character-length test comes first because UTF-8 never needs fewer bytes than UTF-16
        /// code units, so an over-long string fails cheaply. The strict encoder also throws on an
        /// unpaired surrogate, and a leading BOM is refused.
        /// </summary>
        private static void BoundBody(string body, int maximum) { if (body == null || body.Length > maximum || (body.Length > 0 && body[0] == '\uFEFF') || new UTF8Encoding(false, true).GetByteCount(body) > maximum) throw new InvalidDataException("Save UTF8 body exceeds bound or has BOM."); }
        private void AcceptReceipt(string body)
        {
            BoundBody(body, 16384);
            // The raw JSON is checked for every member first because JsonUtility leaves absent
            // members at their defaults.
            CampaignSaveJsonGuard.Check(body, 16384, "ownerUserId", "namespace", "slot", "operationId", "baseRevision", "resultRevision", "payloadSha256", "contentVersion", "format", "receiptId", "recordedAtUTC");
            var r = UnityEngine.JsonUtility.FromJson<CampaignSaveReceipt060>(body); var pending = active.Pending;
            // The receipt must match the pending save exactly, including owner, slot and
            // operation. Its base revision must equal the pending revision and its result revision
            // must be one higher: pending revision 7 needs base 7 and result 8.
            if (r == null || pending == null || !Owner(r.ownerUserId, active.Key.Owner) || r.@namespace != active.Key.Campaign || r.slot != active.Key.Slot || r.operationId != pending.Operation.ToString("D") || r.baseRevision != pending.State.Revision || r.resultRevision != pending.State.Revision + 1L || r.payloadSha256 != pending.State.Sha256 || r.contentVersion != content || r.format != wireFormat(pending.State) || !Utc(r.recordedAtUTC)) throw new InvalidDataException("Immutable receipt source tuple rejected.");
            var receipt = new CampaignImmutableSaveReceipt(active.Key, pending.Operation, r.baseRevision, r.resultRevision, r.payloadSha256, r.receiptId);
            Guard(active);
            // The record id combines owner and operation in hyphen-free form, giving each
            // operation one evidence record per owner.
            var recordId = "http-save060-receipt-" + active.Key.Owner.ToString("N") + "-" + pending.Operation.ToString("N");
            var existingBody = receiptEvidence.Read(recordId);
            // Evidence, once stored, must stay identical. A different body for the same operation
            // aborts the exchange.
            if (existingBody != null && existingBody != body) throw new InvalidDataException("Immutable raw receipt evidence changed.");
            // A failed write is tolerated only if a readback already shows the exact body. The
            // readback on the next line is required in every case.
            try { receiptEvidence.Write(recordId, body); } catch { if (receiptEvidence.Read(recordId) != body) throw; }
            if (receiptEvidence.Read(recordId) != body) throw new IOException("Raw receipt exact durable readback failed.");
            // Guard runs again after the storage calls, so a session change during them still
            // stops the receipt from being cached or reported.
            Guard(active);
            CampaignImmutableSaveReceipt existing;
            // A repeat receipt for an operation must match the cached one field by field. The cap
            // of 64 blocks only new operations.
            if (verifiedReceipts.TryGetValue(pending.Operation, out existing) && (existing.ReceiptId != receipt.ReceiptId || existing.BaseRevision != receipt.BaseRevision || existing.ResultRevision != receipt.ResultRevision || existing.PayloadSha256 != receipt.PayloadSha256 || !existing.Key.Same(receipt.Key))) throw new InvalidDataException("Immutable receipt changed.");
            if (!verifiedReceipts.ContainsKey(pending.Operation) && verifiedReceipts.Count >= 64) throw new InvalidDataException("Verified receipt session cache is full."); verifiedReceipts[pending.Operation] = receipt; receiptEpochs[pending.Operation] = active.SessionEpoch;
            Finish(new CampaignAccountExchangeReply(CampaignAccountExchangeOutcome.Receipt, null, receipt));
        }
        public bool VerifyReceipt(CampaignImmutableSaveReceipt receipt)
        {
            long epoch; CampaignImmutableSaveReceipt current;
            // Passes only for the very instance cached by AcceptReceipt, for the same owner, and
            // only while the session epoch equals the one it was accepted under. A field-equal
            // copy, or a receipt from an earlier session, therefore fails.
            return receipt != null && !disposed && context.IsAuthenticatedNonGuest && context.Owner == receipt.Key.Owner && receiptEpochs.TryGetValue(receipt.Operation, out epoch) && epoch == context.SessionEpoch && verifiedReceipts.TryGetValue(receipt.Operation, out current) && object.ReferenceEquals(current, receipt);
        }
        /// <summary>
        /// The epoch is part of the string, so proofs from a previous session stop matching once
        /// the epoch changes.
        /// </summary>
        private static string Proof(CampaignSaveVersion remote, long epoch) { return epoch + "|" + remote.Key.StorageKey + "|" + remote.Revision + "|" + remote.ContentId + "|" + remote.Format + "|" + remote.Sha256; }
        /// <summary>
        /// Besides the cached proof, the payload is rehashed, so a version whose payload no longer
        /// matches its Sha256 is refused.
        /// </summary>
        public bool VerifyRemote(CampaignSaveVersion remote) { return remote != null && !disposed && context.IsAuthenticatedNonGuest && context.Owner == remote.Key.Owner && remoteProofs.Contains(Proof(remote, context.SessionEpoch)) && CampaignSaveVersion.Hash(remote.Payload) == remote.Sha256; }
        /// <summary>
        /// State is cleared before the callback runs so that the callback can begin a new exchange
        /// immediately.
        /// </summary>
        private void Finish(CampaignAccountExchangeReply reply) { var callback = complete; active = null; complete = null; if (callback != null) callback(reply); }
        /// <summary>
        /// Bumping generation makes any in-flight callback stale in Start. The transport is told to
        /// cancel only when an exchange was active, and all session caches are dropped.
        /// </summary>
        public void CancelOwnedRequest() { generation++; var owned = active; active = null; complete = null; if (owned != null) http.CancelOwnedRequest(); verifiedReceipts.Clear(); receiptEpochs.Clear(); remoteProofs.Clear(); }
        /// <summary>
        /// Repeated calls do nothing. After disposal, Online is false and both verify methods fail.
        /// </summary>
        public void Dispose() { if (disposed) return; CancelOwnedRequest(); disposed = true; }
        public bool Online { get { return !disposed && http.Online && context.IsAuthenticatedNonGuest; } }

        /// <summary>
        /// Runs Guard before and after parsing, so it throws if the account session changes. At
        /// most six slots are accepted.
        /// </summary>
        public CampaignSaveSlotList060 ParseSlotList(string body)
        {
            var probe = new CampaignAccountExchange(new CampaignSaveKey(context.Owner, "heroes", 0), context.SessionEpoch, null); Guard(probe);
            BoundBody(body, 16384);
            CampaignSaveJsonGuard.Check(body, 16384, "ownerUserId", "slots");
            var list = UnityEngine.JsonUtility.FromJson<CampaignSaveSlotList060>(body);
            if (list == null || !Owner(list.ownerUserId, context.Owner) || list.slots == null || list.slots.Length > 6) throw new InvalidDataException("Account slot list rejected.");
            // Counts and checks the raw slot objects, because deserialization fills absent members
            // with defaults.
            RequireSlotFields(body, list.slots.Length);
            var seen = new HashSet<string>();
            foreach (var m in list.slots)
            {
                // A nested owner may be omitted, but if present it must equal the list owner. It
                // is then filled in so that ValidateMetadata's exact owner check applies.
                if (m == null || (m.ownerUserId != null && m.ownerUserId != list.ownerUserId)) throw new InvalidDataException("Foreign nested slot owner.");
                m.ownerUserId = list.ownerUserId;
                // Keys are built with the context owner, and updatedAt is mandatory for slot-list
                // entries.
                var key = new CampaignSaveKey(context.Owner, m.@namespace, m.slot);
                ValidateMetadata(m, key, true);
                // Two entries with the same storage key are rejected.
                if (!seen.Add(key.StorageKey)) throw new InvalidDataException("Duplicate account slot metadata.");
            }
            Guard(probe);
            return list;
        }
        private static void RequireSlotFields(string body, int expectedCount)
        {
            // Locates the first occurrence of the quoted name "slots", then expects a colon and an
            // opening bracket, each after optional whitespace.
            int i = body.IndexOf("\"slots\"", StringComparison.Ordinal);
            if (i < 0) throw new InvalidDataException("Missing canonical slots field.");
            i += 7; while (i < body.Length && char.IsWhiteSpace(body[i])) i++; if (i >= body.Length || body[i++] != ':') throw new InvalidDataException("Malformed slots field.");
            while (i < body.Length && char.IsWhiteSpace(body[i])) i++; if (i >= body.Length || body[i++] != '[') throw new InvalidDataException("Missing slots array.");
            int found = 0;
            // Walks the array one object at a time, skipping whitespace and commas between
            // objects.
            while (i < body.Length)
            {
                while (i < body.Length && (char.IsWhiteSpace(body[i]) || body[i] == ',')) i++;
                if (i < body.Length && body[i] == ']') break;
                int start = i, depth = 0; bool quoted = false, escaped = false;
                // Tracks brace depth outside string literals and honors backslash escapes, so a
                // quoted brace or quote does not end the object. The scan stops just past the
                // brace that returns depth to zero; for example, [{"a":"}"},{}] yields two objects
                // before the member checks.
                for (; i < body.Length; i++) { char c = body[i]; if (quoted) { if (escaped) escaped = false; else if (c == '\\') escaped = true; else if (c == '"') quoted = false; continue; } if (c == '"') quoted = true; else if (c == '{') depth++; else if (c == '}') { depth--; if (depth == 0) { i++; break; } } }
                if (depth != 0 || i <= start) throw new InvalidDataException("Malformed slot object.");
                var slot = body.Substring(start, i - start);
                CampaignSaveJsonGuard.Check(slot, 16384, "namespace", "slot", "revision", "contentVersion", "format", "payloadSha256", "payloadBytes", "updatedAt");
                found++;
            }
            // Must equal the deserialized array length, so the raw text and the parsed list
            // describe the same slots.
            if (found != expectedCount) throw new InvalidDataException("Slot object count mismatch.");
        }
    }
}
