// Stand-in for the Unity engine's player loop (Unity engine, not available here). Not a Unity API: the
// small public entry that the start and the tests drive (Step, Reset, CreateSceneRoot, Scenes,
// ApplicationPause, quitRequested). Lifecycle messages are found by reflection on the method name, as
// Unity does; exceptions thrown by game code are printed and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // What a scene holds: run when a scene of that name loads, with that scene active, to create its
        // root objects. A scene with no entry loads empty.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        // Set by Application.Quit(); the start ends its loop when it sees this.
        public static bool quitRequested { get; internal set; }

        internal static int s_holdNewObjects;       // > 0 while a view, scene root or clone is being built
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        internal static readonly List<Action> s_nextFrame = new List<Action>();
        private static readonly List<Component> s_pendingStart = new List<Component>();
        private static readonly List<KeyValuePair<Object, double>> s_pendingDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private const int PlaceholderDepth = 3;

        internal sealed class InvokeEntry
        {
            internal MonoBehaviour m_owner;
            internal string m_method;
            internal double m_time;
            internal float m_rate;
        }

        // ---------------------------------------------------------------- frame loop

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
                Step();
        }

        public static void Step()
        {
            Time.BeginFrame();
            Input.NextFrame();
            List<Action> actions = new List<Action>(s_nextFrame);
            s_nextFrame.Clear();
            foreach (Action action in actions)
                Guard(action);

            RunPendingStarts();
            double fixedStep = Math.Abs(Time.fixedDeltaTime - (float)Time.FrameSeconds) < 1e-9 ? Time.FrameSeconds : Time.fixedDeltaTime;
            while (Time.s_fixedTime + fixedStep <= Time.s_time + 1e-6)
            {
                Time.s_fixedTime += fixedStep;
                Time.s_fixedSteps++;
                Time.s_inFixed = true;
                Broadcast("FixedUpdate");
                Guard(() => Physics.Step(Time.fixedDeltaTime));
                Time.s_inFixed = false;
                ResumeCoroutines(1);
            }
            RunPendingStarts();
            Broadcast("Update");
            ResumeCoroutines(0);
            RunInvokes();
            Broadcast("LateUpdate");
            ResumeCoroutines(2);
            RunDestroys();
        }

        // Destroys every object, stops every coroutine and resets time, input, scenes and loaded views.
        public static void Reset(string sceneName = "Main")
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.transform.m_parent == null)
                    DestroyNow(go);
            }
            s_objects.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_nextFrame.Clear();
            s_pendingStart.Clear();
            s_pendingDestroy.Clear();
            s_holdNewObjects = 0;
            quitRequested = false;
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            SceneManagement.SceneManager.Reset(sceneName);
        }

        // Creates a scene root object carrying the given components, fills their serialized fields with
        // placeholders (as loading a scene would) and then wakes it (Awake, OnEnable).
        public static GameObject CreateSceneRoot(params Type[] components)
        {
            s_holdNewObjects++;
            GameObject go;
            try
            {
                go = new GameObject(components[0].Name);
                foreach (Type type in components)
                    go.AddComponent(type);
                foreach (Component c in go.m_components.ToArray())
                    FillFields(c, PlaceholderDepth, null);
            }
            finally
            {
                s_holdNewObjects--;
            }
            Release(go);
            return go;
        }

        // Sends OnApplicationPause(paused) to every active component that has it.
        public static void ApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        internal static void Log(string message)
        {
            Console.WriteLine(message);
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Console.WriteLine(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void Broadcast(string message, object arg = null)
        {
            bool needsStart = message == "Update" || message == "LateUpdate" || message == "FixedUpdate";
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c.m_destroyed || !c.isOn || (needsStart && !c.m_started) || !go.activeInHierarchy)
                        continue;
                    if (FindMethod(c.GetType(), message, arg != null) != null)
                        Call(c, message, arg, false);
                }
            }
        }

        private static void RunPendingStarts()
        {
            // Starts run before the first Update; those that a Start creates run in the same pass.
            bool started = true;
            for (int pass = 0; pass < 10 && started; pass++)
            {
                started = false;
                List<Component> pending = new List<Component>(s_pendingStart);
                s_pendingStart.Clear();
                foreach (Component c in pending)
                {
                    if (c.m_destroyed || c.m_started)
                        continue;
                    if (!c.isOn || !c.m_gameObject.activeInHierarchy)
                    {
                        s_pendingStart.Add(c);
                        continue;
                    }
                    c.m_started = true;
                    started = true;
                    Call(c, "Start", null, false);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(entry))
                    continue;
                if (!entry.m_owner)
                {
                    s_invokes.Remove(entry);
                    continue;
                }
                if (Time.s_time + 1e-5 < entry.m_time)
                    continue;
                if (entry.m_rate >= 0f)
                    entry.m_time += Math.Max(entry.m_rate, 1e-4);
                else
                    s_invokes.Remove(entry);
                Call(entry.m_owner, entry.m_method, null, false);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { m_owner = owner, m_method = method, m_time = Time.s_time + time, m_rate = rate });
        }

        // ---------------------------------------------------------------- messages by reflection

        private static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (s_methods.TryGetValue(key, out MethodInfo found))
                return found;
            MethodInfo zeroArg = null, oneArg = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    int count = m.GetParameters().Length;
                    if (count == 0 && zeroArg == null)
                        zeroArg = m;
                    else if (count == 1 && oneArg == null)
                        oneArg = m;
                }
            }
            found = withArg ? (oneArg ?? zeroArg) : zeroArg;
            s_methods[key] = found;
            return found;
        }

        // Calls the named method on the component (0 or 1 parameter). A method that returns an
        // IEnumerator runs as a coroutine unless the caller wants the enumerator back.
        internal static object Call(Component target, string name, object arg, bool returnRoutine)
        {
            MethodInfo m = FindMethod(target.GetType(), name, arg != null);
            if (m == null)
                return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
            // Any message that returns an IEnumerator starts a coroutine here, Awake and Update
            // included, whereas Unity lets only some messages, such as Start, run as coroutines.
            if (!returnRoutine && result is IEnumerator routine && target is MonoBehaviour mb)
                StartCoroutine(mb, routine, null);
            return result;
        }

        // SendMessage: every component of the object that has the method receives it.
        internal static bool Send(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy)
                return false;
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed || FindMethod(c.GetType(), name, arg != null) == null)
                    continue;
                received = true;
                Call(c, name, arg, false);
            }
            return received;
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null || !owner)
                return null;
            if (!owner.m_gameObject.activeInHierarchy)
            {
                Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_owner == (object)owner && match(co))
                {
                    co.m_done = true;
                    s_coroutines.Remove(co);
                }
            }
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (co.m_done)
                return;         // stopped from inside its own step
            if (!more)
            {
                co.m_done = true;
                s_coroutines.Remove(co);
                foreach (Coroutine waiter in s_coroutines.ToArray())
                {
                    if (waiter.m_wait == co && !waiter.m_done && waiter.m_owner)
                        Advance(waiter);
                }
                return;
            }
            object wait = co.m_routine.Current;
            if (wait is IEnumerator nested && !(wait is CustomYieldInstruction))
                wait = StartCoroutine(co.m_owner, nested, null);
            co.m_wait = wait;
            co.m_frame = Time.s_frameCount;
            if (wait is WaitForSeconds w)
                co.m_until = Time.s_time + w.m_Seconds;
            else if (wait is WaitForSecondsRealtime r)
                co.m_until = Time.s_unscaledTime + r.m_Seconds;
            else if (wait is WaitForFixedUpdate)
                co.m_until = Time.s_fixedSteps;
        }

        // phase 0: after Update, 1: after a fixed step, 2: at the end of the frame.
        private static void ResumeCoroutines(int phase)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done)
                    continue;
                if (!co.m_owner || !co.m_owner.m_gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    s_coroutines.Remove(co);
                    continue;
                }
                if (IsReady(co, phase))
                    Advance(co);
            }
        }

        private static bool IsReady(Coroutine co, int phase)
        {
            object wait = co.m_wait;
            if (wait is WaitForFixedUpdate)
                return phase == 1 && Time.s_fixedSteps > co.m_until;
            if (wait is WaitForEndOfFrame)
                return phase == 2;
            if (phase != 0)
                return false;
            if (wait is Coroutine nested)
                return nested.m_done;
            if (Time.s_frameCount <= co.m_frame)
                return false;
            if (wait is WaitForSeconds)
                return Time.s_time + 1e-5 >= co.m_until;
            if (wait is WaitForSecondsRealtime)
                return Time.s_unscaledTime + 1e-5 >= co.m_until;
            if (wait is AsyncOperation op)
                return op.isDone;
            if (wait is CustomYieldInstruction custom)
            {
                try
                {
                    return !custom.keepWaiting;
                }
                catch (Exception e)
                {
                    LogException(e);
                    return true;
                }
            }
            return true;
        }

        // ---------------------------------------------------------------- object life

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            go.m_scene = SceneManagement.SceneManager.s_activeHandle;
        }

        // Awake (once) and OnEnable for a component whose object is active.
        internal static void Activate(Component c)
        {
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                s_pendingStart.Add(c);
                Call(c, "Awake", null, false);
            }
            if (!c.m_destroyed && c.isOn && c.m_gameObject.activeInHierarchy)
                Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c.m_enableSent)
                return;
            c.m_enableSent = true;
            Call(c, "OnEnable", null, false);
        }

        internal static void Disable(Component c)
        {
            if (!c.m_enableSent)
                return;
            c.m_enableSent = false;
            Call(c, "OnDisable", null, false);
        }

        // Runs a change (SetActive, SetParent, a view's release) and sends Awake/OnEnable or OnDisable to
        // the objects of the hierarchy whose active state it changed.
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectTree(root, objects);
            bool[] before = objects.ConvertAll(go => go.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                bool now = go.activeInHierarchy;
                if (now == before[i] || go.m_destroyed)
                    continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c.m_destroyed || go.activeInHierarchy != now)
                        continue;
                    if (now)
                    {
                        Activate(c);
                    }
                    else
                    {
                        Disable(c);
                        if (c is MonoBehaviour mb)
                            StopCoroutines(mb, co => true);
                    }
                }
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.m_children)
                CollectTree(child.m_gameObject, list);
        }

        internal static void MarkAsset(GameObject go, bool isAsset)
        {
            go.m_isAsset = isAsset;
            foreach (Transform child in go.transform.m_children)
                MarkAsset(child.m_gameObject, isAsset);
        }

        // Ends the build of a scene root or clone: it joins the scene and wakes up.
        private static void Release(GameObject go)
        {
            Transform parent = go.transform.m_parent;
            if (parent != null && parent.m_gameObject.m_isAsset)
                return;
            ChangeHierarchy(go, () => MarkAsset(go, false));
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_time + delay));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> entry in s_pendingDestroy.ToArray())
            {
                if (entry.Value > Time.s_time + 1e-5)
                    continue;
                s_pendingDestroy.Remove(entry);
                if (entry.Key)
                    DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> objects = new List<GameObject>();
                CollectTree(go, objects);
                foreach (GameObject g in objects)
                {
                    foreach (Component c in g.m_components.ToArray())
                        Retire(c);
                }
                foreach (GameObject g in objects)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        if (c.m_awoken)
                            Call(c, "OnDestroy", null, false);
                        c.m_destroyed = true;
                    }
                    g.m_destroyed = true;
                    s_objects.Remove(g);
                }
                Transform parent = go.transform.m_parent;
                if (parent != null)
                    parent.m_children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            else if (obj is Component c)
            {
                // Nothing is logged for the refusal here, whereas Unity also reports an error when
                // a Transform is destroyed on its own.
                if (c is Transform)
                    return;     // Unity refuses to destroy a Transform on its own
                Retire(c);
                if (c.m_awoken)
                    Call(c, "OnDestroy", null, false);
                c.m_destroyed = true;
                c.m_gameObject.m_components.Remove(c);
            }
            else if (obj != null)
            {
                obj.m_destroyed = true;
            }
        }

        // OnDisable, and no more coroutines or delayed calls.
        private static void Retire(Component c)
        {
            Disable(c);
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                s_invokes.RemoveAll(i => i.m_owner == (object)mb);
            }
        }

        internal static Object[] FindAll(Type type, bool includeAll)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in s_objects)
            {
                if (go.m_destroyed || (!includeAll && !go.activeInHierarchy))
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.m_components)
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
                }
            }
            Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
            found.CopyTo(result);
            return result;
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Transform parent)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).m_gameObject;
                Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                GameObject clone;
                s_holdNewObjects++;
                try
                {
                    clone = CopyTree(source, map);
                    clone.name = source.name + "(Clone)";
                    foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    {
                        if (pair.Key is Component c && !(c is Transform))
                            CopyFields(c, pair.Value, map);
                    }
                    if (parent != null)
                        clone.transform.SetParent(parent, false);
                }
                finally
                {
                    s_holdNewObjects--;
                }
                Release(clone);
                return (Object)map[original];
            }
            // A shallow copy, so arrays, lists and nested serializable objects stay shared with
            // the original here, whereas Unity's Instantiate copies an asset's serialized data and
            // gives the clone its own copies of them.
            Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.m_activeSelf = source.m_activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                if (c is Behaviour b)
                    ((Behaviour)copy).m_enabled = b.m_enabled;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CopyTree(child.m_gameObject, map);
                childCopy.transform.m_parent = go.transform;
                go.transform.m_children.Add(childCopy.transform);
            }
            return go;
        }

        // Copies what Unity's serializer would: for the game's scripts the serialized fields; for the
        // engine's and widget library's stand-ins (whose state Unity keeps natively) every field.
        // References into the cloned hierarchy point to the clones; arrays, lists and serializable
        // classes are copied by value.
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
            {
                bool all = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || (!all && !IsSerialized(f)))
                        continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map, all));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, bool all)
        {
            if (value == null)
                return null;
            Type t = value.GetType();
            if ((t.IsValueType && !IsSerializableStruct(t)) || value is string || value is Delegate)
                return value;
            if (value is Object obj)
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            if (map.TryGetValue(value, out object done))
                return done;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                if (!t.GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(CopyValue(array.GetValue(i), map, all), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || (all && value is IDictionary))
            {
                object copy = Activator.CreateInstance(t);
                map[value] = copy;
                if (value is IDictionary dict)
                {
                    foreach (DictionaryEntry e in dict)
                        ((IDictionary)copy)[CopyValue(e.Key, map, all)] = CopyValue(e.Value, map, all);
                }
                else
                {
                    foreach (object item in (IList)value)
                        ((IList)copy).Add(CopyValue(item, map, all));
                }
                return copy;
            }
            if ((t.IsSerializable && t.Assembly != typeof(object).Assembly) || (all && t.Assembly == typeof(Object).Assembly))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        // The game's own [Serializable] structs, whose fields Unity serializes as a class's.
        private static bool IsSerializableStruct(Type t)
        {
            return t.IsValueType && t.IsSerializable && !t.IsPrimitive && !t.IsEnum && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly;
        }

        private static bool IsCoreType(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        // A field that Unity would serialize: public or [SerializeField], not static, const, readonly or
        // [NonSerialized], of a type Unity can serialize.
        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                return false;
            return IsSerializableType(f.FieldType, true);
        }

        private static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer)
                return false;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType)
                return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsValueType)
                return t.Assembly != typeof(object).Assembly || t == typeof(decimal);
            return t.IsSerializable && !t.IsAbstract && t.Assembly != typeof(object).Assembly;
        }

        // ---------------------------------------------------------------- placeholders for serialized fields

        // Gives each serialized field of the object that is still null a blank placeholder, as loading a
        // scene or view would (see DESIGN.md). lengths: array/list lengths named by a view file;
        // components: component types that a view file puts on a field's placeholder child. Both are keyed
        // by the placeholder's path under the view's root ("field", "field/inner"), or by the field's
        // name alone at any depth; a placeholder that the view names gets its own fields filled
        // whatever the depth.
        internal static void FillFields(object target, int depth, Dictionary<string, int> lengths, Dictionary<string, Type[]> components = null)
        {
            Transform owner = target is Component c ? c.transform : null;
            FillFields(target, owner, depth, lengths, components);
        }

        private static void FillFields(object target, Transform owner, int depth, Dictionary<string, int> lengths, Dictionary<string, Type[]> components = null, string prefix = "")
        {
            for (Type t = target.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f))
                        continue;
                    object value = f.GetValue(target);
                    try
                    {
                        object filled = Placeholder(f.FieldType, f.Name, value, owner, depth, lengths, components, prefix);
                        if (!ReferenceEquals(filled, value))
                            f.SetValue(target, filled);
                    }
                    catch (Exception e)
                    {
                        Log("Placeholder for " + t.Name + "." + f.Name + " failed:");
                        LogException(e);
                    }
                }
            }
        }

        private static object Placeholder(Type type, string name, object value, Transform owner, int depth, Dictionary<string, int> lengths, Dictionary<string, Type[]> components = null, string prefix = "")
        {
            if (type == typeof(string))
                return value ?? "";
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || isList)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                int length = 0;
                bool given = lengths != null && (lengths.TryGetValue(prefix + name, out length) || lengths.TryGetValue(name, out length));
                if (value != null && (!given || ((ICollection)value).Count >= length))
                    return value;
                IList list = type.IsArray ? Array.CreateInstance(element, length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < length; i++)
                {
                    object item = Placeholder(element, name + "[" + i + "]", null, owner, depth, lengths, components, prefix);
                    if (type.IsArray)
                        list[i] = item;
                    else
                        list.Add(item);
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (!ReferenceEquals(value, null) || owner == null)
                    return value;
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    if (depth <= 0 || type.IsAbstract || type.ContainsGenericParameters)
                        return value;
                    // Unity leaves an unassigned reference null when a scene loads. This stub
                    // instead builds a child object named after the field, carrying the field's
                    // component, so the field is not null while depth remains.
                    GameObject child = new GameObject(name);
                    child.transform.SetParent(owner, false);
                    Component added = type == typeof(GameObject) ? null
                        : type == typeof(Transform) ? child.transform : child.AddComponent(type);
                    // An array's items take the components named for the array.
                    Type[] extra = null;
                    string bare = name.EndsWith("]") ? name.Substring(0, name.LastIndexOf('[')) : name;
                    bool named = components != null && (components.TryGetValue(prefix + name, out extra) || components.TryGetValue(prefix + bare, out extra)
                        || components.TryGetValue(bare, out extra));
                    if (named)
                    {
                        foreach (Type t in extra)
                        {
                            if (child.GetComponent(t) == null)
                                child.AddComponent(t);
                        }
                    }
                    foreach (Component c in child.m_components.ToArray())
                        FillFields(c, child.transform, named ? Math.Max(depth - 1, 1) : depth - 1, lengths, components, prefix + name + "/");
                    return type == typeof(GameObject) ? child : (object)added;
                }
                if (type.IsAbstract)
                    return value;
                // Likewise, an unassigned asset reference gets a fresh instance named after the
                // field here, rather than staying null as it would in Unity.
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            if ((!type.IsValueType || IsSerializableStruct(type)) && IsSerializableType(type, false) && depth > 0)
            {
                // A struct is filled in a copy of its box, which the caller then sets. Its fields are the
                // owner's own level; their placeholders go under an object of the field's name, as a
                // scene nests them.
                value = value == null ? Activator.CreateInstance(type, true) : type.IsValueType ? System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(value) : value;
                Transform holder = owner;
                if (owner != null)
                {
                    holder = new GameObject(name).transform;
                    holder.SetParent(owner, false);
                }
                FillFields(value, holder, depth, lengths, components, owner != null ? prefix + name + "/" : prefix);
            }
            return value;
        }
    }
}
