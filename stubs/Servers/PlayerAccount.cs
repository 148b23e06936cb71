// Part of the game server stand-in (the real game server is not available here): one player's state,
// kept in the stand-in's players file between runs. Only what the login and main-menu messages carry.
using System.Collections.Generic;
using System.Text.Json.Serialization;
using MiniGolfKing.Protocol;

namespace Servers
{
    public sealed class PlayerAccount
    {
        public long PID;
        public string AccessKey = string.Empty;
        public string DeviceID = string.Empty;
        public string LanguageCode = string.Empty;
        public string BuildVersion = string.Empty;

        public string Nickname = string.Empty;
        public string FacebookUserID = string.Empty;
        public string FacebookFullName = string.Empty;
        public string CountryCode = string.Empty;

        public int Level = 1;
        public int Exp;
        public long Coin;
        public long Cash;
        public byte FreeChestCnt;
        public long LastChargeFreeChestTimeTick;
        public long PaymentAmount;
        public byte TutorialStep;

        public List<CEquipItemInfo> Equips = new List<CEquipItemInfo>();
        public List<CVictoryTreasureChest> VictoryChests = new List<CVictoryTreasureChest>();
        public int MaxUnlockStageID;
        public List<CPlayerStageRecordInfo> StageRecords = new List<CPlayerStageRecordInfo>();
        public CPlayerMatchRecordInfo MatchRecord = new CPlayerMatchRecordInfo();
        public List<long> FriendPIDs = new List<long>();
        public List<CFriendGiftInfo> Gifts = new List<CFriendGiftInfo>();
        public Dictionary<EPlayerConfigType, int> Config = new Dictionary<EPlayerConfigType, int>();

        // Facebook and friends, gift box, ranking, options: for each friend, when this player
        // last sent them a gift and opened one of theirs; the Facebook ids invited; rewards given (id:
        // times); the league division and the league season it was last in.
        public List<CFriendInfo> FriendGiftTicks = new List<CFriendInfo>();
        public List<string> InvitedFacebookUserIDs = new List<string>();
        public Dictionary<int, int> RewardCounts = new Dictionary<int, int>();
        public byte DivisionID = 1;
        public int LeagueSeasonNum;

        /// <summary>Game-server host id of the live connection, or HostID_None.</summary>
        [JsonIgnore]
        public Nettention.Proud.HostID Host = Nettention.Proud.HostID.HostID_None;
        [JsonIgnore]
        public long LastHeartBeatTick;
        [JsonIgnore]
        public int HeartBeatCount;

        // The match jobs: the place in the victory chest order table.
        public int VictoryChestOrder;

        [JsonIgnore]
        public int AccrueTrophy
        {
            get
            {
                int sum = 0;
                foreach (CPlayerStageRecordInfo record in StageRecords)
                    sum += record.i32AccrueTrophy;
                return sum;
            }
        }

        // The main menu's goods jobs: gem chest, shop, rewards, popup gifts.
        public int GemChestAmount;
        public int GemChestStageID;
        public long NextCurationTimeTick;
        public List<CShopCurationInfo> Curations = new List<CShopCurationInfo>();
        public List<CShopOfferInfo> Offers = new List<CShopOfferInfo>();
        /// <summary>Products bought that cannot be bought again (Repurchaseable 0).</summary>
        public List<int> BoughtProductIDs = new List<int>();
        /// <summary>Purchase tokens handed out by BuyProductCheck and not yet used.</summary>
        public List<long> PurchaseTokens = new List<long>();
        /// <summary>Store order ids whose receipts were credited.</summary>
        public List<string> UsedOrderIDs = new List<string>();
        public Dictionary<int, CPlayerRewardInfo> Rewards = new Dictionary<int, CPlayerRewardInfo>();
        public Dictionary<int, long> RewardTimeTicks = new Dictionary<int, long>();
        public List<CPopUpGiftInfo> PopUpGifts = new List<CPopUpGiftInfo>();

        [JsonIgnore]
        public int Trophy
        {
            get
            {
                int sum = 0;
                foreach (CPlayerStageRecordInfo record in StageRecords)
                    sum += record.i32Trophy;
                return sum;
            }
        }
    }
}
