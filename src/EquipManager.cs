/*
 * EquipManager keeps the local player's and the opponent's golf equipment in memory and loads
 * equipment icon textures. Server records (CEquipItemInfo) are wrapped in EquipItemInfo objects
 * together with the reference table row, the stat row for the current level and the experience row
 * for the next level, all fetched from DataManager. Own items are indexed by club type and then by
 * reference ID, and a second map points at the equipped one for each type. Opponent items are
 * indexed by reference ID alone and by equipped type. Icon requests wait in a list per asset name
 * until the load callback assigns the texture. Two small data classes at the end hold friend
 * records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class EquipManager 
{
	/// <summary>
	/// 장비 관리 Clase
	/// </summary>

	static EquipManager s_instance;

	/// <summary>
	/// The outer key is the club type cast from the table row's EquipType, and the inner key is
	/// i32RefEquipID, so each reference ID appears once per type.
	/// </summary>
	Dictionary<CommonDefine.ClubTypes, Dictionary<int, EquipItemInfo> > m_MyTotalEquipItems = new Dictionary<CommonDefine.ClubTypes, Dictionary<int, EquipItemInfo>>();						//	클럽 타입별 장비 목록들
	/// <summary>
	/// Values are the same EquipItemInfo objects stored in m_MyTotalEquipItems, as AddMyEquipItem
	/// and SetClubChangeMyItem store references taken from it. A change made through either map is
	/// visible in the other.
	/// </summary>
	Dictionary<CommonDefine.ClubTypes, EquipItemInfo > m_MyEquipItem = new Dictionary<CommonDefine.ClubTypes, EquipItemInfo>();												//	장착한 장비들
	/// <summary>
	/// SetOpponentEquipInfo only fills types that are still empty, while OnChangeOpponentEquipInfo
	/// and OnChangeOpponentEquipItem overwrite the entry for a type.
	/// </summary>
	Dictionary<CommonDefine.ClubTypes, EquipItemInfo > m_OpponentClubEquipItem = new Dictionary<CommonDefine.ClubTypes, EquipItemInfo>();										//	상대 복장
	Dictionary<int, EquipItemInfo> m_OpponentTotalEquipItem = new Dictionary<int, EquipItemInfo>();
	/// <summary>
	/// Holds the UITexture targets waiting for each asset name. OnCompleteTexture fills them and
	/// removes the entry.
	/// </summary>
	Dictionary<string, List<UITexture>> m_dicCallBackTexture = new Dictionary<string, List<UITexture>>(); 

	/// <summary>
	/// Created on the first read and reused after that. Nothing here ever resets it.
	/// </summary>
	public static EquipManager Instance
	{
		get
		{
			if( s_instance == null )
			{
				s_instance = new EquipManager();
			}
			return s_instance;		
		}
	}

	/// <summary>
	/// Determines 마스터 레벨 확인
	/// </summary>
	/// <returns><c>true</c> 최대 레벨 도달, <c>false</c> 아님</returns>
	public static bool IsMaxLevel(EquipItemInfo info)
	{
		// Returns true once the level reaches or passes the table maximum. For example, level 10
		// with MaxLevel 10 gives true.
		return  info.EquipInfo.btLevel >= info.EquipTableInfo.MaxLevel;
	}

	/// <summary>
	/// 데이터 클린
	/// </summary>
	public void DataClear()
	{
		// Clears only the player's own maps. The opponent maps and pending texture targets are
		// kept.
		m_MyEquipItem.Clear();
		m_MyTotalEquipItems.Clear();
	}

	public void InitEquipData()
	{
		DataClear();
		// Pending texture targets are dropped as well. A load that completes later finds no entry
		// for its name, and OnCompleteTexture ignores it.
		m_dicCallBackTexture.Clear();
	}

	public void AddOpponentItem(List<CEquipItemInfo> _equiplist)
	{
	}
	
	public EquipItemInfo SetOpponentEquipItem(CEquipItemInfo info, int _id = -1, byte _lv = 0)
	{
		EquipItemInfo item = new EquipItemInfo();
		if (info == null) {
			item.EquipInfo = new CEquipItemInfo();
			item.EquipInfo.bIsAttached = false;
			
			ReferenceTable.CRefEquip equipTableInfo = DataManager.Instance.GetGolfClubData(_id);
			item.EquipInfo.i32RefEquipID = equipTableInfo.ID;
			item.EquipTableInfo = equipTableInfo;
			item.EquipInfo.btLevel = _lv;
			item.EquipStatInfo = DataManager.Instance.GetGolfClubStatData(item.EquipTableInfo.StatLevelGroupID, item.EquipInfo.btLevel);
			// The experience row is looked up for the next level, so level 3 reads the row for
			// level 4. The byte cast wraps level 255 to 0.
			item.EquipExpInfo = DataManager.Instance.GetGolfClubExpData(item.EquipTableInfo.LevelUpGroupID, (byte)(item.EquipInfo.btLevel + 1) );
			item.EquipInfo.i32CardAmount = 0;
		}
		else {
			item.EquipInfo = info;
			_id = item.EquipInfo.i32RefEquipID;
			
			ReferenceTable.CRefEquip equipTableInfo = DataManager.Instance.GetGolfClubData(info.i32RefEquipID);
			item.EquipTableInfo = equipTableInfo;
			item.EquipStatInfo = DataManager.Instance.GetGolfClubStatData(item.EquipTableInfo.StatLevelGroupID, item.EquipInfo.btLevel);
			item.EquipExpInfo = DataManager.Instance.GetGolfClubExpData(item.EquipTableInfo.LevelUpGroupID, (byte)(item.EquipInfo.btLevel + 1) );
		}
		
		// Stores under _id and overwrites any older entry, so the map holds the latest wrapper for
		// each ID.
		if (!m_OpponentTotalEquipItem.ContainsKey(_id)) {
			m_OpponentTotalEquipItem.Add(_id, item);
		}
		else {
			m_OpponentTotalEquipItem[_id] = item;
		}
		
		return item;
	}
	
	public void SetOpponentEquipInfo(List<CEquipItemInfo> _equiplist)
	{
		// Null entries are skipped. Every record goes into the ID map, but only the first item
		// seen for a type becomes that type's equipped item. Types already present are kept until
		// ClearOpponentEquipInfo runs.
		CommonDefine.ClubTypes type = CommonDefine.ClubTypes.None;
		CEquipItemInfo info = null;
		EquipItemInfo item = null;
		
		for (int i=0; i<_equiplist.Count; ++i) {
			info = _equiplist[i];
			if (info != null) {
				item = SetOpponentEquipItem(info, -1, 0);
				type = (CommonDefine.ClubTypes)item.EquipTableInfo.EquipType;
				
				if (!m_OpponentClubEquipItem.ContainsKey(type)) {
					m_OpponentClubEquipItem.Add(type, item);
				}
			}
		}
	}
	
	public void OnChangeOpponentEquipInfo(CEquipItemInfo info)
	{
		// Unlike SetOpponentEquipInfo, this replaces the equipped entry for the item's type.
		if (info != null) {
			var equipInfo = SetOpponentEquipItem(info, -1, 0);
			CommonDefine.ClubTypes type = (CommonDefine.ClubTypes)equipInfo.EquipTableInfo.EquipType;
			
			if (!m_OpponentClubEquipItem.ContainsKey(type)) {
				m_OpponentClubEquipItem.Add(type, equipInfo);
			}
			else {
				m_OpponentClubEquipItem[type] = equipInfo;
			}
		}
	}
	
	public EquipItemInfo GetOpponentEquipItem(int equipID)
	{	
		// Returns null when the ID has not been stored through SetOpponentEquipItem or
		// OnChangeOpponentEquipItem.
		EquipItemInfo item = null;
		
		if (m_OpponentTotalEquipItem.ContainsKey (equipID) &&
		    m_OpponentTotalEquipItem.ContainsKey (equipID)) {
			item = m_OpponentTotalEquipItem [equipID];
		}
		
		return item;
	}
	
	public EquipItemInfo GetOpponentEquipInfo(CommonDefine.ClubTypes _type)
	{
		if (m_OpponentClubEquipItem.ContainsKey(_type)) {
			return m_OpponentClubEquipItem[_type];
		}
		
		return null;
	}
	
	public int GetOpponentEquipBallID()
	{
		// Falls back to 1 when the opponent has no ball entry, which matches GetEquipBallID.
		EquipItemInfo info = GetOpponentEquipInfo(CommonDefine.ClubTypes.Ball);
		
		if (info == null) {
			return 1;
		}
		
		return info.EquipInfo.i32RefEquipID;
	}
	
	public void ClearOpponentEquipInfo()
	{
		m_OpponentClubEquipItem.Clear();
		m_OpponentTotalEquipItem.Clear();
	}
		
	/// <summary>
	/// 업그레이드 가능 확인.
	/// </summary>
	/// <returns> 가능한 갯수 장비리턴 </returns>
	public int GetUpgradeCheck()
	{
		// Counts items of every type whose card amount reaches the next level's NeedCardAmount.
		// For example, 30 cards with a need of 20 counts, and 19 does not. Items with no
		// next-level experience row are skipped.
		int iNumCount = 0;
		foreach( var itemType in m_MyTotalEquipItems )
		{
			Dictionary<int, EquipItemInfo> dictionaryEquip = itemType.Value;
			foreach( EquipItemInfo item in dictionaryEquip.Values )
			{
				// 가지고 있는 카드가 필요 보유량보다 많다면, 아직 승급 가능하며
				// 마스터 달성 가능 >> 승급 가능(o)
				if (item.EquipExpInfo != null && item.EquipInfo.i32CardAmount >= item.EquipExpInfo.NeedCardAmount) 
				{
					++iNumCount;
				}
			}
		}
		return  iNumCount;
	}
	
	/// <summary>
	/// 장비 초기화
	/// </summary>
	/// <param name="listEquipItemInfo">List equip item info.</param>
	public void InitEquipItem(List<CEquipItemInfo> listEquipItemInfo)
	{
		// Adds on top of existing data without clearing it. Call DataClear or InitEquipData first
		// to drop stale items.
		for (int i = 0; i < listEquipItemInfo.Count; ++i) 
		{
			AddMyEquipItem(listEquipItemInfo[i]);
		}
	}
	
	/// <summary>
	/// 장비 추가.
	/// </summary>
	/// <param name="_info">Info.</param>
	public void AddMyEquipItem(CEquipItemInfo _info)
	{
		// The table row is used without a check, so the reference ID must exist in DataManager's
		// club data.
		ReferenceTable.CRefEquip tableinfo = DataManager.Instance.GetGolfClubData(_info.i32RefEquipID);
		CommonDefine.ClubTypes clubType = (CommonDefine.ClubTypes)tableinfo.EquipType;
		
		// There are three cases. A new ID gets a new wrapper. A changed level rebuilds the wrapper
		// so the stat and experience rows match: stored level 2 with incoming level 3 gives stats
		// for 3 and experience for 4. At the same level, only the record is swapped and the table
		// rows are kept.
		if (m_MyTotalEquipItems.ContainsKey(clubType) == true) 
		{
			if (m_MyTotalEquipItems[clubType].ContainsKey(_info.i32RefEquipID) == false)
			{
				m_MyTotalEquipItems[clubType].Add(_info.i32RefEquipID, CreateEquipItemAdd(_info, tableinfo));
			}
			else if (m_MyTotalEquipItems[clubType][_info.i32RefEquipID].EquipInfo.btLevel != _info.btLevel)
			{
				m_MyTotalEquipItems[clubType][_info.i32RefEquipID] = CreateEquipItemAdd(_info, tableinfo);
			}
			else
			{
				m_MyTotalEquipItems[clubType][_info.i32RefEquipID].EquipInfo = _info;
			}
		}
		else 
		{
			Dictionary <int, EquipItemInfo> dictionaryEquipItem = new Dictionary<int, EquipItemInfo>();
			dictionaryEquipItem.Add(_info.i32RefEquipID, CreateEquipItemAdd(_info, tableinfo));
			m_MyTotalEquipItems.Add(clubType, dictionaryEquipItem);
		}
		
		// 내가 장착한 장비를 추가,
		if (_info.bIsAttached == true) 
		{
			// Only attached records update the equipped map, so an unattached record never removes
			// the current equipped entry for its type.
			if (m_MyEquipItem.ContainsKey(clubType) == false) 
			{
				m_MyEquipItem.Add(clubType, m_MyTotalEquipItems[clubType][_info.i32RefEquipID]);
			}
			else 
			{
				m_MyEquipItem[clubType] = m_MyTotalEquipItems[clubType][_info.i32RefEquipID];
			}
		}
	}
	
	/// <summary>
	///  나의장비 해제.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="equipID">장비클럽타입.</param>
	public void MyEqiupItemDisarm( CommonDefine.ClubTypes type, int equipID)
	{
		// Only clears the flag on the stored record. The m_MyEquipItem entry stays in place until
		// a caller replaces it. An unknown type or ID does nothing.
		if ( m_MyTotalEquipItems.ContainsKey(type) == true)
		{
			if (m_MyTotalEquipItems[type].ContainsKey(equipID) == true)
			{
				m_MyTotalEquipItems[type][equipID].EquipInfo.bIsAttached = false;
			}
			
		}
	}
	
	/// <summary>
	/// 카드로 추가된 장비.
	/// </summary>
	/// <param name="_info">Info.</param>
	public void AddCardEquipItem( CEquipItemInfo _info)
	{
		// Goes through the same path as AddMyEquipItem, so card gains follow its insert, rebuild
		// or swap rules.
		AddMyEquipItem(_info);
	}
	
	/// <summary>
	/// 장비 아이템  생성.
	/// </summary>
	/// <returns>The equip item add.</returns>
	/// <param name="_info">Info.</param>
	/// <param name="_tabelinfo">Tabelinfo.</param>
	public EquipItemInfo CreateEquipItemAdd (CEquipItemInfo _info, ReferenceTable.CRefEquip _tabelinfo)
	{
		// Keeps a reference to _info rather than a copy. Stats come from the current level and
		// experience from the next level.
		EquipItemInfo info = new EquipItemInfo();
		info.EquipInfo = _info;
		info.EquipTableInfo = _tabelinfo;
		info.EquipStatInfo = DataManager.Instance.GetGolfClubStatData(info.EquipTableInfo.StatLevelGroupID, info.EquipInfo.btLevel);
		info.EquipExpInfo = DataManager.Instance.GetGolfClubExpData(info.EquipTableInfo.LevelUpGroupID, (Byte)(info.EquipInfo.btLevel + 1));
		
		return info;
	}
	
	/// <summary>
	/// 장비 교체.
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_equipID">클럽타입.</param>
	public void SetClubChangeMyItem( CommonDefine.ClubTypes _type, int _equipID)
	{
		// Does nothing unless an item of this type is already equipped. The old item is disarmed
		// before the new one is flagged, so choosing the current ID leaves it attached. _equipID
		// must be owned under _type.
		if (m_MyEquipItem.ContainsKey(_type) == true) 
		{
			// 해제 및 장착
			MyEqiupItemDisarm(_type, m_MyEquipItem[_type].EquipInfo.i32RefEquipID);
			EquipItemInfo info = GetMyEquipItem(_type, _equipID);
			info.EquipInfo.bIsAttached = true;
			m_MyEquipItem[_type] = info;
		}
	}
	
	public EquipItemInfo GetMyEquipClubItemToType(CommonDefine.ClubTypes _type)
	{
		// Returns null when nothing of that type is equipped.
		if (m_MyEquipItem.ContainsKey(_type) == true) 
		{
			return  m_MyEquipItem[_type];
		}
		
		return null;
	}
	
	public int GetMyEquipItemID(CommonDefine.ClubTypes _type)
	{
		if (m_MyEquipItem.ContainsKey(_type) == true) 
		{
			return  m_MyEquipItem[_type].EquipInfo.i32RefEquipID;
		}
		
		// Returns 0 when nothing of that type is equipped, unlike the ball lookups, which fall
		// back to 1.
		return 0;
	}
	// 장착된 볼을 찾음
	public EquipItemInfo GetEqiupBall()
	{
		if (m_MyEquipItem.ContainsKey(CommonDefine.ClubTypes.Ball) == true) 
		{
			return  m_MyEquipItem[CommonDefine.ClubTypes.Ball];
		}
		
		return null;
	}
	// 장착된 볼의 id를 찾음
	public int GetEquipBallID()
	{
		EquipItemInfo info = GetEqiupBall();
		
		if (info == null) {
			// Uses 1 as the ball ID when no ball is equipped.
			return 1;
		}
		
		return info.EquipInfo.i32RefEquipID;
	}
	
	/// <summary>
	/// 장비 얻기
	/// </summary>
	/// <param name="type">찾을 타입</param>
	/// <param name="equipID">레퍼런스 ID</param>
	public EquipItemInfo GetMyEquipItem(CommonDefine.ClubTypes type, int equipID)
	{	
		EquipItemInfo item = null;
		// Both the type and the ID must be present. Otherwise the result is null.
		if ( m_MyTotalEquipItems.ContainsKey(type) == true &&
		    m_MyTotalEquipItems[type].ContainsKey(equipID))
		{
			item = (EquipItemInfo)m_MyTotalEquipItems[type][equipID];					
		}			
		
		return item;
	}
	
	public bool PossibleSpinInMyEquipItem(EquipItemInfo _info)
	{
		// Checks the item equipped in _info's type, not _info itself. If the equipped iron has
		// TopSpin 2, any iron argument returns true. The keys are unique, so at most one entry
		// matches.
		foreach(var item in m_MyEquipItem)
		{
			if ((int)item.Key != _info.EquipTableInfo.EquipType) {
				continue;
			}
			
			if( 0 < item.Value.EquipStatInfo.DownSpin || 0 < item.Value.EquipStatInfo.TopSpin)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// 장비 얻기
	/// </summary>
	/// <param name="equipID">레퍼런스 ID</param>
	public EquipItemInfo GetMyEquipItem(int equipID)
	{	
		EquipItemInfo item = null;
		// Steps the enum by one from None up to, but not including, Max, and returns the first
		// type holding the ID.
		for(CommonDefine.ClubTypes type = CommonDefine.ClubTypes.None; type < CommonDefine.ClubTypes.Max; type++)
		{
			if ( m_MyTotalEquipItems.ContainsKey(type) == true &&
			    m_MyTotalEquipItems[type].ContainsKey(equipID))
			{
				item = (EquipItemInfo)m_MyTotalEquipItems[type][equipID];
				break;
			}
		}
		return item;
	}
	
	/// <summary>
	/// 상대방 장비 변경
	/// </summary>
	/// <param name="cChangeAttachEquipItem"></param>
	public void OnChangeOpponentEquipItem( CEquipItemInfo cChangeAttachEquipItem)
	{
		// Returns early for a null record or an unknown table ID.
		if (cChangeAttachEquipItem == null) {
			return;
		}
		
		var refEquip = DataManager.Instance.GetGolfClubData(cChangeAttachEquipItem.i32RefEquipID);
		
		if (refEquip == null) {
			return;
		}
		
		GolfPlayer rivalPlayer = GolfPlayerManager.Instance.GetRivalPlayer();
		
		var clubType = (CommonDefine.ClubTypes)refEquip.EquipType;
		
		//장착한 아이템 해제
		EquipItemInfo beforEapItem = rivalPlayer.GetEquipInfo(clubType);
		beforEapItem.EquipInfo.bIsAttached = false;
		m_OpponentTotalEquipItem[beforEapItem.EquipInfo.i32RefEquipID] = beforEapItem;
		
		//변경된 아이템 장착
		EquipItemInfo lastEapItem = m_OpponentTotalEquipItem[cChangeAttachEquipItem.i32RefEquipID];
		lastEapItem.EquipInfo = cChangeAttachEquipItem;
		
		//장착한 아이템 목록에 저장
		m_OpponentTotalEquipItem[lastEapItem.EquipInfo.i32RefEquipID] = lastEapItem;
		m_OpponentClubEquipItem[clubType] = lastEapItem;
		
		rivalPlayer.SetChanegeClub(clubType);
		// The in-game UI is told only when the rival currently holds the changed club type.
		if (rivalPlayer.CurrClubType == clubType) {
			PrefabManager.Instance.panelInGameUI.OnClubUIChange(beforEapItem, lastEapItem, rivalPlayer, true, clubType);
		}
	}
	
	/// <summary>
	/// 장비 목록 가져오기.
	/// </summary>
	/// <param name="listInfos">List infos.</param>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>
	public void GetEquipMyItems( ref List<CEquipItemInfo> listInfos, CommonDefine.ClubTypes start = CommonDefine.ClubTypes.Driver, 
	                            CommonDefine.ClubTypes end = CommonDefine.ClubTypes.Max )
	{
		// Clears the caller's list, then copies four fields of each item for types from start up
		// to, but not including, end. Edits to the returned copies leave the stored records
		// untouched.
		listInfos.Clear();
		CEquipItemInfo info = null;		
		
		for( CommonDefine.ClubTypes item = start; item < end; ++item )
		{
			if (m_MyTotalEquipItems.ContainsKey(item) == true) 
			{
				foreach( EquipItemInfo itemInfo in m_MyTotalEquipItems[item].Values )
				{
					if (itemInfo != null && itemInfo.EquipInfo != null)
					{
						info = new CEquipItemInfo();
						info.i32RefEquipID = itemInfo.EquipInfo.i32RefEquipID;
						info.btLevel = itemInfo.EquipInfo.btLevel;
						info.i32CardAmount = itemInfo.EquipInfo.i32CardAmount;
						info.bIsAttached = itemInfo.EquipInfo.bIsAttached;
						listInfos.Add(info);
					}
				}
			}
		}		
	}
	
	/// <summary>
	/// 장비 타입별로 가져오기
	/// </summary>
	/// <param name="listInfos"></param>
	/// <param name="clubType"></param>
	public void GetEquipMyItems( ref List<CEquipItemInfo> listInfos, CommonDefine.ClubTypes clubType)
	{
		// Same copying as the ranged overload, limited to one type. An unknown type leaves the
		// list empty.
		listInfos.Clear();
		CEquipItemInfo info = null;		
		
		if (m_MyTotalEquipItems.ContainsKey(clubType) == true) 
		{
			foreach( EquipItemInfo itemInfo in m_MyTotalEquipItems[clubType].Values )
			{
				if (itemInfo != null && itemInfo.EquipInfo != null)
				{
					info = new CEquipItemInfo();
					info.i32RefEquipID = itemInfo.EquipInfo.i32RefEquipID;
					info.btLevel = itemInfo.EquipInfo.btLevel;
					info.i32CardAmount = itemInfo.EquipInfo.i32CardAmount;
					info.bIsAttached = itemInfo.EquipInfo.bIsAttached;
					listInfos.Add(info);
				}
			}
		}
	}
	
	public int GetEquipMyItemsCount( CommonDefine.ClubTypes clubType)
	{
		// Counts only entries whose wrapper and record are both non-null.
		int iCount = 0;
		
		if (m_MyTotalEquipItems.ContainsKey(clubType) == true) 
		{
			foreach( EquipItemInfo itemInfo in m_MyTotalEquipItems[clubType].Values )
			{
				if (itemInfo != null && itemInfo.EquipInfo != null)
				{
					iCount++;
				}
			}
		}
		
		return iCount;
	}
	
	public void GetEquipIconTexture(string name, byte type, ref UITexture uiTexture)
	{
		// Maps the club type to an asset bundle category. Balls also get their asset name
		// rewritten with the "Icon_" prefix. Any other type returns before registering or loading.
		CommonDefine.ClubTypes clubType = (CommonDefine.ClubTypes)type;
		
		CommonDefine.AssetBundleObjectTypes objType = CommonDefine.AssetBundleObjectTypes.Max;
		
		switch (clubType) {
		case CommonDefine.ClubTypes.Ball:
			name = ResourceManager.GetBallAssetFullName(name, "Icon_");
			objType = CommonDefine.AssetBundleObjectTypes.BallIcon;
			break;
		case CommonDefine.ClubTypes.Driver:
			objType = CommonDefine.AssetBundleObjectTypes.Driver;
			break;
		case CommonDefine.ClubTypes.Iron:
			objType = CommonDefine.AssetBundleObjectTypes.Iron;
			break;
		case CommonDefine.ClubTypes.Wedge:
			objType = CommonDefine.AssetBundleObjectTypes.Wedge;
			break;
		case CommonDefine.ClubTypes.Putter:
			objType = CommonDefine.AssetBundleObjectTypes.Putter;
			break;
		case CommonDefine.ClubTypes.Glove:
			objType = CommonDefine.AssetBundleObjectTypes.Glove;
			break;
		default:
			return;
		}
		
		// Targets are grouped under the final asset name, and a target already waiting for it is
		// not added twice. A load is requested on every call, even while one for the name is
		// pending.
		if (m_dicCallBackTexture.ContainsKey(name)) {
			if (!m_dicCallBackTexture[name].Contains(uiTexture)) {
				m_dicCallBackTexture[name].Add(uiTexture);
			}
		}
		else {
			List<UITexture> lstTexture = new List<UITexture>();
			lstTexture.Add(uiTexture);
			m_dicCallBackTexture.Add(name, lstTexture);
		}
		
		ResourceManager.AssetBundleLoad(name, objType, OnCompleteTexture);
	}
	
	private void OnCompleteTexture(bool is_default, string name, UnityEngine.Object obj) 
	{
		// Results for names with no waiting list are ignored. If obj is not a Texture, the as cast
		// yields null, and null is assigned.
		if (m_dicCallBackTexture.ContainsKey(name)) {
			// A default result fills the targets but keeps the list, so a later non-default result
			// for the same name reaches them again.
			if (is_default) 
			{
				if (obj != null) {
					Texture texture = (obj as Texture);
					
					for(int i=0, max=m_dicCallBackTexture[name].Count; i<max; ++i)
					{
						if (m_dicCallBackTexture[name][i] == null)
							continue;
						
						m_dicCallBackTexture[name][i].mainTexture = texture;
					}
				}
			}
			else {
				if (obj != null) {
					Texture texture = (obj as Texture);
					
					for(int i=0, max=m_dicCallBackTexture[name].Count; i<max; ++i)
					{
						if (m_dicCallBackTexture[name][i] == null)
							continue;
						
						m_dicCallBackTexture[name][i].mainTexture = texture;
					}
				}
				
				// A non-default result ends the wait: the list is emptied and the name removed.
				m_dicCallBackTexture[name].Clear();
				m_dicCallBackTexture.Remove(name);
			}
		}
	}
}
/// <summary>
/// Holds one friend's ID and name as given to the constructor.
/// </summary>
public class FacebookFriend{
	public string facebookId;
	public string name;
	
	public FacebookFriend(string _facebookId, string _name){
		this.facebookId = _facebookId;
		this.name = _name;
	}
}
/// <summary>
/// Holds an invitable friend's token, name and picture details exactly as passed in.
/// </summary>
public class FacebookInvitableFriend{
	public string inviteToken;
	public string name;
	public bool isDefaultPicture;
	public string pictureUrl;
	public FacebookInvitableFriend(string _inviteToken, string _name, bool _isDefaultPicture, string _pictureUrl){
		this.inviteToken = _inviteToken;
		this.name = _name;
		this.pictureUrl = _pictureUrl;
		this.isDefaultPicture = _isDefaultPicture;
	}
}
