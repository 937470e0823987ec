/*
 * Stores Conquest campaign runs in three slots through a backend wrapped by
 * ConquestBrowserStorage.ForConquest, and replaces raw desktop save files byte for byte during
 * migration. Load reads a slot's primary key and its ".bak" copy, prefers the primary, and records
 * the primary text it saw. Save refuses to write when the stored primary no longer matches that
 * recorded text, then commits the primary and refreshes the backup. DesktopCampaignRawMigration060
 * works only while it holds a writer lease from the desktop backend. Around its file steps it
 * rechecks the caller's scope callback, path length and reparse points.
 */
using System;
using UnityEngine;

namespace Syvotix.Progression
{
    public sealed class ConquestSaveStore
    {
        /// <summary>
        /// Iron-mode campaigns are written with schema 2 and all others with schema 1, and Parse
        /// rejects a file whose schema does not match its mode.
        /// </summary>
        public const int SlotCount = 3; public const int SchemaVersion = 1; public const int IronSchemaVersion = 2;
        readonly IMvpSaveBackend backend; public string Error { get; private set; }
        /// <summary>
        /// Per-slot state, indexed like Key: observed is the primary text last read or written,
        /// loaded marks that Load has run, and blocked is set when the last Load threw, so Save
        /// refuses that slot.
        /// </summary>
        readonly string[] observed = new string[SlotCount]; readonly bool[] loaded = new bool[SlotCount]; readonly bool[] blocked = new bool[SlotCount];
        public ConquestSaveStore(IMvpSaveBackend backend) { this.backend = ConquestBrowserStorage.ForConquest(backend ?? throw new ArgumentNullException(nameof(backend))); }
        /// <summary>
        /// Slot 0 maps to "conquest-run-slot-1.v1.json" and slot 2 to
        /// "conquest-run-slot-3.v1.json"; any other slot throws, which also guards the per-slot
        /// arrays.
        /// </summary>
        public static string Key(int slot) { if (slot < 0 || slot >= SlotCount) throw new ArgumentOutOfRangeException(nameof(slot)); return "conquest-run-slot-" + (slot + 1) + ".v1.json"; }
        /// <summary>
        /// Any rejection throws ArgumentException, and Load and Save turn that message into Error.
        /// </summary>
        static File Parse(string json) { CampaignSaveFormatSuccessor060.RequireLegacyLocalConquest(json); var file = JsonUtility.FromJson<File>(json); if (file == null || file.Kind != "conquest-campaign" || file.State == null || !file.State.Valid() ||
            file.SchemaVersion != (file.State.Campaign.Mode == MvpLifeMode.Iron ? ConquestSaveStore.IronSchemaVersion : ConquestSaveStore.SchemaVersion))
                throw new ArgumentException("Unsupported or damaged Conquest campaign; existing save preserved.");
            // Runs only after the file has passed every check above.
            file.State.Campaign.MarkLoadedLegacy060();
            return file; }
        public ConquestRunState Load(int slot, out string runtimeJson) { runtimeJson = null; Error = null; var key = Key(slot);
            // observed stores the primary even when it is empty, so a first Save can tell whether
            // another client created the file since. When both copies are empty, Load returns null
            // with no Error and the slot stays writable.
            try { var primary = backend.Read(key); var backup = backend.Read(key + ".bak"); observed[slot] = primary; loaded[slot] = true; blocked[slot] = false; if (string.IsNullOrEmpty(primary) && string.IsNullOrEmpty(backup)) return null;
                // The backup is parsed only when the primary is empty. A damaged primary throws
                // here and blocks the slot instead of falling back to the backup.
                var main = string.IsNullOrEmpty(primary) ? null : Parse(primary); var alt = main != null || string.IsNullOrEmpty(backup) ? null : Parse(backup); var chosen = main ?? alt; runtimeJson = chosen.RuntimeJson; return chosen.State; }
            catch (Exception exception) { blocked[slot] = true; Error = exception.Message; return null; } }
        /// <summary>
        /// Key throws on a bad slot. The slot is loaded once on demand, so Save works without a
        /// prior Load, but a failed load keeps the slot blocked.
        /// </summary>
        public bool CanWrite(int slot) { Key(slot); if (!loaded[slot]) Load(slot, out _); return !blocked[slot]; }
        public bool Save(int slot, ConquestRunState state, string runtimeJson = null) { Error = null; var key = Key(slot);
            // An invalid state is rejected before CanWrite, so it never triggers a Load.
            if (state == null || !state.Valid()) { Error = "Invalid Conquest campaign; existing save preserved."; return false; } if (!CanWrite(slot)) return false;
            // This is a compare-and-swap against the text seen at load or last save: if another
            // client wrote in between, nothing is overwritten.
            try { if (backend.Read(key) != observed[slot]) { Error = "Conquest campaign changed in another client; existing save preserved."; return false; }
                // The generated JSON is parsed again before any write, so output that would fail
                // to load later never reaches the backend.
                var schema = state.Campaign.Mode == MvpLifeMode.Iron ? IronSchemaVersion : SchemaVersion; var json = CampaignLegacyGeneratedWriter060.OmitAbsentPortalFieldFromGenerated(JsonUtility.ToJson(new File { SchemaVersion = schema, Kind = "conquest-campaign", State = state, RuntimeJson = runtimeJson }, true), false); Parse(json);
                // A Write that throws still counts as committed when reading the key back returns
                // exactly the new JSON. Otherwise the exception goes to the outer catch and Save
                // returns false.
                try { backend.Write(key, json); } catch (Exception exception) { if (backend.Read(key) != json) throw; Error = "Campaign committed; backend reported: " + exception.Message; }
                // observed is updated before the backup write, so a failed backup refresh still
                // returns true. Callers must read Error even when Save succeeds.
                observed[slot] = json; try { backend.Write(key + ".bak", json); } catch (Exception exception) { Error = "Campaign committed; backup refresh failed: " + exception.Message; }
                return true; }
            catch (Exception exception) { Error = exception.Message; return false; } }
        [Serializable] sealed class File { public int SchemaVersion; public string Kind; public ConquestRunState State; public string RuntimeJson; }
    }

    /// <summary>
    /// Use order is TryCreate, then AcquireExclusiveOwnedLease, then the read, archive and replace
    /// calls. Disposing the lease marks the instance disposed, so each instance serves a single
    /// lease.
    /// </summary>
    sealed class DesktopCampaignRawMigration060 : IExactCampaignMigrationBackend060
    {
        /// <summary>
        /// 64 MiB, which is 67,108,864 bytes.
        /// </summary>
        const int MaximumBytes = 64 * 1024 * 1024;
        readonly DesktopFileSaveBackend backend; readonly Func<bool> exclusiveScopeCurrent; IDisposable writer; bool disposed;
        DesktopCampaignRawMigration060(DesktopFileSaveBackend backend, Func<bool> scope) { this.backend = backend; exclusiveScopeCurrent = scope; }
        internal static bool TryCreate(IMvpSaveBackend actualBackend, Func<bool> reviewedExclusiveStorageScopeCurrent, out DesktopCampaignRawMigration060 result)
        { result = null; if (!(actualBackend is DesktopFileSaveBackend backend) || reviewedExclusiveStorageScopeCurrent == null || !reviewedExclusiveStorageScopeCurrent()) return false;
            // Probes the longest path an archive temp file can take: two 64-character hex digests,
            // ".raw", and a 32-character Guid "N" suffix. An over-long directory therefore fails
            // here, before any lease is taken. CheckPath throws rather than returning false.
            CheckPath(backend.RawDirectory060); CheckPath(System.IO.Path.Combine(backend.RawDirectory060, ".campaign-migration060", new string('a',64)+"-"+new string('a',64)+".raw."+new string('a',32)+".tmp"));
            if(!reviewedExclusiveStorageScopeCurrent())return false;
            result = new DesktopCampaignRawMigration060(backend, reviewedExclusiveStorageScopeCurrent); return true; }
        /// <summary>
        /// Each file step requires a live lease, a non-disposed instance and a scope callback that
        /// still returns true.
        /// </summary>
        void Guard() { if (disposed || writer == null || !exclusiveScopeCurrent()) throw new InvalidOperationException("Exact owned migration scope unavailable."); CheckPath(backend.RawDirectory060); }
        public IDisposable AcquireExclusiveOwnedLease() { if (disposed || writer != null || !exclusiveScopeCurrent()) throw new InvalidOperationException("Exclusive storage scope unavailable."); writer = backend.AcquireMigrationWriter060(); return new Lease(this); }
        /// <summary>
        /// Only whitelisted keys are accepted, and the resolved full path must sit directly in
        /// RawDirectory060 by exact string comparison.
        /// </summary>
        string Source(string key) { if (!ExactCampaignMigration060.Key(key)) throw new ArgumentException("Unsupported raw migration key."); var path = System.IO.Path.GetFullPath(System.IO.Path.Combine(backend.RawDirectory060, key)); if (System.IO.Path.GetDirectoryName(path) != backend.RawDirectory060) throw new System.IO.IOException("Raw source containment failure."); CheckPath(path); return path; }
        /// <summary>
        /// A missing file yields null. A short read, or any byte past the length reported when the
        /// file was opened, means the file changed and raises IOException.
        /// </summary>
        byte[] Read(string path) { CheckPath(path); if (!System.IO.File.Exists(path)) { Guard(); return null; } using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)) { if (stream.Length > MaximumBytes) throw new System.IO.InvalidDataException("Raw file exceeds bound."); var bytes = new byte[checked((int)stream.Length)]; int offset = 0, read; while (offset < bytes.Length && (read = stream.Read(bytes, offset, bytes.Length - offset)) > 0) offset += read; if (offset != bytes.Length || stream.ReadByte() != -1) throw new System.IO.IOException("Raw file changed while read."); Guard(); return bytes; } }
        public byte[] ReadRaw(string key) { Guard(); return Read(Source(key)); }
        /// <summary>
        /// Archive names are "&lt;SHA-256 of the UTF-8 key&gt;-&lt;digest&gt;.raw" inside
        /// ".campaign-migration060". The digest must be 64 lowercase hex characters.
        /// </summary>
        string Archive(string key, string digest) { Source(key); if (!Hex(digest)) throw new ArgumentException("Archive SHA required."); var dir = System.IO.Path.Combine(backend.RawDirectory060, ".campaign-migration060"); CheckPath(dir); System.IO.Directory.CreateDirectory(dir); CheckPath(dir); var path = System.IO.Path.Combine(dir, Hash(System.Text.Encoding.UTF8.GetBytes(key)) + "-" + digest + ".raw"); CheckPath(path); return path; }
        /// <summary>
        /// An existing archive is accepted only when it is byte-identical, so a repeated call with
        /// the same original succeeds without writing.
        /// </summary>
        public void CreateImmutableArchive(string key, string digest, byte[] exactOriginal) { Guard(); Bound(exactOriginal); if (Hash(exactOriginal) != digest) throw new System.IO.InvalidDataException("Original archive digest mismatch."); var path = Archive(key, digest); if (System.IO.File.Exists(path)) { if (!Equal(Read(path), exactOriginal)) throw new System.IO.IOException("Immutable archive collision."); Guard(); return; } Commit(path, exactOriginal, false); if (!Equal(Read(path), exactOriginal)) throw new System.IO.IOException("Archive exact readback failed."); Guard(); }
        public byte[] ReadArchive(string key, string digest) { Guard(); return Read(Archive(key,digest)); }
        /// <summary>
        /// Returns false without writing when the current bytes differ from expected, which
        /// includes a missing file. It throws if the replaced file does not read back exactly.
        /// </summary>
        public bool CompareAndReplaceRaw(string key, byte[] expected, byte[] replacement) { Guard(); Bound(expected); Bound(replacement); var path = Source(key); if (!Equal(Read(path),expected)) return false; Commit(path,replacement,true); if(!Equal(Read(path),replacement))throw new System.IO.IOException("Replacement exact readback failed."); Guard(); return true; }
        /// <summary>
        /// Writes to a fresh temp file with CreateNew and flushes it to disk. Guard is rechecked
        /// before the rename, so a lost scope stops before the target changes. A replace requires
        /// the target to exist, and a new archive uses File.Move, which fails if the target already
        /// exists.
        /// </summary>
        void Commit(string path, byte[] bytes, bool replace)
        { CheckPath(path);
            var temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp"; CheckPath(temp);
            using (var stream = new System.IO.FileStream(temp, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.None)) { stream.Write(bytes,0,bytes.Length); stream.Flush(true); }
            Guard(); CheckPath(path); CheckPath(temp); Guard();
            if (replace) { if (!System.IO.File.Exists(path)) throw new System.IO.IOException("Observed source missing."); System.IO.File.Replace(temp,path,null); } else System.IO.File.Move(temp,path);
            Guard(); }
        static void Bound(byte[] b) { if (b == null || b.Length > MaximumBytes) throw new System.IO.InvalidDataException("Exact bounded original required."); }
        /// <summary>
        /// Two nulls compare equal, and a null and a non-null array do not.
        /// </summary>
        static bool Equal(byte[] a, byte[] b) { if (a == null || b == null) return a == b; if (a.Length != b.Length) return false; for(int i=0;i<a.Length;i++) if(a[i]!=b[i]) return false; return true; }
        /// <summary>
        /// Accepts lowercase hex only, matching the output of Hash.
        /// </summary>
        static bool Hex(string s) { if (s == null || s.Length != 64) return false; foreach (var c in s) if (!((c>='0'&&c<='9')||(c>='a'&&c<='f'))) return false; return true; }
        static string Hash(byte[] b) { using (var h = System.Security.Cryptography.SHA256.Create()) return BitConverter.ToString(h.ComputeHash(b)).Replace("-","").ToLowerInvariant(); }
        /// <summary>
        /// Rejects full paths longer than 259 characters and any existing ancestor that is a
        /// reparse point. Missing components are skipped, so paths not yet created pass.
        /// </summary>
        internal static void CheckPath(string path) { var full = System.IO.Path.GetFullPath(path); if(full.Length>259)throw new System.IO.IOException("Raw physical path exceeds bound."); for(var current=full;!string.IsNullOrEmpty(current);current=System.IO.Path.GetDirectoryName(current)) try{ if((System.IO.File.GetAttributes(current)&System.IO.FileAttributes.ReparsePoint)!=0)throw new System.IO.IOException("Reparse path refused."); }catch(System.IO.FileNotFoundException){}catch(System.IO.DirectoryNotFoundException){} }
        /// <summary>
        /// FileShare.None keeps the lock file exclusive for as long as the stream stays open.
        /// </summary>
        internal static System.IO.FileStream OpenWriter(string directory) { CheckPath(directory); var path=System.IO.Path.Combine(directory,".campaign-writer060.lock"); CheckPath(path); return new System.IO.FileStream(path,System.IO.FileMode.OpenOrCreate,System.IO.FileAccess.ReadWrite,System.IO.FileShare.None); }
        /// <summary>
        /// A second Dispose does nothing. The first releases the writer and retires the owner.
        /// </summary>
        sealed class Lease : IDisposable { DesktopCampaignRawMigration060 owner; internal Lease(DesktopCampaignRawMigration060 owner) { this.owner = owner; } public void Dispose() { if (owner == null) return; owner.writer.Dispose(); owner.writer = null; owner.disposed = true; owner = null; } }
    }
}
