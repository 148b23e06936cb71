/// <summary>
/// The buttons of a notice popup: Ok alone, Cancel and Ok, or Ok and Close.
/// </summary>
public enum NoticeButtonType
{
    Ok,
    CancelOk,
    OkClose,
}
