// Stand-in for UnityEngine.GameObject: a named holder of components with a transform, an active
// flag that sends OnEnable/OnDisable down its hierarchy, a tag and a layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the object's components in a list whose first entry is its Transform. AddComponent
    /// first adds any types named by RequireComponent, and adding a Transform type swaps the old
    /// one out through HandOver. SetActive asks Engine to send activation only when
    /// activeInHierarchy really flips.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        private bool _activeSelf = true;
        private Transform _transform;

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, where setting a tag that is
        /// not defined throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
                AddComponent(type);
        }

        internal GameObject(string name, bool register, Transform transform = null)
        {
            this.name = name;
            _transform = transform ?? new Transform();
            _transform.gameObject = this;
            components.Add(_transform);
            if (register)
                Engine.Register(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        internal void ReplaceTransform(Transform t)
        {
            components[components.IndexOf(_transform)] = t;
            _transform = t;
            t.gameObject = this;
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !_activeSelf)
                    return false;
                Transform parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        public void SetActive(bool value)
        {
            if (destroyed || value == _activeSelf)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was == now)
                return;
            if (now)
                Engine.Activate(this);
            else
                Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in ((RequireComponent)a).types)
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
            if (typeof(Transform).IsAssignableFrom(type))
                return AddTransform(type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        Component AddTransform(Type type)
        {
            if (type.IsInstanceOfType(_transform))
                return _transform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            Transform old = _transform;
            old.HandOver(t);
            ReplaceTransform(t);
            old.destroyed = true;
            return t;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return default(T);
            T c = GetComponent<T>();
            if (c != null)
                return c;
            foreach (Transform child in transform.children.ToArray())
            {
                c = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too in this stub, unlike Unity, whose
            // GetComponentInParent without includeInactive skips inactive objects.
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        /// <summary>Calls the method of that name on every script of this object, as the engine sends a message.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Engine.CallMessage((MonoBehaviour)c, methodName, value);
        }

        internal override void DestroyNow()
        {
            Engine.DestroyGameObject(this);
        }
    }
}
