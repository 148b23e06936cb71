/*
 * Deactivates its own game object whenever its Disable method is invoked.
 */
using UnityEngine;

public class OnDisableAnimation : MonoBehaviour {
	void Disable()
	{
		gameObject.SetActive(false);
	}
}
