/*
 * Runs the versus matchmaking popup. OnIn fills the local player's side and the stage stakes,
 * registers network callbacks and starts two coroutines. StartConnecting waits for the intro clip,
 * then either sends the join request or, in the tutorial, fakes a match after four seconds. A
 * match success runs StartAniCheck, which fills the opponent's side. StartOutAni then plays the
 * outro, animates both entry fees into the pot and closes with isGameStart true. Cancelling uses
 * one request and its acknowledgement, then OnCloseFunction stops every coroutine and closes after
 * the cancel clip.
 */
using System.Collections;
using UnityEngine;

public class PanelVsMatching : UIPopupPanel
{
    public Animation m_PopupAni;

    public GameObject m_P2Object;
    public GameObject m_SearchObject;

    public UITexture m_P1Image;
    public UITexture m_P2Image;

    public UITexture m_P1Falg;
    public UITexture m_P2Falg;

    public UILabel m_P1Name;
    public UILabel m_P2Name;

    public UILabel m_P1TrophyCount;
    public UILabel m_P2TrophyCount;

    public UILabel m_P1bettingCount;
    public UILabel m_P2bettingCount;
    public UILabel m_AniBettingCount;

    public UILabel m_WinPoint;
    public UILabel m_LosePoint;

    public UITexture[] m_StageImage;
    public UITexture m_MapImage;

    public GameObject m_CancelObject;
    public AnimationClip m_PopupuIntroClip;
    public AnimationClip m_PopupOutroClip;
    public AnimationClip m_PopupCancel;

    public UILabel m_MaxTrophy;

    public AudioClip m_SearchAudioClip;
    public AudioClip m_MatchAudioClip;

    /// <summary>
    /// Stage number read from the stage select panel in OnIn; StartOutAni looks the stage up again
    /// by it to get the entry fee and prize.
    /// </summary>
    int m_CurrentStage = 1;

    public ParticleSystem m_CoinParticle;
    public GameObject m_P2CoinObject;
    public AudioClip m_CoinMoveAudio;

    public UILabel m_EntryFee;

    public UITexture m_StageNameImage;

    public GameObject m_TutorialBack;

    public AudioClip m_MatchStartAudioClip;
    public AudioClip m_MatchEndAudioClip;
    public AudioClip m_MatchCancelAudioClip;

    /// <summary>
    /// Guards against sending a second cancel request while one is waiting for its acknowledgement;
    /// reset in OnIn and in OnCancelJoinStageAck.
    /// </summary>
    private bool m_isCancelSendPacket = false;
    private bool m_isGameStart = false;

    #region Property
    /// <summary>
    /// False from OnIn until StartOutAni finishes its outro and closes the panel; the cancel path
    /// closes without setting it.
    /// </summary>
    public bool isGameStart
    {
        get
        {
            return m_isGameStart;
        }
    }
    #endregion

    /// <summary>
    /// Stage image textures captured in Awake, used when the stage select panel supplies no stage
    /// info textures.
    /// </summary>
    private Texture[] m_DefaultTexture;
    private const string strConnecting = "......";
    #region UIPopupPanel Function
    /// <summary>
    /// Wires the cancel button and records each stage image's texture from the scene, before any
    /// OnIn can overwrite them; null slots keep a null entry.
    /// </summary>
    private void Awake()
    {
        if (m_CancelObject != null)
        {
            UIEventListener.Get(m_CancelObject).onClick = OnClickFunction;
        }

        m_DefaultTexture = new Texture[m_StageImage.Length];
        for (int i = 0; i < m_StageImage.Length; i++)
        {
            if (m_StageImage[i] != null)
            {
                m_DefaultTexture[i] = m_StageImage[i].mainTexture;
            }
        }
    }

    /// <summary>
    /// Only the cancel object reacts; the first click sends the cancel request and further clicks
    /// do nothing until OnCancelJoinStageAck clears the flag.
    /// </summary>
    public void OnClickFunction(GameObject go)
    {
        if (m_CancelObject == go)
        {
            if (m_isCancelSendPacket == false)
            {
                m_isCancelSendPacket = true;

                MiniGolfNetwork.Instance.CancelJoinStageReq();
            }
            return;
        }
    }

    /// <summary>
    /// Every opening resets the flags shared by the coroutines, so a reopened panel does not
    /// inherit a finished or cancelled match.
    /// </summary>
    protected override void OnIn(bool isFirstCall)
    {
        m_isGameStart = false;

        MiniGolfNetwork.Instance.OnCancelJoinStageAckDelegate = OnCancelJoinStageAck;

        if (m_PopupAni != null && m_PopupuIntroClip != null)
        {
            UIUtility.InitAnimation(m_PopupAni.gameObject, m_PopupOutroClip, 0f);
        }

        // Tutorial steps up to Step3 show the tutorial backdrop and never show the cancel button.
        if (MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step3)
        {
            SetVisibleCancelButton(false);

            if (m_TutorialBack != null)
            {
                m_TutorialBack.SetActive(true);
            }
        }
        else if (m_TutorialBack != null)
        {
            m_TutorialBack.SetActive(false);
        }

        // These delegates point the network's join result, match ready and game start notices at
        // this panel until OnOut clears them.
        MiniGolfNetwork.Instance.JoinStageDelegate = OnJoinStage;
        MiniGolfNetwork.Instance.NotifyReadyToStartDelegate = OnMatchingSuccess;
        MiniGolfNetwork.Instance.NotifyGameStartDelegate = OnMultiGameStart;

        //매칭 취소버튼 사용안함.
        SetVisibleCancelButton(false);
        
        // The avatar arrives later through GetUserProfileTexture; without a Facebook login the
        // default texture and account name are used.
        if (MiniGolfAccountManager.Instance.IsFacebookLogin)
        {
            FacebookManager.Instance.GetUserProfileTexture(MiniGolfAccountManager.Instance.FacebookID, GetUserProfileTexture, FacebookManager.FBTextureType.None);

            if (m_P1Name != null)
            {
                m_P1Name.text = MiniGolfAccountManager.Instance.FacebookLastName;
            }
        }
        else
        {
            if (m_P1Image != null)
            {
                m_P1Image.mainTexture = FacebookManager.Instance.DefaultTexture;
            }

            if (m_P1Name != null)
            {
                m_P1Name.text = MiniGolfAccountManager.Instance.Name;
            }
        }

        if (m_P1Falg != null)
        {
            // An empty or null country code falls back to the default flag.
            if (string.IsNullOrEmpty(MiniGolfAccountManager.Instance.CountryCode))
            {
                m_P1Falg.mainTexture = ResourceManager.Load("Flag/DefaultFlag", true) as Texture2D;
            }
            else
            {
                m_P1Falg.mainTexture = ResourceManager.Load(CommonDefine.FlagPath(MiniGolfAccountManager.Instance.CountryCode), true) as Texture2D;
            }
        }

        if (null != m_PopupAni && null != m_PopupuIntroClip)
        {
            m_PopupAni.Stop();
            m_PopupAni.Play(m_PopupuIntroClip.name);
        }

        AudioManager.Instance.PlayAudioClip(m_MatchStartAudioClip, AudioType.Effect);
        if (CommonDefine.IsAudioPlayable(CommonDefine.ePlayerPrefType.SoundBGMLobby))
        {
            AudioManager.Instance.BGMVolume(0.5f);
        }

        // Cleared before the coroutines start, because StartAniCheck and StartOutAni wait on these
        // flags.
        m_IsStartAni = false;
        m_IsMatchingCheck = false;
        m_isCancelSendPacket = false;

        StartCoroutine(StartConnecting());
        StartCoroutine(StarSearchSound());

        // The opponent's avatar shows the default texture until StartAniCheck loads the matched
        // player's picture.
        m_P2Image.mainTexture = FacebookManager.Instance.DefaultTexture;

        if(m_CoinParticle != null)
        {
            m_CoinParticle.gameObject.SetActive(false);
        }

        if(m_P2CoinObject != null)
        {
            m_P2CoinObject.gameObject.SetActive(false);
        }

        m_CurrentStage = PrefabManager.Instance.panelMiniGolfMainStageSelect.CurrentStage;
        ReferenceTable.CRefStage stageInfo = DataManager.Instance.GetGolfStageData(m_CurrentStage, true);

        if (stageInfo != null)
        {
            if (m_StageImage != null)
            {
                // Copies the textures by index, so the supplied array must have at least as many
                // entries as m_StageImage.
                var tStageInfoTexture = PrefabManager.Instance.panelMiniGolfMainStageSelect.GetStageInfoTexture();
                if (tStageInfoTexture != null && tStageInfoTexture.Length > 0)
                {
                    for (int i = 0; i < m_StageImage.Length; i++)
                    {
                        if (m_StageImage[i] != null)
                        {
                            m_StageImage[i].mainTexture = tStageInfoTexture[i].mainTexture;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m_StageImage.Length; i++)
                    {
                        if (m_StageImage[i] != null)
                        {
                            m_StageImage[i].mainTexture = m_DefaultTexture[i];
                        }
                    }
                }
            }

            //맥스 트로피 셋팅
            var stageRecord = MiniGolfAccountManager.Instance.GetStageInfo(stageInfo.ID);
            // Stays 0 when the account has no record for this stage, giving for example "0/30"
            // when the stage offers 30 trophies.
            long recordTrophyCount = 0;
            if (stageRecord != null)
                recordTrophyCount = stageRecord.i32Trophy;

            if (m_MaxTrophy != null)
            {
                m_MaxTrophy.text = string.Format("{0}/{1}", recordTrophyCount, stageInfo.OfferTrophy);
            }

            if (m_AniBettingCount != null)
            {
                // The pot label starts at the prize; StartOutAni later counts it up from zero and
                // ends on the prize again.
                m_AniBettingCount.text = stageInfo.Prize.ToString("n0");
            }

            int iBettingCount = stageInfo.EntryFee;

            // "n0" gives group separators and no decimals, so a fee of 1500 shows as "1,500" in
            // cultures that use commas.
            string strBettingCount = iBettingCount.ToString("n0");

            if (m_EntryFee != null)
            {
                m_EntryFee.text = strBettingCount;
            }

            if (m_P1bettingCount != null)
            {
                m_P1bettingCount.text = strBettingCount;
            }

            if (m_P2bettingCount != null)
            {
                m_P2bettingCount.text = strBettingCount;
            }

            if (m_P1TrophyCount != null)
            {
                m_P1TrophyCount.text = MiniGolfAccountManager.Instance.PlayerProfileInfo.i32Trophy.ToString();
            }

            // The in-game tutorial shows zero trophies won or lost instead of the stage's values.
            if (MiniGolfAccountManager.Instance.IsTutorialIngame)
            {
                if (m_WinPoint != null)
                {
                    m_WinPoint.text = "0";
                }

                if (m_LosePoint != null)
                {
                    m_LosePoint.text = "0";
                }
            }
            else
            {
                if (m_WinPoint != null)
                {
                    m_WinPoint.text = string.Format("{0}", stageInfo.WinTrophy);
                }

                if (m_LosePoint != null)
                {
                    m_LosePoint.text = string.Format("{0}", stageInfo.LoseTrophy);
                }
            }
        }
    }

    /// <summary>
    /// Waits until the popup animation stops, then loops the search clip unless a match has already
    /// been confirmed or the clip is already playing.
    /// </summary>
    IEnumerator StarSearchSound()
    {
        while (m_PopupAni.isPlaying)
        {
            yield return null;
        }

        if (!m_IsMatchingCheck && !AudioManager.Instance.IsPlaying(m_SearchAudioClip, AudioType.Effect))
        {
            AudioManager.Instance.PlayAudioClip(m_SearchAudioClip, true, AudioType.Effect);
        }
    }

    /// <summary>
    /// Callback for the local player's Facebook picture; the texture is assigned whatever the
    /// success flag says.
    /// </summary>
    void GetUserProfileTexture(bool success, Texture2D texture)
    {
        if (m_P1Image != null)
        {
            m_P1Image.mainTexture = texture;
        }
    }

    /// <summary>
    /// Clears every network callback, including the single stage ones, so notices after closing do
    /// not reach this panel, and stops the search loop.
    /// </summary>
    protected override void OnOut()
    {
        MiniGolfNetwork.Instance.OnCancelJoinStageAckDelegate = null;

        MiniGolfNetwork.Instance.JoinSingleStageDelegate = null;
        MiniGolfNetwork.Instance.NotifySingleReadyToStartDelegate = null;

        MiniGolfNetwork.Instance.JoinStageDelegate = null;
        MiniGolfNetwork.Instance.NotifyReadyToStartDelegate = null;
        MiniGolfNetwork.Instance.NotifyGameStartDelegate = null;

        AudioManager.Instance.StopAudioClip(m_SearchAudioClip, AudioType.Effect);
    }

    /// <summary>
    /// Holds the join request until the intro clip finishes, then opens the way for StartAniCheck
    /// by setting m_IsStartAni.
    /// </summary>
    IEnumerator StartConnecting()
    {
        if (m_PopupAni != null && m_PopupuIntroClip != null)
        {
            while (m_PopupAni.IsPlaying(m_PopupuIntroClip.name))
            {
                yield return null;
            }
        }

        // Only past the tutorial is a real join request sent and the cancel button shown; the
        // tutorial relies on the timed fake match below.
        if (MiniGolfAccountManager.Instance.TutorialStep > CommonDefine.TutorialStepTypes.Step3)
        {
            MiniGolfNetwork.Instance.JoinStageReq(RoundManager.Instance.SelectRoundID);

            SetVisibleCancelButton(true);
        }

        m_IsStartAni = true;

        float timeCheck = TimeHelper.time;

        float destTime = timeCheck + UnityEngine.Random.Range(3, 8);

        // In the tutorial the match is declared four seconds after the intro ends, for example at
        // 14.0 if the intro ended at 10.0.
        if (MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step3)
        {
            destTime = timeCheck + 4;
        }

        bool isSendPacket = false;
        // Loops until StartAniCheck sets m_IsMatchingCheck; isSendPacket makes the tutorial
        // success fire once even though the loop keeps running.
        while (!m_IsMatchingCheck)
        {
            yield return null;

            timeCheck = TimeHelper.time;

            //튜토리얼시에만 실행, 4.0초 후 매칭 성공처리.
            if (MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step3 && isSendPacket == false && timeCheck >= destTime)
            {
                isSendPacket = true;

                SetVisibleCancelButton(false);

                OnMatchingSuccess();
            }
        }

        AudioManager.Instance.StopAudioClip(m_SearchAudioClip, AudioType.Effect);
    }

    /// <summary>
    /// 게임입장 패킷 응답
    /// </summary>
    /// <param name="errorCode"></param>
    void OnJoinStage(EErrorCode errorCode)
    {
        // Any failed join shows the error notice with an Ok button and closes through the cancel
        // path.
        if (errorCode != EErrorCode.Success)
        {
            UIPopupPanelManager.Instance.SetNoticeError((int)errorCode, NoticeButtonType.Ok, null, null);

            OnCloseFunction();
        }
    }

    /// <summary>
    /// 매칭 성공
    /// </summary>
    void OnMatchingSuccess()
    {
        if (m_PopupAni != null && m_PopupuIntroClip != null)
        {
            UIUtility.InitAnimation(m_PopupAni, m_PopupOutroClip.name, m_PopupOutroClip.length);
        }

        SetVisibleCancelButton(false);

        StartCoroutine(StartAniCheck());
    }

    #region P2 UI 셋팅
    /// <summary>
    /// 상대방 UI 셋팅
    /// </summary>
    IEnumerator StartAniCheck()
    {
        while (!m_IsStartAni)
        {
            yield return null;
        }

        GolfPlayer player = GolfPlayerManager.Instance.GetPlayer(CommonDefine.PlayerTurn.Player2);

        // Whichever slot holds the local PID, the other player is shown as the opponent.
        if (MiniGolfAccountManager.Instance.IsMyPidCheck(player.PID))
        {
            player = GolfPlayerManager.Instance.GetPlayer(CommonDefine.PlayerTurn.Player1);
        }

        if (m_P2Image != null && string.IsNullOrEmpty(player.FacebookID) == false)
        {
            // Uses the in-game URL texture type when the player's picture is a URL texture;
            // otherwise the plain Facebook type.
            FacebookManager.Instance.GetUserProfileTexture(player.FacebookID, GetUserProfileTexture2, player.IsURLTexture == false ? FacebookManager.FBTextureType.None : FacebookManager.FBTextureType.IngameURL);
        }

        if (m_P2Falg != null)
        {
            if (string.IsNullOrEmpty(player.CountryCode))
            {
                m_P2Falg.mainTexture = ResourceManager.Load("Flag/DefaultFlag", true) as Texture2D;
            }
            else
            {
                m_P2Falg.mainTexture = ResourceManager.Load(CommonDefine.FlagPath(player.CountryCode), true) as Texture2D;
            }
        }

        if (m_P2Name != null)
        {
            m_P2Name.text = player.Name;
        }

        if (m_P2TrophyCount != null)
        {
            m_P2TrophyCount.text = player.Trophy.ToString();
        }

        // Releases the StartConnecting loop and StartOutAni, then starts the outro itself.
        m_IsMatchingCheck = true;

        OnMultiGameStart();
    }

    void GetUserProfileTexture2(bool success, Texture2D texture)
    {
        m_P2Image.mainTexture = texture;
    }
    #endregion

    /// <summary>
    ///  MiniGolfNetwork 클레스 에서 콜백 받음
    /// </summary>
    void OnMultiGameStart()
    {
        StartCoroutine(StartOutAni());
    }
    #endregion

    /// <summary>
    /// 매칭 취소버튼클릭
    /// </summary>
    public void OnCloseFunction()
    {
        StopAllCoroutines();

        m_IsMatchingCheck = false;

        AudioManager.Instance.StopAudioClip(m_SearchAudioClip, AudioType.Effect);
        MiniGolfAccountManager.Instance.GameClear();

        if (CommonDefine.IsAudioPlayable(CommonDefine.ePlayerPrefType.SoundBGMLobby))
        {
            AudioManager.Instance.BGMVolume(1);
        }

        if (null != m_PopupAni && null != m_PopupCancel)
        {
            m_PopupAni.Stop();
            m_PopupAni.Play(m_PopupCancel.name);
        }

        AudioManager.Instance.PlayAudioClip(m_MatchCancelAudioClip, AudioType.Effect);

        PrefabManager.Instance.panelMiniGolfMainStageSelect.OnMatchingOutAni();

        // Reads m_PopupCancel.length even when the null check above skipped playing it.
        Invoke("CancelAni", m_PopupCancel.length);
    }

    /// <summary>
    /// 팝업창 사라지기
    /// </summary>
    void CancelAni()
    {
        OutNow();
    }

    /// <summary>
    /// 스테이지 이미지 로드 후 함수
    /// </summary>
    void OnCompleteMachingIconTexture(bool is_default, string name, Object obj)
    {
        if (obj != null && m_MapImage != null)
        {
            m_MapImage.mainTexture = obj as Texture;
        }
    }

    /// <summary>
    /// 스테이지 이미지 로드 후 함수
    /// </summary>
    void OnCompleteNameIconTexture(bool is_default, string name, Object obj)
    {
        if (obj != null && m_StageNameImage != null)
        {
            m_StageNameImage.mainTexture = obj as Texture;
        }
    }

    /// <summary>
    /// 매칭 끝났을 때 애니시간 동안 대기후  다음 함수 실행
    /// </summary>
    IEnumerator StartOutAni()
    {
        while (!m_IsMatchingCheck)
        {
            yield return null;
        }

        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopAudioClip(m_SearchAudioClip, AudioType.Effect);
        AudioManager.Instance.PlayAudioClip(m_MatchAudioClip, AudioType.Effect);

        if (MiniGolfAccountManager.Instance.TutorialStep <= CommonDefine.TutorialStepTypes.Step3)
        {
            // The tutorial always shows the map from the "Tutorial_Map_2" config, loaded from
            // local resources instead of asset bundles.
            int tutoMapID = DataManager.Instance.GetCommonConfig<int>("Tutorial_Map_2");
            ReferenceTable.CRefStageMap stageMap = DataManager.Instance.GetGolfMapData(tutoMapID);
            if (stageMap != null)
            {
                if (m_MapImage != null)
                {
                    m_MapImage.mainTexture = ResourceManager.Load("UI/Stage/Tex_Tutorial2/" + stageMap.MatchingIconID, true) as Texture;
                }

                if (m_StageNameImage != null)
                {
                    string tutorialIntroIconID = stageMap.IntroIconID;
                    if (MiniGolfAccountManager.Instance.TutorialStep == CommonDefine.TutorialStepTypes.Step3)
                    {
                        // Step3 swaps every "2" in the intro icon ID for "3", so a single ID in
                        // the table serves both tutorial steps.
                        tutorialIntroIconID = tutorialIntroIconID.Replace("2", "3");
                    }
                    m_StageNameImage.mainTexture = ResourceManager.Load("UI/Stage/Tex_Tutorial2/" + tutorialIntroIconID, true) as Texture;
                }
            }
        }
        else
        {
            ReferenceTable.CRefStageMap stageMap = DataManager.Instance.GetGolfMapData(RoundManager.Instance.CurrRoundID);

            if (stageMap != null && m_MapImage != null)
            {
                // Both images load asynchronously; their callbacks may finish after the coin
                // animation has begun.
                ResourceManager.AssetBundleLoad(stageMap.MatchingIconID, CommonDefine.AssetBundleObjectTypes.StageTextureVs, OnCompleteMachingIconTexture);
                ResourceManager.AssetBundleLoad(stageMap.IntroIconID, CommonDefine.AssetBundleObjectTypes.StageTextureIntro, OnCompleteNameIconTexture);
            }
        }

        if (null != m_PopupAni && null != m_PopupOutroClip)
        {
            m_PopupAni.Stop();
            m_PopupAni.Play(m_PopupOutroClip.name);
        }

        // Blocks until OnAniEvent sets the flag, then clears it so a later match waits again.
        while (!m_IsCoinCheck)
        {
            yield return null;
        }

        m_IsCoinCheck = false;

        // The fee drains over the particle's duration plus start lifetime; with a 1.5 s duration,
        // 0.5 s lifetime and a 1000 fee, each side drops by 500 per second.
        float totaltime = m_CoinParticle.main.duration + m_CoinParticle.main.startLifetime.constant;
        AudioManager.Instance.PlayAudioClip(m_CoinMoveAudio, AudioType.Effect);

        ReferenceTable.CRefStage _info = DataManager.Instance.GetGolfStageData(m_CurrentStage, true);
        float _Addcoin = _info.EntryFee;
        float minusCoin = _Addcoin / totaltime;
        float _resultCoint = 0;

        while (totaltime > 0.0f && _Addcoin >= 0)
        {
            _Addcoin -= (minusCoin * Time.unscaledDeltaTime);
            // The pot grows twice as fast because both players' fees flow into it: in the example
            // it reaches about 2000 as each side reaches 0.
            _resultCoint += (minusCoin * Time.unscaledDeltaTime * 2);

            // Clamping to 0 keeps the loop condition true, so the loop ends on time rather than on
            // the fee.
            if (_Addcoin <= 0)
            {
                _Addcoin = 0;
            }

            if (m_P1bettingCount != null)
            {
                m_P1bettingCount.text = ((int)_Addcoin).ToString("n0");
            }

            if (m_P2bettingCount != null)
            {
                m_P2bettingCount.text = ((int)_Addcoin).ToString("n0");
            }

            if (m_AniBettingCount != null)
            {
                m_AniBettingCount.text = ((int)_resultCoint).ToString("n0");
            }

            // Unscaled time keeps the transfer running at real speed whatever the time scale is.
            totaltime -= Time.unscaledDeltaTime;
            yield return null;
        }

        AudioManager.Instance.PlayAudioClip(m_MatchEndAudioClip, AudioType.Effect);

        if (m_P1bettingCount != null)
        {
            m_P1bettingCount.text = "0";
        }
        if (m_P2bettingCount != null)
        {
            m_P2bettingCount.text = "0";
        }
        // Ends on the stage prize rather than the counted value, which can drift from frame
        // rounding.
        if (m_AniBettingCount != null)
        {
            m_AniBettingCount.text = _info.Prize.ToString("n0");
        }

        if (CommonDefine.IsAudioPlayable(CommonDefine.ePlayerPrefType.SoundBGMLobby))
        {
            AudioManager.Instance.BGMVolume(1);
        }

        // The game start path runs only while the match is still confirmed; after the popup
        // animation stops and one more frame passes, BGM stops and the panel closes with
        // isGameStart set.
        if (m_IsMatchingCheck)
        {
            while (m_PopupAni.isPlaying)
            {
                yield return null;
            }

            yield return null;

            AudioManager.Instance.StopBGM();

            m_isGameStart = true;
            OutNow();
        }
    }
    #region Back Key
    /// <summary>
    /// Back key sends the same once-only cancel request as the cancel button, but not while that
    /// button is hidden or during the in-game tutorial.
    /// </summary>
    public override void OnBackButton()
    {
        //취소버튼이 비활성화된 경우 옵션을 열지 않는다.
        if (m_CancelObject.activeSelf == false)
            return;

        if (MiniGolfAccountManager.Instance.IsTutorialIngame == true)
            return;

        if (m_isCancelSendPacket == false)
        {
            m_isCancelSendPacket = true;

            MiniGolfNetwork.Instance.CancelJoinStageReq();
        }
    }
    #endregion

    /// <summary>
    /// Sets the flag StartOutAni waits on before moving the coins.
    /// </summary>
    public void OnAniEvent()
    {
        m_IsCoinCheck = true;
    }

    private void SetVisibleCancelButton(bool isVisible)
    {
        if (m_CancelObject != null)
            m_CancelObject.SetActive(isVisible);
    }

    /// <summary>
    /// Success closes the popup; any other error hides the cancel button, except
    /// Match_Error_Not_Exist_Waiting_Player, which changes nothing here. The guard flag is reset in
    /// every case, allowing another request.
    /// </summary>
    private void OnCancelJoinStageAck(EErrorCode errorCode)
    {
        m_isCancelSendPacket = false;

        if (errorCode == EErrorCode.Success)
        {
            OnCloseFunction();
        }
        else if(errorCode != EErrorCode.Match_Error_Not_Exist_Waiting_Player)
        {
            //매칭제한 실패시는 팝업창을 닫지 않고, 취소버튼만 제거,원래 Event 발생시 로비에서 팝업이 처리된다.
            SetVisibleCancelButton(false);
        }
    }

    /// <summary>
    /// Set by StartAniCheck once the opponent is shown; ends the StartConnecting loop and lets
    /// StartOutAni run.
    /// </summary>
    private bool m_IsMatchingCheck = false;
    /// <summary>
    /// Set by OnAniEvent, cleared by StartOutAni after use.
    /// </summary>
    private bool m_IsCoinCheck = false;
    /// <summary>
    /// Set by StartConnecting after the intro and join request; StartAniCheck waits on it.
    /// </summary>
    private bool m_IsStartAni = false;

    /// <summary>
    /// Closes through the cancel path on any non-success code, without the error notice that
    /// OnJoinStage shows.
    /// </summary>
    private void OnJoinSingleStage(EErrorCode errorCode)
    {
        if (errorCode != EErrorCode.Success)
        {
            OnCloseFunction();
        }
    }
}
