/*
 * Shows last week's league standings in a popup and scrolls the list so the local player's row
 * sits near the middle of the view. Awake caches the grid's row height and the clipped panel's
 * starting position and offset, and SetLeagueScroll needs both. SetLeagueScroll sorts the players,
 * reuses or instantiates row items, and names the rows and the promotion/demotion markers. It then
 * works out a row index and hands it to the StartScroll coroutine, which moves the panel that many
 * rows from the cached origin. The OK button clears the previous-week rank in RankManager and
 * closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelRankResultWeek : UIPopupPanel
{
	public UISprite m_RankIcon;
	public UILabel m_RankName;
	public GameObject m_OkBtnObj;
	public Transform m_LeagueBaseItem;
	public UIGrid m_LeagueParentGrid;
	public UIPanel m_LeaguePanel;
	public GameObject m_RankUpObject;
	public GameObject m_RankDownObject;
	public UIScrollView m_RankScrollView;

	// rank 리스트들을 가진다
	List<UIRankProperty> m_ListLeagueInfo = new List<UIRankProperty>();
	List<CPrevMyLeagueRankHistory> m_LeagueRankPlayerInfo = new List<CPrevMyLeagueRankHistory>();

	// 리스트 초기 위치 설정
	private Vector3 m_OriginPos;
	private Vector2 m_Originoffset;
	// item 크기
	private int m_itemSize = 0;

	private void Awake()
	{
		if (m_OkBtnObj != null)
		{
			UIEventListener.Get(m_OkBtnObj).onClick = new UIEventListener.VoidDelegate(OnClickFunction);
		}

		if (m_LeagueParentGrid != null)
		{
			m_itemSize = (int)m_LeagueParentGrid.cellHeight;
		}

		if (m_LeaguePanel != null)
		{
			// Captured once so StartScroll always offsets from this origin instead of adding to an
			// earlier scroll.
			m_OriginPos = m_LeaguePanel.transform.localPosition;
			m_Originoffset = m_LeaguePanel.clipOffset;
		}
	}

	protected override void OnIn(bool isFirstCall)
	{
		base.OnIn(isFirstCall);
	}

	/// <summary>
	/// Sets the division icon and name first, then returns early, leaving earlier rows as they are,
	/// on a null or empty list, a PrevDivisionID of 0, or a missing division config.
	/// </summary>
	public void SetLeagueScroll(List<CPrevMyLeagueRankHistory> listRankPlayerInfo, int divisionid)
	{
		RankManager.Instance.SetRankIconAndName(m_RankIcon, m_RankName, divisionid);

		if (listRankPlayerInfo == null)
		{
			return;
		}

		if (listRankPlayerInfo.Count == 0)
		{
			return;
		}

		// Keeps a reference to the caller's list, so the Sort below also reorders
		// listRankPlayerInfo, which the local-player search further down relies on.
		m_LeagueRankPlayerInfo = listRankPlayerInfo;
		byte prevdivision = RankManager.Instance.PrevDivisionID;

		if (prevdivision == 0)
		{
			return;
		}

		ReferenceTable.CRefLeagueDivision config = DataManager.Instance.GetRankDivisionConfig(prevdivision);

		if (config == null)
		{
			return;
		}

		// 리스트 정렬
		m_LeagueRankPlayerInfo.Sort(delegate (CPrevMyLeagueRankHistory p1, CPrevMyLeagueRankHistory p2) {
			if (p1.i32Rank < p2.i32Rank) { return -1; } else { return 1; }
		});

		if (m_RankUpObject != null)
		{
			m_RankUpObject.SetActive(false);
		}

		if (m_RankDownObject != null)
		{
			m_RankDownObject.SetActive(false);
		}


		// A promotion range of 3 names the marker "0031", which falls between rows "003" and "004"
		// when names are compared as strings.
		if (config.LeaguePromotionRange > 0)
		{
			if (m_RankUpObject != null)
			{
				m_RankUpObject.SetActive(true);
			}

			m_RankUpObject.name = string.Format("{0:000}1", config.LeaguePromotionRange);
		}

		// The demotion marker is shown only when its range is within the player count; a range of
		// 8 gives "0071", placing it just above the rank 8 row.
		if (config.LeagueDemotionRange > 0 && config.LeagueDemotionRange <= m_LeagueRankPlayerInfo.Count)
		{
			if (m_RankDownObject != null)
			{
				m_RankDownObject.SetActive(true);
			}

			m_RankDownObject.name = string.Format("{0:000}1", config.LeagueDemotionRange - 1);
		}

		// A negative value means more players than pooled rows; for example, 5 rows and 8 players
		// instantiates 3 new rows under the grid.
		int itemcount = m_ListLeagueInfo.Count - m_LeagueRankPlayerInfo.Count;

		if (itemcount < 0)
		{
			for (int i = 0; i < (itemcount * -1); ++i)
			{
				Transform tm = Instantiate(m_LeagueBaseItem, m_LeagueParentGrid.transform) as Transform;

				if (tm != null)
				{
					UIRankProperty prop = tm.GetComponent<UIRankProperty>();

					if (prop != null)
					{
						m_ListLeagueInfo.Add(prop);
					}
				}
			}
		}
		else
		{
			for (int i = m_LeagueRankPlayerInfo.Count; i < m_ListLeagueInfo.Count; ++i)
			{
				if (m_ListLeagueInfo[i].gameObject.activeSelf)
				{
					m_ListLeagueInfo[i].gameObject.SetActive(false);
				}
			}
		}

		for (int i = 0; i < m_ListLeagueInfo.Count; ++i)
		{
			if (m_ListLeagueInfo[i] != null)
			{
				if (m_LeagueRankPlayerInfo.Count > i)
				{
					if (!m_ListLeagueInfo[i].gameObject.activeSelf)
					{
						m_ListLeagueInfo[i].gameObject.SetActive(true);
					}

					m_ListLeagueInfo[i].InitPlayerRank(m_LeagueRankPlayerInfo[i]);
					m_ListLeagueInfo[i].gameObject.name = string.Format("{0:000}", m_LeagueRankPlayerInfo[i].i32Rank);
				}
				else
				{
					// Unused rows get names such as "1006", which sort after every zero-padded
					// rank name below 1000.
					m_ListLeagueInfo[i].gameObject.name = string.Format("1{0:000}", (i + 1));
				}
			}
		}

		m_LeagueParentGrid.enabled = true;

		//스크롤 포시션을 보내기

		int index = 0;
		// A 500-pixel view with 100-pixel rows gives 5 visible rows and a midRow of ceil(2.5) = 3.
		float visibleRow = m_LeaguePanel.GetViewSize().y / m_itemSize;
		int midRow = (int)System.Math.Ceiling(visibleRow * 0.5f);
		visibleRow = (float)System.Math.Round(visibleRow);

		// 나의 위치 확인
		for (int i = 0; i < listRankPlayerInfo.Count; ++i)
		{
			// index becomes the 1-based position in the sorted list and stays 0 when the local
			// player is absent.
			if (MiniGolfAccountManager.Instance.IsMyPidCheck(listRankPlayerInfo[i].i64PID))
			{
				index = i + 1;
				break;
			}
		}

		// 승급과 강등 범위를 넘지 않는지 확인
		int AddIndex = 0;
		int dummy = 0;

		// Each shown marker above the player's row adds one row to AddIndex; each shown marker
		// that is not above it lowers dummy, which is used only in the bottom-end case.
		if (m_RankUpObject.activeSelf)
		{
			if (config.LeaguePromotionRange < index)
			{
				AddIndex++;
			}
			else
			{
				dummy--;
			}
		}

		if (m_RankDownObject.activeSelf)
		{
			if (config.LeagueDemotionRange - 1 < index)
			{
				AddIndex++;
			}
			else
			{
				dummy--;
			}
		}

		// With 20 players, 5 visible rows, midRow 3, the player at position 10 and the promotion
		// marker above them, the result is 10 - 3 + 1 = 8; at position 19 (above 20 - 3) it
		// becomes 20 - 5 + dummy + AddIndex.
		if (index < midRow)
		{
			index = 0;
		}
		else if (m_LeagueRankPlayerInfo.Count - midRow < index)
		{
			index = m_LeagueRankPlayerInfo.Count - (int)visibleRow + dummy + AddIndex;
		}
		else
		{
			index = (index - midRow) + AddIndex;
		}
		// 범위를 벗어나면 스크롤 끄기
		if ((int)System.Math.Truncate(visibleRow) > (m_LeagueRankPlayerInfo.Count + AddIndex))
		{
			m_RankScrollView.enabled = false;
			index = 0;
		}
		else
		{
			m_RankScrollView.enabled = true;
		}

		StartCoroutine(StartScroll(index));
	}

	/// <summary>
	/// Resets the scroll view, waits 0.1 s of scaled time, then raises the panel by index rows and
	/// lowers its clip offset by the same amount, so the clip window moves over the content without
	/// the content shifting on screen.
	/// </summary>
	private IEnumerator StartScroll(int index)
	{
		m_RankScrollView.ResetPosition();
		yield return new WaitForSeconds(0.1f);

		Vector3 _pos = m_OriginPos;
		Vector2 offset = m_Originoffset;
		_pos = m_OriginPos;
		offset = m_Originoffset;

		_pos.y += index * m_itemSize;
		offset.y -= index * m_itemSize;

		m_LeaguePanel.transform.localPosition = _pos;
		m_LeaguePanel.clipOffset = offset;
	}

	private void OnClickFunction(GameObject go)
	{
		if (m_OkBtnObj == go)
		{
			RankManager.Instance.ClearPrevWeekRank();
			OutNow();
		}
	}
}
