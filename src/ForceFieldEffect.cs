/*
 * Animates a shader float named Distortion on this object's material, moving it back and forth
 * between 5 and 10 at one unit per second of game time.
 */
using UnityEngine;
using I2.Loc;

public class ForceFieldEffect : MonoBehaviour
{
    private enum eForceValueState
    {
        ValueUP = 0,
        ValueDown,        
    }

    private Material m_Material;
    private Shader m_Shader;

    private float fDistortion = 5.0f;

    private eForceValueState ForceValueState;

    void Awake()
    {
        Renderer render = GetComponent<Renderer>();

        if (render != null)
        {
            // Renderer.material returns this renderer's own material instance, so SetFloat changes
            // only this object.
            m_Material = render.material;
        }
    }
    void Update()
    {
        if (ForceValueState == eForceValueState.ValueUP)
        {
            fDistortion += Time.deltaTime;
            if (fDistortion  >= 10f)
            {
                ForceValueState = eForceValueState.ValueDown;
            }            
        }
        else
        {
            fDistortion -= Time.deltaTime;
            if (fDistortion <= 5f)
            {
                ForceValueState = eForceValueState.ValueUP;
            }
        }       
        

        // The clamp pulls any overshoot back into range. For example, 9.98 plus a 0.05 frame step
        // gives 10.03: the state has already flipped to ValueDown, and the clamp stores 10.
        fDistortion = Mathf.Clamp(fDistortion, 5f, 10f);
        m_Material.SetFloat("Distortion", fDistortion);
    }
}
