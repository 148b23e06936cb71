/*
 * Draws a 100-pixel square Restart button in the top-left corner that reloads the currently loaded
 * scene by its name.
 */
using UnityEngine;

public class SceneRestarter : MonoBehaviour {
	void OnGUI()
	{
		if(GUI.Button(new Rect(0,0,100,100), "Restart"))
		{
            UnityEngine.SceneManagement.SceneManager.LoadScene(Application.loadedLevelName);
		}
	}
}
