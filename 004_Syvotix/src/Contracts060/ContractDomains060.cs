using System;
using System.Globalization;
using System.Security.Cryptography;

namespace Syvotix.Contracts060
{
    /// <summary>
    /// The value domains shared by the 060 contracts. Each check returns the parsed value and fails
    /// as invalid_metadata otherwise.
    /// </summary>
    public static class ContractDomains060
    {
        static ContractException060 Bad() { return JsonValue060.Bad("invalid_metadata"); }

        static bool LowerHex(char c) { return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'); }

        /// <summary>Only the canonical form: 36 lowercase hyphenated characters.</summary>
        public static Guid Uuid(string value)
        {
            Guid parsed;
            if (value == null || value.Length != 36 || !Guid.TryParseExact(value, "D", out parsed) || parsed.ToString("D") != value) throw Bad();
            return parsed;
        }

        /// <summary>UTC with exactly seven fraction digits, e.g. 2026-01-02T03:04:05.0000000Z.</summary>
        public static DateTime Utc7(string value)
        {
            DateTime parsed;
            if (value == null || value.Length != 28 || !DateTime.TryParseExact(value, "yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed)) throw Bad();
            return DateTime.SpecifyKind(parsed, DateTimeKind.Utc);
        }

        /// <summary>64 lowercase hex digits.</summary>
        public static string Sha256(string value)
        {
            if (value == null || value.Length != 64) throw Bad();
            foreach (char c in value) if (!LowerHex(c)) throw Bad();
            return value;
        }

        public static float FiniteSingle(float value, float minimum, float maximum)
        {
            if (float.IsNaN(value) || float.IsInfinity(value) || value < minimum || value > maximum) throw Bad();
            return value;
        }

        /// <summary>ASCII letters and digits plus the given extra characters, minimum..maximum long.</summary>
        public static string Token(string value, int minimum, int maximum, string extraCharacters)
        {
            if (value == null || value.Length < minimum || value.Length > maximum) throw Bad();
            foreach (char c in value)
                if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || (extraCharacters != null && extraCharacters.IndexOf(c) >= 0))) throw Bad();
            return value;
        }

        /// <summary>
        /// A ticket is written into JSON unescaped, so it is 1..2048 printable ASCII characters with
        /// no quote and no backslash.
        /// </summary>
        public static string SafeTicket(string value)
        {
            if (value == null || value.Length < 1 || value.Length > 2048) throw Bad();
            foreach (char c in value) if (c < 0x21 || c > 0x7e || c == '"' || c == '\\') throw Bad();
            return value;
        }

        /// <summary>Room generations run 1..2147483646.</summary>
        public static uint RoomGeneration(uint value)
        {
            if (value < 1 || value > 2147483646) throw Bad();
            return value;
        }

        public static string ActorId(string value) { return Token(value, 1, 96, "._:-"); }

        /// <summary>43 base64url characters: 32 bytes without padding.</summary>
        public static string Binding43(string value) { return Token(value, 43, 43, "-_"); }
    }

    /// <summary>SHA-256 as lowercase hex, and exact byte comparisons.</summary>
    public static class ExactHash060
    {
        public static string Sha256(byte[] bytes)
        {
            if (bytes == null) throw new ArgumentNullException("bytes");
            return Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();
        }

        /// <summary>Compares every byte whatever the first difference, so timing shows only the length.</summary>
        public static bool EqualBytes(byte[] a, byte[] b)
        {
            if (a == null || b == null) return a == b;
            return CryptographicOperations.FixedTimeEquals(a, b);
        }

        /// <summary>Big-endian (network order), as the length prefixes of signed preimages are.</summary>
        public static void WriteUInt32(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
