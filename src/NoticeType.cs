/// <summary>
/// The message that PanelPopupCommon shows in a notice popup.
/// </summary>
public enum NoticeType
{
    ComingSoon,
    JewelEnough,
    CoinEnough,
    VideoAdEnough,
    VideoAdInterrupt,
    ErrorCode,
    NetworkUnStable,
    UpdateApp,
    ForceUpdateApp,
    GameQuit,
    PatchFail,
    PurchaseFail,
}
