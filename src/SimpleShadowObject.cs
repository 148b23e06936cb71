/*
 * Places a shadow renderer under an ObjectBase parent that it is bound to through SetShadowInfo.
 * Static shadows are placed once, at the parent's shadow height plus an offset. Dynamic shadows
 * raycast down from just above the parent on every LateUpdate; they hide on a miss or on a
 * collider tagged bottom, and otherwise shrink with height. Deactivating the shadow detaches it,
 * clears the parent's back-reference and reparents it under the RoundManager transform so it can
 * be reused. The rotation captured in Awake is restored every frame.
 */
using UnityEngine;
using System.Linq;

public class SimpleShadowObject : MonoBehaviourObject
{
    /// <summary>
    /// This default applies only until SetShadowInfo copies the parent's offset.
    /// </summary>
    private Vector3 m_Offset = new Vector3(-0.04f, 0.1f, 0.02f);

    private Quaternion m_OriShadowRot = Quaternion.identity;
    private Vector3 m_OriScale = Vector3.one;

    private ObjectBase m_Parent;

    public Renderer m_Renderer;

    private bool m_IsDynamic;

    public bool m_isRefresh = false;

    public ObjectBase Parent
    {
        get
        {
            return m_Parent;
        }
    }

    void Awake()
    {
        m_OriShadowRot = _rotation;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Releases the shadow as soon as its parent is gone or inactive, so it never lingers
        // unattached.
        if (m_Parent == null || m_Parent._activeSelf == false)
        {
            SetActive(false);
            return;
        }
        UpdateShadow();
    }

    private void UpdateShadow()
    {
        if (m_IsDynamic)
        {
            RaycastHit hit;
            Vector3 v = m_Parent.transform.position;
            // The ray starts 0.1 units above the parent and reaches 10 units down.
            v.y += 0.1f;

            if (Physics.Raycast(v, -Vector3.up, out hit, 10))
            {
                if (hit.collider.CompareTag("bottom"))
                {
                    RenderEnable(false);
                }
                else
                {
                    // Scale falls off linearly with hit distance: a hit 3 units below gives 0.7 of
                    // the original scale, and any hit beyond 8 units is held at the 0.2 floor.
                    float distance = Mathf.Min(1, (10 - hit.distance) / 10);
                    if (distance > 0.2f)
                    {
                        _transform.localScale = distance * m_OriScale;
                    }
                    else
                    {
                        _transform.localScale = 0.2f * m_OriScale;
                    }

                    RenderEnable(true);
                    _position = hit.point + m_Offset;
                }
            }
            else
            {
                RenderEnable(false);
            }
        }
        // This is reapplied every frame, static shadows included, so the parent's rotation does
        // not carry into the shadow.
        _rotation = m_OriShadowRot;
    }

    public override void SetActive(bool state)
    {
        if (state == false)
        {
            // 끌 수도 있다.
            if (m_Parent != null)
            {
                // Clears the parent's link so it no longer points at a released shadow.
                m_Parent.m_ShadowObj = null;
            }

            // The shadow is reparented under the RoundManager transform while inactive, which
            // keeps it alive when its former parent goes away.
            _transform.parent = RoundManager.Instance._transform; // 주머니에 넣어서 갖고있는다.
            m_Parent = null;
            m_isRefresh = false;
        }

        base.SetActive(state);
    }

    /// <summary>
    /// Returns false and releases this shadow when the object is null, inactive or has shadow type
    /// None; otherwise binds to it and returns true.
    /// </summary>
    public bool SetShadowInfo(ObjectBase obj)
    {
        // 주머니속에 있거나 보여줄 필요가 없을 때 해제한다.
        if (obj == null || obj._activeSelf == false || obj.m_ShadowType == CommonDefine.ShadowTypes.None)
        {
            SetActive(false);
            return false;
        }

        // 상태정보를 업데이트한다.
        m_Parent = obj;
        m_Offset = obj.m_ShadowOffset;
        m_OriScale = obj.ShadowScale;
        // Parenting makes the shadow follow the object's movement; its world position is set
        // below.
        _transform.parent = m_Parent.transform;
        _transform.localScale = m_OriScale;
        m_Parent.m_ShadowObj = this;

        if (obj.m_ShadowType == CommonDefine.ShadowTypes.Dynamic)
        {
            // Dynamic shadows start at the parent's position, and LateUpdate then moves them to
            // the ray hit.
            _position = obj._position;
            m_IsDynamic = true;
        }
        else
        {
            m_IsDynamic = false;
            RenderEnable(true);

            Vector3 v = obj._position;
            // Static shadows use a fixed world height from the object instead of a raycast.
            v.y = obj.m_ShadowHeight;
            v += obj.m_ShadowOffset;

            _position = v;
        }

        return true;
    }

    private void RenderEnable(bool bEnable)
    {
        // Writes only when the state actually differs.
        if (m_Renderer != null && m_Renderer.enabled != bEnable)
        {
            m_Renderer.enabled = bEnable;
        }
    }
}
