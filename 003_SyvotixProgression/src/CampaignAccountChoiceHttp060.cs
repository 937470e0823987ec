/*
 * Probes the account's remote campaign save for a pending operation with two chained HTTP GETs:
 * first the immutable receipt for the pending operation id, then the current full save for the
 * key's campaign and slot. Each response is checked against the caller's key, session epoch and
 * content version before the next step starts. Only a fully validated save reaches the completed
 * callback. A generation counter and a busy flag limit the adapter to one probe at a time, and
 * they make callbacks from a cancelled or superseded probe drop silently.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Syvotix.Progression
{
    public sealed class CampaignAccountChoiceHttp060 : ICampaignAccountChoiceSource060
    {
        readonly ICampaignSaveHttp060 http;
        readonly ICampaignAccountContext context;
        /// <summary>
        /// content is compared with the contentVersion of receipts and saves. heroes is used when
        /// the key's campaign is "heroes", and invaders is used for every other campaign.
        /// </summary>
        readonly string content, heroes, invaders;
        /// <summary>
        /// Maps a pending state to its native format name, which a found receipt's format must
        /// equal.
        /// </summary>
        readonly Func<CampaignSaveVersion, string> wire;
        /// <summary>
        /// Final check on a downloaded save, given the key, the metadata format and the raw body;
        /// false rejects the save.
        /// </summary>
        readonly Func<CampaignSaveKey, string, string, bool> trusted;
        /// <summary>
        /// Incremented by each TryProbe and each CancelOwned; a callback whose captured serial no
        /// longer equals it belongs to a superseded probe.
        /// </summary>
        long generation;
        /// <summary>
        /// Set while a probe is in flight; TryProbe refuses to start while it is true.
        /// </summary>
        bool busy;

        public CampaignAccountChoiceHttp060(ICampaignSaveHttp060 http,
            ICampaignAccountContext context, string content, string heroes,
            string invaders, Func<CampaignSaveVersion, string> wire,
            Func<CampaignSaveKey, string, string, bool> trusted)
        {
            this.http = http ?? throw new ArgumentNullException("http");
            this.context = context ?? throw new ArgumentNullException("context");
            this.content = content;
            this.heroes = heroes;
            this.invaders = invaders;
            this.wire = wire ?? throw new ArgumentNullException("wire");
            this.trusted = trusted ?? throw new ArgumentNullException("trusted");
        }

        /// <summary>
        /// A probe is current only while it is the latest one and the context still has the same
        /// authenticated non-guest owner and session epoch it started with.
        /// </summary>
        bool Current(CampaignSaveKey key, long epoch, long serial)
        {
            return serial == generation && context.IsAuthenticatedNonGuest
                && context.Owner == key.Owner && context.SessionEpoch == epoch;
        }

        /// <summary>
        /// True when the probe's result is no longer current. A newer probe or cancel already owns
        /// busy; a probe whose owner or epoch changed still owns it and releases it, without a result.
        /// </summary>
        bool Stale(CampaignSaveKey key, long epoch, long serial)
        {
            if (Current(key, epoch, serial)) return false;
            if (serial == generation) busy = false;
            return true;
        }

        public bool TryProbe(CampaignSaveKey key, long epoch,
            CampaignSavePending pending,
            Action<CampaignChoiceProbe060> completed, Action<string> failed)
        {
            // Refuses without side effects, leaving busy and generation untouched, when another
            // probe is running, the transport is offline, an argument is missing, the epoch is not
            // positive, or the context no longer matches the key and epoch.
            if (busy || !http.Online || key == null || pending == null || completed == null
                || failed == null || epoch <= 0 || !context.IsAuthenticatedNonGuest
                || context.Owner != key.Owner || context.SessionEpoch != epoch) return false;
            CampaignSaveSyncPolicy.Validate(key, content,
                key.Campaign == "heroes" ? heroes : invaders,
                pending.State);
            // busy is set and the serial captured before TryBegin, so a response delivered
            // synchronously already sees this probe as current.
            busy = true;
            long serial = ++generation;
            // Order is mandatory: verified immutable receipt first, then the
            // current full save.
            if (!http.TryBegin(new CampaignSaveHttpRequest060("GET",
                "/api/campaign-saves060/receipts/" + pending.Operation.ToString("D"),
                null, 16 * 1024, null), delegate (CampaignSaveHttpResponse060 res)
            {
                if (Stale(key, epoch, serial)) return;
                // Only 200 (receipt exists) and 404 (no receipt) count as answers; any other
                // status or an encoded body fails the probe.
                try { if (res == null || !string.IsNullOrEmpty(res.ContentEncoding)
                    || (res.Status != 200 && res.Status != 404))
                        throw new InvalidDataException("Receipt observation unavailable; pending retained.");
                    if (res.Body != null) CampaignSaveRawHttpGuard060.StrictBytes(res.Body, 16 * 1024);
                    // found records whether a receipt exists; it and the raw receipt text are
                    // carried into the probe result.
                    bool found = res.Status == 200;
                    string receipt = found ? res.Body : null;
                    if (found)
                    {
                        CampaignSaveReceipt060 proof = ValidateReceipt(receipt, key, pending, content);
                        // The receipt's format must match the native format of
                        // the pending state.
                        if (proof.format != wire(pending.State))
                            throw new InvalidDataException("Receipt native format differs.");
                    }
                    string path = "/api/campaign-saves060/" + key.Campaign + "/" + key.Slot;
                    // Body cap by campaign: heroes gets 32 * 1024 * 1024 = 33,554,432 bytes, and
                    // every other campaign gets 67,108,864 bytes.
                    int limit = (key.Campaign == "heroes"
                        ? 32 : 64) * 1024 * 1024;
                    if (!http.TryBegin(new CampaignSaveHttpRequest060("GET", path, null,
                        limit, null), delegate (CampaignSaveHttpResponse060 raw) {
                        if (Stale(key, epoch, serial)) return;
                        try
                        {
                            CampaignSaveMetadata060 m = raw != null
                                ? raw.Metadata : null;
                            if (raw == null || raw.Status != 200
                                || !string.IsNullOrEmpty(raw.ContentEncoding)
                                || !raw.AtomicMetadataHeadersValidated || m == null)
                                throw new InvalidDataException("Fresh current full save unavailable; no choice applied.");
                            // The lambda answers each header name with the matching metadata field
                            // as a single-element array; any name not listed falls through to
                            // payloadBytes.
                            CampaignSaveRawHttpGuard060.DecodeMetadata(path,
                                delegate(string name) { return new[] { name
                                == "X-Syvotix-Save-Owner"
                                ? m.ownerUserId : name
                                == "X-Syvotix-Save-Revision"
                                ? m.revision.ToString(CultureInfo.InvariantCulture) : name
                                == "X-Syvotix-Save-Content-Version"
                                ? m.contentVersion : name
                                == "X-Syvotix-Save-Format"
                                ? m.format : name
                                == "X-Syvotix-Save-Sha256"
                                ? m.payloadSha256
                                : m.payloadBytes.ToString(CultureInfo.InvariantCulture) }; });
                            if (m.ownerUserId != key.Owner.ToString("D")
                                || m.@namespace != key.Campaign || m.slot != key.Slot
                                || m.contentVersion != content)
                                throw new InvalidDataException("Fresh current owner/content differs.");
                            // The body must have exactly the advertised byte count and SHA-256,
                            // and the trusted callback must accept it, before any version is
                            // built.
                            if (CampaignSaveRawHttpGuard060.StrictBytes(raw.Body,
                                limit).Length != m.payloadBytes
                                || CampaignSaveVersion.Hash(raw.Body)
                                    != m.payloadSha256
                                || !trusted(key, m.format, raw.Body))
                                throw new InvalidDataException("Current complete checkpoint/native authority rejected.");
                            CampaignSaveVersion exact = new CampaignSaveVersion(key,
                                m.revision, content,
                                key.Campaign == "heroes" ? heroes : invaders,
                                raw.Body, m.payloadSha256);
                            // busy is cleared before completed runs, so the callback may start a
                            // new probe. The probe's freshness delegate captures this serial and
                            // turns false once a later probe or CancelOwned advances generation.
                            busy = false;
                            completed(new CampaignChoiceProbe060(key, epoch,
                                pending, exact, found, receipt,
                                delegate { return Current(key, epoch, serial); }));
                        }
                        catch { Fail(key, epoch, serial, failed,
                            "Fresh full save validation failed; pending retained."); }
                    })) Fail(key, epoch, serial, failed,
                        "Current GET unavailable; pending retained.");
                }
                catch { Fail(key, epoch, serial, failed,
                    "Immutable receipt validation failed; pending retained."); }
            }))
            {
                // The transport refused the first request, so the flag is released here and the
                // caller sees false; generation stays advanced.
                busy = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports failure only for a still-current probe; a superseded one is dropped, and one
        /// whose context changed just releases busy through Stale.
        /// </summary>
        void Fail(CampaignSaveKey key, long epoch, long serial, Action<string> failed, string reason)
        {
            if (Stale(key, epoch, serial)) return;
            busy = false; failed(reason);
        }

        public static CampaignSaveReceipt060 ValidateReceipt(string raw,
            CampaignSaveKey key, CampaignSavePending pending, string content)
        {
            // Receipts go through the same 16,384-byte cap as the receipt GET, then a JSON key
            // check against the listed field names.
            CampaignSaveRawHttpGuard060.StrictBytes(raw, 16 * 1024);
            CampaignSaveJsonGuard.Check(raw, 16 * 1024, new[] { "ownerUserId", "namespace",
                "slot", "operationId", "baseRevision", "resultRevision",
                "payloadSha256", "contentVersion", "format", "receiptId",
                "recordedAtUTC" });
            CampaignSaveReceipt060 r = JsonUtility.FromJson<CampaignSaveReceipt060>(raw);
            // The receipt must describe exactly the pending step. For a pending state at revision
            // 7 it needs baseRevision 7, resultRevision 8, the pending SHA-256, and a format from
            // its campaign's list; a campaign other than heroes or invaders skips the format
            // check.
            if (r == null || r.ownerUserId != key.Owner.ToString("D")
                || r.@namespace != key.Campaign || r.slot != key.Slot
                || r.operationId != pending.Operation.ToString("D")
                || r.baseRevision != pending.State.Revision
                || r.resultRevision != pending.State.Revision + 1
                || r.payloadSha256 != pending.State.Sha256
                || r.contentVersion != content
                || !CampaignSaveHttpAdapter060.Utc(r.recordedAtUTC)
                || (key.Campaign == "heroes"
                && r.format != "heroes-run-v5"
                && r.format != "heroes-run-v6")
                || (key.Campaign == "invaders"
                && r.format != "invaders-conquest-v1"
                && r.format != "invaders-iron-v2"
                && r.format != "invaders-conquest-v2"
                && r.format != "invaders-iron-v3"))
                throw new InvalidDataException("Immutable receipt tuple/UTC rejected.");
            // The instance is discarded; only an exception from its constructor can change the
            // outcome.
            new CampaignImmutableSaveReceipt(key, pending.Operation, r.baseRevision,
                r.resultRevision, r.payloadSha256, r.receiptId);
            return r;
        }

        public void CancelOwned()
        {
            // Advancing generation first makes any callback raised during or after the cancel,
            // including a synchronous one, see its probe as stale.
            ++generation; // invalidate before the synchronous transport Cancel guard
            // Only request the transport when this adapter owns ITS own in-flight
            // op: an unconditional Cancel would tear down an unrelated request.
            if (busy) http.CancelOwnedRequest();
            busy = false;
        }
    }
}
