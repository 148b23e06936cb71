/*
 * On Awake, sets the render queue of this object's renderer material to the inspector value, 3000
 * by default.
 */
using UnityEngine;

public class RenderQueueChanger : MonoBehaviour {
    public int renderQueue = 3000;

	void Awake () {
        ChangeRenderQueue();
	}

    void ChangeRenderQueue()
    {
        Renderer renderer = GetComponent<Renderer>();
        // Objects without a renderer are left untouched.
        if(renderer != null)
        {
            // Uses material rather than sharedMaterial, so only this renderer's own instance
            // changes.
            renderer.material.renderQueue = renderQueue;
        }
    }
}
