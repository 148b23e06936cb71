/*
 * Quits the application after the short delay in quitDelayTime, counted from when this component
 * starts.
 */
using UnityEngine;
using System.Collections;

public class Quit : MonoBehaviour {
    public	const float quitDelayTime = 0.2f;	// 종료 Delay Time. 단위는 초.

    #region Messages
    void Start()
    {        
		StartCoroutine(WaitRenderAndQuit());
    }

	IEnumerator WaitRenderAndQuit()
	{
		yield return new WaitForSeconds(quitDelayTime);
		Application.Quit();
	}
    #endregion Messages
}
