/*
 * Sets up an item box in the level. ItemBoxInfo resolves the box's effect from a table row, chosen
 * by a random number or by a type together with the selected round. ItemBox owns the spawned
 * model, its animation and its sounds. Initialize loads the model prefab once and takes the
 * animation and clips from its ItemBoxInfos component; until then the animation and audio calls
 * find nothing to play. Each enable rewinds or resumes the model's animation and starts the
 * background clip, and MoveHeight drops the box onto the ground below it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemBoxInfo
{
    public CommonDefine.ItemBoxTypes ItemBoxType;
    public float EffectValue;
    public float EffectValue2;
    public int EffectTurn;

    /// <summary>
    /// Looks up the row for this draw and the selected round. Without a row the box falls back to
    /// SizeUp with 1.5 over 2 turns, and EffectValue2 keeps whatever it held before. Table effect
    /// values are stored at ten times scale, so a stored 15 becomes 1.5.
    /// </summary>
    public void SetItemBoxShuffle(int rand)
    {
        ItemBoxTableInfo table = DataManager.Instance.GetItemBoxTable(rand, RoundManager.Instance.SelectRoundID);
        if (table == null || table.m_ItemBoxTable == null)
        {
            ItemBoxType = CommonDefine.ItemBoxTypes.SizeUp;
            EffectValue = 1.5f;
            EffectTurn = 2;
        }
        else
        {
            ItemBoxType = (CommonDefine.ItemBoxTypes)table.m_ItemBoxTable.ItemBoxType;
            EffectValue = table.m_ItemBoxTable.EffectValue1 / 10.0f;
            EffectValue2 = table.m_ItemBoxTable.EffectValue2 / 10.0f;
            EffectTurn = table.m_ItemBoxTable.EffectTurn;
        }
    }

    /// <summary>
    /// Resolves the effect the same way as the numeric overload, but picks the row by type. The
    /// row's own type still overwrites ItemBoxType.
    /// </summary>
    public void SetItemBoxShuffle(CommonDefine.ItemBoxTypes type)
    {
        ItemBoxTableInfo table = DataManager.Instance.GetItemBoxTable(type, RoundManager.Instance.SelectRoundID);
        if (table == null || table.m_ItemBoxTable == null)
        {
            ItemBoxType = CommonDefine.ItemBoxTypes.SizeUp;
            EffectValue = 1.5f;
            EffectTurn = 2;
        }
        else
        {
            ItemBoxType = (CommonDefine.ItemBoxTypes)table.m_ItemBoxTable.ItemBoxType;
            EffectValue = table.m_ItemBoxTable.EffectValue1 / 10.0f;
            EffectValue2 = table.m_ItemBoxTable.EffectValue2 / 10.0f;
            EffectTurn = table.m_ItemBoxTable.EffectTurn;
        }
    }
}

public class ItemBox : ObjectBase
{
    public ItemBoxInfo m_ItemBoxInfo = new ItemBoxInfo();
    public string m_ResourceName = "ItemBox";

    public CommonDefine.ItemBoxTypes ItemBoxType { get { return m_ItemBoxInfo.ItemBoxType; } set { m_ItemBoxInfo.ItemBoxType = value; } }
    public float m_EffectValue = 0.0f;
    public float EffectValue { get { return m_ItemBoxInfo.EffectValue; } }
    public float m_EffectValue2 = 0.0f;
    public float EffectValue2 { get { return m_ItemBoxInfo.EffectValue2; } }
    public int m_EffectTurn = 0;
    public int EffectTurn { get { return m_ItemBoxInfo.EffectTurn; } }

    public GameObject m_ResouceObj = null;
    private AudioClip m_BgmAudio = null;
    private List<AudioClip> m_CollisonAudio = new List<AudioClip>();
    /// <summary>
    /// Keyed by index into m_CollisonAudio. It holds the source returned by the first play of that
    /// clip. Later plays are not stored, so the isPlaying check always looks at that first source.
    /// </summary>
    private Dictionary<int, AudioSource> m_CollisionAudioSource = new Dictionary<int, AudioSource>();
    private Animation m_Animation = null;

    private Vector3 m_RandomValue = Vector3.zero;
    public Vector3 RandomValue { get { return m_RandomValue; } }

    /// <summary>
    /// PlayBGM sets this and StopBGM clears it, even when no clip is assigned. InitAudio starts the
    /// clip only while it is false.
    /// </summary>
    private bool m_isPlayBGM = false;
    private AnimationState m_SelectAnimationState = null;

    /// <summary>
    /// Once this is true, ResourceLoad returns at once, so repeated Initialize calls never load a
    /// second model.
    /// </summary>
    private bool m_isInit = false;

    public void Initialize()
    {
        ResourceLoad();
        SetShadow();
        m_isInit = true;
    }

    void OnEnable()
    {
        SetEnableItemBox();
    }

    public override void SetActive(bool state)
    {
        if (state)
        {
            PlayBGM();
        }
        else
        {
            StopBGM();
        }

        base.SetActive(state);
    }

    public void InitSetting()
    {
        Initialize();

        // The random number only selects a table row. The resulting type comes from that row, or
        // is SizeUp if no row is found.
        int rand = Utility.GetRandomItemBoxType();
        SetItemBoxShuffle(rand);
    }

    /// <summary>
    /// Runs on every enable. A looping clip is started only if nothing is playing, so re-enabling
    /// keeps it going. Any other clip is rewound, stopped and sampled at time 0, so the model shows
    /// its first frame until PlayAnimation runs. With no default clip, the state selected earlier
    /// is reused.
    /// </summary>
    public void SetEnableItemBox()
    {
        if (m_Animation != null)
        {
            if (m_Animation.clip != null)
            {
                m_SelectAnimationState = m_Animation[m_Animation.clip.name];
            }

            if (m_SelectAnimationState != null)
            {
                if (m_SelectAnimationState.wrapMode == WrapMode.Loop)
                {
                    if (!m_Animation.isPlaying)
                    {
                        m_Animation.Play(m_SelectAnimationState.name);
                    }
                }
                else
                {
                    m_SelectAnimationState.time = 0.0f;
                    m_Animation.Stop(m_SelectAnimationState.name);
                    m_SelectAnimationState.clip.SampleAnimation(m_Animation.gameObject, 0.0f);
                }
            }
        }

        InitAudio();
    }

    public void SetItemBoxShuffle(int rand)
    {
        m_ItemBoxInfo.SetItemBoxShuffle(rand);
    }

    public void SetItemBoxShuffle(CommonDefine.ItemBoxTypes type)
    {
        m_ItemBoxInfo.SetItemBoxShuffle(type);
    }

    public void PlayAnimation()
    {
        if (m_Animation == null || m_SelectAnimationState == null)
            return;

        // Rewinding and stopping before Play makes each call restart from the first frame instead
        // of continuing a clip in progress.
        m_SelectAnimationState.time = 0.0f;
        m_Animation.Stop(m_SelectAnimationState.name);
        m_Animation.Play(m_SelectAnimationState.name);
    }

    /// <summary>
    /// A negative ani_time freezes the model at the current playback time. For example,
    /// StopAnimation() at 0.4 seconds samples the pose at 0.4, while StopAnimation(0) shows the
    /// first frame.
    /// </summary>
    public void StopAnimation(float ani_time = -1.0f)
    {
        if (m_Animation == null)
            return;

        if (ani_time < 0)
            ani_time = m_SelectAnimationState.time;

        m_Animation.Stop();

        m_SelectAnimationState.clip.SampleAnimation(m_Animation.gameObject, ani_time);
    }

    public void CollisonAudioPlayAll(bool bgm_off = false)
    {
        if (m_CollisonAudio == null)
            return;

        for (int i = 0; i < m_CollisonAudio.Count; i++)
        {
            if (m_CollisionAudioSource.ContainsKey(i))
            {
                if (!m_CollisionAudioSource[i].isPlaying)
                    AudioManager.Instance.PlayAudioClip(m_CollisonAudio[i], false, AudioType.Effect);
            }
            else
            {
                m_CollisionAudioSource.Add(i, AudioManager.Instance.PlayAudioClip(m_CollisonAudio[i], false, AudioType.Effect, 1.0f, 1.0f));
            }
        }

        if (bgm_off)
            StopBGM();
    }

    public void CollisonAudioPlay(int index = 0, bool bgm_off = false)
    {
        // Out-of-range indexes are ignored: with two clips, index 2 or -1 plays nothing.
        if (index >= m_CollisonAudio.Count || index < 0)
            return;

        if (m_CollisonAudio[index] == null)
            return;

        if (m_CollisionAudioSource.ContainsKey(index))
        {
            if (!m_CollisionAudioSource[index].isPlaying)
                AudioManager.Instance.PlayAudioClip(m_CollisonAudio[index], false, AudioType.Effect);
        }
        else
        {
            m_CollisionAudioSource.Add(index, AudioManager.Instance.PlayAudioClip(m_CollisonAudio[index], false, AudioType.Effect, 1.0f, 1.0f));
        }

        if (bgm_off)
            StopBGM();
    }

    private void InitAudio()
    {
        if (!m_isPlayBGM)
            PlayBGM();
    }

    private void StopBGM()
    {
        m_isPlayBGM = false;
        if (m_BgmAudio != null)
            AudioManager.Instance.StopAudioClip(m_BgmAudio, AudioType.None);
    }

    private void PlayBGM()
    {
        m_isPlayBGM = true;
        if (m_BgmAudio != null)
        {
            AudioManager.Instance.StopAudioClip(m_BgmAudio, AudioType.None);
            AudioManager.Instance.PlayAudioClip(m_BgmAudio, true, AudioType.Effect);
        }
    }

    /// <summary>
    /// Returns true only when a model existed. Clearing the reference does not let ResourceLoad
    /// build a new model after Initialize, because m_isInit stays true.
    /// </summary>
    public virtual bool DestroyModelObject()
    {
        if (m_ResouceObj != null)
        {
            Object.Destroy(m_ResouceObj);
            m_ResouceObj = null;

            return true;
        }
        return false;
    }

    public void ResourceLoad()
    {
        if (m_isInit)
            return;

        if (m_ResouceObj != null)
            return;

        Object prefab = ResourceManager.Load("ItemBox/" + m_ResourceName);
        if (prefab != null)
        {
            GameObject obj = Object.Instantiate(prefab) as GameObject;
            // The prefab's own transform values are read before parenting and written back as
            // local values afterwards, since assigning parent keeps the world transform. The model
            // thus keeps the prefab's offset, rotation and scale relative to the box.
            Quaternion rot = obj.transform.localRotation;
            Vector3 scale = obj.transform.lossyScale;
            Vector3 pos = obj.transform.localPosition;
            obj.transform.parent = _transform;
            obj.transform.localPosition = pos;
            obj.transform.localScale = scale;
            obj.transform.localRotation = rot;
            m_ResouceObj = obj;

            // Without an ItemBoxInfos component the box has no animation, an empty clip list and
            // no background clip.
            ItemBoxInfos itemBox = m_ResouceObj.GetComponent<ItemBoxInfos>();
            if (itemBox != null)
            {
                m_Animation = itemBox.m_Animation;
                m_CollisonAudio = itemBox.m_CollisonAudio;
                m_BgmAudio = itemBox.m_BgmAudio;
            }
        }
    }

    public void MoveHeight()
    {
        var col = _transform.GetComponent<BoxCollider>();
        if (col == null)
            col = _transform.GetComponentInChildren<BoxCollider>();

        if (col != null)
        {
            // The collider is disabled during the raycast so the ray cannot hit the box itself. It
            // is re-enabled whether or not ground is found.
            col.enabled = false;
            Vector3 pos = _position;
            pos.y += col.size.y * _transform.localScale.y;

            int _layerMask = (1 << LayerMask.NameToLayer("GroundObject")) | (1 << LayerMask.NameToLayer("GroundObjectHide"));
            RaycastHit hit;
            if (Physics.Raycast(pos, -Vector3.up, out hit, float.MaxValue, _layerMask))
            {
                // Puts the collider's bottom on the hit point. With size.y 2, scale 1, center.y 0
                // and ground at y 0, the box ends at y 1. With no hit the position is left
                // unchanged.
                pos.y = hit.point.y + col.size.y * _transform.localScale.y * .5f;
                pos.y -= col.center.y;
                _position = pos;
            }
            col.enabled = true;
        }
    }
}

/// <summary>
/// Sits on the item box prefab; ResourceLoad copies these references into the owning ItemBox.
/// </summary>
public class ItemBoxInfos : MonoBehaviour
{
    public Animation m_Animation = null;
    public AudioClip m_BgmAudio = null;
    public List<AudioClip> m_CollisonAudio = new List<AudioClip>();
}
