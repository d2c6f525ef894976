// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        /// <summary>
        /// Only this bool conversion treats destroyed objects as missing; == is not overloaded
        /// here, so a destroyed object still differs from null, unlike in Unity.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component && pair.Key is not Transform)
                {
                    // Only public instance fields are copied, and objects inside them other than
                    // arrays and lists are shared with the original. Unity also copies private
                    // SerializeField fields and gives the copy its own instances of serializable
                    // classes.
                    foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)))
                        {
                            field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.activeSelf = source.activeSelf;
            go.transform.parent = parent;
            go.transform.position = source.transform.position;
            go.transform.eulerAngles = source.transform.eulerAngles;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.GetComponents<Component>().Where(c => c is not Transform))
            {
                map[component] = go.AddComponent(component.GetType());
            }
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, go.transform, map);
            }
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var copy) ? copy : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Takes effect at once, removing objects from the scene immediately, whereas Unity
        /// destroys at the end of the current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.parent = null;
                foreach (var g in go.Hierarchy().ToList())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    Engine.objects.Remove(g);
                }
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                Engine.Wake(this);
            }
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// No Awake is sent on adding, even to an active object; Unity calls Awake immediately.
        /// Here it comes only through Wake, from SetActive(true), Instantiate or a scene switch.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> Hierarchy() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Hierarchy()));

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 worldPosition;
        Vector3 angles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => worldPosition;
            set
            {
                foreach (var child in children)
                {
                    child.position += value - worldPosition;
                }
                worldPosition = value;
            }
        }

        public Vector3 eulerAngles
        {
            get => angles;
            // Setting the angles neither turns nor moves the children, unlike Unity, where
            // children rotate with their parent.
            set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        static float Wrap(float a) => (a % 360 + 360) % 360;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 forward
        {
            get
            {
                float x = angles.x * Mathf.Deg2Rad, y = angles.y * Mathf.Deg2Rad;
                return new Vector3(MathF.Sin(y) * MathF.Cos(x), -MathF.Sin(x), MathF.Cos(y) * MathF.Cos(x));
            }
        }

        public Vector3 up
        {
            get
            {
                float x = angles.x * Mathf.Deg2Rad, y = angles.y * Mathf.Deg2Rad, z = angles.z * Mathf.Deg2Rad;
                return new Vector3(-MathF.Cos(y) * MathF.Sin(z) + MathF.Sin(y) * MathF.Sin(x) * MathF.Cos(z),
                    MathF.Cos(x) * MathF.Cos(z),
                    MathF.Sin(y) * MathF.Sin(z) + MathF.Cos(y) * MathF.Sin(x) * MathF.Cos(z));
            }
        }

        public void Rotate(float x, float y, float z)
        {
            eulerAngles = angles + new Vector3(x, y, z);
        }

        public void LookAt(Vector3 point)
        {
            var d = point - worldPosition;
            eulerAngles = new Vector3(MathF.Atan2(-d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), MathF.Atan2(d.x, d.z), 0) / Mathf.Deg2Rad;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool started;

        internal bool isLive => enabled && !destroyed && gameObject.activeInHierarchy;

        /// <summary>
        /// Runs the first step even when the object is inactive; Unity refuses to start a coroutine
        /// on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double resumeAt;
    }
}
