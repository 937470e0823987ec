/*
 * Provides journal storage in one directory by passing reads and writes to a desktop file save
 * backend, while an exclusive lock file is held open for the object's lifetime. On Unix, each
 * successful write is followed by an fsync of the directory itself, so the directory's entry
 * changes are flushed too. A failed write marks the store faulted, after which every read and
 * write throws until a new instance is made. Deletes are always refused, and Dispose releases the
 * lock stream once.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Syvotix.Progression;
using Syvotix.Campaign;
using UnityEngine;

namespace Syvotix
{
    [Serializable]
    public sealed class TrustedCampaignCollectionEnvelope
    {
        public string collectionEventId; public TrustedCampaignCollection collection; public bool acknowledged;
    }

    public sealed class DedicatedCampaignJournalBackend : IMvpSaveBackend, IDisposable
    {
        /// <summary>
        /// The ownership stream is opened with FileShare.None in the constructor and stays open
        /// until Dispose; faulted and closed both make RequireOpen throw.
        /// </summary>
        readonly DesktopFileSaveBackend files; readonly string directory; readonly FileStream ownership; bool faulted; bool closed;
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern int fsync(int handle);
        [DllImport("libc", SetLastError = true)] static extern int close(int handle);
        public DedicatedCampaignJournalBackend(string path)
        {
            directory = Path.GetFullPath(path); Directory.CreateDirectory(directory);
            ownership = new FileStream(Path.Combine(directory, ".campaign-collection.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            files = new DesktopFileSaveBackend(directory);
        }
        void RequireOpen() { if (closed || faulted) throw new IOException("Collection journal storage closed/faulted; recover before retry."); }
        public string Read(string key) { RequireOpen(); return files.Read(key); }
        public void Write(string key, string value)
        {
            RequireOpen();
            // Setting faulted and rethrowing makes a failed file write or directory sync permanent
            // for this instance.
            try { files.Write(key, value); SyncDirectory(); }
            catch { faulted = true; throw; }
        }
        public void Delete(string key) { throw new InvalidOperationException("Collection journals are retained."); }
        void SyncDirectory()
        {
            // Other platforms skip the directory sync. The directory is opened with flags 0, which
            // is read-only in libc, only to get a handle for fsync.
            if (Environment.OSVersion.Platform != PlatformID.Unix) return;
            int handle = open(directory, 0); if (handle < 0) throw new IOException("Cannot open collection journal directory.");
            try { if (fsync(handle) != 0) throw new IOException("Cannot fsync collection journal directory."); }
            finally { close(handle); }
        }
        /// <summary>
        /// Dispose releases only the lock stream; a second call does nothing.
        /// </summary>
        public void Dispose() { if (closed) return; closed = true; ownership.Dispose(); }
    }
}
