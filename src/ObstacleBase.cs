/*
 * Base for course obstacles that fetch their model at run time. ResourceLoad requests the asset
 * bundle named by m_ResourceName, and the completion handler instantiates the model under the
 * obstacle and copies animation and audio references from its ObstacleInfo. In play mode it then
 * calls Initialize, which starts the loop animation and sound, calls SetShadow and sets m_isInit,
 * after which ResourceLoad does nothing. The rest of the class is used once those references
 * exist: action animations that fall back to the loop, a delayed re-enable of the model collider,
 * collision sounds whose sources are cached per clip index, a looping sound played either through
 * AudioManager or through the model's own AudioSource, and dropping the obstacle onto the ground
 * with a raycast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleBase : ObjectBase
{
    #region 에디터 선택 입력항목
    public bool m_IsAniControl = false;     // 애니메이션을 제어할지 체크
    public CommonDefine.ObstacleTypes m_ObstacleType = CommonDefine.ObstacleTypes.None;
    public string m_ResourceName = string.Empty;

    /// <summary>
    /// Root of the instantiated model; while set, ResourceLoad will not load again, and
    /// DestroyModelObject destroys it.
    /// </summary>
    public GameObject m_ResouceObj = null;

    public float m_EffectValue = 0.0f;              // 장애물 이펙트가 다를때의 속성값
    public float m_EffectValue2 = 0.0f;             // 장애물 이펙트가 다를때의 속성값2
    public float m_DelayEffectTime = 0.0f;         // 장애물 효과가 나오는데 걸리는 딜레이 시간
    public float m_EffectLifeTime = 0.0f;         // 장애물 효과가 지속하는 시간
    public float m_DelayAnimation = 0.0f;         // 루프 애니메이션 플레이 할때 지연되는 시간
    #endregion

    #region 오브젝트 리소스 연관 변수
    protected GameObject m_ModelObject = null;                  // 모델 게임 오브젝트

    protected Animation m_Animation = null;                     // 애니메이션 컴포넌트

    protected AnimationClip m_AnimationClipLoop = null;         // 루프 애니메이션 클립

    protected List<AnimationClip> m_AnimationClipActions = new List<AnimationClip>();       // 행동 애니메이션 클립

    protected AudioClip m_BgmAudio = null;                      // 오브젝트 사운드
    protected AudioSource m_BgmAudioSource = null;              // 3D 사운드

    protected List<AudioClip> m_CollisonAudio = new List<AudioClip>();      // 충돌 사운드

    /// <summary>
    /// Keyed by index into m_CollisonAudio, holding the source returned the first time that clip
    /// was played.
    /// </summary>
    protected Dictionary<int, AudioSource> m_CollisionAudioSource = new Dictionary<int, AudioSource>();     // 소리 재생시키면서 저장할 소스들

    protected AnimationState m_SelectAnimationState = null;     // 선택된 애니메이트 스테이트
    protected AnimationState m_LoopAnimationState = null;       // 루프 애니메이션 스테이트

    /// <summary>
    /// Set by PlayBGM and Play3DBGM and cleared by StopBGM; InitAudio starts the sound only while
    /// it is false.
    /// </summary>
    protected bool m_isPlayBGM = false;
    #endregion

    #region 초기화 변수
    /// <summary>
    /// Set at the end of Initialize; ResourceLoad and the Tornado subclass check it.
    /// </summary>
    protected bool m_isInit = false;

    /// <summary>
    /// Fetched lazily from the model the first time CollisionActiveDelay runs.
    /// </summary>
    protected Collider m_ModelCollider = null;
    #endregion

    #region 코드루틴 변수
    /// <summary>
    /// Kept so a new CollisionActiveDelay call can stop the pending timer before starting its own.
    /// </summary>
    protected IEnumerator m_CollisionActiveDelayCoroutine = null;
    #endregion

    #region 프로퍼티 
    public GameObject ModelObject
    {
        get { return m_ModelObject; }
    }

    public float EffectValue
    {
        get { return m_EffectValue; }
    }

    public float EffectValue2
    {
        get { return m_EffectValue2; }
    }

    public float EffectLifeTime
    {
        get { return m_EffectLifeTime; }
    }

    /// <summary>
    /// True when the loaded model supplied its own AudioSource, which switches the sound from
    /// AudioManager to that source.
    /// </summary>
    public bool Is3DSound
    {
        get { return m_BgmAudioSource != null; }
    }
    #endregion

    /// <summary>
    /// Order matters: animation and audio are set up first, and m_isInit is set only after
    /// SetShadow.
    /// </summary>
    public virtual void Initialize()
    {        
        InitObstalce();

        SetShadow();

        m_isInit = true;
    }

    void OnDisable()
    {
        // Only the model's own AudioSource is stopped here; a clip played through AudioManager is
        // stopped only by StopBGM.
        if ( null != m_BgmAudioSource)
        {
            if (true == m_BgmAudioSource.isPlaying)
            {
                m_BgmAudioSource.Stop();
            }
        }
    }

    // 콜라이더의 높이를 반환해 준다.
    public float GetColliderHeight()
    {
        // Returns half the box size on Y, so a size of 2 gives 1, and 0 when there is no collider.
        if (null != _collider)
        {
            BoxCollider box = _collider as BoxCollider;
            return box.size.y * 0.5f;
        }

        return 0.0f;
    }

    public override void SetActive(bool state)
    {
        // The sound is switched before the base class changes the active state.
        if (true == state)
        {
            PlayBGM();
        }
        else
        {
            StopBGM();
        }

        base.SetActive(state);
    }

    // 오브젝트 초기화
    public virtual void InitObstalce()
    {
        // A loop clip set to WrapMode.Loop starts at an offset when there is a delay, or plays if
        // nothing is playing; any other wrap mode rewinds, stops and poses the model at frame 0.
        m_SelectAnimationState = null;

        if (null != m_Animation && null != m_AnimationClipLoop)
        {
            m_LoopAnimationState = m_Animation[m_AnimationClipLoop.name];
            if (WrapMode.Loop == m_LoopAnimationState.wrapMode)
            {
                if (0 < m_DelayAnimation)
                {
                    // With clip length 3 and delay 1 the loop starts at time 2; with delay 5,
                    // longer than the clip, the time passed is 5.
                    LoopPlayAnimation(m_AnimationClipLoop.length > m_DelayAnimation ? m_AnimationClipLoop.length - m_DelayAnimation : m_DelayAnimation);
                }
                else if (false == m_Animation.isPlaying)
                {
                    m_Animation.Play(m_AnimationClipLoop.name);
                }
            }
            else
            {
                m_LoopAnimationState.time = 0.0f;
                m_Animation.Stop(m_LoopAnimationState.name);
                m_LoopAnimationState.clip.SampleAnimation(m_Animation.gameObject, 0);
            }
        }

        InitAudio();
    }

    public void LoopPlayAnimation(float time = 0.0f)
    {
        if (null == m_Animation || null == m_LoopAnimationState )
        {
            return;
        }

        // Everything is stopped first so the loop restarts from the given time rather than
        // blending with an action clip.
        m_Animation.Stop();
        m_LoopAnimationState.time = time;
        m_Animation.Play(m_LoopAnimationState.name);
    }

    public float PlayAnimation(bool isInitAnimation, int index = 0)
    {
        // Returns 0 when there is no Animation or the index is past the action list; index must
        // not be negative.
        if (null == m_Animation || 0 >= m_AnimationClipActions.Count || index >= m_AnimationClipActions.Count ) 
        {
            return 0.0f;
        }

        m_SelectAnimationState = m_Animation[m_AnimationClipActions[index].name];
        m_Animation.Stop();
        m_Animation.Play(m_SelectAnimationState.name);

        // InitAnimation is invoked by name after the clip's length to go back to the loop or the
        // first-frame pose, so renaming that method breaks this call.
        if (true == isInitAnimation || null != m_LoopAnimationState)
        {
            Invoke("InitAnimation", m_SelectAnimationState.length);
        }

        return m_SelectAnimationState.length;
    }

    public void PlayAnimation(AnimationClip clip)
    {
        // Plays only clips registered on the Animation component, and schedules no return to the
        // loop.
        if (null == m_Animation || null == clip || null == m_Animation.GetClip(clip.name))
        {
            return;
        }

        m_Animation.Stop();
        m_Animation.Play(clip.name);
    }

    protected void InitAnimation()
    {
        if (null == m_Animation)
        {
            return;
        }

        m_Animation.Stop();
        // With no loop state, the model is held at the first frame of the last action clip played.
        if (null != m_LoopAnimationState )
        {
            LoopPlayAnimation();
        }
        else
        {
            m_SelectAnimationState.clip.SampleAnimation(m_Animation.gameObject, 0);
        }
    }

    public virtual void CollisionActiveDelay(float delay)
    {
        // Does nothing while the obstacle is inactive or has no model or collider.
        if (false == _activeSelf || null == m_ModelObject )
        {
            return;
        }

        if (null == m_ModelCollider)
        {
            m_ModelCollider = m_ModelObject.GetComponent<Collider>();
        }
        
        if (null == m_ModelCollider)
        {
            return;
        }

        m_ModelCollider.enabled = false;

        // Restarting the coroutine means only the latest delay counts: a call with 2 seconds made
        // 1 second after a call with 3 seconds re-enables the collider 2 seconds later.
        if (null != m_CollisionActiveDelayCoroutine)
        {
            StopCoroutine(m_CollisionActiveDelayCoroutine);
            m_CollisionActiveDelayCoroutine = null;
        }

        m_CollisionActiveDelayCoroutine = CollisionActiveDelayCoroutine(delay);
        StartCoroutine(m_CollisionActiveDelayCoroutine);
    }

    protected virtual IEnumerator CollisionActiveDelayCoroutine(float delay)
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the delay runs in real seconds even
        // when the game is slowed or paused.
        yield return new WaitForSecondsRealtime(delay);

        if (null != m_ModelCollider )
        {
            m_ModelCollider.enabled = true;
        }

        // The handle is cleared so the next call does not stop a finished coroutine.
        m_CollisionActiveDelayCoroutine = null;
    }

    // 충돌 소리 재생
    public void CollisonAudioPlayAll(bool bgm_off = false, bool isPlayingIgnore = false)
    {
        if (null == m_CollisonAudio )
        {
            return;
        }

        for(int i = 0; i < m_CollisonAudio.Count; ++i)
        {
            // The first play of each index stores its source; later plays go through AudioManager
            // only when isPlayingIgnore is set or the stored source has finished, and the stored
            // source stays the first one.
            if (false == m_CollisionAudioSource.ContainsKey(i) )
            {
                m_CollisionAudioSource.Add(i, AudioManager.Instance.PlayAudioClip(m_CollisonAudio[i], false, AudioType.Effect, 1.0f, 1.0f));
            }
            else if(true == isPlayingIgnore || false == m_CollisionAudioSource[i].isPlaying) 
            {
                AudioManager.Instance.PlayAudioClip(m_CollisonAudio[i], false, AudioType.Effect);
            }
        }

        if (true == bgm_off)
        {
            StopBGM();
        }
    }

    // 충돌 소리 재생
    public void CollisonAudioPlay(int index = 0, bool isPlaying = true, bool bgm_off = false)
    {
        // Out-of-range indexes and empty clip entries are ignored.
        if (index >= m_CollisonAudio.Count || 0 > index)
        {
            return;
        }

        if (null == m_CollisonAudio[index])
        {
            return;
        }

        if (true == m_CollisionAudioSource.ContainsKey(index))
        {
            // The clip is replayed and its source replaced when the stored source is null,
            // isPlaying is false, or it has finished; with isPlaying true and the source still
            // playing, the call is skipped so the sound does not overlap.
            if (null == m_CollisionAudioSource[index] || false == isPlaying || false == m_CollisionAudioSource[index].isPlaying)
            {
                m_CollisionAudioSource[index] = AudioManager.Instance.PlayAudioClip(m_CollisonAudio[index], false, AudioType.Effect, 1.0f, 1.0f);
            }
        }
        else
        {
            m_CollisionAudioSource.Add(index, AudioManager.Instance.PlayAudioClip(m_CollisonAudio[index], false, AudioType.Effect, 1.0f, 1.0f));
        }

        if (true == bgm_off)
        {
            StopBGM();
        }
    }

    public void StopCollisionAudioSource(int index = 0)
    {
        if (false == m_CollisionAudioSource.ContainsKey(index))
        {
            return;
        }

        // Only indexes that have played at least once can be stopped.
        m_CollisionAudioSource[index].Stop();
    }

    public AudioSource GetCollisonAudioSource(int index = 0)
    {
        if (m_CollisionAudioSource.ContainsKey(index))
        {
            return m_CollisionAudioSource[index];
        }

        return null;
    }

    protected void InitAudio()
    {
        if (false == m_isPlayBGM)
        {
            PlayBGM();
        }
    }

    // BGM 정지
    protected void StopBGM()
    {
        // The flag is cleared first so a later InitAudio can start the sound again.
        m_isPlayBGM = false;

        if (null != m_BgmAudio)
        {
            AudioManager.Instance.StopAudioClip(m_BgmAudio);
        }

        if (null != m_BgmAudioSource )
        {
            if ( true == m_BgmAudioSource.isPlaying)
            {
                m_BgmAudioSource.Stop();
            }
        }
    }

    // BGM 재생
    protected void PlayBGM()
    {
        // A model with its own AudioSource is handled by Play3DBGM, so this path leaves both the
        // flag and the sound untouched.
        if ( null != m_BgmAudioSource)
        {
            return;
        }

        m_isPlayBGM = true;

        if (null != m_BgmAudio )
        {
            // The clip is stopped in AudioManager before being played again, so repeated calls do
            // not stack copies.
            AudioManager.Instance.StopAudioClip(m_BgmAudio);
            AudioManager.Instance.PlayAudioClip(m_BgmAudio, true, AudioType.Effect);
        }
    }

    // BGM 재생
    public void Play3DBGM()
    {
        // Requires both the clip and the model's AudioSource; otherwise nothing happens and the
        // flag stays as it was.
        if (null == m_BgmAudioSource || null == m_BgmAudio)
        {
            return;
        }

        m_isPlayBGM = true;

        if (null != m_BgmAudio)
        {
            if (null != m_BgmAudioSource)
            {
                Play3DBGMEvent();
            }
            else
            {
                AudioManager.Instance.StopAudioClip(m_BgmAudio);
                AudioManager.Instance.PlayAudioClip(m_BgmAudio, true, AudioType.Effect);
            }
        }
    }

    public void Play3DBGMEvent()
    {
        if (null != m_BgmAudioSource && null != m_BgmAudio)
        {
            // Assigning the clip and stopping first makes every call restart the sound from the
            // beginning, looping.
            m_BgmAudioSource.clip = m_BgmAudio;
            m_BgmAudioSource.Stop();
            m_BgmAudioSource.loop = true;
            m_BgmAudioSource.Play();
        }
    }

    public override bool IsVisible()
    {
        // True when the obstacle is active, or when it has a model whose own game object is
        // inactive.
        return true == _activeSelf ||
            (null != m_ModelObject && false == m_ModelObject.activeSelf);
    }

    public virtual void SetAnimationPlayTime(float time)
    {
        // Shifts a shared time by m_DelayAnimation and wraps it into the loop: with length 4 and
        // delay 1, time 6 gives 1 and time 0.5 gives 3.5.
        if ( null != m_LoopAnimationState )
        {
            if (time >= m_DelayAnimation)
            {
                m_LoopAnimationState.time = (time - m_DelayAnimation) % m_LoopAnimationState.length;
            }
            else
            {
                m_LoopAnimationState.time = (m_LoopAnimationState.length + time - m_DelayAnimation) % m_LoopAnimationState.length;
            }
        }
    }

    protected virtual bool SetResourceInfo(ObstacleInfo info)
    {
        // Returns false for a missing ObstacleInfo, leaving the current references unchanged.
        if (null == info)
        {
            return false;
        }

        // Only the first model object in the list becomes m_ModelObject.
        if ( 0 < info.m_ModelObject.Count )
        {
            m_ModelObject = info.m_ModelObject[0];
        }

        m_Animation = info.m_Animation;
        m_AnimationClipLoop = info.m_AnimationClipLoop;
        // The lists are assigned by reference, so this obstacle and the ObstacleInfo share the
        // same list objects.
        m_AnimationClipActions = info.m_AnimationClipActions;
        m_CollisonAudio = info.m_CollisonAudio;
        m_BgmAudio = info.m_BgmAudio;
        m_BgmAudioSource = info.m_BgmAudioSource;

        if (null != info.m_AnimationEventListener)
        {
            // Points the model's animation event listener at this obstacle's game object.
            info.m_AnimationEventListener.m_Target = _gameObject;
        }

        return true;
    }

    // 리소스 해제 체크
    public virtual bool DestroyModelObject()
    {
        // Returns true only when a model was destroyed; m_isInit is not reset here.
        if (null != m_ResouceObj)
        {
            Destroy(m_ResouceObj);
            m_ResouceObj = null;

            return true;
        }

        return false;
    }

    // 리소스를 로드 한다.
    public void ResourceLoad()
    {
        // Nothing is loaded after initialization, while a model exists, or when no resource name
        // is set.
        if (true == m_isInit)
        {
            return;
        }

        if (null != m_ResouceObj)
        {
            return;
        }

        if (true == string.IsNullOrEmpty(m_ResourceName))
        {
            return;
        }

        // The bundle key is "ObstacleModel#" followed by the resource name; the result arrives in
        // OnCompleteResourceLoad.
        ResourceManager.AssetBundleLoad(string.Format("ObstacleModel#{0}", m_ResourceName), CommonDefine.AssetBundleObjectTypes.ObstacleModel, OnCompleteResourceLoad);
    }

    // 리소스 로딩 완료 시점
    private void OnCompleteResourceLoad(bool is_default, string name, Object obj)
    {
        // Nothing happens when the object is null or is_default is true.
        if (null != obj && false == is_default)
        {
            GameObject resource = Instantiate(obj) as GameObject;

            // Setting Transform.parent keeps the world transform, so the prefab's local values are
            // saved and restored to keep its offset from the obstacle.
            Quaternion localRotation = resource.transform.localRotation;
            Vector3 localScale = resource.transform.localScale;
            Vector3 localPos = resource.transform.localPosition;

            resource.transform.parent = _transform;

            resource.transform.localPosition = localPos;
            resource.transform.localScale = localScale;
            resource.transform.localRotation = localRotation;

            m_ResouceObj = resource;

            SetResourceInfo(m_ResouceObj.GetComponent<ObstacleInfo>());

            // Outside play mode the references are filled in but no animation or sound starts.
            if (true == Application.isPlaying)
            {
                Initialize();
            }
        }
    }

    public virtual void MoveHeight()
    {
        BoxCollider m_ColObstacle = null;

        // A mesh collider, on the obstacle or a child, is disabled and a box collider is added
        // beside it to supply a size; otherwise an existing box collider is used.
        MeshCollider m_SubCollider = _transform.GetComponent<MeshCollider>();
        if (m_SubCollider == null) m_SubCollider = _transform.GetComponentInChildren<MeshCollider>();

        if (m_SubCollider != null)
        {
            m_SubCollider.enabled = false;
            m_ColObstacle = m_SubCollider.gameObject.AddComponent<BoxCollider>();
        }
        else
        {
            m_ColObstacle = _transform.GetComponent<BoxCollider>();
            if (m_ColObstacle == null) m_ColObstacle = _transform.GetComponentInChildren<BoxCollider>();
        }

        if (m_ColObstacle != null)
        {
            m_ColObstacle.enabled = false;

            Vector3 posRay = _position;
            // The ray starts above the obstacle, one scaled collider height over its position.
            posRay.y += m_ColObstacle.size.y * _transform.localScale.y;

            // Only the GroundObject and GroundObjectHide layers are hit.
            int layerMask = (1 << LayerMask.NameToLayer("GroundObject")) | (1 << LayerMask.NameToLayer("GroundObjectHide"));
            RaycastHit hitinfo;

            bool result = Physics.Raycast(posRay, -Vector3.up, out hitinfo, float.MaxValue, layerMask);

            if (result == true)
            {
                // Places the collider's bottom on the hit point: hit y 0, size y 2, scale 1.5 and
                // center y 0.2 give a position y of 1.3.
                posRay.y = hitinfo.point.y + m_ColObstacle.size.y * _transform.localScale.y * 0.5f;
                posRay.y -= m_ColObstacle.center.y;
                _position = posRay;
            }

            m_ColObstacle.enabled = true;

            if (m_SubCollider != null)
            {
                m_SubCollider.enabled = true;
                // The temporary box collider is removed and the mesh collider turned back on;
                // Destroy takes effect at the end of the frame.
                Destroy(m_ColObstacle);
            }
        }        
    }
}
