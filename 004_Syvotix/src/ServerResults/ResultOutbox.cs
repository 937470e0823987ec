/*
 * Builds validated, immutable room results with a canonical JSON body, and keeps a crash-durable
 * outbox that stores each result as its own checksummed file and delivers it through a transport
 * until a matching receipt commits it or it is parked. RecordPending checks identity and capacity
 * under a lock and persists before touching the in-memory dictionary. DispatchOneAsync picks the
 * longest-due pending entry, persists the bumped attempt count and backoff before sending, then
 * persists the outcome. Every state change goes through Persist, and a failed write faults the
 * outbox. The constructor takes an exclusive lock file and rebuilds the dictionary from disk
 * before any other method can run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.ServerResults
{
    /// <summary>
    /// Pairs a user id with a lease id; RoomResult requires both to be unique across its
    /// participant list.
    /// </summary>
    public sealed class ResultParticipant
    {
        public Guid UserId { get; }
        public Guid LeaseId { get; }

        public ResultParticipant(Guid userId, Guid leaseId)
        {
            if (userId == Guid.Empty || leaseId == Guid.Empty) throw new ArgumentException("Invalid result participant.");
            UserId = userId; LeaseId = leaseId;
        }
    }

    /// <summary>Content-neutral immutable room result identity and bounded wire body.</summary>
    public sealed class RoomResult
    {
        public Guid RoomId { get; }
        public Guid ResultId { get; }
        public int Generation { get; }
        public string Mode { get; }
        public string ContentVersion { get; }
        public string EventKey { get; }
        public string Outcome { get; }
        public string LevelId { get; }
        public ReadOnlyCollection<ResultParticipant> Participants { get; }
        public string Json { get; }

        public RoomResult(Guid roomId, Guid resultId, int generation, string mode, string contentVersion,
            string eventKey, string outcome, string levelId, IEnumerable<ResultParticipant> participants)
        {
            // Mode must be exactly "coop" or "arena" and outcome "completed" or "failed". Coop
            // results need a levelId passing ValidKey with a limit of 64, while arena results must
            // pass null; for example, mode "arena" with levelId "L1" throws.
            if (roomId == Guid.Empty || resultId == Guid.Empty || generation < 1 || mode is not ("coop" or "arena") ||
                !ValidContent(contentVersion) || !ValidKey(eventKey, 128) ||
                outcome is not ("completed" or "failed") || (mode == "coop" ? !ValidKey(levelId, 64) : levelId != null) || participants == null)
            {
                throw new ArgumentException("Invalid authoritative result.");
            }
            // Sorting by UserId gives a canonical order, so the same participant set in any input
            // order yields identical Json, which RecordPending compares exactly to detect
            // conflicts. Nulls map to Guid.Empty only so the sort does not throw; the next check
            // rejects them.
            var ordered = participants.OrderBy(p => p == null ? Guid.Empty : p.UserId).ToArray();
            // Accepts 1 to 64 participants with no repeated user id and no repeated lease id; two
            // entries sharing a LeaseId fail even when their user ids differ.
            if (ordered.Length < 1 || ordered.Length > 64 || ordered.Any(p => p == null) ||
                ordered.Select(p => p.UserId).Distinct().Count() != ordered.Length || ordered.Select(p => p.LeaseId).Distinct().Count() != ordered.Length)
                throw new ArgumentException("Invalid result participants.");

            RoomId = roomId; ResultId = resultId; Generation = generation; Mode = mode;
            ContentVersion = contentVersion; EventKey = eventKey; Outcome = outcome; LevelId = levelId;
            // The sorted array is local to this constructor, so the read-only wrapper keeps the
            // participant order fixed to the order used in Json.
            Participants = Array.AsReadOnly(ordered);
            var rows = new StringBuilder("[");
            for (var i = 0; i < ordered.Length; i++)
            {
                if (i != 0) rows.Append(',');
                rows.Append("{\"userId\":").Append(Quote(ordered[i].UserId.ToString("D")))
                    .Append(",\"leaseId\":").Append(Quote(ordered[i].LeaseId.ToString("D"))).Append('}');
            }
            // Keys are written in a fixed order and every string value goes through Quote; levelId
            // becomes the JSON literal null for arena results. The 512 capacity is only an initial
            // size.
            Json = new StringBuilder(512).Append("{\"resultId\":").Append(Quote(resultId.ToString("D")))
                .Append(",\"generation\":").Append(generation.ToString(CultureInfo.InvariantCulture))
                .Append(",\"mode\":").Append(Quote(mode))
                .Append(",\"contentVersion\":").Append(Quote(contentVersion))
                .Append(",\"eventKey\":").Append(Quote(eventKey))
                .Append(",\"outcome\":").Append(Quote(outcome))
                .Append(",\"levelId\":").Append(levelId == null ? "null" : Quote(levelId))
                .Append(",\"participants\":").Append(rows).Append("]}").ToString();
        }

        /// <summary>
        /// Accepts 1 to max characters drawn from ASCII letters, digits and the four marks shown;
        /// null or empty fails.
        /// </summary>
        internal static bool ValidKey(string value, int max) => !string.IsNullOrEmpty(value) && value.Length <= max &&
            value.All(c => c is (>= 'a' and <= 'z') or (>= 'A' and <= 'Z') or (>= '0' and <= '9') or '_' or '-' or '.' or ':');
        /// <summary>
        /// Requires the "sha256:" prefix followed by 64 lowercase hex characters, 71 in total;
        /// uppercase hex fails.
        /// </summary>
        internal static bool ValidContent(string value) => value is { Length: 71 } && value.StartsWith("sha256:", StringComparison.Ordinal) &&
            value[7..].All(c => c is (>= '0' and <= '9') or (>= 'a' and <= 'f'));

        internal static string Quote(string value)
        {
            var sb = new StringBuilder(value.Length + 2).Append('"');
            foreach (var c in value)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    /// <summary>
    /// Acknowledgement returned by the transport; it is stored only with committed entries and
    /// re-checked against the result when recovered from disk.
    /// </summary>
    public sealed class ResultReceipt
    {
        public Guid ResultId { get; }
        public Guid RoomId { get; }
        public int Generation { get; }
        public string Mode { get; }
        public string Outcome { get; }
        public int ProgressUpdatedUsers { get; }
        public ResultReceipt(Guid resultId, Guid roomId, int generation, string mode, string outcome, int progressUpdatedUsers)
        {
            ResultId = resultId; RoomId = roomId; Generation = generation; Mode = mode;
            Outcome = outcome; ProgressUpdatedUsers = progressUpdatedUsers;
        }
        /// <summary>
        /// Identity fields must equal the result's, and ProgressUpdatedUsers must lie between 0 and
        /// the participant count and be nonzero only for completed coop results. Example: for an
        /// arena result with 3 participants, a receipt reporting 1 updated user does not match.
        /// </summary>
        internal bool Matches(RoomResult result) => ResultId == result.ResultId && RoomId == result.RoomId &&
            Generation == result.Generation && Mode == result.Mode && Outcome == result.Outcome &&
            ProgressUpdatedUsers >= 0 && ProgressUpdatedUsers <= result.Participants.Count &&
            ((result.Mode == "coop" && result.Outcome == "completed") || ProgressUpdatedUsers == 0);
    }

    /// <summary>
    /// One fsynced immutable outcome per result. Transport duplicates use ResultId; conflicting results for
    /// the same room, generation and event key are rejected. Capacity is bounded before entering the outbox.
    /// </summary>
    public sealed class DurableResultOutbox : IDisposable
    {
        /// <summary>
        /// Written after the header string; Decode rejects any other value.
        /// </summary>
        private const int Format = 1;
        private readonly string directory;
        private readonly int maxEntries;
        private readonly int maxEntryBytes;
        private readonly int maxAttempts;
        private readonly Func<DateTime> now;
        /// <summary>
        /// Optional hook called after each durable write stage with the result id; an exception
        /// thrown from it aborts Persist and faults the outbox.
        /// </summary>
        private readonly Action<CommitStage, Guid> fault;
        /// <summary>
        /// Held open with FileShare.None for the outbox's lifetime, so a second instance over the
        /// same directory fails to open the lock file.
        /// </summary>
        private readonly FileStream ownership;
        /// <summary>
        /// In-memory copy of every entry file keyed by ResultId; it is replaced only after the
        /// matching file write succeeds.
        /// </summary>
        private readonly Dictionary<Guid, OutboxRecord> records = new();
        private readonly object sync = new();
        /// <summary>
        /// Lets one DispatchOneAsync run at a time; Dispose reads its count to refuse disposal
        /// while a dispatch holds it.
        /// </summary>
        private readonly SemaphoreSlim dispatch = new(1, 1);
        private bool closed;
        /// <summary>
        /// Set when a Persist write fails; from then on RequireWritable throws on every operation,
        /// since the file and the dictionary may no longer agree.
        /// </summary>
        private bool faulted;

        public DurableResultOutbox(string path, int maxEntries = 256, int maxEntryBytes = 16384,
            int maxAttempts = 12, Func<DateTime> utcNow = null, Action<CommitStage, Guid> commitFault = null)
        {
            // Accepted ranges: 1 to 100000 entries, 1024 to 1048576 bytes per encoded entry, and 1
            // to 100 attempts.
            if (string.IsNullOrWhiteSpace(path) || maxEntries < 1 || maxEntries > 100000 ||
                maxEntryBytes < 1024 || maxEntryBytes > 1048576 || maxAttempts < 1 || maxAttempts > 100)
                throw new ArgumentException("Invalid outbox storage limits.");
            directory = Path.GetFullPath(path);
            this.maxEntries = maxEntries; this.maxEntryBytes = maxEntryBytes; this.maxAttempts = maxAttempts;
            // The clock is injectable; UtcNow rejects non-UTC values so scheduling comparisons and
            // stored ticks share one time base.
            now = utcNow ?? (() => DateTime.UtcNow); fault = commitFault;
            Directory.CreateDirectory(directory);
            // Ownership is taken before Recover reads any file; if recovery throws, the lock
            // handle is released so the directory can be opened again.
            ownership = new FileStream(Path.Combine(directory, ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            try { Recover(); } catch { ownership.Dispose(); throw; }
        }

        /// <summary>Conservative availability capability; fsync outcomes remain authoritative runtime errors.</summary>
        public bool DirectoryFsyncSupported => Environment.OSVersion.Platform == PlatformID.Unix;

        private DateTime UtcNow()
        {
            var timestamp = now();
            if (timestamp.Kind != DateTimeKind.Utc) throw new InvalidOperationException("Outbox clock must return UTC.");
            return timestamp;
        }

        private void RequireWritable()
        {
            if (closed) throw new ObjectDisposedException(nameof(DurableResultOutbox));
            if (faulted) throw new IOException("Outbox storage fault; close and recover before further delivery.");
        }

        /// <summary>
        /// The array is built under the lock, so it reflects one moment of the dictionary, ordered
        /// by creation time and then ResultId.
        /// </summary>
        public OutboxRecord[] Snapshot()
        {
            lock (sync) { RequireWritable(); return records.Values.OrderBy(v => v.CreatedUtc).ThenBy(v => v.Result.ResultId).ToArray(); }
        }

        /// <summary>
        /// Repeating a ResultId with the same room and identical Json returns the stored record in
        /// whatever state it has reached, even when the outbox is full; a different body conflicts.
        /// A new ResultId that repeats another entry's room, generation and event key also
        /// conflicts.
        /// </summary>
        public OutboxRecord RecordPending(RoomResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));
            lock (sync)
            {
                RequireWritable();
                if (records.TryGetValue(result.ResultId, out var existing))
                {
                    if (existing.Result.RoomId != result.RoomId || existing.Result.Json != result.Json) throw new OutboxConflictException();
                    return existing;
                }
                if (records.Values.Any(v => v.Result.RoomId == result.RoomId && v.Result.Generation == result.Generation && v.Result.EventKey == result.EventKey))
                    throw new OutboxConflictException();
                if (records.Count >= maxEntries) throw new OutboxCapacityException();
                var timestamp = UtcNow();
                // New entries start with zero attempts and a next-attempt time equal to creation
                // time, so they are due on the next dispatch.
                var entry = new OutboxRecord(result, OutboxState.Pending, 0, timestamp, timestamp, "", null);
                // Persist runs before Add, so a failed write leaves no trace in the dictionary. An
                // oversized encoding throws OutboxCapacityException before any file is touched and
                // does not fault the outbox.
                Persist(entry); records.Add(result.ResultId, entry); return entry;
            }
        }

        public OutboxRecord RetryParkedExact(Guid resultId)
        {
            lock (sync)
            {
                // An unknown id makes the dictionary indexer throw KeyNotFoundException.
                RequireWritable(); var entry = records[resultId];
                if (entry.State != OutboxState.Parked) throw new InvalidOperationException("Only parked entries may be retried by an operator.");
                // Resets the attempt count to zero and makes the entry due immediately, recording
                // the operator reason.
                var reset = entry.Update(OutboxState.Pending, 0, UtcNow(), "operator_exact_retry");
                Persist(reset); records[resultId] = reset; return reset;
            }
        }

        /// <summary>
        /// HTTP occurs outside the state lock. Dispatch is serialized so at most one send is in flight per outbox.
        /// Cancellation stops the attempt; durable non-committed state persists for recovery.
        /// </summary>
        public async Task<OutboxRecord> DispatchOneAsync(IResultTransport transport, CancellationToken cancellation = default)
        {
            if (transport == null) throw new ArgumentNullException(nameof(transport));
            // Waiting is cancellable; cancellation here throws before the try, so the finally does
            // not release a slot that was never taken.
            await dispatch.WaitAsync(cancellation).ConfigureAwait(false);
            try
            {
                OutboxRecord entry;
                lock (sync)
                {
                    RequireWritable();
                    cancellation.ThrowIfCancellationRequested();
                    var timestamp = UtcNow();
                    // Picks the pending entry due the longest, ties broken by ResultId. Entries
                    // scheduled later are skipped, so null means nothing is due now, not that the
                    // outbox is empty.
                    entry = records.Values.Where(v => v.State == OutboxState.Pending && v.NextAttemptUtc <= timestamp)
                        .OrderBy(v => v.NextAttemptUtc).ThenBy(v => v.Result.ResultId).FirstOrDefault();
                    if (entry == null) return null;
                    // Parks without sending when the count already meets the limit, as with an
                    // entry whose incremented count was persisted before a crash interrupted the
                    // send.
                    if (entry.Attempts >= maxAttempts) return Store(entry.Update(OutboxState.Parked, entry.Attempts, entry.NextAttemptUtc, "retry_limit"));
                    var attempts = entry.Attempts + 1;
                    // The incremented count and next time are persisted before sending, so an
                    // interrupted send still counts. Backoff is 2 to the power min(attempts, 6)
                    // seconds, capped at 60: attempt 1 waits 2s, attempt 3 waits 8s, attempt 6 and
                    // later wait 60s.
                    entry = Store(entry.Update(OutboxState.Pending, attempts,
                        timestamp.AddSeconds(Math.Min(60, Math.Pow(2, Math.Min(attempts, 6)))), entry.Reason));
                }
                DeliveryResponse response;
                // The send runs outside the state lock, so Snapshot and RecordPending are not held
                // up by the network. Caller cancellation propagates and leaves the entry pending
                // with its persisted backoff; any other exception is treated as a transport error.
                try { response = await transport.SendAsync(entry.Result, cancellation).ConfigureAwait(false); }
                catch (OperationCanceledException) when (cancellation.IsCancellationRequested) { throw; }
                catch { response = null; }
                lock (sync)
                {
                    // Rechecked because a Persist from another caller may have faulted the outbox
                    // while the lock was released.
                    RequireWritable();
                    // Commit needs status 200 and a receipt passing Matches; a 200 with a missing
                    // or mismatching receipt is recorded as "invalid_receipt" and retried like a
                    // transient failure.
                    if (response != null && response.StatusCode == 200 && response.Receipt != null && response.Receipt.Matches(entry.Result))
                        return Store(entry.Update(OutboxState.Committed, entry.Attempts, entry.NextAttemptUtc, "", response.Receipt));
                    var code = response?.StatusCode ?? 0;
                    var reason = code switch { 200 => "invalid_receipt", 0 => "transport_error", _ => "http_" + code.ToString(CultureInfo.InvariantCulture) };
                    // The listed client-error codes park the entry at once; other codes and
                    // transport errors stay pending until the count reaches maxAttempts, so with
                    // 12 attempts the twelfth failed send parks it.
                    var permanent = code == 400 || code == 401 || code == 403 || code == 404 || code == 409 || code == 410 || code == 422;
                    return Store(entry.Update(permanent || entry.Attempts >= maxAttempts ? OutboxState.Parked : OutboxState.Pending,
                        entry.Attempts, entry.NextAttemptUtc, reason));
                }
            }
            finally { dispatch.Release(); }
        }

        /// <summary>
        /// Writes before replacing the dictionary entry, so a failed write keeps the previous
        /// in-memory record.
        /// </summary>
        private OutboxRecord Store(OutboxRecord entry)
        {
            Persist(entry);
            records[entry.Result.ResultId] = entry;
            return entry;
        }

        private string EntryPath(Guid id) => Path.Combine(directory, id.ToString("N") + ".entry");
        private void Persist(OutboxRecord entry)
        {
            var bytes = Encode(entry);
            if (bytes.Length > maxEntryBytes) throw new OutboxCapacityException();
            // The temp name shares the entry's GUID, which Recover relies on to recognise and
            // delete leftovers.
            var path = EntryPath(entry.Result.ResultId); var temp = Path.Combine(directory, entry.Result.ResultId.ToString("N") + ".tmp");
            try
            {
                // CreateNew throws if a temp file for this id is still present; WriteThrough and
                // Flush(true) push the bytes to the device before the rename.
                using (var stream = new FileStream(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
                { stream.Write(bytes, 0, bytes.Length); stream.Flush(true); }
                fault?.Invoke(CommitStage.TempFlushed, entry.Result.ResultId);
                // Replacing or moving a fully flushed temp file means the entry path holds a
                // complete encoding rather than a partially written one.
                if (File.Exists(path)) File.Replace(temp, path, null); else File.Move(temp, path);
                fault?.Invoke(CommitStage.AtomicallyReplaced, entry.Result.ResultId);
                // Makes the rename itself durable on Unix; elsewhere SyncDirectory returns without
                // doing anything.
                SyncDirectory();
                fault?.Invoke(CommitStage.DirectorySynced, entry.Result.ResultId);
            }
            catch { faulted = true; throw; }
        }

        /// <summary>
        /// Layout: header string and format number, result fields, state, attempts, tick counts,
        /// reason, receipt flag with optional receipt, then a 32-byte SHA-256 of everything before
        /// it. Strings are length-prefixed UTF-8, and the strict encoding throws on invalid
        /// surrogates.
        /// </summary>
        private byte[] Encode(OutboxRecord entry)
        {
            using var ms = new MemoryStream();
            // leaveOpen keeps the memory stream usable after the writer is disposed and flushed.
            using (var writer = new BinaryWriter(ms, new UTF8Encoding(false, true), true))
            {
                writer.Write("SYVOTIX_OUTBOX"); writer.Write(Format);
                WriteResult(writer, entry.Result);
                writer.Write((int)entry.State); writer.Write(entry.Attempts);
                writer.Write(entry.CreatedUtc.Ticks); writer.Write(entry.NextAttemptUtc.Ticks); writer.Write(entry.Reason);
                writer.Write(entry.Receipt != null);
                if (entry.Receipt != null)
                {
                    var r = entry.Receipt;
                    writer.Write(r.ResultId.ToByteArray()); writer.Write(r.RoomId.ToByteArray()); writer.Write(r.Generation);
                    writer.Write(r.Mode); writer.Write(r.Outcome); writer.Write(r.ProgressUpdatedUsers);
                }
            }
            // The stream position is at the end after ToArray, so the checksum is appended after
            // the body and the returned buffer holds both.
            var bytes = ms.ToArray(); byte[] checksum;
            using (var sha = SHA256.Create()) checksum = sha.ComputeHash(bytes);
            ms.Write(checksum, 0, checksum.Length);
            return ms.ToArray();
        }

        /// <summary>
        /// Field order must match Decode's reads exactly; changing one without the other makes
        /// existing entries fail recovery.
        /// </summary>
        private static void WriteResult(BinaryWriter writer, RoomResult r)
        {
            writer.Write(r.RoomId.ToByteArray()); writer.Write(r.ResultId.ToByteArray()); writer.Write(r.Generation);
            writer.Write(r.Mode); writer.Write(r.ContentVersion); writer.Write(r.EventKey);
            writer.Write(r.Outcome); writer.Write(r.LevelId != null); if (r.LevelId != null) writer.Write(r.LevelId);
            writer.Write(r.Participants.Count);
            foreach (var p in r.Participants) { writer.Write(p.UserId.ToByteArray()); writer.Write(p.LeaseId.ToByteArray()); }
        }

        /// <summary>
        /// Native calls used only by SyncDirectory on Unix to fsync the directory itself.
        /// </summary>
        private static class NativeDirectory
        {
            [DllImport("libc", EntryPoint = "open", SetLastError = true)] internal static extern int Open(string path, int flags);
            [DllImport("libc", EntryPoint = "fsync", SetLastError = true)] internal static extern int Sync(int handle);
            [DllImport("libc", EntryPoint = "close", SetLastError = true)] internal static extern int Close(int handle);
        }

        /// <summary>
        /// Opening aborts on any file other than the lock file, well-formed temp files and
        /// well-formed entry files, as well as on identity conflicts. Names are 32 hex characters
        /// of the "N" GUID format plus ".tmp" (36) or ".entry" (38). Temp files are leftovers of
        /// interrupted writes and are deleted, because the entry file still holds the last replaced
        /// content.
        /// </summary>
        private void Recover()
        {
            foreach (var file in Directory.GetFiles(directory))
            {
                var name = Path.GetFileName(file);
                if (name == ".lock") continue;
                if (name.EndsWith(".tmp", StringComparison.Ordinal))
                {
                    if (name.Length != 36 || !Guid.TryParseExact(name.Substring(0, 32), "N", out _)) throw new IOException("Unknown outbox temporary file.");
                    File.Delete(file);
                    continue;
                }
                if (name.Length != 38 || !name.EndsWith(".entry", StringComparison.Ordinal) ||
                    !Guid.TryParseExact(name.Substring(0, 32), "N", out var expectedId)) throw new IOException("Unknown outbox file.");
                // Checked before each add, so a directory holding more entries than the configured
                // limit refuses to open.
                if (records.Count >= maxEntries) throw new OutboxCapacityException();
                var entry = Decode(file);
                // The id inside the file must match its name, and the room, generation and event
                // key triple must be unique, the same rule RecordPending enforces.
                if (entry.Result.ResultId != expectedId || records.ContainsKey(expectedId) ||
                    records.Values.Any(v => v.Result.RoomId == entry.Result.RoomId && v.Result.Generation == entry.Result.Generation && v.Result.EventKey == entry.Result.EventKey))
                    throw new IOException("Outbox immutable identity conflict.");
                records.Add(expectedId, entry);
            }
            // Makes the temp-file deletions durable before the outbox is used.
            SyncDirectory();
        }

        private OutboxRecord Decode(string path)
        {
            try
            {
                byte[] bytes;
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Files outside 40 bytes to maxEntryBytes are rejected before reading; the
                    // lower bound leaves at least 8 body bytes ahead of the 32-byte checksum.
                    if (stream.Length > maxEntryBytes || stream.Length < 40) throw new IOException("Invalid outbox entry size.");
                    bytes = new byte[(int)stream.Length];
                    for (var offset = 0; offset < bytes.Length;)
                    {
                        var read = stream.Read(bytes, offset, bytes.Length - offset);
                        if (read == 0) throw new IOException("Truncated outbox entry.");
                        offset += read;
                    }
                    // A byte beyond the measured length means the file grew during the read.
                    if (stream.ReadByte() != -1) throw new IOException("Outbox entry changed while reading.");
                }
                var bodyLength = bytes.Length - 32; byte[] checksum;
                using (var sha = SHA256.Create()) checksum = sha.ComputeHash(bytes, 0, bodyLength);
                var difference = 0;
                // XOR-accumulating all 32 bytes compares the whole checksum rather than stopping
                // at the first difference.
                for (var i = 0; i < 32; i++) difference |= checksum[i] ^ bytes[bodyLength + i];
                if (difference != 0) throw new IOException("Outbox checksum mismatch; operator intervention required.");
                using var ms = new MemoryStream(bytes, 0, bodyLength, false);
                using var reader = new BinaryReader(ms, new UTF8Encoding(false, true));
                if (reader.ReadString() != "SYVOTIX_OUTBOX" || reader.ReadInt32() != Format) throw new IOException("Unknown outbox format.");
                var roomId = ReadGuid(reader); var resultId = ReadGuid(reader); var generation = reader.ReadInt32();
                var mode = reader.ReadString(); var contentVersion = reader.ReadString(); var eventKey = reader.ReadString();
                var outcome = reader.ReadString(); var levelId = reader.ReadBoolean() ? reader.ReadString() : null;
                var count = reader.ReadInt32();
                if (count < 1 || count > 64) throw new IOException("Invalid outbox participant count.");
                var participants = new ResultParticipant[count];
                // C# evaluates arguments left to right, so the user id is read before the lease
                // id, matching WriteResult.
                for (var i = 0; i < count; i++) participants[i] = new ResultParticipant(ReadGuid(reader), ReadGuid(reader));
                // The constructor re-validates, re-sorts and rebuilds Json, so a recovered result
                // passes the same checks and compares equal to one recorded again.
                var result = new RoomResult(roomId, resultId, generation, mode, contentVersion, eventKey, outcome, levelId, participants);
                var state = (OutboxState)reader.ReadInt32(); var attempts = reader.ReadInt32();
                var created = new DateTime(reader.ReadInt64(), DateTimeKind.Utc); var nextAttempt = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
                var reason = reader.ReadString();
                ResultReceipt receipt = null;
                if (reader.ReadBoolean())
                    receipt = new ResultReceipt(ReadGuid(reader), ReadGuid(reader), reader.ReadInt32(), reader.ReadString(), reader.ReadString(), reader.ReadInt32());
                // The reader must end exactly at the checksum with no trailing bytes; committed
                // entries need a matching receipt, and other states must carry none.
                if (ms.Position != bodyLength || attempts < 0 || attempts > maxAttempts || reason.Length > 64 ||
                    (state != OutboxState.Pending && state != OutboxState.Committed && state != OutboxState.Parked) ||
                    (state == OutboxState.Committed ? receipt == null || !receipt.Matches(result) : receipt != null))
                    throw new IOException("Invalid outbox state or receipt.");
                return new OutboxRecord(result, state, attempts, created, nextAttempt, reason, receipt);
            }
            catch (Exception ex) when (!(ex is IOException))
            {
                // Non-IO failures, such as ArgumentException from the constructors, are wrapped so
                // Recover and the outbox constructor surface a single exception type.
                throw new IOException("Outbox entry cannot be recovered; operator intervention required.", ex);
            }
        }

        private static Guid ReadGuid(BinaryReader reader)
        {
            // ReadBytes returns fewer bytes at the end of the stream instead of throwing, hence
            // the length check.
            var bytes = reader.ReadBytes(16);
            if (bytes.Length != 16) throw new IOException("Truncated outbox GUID.");
            return new Guid(bytes);
        }

        private void SyncDirectory()
        {
            if (!DirectoryFsyncSupported) return;
            var handle = NativeDirectory.Open(directory, 0);
            if (handle < 0) throw new IOException("Cannot open outbox directory for fsync.");
            // The handle is closed even when fsync fails.
            try { if (NativeDirectory.Sync(handle) != 0) throw new IOException("Cannot fsync outbox directory."); }
            finally { NativeDirectory.Close(handle); }
        }

        public void Dispose()
        {
            lock (sync)
            {
                if (closed) return;
                // A zero count means a dispatch holds the semaphore; the caller must stop and
                // await it first.
                if (dispatch.CurrentCount == 0) throw new InvalidOperationException("Stop and await outbox dispatch before disposing.");
                // After closed is set, later Dispose calls return at once and other methods throw
                // ObjectDisposedException; releasing the lock file lets another instance open the
                // directory.
                closed = true; ownership.Dispose(); dispatch.Dispose();
            }
        }
    }
}
