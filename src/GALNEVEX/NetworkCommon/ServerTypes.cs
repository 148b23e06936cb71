namespace GALNEVEX.NetworkCommon
{
    /// <summary>
    /// The kind of server at one end of a protocol. None stands for a client, so a protocol from
    /// None to Game is client-to-game-server and one from None to None is client-to-client.
    /// Each value must fit in a byte, because CProtocolMethodManager packs it into a direction key.
    /// </summary>
    public enum EServerType
    {
        None = 0,
        Game,
    }

    /// <summary>
    /// Session a protocol travels on, decided by ProtocolDirectionAttribute: Client when either end
    /// is a client (EServerType.None), P2P between two servers. Must fit in a byte, like
    /// EServerType.
    /// </summary>
    public enum ESessionType
    {
        Client = 0,
        P2P,
    }
}
