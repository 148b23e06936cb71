/*
 * Sends attribution events through the Adjust SDK for purchases, tutorial steps, first play and
 * Facebook connection. Each public method returns early when Adjust is disabled, builds an
 * AdjustEvent from a fixed token and tracks it. Instance finds the component in the scene on first
 * use and caches it.
 */
using UnityEngine;
using System;
using com.adjust.sdk;


public class AdJustManager : MonoBehaviour
{
	//-----------------------------------------------------------
	static AdJustManager ms_instance;
	public static AdJustManager Instance
	{
		get
		{
			if ( null == ms_instance )
			{
				// FindObjectOfType returns null when no such component is in the scene, so
				// Instance can be null and the search repeats on each access until one exists.
				ms_instance = FindObjectOfType( typeof(AdJustManager) ) as AdJustManager;
			}
			return ms_instance;
		}
	}

	//-----------------------------------------------------------
	const string playerpref_AdjuctPlayCount = "adjustplaycount";


	//-----------------------------------------------------------
	public void AJRevenue( double _price, string _productID)
	{
		if ( Adjust.isEnabled() == false ) return ;
		
		string AJEvent_token = "ADJUST_EVENT_TOKEN_REVENUE";
		
		AdjustEvent adjustEvent = new AdjustEvent( AJEvent_token);
		string AJEvent_iso = "USD";
		// Strips the package-name prefix so only the short product name is sent; ids without that
		// prefix pass unchanged, and a null id throws here.
		_productID = _productID.Replace("com.valredor.minigolfking.", string.Empty);
		
		// Revenue is always reported as USD, whatever currency the price came from.
		adjustEvent.setRevenue( _price, AJEvent_iso);
		adjustEvent.addCallbackParameter("product_id",   _productID);
		
		Adjust.trackEvent( adjustEvent );
	}
	
	public void AJTutorial_Step(int _step)
	{
		if ( Adjust.isEnabled() == false ) return ;
		
		string AJEvent_token =  "ADJUST_EVENT_TOKEN_TUTORIAL_1";
		
		// Steps other than 1 to 3 keep the step-1 token, so step 0 or 4 is tracked as tutorial
		// step 1.
		if ( _step == 1 )  AJEvent_token = "ADJUST_EVENT_TOKEN_TUTORIAL_1";
		else if ( _step == 2)  AJEvent_token = "ADJUST_EVENT_TOKEN_TUTORIAL_2";
		else if ( _step == 3)  AJEvent_token = "ADJUST_EVENT_TOKEN_TUTORIAL_3";
		
		AdjustEvent adjustEvent = new AdjustEvent( AJEvent_token);
		Adjust.trackEvent( adjustEvent );
	}
	
	public void AJPlayCount()
	{
		if ( Adjust.isEnabled() == false ) return ;
		
		// A stored flag makes this event fire once per install: the first call reads 0, writes 1
		// and tracks, and later calls stop at the check below.
		int _count = PlayerPrefs.GetInt(playerpref_AdjuctPlayCount, 0);
		if ( _count != 0 ) return ;
		
		PlayerPrefs.SetInt(playerpref_AdjuctPlayCount, 1);
		
		string AJEvent_token =  "ADJUST_EVENT_TOKEN_PLAY_COUNT";
		AdjustEvent adjustEvent = new AdjustEvent( AJEvent_token);
		Adjust.trackEvent( adjustEvent );
	}
	
	public void AJFacebookConnect()
	{
		if ( Adjust.isEnabled() == false ) return ;
		
		string AJEvent_token =  "ADJUST_EVENT_TOKEN_FACEBOOK_CONNECT";
		AdjustEvent adjustEvent = new AdjustEvent( AJEvent_token);
		Adjust.trackEvent( adjustEvent );
	}
}
