/*
 * DataManager is a single shared instance, created on first access to Instance, that reads game
 * reference tables from CReferenceManager and offers lookups over them. Load runs once: it first
 * feeds cached table bytes into CReferenceManager, then copies the tables into local dictionaries
 * and lists. Along the way it groups rows, builds composite keys, filters stages and maps by the
 * Android build version, sorts by view order, and finally applies config-driven timing values.
 * Stage, map and map-group indexes depend on each other, so LoadGolfStage rebuilds all three in a
 * fixed order. Most helpers return null, 0 or -1 when nothing matches rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ReferenceTable;

public class DataManager
{
    /// <summary>
    /// Created on the first Instance access and kept for the rest of the run; there is no reset.
    /// </summary>
    private static DataManager s_instance;

    // 데이터 테이블로 부터 온 데이터
    private Dictionary<int, CRefEquip> m_dicGolfClubInfos = new Dictionary<int, CRefEquip>();
    /// <summary>
    /// Keyed by GroupID * 1000 + Level, e.g. group 12 level 5 gives 12005; GetGolfClubStatData
    /// builds the same key to read it back.
    /// </summary>
    private Dictionary<int, CRefEquipStatLevelGroup> m_dicGolfClubStatInfos = new Dictionary<int, CRefEquipStatLevelGroup>();
    /// <summary>
    /// Uses the same GroupID * 1000 + Level key as the stat table, built in LoadGolfEquipExp and
    /// GetGolfClubExpData.
    /// </summary>
    private Dictionary<int, CRefEquipLevelUpGroup> m_dicGolfClubExpInfos = new Dictionary<int, CRefEquipLevelUpGroup>();
    /// <summary>
    /// Keys are config names in lower case, and GetCommonConfig lowercases its argument, so lookups
    /// ignore case.
    /// </summary>
    private Dictionary<string, CRefCommonConfig> m_dicCommonConfigInfos = new Dictionary<string, CRefCommonConfig>();
    /// <summary>
    /// Each item box type maps to its rows in load order, each row paired with the stage ids parsed
    /// from its StageInfo text.
    /// </summary>
    private Dictionary<CommonDefine.ItemBoxTypes, List<ItemBoxTableInfo>> m_dicItemBoxTableInfos = new Dictionary<CommonDefine.ItemBoxTypes, List<ItemBoxTableInfo>>();
    /// <summary>
    /// Holds only enabled, version-matching stages sorted by ascending ViewOrder; GetGolfStageData
    /// with viewCheck treats position i as stage number i + 1.
    /// </summary>
    private List<CRefStage> m_listGolfStageInfos = new List<CRefStage>();
    /// <summary>
    /// Only maps that passed the version window in LoadGolfMap (or every non-null map in tool
    /// mode).
    /// </summary>
    private Dictionary<int, CRefStageMap> m_dicGolfMap = new Dictionary<int, CRefStageMap>();
    /// <summary>
    /// Group id to its entries, keeping only entries whose MapID is in m_dicGolfMap; a group left
    /// with no entries is not stored at all.
    /// </summary>
    private Dictionary<int, List<CRefStageMapGroup>> m_dicGolfMapGroup = new Dictionary<int, List<CRefStageMapGroup>>();

    /// <summary>
    /// 조각 MapGroup에 대한 가중치 값
    /// </summary>
    private List<float> m_listRandomValueInfos = new List<float>();

    /// <summary>
    /// Filled in ascending ViewOrder by LoadSectionInfo, keyed by SectionID.
    /// </summary>
    private Dictionary<int, CRefShopSection> m_dicSectionInfos = new Dictionary<int, CRefShopSection>();
    /// <summary>
    /// Products grouped by their SectionID, in the order the source table enumerates them.
    /// </summary>
    private Dictionary<int, List<CRefShopProduct>> m_dicProductInfos = new Dictionary<int, List<CRefShopProduct>>();


    /// <summary>
    /// Set only at the end of Load, so later Load calls do nothing; rebuilding a single table means
    /// calling its own Load method directly.
    /// </summary>
    private bool m_isLoadTable = false;

    public static DataManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new DataManager();
            }
            return s_instance;
        }
    }
    #region get set
    public Dictionary<int, CRefEquip> DicGolfClubInfos
    {
        get
        {
            return m_dicGolfClubInfos;
        }
    }

    public Dictionary<int, CRefStageMap> DicGolfMapInfo
    {
        get
        {
            return m_dicGolfMap;
        }
    }

    public List<CRefStage> ListGolfStageInfos
    {
        get
        {
            return m_listGolfStageInfos;
        }
    }

    public Dictionary<int, List<CRefStageMapGroup>> DicGolfMapGroupInfo
    {
        get
        {
            return m_dicGolfMapGroup;
        }
    }

    public Dictionary<int, CRefShopSection> DicSectionInfos
    {
        get
        {
            return m_dicSectionInfos;
        }
    }

    /// <summary>
    /// Not cached here; each read goes straight to CReferenceManager.
    /// </summary>
    public Dictionary<int, CRefPushInfo> GetPushInfos
    {
        get
        {
            return CReferenceManager.Instance.GetRefPushInfos();
        }
    }
    #endregion

    /// <summary>
    /// Runs the whole table import once. ReferenceManagerLoad must come first because every later
    /// step reads CReferenceManager, and LoadCommonConfig must come before LoadData, which reads
    /// config values.
    /// </summary>
    public void Load()
    {
        if (!m_isLoadTable)
        {

            ReferenceManagerLoad();
            LoadProductInfo();
            LoadSectionInfo();

            LoadItemBoxTableInfo();
            LoadCommonConfig();

            LoadGolfEquipExp();
            LoadGolfEquipStat();
            LoadGolfEquip();
            LoadGolfStage();
            // Last step, because it reads values indexed by LoadCommonConfig.
            LoadData();
            m_isLoadTable = true;
        }
    }

    /// <summary>
    /// Pushes three networking timing values from common config into CommonDefine. A missing key or
    /// an unparseable-to-zero value gives 0, and only positive values are applied, so a missing row
    /// keeps the existing default.
    /// </summary>
    public void LoadData()
    {
        GolfBallController.Instance.LoadData();

        // The key is lowercased inside GetCommonConfig, so this matches a config row named with
        // any casing.
        float tp_value = Instance.GetCommonConfig<float>("P2PUpdateTime_Google");
        if (tp_value > 0f)
        {
            CommonDefine.PathUpdateTime = tp_value;
        }

        tp_value = Instance.GetCommonConfig<float>("P2PPacketCountTime");
        if (tp_value > 0f)
        {
            CommonDefine.P2PPacketCountTime = tp_value;
        }

        tp_value = Instance.GetCommonConfig<float>("P2PPacketWaitTime");
        if (tp_value > 0f)
        {
            CommonDefine.P2PPacketWaittingTime = tp_value;
        }

    }
    #region CRefShopSection Helper
    /// <summary>
    /// Returns null for an unknown section id.
    /// </summary>
    public CRefShopSection GetSectionInfo(int key)
    {
        if (m_dicSectionInfos.ContainsKey(key))
        {
            return m_dicSectionInfos[key];
        }

        return null;
    } 
    #endregion

    #region CRefStageMap Helper
    /// <summary>
    /// Collects the map rows of a stage's map group, skipping null entries and map ids that were
    /// filtered out of m_dicGolfMap. Returns an empty list, never null, when the stage or group is
    /// unknown.
    /// </summary>
    public List<CRefStageMap> GetGolfStageDownloadAsset(int stage, bool vieworder = false)
    {
        List<CRefStageMap> list = new List<CRefStageMap>();

        // The vieworder flag is passed as viewCheck: true reads stage as a 1-based position in the
        // sorted list, and the default false treats it as a stage ID.
        CRefStage info = GetGolfStageData(stage, vieworder);
        if (info != null)
        {
            List<CRefStageMapGroup> group = GetGolfMapGroup(info.MapGroupID);
            if ((group != null) && (group.Count > 0))
            {

                CRefStageMap stageMapInfo = null;
                for (int i = 0, count = group.Count; i < count; ++i)
                {
                    if (group[i] == null)
                    {
                        continue;
                    }
                    stageMapInfo = GetGolfMapData(group[i].MapID);
                    if (stageMapInfo == null)
                    {
                        continue;
                    }
                    list.Add(stageMapInfo);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Gathers asset names for every stage up to a view order. For each collected group, each map
    /// whose Scene is PlayGame contributes three strings in turn: MapAssetID, IntroIconID and
    /// MatchingIconID. Groups or maps not loaded are skipped. Stages that share a group add its
    /// names twice.
    /// </summary>
    public List<string> GetGolfStageGroupMapAssetNames(int vieworder)
    {
        List<string> list = new List<string>();

        List<int> groupIds = new List<int>();
        for (int i = 0; i < m_listGolfStageInfos.Count; i++)
        {
            groupIds.Add(m_listGolfStageInfos[i].MapGroupID);
            // The group is added before the test, so the first stage past the limit is included
            // too: with view orders 1,2,3,4 and vieworder 2, the groups of stages 1, 2 and 3 are
            // collected.
            if (m_listGolfStageInfos[i].ViewOrder > vieworder)
                break;
        }

        int key = 0;
        int mapid = 0;
        Dictionary<int, List<CRefStageMapGroup>> dicmapgroup = Instance.DicGolfMapGroupInfo;
        Dictionary<int, CRefStageMap> dicMap = Instance.DicGolfMapInfo;

        for (int i = 0; i < groupIds.Count; ++i)
        {
            key = groupIds[i];
            if (dicmapgroup.ContainsKey(key))
            {
                for (int j = 0; j < dicmapgroup[key].Count; ++j)
                {
                    mapid = dicmapgroup[key][j].MapID;
                    if (dicMap.ContainsKey(mapid))
                    {
                        // Only maps used in the in-game scene contribute assets; maps for other
                        // scenes are ignored.
                        if (dicMap[mapid].Scene == (int)EOutOfGameScene.PlayGame)
                        {
                            list.Add(dicMap[mapid].MapAssetID);
                            list.Add(dicMap[mapid].IntroIconID);
                            list.Add(dicMap[mapid].MatchingIconID);
                        }
                    }
                }
            }

        }

        return list;
    }
    #endregion

    #region CRefStage Helper
    /// <summary>
    /// Linear search by stage ID; returns -1 when the stage is not in the loaded (version-filtered)
    /// list.
    /// </summary>
    public int GetGolfStageViewOrder(int key)
    {
        for(int i=0;i< m_listGolfStageInfos.Count;i++)
        {
            if(m_listGolfStageInfos[i].ID == key)
            {
                return m_listGolfStageInfos[i].ViewOrder;
            }
        }
        return -1;
    }

    /// <summary>
    /// Two lookup modes. With viewCheck the key is a 1-based position in the ViewOrder-sorted list,
    /// so 1 returns the first element and 0 or anything past Count returns null. Without it, the
    /// list is searched for a matching ID.
    /// </summary>
    public CRefStage GetGolfStageData(int _key,bool viewCheck=true)
    {
        if (viewCheck)
        {
            _key--;
            if (_key >= 0 && _key < m_listGolfStageInfos.Count)
            {
                return m_listGolfStageInfos[_key];
            }
        }
        else
        {
            for (int i = 0; i < m_listGolfStageInfos.Count; i++)
            {
                if ((m_listGolfStageInfos[i] != null) && (m_listGolfStageInfos[i].ID == _key))
                {
                    return m_listGolfStageInfos[i];
                }
            }

        }

        return null;
    } 
    #endregion

    #region CRefEquipSkill Helper
    /// <summary>
    /// Returns the skill row for the id, or null when CReferenceManager has none.
    /// </summary>
    public CRefEquipSkill GetGolfBallSkillData(int _key)
    {
        CRefEquipSkill refTableInfo = CReferenceManager.Instance.FindRefEquipSkill(_key);
        if (refTableInfo != null)
        {
            return refTableInfo;
        }

        return null;
    }

    /// <summary>
    /// Tiers are tested from the highest down, so the first unlock level the equipment has reached
    /// wins: with unlock levels 1, 5, 10 and equip level 7, tier 3 fails, tier 2 passes and 2 is
    /// returned. Below tier 1 or for an unknown skill the result is 0.
    /// </summary>
    public int GetGolfBallSkillLevel(int _key, int _equipLevel)
    {
        CRefEquipSkill refTableInfo = CReferenceManager.Instance.FindRefEquipSkill(_key);
        if (refTableInfo != null)
        {
            if (refTableInfo.SkillUnlockLevel3 <= _equipLevel)
            {
                return 3;
            }
            else if (refTableInfo.SkillUnlockLevel2 <= _equipLevel)
            {
                return 2;
            }
            else if (refTableInfo.SkillUnlockLevel1 <= _equipLevel)
            {
                return 1;
            }

            return 0;
        }

        return 0;
    }

    /// <summary>
    /// Same tier selection as GetGolfBallSkillLevel, but returns that tier's SkillValue; for unlock
    /// levels 1, 5, 10 and level 7 it returns SkillValue2.
    /// </summary>
    public int GetGolfBallSkillValue(int _key, int _equipLevel)
    {
        CRefEquipSkill refTableInfo = CReferenceManager.Instance.FindRefEquipSkill(_key);
        if (refTableInfo != null)
        {
            if (refTableInfo.SkillUnlockLevel3 <= _equipLevel)
            {
                return refTableInfo.SkillValue3;
            }
            else if (refTableInfo.SkillUnlockLevel2 <= _equipLevel)
            {
                return refTableInfo.SkillValue2;
            }
            else if (refTableInfo.SkillUnlockLevel1 <= _equipLevel)
            {
                return refTableInfo.SkillValue1;
            }

            return 0;
        }

        return 0;
    } 
    #endregion

    #region CRefStageMap Helper
    /// <summary>
    /// Only finds maps that passed the version filter; others return null.
    /// </summary>
    public CRefStageMap GetGolfMapData(int _key)
    {
        if (m_dicGolfMap.ContainsKey(_key))
        {
            return m_dicGolfMap[_key];
        }

        return null;
    } 
    #endregion

    #region CRefStage Helper
    /// <summary>
    /// Returns the filtered entry list for a group id, or null when the group has no loaded maps.
    /// </summary>
    public List<CRefStageMapGroup> GetGolfMapGroup(int key)
    {
        if (m_dicGolfMapGroup.ContainsKey(key))
        {
            return m_dicGolfMapGroup[key];
        }
        return null;
    }

    /// <summary>
    /// Picks one map of a stage's group by weight. _key is a 1-based stage position; a bad position
    /// leaves key at -1, which is not a group id here, so -1 is returned. Weights are out of 10000.
    /// Because filtered-out maps are missing from the group, the remaining weights can add up to
    /// less than 10000, and a draw above their sum returns -1.
    /// </summary>
    public int GetSingleRandomGolfMapID(int _key)
    {
        int key = -1;

        _key--;
        if (_key >= 0 && _key < m_listGolfStageInfos.Count)
        {
            key = m_listGolfStageInfos[_key].MapGroupID;
        }
        Dictionary<int, List<CRefStageMapGroup>> dic = Instance.DicGolfMapGroupInfo;
        if (dic.ContainsKey(key))
        {
            // The int overload excludes the maximum, so the draw is 1..10000. With weights 3000
            // and 7000 and a draw of 4500, the first step leaves 1500 and the second leaves -5500,
            // so the second map is chosen.
            int rand = UnityEngine.Random.Range(1, 10001);

            for (int i = 0; i < dic[key].Count; ++i)
            {
                rand -= dic[key][i].Probability;
                if (rand <= 0)
                {
                    return dic[key][i].MapID;
                }
            }
            return -1;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Counts only enabled, version-matching stages.
    /// </summary>
    public int GetGolfStageCount()
    {
        return m_listGolfStageInfos.Count;
    }
    #endregion

    #region CRefEquip Helper
    public CRefEquip GetGolfClubData(int _key)
    {
        if (m_dicGolfClubInfos.ContainsKey(_key))
        {
            return m_dicGolfClubInfos[_key];
        }

        return null;
    }
    /// <summary>
    /// Adds MaxLevel over every club whose EquipType equals the given club type; the result is 0
    /// when none match.
    /// </summary>
    public int GetGolfClubDataTotalLevel(CommonDefine.ClubTypes _type)
    {
        int count = m_dicGolfClubInfos.Count;
        int value = 0;

        foreach (CRefEquip refData in m_dicGolfClubInfos.Values)
        {
            if (refData.EquipType == (int) _type)
            {
                value += refData.MaxLevel;
            }
        }

        return value;
    } 
    #endregion

    #region CRefEquipStatLevelGroup Helper
    /// <summary>
    /// groupID of 0 or below returns null without a lookup. Because level is a byte (0-255),
    /// GroupID * 1000 + level never collides across groups: group 3 level 20 is key 3020.
    /// </summary>
    public CRefEquipStatLevelGroup GetGolfClubStatData(int groupID, byte level)
    {
        if (groupID <= 0)
        {
            return null;
        }
        int key = groupID * 1000 + level;
        if (m_dicGolfClubStatInfos.ContainsKey(key))
        {
            return m_dicGolfClubStatInfos[key];
        }

        return null;
    } 
    #endregion

    #region CRefEquipLevelUpGroup Helper
    /// <summary>
    /// Unlike the stat lookup, a bad group or a missing key yields a fresh default
    /// CRefEquipLevelUpGroup instead of null, so callers can read fields without a null check.
    /// </summary>
    public CRefEquipLevelUpGroup GetGolfClubExpData(int groupID, byte level)
    {
        if (groupID <= 0)
        {
            return new CRefEquipLevelUpGroup();
        }

        int key = groupID * 1000 + level;
        if (m_dicGolfClubExpInfos.ContainsKey(key))
        {
            return m_dicGolfClubExpInfos[key];
        }

        return new CRefEquipLevelUpGroup();
    } 
    #endregion

    #region CRefCommonConfig Helper
    /// <summary>
    /// Looks up the lowercased name and converts its Value string with ToType. A missing key
    /// returns default(T): 0 for numbers, null for strings. Conversion errors from ToType reach the
    /// caller.
    /// </summary>
    public T GetCommonConfig<T>(string _key)
    {
        _key = _key.ToLower();
        if (m_dicCommonConfigInfos.ContainsKey(_key))
        {
            return ToType<T>(m_dicCommonConfigInfos[_key].Value);
        }

        return default(T);
    } 
    #endregion

    #region CRefTreasureChest Helper
    public CRefTreasureChest GetChestConfig(int _key)
    {
        CRefTreasureChest refTableInfo = CReferenceManager.Instance.FindRefTreasureChest(_key);
        if (refTableInfo != null)
        {
            return refTableInfo;
        }

        return null;
    }

    /// <summary>
    /// Number of goods rows for the given id, or 0 when there are none.
    /// </summary>
    public int GetStageItemCount(int _key)
    {
        List<CRefTreasureChestGoods> refTableInfo = CReferenceManager.Instance.FindRefTreasureChestGoods(_key);
        if (refTableInfo != null)
        {
            return refTableInfo.Count;
        }

        return 0;
    }

    /// <summary>
    /// _key is 1-based, so 1 returns the RewardEquipID of the first goods row; 0, negatives or a
    /// value past Count return 0.
    /// </summary>
    public int GetStageItem(int _stage, int _key)
    {
        List<CRefTreasureChestGoods> refTableInfo = CReferenceManager.Instance.FindRefTreasureChestGoods(_stage);
        if (refTableInfo != null)
        {
            if (_key > 0 && refTableInfo.Count >= _key)
            {
                return refTableInfo[_key - 1].RewardEquipID;
            }

            return 0;
        }

        return 0;
    }
    #endregion

    #region CRefVictoryTreasureChestOrder Helper
    /// <summary>
    /// Returns the row's OrderID, or 0 when no row exists for the key.
    /// </summary>
    public int GetChestOrder(int _key)
    {
        CRefVictoryTreasureChestOrder refTableInfo = CReferenceManager.Instance.FindRefVictoryTreasureChestOrder(_key);
        if (refTableInfo != null)
        {
            return refTableInfo.OrderID;
        }

        return 0;
    } 
    #endregion

    #region CRefLeagueReward Helper
    /// <summary>
    /// Returns the first row whose inclusive range RankStart..RankEnd holds rank, so if ranges
    /// overlap the earlier row in the list wins. No match or an unknown league gives null.
    /// </summary>
    public CRefLeagueReward GetLeagueReward(int league, int rank)
    {
        List<CRefLeagueReward> rewardInfos = CReferenceManager.Instance.FindRefLeagueReward(league);

        if (rewardInfos != null)
        {
            for (int i = 0, count = rewardInfos.Count; i < count; ++i)
            {
                if (rewardInfos[i].RankStart <= rank && rewardInfos[i].RankEnd >= rank)
                {
                    return rewardInfos[i];
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    } 
    #endregion

    #region CRefLeagueDivision Helper
    public CRefLeagueDivision GetRankDivisionConfig(int _key)
    {
        CRefLeagueDivision refTableInfo = CReferenceManager.Instance.FindRefLeagueDivision(_key);
        if (refTableInfo != null)
        {
            return refTableInfo;
        }

        return null;
    }

    /// <summary>
    /// Number of division rows, or 0 when the table is missing.
    /// </summary>
    public int GetRankDivisionCount()
    {
        Dictionary<int, CRefLeagueDivision> refTableInfos = CReferenceManager.Instance.GetRefLeagueDivisions();
        if (refTableInfos == null)
        {
            return 0;
        }

        return refTableInfos.Count;
    } 
    #endregion

    #region CRefShopProduct Helper
    public List<CRefShopProduct> GetProductList(int key)
    {
        if (m_dicProductInfos.ContainsKey(key))
        {
            return m_dicProductInfos[key];
        }

        return null;
    }

    /// <summary>
    /// Searches every section's products for the first whose ProductID matches key exactly under
    /// string.Compare; order follows dictionary enumeration.
    /// </summary>
    public CRefShopProduct GetProductInfo(string key)
    {
        foreach (List<CRefShopProduct> values in m_dicProductInfos.Values)
        {
            for (int j = 0; j < values.Count; j++)
            {
                if (string.Compare(values[j].ProductID, key) == 0)
                {
                    return values[j];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search across all sections, but by numeric ID.
    /// </summary>
    public CRefShopProduct GetProduct(int key)
    {
        foreach (List<CRefShopProduct> values in m_dicProductInfos.Values)
        {
            for (int j = 0; j < values.Count; j++)
            {
                if (values[j].ID == key)
                {
                    return values[j];
                }
            }
        }

        return null;
    } 
    #endregion

    #region 큐레이션 관련
    /// <summary>
    /// Returns the cash price column for the grade. A stored -1 (which GetCurationBuyCount treats
    /// as not for sale) is returned as is, while any other grade or a missing row gives 0.
    /// </summary>
    public int GetCurationPrice(int key, EEquipGrade _eGrade)
    {
        CRefShopCurationPrice refTableInfo = CReferenceManager.Instance.FindRefShopCurationPrice(key);
        if (refTableInfo != null)
        {
            switch(_eGrade)
            {
            case EEquipGrade.Normal:
                return refTableInfo.NormalCashPrice;
            case EEquipGrade.Rare:
                return refTableInfo.RareCashPrice;
            case EEquipGrade.Epic:
                return refTableInfo.EpicCashPrice;
            }
            
        }

        return 0;
    }

    /// <summary>
    /// Counts curation rows whose price for the grade is not -1, so -1 in a price column marks that
    /// grade as unavailable in that row.
    /// </summary>
    public int GetCurationBuyCount(EEquipGrade _eGrade)
    {
        int value = 0;

        foreach (CRefShopCurationPrice refData in CReferenceManager.Instance.GetRefShopCurationPrices().Values)
        {
            switch(_eGrade)
            {
            case EEquipGrade.Normal:
                if(refData.NormalCashPrice != -1)
                    value++;
                break;
            case EEquipGrade.Rare:
                if(refData.RareCashPrice != -1)
                    value++;
                break;
            case EEquipGrade.Epic:
                if(refData.EpicCashPrice != -1)
                    value++;
                break;
            }

        }

        return value;
    } 
    #endregion

    #region CRefShopUnlockOffer Helper
    /// <summary>
    /// Returns the offer row for the key, or null when there is none.
    /// </summary>
    public CRefShopUnlockOffer GetStageOfferInfo(int _key)
    {
        CRefShopUnlockOffer refTableInfo = CReferenceManager.Instance.FindRefShopUnlockOffer(_key);
        if (refTableInfo != null)
        {
            return refTableInfo;
        }

        return null;
    } 
    #endregion

    #region CRefShopStake3Offer Helper
    public CRefShopStake3Offer GetCoinOfferInfo(int _key)
    {
        CRefShopStake3Offer refTableInfo = CReferenceManager.Instance.FindRefShopStake3Offer(_key);
        if (refTableInfo != null)
        {
            return refTableInfo;
        }

        return null;
    } 
    #endregion

    /// <summary>
    /// Scans every reward row and returns the first whose RewardType matches, following dictionary
    /// enumeration order; null when none match.
    /// </summary>
    public CRefReward GetRewardInfoByRewardType(CommonDefine.eRewardType type)
    {
        int refType = (int) type;
        Dictionary<int, CRefReward> refTableInfos = CReferenceManager.Instance.GetRefRewards() ;
        foreach(KeyValuePair<int,CRefReward> refData in refTableInfos)
        {
            CRefReward refTableInfo = refData.Value;
            if (refTableInfo.RewardType == refType)
            {
                return refTableInfo;
            }
        }
        return null;
    }

    #region CRefTreasureChestCoinGroup Helper
    public List<CRefTreasureChestCoinGroup> GetCoinGroup(int key)
    {
        List<CRefTreasureChestCoinGroup> list = CReferenceManager.Instance.FindRefTreasureChestCoinGroup(key);
        if (list != null)
        {
            return list;
        }

        return null;
    } 
    #endregion

    #region CRefTreasureChestCashGroup Helper
    public List<CRefTreasureChestCashGroup> GetCashGroup(int key)
    {
        List<CRefTreasureChestCashGroup> list = CReferenceManager.Instance.FindRefTreasureChestCashGroup(key);
        if (list != null)
        {
            return list;
        }

        return null;
    } 
    #endregion

    #region CRefTreasureChestVariationGroup Helper
    public List<CRefTreasureChestVariationGroup> GetCashVariationGroup(int key)
    {
        List<CRefTreasureChestVariationGroup> list = CReferenceManager.Instance.FindRefTreasureChestVariationGroup(key);
        if (list != null)
        {
            return list;
        }

        return null;
    } 
    #endregion

    /// <summary>
    /// Rebuilds the item box index. Each row's StageInfo is split on commas with empty parts
    /// dropped, so "3,5,,7" becomes 3, 5, 7. StageInfo must be non-null, and each part must be an
    /// integer, because Convert.ToInt32 throws on other text and stops the load. The row is then
    /// appended to its type's list.
    /// </summary>
    public void LoadItemBoxTableInfo()
    {
        m_dicItemBoxTableInfos.Clear();

        string stageinfo = string.Empty;
        string[] stageinfos = null;
        char[] separator = new char[] {',' };
        ItemBoxTableInfo itemInfo = null;

        Dictionary<int, CRefItemBox> refTableInfos = CReferenceManager.Instance.GetRefItemBoxs();
        foreach (CRefItemBox refInfo in refTableInfos.Values)
        {
            CRefItemBox refTableInfo = refInfo;
            itemInfo = new ItemBoxTableInfo();
            itemInfo.m_ItemBoxTable = refTableInfo;

            stageinfo = refTableInfo.StageInfo;
            stageinfos = stageinfo.Split(separator,StringSplitOptions.RemoveEmptyEntries);
            if (stageinfos != null)
            {
                for (int j = 0; j < stageinfos.Length; j++)
                {
                    if (!string.IsNullOrEmpty(stageinfos[j]))
                    {
                        // A stage id of 0 or below marks the row as a match for any stage in both
                        // GetItemBoxTable overloads.
                        itemInfo.m_Stageinfos.Add(Convert.ToInt32(stageinfos[j]));
                    }
                }
            }

            if (m_dicItemBoxTableInfos.ContainsKey((CommonDefine.ItemBoxTypes)refTableInfo.ItemBoxType))
            {
                m_dicItemBoxTableInfos[(CommonDefine.ItemBoxTypes)refTableInfo.ItemBoxType].Add(itemInfo);
            }
            else
            {
                List<ItemBoxTableInfo> list = new List<ItemBoxTableInfo>();
                list.Add(itemInfo);
                m_dicItemBoxTableInfos.Add((CommonDefine.ItemBoxTypes)refTableInfo.ItemBoxType, list);
            }
        }
    }

    /// <summary>
    /// Names are lowercased before insertion, so names that differ only in case collapse and the
    /// first one enumerated wins.
    /// </summary>
    public void LoadCommonConfig()
    {
        m_dicCommonConfigInfos.Clear();
        string key = string.Empty;
        Dictionary<string, CRefCommonConfig> refDatas = CReferenceManager.Instance.GetRefCommonConfigs();
        foreach (CRefCommonConfig refdata in refDatas.Values)
        {
            key = refdata.Name.ToLower();
            if (!m_dicCommonConfigInfos.ContainsKey(key))
            {
                m_dicCommonConfigInfos.Add(key, refdata);
            }
        }
    }

    /// <summary>
    /// Rebuilds the stage list from rows with OnOff above 0. Tool mode keeps every enabled stage;
    /// otherwise a stage is kept only when the build's version string falls inside its min/max
    /// window. It then rebuilds maps and map groups, which depend on each other.
    /// </summary>
    public void LoadGolfStage(bool isTool=false)
    {
        m_listGolfStageInfos.Clear();
        Dictionary<int, CRefStage> refTableInfos = CReferenceManager.Instance.GetRefStages();

        // Versions are compared as text with String.CompareTo, not parsed as numbers.
        string versiondetail = Version.AOS.BuildVersionDetailString;

        string version_min = string.Empty;
        string version_max = string.Empty;
        bool minSuccess = false;
        bool maxSuccess = false;

        foreach (CRefStage refData in refTableInfos.Values)
        {
            if (refData.OnOff > 0)
            {
                if (isTool)
                {
                    m_listGolfStageInfos.Add(refData);
                }
                else
                {
                    minSuccess = false;
                    maxSuccess = false;

                    version_min = refData.VersionMinimumAOS;
                    version_max = refData.VersionMaximumAOS;
                    if (!string.IsNullOrEmpty(version_min))
                    {
                        // A bound of "0", like an empty one, means that side of the window is
                        // open.
                        if (version_min.Equals("0"))
                            minSuccess = true;
                        if (!minSuccess && versiondetail.CompareTo(version_min) >= 0)
                        {
                            minSuccess = true;
                        }
                    }
                    else
                    {
                        minSuccess = true;
                    }

                    if (!string.IsNullOrEmpty(version_max))
                    {
                        if (version_max.Equals("0"))
                            maxSuccess = true;
                        if (!maxSuccess && versiondetail.CompareTo(version_max) <= 0)
                        {
                            maxSuccess = true;
                        }
                    }
                    else
                    {
                        maxSuccess = true;
                    }

                    if (minSuccess && maxSuccess)
                        m_listGolfStageInfos.Add(refData);

                }
            }
        }
        // Ascending ViewOrder; List.Sort does not keep the original order of stages with equal
        // ViewOrder.
        m_listGolfStageInfos.Sort((CRefStage a, CRefStage b) =>
        {
                if (a.ViewOrder > b.ViewOrder)
                {
                    return 1;
                }
                else if (a.ViewOrder < b.ViewOrder)
                {
                    return -1;
                }

                return 0;
            }
        );
        // Maps must be rebuilt before groups, because LoadGolfMapGroup keeps only entries whose
        // MapID is already in m_dicGolfMap.
        LoadGolfMap(isTool);
        LoadGolfMapGroup();
    }

    /// <summary>
    /// Copies each source group, keeping only entries whose map survived LoadGolfMap, and stores
    /// the group under its id only when at least one entry remains.
    /// </summary>
    private void LoadGolfMapGroup()
    {
        m_dicGolfMapGroup.Clear();
        Dictionary<int, List<CRefStageMapGroup>> refTableInfos = CReferenceManager.Instance.GetRefStageMapGroups();
        int dic_i = 0;
        int count = 0;
        List<CRefStageMapGroup> new_list = null;
        foreach (KeyValuePair<int, List<CRefStageMapGroup>> refData in refTableInfos)
        {
            new_list = new List<CRefStageMapGroup>();
            dic_i = 0;
            count = refData.Value.Count;
            for (; dic_i < count; ++dic_i)
            {
                if (m_dicGolfMap.ContainsKey(refData.Value[dic_i].MapID))
                {
                    new_list.Add(refData.Value[dic_i]);
                }
            }
            if (new_list.Count > 0)
            {
                m_dicGolfMapGroup.Add(refData.Key, new_list);
            }
        }
    }

    /// <summary>
    /// Rebuilds the map index with the same version window as the stages: empty or "0" bounds are
    /// open, and otherwise the bound is compared against the build version string. Null rows are
    /// skipped, and tool mode keeps every non-null map.
    /// </summary>
    private void LoadGolfMap(bool isTool=false)
    {
        m_dicGolfMap.Clear();

        Dictionary<int, CRefStageMap> refTableInfos = CReferenceManager.Instance.GetRefStageMaps();
        string versiondetail = Version.AOS.BuildVersionDetailString;

        string version_min = string.Empty;
        string version_max = string.Empty;
        bool minSuccess = false;
        bool maxSuccess = false;
        foreach (KeyValuePair<int, CRefStageMap> refData in refTableInfos)
        {
            if (refData.Value == null)
            {
                continue;
            }

            if (isTool)
            {
                m_dicGolfMap.Add(refData.Key, refData.Value);
            }
            else
            {
                minSuccess = false;
                maxSuccess = false;
                version_min = refData.Value.VersionMinimumAOS;
                version_max = refData.Value.VersionMaximumAOS;
                if (!string.IsNullOrEmpty(version_min))
                {
                    if (version_min.Equals("0"))
                        minSuccess = true;
                    if (!minSuccess && versiondetail.CompareTo(version_min) >= 0)
                    {
                        minSuccess = true;
                    }
                }
                else
                {
                    minSuccess = true;
                }

                if (!string.IsNullOrEmpty(version_max))
                {
                    if (version_max.Equals("0"))
                        maxSuccess = true;
                    if (!maxSuccess && versiondetail.CompareTo(version_max) <= 0)
                    {
                        maxSuccess = true;
                    }
                }
                else
                {
                    maxSuccess = true;
                }

                if (minSuccess && maxSuccess)
                    m_dicGolfMap.Add(refData.Key, refData.Value);
            }


        }
    }

    /// <summary>
    /// Checks only the loaded, filtered stage list, so a stage that exists in the table but failed
    /// the version or OnOff check returns false.
    /// </summary>
    public bool ContainStageInfo(int id)
    {
     
        for (int i = 0; i < m_listGolfStageInfos.Count; i++)
        {
            if (m_listGolfStageInfos[i].ID == id)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Inserts clubs ordered by DropLocation parsed as an integer, then by Grade. int.Parse throws
    /// on non-numeric DropLocation, which aborts the rebuild with the dictionary partly filled.
    /// </summary>
    public void LoadGolfEquip()
    {
        m_dicGolfClubInfos.Clear();
        Dictionary<int, CRefEquip> refTableInfos = CReferenceManager.Instance.GetRefEquips();

        foreach (CRefEquip refTableInfo in
            refTableInfos.Values.OrderBy(a => int.Parse(a.DropLocation)).ThenBy(a => a.Grade))
        {
            m_dicGolfClubInfos.Add(refTableInfo.ID, refTableInfo);
        }
    }

    /// <summary>
    /// Flattens the per-group stat lists into one dictionary under GroupID * 1000 + Level, skipping
    /// null rows. When two rows share a key, the first one enumerated is kept.
    /// </summary>
    public void LoadGolfEquipStat()
    {
        m_dicGolfClubStatInfos.Clear();
        Dictionary<int, List<CRefEquipStatLevelGroup>> refTableInfos = CReferenceManager.Instance.GetRefEquipStatLevelGroups();
        int key = 0;
        foreach (List<CRefEquipStatLevelGroup> refData in refTableInfos.Values)
        {
            for(int i = 0, count = refData.Count; i < count; ++i)
            {
                if (refData[i] == null)
                {
                    continue;
                }
                key = refData[i].GroupID * 1000 + refData[i].Level;

                if (!m_dicGolfClubStatInfos.ContainsKey(key))
                {
                    m_dicGolfClubStatInfos.Add(key, refData[i]);
                }
            }
        }
    }

    /// <summary>
    /// Same flattening and first-wins rule as LoadGolfEquipStat, for the level-up rows.
    /// </summary>
    public void LoadGolfEquipExp()
    {
        m_dicGolfClubExpInfos.Clear();
        Dictionary<int, List<CRefEquipLevelUpGroup>> refTableInfos = CReferenceManager.Instance.GetRefEquipLevelUpGroups();
        int key = 0;
        foreach (List<CRefEquipLevelUpGroup> refData in refTableInfos.Values)
        {
            for (int i = 0, count = refData.Count; i < count; ++i)
            {
                if (refData[i] == null)
                {
                    continue;
                }

                key = refData[i].GroupID * 1000 + refData[i].Level;
                if (!m_dicGolfClubExpInfos.ContainsKey(key))
                {
                    m_dicGolfClubExpInfos.Add(key, refData[i]);
                }
            }
        }
    }

    /// <summary>
    /// Creates a section's list on its first product, then appends the rest, grouping every product
    /// by SectionID.
    /// </summary>
    private void LoadProductInfo()
    {
        m_dicProductInfos.Clear();

        Dictionary<int, CRefShopProduct> refTableInfos = CReferenceManager.Instance.GetRefShopProducts();

        foreach (CRefShopProduct refData in refTableInfos.Values)
        {
            if (!m_dicProductInfos.ContainsKey(refData.SectionID))
            {
                List<CRefShopProduct> productInfos = new List<CRefShopProduct>();
                productInfos.Add(refData);
                m_dicProductInfos.Add(refData.SectionID, productInfos);
            }
            else
            {
                m_dicProductInfos[refData.SectionID].Add(refData);
            }
        }
    }

    /// <summary>
    /// Inserts sections in ascending ViewOrder; two rows with the same SectionID make Add throw.
    /// </summary>
    private void LoadSectionInfo()
    {
        m_dicSectionInfos.Clear();

        Dictionary<int, CRefShopSection> refTableInfos = CReferenceManager.Instance.GetRefShopSections();

        foreach (CRefShopSection refData in refTableInfos.Values.OrderBy(a => a.ViewOrder))
        {
            m_dicSectionInfos.Add(refData.SectionID, refData);
        }
    }

    #region Random Value Load
    /// <summary>
    /// Replaces the stored weights with each value divided by 10000, so 2500 becomes 0.25.
    /// </summary>
    public void SetRandValueInfo(ref List<short> list)
    {
        m_listRandomValueInfos.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            m_listRandomValueInfos.Add(((float)list[i] / 10000f));
        }
    }

    public int GetRandomCount()
    {
        return m_listRandomValueInfos.Count;
    }

    /// <summary>
    /// An out-of-range id returns 0f instead of throwing.
    /// </summary>
    public float GetRandomValue(int id)
    {
        if (id < 0 || id >= m_listRandomValueInfos.Count)
        {
            return 0f;
        }
        return m_listRandomValueInfos[id];
    }
    #endregion

    /// <summary>
    /// Converts with the invariant culture, so "0.5" parses the same on any device locale. An
    /// ArgumentException leaves result null, and casting null to a value type T then throws. Other
    /// conversion errors such as FormatException are not caught and reach the caller.
    /// </summary>
    public static T ToType<T>(string value)
    {
        object result = default(T);
        Type propType = typeof(T);

        try
        {
            result = Convert.ChangeType(value, propType, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (ArgumentException)
        {
            result = null;
        }

        return (T)result;
    }

    /// <summary>
    /// Scans the type's rows from the last loaded to the first and returns the first row that lists
    /// stageID or holds a stage id of 0 or below, so later rows take precedence. Returns null for
    /// an unknown type or when nothing matches.
    /// </summary>
    public ItemBoxTableInfo GetItemBoxTable(CommonDefine.ItemBoxTypes type, int stageID)
    {
        if (m_dicItemBoxTableInfos.ContainsKey(type))
        {
            List<int> stages = null;
            int count = m_dicItemBoxTableInfos[type].Count;

            for (int i = count - 1; i >= 0; i--)
            {
                if (m_dicItemBoxTableInfos[type][i] == null)
                {
                    continue;
                }

                stages = m_dicItemBoxTableInfos[type][i].m_Stageinfos;
                for (int j = 0; j < stages.Count; j++)
                {
                    if ( stages[j] == stageID || stages[j] <= 0 )
                    {
                        return m_dicItemBoxTableInfos[type][i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Weighted pick across item box types. In each type's list the last matching row is its only
    /// candidate; if rand is below that row's Probability it is returned, otherwise its Probability
    /// is subtracted and the next type is tried. With candidates of 30 and 70 and rand 50, 50 minus
    /// 30 leaves 20, which is below 70, so the second candidate wins.
    /// </summary>
    public ItemBoxTableInfo GetItemBoxTable(int rand, int stageID)
    {
        bool next = false;
        List<int> stages = null;

        foreach (List<ItemBoxTableInfo> infos in m_dicItemBoxTableInfos.Values)
        {
            next = false;
            for (int i = infos.Count - 1; i >= 0; i--)
            {
                if (infos[i] == null)
                {
                    continue;
                }

                stages = infos[i].m_Stageinfos;
                for (int j = 0; j < stages.Count; j++)
                {
                    if (stages[j] == stageID || stages[j] <= 0)
                    {
                        if (rand < infos[i].m_ItemBoxTable.Probability)
                        {
                            return infos[i];
                        }
                        else
                        {
                            rand -= infos[i].m_ItemBoxTable.Probability;
                            next = true;
                        }
                        // Only the first matching stage id of a row matters; the row has already
                        // been accepted or rejected.
                        break;
                    }
                }

                // After one rejected candidate, the rest of this type's rows are skipped, so each
                // type adds its weight at most once.
                if (next)
                {
                    break;
                }
            }
        }

        // When rand exceeds every candidate's weight, this falls back to the first row of the
        // first non-empty type in enumeration order, even if that row does not match the stage.
        foreach (List<ItemBoxTableInfo> infos in m_dicItemBoxTableInfos.Values)
        {
            if (infos.Count > 0)
            {
                return infos[0];
            }
        }

        return null;
    }

    public CRefVideoAds GetVideoAdInfo(byte rewardVideoType)
    {
        return CReferenceManager.Instance.FindRefVideoAds(rewardVideoType);
    }

    /// <summary>
    /// Returns the AI row for the key, or null when there is none.
    /// </summary>
    public CRefAiAbility GetAITable(int key)
    {
        CRefAiAbility refTableInfo = CReferenceManager.Instance.FindRefAiAbility(key);
        if (refTableInfo != null)
        {
            return refTableInfo;
        }

        return null;
    }

    /// <summary>
    /// Loads CReferenceManager from cached bytes; when there is no cache, nothing is loaded and the
    /// later Load steps read whatever CReferenceManager already holds.
    /// </summary>
    public void ReferenceManagerLoad()
    {
        byte[] bytes = ResourceManager.GetCacheData();

        if (bytes != null)
        {
            CReferenceManager.Instance.Load(bytes);
        }
    }

    /// <summary>
    /// Reads each club type's maximum gauge from common config; a missing key yields 0, while a
    /// type not in the switch returns 100.
    /// </summary>
    public int GeMaxDisplayValue(CommonDefine.ClubTypes _type)
    {
        switch(_type)
        {
        case CommonDefine.ClubTypes.Driver:
            return GetCommonConfig<int>("DriverMaxPowerGauge");

        case CommonDefine.ClubTypes.Iron:
            return GetCommonConfig<int>("IronMaxPowerGauge");

        case CommonDefine.ClubTypes.Wedge:
            return GetCommonConfig<int>("WedgeMaxPowerGauge");

        case CommonDefine.ClubTypes.Putter:
            return GetCommonConfig<int>("PutterMaxPowerGauge");
        }

        return 100;
    }
}
