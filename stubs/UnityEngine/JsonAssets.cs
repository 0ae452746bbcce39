// Stand-in for Unity's asset loading (Unity engine): ScriptableObjects, prefabs and scenes read from JSON under PlayerHost.ResourcesRoot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class JsonAssets
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static JsonSerializer s_serializer;
        static GameObject s_contextRoot;
        static List<GameObject> s_contextRoots;

        internal static JsonSerializer Serializer => s_serializer ??= JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            SerializationBinder = new ShortNameBinder(),
            TypeNameHandling = TypeNameHandling.Auto,
            MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            Converters = { new UnityObjectConverter(), new UnityValueConverter(), new AssetKeyDictionaryConverter() },
            Error = (sender, e) =>
            {
                Debug.LogError("JSON: " + e.ErrorContext.Error.Message);
                e.ErrorContext.Handled = true;
            }
        });

        internal static void Reset() => s_cache.Clear();

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (s_types.TryGetValue(name, out Type found))
            {
                return found;
            }
            try
            {
                Assembly.Load("Snowtopia");
            }
            catch (Exception)
            {
            }
            Type best = Type.GetType(name);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (best != null)
                {
                    break;
                }
                best = a.GetType(name);
            }
            if (best == null)
            {
                // A short name: the game's type, else the stand-ins' (never a type of the host, e.g. a test runner's)
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.IsDynamic || (a != typeof(Object).Assembly && a.GetName().Name != "Snowtopia"))
                    {
                        continue;
                    }
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, t => t != null);
                    }
                    foreach (Type t in types)
                    {
                        if (t.Name == name && (best == null || Rank(t) < Rank(best)))
                        {
                            best = t;
                        }
                    }
                }
            }
            if (best != null)
            {
                s_types[name] = best;
            }
            return best;
        }

        // A short name is the game's type first, then a stand-in's, then any other assembly's.
        static int Rank(Type t) => t.Assembly.GetName().Name == "Snowtopia" ? 0 : t.Assembly == typeof(Object).Assembly ? 1 : 2;

        static string Normalise(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            // A trailing .json is dropped, so a path that names the extension still loads here;
            // Unity's Resources.Load finds nothing for such a path.
            return path.EndsWith(".json") ? path.Substring(0, path.Length - 5) : path;
        }

        internal static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract && !typeof(ScriptableObject).IsAssignableFrom(type)
                && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject);
        }

        internal static Object Load(string path, Type type)
        {
            path = Normalise(path);
            if (type == typeof(TextAsset))
            {
                string key = path + "|text";
                if (!s_cache.TryGetValue(key, out Object text))
                {
                    string file = FindFile(path);
                    text = file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                    s_cache[key] = text;
                }
                return text;
            }
            if (!s_cache.TryGetValue(path, out Object obj) || obj == null)
            {
                string file = Path.Combine(PlayerHost.ResourcesRoot, path + ".json");
                obj = File.Exists(file) ? LoadFile(path, file) : null;
                if (obj != null)
                {
                    s_cache[path] = obj;
                }
            }
            Object result = Adapt(obj, type);
            // For a missing file of an art type, such as a texture, mesh or material, this stub
            // builds an empty instance named after the path and caches it per path and type.
            // Unity's Resources.Load gives null for an asset that is not there.
            if (result == null && IsArt(type))
            {
                string key = path + "|" + type.FullName;
                if (!s_cache.TryGetValue(key, out result))
                {
                    result = (Object)Activator.CreateInstance(type, true);
                    result.name = Path.GetFileName(path);
                    s_cache[key] = result;
                }
            }
            return result;
        }

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(PlayerHost.ResourcesRoot, path));
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                return f;
            }
            return null;
        }

        static Object Adapt(Object obj, Type type)
        {
            if (obj == null || type.IsInstanceOfType(obj))
            {
                return obj;
            }
            if (obj is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        static Object LoadFile(string path, string file)
        {
            JObject j;
            try
            {
                j = JObject.Parse(File.ReadAllText(file));
            }
            catch (JsonException e)
            {
                Debug.LogError("Can't read " + file + ": " + e.Message);
                return null;
            }
            if (j["$type"] == null || j["components"] != null || j["children"] != null)
            {
                GameObject prefab = BuildTree(j, true, null);
                s_cache[path] = prefab;
                return prefab;
            }
            Type type = FindType((string)j["$type"]);
            if (type == null)
            {
                Debug.LogError("Unknown type " + j["$type"] + " in " + file);
                return null;
            }
            Object asset = (Object)Cloner.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            s_cache[path] = asset;
            Populate(asset, j);
            if (asset is ScriptableObject so)
            {
                ScriptableObject.Initialise(so);
            }
            return asset;
        }

        internal static void Populate(object target, JObject j)
        {
            JObject copy = (JObject)j.DeepClone();
            copy.Remove("$type");
            using JsonReader reader = copy.CreateReader();
            Serializer.Populate(reader, target);
        }

        internal static GameObject BuildTree(JObject j, bool asset, SceneData scene)
        {
            GameObject savedRoot = s_contextRoot;
            List<GameObject> savedRoots = s_contextRoots;
            List<(Component, JObject)> fields = new List<(Component, JObject)>();
            Engine.s_suspend++;
            try
            {
                GameObject root = CreateObject(j, null, asset, scene, fields);
                s_contextRoot = root;
                s_contextRoots = null;
                foreach (var (c, data) in fields)
                {
                    Populate(c, data);
                }
                return root;
            }
            finally
            {
                Engine.s_suspend--;
                s_contextRoot = savedRoot;
                s_contextRoots = savedRoots;
            }
        }

        internal static void LoadScene(SceneData scene)
        {
            string file = Path.Combine(PlayerHost.ResourcesRoot, "Scenes", scene.Name + ".json");
            if (!File.Exists(file))
            {
                return;
            }
            JObject j = JObject.Parse(File.ReadAllText(file));
            GameObject savedRoot = s_contextRoot;
            List<GameObject> savedRoots = s_contextRoots;
            List<(Component, JObject)> fields = new List<(Component, JObject)>();
            List<GameObject> roots = new List<GameObject>();
            Engine.s_suspend++;
            try
            {
                foreach (JToken o in (JArray)j["objects"] ?? new JArray())
                {
                    roots.Add(CreateObject((JObject)o, null, false, scene, fields));
                }
                s_contextRoot = null;
                s_contextRoots = roots;
                foreach (var (c, data) in fields)
                {
                    Populate(c, data);
                }
            }
            finally
            {
                Engine.s_suspend--;
                s_contextRoot = savedRoot;
                s_contextRoots = savedRoots;
            }
            foreach (GameObject root in roots)
            {
                Engine.SyncTree(root);
            }
        }

        static bool IsUiType(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                string ns = t.Namespace ?? "";
                if (t == typeof(Canvas) || ns.StartsWith("UnityEngine.UI") || ns.StartsWith("UnityEngine.EventSystems") || ns == "TMPro")
                {
                    return true;
                }
            }
            return false;
        }

        static GameObject CreateObject(JObject j, Transform parent, bool asset, SceneData scene, List<(Component, JObject)> fields)
        {
            GameObject go;
            JArray comps = (JArray)j["components"] ?? new JArray();
            if (j["prefab"] != null)
            {
                GameObject prefab = (GameObject)Load((string)j["prefab"], typeof(GameObject));
                go = Cloner.CloneTree(prefab, asset);
                if (j["name"] == null)
                {
                    go.name = prefab.name;
                }
            }
            else
            {
                bool rect = j["rect"] != null || parent is RectTransform;
                foreach (JToken c in comps)
                {
                    rect |= IsUiType(FindType((string)c["$type"]));
                }
                go = new GameObject((string)j["name"] ?? "GameObject", rect, null, asset);
            }
            if (!asset)
            {
                go.MoveToScene(scene ?? SceneManager.ActiveSceneData);
            }
            if (parent != null)
            {
                go.m_transform.SetParent(parent, false);
            }
            if (j["name"] != null)
            {
                go.name = (string)j["name"];
            }
            if (j["active"] != null)
            {
                go.m_activeSelf = (bool)j["active"];
            }
            if (j["tag"] != null)
            {
                go.tag = (string)j["tag"];
            }
            JToken layer = j["layer"];
            if (layer != null)
            {
                go.layer = layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
            }
            Transform t = go.m_transform;
            if (j["position"] != null)
            {
                t.m_localPosition = j["position"].ToObject<Vector3>(Serializer);
            }
            if (j["rotation"] != null)
            {
                t.m_localRotation = Quaternion.Euler(j["rotation"].ToObject<Vector3>(Serializer));
            }
            if (j["scale"] != null)
            {
                t.m_localScale = j["scale"].ToObject<Vector3>(Serializer);
            }
            if (j["rect"] is JObject rectData && t is RectTransform rt)
            {
                Populate(rt, rectData);
            }
            foreach (JToken c in comps)
            {
                Type type = FindType((string)c["$type"]);
                if (type == null)
                {
                    Debug.LogError("Unknown component type " + c["$type"] + " on " + go.name);
                    continue;
                }
                Component comp = j["prefab"] != null ? go.GetComponent(type) : null;
                comp ??= go.AddComponent(type);
                fields.Add((comp, (JObject)c));
            }
            foreach (JToken child in (JArray)j["children"] ?? new JArray())
            {
                CreateObject((JObject)child, t, asset, scene, fields);
            }
            return go;
        }

        internal static Object ResolveReference(string value, Type type)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            if (value == "." || value.StartsWith("./") || value.StartsWith(".:"))
            {
                string typeName = null;
                int colon = value.LastIndexOf(':');
                if (colon > 0)
                {
                    typeName = value.Substring(colon + 1);
                    value = value.Substring(0, colon);
                }
                string path = value.Length > 2 ? value.Substring(2) : "";
                GameObject go = FindInContext(path);
                if (go == null)
                {
                    Debug.LogError("Reference not found: " + value);
                    return null;
                }
                if (typeName != null)
                {
                    Type named = FindType(typeName);
                    foreach (Component c in go.m_components)
                    {
                        if (named != null ? named.IsInstanceOfType(c) : c.GetType().Name == typeName)
                        {
                            return c;
                        }
                    }
                    return null;
                }
                return type.IsInstanceOfType(go) ? go : go.GetComponent(type);
            }
            Object asset = Load(value, type);
            if (asset == null)
            {
                Debug.LogWarning("Asset not found: " + value + " (" + type.Name + ")");
            }
            return asset;
        }

        static GameObject FindInContext(string path)
        {
            if (s_contextRoot != null)
            {
                return path == "" ? s_contextRoot : s_contextRoot.m_transform.Find(path)?.gameObject;
            }
            if (s_contextRoots == null)
            {
                return null;
            }
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject root in s_contextRoots)
            {
                if (root.name == first)
                {
                    return slash < 0 ? root : root.m_transform.Find(path.Substring(slash + 1))?.gameObject;
                }
            }
            return null;
        }

        sealed class ShortNameBinder : ISerializationBinder
        {
            readonly DefaultSerializationBinder m_default = new DefaultSerializationBinder();

            public Type BindToType(string assemblyName, string typeName) => FindType(typeName) ?? m_default.BindToType(assemblyName, typeName);

            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = serializedType.FullName;
            }
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            static bool IsSystem(Type t)
            {
                string ns = t.Namespace ?? "";
                return ns.StartsWith("System") || ns.StartsWith("Microsoft") || ns.StartsWith("Newtonsoft");
            }

            static bool IsHidden(Type declaring)
            {
                return declaring == typeof(Object) || declaring == typeof(Component) || declaring == typeof(MonoBehaviour) || declaring == typeof(ScriptableObject)
                    || declaring == typeof(GameObject) || declaring == typeof(Transform);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!IsSystem(objectType) && !objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnDeserializedCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                if (IsSystem(type))
                {
                    return base.CreateProperties(type, memberSerialization);
                }
                List<JsonProperty> props = new List<JsonProperty>();
                HashSet<string> names = new HashSet<string>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (IsHidden(t))
                    {
                        continue;
                    }
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool serialized = f.IsPublic || Cloner.HasAttribute(f, "SerializeField") || Cloner.HasAttribute(f, "OdinSerializeAttribute") || Cloner.HasAttribute(f, "SerializeReference");
                        if (!serialized || (f.IsDefined(typeof(NonSerializedAttribute), false) && !Cloner.HasAttribute(f, "OdinSerializeAttribute")) || Cloner.IsSkippedType(f.FieldType) || !names.Add(f.Name))
                        {
                            continue;
                        }
                        JsonProperty p = CreateProperty(f, memberSerialization);
                        p.Writable = !f.IsInitOnly;
                        p.Readable = true;
                        p.Ignored = false;
                        props.Add(p);
                    }
                    // Public readable properties with a public setter are read as well here,
                    // unlike Unity's serializer, which takes only fields.
                    foreach (PropertyInfo pi in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (pi.GetIndexParameters().Length > 0 || pi.SetMethod == null || !pi.SetMethod.IsPublic || !pi.CanRead || !names.Add(pi.Name))
                        {
                            continue;
                        }
                        JsonProperty p = CreateProperty(pi, memberSerialization);
                        p.Writable = true;
                        p.Readable = true;
                        p.Ignored = false;
                        props.Add(p);
                    }
                }
                return props;
            }
        }

        // Also an interface field (Odin serialises those): a string names the object or component that implements it.
        sealed class UnityObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType)
                || (objectType.IsInterface && !typeof(System.Collections.IEnumerable).IsAssignableFrom(objectType));

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                switch (token.Type)
                {
                    case JTokenType.Null:
                        return null;
                    case JTokenType.String:
                        return ResolveReference((string)token, objectType);
                    case JTokenType.Object:
                        JObject j = (JObject)token;
                        Type type = j["$type"] != null ? FindType((string)j["$type"]) : objectType;
                        if (!typeof(Object).IsAssignableFrom(type))
                        {
                            return type.IsInterface ? throw new JsonSerializationException("No $type for " + type.Name) : serializer.Deserialize(j.CreateReader(), type);
                        }
                        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                        {
                            GameObject go = BuildTree(j, true, null);
                            return type == typeof(GameObject) ? go : go.GetComponent(type);
                        }
                        Object inline = (Object)Cloner.CreateInstance(type);
                        Populate(inline, j);
                        if (inline is ScriptableObject so)
                        {
                            ScriptableObject.Initialise(so);
                        }
                        return inline;
                    default:
                        throw new JsonSerializationException("Can't read " + objectType.Name + " from " + token.Type);
                }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((Object)value)?.name);
        }

        // A dictionary keyed by assets (Odin serialises those): a JSON object whose property names are asset paths.
        sealed class AssetKeyDictionaryConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type t)
            {
                return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                Type[] args = objectType.GetGenericArguments();
                System.Collections.IDictionary result = (System.Collections.IDictionary)Activator.CreateInstance(objectType);
                foreach (JProperty entry in JObject.Load(reader).Properties())
                {
                    Object key = ResolveReference(entry.Name, args[0]);
                    if (key != null)
                    {
                        result[key] = entry.Value.ToObject(args[1], serializer);
                    }
                }
                return result;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }

        sealed class UnityValueConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type t)
            {
                return t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Color32)
                    || t == typeof(Vector2Int) || t == typeof(Vector3Int) || t == typeof(Rect) || t == typeof(LayerMask);
            }

            public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (t == typeof(LayerMask))
                {
                    return token.Type == JTokenType.Object ? (LayerMask)(int)token["m_Mask"] : (LayerMask)(int)token;
                }
                float[] v = new float[4];
                if (token is JArray arr)
                {
                    for (int i = 0; i < arr.Count && i < 4; i++)
                    {
                        v[i] = (float)arr[i];
                    }
                    if (t == typeof(Quaternion) && arr.Count == 3)
                    {
                        return Quaternion.Euler(v[0], v[1], v[2]);
                    }
                    if ((t == typeof(Color) || t == typeof(Color32)) && arr.Count == 3)
                    {
                        v[3] = t == typeof(Color) ? 1f : 255f;
                    }
                }
                else if (token.Type == JTokenType.String && ColorUtility.TryParseHtmlString((string)token, out Color hex))
                {
                    return t == typeof(Color32) ? (object)(Color32)hex : hex;
                }
                else if (token is JObject o)
                {
                    string[][] keys = { new[] { "x", "r", "width" }, new[] { "y", "g", "height" }, new[] { "z", "b" }, new[] { "w", "a" } };
                    if (t == typeof(Rect))
                    {
                        return new Rect((float?)o["x"] ?? 0f, (float?)o["y"] ?? 0f, (float?)o["width"] ?? 0f, (float?)o["height"] ?? 0f);
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        foreach (string k in keys[i])
                        {
                            if (o[k] != null)
                            {
                                v[i] = (float)o[k];
                            }
                        }
                    }
                    if ((t == typeof(Color) && o["a"] == null) || (t == typeof(Quaternion) && o["w"] == null))
                    {
                        v[3] = 1f;
                    }
                }
                if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
                if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
                if (t == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
                if (t == typeof(Quaternion)) return new Quaternion(v[0], v[1], v[2], v[3]);
                if (t == typeof(Color)) return new Color(v[0], v[1], v[2], v[3]);
                if (t == typeof(Color32)) return new Color32((byte)v[0], (byte)v[1], (byte)v[2], (byte)v[3]);
                if (t == typeof(Vector2Int)) return new Vector2Int((int)v[0], (int)v[1]);
                if (t == typeof(Vector3Int)) return new Vector3Int((int)v[0], (int)v[1], (int)v[2]);
                return new Rect(v[0], v[1], v[2], v[3]);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
