// Stand-in for Unity's player loop: frames, coroutines, lifecycle messages, Instantiate, end-of-frame destroys, scene loads; Host is stand-in-only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>Stand-in only: drives frames and scene loads the way the engine would, and holds the host's prefabs.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int frame;

        /// <summary>Raised by SceneManager.LoadScene/LoadSceneAsync once the old scene is gone; the host creates the new scene's first objects here.</summary>
        public static Action<string> SceneLoaded;

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, tweens, end-of-frame coroutines and destroys.</summary>
        public static void Frame(float seconds = 1f / 60f)
        {
            frame++;
            Time.Advance(seconds);
            MonoBehaviour[] all = LiveObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => m.awoken).ToArray();
            foreach (MonoBehaviour m in all)
            {
                if (Runs(m) && !m.started)
                {
                    m.started = true;
                    if (Call(m, "Start", new object[0]) is IEnumerator e)
                    {
                        m.StartCoroutine(e);
                    }
                }
            }
            // FixedUpdate runs once per frame whenever time advances, whereas Unity runs it on a
            // fixed timestep, which can be zero or several times in one frame.
            if (Time.deltaTime > 0)
            {
                Send(all, "FixedUpdate");
            }
            Send(all, "Update");
            RunCoroutines(false);
            Send(all, "LateUpdate");
            DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            RunCoroutines(true);
            foreach (var d in destroys.ToArray())
            {
                if (d.due <= Time.time)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
            Input.down.Clear();
        }

        public static void Run(float totalSeconds, float step = 1f / 60f)
        {
            for (float t = 0; t < totalSeconds - step / 2; t += step)
            {
                Frame(step);
            }
        }

        /// <summary>Creates an asset-side object that Resources.Load(resourcePath) returns; it has no lifecycle and is in no scene.</summary>
        public static GameObject Prefab(string resourcePath, string name = null)
        {
            GameObject go = new GameObject(name ?? resourcePath.Split('/').Last()) { asset = true };
            prefabs[resourcePath] = go;
            return go;
        }

        /// <summary>Destroys every object and starts over: time, input, tweens, prefabs, the scene hook, PlayerPrefs read again.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            destroys.Clear();
            coroutines.Clear();
            prefabs.Clear();
            SceneLoaded = null;
            SceneManagement.SceneManager.active = default;
            frame = 0;
            Input.down.Clear();
            Input.SimulateMouse(Vector3.zero, false);
            DG.Tweening.DOTween.KillAll();
            Time.Reset();
            PlayerPrefs.prefs = null;
        }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => g.Live).ToArray(); }

        static bool Runs(MonoBehaviour m) { return !m.destroyed && m.enabled && m.gameObject.Live; }

        static void Send(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour m in all)
            {
                if (m.started && Runs(m))
                {
                    Call(m, message, new object[0]);
                }
            }
        }

        /// <summary>Calls a method, public or not, declared on the target's type or its bases; exceptions are logged.</summary>
        internal static object Call(object target, string name, object[] args)
        {
            var key = (target.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo mi))
            {
                for (Type t = target.GetType(); t != null && mi == null; t = t.BaseType)
                {
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[key] = mi;
            }
            try
            {
                return mi?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour m && !m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake", new object[0]);
            }
        }

        /// <summary>Wakes the components of an object and its children that are now active in the scene.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (!go.Live)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Awake(c);
            }
            foreach (Transform child in go.transform)
            {
                AwakeTree(child.gameObject);
            }
        }

        /// <summary>Runs a coroutine until its next yield; a yielded IEnumerator runs nested.</summary>
        internal static void Step(Coroutine c)
        {
            while (true)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = top.Current;
                c.frame = frame;
                c.until = c.wait is WaitForSeconds w ? Time.time + w.seconds
                    : c.wait is WaitForSecondsRealtime r ? Time.realtimeSinceStartup + r.seconds : 0;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.Live)
                {
                    c.done = true;
                    continue;
                }
                bool ready = endOfFrame ? c.wait is WaitForEndOfFrame
                    : c.frame < frame && (c.wait is WaitForSeconds ? Time.time >= c.until
                        : c.wait is WaitForSecondsRealtime ? Time.realtimeSinceStartup >= c.until
                        : c.wait is Coroutine other ? other.done
                        : c.wait is AsyncOperation op ? op.isDone
                        : !(c.wait is WaitForEndOfFrame));
                if (ready)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static Object Instantiate(Object original, Transform parent, bool world, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                // An original that is not a GameObject, such as a ScriptableObject, gets a shallow
                // copy here, so lists and other reference fields stay shared with the original,
                // whereas Unity copies its serialized data.
                Object copy = original.CloneRaw();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Transform) && !(pair.Key is GameObject))
                {
                    CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Object).Assembly);
                }
            }
            root.name = src.name + "(Clone)";
            if (parent != null)
            {
                root.transform.parentT = parent;
                parent.children.Add(root.transform);
            }
            if (world)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            AwakeTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag };
            go.SetActive(src.activeSelf);
            Transform t = src.transform is RectTransform srt ? go.UseRectTransform() : go.transform;
            t.lp = src.transform.lp;
            t.lr = src.transform.lr;
            t.ls = src.transform.ls;
            if (t is RectTransform rt)
            {
                rt.sizeDelta = ((RectTransform)src.transform).sizeDelta;
            }
            map[src] = go;
            map[src.transform] = t;
            foreach (Component c in src.components)
            {
                if (!(c is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in src.transform)
            {
                Transform ct = CloneTree(child.gameObject, map).transform;
                ct.parentT = t;
                t.children.Add(ct);
            }
            return go;
        }

        static readonly object Skip = new object();

        /// <summary>Copies what Unity would serialize: all fields of engine types, public or [SerializeField] fields of scripts.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool engine)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool eng = engine || t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || (!eng && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                    {
                        continue;
                    }
                    object v = CopyValue(f.GetValue(from), map, eng);
                    if (v != Skip)
                    {
                        f.SetValue(to, v);
                    }
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engine)
        {
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            if (v is Events.UnityEventBase)
            {
                return Skip;
            }
            Type type = v.GetType();
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, engine);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v)
                {
                    object ce = CopyValue(e, map, engine);
                    copy.Add(ce == Skip ? null : ce);
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(v is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(v, copy, map, engine);
                return copy;
            }
            return engine ? v : Skip;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Component c in go.components.ToArray())
                {
                    // Only OnDestroy is sent here, whereas Unity first sends OnDisable to enabled
                    // scripts on active objects.
                    if (c is MonoBehaviour m && m.awoken)
                    {
                        Call(m, "OnDestroy", new object[0]);
                    }
                }
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.transform.parentT?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour m && m.awoken)
                {
                    Call(m, "OnDestroy", new object[0]);
                }
                c.gameObject.components.Remove(c);
            }
            else if (obj is Transform)
            {
                // Destroying a Transform is silently ignored here, whereas Unity logs an error and
                // keeps the Transform.
                return;
            }
            obj.destroyed = true;
        }

        internal static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.asset && !go.keep)
                {
                    DestroyNow(go);
                }
            }
            SceneManagement.SceneManager.active = new SceneManagement.Scene { name = name };
            SceneLoaded?.Invoke(name);
        }
    }
}
