/*
 * Builds, on first use, the cached map of frozen save shapes that other code reads through Nodes.
 * The first read of Nodes copies an embedded JSON resource into memory and parses it strictly. It
 * then converts each top-level member into a SaveShape060 through Shape and its small typed
 * readers. Later reads return that same dictionary. A member missing from an entry leaves the
 * matching field null or false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// The registry of frozen save shapes, keyed as the generated views name them ("doc0#/$defs/...").
    /// The table ships as the embedded resource FrozenSaveShapes060.json: one object per key whose
    /// members carry the SaveShape060 field names; shared primitive shapes use keys starting with "#".
    /// </summary>
    internal static class FrozenSaveShapes060
    {
        /// <summary>
        /// Null until the first read of Nodes; after that it holds the one dictionary that every
        /// caller shares.
        /// </summary>
        static Dictionary<string, SaveShape060> nodes;

        public static Dictionary<string, SaveShape060> Nodes { get { return nodes ?? (nodes = Load()); } }

        static Dictionary<string, SaveShape060> Load()
        {
            byte[] bytes;
            // GetManifestResourceStream returns null rather than throwing when no resource has
            // this exact name, and the next line turns that into an exception.
            using (Stream stream = typeof(FrozenSaveShapes060).Assembly.GetManifestResourceStream("FrozenSaveShapes060.json"))
            {
                if (stream == null) throw new InvalidOperationException("FrozenSaveShapes060.json is not embedded");
                // The strict parser takes a byte array, so the whole resource is copied out before
                // the stream is closed.
                using (MemoryStream copy = new MemoryStream()) { stream.CopyTo(copy); bytes = copy.ToArray(); }
            }
            JsonValue060 table = StrictJson060.Parse(bytes, new JsonLimits060(bytes.Length, 8, 1000000, 65536, 4096, 100000));
            Dictionary<string, SaveShape060> result = new Dictionary<string, SaveShape060>(StringComparer.Ordinal);
            // Keys compare ordinally, so case matters, and Add throws if the table yields the same
            // key twice instead of keeping either entry.
            foreach (KeyValuePair<string, JsonValue060> entry in table.Members) result.Add(entry.Key, Shape(entry.Value.Members));
            return result;
        }

        static SaveShape060 Shape(IReadOnlyDictionary<string, JsonValue060> m)
        {
            SaveShape060 shape = new SaveShape060();
            shape.Reference = Text(m, "Reference"); shape.Type = Text(m, "Type"); shape.Pattern = Text(m, "Pattern"); shape.Domain = Text(m, "Domain");
            shape.Items = Text(m, "Items"); shape.If = Text(m, "If"); shape.Then = Text(m, "Then"); shape.Else = Text(m, "Else"); shape.Not = Text(m, "Not");
            // Presence is recorded apart from the text, so a shape that gives a constant can be
            // told from one without it, whatever Text returns for it.
            shape.HasConstant = m.ContainsKey("Constant"); shape.Constant = Text(m, "Constant");
            shape.Required = Texts(m, "Required"); shape.Enums = Texts(m, "Enums"); shape.All = Texts(m, "All"); shape.Any = Texts(m, "Any"); shape.One = Texts(m, "One");
            shape.Closed = Flag(m, "Closed"); shape.Unique = Flag(m, "Unique"); shape.NoControls = Flag(m, "NoControls");
            shape.MinLength = Whole(m, "MinLength"); shape.MaxLength = Whole(m, "MaxLength"); shape.MinItems = Whole(m, "MinItems"); shape.MaxItems = Whole(m, "MaxItems");
            shape.MaxUtf16 = Whole(m, "MaxUtf16"); shape.MaxUtf8 = Whole(m, "MaxUtf8");
            shape.Minimum = Real(m, "Minimum"); shape.Maximum = Real(m, "Maximum"); shape.ExclusiveMinimum = Real(m, "ExclusiveMinimum"); shape.ExclusiveMaximum = Real(m, "ExclusiveMaximum");
            JsonValue060 properties;
            // Properties stays null when the member is absent; when present, each property name
            // maps to the string stored for it.
            if (m.TryGetValue("Properties", out properties))
            {
                shape.Properties = new Dictionary<string, string>(StringComparer.Ordinal);
                foreach (KeyValuePair<string, JsonValue060> property in properties.Members) shape.Properties.Add(property.Key, property.Value.AsString());
            }
            return shape;
        }

        /// <summary>
        /// Each reader returns null, or false for Flag, when the member is absent, so a missing
        /// rule never reads as a zero or empty one.
        /// </summary>
        static string Text(IReadOnlyDictionary<string, JsonValue060> m, string name) { JsonValue060 v; return m.TryGetValue(name, out v) ? v.AsString() : null; }
        static bool Flag(IReadOnlyDictionary<string, JsonValue060> m, string name) { JsonValue060 v; return m.TryGetValue(name, out v) && v.AsBoolean(); }
        static int? Whole(IReadOnlyDictionary<string, JsonValue060> m, string name) { JsonValue060 v; return m.TryGetValue(name, out v) ? v.AsInt32() : null; }
        /// <summary>
        /// The number is parsed from its source lexeme with the invariant culture, so a value such
        /// as 0.5 reads the same under every system locale.
        /// </summary>
        static double? Real(IReadOnlyDictionary<string, JsonValue060> m, string name) { JsonValue060 v; return m.TryGetValue(name, out v) ? double.Parse(v.NumberLexeme, NumberStyles.Float, CultureInfo.InvariantCulture) : null; }

        /// <summary>
        /// Returns null when the member is absent but an empty array for an empty list, so the two
        /// cases stay distinct.
        /// </summary>
        static string[] Texts(IReadOnlyDictionary<string, JsonValue060> m, string name)
        {
            JsonValue060 v;
            if (!m.TryGetValue(name, out v)) return null;
            string[] result = new string[v.Items.Count];
            for (int i = 0; i < result.Length; i++) result[i] = v.Items[i].AsString();
            return result;
        }
    }
}
