// Stand-in for UnityEngine.GameObject (Unity engine, not available here): a named holder of components
// with an active state, tag and layer, living in a scene (or, as a loaded view, in no scene).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds components in a list with the transform first, and answers lookups, activation and
    /// messages through Engine.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;            // a loaded view or a clone under construction: never active
        internal int m_scene;
        private readonly Transform m_transform;

        public GameObject(string name)
        {
            this.name = name;
            m_isAsset = Engine.s_holdNewObjects > 0;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any tag string is accepted here, unlike Unity, which throws for an undefined tag.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, unlike Unity, which allows only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    GameObject go = t.m_gameObject;
                    if (!go.m_activeSelf || go.m_isAsset || go.m_destroyed)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
                return;
            Engine.ChangeHierarchy(this, () => m_activeSelf = value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Only each RequireComponent's first type is added here, unlike Unity, which also adds
            // its second and third.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (activeInHierarchy)
                Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return Collect(typeof(T), false, true).ConvertAll(c => (T)(object)c).ToArray();
        }


        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<Component> list = Collect(typeof(T), true, includeInactive);
            return list.Count > 0 ? (T)(object)list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Collect(typeof(T), true, includeInactive).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (t.m_gameObject.activeInHierarchy || t.m_gameObject.m_isAsset)
                {
                    Component c = t.m_gameObject.GetComponent(typeof(T));
                    if (c != null)
                        return (T)(object)c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Engine.Log("SendMessage " + methodName + " has no receiver!");
        }

        // Depth-first from this object: children are searched only when recursing; inactive objects
        // are skipped (with their children) unless includeInactive.
        private List<Component> Collect(Type type, bool recurse, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(type, recurse, includeInactive, list);
            return list;
        }

        private void Collect(Type type, bool recurse, bool includeInactive, List<Component> list)
        {
            // Only activeSelf is checked, so children under an inactive parent are still searched,
            // unlike Unity, which skips objects inactive in the hierarchy.
            if (recurse && !includeInactive && !m_activeSelf)
                return;
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    list.Add(c);
            }
            if (!recurse)
                return;
            foreach (Transform child in m_transform.m_children)
                child.m_gameObject.Collect(type, true, includeInactive, list);
        }
    }
}
