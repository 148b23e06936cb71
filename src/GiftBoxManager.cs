/*
 * Keeps two friend lists for a gift box screen: received gifts, with invite rewards sorted ahead
 * of plain gifts, and send-request friends matched by PID. Callers replace a list (Update...),
 * append to it (AddInBox, AddSendRequest), prune it (OpenedInBox) or patch matching entries
 * (RefreshSendRequest). The list properties return the live lists, not copies. Invitable friends
 * are not stored here; they are read through from FacebookManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GiftBoxManager : MonoBehaviour
{
    /// <summary>
    /// Set by Instance, which builds a new GameObject on first access, or by Awake when the
    /// component is already in a scene.
    /// </summary>
    private static GiftBoxManager s_instance = null;

    List<CFriendGiftInfo> m_listInBox;
    List<CFriendInfo> m_listSendRequest;

    public static GiftBoxManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject cGo = new GameObject("GiftBoxManager");
                s_instance = cGo.AddComponent<GiftBoxManager>();
            }
            return s_instance;
        }
    }

    public GiftBoxManager()
    {
        m_listInBox = new List<CFriendGiftInfo>();
        m_listSendRequest = new List<CFriendInfo>();
    }
    void Awake()
    {
        s_instance = this;
    }

    /// <summary>
    /// Puts InviteReward before Gift, and treats every other pair as equal. List.Sort is not
    /// stable, so the order within one type is not kept.
    /// </summary>
    private static int InBoxCompare(CFriendGiftInfo a, CFriendGiftInfo b)
    {
        if(a.eGiftType == EFriendGiftType.Gift && b.eGiftType == EFriendGiftType.InviteReward)
            return 1;
        if(a.eGiftType == EFriendGiftType.InviteReward && b.eGiftType == EFriendGiftType.Gift)
            return -1;
        return 0;
    }
    
    public void AddInBox(List<CFriendGiftInfo> _list)
    {
        this.m_listInBox.AddRange(_list);
        this.m_listInBox.Sort(InBoxCompare);
    }
    public void AddSendRequest(CFriendInfo _info)
    {
        this.m_listSendRequest.Add(_info);
    }

    /// <summary>
    /// The passed list is sorted in place and then held by reference, so later changes by the
    /// caller show up here.
    /// </summary>
    public void UpdateInBox(List<CFriendGiftInfo> _listInBoxInfo)
    {
        m_listInBox.Clear();
        _listInBoxInfo.Sort(InBoxCompare);
        
        m_listInBox = _listInBoxInfo;
    }

    public void UpdateSendRequest(List<CFriendInfo> _listSendRequestInfo)
    {
        m_listSendRequest.Clear();
        m_listSendRequest = _listSendRequestInfo;
    }

    /// <summary>
    /// Drops every stored gift whose friend PID appears in the given list. The index steps back
    /// after RemoveAt so that the entry sliding into slot i is checked too.
    /// </summary>
    public void OpenedInBox(List<CFriendGiftInfo> _listInBoxInfo)
    {
        for (int i = 0; i < m_listInBox.Count; i++)
        {
            for (int j = 0; j < _listInBoxInfo.Count; j++)
            {
                if (m_listInBox[i].i64FriendPID == _listInBoxInfo[j].i64FriendPID)
                {
                    m_listInBox.RemoveAt(i);
                    --i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only replaces existing entries with the same PID and never adds new ones. If the given list
    /// holds the same PID twice, the last one wins.
    /// </summary>
    public void RefreshSendRequest(List<CFriendInfo> _listSendRequestInfo)
    {
        for (int i = 0; i < m_listSendRequest.Count; i++)
        {
            for (int j = 0; j < _listSendRequestInfo.Count; j++)
            {
                if (m_listSendRequest[i].i64PID == _listSendRequestInfo[j].i64PID)
                {
                    m_listSendRequest[i] = _listSendRequestInfo[j];
                }
            }
        }
    }
    
    public CFriendInfo GetAppFriendInfo(Int64 _pID)
    {
        for (int i = 0; i < m_listSendRequest.Count; i++)
        {
            if (m_listSendRequest[i].i64PID == _pID)
            {
                return m_listSendRequest[i];
            }
        }
        return null;
    }

    public int InBoxCount { get { return m_listInBox.Count; } }
    public int SendRequestCount { get { return m_listSendRequest.Count; } }
    public int InviteFriendsCount { get { return FacebookManager.Instance.InvitableFriendList.Count; } }

    public List<CFriendGiftInfo> GetInBox { get { return this.m_listInBox; } }
    public List<CFriendInfo> GetSendRequest { get { return this.m_listSendRequest; } }
    public List<FacebookInvitableFriend> GetInviteFriends { get { return FacebookManager.Instance.InvitableFriendList; } }
}
