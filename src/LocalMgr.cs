/*
 * Static shortcuts that forward key lookups, with or without format arguments, to the
 * NGUILocalizationManager singleton.
 */
using UnityEngine;

public class LocalMgr {
	
	public static string Get(string strKey, params object[] args)
	{
		return NGUILocalizationManager.instance.Get(strKey, args);
	}
	
	public static string Get(string strKey)
	{
		return NGUILocalizationManager.instance.Get (strKey);
	}
	
	
}
