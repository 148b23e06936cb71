/*
 * Fills one stage slot on the main stage-select screen from the stage reference table and the
 * player's record, and shows it as locked, unlocking or open. Play is the entry point: it binds
 * the slot to a UIMainSelectStageInfo and sets the trophy, prize and fee labels. It also picks a
 * lock animation from the direction of movement between stages. LateUpdate then polls that info
 * object every frame to show, fill or hide the download gauge. When the unlock animation plays, a
 * coroutine waits for it to end and fires onCallback once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using I2.Loc;

public class UIMainSelectStageSlot : MonoBehaviourObject
{

    public GameObject objStageInfo;
    public GameObject objLock;
    public GameObject objDownload;
    public GameObject objUnlock;
    public GameObject objEntryFee;

    public UILabel labelThorpy;
    public UILabel labelWin;
    public UILabel labelLose;
    public UILabel labelPrize;
    public UILabel labelEntryFee;
    public UILabel labelUnlockInfo;
    public UILabel labelLockInfo;

    public UISprite spDownload;

    public Animation aniLock;
    public AnimationClip[] aniclipLock;

    /// <summary>
    /// Fired when the unlock animation finishes, then cleared so it cannot fire again.
    /// </summary>
    public System.Action onCallback;

    UIMainSelectStageInfo m_CurrStageInfo = null;
    int m_currentStage = 0;

    private void Awake()
    {
        objStageInfo.SetActive(true);
    }

    /// <summary>
    /// Keeps the download object in step with the bound stage info. It is shown and filled while
    /// IsProgress is true, and hidden once that clears or when no info is bound.
    /// </summary>
    public void LateUpdate()
    {
        if (spDownload != null && objDownload != null)
        {
            if (objDownload.activeSelf)
            {
                if (m_CurrStageInfo != null && m_CurrStageInfo.IsProgress)
                {
                    spDownload.fillAmount = m_CurrStageInfo.ProgressValue;
                }
                else
                {
                    DownLoadActive(false);
                }
            }
            else
            {
                if (m_CurrStageInfo != null && m_CurrStageInfo.IsProgress)
                {
                    spDownload.fillAmount = m_CurrStageInfo.ProgressValue;

                    DownLoadActive(true);
                }
            }
        }
    }

    public void PlayDownLoad(float _amount)
    {
        spDownload.fillAmount = _amount;
    }

    public void DownLoadActive(bool _OnOff)
    {
        objDownload.SetActive(_OnOff);
    }

    void LockActive(bool _OnOff)
    {
        objLock.SetActive(_OnOff);
    }

    /// <summary>
    /// Does nothing when the stage has no reference data. Passing _unLock shows the cover and lock
    /// even when the trophy requirement is met, then plays the unlock animations on the slot and on
    /// the emblem.
    /// </summary>
    public void Play(int _currentStage, int _preStage, UIMainSelectStageInfo _uiAssetInfo, bool _unLock = false)
    {

        m_currentStage = _currentStage;
        ReferenceTable.CRefStage cRefStage = DataManager.Instance.GetGolfStageData(m_currentStage, true);
        if (cRefStage != null)
        {
            m_CurrStageInfo = _uiAssetInfo;
            // Shows the gauge right away for a download already in progress, instead of waiting
            // for the next LateUpdate.
            if (m_CurrStageInfo != null && m_CurrStageInfo.IsProgress && objDownload != null && spDownload != null)
            {
                objDownload.SetActive(true);
                spDownload.fillAmount = m_CurrStageInfo.ProgressValue;
            }

            CPlayerStageRecordInfo playerStageRecordInfo = MiniGolfAccountManager.Instance.GetStageInfo(cRefStage.ID);
            if (playerStageRecordInfo != null)
            {
                // Shown as earned over offered trophies, with 0 earned when the player has no
                // record for the stage.
                labelThorpy.text = string.Format("{0}/{1}", playerStageRecordInfo.i32Trophy, cRefStage.OfferTrophy);
            }
            else
            {
                labelThorpy.text = string.Format("{0}/{1}", 0, cRefStage.OfferTrophy);
            }
            labelWin.text = cRefStage.WinTrophy.ToString();
            labelLose.text = cRefStage.LoseTrophy.ToString();
            // The "n0" format groups thousands with no decimals; 12500 becomes "12,500" under an
            // English culture.
            labelPrize.text = cRefStage.Prize.ToString("n0");
            labelEntryFee.text = cRefStage.EntryFee.ToString("n0");

            int accureTrophy = MiniGolfAccountManager.Instance.AccureTrophy;
            // The stage is open once the accumulated trophies reach the requirement.
            if (accureTrophy >= cRefStage.ReqTrophy)
            {
                if (!_unLock)
                {
                    objEntryFee.SetActive(true);
                    _uiAssetInfo.SetActiveCover(false);
                    objUnlock.SetActive(false);
                    LockActive(false);
                }
                else
                {
                    objEntryFee.SetActive(false);
                    _uiAssetInfo.SetActiveCover(true);
                    objUnlock.SetActive(true);
                    LockActive(true);
                }
            }
            else
            {
                objEntryFee.SetActive(false);
                _uiAssetInfo.SetActiveCover(true);
                objUnlock.SetActive(true);
                LockActive(true);
                // The remaining count fills the localized text; a requirement of 300 with 180
                // trophies gives 120.
                labelUnlockInfo.text = string.Format(LocalizationManager.GetTermTranslation("MainStageOpenInfo"), cRefStage.ReqTrophy - MiniGolfAccountManager.Instance.PlayerProfileInfo.i32Trophy);
                labelLockInfo.text = string.Format(LocalizationManager.GetTermTranslation("MainStageOpenInfoPopup"), cRefStage.ReqTrophy - MiniGolfAccountManager.Instance.PlayerProfileInfo.i32Trophy);
                // The lock animation follows the direction of travel. A higher stage than the
                // previous one plays clip 0, a lower one plays clip 1, and the same stage plays
                // none.
                if (_currentStage > _preStage)
                {
                    PlayLock(true, false, false);
                }
                else if (_currentStage < _preStage)
                {
                    PlayLock(false, true, false);
                }
            }

            if (_unLock)
            {

                PlayLock(false, false, true);
                _uiAssetInfo.PlayUnlock();
            }
        }

    }

    /// <summary>
    /// aniLock must hold at least three clips, used by index as left, right and unlock. The unlock
    /// clip waits for the others to complete and starts the coroutine that fires onCallback.
    /// </summary>
    void PlayLock(bool _isLeft, bool _isRight, bool _isUnlock, System.Action _callback = null)
    {
        aniLock.Stop();
        if (_isLeft)
        {
            aniLock.PlayQueued(aniclipLock[0].name, QueueMode.PlayNow);
        }
        if (_isRight)
        {
            aniLock.PlayQueued(aniclipLock[1].name, QueueMode.PlayNow);
        }
        if (_isUnlock)
        {
            aniLock.PlayQueued(aniclipLock[2].name, QueueMode.CompleteOthers);
            StartCoroutine(RunAnimation());
        }
    }

    /// <summary>
    /// Polls once per frame until aniLock stops, so the callback fires only after every queued clip
    /// has played.
    /// </summary>
    IEnumerator RunAnimation()
    {
        while (aniLock.isPlaying)
            yield return null;

        Utility.SafeInvoke(onCallback);
        onCallback = null;
    }

    public int CurrStage
    {
        get { return m_currentStage; }
    }
}
