/*
 * Shows a popup where the player picks a golf ball from a scrolling list and sets spin by dragging
 * the ball model. Each drag rotates the ball within per-direction angle limits, which
 * SetChangeGauge derives from the club's top and back spin and the ball's skill values. A marker
 * is then snapped over a shadow to produce m_PointPos, from which SpinPoint, SpinDir, SpinAngle
 * and SpinPower are read. While an opponent is taking a multiplayer turn, input is ignored, and
 * spin points received through SetNextBallSpinPath are interpolated in LateUpdate instead.
 * Initialize must run, through the first OnIn, before SetGolfBall fills the list, because it
 * creates the scroll items that SetIDList indexes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniGolfKing.Protocol;

public class PanelPopupBallSpin : UIPopupPanel
{	
	public GameObject m_btnApply;
    public UISprite m_SprbtnApply;
	public Transform m_PointShadow;
	public Transform m_Point;

	public Transform m_GolfBallParent;
	public GameObject m_GolfBallWidget;

    public UISprite m_TopGauge;
    public UISprite m_BackGauge;
    public UISprite m_LeftGauge;
    public UISprite m_RightGauge;

    public UISprite m_TopMaxGauge;
    public UISprite m_BackMaxGauge;
    public UISprite m_LeftMaxGauge;
    public UISprite m_RightMaxGauge;

    public GameObject m_RivalsTurn;

    public Animation m_PanelAni;
    public AnimationClip m_RivalPanelAniClip;
    public AnimationClip m_MePanelAniClip;

    public GameObject m_TutorialObject;
    int m_SelectIndex = 0;
	public int PrevIndex = -1;
	/// <summary>
	/// Drag rotation in degrees: m_RotX turns the ball about the up axis and m_RotY about the right
	/// axis, each clamped to the limits set by SetChangeGauge.
	/// </summary>
	float m_RotX = 0;
	float m_RotY = 0;
	int m_BallID = 0;

    Vector3 m_OriPointPos = Vector3.zero;
    Vector3 m_PointPos = Vector3.zero;
	Vector3 m_ShadowPos = Vector3.zero;
	float m_RotSpeed = 5.0f;
	/// <summary>
	/// Local-space distance treated as full spin, used to scale m_PointPos into the -1..1 range.
	/// </summary>
	float m_MaxRadius = 130.0f;

	float m_PrevDelta = 0.0f;
	bool m_isSpin = false;
    float m_BackLimit = 0.0f;
    float m_TopLimit = 0.0f;
    float m_LeftLimit = 0.0f;
    float m_RightLimit = 0.0f;

    float m_NextPosX = 0.0f;
    float m_NextPosY = 0.0f;
    float m_NextXMoveSpeed = 0.0f;
    float m_NextYMoveSpeed = 0.0f;
    /// <summary>
    /// A negative deadline means no remote spin path is pending; UpdateBallSpinPath does nothing
    /// until SetNextBallSpinPath sets it.
    /// </summary>
    float m_NextTime = -1f;

    float m_NextDragPosX = 0.0f;
    float m_NextDragMoveSpeed = 0.0f;
    float m_NextDragTime = -1f;

	List<UIBallIngameProperty> m_ScrollProperty = new List<UIBallIngameProperty>();
	List<int> m_BallIDList = new List<int>();

	int m_itemSize = 178;
	int m_CurrentIndex = -1;

	public UIBallAbilityListInfo	_uiinfo;
	public MeshRenderer				m_BallMesh;
	public UIScrollView				m_BallScroll;
	public UITable					m_BallTable;

	public Transform				m_EquipParent;
	public Transform				m_EquipItem;
	public UIPanel					m_BallPanel;
	public UIScrollBar				m_ScrollBar;
	public UITexture				m_ClubTextuer;

	public UICenterOnChild			m_centerOnChild;
	bool							m_IsScrollSet = false;
	int								m_EmptyItemSize = 0;

	bool							m_IsMyItem = true;
	/// <summary>
	/// Club top and back spin stored by SetGolfBall so initChangeSpin can rebuild the limits when
	/// another ball is centered.
	/// </summary>
	int m_ClubTopSpin				= 0;
	int m_ClubDownSpin				= 0;

	public AudioClip m_SelectAudio;
    public AudioClip m_OpenAudio;
	public AudioClip				m_SuccessAudio;

	void Awake()
	{
		if (m_EquipItem != null) {
			BoxCollider box = m_EquipItem.GetComponent<BoxCollider>();
			if (box != null) {
				// The item width is taken from the template's collider when one exists; otherwise
				// the default of 178 stays.
				m_itemSize = (int)box.size.x;
			}
		}

		// This only registers the onCenter handler; it still depends on the "01", "02"… item names
		// that Initialize assigns later.
		SetScrollCenterObject ();
	}

	public int SelectIndex
	{
		get { return m_SelectIndex; }
	}

	public Vector3 SpinPoint
	{
		get
		{
			// Divides by m_MaxRadius, so a marker at local (65, -130) gives (0.5, -1, 0).
			Vector3 vecTemp = m_PointPos;
			vecTemp.x /= m_MaxRadius;
			vecTemp.y /= m_MaxRadius;
			vecTemp.z = 0.0f;

			return vecTemp;
		}
	}

	public Vector3 SpinDir
	{
		get
		{
			Vector3 vecTemp = m_PointPos;
			// Moves the marker's vertical offset onto the ground plane's z axis before
			// normalizing: (65, -130) becomes (65, 0, -130) scaled to length 1.
			vecTemp.z = vecTemp.y;
			vecTemp.y = 0.0f;
			return vecTemp.normalized;
		}
	}

	public int SpinAngle
	{
		get { return Mathf.RoundToInt(Utility.CalculateAngle(Vector3.forward, Utility.VectorToPoint2(SpinDir))); }
	}

	public float SpinPower
	{
		get {
			Vector3 vecTemp = m_PointPos;
			vecTemp.z = 0.0f;
			// The marker's planar distance over 130 is passed on; a marker at (65, 0) gives 0.5
			// before FloatToPoint2.
			return Utility.FloatToPoint2(vecTemp.magnitude / m_MaxRadius);
		}
	}

	public bool IsSpin { get { return m_isSpin; } }
#region Init

	void Initialize()
	{
		m_OriPointPos = m_Point.localPosition;
		m_PointShadow.localPosition = m_OriPointPos;

		// Apply Button
			UIEventListener.Get (m_btnApply).onClick = OnClickFunction;

		// Ball
		UIEventListener.Get (m_GolfBallWidget).onDrag = OnDragImage;

		int ClubCnt = 0;
		// Counts every ball-type entry in the equipment table; one scroll item is cloned per
		// entry.
		foreach (ReferenceTable.CRefEquip equip in DataManager.Instance.DicGolfClubInfos.Values) {
			if (equip.EquipType == (byte)CommonDefine.ClubTypes.Ball) {
				ClubCnt++;
			}
		}

		if (m_EquipItem != null && m_EquipParent != null) {			
			m_EquipItem.gameObject.SetActive (true);

			Transform itemObj = null;
			for (int i = 0; i < ClubCnt; ++i) {
				itemObj = (Transform)GameObject.Instantiate (m_EquipItem, m_EquipParent);
				// Items are named "01", "02", … so the onCenter handler can recover an item's
				// index by parsing its name and subtracting one.
				itemObj.gameObject.name = string.Format ("{0:00}", i+1);

				m_ScrollProperty.Add (itemObj.GetComponent<UIBallIngameProperty> ());
			}
			// The template is activated only while cloning, so the copies start active, and is
			// hidden again afterwards.
			m_EquipItem.gameObject.SetActive (false);
		}
	}

	protected override void OnIn(bool isFirstCall)
	{
		if (isFirstCall) {
			Initialize ();
		}
		// This flag is cleared on every opening; no other code shown reads it.
		m_IsScrollSet = false;

		MiniGolfNetwork.Instance.OnAttachEquipItemDelegate = SetEquipItemChange;
		if (GolfPlayerManager.Instance.IsMultiGameAndOpponent ()) {
			if (m_RivalsTurn != null) {
				m_RivalsTurn.SetActive (true);
			}
		}
		else 
		{
			if (m_RivalsTurn != null) {
				m_RivalsTurn.SetActive (false);
			}
		}

		// SpinStep counts how many times the popup has opened, so the tutorial object shows on the
		// first three openings (counts 0, 1 and 2).
		int nClick = PlayerPrefs.GetInt("SpinStep");
		if (nClick < 3) {
			if (m_TutorialObject != null) {
				m_TutorialObject.SetActive (true);
			}
			nClick++;
			PlayerPrefs.SetInt("SpinStep", nClick);
		} 
		else 
		{
			if (m_TutorialObject != null) {
				m_TutorialObject.SetActive (false);
			}
		}

		AudioManager.Instance.PlayAudioClip (m_OpenAudio, AudioType.Effect);

		// Repositions and centers the scroll list in a coroutine, because the table layout is
		// applied only after a short wait.
		StartCoroutine (SetInitPos ());
	}

	protected override void OnOut()
	{
		m_BallTable.repositionNow = true;
		m_BallScroll.ResetPosition ();
		// Hands the final normalized spin point to the top panel when the popup closes.
		PrefabManager.Instance.panelMiniGolfTop.SetSpinPoint (SpinPoint,false);

		if (m_isSpin) {
			MiniGolfAccountManager.Instance.IsTutorialSpinIngame = true;
		}

		// Only the player whose turn it is tells the other side that the popup has closed.
		if (GolfPlayerManager.Instance.IsMultiGameAndMyTurn ()) {
			GameNetworkManager.Instance.SendBallSpinPath (CAction.EBallSpinState.Close,0);
		}

		if (!GolfPlayerManager.Instance.IsMultiGameAndOpponent()) {
			// If the selected ball is owned but not yet attached, closing the popup requests the
			// attach; the reply arrives through SetEquipItemChange.
			EquipItemInfo myItem = EquipManager.Instance.GetMyEquipItem (CommonDefine.ClubTypes.Ball, m_BallID);
			if (myItem != null) {
				if (!myItem.EquipInfo.bIsAttached) {
					MiniGolfNetwork.Instance.AttachEquipItem (m_BallID);
				}
			}
		}
	}

	public override void OnBackButton()
	{
		// The back button cannot close the popup while it only mirrors an opponent's choice.
		if (GolfPlayerManager.Instance.IsMultiGameAndOpponent ()) {
			return;
		}

		OutNow ();
	}

    void LateUpdate()
    {
		UpdateBallSpinPath ();
    }

	/// <summary>
	/// Resets the ball rotation and drops any pending remote spin path.
	/// </summary>
	public void InitSpin()
	{
		InitBall ();
		InitNextBallSpinPath ();
	}

	public void SetEquipItemChange(int _id)
	{
		EquipItemInfo	_my_item = EquipManager.Instance.GetMyEquipItem(_id);
		if(_my_item == null)
			return;

		AudioManager.Instance.PlayAudioClip (m_SuccessAudio, AudioType.Effect);
		CommonDefine.ClubTypes _type = (CommonDefine.ClubTypes)_my_item.EquipTableInfo.EquipType;
		// The old item is looked up before SetClubChangeMyItem changes the equipped item; if
		// nothing of that type was equipped, the player's club and m_BallID are left unchanged.
		EquipItemInfo _old_item = EquipManager.Instance.GetMyEquipClubItemToType(_type);

		EquipManager.Instance.SetClubChangeMyItem(_type, _id);
		if(_old_item == null)
			return;

		GolfPlayer	_player = GolfPlayerManager.Instance.GetPlayer(MiniGolfAccountManager.Instance.PID);
		if(_player != null)
			_player.SetChanegeClub(_type);

		// Clearing m_BallID makes the next SetGolfBall call rebuild the list and reload the ball,
		// even for the same ID.
		m_BallID = 0;
	}

	public void SetChangeGauge(int top, int back, int horizontalSpin, int verticalSpin)
	{
		// Percent values are converted to fractions; for example top 30 with verticalSpin 20 gives
		// 0.5, a 45-degree top limit and a half-filled top max gauge.
		float topPer = ((top + verticalSpin) * 0.01f);
		float backPer = ((back + verticalSpin) * 0.01f);

		float leftPer = ((horizontalSpin) * 0.01f);
		// horizontalSpin feeds both sides, so the left and right limits are always equal.
		float rightPer = ((horizontalSpin) * 0.01f);

		// Only the top and back fractions are capped at 1, so top 80 with verticalSpin 40 gives
		// 1.2, which is held at 90 degrees.
		if(topPer > 1.0f)
			topPer = 1.0f;

		if(backPer > 1.0f)
			backPer = 1.0f;

		m_TopLimit 		= 90 * topPer;
		m_BackLimit 	= 90 * backPer;
		m_LeftLimit 	= 90 * leftPer;
		m_RightLimit 	= 90 * rightPer;

		if (m_TopMaxGauge != null) {
			m_TopMaxGauge.fillAmount = topPer;
		}
		if (m_BackMaxGauge != null) {
			m_BackMaxGauge.fillAmount = backPer;
		}
		if (m_LeftMaxGauge != null) {
			m_LeftMaxGauge.fillAmount = leftPer;
		}
		if (m_RightMaxGauge != null) {
			m_RightMaxGauge.fillAmount = rightPer;
		}
	}

	public void SetGolfBall(int ballID, int top, int back, int horizontalSpin, int verticalSpin)
	{
		m_ClubTopSpin = top;
		m_ClubDownSpin = back;

		// The limit gauges are refreshed on every call, even when the ball itself has not changed.
		SetChangeGauge (top, back, horizontalSpin, verticalSpin);

        // The same ball is already shown, so rebuilding the list and reloading the texture are
        // skipped.
        if (m_BallID == ballID)
            return;

		if (m_ClubTextuer != null) {
			GolfPlayer _player = GolfPlayerManager.Instance.GetCurrentPlayer();

			if(_player!=null)
			{
				EquipItemInfo	_info = _player.GetEquipInfo();

				if(_info != null)
				{
					EquipManager.Instance.GetEquipIconTexture(_info.EquipTableInfo.AssetID, _info.EquipTableInfo.EquipType, ref m_ClubTextuer);
				}
			}
		}

		InitBall ();

		// LoadBall sets m_BallID again once the list has been rebuilt.
		m_BallID = 0;
		SetIDList ();
		LoadBall (ballID);
	}

	IEnumerator StartResetPos()
	{
		yield return new WaitForSeconds (0.01f);
	}

	IEnumerator SetInitPos()
	{
		m_BallTable.repositionNow = true;
		m_BallScroll.ResetPosition ();
		// The wait lets the table reposition before centering, so the centering works from the
		// final child layout.
		yield return new WaitForSeconds (0.01f);

		SetSelectCenterPos ();
	}

	void SetSelectCenterPos()
	{
		int childCnt = m_centerOnChild.transform.childCount;
		Transform temp = m_centerOnChild.transform;

		// The scroll view is centered on the child whose item ID matches the current player's
		// ball; if no child matches, nothing is centered.
		int id = GolfPlayerManager.Instance.GetCurrentPlayer ().CurrBallID;

		for(int i = 0; i < childCnt; i++)
		{
			UIBallIngameProperty _property = temp.GetChild (i).GetComponent<UIBallIngameProperty> ();

			if (_property != null) {
				if (id == _property.BallItemId) {
					m_centerOnChild.CenterOn (temp.GetChild (i));
					break;
				}
			}
		}
	}
#endregion

	public void OnSelectItem(int _id)
	{
		// The index must be valid in both the ID list and the scroll item list.
		if (_id < 0 || _id >= m_BallIDList.Count || _id >= m_ScrollProperty.Count) {
			return;
		}

		int _prev_select = m_SelectIndex;

		m_SelectIndex = _id;

		// The item called here is the one that was selected before this change, not the new one.
		m_ScrollProperty[_prev_select].SetSelectActive();
		LoadBall (m_BallIDList [m_SelectIndex]);
	}
	
	void SetIDList()
	{
		m_BallIDList.Clear ();

		if (GolfPlayerManager.Instance.IsMultiGameAndOpponent ()) {
			// Index 0 is always the equipped ball: the opponent's during their turn, otherwise the
			// local player's.
			m_BallIDList.Add(EquipManager.Instance.GetOpponentEquipBallID());
		}
		else
		{
			m_BallIDList.Add(EquipManager.Instance.GetEquipBallID());
		}

		foreach (ReferenceTable.CRefEquip equip in DataManager.Instance.DicGolfClubInfos.Values) {
			// Every other ball-type table entry follows in table order, so the equipped ball is
			// not listed twice.
			if (m_BallIDList[0] != equip.ID 
				&& equip.EquipType == (byte)CommonDefine.ClubTypes.Ball) {
				m_BallIDList.Add(equip.ID);
			}
		}

		m_SelectIndex = 0;
		for (int i = 0; i < m_BallIDList.Count; ++i)
		{
			EquipItemInfo item = null;
			if (GolfPlayerManager.Instance.IsMultiGameAndOpponent ()) {
				item = EquipManager.Instance.GetOpponentEquipItem (m_BallIDList [i]);
			}
			else
			{				
				item = EquipManager.Instance.GetMyEquipItem (CommonDefine.ClubTypes.Ball, m_BallIDList [i]);
			}

			ReferenceTable.CRefEquip equip = null;

			// A ball not owned by the viewed player falls back to its table row; if that row is
			// also missing, the method stops and later scroll items keep their previous data.
			if (item == null) {
				equip = DataManager.Instance.GetGolfClubData (m_BallIDList [i]);

				if (equip == null) {
					return;
				}
			} 

			// Each item is bound to its list index, so a click routes through OnBallClickItem to
			// SetClickOpponent with that index.
			m_ScrollProperty [i].m_ClickAction = OnBallClickItem;
			if (item != null) {
				m_ScrollProperty [i].InitEquipInfo (item, i);
			} else {
				m_ScrollProperty [i].InitEquipInfo (equip, i);
			}
		}
    }

	public void OnBallClickItem(int _index)
	{
		SetClickOpponent(_index);
    }

	void SetBallInfo(int ballID)
	{
		EquipItemInfo myItem = null;

		if (GolfPlayerManager.Instance.IsMultiGameAndOpponent ()) {
			myItem = EquipManager.Instance.GetOpponentEquipItem (ballID);
		} else {
			myItem = EquipManager.Instance.GetMyEquipItem (CommonDefine.ClubTypes.Ball, ballID);
		}

		if (_uiinfo != null) {

			// Owned balls show their real stats. Other balls show level-1 table stats, set
			// m_IsMyItem to false, grey the Apply button and make OnClickFunction ignore clicks.
			if (myItem != null) {
				if (GolfPlayerManager.Instance.IsMultiGameAndOpponent ()) {
					m_IsMyItem = false;
				} else {
					m_IsMyItem = true;
				}
				UIUtility.SetBallAbillity (_uiinfo, myItem.EquipStatInfo, myItem.EquipTableInfo, false);
			} else {
				m_IsMyItem = false;

				ReferenceTable.CRefEquip golfEquipTable = DataManager.Instance.GetGolfClubData (ballID);
				if (golfEquipTable != null) {
					ReferenceTable.CRefEquipStatLevelGroup Equipstat = DataManager.Instance.GetGolfClubStatData (golfEquipTable.StatLevelGroupID, 1);
					if (Equipstat != null) {					
						UIUtility.SetBallAbillity (_uiinfo, Equipstat, golfEquipTable, false);
					}
				}
			}

		}

		SetBtnSprite (m_IsMyItem);
    }

	void SetBtnSprite(bool isActive)
	{
	    if (m_SprbtnApply != null)
	    {
	        if(isActive)
	        {
	            m_SprbtnApply.spriteName = "BtnPopupSmallBlue";
	        }
	        else
	        {
	            m_SprbtnApply.spriteName = "BtnPopupSmallGray";
	        }
	    }
	}

	void InitGauge()
	{
		if (m_TopGauge != null) {
			m_TopGauge.fillAmount = 0.0f;
		}
		if (m_BackGauge != null) {
			m_BackGauge.fillAmount = 0.0f;
		}
		if (m_LeftGauge != null) {
			m_LeftGauge.fillAmount = 0.0f;
		}
		if (m_RightGauge != null) {
			m_RightGauge.fillAmount = 0.0f;
		}
	}

	void InitBall()
	{		
		if (m_GolfBallParent != null) {
			m_GolfBallParent.localPosition = Vector3.zero;
			m_GolfBallParent.localRotation = Quaternion.identity;
		}
		if (m_PointShadow != null) {
			m_PointShadow.localPosition = m_OriPointPos;
			m_PointShadow.localRotation = Quaternion.identity;

			// The shadow's world position is saved after the reset, so SetPointPos below places
			// the marker at its original spot.
			m_ShadowPos = m_PointShadow.position;
		}

		m_RotX 			= 0.0f;
		m_RotY 			= 0.0f;
		m_PointPos 		= Vector3.zero;

		m_isSpin 		= false;

		// With the rotation cleared, this leaves the gauges empty and the spin point at the
		// original marker position.
		SetPointPos ();
		PrefabManager.Instance.panelMiniGolfTop.SetSpinPoint (SpinPoint,true);
	}

	void LoadBall(int ballID)
	{
		ReferenceTable.CRefEquip golfEquipTable = DataManager.Instance.GetGolfClubData (ballID);

		if (golfEquipTable != null && m_BallMesh != null) {
			// The texture loads asynchronously and OnCompleteTexture applies it, so the mesh can
			// show the previous ball's texture for a short time.
			ResourceManager.AssetBundleLoad (ResourceManager.GetBallAssetFullName (golfEquipTable.AssetID, "Tex_"), CommonDefine.AssetBundleObjectTypes.BallTexture, OnCompleteTexture);
		}

		SetBallInfo (ballID);
		// m_BallID is set only after the stats are shown, and SetGolfBall compares against it to
		// skip redundant reloads.
		m_BallID = ballID;
	}

	void OnCompleteTexture(bool is_default, string name, UnityEngine.Object obj)
	{
		if (obj == null) {
			return;
		}

		if (m_BallMesh != null && m_BallMesh.material != null) {
			m_BallMesh.material.mainTexture = obj as Texture;
		}
	}

	void OnClickFunction(GameObject go)
	{
		if (GolfPlayerManager.Instance.IsMultiGameAndOpponent ()) {
			return;
		}
		
		// Apply works only when the selected ball belongs to the local player, which SetBallInfo
		// records.
		if(!m_IsMyItem)
		{
			return;
		}
		
		if(m_btnApply == go)
		{
			OutNow();
		}
	}

	void OnDragImage(GameObject go, Vector2 delta)
    {
		if (GolfPlayerManager.Instance.IsMultiGameAndOpponent ()) {
			return;
		}

		// Only a single-finger press that is actually moving rotates the ball.
		if (!InputHelper.IsPress || Input.touchCount >= 2) {
			return;
		}

		if (Input.GetTouch (0).phase != TouchPhase.Moved) {
			return;
		}

		// Drags whose length is within 0.5 of the previous drag are ignored, which filters out
		// steady small movements.
		if (Mathf.Abs (delta.magnitude - m_PrevDelta) < 0.5f) {
			return;
		}
		m_PrevDelta = delta.magnitude;

		// Each axis is limited to ±5 degrees per event: a delta of (12, -3) gives speeds (5, -3),
		// so m_RotX drops by 5 and m_RotY drops by 3 before clamping.
		float speedx = Mathf.Clamp (delta.x, -m_RotSpeed, m_RotSpeed);
		float speedy = Mathf.Clamp (delta.y, -m_RotSpeed, m_RotSpeed);

		if (speedx == 0.0f && speedy == 0.0f) {
			return;
		}

		m_RotX -= speedx;
		m_RotY += speedy;

        m_RotX = Mathf.Clamp(m_RotX, -m_LeftLimit, m_RightLimit);
        m_RotY = Mathf.Clamp(m_RotY, -m_BackLimit, m_TopLimit);

		// Once any rotation has been applied, m_isSpin stays true until InitBall clears it; OnOut
		// uses it to mark the spin tutorial as done.
		if (m_RotX != 0.0f || m_RotY != 0.0f) {
			m_isSpin = true;
		}

		// The ball is turned about the up axis first and then about the right axis.
		m_GolfBallParent.localRotation = Quaternion.AngleAxis (m_RotX, Vector3.up) * 
			Quaternion.AngleAxis (m_RotY, Vector3.right);
		SetPointPos ();
	}

	void SetPointPos()
	{
		m_ShadowPos = m_PointShadow.position;
		m_PointPos = m_Point.position;
		// The marker takes the shadow's world x and y but keeps its own world z, and m_PointPos is
		// then read back in local space for SpinPoint and network sync.
		m_PointPos.x = m_ShadowPos.x;
		m_PointPos.y = m_ShadowPos.y;
		m_Point.position = m_PointPos;

		m_PointPos = m_Point.localPosition;
		SetGauge ();
	}

    void SetGauge()
    {
        float top = 0.0f;
        float back = 0.0f;
        float left = 0.0f;
        float right = 0.0f;

        float xGauge = m_GolfBallParent.localEulerAngles.x;
        // localEulerAngles lie in 0..360, so angles below 180 count as positive (top or left) and
        // the rest count back from 360; for example x = 330 gives a back fill of 30/90 ≈ 0.33.
        if (xGauge < 180.0f)
        {
            top = xGauge / 90.0f;
        }
        else
        {
            back = Mathf.Abs((360.0f - xGauge) / 90.0f);
        }

        float yGauge = m_GolfBallParent.localEulerAngles.y;
        if (yGauge < 180.0f)
        {
            left = yGauge / 90.0f;
        }
        else
        {
            right = Mathf.Abs((360.0f - yGauge) / 90.0f);
        }

        if (m_TopGauge != null)
        {
            m_TopGauge.fillAmount = top;
        }
        if (m_BackGauge != null)
        {
            m_BackGauge.fillAmount = back;
        }
        if (m_LeftGauge != null)
        {
            m_LeftGauge.fillAmount = left;
        }
        if (m_RightGauge != null)
        {
            m_RightGauge.fillAmount = right;
        }
    }

	void SetScrollCenterObject()
	{
		m_centerOnChild.onCenter = (GameObject go) => {
		
			if(go != null && !GolfPlayerManager.Instance.IsMultiGameAndOpponent()){
			// Converts the "01"-style name set in Initialize to a list index; "03" becomes 2.
			m_CurrentIndex = Convert.ToInt32(go.name) - 1;

			// PrevIndex starts at -1, so the first centering always loads a ball; after that, work
			// runs only when a different item is centered.
			if (m_CurrentIndex != PrevIndex) {
				PrevIndex = m_CurrentIndex;

				LoadBall (m_BallIDList[m_CurrentIndex]);
				// Changing the ball rebuilds the spin limits from its skills and resets any
				// rotation already dialled in.
				initChangeSpin (m_BallIDList[m_CurrentIndex]);
				// The select sound is skipped while the opening sound is still playing.
				if(!AudioManager.Instance.IsPlaying(m_OpenAudio, AudioType.Effect))
				{
				AudioManager.Instance.StopAudioClip (m_SelectAudio, AudioType.Effect);
				AudioManager.Instance.PlayAudioClip (m_SelectAudio, AudioType.Effect);
				}
				GameNetworkManager.Instance.SendBallSpinPath(CAction.EBallSpinState.Click, m_CurrentIndex);

				}
			}
		};
	}

	void initChangeSpin(int ballid)
	{
		GolfPlayer player = GolfPlayerManager.Instance.GetCurrentPlayer();
		if(player == null)
			return;

		ReferenceTable.CRefEquip equip_data = DataManager.Instance.GetGolfClubData (ballid);
		int horizontalBall = 0;
		int verticalBall = 0;
		// An unowned ball uses level 1 when its skills are resolved.
		int _playerLevel = 1;

		EquipItemInfo	_MyEquipInfo = EquipManager.Instance.GetMyEquipItem (ballid);
		if(_MyEquipInfo != null){
			_playerLevel = _MyEquipInfo.EquipInfo.btLevel ;
		}

		if(equip_data != null )
		{
			ReferenceTable.CRefEquipSkill skill_table = null;

			// A skill ID of -1 marks an empty skill slot.
			if(equip_data.Skill01ID != -1)
			{
				skill_table = DataManager.Instance.GetGolfBallSkillData(equip_data.Skill01ID);
				if(skill_table != null)
				{
					// Each matching skill overwrites the value rather than adding to it, so a
					// later slot of the same type replaces an earlier one.
					GetSkillValue (_playerLevel, skill_table, ref horizontalBall, ref verticalBall);
				}
			}

			if(equip_data.Skill02ID != -1)
			{
				skill_table = DataManager.Instance.GetGolfBallSkillData(equip_data.Skill02ID);
				if(skill_table != null)
				{
					GetSkillValue (_playerLevel, skill_table, ref horizontalBall, ref verticalBall);
				}
			}

			if(equip_data.Skill03ID != -1)
			{
				skill_table = DataManager.Instance.GetGolfBallSkillData(equip_data.Skill03ID);
				if(skill_table != null)
				{
					GetSkillValue (_playerLevel, skill_table, ref horizontalBall, ref verticalBall);
				}
			}

		}

		InitBall ();
		// The club's stored top and back spin are combined with the skill values to rebuild the
		// drag limits.
		SetChangeGauge (m_ClubTopSpin, m_ClubDownSpin, horizontalBall, verticalBall);
	}

	void GetSkillValue (int _level, ReferenceTable.CRefEquipSkill _SkillInfo, ref int left, ref int topdown)
	{
		switch ((CommonDefine.eSkillType)_SkillInfo.SkillEffectType) 
		{
		case	CommonDefine.eSkillType.VerticalSpin:
		{
			int backValue = 0;
			// The highest unlocked tier wins: with unlock levels 1, 5 and 10, a level-7 ball uses
			// SkillValue2. Below every unlock level, 0 is still written.
			if(_level >= _SkillInfo.SkillUnlockLevel3)
			{
				backValue = _SkillInfo.SkillValue3;
			}
			else if(_level >= _SkillInfo.SkillUnlockLevel2)
			{
				backValue = _SkillInfo.SkillValue2;
			}
			else if(_level >= _SkillInfo.SkillUnlockLevel1)
			{
				backValue = _SkillInfo.SkillValue1;
			}
			topdown = backValue;

		}break;

		case	CommonDefine.eSkillType.HorizontalSpin:
		{
			int backValue = 0;
			if(_level >= _SkillInfo.SkillUnlockLevel3)
			{
				backValue = _SkillInfo.SkillValue3;
			}
			else if(_level >= _SkillInfo.SkillUnlockLevel2)
			{
				backValue = _SkillInfo.SkillValue2;
			}
			else if(_level >= _SkillInfo.SkillUnlockLevel1)
			{
				backValue = _SkillInfo.SkillValue1;
			}
			left = backValue;

		}break;

		}
	}

	public void GetSeverBallSpinPoint(ref Int16 x, ref Int16 y, ref Int32 ItemID, ref float scrollpos)
	{
		x = Utility.FloatToShort (m_PointPos.x);
		y = Utility.FloatToShort (m_PointPos.y);

		// The item sent is the list index, not the ball ID; the receiver passes it to
		// OnSelectItem.
		ItemID = m_SelectIndex;

		// Without a scroll bar, scrollpos keeps the value the caller passed in.
		if (m_ScrollBar != null) {
			scrollpos = m_ScrollBar.value;
		}
	}

	public void SetServerBallSpinPoint(float x, float y)
	{
		m_PointPos.x = x;
		m_PointPos.y = y;
		m_PointPos.z = m_Point.localPosition.z;
		// The marker is moved directly without rotating the ball, and the gauges are then read
		// from the ball parent's current rotation.
		m_Point.localPosition = m_PointPos;
		SetGauge();
	}

	public void SetNextBallSpinPath(ref Pack_BallSpinAction packet)
	{
		m_NextPosX = Utility.ShortToFloat(packet.i16SpinPosX);
		// The speed is chosen so the marker covers the full distance in one PathUpdateTime; a gap
		// of 30 units needs a speed of 30 divided by PathUpdateTime.
		m_NextXMoveSpeed = Mathf.Abs(m_NextPosX - m_PointPos.x) / CommonDefine.PathUpdateTime;

		m_NextPosY = Utility.ShortToFloat(packet.i16SpinPosY);
		m_NextYMoveSpeed = Mathf.Abs(m_NextPosY - m_PointPos.y) / CommonDefine.PathUpdateTime;

		// The deadline adds 0.2 seconds of slack beyond the travel time before the path is
		// cleared.
		m_NextTime = TimeHelper.time + CommonDefine.PathUpdateTime + 0.2f;

		// A different index from the sender switches this side's selected ball too.
		if (packet.i32BallID != m_SelectIndex) {
			OnSelectItem (packet.i32BallID);
		}

		SetNextScrollBarPath (packet.f32DragPosX);
	}

	public void InitNextBallSpinPath()
	{
		InitNextSpinPath ();
		InitNextScrollBar ();
	}

	void UpdateBallSpinPath()
	{
		if (m_NextTime <= 0f)
			return;

		float updateDeltaTimeValue = TimeHelper.updateDeltaTime;

		// Each axis moves toward its target at its own speed, so both axes arrive together.
		SetServerBallSpinPoint (Mathf.MoveTowards (m_PointPos.x, m_NextPosX, updateDeltaTimeValue * m_NextXMoveSpeed), Mathf.MoveTowards (m_PointPos.y, m_NextPosY, updateDeltaTimeValue * m_NextYMoveSpeed));

		// Past the deadline the path is cleared, and the marker stays wherever it has reached.
		if (TimeHelper.time > m_NextTime)
			InitNextSpinPath ();
	}

	void InitNextSpinPath()
	{
		m_NextPosX = 0.0f;
		m_NextPosY = 0.0f;
		m_NextXMoveSpeed = 0.0f;
		m_NextYMoveSpeed = 0.0f;

		m_NextTime = -1f;
	}

	public void SetNextScrollBarPath(float next_pos)
	{
		if (m_ScrollBar == null) {
			return;
		}

		// Differences of 0.001 or less are ignored, so no scroll path is set up.
		if (Mathf.Abs (m_ScrollBar.value - next_pos) <= 0.001f) {
			return;
		}

		m_NextDragPosX = next_pos;
		m_NextDragMoveSpeed = Mathf.Abs(m_NextDragPosX - m_ScrollBar.value) / CommonDefine.PathUpdateTime;

		m_NextDragTime = TimeHelper.time + CommonDefine.PathUpdateTime + 0.2f;
	}

	void UpdateScrollBarPath()
	{
		if (m_NextDragTime <= 0f || m_ScrollBar == null) {
			return;
		}

		// Moves the scroll bar toward the received position at a speed that covers the gap in one
		// PathUpdateTime.
		m_ScrollBar.value = Mathf.MoveTowards (m_ScrollBar.value, m_NextDragPosX, TimeHelper.updateDeltaTime * m_NextDragMoveSpeed);

		if (TimeHelper.time > m_NextDragTime)
			InitNextScrollBar ();
	}

	public void InitNextScrollBar()
	{
		m_NextDragPosX = 0.0f;
		m_NextDragMoveSpeed = 0.0f;

		m_NextDragTime = -1f;
	}

	public void SetClickOpponent(int id)
	{
		Transform temp = m_centerOnChild.transform;
		// The index must be valid both as a child of the centered table and in the ball ID list.
		if (id < 0 || id >= temp.childCount || id >= m_BallIDList.Count) {
			return;
		}
		m_centerOnChild.CenterOn (temp.GetChild(id));
		LoadBall (m_BallIDList[id]);
		// The select sound is played here only during an opponent's turn.
		if (GolfPlayerManager.Instance.IsMultiGameAndOpponent ()) {
			if(!AudioManager.Instance.IsPlaying(m_OpenAudio, AudioType.Effect))
			{
				AudioManager.Instance.StopAudioClip (m_SelectAudio, AudioType.Effect);
				AudioManager.Instance.PlayAudioClip (m_SelectAudio, AudioType.Effect);
			}
		}
	}
}
