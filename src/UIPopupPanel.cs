/*
 * Manages a popup panel's life cycle: showing it with an in animation, hiding it with an out
 * animation, and deactivating it once that animation ends. In and BackIn activate the panel. Out
 * and BackOut mark it as leaving, and Update calls StopPanel when the current animation has
 * stopped. Focus and LostFocus can park the panel at hidePosition and later restore it. The
 * PanelDepth setter shifts every child UIPanel's depth while keeping their original spacing.
 * Subclasses react through the virtual OnIn, OnOut, OnFocus, OnLostFocus and OnUpdate hooks.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("GALNEVEX/UI/PopupPanel")]
public class UIPopupPanel : MonoBehaviourObject {
	public Animation animationObject;
	public string inAnimationName;
	public string outAnimationName;

	public bool isAutomaticallyOut;
	public bool isLostFocusHide = false;
	public Vector3 hidePosition = new Vector3(-100000, 0, 0);

	private bool m_isIn = false;
	private bool m_isFirstOut = false;
	private bool m_isOut = false;
	private bool m_isAnimationCheck = false;
	private bool m_isCameraCheck = false;
	private bool m_isIn3DCamera = false;
	private bool m_isFocus = false;
	private bool m_isHide = false;
	private bool m_isAnchorCheck = false;
	private Vector3 m_lastHidePosition = Vector3.zero;
	private ActiveAnimation m_currentAnimation;
	private UIAnchor.Side m_anchorSide = UIAnchor.Side.Center;

	private UIPanel m_uiPanel = null;
	private int m_originalDepth = 0;

	private class UIPanelChild {
		public UIPanel panel = null;
		public int oridepth = -1;
	}
	private List<UIPanelChild> m_children = new List<UIPanelChild>();

	void Update (){
		if (m_isOut == true) {
			// With no animation to wait for, the panel deactivates on the first Update after being
			// marked out.
			if (m_currentAnimation == null || (m_currentAnimation != null && m_currentAnimation.isPlaying == false)) {
				StopPanel ();
			}
		}
		
		OnUpdate ();
	}

	public void In () {
		StartPanel ();
		
		PlayAnimation (inAnimationName);
		
		// When isAutomaticallyOut is set, the panel deactivates by itself as soon as the in
		// animation finishes.
		m_isOut = isAutomaticallyOut;
		
		// The argument is true only the first time In or BackIn runs on this instance.
		OnIn (m_isIn == false);
		m_isIn = true;
		
		m_isFocus = true;
	}

	public void BackIn () {
		StartPanel ();
		
		// Plays the out animation backwards, so the panel returns along the path it left by. It
		// leaves m_isOut and m_isFocus unchanged.
		PlayAnimationReverse (outAnimationName);
		
		OnIn (m_isIn == false);
		m_isIn = true;
	}

	public void Out () {
		Out (false);
	}

	public void Out (bool isFirstOut) {
		if (_activeSelf == false)
			return;

		PlayAnimation (outAnimationName);
		
		m_isOut = true;
		m_isFirstOut = isFirstOut;
		
		OnOut ();
	}

	public void BackOut () {
		BackOut (false);
	}

	public void BackOut (bool isFirstOut) {
		if (_activeSelf == false)
			return;

		// Reverses the in animation. Unlike Out, it does not call OnOut.
		PlayAnimationReverse (inAnimationName);
		
		m_isOut = true;
		m_isFirstOut = isFirstOut;
	}

	/// <summary>
	/// Leaves immediately, with no animation.
	/// </summary>
	public void OutNow () {
		if (_activeSelf == false)
			return;
		
		OnOut ();
		
		StopPanel ();
	}

	public void Focus () {
		RestoreHide ();
		
		OnFocus ();
		
		m_isFocus = true;
	}

	public void LostFocus () {
		Hide ();
		
		OnLostFocus ();
		
		m_isFocus = false;
	}

	virtual protected void OnUpdate () {
	}

	virtual protected void OnIn (bool isFirstCall) {
	}

	virtual protected void OnOut () {
	}

	virtual protected void OnFocus () {
	}

	virtual protected void OnLostFocus () {
	}

	virtual public void OnBackButton () {
	}

	private void StartPanel () {
		SetActive (true);
		
		if (m_isHide == true) {
			RestoreHide ();
		}
	}

	private void StopPanel () {
		m_isOut = false;
		m_isFirstOut = false;
		
		SetActive (false);
	}

	private void PlayAnimation (string animationName) {
		Animation animation = AnimationObject;
		
		if (animation != null && string.IsNullOrEmpty (animationName) == false) {
			m_currentAnimation = ActiveAnimation.Play (animation, animationName, AnimationOrTween.Direction.Forward);
		} else {
			m_currentAnimation = null;
		}
	}

	private void PlayAnimationReverse (string animationName) {
		Animation animation = AnimationObject;
		
		if (animation != null && string.IsNullOrEmpty (animationName) == false) {
			m_currentAnimation = ActiveAnimation.Play (animation, animationName, AnimationOrTween.Direction.Reverse);
		} else {
			m_currentAnimation = null;
		}
	}
	
	private void AnimationCheck() {
		if (m_isAnimationCheck == true)
			return;

		if (animationObject == null)
			animationObject = _animation;
		
		m_isAnimationCheck = true;
	}

	private void CameraCheck() {
		if (m_isCameraCheck == true)
			return;

		Camera camera = NGUITools.FindInParents<Camera>(_gameObject);
		
		if (camera == null) {
			m_isIn3DCamera = true;
		} else {
			m_isIn3DCamera = camera.orthographic == false;
		}
		
		m_isCameraCheck = true;
	}

	private void AnchorCheck() {
		if (m_isAnchorCheck == true)
			return;

		m_anchorSide = UIAnchor.Side.Center;
		
		m_isAnchorCheck = true;
	}

	private void Hide () {
		// The m_isHide guard keeps a second call from overwriting the saved position with
		// hidePosition.
		if (m_isHide == false && isLostFocusHide == true) {
			m_lastHidePosition = _localPosition;
			_localPosition = hidePosition;
			m_isHide = true;
		}
	}

	private void RestoreHide () {
		if (m_isHide == true && isLostFocusHide == true) {
			_localPosition = m_lastHidePosition;
			m_isHide = false;
		}
	}
	
	private void CalculationPanelDepth(int depth)
	{
		if (depth == m_originalDepth)
		{
			return;
		}
		
		if (m_children.Count == 0)
		{
			UIPanelChild child = null;
			
			// The first call records the depth of every UIPanel under this transform, inactive
			// ones and this object's own panel included. Later calls reuse that list.
			UIPanel[] panels = _transform.GetComponentsInChildren<UIPanel>(true);
			for (int i = 0; i < panels.Length; ++i)
			{
				child = new UIPanelChild();
				child.panel = panels[i];
				child.oridepth = panels[i].depth;
				m_children.Add(child);
			}
			
			m_children.Sort((UIPanelChild p1, UIPanelChild p2) => {
				return p1.panel.depth - p2.panel.depth;
			});
		}
		
		for (int i = 0; i < m_children.Count; ++i)
		{
			if (m_children[i] == null || m_children[i].panel == null)
				continue;
			
			// Keeps each child's gap from the original depth. For example, an original depth of 10
			// with children at 10, 11 and 15, set to 30, becomes 30, 31 and 35.
			m_children[i].panel.depth = depth + (m_children[i].oridepth - m_originalDepth);
		}
	}
	
	/// <summary>
	/// Treated as 3D when there is no parent camera or the parent camera is perspective. The result
	/// is computed once.
	/// </summary>
	public bool IsIn3DCamera {
		get {
			CameraCheck ();
			return m_isIn3DCamera;
		}
	}

	public bool IsFirstOut {
		get {
			return m_isFirstOut;
		}
	}

	public bool IsInOrOutAnimationPlaying {
		get {
			return m_currentAnimation != null && m_currentAnimation.isPlaying;
		}
	}

	public bool IsStopAnimation {
		get {
			// True when the panel is active, no in or out animation is playing, and it is not
			// waiting to be deactivated.
			return _activeSelf == true && IsInOrOutAnimationPlaying == false && m_isOut == false;
		}
	}

	public bool IsFocus {
		get {
			return m_isFocus;
		}
	}

	public UIAnchor.Side AnchorSide {
		get {
			// The anchor side is always Center.
			AnchorCheck ();
			return m_anchorSide;
		}
	}

	public Animation AnimationObject {
		get {
			// Falls back to the object's own Animation when none was assigned. The check runs
			// once.
			AnimationCheck ();
			return animationObject;
		}
	}
	
	public int PanelDepth
	{
		get
		{
			if (null == m_uiPanel)
			{
				m_uiPanel = _gameObject.GetComponent<UIPanel>();
				m_originalDepth = (null != m_uiPanel) ? m_uiPanel.depth : 0;
			}
			return m_originalDepth;
		}
		set
		{
			if (null == m_uiPanel)
			{
				m_uiPanel = _gameObject.GetComponent<UIPanel>();
				m_originalDepth = (null != m_uiPanel) ? m_uiPanel.depth : 0;
			}
			CalculationPanelDepth(value);
		}
	}
}
