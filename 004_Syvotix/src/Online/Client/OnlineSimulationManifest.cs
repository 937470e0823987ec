/*
 * Verifies a serialized simulation manifest by rebuilding its exact expected byte form from the
 * deserialized fields and comparing that with the raw file. TryVerify first checks fixed header
 * values and counts, then writes entries and level ids as JSON with keys in alphabetical order and
 * a trailing newline, validating each entry's path and digest text along the way. Only a
 * byte-identical file passes, and its SHA-256 becomes the returned version string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Syvotix.Online.Client
{
    [Serializable]
    public sealed class OnlineSimulationManifest
    {
        public int schema;
        public int protocol;
        public int tickRate;
        public string[] levelIds;
        public OnlineSimulationEntry[] entries;

        /// <summary>
        /// Returns false with version null on any mismatch. actualBytes must be the raw file these
        /// fields were read from, between 1 and 1048576 bytes.
        /// </summary>
        public bool TryVerify(byte[] actualBytes, out string version)
        {
            version = null;
            if (actualBytes == null || actualBytes.Length == 0 || actualBytes.Length > 1048576 ||
                schema != 1 || protocol != 2 || tickRate != 60 || entries == null || entries.Length < 1 ||
                entries.Length > 4096 || levelIds == null || levelIds.Length != 69)
                return false;

            var builder = new StringBuilder();
            builder.Append("{\"entries\":[");
            string previous = null;
            // Entries must already be in strictly ascending ordinal order, which rules out exact
            // repeats. This case-insensitive set also rejects paths that differ only in letter
            // case, such as "A.txt" followed by "a.txt".
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (var index = 0; index < entries.Length; index++)
            {
                var entry = entries[index];
                if (entry == null || entry.bytes < 0 || !ValidPath(entry.path) ||
                    !OnlineClientContract.IsContentVersion("sha256:" + entry.sha256) ||
                    (previous != null && string.CompareOrdinal(previous, entry.path) >= 0) ||
                    !seen.Add(entry.path))
                    return false;
                if (index > 0) builder.Append(',');
                // Path and sha256 are appended without JSON escaping. ValidPath admits no quote or
                // backslash, so a path cannot break out of its string.
                builder.Append("{\"bytes\":").Append(entry.bytes.ToString(CultureInfo.InvariantCulture))
                    .Append(",\"path\":\"").Append(entry.path).Append("\",\"sha256\":\"")
                    .Append(entry.sha256).Append("\"}");
                previous = entry.path;
            }
            builder.Append("],\"levelIds\":[");
            for (var index = 0; index < 69; index++)
            {
                // Ids run in groups of three: index 0 gives "R01.01", 2 gives "R01.03", 3 gives
                // "R02.01" and 68 gives "R23.03", so the 69 ids cover 23 groups.
                var expected = "R" + (index / 3 + 1).ToString("00", CultureInfo.InvariantCulture) + "." + (index % 3 + 1).ToString("00", CultureInfo.InvariantCulture);
                if (levelIds[index] != expected) return false;
                if (index > 0) builder.Append(',');
                builder.Append('"').Append(expected).Append('"');
            }
            // The literal header values match the checks at the top. A file with any other
            // spacing, key order or missing final newline fails the byte comparison below.
            builder.Append("],\"protocol\":2,\"schema\":1,\"tickRate\":60}\n");
            var canonical = Encoding.UTF8.GetBytes(builder.ToString());
            if (canonical.Length != actualBytes.Length) return false;
            for (var index = 0; index < canonical.Length; index++)
                if (canonical[index] != actualBytes[index]) return false;
            using (var digest = SHA256.Create())
            {
                // The hash covers actualBytes, which at this point equal the canonical bytes. The
                // output is lowercase hex after the "sha256:" prefix.
                var hash = digest.ComputeHash(actualBytes);
                var actual = new StringBuilder("sha256:");
                foreach (var value in hash) actual.Append(value.ToString("x2", CultureInfo.InvariantCulture));
                version = actual.ToString();
                return true;
            }
        }

        /// <summary>
        /// Accepts 1 to 256 ASCII letters, digits, '.', '_', '-' and '/', with no leading or
        /// trailing slash and no empty, "." or ".." segment. For example, "maps/r01.bin" passes,
        /// while "a//b" and "a/../b" fail.
        /// </summary>
        private static bool ValidPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length > 256 || path[0] == '/' || path[path.Length - 1] == '/') return false;
            foreach (var character in path)
            {
                if (!(character >= 'A' && character <= 'Z' || character >= 'a' && character <= 'z' ||
                    character >= '0' && character <= '9' || character == '.' || character == '_' || character == '/' || character == '-'))
                    return false;
            }
            foreach (var component in path.Split('/'))
                if (component.Length == 0 || component == "." || component == "..") return false;
            return true;
        }
    }
}
