/*
 * Persists across scene loads; WebLogin only sets the isOnDebug flag and ignores its argument.
 */
using UnityEngine;
using I2.Loc;

public class WebDebug : MonoBehaviour {

    public WebDebug () {

    }

    void Awake () {
        DontDestroyOnLoad(this);
    }

    void Start () {


        
    }

    void Update () {
		
	}

    bool isOnDebug = false;
    public void WebLogin (string debug) {
        isOnDebug = true;
    }
}
