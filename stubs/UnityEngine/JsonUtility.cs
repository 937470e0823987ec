// Stand-in for the Unity engine: JsonUtility, written from what the game's callers need. It keeps
// Unity's serialization rules: public and [SerializeField] fields of [Serializable] types (and of the
// top-level object), enums as numbers, no properties or dictionaries, [NonSerialized] skipped, a null
// string written as "", a null nested object written as a default object, arrays and List<T>, engine
// structs (Vector2, Color ...) as objects of their fields, ISerializationCallbackReceiver. Missing
// fields keep their defaults; malformed JSON throws ArgumentException.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        const int MaximumNesting = 10;
        static readonly ConcurrentDictionary<Type, (FieldInfo Field, string Name)[]> fieldCache = new ConcurrentDictionary<Type, (FieldInfo, string)[]>();

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var writer = new Writer(prettyPrint);
            writer.Object(obj, obj.GetType(), 0);
            return writer.ToString();
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrEmpty(json)) return null;
            using (var document = Parse(json))
            {
                // A MonoBehaviour or ScriptableObject type is created here like any other. Unity's
                // FromJson throws ArgumentException for such types and leaves them to
                // FromJsonOverwrite.
                object target = Create(type);
                Fill(target, type, document.RootElement);
                return target;
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            using (var document = Parse(json)) Fill(objectToOverwrite, objectToOverwrite.GetType(), document.RootElement);
        }

        static JsonDocument Parse(string json)
        {
            JsonDocument document;
            try { document = JsonDocument.Parse(json, new JsonDocumentOptions { MaxDepth = 512 }); }
            catch (Exception exception) when (exception is JsonException || exception is ArgumentException || exception is DecoderFallbackException || exception is EncoderFallbackException)
            { throw new ArgumentException("JSON parse error: " + exception.Message, nameof(json), exception); }
            if (document.RootElement.ValueKind != JsonValueKind.Object) { document.Dispose(); throw new ArgumentException("JSON must represent an object type.", nameof(json)); }
            return document;
        }

        static object Create(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // Fields from the base class down, each class in declaration order. An engine struct keeps
        // all its fields, its private "m_Width" written as "width".
        static (FieldInfo Field, string Name)[] Fields(Type type) => fieldCache.GetOrAdd(type, t =>
        {
            bool engine = t.IsValueType && t.Namespace == "UnityEngine";
            var chain = new List<Type>();
            // The engine's own object classes (MonoBehaviour and its bases) add no fields.
            for (var current = t; current != null && current != typeof(object) && current != typeof(ValueType); current = current.BaseType)
                if (!(current.Namespace == "UnityEngine" && EngineObject(current))) chain.Insert(0, current);
            var result = new List<(FieldInfo, string)>();
            foreach (var declaring in chain)
                foreach (var field in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && !field.IsLiteral && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || engine || Marked(field)) && Supported(field.FieldType, true))
                        result.Add((field, engine && !field.IsPublic && field.Name.StartsWith("m_", StringComparison.Ordinal) && field.Name.Length > 2 ? char.ToLowerInvariant(field.Name[2]) + field.Name.Substring(3) : field.Name));
            return result.ToArray();
        });

        static bool Marked(FieldInfo field)
        {
            foreach (var attribute in field.GetCustomAttributes(false)) if (attribute.GetType().FullName == "UnityEngine.SerializeField") return true;
            return false;
        }

        static Type Element(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        static bool Leaf(Type type) => type == typeof(string) || type.IsEnum || (type.IsPrimitive && type != typeof(IntPtr) && type != typeof(UIntPtr));

        static bool EngineObject(Type type)
        {
            for (var current = type; current != null; current = current.BaseType) if (current.FullName == "UnityEngine.Object") return true;
            return false;
        }

        static bool Supported(Type type, bool collectionAllowed)
        {
            if (Leaf(type)) return true;
            var element = Element(type);
            if (element != null) return collectionAllowed && Supported(element, false);
            if (type.IsArray || type.IsPointer || type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type) || EngineObject(type)) return false;
            if (typeof(IEnumerable).IsAssignableFrom(type) || Nullable.GetUnderlyingType(type) != null) return false;
            if (type.IsValueType && type.Namespace == "UnityEngine") return true;
            var space = type.Namespace ?? "";
            return type.IsDefined(typeof(SerializableAttribute), false) && space != "System" && !space.StartsWith("System.", StringComparison.Ordinal);
        }

        static void Fill(object target, Type type, JsonElement json)
        {
            foreach (var (field, name) in Fields(type))
                if (json.TryGetProperty(name, out var value)) field.SetValue(target, Read(value, field.FieldType, field.GetValue(target)));
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        // A value of the wrong JSON kind leaves the field as it was.
        static object Read(JsonElement json, Type type, object existing)
        {
            var kind = json.ValueKind;
            if (type == typeof(string)) return kind == JsonValueKind.String ? json.GetString() : kind == JsonValueKind.Null ? null : existing;
            if (type == typeof(bool)) return kind == JsonValueKind.True ? true : kind == JsonValueKind.False ? false : existing;
            if (type.IsEnum || type.IsPrimitive)
            {
                if (kind != JsonValueKind.Number) return existing;
                string raw = json.GetRawText();
                var numeric = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                object value;
                if (numeric == typeof(float)) value = float.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
                else if (numeric == typeof(double)) value = double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
                else
                {
                    // Integers are read exactly; a fraction is cut off, and a number out of the
                    // field's range leaves it as it was.
                    try
                    {
                        decimal whole = decimal.Truncate(decimal.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture));
                        value = numeric == typeof(char) ? (char)(ushort)whole : Convert.ChangeType(whole, numeric, CultureInfo.InvariantCulture);
                    }
                    catch (OverflowException) { return existing; }
                }
                return type.IsEnum ? Enum.ToObject(type, value) : value;
            }
            var element = Element(type);
            if (element != null)
            {
                if (kind == JsonValueKind.Null) return null;
                if (kind != JsonValueKind.Array) return existing;
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in json.EnumerateArray()) list.Add(Read(item, element, element.IsValueType ? Activator.CreateInstance(element) : null));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (kind == JsonValueKind.Null) return type.IsValueType ? existing : null;
            if (kind != JsonValueKind.Object) return existing;
            object target = existing ?? Create(type);
            Fill(target, type, json);
            return target;
        }

        sealed class Writer
        {
            readonly StringBuilder output = new StringBuilder();
            readonly bool pretty;
            int indent;
            public Writer(bool pretty) { this.pretty = pretty; }
            public override string ToString() => output.ToString();

            void Line() { if (pretty) output.Append('\n').Append(' ', indent * 4); }

            public void Object(object value, Type type, int depth)
            {
                value ??= Create(type);
                (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                output.Append('{');
                indent++;
                bool first = true;
                foreach (var (field, name) in Fields(type))
                {
                    // Nested objects deeper than Unity's limit of ten levels are left out.
                    if (depth >= MaximumNesting && !Leaf(Element(field.FieldType) ?? field.FieldType)) continue;
                    if (!first) output.Append(',');
                    first = false;
                    Line();
                    Text(name);
                    output.Append(pretty ? ": " : ":");
                    Value(field.GetValue(value), field.FieldType, depth + 1);
                }
                indent--;
                if (!first) Line();
                output.Append('}');
            }

            void Value(object value, Type type, int depth)
            {
                if (type == typeof(string)) Text((string)value ?? "");
                else if (type == typeof(bool)) output.Append((bool)value ? "true" : "false");
                else if (type == typeof(float)) Real(((float)value).ToString("R", CultureInfo.InvariantCulture));
                else if (type == typeof(double)) Real(((double)value).ToString("R", CultureInfo.InvariantCulture));
                else if (type == typeof(char)) output.Append((int)(char)value);
                else if (type.IsEnum) output.Append(Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                else if (type.IsPrimitive) output.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                else if (Element(type) is Type element)
                {
                    output.Append('[');
                    var items = (IList)value;
                    if (items != null && items.Count > 0)
                    {
                        indent++;
                        for (int i = 0; i < items.Count; i++) { if (i > 0) output.Append(','); Line(); Value(items[i], element, depth); }
                        indent--;
                        Line();
                    }
                    output.Append(']');
                }
                else Object(value, type, depth);
            }

            // Whole numbers keep a ".0" so a real field reads as one, as Unity writes them.
            void Real(string text)
            {
                output.Append(text);
                if (text.IndexOfAny(new[] { '.', 'E', 'e', 'N', 'I' }) < 0) output.Append(".0");
            }

            void Text(string text)
            {
                output.Append('"');
                foreach (char c in text)
                    switch (c)
                    {
                        case '"': output.Append("\\\""); break;
                        case '\\': output.Append("\\\\"); break;
                        case '\n': output.Append("\\n"); break;
                        case '\r': output.Append("\\r"); break;
                        case '\t': output.Append("\\t"); break;
                        case '\b': output.Append("\\b"); break;
                        case '\f': output.Append("\\f"); break;
                        default: if (c < ' ') output.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture)); else output.Append(c); break;
                    }
                output.Append('"');
            }
        }
    }
}
