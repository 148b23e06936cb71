using Nettention.Proud;

namespace GALNEVEX.NetworkCommon
{
    public enum EPacketEncryptType
    {
        None,
        Fast,
        Normal
    }


    /// <summary>
    /// A packet maps an object to and from a ProudNet Message, so FromMessage must read fields in
    /// the order ToMessage writes them.
    /// </summary>
    public interface IPacket
    {
        // get RMI id
        RmiID GetRmiID();

        // get Encrypt type
        EPacketEncryptType GetEncryptType();

        // object -> message
        Message ToMessage();

        // message -> object
        void FromMessage(Message cMsg);
    }
}
