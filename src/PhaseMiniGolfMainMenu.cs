/*
 * Main-menu phase: on entry it calls GameClear on the account manager, turns input off, and opens
 * the stage-select panel together with the top and bottom panels. The panel properties forward to
 * PrefabManager's instance on every access, so this phase keeps no panel references of its own.
 */
using Prime31;
using UnityEngine;
using MiniGolfKing.Client;

public class PhaseMiniGolfMainMenu : PhaseBase
{
    public PanelMiniGolfMainStageSelect panelMiniGolfMainStageSelect
    {
        get { return PrefabManager.Instance.panelMiniGolfMainStageSelect; }
    }

    public PanelMiniGolfMainTop panelMiniGolfMainTop
    {
        get { return PrefabManager.Instance.panelMiniGolfMainTop; }
    }

    public PanelMiniGolfMainBottom panelMiniGolfMainBottom
    {
        get { return PrefabManager.Instance.panelMiniGolfMainBottom; }
    }

    public PanelMiniGolfMainEquip panelMiniGolfMainEquip
    {
        get { return PrefabManager.Instance.panelMiniGolfMainEquip; }
    }

    protected override void OnInit()
    {
    }

    protected override void OnEnter()
    {
        MiniGolfAccountManager.Instance.GameClear();

        InputManager.Instance.SetActive(false);

        UIPopupPanelManager.Play(panelMiniGolfMainStageSelect, new UIPopupPanel[] { panelMiniGolfMainTop, panelMiniGolfMainBottom });
    }

    protected override void OnLeave()
    {
    }
}
