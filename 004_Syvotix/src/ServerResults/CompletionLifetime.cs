/*
 * Carries a dedicated server's cooperative level completion through a crash-tolerant, single-entry
 * journal. CompletionCapture checks a completed coop result with its campaign run, online epoch
 * and level index, and keeps a SHA-256 hash of the result JSON. CompletionTransitionJournal
 * advances its stored entry through Held, ReceiptAcknowledged, Applying and Applied. Each stage is
 * written to a temp file with a trailing checksum, swapped into place and made durable before
 * Stage changes. On open the journal reloads the entry, and an entry left at Applying is flagged
 * for intervention. DedicatedCompletionLifetime creates the per-room, per-generation storage,
 * opens outbox, journal and HTTP transport together, and disposes them once the session's delivery
 * stop finishes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Syvotix.ServerResults
{
    public sealed class CompletionCapture
    {
        public RoomResult Result { get; private set; }
        public string CampaignRunId { get; private set; }
        public uint OnlineEpoch { get; private set; }
        public int LevelIndex { get; private set; }
        public string PayloadHash { get; private set; }
        public CompletionCapture(RoomResult result, string campaignRunId, uint epoch, int levelIndex)
        {
            // The campaign run id must be 32 hex digits with no hyphens (Guid "N" format); epoch
            // must be non-zero and level index not negative.
            if (result == null || result.Mode != "coop" || result.Outcome != "completed" || result.Participants.Count > 4 ||
                !Guid.TryParseExact(campaignRunId, "N", out _) || epoch == 0 || levelIndex < 0)
                throw new ArgumentException("Invalid dedicated cooperative completion context.");
            Result = result; CampaignRunId = campaignRunId; OnlineEpoch = epoch; LevelIndex = levelIndex;
            PayloadHash = Hash(result.Json);
        }
        internal static string Hash(string text)
        {
            // Produces 64 upper-case hex characters with no dashes, which is the exact form Read
            // later accepts for payloadHash.
            using (SHA256 sha = SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }
        /// <summary>
        /// The fields are joined with colons and hashed, and the first 16 hash bytes become the
        /// Guid. The same room, generation, run, epoch, level and content therefore always yield
        /// the same id, and changing any field yields a different one.
        /// </summary>
        public static Guid StableResultId(Guid room, int generation, string campaignRunId, uint epoch, string levelId, string content)
        {
            string pre = room.ToString("D") + ":" + generation.ToString(CultureInfo.InvariantCulture) + ":" + campaignRunId + ":" + epoch.ToString(CultureInfo.InvariantCulture) + ":" + levelId + ":" + content;
            byte[] hash;
            using (SHA256 sha = SHA256.Create()) hash = sha.ComputeHash(Encoding.UTF8.GetBytes(pre));
            byte[] id = new byte[16]; Array.Copy(hash, id, 16); return new Guid(id);
        }
    }

    public sealed class CompletionTransitionJournal : IDisposable
    {
        private readonly string directory;
        private readonly string path;
        /// <summary>
        /// This lock file is opened with FileShare.None and kept open for the journal's lifetime. A
        /// second journal on the same folder fails to open it while this one lives.
        /// </summary>
        private readonly FileStream ownership;
        /// <summary>
        /// Called after each stage has been durably committed and Stage updated.
        /// </summary>
        private readonly Action<CompletionStage> afterCommit;
        private bool closed;
        private bool faulted;
        private bool exists;
        private Guid resultId, roomId;
        private int generation, levelIndex;
        private uint epoch;
        private string campaignId, levelId, payloadHash;
        private ResultReceipt receipt;
        public CompletionStage Stage { get; private set; }
        public bool RecoveryNeedsIntervention { get; private set; }
        public bool HasEntry { get { return exists; } }
        public CompletionTransitionJournal(string folder, Action<CompletionStage> afterAtomicCommit = null)
        {
            directory = Path.GetFullPath(folder);
            Directory.CreateDirectory(directory);
            path = Path.Combine(directory, "transition.entry");
            ownership = new FileStream(Path.Combine(directory, ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            afterCommit = afterAtomicCommit;
            try
            {
                // An existing entry is verified and loaded first, so a corrupt entry fails
                // construction rather than being overwritten.
                if (File.Exists(path)) Read();
                string temp = path + ".tmp";
                // A temp file left by an interrupted write is removed; Persist creates it with
                // CreateNew and would otherwise fail.
                if (File.Exists(temp)) File.Delete(temp);
                SyncDirectory();
                // Applying on reopen means the game-thread apply may or may not have run, so
                // automatic application stays blocked.
                RecoveryNeedsIntervention = exists && Stage == CompletionStage.Applying;
            }
            catch { ownership.Dispose(); throw; }
        }
        private void Writable()
        {
            if (closed) throw new ObjectDisposedException("CompletionTransitionJournal");
            // Set when any Persist fails; every later mutation is refused on this instance until a
            // new journal re-reads the file.
            if (faulted) throw new IOException("Completion journal fault; recover before continuing.");
        }
        private bool Matches(CompletionCapture capture)
        {
            // False when no entry exists; otherwise every identity field and the payload hash must
            // agree.
            return exists && resultId == capture.Result.ResultId && roomId == capture.Result.RoomId && generation == capture.Result.Generation &&
                campaignId == capture.CampaignRunId && epoch == capture.OnlineEpoch && levelIndex == capture.LevelIndex && levelId == capture.Result.LevelId && payloadHash == capture.PayloadHash;
        }
        public void Hold(CompletionCapture capture)
        {
            Writable();
            // A repeated Hold for the journaled result id is idempotent when all fields match and
            // a conflict otherwise.
            if (exists && resultId == capture.Result.ResultId)
            {
                if (!Matches(capture)) throw new OutboxConflictException();
                return;
            }
            // A new occurrence may replace the entry only after Applied; an entry still at Held or
            // ReceiptAcknowledged blocks it.
            if (exists && Stage != CompletionStage.Applied) throw new InvalidOperationException("Previous completion must be reconciled before another occurrence.");
            resultId = capture.Result.ResultId; roomId = capture.Result.RoomId; generation = capture.Result.Generation;
            campaignId = capture.CampaignRunId; epoch = capture.OnlineEpoch; levelIndex = capture.LevelIndex; levelId = capture.Result.LevelId; payloadHash = capture.PayloadHash;
            // Cleared because a Held entry must carry no receipt; Read rejects a Held entry that
            // has one.
            receipt = null;
            Persist(CompletionStage.Held);
            // Set only after Persist succeeded, so a failed write leaves the old in-memory view.
            exists = true; RecoveryNeedsIntervention = false;
        }
        private static bool ValidReceipt(CompletionCapture capture, ResultReceipt value)
        {
            // Mode and outcome are fixed to coop/completed, and the update count must lie between
            // zero and the participant count.
            return value != null && value.ResultId == capture.Result.ResultId && value.RoomId == capture.Result.RoomId && value.Generation == capture.Result.Generation &&
                value.Mode == "coop" && value.Outcome == "completed" && value.ProgressUpdatedUsers >= 0 && value.ProgressUpdatedUsers <= capture.Result.Participants.Count;
        }
        public void Acknowledge(CompletionCapture capture, ResultReceipt value)
        {
            Writable();
            if (!Matches(capture) || !ValidReceipt(capture, value)) throw new InvalidOperationException("Matching durable backend receipt required.");
            // Once past Held, a repeat acknowledgement with the same update count is a no-op, and
            // a different count conflicts.
            if (Stage != CompletionStage.Held)
            {
                if (receipt == null || receipt.ProgressUpdatedUsers != value.ProgressUpdatedUsers) throw new OutboxConflictException();
                return;
            }
            receipt = value; Persist(CompletionStage.ReceiptAcknowledged);
        }
        public void ApplyWithDurableIntent(CompletionCapture capture, Action applyOnGameThread)
        {
            Writable();
            if (!Matches(capture) || Stage != CompletionStage.ReceiptAcknowledged || RecoveryNeedsIntervention || applyOnGameThread == null)
                throw new InvalidOperationException("Transition is not safely applicable; checkpoint/operator reconciliation required.");
            // Applying is made durable before the callback, so a crash during the apply leaves an
            // entry that reopens flagged for intervention.
            Persist(CompletionStage.Applying);
            try { applyOnGameThread(); Persist(CompletionStage.Applied); }
            catch { RecoveryNeedsIntervention = true; throw; }
        }
        private void Persist(CompletionStage stage)
        {
            try
            {
                byte[] body;
                using (MemoryStream memory = new MemoryStream())
                using (BinaryWriter writer = new BinaryWriter(memory, new UTF8Encoding(false, true), true))
                {
                    // Field order and types here must mirror Read exactly: magic, version 1, two
                    // 16-byte ids, generation, run id, epoch, level index, level id, hash, stage,
                    // receipt flag and optional count.
                    writer.Write("SYVOTIX_TRANSITION"); writer.Write(1); writer.Write(resultId.ToByteArray()); writer.Write(roomId.ToByteArray()); writer.Write(generation);
                    writer.Write(campaignId); writer.Write(epoch); writer.Write(levelIndex); writer.Write(levelId); writer.Write(payloadHash); writer.Write((int)stage);
                    writer.Write(receipt != null); if (receipt != null) writer.Write(receipt.ProgressUpdatedUsers);
                    writer.Flush();
                    body = memory.ToArray();
                }
                // A body capped at 4096 bytes plus a 32-byte hash gives the 4128-byte maximum Read
                // enforces.
                if (body.Length > 4096) throw new IOException("Completion journal storage bound exceeded.");
                byte[] hash; using (SHA256 sha = SHA256.Create()) hash = sha.ComputeHash(body);
                // The temp file is written through and flushed to disk, body then SHA-256 of the
                // body, before it is swapped in.
                using (FileStream file = new FileStream(path + ".tmp", FileMode.CreateNew, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough)) { file.Write(body, 0, body.Length); file.Write(hash, 0, hash.Length); file.Flush(true); }
                // File.Replace swaps an existing entry in one step; the first entry is moved into
                // place instead.
                if (File.Exists(path)) File.Replace(path + ".tmp", path, null); else File.Move(path + ".tmp", path);
                // Syncing the directory makes the rename itself durable on Unix.
                SyncDirectory();
                Stage = stage;
                if (afterCommit != null) afterCommit(stage);
            }
            catch { faulted = true; throw; }
        }
        private void Read()
        {
            byte[] data;
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The upper bound is the 4096-byte body limit plus 32 checksum bytes.
                if (file.Length > 4128 || file.Length < 80) throw new IOException("Invalid completion journal size.");
                data = new byte[(int)file.Length]; int offset = 0;
                while (offset < data.Length) { int read = file.Read(data, offset, data.Length - offset); if (read == 0) throw new IOException("Truncated completion journal."); offset += read; }
                // An extra byte after the expected length means the file grew while it was being
                // read.
                if (file.ReadByte() != -1) throw new IOException("Completion journal changed during recovery.");
            }
            int bodyLength = data.Length - 32;
            byte[] expected; using (SHA256 sha = SHA256.Create()) expected = sha.ComputeHash(data, 0, bodyLength);
            // All 32 bytes are always compared, with differences ORed together, before deciding.
            int diff = 0; for (int i = 0; i < 32; i = i + 1) diff |= expected[i] ^ data[bodyLength + i];
            if (diff != 0) throw new IOException("Completion journal checksum mismatch.");
            using (MemoryStream memory = new MemoryStream(data, 0, bodyLength, false))
            using (BinaryReader reader = new BinaryReader(memory, new UTF8Encoding(false, true)))
            {
                if (reader.ReadString() != "SYVOTIX_TRANSITION" || reader.ReadInt32() != 1) throw new IOException("Unknown completion journal format.");
                resultId = new Guid(reader.ReadBytes(16)); roomId = new Guid(reader.ReadBytes(16)); generation = reader.ReadInt32(); campaignId = reader.ReadString();
                epoch = reader.ReadUInt32(); levelIndex = reader.ReadInt32(); levelId = reader.ReadString(); payloadHash = reader.ReadString();
                Stage = (CompletionStage)reader.ReadInt32();
                // Only the update count is stored, so the other receipt fields are rebuilt from
                // the entry and fixed coop/completed values.
                if (reader.ReadBoolean()) receipt = new ResultReceipt(resultId, roomId, generation, "coop", "completed", reader.ReadInt32());
                // The body must be fully consumed and every field in range. The stage must be 0 to
                // 3, a receipt must be present exactly when the stage is not Held, and its count
                // must be 0 to 4.
                if (memory.Position != bodyLength || resultId == Guid.Empty || roomId == Guid.Empty || generation < 1 || epoch == 0 || levelIndex < 0 ||
                    !Guid.TryParseExact(campaignId, "N", out _) || !RoomResult.ValidKey(levelId, 64) || payloadHash.Length != 64 || !System.Linq.Enumerable.All(payloadHash, delegate(char c) { return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F'); }) || (int)Stage < 0 || (int)Stage > 3 || ((Stage == CompletionStage.Held) == (receipt != null)) || (receipt != null && (receipt.ProgressUpdatedUsers < 0 || receipt.ProgressUpdatedUsers > 4))) throw new IOException("Invalid completion journal state.");
                exists = true;
            }
        }
        private static class Native
        {
            /// <summary>
            /// POSIX open, fsync and close from libc; flags 0 opens read-only.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "open")] internal static extern int Open(string path, int flags);
            [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "fsync")] internal static extern int Sync(int handle);
            [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "close")] internal static extern int Close(int handle);
        }
        private void SyncDirectory()
        {
            // Only Unix platforms sync the directory; elsewhere this returns at once.
            if (Environment.OSVersion.Platform != PlatformID.Unix) return;
            int handle = Native.Open(directory, 0);
            if (handle < 0) throw new IOException("Cannot open completion directory for fsync.");
            try { if (Native.Sync(handle) != 0) throw new IOException("Cannot fsync completion directory."); }
            finally { Native.Close(handle); }
        }
        public void Dispose()
        {
            // Idempotent; releases only the lock file, since no other handle stays open between
            // calls.
            if (closed) return; closed = true; ownership.Dispose();
        }
    }

    public sealed class DedicatedCompletionLifetime
    {
        private readonly DurableResultOutbox outbox;
        private readonly CompletionTransitionJournal journal;
        private readonly PrivateHttpResultTransport transport;
        private readonly object sync = new object();
        private Task stopping;
        /// <summary>
        /// Volatile so Ready can be read from other threads without taking the lock.
        /// </summary>
        private volatile bool ready;
        public bool Ready { get { return ready; } }
        private DedicatedCompletionLifetime(DurableResultOutbox o, CompletionTransitionJournal j, PrivateHttpResultTransport t) { outbox = o; journal = j; transport = t; }
        public static DedicatedCompletionLifetime CreateProduction(Guid room, uint generation, string expected, string verifiedPackagedIdentity, Uri backend, string key, Action<DurableResultOutbox, CompletionTransitionJournal, IResultTransport> configure)
        {
            return CreateUnderRoot("/data/results", room, generation, expected, verifiedPackagedIdentity, backend, key, configure);
        }
        internal static DedicatedCompletionLifetime CreateUnderRoot(string root, Guid room, uint generation, string expected, string verifiedPackagedIdentity, Uri backend, string key, Action<DurableResultOutbox, CompletionTransitionJournal, IResultTransport> configure)
        {
            // The generation must fit in an int, and the expected content identity must be valid
            // and equal the verified packaged identity.
            if (room == Guid.Empty || generation == 0 || generation > int.MaxValue || !RoomResult.ValidContent(expected) || expected != verifiedPackagedIdentity || configure == null)
                throw new ArgumentException("Invalid verified dedicated completion identity.");
            string owner = OwnerPath(root, room, generation);
            DurableResultOutbox opened = null; CompletionTransitionJournal opened2 = null; PrivateHttpResultTransport opened3 = null;
            try
            {
                // Any failure from here on disposes whatever has already been opened and rethrows.
                opened3 = PrivateHttpResultTransport.Create(backend, key);
                // Links are checked both before and after the subfolders are created, so a link
                // present at either point is rejected.
                Directory.CreateDirectory(owner); RejectLinkedAncestors(owner);
                string outboxFolder = Path.Combine(owner, "outbox"), transitionFolder = Path.Combine(owner, "transition");
                RejectLinkedAncestors(outboxFolder); RejectLinkedAncestors(transitionFolder);
                Directory.CreateDirectory(outboxFolder); Directory.CreateDirectory(transitionFolder);
                RejectLinkedAncestors(outboxFolder); RejectLinkedAncestors(transitionFolder);
                opened = new DurableResultOutbox(outboxFolder, 256, 16384, 12, null, null);
                opened2 = new CompletionTransitionJournal(transitionFolder);
                DedicatedCompletionLifetime lifetime = new DedicatedCompletionLifetime(opened, opened2, opened3);
                // Configuration runs before Ready turns true; if it throws, all three resources
                // are disposed.
                configure(opened, opened2, opened3);
                lifetime.ready = true;
                return lifetime;
            }
            catch { if (opened2 != null) opened2.Dispose(); if (opened != null) opened.Dispose(); if (opened3 != null) opened3.Dispose(); throw; }
        }
        internal static string OwnerPath(string root, Guid room, uint generation)
        {
            if (string.IsNullOrWhiteSpace(root) || !Path.IsPathRooted(root) || room == Guid.Empty || generation == 0 || generation > int.MaxValue) throw new ArgumentException("Invalid result owner path.");
            string baseFull = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
            // For generation 3, for example, the owner is the root, then the room id in "D" form,
            // then "generation-3".
            string owner = Path.GetFullPath(Path.Combine(baseFull, room.ToString("D"), "generation-" + generation.ToString(CultureInfo.InvariantCulture)));
            // An ordinal prefix check including the separator keeps the owner strictly below the
            // root, not merely beside it with a longer name.
            if (!owner.StartsWith(baseFull + Path.DirectorySeparatorChar, StringComparison.Ordinal)) throw new IOException("Invalid result owner containment.");
            RejectLinkedAncestors(owner);
            return owner;
        }
        private static void RejectLinkedAncestors(string path)
        {
            DirectoryInfo current = new DirectoryInfo(path);
            // Walks from the path up to the filesystem root and rejects any existing ancestor
            // flagged as a reparse point.
            while (current != null) { if (current.Exists && (current.Attributes & FileAttributes.ReparsePoint) != 0) throw new IOException("Linked result storage is forbidden."); current = current.Parent; }
        }
        public Task ShutdownAsync(Func<Task> stopSession)
        {
            lock (sync)
            {
                // Repeat calls return the first shutdown task; Ready is cleared before anything
                // else is checked.
                if (stopping != null) return stopping;
                ready = false;
                if (stopSession == null) throw new ArgumentNullException("stopSession");
                Task delivery;
                try { delivery = stopSession(); if (delivery == null) throw new InvalidOperationException("Missing delivery stop task."); }
                catch (Exception ex) { stopping = Task.FromException(ex); return stopping; }
                stopping = CloseAfterDelivery(delivery);
                return stopping;
            }
        }
        private async Task CloseAfterDelivery(Task delivery)
        {
            // The three resources are disposed whether delivery succeeded or failed, and a
            // delivery exception still reaches the awaiting caller.
            try { await delivery.ConfigureAwait(false); }
            finally { transport.Dispose(); journal.Dispose(); outbox.Dispose(); }
        }
    }
}
