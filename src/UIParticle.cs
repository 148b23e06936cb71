using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lets a ParticleSystem take part in the UI draw order as a UIBasicSprite whose material, texture
/// and shader come from the particle system's Renderer. Awake re-resolves the shared material's
/// shader by name and subscribes to onRender. Each callback then copies the draw call's render
/// queue onto the renderer's own material whenever the queue or the material instance has changed,
/// so the particles sort with the surrounding widgets. The overridden setters ignore assigned
/// values.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class UIParticle : UIBasicSprite
{
    protected override void Awake()
    {
        base.Awake();
        m_editMaterial = null;
        m_renderer = GetComponent<Renderer>();
        if (m_renderer != null && m_renderer.sharedMaterial != null && m_renderer.sharedMaterial.shader != null)
        {
            m_renderer.sharedMaterial.shader = Shader.Find(m_renderer.sharedMaterial.shader.name);
        }
        // Registers the callback that keeps the particle material's queue synchronised.
        onRender += OnRenderCallback;
    }
    private void UpdateRenderQueue()
    {
        // Caches the queue first, so further callbacks do nothing until the draw call's queue
        // changes.
        m_lastRenderQueue = drawCall.renderQueue;
        if (m_renderer != null)
        {
            material.renderQueue = m_lastRenderQueue;
        }
        m_material = material;
    }
    private void OnRenderCallback(Material mat)
    {
        if (drawCall != null)
        {
            // Detects both a new queue from the draw call and a different material instance on the
            // renderer.
            if ((m_lastRenderQueue != drawCall.renderQueue) || (m_material != material))
            {
                UpdateRenderQueue();
            }
        }
    }

    IEnumerator OnUpdateRenderData()
    {
        yield return new WaitForEndOfFrame();
    }

    public override void OnFill(List<UnityEngine.Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        // Fills a single quad with full-texture coordinates for both rects.
        Fill(verts, uvs, cols, new Rect(0f, 0f, 1f, 1f), new Rect(0f, 0f, 1f, 1f));
    }

    public override Texture mainTexture
    {
        get
        {
            if (material == null) return null;
            return material.mainTexture;
        }
        set
        {
        }
    }
    public override Material material
    {
        get
        {
            if (m_renderer == null) return null;
            // renderer.material returns a per-renderer instance, so queue edits do not touch the
            // shared particle material.
            return m_renderer.material;
        }
        set
        {
        }
    }

    public override Shader shader
    {
        get
        {
            if (material != null) return material.shader;
            return null;
        }
        set
        {
        }
    }
    public override bool premultipliedAlpha
    {
        get { return false; }
    }
    public override Vector4 border
    {
        get { return m_border; }
        set
        {
        }
    }
    public Rect uvRect
    {
        get { return m_rect; }
        set
        {
        }
    }
    public override Vector4 drawingDimensions
    {
        get { return m_border; }
    }

    private Renderer m_renderer;

    private Material m_material;
    private Material m_editMaterial;
    /// <summary>
    /// Stays -1 until the first draw call queue is copied.
    /// </summary>
    private int m_lastRenderQueue = -1;
    private Rect m_rect = new Rect(0, 0, 1, 1);
    private Vector4 m_border = Vector4.zero;
}
