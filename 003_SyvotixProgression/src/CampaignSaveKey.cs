using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Syvotix.Progression
{
    /// <summary>
    /// One account save slot: the owner, the campaign ("heroes" or "invaders") and the slot 0 to 2.
    /// </summary>
    public sealed class CampaignSaveKey
    {
        public readonly Guid Owner; public readonly string Campaign; public readonly int Slot;
        public CampaignSaveKey(Guid owner, string campaign, int slot)
        {
            if (owner == Guid.Empty || (campaign != "heroes" && campaign != "invaders") || slot < 0 || slot > 2) throw new ArgumentException("Invalid account campaign slot.");
            Owner = owner; Campaign = campaign; Slot = slot;
        }
        /// <summary>
        /// The account journal names its record "journal-" + StorageKey, so the form must stay in
        /// step with AccountCampaignDurableStorage060.ValidKey.
        /// </summary>
        public string StorageKey => "account-campaign-" + Owner.ToString("N") + "-" + Campaign + "-" + Slot + ".json";
        public bool Same(CampaignSaveKey other) => other != null && other.Owner == Owner && other.Campaign == Campaign && other.Slot == Slot;
    }

    /// <summary>
    /// One whole save of a slot at a revision; Sha256 is the lowercase hex digest of the payload.
    /// </summary>
    public sealed class CampaignSaveVersion
    {
        public readonly CampaignSaveKey Key; public readonly long Revision; public readonly string ContentId, Format, Payload, Sha256;
        public CampaignSaveVersion(CampaignSaveKey key, long revision, string contentId, string format, string payload, string sha256)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (revision < 0 || payload == null || !Digest(sha256)) throw new ArgumentException("Invalid campaign save version.");
            Key = key; Revision = revision; ContentId = contentId; Format = format; Payload = payload; Sha256 = sha256;
        }
        /// <summary>
        /// The same slot, content, format and bytes; the revision is compared by the callers.
        /// </summary>
        public bool SameState(CampaignSaveVersion other) => other != null && Key.Same(other.Key) && other.ContentId == ContentId && other.Format == Format && other.Sha256 == Sha256 && other.Payload == Payload;
        public static string Hash(string text)
        {
            using (var sha = SHA256.Create()) return Convert.ToHexString(sha.ComputeHash(new UTF8Encoding(false, true).GetBytes(text))).ToLowerInvariant();
        }
        internal static bool Digest(string text) => text != null && text.Length == 64 && text.All(c => (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'));
    }

    /// <summary>
    /// An upload that is staged under an operation id until its receipt is seen.
    /// </summary>
    public sealed class CampaignSavePending
    {
        public readonly Guid Operation; public readonly CampaignSaveVersion State;
        public CampaignSavePending(Guid operation, CampaignSaveVersion state)
        {
            if (operation == Guid.Empty) throw new ArgumentException("Pending operation id required.");
            Operation = operation; State = state ?? throw new ArgumentNullException(nameof(state));
        }
    }

    public static class CampaignSaveSyncPolicy
    {
        /// <summary>
        /// A null version passes, since callers hand in an absent pending or remote as is. Otherwise
        /// the version must belong to the slot, content and format, and its payload must hash to its
        /// digest.
        /// </summary>
        public static void Validate(CampaignSaveKey key, string content, string format, CampaignSaveVersion version)
        {
            if (version == null) return;
            if (key == null || !key.Same(version.Key) || version.ContentId != content || version.Format != format || version.Payload == null || CampaignSaveVersion.Hash(version.Payload) != version.Sha256)
                throw new InvalidDataException("Campaign save version does not match its slot, content, format or digest.");
        }
    }
}
