// A plain stand-in for the Unity engine: its object model (objects, game objects, components,
// behaviours, transforms), written from what the game's scripts call. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity's object model: an Object compares equal to null once destroyed, a game object
    /// holds its components and its own transform, and calls that need the engine loop go to Host.
    /// </summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Host.Clone(original); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Host.Clone(original);
            Transform t = copy is GameObject g ? g.transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object o) { Host.DestroyLater(o); }

        public static void DestroyImmediate(Object o) { Host.DestroyNow(o); }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? ((Component)o).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.persistent = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Host.Live())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool persistent;
        internal bool isAsset;
        readonly Transform ownTransform;

        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
            Host.Register(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public Transform transform { get { return ownTransform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.ActiveChanged(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = Host.Create(type);
            Attach(c);
            Host.Awaken(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour b && !b.destroyed)
                    received |= Host.Call(b, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, value, options);
            foreach (Transform child in transform.children.ToList())
                child.gameObject.BroadcastMessage(methodName, value, options);
        }

        /// <summary>
        /// Matches on the object's name alone, while Unity's Find also accepts a slash-separated
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            owner.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain property, so unlike in Unity, changing it calls neither OnEnable nor
        /// OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            return Host.StartCoroutine(this, (IEnumerator)Host.Method(GetType(), methodName, 0).Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) { Host.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        /// <summary>
        /// Euler angles and rotation are separate fields here and never update each other, whereas
        /// in Unity eulerAngles is read from and written to rotation.
        /// </summary>
        public Vector3 eulerAngles;
        public Quaternion rotation = Quaternion.identity;

        /// <summary>
        /// World position is the sum of local positions up the parent chain and ignores the
        /// parents' rotation and scale, which Unity's Transform applies.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
            Host.ActiveChanged(gameObject);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool finished;
    }
}
