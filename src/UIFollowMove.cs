/*
 * Keeps a UI label, sprite or particle on top of a world object. Each LateUpdate it projects the
 * target's position through the 2D UI camera and adds m_Offset in local space. The Show methods
 * call SetActive(true) first, which clears the move state, and only then set the target, mode and
 * end time. ShowScore and ShowPartcle turn on score mode, where an inactive target is still
 * followed, while ShowLabel and ShowSprite hide when the target is missing or inactive. Any mode
 * hides once a non-looping clip's end time passes.
 */
using UnityEngine;
using System;

public class UIFollowMove : MonoBehaviourObject
{
    public enum UIFollowMoveType
    {
        Label,
        Sprite,
        Particle,
    }

    public UIFollowMoveType m_FollowType = UIFollowMoveType.Label;
    public UILabel m_Lable = null;
    public Animation m_Animation = null;

    public Vector3 m_Offset = Vector3.zero;

    public ParticleSystem m_Particle = null;

    private Camera m_UICamera = null;
    private Transform m_Target = null;
    /// <summary>
    /// Zero means no timeout, which is used when there is no clip or the clip loops.
    /// </summary>
    private float m_EndTime = 0.0f;

    private Vector3 m_DestPos = Vector3.zero;
    /// <summary>
    /// Distance to cover per second for the particle; zero means no particle move is under way.
    /// </summary>
    private float m_DestDistance = 0.0f;

    private bool m_isScoreMove = false;

    private long m_TargetID = 0;
    private Action<long> m_OnCompleteMove = null;

    /// <summary>
    /// Reads as fully opaque when there is no label.
    /// </summary>
    public float Alpha
    {
        get
        {
            return m_Lable == null ? 1.0f : m_Lable.alpha;
        }
    }

    void LateUpdate()
    {
        if (m_isScoreMove)
        {
            if (m_EndTime > 0.0f && (m_EndTime - TimeHelper.realtimeSinceStartup) < 0.0f)
            {
                SetActive(false);
                return;
            }

            // A particle has no target: it moves to its destination in a second, then hides and
            // reports its target ID.
            if (m_Target == null && m_DestDistance > 0.0f)
            {
                this._position = Vector3.MoveTowards(this._position, m_DestPos, m_DestDistance * TimeHelper.CheckDeltaTime);
                if (this._position != m_DestPos)
                    return;

                // The callback is copied before SetActive(false), which clears m_OnCompleteMove,
                // so it still fires after the object hides.
                Action<long> onComplete = m_OnCompleteMove;
                SetActive(false);
                if (onComplete != null)
                    onComplete(m_TargetID);
                return;
            }

            if (m_Target == null)
            {
                SetActive(false);
                return;
            }

            if (m_UICamera != null)
            {
                this._position = UIUtility.Get3DPostoWorldPoint(m_UICamera, m_Target.position);
                _localPosition += m_Offset;
            }
        }
        else
        {
            if (m_EndTime > 0.0f && (m_EndTime - TimeHelper.realtimeSinceStartup) < 0.0f)
            {
                SetActive(false);
                return;
            }

            // Label and sprite mode also hides when the target object is inactive, which score
            // mode does not check.
            if (m_Target == null || !m_Target.gameObject.activeSelf)
            {
                SetActive(false);
                return;
            }

            if (m_Target != null && m_UICamera != null)
            {
                this._position = UIUtility.Get3DPostoWorldPoint(m_UICamera, m_Target.position);
                _localPosition += m_Offset;
            }
        }
    }

    public override void SetActive(bool state)
    {
        // Every activation or hide drops the particle destination, the callback and score mode, so
        // a fresh Show starts clean.
        m_DestDistance = 0.0f;
        m_DestPos = Vector3.zero;
        m_OnCompleteMove = null;
        m_isScoreMove = false;

        base.SetActive(state);
    }

    public void ShowScore(string text, Transform target, Color top, Color bottom)
    {
        if (m_Lable == null || target == null)
            return;

        SetActive(true);
        m_isScoreMove = true;

        if (m_UICamera == null)
            m_UICamera = PrefabManager.Instance.UI2DCamera;
        m_Target = target;

        // Starts at the target's projected position without offset; the offset picked below
        // applies from the next LateUpdate.
        Vector3 pos = UIUtility.Get3DPostoWorldPoint(PrefabManager.Instance.UI2DCamera, m_Target.position);
        m_Lable.gradientTop = top;
        m_Lable.gradientBottom = bottom;
        m_Lable.text = text;
        _transform.position = pos;

        // Scatters the label within its own size: a 100-wide label gets an x offset between -50
        // and 50.
        float halfX = m_Lable.width / 2.0f;
        m_Offset.x = UnityEngine.Random.Range(-halfX, halfX);
        float halfY = m_Lable.height / 2.0f;
        m_Offset.y = UnityEngine.Random.Range(-halfY, halfY);

        m_EndTime = 0.0f;
        if (m_Animation != null && m_Animation.clip != null)
        {
            if (m_Animation.clip.wrapMode != WrapMode.Loop)
                m_EndTime = TimeHelper.realtimeSinceStartup + m_Animation.clip.length + 0.3f;

            StartCoroutine(Utility.AnimationPlay(m_Animation, m_Animation.clip.name, null));
        }
    }

    /// <summary>
    /// Works like ShowScore, except score mode stays off, so the label hides as soon as its target
    /// is inactive.
    /// </summary>
    public void ShowLabel(string text, Transform target, Color top, Color bottom)
    {
        if (m_Lable == null || target == null)
            return;

        SetActive(true);

        if (m_UICamera == null)
            m_UICamera = PrefabManager.Instance.UI2DCamera;
        m_Target = target;

        Vector3 pos = UIUtility.Get3DPostoWorldPoint(PrefabManager.Instance.UI2DCamera, m_Target.position);
        m_Lable.gradientTop = top;
        m_Lable.gradientBottom = bottom;
        m_Lable.text = text;
        _transform.position = pos;

        float halfX = m_Lable.width / 2.0f;
        m_Offset.x = UnityEngine.Random.Range(-halfX, halfX);
        float halfY = m_Lable.height / 2.0f;
        m_Offset.y = UnityEngine.Random.Range(-halfY, halfY);

        m_EndTime = 0.0f;
        if (m_Animation != null && m_Animation.clip != null)
        {
            if (m_Animation.clip.wrapMode != WrapMode.Loop)
                m_EndTime = TimeHelper.realtimeSinceStartup + m_Animation.clip.length + 0.3f;

            StartCoroutine(Utility.AnimationPlay(m_Animation, m_Animation.clip.name, null));
        }
    }

    /// <summary>
    /// Keeps whatever m_Offset was set before, and plays the clip directly instead of through the
    /// coroutine.
    /// </summary>
    public void ShowSprite(Transform target)
    {
        if (target == null)
            return;

        SetActive(true);

        if (m_UICamera == null)
            m_UICamera = PrefabManager.Instance.UI2DCamera;
        m_Target = target;

        Vector3 pos = UIUtility.Get3DPostoWorldPoint(PrefabManager.Instance.UI2DCamera, m_Target.position);
        _transform.position = pos;

        m_EndTime = 0.0f;
        if (m_Animation != null && m_Animation.clip != null)
        {
            m_Animation.Play();
            if (m_Animation.clip.wrapMode != WrapMode.Loop)
                m_EndTime = TimeHelper.realtimeSinceStartup + m_Animation.clip.length + 0.3f;
        }
    }

    public void ShowPartcle(int targetID, Vector3 start, Vector3 end, Action<long> onComplete)
    {
        if (m_Particle == null)
            return;

        SetActive(true);

        // The int ID is widened to the long passed back through onComplete.
        m_TargetID = targetID;
        m_Target = null;
        m_OnCompleteMove = onComplete;
        m_isScoreMove = true;

        m_DestPos = end;

        if (m_UICamera == null)
            m_UICamera = PrefabManager.Instance.UI2DCamera;
        // The current offset is applied before it is re-randomized. The new values, ±150 by ±80,
        // scatter the start of the next particle.
        Vector3 pos = UIUtility.Get3DPostoWorldPoint(PrefabManager.Instance.UI2DCamera, start);
        this._position = pos;
        _localPosition += m_Offset;

        m_Offset.x = UnityEngine.Random.Range(-150.0f, 150.0f);
        m_Offset.y = UnityEngine.Random.Range(-80.0f, 80.0f);

        // Measured after the offset is applied, so it is the real start-to-end distance. If the
        // two points coincide the distance is zero, and LateUpdate hides the particle without
        // calling onComplete.
        m_DestDistance = Vector3.Distance(this._position, m_DestPos);
    }
}
