// Stand-in for the Unity engine, not Unity's code: the objects, components and behaviours that the
// game's scripts use, with only the members that they call.
using System.Collections.Generic;

namespace UnityEngine
{
    // ########################################################################
    // Base of everything the engine owns; a destroyed object compares equal to null
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.Destroy(obj, t);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xIsNull = ReferenceEquals(x, null) || x.destroyed;
            bool yIsNull = ReferenceEquals(y, null) || y.destroyed;
            if (xIsNull || yIsNull)
            {
                return xIsNull && yIsNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object otherObject && this == otherObject;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return this.name + " (" + this.GetType().Name + ")";
        }
    }

    // ########################################################################
    // An object of the scene: a name, a tag, a transform and its components
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            this.AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return (Transform)this.components[0]; }
        }

        public bool activeInHierarchy
        {
            get { return this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// The name is matched whole in this stub, unlike Unity, where a name containing '/' is
        /// followed down the hierarchy like a path.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.Find(gameObject => gameObject.activeInHierarchy && gameObject.name == name);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(gameObject => gameObject.activeInHierarchy && gameObject.tag == tag).ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            this.components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)this.components.Find(component => component is T);
        }

        /// <summary>
        /// Activating sends nothing in this stub, unlike Unity, which calls OnEnable on the enabled
        /// behaviours of an object that becomes active in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            if (!value && this.activeInHierarchy)
            {
                Engine.SendToTree(this, "OnDisable", true);
            }
            this.activeSelf = value;
        }
    }

    // ########################################################################
    // A part of a game object
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return this.gameObject.transform; }
        }

        public override string name
        {
            get { return this.gameObject.name; }
            set { this.gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return this.gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform transform = this.transform; transform != null; transform = transform.parent)
            {
                T component = transform.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }
    }

    // ########################################################################
    // Position of an object: its parent's position plus its local position (no rotation, no scale)
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get { return this.parent == null ? this.localPosition : this.parent.position + this.localPosition; }
            set { this.localPosition = this.parent == null ? value : value - this.parent.position; }
        }

        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = this.position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            this.position = worldPosition;
        }
    }

    // ########################################################################
    // A component that can be enabled and disabled
    public class Behaviour : Component
    {
        internal bool started;

        public bool enabled = true;

        public bool isActiveAndEnabled
        {
            get { return this.enabled && this.gameObject.activeInHierarchy; }
        }
    }

    // ########################################################################
    // Base of the game's scripts: the engine calls their messages (Start, Update, ...) by name
    public class MonoBehaviour : Behaviour
    {
    }
}
