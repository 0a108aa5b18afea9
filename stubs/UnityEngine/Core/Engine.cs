// Stand-in for the engine's player loop: the live objects, messages by reflection, frames, coroutines, Invoke, destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invoked { public string method; public float at, repeat; }
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static string pendingScene;
        static bool inFrame;
        static float fixedAcc;

        /// <summary>
        /// Each frame advances time by this fixed step rather than by elapsed real time as in
        /// Unity. At the default 1/30, RunSeconds(1) runs 30 frames.
        /// </summary>
        public static float frameTime = 1f / 30f;
        public static bool quitRequested;

        public static IEnumerable<GameObject> Live() { return all.Where(g => !g.destroyed); }

        /// <summary>Loads the first scene of the scene data: the start of the game.</summary>
        public static void Start()
        {
            PlayerPrefs.Load();
            LoadScene(SceneData.Names[0]);
        }

        public static void RunSeconds(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !quitRequested; t += frameTime) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            Time.Advance(frameTime);
            fixedAcc += Time.deltaTime;
            while (fixedAcc >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAcc -= Time.fixedDeltaTime;
                float dt = Time.deltaTime; Time.deltaTime = Time.fixedDeltaTime;
                Starts();
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = dt;
                Resume(c => c.wait is WaitForFixedUpdate);
            }
            Starts();
            Each("Update");
            foreach (MonoBehaviour b in Behaviours().ToList())
                foreach (Invoked i in b.invokes.Where(i => i.at <= Time.time).ToList())
                {
                    if (i.repeat < 0) b.invokes.Remove(i); else i.at += Math.Max(i.repeat, 1e-4f);
                    Invoke(b, i.method, null, false, out _);
                }
            Resume(c => c.wait == null && c.frame < Time.frameCount || c.wait is WaitForSeconds && Time.time >= c.until || c.wait is Coroutine w && w.done);
            Each("LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (var d in doomed.Where(d => d.Value <= Time.time).ToList()) { doomed.Remove(d); DestroyNow(d.Key); }
            Input.EndFrame();
            inFrame = false;
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            return all.ToList().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        }
        static void Starts()
        {
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (!b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Call(b, "Start"); }
        }
        static void Each(string message)
        {
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, message);
        }

        internal static MethodInfo Find(Type type, string name, int args)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod));
                methods[(type, name)] = found = list.ToArray();
            }
            return found.FirstOrDefault(m => m.GetParameters().Length == args) ?? found.FirstOrDefault();
        }

        /// <summary>Calls a message by name; a result that is an IEnumerator runs as a coroutine.</summary>
        internal static object Invoke(Component c, string name, object value, bool hasValue, out bool found)
        {
            MethodInfo m = Find(c.GetType(), name, hasValue ? 1 : 0);
            found = m != null;
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { Convert(value, m.GetParameters()[0].ParameterType) };
            object r;
            try { r = m.Invoke(m.IsStatic ? null : c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            return r;
        }
        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum) return System.Convert.ChangeType(value, type);
            return value;
        }
        internal static bool Call(Component c, string name, object value = null, bool hasValue = false)
        {
            object r = Invoke(c, name, value, hasValue, out bool found);
            if (r is IEnumerator e && c is MonoBehaviour mb) StartRoutine(mb, e);
            return found;
        }
        internal static bool Send(GameObject go, string name, object value, bool hasValue)
        {
            bool any = false;
            foreach (Component c in go.components.OfType<MonoBehaviour>().ToList()) any |= Call(c, name, value, hasValue);
            return any;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(e);
            owner.routines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; break; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; break; }
                if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is Coroutine)) { c.stack.Push(nested); continue; }
                // A yielded value of any other type waits a single frame, as null does, while
                // Unity waits on some such values, an AsyncOperation for example, until they
                // finish.
                c.wait = y is WaitForSeconds || y is Coroutine || y is WaitForEndOfFrame || y is WaitForFixedUpdate ? y : null;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                c.frame = Time.frameCount;
                return;
            }
            c.owner.routines.Remove(c);
        }
        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (MonoBehaviour b in all.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (Coroutine c in b.routines.ToList())
                    if (c.done) b.routines.Remove(c);
                    else if (ready(c)) Step(c);
        }

        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            if (!all.Contains(go)) all.Add(go);
            foreach (Transform c in go.transform.children) Register(c.gameObject);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            SceneData.InitSerialized(c);
            go.components.Add(c);
            if (go.activeInHierarchy && all.Contains(go)) Wake(c);
            return c;
        }
        static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
        }
        /// <summary>Awake / OnEnable for a tree that has just been registered.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.isAsset) return;
            foreach (Component c in go.components.ToList()) if (!(c is Transform)) Wake(c);
            foreach (Transform t in go.transform.children.ToList()) Activate(t.gameObject);
        }
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset || !all.Contains(go)) return;
            if (nowActive) { Activate(go); return; }
            foreach (Transform t in go.transform.children.ToList()) if (t.gameObject.activeSelf) ActiveChanged(t.gameObject, false);
            foreach (Component c in go.components.ToList())
            {
                if (c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable");
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
        }

        internal static void QueueDestroy(Object obj, float t) { doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.children.ToList()) DestroyNow(t.gameObject);
                bool act = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) Kill(c, act);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                all.Remove(go);
            }
            else if (obj is Component c && !(c is Transform)) { Kill(c, c.gameObject.activeInHierarchy); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }
        static void Kill(Component c, bool active)
        {
            if (active && c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable");
            if (c.awoken) Call(c, "OnDestroy");
            if (c is MonoBehaviour m) { m.StopAllCoroutines(); m.invokes.Clear(); }
            c.destroyed = true;
        }

        internal static void RequestScene(string name)
        {
            // Outside a frame the scene loads before this call returns, and inside a frame the
            // load waits until that frame ends. Unity's LoadScene instead finishes the load in the
            // next frame.
            if (inFrame) pendingScene = name; else LoadScene(name);
        }
        static void LoadScene(string name)
        {
            foreach (GameObject go in all.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
            doomed.RemoveAll(d => d.Key.destroyed);
            Application.SetLevel(name);
            Time.levelLoaded = Time.time;
            GameObject[] roots = SceneData.Build(name, false);
            foreach (GameObject r in roots) { Register(r); }
            foreach (GameObject r in roots) Activate(r);
            int index = Application.loadedLevel;
            foreach (MonoBehaviour b in Behaviours().ToList()) Call(b, "OnLevelWasLoaded", index, true);
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        internal static GameObject FindPath(string path, bool fromRoot)
        {
            string[] parts = path.Split('/');
            foreach (GameObject g in all.ToList())
            {
                if (g.destroyed || !g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                Transform t = g.transform;
                for (int i = parts.Length - 2; i >= 0 && t != null; i--)
                    t = t.parent != null && t.parent.gameObject.name == parts[i] ? t.parent : null;
                if (t != null && (!fromRoot || t.parent == null)) return g;
            }
            return null;
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Prepend(Assembly.Load("Assembly-CSharp")))
            {
                Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI." + name) ?? a.GetType("TMPro." + name);
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>Copies a component's fields onto its clone, pointing references inside the copied tree at the copies.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
                    // Every instance field is copied, private and unserialized fields included,
                    // while Unity's Instantiate carries over only serialized fields.
                    f.SetValue(to, Remap(f.GetValue(from), map, 0));
                }
        }
        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object n) ? n : o;
            if (v is Array a && depth < 3)
            {
                Array c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                return c;
            }
            Type vt = v.GetType();
            if (depth < 3 && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(vt);
                foreach (object i in (IList)v) l.Add(Remap(i, map, depth + 1));
                return l;
            }
            // Serializable objects and UnityEvents are cloned only down to three levels of
            // nesting, and anything deeper stays shared with the source component, while Unity's
            // clone gets its own copies of serialized data.
            if (depth < 3 && vt.IsClass && vt != typeof(string) && !typeof(Delegate).IsAssignableFrom(vt) && (vt.IsSerializable || vt.Namespace == "UnityEngine.Events"))
            {
                object c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                for (Type t = vt; t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(v), map, depth + 1));
                return c;
            }
            return v;
        }
    }
}
