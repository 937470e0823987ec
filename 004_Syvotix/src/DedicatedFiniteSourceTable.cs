/*
 * Parses a fixed-shape JSON capability reply for two account save entries and loads a finite table
 * of upgrade-coin sources, rejecting any input that does not match exactly. The reply decoder
 * walks a cursor over the text, checking each key, literal and value in a fixed order, then
 * re-encodes the result and accepts it only if the bytes are identical. The source table loader
 * bounds the file size, checks its SHA-256 against an expected lowercase hex digest, deserializes
 * it with JsonUtility and then checks counts, uniqueness, totals and the per-map allocation. The
 * remaining classes are serializable wallet, entitlement and claim-receipt records.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Syvotix.Campaign;
using Syvotix.Online;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
    internal static partial class NormalSaveCapabilityCodec060
    {
        /// <summary>
        /// Replies that are empty or longer than this are rejected before any decoding happens.
        /// </summary>
        internal const int MaximumResponseBytes = 8192;
        internal const string Route = "/api/campaign-saves060/capabilities";
        internal const string ContractSha256 =
 "e10cca7559690d66d8e4808ecea9934c3c493f1c637ba4b41033807e1ae95909";
        /// <summary>
        /// Seven fractional digits plus a literal Z give exactly 28 characters: 19 for date and
        /// time, 1 for the dot, 7 digits and the Z. Time checks for that length.
        /// </summary>
        private const string Utc = "yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'";
        /// <summary>
        /// Writes no BOM and throws on invalid bytes. The exception is an ArgumentException
        /// subtype, so TryDecode turns it into false.
        /// </summary>
        private static readonly UTF8Encoding Utf8 = new UTF8Encoding(false, true);
        /// <summary>
        /// Returns false instead of throwing on any malformed reply. now is used only to check each
        /// association's lifetime window.
        /// </summary>
        internal static bool TryDecode(byte[] bytes, DateTimeOffset now,
            out NormalSaveReply060 reply)
        {
            reply = null;
            if (bytes == null || bytes.Length == 0 || bytes.Length > MaximumResponseBytes) return false;
            try
            {
                // Decoding and the final byte comparison both work on this private copy, so later
                // changes to the caller's array cannot split them.
                bytes = (byte[])bytes.Clone();
                Reader r = new Reader(Utf8.GetString(bytes));
                // Keys, their order and the lack of whitespace are fixed by exact literals, so any
                // reordering or spacing fails.
                r.Take("{\"schema\":1,\"contractRevision\":1,\"contractSha256\":");
                r.ExpectString(ContractSha256);
                r.Take(",\"capabilities\":[");
                // The heroes entry must come first and the invaders entry second. The flag selects
                // which expected constants Entry checks.
                NormalSaveEntry060 heroes = r.Entry(true, now);
                r.Take(",");
                NormalSaveEntry060 invaders = r.Entry(false, now);
                r.Take("]}");
                r.End();
                NormalSaveReply060 decoded = new NormalSaveReply060(heroes, invaders);
                // A reply is accepted only if re-encoding reproduces it byte for byte, which pins
                // the accepted form to what Encode emits.
                byte[] canonical = Encode(decoded);
                if (canonical.Length != bytes.Length) return false;
                for (int i = 0; i < bytes.Length; i++) if (bytes[i] != canonical[i]) return false;
                reply = decoded; return true;
            }
            catch (ArgumentException) { return false; }
            catch (OverflowException) { return false; }
            catch (FormatException) { return false; }
        }
        /// <summary>
        /// Emits keys in the same order the Reader consumes them, which the byte comparison in
        /// TryDecode depends on.
        /// </summary>
        private static byte[] Encode(NormalSaveReply060 r)
        {
            StringBuilder b = new StringBuilder(2048);
            b.Append("{\"schema\":1,\"contractRevision\":1,\"contractSha256\":\"")
                .Append(ContractSha256).Append("\",\"capabilities\":[");
            Write(b, r.Heroes); b.Append(','); Write(b, r.Invaders);
            b.Append("]}"); return Utf8.GetBytes(b.ToString());
        }
        private static void Q(StringBuilder b, string s) { b.Append('"').Append(s).Append('"'); }
        /// <summary>
        /// Holds a single forward cursor n over s. Every method consumes from n and throws
        /// FormatException on mismatch, so calls must follow field order exactly.
        /// </summary>
        private sealed class Reader
        {
            private readonly string s;
            private int n;
            internal Reader(string text) { s = text; }
            internal void Take(string exact)
            {
                // The bounds test runs first, so a token near the end fails cleanly instead of
                // reading past the string.
                if (n + exact.Length > s.Length || string.CompareOrdinal(s, n, exact, 0, exact.Length) != 0)
                    throw new FormatException("Normal capability token");
                n += exact.Length;
            }
            internal void End() { if (n != s.Length) throw new FormatException("Normal capability trailing bytes"); }
            private string Text()
            {
                // Allows only printable ASCII from space to tilde and no backslash, so escapes
                // never parse. The 129th character throws. A missing closing quote fails in the
                // trailing Take.
                Take("\""); int start = n;
                while (n < s.Length && s[n] != '"')
                {
                    char c = s[n++];
                    if (c < ' ' || c > '~' || c == '\\' || n - start > 128)
                        throw new FormatException("Normal capability string");
                }
                string value = s.Substring(start, n - start); Take("\""); return value;
            }
            internal void ExpectString(string value) { if (Text() != value) throw new FormatException("Normal capability identity"); }
            private bool Bool()
            {
                // Any value starting with t must be exactly true. Everything else must be exactly
                // false.
                if (n < s.Length && s[n] == 't') { Take("true"); return true; }
                Take("false"); return false;
            }
            /// <summary>
            /// Accepts unsigned decimal digits with no leading zero except a lone 0. A 20th digit
            /// throws here. Nineteen-digit values above long.MaxValue overflow in Parse.
            /// </summary>
            private long Number()
            {
                int start = n;
                while (n < s.Length && s[n] >= '0' && s[n] <= '9')
                {
                    n++;
                    if (n - start > 19) throw new FormatException("Normal capability number");
                }
                if (n == start || (n - start > 1 && s[start] == '0')) throw new FormatException("Normal capability number");
                return long.Parse(s.Substring(start, n - start), NumberStyles.None, CultureInfo.InvariantCulture);
            }
            /// <summary>
            /// Requires exactly 64 lowercase hex digits, prefixed by sha256: (71 characters in
            /// total) when content is true.
            /// </summary>
            private string Hex(bool content = false)
            {
                string value = Text(); int p = content ? "sha256:".Length : 0;
                if (value.Length != p + 64 || (content && !value.StartsWith("sha256:", StringComparison.Ordinal)))
                    throw new FormatException("Normal capability digest");
                for (int i = p; i < value.Length; i++)
                    if ((value[i] < '0' || value[i] > '9') && (value[i] < 'a' || value[i] > 'f'))
                        throw new FormatException("Normal capability digest");
                return value;
            }
            /// <summary>
            /// The round-trip comparison rejects any text that parses but would not format back
            /// identically.
            /// </summary>
            private DateTimeOffset Time()
            {
                string text = Text();
                if (text.Length != 28 || !DateTimeOffset.TryParseExact(
                        text, Utc, CultureInfo.InvariantCulture,
                        DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var d)
                    || d.ToString(Utc, CultureInfo.InvariantCulture) != text) throw new FormatException("Normal capability UTC");
                return d;
            }
            /// <summary>
            /// Each side has fixed expectations: heroes use version 5 and 33554432 bytes, invaders
            /// use version 1 and 67108864 bytes, and both must have 3 slots. Only the three flags,
            /// the reason and the association vary.
            /// </summary>
            internal NormalSaveEntry060 Entry(bool heroes, DateTimeOffset now)
            {
                string id = heroes ? "normal-heroes-account-save" : "normal-invaders-account-save";
                string ns = heroes ? "heroes" : "invaders";
                string format = heroes ? "heroes-run-v5" : "invaders-conquest-v1";
                int version = heroes ? 5 : 1;
                int maximum = heroes ? 33554432 : 67108864;
                Take("{\"id\":"); ExpectString(id); Take(",\"namespace\":"); ExpectString(ns);
                Take(",\"format\":"); ExpectString(format);
                Take(",\"formatSchema\":"); if (Number() != version) throw new FormatException("Normal capability schema");
                Take(",\"slots\":"); if (Number() != 3) throw new FormatException("Normal capability slots");
                Take(",\"maximumBytes\":"); if (Number() != maximum) throw new FormatException("Normal capability bound");
                Take(",\"supported\":"); bool supported = Bool();
                Take(",\"enabled\":"); bool enabled = Bool();
                Take(",\"verified\":"); bool verified = Bool();
                Take(",\"reason\":"); string reason = Text();
                Take(",\"association\":"); NormalSaveAssociation060 a = null;
                // The association is either the literal null or a full object with every field in
                // order.
                if (n < s.Length && s[n] == 'n') Take("null");
                else
                {
                    Take("{\"contentVersion\":"); string content = Hex(true);
                    Take(",\"sourceInventorySha256\":"); string source = Hex();
                    Take(",\"canonicalCatalogSha256\":"); string catalog = Hex();
                    Take(",\"ownerContractSha256\":"); string owner = Hex();
                    Take(",\"backendDeploymentSha256\":"); string deployment = Hex();
                    Take(",\"verificationEvidenceSha256\":"); string evidence = Hex();
                    Take(",\"revision\":"); long revision = Number();
                    Take(",\"observedAtUtc\":"); DateTimeOffset observed = Time();
                    Take(",\"expiresAtUtc\":"); DateTimeOffset expiry = Time(); Take("}");
                    // Example: observed 30 seconds before now with expiry 90 seconds after gives a
                    // 120-second window and passes. Expiry at 91 seconds after gives 121 seconds
                    // and is rejected.
                    if (revision <= 0 || observed > now || now >= expiry ||
                        expiry - observed > TimeSpan.FromSeconds(120))
                        throw new FormatException("Normal capability lifetime");
                    a = new NormalSaveAssociation060(content, source, catalog, owner,
                        deployment, evidence, revision, observed, expiry);
                }
                Take("}");
                // Enabled implies supported, verified implies enabled, and an association is
                // present exactly when verified.
                if ((enabled && !supported) || (verified && !enabled) || verified != (a != null))
                    throw new FormatException("Normal capability status");
                // Example: supported true, enabled false and verified false expect
                // normal_service_disabled.
                string expected = verified ? "normal_service_verified"
                    : (!supported ? "normal_format_unsupported"
                        : (!enabled ? "normal_service_disabled" : "normal_catalog_unverified"));
                // normal_service_unavailable is accepted as an alternative only when all three
                // flags are false.
                bool unavailable = reason == "normal_service_unavailable" && !supported && !enabled && !verified;
                if (reason != expected && !unavailable) throw new FormatException("Normal capability reason");
                return new NormalSaveEntry060(id, ns, format, version, 3, maximum,
                    supported, enabled, verified, reason, a);
            }
        }
    }
    public static class DedicatedFiniteSourceTable
    {
        /// <summary>
        /// JsonUtility needs an object root, so the array sits in a field named sources.
        /// </summary>
        [Serializable]
        private sealed class Table { public CampaignUpgradeSourceProof[] sources; }
        public static CampaignUpgradeSourceProof[] Load(string path, string expectedHash)
        {
            // The check runs before the file is opened. The comparison below uses lowercase hex,
            // so only a lowercase digest can match.
            if (!TrustedRoomConfiguration.Hash(expectedHash))
                throw new IOException("Pinned source hash required.");
            using (FileStream stream = new FileStream(Path.GetFullPath(path), FileMode.Open,
                FileAccess.Read, FileShare.Read))
            {
                // File length must be between 1 and 2097152 bytes.
                if (stream.Length <= 0 || stream.Length > 2097152) throw new IOException("Source table size bound.");
                byte[] bytes = new byte[stream.Length]; int offset = 0, read;
                // Loops because Read may return fewer bytes than requested, stopping at the end of
                // the stream.
                while (offset < bytes.Length && (read = stream.Read(bytes, offset, bytes.Length - offset)) > 0)
                    offset += read;
                // A short read or any extra byte means the content no longer matches the length
                // sampled above.
                if (offset != bytes.Length || stream.ReadByte() != -1) throw new IOException("Source table changed during read.");
                using (SHA256 digest = SHA256.Create())
                    if (BitConverter.ToString(digest.ComputeHash(bytes)).Replace(
                            "-", "").ToLowerInvariant() != expectedHash)
                        throw new IOException("Source table hash mismatch.");
                // The strict decoder throws on invalid UTF-8 instead of substituting characters.
                Table table = JsonUtility.FromJson<Table>(new UTF8Encoding(false, true).GetString(bytes));
                // A null table gives null sources, and Validate throws before table.sources is
                // dereferenced.
                Validate(table?.sources); return table.sources;
            }
        }
        /// <summary>
        /// Requires 1104 entries (69 maps times 16), unique source and drop ids, and amounts
        /// summing to 32320.
        /// </summary>
        public static void Validate(CampaignUpgradeSourceProof[] sources)
        {
            if (sources == null || sources.Length != 1104
                || sources.Any(s => s == null) || sources.Select(s => s.sourceId).Distinct().Count() != sources.Length
                || sources.Select(s => s.dropId).Distinct().Count() != sources.Length
                || sources.Sum(s => s.amount) != 32320)
                throw new IOException("Finite source table cardinality.");
            // Entries are positional: map k in PlayableLevelIds owns indices 16k through 16k+15,
            // in ordinal order.
            for (int mapIndex = 0; mapIndex < 69; mapIndex++)
            {
                string map = CampaignCatalog.PlayableLevelIds[mapIndex];
                CampaignUpgradeSourceProof[] group = sources.Skip(mapIndex * 16).Take(16).ToArray();
                int amount = CampaignUpgradeCoinBudget.MapAmount(mapIndex);
                for (int ordinal = 0; ordinal < 16; ordinal++)
                {
                    CampaignUpgradeSourceProof s = group[ordinal];
                    // The source id is rebuilt from map and cell, for example map m and cell 3,4
                    // give upgrade-coins-v1:m:cell:3:4. The drop id and receipt are derived from
                    // it.
                    string source = "upgrade-coins-v1:" + map
                        + ":cell:" + s.cellX + ":" + s.cellY;
                    string drop = "upgrade-v1-" + ResourceLootLedger.DropId(source, 0);
                    // The map amount is split across 16 ordinals, with the remainder going to the
                    // lowest ones. For 470: 470/16 is 29 remainder 6, so ordinals 0 to 5 get 30
                    // and 6 to 15 get 29, totalling 470.
                    if (s.series != "upgrade-coins-v1" || s.map != map || s.ordinal != ordinal
                        || s.cellX < 0 || s.cellY < 0 || s.sourceId != source
                        || s.dropId != drop
                        || s.receipt != CampaignUpgradeCoinBudget.Receipt(map, drop)
                        || s.amount != amount / 16 + (ordinal < amount % 16 ? 1 : 0))
                        throw new IOException("Finite source allocation/proof mismatch.");
                }
            }
        }
    }
    /// <summary>
    /// A serializable entitlement: a kind, a target id and a rank.
    /// </summary>
    [Serializable]
    public sealed class DedicatedFiniteEntitlement { public string kind; public string targetId; public int rank; }
    /// <summary>
    /// Serializable wallet state for one economy series and level, with balance, revision, earned
    /// counts, depleted source ids and entitlements.
    /// </summary>
    [Serializable]
    public sealed class DedicatedFiniteWalletSnapshot
    {
        public string economySeries, levelId;
        public long balance;
        public long revision;
        public int seriesEarned, levelEarned;
        public string[] depletedSourceIds;
        public DedicatedFiniteEntitlement[] entitlements;
    }
    /// <summary>
    /// Serializable result of one claim, recording the award and the resulting wallet balance and
    /// revision.
    /// </summary>
    [Serializable]
    internal sealed class DedicatedFiniteClaimReceipt
    {
        public string claimId, economySeries, levelId, sourceId;
        public int awarded;
        public long walletBalance, walletRevision;
        public bool firstClaim;
    }
}
