/*
 * Shows how the player's division changed after the week. A marker for up, keep or down is shown
 * by comparing the current division ID with RankManager's PrevDivisionID. The division list is
 * slid into place, and the profile picture, parented under the scroll panel, is moved from the
 * previous division's anchor to the current one before its animation plays. Awake caches the panel
 * origin and row height and fills each division's benefit label from config. Leaving by OK or back
 * clears PrevDivisionID. Also declares UnlockOfferUI, a serializable group of widget references
 * with no behavior.
 */
using UnityEngine;
using System.Collections;

public class PanelRankResultWeekDivision : UIPopupPanel
{
	public UIPanel m_ScrollViewPanel;
	public UIGrid m_Grid;
	public GameObject m_OkBtnObj;
	public GameObject m_DivisionUp;
	public GameObject m_DivisionKeep;
	public GameObject m_DivisionDown;
	public Animation m_ProfileAni;
	public UITexture m_ProfileTexture;
	public GameObject[] m_CurrentDivision;
	public Transform[] m_TrDivision;
	public AnimationClip m_ProfileAniClip;
	public UILabel[] m_DivisionProperty;

	// 리스트 초기 위치 설정
	private Vector3 m_OriginPos;
	private Vector2 m_Originoffset;
	// item 크기
	private float m_itemSize;

	private void Awake()
	{
		if (m_OkBtnObj != null)
		{
			UIEventListener.Get(m_OkBtnObj).onClick = new UIEventListener.VoidDelegate(OnClickFunction);
		}

		if (m_ScrollViewPanel != null)
		{
			m_OriginPos = m_ScrollViewPanel.transform.localPosition;
			m_Originoffset = m_ScrollViewPanel.clipOffset;
		}

		if (m_Grid != null)
		{
			m_itemSize = m_Grid.cellHeight;
		}

		// Label i shows the benefit of division i + 1, such as "15%".
		for (int i = 0; i < m_DivisionProperty.Length; ++i)
		{
			if (m_DivisionProperty[i] != null)
			{
				ReferenceTable.CRefLeagueDivision config = DataManager.Instance.GetRankDivisionConfig(i + 1);

				if (config != null)
				{
					m_DivisionProperty[i].text = string.Format("{0}%", config.LeagueBenefitValue);
				}
			}
		}
	}

	protected override void OnIn(bool isFirstCall)
	{
		if (m_ProfileAni != null && m_ScrollViewPanel != null)
		{
			// Parented under the scroll panel so the picture moves with the list while it slides;
			// StartScroll later re-parents it to a division anchor.
			m_ProfileAni.transform.parent = m_ScrollViewPanel.transform;
		}

		if (m_DivisionUp != null)
		{
			m_DivisionUp.SetActive(false);
		}

		if (m_DivisionKeep != null)
		{
			m_DivisionKeep.SetActive(false);
		}

		if (m_DivisionDown != null)
		{
			m_DivisionDown.SetActive(false);
		}

		byte _curDivision = RankManager.Instance.GetMyDivisionInfo();

		if (_curDivision != 0)
		{
			SetDivision(_curDivision, RankManager.Instance.PrevDivisionID);
		}

		// Hiding the highlights after SetDivision is fine, because its coroutine yields before it
		// turns one back on.
		for (int i = 0; i < m_CurrentDivision.Length; ++i)
		{
			if (m_CurrentDivision[i] != null)
			{
				m_CurrentDivision[i].SetActive(false);
			}
		}

		if (MiniGolfAccountManager.Instance.IsFacebookLogin == true)
		{
			FacebookManager.Instance.GetUserProfileTexture(MiniGolfAccountManager.Instance.FacebookID, GetUserProfileTexture, FacebookManager.FBTextureType.None);
		}
		else
		{
			if (m_ProfileTexture != null)
			{
				m_ProfileTexture.mainTexture = FacebookManager.Instance.DefaultTexture;
			}
		}
	}

	/// <summary>
	/// Assigns the returned texture to the profile widget whatever the success flag says.
	/// </summary>
	private void GetUserProfileTexture(bool success, Texture2D texture)
	{
		if (m_ProfileTexture != null)
		{
			m_ProfileTexture.mainTexture = texture;
		}
	}

	private void SetDivision(int _divisionID, int _prevDivisionID)
	{
		// A positive difference, where the current ID is higher than the previous one, shows the
		// up marker, a negative difference shows the down marker, and zero shows keep.
		int showdivision = _divisionID - _prevDivisionID;

		if (showdivision > 0)
		{
			if (m_DivisionUp != null)
			{
				m_DivisionUp.SetActive(true);
			}
		}
		else if (showdivision < 0)
		{
			if (m_DivisionDown != null)
			{
				m_DivisionDown.SetActive(true);
			}
		}
		else
		{
			if (m_DivisionKeep != null)
			{
				m_DivisionKeep.SetActive(true);
			}
		}

		int _divisionCount = DataManager.Instance.GetRankDivisionCount();
		// The index is clamped to [1, count - 2], then lowered by one; with 7 divisions, ID 1
		// gives 6 → 5 → 4, and ID 7 gives 0 → 1 → 0.
		int index = _divisionCount - _divisionID;

		if (1 > index)
		{
			index = 1;
		}

		if ((_divisionCount - 2) <= index)
		{
			index = _divisionCount - 2;
		}

		// 스크롤러 인덱스를 -1 해줌으로 이펙트 아래 지느는 모습을 보여줌
		index--;
		StartCoroutine(StartScroll(index, _divisionID, _prevDivisionID, _divisionCount));
	}

	/// <summary>
	/// Uses unscaled time, so it runs even when Time.timeScale is 0. It first slides the list at
	/// index * itemSize / 0.1 per second for 0.1 s, then snaps to the exact target to cancel any
	/// per-frame overshoot.
	/// </summary>
	private IEnumerator StartScroll(int index, int _divisionID, int _prevDivisionID, int divisionCount)
	{
		float time = 0.1f;
		Vector3 _pos = m_OriginPos;
		Vector2 offset = m_Originoffset;
		float _movepos = index * m_itemSize / time;

		while (time > 0.0f)
		{
			_pos.y += _movepos * Time.unscaledDeltaTime;
			offset.y -= _movepos * Time.unscaledDeltaTime;

			m_ScrollViewPanel.transform.localPosition = _pos;
			m_ScrollViewPanel.clipOffset = offset;

			time -= Time.unscaledDeltaTime;
			yield return null;
		}

		_pos = m_OriginPos;
		offset = m_Originoffset;

		_pos.y += index * m_itemSize;
		offset.y -= index * m_itemSize;

		m_ScrollViewPanel.transform.localPosition = _pos;
		m_ScrollViewPanel.clipOffset = offset;

		_pos = m_ProfileAni.transform.position;
		// Division anchors are indexed by count - ID, so the highest ID maps to element 0; the
		// picture starts at the previous division's height.
		_pos.y = m_TrDivision[(divisionCount - _prevDivisionID)].position.y;
		m_ProfileAni.transform.position = _pos;

		m_ProfileAni.transform.localPosition = new Vector3(m_ProfileAni.transform.localPosition.x, m_ProfileAni.transform.localPosition.y + 45, m_ProfileAni.transform.localPosition.z);
		// Assigning transform.parent keeps the world position, so the local y is now relative to
		// the new anchor; the loop below glides it to 45 over 0.5 s when the division changed.
		m_ProfileAni.transform.parent = m_TrDivision[(divisionCount - _divisionID)];

		if (_divisionID != _prevDivisionID)
		{
			_pos = m_ProfileAni.transform.localPosition;
			float posy = 45 - m_ProfileAni.transform.localPosition.y;
			time = 0.5f;
			posy = posy / time;

			while (time > 0.0f)
			{
				_pos.y += posy * Time.unscaledDeltaTime;
				m_ProfileAni.transform.localPosition = _pos;

				time -= Time.unscaledDeltaTime;
				yield return null;
			}

			_pos.y = 45;
			m_ProfileAni.transform.localPosition = _pos;
		}

		// The current-division highlight appears only after the picture has reached its anchor.
		m_ProfileAni.Play(m_ProfileAniClip.name);
		m_CurrentDivision[(divisionCount - _divisionID)].SetActive(true);
	}

	public override void OnBackButton()
	{
		// The back button clears the same state as the OK button before closing.
		RankManager.Instance.ClearPrevWeekPrevDivisionID();
		OutNow();
	}

	private void OnClickFunction(GameObject go)
	{
		if (m_OkBtnObj == go)
		{
			RankManager.Instance.ClearPrevWeekPrevDivisionID();
			OutNow();
		}
	}
}

/// <summary>
/// Serializable so Unity shows these widget references as one group in the inspector of any
/// component that holds it.
/// </summary>
[System.Serializable]
public class UnlockOfferUI
{
	public GameObject m_BuyBtn;
	public UILabel m_OfferTime;
	public UILabel m_OfferInfo;
	public UILabel m_StageValue;
	public UILabel m_CoinCount;
	public UILabel m_CashCount;
	public UILabel m_ChestName;
	public UILabel m_StageNum;
	public UILabel m_BonuValue;
	public UITexture m_Image;
	public UILabel m_Price;
}
