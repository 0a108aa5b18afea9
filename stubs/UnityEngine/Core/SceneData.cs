// Stand-in for the engine's scenes and prefabs: builds them from the placeholder data files Scenes/*.json and fills serialized fields as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class SceneData
    {
        static string[] names;
        static readonly Dictionary<string, string> alias = new Dictionary<string, string>();
        static readonly Dictionary<string, List<JsonElement>> objects = new Dictionary<string, List<JsonElement>>(), prefabList = new Dictionary<string, List<JsonElement>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // Every Scenes/*.json adds its objects to the scenes and prefabs it names.
        static void Load()
        {
            if (names != null) return;
            Assembly asm = typeof(SceneData).Assembly;
            foreach (string res in asm.GetManifestResourceNames().Where(r => r.StartsWith("Scenes/")).OrderBy(r => r))
                using (var s = asm.GetManifestResourceStream(res))
                {
                    JsonElement root = JsonDocument.Parse(s, new JsonDocumentOptions { AllowTrailingCommas = true }).RootElement.Clone();
                    if (root.TryGetProperty("scenes", out JsonElement n)) names = n.EnumerateArray().Select(e => e.GetString()).ToArray();
                    if (root.TryGetProperty("alias", out JsonElement a))
                        foreach (JsonProperty p in a.EnumerateObject())
                            foreach (JsonElement e in p.Value.EnumerateArray()) alias[e.GetString()] = p.Name;
                    Merge(root, "objects", objects);
                    Merge(root, "prefabs", prefabList);
                }
        }
        static void Merge(JsonElement root, string part, Dictionary<string, List<JsonElement>> into)
        {
            if (!root.TryGetProperty(part, out JsonElement o)) return;
            foreach (JsonProperty p in o.EnumerateObject())
            {
                if (!into.ContainsKey(p.Name)) into[p.Name] = new List<JsonElement>();
                into[p.Name].AddRange(p.Value.EnumerateArray());
            }
        }

        internal static string[] Names { get { Load(); return names; } }

        // Many scenes or prefabs share one placeholder: "alias" maps the placeholder's name to theirs.
        static string Template(string name) { Load(); return alias.TryGetValue(name, out string t) ? t : name; }

        internal static GameObject[] Build(string scene, bool asset)
        {
            return objects.TryGetValue(Template(scene), out List<JsonElement> list) ? BuildTree(list, asset) : new GameObject[0];
        }

        internal static GameObject Prefab(string name)
        {
            if (prefabs.TryGetValue(name, out GameObject p)) return p;
            if (!prefabList.TryGetValue(Template(name), out List<JsonElement> list)) return null;
            p = prefabs[name] = BuildTree(list, true)[0];
            p.name = name.Substring(name.LastIndexOf('/') + 1);
            return p;
        }

        static GameObject[] BuildTree(List<JsonElement> list, bool asset)
        {
            var made = new Dictionary<string, GameObject>();
            var roots = new List<GameObject>();
            var kept = new HashSet<(Component, string)>();
            foreach (JsonElement e in list)
            {
                GameObject go = Node(e.GetProperty("path").GetString(), made, roots, asset);
                if (e.TryGetProperty("add", out JsonElement add))
                    foreach (JsonElement t in add.EnumerateArray())
                    {
                        Type type = Engine.FindType(t.GetString());
                        if (type == null) throw new Exception("Scenes/*.json: no type " + t.GetString());
                        Engine.AddComponent(go, type);
                    }
                if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
                if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
                if (e.TryGetProperty("active", out JsonElement act)) go.activeSelfField = act.GetBoolean();
                if (e.TryGetProperty("pos", out JsonElement pos)) go.transform.localPosition = (Vector3)Value(pos, typeof(Vector3), made, roots);
                if (e.TryGetProperty("rot", out JsonElement rot)) go.transform.localEulerAngles = (Vector3)Value(rot, typeof(Vector3), made, roots);
                if (e.TryGetProperty("scale", out JsonElement sc)) go.transform.localScale = (Vector3)Value(sc, typeof(Vector3), made, roots);
            }
            foreach (JsonElement e in list)
            {
                GameObject go = made[e.GetProperty("path").GetString()];
                if (e.TryGetProperty("set", out JsonElement set))
                    foreach (JsonProperty p in set.EnumerateObject())
                    {
                        string[] tf = p.Name.Split('.');
                        Component c = go.components.First(x => x.GetType().Name == tf[0]);
                        MemberInfo m = (MemberInfo)c.GetType().GetField(tf[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                            ?? c.GetType().GetProperty(tf[1]);
                        if (m is FieldInfo f) { f.SetValue(c, Value(p.Value, f.FieldType, made, roots)); kept.Add((c, f.Name)); }
                        else ((PropertyInfo)m).SetValue(c, Value(p.Value, ((PropertyInfo)m).PropertyType, made, roots));
                    }
                if (e.TryGetProperty("click", out JsonElement click)) Wire(go, click.GetString(), made.Values);
            }
            foreach (GameObject go in made.Values.ToList())
                foreach (Component c in go.components.ToList()) Fill(c, made.Values, kept, 0);
            return roots.ToArray();
        }

        // "Type.Method [argument]": the On Click (a slider's On Value Changed, an input field's On End Edit) that the
        // inspector wires to that script in the same tree, the nearest one above the control first.
        static void Wire(GameObject go, string call, IEnumerable<GameObject> tree)
        {
            string[] w = call.Split(' ', 2), tm = w[0].Split('.');
            Type type = Engine.FindType(tm[0]);
            Component target = null;
            for (Transform t = go.transform; t != null && target == null; t = t.parent) target = t.GetComponent(type);
            target = target ?? tree.Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
            if (target == null || type.GetMethod(tm[1]) == null) throw new Exception("Scenes/*.json: no " + w[0] + " for " + go.name);
            Events.UnityEventBase e = (Events.UnityEventBase)go.GetComponent<UI.Button>()?.onClick ?? (Events.UnityEventBase)go.GetComponent<UI.Slider>()?.onValueChanged
                ?? go.GetComponent<UI.InputField>().onEndEdit;
            e.persistent.Add(new Events.PersistentCall { target = target, method = tm[1], argument = w.Length > 1 ? w[1] : null });
        }

        static GameObject Node(string path, Dictionary<string, GameObject> made, List<GameObject> roots, bool asset)
        {
            if (made.TryGetValue(path, out GameObject go)) return go;
            int cut = path.LastIndexOf('/');
            go = new GameObject(path.Substring(cut + 1), false) { isAsset = asset };
            if (cut < 0) roots.Add(go);
            else go.transform.SetParent(Node(path.Substring(0, cut), made, roots, asset).transform, false);
            return made[path] = go;
        }

        static object Value(JsonElement v, Type type, Dictionary<string, GameObject> made, List<GameObject> roots)
        {
            if (type.IsArray)
            {
                Type el = type.GetElementType();
                var items = v.ValueKind == JsonValueKind.Number ? Enumerable.Range(0, v.GetInt32()).Select(i => (object)null).ToList()
                    : v.EnumerateArray().Select(x => Value(x, el, made, roots)).ToList();
                Array a = Array.CreateInstance(el, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (v.ValueKind == JsonValueKind.Object)
            {
                // An asset (ScriptableObject) or [Serializable] value written out field by field.
                object o = typeof(Object).IsAssignableFrom(type) ? Blank(type, type.Name) : Activator.CreateInstance(type);
                InitSerialized(o);
                foreach (JsonProperty p in v.EnumerateObject())
                    type.GetField(p.Name).SetValue(o, Value(p.Value, type.GetField(p.Name).FieldType, made, roots));
                return o;
            }
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
            {
                float[] f = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (type == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
                return new Vector3(f[0], f[1], f[2]);
            }
            if (v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("@"))
            {
                GameObject go = made[v.GetString().Substring(1)];
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            if (v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("$"))
            {
                GameObject go = Prefab(v.GetString().Substring(1));
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type)) return Blank(type, v.GetString());
            if (type.IsEnum) return Enum.Parse(type, v.GetString());
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            return Convert.ChangeType(v.GetDouble(), type);
        }

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }

        /// <summary>What the engine's serializer gives a new script: no null strings, arrays, lists or serializable objects.</summary>
        internal static void InitSerialized(object o, int depth = 0)
        {
            foreach (FieldInfo f in Serialized(o.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(t) || depth > 3) continue;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
                {
                    object n = Activator.CreateInstance(t);
                    InitSerialized(n, depth + 1);
                    f.SetValue(o, n);
                }
            }
        }

        /// <summary>Fills each serialized reference still null with a blank placeholder.</summary>
        static void Fill(Component c, IEnumerable<GameObject> tree, HashSet<(Component, string)> kept, int depth)
        {
            foreach (FieldInfo f in Serialized(c.GetType()))
            {
                if (kept.Contains((c, f.Name)) && f.GetValue(c) == null) continue;
                Type t = f.FieldType;
                object v = f.GetValue(c);
                if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
                {
                    var a = (Array)v;
                    for (int i = 0; a != null && i < a.Length; i++)
                        if (a.GetValue(i) == null) a.SetValue(Placeholder(c, f.Name + i, t.GetElementType(), tree, kept, depth), i);
                }
                else if (typeof(Object).IsAssignableFrom(t) && v == null) f.SetValue(c, Placeholder(c, f.Name, t, tree, kept, depth));
            }
        }

        static Object Placeholder(Component owner, string name, Type type, IEnumerable<GameObject> tree, HashSet<(Component, string)> kept, int depth)
        {
            if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(Object).Assembly)
            {
                // A field of a script type takes the first component of that type found in this
                // tree or among Engine.Live()'s objects, so two fields can share one component, a
                // link Unity never makes by itself.
                Component same = tree.Concat(Engine.Live()).SelectMany(g => g.components).FirstOrDefault(x => type.IsInstanceOfType(x));
                if (same != null) return same;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // Fields of an abstract type or of Component, Behaviour or MonoBehaviour itself
                // stay null, as in Unity.
                if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
                var go = new GameObject(name, false) { isAsset = owner.gameObject.isAsset };
                go.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
                Component c = Engine.AddComponent(go, type);
                if (depth < 2) Fill(c, tree, kept, depth + 1);
                return c;
            }
            return Blank(type, name);
        }

        internal static Object Blank(Type type, string name)
        {
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }
    }
}
