/*
 * Holds the captured proof of a verified disposition: the backend and context check it was made
 * against, the operation ids, and the archive and index entries with the exact bytes expected
 * under each key. Guard re-checks that proof against live storage before use.
 */
using System;

namespace Syvotix.Progression
{
    public sealed class CampaignVerifiedDisposition060
    {
        internal readonly IMvpSaveBackend Backend;
        /// <summary>
        /// Re-evaluated by Guard on each call, so a context change after construction makes later
        /// guards throw.
        /// </summary>
        internal readonly Func<bool> ContextCurrent;
        public readonly CampaignSaveKey Key;
        public readonly Guid ChoiceOperation;
        public readonly Guid OriginalOperation;
        public readonly long SessionEpoch;
        public readonly string ArchiveKey;
        public readonly string ArchiveBytes;
        public readonly string OriginalJournal;
        public readonly string WithdrawnJournal;
        public readonly string Content;
        public readonly string Format;
        internal readonly string IndexKey;
        internal readonly string IndexBytes;

        internal CampaignVerifiedDisposition060(IMvpSaveBackend backend,
            Func<bool> current, CampaignSaveKey key, Guid choice, Guid original,
            long epoch, string archiveKey, string archive, string before,
            string after, string content, string format, string indexKey,
            string indexBytes)
        {
            Backend = backend; ContextCurrent = current; Key = key;
            ChoiceOperation = choice; OriginalOperation = original;
            SessionEpoch = epoch; ArchiveKey = archiveKey; ArchiveBytes = archive;
            OriginalJournal = before; WithdrawnJournal = after; Content = content;
            Format = format; IndexKey = indexKey; IndexBytes = indexBytes;
        }

        /// <summary>
        /// Throws unless the given backend is the same instance, the context is still current, the
        /// backend is a writable durable backend, and both stored entries still equal the captured
        /// bytes; a rewrite of either key after capture makes it fail.
        /// </summary>
        internal void Guard(IMvpSaveBackend backend)
        {
            if (!ReferenceEquals(backend, Backend) || !ContextCurrent()
                || !(backend is ICampaignAccountDurableBackend060 d) || !d.CanWrite
                || backend.Read(ArchiveKey) != ArchiveBytes
                || backend.Read(IndexKey) != IndexBytes)
                throw new InvalidOperationException("Exact owned durable disposition/context proof unavailable.");
        }
    }
}
