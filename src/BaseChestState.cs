/// <summary>
/// State of a victory chest slot. None until the slot is first filled from the server; Empty when
/// it holds no chest; Lock until the player starts opening it; Waiting while the open timer runs;
/// Open when it can be opened; Complete when nothing is left to do with it (its popup only closes).
/// </summary>
public enum BaseChestState
{
    None,
    Empty,
    Lock,
    Waiting,
    Open,
    Complete,
}
