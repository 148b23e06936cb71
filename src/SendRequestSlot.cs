/*
 * List entry for the send-request tab. It holds either a friend already in the game, loaded from a
 * CFriendInfo with a player id, or an invitable Facebook friend carrying an invite token. Each
 * Play overload records which kind it is in m_FriendType and fills the name and picture, and the
 * toggle marks the entry as chosen.
 */
using UnityEngine;

public class SendRequestSlot : MonoBehaviourObject 
{
	int m_slotIndex = 0;

	FriendsType m_FriendType = FriendsType.GolfFriends;
	/// <summary>
	/// Only the CFriendInfo overload sets this, just as only the invitable-friend overload sets
	/// m_inviteToken, so callers read whichever one matches GetFriendType.
	/// </summary>
	long m_PID = -1;
	
	string m_facebookName = string.Empty;
	string m_inviteToken = string.Empty;
	
	public UITexture textureProfile;
	public UILabel labelName;
	public UIToggle toggleCheck;
	
	public void Play( int _slotIndex, CFriendInfo _info )
	{
		m_slotIndex = _slotIndex;
		m_FriendType = FriendsType.GolfFriends;
		m_PID = _info.i64PID;
		FacebookFriend fbFriend = FacebookManager.Instance.GetAppFriendInfo( _info.strFacebookUserID );
		m_facebookName = fbFriend.name;
		labelName.text = m_facebookName;	
		FacebookManager.Instance.GetUserProfileTexture( _info.strFacebookUserID, GetUserProfileTexture, FacebookManager.FBTextureType.None );
	}
	
	public void Play(int _slotIndex, FacebookInvitableFriend _info)
	{
		m_slotIndex = _slotIndex;
		m_FriendType = FriendsType.FacebokFriends;
		m_facebookName = _info.name;
		m_inviteToken = _info.inviteToken;
	
		labelName.text = m_facebookName;	
	
		if(_info.isDefaultPicture)
		{ 
			textureProfile.mainTexture = FacebookManager.Instance.DefaultTexture;
		}
		else
		{
			WWWManager.Instance.LoadWWWAsync(_info.pictureUrl,OnUserProfileTextureDelegate);
		}
	}
	
	public void SetCheck( bool _OnOff)
	{
		toggleCheck.value = _OnOff;
	}
	
	public bool IsChecked()
	{
		return toggleCheck.value;	
	}
	
	void GetUserProfileTexture( bool success, Texture2D texture )
	{
		// The profile texture arrives through a callback, so the reference is checked before use.
		if(textureProfile != null)
		{	
			textureProfile.mainTexture = texture;
		}
	}
	
	void OnUserProfileTextureDelegate(WWWManager.WWWObject wwwObject)
	{
		if(WWWManager.IsSuccessWWWObject(wwwObject))
		{
			textureProfile.mainTexture = wwwObject.Texture;
		}
	}
	
	//event
	public FriendsType GetFriendType
	{
		get{ return m_FriendType; }
	}
	
	public string GetName
	{
		get{ return m_facebookName; }
	}
	
	public long GetPID
	{
		get{ return m_PID; }
	}
	
	public string GetInviteToken
	{
		get{ return m_inviteToken; }
	}
	
}
