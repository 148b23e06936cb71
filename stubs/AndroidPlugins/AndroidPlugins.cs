// Stand-ins for the game's Android plugins (Java code, not available here), answering the calls that
// the game makes through the JNI bridge: the GCM plugin (com.galnevex.plugin.GcmPlugin) issues a
// registration id and sends it to the object that asked, as the plugin's UnitySendMessage does; the
// local push plugin (com.valredor.plugins.LocalPush) keeps the notifications scheduled.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AndroidPlugins
{
    public sealed class Notification
    {
        public long Seconds;
        public string Title;
        public string Content;
        public int ID;
    }

    /// <summary>The local notifications scheduled and not cancelled, in order.</summary>
    public static readonly List<Notification> Notifications = new List<Notification>();

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        AndroidJavaObject.StandIns["com.galnevex.plugin.GcmPlugin"] = Gcm;
        AndroidJavaObject.StandIns["com.valredor.plugins.LocalPush"] = LocalPush;
    }

    // RegisterID(senderId, objectName, method, endMethod): a new registration id for the sender, sent
    // to the object's method, then the end method.
    static object Gcm(string method, object[] args)
    {
        if (method != "RegisterID" || args.Length < 4)
            return null;
        string id = args[0] + ":" + Guid.NewGuid().ToString("N");
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name != (string)args[1])
                continue;
            t.gameObject.SendMessage((string)args[2], id, SendMessageOptions.DontRequireReceiver);
            t.gameObject.SendMessage((string)args[3], string.Empty, SendMessageOptions.DontRequireReceiver);
            break;
        }
        return null;
    }

    // LocalNotification(activity, seconds, title, content, id) and CancelNotification(activity).
    static object LocalPush(string method, object[] args)
    {
        if (method == "LocalNotification" && args.Length >= 5)
        {
            Notifications.Add(new Notification { Seconds = Convert.ToInt64(args[1]), Title = (string)args[2], Content = (string)args[3], ID = Convert.ToInt32(args[4]) });
            Console.WriteLine("[LocalPush] in " + args[1] + " s: " + args[2] + ": " + args[3]);
        }
        else if (method == "CancelNotification" && Notifications.Count > 0)
        {
            Console.WriteLine("[LocalPush] " + Notifications.Count + " cancelled");
            Notifications.Clear();
        }
        return null;
    }
}
