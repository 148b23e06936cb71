/*
 * A collectible currency object loads its model prefab on demand and places it under its own
 * transform. It takes an acquire sound and a recoloured material from that model, and spins the
 * model every frame. ResourceLoad must run before the model, sound and colour exist. It returns
 * early once initialized or already loaded, and it calls Initialize only in play mode.
 * AcquireWealth handles pickup: it cancels pending collider coroutines, plays the sound and
 * deactivates the object. ReStart reactivates the object and its collider, and MoveHeight snaps
 * the object onto ground-layer geometry below it.
 */
using UnityEngine;
using System.Collections;
using System;

// 획득 가능 재화 클래스.
public class WealthBase : ObjectBase
{
    #region 변수
    public CommonDefine.WealthTypes m_WealthType;		// 재화 종류.
    public CommonDefine.WealthSizeTypes m_WealthSizeType;				// 재화 크기.
    public int m_Point = 0;																		// 포인트.
    public UnityEngine.GameObject m_ResouceObj = null;											// 아이템 모델링.
    public UnityEngine.Color m_TopColor = new UnityEngine.Color(1f, 0.75f, 0.31f);		// 상위 재화 탑색상.
    public UnityEngine.Color m_BottomColor = new UnityEngine.Color(1f, 0.45f, 0f);			// 상위 재화 하단색상.
    public UnityEngine.Color m_WealthColor = new UnityEngine.Color(1f, 0.45f, 0f);			// 속한 컬러.
    private AudioClip m_AcquireAudio;															// 획득 사운드.
    public string m_ResourceName = "Gem";														// 리소스 이름.
    #endregion

    protected bool m_isInit = false;				// 초기화 여부.
    public virtual void Initialize()
    {
        SetShadow();
        m_isInit = true;
    }

    #region 유니티 콜백 함수
    private void Update()
    {
        if (m_ResouceObj != null)
        {
            // Rotates about the model's own up axis at 45 degrees per unit of TimeHelper delta, so
            // a 0.5 delta turns it 22.5 degrees.
            m_ResouceObj.transform.Rotate(m_ResouceObj.transform.up, 45.0f * TimeHelper.updateDeltaTime);
        }
    }
    #endregion

    #region 외부 참조 함수.
    public void ReStart()
    {
        SetActive(true);
        SetCollider(true);
    }
    public void SetCollider(bool isColl)
    {
        if (_collider != null)
        {
            _collider.enabled = isColl;
        }
    }
    public void SetDelayCollider(bool isColl, float delay, Action<WealthBase> OnEndFunc)
    {
        StartCoroutine(SetColliderCoroutine(isColl, delay, OnEndFunc));
    }
    public float GetColliderHeight()
    {
        if( _collider != null )
        {
            var bloxCollider = _collider as BoxCollider;
            // Treats the collider as a BoxCollider; with size.y 2 and center.y 0.25 the result is
            // 1 - 0.25 = 0.75.
            return (bloxCollider.size.y * 0.5f - bloxCollider.center.y);
        }

        return 0.0f;
    }
    #endregion

    protected void AcquireAudioPlay()
    {
        if (m_AcquireAudio == null)
        {
            return;
        }
        AudioManager.Instance.PlayAudioClip(m_AcquireAudio, AudioType.Effect);
    }

    protected IEnumerator SetColliderCoroutine(bool isColl, float dealy, Action<WealthBase> OnEndFunc)
    {
        // The callback runs after the wait even when there is no collider; AcquireWealth's
        // StopAllCoroutines cancels the whole coroutine if pickup happens first.
        yield return new WaitForSeconds(dealy);
        if (_collider != null)
        {
            _collider.enabled = isColl;
        }

        if (OnEndFunc != null)
        {
            OnEndFunc(this);
        }
    }

    // 재화를 습득하였다.
    public virtual void AcquireWealth()
    {
        // Cancels pending SetColliderCoroutine runs so a delayed collider change or end callback
        // cannot fire on a collected object.
        StopAllCoroutines();
        AcquireAudioPlay();
        SetActive(false);
    }

    // 인스턴스 메모리를 로드한다.
    public void ResourceLoad()
    {
        if (m_isInit)
        {
            return;
        }

        if (m_ResouceObj != null)
        {
            return;
        }

        UnityEngine.Object Resoures = ResourceManager.Load("Wealths/" + m_ResourceName, true);
        if (Resoures != null)
        {
            UnityEngine.GameObject InstanceObj = UnityEngine.Object.Instantiate(Resoures) as UnityEngine.GameObject;
            // Captures the prefab's own transform values so they can be reapplied as local values
            // after parenting; the world scale becomes the local scale.
            Quaternion localRotation = InstanceObj.transform.localRotation;
            Vector3 lossyScale = InstanceObj.transform.lossyScale;
            Vector3 localPosition = InstanceObj.transform.localPosition;
            InstanceObj.transform.parent = _transform;
            InstanceObj.transform.localPosition = localPosition;
            InstanceObj.transform.localScale = lossyScale;
            InstanceObj.transform.localRotation = localRotation;
            m_ResouceObj = InstanceObj;

            WealthInfo info = m_ResouceObj.GetComponent<WealthInfo>();
            if (info != null)
            {
                m_AcquireAudio = info.m_AudioClip;
            }

            Renderer Texture = m_ResouceObj.GetComponent<Renderer>();
            if (Texture != null && Texture.material != null)
            {
                if (Texture.material.HasProperty("_DiffuseColour"))
                {
                    // The lookup name combines material name and colour, so objects with the same
                    // base material and colour share one material from MaterialManager.
                    string newMaterialName = Texture.material.name + m_WealthColor.ToString();
                    var newMaterial = MaterialManager.Instance.GetMaterial(CommonDefine.ObjectTypes.Wealth, newMaterialName, Texture.material);
                    newMaterial.SetColor("_DiffuseColour", m_WealthColor);
                    Texture.material = newMaterial;
                }
            }
        }

        if (Application.isPlaying)
        {
            Initialize();
        }
    }

    // 아이템 모델을 제거한다.
    public virtual bool DestroyModelObject()
    {
        if (m_ResouceObj != null)
        {
            Destroy(m_ResouceObj);
            m_ResouceObj = null;

            return true;
        }

        return false;
    }

    public virtual void MoveHeight()
    {
        BoxCollider collider = _transform.GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = _transform.GetComponentInChildren<BoxCollider>();
        }

        if (collider != null)
        {
            // Disabled during the raycast so the ray cannot stop on this object's own collider.
            collider.enabled = false;
            Vector3 raycastStart = _position;
            // The ray starts one scaled collider height above the current position, so ground
            // slightly above the pivot is still found.
            raycastStart.y += collider.size.y * _transform.localScale.y;
            LayerMask layer = (1 << LayerMask.NameToLayer("GroundObject")) | (1 << LayerMask.NameToLayer("GroundObjectHide"));
            RaycastHit result;
            if (Physics.Raycast(raycastStart, -Vector3.up, out result, float.MaxValue, layer))
            {
                // Puts the collider's bottom on the hit point: half the scaled height up, minus
                // the unscaled center.y; a hit at y 0 with size.y 2, scale 1, center 0 gives y 1.
                raycastStart.y = result.point.y
                                + collider.size.y * _transform.localScale.y * 0.5f;
                raycastStart.y -= collider.center.y;
                _transform.position = raycastStart;
            }

            collider.enabled = true;
        }
    }
}
