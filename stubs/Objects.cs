// Stands in for the Unity engine, which does not run here: objects, components, transforms and
// the life cycle (Awake, OnEnable, OnDisable) as Unity runs it for the scripts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        public HideFlags hideFlags;

        /// <summary>
        /// Here an object is false only when the reference is null. Unity also treats a destroyed
        /// object as false.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null);
        }

        /// <summary>
        /// Clones a GameObject with its children and a copy of each component's fields; the copy
        /// then wakes as any object does.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            // Anything other than a GameObject fails this cast. Unity's Instantiate also clones
            // from a component and returns the copy's component.
            GameObject copy = ((GameObject)original).Clone(null);
            copy.Refresh();
            return copy;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject.scene)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (type.IsInstanceOfType(c))
                            return c;
                    }
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Every object made since the host last cleared it, in order of making.
        /// </summary>
        public static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            Attach(new Transform());
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public void SetActive(bool value)
        {
            active = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            component.Refresh();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T)
                    return (T)c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            // Inactive children are searched too, unlike Unity's default, which returns only
            // components on active objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>
        /// Calls the method of that name on each component that has one, if this object is active.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component answers is dropped silently here. Unity's default
            // options log an error for it.
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                    c.Send(methodName, value);
            }
        }

        /// <summary>
        /// Brings the components of this object and its children in line with their activity.
        /// </summary>
        internal void Refresh()
        {
            foreach (Component c in components.ToArray())
                c.Refresh();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Refresh();
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.parent = parent;
            for (int i = 1; i < components.Count; i++)
                copy.Attach(components[i].Copy());
            foreach (Transform child in transform.children)
                child.gameObject.Clone(copy.transform);
            return copy;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, live;

        public Transform transform { get { return gameObject.transform; } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void Refresh()
        {
        }

        internal Component Copy()
        {
            // The copy is shallow, so references still point at the original's objects. Unity
            // redirects references inside the cloned hierarchy to the copies.
            Component c = (Component)MemberwiseClone();
            c.awoken = false;
            c.live = false;
            return c;
        }

        internal void Send(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                on = value;
                Refresh();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Awake once, when the object is first active; then OnEnable or OnDisable whenever being
        /// enabled and active changes.
        /// </summary>
        internal override void Refresh()
        {
            if (!awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                Send("Awake", null);
            }
            bool now = enabled && gameObject.activeInHierarchy;
            if (live != now)
            {
                live = now;
                Send(now ? "OnEnable" : "OnDisable", null);
            }
        }

        /// <summary>
        /// The host's frame step: sends the message to every enabled script of an active object.
        /// </summary>
        public static void Run(string message)
        {
            // Every live script with the method gets OnPostRender here, while Unity sends it only
            // to scripts on a camera's object. Start is never sent.
            foreach (GameObject go in GameObject.scene.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c.live)
                        c.Send(message, null);
                }
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // The local pose is kept and the world pose changes. Unity's parent setter keeps
                // the world pose instead.
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        public Vector3 position { get { return parent == null ? localPosition : parent.TransformPoint(localPosition); } }
        public Quaternion rotation { get { return parent == null ? localRotation : parent.rotation * localRotation; } }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
                localRotation = localRotation * turn;
            else
                localRotation = localRotation * Quaternion.Inverse(rotation) * turn * rotation;
        }

        /// <summary>
        /// Moves along this transform's own axes (Space.Self, the only one the scripts use).
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            localPosition = localPosition + localRotation * translation;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            // This stub keeps no scale, unlike Unity's TransformPoint, which also applies scale.
            return position + rotation * point;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Quaternion.Inverse(rotation) * (point - position);
        }
    }
}
