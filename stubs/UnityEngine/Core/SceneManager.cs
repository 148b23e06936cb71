// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): scenes by name holding
// root objects. A scene's content comes from Engine.Scenes; a scene with none loads empty. Loading and
// unloading finish on the next frame, as in Unity.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal int m_Handle;

        public string name { get { return SceneManager.Find(m_Handle)?.m_name; } }
        public bool isLoaded { get { return SceneManager.Find(m_Handle)?.m_loaded ?? false; } }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.s_objects)
            {
                if (go.m_scene == m_Handle && !go.m_isAsset && !go.m_destroyed && go.transform.parent == null)
                    roots.Add(go);
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            internal int m_handle;
            internal string m_name;
            internal bool m_loaded;
        }

        internal const int DontDestroyHandle = -1;
        private static readonly List<SceneData> s_scenes = new List<SceneData>();
        private static int s_nextHandle = 1;
        internal static int s_activeHandle;

        static SceneManager()
        {
            Reset("Main");
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData data = s_scenes.Find(s => s.m_name == name);
            return new Scene { m_Handle = data != null ? data.m_handle : 0 };
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = Find(scene.m_Handle);
            if (data == null || !data.m_loaded)
                return false;
            s_activeHandle = data.m_handle;
            return true;
        }

        /// <summary>
        /// A child object is moved with its subtree but stays under its parent, so it ends up in a
        /// different scene from that parent. Unity only moves root objects and refuses others.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go && Find(scene.m_Handle) != null)
                MoveToScene(go, scene.m_Handle);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            SceneData data = new SceneData { m_handle = s_nextHandle++, m_name = sceneName };
            s_scenes.Add(data);
            Engine.s_nextFrame.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (SceneData old in s_scenes.ToArray())
                    {
                        if (old != data)
                            Unload(old);
                    }
                }
                int active = s_activeHandle;
                s_activeHandle = data.m_handle;
                if (Engine.Scenes.TryGetValue(sceneName, out System.Action build))
                    build();
                data.m_loaded = true;
                if (mode == LoadSceneMode.Additive && Find(active) != null)
                    s_activeHandle = active;
            });
        }

        /// <summary>
        /// This also unloads the last remaining scene, which leaves none and keeps the old active
        /// handle. Unity refuses to unload the last loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = Find(scene.m_Handle);
            if (data == null)
                return null;
            AsyncOperation op = new AsyncOperation();
            Engine.s_nextFrame.Add(() =>
            {
                Unload(data);
                op.isDone = true;
            });
            return op;
        }

        internal static SceneData Find(int handle)
        {
            return s_scenes.Find(s => s.m_handle == handle);
        }

        internal static void MoveToScene(GameObject go, int handle)
        {
            go.m_scene = handle;
            foreach (Transform child in go.transform.m_children)
                MoveToScene(child.m_gameObject, handle);
        }

        private static void Unload(SceneData data)
        {
            foreach (GameObject root in new Scene { m_Handle = data.m_handle }.GetRootGameObjects())
                Engine.DestroyNow(root);
            s_scenes.Remove(data);
            if (s_activeHandle == data.m_handle && s_scenes.Count > 0)
                s_activeHandle = s_scenes[0].m_handle;
        }

        internal static string ActiveSceneName()
        {
            return Find(s_activeHandle)?.m_name ?? "";
        }

        internal static void Reset(string firstScene)
        {
            s_scenes.Clear();
            SceneData first = new SceneData { m_handle = s_nextHandle++, m_name = firstScene, m_loaded = true };
            s_scenes.Add(first);
            s_activeHandle = first.m_handle;
        }
    }
}
