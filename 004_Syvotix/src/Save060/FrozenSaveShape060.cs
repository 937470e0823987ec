/*
 * Checks JSON values against a closed registry of named shapes in FrozenSaveShapes060.Nodes and
 * writes them out in registry order. The shapes use schema-like keywords: reference,
 * all/any/one/not, if/then/else, const, enum, type, and string, number, array and object limits.
 * Matches is the recursive checker. Write walks the same shapes to emit a value, and WriteOrdered
 * runs the full check before any output. Unique-array checks turn each item into a canonical form
 * through WriteComparable and ComparableNumber, then compare SHA-256 hashes. Both recursions share
 * a depth cap of 128.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>Closed save-shape interpreter; every key it is asked about must be registered.</summary>
    internal static class FrozenSaveShape060
    {
        /// <summary>
        /// No BOM, and it throws on invalid data, so a lone surrogate makes GetByteCount and
        /// GetBytes throw instead of substituting a character.
        /// </summary>
        private static readonly UTF8Encoding utf8 = new UTF8Encoding(false, true);
        /// <summary>
        /// A shape mismatch throws "invalid_metadata", while Is returns false. A key missing from
        /// the registry throws InvalidOperationException from Matches in both cases.
        /// </summary>
        public static void Require(string key, JsonValue060 value) { if (!Matches(key, value, 0)) throw new ContractException060("invalid_metadata"); }
        public static bool Is(string key, JsonValue060 value) => Matches(key, value, 0);
        /// <summary>Emit only an object locally accepted by its closed registry schema.</summary>
        public static void WriteOrdered(string key, JsonValue060 value, OrderedJsonWriter060 writer)
        {
            // Write does not re-check leaf constraints and takes the first matching candidate, so
            // it relies on this full validation having passed first.
            Require(key, value);
            Write(key, value, writer, 0);
        }
        private static void Write(string key, JsonValue060 v, OrderedJsonWriter060 w, int depth)
        {
            // Every hop through a reference or combinator counts as a level, as well as every
            // level of data nesting, so the cap limits both.
            if (depth > 128) throw new ContractException060("body_limit_exceeded");
            // The indexer is safe here because Require already looked up this key and its whole
            // chain through Matches.
            SaveShape060 shape = FrozenSaveShapes060.Nodes[key];
            if (shape.Reference is not null) { Write(shape.Reference, v, w, depth + 1); return; }
            // One is tried before Any. For One, validation guaranteed exactly one candidate
            // matches; for Any, the first match in listed order is used. All, Not and If/Then/Else
            // do not affect the output.
            if (shape.One is not null) foreach (string candidate in shape.One) if (Matches(candidate, v, depth + 1)) { Write(candidate, v, w, depth + 1); return; }
            if (shape.Any is not null) foreach (string candidate in shape.Any) if (Matches(candidate, v, depth + 1)) { Write(candidate, v, w, depth + 1); return; }
            if (v.Kind == JsonKind060.Object && shape.Properties is not null)
            {
                w.BeginObject(); bool first = true;
                // Members are emitted in the order the shape's Properties enumerates, not the
                // input order. Members with no Properties entry are dropped; validation allows
                // them only when the shape is not Closed.
                foreach (var property in shape.Properties) if (v.Members.TryGetValue(property.Key, out JsonValue060 child)) { if (!first) w.Separator(); first = false; w.Name(property.Key); Write(property.Value, child, w, depth + 1); }
                w.EndObject(); return;
            }
            if (v.Kind == JsonKind060.Array && shape.Items is not null)
            {
                w.BeginArray();
                // Every item is written with the single Items shape, and a separator goes before
                // every item except the first.
                for (int i = 0; i < v.Items.Count; i++) { if (i > 0) w.Separator(); Write(shape.Items, v.Items[i], w, depth + 1); }
                w.EndArray(); return;
            }
            // Primitives, and objects or arrays whose shape has no Properties or Items, are passed
            // to the writer as they are.
            w.Value(v);
        }
        private static bool Matches(string key, JsonValue060 v, int depth)
        {
            if (depth > 128) throw new ContractException060("body_limit_exceeded");
            // An unknown key is a registry error rather than a bad value, so it throws instead of
            // returning false.
            if (!FrozenSaveShapes060.Nodes.TryGetValue(key, out SaveShape060? shape)) throw new InvalidOperationException("Unregistered frozen codec shape " + key);
            // All keywords present on a shape must hold, and the method returns false at the first
            // one that fails.
            if (shape.Reference is not null && !Matches(shape.Reference, v, depth + 1)) return false;
            if (shape.All is not null) foreach (string candidate in shape.All) if (!Matches(candidate, v, depth + 1)) return false;
            // The assignment inside the condition records the result and stops at the first
            // candidate that matches.
            if (shape.Any is not null) { bool any = false; foreach (string candidate in shape.Any) if (any = Matches(candidate, v, depth + 1)) break; if (!any) return false; }
            // Every candidate is evaluated so the matches can be counted; zero matches or two or
            // more both fail.
            if (shape.One is not null) { int matches = 0; foreach (string candidate in shape.One) if (Matches(candidate, v, depth + 1)) matches++; if (matches != 1) return false; }
            if (shape.Not is not null && Matches(shape.Not, v, depth + 1)) return false;
            if (shape.If is not null)
            {
                // If only chooses a branch and never fails on its own. A missing Then or Else
                // means that branch adds no constraint.
                string? branch = Matches(shape.If, v, depth + 1) ? shape.Then : shape.Else;
                if (branch is not null && !Matches(branch, v, depth + 1)) return false;
            }
            // Constant holds JSON text, such as "null", so the separate HasConstant flag is needed
            // to say whether a constant is set.
            if (shape.HasConstant && !EqualLiteral(v, shape.Constant!)) return false;
            if (shape.Enums is not null) { bool member = false; foreach (string encoded in shape.Enums) if (member = EqualLiteral(v, encoded)) break; if (!member) return false; }
            // The kind-specific checks below run according to the value's actual kind, whether or
            // not Type is set.
            if (shape.Type is not null && !TypeMatches(shape.Type, v)) return false;
            if (v.Kind == JsonKind060.String)
            {
                string s = v.AsString(); int points = 0;
                // Counts code points: a high surrogate skips the char after it, so "a😀" has Length
                // 3 but counts as 2 points. MaxUtf16 instead counts chars and MaxUtf8 counts
                // bytes.
                for (int i = 0; i < s.Length; i++) { if (char.IsHighSurrogate(s[i])) i++; points++; }
                if (shape.MinLength is not null && points < shape.MinLength) return false;
                if (shape.MaxLength is not null && points > shape.MaxLength) return false;
                if (shape.MaxUtf16 is not null && s.Length > shape.MaxUtf16) return false;
                if (shape.MaxUtf8 is not null && utf8.GetByteCount(s) > shape.MaxUtf8) return false;
                if (shape.NoControls) foreach (char c in s) if (char.IsControl(c)) return false;
                // IsMatch succeeds on a match anywhere in the string unless the pattern anchors
                // itself. A timeout after 100 ms throws RegexMatchTimeoutException, which is not
                // caught here.
                if (shape.Pattern is not null && !Regex.IsMatch(s, shape.Pattern, RegexOptions.CultureInvariant, TimeSpan.FromMilliseconds(100))) return false;
                if (shape.Domain is not null)
                {
                    // The domain checks report failure with ContractException060, which becomes
                    // false. A Domain name not listed in the switch adds no check.
                    try
                    {
                        switch (shape.Domain)
                        {
                            case "Uuid": ContractDomains060.Uuid(s); break;
                            case "Sha256": ContractDomains060.Sha256(s); break;
                            case "Utc7": ContractDomains060.Utc7(s); break;
                            // These domains apply to string values that carry decimal integers;
                            // the Positive variants raise the lower bound to 1.
                            case "Int64Decimal": v.AsInt64Decimal(long.MinValue, long.MaxValue); break;
                            case "PositiveInt64Decimal": v.AsInt64Decimal(1, long.MaxValue); break;
                            case "UInt64Decimal": v.AsUInt64Decimal(0, ulong.MaxValue); break;
                            case "PositiveUInt64Decimal": v.AsUInt64Decimal(1, ulong.MaxValue); break;
                        }
                    }
                    catch (ContractException060) { return false; }
                }
            }
            if (v.Kind == JsonKind060.Number)
            {
                // An overflowing lexeme such as 1e999 parses to infinity and is rejected. The
                // bounds are then compared as doubles.
                if (!double.TryParse(v.NumberLexeme, NumberStyles.Float, CultureInfo.InvariantCulture, out double n) || double.IsInfinity(n) || double.IsNaN(n)) return false;
                if (shape.Minimum is not null && n < shape.Minimum) return false;
                if (shape.Maximum is not null && n > shape.Maximum) return false;
                if (shape.ExclusiveMinimum is not null && n <= shape.ExclusiveMinimum) return false;
                if (shape.ExclusiveMaximum is not null && n >= shape.ExclusiveMaximum) return false;
                if (shape.Type == "integer")
                {
                    string lexeme = v.NumberLexeme;
                    // Integer status is decided from the text alone, so "1.0" and "1e2" are
                    // rejected even though their values are whole numbers.
                    if (lexeme.IndexOf('.') >= 0 || lexeme.IndexOf('e') >= 0 || lexeme.IndexOf('E') >= 0) return false;
                }
                else if (shape.Type == "number")
                {
                    // A value typed "number" must also pass AsSingle across the full float range,
                    // and its exception becomes false.
                    try { v.AsSingle(float.MinValue, float.MaxValue); }
                    catch (ContractException060){return false;}
                }
            }
            if (v.Kind == JsonKind060.Array)
            {
                var items = v.Items;
                if (shape.MinItems is not null && items.Count < shape.MinItems) return false;
                if (shape.MaxItems is not null && items.Count > shape.MaxItems) return false;
                if (shape.Items is not null) foreach (JsonValue060 item in items) if (!Matches(shape.Items, item, depth + 1)) return false;
                if (shape.Unique)
                {
                    var seen = new HashSet<string>(StringComparer.Ordinal);
                    // Each item is written in canonical form and hashed, so {"a":1,"b":2} and
                    // {"b":2,"a":1}, or 1 and 1.0, count as duplicates.
                    foreach (JsonValue060 item in items) using (OrderedJsonWriter060 comparable = new OrderedJsonWriter060(128 * 1024 * 1024)) { WriteComparable(item, comparable); if (!seen.Add(ExactHash060.Sha256(comparable.Finish()))) return false; }
                }
            }
            if (v.Kind == JsonKind060.Object)
            {
                var members = v.Members;
                // Required names are checked before any member is matched against its property
                // shape.
                if (shape.Required is not null) foreach (string property in shape.Required) if (!members.ContainsKey(property)) return false;
                foreach (var pair in members)
                {
                    // A member that has a property shape must match it. Other members fail only
                    // when the shape is Closed and are ignored otherwise.
                    if (shape.Properties is not null && shape.Properties.TryGetValue(pair.Key, out string? childKey)) { if (!Matches(childKey, pair.Value, depth + 1)) return false; }
                    else if (shape.Closed) return false;
                }
            }
            return true;
        }
        private static bool TypeMatches(string type, JsonValue060 v)
        {
            switch (type)
            {
                case "null": return v.Kind == JsonKind060.Null;
                case "object": return v.Kind == JsonKind060.Object;
                case "array": return v.Kind == JsonKind060.Array;
                case "string": return v.Kind == JsonKind060.String;
                case "boolean": return v.Kind == JsonKind060.Boolean;
                case "number":
                // Both names accept any number here; the integer text check is done in Matches.
                case "integer": return v.Kind == JsonKind060.Number;
                // An unknown type name never matches.
                default: return false;
            }
        }
        private static string ComparableNumber(string raw)
        {
            // Decimal parsing normalizes the text: "1.50" gives "1.5" and "1e2" gives "100".
            // Values outside decimal range fall back to round-trip double text.
            if (decimal.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal d)) return d.ToString("G29", CultureInfo.InvariantCulture);
            double n = double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
            // Both signs of zero map to "0" so that they compare equal.
            return n == 0d ? "0" : n.ToString("R", CultureInfo.InvariantCulture);
        }
        private static void WriteComparable(JsonValue060 value, OrderedJsonWriter060 writer)
        {
            if (value.Kind == JsonKind060.Object)
            {
                // Keys are sorted ordinally so that member order does not change the canonical
                // bytes.
                List<string> names = new List<string>(value.Members.Keys); names.Sort(StringComparer.Ordinal);
                writer.BeginObject(); bool first = true;
                foreach (string name in names) { if (!first) writer.Separator(); first = false; writer.Name(name); WriteComparable(value.Members[name], writer); }
                writer.EndObject();
                return;
            }
            if (value.Kind == JsonKind060.Array)
            {
                writer.BeginArray(); bool first = true;
                foreach (JsonValue060 item in value.Items) { if (!first) writer.Separator(); first = false; WriteComparable(item, writer); }
                writer.EndArray();
                return;
            }
            // The normalized lexeme makes 1, 1.0 and 1e0 produce identical bytes.
            if (value.Kind == JsonKind060.Number) { writer.NumberLexeme(ComparableNumber(value.NumberLexeme)); return; }
            writer.Value(value);
        }
        private static bool EqualLiteral(JsonValue060 v, string encoded)
        {
            // The literal is parsed again on every call, using fixed small limits.
            JsonValue060 literal = StrictJson060.Parse(utf8.GetBytes(encoded), new JsonLimits060(16384, 8, 256, 8192, 128, 128));
            if (literal.Kind != v.Kind) return false;
            switch (v.Kind)
            {
                case JsonKind060.Null: return true;
                case JsonKind060.Boolean: return v.AsBoolean() == literal.AsBoolean();
                // Strings are compared ordinally, with no culture or case folding.
                case JsonKind060.String: return v.AsString() == literal.AsString();
                // Numbers are compared by their normalized text, so a constant of 1 accepts 1.00.
                case JsonKind060.Number: return ComparableNumber(v.NumberLexeme) == ComparableNumber(literal.NumberLexeme);
                // Object and array literals are rejected outright, so const and enum entries must
                // be primitives.
                default: throw new InvalidOperationException("Frozen literal must be primitive");
            }
        }
    }
}
