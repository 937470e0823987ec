/*
 * Stores account campaign saves as gzip-compressed, hash-checked envelopes in one dedicated
 * desktop directory, and coordinates an authenticated owner's explicit choice between a remote and
 * a local save version. Each write is a compare-and-swap: the value last observed for a key must
 * still be on disk before the new record is written and read back. Only the instance that holds an
 * exclusive lock file may write; any other instance reads only. The coordinator suspends retries,
 * probes the source, stages an archive and withdraws the journal's pending operation before it
 * applies the remote version or persists a fresh local pending operation. A generation counter
 * makes every callback from an earlier or cancelled attempt do nothing.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.Progression
{
    /// <summary>Dedicated bounded account-only physical store; account cache never uses guest storage.</summary>
    public sealed class AccountCampaignDurableStorage060 : ICampaignAccountDurableBackend060, IMvpSaveBackend
    {
        /// <summary>
        /// Sizes are in UTF-8 bytes: uncompressed state may reach 96 MiB, but its packed envelope
        /// must fit in 4 MiB.
        /// </summary>
        public const int MaximumJsonBytes = 100663296, MaximumEnvelopeBytes = 4194304;
        /// <summary>
        /// Envelope bound plus 4096 bytes, so the keyed disk record can wrap a maximal envelope
        /// with its own fields.
        /// </summary>
        const int MaximumDiskRecordBytes = 4198400;
        const string Deleted = "account-save060-deleted/v1";
        /// <summary>
        /// observed maps each key to the raw value last read or written, and observedBytes is the
        /// running UTF-8 total of those values; writes use them as the expected current value.
        /// </summary>
        readonly string desktopDirectory; long observedBytes;
        readonly bool browser; readonly int writerHandle; readonly string writerEpoch;
        readonly Dictionary<string, string> observed = new Dictionary<string, string>();
        bool revoked; FileStream desktopWriter;
        /// <summary>
        /// The desktop writer lock is not taken here; Desktop opens it after construction.
        /// </summary>
        AccountCampaignDurableStorage060(string directory, bool browser, int handle = 0, string epoch = null){ desktopDirectory = directory; this.browser = browser; writerHandle = handle; writerEpoch = epoch; }
        public bool CanWrite { get { return !revoked && !browser && desktopWriter != null; } }
        public string WriteStatus { get { return CanWrite ? "Account cache writer lease active" : !browser ? "Account cache read-only; exclusive desktop writer unavailable" : "Account cache read-only; exclusive Web Locks writer unavailable"; } }
        /// <summary>
        /// Releasing the lock file lets another instance take the writer role; once revoked,
        /// CanWrite stays false for this instance.
        /// </summary>
        public void RevokeWriter(){ if (revoked){ return; } revoked = true; if (desktopWriter != null){ desktopWriter.Dispose(); desktopWriter = null; } }
        public static AccountCampaignDurableStorage060 Desktop(string dedicatedDirectory)
        {
            // The full path is checked, so a relative directory is judged by its resolved leaf
            // name.
            string full = Path.GetFullPath(dedicatedDirectory ?? throw new ArgumentNullException("dedicatedDirectory"));
            if (Path.GetFileName(full) != "SyvotixAccount060") throw new ArgumentException("Use a separate SyvotixAccount060 directory, never guest storage.");
            // Tests the longest leaf this store creates, "k-" plus a 64-character hash plus
            // ".json.tmp", against a 259-character path limit before anything is created.
            if (Path.Combine(full, "k-" + new string('a', 64) + ".json.tmp").Length > 259) throw new IOException("Dedicated account directory exceeds bounded desktop path.");
            AccountCampaignDurableStorage060 b = new AccountCampaignDurableStorage060(full, false); Directory.CreateDirectory(full);
            // FileShare.None makes the lock exclusive; if another process holds it, the
            // IOException is swallowed and the instance is returned read-only with a null writer.
            try { b.desktopWriter = new FileStream(Path.Combine(full, ".account-writer060.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); } catch (IOException){}
            return b;
        }
        public static AccountCampaignDurableStorage060 Browser(int acquiredHandle = 0, string acquiredEpoch = null) { throw new System.PlatformNotSupportedException("Synchronous account browser storage needs a WebGL player."); }
        /// <summary>
        /// A key must match one of three shapes (a journal file with an optional receipt suffix, an
        /// HTTP receipt with two 32-hex ids, or an account apply key with a free suffix of at most
        /// 192 characters), and no 32-hex id may be all zeros.
        /// </summary>
        public static bool ValidKey(string key)
        {
            if (key == null || key.Length > 300 || key.Contains("..")) return false;
            return Regex.IsMatch(key, "^(?:journal-account-campaign-[0-9a-f]{32}-(?:heroes|invaders)-[0-2]\\.json(?:\\.receipt-[0-9a-f]{32})?|http-save060-receipt-[0-9a-f]{32}-[0-9a-f]{32}|account-[0-9a-f]{32}-apply-[0-9a-f]{32}-[A-Za-z0-9_.-]{1,192})$")
                && !key.Contains("00000000000000000000000000000000");
        }
        static void Key(string key)
        {
            if (!ValidKey(key)) throw new ArgumentException("Not an account owner/operation key.");
        }
        /// <summary>
        /// Records raw under key within a fixed budget of 512 keys and 16 MiB of UTF-8. The total
        /// is adjusted by the difference, so replacing a 1,000-byte value with 1,500 bytes adds
        /// 500. Exceeding the budget throws instead of evicting, so an expected value is never
        /// lost.
        /// </summary>
        void Observe(string key, string raw)
        {
            long next = raw == null ? 0 : Encoding.UTF8.GetByteCount(raw);
            string old; observed.TryGetValue(key, out old);
            long prior = old == null ? 0 : Encoding.UTF8.GetByteCount(old);
            // A new key is refused only once 512 keys exist; an existing key may always be updated
            // while the byte total stays within bounds.
            if (!observed.ContainsKey(key) && observed.Count >= 512 || observedBytes - prior + next > 16777216L)
                throw new IOException("Account observed-value guard budget exhausted; no cache evidence evicted.");
            observed[key] = raw; observedBytes = observedBytes - prior + next;
        }
        /// <summary>
        /// Returns the mapped value of a key, falling back to a legacy file named after the key
        /// when no hashed record exists. A mapped record must bind exactly this key and value by
        /// hash, and must still match the legacy file it saw when written.
        /// </summary>
        string RawRead(string key)
        {
            if (browser) throw new System.PlatformNotSupportedException();
            string leaf = DiskLeaf(key);
            string record = ReadDisk(leaf, MaximumDiskRecordBytes);
            string legacy = ReadLegacy(key);
            if (record == null) return legacy;
            CampaignSaveJsonGuard.Check(record, MaximumDiskRecordBytes, "schema", "kind", "key", "keySha256", "value", "valueSha256", "hasLegacy");
            DiskRecord d = JsonUtility.FromJson<DiskRecord>(record);
            if (d == null || d.schema != 1 || d.kind != "account-save060-keyed/v1" || d.key != key || d.keySha256 != CampaignSaveVersion.Hash(key) || d.value == null || d.valueSha256 != CampaignSaveVersion.Hash(d.value) || Encoding.UTF8.GetByteCount(d.value) > MaximumEnvelopeBytes)
                throw new InvalidDataException("Account physical key binding rejected.");
            // If a legacy file has appeared, vanished or changed since the record was written, the
            // read fails rather than picking one of them.
            if (d.hasLegacy != (legacy != null) || d.hasLegacy && d.legacySha256 != CampaignSaveVersion.Hash(legacy))
                throw new IOException("Retained legacy account evidence changed; mapped state preserved.");
            return d.value;
        }
        static string DiskLeaf(string key) { return "k-" + CampaignSaveVersion.Hash(key) + ".json"; }
        /// <summary>
        /// Returns null when the legacy path would be too long, which RawRead treats as no legacy
        /// file.
        /// </summary>
        string ReadLegacy(string key)
        {
            if (key.Length > 255 || Path.Combine(desktopDirectory, key + ".tmp").Length > 259) return null;
            // The key is used as a search pattern; on a case-insensitive file system a differently
            // cased file matches, and it is rejected instead of being read as this key.
            foreach (string existing in Directory.EnumerateFiles(desktopDirectory, key, SearchOption.TopDirectoryOnly))
                if (Path.GetFileName(existing) != key) throw new InvalidDataException("Legacy account filename case alias rejected.");
            return ReadDisk(key, MaximumEnvelopeBytes);
        }
        /// <summary>
        /// Reads one file under the directory as strict UTF-8, failing on invalid bytes and on
        /// sizes over maximum; a missing file yields null.
        /// </summary>
        string ReadDisk(string leaf, int maximum)
        {
            string path = Path.Combine(desktopDirectory, leaf);
            if (path.Length > 259) throw new IOException("Account physical path exceeds desktop bound.");
            if (!File.Exists(path)) return null;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MemoryStream bytes = new MemoryStream())
            {
                // Length is checked before reading and the running total during reading, because
                // the file may grow while it is open.
                if (stream.Length > maximum) throw new InvalidDataException("Account desktop record exceeds read bound.");
                byte[] buffer = new byte[8192]; int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0) { if (bytes.Length + n > maximum) throw new InvalidDataException("Account desktop record grew beyond bound."); bytes.Write(buffer, 0, n); }
                return new UTF8Encoding(false, true).GetString(bytes.ToArray());
            }
        }
        /// <summary>
        /// Compare-and-swap write: fails unless the current value equals expected, which may be
        /// null for a new key. The legacy hash stored in the record lets RawRead later spot a
        /// changed legacy file.
        /// </summary>
        void RawWrite(string key, string expected, string next)
        {
            if (!CanWrite) throw new IOException(WriteStatus);
            if (browser) throw new System.PlatformNotSupportedException();
            if (RawRead(key) != expected) throw new IOException("Account desktop key changed since observation.");
            string legacy = ReadLegacy(key);
            string record = JsonUtility.ToJson(new DiskRecord { key = key, keySha256 = CampaignSaveVersion.Hash(key), value = next, valueSha256 = CampaignSaveVersion.Hash(next), hasLegacy = legacy != null, legacySha256 = legacy == null ? null : CampaignSaveVersion.Hash(legacy) });
            if (Encoding.UTF8.GetByteCount(record) > MaximumDiskRecordBytes) throw new InvalidDataException("Account mapped record exceeds bound.");
            // Writer lease and current value are checked again after the record is built, just
            // before the physical write.
            if (!CanWrite || RawRead(key) != expected) throw new IOException("Account writer/current evidence changed before mapped commit.");
            new DesktopFileSaveBackend(desktopDirectory).Write(DiskLeaf(key), record);
        }
        /// <summary>
        /// The raw value is recorded as observed even when null or a tombstone, so a later Write
        /// compares against what was seen here; tombstones read as null.
        /// </summary>
        public string Read(string key) { Key(key); string raw = RawRead(key); Observe(key, raw); return raw != null && raw != Deleted ? Unpack(raw) : null; }
        public void Write(string key, string value)
        {
            if (!CanWrite) throw new IOException(WriteStatus);
            Key(key);
            // Packing happens before any disk access, so oversized or invalid state fails without
            // touching storage.
            string next = Pack(value);
            string expected;
            // A key never read by this instance takes its current disk value as expected.
            if (!observed.TryGetValue(key, out expected)) { expected = RawRead(key); Observe(key, expected); }
            // If RawWrite throws but the disk already holds exactly next, the write is treated as
            // done; any other failure is rethrown.
            try { RawWrite(key, expected, next); } catch { if (RawRead(key) != next) throw; }
            if (RawRead(key) != next) throw new IOException("Account exact synchronous readback failed.");
            Observe(key, next);
        }
        /// <summary>
        /// Deletion writes a tombstone instead of removing the file, so the key's history stays on
        /// disk and later compare-and-swap writes still have an expected value.
        /// </summary>
        public void Delete(string key)
        {
            if (!CanWrite) throw new IOException(WriteStatus);
            Key(key);
            // Only keys starting with "account-" qualify, which excludes journal files and HTTP
            // receipts; source and deleted markers inside account keys are refused too.
            if (!key.StartsWith("account-", StringComparison.Ordinal) || key.Contains("-source-") || key.Contains(".deleted-")) throw new InvalidOperationException("Journal/receipt/source evidence cannot be deleted.");
            string expected;
            if (!observed.TryGetValue(key, out expected)) { expected = RawRead(key); Observe(key, expected); }
            try { RawWrite(key, expected, Deleted); } catch { if (RawRead(key) != Deleted) throw; }
            if (RawRead(key) != Deleted) throw new IOException("Account tombstone readback failed.");
            Observe(key, Deleted);
        }
        /// <summary>
        /// Compresses UTF-8 state into a JSON envelope that carries the byte count and digest
        /// Unpack checks. The cheap character-count test runs first; the strict encoder then throws
        /// on unpaired surrogates.
        /// </summary>
        public static string Pack(string value)
        {
            if (value == null || value.Length > MaximumJsonBytes) throw new InvalidDataException("Account full state is oversized.");
            byte[] utf8 = new UTF8Encoding(false, true).GetBytes(value); if (utf8.Length > MaximumJsonBytes) throw new InvalidDataException("Account UTF8 full state is oversized.");
            byte[] gzip;
            using (MemoryStream output = new MemoryStream())
            using (GZipStream gz = new GZipStream(output, CompressionLevel.Optimal, true)) { gz.Write(utf8, 0, utf8.Length); gz.Flush(); gz.Close(); gzip = output.ToArray(); }
            string packed = JsonUtility.ToJson(new Envelope { utf8Bytes = utf8.Length, sha256 = CampaignSaveVersion.Hash(value), gzipBase64 = Convert.ToBase64String(gzip) });
            if (Encoding.UTF8.GetByteCount(packed) > MaximumEnvelopeBytes) throw new InvalidDataException("Account compressed state exceeds browser envelope budget.");
            return packed;
        }
        /// <summary>
        /// Reverses Pack and checks it: the envelope fields, a decompressed length equal to
        /// utf8Bytes, and a digest equal to sha256.
        /// </summary>
        public static string Unpack(string packed)
        {
            CampaignSaveJsonGuard.Check(packed, MaximumEnvelopeBytes, "schema", "kind", "utf8Bytes", "sha256", "gzipBase64");
            Envelope e = JsonUtility.FromJson<Envelope>(packed);
            if (e == null || e.schema != 1 || e.kind != "account-save060-gzip" || e.utf8Bytes < 0 || e.utf8Bytes > MaximumJsonBytes || e.sha256 == null || e.sha256.Length != 64 || e.gzipBase64 == null) throw new InvalidDataException("Account envelope invalid; source retained.");
            byte[] utf8;
            using (MemoryStream input = new MemoryStream(Convert.FromBase64String(e.gzipBase64)))
            using (GZipStream gz = new GZipStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                byte[] buffer = new byte[8192]; int n;
                // Decompression stops as soon as output would pass the declared length; a
                // 1,000-byte declaration with 1,200 bytes of gzip data throws partway rather than
                // inflating further.
                while ((n = gz.Read(buffer, 0, buffer.Length)) > 0) { if (output.Length + n > e.utf8Bytes) throw new InvalidDataException("Account decompression exceeds declared bound."); output.Write(buffer, 0, n); }
                utf8 = output.ToArray();
            }
            // Catches data shorter than declared, which the loop above lets through.
            if (utf8.Length != e.utf8Bytes) throw new InvalidDataException("Account decompression length differs.");
            string value = new UTF8Encoding(false, true).GetString(utf8);
            if (CampaignSaveVersion.Hash(value) != e.sha256) throw new InvalidDataException("Account state digest differs.");
            return value;
        }
        [Serializable] sealed class Envelope { public int schema = 1; public string kind = "account-save060-gzip"; public int utf8Bytes; public string sha256; public string gzipBase64; }
        [Serializable] sealed class DiskRecord { public int schema = 1; public string kind = "account-save060-keyed/v1"; public string key, keySha256, value, valueSha256, legacySha256; public bool hasLegacy; }
    }
    /// <summary>Action-scoped restart apply+withdrawal; all mutation requires durable withdrawal first.</summary>
    public sealed class CampaignAccountChoiceCoordinator060 : IDisposable
    {
        readonly ICampaignAccountContext context; readonly ICampaignAccountChoiceSource060 source; readonly CampaignAccountJournal journal;
        readonly CampaignAccountDisposition060 archive; readonly Action suspendRetry; readonly Action resumeRetry;
        readonly Func<CampaignSaveVersion, bool> typedValidated;
        /// <summary>
        /// generation is incremented by each Begin and Cancel; a callback acts only while the value
        /// it captured is still current.
        /// </summary>
        readonly string content, heroes, invaders; long generation; bool disposed, busy;
        internal string FailureDiagnostic060 { get; private set; } = "";
        public string Status { get; private set; }
        public bool Busy { get { return busy; } }
        public CampaignAccountChoiceCoordinator060(ICampaignAccountContext context, ICampaignAccountChoiceSource060 source, CampaignAccountJournal journal, CampaignAccountDisposition060 archive, string content, string heroes, string invaders, Action suspendRetry, Action resumeRetry, Func<CampaignSaveVersion, bool> typedValidated)
        {
            this.context = context ?? throw new ArgumentNullException("context"); this.source = source ?? throw new ArgumentNullException("source"); this.journal = journal ?? throw new ArgumentNullException("journal"); this.archive = archive ?? throw new ArgumentNullException("archive");
            this.content = content; this.heroes = heroes; this.invaders = invaders; this.suspendRetry = suspendRetry ?? throw new ArgumentNullException("suspendRetry"); this.resumeRetry = resumeRetry ?? throw new ArgumentNullException("resumeRetry"); this.typedValidated = typedValidated ?? throw new ArgumentNullException("typedValidated"); Status = "Choose an exact retained version";
        }
        /// <summary>
        /// Any campaign other than "heroes" uses the invaders format.
        /// </summary>
        string Format(CampaignSaveKey key) { return key.Campaign == "heroes" ? heroes : invaders; }
        /// <summary>
        /// A callback may act only if the coordinator is live, no later Begin or Cancel has run,
        /// and the same authenticated non-guest owner is in the same session epoch.
        /// </summary>
        bool Current(CampaignSaveKey key, long epoch, long serial) { return !disposed && serial == generation && context.IsAuthenticatedNonGuest && context.Owner == key.Owner && context.SessionEpoch == epoch; }
        /// <summary>
        /// Starts one explicit choice and returns false if the source cannot start a probe. All
        /// validation here happens before retries are suspended, so an invalid call throws without
        /// side effects.
        /// </summary>
        public bool Begin(CampaignOwnerChoice060 mode, CampaignSaveVersion observedCurrent, CampaignSaveVersion localDraft, Guid choice, Guid newLocalOperation, Action<CampaignSaveVersion> applyRemote, Action<CampaignSavePending> localReady)
        {
            if (disposed || busy || observedCurrent == null || !context.IsAuthenticatedNonGuest || context.Owner != observedCurrent.Key.Owner || context.SessionEpoch <= 0 || choice == Guid.Empty || !Enum.IsDefined(typeof(CampaignOwnerChoice060), mode)) throw new InvalidOperationException("Explicit authenticated account choice required.");
            CampaignSaveKey key = observedCurrent.Key;
            long epoch = context.SessionEpoch; string format = Format(key); CampaignSaveSyncPolicy.Validate(key, content, format, observedCurrent);
            // A choice resolves an existing conflict, so the journal must hold a pending
            // operation.
            CampaignSavePending oldPending = journal.Read(key, content, format).Pending ?? throw new InvalidOperationException("No immutable conflict operation.");
            // Choosing local requires a complete draft and a new operation id distinct from both
            // the old pending operation and the choice id.
            if (mode == CampaignOwnerChoice060.ChooseLocal) { CampaignSaveSyncPolicy.Validate(key, content, format, localDraft); if (localDraft == null || newLocalOperation == Guid.Empty || newLocalOperation == oldPending.Operation || newLocalOperation == choice || localReady == null) throw new InvalidOperationException("Fresh local operation and complete draft required."); }
            else if (applyRemote == null) throw new ArgumentNullException("applyRemote");
            // Retries are suspended and owned source work cancelled before serial is taken, so
            // earlier probes see a stale generation.
            suspendRetry(); source.CancelOwned(); long serial = ++generation; busy = true; FailureDiagnostic060 = "";
            // failureStage names the last step reached and prefixes FailureDiagnostic060 if a
            // later step throws.
            string failureStage = "Probe";
            bool started = source.TryProbe(key, epoch, oldPending, probe =>
            {
                if (!Current(key, epoch, serial)) return;
                try
                {
                    // The probe must show the same revision and state the choice was made against;
                    // otherwise the user must choose again.
                    if (probe == null || !probe.Verified() || probe.Current == null || probe.Current.Revision != observedCurrent.Revision || !probe.Current.SameState(observedCurrent)) throw new InvalidDataException("Current save advanced; renew explicit choice.");
                    // A local choice keeps the local payload but takes the probed revision, so it
                    // is based on the current remote version.
                    CampaignSaveVersion selected = mode == CampaignOwnerChoice060.ChooseRemote ? probe.Current : new CampaignSaveVersion(key, probe.Current.Revision, content, format, localDraft.Payload, localDraft.Sha256);
                    if (selected.Revision == long.MaxValue || !typedValidated(selected) || !Current(key, epoch, serial)) throw new InvalidDataException("Complete selected checkpoint/current authority refused.");
                    failureStage = "Archive";
                    // The guard passed to the archive re-checks liveness and probe verification
                    // whenever it is called.
                    CampaignVerifiedDisposition060 verified = archive.Stage(key, content, format, epoch, choice, mode, selected, probe, () => Current(key, epoch, serial) && probe.Verified());
                    // Withdrawal is durable before any mutation, and the verified disposition is
                    // checked again against its backend afterwards.
                    failureStage = "Withdrawal"; journal.WithdrawOwnerChoice(verified); verified.Guard(verified.Backend);
                    if (mode == CampaignOwnerChoice060.ChooseRemote) { failureStage = "NativeApply"; applyRemote(selected); Status = "Explicit remote version selected; native completion remains guarded"; }
                    else { failureStage = "LocalPending"; CampaignSavePending fresh = new CampaignSavePending(newLocalOperation, selected); journal.Persist(key, content, format, fresh, null); verified.Guard(verified.Backend); localReady(fresh); Status = "Explicit local choice retained; send requires guarded retry"; }
                    // Retries resume only after a complete success.
                    busy = false; resumeRetry();
                }
                catch (Exception error) { FailureDiagnostic060 = failureStage + ":" + error.GetType().Name; busy = false; Status = "Choice could not finish; immutable archive and journal evidence retained"; }
            }, reason => { if (Current(key, epoch, serial)) { FailureDiagnostic060 = "SourceProbeRejected"; busy = false; Status = "Choice probes unavailable; pending retained"; } });
            if (!started) { busy = false; Status = "Choice source busy; pending retained"; }
            return started;
        }
        /// <summary>
        /// Bumping generation makes any callback still in flight ignore its result.
        /// </summary>
        public void Cancel(){ ++generation; source.CancelOwned(); busy=false; Status="Choice cancelled; account evidence retained"; }
        public void Dispose(){ if(disposed){return;} Cancel(); disposed=true; }
    }
    /// <summary>One bounded acquired read evidence for authenticated current, journal, and compact choice probes.</summary>
    public sealed class CampaignChoiceProbe060
    {
        /// <summary>
        /// Immutable snapshot of one probe: the pending operation, the current version and whether
        /// a receipt was found.
        /// </summary>
        public readonly CampaignSaveKey Key; public readonly long Epoch; public readonly CampaignSavePending Pending; public readonly CampaignSaveVersion Current;
        public readonly bool ReceiptFound; public readonly string ReceiptRaw; readonly System.Func<bool> verified;
        internal CampaignChoiceProbe060(CampaignSaveKey key,long epoch,CampaignSavePending pending,CampaignSaveVersion current,bool found,string receipt,System.Func<bool> verified)
        {
            Key=key; Epoch=epoch; Pending=pending; Current=current; ReceiptFound=found; ReceiptRaw=receipt; this.verified=verified;
        }
        /// <summary>
        /// With no verifier supplied the probe is never verified; otherwise the verifier is
        /// consulted on every call.
        /// </summary>
        internal bool Verified() { return verified != null && verified(); }
    }
}
