namespace GALNEVEX.NetworkCommon
{
    /// <summary>
    /// Each call registers one direction for one server type; the bool reports whether registration
    /// succeeded.
    /// </summary>
    public interface IProtocolProcessor
    {
        // Packet Sender 등록
        bool RegistProtocolSender(EServerType eDestinationServerType);


        // Packet Receiver 등록
        bool RegistProtocolReceiver(EServerType eOriginServerType);
    }
}
