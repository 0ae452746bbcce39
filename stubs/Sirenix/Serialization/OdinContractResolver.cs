// Stand-in for Odin's Unity serialisation policy (Odin Serializer), handed on to Newtonsoft.Json: public fields and
// [SerializeField]/[OdinSerialize] private fields, [OdinSerialize] properties (public ones for a type without
// such members), type names on polymorphic members.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Sirenix.Serialization
{
    internal sealed class OdinContractResolver : DefaultContractResolver
    {
        public static readonly OdinContractResolver Instance = new OdinContractResolver();

        public static JsonSerializer CreateSerializer()
        {
            return JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = Instance,
                TypeNameHandling = TypeNameHandling.Auto,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                FloatFormatHandling = FloatFormatHandling.Symbol
            });
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            List<Type> chain = new List<Type>();
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type t in chain)
            {
                if (!t.IsValueType && (t.Namespace == "UnityEngine" || t.Namespace == "Sirenix.OdinInspector"))
                {
                    continue;
                }
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (IsSerialized(field))
                    {
                        members.Add(field);
                    }
                }
                foreach (PropertyInfo property in t.GetProperties(flags))
                {
                    if (property.IsDefined(typeof(OdinSerializeAttribute), true) && property.GetIndexParameters().Length == 0)
                    {
                        members.Add(property);
                    }
                }
            }
            // Odin's Unity policy does not serialise public properties that lack [OdinSerialize].
            // Here a type that is not a UnityEngine.Object and has no serialised fields or
            // [OdinSerialize] properties falls back to its public read/write properties.
            if (members.Count == 0 && !typeof(UnityEngine.Object).IsAssignableFrom(objectType))
            {
                // A type that keeps its data in public properties only (e.g. DORBEDEX's Polygon.Points).
                foreach (PropertyInfo property in objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                    {
                        members.Add(property);
                    }
                }
            }
            return members;
        }

        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsDefined(typeof(OdinSerializeAttribute), false))
            {
                return true;
            }
            if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsDefined(typeof(CompilerGeneratedAttribute), false))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(UnityEngine.SerializeField), false);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }
    }
}
