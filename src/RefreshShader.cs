/*
 * On start, re-resolves shaders by name for this object's renderer and for every renderer below it
 * in the hierarchy. Each renderer's shared material gets its shader replaced with the shader that
 * Shader.Find returns for the same name. Start handles the root and then loops over its direct
 * children, and SetShader recurses depth-first through each child's subtree.
 */
using UnityEngine;

public class RefreshShader : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
        Renderer renderer = transform.GetComponent<Renderer>();
        if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.shader != null)
        {
            // Writing to sharedMaterial affects every renderer that uses this material, not only
            // this one.
            renderer.sharedMaterial.shader = Shader.Find(renderer.sharedMaterial.shader.name);
        }

        int nCount = this.transform.childCount;
		for (int i = 0 ; i < nCount ; i++)
		{
			SetShader(this.transform.GetChild(i));
		}
	}
	
	private void SetShader(Transform trans)
	{
		// Guards against a null child, so the recursion never dereferences a missing transform.
		if (trans == null)
		{
			return;
		}
		
		Renderer renderer = trans.GetComponent<Renderer>();
        if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.shader != null)
        {
            renderer.sharedMaterial.shader = Shader.Find(renderer.sharedMaterial.shader.name);
        }
		
		int nCount = trans.childCount;
		// Leaf transforms end the recursion here.
		if (nCount <= 0)
		{
			return;
		}
		
		for (int i = 0 ; i < nCount ; i++)
		{
			SetShader(trans.GetChild(i));
		}
	}
}
