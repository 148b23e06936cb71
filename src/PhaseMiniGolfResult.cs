/*
 * Result phase: on entry it closes the touch-defence layer, initialises and opens the result
 * panel, then a coroutine waits frame by frame until the panel is active before handing it both
 * players. On leave it calls GameClear, stops the interstitial ad and sets the rating-popup flag.
 */
using UnityEngine;
using System.Collections;
using MiniGolfKing.Client;

public class PhaseMiniGolfResult : PhaseBase
{
    public PanelMiniGolfResult panelMiniGameResult
    {
        get { return PrefabManager.Instance.panelMiniGolfResult; }
    }

    protected override void OnInit()
    {
    }

    protected override void OnEnter()
    {
        UIPopupPanelManager.Instance.CloseTouchDefence();

        panelMiniGameResult.InitPanel();
        UIPopupPanelManager.Play(panelMiniGameResult);
        StartCoroutine(StartPanelCoroutine());
    }

    private IEnumerator StartPanelCoroutine()
    {
        while (panelMiniGameResult._activeSelf == false)
        {
            yield return null;
        }

        panelMiniGameResult.Play(GolfPlayerManager.Instance.GetPlayer(CommonDefine.PlayerTurn.Player1), GolfPlayerManager.Instance.GetPlayer(CommonDefine.PlayerTurn.Player2));
    }

    protected override void OnLeave()
    {
        MiniGolfAccountManager.Instance.GameClear();

        // 광고 프리로드 끄기 (없어질 때 한번 끄기)
        MonoSingleton<AdManager>.Instance.StopInterstitial();
        PanelPopupRate.PlayPopupRate = true;
    }
}
