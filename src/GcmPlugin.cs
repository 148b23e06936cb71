/*
 * On Start, asks the Android GCM plugin for a registration id, passing the sender id, this
 * object's name and the callback names. The native side replies through NotiRegID.
 */
using UnityEngine;
	 
	
	 public class GcmPlugin : MonoBehaviour {
	 
	 //俱녑섬뵨뻔쓰길膠쌓품ID.

	private const string sender_id =  "YOUR_GCM_SENDER_ID";

	// Use this for initialization
	 void Start () {
	 
	 CheckID();
	 
	 }

	 void CheckID()
	 { 
	 RequestRegID();
	 
	 }
	 
	void RequestRegID()
 	{
 		//id돨끆硫쾨
 		AndroidJavaClass jc = new AndroidJavaClass("com.galnevex.plugin.GcmPlugin");
 		if (jc == null) return;
 	 
 		AndroidJavaClass jcUnityPlayer= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
 		AndroidJavaObject jo = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

 		AndroidJavaObject jcPlugin = jc.CallStatic<AndroidJavaObject>("GetInstance");
 
 		//駱聯돕앙營넣
    	jcPlugin.Call("Initialize", jo);
 

    	jcPlugin.Call("RegisterID",  sender_id, gameObject.name , "NotiRegID" , "NotiRegEnd" );

	}
	 
	 void NotiRegID( string reg_id ) {
  
 		// Forwards the id to a Registeration method on a component of this same GameObject, such
 		// as GCMManager's.
 		gameObject.SendMessage("Registeration", reg_id);

 	 }
	
	void NotiRegEnd(string temp)
	{ 
	} 
};
