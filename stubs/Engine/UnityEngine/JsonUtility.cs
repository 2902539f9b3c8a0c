// Stand-in for the engine (UnityEngine): JsonUtility over System.Text.Json, field-based like the engine (public and [SerializeField] fields, no properties, enums as numbers).
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            for (Type t = info.Type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
            // Like the engine, a class without a parameterless constructor is still created.
            if (info.CreateObject == null && !info.Type.IsValueType && !info.Type.IsAbstract)
                info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
        }

        /// <summary>
        /// T may be any type System.Text.Json can read, a number or an array included; the engine
        /// accepts only plain classes and structs at the top level.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
    }
}
