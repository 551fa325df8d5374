// Stand-in for UnityEngine.JsonUtility: reflection over serialized fields (public or [SerializeField], not
// [NonSerialized]), nested [Serializable] classes/structs, arrays and List<T>, enums as ints; the top level must
// be an object. Not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only FromJson is offered here; unlike Unity's JsonUtility, this stub has no ToJson or
    /// FromJsonOverwrite.
    /// </summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            // Unity also refuses abstract types with this ArgumentException; here only
            // UnityEngine.Object types are refused, and an abstract type instead fails when
            // NewInstance tries to create it.
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            using var doc = Parse(json);
            object obj = NewInstance(type);
            Populate(obj, type, doc.RootElement, 0);
            return obj;
        }

        static JsonDocument Parse(string json)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (doc.RootElement.ValueKind != JsonValueKind.Object) { doc.Dispose(); throw new ArgumentException("JSON must represent an object type."); }
            return doc;
        }

        // ---- which fields and types are serialized ----

        static List<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (var c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
            {
                if (c.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(c)) break;
                chain.Insert(0, c);
            }
            var list = new List<FieldInfo>();
            foreach (var c in chain)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.Name.Contains('<')) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (Serializable(f.FieldType, true)) list.Add(f);
                }
            return list;
        }

        static bool IsPrimitive(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);
        static bool IsList(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool IsComposite(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            if ((t.Attributes & TypeAttributes.Serializable) == 0) return false;
            return t.Namespace == null || !t.Namespace.StartsWith("System");
        }

        static bool Serializable(Type t, bool allowList)
        {
            if (IsPrimitive(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (IsList(t)) return allowList && (!t.IsArray || t.GetArrayRank() == 1) && Serializable(ElementType(t), false);
            return IsComposite(t);
        }

        static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- writing ----

        static void NewLine(StringBuilder sb, bool pretty, int level)
        {
            if (!pretty) return;
            sb.Append('\n').Append(' ', level * 4);
        }

        static void WriteObject(StringBuilder sb, object obj, Type t, bool pretty, int depth)
        {
            var fields = depth > MaxDepth ? new List<FieldInfo>() : Fields(t);
            if (fields.Count == 0) { sb.Append("{}"); return; }
            sb.Append('{');
            for (int i = 0; i < fields.Count; i++)
            {
                if (i > 0) sb.Append(',');
                NewLine(sb, pretty, depth + 1);
                WriteString(sb, fields[i].Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, obj == null ? null : fields[i].GetValue(obj), fields[i].FieldType, pretty, depth + 1);
            }
            NewLine(sb, pretty, depth);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int depth)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v, Inv).ToString(Inv)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", Inv)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", Inv)); return; }
            if (t == typeof(char)) { sb.Append(((int)(char)v).ToString(Inv)); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, Inv)); return; }
            if (IsList(t))
            {
                var et = ElementType(t);
                var items = v as IList;
                if (items == null || items.Count == 0) { sb.Append("[]"); return; }
                sb.Append('[');
                for (int i = 0; i < items.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    NewLine(sb, pretty, depth + 1);
                    WriteValue(sb, items[i], et, pretty, depth + 1);
                }
                NewLine(sb, pretty, depth);
                sb.Append(']');
                return;
            }
            WriteObject(sb, v, t, pretty, depth);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading ----

        static void Populate(object obj, Type t, JsonElement e, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object || depth > MaxDepth) return;
            foreach (var f in Fields(t))
            {
                if (!e.TryGetProperty(f.Name, out var p)) continue;
                if (TryRead(f.FieldType, p, f.GetValue(obj), depth + 1, out var v)) f.SetValue(obj, v);
            }
        }

        static bool TryRead(Type t, JsonElement e, object existing, int depth, out object value)
        {
            value = null;
            if (t == typeof(string))
            {
                if (e.ValueKind == JsonValueKind.String) value = e.GetString();
                else if (e.ValueKind == JsonValueKind.Null) value = "";
                else if (e.ValueKind == JsonValueKind.Number || e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) value = e.GetRawText();
                else return false;
                return true;
            }
            if (t == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) { value = e.GetBoolean(); return true; }
                if (e.ValueKind == JsonValueKind.Number) { value = e.GetDouble() != 0; return true; }
                return false;
            }
            if (t.IsPrimitive || t.IsEnum)
            {
                double d;
                if (e.ValueKind == JsonValueKind.Number) d = e.GetDouble();
                else if (e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, Inv, out d)) { }
                else return false;
                if (t.IsEnum) { value = Enum.ToObject(t, e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out var l) ? l : (long)d); return true; }
                if (t == typeof(float)) value = (float)d;
                else if (t == typeof(double)) value = d;
                else if (t == typeof(char)) value = (char)(int)d;
                else if (t == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out var l2)) value = l2;
                else if (t == typeof(ulong) && e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out var u2)) value = u2;
                else value = Convert.ChangeType(Math.Truncate(d), t, Inv);
                return true;
            }
            if (IsList(t))
            {
                var et = ElementType(t);
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (var item in e.EnumerateArray())
                        items.Add(TryRead(et, item, null, depth + 1, out var iv) ? iv : Default(et));
                else if (e.ValueKind != JsonValueKind.Null) return false;
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    value = arr;
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var item in items) list.Add(item);
                    value = list;
                }
                return true;
            }
            if (e.ValueKind != JsonValueKind.Object) return false;
            var target = existing ?? NewInstance(t);
            Populate(target, t, e, depth);
            value = target;
            return true;
        }

        static object Default(Type t) => t == typeof(string) ? "" : t.IsValueType ? Activator.CreateInstance(t) : IsList(t) ? null : NewInstance(t);
    }
}
