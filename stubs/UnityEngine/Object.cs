// A plain stand-in for the Unity engine, written from this project's callers: objects, game
// objects, components and transforms, with Unity's null rules for destroyed objects.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // true once a Destroy has taken effect at the end of a frame
        internal virtual bool destroyed => false;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a) ? a : null, Alive(b) ? b : null);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        // Makes a live copy of a prefab or object, children included, and runs its Awake before it returns.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = Copy((GameObject)(Object)original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            Engine.Awake();
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.SetParent(parent);
            copy.transform.position = original.transform.position;
            foreach (Component part in original.components_.Where(part => !(part is Transform)))
            {
                Component made = copy.AddComponent(part.GetType(), false);
                // fields of value, string and Object types; collections keep their fresh value
                for (System.Type type = part.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.FieldType.IsValueType || field.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(field.FieldType))
                        {
                            field.SetValue(made, field.GetValue(part));
                        }
                    }
                }
            }
            foreach (Transform child in original.transform.children_)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        // takes effect at the end of the frame, children included
        public static void Destroy(Object obj)
        {
            Engine.doomed_.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).persistent_ = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects_.SelectMany(o => o.components_).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components_ = new List<Component>();
        internal bool destroyed_, persistent_;

        // a new object joins the active scene
        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform), false);
            Engine.objects_.Add(this);
        }

        public Transform transform { get; }
        internal override bool destroyed => destroyed_;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Awake runs at once, except while a scene is built: then it runs once the scene stands.
        public Component AddComponent(System.Type type) => AddComponent(type, !Engine.building_);

        internal Component AddComponent(System.Type type, bool awake)
        {
            Component part = (Component)System.Activator.CreateInstance(type);
            part.gameObject = this;
            components_.Add(part);
            if (part is MonoBehaviour behaviour)
            {
                Engine.awaiting_.Add(behaviour);
            }
            if (awake)
            {
                Engine.Awake();
            }
            return part;
        }

        public T GetComponent<T>() => components_.OfType<T>().FirstOrDefault();

        // this object's components first, then its children's, depth first
        public T[] GetComponentsInChildren<T>() => components_.OfType<T>().Concat(transform.children_.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects_.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal bool started_;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool destroyed => gameObject.destroyed_;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    // Awake, Start, Update and OnMouseOver are found by name and called by Engine.
    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 forward = Vector3.forward;
        internal readonly List<Transform> children_ = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent = newParent;
            newParent?.children_.Add(this);
        }

        // both turn about a world axis
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            eulerAngles += axis * angle;
        }

        public void LookAt(Transform target)
        {
            forward = (target.position - position).normalized;
        }
    }
}
