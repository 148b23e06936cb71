/*
 * Passes checkAppString and the current Unity activity to a native Android plugin's static
 * IsAppInstalled through Unity's Java bridge and returns its boolean answer; works only on
 * Android.
 */
using UnityEngine;

public class AppUtility
{
	public static bool IsAppInstalled(string checkAppString)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass jcLocalPush = new AndroidJavaClass("com.valredor.plugins.Utility");
		return jcLocalPush.CallStatic<bool>("IsAppInstalled", jo, checkAppString);
	}
}
