/*
 * Wraps Android's vibrator service as a singleton. Awake fetches the service from the current
 * activity, and OnVibrate vibrates for the given milliseconds while isVibration is true.
 */
using UnityEngine;

public class VibratorAndroid : MonoSingleton<VibratorAndroid> {
	
	private const string VIBRATION = "VIBRATION";
	
	AndroidJavaObject m_objVibrator = null;

    private bool isVibration = true;

    void Awake()
	{
		AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");
		m_objVibrator = jo.Call<AndroidJavaObject>("getSystemService",new object[]{"vibrator"});

        Init();
	}

	public void Init()
	{
        isVibration = true;
	}

	public void OnVibrate(long msTime)
	{
		// Also skipped when the service could not be obtained.
		if(!isVibration)
			return;

		if(m_objVibrator != null)
		{
			m_objVibrator.Call("vibrate",  new object[] { msTime } );
		}
	}

    public void OnShortVibrate()
    {
		OnVibrate( 33 );
    }

    public void StrongVibrate()
    {
        OnVibrate(200);
    }

}
