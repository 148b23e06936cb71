/*
 * Singleton manager that tracks which UI panels are open, keeps popups layered, routes the device
 * back button, and runs the full-screen touch blockers. Popups go onto a stack and get a depth of
 * their stack position times 1000. Ordinary panels go onto a linked list ordered by when they were
 * last opened. Every opened panel and sub panel is also recorded, so CloseAll can shut all of them
 * at once. LateUpdate realigns the current popup with the stack each frame, and Init must run
 * first so the parent transform and the blockers exist. Most of the remaining public methods
 * forward calls to panels fetched from PrefabManager.
 */
using System;
using UnityEngine;

public class UIPopupPanelManager : MonoBehaviour
{
	/// <summary>
	/// Callback run once when a timed touch-defence close fires, just before the blocker is closed.
	/// </summary>
	public delegate void InvokeCloseTouchDefenceDelegate();

	/// <summary>
	/// Records one open request: the main panel, the sub panels opened with it, whether BackIn
	/// replaces In, and whether it joins the popup stack or the panel list.
	/// </summary>
	private class UIPopupPanelSet
	{
		public UIPopupPanel mainPanel;

		public UIPopupPanel[] subPanels;

		/// <summary>
		/// Set to false by PlayPopup here; when true, PopupPanelIn opens the panels with BackIn
		/// instead of In.
		/// </summary>
		public bool isBack;

		public bool isPopup;
	}

	private static UIPopupPanelManager m_instance = null;

	private const int m_Maxpopup = 20;

	private const int m_cstDepth = 1000;

	/// <summary>
	/// Only the timed close calls this, so it matters only after OpenTouchDefence gets a positive
	/// delay. A zero-delay open or any CloseTouchDefence clears it.
	/// </summary>
	private UIPopupPanelManager.InvokeCloseTouchDefenceDelegate m_pInvokeCloseTouchDefenceDelegate;

	private bool m_isAwake;

	/// <summary>
	/// Popup sets, with the most recently opened popup on top; LateUpdate pops them as their panels
	/// close.
	/// </summary>
	private System.Collections.Generic.Stack<UIPopupPanelManager.UIPopupPanelSet> m_listPopup = new System.Collections.Generic.Stack<UIPopupPanelManager.UIPopupPanelSet>();

	/// <summary>
	/// Non-popup panels in the order they were last opened; Last is the one that receives the back
	/// button when no popup is current.
	/// </summary>
	private System.Collections.Generic.LinkedList<UIPopupPanel> m_listPanel = new System.Collections.Generic.LinkedList<UIPopupPanel>();

	/// <summary>
	/// Every main panel and sub panel opened since the last CloseAll, one entry each, kept so
	/// CloseAllPopup can call OutNow on them.
	/// </summary>
	private System.Collections.Generic.List<UIPopupPanel> m_listLevelPopups = new System.Collections.Generic.List<UIPopupPanel>();

	/// <summary>
	/// Depth multiplier for the popup being opened: stack count plus one at push time, so the first
	/// popup gets 1 and the second gets 2.
	/// </summary>
	private int m_nOpenPopupIndex;

	/// <summary>
	/// Popup that gets the back button; LateUpdate moves it to the stack top as popups close.
	/// </summary>
	private UIPopupPanel m_currentPopup;

	/// <summary>
	/// Transform of the UI 2D camera; panels not in the 3D camera and both touch blockers are
	/// parented under it.
	/// </summary>
	private Transform m_Parent;

	/// <summary>
	/// Full-screen blocker loaded from Resources; while it is active, back-button handling is
	/// skipped here and in UIPopupPanelOutFromBackButton.
	/// </summary>
	private GameObject m_inputDefence;

	private UserTouchDefence m_UserTouchDefence;

	private TutorialTouchDefence m_tutorialTouchDefence;

	private System.Collections.IEnumerator m_TouchDefenceCoroutine;

	public AudioClip m_PopupOpenSound;

	/// <summary>
	/// Looks up an existing manager in the scene once and caches it; if none is found, one is
	/// created through Utility.EditmodeCreateGameObject.
	/// </summary>
	public static UIPopupPanelManager Instance
	{
		get
		{
			if (UIPopupPanelManager.m_instance == null)
			{
				UIPopupPanelManager.m_instance = (UnityEngine.Object.FindObjectOfType(typeof(UIPopupPanelManager)) as UIPopupPanelManager);
			}
			if (UIPopupPanelManager.m_instance == null)
			{
				UIPopupPanelManager.m_instance = Utility.EditmodeCreateGameObject<UIPopupPanelManager>("UIPopupPanelManager");
			}
			return UIPopupPanelManager.m_instance;
		}
	}

	public static bool IsActiveInputDefence
	{
		get
		{
			// Reads false when the blocker was never created, for example before Init or when its
			// resource failed to load.
			return !(null == UIPopupPanelManager.Instance.m_inputDefence) && UIPopupPanelManager.Instance.m_inputDefence.activeSelf;
		}
	}

	public static UIPopupPanel CurrentMainPopupPanel
	{
		get
		{
			return UIPopupPanelManager.Instance.m_currentPopup;
		}
	}

	public bool IsPlayerTimeOut
	{
		get
		{
			return this.panelInGameUI.IsPlayerTimeOut;
		}
		set
		{
			this.panelInGameUI.IsPlayerTimeOut = value;
		}
	}

	/// <summary>
	/// Each panel accessor reads PrefabManager on every call, so this class keeps no references of
	/// its own to these panels.
	/// </summary>
	public PanelInGameUI panelInGameUI
	{
		get
		{
			return PrefabManager.Instance.panelInGameUI;
		}
	}

	public PanelPopupBallSpin panelPopupBallSpin
	{
		get
		{
			return PrefabManager.Instance.panelPopupBallSpin;
		}
	}

	public PanelMiniGolfTop panelMiniGolfTop
	{
		get
		{
			return PrefabManager.Instance.panelMiniGolfTop;
		}
	}

	public PanelEquipmentPopup panelEquipmentIngame
	{
		get
		{
			return PrefabManager.Instance.panelEquipmentPopup;
		}
	}

	public PanelPopupClubUpgrade panelPopupClubUpgrade
	{
		get
		{
			return PrefabManager.Instance.panelPopupClubUpgrade;
		}
	}

	public PanelPopupClubCompare panelPopupClubCompare
	{
		get
		{
			return PrefabManager.Instance.panelPopupClubCompare;
		}
	}

	private PanelVsMatching panelVsMatching
	{
		get
		{
			return PrefabManager.Instance.panelVsMatching;
		}
	}

	private PanelFloatingNetwork panelFloatingNetwork
	{
		get
		{
			return PrefabManager.Instance.panelFloatingNetwork;
		}
	}

	private PanelPopupCommon panelPopupCommon
	{
		get
		{
			return PrefabManager.Instance.panelPopupCommon;
		}
	}

	private PanelPopupVideoAd panelPopupVideoAd
	{
		get
		{
			return PrefabManager.Instance.panelPopupVideoAd;
		}
	}

	private PanelLoadingTip panelLoadingTip
	{
		get
		{
			return PrefabManager.Instance.panelLoadingTip;
		}
	}

	/// <summary>
	/// Repeated calls do nothing once m_isAwake is set, so the blockers are created only once.
	/// </summary>
	public void Init()
	{
		if (this.m_isAwake)
		{
			return;
		}
		this.m_nOpenPopupIndex = 0;
		this.MakePopupParents();
		this.m_isAwake = true;
	}

	public void SetInvokeTouchDefenceDelegate(UIPopupPanelManager.InvokeCloseTouchDefenceDelegate pInvokeCloseTouchDefenceDelegate)
	{
		this.m_pInvokeCloseTouchDefenceDelegate = pInvokeCloseTouchDefenceDelegate;
	}

	/// <summary>
	/// Turns on the blocker collider. A positive delay schedules an automatic close and replaces
	/// any pending one; zero or less leaves the blocker up until CloseTouchDefence and drops any
	/// registered callback.
	/// </summary>
	public void OpenTouchDefence(float fAutoDelayTime = 0f)
	{
		if (null != this.m_UserTouchDefence)
		{
			this.m_UserTouchDefence.SetCollider(true);
		}
		if (fAutoDelayTime > 0f)
		{
			// Cancelling first keeps a single timer, so opening with 2 seconds and then with 5
			// seconds closes 5 seconds after the second call.
			if (base.IsInvoking("InvokeCloseTouchDefence"))
			{
				base.CancelInvoke("InvokeCloseTouchDefence");
			}
			base.Invoke("InvokeCloseTouchDefence", fAutoDelayTime);
		}
		else
		{
			this.m_pInvokeCloseTouchDefenceDelegate = null;
		}
	}

	/// <summary>
	/// Target of the string-named Invoke. The callback runs before CloseTouchDefence, because that
	/// call clears it.
	/// </summary>
	private void InvokeCloseTouchDefence()
	{
		if (this.m_pInvokeCloseTouchDefenceDelegate != null)
		{
			this.m_pInvokeCloseTouchDefenceDelegate();
		}
		this.CloseTouchDefence();
	}

	/// <summary>
	/// Cancels both timers, so a pending InvokSetBlckBack cannot show the black back again after
	/// the blocker has been closed.
	/// </summary>
	public void CloseTouchDefence()
	{
		this.m_pInvokeCloseTouchDefenceDelegate = null;
		if (base.IsInvoking("InvokeCloseTouchDefence"))
		{
			base.CancelInvoke("InvokeCloseTouchDefence");
		}
		if (base.IsInvoking("InvokSetBlckBack"))
		{
			base.CancelInvoke("InvokSetBlckBack");
		}
		this.m_UserTouchDefence.SetCollider(false);
		this.SetBlackBack(false);
	}

	/// <summary>
	/// Also restores the blocker's default colour whenever the black back is toggled.
	/// </summary>
	public void SetBlackBack(bool bSW)
	{
		if (null != this.m_UserTouchDefence)
		{
			this.m_UserTouchDefence.SetBlackBack(bSW);
			this.m_UserTouchDefence.SetDefaultColor();
		}
	}

	/// <summary>
	/// Opens the blocker, with an optional auto-close. When bSW is true, the black back and
	/// SetRewardCenterVideo are applied after AutoVisibleIcon seconds (1 by default). When false,
	/// the black back is hidden immediately.
	/// </summary>
	public void SetInputDefenceBlackBack(bool bSW, float fAutoDelayTime = 0f, float AutoVisibleIcon = 1f)
	{
		this.OpenTouchDefence(fAutoDelayTime);
		if (null != this.m_UserTouchDefence)
		{
			if (bSW)
			{
				if (base.IsInvoking("InvokSetBlckBack"))
				{
					base.CancelInvoke("InvokSetBlckBack");
				}
				base.Invoke("InvokSetBlckBack", AutoVisibleIcon);
			}
			else
			{
				this.m_UserTouchDefence.SetBlackBack(bSW);
				this.m_UserTouchDefence.SetRewardCenterVideo();
			}
		}
	}

	private void InvokSetBlckBack()
	{
		this.m_UserTouchDefence.SetBlackBack(true);
		this.m_UserTouchDefence.SetRewardCenterVideo();
	}

	/// <summary>
	/// Runs after Update, so panels that closed this frame are already inactive. It enters the
	/// reconciliation when there is no current popup, or when the current one is flagged IsFirstOut
	/// or inactive.
	/// </summary>
	private void LateUpdate()
	{
		if ((this.m_currentPopup != null && (this.m_currentPopup.IsFirstOut || !this.m_currentPopup._activeSelf)) || this.m_currentPopup == null)
		{
			if (this.m_currentPopup == null)
			{
				// With no current popup, the top set is popped and its panel becomes current, and
				// the index drops by one but never below zero.
				if (this.m_listPopup.Count > 0)
				{
					UIPopupPanelManager.UIPopupPanelSet current = this.m_listPopup.Pop();
					this.m_currentPopup = current.mainPanel;
					this.m_nOpenPopupIndex = Mathf.Max(0, this.m_nOpenPopupIndex - 1);
				}
			}
			else if (this.m_listPopup.Count > 0)
			{
				// If the closing popup is the stack top, it is popped and focus passes to the next
				// one. For example, with stack [A, B] and B closing, B is popped, A becomes
				// current and the index goes from 2 to 1.
				UIPopupPanelManager.UIPopupPanelSet uIPopupPanelSet = this.m_listPopup.Peek();
				if (this.m_currentPopup == uIPopupPanelSet.mainPanel)
				{
					this.m_listPopup.Pop();
					if (this.m_listPopup.Count > 0)
					{
						uIPopupPanelSet = this.m_listPopup.Peek();
						this.m_currentPopup = uIPopupPanelSet.mainPanel;
						this.m_nOpenPopupIndex = Mathf.Max(0, this.m_nOpenPopupIndex - 1);
					}
					else
					{
						this.m_currentPopup = null;
						this.m_nOpenPopupIndex = 0;
					}
				}
				else
				{
					// The current popup is not the top, so focus returns to the top and the index
					// becomes count plus one; with 2 sets stacked, that is 3.
					this.m_currentPopup = uIPopupPanelSet.mainPanel;
					this.m_nOpenPopupIndex = this.m_listPopup.Count + 1;
				}
			}
		}
		// Only the last panel is checked, and at most one entry is removed per frame, so several
		// closed panels at the end are removed over several frames.
		if (this.m_listPanel.Count > 0 && (this.m_listPanel.Last.Value == null || !this.m_listPanel.Last.Value._activeSelf))
		{
			this.m_listPanel.RemoveLast();
		}
		// Handled after the reconciliation above, so the back button reaches the up-to-date
		// current popup.
		if (InputHelper.IsPressedBackButton)
		{
			this.BackButton();
		}
	}

	/// <summary>
	/// Order of handling: nothing while the input blocker is active, then the current popup, then
	/// the pause popup during the in-game phase, then the last listed panel.
	/// </summary>
	private void BackButton()
	{
		if (UIPopupPanelManager.IsActiveInputDefence)
		{
			return;
		}
		if (this.m_currentPopup != null)
		{
			this.m_currentPopup.OnBackButton();
		}
		else if (PhaseManager.Instance.IsInGamePhase(true))
		{
			UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupMiniGolfPause, true);
		}
		else if (this.m_listPanel.Count > 0 && this.m_listPanel.Last.Value != null)
		{
			this.m_listPanel.Last.Value.OnBackButton();
		}
	}

	/// <summary>
	/// An index of 0 leaves the panel's depth unchanged; index 3 sets it to 3000.
	/// </summary>
	private void PanelDepthCalculate(UIPopupPanel panel)
	{
		if (this.m_nOpenPopupIndex > 0)
		{
			panel.PanelDepth = this.m_nOpenPopupIndex * 1000;
		}
	}

	/// <summary>
	/// Creates both touch blockers under the UI camera at depth 20000, which stays above popup
	/// depths while the index is below 20.
	/// </summary>
	private void MakePopupParents()
	{
		this.m_Parent = PrefabManager.Instance.UI2DCamera.transform;
		if (this.m_Parent == null)
		{
			// Without a parent, no blockers are created and m_currentPopup is left untouched.
			return;
		}
		this.m_currentPopup = null;
		UIPanel uIPanel = null;
		GameObject gameObject = Resources.Load("UI/PanelLevelDefence") as GameObject;
		if (gameObject != null)
		{
			this.m_inputDefence = (UnityEngine.Object.Instantiate(gameObject) as GameObject);
			this.m_inputDefence.name = "TouchDefence";
			this.m_inputDefence.transform.parent = this.m_Parent;
			this.m_inputDefence.transform.localPosition = Vector3.zero;
			this.m_inputDefence.transform.localScale = Vector3.one;
			uIPanel = this.m_inputDefence.GetComponent<UIPanel>();
			if (uIPanel != null)
			{
				uIPanel.depth = 20000;
			}
			// Created inactive, so IsActiveInputDefence reads false until something activates this
			// object.
			this.m_inputDefence.SetActive(false);
		}
		// Left active; its collider and black back are switched later through OpenTouchDefence,
		// CloseTouchDefence and SetBlackBack.
		GameObject gameObject2 = Utility.InstantiatePanel("UI/UserTouchDefence", this.m_Parent, Vector3.zero);
		gameObject2.SetActive(true);
		gameObject2.transform.localScale = Vector3.one;
		this.m_UserTouchDefence = gameObject2.transform.GetComponent<UserTouchDefence>();
		this.m_UserTouchDefence.SetDefaultColor();
		this.m_UserTouchDefence.Init();
		uIPanel = this.m_UserTouchDefence.GetComponent<UIPanel>();
		if (uIPanel != null)
		{
			uIPanel.depth = 20000;
		}
	}

	/// <summary>
	/// A null panel is ignored. The open sound plays only for popups that ask for sound.
	/// </summary>
	private void PlayPopup(UIPopupPanel popupPanel, UIPopupPanel[] subPanels, bool isPopup, bool isSound = false)
	{
		if (popupPanel == null)
		{
			return;
		}
		if (isPopup && isSound)
		{
			AudioManager.Instance.PlayAudioClip(this.m_PopupOpenSound, AudioType.Effect);
		}
		UIPopupPanelManager.UIPopupPanelSet uIPopupPanelSet = new UIPopupPanelManager.UIPopupPanelSet();
		uIPopupPanelSet.mainPanel = popupPanel;
		uIPopupPanelSet.subPanels = subPanels;
		uIPopupPanelSet.isBack = false;
		uIPopupPanelSet.isPopup = isPopup;
		this.PopupPanelIn(uIPopupPanelSet);
	}

	/// <summary>
	/// Files the set either on the popup stack (with depth) or at the end of the panel list. It
	/// then reparents and records the main panel, opens each non-null sub panel, and opens the main
	/// panel last.
	/// </summary>
	private void PopupPanelIn(UIPopupPanelManager.UIPopupPanelSet panelSet)
	{
		if (panelSet.isPopup)
		{
			// The index is computed before the push: with an empty stack it becomes 1, giving
			// depth 1000.
			this.m_nOpenPopupIndex = this.m_listPopup.Count + 1;
			this.m_currentPopup = panelSet.mainPanel;
			this.m_listPopup.Push(panelSet);
			this.PanelDepthCalculate(panelSet.mainPanel);
		}
		else
		{
			// Removing and re-adding keeps a single entry per panel and makes a reopened panel
			// Last for the back button.
			if (this.m_listPanel.Contains(panelSet.mainPanel))
			{
				UIPopupPanel item = panelSet.mainPanel;
				this.m_listPanel.Remove(item);
				this.m_listPanel.AddLast(item);
			}
			else
			{
				this.m_listPanel.AddLast(panelSet.mainPanel);
			}
		}
		// Reparenting happens before In or BackIn, so panels open under the UI camera.
		this.SetPopupPanelParent(panelSet.mainPanel);
		if (!this.m_listLevelPopups.Contains(panelSet.mainPanel))
		{
			this.m_listLevelPopups.Add(panelSet.mainPanel);
		}
		if (panelSet.subPanels != null)
		{
			UIPopupPanel[] array = panelSet.subPanels;
			for (int i = 0; i < array.Length; i++)
			{
				UIPopupPanel uIPopupPanel = array[i];
				if (!(uIPopupPanel == null))
				{
					this.SetPopupPanelParent(uIPopupPanel);
					if (panelSet.isPopup)
					{
						this.PanelDepthCalculate(panelSet.mainPanel);
					}
					if (!panelSet.isBack)
					{
						uIPopupPanel.In();
					}
					else
					{
						uIPopupPanel.BackIn();
					}
					if (!this.m_listLevelPopups.Contains(uIPopupPanel))
					{
						this.m_listLevelPopups.Add(uIPopupPanel);
					}
				}
			}
		}
		// The main panel opens after its sub panels.
		if (!panelSet.isBack)
		{
			panelSet.mainPanel.In();
		}
		else
		{
			panelSet.mainPanel.BackIn();
		}
	}

	/// <summary>
	/// Panels in the 3D camera keep their parent. For the others, local position, scale and
	/// rotation are saved and restored, because assigning the parent keeps the world pose and would
	/// change the local values.
	/// </summary>
	private void SetPopupPanelParent(UIPopupPanel uiPopupPanel)
	{
		if (uiPopupPanel.IsIn3DCamera)
		{
			return;
		}
		Transform transform = uiPopupPanel.transform;
		Vector3 localPosition = transform.localPosition;
		Vector3 localScale = transform.localScale;
		Quaternion localRotation = transform.localRotation;
		transform.parent = this.m_Parent;
		transform.localPosition = localPosition;
		transform.localScale = localScale;
		transform.localRotation = localRotation;
	}

	/// <summary>
	/// Empties the stack and list first, then calls OutNow on every recorded panel, skipping
	/// destroyed ones. It then resets focus and the depth index, so the next popup starts at depth
	/// 1000.
	/// </summary>
	private void CloseAllPopup()
	{
		this.m_listPopup.Clear();
		this.m_listPanel.Clear();
		for (int i = 0; i < this.m_listLevelPopups.Count; i++)
		{
			if (!(this.m_listLevelPopups[i] == null))
			{
				this.m_listLevelPopups[i].OutNow();
			}
		}
		this.m_listLevelPopups.Clear();
		this.m_currentPopup = null;
		this.m_nOpenPopupIndex = 0;
	}

	/// <summary>
	/// Play overloads open ordinary panels: they join the panel list, get no depth change and play
	/// no sound.
	/// </summary>
	public static void Play(UIPopupPanel popupPanel)
	{
		UIPopupPanelManager.Instance.PlayPopup(popupPanel, null, false, false);
	}

	public static void Play(UIPopupPanel popupPanel, UIPopupPanel[] subPanels)
	{
		UIPopupPanelManager.Instance.PlayPopup(popupPanel, subPanels, false, false);
	}

	/// <summary>
	/// PlayPopup overloads push onto the popup stack, set depth by stack position, and can play the
	/// open sound.
	/// </summary>
	public static void PlayPopup(UIPopupPanel popupPanel, bool isSound = false)
	{
		UIPopupPanelManager.Instance.PlayPopup(popupPanel, null, true, isSound);
	}

	public static void PlayPopup(UIPopupPanel popupPanel, UIPopupPanel[] subPanels, bool isSound = false)
	{
		UIPopupPanelManager.Instance.PlayPopup(popupPanel, subPanels, true, isSound);
	}

	public static void CloseAll()
	{
		UIPopupPanelManager.Instance.CloseAllPopup();
	}

	public void ClickOpponentTurn(Vector3 touch)
	{
		this.panelInGameUI.RivalTouch(touch);
	}

	/// <summary>
	/// The result guide is hidden only when it is not player one's turn.
	/// </summary>
	public void HideResultGuide()
	{
		if (!GolfPlayerManager.Instance.Is1PTurn())
		{
			this.panelInGameUI.SetActiveResultGuide(false);
		}
	}

	public void SetTarget(bool active)
	{
		this.panelInGameUI.SetTarget(active);
	}

	/// <summary>
	/// Clears the timeout flag before the in-game panel ends the drag.
	/// </summary>
	public void EndDrag(long pid, bool init = false)
	{
		this.IsPlayerTimeOut = false;
		this.panelInGameUI.EndDrag(pid, init);
	}

	public void DragCancle()
	{
		this.panelInGameUI.DragCancle();
	}

	/// <summary>
	/// The ball shown is the current player's. pid only decides the second argument, which is true
	/// when it matches the current player.
	/// </summary>
	public void SetBallWaterFall(long pid)
	{
		long currentPlayerPID = GolfPlayerManager.Instance.GetCurrentPlayerPID();
		GolfBall golfBall = GolfBallController.Instance.GetGolfBall(currentPlayerPID);
		if (golfBall != null)
		{
			this.panelInGameUI.ShowWaterFallUI(golfBall._transform, currentPlayerPID == pid);
		}
	}

	public void SetBallFall(long pid)
	{
		long currentPlayerPID = GolfPlayerManager.Instance.GetCurrentPlayerPID();
		GolfBall golfBall = GolfBallController.Instance.GetGolfBall(currentPlayerPID);
		if (golfBall != null)
		{
			this.panelInGameUI.ShowFallUI(golfBall._transform, currentPlayerPID == pid);
		}
	}

	/// <summary>
	/// Copies the arrow's Z angle, length and guide direction into the caller's variables.
	/// </summary>
	public void GetArrowPath(ref short posz, ref short length, ref Vector3 dir)
	{
		posz = this.panelInGameUI.GetArrowAngleZ();
		length = this.panelInGameUI.GetArrowLength();
		dir = this.panelInGameUI.GetGuideLineDir();
	}

	/// <summary>
	/// Server values are converted with the Utility helpers before the in-game panel uses them.
	/// </summary>
	public void SetArrowPath(short length, short posZ, CRotation dir)
	{
		this.panelInGameUI.SetArrowPath(length, Utility.ShortToFloatPoint1(posZ), Utility.ServerRottoVector3(dir));
	}

	public void SetNextArrowPath(short nextLength, short nextLength2, short nextPosZ, short nextPosZ2, CRotation nextDir, CRotation nextDir2, float nextTime2, float currTime)
	{
		this.panelInGameUI.SetNextArrowPath(nextLength, nextLength2, Utility.ShortToFloatPoint1(nextPosZ), Utility.ShortToFloatPoint1(nextPosZ2), Utility.ServerRottoVector3(nextDir), Utility.ServerRottoVector3(nextDir2), nextTime2, currTime);
	}

	public void StartBallCatch()
	{
		this.panelInGameUI.StartBallCatch();
	}

	public void InitNextArrowPath()
	{
		this.panelInGameUI.InitNextArrowPath();
	}

	public bool IsArrowVisible()
	{
		return this.panelInGameUI.IsArrowVisible();
	}

	public void InitNextBallSpinPath()
	{
		this.panelPopupBallSpin.InitNextBallSpinPath();
	}

	/// <summary>
	/// Returns early if the spin popup is already open, or there is no player or ball. The popup is
	/// opened before SetGolfBall loads it.
	/// </summary>
	public void ShowBallSpinPopup(GolfPlayer player)
	{
		if (this.panelPopupBallSpin._activeSelf)
		{
			return;
		}
		if (player == null)
		{
			return;
		}
		GolfBall golfBall = GolfBallController.Instance.GetGolfBall(player.PID);
		if (golfBall == null)
		{
			return;
		}
		UIPopupPanelManager.PlayPopup(PrefabManager.Instance.panelPopupBallSpin, false);
		this.panelPopupBallSpin.SetGolfBall(player.CurrBallID, player.GetEquipClubStatInfo(EEquipStatType.TopSpin), player.GetEquipClubStatInfo(EEquipStatType.DownSpin), golfBall.HorizontalSpin, golfBall.VerticalSpin);
	}

	/// <summary>
	/// Mirrors the other player's spin popup. Any state other than Open, Close or Click is treated
	/// as a path update.
	/// </summary>
	public void SetServerBallSpinPacket(ref MiniGolfKing.Protocol.Pack_BallSpinAction packet)
	{
		if (packet.eState == CAction.EBallSpinState.Open)
		{
			// Opponent equipment is stored before the popup is shown.
			EquipManager.Instance.SetOpponentEquipInfo(packet.listBallEquipItem);
			this.ShowBallSpinPopup(GolfPlayerManager.Instance.GetCurrentPlayer());
		}
		else if (packet.eState == CAction.EBallSpinState.Close)
		{
			this.panelPopupBallSpin.OutNow();
		}
		else if (packet.eState == CAction.EBallSpinState.Click)
		{
			this.panelPopupBallSpin.SetClickOpponent(Mathf.RoundToInt(packet.f32DragPosX));
		}
		else
		{
			this.panelPopupBallSpin.SetNextBallSpinPath(ref packet);
		}
	}

	public void GetBallSpinValue(ref bool isSpin, ref int spinAngle, ref float spinPower)
	{
		isSpin = this.panelPopupBallSpin.IsSpin;
		spinAngle = this.panelPopupBallSpin.SpinAngle;
		spinPower = this.panelPopupBallSpin.SpinPower;
	}

	public void SetServerBallSpinPoint(short x, short y)
	{
		this.panelPopupBallSpin.SetServerBallSpinPoint(x, y);
	}

	public void GetSeverBallSpinPoint(ref short x, ref short y, ref int ItemID, ref float scrollpos)
	{
		this.panelPopupBallSpin.GetSeverBallSpinPoint(ref x, ref y, ref ItemID, ref scrollpos);
	}

	public void SetBallCatch()
	{
		this.panelMiniGolfTop.SetTopAlpha(0.3f);
		this.panelMiniGolfTop.SetVisibleBottomButton(PanelMiniGolfTop.BottomButton.All, false);
	}

	public void SetVisibleHomeButton(bool isVisible)
	{
		this.panelMiniGolfTop.SetVisibleBottomButton(PanelMiniGolfTop.BottomButton.Home, isVisible);
	}

	public void DragReset()
	{
		this.panelMiniGolfTop.SetTopAlpha(1f);
		this.panelMiniGolfTop.OnDragCancle();
	}

	public void SetTopAlpha(float alpha = 1f)
	{
		this.panelMiniGolfTop.SetTopAlpha(alpha);
	}

	public void SetWindItemBox(Vector3 windDir, float power)
	{
		this.panelMiniGolfTop.SetWind(power, windDir, true);
	}

	/// <summary>
	/// Normal and HoleIn show nothing and return 0; other states return the value from the top
	/// panel.
	/// </summary>
	public float ShowStageType()
	{
		EBallState inStageType = GolfBallController.Instance.GetInStageType();
		if (inStageType == EBallState.Normal || inStageType == EBallState.HoleIn)
		{
			return 0f;
		}
		return this.panelMiniGolfTop.ShowStageType(inStageType);
	}

	public void HideStageType()
	{
		this.panelMiniGolfTop.HideStageType();
	}

	public void ShowWealthScore(long pid, WealthBase wealth, Transform target)
	{
		this.panelMiniGolfTop.ShowWealthScore(wealth, target, pid);
	}

	public void StealScore(long pid, ref System.Collections.Generic.List<WealthBase> list)
	{
		GolfBallController.Instance.PlaySound(CommonDefine.MiniGolfSoundTypes.StealJewel);
		this.panelMiniGolfTop.StealScore(pid, ref list);
	}

	public void StealAllScore(long pid)
	{
		this.panelMiniGolfTop.StealAllScore(pid);
	}

	public void InitNextEquipUIPath()
	{
		this.panelEquipmentIngame.InitNextEquipUIPath();
	}

	/// <summary>
	/// Does nothing if the equipment panel is already open. In a multiplayer game on the local
	/// player's turn, Open is sent over the network before the panel opens here.
	/// </summary>
	public void ShowIngameEquipUI()
	{
		if (!this.panelEquipmentIngame._activeSelf)
		{
			if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn())
			{
				GameNetworkManager.Instance.SendEquipUIPath(CAction.EInventoryState.Open);
			}
			UIPopupPanelManager.PlayPopup(this.panelEquipmentIngame, false);
		}
	}

	public void GetEquipUIScrollBarPos(ref float scroll_pos)
	{
		this.panelEquipmentIngame.GetScrollBarPos(ref scroll_pos);
	}

	/// <summary>
	/// Mirrors the other player's equipment panel; states not listed below are ignored.
	/// </summary>
	public void SetServerEquipUIPacket(ref MiniGolfKing.Protocol.Pack_EquipInventoryAction packet)
	{
		switch (packet.eState)
		{
		case CAction.EInventoryState.Open:
			// Skipped when the panel is already open, so a repeated Open packet does not reload
			// the opponent's equipment.
			if (!this.panelEquipmentIngame._activeSelf)
			{
				EquipManager.Instance.SetOpponentEquipInfo(packet.listEquipInventory);
				this.ShowIngameEquipUI();
			}
			break;
		case CAction.EInventoryState.Drag:
			this.panelEquipmentIngame.SetNextPath(packet.f32DragPosY);
			break;
		case CAction.EInventoryState.Close:
			this.panelEquipmentIngame.OutNow();
			break;
		case CAction.EInventoryState.Click:
			// A click arriving while the panel is closed is dropped.
			if (this.panelEquipmentIngame._activeSelf)
			{
				this.panelEquipmentIngame.SetClickOpponent(packet.i32ClickRefItemID);
			}
			break;
		}
	}

	private void CloseEquipUISelectPopup()
	{
		if (this.panelPopupClubUpgrade._activeSelf)
		{
			this.panelPopupClubUpgrade.OutNow();
		}
		if (this.panelPopupClubCompare._activeSelf)
		{
			this.panelPopupClubCompare.OutNow();
		}
	}

	public void ReciveChatEvent(byte index, long pid)
	{
		this.panelMiniGolfTop.ReciveChatEvent(index, pid);
	}

	public bool IsVisibleVsMatching()
	{
		return this.panelVsMatching._activeSelf;
	}

	public bool IsVsMathingAniEnd()
	{
		return this.panelVsMatching.isGameStart;
	}

	public bool IsVisibleLoadingTip()
	{
		return this.panelLoadingTip._activeSelf;
	}

	public void ShowLoadingTip()
	{
		if (!this.IsVisibleLoadingTip())
		{
			UIPopupPanelManager.Play(this.panelLoadingTip);
		}
	}

	public void HideLoadingTip(bool isGameStart)
	{
		if (this.IsVisibleLoadingTip())
		{
			this.panelLoadingTip.OutNow();
		}
		if (isGameStart)
		{
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MiniGolf, false);
		}
	}

	public void SetVisibleFloatingNetwork(bool isMine, bool isVisible)
	{
		if (MiniGolfAccountManager.Instance.IsTutorialIngame)
		{
			return;
		}
		this.panelFloatingNetwork.SetVisibleNetwork(isMine, isVisible);
	}

	/// <summary>
	/// Opens the shared notice popup with sound only if it is hidden; if it is already open, its
	/// contents are replaced.
	/// </summary>
	public void SetNoticePopup(NoticeType type, NoticeButtonType btnType = NoticeButtonType.Ok, Action okCallback = null, Action cancelCallback = null)
	{
		if (!this.panelPopupCommon._activeSelf)
		{
			UIPopupPanelManager.PlayPopup(this.panelPopupCommon, true);
		}
		this.panelPopupCommon.SetNoticePopup(type, btnType, okCallback, cancelCallback, string.Empty);
	}

	public void SetNoticePopup(string msg, NoticeType type, NoticeButtonType btnType = NoticeButtonType.Ok, Action okCallback = null, Action cancelCallback = null)
	{
		if (!this.panelPopupCommon._activeSelf)
		{
			UIPopupPanelManager.PlayPopup(this.panelPopupCommon, true);
		}
		this.panelPopupCommon.SetNoticePopup(type, btnType, okCallback, cancelCallback, msg);
	}

	/// <summary>
	/// Looks up the text under the key Error_ plus the code, for example Error_5 for code 5. If
	/// there is no translation, the key itself is shown.
	/// </summary>
	public void SetNoticeError(int errorcode, NoticeButtonType btnType = NoticeButtonType.Ok, Action okCallback = null, Action cancelCallback = null)
	{
		if (!this.panelPopupCommon._activeSelf)
		{
			UIPopupPanelManager.PlayPopup(this.panelPopupCommon, true);
		}
		string termTranslation = I2.Loc.LocalizationManager.GetTermTranslation(string.Format("Error_{0}", errorcode));
		if (!string.IsNullOrEmpty(termTranslation))
		{
			this.panelPopupCommon.SetNoticePopup(NoticeType.ErrorCode, btnType, okCallback, cancelCallback, termTranslation);
		}
		else
		{
			this.panelPopupCommon.SetNoticePopup(NoticeType.ErrorCode, btnType, okCallback, cancelCallback, string.Format("Error_{0}", errorcode));
		}
	}

	/// <summary>
	/// The tutorial blocker is created on first use and reused afterwards.
	/// </summary>
	public void PlayTutorialPopup(GameObject go, Transform orgTrans)
	{
		if (null == this.m_tutorialTouchDefence)
		{
			GameObject gameObject = Utility.InstantiatePanel("UI/TutorialTouchDefence", this.m_Parent, Vector3.zero);
			gameObject.transform.localScale = Vector3.one;
			this.m_tutorialTouchDefence = gameObject.GetComponent<TutorialTouchDefence>();
		}
		this.m_tutorialTouchDefence.gameObject.SetActive(true);
		this.m_tutorialTouchDefence.PushTutorialObject(go, orgTrans);
	}

	/// <summary>
	/// Does nothing if the tutorial blocker was never created.
	/// </summary>
	public void CloseTutorialPopup()
	{
		if (null != this.m_tutorialTouchDefence)
		{
			this.m_tutorialTouchDefence.PopTutorialObject();
			this.m_tutorialTouchDefence.gameObject.SetActive(false);
		}
	}

	public void CloseIngameUIPopup()
	{
		if (this.panelPopupBallSpin._activeSelf)
		{
			this.panelPopupBallSpin.OutNow();
		}
		if (this.panelEquipmentIngame._activeSelf)
		{
			this.panelEquipmentIngame.OutNow();
		}
	}
}
