/*
 * On start, assigns subTexture to the named shader property of the sibling UITexture, doing
 * nothing when either value is missing.
 */
using UnityEngine;

public class UITextureSubTexture : MonoBehaviour 
{
	public Texture subTexture;

	public string propertyName = "_Alpha";

	// Use this for initialization
	void Start () 
	{
		if (string.IsNullOrEmpty(propertyName) == false && subTexture != null)
		{
			UITexture uiTexture = this.GetComponent<UITexture>();
			uiTexture.SetTexture(propertyName, subTexture);
		}
	}
}
