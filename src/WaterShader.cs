/*
 * Scrolls the water material each frame by writing _WaveOffset from WaveSpeed, _WaveScale and
 * time.
 */
using UnityEngine;

public class WaterShader : MonoBehaviour 
{
	void Update ()
	{
		Renderer rdr = GetComponent<Renderer>();
		if (!rdr)
		{
			return;
		}
		Material mtrl = rdr.sharedMaterial;
		if (!mtrl)
		{
			return;
		}
		
		Vector4 waveSpeed = mtrl.GetVector("WaveSpeed");
		float waveScale = mtrl.GetFloat("_WaveScale");
		float t = Time.time / 20.0f;

        Vector4 offset4 = waveSpeed * (t * waveScale);
        // Each part wraps into 0..1, so 2.3 becomes 0.3; sharedMaterial changes every renderer
        // using it.
        Vector4 offsetClamped = new Vector4(Mathf.Repeat(offset4.x, 1.0f), Mathf.Repeat(offset4.y, 1.0f), Mathf.Repeat(offset4.z, 1.0f), Mathf.Repeat(offset4.w, 1.0f));
        mtrl.SetVector("_WaveOffset", offsetClamped); 
	}
}
