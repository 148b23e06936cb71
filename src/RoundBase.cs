/*
 * Holds one hole's setup, including par, stroke limit, camera, wind and audio, and wraps an
 * optional RoundPresetBase. Awake hides the steal jewels and re-resolves every child material's
 * shader by name. Most queries forward to m_Preset, with fixed fallbacks when none is set: one
 * group, null parents and a zero start point. SetRoundPreset replaces the preset, parents it under
 * this round and initialises it.
 */
using UnityEngine;

public class RoundBase : MonoBehaviourObject
{
    public CommonDefine.HolePositionTypes m_HolePosType;
    /// <summary>
    /// Returned by GetParCount as the hole's par; m_MaxStroke is what GetMaxRound returns.
    /// </summary>
    public int m_StrokeCount = 5;
    public bool m_isTestMap;
    public bool m_isBounceRock = false;
    public CommonDefine.WindTypes m_WindType;
    public Transform m_HoleCup;
    public Transform m_HoleCheck;
    public Transform m_CamerTopPos;
    public RoundPresetBase m_Preset;

    public AudioClip m_Bgm;
    public AudioClip m_Amb;

    public AnimationClip m_CameraAniClip;
    public float m_CameraDistance = 5f;
    public float m_CameraRotX = 75f;
    public float m_StartZoom = 75f;
    public float m_ZoominMax = 60f;
    public float m_ZoomOutMax = 80f;
    public float m_WindPowerMax = 3f;
    public int m_MaxStroke = 10;

    /// <summary>
    /// Jewels start hidden; Awake deactivates each non-null entry.
    /// </summary>
    public WealthBase[] m_StealJewel;
    public Bounds m_Bounds;

    private void Awake()
    {
        if (m_StealJewel != null)
        {
            for (int i = 0; i < m_StealJewel.Length; i++)
            {
                if (m_StealJewel[i] != null)
                {
                    m_StealJewel[i].SetActive(false);
                }
            }
        }

        Material[] materials = null;
        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        if (renderers != null)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] == null)
                {
                    continue;
                }

                // sharedMaterials refers to the shared material assets, so the shader change
                // affects every renderer that uses them.
                materials = renderers[i].sharedMaterials;

                if (materials != null)
                {
                    for (int j = 0; j < materials.Length; j++)
                    {
                        if (materials[j] == null || materials[j].shader == null)
                        {
                            continue;
                        }

                        // Replaces each shader with the one Shader.Find resolves for the same
                        // name.
                        materials[j].shader = Shader.Find(materials[j].shader.name);
                    }
                }
            }
        }
    }

    public void PlayRoundBGM()
    {
        if (m_Bgm != null)
        {
            AudioManager.Instance.PlayBGMClip(m_Bgm, true);
        }

        if (m_Amb != null)
        {
            AudioManager.Instance.PlayAudioClip(m_Amb, true, AudioType.Effect);
        }
    }

    /// <summary>
    /// Without a preset the round counts as a single group.
    /// </summary>
    public int GetGroupCount()
    {
        if (m_Preset != null)
        {
            return m_Preset.m_listBounds.Count;
        }
        else
        {
            return 1;
        }
    }

    public void ShowItemBox()
    {
        if (m_Preset != null)
        {
            m_Preset.ShowItemBox();
        }
    }

    public void EndGame()
    {
        if (m_Preset != null)
        {
            m_Preset.EndGame();
        }
    }

    public Transform GetWealthParent()
    {
        if (m_Preset != null)
        {
            return m_Preset.GetWealthParent();
        }
        else
        {
            return null;
        }
    }

    public Transform GetObstracleParent()
    {
        if (m_Preset != null)
        {
            return m_Preset.GetObstracleParent();
        }
        else
        {
            return null;
        }
    }

    public Transform GetItemBoxParent()
    {
        if (m_Preset != null)
        {
            return m_Preset.GetItemBoxParent();
        }
        else
        {
            return null;
        }
    }

    public void HideItemBox()
    {
        if (m_Preset != null)
        {
            m_Preset.HideItemBox();
        }
    }

    public int GetMaxRound()
    {
        return m_MaxStroke;
    }

    public Vector3 GetStartPoint(bool isFirst)
    {
        if (m_Preset != null)
        {
            return m_Preset.GetStartPostion(isFirst);
        }
        else
        {
            // A round without a preset has no start position and returns the world origin.
            return Vector3.zero;
        }
    }

    public int GetParCount()
    {
        return m_StrokeCount;
    }

    public void SetRoundPreset(RoundPresetBase preset)
    {
        if (m_Preset != null)
        {
            // The previous preset component is destroyed immediately, before the new one is
            // attached.
            DestroyImmediate(m_Preset);
        }

        // The new preset is parented under this round before Initialize runs.
        preset._transform.parent = _transform;
        m_Preset = preset;
        m_Preset.Initialize();
    }
}
