/*
 * Serializes JsonValue060 trees, or tokens the caller emits one by one, into a byte buffer with a
 * ceiling. Every emitter goes through Raw, which throws once disposed and checks the limit before
 * writing, so a failed write leaves the buffer unchanged. Callers driving tokens by hand place
 * commas and names themselves; Value does this recursively for whole arrays and objects. Finish
 * copies the bytes out, and Dispose drops the buffer so later calls throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// Writes compact JSON in exactly the order it is told, with no spaces, strings escaped as
    /// JsonWrite060 does, and numbers as their stored lexeme. Output past maxBytes fails as
    /// body_limit_exceeded.
    /// </summary>
    public sealed class OrderedJsonWriter060 : IDisposable
    {
        readonly int maxBytes;
        MemoryStream output = new MemoryStream();

        public OrderedJsonWriter060(int maxBytes)
        {
            if (maxBytes < 0) throw new ArgumentOutOfRangeException("maxBytes");
            this.maxBytes = maxBytes;
        }

        void Raw(string text)
        {
            if (output == null) throw new ObjectDisposedException("OrderedJsonWriter060");
            byte[] bytes = StrictJson060.Utf8.GetBytes(text);
            // The limit counts encoded bytes. With maxBytes 4 and "{}" already written, Name("a")
            // adds the 4 bytes of "a" in quotes plus a colon, and 2+4 > 4 throws.
            if (output.Length + bytes.Length > maxBytes) throw JsonValue060.Bad("body_limit_exceeded");
            output.Write(bytes, 0, bytes.Length);
        }

        static string Quote(string value)
        {
            StringBuilder b = new StringBuilder("\"");
            foreach (char c in value)
            {
                if (c == '"' || c == '\\') b.Append('\\').Append(c);
                else if (c < 0x20) b.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                else b.Append(c);
            }
            return b.Append('"').ToString();
        }

        public void BeginObject() { Raw("{"); }
        public void EndObject() { Raw("}"); }
        public void BeginArray() { Raw("["); }
        public void EndArray() { Raw("]"); }
        public void Separator() { Raw(","); }
        public void Name(string name) { if (name == null) throw new ArgumentNullException("name"); Raw(Quote(name) + ":"); }
        public void NumberLexeme(string lexeme) { if (lexeme == null || !StrictJson060.IsNumberLexeme(lexeme)) throw JsonValue060.Bad("invalid_metadata"); Raw(lexeme); }

        public void Value(JsonValue060 value)
        {
            if (value == null) throw new ArgumentNullException("value");
            switch (value.Kind)
            {
                case JsonKind060.Null: Raw("null"); break;
                case JsonKind060.Boolean: Raw(value.AsBoolean() ? "true" : "false"); break;
                // The stored lexeme is written as kept, so a number keeps its original spelling,
                // such as 1.0 rather than 1.
                case JsonKind060.Number: Raw(value.NumberLexeme); break;
                case JsonKind060.String: Raw(Quote(value.AsString())); break;
                case JsonKind060.Array:
                    BeginArray();
                    // The separator comes before every item but the first, so no trailing comma
                    // appears.
                    for (int i = 0; i < value.Items.Count; i++) { if (i > 0) Separator(); Value(value.Items[i]); }
                    EndArray();
                    break;
                default:
                    BeginObject(); bool first = true;
                    // Members are written in the order Members enumerates them.
                    foreach (KeyValuePair<string, JsonValue060> member in value.Members) { if (!first) Separator(); first = false; Name(member.Key); Value(member.Value); }
                    EndObject();
                    break;
            }
        }

        public byte[] Finish()
        {
            if (output == null) throw new ObjectDisposedException("OrderedJsonWriter060");
            return output.ToArray();
        }

        public void Dispose() { output = null; }
    }
}
