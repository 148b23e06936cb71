/*
 * Static wrappers that forward notification requests to a native Android plugin through Unity's
 * Java bridge. Each call fetches the current activity from UnityPlayer and the plugin's singleton
 * from its static GetInstance. It then invokes the plugin method with the activity as the first
 * argument, so it only works where an Android Java runtime is present.
 */
using UnityEngine;

public class AlarmControl : MonoBehaviour
{
    public static void LocalNotification(long iSecond, string strTitle, string strContent, int iAlarmId)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass jcLocalPush = new AndroidJavaClass("com.valredor.plugins.LocalPush");
        AndroidJavaObject joLocalPush = jcLocalPush.CallStatic<AndroidJavaObject>("GetInstance");

        // iSecond, both texts and iAlarmId are passed through unchanged; what they mean is left to
        // the plugin.
        joLocalPush.Call("LocalNotification", jo, iSecond, strTitle, strContent, iAlarmId);
    }

    public static void CancelLocalNotification()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass jcLocalPush = new AndroidJavaClass("com.valredor.plugins.LocalPush");
        AndroidJavaObject joLocalPush = jcLocalPush.CallStatic<AndroidJavaObject>("GetInstance");

        joLocalPush.Call("CancelNotification", jo);
    }
}
