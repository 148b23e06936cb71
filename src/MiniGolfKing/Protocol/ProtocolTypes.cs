namespace MiniGolfKing.Protocol
{
    /// <summary>
    /// States of the in-match actions that one player's client mirrors to the other
    /// (Pack_ArrowAction, Pack_BallSpinAction, Pack_EquipInventoryAction).
    /// </summary>
    public static class CAction
    {
        public enum EArrowState
        {
            None = 0,
            Drag,
            Rotation,
            ThrowBall,
            Cancel,
            TimeOut,
        }

        public enum EBallSpinState
        {
            Open = 0,
            Click,
            Close,
        }

        public enum EInventoryState
        {
            Open = 0,
            Drag,
            Click,
            Close,
        }
    }

    // The classes below travel inside packets: CPacket writes their public fields in declaration
    // order, so reordering or inserting a field changes the wire layout for both sides. Strings
    // start empty because a null field cannot be written.

    /// <summary>
    /// A map the client has already downloaded, listed in Pack_JoinStage so the server picks one of
    /// them (CRefStageMap.ID).
    /// </summary>
    public class CMapInfo
    {
        public int i32StageMapID;
    }

    /// <summary>
    /// A friend who also plays, with the last times a gift was sent to and opened from them.
    /// </summary>
    public class CFriendInfo
    {
        public long i64PID;
        public string strFacebookUserID = string.Empty;
        public long i64LastGiftSendTimeTick;
        public long i64LastGiftOpenTimeTick;
    }

    /// <summary>
    /// CFriendInfo with the friend's display name, sent when a friend is added.
    /// </summary>
    public class CFriendInfoWithNickName
    {
        public long i64PID;
        public string strFacebookUserID = string.Empty;
        public string strFacebookFullName = string.Empty;
        public long i64LastGiftSendTimeTick;
        public long i64LastGiftOpenTimeTick;
    }

    /// <summary>
    /// A gift waiting in the inbox, from the friend with this PID.
    /// </summary>
    public class CFriendGiftInfo
    {
        public long i64FriendPID;
        public EFriendGiftType eGiftType;
    }

    /// <summary>
    /// An offer of a shop section; i32ID is the stage the offer belongs to, and the offer runs from
    /// i64ActivationTimeTick for the table's active period.
    /// </summary>
    public class CShopOfferInfo
    {
        public EShopSectionType eSectionType;
        public int i32ID;
        public long i64ActivationTimeTick;
    }

    /// <summary>
    /// How many times the player has received the reward with this ID.
    /// </summary>
    public class CPlayerRewardInfo
    {
        public int i32RewardID;
        public int i32Count;
    }
}
