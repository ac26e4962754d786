// Stand-in for the Unity engine, not Unity itself: objects, game objects, components and
// transforms as plain fields and lists, with only the members that PoseMod calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        internal virtual bool IsDestroyed => destroyed;

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDestroyed, bNull = b is null || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform)
                    Destroy(child.gameObject);
                g.transform.SetParent(null, false);
                g.destroyed = true;
                GameObject.all.Remove(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity can also clone a component and return the clone's component. This stub accepts
            // only a GameObject, and any other original throws InvalidCastException.
            var source = (GameObject)(Object)original;
            var copy = Clone(source, null);
            copy.transform.localPosition = source.transform.position;
            copy.transform.localEulerAngles = source.transform.eulerAngles;
            copy.name = source.name + "(Clone)";
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original);
            var transform = ((GameObject)(Object)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        private static GameObject Clone(GameObject source, Transform parent)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                // The clone's fields are a shallow copy, so lists and references are shared with
                // the source. No Awake runs on the copies, unlike Unity's Instantiate.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in source.transform)
                Clone(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>
        /// Active objects only; the array's element type is the type asked for.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) => Find(type, false);

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])Find(typeof(T), false);

        internal static Object[] Find(Type type, bool inactive)
        {
            var found = new List<Object>();
            foreach (var g in GameObject.all)
            {
                if (!inactive && (g.asset || !g.activeInHierarchy))
                    continue;
                if (type.IsInstanceOfType(g))
                    found.Add(g);
                found.AddRange(g.components.Where(type.IsInstanceOfType));
            }
            var result = Array.CreateInstance(type, found.Count);
            Array.Copy(found.ToArray(), result, found.Count);
            return (Object[])result;
        }

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).keep = true;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        /// <summary>Loaded from an asset bundle: not in the scene.</summary>
        internal bool asset;
        internal bool keep;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            all.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Names are compared whole. Unity also reads a name containing / as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) => FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Awake runs at once, as in Unity.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            UnityHost.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>
        /// Depth first, this object first.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return new T[0];
            var found = components.OfType<T>().ToList();
            foreach (Transform child in transform)
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }

        /// <summary>
        /// From this object up to the root.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            for (var t = transform; !(t is null); t = t.parent)
                found.AddRange(t.gameObject.components.OfType<T>());
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool IsDestroyed => destroyed || gameObject.destroyed;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// The host calls Awake, Start, Update and OnGUI by name, private ones too.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>
    /// World values are the parent's world values plus the local ones; no parent rotation or
    /// scale is applied. As in Unity, world euler angles read back within 0 to 360.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        /// <summary>
        /// Unity reads local euler angles back from the rotation, within 0 to 360. This field
        /// returns exactly what was stored, so -30 stays -30.
        /// </summary>
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Vector3 eulerAngles
        {
            get => Quaternion.Wrap(parentTransform is null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles);
            set => localEulerAngles = parentTransform is null ? value : value - parentTransform.eulerAngles;
        }

        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }

        public Quaternion localRotation { get => Quaternion.Euler(localEulerAngles); set => localEulerAngles = value.eulerAngles; }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldAngles = eulerAngles;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = worldAngles;
            }
        }

        /// <summary>
        /// Turns the object's forward axis (z) to the target.
        /// </summary>
        public void LookAt(Transform target)
        {
            var d = target.position - position;
            double toDegrees = 180 / Math.PI;
            eulerAngles = new Vector3((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * toDegrees), (float)(Math.Atan2(d.x, d.z) * toDegrees), 0);
        }

        /// <summary>
        /// The direct children, as they were when the enumeration began.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
