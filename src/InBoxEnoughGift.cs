/*
 * Lists the gifts in the inbox as slots under an NGUI UIWrapContent, with one button that asks the
 * server to open all gifts and send gifts back. Play reads the box size and open interval from
 * common config, sets the title and builds the slots. Slot objects are kept in a dictionary keyed
 * by list index and reused on every rebuild, and new ones are cloned from a hidden template only
 * when there are more gifts than slots. The open-and-send response, handled only while enabled,
 * fires the callback, rebuilds the slots from the updated inbox and resets the scroll bar to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class InBoxEnoughGift : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelGiftCount;
    public GameObject objSlot;
    public UIWrapContent uiGrid;
	public GameObject BtnAcceptSendAll;
    public UIScrollBar scrollBar;

    public System.Action OnOpenGiftAndSendCallBack;

    /// <summary>
    /// Overwritten from the GiftBoxSize config on each Play, and caps how many gifts get a slot.
    /// </summary>
    private int m_maxGiftBoxSize = 50;
    private Dictionary<int, GameObject> m_listSlots = new Dictionary<int, GameObject>();

    void Awake()
    {
        // The template stays hidden, and only its clones are shown.
        objSlot.SetActive(false);

		UIEventListener.Get(BtnAcceptSendAll).onClick = OnClickFunction;
    }

    void OnEnable()
    {
        MiniGolfNetwork.Instance.OnOpenGiftAndSendDelegate += OnOpenGiftAndSend;
    }

    void OnDisable()
    {
        MiniGolfNetwork.Instance.OnOpenGiftAndSendDelegate -= OnOpenGiftAndSend;
    }

    public void Play(int _giftCount)
    {
        m_maxGiftBoxSize = DataManager.Instance.GetCommonConfig<int>("GiftBoxSize");
		int openInterval = DataManager.Instance.GetCommonConfig<int>("GiftOpenInterval");

        labelTitle.text = string.Format("You must wait {0}hours vetween accepting \n gifts from frionds.", openInterval);

		MakeSlots();
    }

    private void MakeSlots()
    {
        // Every slot is hidden first, so slots past the current gift count stay hidden after the
        // rebuild.
        ClearSlots();

        List<CFriendGiftInfo> list = GiftBoxManager.Instance.GetInBox;
        // maxIndex is at least 1: 0 or 1 gifts give 1, and 5 gifts give 4.
        if (1 >= list.Count) uiGrid.maxIndex = 1;
        else uiGrid.maxIndex = (list.Count - 1);

        labelGiftCount.text = string.Format("Gift: {0}/{1}", list.Count, m_maxGiftBoxSize);

        // If enough slots already exist they are only refreshed. Otherwise slots below the current
        // count are reused and the rest are created: with 3 slots and 5 gifts, indexes 0 to 2 are
        // refreshed and 3 and 4 are created. Keys are added as 0 to Count-1, so an index under
        // Count always has a slot.
        if (true == IsRefreshSlot())
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (i >= m_maxGiftBoxSize) break;
                else RefreshSlot(i, list[i]);
            }
        }
        else
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (i >= m_maxGiftBoxSize) break;

                if (i < m_listSlots.Count)
                {
                    RefreshSlot(i, list[i]);
                }
                else
                {
                    GameObject slotObj = MakeSlot(i, list[i]);
                    m_listSlots.Add(i, slotObj);
                    Utility.SetParentSaveChildLocalTranform(uiGrid.transform, slotObj.transform);
                }
            }
        }

        uiGrid.SortAlphabetically();
    }

    private GameObject MakeSlot(int _slotIndex, CFriendGiftInfo _info)
    {
        GameObject slotObj = Instantiate<GameObject>(objSlot);
        InBoxSlot slot = slotObj.GetComponent<InBoxSlot>();
        slot.Play(_slotIndex, _info);

        // Zero-padded names such as 007 keep SortAlphabetically in index order past 9.
        slotObj.name = string.Format("{0:000}", _slotIndex);
        slotObj.SetActive(true);

        return slotObj;
    }

    private void RefreshSlot(int _slotIndex, CFriendGiftInfo _info)
    {
        if(true == m_listSlots.ContainsKey(_slotIndex))
        {
            m_listSlots[_slotIndex].GetComponent<InBoxSlot>().Play(_slotIndex, _info);
            m_listSlots[_slotIndex].SetActive(true);
        }
    }

    private void ClearSlots()
    {
        foreach (KeyValuePair<int, GameObject> obj in m_listSlots)
        {
            obj.Value.SetActive(false);
        }
    }

    private bool IsRefreshSlot()
    {
        if (m_listSlots.Count >= GiftBoxManager.Instance.InBoxCount) return true;
        else return false;
    }
    
    void OnOpenGiftAndSend(MiniGolfKing.Protocol.Pack_ResultOpenGiftAndSend packet)
    {
        // The coin effect is shown only if the response opened at least one gift.
        if(0 < packet.listOpenGiftInfo.Count)
        {
            PrefabManager.Instance.panelMiniGolfMainTop.ActiveGetCoin(true);
        }

        Utility.SafeInvoke(OnOpenGiftAndSendCallBack);

        MakeSlots();

        scrollBar.value = 0;
    }

    void OnClickFunction(GameObject _obj)
    {
        if (BtnAcceptSendAll == _obj)
        {
            MiniGolfNetwork.Instance.OpenGiftAndSendRequest(true, null);
        }
    }
}
