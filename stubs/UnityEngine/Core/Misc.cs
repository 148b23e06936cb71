// Stand-ins for small Unity engine types (Unity engine, not available here): SendMessageOptions, GUI
// (immediate-mode buttons are never pressed here) and the Android JNI bridge (no Java here: calls go to
// the stand-in of their class, if any, and otherwise do nothing and return defaults; a Java object
// result is a blank AndroidJavaObject).
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            return false;
        }
    }

    public class AndroidJavaObject
    {
        /// <summary>
        /// Stand-ins of the Java classes (plugins) that the game calls, by class name: each is given
        /// the method name and arguments of a call on the class or on an object it gave, and answers
        /// the result. Calls on any other class do nothing.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<string, System.Func<string, object[], object>> StandIns = new System.Collections.Generic.Dictionary<string, System.Func<string, object[], object>>();

        internal string m_className = string.Empty;

        internal AndroidJavaObject()
        {
        }

        public void Call(string methodName, params object[] args)
        {
            Answer<object>(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Answer<FieldType>(fieldName, new object[0]);
        }

        // A Java object comes back as another blank object of the same class, so chained calls reach
        // the same stand-in (or stay no-ops).
        private T Answer<T>(string member, object[] args)
        {
            System.Func<string, object[], object> standIn;
            object answer = StandIns.TryGetValue(m_className, out standIn) ? standIn(member, args) : null;
            if (answer is T)
                return (T)answer;
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { m_className = m_className } : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            m_className = className ?? string.Empty;
        }
    }
}
