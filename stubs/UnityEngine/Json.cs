// Stand-in for the Unity engine: JsonUtility's rules (public and [SerializeField] fields of serializable types; enums as numbers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Json
    {
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(Object) && x != typeof(ScriptableObject) && x != typeof(MonoBehaviour); x = x.BaseType) chain.Insert(0, x);
            foreach (var x in chain)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    yield return f;
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsGenericType) return false;
            return t.IsSerializable || t.IsValueType && t.Namespace == "UnityEngine";
        }

        public static string Write(object obj, bool pretty)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteValue(sb, obj, obj.GetType(), pretty, 0);
            return sb.ToString();
        }

        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int indent)
        {
            if (v == null)
            {
                // A null field of a custom class type is written as {} here. Unity's serializer
                // does not keep null for such classes; it writes the fields of a default instance
                // instead.
                if (t == typeof(string)) sb.Append("\"\"");
                else if (t.IsArray || typeof(IList).IsAssignableFrom(t)) sb.Append("[]");
                else sb.Append("{}");
                return;
            }
            if (t == typeof(string)) { sb.Append(JsonSerializer.Serialize((string)v)); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (v is IList list)
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    WriteValue(sb, list[i], et, pretty, indent + 1);
                }
                sb.Append(']');
                return;
            }
            sb.Append('{');
            bool first = true;
            foreach (var f in Fields(t))
            {
                if (!first) sb.Append(',');
                first = false;
                if (pretty) sb.Append('\n').Append(' ', (indent + 1) * 4);
                sb.Append('"').Append(f.Name).Append("\":");
                WriteValue(sb, f.GetValue(v), f.FieldType, pretty, indent + 1);
            }
            if (pretty && !first) sb.Append('\n').Append(' ', indent * 4);
            sb.Append('}');
        }

        public static object Read(string json, Type type)
        {
            using var doc = JsonDocument.Parse(json);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            return ReadValue(doc.RootElement, type, null);
        }

        public static void Fill(string json, object target)
        {
            using var doc = JsonDocument.Parse(json);
            FillObject(doc.RootElement, target);
        }

        static void FillObject(JsonElement e, object target)
        {
            foreach (var f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var p))
                    f.SetValue(target, ReadValue(p, f.FieldType, f.GetValue(target)));
        }

        static object ReadValue(JsonElement e, Type t, object existing)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.Number ? e.GetInt64() : 0);
            if (t.IsPrimitive)
                return e.ValueKind == JsonValueKind.Number ? Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture) : Activator.CreateInstance(t);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => ReadValue(x, et, null)).ToList() : new List<object>();
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var i in items) l.Add(i);
                return l;
            }
            if (e.ValueKind != JsonValueKind.Object) return existing;
            var obj = existing ?? Activator.CreateInstance(t);
            FillObject(e, obj);
            return obj;
        }
    }
}
