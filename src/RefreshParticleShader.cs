/*
 * On start, reassigns the particle renderer's material shader to the shader that Shader.Find
 * returns for that same shader name.
 */
using UnityEngine;

public class RefreshParticleShader : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        Renderer renderer = GetComponent<ParticleSystem>().GetComponent<Renderer>();
        // Reading renderer.material gives this renderer its own material instance, so the shared
        // material asset is not changed.
        renderer.material.shader = Shader.Find(renderer.material.shader.name);
	}
}
