/*
 * Wraps the Facebook Unity SDK in a lazily created singleton component that handles init, login,
 * feed posts, app requests, canvas payments, name and profile-picture lookups and friend lists.
 * Most SDK calls store the caller's delegate in a field and send the result to a private callback.
 * That callback parses the raw JSON, then calls the delegate and usually clears it, so only one
 * request of each kind should be in flight. Name and picture lookups are queued instead and
 * drained one at a time from Update. Init and login both chain through loading the cached user
 * file, fetching the own name and then the friend list before they signal completion. The per-user
 * name and the per-friend feed days are saved as JSON files in the temporary cache folder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;
using System.IO;

using Facebook.Unity;

public class FacebookManager : MonoBehaviour 
{
	/// <summary>
	/// Backing field for Instance; set on first access, either to a component already in the scene
	/// or to a newly created one.
	/// </summary>
	static FacebookManager s_instance;
	public static FacebookManager Instance
	{
		get
		{
			if(s_instance == null)
			{
				// Looks for a component already placed in a scene before creating one, so a
				// manager set up in a scene is reused rather than duplicated.
				s_instance = FindObjectOfType(typeof(FacebookManager)) as FacebookManager;
				if(s_instance == null)
				{
					// Otherwise builds a GameObject that survives scene loads and calls Awake
					// directly, so the default profile texture is set before the instance is
					// returned.
					GameObject obj = new GameObject("_FacebookManager");
					DontDestroyOnLoad(obj);
					s_instance = obj.AddComponent<FacebookManager>();
					s_instance.Awake();
				}
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Both flags are read straight from the SDK each time; nothing is cached here.
	/// </summary>
	public bool IsInitialized	{get{return Facebook.Unity.FB.IsInitialized;}}
	public bool IsLoggedIn		{get{return Facebook.Unity.FB.IsLoggedIn;}}

	/// <summary>
	/// JSON key shared by the user file, the multi-user name lookup and the friend-list parsing.
	/// </summary>
	const string json_name = "name";
	private void Awake()
	{
		// Fallback avatar given to GetUserProfileTexture callers while a picture is still loading.
		m_DefaultTexture = Resources.Load("UI/Textures/DefaultProfile") as Texture2D;
	}

	/// <summary>
	/// Downloads a "width,height" string and applies it as the canvas size. Example: "800,600"
	/// gives 800×600. An error, or text that does not split into exactly two parts, keeps 555×740.
	/// A non-numeric part makes Convert.ToInt32 throw, so the resolution is never set.
	/// </summary>
	private IEnumerator SetResolutionFromWeb()
	{
		WWW wwwResolution = new WWW(Localization.Get("FacebookResolution", true));
		yield return wwwResolution;

		int wwwWidth = 555;
		int wwwHeight = 740;
		if(wwwResolution.error == null){
			string[] size = wwwResolution.text.Split(',');
			if(size.Length == 2){
				wwwWidth = System.Convert.ToInt32(size[0]);
				wwwHeight = System.Convert.ToInt32(size[1]);
			}
		}
		
		FBScreen.SetResolution(wwwWidth, wwwHeight, false, 0, FBScreen.CenterHorizontal()); // 윈도우 모드로 설정
	}

	private IEnumerator AddWebBanner()
	{
		// On a successful download the body is evaluated as script in the hosting web page; on
		// error nothing happens.
		WWW wwwInjection = new WWW(Localization.Get("FacebookInjection_UpperBanner", true));
		yield return wwwInjection;

		if(wwwInjection.error == null){
			
			string js = wwwInjection.text;
			Application.ExternalEval(js);
		}
	}

	/// <summary>
	/// Each frame starts at most one queued picture request and one queued name request; the
	/// loading flags keep each queue to one request in flight.
	/// </summary>
	private void Update()
	{
		UpdateProfileLoad();
        UpdateUserNameLoad();
	}

	public delegate void InitCompleteDelegate();
	/// <summary>
	/// Held until the init chain ends, either in OnInitAndGetFriendListCallback or, when no one is
	/// logged in, in OnInitComplete.
	/// </summary>
	InitCompleteDelegate m_initCompleteDelegate;
    /// <summary>
    /// Returns true when the init chain was started and the delegate will be called later. Returns
    /// false only when the SDK is already initialized but no user is logged in; the delegate is
    /// then neither stored nor called. When already initialized and logged in, it skips FB.Init and
    /// goes straight to loading the saved file, fetching the own name and then the friend list.
    /// </summary>
    public bool Init(InitCompleteDelegate initCompleteDelegate)
    {
		if(!Facebook.Unity.FB.IsInitialized)
		{
			m_initCompleteDelegate = initCompleteDelegate;
			Facebook.Unity.FB.Init(this.OnInitComplete, this.OnHideUnity);
			return true;
		}
		else
		{
			if(IsLoggedIn){
				m_initCompleteDelegate = initCompleteDelegate;
				Load();
				GetUserName(FacebookID, OnInitAndGetNameCallback);
				return true;
			}
		}

		return false;
    }

	/// <summary>
	/// Called by the SDK after FB.Init. A logged-in user goes through Load, the own-name lookup and
	/// the friend list before the init delegate runs; otherwise the delegate runs at once.
	/// </summary>
	void OnInitComplete()
	{
		// Any exception from ActivateApp is swallowed so the rest of the init chain still runs.
		try {
			FB.ActivateApp();
		} catch (System.Exception){ 
        }

		if(IsLoggedIn){
			Load();
			GetUserName(FacebookID, OnInitAndGetNameCallback);
		}else{
			if(m_initCompleteDelegate != null){
				m_initCompleteDelegate();
			}
		}
	}

	/// <summary>
	/// Passed to FB.Init as the handler the SDK calls when its overlay hides or shows the game.
	/// </summary>
	private void OnHideUnity(bool isGameShown) {
		if (!isGameShown) {
			// Pause the game - we will need to hide
			TimeHelper.Pause();
		} else {
			// Resume the game - we're getting focus again
			TimeHelper.Resume();
		}
	}

	public delegate void LoginCompleteDelegate(bool success);
	LoginCompleteDelegate m_loginCompleteDelegate;
	
	/// <summary>
	/// Set from the iname_login argument on a full login and cleared by CancelLogin and OkLogin;
	/// only exposed through IsFacebookCheck.
	/// </summary>
	bool m_isFacebookCheck = false;
	public bool IsFacebookCheck	{get{return m_isFacebookCheck;}}

	string m_facebookName = string.Empty;
	string m_facebookLastName = string.Empty;
	string m_facebookEmail = string.Empty;
	/// <summary>
	/// Dereferences CurrentAccessToken, which Login itself checks for null, so this is only
	/// meaningful while logged in.
	/// </summary>
	public string FacebookID	{get{return Facebook.Unity.AccessToken.CurrentAccessToken.UserId;}}
	public string FacebookName	{get{return m_facebookName;}}
	public string FacebookLastName	{get{return m_facebookLastName;}}
	public string FacebookEmail	{get{return m_facebookEmail;}}

	/// <summary>
	/// The delegate selects one of two modes. With a null delegate it runs the full login: it
	/// resets the friend lists and asks for email, user_friends and public_profile, and
	/// OnLoginCallback continues into loading user data and switching accounts. With a delegate it
	/// only makes sure a usable token exists and reports through that delegate, via OnAuthCallback,
	/// via OnRefeshCallback or directly.
	/// </summary>
	public void Login(LoginCompleteDelegate loginCompleteDelegate, bool iname_login = true)
	{
		m_loginCompleteDelegate = loginCompleteDelegate;

		if(loginCompleteDelegate == null)
		{
			m_isFacebookCheck = iname_login;

			m_isFriendListLoaded = false;
			m_appFriend.Clear();
			m_invitableFriend.Clear();
			
			var list = new List<string>();
			list.Add("email");
			list.Add("user_friends");
			list.Add("public_profile");
			Facebook.Unity.FB.LogInWithReadPermissions(list, this.OnLoginCallback);
		}
		else
		{
			Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
			// With no token or no user id it asks for the same three read permissions and reports
			// the outcome through OnAuthCallback.
			if(token == null || string.IsNullOrEmpty(token.UserId))
			{
				var perms = new List<string>(){"public_profile", "email", "user_friends"};
				Facebook.Unity.FB.LogInWithReadPermissions(perms, this.OnAuthCallback);
			}
			else
			{
				// The token is refreshed only when its expiry is more than ten days after now; a
				// token expiring sooner reports success at once without contacting the SDK.
				// Example: expiry in 30 days leads to a refresh, while expiry in 5 days calls the
				// delegate with true.
				if(token.ExpirationTime > DateTime.UtcNow.AddDays(10))
				{
					Facebook.Unity.FB.Mobile.RefreshCurrentAccessToken(this.OnRefeshCallback);
				}
				else
				{
					
					if(m_loginCompleteDelegate != null)
					{
						m_loginCompleteDelegate(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Result of the full login. On success it keeps an input-blocking backdrop up and starts Load
	/// and the own-name lookup, which lead through OnLoginAndGetNameCallback and the friend list to
	/// SwitchAccount. On failure it runs CancelLogin, which also logs out.
	/// </summary>
	void OnLoginCallback(Facebook.Unity.ILoginResult result)
	{
		// The touch defence is closed for both outcomes, before the result is checked.
		UIPopupPanelManager.Instance.CloseTouchDefence();

		bool isLoginOK = false;
		if(IsLoggedIn)
		{
			UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true, 15f, 1f);
			isLoginOK = true;
			Load();
			GetUserName(FacebookID, OnLoginAndGetNameCallback);
		}

		if(!isLoginOK)
		{
			CancelLogin();
		}
	}

	/// <summary>
	/// The outcome is judged by the SDK login state rather than by the result object, and the
	/// delegate is kept, not cleared.
	/// </summary>
	void OnAuthCallback(Facebook.Unity.ILoginResult result) {
		if (Facebook.Unity.FB.IsLoggedIn) 
		{
			if(m_loginCompleteDelegate != null)
			{
				m_loginCompleteDelegate(true);
			}
		} 
		else 
		{
			if(m_loginCompleteDelegate != null)
			{
				m_loginCompleteDelegate(false);
			}
		}
	}

	/// <summary>
	/// Like OnAuthCallback, success means the SDK still reports a logged-in user after the refresh.
	/// </summary>
	void OnRefeshCallback(Facebook.Unity.IAccessTokenRefreshResult result) 
	{
		if (Facebook.Unity.FB.IsLoggedIn) 
		{
			if(m_loginCompleteDelegate != null)
			{
				m_loginCompleteDelegate(true);
			}
		} 
		else 
		{
			if(m_loginCompleteDelegate != null)
			{
				m_loginCompleteDelegate(false);
			}
		}
	}

	/// <summary>
	/// Clears the cached profile, friend lists and feed history, reports false to any waiting login
	/// delegate and drops it, then deletes the user file and logs out. DeleteUserID must run before
	/// FB.LogOut because the file is named after the current user id. After logout the path
	/// resolves to the cache folder itself, and no file would be deleted.
	/// </summary>
	public void CancelLogin()
	{
		m_facebookEmail = string.Empty;
		m_facebookName = string.Empty;
		m_isFacebookCheck = false;
		m_isFriendListLoaded = false;
		m_appFriend.Clear();
		m_invitableFriend.Clear();
		m_dictFeedDayToFriend.Clear();
		
		if(m_loginCompleteDelegate != null)
		{
			m_loginCompleteDelegate(false);
		}
		m_loginCompleteDelegate = null;

		DeleteUserID();

		Facebook.Unity.FB.LogOut();
	}

	/// <summary>
	/// Reports success to the waiting login delegate and clears it, so a later CancelLogin or
	/// OkLogin cannot call it again.
	/// </summary>
	public void OkLogin()
	{
		m_isFacebookCheck = false;
		if(m_loginCompleteDelegate != null)
		{
			m_loginCompleteDelegate(true);
		}
		m_loginCompleteDelegate = null;
	}

	public void WebLogin(string LoginCompleteData)
	{
		// Shows the input-blocking backdrop, then resets the friend state so the next
		// GetFriendList call fetches fresh lists.
		UIPopupPanelManager.Instance.SetInputDefenceBlackBack(true, 0, 1f);

		m_isFriendListLoaded = false;
		m_appFriend.Clear();
		m_invitableFriend.Clear();
	}

	// ========================================================================
	// 유저 정보 / 피드 기록 파일
	// ========================================================================
	Dictionary<string, object> m_dictFeedDayToFriend = new Dictionary<string, object>();

	/// <summary>
	/// Called only once login is confirmed, because the user file's name is the current user id.
	/// </summary>
	void Load()
	{
		Load_UserId();
		Load_FeedDayToFriend();
	}

	/// <summary>
	/// A missing file or empty content leaves m_facebookName unchanged; otherwise the name written
	/// by Save_UserId is restored.
	/// </summary>
	void Load_UserId()
	{
		string path = GetFilePath_UserId();
		if(File.Exists(path))
		{
			byte[] bytes = File.ReadAllBytes(path);
			string json = Utility.ToString(bytes);
			if(!string.IsNullOrEmpty(json))
			{
				LoadJson_UserId(json);
			}
		}
	}

	/// <summary>
	/// Writes {"name": FacebookName} to the per-user file, replacing any earlier content. The
	/// IsLoggedIn guard matters because without a user id the file name would be empty.
	/// </summary>
	void Save_UserId()
	{
		if(!IsLoggedIn) return;

		string path = GetFilePath_UserId();
		byte[] bytes = Utility.ToByteArray(MakeJson_UserId());
		FileStream fs = new FileStream(path, FileMode.Create);
		if(fs != null)
		{
			fs.Write(bytes, 0, bytes.Length);
			fs.Close();
		}
	}

	void DeleteUserID()
	{
		string path = GetFilePath_UserId();
		if(File.Exists(path))
		{
			File.Delete(path);
		}
	}

	void LoadJson_UserId(string json)
	{
		// The stored JSON must hold the name key, since the dictionary indexer throws on a missing
		// key.
		var user_info = Json.Deserialize(json) as Dictionary<string, object>;
		m_facebookName = Convert.ToString(user_info[json_name]);
	}

	string MakeJson_UserId()
	{
		return Json.Serialize(new Dictionary<string, object>(){{json_name, FacebookName}});
	}

	public bool CanFeedToFriend(string fid)
	{
		return false;
	}

	/// <summary>
	/// Records today's day count for the friend id, overwriting any earlier day, then rewrites the
	/// whole map to the feed-day file. Example: with {"A":100}, saving "B" on day 105 writes
	/// {"A":100,"B":105}; saving "A" on day 106 then writes {"A":106,"B":105}.
	/// </summary>
	public void Save_FeedDayToFriend(string fid)
	{
		int day = Utility.DayCount();
		if(m_dictFeedDayToFriend.ContainsKey(fid))
		{
			m_dictFeedDayToFriend[fid] = day;
		}
		else
		{
			m_dictFeedDayToFriend.Add(fid, day);
		}

		string json = Json.Serialize(m_dictFeedDayToFriend);
		string path = GetFilePath_FeedDayToFriend();
		byte[] bytes = Utility.ToByteArray(json);
		FileStream fs = new FileStream(path, FileMode.Create);
		if(fs != null)
		{
			fs.Write(bytes, 0, bytes.Length);
			fs.Close();
		}
	}

	/// <summary>
	/// Replaces the in-memory map with the file contents only when the file exists and is
	/// non-empty; otherwise the current map is kept.
	/// </summary>
	void Load_FeedDayToFriend()
	{
		string json = string.Empty;
		string path = GetFilePath_FeedDayToFriend();
		if(File.Exists(path))
		{
			byte[] bytes = File.ReadAllBytes(path);
			json = Utility.ToString(bytes);
			if(string.IsNullOrEmpty(json)) return;
		}
		else
		{
			return;
		}

		m_dictFeedDayToFriend = Json.Deserialize(json) as Dictionary<string, object>;
	}

	/// <summary>
	/// The file sits in the temporary cache folder and is named after the logged-in user id, so
	/// each account keeps its own name record.
	/// </summary>
	string GetFilePath_UserId()
	{
		string fileName = GetFileName_UserId();
		return Path.Combine(Application.temporaryCachePath, fileName);
	}

	/// <summary>
	/// Returns an empty name when logged out, which makes the combined path the cache folder
	/// itself; the login guard in Save_UserId and File.Exists in the readers keep that case from
	/// touching a file.
	/// </summary>
	string GetFileName_UserId()
	{
		if(IsLoggedIn)
		{
			return Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
		}
		return string.Empty;
	}

	string GetFilePath_FeedDayToFriend()
	{
		string fileName = GetFileName_FeedDayToFriend();
		return Path.Combine(Application.temporaryCachePath, fileName);
	}

	/// <summary>
	/// The name is fixed, so every account on the device shares one feed-day map.
	/// </summary>
	string GetFileName_FeedDayToFriend()
	{
		return "FeedDayToFriend";
	}

	public delegate void FeedCompleteDelegate(bool success);
	FeedCompleteDelegate m_feedCompleteDelegate;
	/// <summary>
	/// Posts to the given friend's feed with the link, caption, description and picture. Link and
	/// picture must be absolute URIs, or the Uri constructor throws before the SDK is called. A new
	/// call replaces any delegate still waiting from an earlier feed.
	/// </summary>
	public void Feed(string link, string linkName, string description, string picture, string toFacebookId, FeedCompleteDelegate feedCompleteDelegate)
	{
		m_feedCompleteDelegate = feedCompleteDelegate;
		Facebook.Unity.FB.FeedShare(toFacebookId, new Uri(link), linkName, "MiniGolfKing", description, new Uri(picture), string.Empty, this.OnFeedCallback);
	}

	/// <summary>
	/// Waits half a second on a coroutine, then handles the result exactly as OnFeedCallback does.
	/// </summary>
	void OnWebFeedCallback(Facebook.Unity.IResult result)
	{
		StartCoroutine(OnWebFeed(result));
	}

	IEnumerator OnWebFeed(Facebook.Unity.IResult result)
	{
		yield return new WaitForSeconds(0.5f);

		OnFeedCallback(result);
	}

	/// <summary>
	/// A feed counts as posted only when there is no error, IsSuccess returns SUCCESS and the
	/// response carries one of the post-id keys. The delegate fires once and is then cleared.
	/// </summary>
	void OnFeedCallback(Facebook.Unity.IResult result) 
	{
		bool isFeedOK = false;

		if (string.IsNullOrEmpty(result.Error) && this.IsSuccess(result.RawResult) == RESULT_STATE.SUCCESS)
		{
			var responseObject = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			isFeedOK = responseObject.ContainsKey("callback_id")
                || responseObject.ContainsKey("postId")
                || responseObject.ContainsKey("id") // WEB에서 리턴
                || responseObject.ContainsKey("post_id"); // Android에서 리턴
		}

		if(m_feedCompleteDelegate != null){
			m_feedCompleteDelegate(isFeedOK);
			m_feedCompleteDelegate = null;
		}
	}

	/// <summary>
	/// Keys that IsSuccess looks for in a raw SDK response.
	/// </summary>
	struct FaceBookApiDefine
	{
		public const string stCancel = "cancelled";
		public const string stError = "error";
		public const string stErrorCode = "error_code";
	}

	enum RESULT_STATE
	{
		CANCEL,
		SUCCESS,
		ERROR,
	}

	/// <summary>
	/// Classifies a raw JSON response. Text that is not JSON, or not an object, gives ERROR. An
	/// "error" key gives CANCEL only if the raw text contains the 4201 code marker, otherwise
	/// ERROR. An "error_code" key gives CANCEL when its value reads "4201", otherwise ERROR. A
	/// "cancelled" key gives CANCEL, and anything else is SUCCESS. Example: {"error_code":"100"}
	/// gives ERROR, while {"post_id":"1"} gives SUCCESS.
	/// </summary>
	RESULT_STATE IsSuccess(string strResult)
	{
		object result = Json.Deserialize(strResult);
		if(result == null) return RESULT_STATE.ERROR;

		var responseObject = result as Dictionary<string, object>;
		if(responseObject == null) return RESULT_STATE.ERROR;

		// The error keys are checked before "cancelled", so a response holding both is reported by
		// its error code.
		if(responseObject.ContainsKey(FaceBookApiDefine.stError))
		{
			if(strResult.Contains("facebookErrorCode: 4201,"))
			{
				return RESULT_STATE.CANCEL;
			}
			return RESULT_STATE.ERROR;
		}

		if(responseObject.ContainsKey(FaceBookApiDefine.stErrorCode))
		{
			string errorCode = responseObject[FaceBookApiDefine.stErrorCode].ToString();
			if(errorCode.Equals("4201"))
			{
				return RESULT_STATE.CANCEL;
			}
			return RESULT_STATE.ERROR;
		}

		if(responseObject.ContainsKey(FaceBookApiDefine.stCancel))
		{
			return RESULT_STATE.CANCEL;
		}

		return RESULT_STATE.SUCCESS;
	}

	public delegate void InviteFriendCompleteDelegate(bool success, string[] inviteIds);
	InviteFriendCompleteDelegate m_inviteFriendCompleteDelegate;
	/// <summary>
	/// Ids passed to the latest InviteFriend call. After a successful request they prune
	/// m_invitableFriend and are handed back to the delegate.
	/// </summary>
	List<string> m_listAddInvite = new List<string>();
	/// <summary>
	/// With no recipients the SDK dialog picks them, and m_listAddInvite stays empty.
	/// </summary>
	public void InviteFriend(string message, InviteFriendCompleteDelegate inviteFriendCompleteDelegate)
	{
		InviteFriend(message, null, inviteFriendCompleteDelegate);
	}
	public void InviteFriend(string message, string[] to, InviteFriendCompleteDelegate inviteFriendCompleteDelegate)
	{
		m_inviteFriendCompleteDelegate = inviteFriendCompleteDelegate;
		int _count = to != null ? to.Length : 0;
		m_listAddInvite.Clear();
		for(int i=0; i<_count; i++)
		{
			m_listAddInvite.Add(to[i]);
		}

        // maxRecipients is the number of given ids, or left unset when none were given.
        Facebook.Unity.FB.AppRequest(
			message
			, to
			, null
			, null
			, to != null ? (int?)to.Length : null
			, string.Empty
			, string.Empty
			, this.OnInviteFriendCallback);
    }

	/// <summary>
	/// On success, the comma-separated "to" field becomes the list sent to
	/// SendGiftAndInviteRequest, and each requested id is removed from the invitable list by
	/// matching inviteToken. The delegate receives the requested ids rather than the returned ones,
	/// and is cleared afterwards.
	/// </summary>
	void OnInviteFriendCallback(Facebook.Unity.IResult result) 
	{
		bool isInviteOK = false;
		List<string> listInvitedId = new List<string>();
		
		if (string.IsNullOrEmpty(result.Error) && this.IsSuccess(result.RawResult) == RESULT_STATE.SUCCESS)
		{
            var responseObject = result.ResultDictionary as IDictionary<string, object>;

			isInviteOK = responseObject.ContainsKey("to");
			if(isInviteOK)
			{
                // The "to" value is cast to string; RemoveEmptyEntries drops blanks, so "11,22,"
                // yields two ids.
                string temp = (string)responseObject["to"];

                string[] ids = temp.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < ids.Length; i++)
                {
                    listInvitedId.Add(ids[i]);
                }

                int max = m_listAddInvite.Count;
				int max2;
				// For each requested id only the first matching invitable friend is removed. The
				// inner bound is re-read on each pass because RemoveAt shrinks the list.
				for(int i=0; i<max; i++)
				{
					max2 = m_invitableFriend.Count;
					for(int j=0; j<max2; j++)
					{
						if(m_listAddInvite[i] == m_invitableFriend[j].inviteToken)
						{
							m_invitableFriend.RemoveAt(j);
							break;
						}
					}
				}

				MiniGolfNetwork.Instance.SendGiftAndInviteRequest(listInvitedId, null);
			}
		}

		if(m_inviteFriendCompleteDelegate != null){
			m_inviteFriendCompleteDelegate(isInviteOK, m_listAddInvite.ToArray());
			m_inviteFriendCompleteDelegate = null;
		}
	}

	public delegate void SendMsgToFriendCompleteDelegate(bool success, string[] FriendIds);
	SendMsgToFriendCompleteDelegate m_SendMsgToFriendCompleteDelegate;
    /// <summary>
    /// Wraps the single recipient in a one-element array and sends the same request as the array
    /// overload.
    /// </summary>
    public void SendMsgToFriend(string title, string message, string to, SendMsgToFriendCompleteDelegate sendMsgToFriendCompleteDelegate)
    {
		m_SendMsgToFriendCompleteDelegate = sendMsgToFriendCompleteDelegate;

        List<string> lFriends = new List<string>();
        lFriends.Add(to);

        Facebook.Unity.FB.AppRequest(message, lFriends.ToArray(), null, null, null, string.Empty, title, this.OnSendMsgToFriendCallback);
    }

    public void SendMsgToFriend(string title, string message, string[] to, SendMsgToFriendCompleteDelegate sendMsgToFriendCompleteDelegate)
    {
		// Both overloads replace any delegate still waiting from an earlier send.
		m_SendMsgToFriendCompleteDelegate = sendMsgToFriendCompleteDelegate;
        Facebook.Unity.FB.AppRequest(message, to, null, null, null, string.Empty, title, this.OnSendMsgToFriendCallback);
    }

	void OnWebSendMsgToFriendCallback(Facebook.Unity.IResult result)
	{
		StartCoroutine(OnWebSendMsgToFriend(result));
	}

	IEnumerator OnWebSendMsgToFriend(Facebook.Unity.IResult result)
	{
		yield return new WaitForSeconds(0.5f);

		OnSendMsgToFriendCallback(result);
	}

	/// <summary>
	/// Success also requires that the SDK does not flag the result as cancelled and that the
	/// response carries "to". Its comma-separated ids go to the delegate, and the list is empty on
	/// failure. The delegate fires once and is then cleared.
	/// </summary>
	void OnSendMsgToFriendCallback(Facebook.Unity.IResult result) 
	{
		bool isSendOK = false;
		List<string> listSendId = new List<string>();
		
		if (string.IsNullOrEmpty(result.Error) && this.IsSuccess(result.RawResult) == RESULT_STATE.SUCCESS)
		{
            var responseObject = result.ResultDictionary as IDictionary<string, object>;
            isSendOK = !result.Cancelled && responseObject.ContainsKey("to");
            if (isSendOK)
            {
                string temp = string.Empty;
                if (responseObject.ContainsKey("to"))
                {
                    temp = (string)responseObject["to"];
                }

                string[] ids = temp.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < ids.Length; i++)
                {
                    listSendId.Add(ids[i]);
                }
            }
		}

		if(m_SendMsgToFriendCompleteDelegate != null){
			m_SendMsgToFriendCompleteDelegate(isSendOK, listSendId.ToArray());
			m_SendMsgToFriendCompleteDelegate = null;
		}
	}

	public delegate void PayCompleteDelegate(bool success, string response);
	PayCompleteDelegate m_payCompleteDelegate;
	
	public void Pay(string productId, int quantity, string requestId, PayCompleteDelegate payCompleteDelegate)
	{
        // The product URL comes from a localized template filled with the part of productId after
        // its last dot. Example: "pack.gold100" fills in "gold100". An id with no dot gives
        // LastIndexOf -1, so Substring(0) uses the whole id.
        string productUrl = Localization.Get("FacebookPay_ProductUrl", productId.Substring(productId.LastIndexOf('.') + 1));
		m_payCompleteDelegate = payCompleteDelegate;

        FB.Canvas.Pay(productUrl, "purchaseitem", quantity, null, null, requestId, null, null, OnWebPayCallback);
    }

	/// <summary>
	/// The SDK result reaches OnPayCallback half a second later through a coroutine.
	/// </summary>
	void OnWebPayCallback(Facebook.Unity.IResult result)
	{
		StartCoroutine(OnWebPay(result));
	}

	IEnumerator OnWebPay(Facebook.Unity.IResult result)
	{
		yield return new WaitForSeconds(0.5f);

		OnPayCallback(result);
	}

	void OnPayCallback(Facebook.Unity.IResult result) 
	{
	}

	public delegate void GetUserNameCompleteDelegate(bool success, string name);
	/// <summary>
	/// Pending name lookups. While m_isUserNameLoading is set the head is the lookup in flight, and
	/// it is dequeued only when its answer arrives.
	/// </summary>
	Queue<UserNameLoadInfo> m_qUserNameLoadInfo = new Queue<UserNameLoadInfo>();
	bool m_isUserNameLoading = false;
	/// <summary>
	/// Only queues the request; Update sends it later, so the delegate is never called from inside
	/// this method.
	/// </summary>
	public void GetUserName(string facebookId, GetUserNameCompleteDelegate getUserNameCompleteDelegate)
	{
		m_qUserNameLoadInfo.Enqueue(new UserNameLoadInfo(facebookId, getUserNameCompleteDelegate));
	}

	class UserNameLoadInfo
	{
		public string facebookId;
		public GetUserNameCompleteDelegate getUserNameCompleteDelegate;
		public UserNameLoadInfo(string _facebookId, GetUserNameCompleteDelegate _getUserNameCompleteDelegate)
		{
			facebookId = _facebookId;
			getUserNameCompleteDelegate = _getUserNameCompleteDelegate;
		}
	}

	/// <summary>
	/// Peeks rather than dequeues so OnGetUserNameCallback can match its answer to the head entry;
	/// the flag blocks further requests until that answer comes back.
	/// </summary>
	void UpdateUserNameLoad()
	{
		if(m_isUserNameLoading) return;
		if(m_qUserNameLoadInfo.Count == 0) return;

		m_isUserNameLoading = true;
		UserNameLoadInfo info = m_qUserNameLoadInfo.Peek();
		Facebook.Unity.FB.API("/" + info.facebookId + "?fields=id,first_name,email,last_name", Facebook.Unity.HttpMethod.GET, this.OnGetUserNameCallback);
	}

    public delegate void GetUsersName(bool success, List<string> strNames);
    List<string> m_ListUserNameIDs = new List<string>();
    GetUsersName m_getUsersNameDelegate;
    /// <summary>
    /// Builds one Graph request for all ids, e.g. ["1","2","3"] gives "/?ids=1,2,3", and keeps a
    /// copy of the list so the answer can be read in the same order. A second call before the first
    /// answer arrives replaces both the delegate and the copy.
    /// </summary>
    public void GetListUserName(List<string> listFacebookIDs, GetUsersName getUsersNameDelegate)
    {
        m_getUsersNameDelegate = getUsersNameDelegate;
        string temp = "/?ids=";
        int _count = listFacebookIDs.Count;
        for (int i = 0; i < _count; i++)
        {
            temp += listFacebookIDs[i];
            if (i < _count - 1)
            {
                temp += ",";
            }
        }
        m_ListUserNameIDs = listFacebookIDs.GetRange(0, listFacebookIDs.Count);

        Facebook.Unity.FB.API(temp, Facebook.Unity.HttpMethod.GET, this.OnGetUsersName);
    }

    /// <summary>
    /// Names are added in the order of the requested ids. Ids missing from the answer or lacking a
    /// name are skipped, so the list can be shorter than the request and positions need not line
    /// up. Success only means the SDK reported no error.
    /// </summary>
    void OnGetUsersName(Facebook.Unity.IResult result)
    {
        bool success = false;
        List<string> strNames = new List<string>();
        strNames.Clear();

        if (string.IsNullOrEmpty(result.Error))
        {
            success = true;
            var user_info = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            int _count = m_ListUserNameIDs.Count;
            for (int i = 0; i < _count; i++)
            {
                if (user_info.ContainsKey(m_ListUserNameIDs[i]))
                {
                    Dictionary<string, object> json_personal = user_info[m_ListUserNameIDs[i]] as Dictionary<string, object>;
                    if (json_personal.ContainsKey(json_name))
                    {
                        strNames.Add(Convert.ToString(json_personal[json_name]));
                    }
                }
            }
        }

        if (m_getUsersNameDelegate != null)
        {
            m_getUsersNameDelegate(success, strNames);
            m_getUsersNameDelegate = null;
        }
    }

	/// <summary>
	/// Answer for the head of the name queue. Success needs both first_name and id, and the last
	/// name defaults to empty. When the id is the logged-in user's own, the first name, last name
	/// and email are kept on the manager and written to the user file. The head entry is then
	/// dequeued, and its delegate gets the first name, which is empty on failure.
	/// </summary>
	void OnGetUserNameCallback(Facebook.Unity.IResult result)
	{
		bool success = false;
		string facebookId = string.Empty;
		string facebookName = string.Empty;
        string facebookLastName = string.Empty;
		string facebookEmail = string.Empty;

		// Cleared first so the next Update can start the next queued lookup.
		m_isUserNameLoading = false;
		if(string.IsNullOrEmpty(result.Error))
		{
			var user_info = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

			success = user_info.ContainsKey("first_name") && user_info.ContainsKey("id");
			if(success)
			{
				facebookId = Convert.ToString(user_info["id"]);
				facebookName = Convert.ToString(user_info["first_name"]);
                if (user_info.ContainsKey("last_name"))
                {
                    facebookLastName = Convert.ToString(user_info["last_name"]);
                }
                else{
                    facebookLastName = string.Empty;
                }

				// Email is read only for the user's own account.
				if(facebookId == FacebookID)
				{
					if(user_info.ContainsKey("email"))
					{
						facebookEmail = Convert.ToString(user_info["email"]);
					}

					// 자신의 정보라면 파일로 유저 정보 저장
					m_facebookName = facebookName;
					m_facebookEmail = facebookEmail;
                    m_facebookLastName = facebookLastName;
					
					Save_UserId();
				}
			}
		}

		// Guards against an answer arriving after the queue was emptied.
		if(m_qUserNameLoadInfo.Count == 0) return;

		UserNameLoadInfo info =	m_qUserNameLoadInfo.Dequeue();
		if(info.getUserNameCompleteDelegate != null)	
		{
			info.getUserNameCompleteDelegate(success, facebookName);
			info.getUserNameCompleteDelegate = null;
		}
	}

	// face type
	public enum FBTextureType{
		None,
		IngameUser,
		IngameURL,
	}
	public delegate void GetUserProfileTextureDelegate(bool success, Texture2D texture);
	Queue<ProfileLoadInfo> m_qProfileLoadInfos = new Queue<ProfileLoadInfo>();
	Dictionary<string, Texture2D> m_dictProfileTexture = new Dictionary<string, Texture2D>();
	Dictionary<string, Texture2D> m_dicIngameTexture = new Dictionary<string, Texture2D>();
	bool m_isProfileLoading = false;
	/// <summary>
	/// Answers at once from the Graph picture cache, then the in-game cache, then the tutorial
	/// image key. Otherwise it calls the delegate with false and the default texture and queues a
	/// download, so the same delegate is called a second time if a texture arrives. A cached null
	/// entry counts as a miss and is queued again.
	/// </summary>
	public void GetUserProfileTexture(string facebookId, GetUserProfileTextureDelegate getUserProfileTextureDelegate, FBTextureType type = FBTextureType.None)
	{
		if(m_dictProfileTexture.ContainsKey(facebookId) && m_dictProfileTexture[facebookId] != null)	
		{
			getUserProfileTextureDelegate(true, m_dictProfileTexture[facebookId]);
		}
		else if(m_dicIngameTexture.ContainsKey(facebookId) && m_dicIngameTexture[facebookId] != null)	
		{
			getUserProfileTextureDelegate(true, m_dicIngameTexture[facebookId]);
		}
		else if(facebookId.CompareTo("UI/Textures/DefaultProfileTutorial") == 0) //튜토리얼에서만 특정한 이미지를 표시한다.
		{
			getUserProfileTextureDelegate(true, DefaultTutorialTexture);
		}
		else
		{
			getUserProfileTextureDelegate(false, m_DefaultTexture);
			// The type selects the route in UpdateProfileLoad: IngameURL treats facebookId as a
			// URL, and the other types ask the Graph API.
			m_qProfileLoadInfos.Enqueue(new ProfileLoadInfo(facebookId, getUserProfileTextureDelegate, type));
		}
	}
	class ProfileLoadInfo
	{
		public string facebookId;
		public GetUserProfileTextureDelegate getUserProfileTextureDelegate;
		public FBTextureType textureType;
		
		public ProfileLoadInfo(string _facebookId, GetUserProfileTextureDelegate _getUserProfileTextureDelegate, FBTextureType _textureType)
		{
			textureType = _textureType;
			facebookId = _facebookId;
			getUserProfileTextureDelegate = _getUserProfileTextureDelegate;
		}
	}

	void UpdateProfileLoad()
	{
		if(m_isProfileLoading) return;
		if(m_qProfileLoadInfos.Count == 0) return;

		m_isProfileLoading = true;
		// Peeks so that the callback dequeues the entry matching the request in flight.
		ProfileLoadInfo info = m_qProfileLoadInfos.Peek();
		if(info.textureType == FBTextureType.IngameURL)
		{
			WWWManager.Instance.LoadWWWAsync(info.facebookId, new WWWManager.CallbackLoadComplete(OnCallbackDownload));
		}
		else
		{
			// Requests a 128×128 picture for the id through the Graph API.
			Facebook.Unity.FB.API("/" + info.facebookId + "/picture?g&width=128&height=128", Facebook.Unity.HttpMethod.GET, this.OnGetUserProfileTextureCallback);
		}
	}

	/// <summary>
	/// Download result for an IngameURL entry. The texture is cached under the URL only the first
	/// time it arrives, and the delegate is called only when a texture exists.
	/// </summary>
	void OnCallbackDownload(WWWManager.WWWObject data)
	{
		m_isProfileLoading = false;
		ProfileLoadInfo info = m_qProfileLoadInfos.Dequeue();
		bool success = false;
		Texture2D texture = null;

		if(WWWManager.IsSuccessWWWObject(data))
		{
			texture = data.www.texture;
			if(!m_dicIngameTexture.ContainsKey(info.facebookId))
			{
				m_dicIngameTexture.Add(info.facebookId, texture);
			}
		}

		if(info.getUserProfileTextureDelegate != null && texture != null)
		{
			info.getUserProfileTextureDelegate(success, texture);
		}
	}

	/// <summary>
	/// Downloads the picture over plain HTTP instead of through the SDK. Pictures under 128 pixels
	/// in either dimension are treated as absent but still count as success. Dequeues the head
	/// entry, caches whatever it got, possibly null, and clears the loading flag last.
	/// </summary>
	IEnumerator DownloadPicture(string facebookId)
	{
		WWW www = new WWW("http://graph.facebook.com/v2.6/" + facebookId + "/picture?g&width=128&height=128");
		yield return www;

		bool isSuccess = false;
		Texture2D tex = null;
		if(www.error == null)
		{
			if(www.texture.width >= 128 && www.texture.height >= 128)
			{
				tex = www.texture;
			}
			isSuccess = true;
		}

		if(m_qProfileLoadInfos.Count != 0)
		{
			ProfileLoadInfo info = m_qProfileLoadInfos.Dequeue();
			if(!m_dictProfileTexture.ContainsKey(info.facebookId))
			{
				m_dictProfileTexture.Add(info.facebookId, tex);
			}

			if(info.getUserProfileTextureDelegate != null && tex != null)
			{
				info.getUserProfileTextureDelegate(isSuccess, tex);
			}
		}

		m_isProfileLoading = false;
	}

	/// <summary>
	/// A texture smaller than 128 in either dimension is discarded, but the result still counts as
	/// success. The head entry is dequeued, and the texture, possibly null, is cached only if the
	/// id has no entry yet: in the Graph cache for type None, otherwise in the in-game cache. The
	/// delegate is called only with a non-null texture.
	/// </summary>
	void OnGetUserProfileTextureCallback(Facebook.Unity.IGraphResult result)
	{
		bool success = false;
		Texture2D texture = null;

		m_isProfileLoading = false;
		if(string.IsNullOrEmpty(result.Error))
		{
			if(result.Texture.width < 128 || result.Texture.height < 128)
			{
				texture = null;
			}
			else
			{
				texture = result.Texture;
			}
			success = true;
		}
		else
		{
			texture = null;
		}

		if(m_qProfileLoadInfos.Count == 0) return;

		ProfileLoadInfo info = m_qProfileLoadInfos.Dequeue();
		if(info.textureType == FBTextureType.None)
		{
			if(!m_dictProfileTexture.ContainsKey(info.facebookId))
			{
				m_dictProfileTexture.Add(info.facebookId, texture);
			}
		}
		else if(!m_dicIngameTexture.ContainsKey(info.facebookId))
		{
			m_dicIngameTexture.Add(info.facebookId, texture);
		}

		if(info.getUserProfileTextureDelegate != null && texture != null)
		{
			info.getUserProfileTextureDelegate(success, texture);
		}
	}
	
	/// <summary>
	/// Empties only the in-game cache; Graph pictures stay cached.
	/// </summary>
	public void ClearInagleTexture()
	{
		m_dicIngameTexture.Clear();
	}
	
	/// <summary>
	/// Drops every queued picture request except the one in flight, which stays at the head with
	/// its delegate removed. It must stay because the pending callback dequeues the head; without
	/// it that callback would take another entry or find the queue empty.
	/// </summary>
	public void ClearUpdateProfileLoadInfo(){
		ProfileLoadInfo pending = (m_isProfileLoading && m_qProfileLoadInfos.Count > 0) ? m_qProfileLoadInfos.Peek() : null;
		m_qProfileLoadInfos.Clear();
		if(pending != null)
		{
			pending.getUserProfileTextureDelegate = null;
			m_qProfileLoadInfos.Enqueue(pending);
		}
	}

	/// <summary>
	/// After this, lookups fall back to queueing new downloads.
	/// </summary>
	public void ClearAllUserProfileTexture(){
		m_dictProfileTexture.Clear();
	}

	Texture2D m_DefaultTexture;
	Texture2D m_DefaultTutorialTexture;

	public Texture2D DefaultTexture {get{return m_DefaultTexture;}}
	public Texture2D DefaultTutorialTexture
	{
		get
		{
			// Loaded from Resources on first access and reused afterwards.
			if(m_DefaultTutorialTexture == null)
			{
				m_DefaultTutorialTexture = Resources.Load("UI/Textures/DefaultProfileTutorial") as Texture2D;
			}
			return m_DefaultTutorialTexture;
		}
	}
	
	/// <summary>
	/// Set only by a successful friend-list answer, and cleared by login, web login and
	/// CancelLogin; while set, GetFriendList answers from memory.
	/// </summary>
	bool m_isFriendListLoaded = false;
	
	List<FacebookFriend> m_appFriend = new List<FacebookFriend>();
	public bool IsFriendListLoaded {get{return m_isFriendListLoaded;}}
	public List<FacebookFriend> AppFriendList {get{return m_appFriend;}}
	public void AddAppFriendInfo(FacebookFriend _info){
		m_appFriend.Add(_info);
	}
	public FacebookFriend GetAppFriendInfo(string facebookId){
		foreach(FacebookFriend f in m_appFriend){
			if(f.facebookId == facebookId){
				return f;
			}
		}

		return null;
	}
	
	List<FacebookFriend> m_noAppFriend = new List<FacebookFriend>();
	public List<FacebookFriend> NoAppFriendList {get{return m_noAppFriend;}}
	
	List<FacebookInvitableFriend> m_invitableFriend = new List<FacebookInvitableFriend>();
	public List<FacebookInvitableFriend> InvitableFriendList {get{return m_invitableFriend;}}
	
	public delegate void GetFriendListDelegate(bool success);
	GetFriendListDelegate m_getFriendListDelegate;
	/// <summary>
	/// If the list is already loaded, the delegate runs at once with true. Otherwise the friends
	/// request and the invitable-friends request go out together, and the delegate fires from the
	/// friends answer alone, without waiting for the invitable list.
	/// </summary>
	public void GetFriendList(GetFriendListDelegate getFriendListDelegate)
	{
		if(m_isFriendListLoaded)
		{
			getFriendListDelegate(true);
		}
		else
		{
			m_getFriendListDelegate = getFriendListDelegate;

			// Asks for up to 5000 friends in a single page; no further pages are requested.
			Facebook.Unity.FB.API("/me/friends?fields=installed,name,id&limit=5000", Facebook.Unity.HttpMethod.GET, this.OnFriendListCallback);
			GetInvitableFriends();
		}
	}

	void GetInvitableFriends()
	{
		Facebook.Unity.FB.API("/me/invitable_friends?limit=5000", Facebook.Unity.HttpMethod.GET, this.OnInvitableFriendsCallback);
	}
    
	/// <summary>
	/// m_appFriend is cleared before the error check, so a failed request leaves it empty. Success
	/// and the loaded flag depend only on the error field. The delegate is not cleared and fires on
	/// every answer.
	/// </summary>
	void OnFriendListCallback(Facebook.Unity.IResult result) 
	{
		bool success = false;
		m_appFriend.Clear();
		
		if(string.IsNullOrEmpty(result.Error))
		{
			success = true;
			m_isFriendListLoaded = true;
			var FriendList = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

			if(FriendList.ContainsKey("data"))
			{
                List<object> Friends = FriendList["data"] as List<object>;
                List<object> tempFriends = new List<object>();

                int _count = Friends.Count;

                //Fisher–Yates shuffle
                for (int i = 0; i < _count; i++)
                {
                    // Picks a random index among the entries still in Friends and moves that entry
                    // over, so tempFriends ends as a random permutation and Friends ends empty.
                    int randInx = UnityEngine.Random.Range(0, Friends.Count);
                    tempFriends.Add(Friends[randInx]);
                    Friends.RemoveAt(randInx);
                }

                // Entries without an id or a name are skipped, and only friends whose installed
                // field is true are kept.
                foreach (object friend in tempFriends)
                {
                    Dictionary<string, object> fFriend = friend as Dictionary<string, object>;

                    string facebookId = string.Empty;   //< 페이스북 아이디;
                    string facebookName = string.Empty; //< 페이스북 이름;
                    bool bAppInstalled = false;     //< 게임 설치 유무;

                    // 연동 아이디 체크
                    if (!fFriend.ContainsKey("id"))
                        continue;

                    // 연동 아이디 체크
                    if (!fFriend.ContainsKey(json_name))
                        continue;

                    facebookId = Convert.ToString(fFriend["id"]);
                    facebookName = Convert.ToString(fFriend[json_name]);

                    // 설치 유저인지 체크
                    if (fFriend.ContainsKey("installed"))
                    {
                        bAppInstalled = Convert.ToBoolean(fFriend["installed"]);
                    }

                    // 친구 리스트 구축
                    FacebookFriend aInfo = new FacebookFriend(facebookId, facebookName);

                    if (bAppInstalled == true) // 설치자일 경우 추가
                    {
                        m_appFriend.Add(aInfo);
                    }

                }
			}
		}
		
		if(m_getFriendListDelegate != null){
			m_getFriendListDelegate(success);
		}
	}

	/// <summary>
	/// Rebuilds m_invitableFriend from the answer, and an error leaves it empty. Entries without an
	/// id, name or picture are skipped. A picture missing is_silhouette or url is recorded as a
	/// silhouette with an empty URL.
	/// </summary>
	void OnInvitableFriendsCallback(Facebook.Unity.IResult result){
		m_invitableFriend.Clear();
		
		if(string.IsNullOrEmpty(result.Error))
		{
			var rootData = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			
			if(rootData.ContainsKey("data"))
			{
				var listData = rootData["data"] as List<object>;

				foreach(object _data in listData)
				{
					var data = _data as Dictionary<string, object>;
					string facebookId = string.Empty;
					string facebookName = string.Empty;
					bool IsSilhouette = true;
					string imgurl = string.Empty;
					
					if(!data.ContainsKey("id")) continue;
					if(!data.ContainsKey(json_name)) continue;
					if(!data.ContainsKey("picture")) continue;
					
					facebookId = Convert.ToString(data["id"]);
					facebookName = Convert.ToString(data[json_name]);
					
					var picture = data["picture"] as Dictionary<string, object>;
					var item_data = picture["data"] as Dictionary<string, object>;
					if(!item_data.ContainsKey("is_silhouette") || !item_data.ContainsKey("url"))
					{
						IsSilhouette = true;
						imgurl = string.Empty;
					}
					else
					{
						IsSilhouette = Convert.ToBoolean(item_data["is_silhouette"]);
						imgurl = Convert.ToString(item_data["url"]);
					}
					
					m_invitableFriend.Add(new FacebookInvitableFriend(facebookId, facebookName, IsSilhouette, imgurl));
				}
			}
		}
	}
	
	void SwitchAccountCallback(bool isSuccess, int errorCode, string responseData){

		if(isSuccess)
		{
			var responseObject = Json.Deserialize(responseData) as Dictionary<string, object>;
		}
		// Closes the touch defence whether or not the switch succeeded.
		UIPopupPanelManager.Instance.CloseTouchDefence();
	}
    
    /// <summary>
    /// Second step of the init chain: the name result is ignored and the friend list is always
    /// fetched.
    /// </summary>
    void OnInitAndGetNameCallback(bool success, string name){
    	GetFriendList(OnInitAndGetFriendListCallback);
    }
    /// <summary>
    /// Last step of the init chain; it runs the init delegate whatever the friend-list outcome.
    /// </summary>
    void OnInitAndGetFriendListCallback(bool success)
    {
    	if(m_initCompleteDelegate != null){
    		m_initCompleteDelegate();
    	}
    }
    
    /// <summary>
    /// In the login chain, the own-name result is ignored and the friend list is fetched next;
    /// SwitchAccount follows whatever that outcome.
    /// </summary>
    void OnLoginAndGetNameCallback(bool success, string name){
    	GetFriendList(OnLoginAndGetFriendListCallback);
    }
    void OnLoginAndGetFriendListCallback(bool success)
    {
    	MiniGolfAccountManager.Instance.SwitchAccount();
    }
}
