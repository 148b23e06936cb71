/*
 * On Start, replaces the shader on the renderer's material with the one looked up by shaderName,
 * skipping this when the renderer or the name is missing.
 */
using UnityEngine;

public class AssetBundleShaderBugfix : MonoBehaviour
{
    public Renderer assetRenderer;
    public string shaderName;

    // Use this for initialization
    void Start ()
    {
        if (assetRenderer != null && assetRenderer.material != null && string.IsNullOrEmpty(shaderName) == false)
        {
            // Reading Renderer.material gives this renderer its own material instance, so only
            // this renderer changes.
            assetRenderer.material.shader = UnityEngine.Shader.Find(shaderName);
        }
    }
}
