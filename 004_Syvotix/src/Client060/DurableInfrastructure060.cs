/*
 * Serializes JSON values and hand-built objects to UTF-8 bytes, and keeps two kinds of operation
 * data as ciphertext files in a private directory. The body store checks a producer stream against
 * an expected length and lowercase SHA-256 before sealing it. It writes through a ".pending" file
 * that is then renamed into place, and on a repeat call it decrypts the existing file to compare
 * it instead of overwriting. The journal store seals records per operation id, replaces files
 * through a flushed pending copy with the previous one kept as ".prior", and lists ids in ordinal
 * order. Each store serializes its own calls per instance, one with a semaphore and one with a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.Client060
{
    public static class JsonWrite060
    {
        /// <summary>
        /// The encoder writes no byte-order mark and is built to throw on invalid input, so a
        /// string holding an unpaired surrogate makes GetBytes fail rather than emit replacement
        /// bytes.
        /// </summary>
        static readonly UTF8Encoding utf8 = new UTF8Encoding(false, true);
        public static byte[] StringBytes(string value) { return utf8.GetBytes(Quote(value)); }
        public static string Quote(string value)
        {
            if (value == null) return "null";
            var w = new StringBuilder("\"");
            foreach (char c in value)
            {
                if (c == '"' || c == '\\') w.Append('\\').Append(c);
                else if (c < 0x20) w.Append("\\u").Append(((int)c).ToString("x4",
                    System.Globalization.CultureInfo.InvariantCulture));
                else w.Append(c);
            }
            return w.Append('"').ToString();
        }
        public static byte[] Encode(Syvotix.Contracts060.JsonValue060 value)
        {
            var w = new StringBuilder(); Write(w, value);
            return utf8.GetBytes(w.ToString());
        }
        /// <summary>
        /// Recursively appends the compact form with no whitespace. Numbers are written from their
        /// stored lexeme as given, and any kind not matched by an earlier case is written as an
        /// object.
        /// </summary>
        private static void Write(StringBuilder b, Syvotix.Contracts060.JsonValue060 value)
        {
            switch (value.Kind)
            {
                case Syvotix.Contracts060.JsonKind060.Null: b.Append("null"); break;
                case Syvotix.Contracts060.JsonKind060.Boolean:
                    b.Append(value.AsBoolean() ? "true" : "false"); break;
                case Syvotix.Contracts060.JsonKind060.String: b.Append(Quote(value.AsString())); break;
                case Syvotix.Contracts060.JsonKind060.Number: b.Append(value.NumberLexeme); break;
                case Syvotix.Contracts060.JsonKind060.Array:
                    b.Append('['); bool first = true;
                    // AsArray is passed int.MaxValue, so no element-count limit applies while
                    // encoding.
                    foreach (var item in value.AsArray(int.MaxValue))
                    { if (!first) b.Append(','); first = false; Write(b, item); }
                    b.Append(']'); break;
                default:
                    b.Append('{'); bool sep = true;
                    foreach (var p in value.AsObject())
                    { if (!sep) b.Append(','); sep = false;
                      b.Append(Quote(p.Key)).Append(':'); Write(b, p.Value); }
                    b.Append('}'); break;
            }
        }
        /// <summary>Writes a finite compact object whose values are already valid JSON.</summary>
        public static byte[] Object(params string[] quotedNameAndJsonValue)
        {
            // Arguments alternate name then value, so the array length must be even. Names go
            // through Quote while values are appended verbatim, so passing "a" and "1" yields
            // {"a":1}.
            if (quotedNameAndJsonValue == null || (quotedNameAndJsonValue.Length & 1) != 0)
                throw new ArgumentException();
            var b = new StringBuilder("{");
            for (int i = 0; i < quotedNameAndJsonValue.Length; i += 2)
            {
                if (i != 0) b.Append(',');
                b.Append(Quote(quotedNameAndJsonValue[i])).Append(':')
                 .Append(quotedNameAndJsonValue[i + 1]);
            }
            return utf8.GetBytes(b.Append('}').ToString());
        }
    }

    /// <summary>Verified same-device producer bytes retained outside the primary profile.</summary>
    public sealed class LargeOriginalBody060
    {
        public readonly string OperationId;
        public readonly string Sha256;
        public readonly long Length;
        public LargeOriginalBody060(string operationId, string sha256, long length)
        {
            // The operation id and digest pass the contract domain checks first. Length must be
            // from 1 through 134217728 bytes (128 MiB), so an empty body is rejected along with an
            // oversize one.
            Syvotix.Contracts060.ContractDomains060.Uuid(operationId);
            Syvotix.Contracts060.ContractDomains060.Sha256(sha256);
            if (length < 1 || length > 134217728L)
                throw new InvalidDataException("body_limit_exceeded");
            OperationId = operationId; Sha256 = sha256; Length = length;
        }
    }

    /// <summary>
    /// File-backed body holder.  It never grows the authoritative profile, rejects mutation of
    /// an existing operation body, and leaves no predictable final file after a failed write.
    /// </summary>
    public sealed class FileLargeOriginalBodyStore060 : ILargeOriginalBodyStore060
    {
        readonly string directory;
        readonly IPrivateStreamCipher060 cipher;
        /// <summary>
        /// A one-slot semaphore serializes RetainAsync and CopyOriginalAsync on this instance, so a
        /// retain and a read never interleave within it.
        /// </summary>
        readonly SemaphoreSlim serial = new SemaphoreSlim(1, 1);
        public FileLargeOriginalBodyStore060(string privateDirectory,
            IPrivateStreamCipher060 cipher)
        {
            directory = Path.GetFullPath(privateDirectory);
            this.cipher = cipher ?? throw new ArgumentNullException("cipher");
            Directory.CreateDirectory(directory);
        }
        /// <summary>
        /// Each operation maps to one file named by its id, which is how a second retain for the
        /// same id finds the first.
        /// </summary>
        string Name(LargeOriginalBody060 d) { return Path.Combine(directory,
            d.OperationId + ".body060"); }
        public async Task RetainAsync(LargeOriginalBody060 d, Stream exactBody,
            CancellationToken cancellation)
        {
            // The stream is hashed first and then rewound for sealing, so it must be seekable and
            // start at zero.
            if (exactBody == null || !exactBody.CanSeek || exactBody.Position != 0)
                throw new ArgumentException("Retained producer stream must be seekable at zero.");
            await serial.WaitAsync(cancellation).ConfigureAwait(false);
            try
            {
                await RequireDigest(d, exactBody, cancellation).ConfigureAwait(false);
                exactBody.Position = 0;
                string name = Name(d);
                // When a file already exists, the stored body is decrypted into memory and run
                // through the digest check. A different body for the same id throws
                // operation_body_conflict, and an identical one returns without touching the file.
                if (File.Exists(name))
                {
                    using (var comparison = new MemoryStream())
                        await OpenCore(d, comparison, cancellation).ConfigureAwait(false);
                    return;
                }
                // Sealing goes to a fixed ".pending" name that FileMode.Create truncates, so a
                // leftover from a failed attempt is overwritten. The final name only appears after
                // the Move.
                string pending = name + ".pending";
                using (var encrypted = new FileStream(pending, FileMode.Create,
                    FileAccess.Write, FileShare.None))
                {
                    // Cipher output is capped at 135266304 bytes, which is the 128 MiB body limit
                    // plus 1 MiB of room for whatever the cipher adds.
                    await cipher.SealAsync(d.OperationId, exactBody,
                        new BoundedWrite060(encrypted, 135266304L), cancellation).ConfigureAwait(false);
                    if (encrypted.Length > 135266304L) throw new InvalidDataException("body_limit_exceeded");
                    // Flush(true) pushes the bytes to disk before the rename makes the file
                    // visible under its final name.
                    encrypted.Flush(true);
                }
                File.Move(pending, name);
            }
            finally { serial.Release(); }
        }
        public async Task CopyOriginalAsync(LargeOriginalBody060 d, Stream destination,
            CancellationToken cancellation)
        {
            // The destination must start empty because OpenCore writes from position zero and then
            // compares the stream's total Length with the expected body length.
            if (destination == null || !destination.CanSeek || !destination.CanRead ||
                !destination.CanWrite || destination.Length != 0)
                throw new ArgumentException("Private bounded destination must be empty and seekable.");
            await serial.WaitAsync(cancellation).ConfigureAwait(false);
            try { await OpenCore(d, destination, cancellation).ConfigureAwait(false); }
            finally { serial.Release(); }
        }
        async Task OpenCore(LargeOriginalBody060 d, Stream destination,
            CancellationToken cancellation)
        {
            string name = Name(d); var info = new FileInfo(name);
            // Presence and the ciphertext cap are checked before opening, so a missing or oversize
            // file reports original_body_unavailable.
            if (!info.Exists || info.Length > 135266304L)
                throw new InvalidDataException("original_body_unavailable");
            // Decrypted output is capped at d.Length, so a plaintext longer than the declared body
            // fails during the write.
            using (var encrypted = new FileStream(name, FileMode.Open, FileAccess.Read,
                FileShare.Read))
                await cipher.OpenAsync(d.OperationId, encrypted,
                    new BoundedWrite060(destination, d.Length), cancellation)
                    .ConfigureAwait(false);
            // After decryption the destination is rewound, verified against the expected length
            // and digest, and rewound again so the caller reads from the start.
            destination.Position = 0; await RequireDigest(d, destination, cancellation)
                .ConfigureAwait(false); destination.Position = 0;
        }
        /// <summary>
        /// Length is compared before anything is read. Hashing then runs from the current position
        /// in 8 KiB blocks, so callers set Position to zero first, and the running count throws
        /// body_limit_exceeded as soon as it passes d.Length.
        /// </summary>
        static async Task RequireDigest(LargeOriginalBody060 d, Stream stream,
            CancellationToken cancellation)
        {
            if (stream.Length != d.Length) throw new InvalidDataException("operation_body_conflict");
            using (var sha = SHA256.Create())
            {
                var b = new byte[8192]; long n = 0; int r;
                while ((r = await stream.ReadAsync(b, 0, b.Length, cancellation)
                    .ConfigureAwait(false)) != 0)
                { n += r; if (n > d.Length) throw new InvalidDataException("body_limit_exceeded");
                  sha.TransformBlock(b, 0, r, b, 0); }
                sha.TransformFinalBlock(b, 0, 0);
                // The hash is rendered as lowercase hex without dashes and compared ordinally, so
                // the stored Sha256 only matches when it is also lowercase hex.
                string actual = BitConverter.ToString(sha.Hash).Replace("-", "").ToLowerInvariant();
                if (n != d.Length || actual != d.Sha256)
                    throw new InvalidDataException("operation_body_conflict");
            }
        }
        /// <summary>Caps bytes during cipher output without requiring 128 MiB memory.</summary>
        private sealed class BoundedWrite060 : Stream
        {
            readonly Stream inner; readonly long maximum;
            public BoundedWrite060(Stream inner, long maximum)
            { this.inner = inner; this.maximum = maximum; }
            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            /// <summary>
            /// Length and Position report the wrapped stream, but Position cannot be set and reads
            /// and seeks are refused, so the cipher can only append.
            /// </summary>
            public override long Length { get { return inner.Length; } }
            public override long Position { get { return inner.Position; }
                set { throw new NotSupportedException(); } }
            /// <summary>
            /// Rejects a write that would carry the inner position past maximum. With maximum 10
            /// and position 8, a count of 2 is allowed and ends at 10, while a count of 3 fails
            /// because 8 &gt; 10 - 3.
            /// </summary>
            void Bound(int count)
            {
                if (count < 0 || inner.Position > maximum - count)
                    throw new InvalidDataException("body_limit_exceeded");
            }
            public override void Write(byte[] buffer, int offset, int count)
            { Bound(count); inner.Write(buffer, offset, count); }
            public override async Task WriteAsync(byte[] buffer, int offset, int count,
                CancellationToken cancellation)
            { Bound(count); await inner.WriteAsync(buffer, offset, count, cancellation)
                .ConfigureAwait(false); }
            public override void Flush() { inner.Flush(); }
            public override Task FlushAsync(CancellationToken cancellation)
            { return inner.FlushAsync(cancellation); }
            public override int Read(byte[] buffer, int offset, int count)
            { throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin)
            { throw new NotSupportedException(); }
            public override void SetLength(long length)
            { throw new NotSupportedException(); }
        }
    }

    /// <summary>0.60 ciphertext journal with inventory.</summary>
    public sealed class FilePrivateJournalStore060 : IPrivateJournalStore060, IPrivateJournalIndex060
    {
        readonly string directory; readonly IJournalCipher060 cipher;
        /// <summary>
        /// A single monitor around each method keeps reads, listings and replacements on this
        /// instance from overlapping. The work is synchronous, and the methods return completed
        /// tasks.
        /// </summary>
        readonly object gate = new object();
        public FilePrivateJournalStore060(string privateDirectory, IJournalCipher060 cipher)
        {
            directory = Path.GetFullPath(privateDirectory ?? throw new ArgumentNullException(
                "privateDirectory"));
            this.cipher = cipher ?? throw new ArgumentNullException("cipher");
            Directory.CreateDirectory(directory);
        }
        static void Id(string id) { Syvotix.Contracts060.ContractDomains060.Uuid(id); }
        /// <summary>
        /// The id passes the Uuid check before any path is built, so every read and commit goes
        /// through that check.
        /// </summary>
        string FileName(string id) { Id(id); return Path.Combine(directory, id +
            ".operation060"); }
        public Task<byte[]> ReadAsync(string id, CancellationToken cancellation)
        {
            cancellation.ThrowIfCancellationRequested();
            lock (gate)
            {
                string f = FileName(id);
                // A missing file yields a null result rather than an exception, meaning the
                // operation has no record.
                if (!File.Exists(f)) return Task.FromResult<byte[]>(null);
                // A sealed file may be up to 8 MiB, twice the 4 MiB limit CommitAsync applies to
                // plaintext records.
                if (new FileInfo(f).Length > 8 * 1024 * 1024)
                    throw new InvalidDataException("body_limit_exceeded");
                return Task.FromResult(cipher.Open(id, File.ReadAllBytes(f)));
            }
        }
        public Task<IReadOnlyList<string>> OperationIdsAsync(CancellationToken cancellation)
        {
            cancellation.ThrowIfCancellationRequested();
            lock (gate)
            {
                var ids = new List<string>();
                foreach (string path in Directory.EnumerateFiles(directory,
                    "*.operation060", SearchOption.TopDirectoryOnly))
                {
                    cancellation.ThrowIfCancellationRequested();
                    // The id is the file name minus ".operation060". Names ending in ".pending" or
                    // ".prior" do not match the search pattern, so in-flight and backup copies are
                    // not listed.
                    string id = Path.GetFileNameWithoutExtension(path);
                    Id(id); ids.Add(id);
                }
                // Ordinal sorting gives a listing order that depends on neither culture nor
                // directory enumeration order.
                ids.Sort(StringComparer.Ordinal);
                return Task.FromResult<IReadOnlyList<string>>(ids.AsReadOnly());
            }
        }
        public Task CommitAsync(string id, byte[] record, CancellationToken cancellation)
        {
            cancellation.ThrowIfCancellationRequested();
            // The plaintext record is capped at 4 MiB before sealing, and the sealed result at 8
            // MiB, which matches the read cap.
            if (record == null || record.Length > 4 * 1024 * 1024)
                throw new InvalidDataException("body_limit_exceeded");
            lock (gate)
            {
                string target = FileName(id), pending = target + ".pending",
                       backup = target + ".prior";
                byte[] sealed_ = cipher.Seal(id, record);
                if (sealed_ == null || sealed_.Length > 8 * 1024 * 1024)
                    throw new InvalidDataException("body_limit_exceeded");
                using (var stream = new FileStream(pending, FileMode.Create,
                    FileAccess.Write, FileShare.None))
                { stream.Write(sealed_, 0, sealed_.Length); stream.Flush(true); }
                // With an existing target, File.Replace swaps in the pending file and keeps the
                // former contents as ".prior"; otherwise a plain Move places it. Either way the
                // committed file is the pending copy already flushed to disk.
                if (File.Exists(target)) File.Replace(pending, target, backup);
                else File.Move(pending, target);
            }
            return Task.CompletedTask;
        }
    }
}
