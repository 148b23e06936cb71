/*
 * First game phase: on enter it sets 60 fps, keeps the screen awake, initializes the popup manager
 * and audio, then switches to the title phase. InitPhase with FacebookInitComplete is a second
 * route that initializes Facebook before the same switch.
 */
using UnityEngine;
using System.Collections;

public class PhaseInitialize : PhaseBase
{
	public PhaseInitialize()
	{
	}
		
	protected override void OnInit()
	{
		Application.runInBackground = true;
	}
	
	protected override void OnEnter()
	{
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		UIPopupPanelManager.Instance.Init();
		
		// 1. Audio
		AudioManager.Instance.Initialize();
        StartCoroutine(PhaseChangeCoroutine());
	}
	
	protected override void OnLeave()
	{
	}
	
	private IEnumerator PhaseChangeCoroutine()
	{
		// Waits one frame so the phase change happens after OnEnter has returned, not inside it.
		yield return null;
		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfTitle, true);
	}
	
	//--------------------------------------------------------------------------------------------------
	
	private void InitPhase()
	{
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		FacebookManager.Instance.Init(FacebookInitComplete);
	}
	
	private void FacebookInitComplete()
	{
		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolfTitle, true);
	}
}
