using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main menu's goods jobs of a returning player, through the start: chests, equipment, shop,
    /// rewarded video, server gifts; each change shown in the top panel and kept to the next start.
    /// </summary>
    public class GoodsTests : StartRun
    {
        const string Main = "PrefabManager/m_tfParent/PanelMain(Clone)/";
        const string Top = "PrefabManager/m_tfParent/PanelMainTop(Clone)/";
        const string Chest = "PrefabManager/m_tfParent/PanelOpenChest(Clone)/";
        const string Skip = "click " + Chest + "m_AniSkipBtn\nwait 100\n";

        /// <summary>Opens the free chest and goes through its goods (two of them unlock new equips).</summary>
        const string OpenFreeChest = "click " + Main + "m_FreeChestOpenBtn\nwait 120\nclick " + Chest + "m_ScreenOpenBtnOjbect\nwait 40\nshow\nwait 60\n" + Skip + Skip + Skip + Skip + Skip;

        JsonObject Account()
        {
            return (JsonObject)JsonNode.Parse(File.ReadAllText(m_playersFile))[0];
        }

        void SaveAccount(JsonObject account)
        {
            File.WriteAllText(m_playersFile, account.Root.ToJsonString());
        }

        [Fact]
        public void FreeChestGivesItsGoodsThenWaitsForItsTimer()
        {
            ReturningPlayer();
            string[] shows = RunStart("wait 500\n" + OpenFreeChest + "show\nclick " + Main + "m_FreeChestOpenBtn\nwait 60\nshow\nquit\n").Split("--- show");

            // The chest's coins, then its cards: a new ball and driver and more of the starter driver.
            Assert.Contains(Chest + "m_OpenCardNameLabel label \"Coin\"", shows[1]);
            Assert.Contains(Chest + "m_OpenCardCountLabel label \"x100\"", shows[1]);
            Assert.Contains(Top + "m_LabelCoin label \"1,100\"", shows[2]);
            Assert.Contains(Main + "m_FreeChestOpenTimeLabel label \"3h 59m\"", shows[2]);
            Assert.Contains(Main + "m_FreeChestSprite[0] sprite ChestFreeEmpty", shows[2]);
            // Opened again before its timer: nothing opens, the timer stays.
            Assert.DoesNotContain(Chest, shows[3]);
            Assert.Contains(Main + "m_FreeChestOpenTimeLabel label \"3h 59m\"", shows[3]);
            JsonObject account = Account();
            Assert.Equal(0, (int)account["FreeChestCnt"]);
            Assert.Equal(7, ((JsonArray)account["Equips"]).Count);
            Assert.Contains("[201,3]", CardsOf(account));
            Assert.Contains("[202,2]", CardsOf(account));
            Assert.Contains("[102,2]", CardsOf(account));

            // The recharge time (240 minutes) later the next start has a free chest again; the coins kept.
            account["LastChargeFreeChestTimeTick"] = (long)account["LastChargeFreeChestTimeTick"] - TimeSpan.FromMinutes(240).Ticks;
            SaveAccount(account);
            string later = RunStart("wait 500\nshow\n" + OpenFreeChest + "quit\n");
            Assert.Contains(Top + "m_LabelCoin label \"1,100\"", later);
            Assert.Contains(Main + "m_FreeChestSprite[0] sprite ChestFree\n", later);
            Assert.Contains(Chest + "m_OpenCardCountLabel label \"x100\"", later);
            Assert.Equal(1200, (long)Account()["Coin"]);
        }

        [Fact]
        public void EquipsAnotherBallAndClubAndUpgradesAClubOnlyWithEnoughCoins()
        {
            const string Equip = "PrefabManager/m_tfParent/PanelEquipment(Clone)/";
            const string Popup = "click PrefabManager/m_tfParent/PanelPopupEquip(Clone)/m_btnUpgrade\nwait 30\n";
            const string Select = "click PrefabManager/m_tfParent/PanelPopupEquipCompare(Clone)/m_btnSelect\nwait 30\n";
            ReturningPlayer();
            string[] shows = RunStart("wait 500\n" + OpenFreeChest + "click PrefabManager/m_tfParent/PanelMainBottom(Clone)/m_EquipBtn\nwait 60\n"
                // The starter driver has the cards and the coins (20) for level 2.
                + "click " + Equip + "m_equippedDriver/btnDefault\nwait 10\nclick " + Equip + "m_equippedDriver/btnUpgradeSelected\nwait 30\n" + Popup + "show\n"
                + "click " + Equip + "m_BallGroup/m_ParnetGrid/m_BaseClubItem(Clone)#2\nwait 30\n" + Select
                + "click " + Equip + "m_DriverGroup/m_ParnetGrid/m_BaseClubItem(Clone)#2\nwait 30\n" + Select
                // The long driver's level 2 costs 5000 coins.
                + "click " + Equip + "m_equippedDriver/btnDefault\nwait 10\nclick " + Equip + "m_equippedDriver/btnUpgradeSelected\nwait 30\n" + Popup + "show\nquit\n").Split("--- show");

            Assert.Contains("PanelEquipLevelup(Clone)/m_ItemName label \"Starter Driver\"", shows[2]);
            Assert.Contains("PanelEquipLevelup(Clone)/m_CurrentLv label \"2\"", shows[2]);
            Assert.Contains(Top + "m_LabelCoin label \"1,080\"", shows[2]);
            Assert.Contains(Equip + "m_equippedBall/labelEquipName label \"Spin Ball\"", shows[3]);
            Assert.Contains(Equip + "m_equippedDriver/labelEquipName label \"Long Driver\"", shows[3]);
            Assert.Contains("PanelPopupCommon(Clone)/m_NoticeLabel label \"Not enough coins. Buy more in the shop?\"", shows[3]);
            Assert.Contains(Top + "m_LabelCoin label \"1,080\"", shows[3]);

            string next = RunStart("wait 500\nclick PrefabManager/m_tfParent/PanelMainBottom(Clone)/m_EquipBtn\nwait 60\nshow\nquit\n");
            Assert.Contains(Top + "m_LabelCoin label \"1,080\"", next);
            Assert.Contains(Equip + "m_equippedBall/labelEquipName label \"Spin Ball\"", next);
            Assert.Contains(Equip + "m_equippedDriver/labelEquipName label \"Long Driver\"", next);
            Assert.Contains(Equip + "m_DriverGroup/m_ParnetGrid/m_BaseClubItem(Clone)/labelLevel label \"2\"", next);
        }

        static string CardsOf(JsonObject account)
        {
            string cards = "";
            foreach (JsonNode equip in (JsonArray)account["Equips"])
                cards += "[" + equip["i32RefEquipID"] + "," + equip["i32CardAmount"] + "]";
            return cards;
        }
    }
}
