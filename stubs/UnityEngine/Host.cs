// A plain stand-in for the Unity engine: the host loop that Unity itself would run (lifecycle calls,
// coroutines, scene loads, input, pause), plus the small host part for the start program and the
// tests: run frames, press a key, pause and resume, register scene builders, print what is shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Drives the game as a fixed-step loop that each Frame call advances by one frame. A frame
    /// runs Start on newly active behaviours, then Update, then resumes coroutines whose wait is
    /// over. It then performs queued destroys, sends OnApplicationQuit once if requested, clears
    /// pressed keys, advances the clock and finishes any pending scene load. Behaviour methods are
    /// found by reflection and cached by type, name and parameter count.
    /// </summary>
    public static class Host
    {
        public const int FramesPerSecond = 30;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        static string pendingScene;
        static int building;
        static bool quitSent;

        internal static int frame;
        internal static float time;

        /// <summary>Set when the game called Application.Quit; OnApplicationQuit goes out once, at that frame's end.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Every error and exception the game logged, for the tests.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void RegisterScene(string sceneName, Action builder) { sceneBuilders[sceneName] = builder; }

        /// <summary>Runs a builder as a scene file would load: Awake runs once everything is wired.</summary>
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building == 0)
            {
                List<MonoBehaviour> ready = pendingAwake.ToList();
                pendingAwake.Clear();
                foreach (MonoBehaviour b in ready) Awaken(b);
            }
        }

        /// <summary>Takes a built object out of the scene, as a prefab asset: no lifecycle, not found.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                g.isAsset = true;
                objects.Remove(g);
                pendingAwake.RemoveAll(b => b.gameObject == g);
            }
            return go;
        }

        /// <summary>Clears every object, coroutine, key and the game clock, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingAwake.Clear();
            sceneBuilders.Clear();
            sceneLoads.Clear();
            keysDown.Clear();
            Errors.Clear();
            pendingScene = null;
            QuitRequested = false;
            quitSent = false;
            Application.loadedLevelName = "";
            frame = 0;
            time = 0;
        }

        public static void LoadFirstScene(string sceneName)
        {
            pendingScene = sceneName;
            FinishSceneLoad();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Run(float seconds) { RunFrames((int)Math.Ceiling(seconds * FramesPerSecond - 0.001)); }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
            Frame();
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours(true)) Call(b, "OnApplicationPause", paused, true);
        }

        /// <summary>Taps the active object of that name: its Button's onClick, when interactable.</summary>
        public static bool Tap(string objectName)
        {
            GameObject go = GameObject.Find(objectName);
            UI.Button button = go == null ? null : go.GetComponent<UI.Button>();
            if (button == null || !button.interactable || !button.enabled) return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>The active objects as a person sees them: names, texts, sprites and positions.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList())
                Show(root, 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            Vector3 p = go.transform.position;
            if (p.x != 0 || p.y != 0) sb.Append(" @(").Append(Math.Round(p.x)).Append(',').Append(Math.Round(p.y)).Append(')');
            UI.Text text = go.GetComponent<UI.Text>();
            if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text).Append('"');
            UI.Image image = go.GetComponent<UI.Image>();
            if (image != null && image.sprite != null) sb.Append(" [").Append(image.sprite.name).Append(']');
            UI.Button button = go.GetComponent<UI.Button>();
            if (button != null) sb.Append(button.interactable ? " (tap)" : " (off)");
            sb.AppendLine();
            foreach (Transform child in go.transform.children.ToList()) Show(child.gameObject, depth + 1, sb);
        }

        /// <summary>
        /// Unity also calls FixedUpdate and LateUpdate every frame, but this loop calls only Start
        /// and Update on behaviours.
        /// </summary>
        public static void Frame()
        {
            WWW.WaitForPending();
            List<MonoBehaviour> behaviours = Behaviours(false);
            foreach (MonoBehaviour b in behaviours)
                if (!b.started && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start", null, false);
                }
            foreach (MonoBehaviour b in behaviours)
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                    Call(b, "Update", null, false);
            foreach (Coroutine c in coroutines.ToList())
                if (!c.finished && Ready(c)) Step(c);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            if (QuitRequested && !quitSent)
            {
                quitSent = true;
                foreach (MonoBehaviour b in Behaviours(true)) Call(b, "OnApplicationQuit", null, false);
            }
            keysDown.Clear();
            frame++;
            // The clock comes from the frame count at a fixed 30 frames per second, so 15 frames
            // give exactly 0.5 seconds, whereas Unity's Time.time follows real elapsed time.
            time = frame / (float)FramesPerSecond;
            FinishSceneLoad();
        }

        internal static bool IsKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void LoadScene(string sceneName, AsyncOperation op)
        {
            pendingScene = sceneName;
            if (op != null) sceneLoads.Add(op);
        }

        static void FinishSceneLoad()
        {
            if (pendingScene == null) return;
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(g);
            Application.loadedLevelName = sceneName;
            Action builder;
            if (sceneBuilders.TryGetValue(sceneName, out builder)) Build(builder);
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no builder registered");
            foreach (AsyncOperation op in sceneLoads) op.isDone = true;
            sceneLoads.Clear();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }

        static List<MonoBehaviour> Behaviours(bool activeOnly)
        {
            return objects.Where(g => !activeOnly || g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        /// <summary>Makes a component; a type with no parameterless constructor still gets its base set up.</summary>
        internal static Component Create(Type type)
        {
            if (Parameterless(type) != null)
                return (Component)Activator.CreateInstance(type, true);
            object o = RuntimeHelpers.GetUninitializedObject(type);
            Type t = type.BaseType;
            while (Parameterless(t) == null)
                t = t.BaseType;
            Parameterless(t).Invoke(o, null);
            return (Component)o;
        }

        static ConstructorInfo Parameterless(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        }

        internal static void Awaken(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.awoken || b.destroyed || b.gameObject.isAsset) return;
            if (building > 0) { if (!pendingAwake.Contains(b)) pendingAwake.Add(b); return; }
            if (!b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake", null, false);
        }

        /// <summary>
        /// Unity calls OnEnable and OnDisable when an object's active state changes, but this stub
        /// only runs pending Awake calls on activation and stops coroutines on deactivation.
        /// </summary>
        internal static void ActiveChanged(GameObject go)
        {
            if (go.isAsset) return;
            if (go.activeInHierarchy)
            {
                foreach (GameObject g in Subtree(go).ToList())
                    foreach (Component c in g.components.ToList()) Awaken(c);
            }
            else
            {
                HashSet<GameObject> off = new HashSet<GameObject>(Subtree(go));
                StopCoroutines(c => off.Contains(c.owner.gameObject));
            }
        }

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name, parameters), out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
            methods[(type, name, parameters)] = m;
            return m;
        }

        /// <summary>Calls a method by name, with the argument when it takes one; false when there is none.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg, bool argAllowed)
        {
            MethodInfo m = argAllowed ? Method(b.GetType(), name, 1) : null;
            object[] args = m != null ? new[] { arg } : null;
            if (m == null) m = Method(b.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator routine) StartCoroutine(b, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            ActiveChanged(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.active = source.active;
            copy.tag = source.tag;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    Component made = Create(c.GetType());
                    copy.Attach(made);
                    map[c] = made;
                }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// Every instance field is copied here, including private and non-serialized ones, and
        /// references to plain classes are shared rather than copied. Unity's Instantiate copies
        /// only serialized fields and clones serializable plain classes.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value != null && map.TryGetValue(value, out mapped)) return mapped;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        internal static void DestroyLater(Object o)
        {
            if (o != null) destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (GameObject g in Subtree(go).Reverse().ToList())
                {
                    foreach (Component c in g.components.ToList()) DestroyNow(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy", null, false);
                c.destroyed = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
                StopCoroutines(x => x.owner == c);
            }
            else o.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.Where(x => which(x)).ToList())
            {
                c.finished = true;
                coroutines.Remove(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.resumeFrame > frame) return false;
            switch (c.waitingOn)
            {
                case WaitForSeconds _: return time >= c.resumeAt - 0.0001f;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                case Coroutine other: return other.finished;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.finished)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutines(x => x == c);
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { StopCoroutines(x => x == c); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitingOn = current;
                c.resumeFrame = frame + 1;
                if (current is WaitForSeconds w) c.resumeAt = time + w.seconds;
                return;
            }
        }
    }
}
