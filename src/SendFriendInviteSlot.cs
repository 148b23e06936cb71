/*
 * List entry for a Facebook friend who can be invited. Play fills the name and picture from the
 * invitable-friend record, the toggle marks the entry for selection, and GetID hands back the
 * friend's invite token rather than a user id.
 */
using UnityEngine;

public class SendFriendInviteSlot : MonoBehaviourObject 
{
	int m_slotIndex = 0;
	FacebookInvitableFriend m_inviteFriendInfo;
	
	public UITexture textureProfile;
	public UILabel labelName;
	public UIToggle toggleCheck;
	
	public void Play( int _slotIndex, FacebookInvitableFriend _info )
	{
		m_slotIndex = _slotIndex;
		m_inviteFriendInfo = _info;
		
		labelName.text = m_inviteFriendInfo.name;
		
		if(_info.isDefaultPicture)
		{ 
			textureProfile.mainTexture = FacebookManager.Instance.DefaultTexture;
		}
		else
		{
			
			WWWManager.Instance.LoadWWWAsync(_info.pictureUrl,OnUserProfileTextureDelegate);
		}
	}
	
	public void SetCheck( bool _OnOff )
	{
		toggleCheck.value = _OnOff;
	}
	
	public bool IsChecked()
	{
		return toggleCheck.value;	
	}
	
	void OnUserProfileTextureDelegate(WWWManager.WWWObject wwwObject)
	{
		// On a failed download the previous texture stays in place.
		if(WWWManager.IsSuccessWWWObject(wwwObject))
		{
			textureProfile.mainTexture = wwwObject.Texture;
		}
	}
	
	//event
	public string GetName
	{
		get{ return m_inviteFriendInfo.name; }
	}
	
	public string GetID
	{
		get{ return m_inviteFriendInfo.inviteToken; }
	}
}
