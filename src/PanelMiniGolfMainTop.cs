/*
 * Drives the top bar of the mini golf main screen. It shows the account's coin and gem totals,
 * opens the shop from the coin and cash buttons, and plays reward effects. Awake subscribes
 * RefreshInfo to the account manager's player-info event, so the labels redraw whenever that event
 * fires. Each OnIn redraws the totals and hides all reward effects. It then replays the trophy and
 * coin effects only when offsets are pending and the unlocked stage is unchanged since the
 * previous OnIn. GetEquipItem fills the equipment icon slots and hands their count to the GetItem
 * coroutine, which shows the icons one by one and then hides them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelMiniGolfMainTop : UIPopupPanel
{
    [SerializeField,Tooltip("코인을 구매할 수 있는 버튼")]
    public GameObject m_CoinBtn;

    [SerializeField,Tooltip("캐쉬를 구매할 수 있는 버튼")]
    public GameObject m_CashBtn;

    [SerializeField, Tooltip("코인 판넬")]
    public UILabel m_LabelCoin;

    [SerializeField, Tooltip("캐시 판넬")]
    public UILabel m_LabelCash;

    [SerializeField, Tooltip("코인 획득 시의 이펙트")]
    public GameObject m_GetCoinEffect;

    [SerializeField, Tooltip("트로피 획득 시의 이펙트")]
    public GameObject m_GetTrophyEffect;

    [SerializeField, Tooltip("캐시 획득 시의 이펙트")]
    public GameObject m_GetCashEffect;

    [SerializeField, Tooltip("코인 획득 파티클")]
    public ParticleSystem[] m_CoinParticle;

    [SerializeField, Tooltip("캐시 획득 파티클")]
    public ParticleSystem[] m_CashParticle;

    [SerializeField, Tooltip("트로피 획득 파티클")]
    public ParticleSystem[] m_TrophyParticle;

    [SerializeField]
    public UIClubEquipInfoProperty[] m_GetEquipItem;

    [SerializeField, Tooltip("참가 시 에니메이션")]
    public Animation m_MatchingAni;

    [SerializeField, Tooltip("참가중 in 클립")]
    public AnimationClip m_MatchingInAniClip;

    [SerializeField, Tooltip("참가중 out 클립")]
    public AnimationClip m_MatchingOutAniClip;

    [SerializeField, Tooltip("코인 획득 사운드")]
    public AudioClip m_GetCoinSound;

    [SerializeField, Tooltip("캐쉬 획득 사운드")]
    public AudioClip m_GetCashSound;

    [SerializeField, Tooltip("트로피 획득 사운드")]
    public AudioClip m_GetTrophySound;

    /// <summary>
    /// Unlocked last stage recorded at the previous OnIn; it starts at 0, so the first OnIn shows
    /// rewards only if the manager's value is also 0.
    /// </summary>
    private int m_UnlockLastStageID;

    void Awake()
    {
        MiniGolfAccountManager.Instance.SetPlayerInfoEvent += RefreshInfo;

        if( m_CoinBtn != null )
        {
            // Both buttons share one handler, which tells them apart by comparing the clicked
            // object.
            UIEventListener.Get(m_CoinBtn).onClick = OnClickFunction;
        }
        if( m_CashBtn != null )
        {
            UIEventListener.Get(m_CashBtn).onClick = OnClickFunction;
        }
    }

    void OnClickFunction(GameObject go)
    {
        if( m_CoinBtn == go )
        {
            ShopManager.Instance.OnShopOpen( EShopSectionType.Property, EItemType.Coin );
        }

        if( m_CashBtn == go )
        {
            ShopManager.Instance.OnShopOpen( EShopSectionType.Property, EItemType.Cash );
        }
    }

    protected override void OnIn(bool isFirstCall)
    {
        SetUserInfo();

        // All three effects are switched off first, so nothing left over from an earlier visit
        // stays on screen.
        ActiveGetCoin(false);
        ActiveGetTrophy(false);
        ActiveGetCash(false);

        // Rewards show only if no new stage was unlocked since the last OnIn. For example, stored
        // 5 and manager 5 plays the pending effects. Stored 5 and manager 6 skips them and leaves
        // the offsets untouched, so they play on the next OnIn, when both values are 6.
        if( m_UnlockLastStageID == MiniGolfAccountManager.Instance.UnlockLastStageID )
        {
            if( GolfPlayerManager.Instance.OffsetTrophy > 0 )
            {
                ActiveGetTrophy(true);
                // Clearing the offset once shown stops the same gain from replaying on the next
                // OnIn.
                GolfPlayerManager.Instance.OffsetTrophy = 0;
            }                
            if( GolfPlayerManager.Instance.OffsetCoin > 0 )
            {
                ActiveGetCoin(true);
                GolfPlayerManager.Instance.OffsetCoin = 0;
            }          
        }
        // Recorded after the check, so the comparison always uses the value from the previous
        // OnIn.
        m_UnlockLastStageID = MiniGolfAccountManager.Instance.UnlockLastStageID;

        // Hides any equipment icons still showing from a GetItem run that did not finish.
        for( int i = 0; i < m_GetEquipItem.Length; i++)
        {
            if( m_GetEquipItem[i] != null )
            {
                m_GetEquipItem[i].gameObject.SetActive(false);
            }          
        }
    }
    
    /// <summary>
    /// Clips are played by name, so each one must be registered on m_MatchingAni under that name.
    /// </summary>
    public void OnMatchingAnimation(bool _isIn)
    {
        if( m_MatchingAni != null )
        {
            if( _isIn )
            {
                if( m_MatchingInAniClip != null )
                    m_MatchingAni.Play(m_MatchingInAniClip.name);
            }
            else
            {
                if( m_MatchingOutAniClip != null )
                    m_MatchingAni.Play(m_MatchingOutAniClip.name);
            }
        }
    }

    public void OnInitMatchingAnimation()
    {
        if( m_MatchingAni != null )
        {
            if (m_MatchingOutAniClip != null)
                UIUtility.InitAnimation(m_MatchingAni, m_MatchingOutAniClip.name, 0f);
        }
    }

    /// <summary>
    /// Shared by the three Active methods. It switches the effect object on or off and, only when
    /// switching on, plays the sound and every non-null particle system; a null effect skips the
    /// sound and particles as well.
    /// </summary>
    private void OnGetAni( bool _isActive, GameObject _effect, AudioClip _getSound, ParticleSystem[] _praticle )
    {
        if( _effect != null )
        {
            _effect.SetActive(_isActive);

            if( _isActive )
            {
                AudioManager.Instance.PlayAudioClip(_getSound, AudioType.Effect);

                if (_effect.activeSelf)
                {
                    for (int i = 0; i < _praticle.Length; i++)
                    {
                        if(_praticle[i] != null)
                        {
                            _praticle[i].Play();
                        }    
                    }
                }               
            }
        }
    }
    
    public void ActiveGetCoin(bool _isActive)
    {
        OnGetAni(_isActive, m_GetCoinEffect, m_GetCoinSound, m_CoinParticle);
    }

    public void ActiveGetTrophy(bool _isActive)
    {
        OnGetAni(_isActive, m_GetTrophyEffect, m_GetTrophySound, m_TrophyParticle);
    }

    public void ActiveGetCash(bool _isActive)
    {
        OnGetAni(_isActive, m_GetCashEffect, m_GetCashSound, m_CashParticle);
    }

    protected override void OnOut()
    {
    }

    public void SetUserInfo(bool _isSound = false)
    {
        // The n0 format adds group separators and drops decimals for the current culture; for
        // example, 12345 shows as 12,345 in English.
        m_LabelCoin.text = MiniGolfAccountManager.Instance.Coin.ToString("n0");
        m_LabelCash.text = MiniGolfAccountManager.Instance.Gem.ToString("n0");

        if(_isSound)
        {
            // The buy sound is opt-in; OnIn and RefreshInfo both call with the default false.
            AudioManager.Instance.PlayBuySound();
        }
    }
    /// <summary> 유저데이터 새로고침(ex. 상점으로 코인 캐쉬를 구입했을때) </summary>
    void RefreshInfo()
    {
        SetUserInfo();
    }

    public void GetEquipItem(EquipItemInfo[] infoArray)
    {
        // The loop runs over infoArray, so it must not hold more entries than m_GetEquipItem has
        // slots. Each slot is initialised with null as the second argument.
        for( int i = 0; i < infoArray.Length; i++)
        {
            if( m_GetEquipItem[i] != null )
            {
                m_GetEquipItem[i].InitEquipInfo(infoArray[i], null);
            }
        }
        // The coroutine gets the same count, so it reveals exactly the slots just filled.
        StartCoroutine(GetItem(infoArray.Length));
    }

    /// <summary> 장비 획득 시 count 개의 아이콘이 보이고 잠시 후 숨깁니다. </summary>
    IEnumerator GetItem( int count )
    {
        // One icon appears every 0.1 s, and the wait also runs for null slots. For example, three
        // items take 0.3 s to appear, stay for 1 s, and then hide together.
        for( int i = 0; i < count; i++)
        {
            if (m_GetEquipItem[i] != null)
            {
                m_GetEquipItem[i].gameObject.SetActive(true);
            }           
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1f);

        for( int i = 0; i< count; i++)
        {
            if (m_GetEquipItem[i] != null)
            {
                m_GetEquipItem[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary> 상점구매 버튼 상태 핸들러 </summary>
    public void ShowBuyBtns( bool isShow )
    {
        // Shows or hides both shop buttons together; unassigned buttons are skipped.
        if (m_CoinBtn != null)
        {
            m_CoinBtn.SetActive(isShow);
        }
        if (m_CashBtn != null)
        {
            m_CashBtn.SetActive(isShow);
        }
    }
}
