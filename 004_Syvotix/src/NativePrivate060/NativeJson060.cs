using System;
using System.Text.Json;

namespace Syvotix.NativePrivate060
{
    /// <summary>
    /// JSON for the private economy records: properties in declaration order under their own names,
    /// read back through each record's constructor. A JSON shape or type error surfaces as
    /// FormatException, which the codec reports as invalid_utf8_json_type_or_bounds.
    /// </summary>
    internal static class NativeJson060
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { PropertyNamingPolicy = null, WriteIndented = false };

        public static T Read<T>(ReadOnlySpan<byte> utf8Json)
        {
            try { return JsonSerializer.Deserialize<T>(utf8Json, options); }
            catch (JsonException exception) { throw new FormatException(exception.Message, exception); }
        }

        public static byte[] Write<T>(T value) { return JsonSerializer.SerializeToUtf8Bytes(value, options); }

        /// <summary>Two records are equal when they encode to the same bytes.</summary>
        public static bool Equal<T>(T a, T b) { return Write(a).AsSpan().SequenceEqual(Write(b)); }
    }
}
