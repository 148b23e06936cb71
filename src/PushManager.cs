/*
 * Schedules local notifications while the app is in the background and cancels them when it
 * returns. On pause, MakePush checks the player's push setting. MakeCallBackPush then builds a
 * PushInfo for each table row whose condition applies, sorts them by delay and passes each to
 * AlarmControl. On start and on resume every pending notification is cancelled. Each Make method
 * returns null to skip its row. Ids are 1000 plus the number of notifications accepted so far, so
 * they run upward from 1000 without gaps.
 */
using UnityEngine;
using System.Collections.Generic;

public class PushManager : MonoBehaviour
{
    /// <summary>
    /// Base notification id: the first accepted notification gets 1000, the third gets 1002.
    /// </summary>
    public const int pushid_callback = 1000;
    /// <summary>
    /// One pending notification: delay in seconds from now, body text and notification id.
    /// </summary>
    public class PushInfo
    {
        public long remainTime;
        public string message;
        public int id;

        public PushInfo(long _remainTime, string _message, int _id)
        {
            remainTime = _remainTime;
            message = _message;
            id = _id;
        }
    }
    bool m_isMakePush = false;

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    bool bIsFirst = true;
    /// <summary>
    /// Cancels any notifications left over from an earlier session as the component starts.
    /// </summary>
    void Start()
    {
        ClearPush();
    }

    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// The first pause callback is handled as a return regardless of isPause, so it only cancels.
    /// After that, a pause schedules notifications and a resume cancels them.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if(bIsFirst)
        {
            bIsFirst = false;

            Return();
            return;
        }

        if (isPause)
        {
            Background();
        }
        else
        {
            Return();
        }
    }

    void Background()
    {
        MakePush();
    }

    void Return()
    {
        ClearPush();
    }

    void ClearPush()
    {
        AlarmControl.CancelLocalNotification();

        m_isMakePush = false;
    }

    void MakePush()
    {
        // Nothing is scheduled when the player has turned push off in the local config.
        if (CommonDefine.GetLocalConfig(EPlayerConfigType.Push) == false)
            return;

        // 여기서 푸시들 리스트를 구해서 컨디션에 맞는 메세지들을 만들어 설정하자
        MakeCallBackPush();
    }

    void MakeCallBackPush()
    {
        // Cancelling first makes each pause replace earlier schedules instead of adding to them.
        ClearPush();

        if (!m_isMakePush)
        {
            m_isMakePush = true;
        }

        List<PushInfo> listPush = new List<PushInfo>();
        Dictionary<int, ReferenceTable.CRefPushInfo> pushInfos = DataManager.Instance.GetPushInfos;
        // Without a push table, nothing is scheduled beyond the cancel above.
        if (pushInfos == null)
            return;
        int nPushCnt = 0;

        // Rows whose condition type has no case below are skipped, and a skipped or rejected row
        // does not use up an id.
        foreach (ReferenceTable.CRefPushInfo _Info in pushInfos.Values)
        {
            switch ((EPushConditionType)_Info.PushConditionType)
            {
                case EPushConditionType.CreateFreeChest:
                    {
                        PushInfo pushInfo = MakeFreeChest(_Info, nPushCnt);
                        if (pushInfo != null)
                        {
                            listPush.Add(pushInfo);
                            nPushCnt++;
                        }
                    }
                    break;
                case EPushConditionType.ComeBack:
                    {
                        PushInfo pushInfo = MakeComeBack(_Info, nPushCnt);
                        if (pushInfo != null)
                        {
                            listPush.Add(pushInfo);
                            nPushCnt++;
                        }
                    }
                    break;
                case EPushConditionType.EndSeason:
                    {
                        PushInfo pushInfo = MakeEndSeason(_Info, nPushCnt);
                        if (pushInfo != null)
                        {
                            listPush.Add(pushInfo);
                            nPushCnt++;
                        }
                    }
                    break;
                case EPushConditionType.StartSeason:
                    {
                        PushInfo pushInfo = MakeStartSeason(_Info, nPushCnt);
                        if (pushInfo != null)
                        {
                            listPush.Add(pushInfo);
                            nPushCnt++;
                        }
                    }
                    break;
                case EPushConditionType.OpenChest:
                    {
                        PushInfo pushInfo = MakeOpenChest(_Info, nPushCnt);
                        if (pushInfo != null)
                        {
                            listPush.Add(pushInfo);
                            nPushCnt++;
                        }
                    }
                    break;
                case EPushConditionType.UnlockableChest:
                    {
                        PushInfo pushInfo = MakeUnlockableChest(_Info, nPushCnt);
                        if (pushInfo != null)
                        {
                            listPush.Add(pushInfo);
                            nPushCnt++;
                        }
                    }
                    break;
            }

        }
        // Sorted so notifications go to AlarmControl soonest first. Ids were given in table order,
        // so they need not follow delay order.
        listPush.Sort(ComparePushTime);

        foreach (PushInfo n in listPush)
        {
            PlayPush(n.remainTime, n.message, n.id);
        }
    }
    PushInfo MakeFreeChest(ReferenceTable.CRefPushInfo _info, int _index)
    {
        // Skipped when the free chest count is 2 or no charge start tick is set.
        if (MiniGolfAccountManager.Instance.FreeChestCount == 2 || MiniGolfAccountManager.Instance.FreeChestChargeTick <= 0)
            return null;
        // The charge completes this many minutes after FreeChestChargeTick, read as DateTime
        // ticks. For example, a tick at 10:00 with 30 minutes gives 10:30, and a server time of
        // 10:20 leaves 600 seconds.
        int fullcharge_minute = DataManager.Instance.GetCommonConfig<int>("Free_Chest_Recharge_Time");

        //오픈 예정 시간
        System.DateTime chargeTime = new System.DateTime(MiniGolfAccountManager.Instance.FreeChestChargeTick).AddMinutes(fullcharge_minute);

        //서버 시간과의 차이
        long remainTime = (long)(chargeTime - MiniGolfNetwork.Instance.ServerTime).TotalSeconds;
        //지울때 ID 설정
        string msg = I2.Loc.LocalizationManager.GetTermTranslation(_info.PushMsgKey);
        int id = pushid_callback + _index;

        if (remainTime <= 0)
            return null;

        return new PushInfo(remainTime, msg, id);
    }

    PushInfo MakeComeBack(ReferenceTable.CRefPushInfo _info, int _index)
    {
        // PushConditionValue counts hours from now here, so 24 gives 86400 seconds; zero or
        // negative skips the row.
        long remainTime = (long)System.TimeSpan.FromHours(_info.PushConditionValue).TotalSeconds;
        string msg = I2.Loc.LocalizationManager.GetTermTranslation(_info.PushMsgKey);
        int id = pushid_callback + _index;

        if (remainTime <= 0)
            return null;

        return new PushManager.PushInfo(remainTime, msg, id);
    }

    PushInfo MakeEndSeason(ReferenceTable.CRefPushInfo _info, int _index)
    {
        // A season time of 0 skips the row.
        long time = RankManager.Instance.GetSeasonTime(ERankingType.League);
        if (time == 0)
            return null;
        //시즌 시작시간 // 하루로 가정
        System.DateTime startTime = new System.DateTime(time);
        // The notice fires PushConditionValue hours before the season time. For example, with 2 it
        // fires two hours earlier; a moment already past gives a non-positive delay and is
        // skipped.
        System.DateTime pushTime = new System.DateTime(time).AddHours(-_info.PushConditionValue);

        long remainTime = (long)(pushTime - MiniGolfNetwork.Instance.ServerTime).TotalSeconds;

        string msg = I2.Loc.LocalizationManager.GetTermTranslation(_info.PushMsgKey);
        int id = pushid_callback + _index;

        if (remainTime <= 0)
            return null;

        return new PushInfo(remainTime, msg, id);
    }

    PushInfo MakeStartSeason(ReferenceTable.CRefPushInfo _info, int _index)
    {
        long time = RankManager.Instance.GetSeasonTime(ERankingType.League);
        if (time == 0)
            return null;
        // Here the notice fires PushConditionValue hours after the same season time.
        System.DateTime pushTime = new System.DateTime(time).AddHours(_info.PushConditionValue);

        long remainTime = (long)(pushTime - MiniGolfNetwork.Instance.ServerTime).TotalSeconds;

        string msg = I2.Loc.LocalizationManager.GetTermTranslation(_info.PushMsgKey);
        int id = pushid_callback + _index;

        if (remainTime <= 0)
            return null;

        return new PushManager.PushInfo(remainTime, msg, id);
    }

    PushInfo MakeOpenChest(ReferenceTable.CRefPushInfo _info, int _index)
    {
        // Needs a chest being opened and its config. The chest name fills placeholder {0} of the
        // translated text.
        Chestinfo chestInfo = ChestManager.Instance.GetOpenChestinfo();
        if (chestInfo == null)
            return null;
        ReferenceTable.CRefTreasureChest chestData = DataManager.Instance.GetChestConfig(chestInfo.m_ChestID);
        if (chestData == null)
            return null;

        System.DateTime unlockTime = new System.DateTime(chestInfo.m_OpenTime);
        // The delay runs until the chest's m_OpenTime ticks; an open time already reached skips
        // the row.
        long remainTime = (long)(unlockTime - MiniGolfNetwork.Instance.ServerTime).TotalSeconds;
        string msg = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(_info.PushMsgKey), chestData.ChestName);
        int id = pushid_callback + _index;

        if (remainTime <= 0)
            return null;

        return new PushManager.PushInfo(remainTime, msg, id);
    }
    PushInfo MakeUnlockableChest(ReferenceTable.CRefPushInfo _info, int _index)
    {
        // Applies only while no chest is opening and at least one base slot from 0 to 3 holds a
        // locked chest with a non-zero id.
        if (ChestManager.Instance.GetOpenChestinfo() != null)
            return null;

        bool isLocked = false;
        for (int i = 0; i < 4; ++i)
        {
            if (ChestManager.Instance.GetBaseChestID(i) != null && ChestManager.Instance.GetBaseChestID(i).m_State == BaseChestState.Lock && ChestManager.Instance.GetBaseChestID(i).m_ChestID != 0)
            {
                isLocked = true;
                break;
            }
        }
        if (isLocked == false)
            return null;
        // PushConditionValue counts minutes here, so 30 gives 1800 seconds.
        long remainTime = _info.PushConditionValue * 60;
        string msg = I2.Loc.LocalizationManager.GetTermTranslation(_info.PushMsgKey);
        int id = pushid_callback + _index;

        if (remainTime <= 0)
            return null;

        return new PushManager.PushInfo(remainTime, msg, id);
    }


    void PlayPush(long remainTime, string message, int id)
    {
        // Every notification passes the translation of the MiniGolfKing term alongside the row's
        // own message.
        string pushMessage = I2.Loc.LocalizationManager.GetTermTranslation("MiniGolfKing");

        AlarmControl.LocalNotification(remainTime, pushMessage, message, id);
    }
    int ComparePushTime(PushInfo a, PushInfo b)
    {
        // Ascending by remainTime; equal delays compare as 0, and List.Sort does not keep their
        // order.
        return a.remainTime.CompareTo(b.remainTime);
    }
}
