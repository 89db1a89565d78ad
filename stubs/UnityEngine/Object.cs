// Stand-in for the Unity engine: objects, components and transforms, with Unity's meaning.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Unlike Unity, only the original's own components are copied: child objects are not
        /// cloned. MemberwiseClone also leaves arrays and lists shared with the original, where
        /// Unity gives the copy its own copies of serialized fields.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(false);
            foreach (var component in original.components.Skip(1))
                copy.components.Add(component.CopyTo(copy));
            copy.transform.SetParent(parent);
            copy.transform.position = position;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>
        /// Done at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Host.doomed.Add((GameObject)obj);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Awake runs when the object first becomes active in the hierarchy, as a scene load does it.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
                Wake();
        }

        private void Wake()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    child.gameObject.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy)
                Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        /// <summary>
        /// In Unity a tag that is not defined in the project throws; here any string is accepted,
        /// so an unknown tag simply gives null.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal void DestroyNow()
        {
            foreach (var g in Tree().ToArray())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                all.Remove(g);
            }
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// A 2D transform: rotation is about z alone, and scale does not reach the children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        private float localAngle;

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        private float angle => localAngle + (parent == null ? 0 : parent.angle);

        public Vector3 right => Turn(new Vector3(1, 0, 0), angle);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.Turn(localPosition, parent.angle);
            set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.angle);
        }

        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, angle);
            set => localAngle = value.z - (parent == null ? 0 : parent.angle);
        }

        private Vector3 Turn(Vector3 v, float degrees)
        {
            float radians = degrees * System.MathF.PI / 180, cos = System.MathF.Cos(radians), sin = System.MathF.Sin(radians);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        /// <summary>
        /// Only the z part of the axis counts, as a factor on the angle: Rotate(Vector3.forward,
        /// 90) turns by 90 degrees, while Unity would also rotate about x or y.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => localAngle += axis.z * angle;

        /// <summary>
        /// Keeps the world position, as Unity's SetParent does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }
}
