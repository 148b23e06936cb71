/*
 * Popup whose update button opens the app's store listing through a market URL; the click handler
 * is attached in Awake.
 */
using UnityEngine;

public class PanelPopupUpdate : UIPopupPanel
{
    public GameObject btnUpdateNow;

	private void Awake()
	{
		UIEventListener.Get(btnUpdateNow).onClick = OnClickFunction;
	}

	private void GoUpdatePage()
	{
		Application.OpenURL("market://details?id=com.valredor.minigolfking");
	}

	private void OnClickFunction(GameObject go)
	{
		if (go == btnUpdateNow)
		{
			GoUpdatePage();

		}
	}
}
