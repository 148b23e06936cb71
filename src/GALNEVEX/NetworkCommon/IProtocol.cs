namespace GALNEVEX.NetworkCommon
{
    /// <summary>
    /// Marks a protocol class: a class with a ProtocolDirectionAttribute whose public const RmiID
    /// fields name the messages of one direction. CProtocolMethodManager finds these classes by
    /// this interface, and CProtocolSender / CProtocolReceiver read their constants.
    /// </summary>
    public interface IProtocol
    {
    }

    /// <summary>
    /// A class that handles received messages in its non-public instance methods marked with
    /// ProtocolMethodAttribute, and is driven each frame through Update.
    /// </summary>
    public interface IProtocolMethod
    {
        void Update();
    }

    /// <summary>
    /// An attribute that binds a handler method to the RMI ID it handles.
    /// </summary>
    public interface IProtocolMethodAttribute
    {
        Nettention.Proud.RmiID rmiID { get; }
    }
}
