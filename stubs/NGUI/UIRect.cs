// Stand-in for NGUI's UIRect (NGUI widget library, not available here): the base of widgets and
// panels, with cached object/transform, alpha and anchoring.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    GameObject mGo;
    Transform mTrans;
    Transform mAnchorTarget;

    public GameObject cachedGameObject
    {
        get
        {
            if (mGo == null) mGo = gameObject;
            return mGo;
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    public abstract float alpha { get; set; }

    /// <summary>Own alpha times the alpha of the panel that holds this rectangle.</summary>
    public float finalAlpha
    {
        get
        {
            Transform start = (this is UIPanel) ? cachedTransform.parent : cachedTransform;
            UIPanel parentPanel = (start != null) ? NGUITools.FindInParents<UIPanel>(start.gameObject) : null;
            return alpha * ((parentPanel != null && parentPanel != this) ? parentPanel.finalAlpha : 1f);
        }
    }

    protected virtual void Awake()
    {
        mGo = gameObject;
        mTrans = transform;
    }

    /// <summary>Anchors all four sides to the target with no offset: this rectangle covers it.</summary>
    public void SetAnchor(Transform t)
    {
        mAnchorTarget = t;
        UpdateAnchors();
    }

    internal Transform anchorTarget
    {
        get { return mAnchorTarget; }
    }

    internal virtual void UpdateAnchors()
    {
    }
}
