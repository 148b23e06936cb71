/*
 * Tracks item-box effects that are active on golf balls during a round, with at most one timed
 * entry per target ball ID, and keeps them in step with data from the network. PlayItemBoxEffect
 * chooses the ball to hit: Lightning and UFO go to the rival ball from GolfBallController.
 * PlayItemBoxEffectApply starts the visual through GolfBallController. For most types it also
 * records a timed entry, and for some types it asks RoundManager for a pull or push effect.
 * NextPlayRound drops entries whose end turn has been reached. GetItemBoxEffect writes consumed
 * boxes and active effects into a CCollisionItemBox list, and SetItemBoxEffect applies such a list
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniGolfKing.Client;

/// <summary>
/// One tracked effect: m_TargetID is the ball PID it belongs to, and m_EndTurn is the turn at which
/// NextPlayRound removes it. Every assignment shown sets m_EffectObj to null.
/// </summary>
public class PlayEffect
{
	public long m_TargetID;
	public CommonDefine.ItemBoxTypes m_ItemBoxType;
	public GolfBall m_GolfBall;
	public GameObject m_EffectObj;
	public int m_EndTurn;
}

public class ItemBoxManager : MonoBehaviourObject {

    //-----------------------------------------------------------------------------------------
    // property
    private static ItemBoxManager s_instance = null;

    /// <summary>
    /// Resolves the singleton lazily: the cached instance, else a component found in the scene,
    /// else a new GameObject named ItemBoxManager with one added. Awake also assigns s_instance, so
    /// the most recent Awake replaces it.
    /// </summary>
    public static ItemBoxManager Instance
    {
        get
        {
            if (null == s_instance)
            {
                s_instance = GameObject.FindObjectOfType(typeof(ItemBoxManager)) as ItemBoxManager;
                if (s_instance == null)
                {
                    GameObject container = new GameObject("ItemBoxManager");
                    s_instance = container.AddComponent<ItemBoxManager>();
                }
            }
            return s_instance;
        }
    }

    /// <summary>
    /// AddPlayEffect overwrites an entry with the same PID instead of adding one, so entries added
    /// through it stay unique per ball.
    /// </summary>
    private List<PlayEffect> m_listPlayEffect = new List<PlayEffect>();



    private void Awake()
    {
        s_instance = this;
    }

    //-----------------------------------------------------------------------------------------
    // control methods
	public void InitPlayEffect()
	{
		m_listPlayEffect.Clear();
	}
	// 라운드 넘어 갈때마다 
	public void NextPlayRound(int curr_turn)
	{
		// Walks backward so that RemoveAt(i) does not shift entries not yet visited. Example: with
		// curr_turn 7, an entry with m_EndTurn 7 is removed because the test is >=.
		for(int i = m_listPlayEffect.Count-1; i >= 0; i--)
		{
			if(m_listPlayEffect[i] == null)
			    continue;

			if(curr_turn >= m_listPlayEffect[i].m_EndTurn)
			{
				RemoveItemBoxEffect(m_listPlayEffect[i]);
				m_listPlayEffect.RemoveAt(i);
			}
		}
	}
    // 공에 아이템박스 효과 플레이, 플레이어가 쓸때만 플레이 됨
    public void PlayItemBoxEffect(int curr_turn, ItemBoxInfo itemBox, GolfBall target)
    {
		if(itemBox == null || target == null)
			return;

		switch(itemBox.ItemBoxType)
		{
			// 랜덤 적
			case CommonDefine.ItemBoxTypes.Lightning:
			case CommonDefine.ItemBoxTypes.UFO:
				{
					// Lightning and UFO affect the rival of the ball that took the box, not the
					// ball itself. With no rival, nothing is applied.
					GolfBall rivalBall = GolfBallController.Instance.GetRivalBall(target.PID);
					if(rivalBall == null)
						return;
					
					PlayItemBoxEffectApply(curr_turn, itemBox, rivalBall);
					
				}
				break;
			default:
				PlayItemBoxEffectApply(curr_turn, itemBox, target);
				break;
		}
    }
	/// <summary>
	/// Linear scan that matches both PID and type. Because AddPlayEffect overwrites the type, an
	/// earlier type on the same ball is no longer reported.
	/// </summary>
	public bool IsHaveItem(long TargetID, CommonDefine.ItemBoxTypes ItemType)
	{
		for(int i = 0; i < m_listPlayEffect.Count; i++)
		{
			if(m_listPlayEffect[i].m_TargetID == TargetID && m_listPlayEffect[i].m_ItemBoxType == ItemType)
				return true;
		}
		return false;
	}
	private void PlayItemBoxEffectApply(int curr_turn, ItemBoxInfo itemBox, GolfBall target)
	{
		if(itemBox == null || target == null)
			return;
		
		// The first four groups record a timed entry before the visual starts. UFO, Nuclear and
		// AirDynamite only start the visual, so NextPlayRound and GetItemBoxEffect never see them.
		// Enum values not listed here do nothing.
		switch(itemBox.ItemBoxType)
		{
		case CommonDefine.ItemBoxTypes.PullJewel:
			AddPlayEffect(curr_turn, itemBox, target);
			GolfBallController.Instance.PlayItemBoxEffect(target, itemBox, false);
			
			// PullJewel also passes EffectValue to RoundManager, as BlackHole and Hurricane do
			// below for pull and push.
			RoundManager.Instance.AddPullJewel(target, itemBox.EffectValue);
			
			break;
		case CommonDefine.ItemBoxTypes.SizeUp:
		case CommonDefine.ItemBoxTypes.Lightning:
		case CommonDefine.ItemBoxTypes.WindMagic:
		case CommonDefine.ItemBoxTypes.SizeDown:
		case CommonDefine.ItemBoxTypes.ForceField:
			AddPlayEffect(curr_turn, itemBox, target);
			GolfBallController.Instance.PlayItemBoxEffect(target, itemBox, false);
			break;
		case CommonDefine.ItemBoxTypes.BlackHole:
			AddPlayEffect(curr_turn, itemBox, target);
			GolfBallController.Instance.PlayItemBoxEffect(target, itemBox, false);

			RoundManager.Instance.AddPullObjectFromItemBox(target, itemBox.EffectValue);
			break;
		case CommonDefine.ItemBoxTypes.Hurricane:
			AddPlayEffect(curr_turn, itemBox, target);
			GolfBallController.Instance.PlayItemBoxEffect(target, itemBox, false);

			RoundManager.Instance.AddPushObjectFromItemBox(target, itemBox.EffectValue);
			break;
		case CommonDefine.ItemBoxTypes.UFO:
			GolfBallController.Instance.PlayItemBoxEffect(target, itemBox, false);
			break;
		case CommonDefine.ItemBoxTypes.Nuclear:
		case CommonDefine.ItemBoxTypes.AirDynamite:
			GolfBallController.Instance.PlayItemBoxEffect(target, itemBox, false);
			break;
		}
	}
    private void AddPlayEffect(int curr_turn, ItemBoxInfo itemBox, GolfBall target)
    {
        // 공으로 겟
        for (int i = 0; i < m_listPlayEffect.Count; i++)
        {
			if(m_listPlayEffect[i].m_TargetID == target.PID)
            {
				// The old record goes to OverlapItemBoxEffect before its fields are overwritten,
				// so GolfBallController still sees the previous type.
				OverlapItemBoxEffect(m_listPlayEffect[i], itemBox.ItemBoxType);
				m_listPlayEffect[i].m_ItemBoxType = itemBox.ItemBoxType;
				m_listPlayEffect[i].m_GolfBall = target;
				m_listPlayEffect[i].m_EffectObj = null;
				// End turn is curr_turn plus twice EffectTurn. Example: curr_turn 4 and EffectTurn
				// 3 give 10, and NextPlayRound(10) then removes the entry.
				m_listPlayEffect[i].m_EndTurn = curr_turn + itemBox.EffectTurn * 2;
				return;
            }
        }
        // 새로 만들어서 추가
        PlayEffect effect = new PlayEffect();
		effect.m_TargetID = target.PID;
        effect.m_ItemBoxType = itemBox.ItemBoxType;
        effect.m_GolfBall = target;
        effect.m_EffectObj = null;
		effect.m_EndTurn = curr_turn + itemBox.EffectTurn * 2;
        // 아이템 이펙트 추가
        m_listPlayEffect.Add(effect);
    }

	// 이펙트 제거
	private void RemoveItemBoxEffect(PlayEffect effect)
	{
		GolfBallController.Instance.RemovePlayEffect(effect);
	}
	// 재등장
	private void OverlapItemBoxEffect(PlayEffect prev_effect, CommonDefine.ItemBoxTypes curr_effectType)
	{
		GolfBallController.Instance.OverlapPlayEffect(prev_effect, curr_effectType);
	}
	/// <summary>
	/// Does the same overlap-then-overwrite as AddPlayEffect, but takes the type, ball and end turn
	/// directly from the cell instead of computing them.
	/// </summary>
	private void AddChangeEffect(CCollisionItemBox itembox, PlayEffect effect)
	{
		OverlapItemBoxEffect(effect,(CommonDefine.ItemBoxTypes)itembox.eItemBoxType);
		effect.m_ItemBoxType =(CommonDefine.ItemBoxTypes)itembox.eItemBoxType;
		effect.m_GolfBall = GolfBallController.Instance.GetGolfBall(itembox.i64PID);
		effect.m_EffectObj = null;
		effect.m_EndTurn = itembox.i32EndEffectTurn;
	}
	// 이펙트 체인지
	public void SetItemBoxEffect(ref List<CCollisionItemBox> listObtainItemBox)
	{
		// 싱크..
		if(listObtainItemBox.Count <= 0)
		{
			// An empty incoming list removes every effect visual and then clears the list.
			for(int i = 0; i < m_listPlayEffect.Count; i++)
			{
				RemoveItemBoxEffect(m_listPlayEffect[i]);
			}
			InitPlayEffect();
		}
		else
		{
			// server_count is read before any removal, so the backward loop below starts at the
			// last original entry.
			int server_count = m_listPlayEffect.Count;
			int client_count = listObtainItemBox.Count;
			bool bExist = false;
			
			
			// 아이템 박스 없어진 것
			List<ItemBox> listItemBox = RoundManager.Instance.ListServerItemBoxs;
			// Pass one: cells with PID 0 or lower name consumed boxes by ItemBoxID, and each
			// active box whose (short)m_ID matches is hidden.
			for(int i = 0; i < listItemBox.Count; i++)
			{
				if(listItemBox[i] == null || listItemBox[i]._activeSelf == false)
					continue;
				
				// 상태..
				for(int j = 0; j < client_count; j++)
				{
					if(listObtainItemBox[j].i64PID > 0)
						continue;
					
					if((short)listItemBox[i].m_ID == listObtainItemBox[j].ItemBoxID)
					{
						listItemBox[i].SetActive(false);
						break;
					}
				}
			}
			
			// 종료 해야 될 대상 제거
			for(int i = server_count-1; i >= 0; i--)
			{
				bExist = false;
				
				for(int j = 0; j < listObtainItemBox.Count; j++)
				{
					if(listObtainItemBox[j].i64PID == 0)
						continue;
					
					if(listObtainItemBox[j].i64PID == m_listPlayEffect[i].m_TargetID)
					{
						bExist = true;
						AddChangeEffect(listObtainItemBox[j], m_listPlayEffect[i]);
						listObtainItemBox.RemoveAt(j);
						break;
					}
				}
				
				if(bExist == false)
				{
					RemoveItemBoxEffect(m_listPlayEffect[i]);
					m_listPlayEffect.RemoveAt(i);
				}
			}
			
			// 새로 추가
			for(int j = 0; j < listObtainItemBox.Count; j++)
			{
				if(listObtainItemBox[j].i64PID == 0)
					continue;
				
				ItemBoxInfo item_info = new ItemBoxInfo();
				item_info.SetItemBoxShuffle((CommonDefine.ItemBoxTypes)listObtainItemBox[j].eItemBoxType);
				PlayItemBoxEffectApply(GolfPlayerManager.Instance.CurrTurn, item_info, GolfBallController.Instance.GetGolfBall(listObtainItemBox[j].i64PID));
			}
		}
	}
	// 현재 켜져 있는 아이템박스 리스트에 전송
	public void GetItemBoxEffect(ref List<CCollisionItemBox> listObtainItemBox)
	{
		// 다 먹은거 전송
		List<ItemBox> listItemBox = RoundManager.Instance.ListServerItemBoxs;
		// Appends to the caller's list without clearing it. First it adds one PID-0 cell per
		// inactive box, then one ItemBoxID-0 cell per tracked effect. SetItemBoxEffect tells these
		// two shapes apart by PID.
		for(int i = 0; i < listItemBox.Count; i++)
		{
			if(listItemBox[i] == null || listItemBox[i]._activeSelf == true)
				continue;
			
			CCollisionItemBox cell = new CCollisionItemBox();
			cell.i64PID = 0;
			cell.ItemBoxID = (short)listItemBox[i].m_ID;
			cell.eItemBoxType = EItemBoxType.None;
			cell.i32EndEffectTurn = 0;
			listObtainItemBox.Add(cell);
		}

		for(int i = 0; i < m_listPlayEffect.Count; i++)
		{
			if(m_listPlayEffect[i] == null)
				continue;
			
			CCollisionItemBox cell = new CCollisionItemBox();
			cell.i64PID = m_listPlayEffect[i].m_TargetID;
			cell.ItemBoxID = 0;
			cell.eItemBoxType = (EItemBoxType)m_listPlayEffect[i].m_ItemBoxType;
			cell.i32EndEffectTurn = m_listPlayEffect[i].m_EndTurn;
			listObtainItemBox.Add(cell);
		}
	}
}
