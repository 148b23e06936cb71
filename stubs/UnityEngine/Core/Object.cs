// Stand-in for UnityEngine.Object (Unity engine, not available here): the base of every engine object.
// A destroyed object compares equal to null, as in Unity; Destroy takes effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        private string m_name = "";

        /// <summary>
        /// Reading or setting name on a destroyed object still works here, unlike Unity, which
        /// throws a MissingReferenceException.
        /// </summary>
        public string name
        {
            get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.name : m_name; }
            set
            {
                if (this is Component c && c.m_gameObject != null)
                    c.m_gameObject.name = value;
                else
                    m_name = value ?? "";
            }
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.m_destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !x, yNull = !y;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && !this);
        }

        public override int GetHashCode()
        {
            // The hash is the runtime's identity hash for this instance, not the instance ID that
            // Unity returns, so the values differ from Unity's.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
                Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
                Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go)
                SceneManagement.SceneManager.MoveToScene(go.transform.root.gameObject, SceneManagement.SceneManager.DontDestroyHandle);
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Engine.Clone(original, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, parent);
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.FindAll(type, false);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }
    }
}
