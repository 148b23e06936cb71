/*
 * Registers the saved push registration id with a push server and records whether the server
 * accepted it. Awake stores the component as the single instance that the static Setup calls.
 * SetGCMRegisteration builds a JSON payload from the saved id and the given uid, and RequestGCM
 * posts it encrypted. A zero result sets a PlayerPrefs flag. Any other outcome clears the flag and
 * deletes the saved id, so later Setup calls stop early until an id is stored again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class GCMManager : MonoBehaviour {
	
 
	static GCMManager   m_instance  = null;

	/// <summary>
	/// Address of the push server's registration page; a setting, so a start or a test can point it
	/// elsewhere.
	/// </summary>
	public static string PushServerURL = "https://203.0.113.10:20000/pushReg.aspx";

	private string m_gameCode     = "YOUR_GAME_CODE";
 	
 	private string m_secretKey	 = "YOUR_SECRET_KEY";

	private string m_marketType   =	"GooglePlay";

	public bool IsDeviceTokenIos	
	{
		get
		{
			if(PlayerPrefs.GetInt("IosDeviceToken",0) == 1)
			{
				return true;
			}
			return false;
		}
		set
		{
			PlayerPrefs.SetInt("IosDeviceToken", value ? 1 : 0);
		}
	}

	public static string SaveRegisterId	
	{
		get
		{
			return PlayerPrefs.GetString("SaveRegisterId" , string.Empty);
		}
		set
		{
			PlayerPrefs.SetString("SaveRegisterId" , value);
		}
	}
	
	void Awake()
	{  
		// Keeping the object across scene loads keeps m_instance valid for Setup after a scene
		// change.
		DontDestroyOnLoad(this);
		gameObject.name = "GCMManager";
		m_instance = this;
 	}
	
	// Use this for initialization
	void Start ()
	{
		
 	}	
	  


	void Registeration( string RegisterId )
	{
        SaveRegisterId = RegisterId;
		
 	}
	
	/// <summary>
	/// 涎輪썩邱鑒앴
	/// </summary>
	/// <param name="uid">Uid.</param>
	private void SetGCMRegisteration(string uid)
	{
        // With no saved id there is nothing to register, so no request is sent.
        if (string.IsNullOrEmpty(SaveRegisterId))
		{
            return;
        }

		Dictionary<string,object> jsonObject = new Dictionary<string,object>();

        string RegisterId = SaveRegisterId;
       
    	jsonObject.Add("gameCode"		,m_gameCode			);
		jsonObject.Add("guid"			,uid				);
		jsonObject.Add("pushId"			,RegisterId			);
        jsonObject.Add("languageCode"   ,BraveRix.GalnevexServerLanguageCode.ConvertToLanguageCode((int)Application.systemLanguage));
		jsonObject.Add("GMT"			,9					);
		jsonObject.Add("pushOnOff"		,1					);
		jsonObject.Add("pushOnOff2"		,1					);
        jsonObject.Add("version"        , Version.AOS.BuildVersionString );

        string msg = Json.Serialize(jsonObject);

        // Runs as a coroutine, so Setup returns before the server replies.
        StartCoroutine( RequestGCM(msg,m_secretKey) );

	}
	
	IEnumerator RequestGCM(string msg , string secretKey)
	{
		WWWForm wwwForm = new WWWForm();

        wwwForm.AddField("data",	BraveRix.TS_APIEncryptor.Encrypt(msg));

		wwwForm.AddField("secretKey", secretKey );
 

        WWW www = new WWW(PushServerURL, wwwForm);

		yield return www;

		// Any outcome other than a parsed reply with result 0, including this transport error,
		// clears the flag and deletes the saved id.
		if(www.error == null)
		{
			string resultData = www.text;
	
            // The reply body is decrypted before parsing; a null parse result takes the failure
            // path below.
            Dictionary<string, object> jsonObject = (Dictionary<string, object>)Json.Deserialize(BraveRix.TS_APIEncryptor.Decrypt(resultData));

			if(jsonObject == null)
			{ 
				IsDeviceTokenIos = false;

				PlayerPrefs.DeleteKey("SaveRegisterId");
				
				yield break;
			}
    
			// The reply must hold a "result" key, or the dictionary indexer throws.
			int result = System.Convert.ToInt32( jsonObject["result"] );

			if(result == 0 )
			{ 
				IsDeviceTokenIos = true;
			}
			else
			{
				
				IsDeviceTokenIos = false;
				
				PlayerPrefs.DeleteKey("SaveRegisterId");
			}
			 
		}
		else
		{
			PlayerPrefs.DeleteKey("SaveRegisterId");

			IsDeviceTokenIos = false;
		}
		
	}
	
	public static void Setup(string uid)
	{
		// Calls made before Awake has run are ignored.
		if(m_instance == null)
		{
			return;
		}

		m_instance.SetGCMRegisteration(uid);
	}

}
