// Stands in for the Unity engine's object model: Object (fake null), GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool destroyed, destroying;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static Object Instantiate(Object original) { return AssetDb.Instantiate(original, null); }
        /// <summary>
        /// The rotation argument is ignored, unlike Unity, which applies it to the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return AssetDb.Instantiate(original, position); }
        public static T Instantiate<T>(T original) where T : Object { return (T)AssetDb.Instantiate(original, null); }
        public static void Destroy(Object obj, float t = 0f) { EngineLoop.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            Component found = null;
            EngineLoop.Visit(c => type.IsInstanceOfType(c) && (found = c) != null);
            return found;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            EngineLoop.Visit(c => { if (c is T t) list.Add(t); return false; });
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool template;   // root of a Resources template: never active, never ticked
        internal bool asset;      // stands for asset content: missing children and engine components get created
        internal bool keep;       // DontDestroyOnLoad
        internal LitJson.JsonData entry;   // the manifest entry a template was built from
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool root)
        {
            this.name = name;
            // Unlike Unity, where plain objects get a Transform, every object here starts with a
            // RectTransform as its first component, which the transform property reads by index.
            components.Add(new RectTransform { go = this });
            if (root) EngineLoop.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag, while Unity throws for a tag that is not defined.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.m_Parent;
                return active && !destroyed && (p is null ? !template : p.go.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            EngineLoop.ActiveChanged(this, was);
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// <summary>
        /// On asset objects a missing engine component is created and returned, where Unity would
        /// give null.
        /// </summary>
        public Component GetComponent(Type type)
        {
            Component c = Get(type);
            if (c is object || !asset) return c;
            Type add = AssetDb.EngineType(type);
            return add == null ? null : Add(add, true);
        }

        internal Component Get(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Add(componentType, true); }

        // Creates the component (through its parameterless constructor), applies the serializer's defaults and, when
        // the object is live and active, runs Awake at once.
        internal Component Add(Type type, bool awake)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            AssetDb.SerializerDefaults(c);
            if (EngineLoop.IsLive(this))
            {
                EngineLoop.Register(c);
                if (awake && c is MonoBehaviour mb) EngineLoop.AwakeOne(mb);
            }
            return c;
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            GameObject found = null;
            EngineLoop.Visit(c =>
            {
                Transform t = c as Transform;
                if (t is null) return false;
                for (int i = parts.Length - 1; i >= 0; i--, t = t.m_Parent)
                    if (t is null ? parts[i] != "" : t.go.name != parts[i]) return false;
                found = c.gameObject;
                return true;
            });
            return found;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length == 0 ? null : all[0];
        }

        /// <summary>
        /// A tag that is not defined just gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            EngineLoop.Visit(c => { if (c is Transform && c.gameObject.CompareTag(tag)) list.Add(c.gameObject); return false; });
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public bool CompareTag(string tag) { return go.CompareTag(tag); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it runs no code, while in Unity it calls OnEnable or
        /// OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(string methodName) { return EngineLoop.StartCoroutine(this, methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value) { return EngineLoop.StartCoroutine(this, methodName, value); }
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(c => c.owner == this && c.name == methodName); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(c => c.owner == this); }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        // Rotation and scale are only stored: the world position is the parent's position plus localPosition.
        public Vector3 position
        {
            get { return m_Parent is null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent is null ? value : value - m_Parent.position; }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { return m_Parent is null ? this : m_Parent.root; } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = go.activeInHierarchy;
            Detach();
            m_Parent = parent;
            if (parent is object) parent.children.Add(this);
            else if (!go.template) EngineLoop.roots.Add(go);
            if (worldPositionStays) position = world;
            EngineLoop.ActiveChanged(go, was);
        }

        internal void Detach()
        {
            if (m_Parent is object) m_Parent.children.Remove(this);
            else EngineLoop.roots.Remove(go);
            m_Parent = null;
        }

        // Slash path below this transform, inactive children included. On asset objects a missing part is created.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = t.children.Find(c => c.go.name == part);
                if (next is null)
                {
                    if (!t.go.asset) return null;
                    next = t.NewChild(part);
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        /// <summary>
        /// On asset objects an index past the end creates children named by their index up to it,
        /// where Unity throws.
        /// </summary>
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count && !go.asset) throw new UnityException("Transform child out of bounds");
            while (children.Count <= index) NewChild(children.Count.ToString());
            return children[index];
        }

        internal Transform NewChild(string childName)
        {
            var g = new GameObject(childName, false) { asset = true };
            g.transform.m_Parent = this;
            children.Add(g.transform);
            return g.transform;
        }

        public void SetAsLastSibling()
        {
            List<Transform> list = m_Parent?.children;
            if (list == null)
            {
                if (EngineLoop.roots.Remove(go)) EngineLoop.roots.Add(go);
                return;
            }
            list.Remove(this);
            list.Add(this);
        }

        public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }
        /// <summary>
        /// The Space argument is ignored, so Space.World and Space.Self both just add to
        /// eulerAngles, unlike Unity.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo) { Rotate(eulers); }
    }

    // Every GameObject's transform is a RectTransform, so GetComponent<RectTransform>() finds it on UI objects.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
