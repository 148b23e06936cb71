/*
 * Inbox tab view that switches between an empty-state child and a gift-list child based on
 * GiftBoxManager's inbox count. It shows neither for users not logged in to Facebook.
 */
using UnityEngine;


public class UIInBox : MonoBehaviour 
{
	
	public InBoxEmptyGift 	 EmptyGiftInBox;	
	public InBoxEnoughGift 	 EnoughGiftInbox;
	
	public void Awake()
	{
		EmptyGiftInBox.gameObject.SetActive(false);
		EnoughGiftInbox.gameObject.SetActive(false);
	}
	public void Play()
	{
		gameObject.SetActive(true);	
		  
		bool IsFacebook = FacebookManager.Instance.IsLoggedIn;
		
		if(!IsFacebook)
		{
			EmptyGiftInBox.gameObject.SetActive(false);
			EnoughGiftInbox.gameObject.SetActive(false);
			return;
		}
		
		//선물이 있을때
		if( GiftBoxManager.Instance.InBoxCount > 0 )
		{
			EmptyGiftInBox.gameObject.SetActive(false);
			EnoughGiftInbox.gameObject.SetActive(true);
			EnoughGiftInbox.Play(GiftBoxManager.Instance.InBoxCount);
		}
		else
		{
			EmptyGiftInBox.gameObject.SetActive(true);
			EnoughGiftInbox.gameObject.SetActive(false);
			EmptyGiftInBox.Play();	
		}
	}
	
	public void Out()
	{
		// Only the children are hidden; the view's own object stays active after Out.
		EmptyGiftInBox.gameObject.SetActive(false);
		EnoughGiftInbox.gameObject.SetActive(false);
	}
	
}
