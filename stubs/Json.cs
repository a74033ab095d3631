// Stand-in for Unity's JsonUtility: not the real Unity. Reads and writes public fields (and
// [SerializeField] private ones) by reflection; a Sprite, Material or other asset given as a
// plain string becomes a blank object of that type with that name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly HashSet<Type> stops = new HashSet<Type>
        {
            typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject)
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj, true).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            // This stub builds a new instance of any type here, ScriptableObjects and other
            // UnityEngine.Object types included. Unity's JsonUtility.FromJson throws for types
            // derived from MonoBehaviour or ScriptableObject and leaves those to
            // FromJsonOverwrite.
            object target = New(type);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                Populate(doc.RootElement, objectToOverwrite);
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && !stops.Contains(t); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
                }
            }
        }

        static object New(Type type) => typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);

        static void Populate(JsonElement json, object target)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (json.TryGetProperty(f.Name, out var value)) f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
            }
        }

        static object Read(JsonElement e, Type t, object current)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? current : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive)
            {
                double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
                return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var itemType = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                {
                    foreach (var item in e.EnumerateArray()) items.Add(Read(item, itemType, null));
                }
                if (t.IsArray)
                {
                    var array = Array.CreateInstance(itemType, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t) && e.ValueKind == JsonValueKind.String)
            {
                if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t.IsAbstract) return null;
                var asset = (Object)New(t);
                asset.name = e.GetString();
                return asset;
            }
            if (e.ValueKind == JsonValueKind.Object && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
            {
                object target = current ?? New(t);
                Populate(e, target);
                return target;
            }
            return current;
        }

        static JsonNode Write(object v, bool root)
        {
            switch (v)
            {
                case null:
                    return null;
                case string s:
                    return JsonValue.Create(s);
                case bool b:
                    return JsonValue.Create(b);
                case Enum en:
                    return JsonValue.Create(Convert.ToInt64(en));
                case int i:
                    return JsonValue.Create(i);
                case float f:
                    return JsonValue.Create(f);
                case double d:
                    return JsonValue.Create(d);
                case IList list:
                    var array = new JsonArray();
                    foreach (var item in list) array.Add(Write(item, false));
                    return array;
            }
            if (v.GetType().IsPrimitive) return JsonValue.Create(Convert.ToDouble(v, CultureInfo.InvariantCulture));
            // Asset references are written by name.
            if (v is Object asset && !root) return JsonValue.Create(asset.name);
            var obj = new JsonObject();
            foreach (var f in Fields(v.GetType())) obj[f.Name] = Write(f.GetValue(v), false);
            return obj;
        }
    }
}
