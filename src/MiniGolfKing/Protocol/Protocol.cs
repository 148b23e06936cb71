/*
 * Declares game packet classes, each a CPacket tagged with its RmiID and encryption type and
 * carrying only public fields. CPacket serializes those fields in declaration order with no names
 * or tags, so adding, removing or reordering a field changes the wire format for both sides at
 * once. Reference fields are initialized because serialization calls GetType on every value and
 * throws on null.
 */
using System.Collections.Generic;
using GALNEVEX.NetworkCommon;
using Nettention.Proud;

namespace MiniGolfKing.Protocol
{
	/// <summary>
	/// Sent as an Int32 count followed by each CPopUpGiftInfo's public fields inline.
	/// </summary>
	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6027, EPacketEncryptType.None)]
	public class Pack_PopUpGiftInfo : CPacket
	{
		public List<CPopUpGiftInfo> listPopUpGiftInfo = new List<CPopUpGiftInfo>();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6030, EPacketEncryptType.None)]
	public class Pack_ResultRecvPopUpGift : CPacket
	{
		/// <summary>
		/// Enum fields travel as 32-bit ints.
		/// </summary>
		public EErrorCode eErrorCode;
		public long i64RecvGiftID;
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6031, EPacketEncryptType.None)]
	public class Pack_PlayerMatchRecordInfo : CPacket
	{
		/// <summary>
		/// The nested object's fields are written inline with no length prefix; decoding replaces
		/// this instance with a newly created one.
		/// </summary>
		public CPlayerMatchRecordInfo cPlayerMatchRecordInfo = new CPlayerMatchRecordInfo();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6032, EPacketEncryptType.None)]
	public class Pack_ResultPlayerProfile : CPacket
	{
		public EErrorCode eErrorCode;
		/// <summary>
		/// Follows the error code directly, so the reader must consume every field of
		/// CPlayerProfileInfo to stay aligned.
		/// </summary>
		public CPlayerProfileInfo cPlayerProfileInfo = new CPlayerProfileInfo();
	}


	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6033, EPacketEncryptType.None)]
	public class Pack_ResultInterlockFacebook : CPacket
	{
		public EErrorCode eErrroCode;
		public long i64InterlockedPID;
		/// <summary>
		/// Initialized to string.Empty so an unset token still serializes instead of throwing on
		/// null.
		/// </summary>
		public string strAccessKey = string.Empty;
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6034, EPacketEncryptType.None)]
	public class Pack_GemTreasureChestInfo : CPacket
	{
		public CGemTreasureChestInfo cGemTreasureChestInfo = new CGemTreasureChestInfo();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6035, EPacketEncryptType.None)]
	public class Pack_ResultSyncShop : CPacket
	{
		public EErrorCode eErrorCode;
		public List<int> listRestrictRefShopProductID = new List<int>();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6036, EPacketEncryptType.None)]
	public class Pack_SyncShopCurationInfo : CPacket
	{
		public long i64NextCurationTimeTick;
		public List<CShopCurationInfo> listShopCurationInfo = new List<CShopCurationInfo>();
	}

	/// <summary>
	/// The only packet here marked Fast, so SendMsg sends it with FastEncryptedReliableSend.
	/// </summary>
	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6037, EPacketEncryptType.Fast)]
	public class Pack_ResultBuyProductCheck : CPacket
	{
		public EErrorCode eErrorCode;
		public long i64PurchaseToken;
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6038, EPacketEncryptType.None)]
	public class Pack_ResultBuyProduct : CPacket
	{
		public EErrorCode eErrorCode;
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6039, EPacketEncryptType.None)]
	public class Pack_SyncShopOfferInfo : CPacket
	{
		public List<CShopOfferInfo> listShopOfferInfo = new List<CShopOfferInfo>();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6040, EPacketEncryptType.None)]
	public class Pack_ActiveOfferInfo : CPacket
	{
		/// <summary>
		/// Written as a bool ahead of the offer's fields.
		/// </summary>
		public bool bIsActive;
		public CShopOfferInfo cOfferInfo = new CShopOfferInfo();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6041, EPacketEncryptType.None)]
	public class Pack_ResultFriendInfo : CPacket
	{
		public EErrorCode eErrorCode;
		/// <summary>
		/// The two lists are written one after the other, each with its own count.
		/// </summary>
		public List<CFriendInfo> listFriendInfo = new List<CFriendInfo>();
		public List<CFriendGiftInfo> listFriendGiftInfo = new List<CFriendGiftInfo>();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6042, EPacketEncryptType.None)]
	public class Pack_ResultOpenGiftAndSend : CPacket
	{
		public EErrorCode eErrorCode;
		public List<CFriendInfo> listSendFriendInfo = new List<CFriendInfo>();
		public List<CFriendGiftInfo> listOpenGiftInfo = new List<CFriendGiftInfo>();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6043, EPacketEncryptType.None)]
	public class Pack_ResultSendGiftAndInvite : CPacket
	{
		public EErrorCode eErrorCode;
		public List<CFriendInfo> listSendFriendInfo = new List<CFriendInfo>();
		/// <summary>
		/// A list of strings: the count, then each string through Message.Write(string).
		/// </summary>
		public List<string> listInviteFacebookUserID = new List<string>();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6044, EPacketEncryptType.None)]
	public class Pack_FriendGiftInfo : CPacket
	{
		public List<CFriendGiftInfo> listRemoveGiftInfo = new List<CFriendGiftInfo>();
		public List<CFriendGiftInfo> listAddGiftInfo = new List<CFriendGiftInfo>();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6045, EPacketEncryptType.None)]
	public class Pack_FriendInfo : CPacket
	{
		public List<CFriendInfoWithNickName> listAddFriendInfo = new List<CFriendInfoWithNickName>();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6046, EPacketEncryptType.None)]
	public class Pack_PlayerRewardInfo : CPacket
	{
		public List<CPlayerRewardInfo> listPlayerRewardInfo = new List<CPlayerRewardInfo>();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6047, EPacketEncryptType.None)]
	public class Pack_ResultPlayerReward : CPacket
	{
		public EErrorCode eErrorCode;
		public EPlayerRewardType eRewardType;
		public CPlayerRewardInfo cPlayerRewardInfo = new CPlayerRewardInfo();
	}

	[global::GALNEVEX.NetworkCommon.ProtocolPacket((global::Nettention.Proud.RmiID)6049, EPacketEncryptType.None)]
	public class Pack_PlayerConfigInfo : CPacket
	{
		/// <summary>
		/// Encoded as an Int32 count, then key and value alternately, each key as a 32-bit enum
		/// value; two entries give count, key, value, key, value. A repeated key in incoming data
		/// makes decoding throw.
		/// </summary>
		public Dictionary<EPlayerConfigType, int> DicConfig = new Dictionary<EPlayerConfigType, int>();
	}

}
