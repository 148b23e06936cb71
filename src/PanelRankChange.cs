/*
 * Shows the league ranking after the local player's rank changed. The player's entry goes into its
 * own row, the others fill the row array in order, and an animation clip picked by the player's
 * position in the list plays. Until OnChangeAniEvent runs, every player listed after the local one
 * shows a rank one lower, and that method puts them back in place. A coroutine counts down to the
 * season end and stops once it passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelRankChange : UIPopupPanel
{
    public UISprite m_RankIcon;
    public UILabel m_RankName;

    public GameObject m_OkBtnObj;

    public UILabel m_RankTime;

    public UIRankProperty[] m_Property;
    public UIRankProperty m_MyProperty;

    public Animation m_RankChangeAni;
    public AnimationClip[] m_RankChangeAniClip;

    public AudioClip m_RankChangeClip;

    /// <summary>
    /// Position of the local player in the change list, or -1 until found; it picks the animation
    /// clip and marks where rows shift in OnChangeAniEvent.
    /// </summary>
    private int m_MyIndex = -1;

    void Awake()
    {
        if (m_OkBtnObj != null)
        {
            UIEventListener.Get(m_OkBtnObj).onClick = OnClickFunction;
        }
    }

    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);

        m_MyIndex = -1;

        byte Level = RankManager.Instance.GetMyDivisionInfo();
        if (Level != 0)
        {
            RankManager.Instance.SetRankIconAndName(m_RankIcon, m_RankName, Level);
        }

        CChangeMyRankInfo _pInfo = RankManager.Instance.GetChangeRankInfo();

        StartCoroutine(StartLeagueTime());

        if (_pInfo != null)
        {
            SetRankChangePlayer(_pInfo.listRankPlayerInfo);
        }
    }

    private void OnClickFunction(GameObject go)
    {
        if (m_OkBtnObj == go)
        {
            OutNow();
        }
    }

    private void SetRankChangePlayer(List<CRankPlayerInfo> _list)
    {
        AudioManager.Instance.PlayAudioClip(m_RankChangeClip, AudioType.Effect);

        int PropertyIndex = 0;
        for (int Cnt = 0; Cnt < _list.Count; ++Cnt)
        {
            if (MiniGolfAccountManager.Instance.IsMyPidCheck(_list[Cnt].i64PID))
            {
                if (m_MyProperty != null)
                {
                    m_MyProperty.InitPlayerRank(_list[Cnt]);
                }
                m_MyIndex = Cnt;
            }
            else
            {
                if (m_Property[PropertyIndex] != null)
                {
                    m_Property[PropertyIndex]._gameObject.SetActive(true);

                    // The shared entry itself is decremented, so a player after the local one with
                    // rank 7 shows 6 until OnChangeAniEvent adds one back.
                    if (m_MyIndex != -1)
                    {
                        _list[Cnt].i32Rank--;
                    }
                    m_Property[PropertyIndex].InitPlayerRank(_list[Cnt]);
                    PropertyIndex++;
                }
            }
        }

        for (int Cnt = PropertyIndex; Cnt < m_Property.Length; ++Cnt)
        {
            if (m_Property[Cnt] != null)
            {
                m_Property[Cnt]._gameObject.SetActive(false);
            }
        }

        m_RankChangeAni.Play(m_RankChangeAniClip[m_MyIndex].name);
    }
    
    private void OnChangeAniEvent()
    {
        CChangeMyRankInfo _pInfo = RankManager.Instance.GetChangeRankInfo();

        if (_pInfo != null)
        {
            // Entry Cnt maps to row Cnt - 1 because the local player's entry has no row in
            // m_Property: with the player at index 2, entry 3 refills row 2.
            for (int Cnt = m_MyIndex+1; Cnt < _pInfo.listRankPlayerInfo.Count; ++Cnt)
            {
                _pInfo.listRankPlayerInfo[Cnt].i32Rank++;
                m_Property[Cnt - 1].InitPlayerRank(_pInfo.listRankPlayerInfo[Cnt]);
            }
        }
    }

    private IEnumerator StartLeagueTime()
    {
        if (m_RankTime == null)
        {
            yield break;
        }

        // The season end is read once, and a value of 0 means no countdown is shown.
        long _Tick = RankManager.Instance.GetSeasonTime(ERankingType.League);
        if (_Tick == 0)
            yield break;

        System.DateTime _datetime = new System.DateTime(_Tick);

        while (true)
        {
            System.TimeSpan _span = _datetime - MiniGolfNetwork.Instance.ServerTime;

            if (_span.Days > 0)
            {
                m_RankTime.text = string.Format("{0}d {1}h", _span.Days, _span.Hours);
            }
            else if (_span.Hours > 0)
            {
                m_RankTime.text = string.Format("{0}h {1}m", _span.Hours, _span.Minutes);
            }
            else
            {
                m_RankTime.text = string.Format("{0}m {1}s", _span.Minutes, _span.Seconds);
            }

            // Unlike the ranking panel, this loop ends once the season end has passed.
            if (_span.Ticks < 0)
            {
                m_RankTime.text = string.Format("0h 0m");
                yield break;
            }

            yield return new WaitForFixedUpdate();
        }
    }
}
