/*
 * Decides what an empty gift inbox shows: an invite panel, or a Facebook-like panel with its coin
 * reward. Play shows invites whenever the account has already liked, and otherwise picks either
 * panel with equal odds. The three buttons only forward their clicks to the assignable callbacks.
 * While the component is enabled it listens for the network's like result, marks the account as
 * liked and reruns Play, so the like panel gives way to invites.
 */
using UnityEngine;

public class InBoxEmptyGift : MonoBehaviour
{
    public GameObject objInvites;
    public GameObject objLike;
    public GameObject BtnSendFriendsInvites;
    public GameObject BtnLike;
    public GameObject BtnSendRequest;
    public UILabel labelLikeCoin;
	public System.Action InvitesCallBack = null;
	public System.Action LikeCallBack = null;
	public System.Action SendRequestCallBack = null;

    void Awake()
    {
        // Assigning onClick replaces any earlier handler on the button, and a button left unset is
        // skipped.
        if(null != BtnSendFriendsInvites)
        {
			UIEventListener.Get(BtnSendFriendsInvites).onClick = OnClickFunction;
        }
        if(null != BtnLike)
        {
			UIEventListener.Get(BtnLike).onClick = OnClickFunction;
        }
        if(null != BtnSendRequest)
        {
			UIEventListener.Get(BtnSendRequest).onClick = OnClickFunction;
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled and removed again in OnDisable, so a disabled panel does
        // not react to like results.
        MiniGolfNetwork.Instance.OnFacebookLikeDelegate += OnFacebookLikeCallback;
    }

    void OnDisable()
    {
        MiniGolfNetwork.Instance.OnFacebookLikeDelegate -= OnFacebookLikeCallback;
    }

    public void Play()
    {
        if(true == MiniGolfAccountManager.Instance.IsFacebookLike)
        {
            objLike.SetActive(false);
            objInvites.SetActive(true);
        }
        else
        {
            // Integer Random.Range excludes its maximum, so this yields 0 or 1: 0 shows invites
            // and 1 shows the like offer.
            int random = Random.Range(0, 2);
            if(0 == random)
            {
                objLike.SetActive(false);
                objInvites.SetActive(true);
            }
            else
            {
                objLike.SetActive(true);
                objInvites.SetActive(false);
                // The like panel's label shows the amount of the fan page link reward.
                ReferenceTable.CRefReward iteminfo = DataManager.Instance.GetRewardInfoByRewardType(CommonDefine.eRewardType.FanPageLink);
                labelLikeCoin.text = iteminfo.ItemAmount.ToString();
            }
        }
    }

    void OnClickFunction(GameObject _obj)
    {
        if (BtnSendFriendsInvites == _obj)
        {
			Utility.SafeInvoke(InvitesCallBack);
        }
        else if (BtnLike == _obj)
        {
			Utility.SafeInvoke(LikeCallBack);
        }
        else if (BtnSendRequest == _obj)
        {
			Utility.SafeInvoke(SendRequestCallBack);
        }
    }

    void OnFacebookLikeCallback(MiniGolfKing.Protocol.Pack_ResultPlayerReward pack)
    {
        MiniGolfAccountManager.Instance.IsFacebookLike = true;

        Play();
    }
}
