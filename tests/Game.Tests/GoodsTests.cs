/*
 * Checks the main menu's goods in two ways: through scripted runs of the game, and by sending
 * packets straight to the game server through CNetworkManager. GoodsTests builds each script from
 * click, wait, show and quit lines. It splits RunStart's output on "--- show", so piece n holds
 * what the n-th show printed and piece 0 what came before the first show. It then reads the
 * players file as JSON to check what was kept. GoodsRuleTests connects and logs in once per test
 * in its constructor and collects every reply in m_replies. It changes and reads the server's own
 * PlayerAccount object directly, and it resets Engine and the network manager before and after
 * each test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Client;
using MiniGolfKing.Protocol;
using Nettention.Proud;
using Prime31;
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main menu's goods jobs of a returning player, through the start: chests, equipment, shop,
    /// rewarded video, server gifts; each change shown in the top panel and kept to the next start.
    /// </summary>
    public class GoodsTests : StartRun
    {
        /// <summary>
        /// Paths of the created panel objects as the show dump prints them; assertions join a path
        /// with a member name, for example Top + "m_LabelCoin label", to match one printed line.
        /// </summary>
        const string Main = "PrefabManager/m_tfParent/PanelMain(Clone)/";
        const string Top = "PrefabManager/m_tfParent/PanelMainTop(Clone)/";
        const string Chest = "PrefabManager/m_tfParent/PanelOpenChest(Clone)/";
        /// <summary>
        /// One press of the chest screen's skip button plus a short wait; each Skip moves on one
        /// card, so OpenFreeChest's five Skips step through the free chest's cards after the first
        /// show.
        /// </summary>
        const string Skip = "click " + Chest + "m_AniSkipBtn\nwait 100\n";

        /// <summary>Opens the free chest and goes through its goods (two of them unlock new equips).</summary>
        const string OpenFreeChest = "click " + Main + "m_FreeChestOpenBtn\nwait 120\nclick " + Chest + "m_ScreenOpenBtnOjbect\nwait 40\nshow\nwait 60\n" + Skip + Skip + Skip + Skip + Skip;

        /// <summary>
        /// Reads the players file again on every call, so it sees what the last run saved; the
        /// returning player is the first element of the file's top-level array.
        /// </summary>
        JsonObject Account()
        {
            return (JsonObject)JsonNode.Parse(File.ReadAllText(m_playersFile))[0];
        }

        /// <summary>
        /// Writes the whole document through Root, so an edit to the account object keeps the other
        /// players in the file.
        /// </summary>
        void SaveAccount(JsonObject account)
        {
            File.WriteAllText(m_playersFile, account.Root.ToJsonString());
        }

        [Fact]
        public void FreeChestGivesItsGoodsThenWaitsForItsTimer()
        {
            // Runs its RunStart calls in order: the second start reads the timer and coins the
            // first one saved.
            ReturningPlayer();
            // shows[1] is printed on the chest screen after the first card opens, shows[2] after
            // the five skips, and shows[3] after the free chest button is pressed a second time.
            string[] shows = RunStart("wait 500\n" + OpenFreeChest + "show\nclick " + Main + "m_FreeChestOpenBtn\nwait 60\nshow\nquit\n").Split("--- show");

            // The chest's coins, then its cards: a new ball and driver and more of the starter driver.
            Assert.Contains(Chest + "m_OpenCardNameLabel label \"Coin\"", shows[1]);
            // The coin card's x100 takes the top panel from 1,000 to the 1,100 checked next.
            Assert.Contains(Chest + "m_OpenCardCountLabel label \"x100\"", shows[1]);
            Assert.Contains(Top + "m_LabelCoin label \"1,100\"", shows[2]);
            // The recharge has just started: a few seconds into a 240-minute wait the label rounds
            // down to 3h 59m.
            Assert.Contains(Main + "m_FreeChestOpenTimeLabel label \"3h 59m\"", shows[2]);
            Assert.Contains(Main + "m_FreeChestSprite[0] sprite ChestFreeEmpty", shows[2]);
            // Opened again before its timer: nothing opens, the timer stays.
            Assert.DoesNotContain(Chest, shows[3]);
            Assert.Contains(Main + "m_FreeChestOpenTimeLabel label \"3h 59m\"", shows[3]);
            JsonObject account = Account();
            // The free chest count saved is 0 after the one chest.
            Assert.Equal(0, (int)account["FreeChestCnt"]);
            // Seven equips are saved after the chest, so the two new cards each added an equip
            // entry.
            Assert.Equal(7, ((JsonArray)account["Equips"]).Count);
            Assert.Contains("[201,3]", CardsOf(account));
            Assert.Contains("[202,2]", CardsOf(account));
            Assert.Contains("[102,2]", CardsOf(account));

            // The recharge time (240 minutes) later the next start has a free chest again; the coins kept.
            account["LastChargeFreeChestTimeTick"] = (long)account["LastChargeFreeChestTimeTick"] - TimeSpan.FromMinutes(240).Ticks;
            SaveAccount(account);
            // Here the show runs before the chest opens, so "later" holds the refilled chest
            // sprite and the kept 1,100 coins, and then the chest screen's x100.
            string later = RunStart("wait 500\nshow\n" + OpenFreeChest + "quit\n");
            Assert.Contains(Top + "m_LabelCoin label \"1,100\"", later);
            // The trailing newline makes the match exact, so a ChestFreeEmpty sprite would not
            // pass this check.
            Assert.Contains(Main + "m_FreeChestSprite[0] sprite ChestFree\n", later);
            Assert.Contains(Chest + "m_OpenCardCountLabel label \"x100\"", later);
            // 1,100 kept from the first start plus this chest's 100.
            Assert.Equal(1200, (long)Account()["Coin"]);
        }

        [Fact]
        public void EquipsAnotherBallAndClubAndUpgradesAClubOnlyWithEnoughCoins()
        {
            const string Equip = "PrefabManager/m_tfParent/PanelEquipment(Clone)/";
            // Confirms an upgrade in the equip popup; used twice, once for a level the player can
            // pay for and once for one they can't.
            const string Popup = "click PrefabManager/m_tfParent/PanelPopupEquip(Clone)/m_btnUpgrade\nwait 30\n";
            // Confirms the compare popup's select, which makes the clicked item the equipped one.
            const string Select = "click PrefabManager/m_tfParent/PanelPopupEquipCompare(Clone)/m_btnSelect\nwait 30\n";
            ReturningPlayer();
            // The chest is opened first so the new ball, driver and cards exist. The "#2" suffix
            // picks the second grid item by the path's index form.
            string[] shows = RunStart("wait 500\n" + OpenFreeChest + "click PrefabManager/m_tfParent/PanelMainBottom(Clone)/m_EquipBtn\nwait 60\n"
                // The starter driver has the cards and the coins (20) for level 2.
                + "click " + Equip + "m_equippedDriver/btnDefault\nwait 10\nclick " + Equip + "m_equippedDriver/btnUpgradeSelected\nwait 30\n" + Popup + "show\n"
                + "click " + Equip + "m_BallGroup/m_ParnetGrid/m_BaseClubItem(Clone)#2\nwait 30\n" + Select
                + "click " + Equip + "m_DriverGroup/m_ParnetGrid/m_BaseClubItem(Clone)#2\nwait 30\n" + Select
                // The long driver's level 2 costs 5000 coins.
                + "click " + Equip + "m_equippedDriver/btnDefault\nwait 10\nclick " + Equip + "m_equippedDriver/btnUpgradeSelected\nwait 30\n" + Popup + "show\nquit\n").Split("--- show");

            // shows[1] is the chest's first card screen; shows[2] follows the paid upgrade and
            // shows[3] follows the two selects and the refused upgrade.
            Assert.Contains("PanelEquipLevelup(Clone)/m_ItemName label \"Starter Driver\"", shows[2]);
            Assert.Contains("PanelEquipLevelup(Clone)/m_CurrentLv label \"2\"", shows[2]);
            // 1,100 after the chest, less the 20 coins for level 2.
            Assert.Contains(Top + "m_LabelCoin label \"1,080\"", shows[2]);
            Assert.Contains(Equip + "m_equippedBall/labelEquipName label \"Spin Ball\"", shows[3]);
            Assert.Contains(Equip + "m_equippedDriver/labelEquipName label \"Long Driver\"", shows[3]);
            // 1,080 coins are short of the long driver's 5,000, so the shop prompt appears and the
            // coin label below stays the same.
            Assert.Contains("PanelPopupCommon(Clone)/m_NoticeLabel label \"Not enough coins. Buy more in the shop?\"", shows[3]);
            Assert.Contains(Top + "m_LabelCoin label \"1,080\"", shows[3]);

            // A fresh start with no chest opened: the equips, the level and the coins must come
            // from the saved account alone.
            string next = RunStart("wait 500\nclick PrefabManager/m_tfParent/PanelMainBottom(Clone)/m_EquipBtn\nwait 60\nshow\nquit\n");
            Assert.Contains(Top + "m_LabelCoin label \"1,080\"", next);
            Assert.Contains(Equip + "m_equippedBall/labelEquipName label \"Spin Ball\"", next);
            Assert.Contains(Equip + "m_equippedDriver/labelEquipName label \"Long Driver\"", next);
            // Only one grid item's level is checked here: the upgraded starter driver's level 2.
            Assert.Contains(Equip + "m_DriverGroup/m_ParnetGrid/m_BaseClubItem(Clone)/labelLevel label \"2\"", next);
        }

        [Fact]
        public void BuysCoinsWithGoldBarsAndAnUnpaidStorePurchaseChangesNothing()
        {
            const string Shop = "PrefabManager/m_tfParent/PanelShop(Clone)/m_TrParent/";
            ReturningPlayer();
            // shows[1] is the shop as first drawn, shows[2] follows the coin purchase confirmed in
            // the money popup, and shows[3] follows pressing the real-money product's button.
            string[] shows = RunStart("wait 500\nclick PrefabManager/m_tfParent/PanelMainBottom(Clone)/m_ShopBtn\nwait 60\nshow\n"
                + "click " + Shop + "01/m_TrParent/01/m_BuyObject\nwait 30\nclick PrefabManager/m_tfParent/PanelPopupCommonMoney(Clone)/BtnBuy\nwait 60\nshow\n"
                + "click " + Shop + "02/m_TrParent/01/m_BuyMoneyBtn\nwait 60\nshow\nquit\n").Split("--- show");

            Assert.Contains(Shop + "01/m_TrParent/01/m_ItemName label \"Pile of Coins\"", shows[1]);
            Assert.Contains(Shop + "01/m_TrParent/01/m_PriceCount label \"10\"", shows[1]);
            // The real-money product in section 02 shows a price label; its US$ 4.99 matches the
            // 499 payment amount credited in GoodsRuleTests.
            Assert.Contains(Shop + "02/m_TrParent/01/m_PriceMoneyCount label \"US$ 4.99\"", shows[1]);
            // 1000 coins for 10 gold bars, taken once.
            Assert.Contains(Top + "m_LabelCoin label \"2,000\"", shows[2]);
            Assert.Contains(Top + "m_LabelCash label \"20\"", shows[2]);
            // The store answers unpaid: the server's token was given, no receipt came, nothing changed.
            Assert.Contains(Top + "m_LabelCoin label \"2,000\"", shows[3]);
            Assert.Contains(Top + "m_LabelCash label \"20\"", shows[3]);
            // The saved account must match the top panel, so the purchase reached the server and
            // not only the labels.
            JsonObject account = Account();
            Assert.Equal(2000, (long)account["Coin"]);
            Assert.Equal(20, (long)account["Cash"]);
            // The server's check stored one purchase token; no order ID is used because no paid
            // receipt ever reached it.
            Assert.Single((JsonArray)account["PurchaseTokens"]);
            Assert.Empty((JsonArray)account["UsedOrderIDs"]);
        }

        [Fact]
        public void RewardedVideoGivesItsCoinsAndWithNoAdTheNoticeShows()
        {
            // The same script is run twice, so the two starts differ only in the ad setting passed
            // to the second RunStart.
            string video = "wait 500\nclick " + Main + "m_VideoAd\nwait 120\nshow\nquit\n";
            ReturningPlayer();
            string watched = RunStart(video);
            // The popup shows the reward of 100, and the coins go from 1,000 to 1,100.
            Assert.Contains("PanelPopupVideoAd(Clone)/m_labelRewardCountCenter label \"x100\"", watched);
            Assert.Contains(Top + "m_LabelCoin label \"1,100\"", watched);
            // The game server's log line proves the reward was reported and not only drawn.
            Assert.Contains("[GameServer] PID 10001 ad ViewVideo Success at RewardCenter", watched);

            // The extra name and value given to RunStart make the second start find no video, so
            // the game sends no reward request.
            string noAd = RunStart(video, "FYBER_STANDIN_NO_ADS", "1");
            Assert.Contains("PanelPopupCommon(Clone)/m_NoticeLabel label \"No video is available now. Please try again later.\"", noAd);
            // Still 1,100: the first start's reward was kept and no second one was added.
            Assert.Contains(Top + "m_LabelCoin label \"1,100\"", noAd);
            Assert.Contains("[GameServer] PID 10001 ad ViewVideo NotSending at RewardCenter", noAd);
            Assert.Equal(1100, (long)Account()["Coin"]);
            // The count in the reward entry keyed "4" is 1: only the watched video was counted.
            Assert.Equal(1, (int)Account()["Rewards"]["4"]["i32Count"]);
        }

        [Fact]
        public void AChestGiftOpensItsChestThenTheNextGiftPopsUpEachTakenOnce()
        {
            const string Money = "PrefabManager/m_tfParent/PanelPopupCommonMoney(Clone)/";
            ReturningPlayer();
            // A short first start creates and saves the account, so the gifts can be written into
            // the file before the next start reads it.
            RunStart("wait 400\nquit\n");
            JsonObject account = Account();
            // Two gifts queued in order: the first is the silver chest the first popup names, the
            // second the 50 coins the money popup shows after it.
            account["PopUpGifts"] = JsonNode.Parse("[{\"i64GiftID\":7,\"ePopUpGiftType\":0,\"eItemType\":3,\"i32ItemID\":2},{\"i64GiftID\":8,\"ePopUpGiftType\":0,\"eItemType\":1,\"i32ItemValue\":50}]");
            SaveAccount(account);

            // The chest gift's OK button opens the chest screen. After four skips the show prints
            // the coin popup for the next gift, and its OK takes that gift.
            string[] shows = RunStart("wait 500\nshow\nclick PrefabManager/m_tfParent/PanelPopupCommonChest1(Clone)/BtnRewardOk\nwait 120\nclick " + Chest + "m_ScreenOpenBtnOjbect\nwait 40\nshow\nwait 60\n"
                + Skip + Skip + Skip + Skip + "show\nclick " + Money + "BtnRewardOk\nwait 60\nshow\nquit\n").Split("--- show");
            // The silver chest's popup, then its opening: 200 coins, 5 gold bars, 12 cards.
            Assert.Contains("PanelPopupCommonChest1(Clone)/labelName label \"Silver Chest\"", shows[1]);
            // The chest's coin card is x200, taking the coins from 1,000 to 1,200.
            Assert.Contains(Chest + "m_OpenCardCountLabel label \"x200\"", shows[2]);
            Assert.Contains(Top + "m_LabelCoin label \"1,200\"", shows[2]);
            // The chest opened, the coin gift pops up and is taken.
            Assert.DoesNotContain(Chest, shows[3]);
            Assert.Contains(Money + "labelCount label \"50\"", shows[3]);
            // 1,200 plus the gift's 50.
            Assert.Contains(Top + "m_LabelCoin label \"1,250\"", shows[4]);
            Assert.DoesNotContain(Money, shows[4]);
            account = Account();
            Assert.Equal(1250, (long)account["Coin"]);
            // The silver chest's 5 gold bars on top of 30.
            Assert.Equal(35, (long)account["Cash"]);
            Assert.Contains("[201,4]", CardsOf(account));
            Assert.Contains("[202,3]", CardsOf(account));
            Assert.Contains("[102,3]", CardsOf(account));
            // Both gifts are gone from the saved account once taken, so a later start won't show
            // them again.
            Assert.Empty((JsonArray)account["PopUpGifts"]);
        }

        /// <summary>
        /// Joins each saved equip into "[id,amount]" text so that a test can check an equip's card
        /// count with one Contains.
        /// </summary>
        static string CardsOf(JsonObject account)
        {
            string cards = "";
            foreach (JsonNode equip in (JsonArray)account["Equips"])
                cards += "[" + equip["i32RefEquipID"] + "," + equip["i32CardAmount"] + "]";
            return cards;
        }
    }

    /// <summary>
    /// The rules the goods jobs rest on, asked of the game server stand-in as the game's network
    /// manager asks: a cost taken once, a chest's timer, a store receipt credited once.
    /// </summary>
    public class GoodsRuleTests : IDisposable
    {
        /// <summary>
        /// Started once per test, so each test gets a new account and a fresh server state.
        /// </summary>
        readonly StandInServers m_servers;
        /// <summary>
        /// Every reply the handlers see, in arrival order; Reply counts by type in it to find the
        /// newest answer.
        /// </summary>
        readonly List<CPacket> m_replies = new List<CPacket>();
        /// <summary>
        /// The server's own account object for the logged-in player; changes to it take effect on
        /// the next request without another login.
        /// </summary>
        readonly PlayerAccount m_account;

        public GoodsRuleTests()
        {
            // Engine and CNetworkManager.Instance are process-wide, so each test clears them
            // before starting.
            Engine.Reset();
            m_servers = StandInServers.Start(null, 0, true, null);
            // Initialize is run only when the game's client protocol is not yet registered, so a
            // later test in the same process skips it.
            if (CProtocolMethodManager.Instance.FindProtocolClassType(ESessionType.Client, EServerType.Game, EServerType.None) == null)
                Assert.True(CNetworkManager.Instance.Initialize());
            CNetworkManager manager = CNetworkManager.Instance;
            // The join event carries no packet, so a new Pack_ResultJoinStage is added as a marker
            // that Reply can wait on.
            manager.JoinServerCompleteEvent = (info, reply) => m_replies.Add(new Pack_ResultJoinStage());
            // Handlers are set with =, replacing any left by an earlier test, so each reply lands
            // only in this test's list.
            manager.LoginAckEvent = p => m_replies.Add(p);
            manager.LevelUpEquipItemAckEvent = p => m_replies.Add(p);
            manager.OpeningVictoryTreasureChestAckEvent = p => m_replies.Add(p);
            manager.OpenTreasureChestAckEvent = p => m_replies.Add(p);
            manager.BuyProductCheckAckEvent = p => m_replies.Add(p);
            manager.BuyProductAckEvent = p => m_replies.Add(p);
            manager.RewardAckEvent = p => m_replies.Add(p);
            Assert.True(manager.Connect(EServerType.Game, "127.0.0.1", m_servers.GamePort));
            // Only waits: the marker shows the join finished before the login is sent.
            Reply<Pack_ResultJoinStage>(null);
            // A login with no PID makes the server create a new account; its PID from the reply
            // finds that account on the server.
            m_account = m_servers.Game.FindAccount(Reply<Pack_ResultLogin>(new Pack_Login()).i64PID);
        }

        public void Dispose()
        {
            GoogleIABStandIn.SetPaid(false);
            CNetworkManager.Instance.Disconnect();
            m_servers.Dispose();
            Engine.Reset();
        }

        /// <summary>Sends the request (none: only waits) and gives the next reply of that type.</summary>
        T Reply<T>(IPacket request) where T : CPacket
        {
            // Counts the replies of type T that are already there, so the reply returned is the
            // one that comes after this request.
            int count = m_replies.OfType<T>().Count();
            if (request != null)
                Assert.True(CNetworkManager.Instance.SendMessage(request));
            Stopwatch watch = Stopwatch.StartNew();
            // Pumps the manager every 5 ms for up to 5 s; replies are handled only inside Update.
            while (m_replies.OfType<T>().Count() == count && watch.ElapsedMilliseconds < 5000)
            {
                CNetworkManager.Instance.Update();
                Thread.Sleep(5);
            }
            // If no reply came within the time, ElementAt throws, and the test fails there.
            return m_replies.OfType<T>().ElementAt(count);
        }

        [Fact]
        public void ALevelAndAChestOpenedNowAreEachPaidOnceAndAChestWaitsForItsTimer()
        {
            // Three cards make the first level-up possible; the second needs four.
            m_account.Equips.First(e => e.i32RefEquipID == 201).i32CardAmount = 3;
            m_account.VictoryChests.Add(new CVictoryTreasureChest { i32ChestID = 2, btSlot = 0, i32StageID = 1 });
            Pack_LevelUpEquipItem levelUp = new Pack_LevelUpEquipItem { i32RefEquipID = 201 };
            // Level 2 takes 2 cards and 20 coins: 3 cards become 1 and 1,000 coins become 980.
            Assert.Equal(EErrorCode.Success, Reply<Pack_ResultLevelUpEquipItem>(levelUp).eErrorCode);
            // The same request again: the cards left (1) are short of level 3's (4); nothing more is taken.
            Assert.Equal(EErrorCode.Invalid, Reply<Pack_ResultLevelUpEquipItem>(levelUp).eErrorCode);
            // Only the first level-up was paid, so the refused one took nothing.
            Assert.Equal(980, m_account.Coin);
            Assert.Equal(1, m_account.Equips.First(e => e.i32RefEquipID == 201).i32CardAmount);
            Assert.Equal(2, m_account.Equips.First(e => e.i32RefEquipID == 201).btLevel);

            // The silver chest unlocks in 180 minutes; one chest unlocks at a time, and before its
            // time it opens only when asked to open now, for 30 gold bars (the time left's price).
            Pack_OpeningVictoryTreasureChest unlock = new Pack_OpeningVictoryTreasureChest { btSlot = 0 };
            // Starts the chest's unlock: its open time is set about 180 minutes ahead.
            Assert.Equal(EErrorCode.Success, Reply<Pack_ResultOpeningVictoryTreasureChest>(unlock).eErrorCode);
            Assert.InRange(new TimeSpan(m_account.VictoryChests[0].i64OpenTimeTick - DateTime.UtcNow.Ticks).TotalMinutes, 179, 180);
            // A second unlock of the same slot is refused while it is unlocking.
            Assert.Equal(EErrorCode.Invalid, Reply<Pack_ResultOpeningVictoryTreasureChest>(unlock).eErrorCode);
            Pack_OpenTreasureChest open = new Pack_OpenTreasureChest { eChestType = ETreasureChestType.Victory, btSlot = 0 };
            // Before the open time, a plain open is refused; only bIsDirectlyOpen opens it.
            Assert.Equal(EErrorCode.Invalid, Reply<Pack_ResultOpenTreasureChest>(open).eErrorCode);
            open.bIsDirectlyOpen = true;
            Pack_ResultOpenTreasureChest opened = Reply<Pack_ResultOpenTreasureChest>(open);
            Assert.Equal(EErrorCode.Success, opened.eErrorCode);
            Assert.Equal(2, opened.cReward.i32ChestID);
            Assert.Equal(12, opened.cReward.DicRewardEquipCard.Values.Sum());
            // The account's 30 gold bars pay the 30 for opening now, then the chest's 5 are added.
            Assert.Equal(30 - 30 + 5, m_account.Cash);
            Assert.Equal(980 + 200, m_account.Coin);
            // The slot is empty after the open, so the same request is refused.
            Assert.Equal(EErrorCode.Invalid, Reply<Pack_ResultOpenTreasureChest>(open).eErrorCode);
        }

        [Fact]
        public void AVideoRewardIsGivenOnlyAsOftenAsItsTableAllows()
        {
            Pack_PlayerRewardReq video = new Pack_PlayerRewardReq { i32RewardID = (int)CommonDefine.eRewardType.VideoADInMainMenu };
            // Each reward adds one to the count the server returns: 1, then 2, then 3.
            for (int i = 1; i <= 3; i++)
                Assert.Equal(i, Reply<Pack_ResultPlayerReward>(video).cPlayerRewardInfo.i32Count);
            // The fourth request is over the table's limit of three and is refused.
            Assert.Equal(EErrorCode.Reward_Request_Count_Limit, Reply<Pack_ResultPlayerReward>(video).eErrorCode);
            // A reward ID that is not in the table is refused.
            Assert.Equal(EErrorCode.Invalid, Reply<Pack_ResultPlayerReward>(new Pack_PlayerRewardReq { i32RewardID = 99 }).eErrorCode);
            // Only the three granted videos paid 100 coins each; the refused requests added
            // nothing.
            Assert.Equal(1000 + 3 * 100, m_account.Coin);
        }

        [Fact]
        public void AStoreReceiptIsCreditedOnceForTheTokenTheServerGave()
        {
            Pack_BuyProductCheck check = new Pack_BuyProductCheck();
            check.cBuyInfo.i32RefShopProductID = 201;
            check.cBuyInfo.i32RefShopSectionID = 2;
            // The server stores this token for the purchase; the receipt must carry it.
            long token = Reply<Pack_ResultBuyProductCheck>(check).i64PurchaseToken;

            // The store takes payment only on this test's own call.
            GoogleIABStandIn.SetPaid(true);
            GooglePurchase purchase = null;
            Action<GooglePurchase> onPurchase = p => purchase = p;
            // Subscribed only for this purchase and removed in finally, so the static event keeps
            // no handler from this test.
            GoogleIABManager.purchaseSucceededEvent += onPurchase;
            try
            {
                GoogleIAB.init(string.Empty);
                // The token is passed as the purchase's payload, so it is written into the signed
                // receipt.
                GoogleIAB.purchaseProduct("minigolf.gem80", token.ToString());
                // The purchase result is delivered in engine frames; up to ten steps are run until
                // it arrives.
                for (int i = 0; i < 10 && purchase == null; i++)
                    Engine.Step();
            }
            finally
            {
                GoogleIABManager.purchaseSucceededEvent -= onPurchase;
            }
            // The receipt the game would send is built from the store's original JSON and its
            // signature.
            InAppManager.PurchasedProductInfo bought = new InAppManager.PurchasedProductInfo { purchaseData = purchase.originalJson, signature = purchase.signature };

            Pack_BuyProduct buy = new Pack_BuyProduct();
            buy.cBuyInfo.i32RefShopProductID = 201;
            buy.cBuyInfo.i32RefShopSectionID = 2;
            buy.cBuyInfo.i64PurchaseToken = token;
            buy.cBuyInfo.strOrderID = purchase.orderId;
            // The token inside the receipt is changed to one the server did not give; the signed
            // data no longer match, so the server refuses it.
            buy.cBuyInfo.strPurchaseInfo = bought.GetReceipt().Replace(token.ToString(), (token + 1).ToString());
            Assert.Equal(EErrorCode.Shop_Error_Invalid_Purchase_Info, Reply<Pack_ResultBuyProduct>(buy).eErrorCode);
            // The unchanged receipt with its real token is credited.
            buy.cBuyInfo.strPurchaseInfo = bought.GetReceipt();
            Assert.Equal(EErrorCode.Success, Reply<Pack_ResultBuyProduct>(buy).eErrorCode);
            // The same order sent again is refused as already used, so the 80 gold bars are added
            // once.
            Assert.Equal(EErrorCode.Shop_Error_Already_Used_Receipt, Reply<Pack_ResultBuyProduct>(buy).eErrorCode);
            // 30 gold bars before, plus 80 from the one credited receipt.
            Assert.Equal(30 + 80, m_account.Cash);
            // The price is counted once, as 499, in the account's payment amount.
            Assert.Equal(499, m_account.PaymentAmount);
        }
    }
}
