/*
 * Stores Conquest save values as per-key checkpoint files in one room directory, each a gzip
 * envelope that carries the identity, the key, a sequence number, the text length and its SHA-256.
 * The constructor vets the directory and its identity file and holds an exclusive lock file. Read
 * records a hash of the bytes it saw. Write replaces a file only while its bytes still match that
 * hash, going through a flushed .pending file, a rename that keeps .previous, a directory fsync
 * and a readback. A failure inside Read or Write latches a fault that blocks both until
 * RecoverPrevious swaps .previous back in.
 */
namespace Syvotix.Online
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using Syvotix.Progression;

    public sealed class DedicatedConquestCheckpointStorage060 : IMvpSaveBackend, IDisposable
    {
        private readonly object sync = new object();
        private readonly string directory;
        private readonly FileStream owner;
        /// <summary>
        /// Maps each key to the SHA-256 hex of the file bytes last read or written, or to null when
        /// the file was absent at read; Write refuses any key without an entry.
        /// </summary>
        private readonly Dictionary<string, string> observed = new Dictionary<string, string>();
        private readonly DedicatedConquestCheckpointContext060 context;
        private bool stopped;
        private bool faulted;
        private bool claimed;
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int fsync(int fd);
        [DllImport("libc")] private static extern int close(int fd);

        public DedicatedConquestCheckpointReceipt060 LastReceipt { get; private set; }
        public bool Faulted { get { lock (sync) return faulted; } }
        public IMvpSaveBackend Backend { get { return this; } }
        public string DirectoryPath { get { return directory; } }
        public bool VerifyContext(DedicatedConquestCheckpointContext060 expected) { return context.Matches(expected); }
        /// <summary>
        /// The first call marks the storage claimed; any later call throws, as does a call after
        /// Stop or while faulted.
        /// </summary>
        internal void ClaimOwnership() { lock (sync) { Active(); if (claimed) throw new InvalidOperationException("Checkpoint already owned."); claimed = true; } }
        public static DedicatedConquestCheckpointStorage060 Open(string trustedRoot, DedicatedConquestCheckpointContext060 context) { return new DedicatedConquestCheckpointStorage060(trustedRoot, context); }

        private DedicatedConquestCheckpointStorage060(string root, DedicatedConquestCheckpointContext060 c)
        {
            context = c ?? throw new ArgumentNullException("c");
            if (string.IsNullOrWhiteSpace(root) || !Path.IsPathRooted(root)) throw new ArgumentException("Explicit absolute owned root required.");
            root = Path.GetFullPath(root);
            if (!Directory.Exists(root)) throw new DirectoryNotFoundException("Existing manager-owned root required.");
            CheckDirectory(root);
            directory = Path.Combine(root, c.RoomId.ToString("D"));
            Directory.CreateDirectory(directory);
            CheckDirectory(directory);
            // Flushes the root so the new room directory entry survives a crash.
            SyncDirectory(root);
            string lockPath = Path.Combine(directory, "owner.lock");
            if (File.Exists(lockPath) && (File.GetAttributes(lockPath) & FileAttributes.ReparsePoint) != 0) throw new IOException("Linked owner lock forbidden.");
            // Held open with FileShare.None until Stop, so another open of this lock file fails
            // while this instance lives.
            owner = new FileStream(lockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            try
            {
                string ctx = Path.Combine(directory, "identity");
                byte[] want = Encoding.UTF8.GetBytes(c.Identity);
                if (File.Exists(ctx))
                {
                    FileInfo context060 = new FileInfo(ctx);
                    // An existing identity file must be at most 2048 bytes, must not be a link,
                    // and must decode under strict UTF-8 to exactly the context identity;
                    // otherwise construction stops and every file is left as it was.
                    if (context060.Length > 2048 || (context060.Attributes & FileAttributes.ReparsePoint) != 0 || File.ReadAllText(ctx, new UTF8Encoding(false, true)) != c.Identity) throw new InvalidDataException("Checkpoint context mismatch; files preserved.");
                }
                else { DurableNew(ctx, want); SyncDirectory(); }
                string[] pendingFiles = Directory.GetFiles(directory, "*.pending");
                // A leftover .pending means a Write never finished its rename; the first one found
                // aborts construction and stays in place.
                foreach (string path in pendingFiles) throw new InvalidDataException("Unresolved atomic write preserved: " + Path.GetFileName(path));
            }
            catch { owner.Dispose(); throw; }
        }

        private static void CheckDirectory(string path)
        {
            // Walks from the path up through every existing ancestor and rejects any ancestor that
            // is a reparse point.
            for (DirectoryInfo info = new DirectoryInfo(path); info != null; info = info.Parent) if (info.Exists && (info.Attributes & FileAttributes.ReparsePoint) != 0) throw new IOException("Linked storage root forbidden.");
        }
        private string PathFor(string key)
        {
            if (!CompressedConquestSaveBackend.ValidKey(key)) throw new ArgumentException("Not a Conquest source key.");
            return Path.Combine(directory, key + ".checkpoint060");
        }
        /// <summary>
        /// Lowercase hex, 64 characters; used both for the tokens in observed and for the source
        /// digest inside envelopes.
        /// </summary>
        private static string Sha(byte[] bytes) { using (SHA256 hash = SHA256.Create()) return BitConverter.ToString(hash.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant(); }
        private void Active() { if (stopped) throw new ObjectDisposedException("DedicatedConquestCheckpointStorage060"); if (faulted) throw new IOException("Checkpoint fault latched; restart/recovery required."); }
        private byte[] Raw(string path)
        {
            if (!File.Exists(path)) return null;
            FileInfo info = new FileInfo(path);
            if ((info.Attributes & FileAttributes.ReparsePoint) != 0) throw new IOException("Linked checkpoint forbidden.");
            // 8390656 is 2048 above the 8388608 compressed limit that Decode applies, so the file
            // size is bounded before any parsing.
            if (info.Length > 8390656L) throw new InvalidDataException("Checkpoint oversized.");
            return File.ReadAllBytes(path);
        }
        /// <summary>
        /// Returns null with sequence 0 when raw is null. Otherwise the envelope must name this
        /// identity and key, carry a nonzero sequence, and declare a compressed length equal to the
        /// remaining bytes, so a truncated or padded file fails.
        /// </summary>
        private string Decode(byte[] raw, string key, out ulong sequence)
        {
            sequence = 0;
            if (raw == null) return null;
            using (MemoryStream stream = new MemoryStream(raw, false))
            using (BinaryReader reader = new BinaryReader(stream, new UTF8Encoding(false, true)))
            {
                if (reader.ReadInt32() != 101452289 || reader.ReadString() != context.Identity || reader.ReadString() != key) throw new InvalidDataException("Checkpoint envelope identity.");
                sequence = reader.ReadUInt64();
                int byteCapacity = reader.ReadInt32();
                string expected = reader.ReadString();
                int compressed = reader.ReadInt32();
                if (sequence == 0 || byteCapacity < 0 || byteCapacity > 67108864 || compressed < 0 || compressed > 8388608 || compressed != stream.Length - stream.Position) throw new InvalidDataException("Checkpoint bounds.");
                using (GZipStream gzip = new GZipStream(new MemoryStream(reader.ReadBytes(compressed)), CompressionMode.Decompress))
                using (MemoryStream inflated = new MemoryStream())
                {
                    byte[] buffer = new byte[8192];
                    int count;
                    while ((count = gzip.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // With byteCapacity 10, a read that yields 12 bytes throws before anything
                        // is written, so oversized output is never buffered.
                        if (inflated.Length + count > byteCapacity) throw new InvalidDataException("Checkpoint inflation bound.");
                        inflated.Write(buffer, 0, count);
                    }
                    byte[] raw060 = inflated.ToArray();
                    if (raw060.Length != byteCapacity || Sha(raw060) != expected) throw new InvalidDataException("Checkpoint digest.");
                    return new UTF8Encoding(false, true).GetString(raw060);
                }
            }
        }
        /// <summary>
        /// The recorded hash becomes the compare-and-swap token for the next Write; an absent file
        /// returns null and records null, which lets Write create the file. A bad key throws before
        /// the try, without latching.
        /// </summary>
        public string Read(string key) { lock (sync) { Active(); string path = PathFor(key); try { byte[] raw = Raw(path); ulong sequence; string value = Decode(raw, key, out sequence); observed[key] = raw == null ? null : Sha(raw); return value; } catch { faulted = true; throw; } } }
        /// <summary>
        /// A null value, oversized text or a key that was never read throws before the try and
        /// leaves the fault clear. The current bytes must hash to the token, and the old sequence
        /// comes from them: a new file gets 1, and sequence 5 becomes 6.
        /// </summary>
        public void Write(string key, string value) { lock (sync) { Active(); string path = PathFor(key); if (value == null) throw new ArgumentNullException("value"); byte[] source = new UTF8Encoding(false, true).GetBytes(value); if (source.Length > 67108864) throw new InvalidDataException("Conquest JSON capacity."); string seen; if (!observed.TryGetValue(key, out seen)) throw new InvalidOperationException("Read before compare-and-swap write required."); try { byte[] old = Raw(path); if ((old == null ? null : Sha(old)) != seen) throw new IOException("Checkpoint CAS changed."); ulong sequence; Decode(old, key, out sequence); if (sequence == ulong.MaxValue) throw new IOException("Checkpoint sequence exhausted."); byte[] compressed; using (MemoryStream output = new MemoryStream()) { using (GZipStream gzip = new GZipStream(output, CompressionLevel.Optimal, true)) gzip.Write(source, 0, source.Length); compressed = output.ToArray(); }
                    // Fields go out in the order Decode reads them, and the caps match Decode's
                    // bounds, so anything written here can be read back.
                    if (compressed.Length > 8388608) throw new InvalidDataException("Conquest envelope capacity."); byte[] envelope; using (MemoryStream output = new MemoryStream()) { using (BinaryWriter writer = new BinaryWriter(output, Encoding.UTF8, true)) { writer.Write(101452289); writer.Write(context.Identity); writer.Write(key); writer.Write(sequence + 1); writer.Write(source.Length); writer.Write(Sha(source)); writer.Write(compressed.Length); writer.Write(compressed); } envelope = output.ToArray(); }
                    // CreateNew fails if a .pending already exists. After the rename and the
                    // fsync, the file must match the envelope hash, the value and the new
                    // sequence; the envelope hash then becomes the token, so consecutive Writes
                    // need no Read between them.
                    string candidate = path + ".pending"; DurableNew(candidate, envelope); if (old == null) File.Move(candidate, path); else File.Replace(candidate, path, path + ".previous"); SyncDirectory(); byte[] actual = Raw(path); ulong version; if (Sha(actual) != Sha(envelope) || Decode(actual, key, out version) != value || version != sequence + 1) throw new IOException("Checkpoint readback failed."); observed[key] = Sha(envelope); LastReceipt = new DedicatedConquestCheckpointReceipt060(key, version, Sha(source)); }
                catch { faulted = true; throw; }
            }
        }
        /// <summary>
        /// Skips Active, so it runs while faulted; setting the fault first leaves it latched if any
        /// step throws. The .previous file is decoded before anything moves, and recovery is
        /// refused when it is absent, when a .corrupt already exists or when a .pending remains.
        /// </summary>
        public void RecoverPrevious(string key)
        {
            lock (sync)
            {
                if (stopped) throw new ObjectDisposedException("DedicatedConquestCheckpointStorage060"); faulted = true; string path = PathFor(key); byte[] previous = Raw(path + ".previous"); ulong ignored; Decode(previous, key, out ignored);
                if (previous == null || File.Exists(path + ".corrupt") || Directory.GetFiles(directory, "*.pending").Length != 0) throw new IOException("Recovery unavailable; preserve evidence.");
                File.Move(path, path + ".corrupt"); File.Move(path + ".previous", path); SyncDirectory();
                // Decodes each slot key and its .bak as a check; absent files decode to null and
                // pass.
                for (int slot = 0; slot < 3; slot++) { string saveKey = ConquestSaveStore.Key(slot); Decode(Raw(PathFor(saveKey)), saveKey, out ignored); Decode(Raw(PathFor(saveKey + ".bak")), saveKey + ".bak", out ignored); }
                // Clearing observed forces a fresh Read before each key's next Write.
                observed.Clear(); faulted = false; LastReceipt = null;
            }
        }
        /// <summary>
        /// Flush(true) pushes the bytes to disk before the stream closes.
        /// </summary>
        private static void DurableNew(string path, byte[] bytes) { using (FileStream stream = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None)) { stream.Write(bytes, 0, bytes.Length); stream.Flush(true); } }
        private void SyncDirectory() { SyncDirectory(directory); }
        /// <summary>
        /// Flushes only on Unix, opening the directory read-only so that creations and renames
        /// inside it become durable; elsewhere it returns without flushing.
        /// </summary>
        private static void SyncDirectory(string targetDirectory) { if (Environment.OSVersion.Platform != PlatformID.Unix) return; int descriptor = open(targetDirectory, 0); if (descriptor < 0) throw new IOException("Directory open failed."); try { if (fsync(descriptor) != 0) throw new IOException("Directory fsync failed."); } finally { close(descriptor); } }
        public void Delete(string key) { PathFor(key); throw new InvalidOperationException("Checkpoint deletion requires separate retention authority."); }
        /// <summary>
        /// Repeated calls do nothing; later calls that go through Active throw
        /// ObjectDisposedException.
        /// </summary>
        public void Stop() { lock (sync) { if (stopped) return; stopped = true; owner.Dispose(); } }
        public void Dispose() { Stop(); }
    }
}
