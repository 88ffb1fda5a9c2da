// Stand-in for the Unity engine (UnityEngine): the host that runs simulated frames in Unity's order (Awake/OnEnable when
// a component becomes active, Start before its first Update, Update, coroutines, LateUpdate, end of frame, destroys),
// takes the host's pointer input, and keeps the log. Also Time, Debug, Application, Screen and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Length of one simulated frame in seconds.
        public static float FrameTime = 1f / 30f;

        // Every line written through Debug, in order, since the last Reset.
        public static readonly List<string> Log = new List<string>();

        // Exceptions that the game's callbacks threw (Unity logs them and goes on).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Called when the engine is reset, so that stand-ins can drop their static state.
        public static event Action Resetting;

        // What covers an object from UI input (the mask of a popup opened over it), or null; set by the modality stand-in.
        public static Func<GameObject, GameObject> CoveredBy;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        private static Action s_PendingSceneLoad;
        private static long s_Serial;
        private static bool s_InFrame;

        internal static Vector2 s_PointerPosition;
        internal static bool s_PointerDown;
        internal static bool s_PointerWasDown;
        // How many fingers the pointer is (two for a two-finger drag).
        internal static int s_PointerFingers = 1;

        // Starts over: destroys every object (their OnDisable/OnDestroy run), clears time and the log, and keeps saved
        // state in the given folder.
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in s_Objects.ToList())
            {
                if (go.transform.parent == null && !go.m_Destroyed)
                {
                    DestroyNow(go);
                }
            }
            PlayerPrefs.Save();
            Resetting?.Invoke();
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_PendingSceneLoad = null;
            Log.Clear();
            Exceptions.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            s_PointerDown = s_PointerWasDown = false;
            s_PointerFingers = 1;
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            Resources.Clear();
        }

        // Ends the session as Unity does on quit: OnApplicationQuit to every behaviour, then saved state is written.
        public static void Quit()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToList())
            {
                Call(b, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        // Runs one frame.
        public static void Step()
        {
            s_InFrame = true;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            RunStarts();
            CallEach("Update");
            ResumeCoroutines(false);
            CallEach("LateUpdate");
            // Destroyed objects are gone before the frame is rendered, so before its end.
            ProcessDestroys();
            ResumeCoroutines(true);
            s_InFrame = false;
            ProcessDestroys();
            if (s_PendingSceneLoad != null)
            {
                Action load = s_PendingSceneLoad;
                s_PendingSceneLoad = null;
                load();
                ProcessDestroys();
            }
            s_PointerWasDown = s_PointerDown;
        }

        // The frame's call of that message on each started, enabled behaviour.
        private static void CallEach(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToList())
            {
                if (b.isActiveAndEnabled && !b.m_Destroyed && !s_PendingStart.Contains(b))
                {
                    Call(b, message);
                }
            }
        }

        // Runs frames until the given simulated time has passed.
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // The pointer (mouse or one touch) as the host feeds it; read by Input and the gesture stand-in.
        public static void SetPointer(Vector2 position, bool down)
        {
            s_PointerPosition = position;
            s_PointerDown = down;
        }

        // A tap at a screen point: press for one frame, release for one frame.
        public static void Tap(Vector2 position)
        {
            SetPointer(position, true);
            Step();
            SetPointer(position, false);
            Step();
        }

        // A drag from one screen point to another over some frames, then release.
        public static void Drag(Vector2 from, Vector2 to, int frames = 10)
        {
            Drag(from, to, frames, 1);
        }

        // The same with that many fingers side by side (Input.touchCount while held).
        public static void Drag(Vector2 from, Vector2 to, int frames, int fingers)
        {
            s_PointerFingers = fingers;
            SetPointer(from, true);
            Step();
            for (int i = 1; i <= frames; i++)
            {
                SetPointer(Vector2.Lerp(from, to, (float)i / frames), true);
                Step();
            }
            SetPointer(to, false);
            Step();
            s_PointerFingers = 1;
        }

        // A click on the active UI object of that name, delivered as the EventSystem would: pointer down, up and click
        // to the nearest handlers up the tree. Returns false when nothing took it (touch off, raycasts blocked, no
        // such active object).
        public static bool Click(string objectName)
        {
            GameObject target = UITarget("click", objectName);
            if (target == null)
            {
                return false;
            }
            // A holder that takes no click up its tree passes it to what it shows, as a raycast would: its first child that does.
            if (target.GetComponentInParent<IPointerClickHandler>() == null && target.GetComponentInChildren<IPointerClickHandler>() is Component shown)
            {
                target = shown.gameObject;
            }
            PointerEventData data = new PointerEventData(EventSystem.current) { position = s_PointerPosition, pointerPress = target };
            // Input is handled within a frame: a scene it loads comes at the frame's end, after every listener.
            s_InFrame = true;
            bool taken = ExecuteUp<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            taken |= ExecuteUp<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            taken |= ExecuteUp<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            s_InFrame = false;
            Step();
            return taken;
        }

        // A drag of the active UI object of that name by a screen offset over some frames, from where the pointer is and
        // with the pointer held down along, delivered as the EventSystem would: begin, then a drag each frame, then end,
        // to the nearest handlers up the tree. No click follows it.
        public static bool DragObject(string objectName, Vector2 offset, int frames = 10)
        {
            GameObject target = UITarget("drag", objectName);
            if (target == null)
            {
                return false;
            }
            PointerEventData data = new PointerEventData(EventSystem.current) { position = s_PointerPosition, pointerPress = target };
            SetPointer(data.position, true);
            bool taken = ExecuteUp<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            data.delta = offset / frames;
            for (int i = 0; i < frames; i++)
            {
                data.position += data.delta;
                SetPointer(data.position, true);
                taken |= ExecuteUp<IDragHandler>(target, h => h.OnDrag(data));
                Step();
            }
            SetPointer(data.position, false);
            taken |= ExecuteUp<IEndDragHandler>(target, h => h.OnEndDrag(data));
            Step();
            return taken;
        }

        // The active object of that name that UI input can reach; null, said in the log, when touch is off, a popup's
        // mask covers it, raycasts are blocked above it or there is none. As on a device, the objects new since the last
        // frame have started.
        private static GameObject UITarget(string command, string objectName)
        {
            RunStarts();
            EventSystem system = EventSystem.current;
            if (system == null || !system.isActiveAndEnabled)
            {
                Debug.Log(command + " " + objectName + ": touch is off");
                return null;
            }
            GameObject target = FindObject(objectName);
            if (target == null || !target.activeInHierarchy)
            {
                Debug.Log(command + " " + objectName + ": no such active object");
                return null;
            }
            GameObject cover = CoveredBy?.Invoke(target);
            if (cover != null)
            {
                Debug.Log(command + " " + objectName + ": under the mask of " + cover.name);
                return null;
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts)
                {
                    Debug.Log(command + " " + objectName + ": raycasts are blocked");
                    return null;
                }
            }
            return target;
        }

        // The live object of that name: the last active one, else the last one; null when there is none.
        public static GameObject FindObject(string objectName)
        {
            List<GameObject> named = LiveObjects().Where(go => go.name == objectName).ToList();
            return named.LastOrDefault(go => go.activeInHierarchy) ?? named.LastOrDefault();
        }

        private static bool ExecuteUp<T>(GameObject target, Action<T> action)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length > 0)
                {
                    foreach (T h in handlers)
                    {
                        Guard(() => action(h));
                    }
                    return true;
                }
            }
            return false;
        }

        internal static void Register(GameObject go)
        {
            go.m_Serial = ++s_Serial;
            s_Objects.Add(go);
        }

        // The live objects in creation order (prefab templates left out).
        internal static IEnumerable<GameObject> LiveObjects()
        {
            return s_Objects.Where(go => !go.m_IsAsset && !go.m_Destroyed).ToList();
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Exceptions.Add(e);
                Debug.LogException(e);
            }
        }

        // Calls a Unity message (Awake, Start, Update, ...) declared anywhere in the behaviour's class chain.
        internal static object Call(Behaviour b, string message)
        {
            Type type = b.GetType();
            string key = type.FullName + "." + message;
            if (!s_Methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        break;
                    }
                }
                s_Methods[key] = method;
            }
            object result = null;
            if (method != null)
            {
                Guard(() => result = method.Invoke(b, null));
            }
            return result;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && c.gameObject.activeInHierarchy)
            {
                Activate(b);
            }
        }

        private static void Activate(Behaviour b)
        {
            if (b.m_Destroyed)
            {
                return;
            }
            if (!b.m_Awakened)
            {
                b.m_Awakened = true;
                if (b is MonoBehaviour mb)
                {
                    s_Behaviours.Add(mb);
                    s_PendingStart.Add(mb);
                }
                Call(b, "Awake");
            }
            if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                Call(b, "OnEnable");
            }
        }

        internal static void BehaviourEnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.m_Awakened)
            {
                Activate(b);
            }
            else
            {
                Call(b, b.m_Enabled ? "OnEnable" : "OnDisable");
            }
        }

        // A hierarchy became active or inactive: Awake/OnEnable or OnDisable down the tree, as far as objects below its
        // root are active themselves. Deactivation stops the coroutines of its behaviours.
        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToList())
            {
                if (!(c is Behaviour b))
                {
                    continue;
                }
                if (active)
                {
                    Activate(b);
                }
                else if (b.m_Awakened)
                {
                    if (b.m_Enabled)
                    {
                        Call(b, "OnDisable");
                    }
                    if (b is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, co => true);
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children.ToList())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    HierarchyActiveChanged(child.gameObject, active);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in s_PendingStart.ToList())
            {
                if (b.m_Destroyed)
                {
                    s_PendingStart.Remove(b);
                }
                else if (b.isActiveAndEnabled)
                {
                    s_PendingStart.Remove(b);
                    if (Call(b, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(b, routine, "Start");
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null || owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in s_Coroutines.ToList())
            {
                if (co.m_Owner == (object)owner && match(co))
                {
                    Finish(co);
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            s_Coroutines.Remove(co);
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Advance(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (co.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other.m_Done)
                {
                    continue;
                }
                if (current is WaitForSeconds wait)
                {
                    co.m_ResumeTime = Time.time + wait.m_Seconds;
                }
                co.m_Wait = current ?? co;
                co.m_WaitFrame = Time.frameCount;
                return;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToList())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed)
                {
                    continue;
                }
                object wait = co.m_Wait;
                bool ready;
                if (wait is WaitForEndOfFrame)
                {
                    ready = endOfFrame;
                }
                else if (endOfFrame)
                {
                    ready = false;
                }
                else if (wait is WaitForSeconds)
                {
                    ready = Time.time >= co.m_ResumeTime - 1e-4f;
                }
                else if (wait is Coroutine other && wait != (object)co)
                {
                    ready = other.m_Done;
                }
                else
                {
                    // A frame's wait (yield null) ends in the frame after the one it began in.
                    ready = Time.frameCount > co.m_WaitFrame;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null)
            {
                return;
            }
            if (delay <= 0f && !s_InFrame && Time.frameCount == 0)
            {
                DestroyNow(obj);
                return;
            }
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            foreach (var pair in s_PendingDestroy.ToList())
            {
                if (Time.time >= pair.Value - 1e-4f)
                {
                    s_PendingDestroy.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    HierarchyActiveChanged(go, false);
                }
                DestroyTree(go);
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.m_Awakened && b.isActiveAndEnabled)
                {
                    Call(b, "OnDisable");
                }
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToList())
            {
                DestroyComponent(c);
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
            foreach (Transform child in go.transform.m_Children.ToList())
            {
                DestroyTree(child.gameObject);
            }
        }

        // A component's end: OnDestroy once it has woken, its coroutines stopped.
        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.m_Awakened)
            {
                Call(b, "OnDestroy");
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb, co => true);
                    s_Behaviours.Remove(mb);
                }
            }
            c.m_Destroyed = true;
        }

        // Loads a scene at the end of the running frame, as Unity does; at once outside a frame.
        internal static void LoadScene(Action load)
        {
            if (s_InFrame)
            {
                s_PendingSceneLoad = load;
            }
            else
            {
                load();
            }
        }

        // Destroys every root object of the running scene (those kept with DontDestroyOnLoad stay).
        internal static void UnloadScene()
        {
            foreach (GameObject go in LiveObjects())
            {
                if (go.transform.parent == null && !go.m_DontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }

        internal static Object Instantiate(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = ViewBuilder.CloneTree(source);
            GameObject copy = (GameObject)map[source];
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.m_Parent = parent;
                parent.m_Children.Add(copy.transform);
            }
            GoLive(copy);
            return map[original];
        }

        // Brings a built tree (a scene or a prefab copy) to life: Awake and OnEnable down the active objects.
        internal static void GoLive(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.m_IsAsset = false;
            }
            if (root.activeInHierarchy)
            {
                HierarchyActiveChanged(root, true);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        // 0 pauses the game's time: tweens and timed waits stand still while frames go on.
        public static float timeScale = 1f;
    }

    public static class Screen
    {
        public static int width = 1366;
        public static int height = 768;
    }

    public static class Input
    {
        public static bool multiTouchEnabled = true;

        // The fingers on the screen: the held pointer's, all at its place.
        public static int touchCount
        {
            get { return EngineHost.s_PointerDown ? EngineHost.s_PointerFingers : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return new Touch { fingerId = index, position = EngineHost.s_PointerPosition };
        }

        public static Vector3 mousePosition
        {
            get { return EngineHost.s_PointerPosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && EngineHost.s_PointerDown;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && EngineHost.s_PointerDown && !EngineHost.s_PointerWasDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !EngineHost.s_PointerDown && EngineHost.s_PointerWasDown;
        }
    }

    public static class Debug
    {
        private static void Write(string line)
        {
            EngineHost.Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write(message?.ToString());
        }

        public static void LogWarning(object message)
        {
            Write("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Write("[Error] " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("[Error] " + string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write("[Exception] " + exception);
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin");

        // A built player, never the editor.
        public static bool isEditor
        {
            get { return false; }
        }

        // The host runs on a desktop.
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }
    }

    // Saved key/values, kept as a JSON file in Application.persistentDataPath; written by Save and on quit.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values = new Dictionary<string, object>();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        internal static void Load()
        {
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return;
            }
            using (var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(FilePath)))
            {
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    object v;
                    switch (p.Value.ValueKind)
                    {
                        case System.Text.Json.JsonValueKind.String:
                            v = p.Value.GetString();
                            break;
                        default:
                            v = p.Value.TryGetInt32(out int i) ? (object)i : (float)p.Value.GetDouble();
                            break;
                    }
                    s_Values[p.Name] = v;
                }
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(s_Values));
        }

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void SetString(string key, string value) { s_Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }
    }
}
