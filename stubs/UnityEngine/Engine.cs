// Stand-in for the Unity engine: the player loop (life cycle, frames, messages, invokes,
// destruction, copies), Time, Input and SceneManager. Engine itself is the stand-in's own entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static bool building;
        internal static double time;
        static double fixedTime;
        internal static int sceneToLoad = -1;

        // Every object of the scene, active or not; prefabs left out.
        public static IEnumerable<GameObject> Live => objects.Where(g => g.inScene).ToList();

        // Marks an object the scene keeps only to copy.
        public static void Prefab(GameObject g) => g.prefab = true;

        public static T[] All<T>() => Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();

        static IEnumerable<Behaviour> Running => All<Behaviour>().Where(b => b.enabled);

        // One frame of 1/60 s.
        public static void RunFrame()
        {
            Input.BeginFrame();
            CallStarts();
            // Every frame here lasts exactly 1/60 s times timeScale, whereas Unity measures real
            // frame time; at scale 1 the 0.02 s fixed step runs five times in six frames, as the
            // remainder grows from 0.0167 to 0.0333, steps once, and so on.
            fixedTime += 1 / 60.0 * Time.timeScale;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = 1 / 60f * Time.timeScale;
            time += Time.deltaTime;
            CallStarts();
            Broadcast("Update");
            foreach (Invocation i in invokes.ToList())
            {
                if (i.due <= time + 1e-6 && invokes.Remove(i) && i.target)
                    Call(i.target, i.method, null);
            }
            foreach (Behaviour b in Running.Where(b => !(b is MonoBehaviour)))
                b.Tick(Time.deltaTime);
            foreach (var d in doomed.Where(d => d.due <= time + 1e-6).ToList())
            {
                doomed.Remove(d);
                Remove(d.obj);
            }
            if (sceneToLoad >= 0)
                LoadScene();
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour b in Running.OfType<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start", null);
            }
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour b in Running.OfType<MonoBehaviour>().Where(b => b.started))
            {
                if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
                    Call(b, method, null);
            }
        }

        static void LoadScene()
        {
            int index = sceneToLoad;
            sceneToLoad = -1;
            foreach (GameObject g in objects.ToList())
                Remove(g);
            invokes.Clear();
            doomed.Clear();
            building = true;
            SceneManager.sceneBuilders[index]();
            building = false;
            foreach (GameObject g in Live.Where(g => g.transform.parent == null && g.activeSelf))
                Activate(g);
        }

        // Awake then OnEnable for what has just become active.
        internal static void Activate(GameObject root)
        {
            if (building || !root.inScene)
                return;
            foreach (GameObject g in root.Tree().Where(g => g.activeInHierarchy).ToList())
            {
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                    Wake(b);
            }
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour m && !m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !b.destroyed && !b.isEnabled)
            {
                b.isEnabled = true;
                if (b is MonoBehaviour)
                    Call(b, "OnEnable", null);
                else
                    b.OnEnabled();
            }
        }

        // A message reaches every MonoBehaviour of the object that has a method of that name.
        internal static void Send(GameObject g, string method, object arg)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                Call(b, method, arg);
        }

        static void Call(Component target, string name, object arg)
        {
            if (!methods.TryGetValue((target.GetType(), name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1));
                methods[(target.GetType(), name)] = found = list.ToArray();
            }
            MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1)) ?? found.FirstOrDefault();
            if (method == null)
                return;
            object[] args = null;
            if (method.GetParameters().Length == 1)
            {
                Type type = method.GetParameters()[0].ParameterType;
                args = new[] { arg is IConvertible && type.IsPrimitive ? Convert.ChangeType(arg, type) : arg };
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, an error is logged and the frame goes on.
                Console.WriteLine("Error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + method.DeclaringType.Name + "." + name);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null)
                doomed.Add((obj, time + t));
        }

        static void Remove(Object obj)
        {
            if (obj is GameObject g)
            {
                g.transform.parent?.children.Remove(g.transform);
                foreach (GameObject each in g.Tree().ToList())
                {
                    each.destroyed = true;
                    each.components.ForEach(c => c.destroyed = true);
                    objects.Remove(each);
                }
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // A deep copy of the object tree; fields pointing into the original point into the copy.
        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    // Every instance field, private and unserialized ones included, is carried
                    // over and then remapped, whereas Unity's Instantiate copies only serialized
                    // data.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(c), map));
                }
            }
            copy.transform.localPosition = worldPositionStays ? source.transform.position : source.transform.localPosition;
            copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy)
                Activate(copy);
            return original is Component ? (T)map[original] : (T)(Object)copy;
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, where Unity names an instantiated root with
            // (Clone) added.
            var g = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)c.Clone();
                if (clone is MonoBehaviour m)
                    m.awoken = m.started = false;
                if (clone is Behaviour b)
                    b.isEnabled = false;
                map[c] = clone;
                g.Attach(clone);
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            if (value is IDictionary)
                return Activator.CreateInstance(value.GetType(), value);
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime = 1 / 60f;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public static class Input
    {
        static readonly HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly List<(string name, bool press)> queued = new List<(string, bool)>();

        // Stand-in only: a key (KeyCode name) or button goes down or up at the next frame.
        public static void Press(string name) => queued.Add((name, true));
        public static void Release(string name) => queued.Add((name, false));

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var (name, press) in queued)
            {
                if (press && pressed.Add(name))
                    down.Add(name);
                else if (!press && pressed.Remove(name))
                    up.Add(name);
            }
            queued.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyUp(KeyCode key) => up.Contains(key.ToString());
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Stand-in only: the builder of each scene, by index.
        public static readonly List<Action> sceneBuilders = new List<Action>();

        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
