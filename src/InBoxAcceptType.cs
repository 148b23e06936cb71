/// <summary>
/// What an inbox gift slot offers: accept, accept and send one back, or wait for the open cooldown.
/// </summary>
public enum InBoxAcceptType
{
    Accept,
    Accept_Send,
    OpenCooldown,
}
