using UnityEngine;

/// <summary>
/// Convenience class that lets you offset a texture's UV coordinates over time.
/// </summary>
public class AnimatedUV : MonoBehaviour
{
    [SerializeField] private UITexture m_uiTex;
    /// <summary>
    /// Texture offset speed in X and Y.
    /// </summary>
    [SerializeField] float m_speed = -1f;
    [SerializeField] Vector2 m_dir = Vector2.up;

    Rect m_uvRect;

    void Start()
    {
        m_uvRect = m_uiTex.uvRect;
        // Normalized so m_speed alone sets the offset rate in UV units per second.
        m_dir = m_dir.normalized;
    }

    void OnEnable()
    {
        // On the first enable, Start runs after this and copies the texture's uvRect.
        m_uvRect.x = m_uvRect.y = 0f;
    }

    void Update()
    {
        Vector2 movement = m_dir * (Time.deltaTime * m_speed);

        m_uvRect.x += movement.x;
        m_uvRect.y += movement.y;

        m_uiTex.uvRect = m_uvRect;
    }
}
