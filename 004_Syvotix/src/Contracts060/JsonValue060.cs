using System;
using System.Collections.Generic;
using System.Globalization;

namespace Syvotix.Contracts060
{
    /// <summary>
    /// A contract failure with its wire error code (for example "invalid_metadata"), so the code can
    /// be reported or matched without parsing the message.
    /// </summary>
    public sealed class ContractException060 : Exception
    {
        public ContractException060(string code) : base(code) { Code = code; }
        public string Code { get; }
    }

    /// <summary>
    /// One immutable value of a strictly parsed JSON document. Numbers keep their exact lexeme and are
    /// only converted when read, with the range the reader asks for; 64-bit values travel as decimal
    /// strings. Every read of the wrong kind or out of range fails as invalid_metadata.
    /// </summary>
    public sealed class JsonValue060
    {
        readonly object payload;

        /// <summary>
        /// The payload must fit the kind: null for Null, bool for Boolean, the number lexeme for
        /// Number, string for String, a read-only list for Array and a read-only dictionary (in
        /// member order) for Object.
        /// </summary>
        public JsonValue060(JsonKind060 kind, object payload)
        {
            bool fits;
            switch (kind)
            {
                case JsonKind060.Null: fits = payload == null; break;
                case JsonKind060.Boolean: fits = payload is bool; break;
                case JsonKind060.Number: fits = payload is string lexeme && StrictJson060.IsNumberLexeme(lexeme); break;
                case JsonKind060.String: fits = payload is string; break;
                case JsonKind060.Array: fits = payload is IReadOnlyList<JsonValue060>; break;
                case JsonKind060.Object: fits = payload is IReadOnlyDictionary<string, JsonValue060>; break;
                default: fits = false; break;
            }
            if (!fits) throw Bad("invalid_metadata");
            Kind = kind;
            this.payload = payload;
        }

        public JsonKind060 Kind { get; }

        public static ContractException060 Bad(string code) { return new ContractException060(code); }

        void Require(JsonKind060 kind) { if (Kind != kind) throw Bad("invalid_metadata"); }

        public IReadOnlyList<JsonValue060> Items { get { Require(JsonKind060.Array); return (IReadOnlyList<JsonValue060>)payload; } }
        public IReadOnlyDictionary<string, JsonValue060> Members { get { Require(JsonKind060.Object); return (IReadOnlyDictionary<string, JsonValue060>)payload; } }
        public string NumberLexeme { get { Require(JsonKind060.Number); return (string)payload; } }

        public string AsString() { Require(JsonKind060.String); return (string)payload; }
        public bool AsBoolean() { Require(JsonKind060.Boolean); return (bool)payload; }
        public IReadOnlyDictionary<string, JsonValue060> AsObject() { return Members; }

        public IReadOnlyList<JsonValue060> AsArray(int maximumItems)
        {
            IReadOnlyList<JsonValue060> items = Items;
            if (items.Count > maximumItems) throw Bad("invalid_metadata");
            return items;
        }

        /// <summary>Integers are judged by their lexeme: "1.0" and "1e3" are not integers.</summary>
        long Integer(long minimum, long maximum)
        {
            string lexeme = NumberLexeme;
            long value;
            if (lexeme.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 || !long.TryParse(lexeme, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value) || value < minimum || value > maximum) throw Bad("invalid_metadata");
            return value;
        }

        public int AsInt32(int minimum = int.MinValue, int maximum = int.MaxValue) { return (int)Integer(minimum, maximum); }
        public uint AsUInt32(uint minimum = uint.MinValue, uint maximum = uint.MaxValue) { return (uint)Integer(minimum, maximum); }
        public long AsInt64(long minimum = long.MinValue, long maximum = long.MaxValue) { return Integer(minimum, maximum); }

        /// <summary>The value must stay finite as a float, so 1e39 fails even though a double holds it.</summary>
        public float AsSingle(float minimum = float.MinValue, float maximum = float.MaxValue)
        {
            double parsed;
            if (!double.TryParse(NumberLexeme, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) throw Bad("invalid_metadata");
            return ContractDomains060.FiniteSingle((float)parsed, minimum, maximum);
        }

        /// <summary>A 64-bit integer held as a canonical decimal string: no sign on zero, no leading zeros.</summary>
        public long AsInt64Decimal(long minimum = long.MinValue, long maximum = long.MaxValue)
        {
            string text = AsString();
            long value;
            if (!long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value) || value.ToString(CultureInfo.InvariantCulture) != text || value < minimum || value > maximum) throw Bad("invalid_metadata");
            return value;
        }

        public ulong AsUInt64Decimal(ulong minimum = ulong.MinValue, ulong maximum = ulong.MaxValue)
        {
            string text = AsString();
            ulong value;
            if (!ulong.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value) || value.ToString(CultureInfo.InvariantCulture) != text || value < minimum || value > maximum) throw Bad("invalid_metadata");
            return value;
        }
    }
}
