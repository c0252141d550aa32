// Part of the stand-in for the Unity engine: JsonUtility, handing on to Newtonsoft.Json with Unity's field rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return obj == null ? "" : JsonConvert.SerializeObject(obj, s_settings); }

        /// <summary>
        /// Newtonsoft also reads a top-level array or plain value here, where Unity's JsonUtility
        /// requires a JSON object.
        /// </summary>
        public static T FromJson<T>(string json) { return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, s_settings); }

        /// <summary>As Unity: public or [SerializeField] instance fields of a type Unity serializes; no properties.</summary>
        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    members.InsertRange(0, t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly && Supported(f.FieldType)));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            static bool Supported(Type t)
            {
                if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                return t.IsSerializable && !t.IsGenericType && t.Namespace != "System";
            }
        }
    }
}
