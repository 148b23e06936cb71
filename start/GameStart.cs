// The start: does the engine's part of running the game (see DESIGN.md, "The start and the typed
// commands"). It starts the server stand-ins on 127.0.0.1, points the game's resource-server setting at
// them, creates the scene's root objects, runs frames and takes the typed commands. The tests start the
// game through the same calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using MiniGolfKing.Client;
using Servers;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameStart
{
    public const int FramesPerSecond = 60;

    // The server stand-ins that Start() began (null before).
    public static StandInServers servers { get; private set; }

    // Where PlayerPrefs are kept unless a setting names a file: the user's data folder.
    public static string DefaultPrefsFile
    {
        get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "minigolf-start", "playerprefs.json"); }
    }

    // Starts the server stand-ins on free loopback ports, points the resource-server setting at them,
    // sets where PlayerPrefs are kept (null: the default file) and creates the scene. playersFile: where
    // the game server keeps its players (null: its setting or default file). serversUrl: the addresses
    // of stand-ins that another start runs (its resource server's, then its push server's, as it prints
    // them); the settings point at them and none are started.
    public static StandInServers Start(string prefsFile = null, string dataFolder = null, string playersFile = null, string serversUrl = null)
    {
        if (string.IsNullOrEmpty(serversUrl))
        {
            servers = StandInServers.Start(dataFolder, 0, playersFile);
            serversUrl = servers.ResourceServerUrl + "," + servers.Push.Url;
            Console.WriteLine("[Start] server stand-ins at " + serversUrl);
        }
        // The resource server's address, then the push server's.
        string[] urls = serversUrl.Split(',');
        CNetworkManager.ResourceServerURL = urls[0];
        GCMManager.PushServerURL = urls[urls.Length - 1];
        PlayerPrefs.filePath = string.IsNullOrEmpty(prefsFile) ? DefaultPrefsFile : prefsFile;
        CreateScene();
        return servers;
    }

    // Stops the server stand-ins.
    public static void Stop()
    {
        if (servers != null)
            servers.Dispose();
        servers = null;
    }

    // The scene's root objects: those the code finds with FindObjectOfType and cannot make itself, and
    // those whose inspector fields the scene fills. Their fields get placeholders, as loading does.
    public static readonly Type[] SceneRoots =
    {
        typeof(PhaseManager),
        typeof(PhaseInitialize),
        typeof(PhaseMiniGolfTitle),
        typeof(PhaseMiniGolfMainMenu),
        typeof(PhaseMiniGolf),
        typeof(PhaseMiniGolfResult),
        typeof(PrefabManager),
        typeof(UIPopupPanelManager),
        typeof(AdJustManager),
        typeof(GolfBallController),
        typeof(GolfEffectManager),
        typeof(PushManager),
    };

    // Empties the engine and creates the scene's root objects.
    public static void CreateScene()
    {
        Engine.Reset("Main");
        s_frames = 0;
        foreach (Type type in SceneRoots)
        {
            // A root whose scene values a view holds (Resources/SceneRoots/TYPE) is loaded from it.
            Object view = Resources.Load("SceneRoots/" + type.Name);
            if (view != null)
                Object.Instantiate(view).name = type.Name;
            else
                Engine.CreateSceneRoot(type);
        }
        // The in-game camera: GolfFollowCamera reads the Camera beside it in Awake.
        Engine.CreateSceneRoot(typeof(GolfFollowCamera), typeof(Camera));
        // Push registration: the plugin answers the object that GCMManager names after itself.
        Engine.CreateSceneRoot(typeof(GCMManager), typeof(GcmPlugin));

        // The maps the code loads as scenes by name: each scene's content is the view of that name
        // under Resources/Scenes.
        string scenes = Path.Combine(Resources.folder, "Scenes");
        if (Directory.Exists(scenes))
        {
            foreach (string file in Directory.GetFiles(scenes, "*.prefab"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                Engine.Scenes[name] = () => Object.Instantiate(Resources.Load("Scenes/" + name)).name = name;
            }
        }
    }

    // Reads commands, one a line, until `quit` or the end of input. In real time the frames run at 60
    // a second, also while no command has come; otherwise frames run only on `wait`.
    public static void Run(TextReader input, TextWriter output, bool realTime = false)
    {
        if (!realTime)
        {
            string line;
            while (!Engine.quitRequested && (line = input.ReadLine()) != null)
            {
                if (!Execute(line, output))
                    break;
            }
            return;
        }

        Queue<string> lines = new Queue<string>();
        bool ended = false;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                lock (lines)
                    lines.Enqueue(line);
            }
            lock (lines)
                ended = true;
        });
        reader.IsBackground = true;
        reader.Start();

        s_realTime = true;
        try
        {
            while (!Engine.quitRequested)
            {
                string line = null;
                bool done;
                lock (lines)
                {
                    if (lines.Count > 0)
                        line = lines.Dequeue();
                    done = ended && lines.Count == 0 && line == null;
                }
                if (done)
                    break;
                if (line == null)
                {
                    Wait(1);
                    continue;
                }
                if (!Execute(line, output))
                    break;
            }
        }
        finally
        {
            s_realTime = false;
        }
    }

    private static bool s_realTime;
    private static readonly Stopwatch s_clock = Stopwatch.StartNew();
    private static double s_nextFrameAt;
    private static long s_frames;

    // Runs one typed command; false for `quit`.
    public static bool Execute(string line, TextWriter output)
    {
        string text = line.Trim();
        if (text.Length == 0 || text.StartsWith("#"))
            return true;
        string[] parts = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string rest = text.Substring(parts[0].Length).Trim();
        try
        {
            switch (parts[0])
            {
                case "show":
                    Show(output);
                    return true;
                case "click":
                    if (!Click(rest))
                        output.WriteLine("no active object at " + rest);
                    return true;
                case "type":
                    if (!TypeText(parts[1], rest.Substring(parts[1].Length).Trim()))
                        output.WriteLine("no active text field at " + parts[1]);
                    return true;
                case "touch":
                    Touch(float.Parse(parts[1]), float.Parse(parts[2]));
                    return true;
                case "drag":
                    Drag(float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3]), float.Parse(parts[4]));
                    return true;
                case "back":
                    Back();
                    return true;
                case "pause":
                case "resume":
                    // The app goes to the background or comes back (OnApplicationPause).
                    Engine.ApplicationPause(parts[0] == "pause");
                    return true;
                case "wait":
                    Wait(int.Parse(parts[1]));
                    return true;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + parts[0] + " (show, click PATH, type PATH TEXT, touch X Y, drag X1 Y1 X2 Y2, back, pause, resume, wait N, quit)");
                    return true;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            output.WriteLine("bad command: " + text);
            return true;
        }
    }

    // Runs frames; in real time paced at 60 a second.
    public static void Wait(int frames)
    {
        for (int i = 0; i < frames && !Engine.quitRequested; i++)
        {
            if (s_realTime)
            {
                double now = s_clock.Elapsed.TotalSeconds;
                if (s_nextFrameAt > now)
                    Thread.Sleep(TimeSpan.FromSeconds(s_nextFrameAt - now));
                s_nextFrameAt = Math.Max(s_nextFrameAt, now) + 1.0 / FramesPerSecond;
            }
            Engine.Step();
            s_frames++;
        }
    }

    public static void Touch(float x, float y)
    {
        InputFeed.Touch(x, y);
    }

    public static void Drag(float x1, float y1, float x2, float y2)
    {
        InputFeed.Drag(x1, y1, x2, y2);
    }

    public static void Back()
    {
        InputFeed.Back();
    }

    // Sends the NGUI click (the OnClick message) to the active object at the path; false if none.
    public static bool Click(string path)
    {
        GameObject go = Find(path);
        if (go == null)
            return false;
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }

    // Types the text into the active text field (UIInput) at the path in place of its value, as the
    // keyboard does; false if none.
    public static bool TypeText(string path, string text)
    {
        GameObject go = Find(path);
        UIInput input = go != null ? go.GetComponent<UIInput>() : null;
        if (input == null)
            return false;
        input.value = text;
        return true;
    }

    // The active object at the path root/child/..., or null.
    public static GameObject Find(string path)
    {
        foreach (Transform t in ActiveTransforms())
        {
            if (PathOf(t) == path)
                return t.gameObject;
        }
        return null;
    }

    // The active objects that draw something, by path, with their label text, sprite or texture, or
    // their place in the world (and size).
    public static List<string> Shown()
    {
        List<string> lines = new List<string>();
        foreach (Transform t in ActiveTransforms())
        {
            foreach (UIWidget widget in t.gameObject.GetComponents<UIWidget>())
            {
                if (!widget.enabled)
                    continue;
                string path = PathOf(t);
                // What draws nothing (an empty label, a sprite with no name, a texture with none) is left out.
                if (widget is UILabel label && !string.IsNullOrEmpty(label.text))
                    lines.Add(path + " label \"" + label.text.Replace("\n", "\\n") + "\"");
                else if (widget is UISprite sprite && !string.IsNullOrEmpty(sprite.spriteName))
                    lines.Add(path + " sprite " + sprite.spriteName);
                else if (widget is UITexture texture && texture.mainTexture != null)
                    lines.Add(path + " texture " + texture.mainTexture.name);
            }
            // A 3D object (a ball, say) draws at its place in the world, and at its size when it is not 1.
            Renderer renderer = t.gameObject.GetComponent<Renderer>();
            if (renderer != null && renderer.enabled)
                lines.Add(PathOf(t) + " at " + t.position + (Math.Abs(t.lossyScale.x - 1f) > 0.01f ? " size " + t.lossyScale.x.ToString("0.0#", System.Globalization.CultureInfo.InvariantCulture) : ""));
        }
        return lines;
    }

    public static void Show(TextWriter output)
    {
        List<string> lines = Shown();
        output.WriteLine("--- show (frame " + s_frames + ", " + lines.Count + " shown)");
        foreach (string line in lines)
            output.WriteLine(line);
        output.WriteLine("---");
    }

    // Active objects in hierarchy order: each root, then its children depth first.
    private static List<Transform> ActiveTransforms()
    {
        List<Transform> list = new List<Transform>();
        foreach (Object o in Object.FindObjectsOfType(typeof(Transform)))
        {
            Transform t = (Transform)o;
            if (t.parent == null)
                Collect(t, list);
        }
        return list;
    }

    private static void Collect(Transform t, List<Transform> list)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        list.Add(t);
        for (int i = 0; i < t.childCount; i++)
            Collect(t.GetChild(i), list);
    }

    // root/child/...; an object after siblings of its name gets "#N" (N from 2) so that each has a path.
    private static string PathOf(Transform t)
    {
        StringBuilder sb = new StringBuilder();
        for (Transform p = t; p != null; p = p.parent)
        {
            int same = 1;
            for (int i = 0; p.parent != null && p.parent.GetChild(i) != p; i++)
            {
                if (p.parent.GetChild(i).name == p.name)
                    same++;
            }
            sb.Insert(0, p.name + (same > 1 ? "#" + same : "") + (p == t ? "" : "/"));
        }
        return sb.ToString();
    }
}
