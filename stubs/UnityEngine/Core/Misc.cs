// Stand-ins for small Unity engine types (Unity engine, not available here): SendMessageOptions, GUI
// (immediate-mode buttons are never pressed here) and the Android JNI bridge (no Java here: calls do
// nothing and return defaults; a Java object result is a blank AndroidJavaObject).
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
        internal AndroidJavaObject()
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Blank<ReturnType>();
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Blank<ReturnType>();
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Blank<FieldType>();
        }

        // A Java object comes back as another blank object, so chained calls stay no-ops.
        private static T Blank<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
