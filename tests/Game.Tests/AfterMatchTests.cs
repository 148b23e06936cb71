using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What a match against the AI adds to the main-menu jobs, run from the start as a returning
    /// player: the ball spin popup on the player's turn; the rank change and the profiles after a
    /// win, the rate prompt and the recommended update on the stage select after the session's matches.
    /// </summary>
    public class AfterMatchTests : StartRun
    {
        const string Main = "PrefabManager/m_tfParent/PanelMain(Clone)/";
        const string Chest = "PrefabManager/m_tfParent/PanelOpenChest(Clone)/";
        const string Stage = "click " + Main + "m_ScrollViewObject/m_WrapStage/m_StageScrollObject[0]\n";
        const string Top = "PrefabManager/m_tfParent/PanelMiniGolfTop(Clone)/";
        const string Spin = "PrefabManager/m_tfParent/PanelPopupBallSpin(Clone)/";
        const string Balls = Spin + "m_BallScroll/m_centerOnChild/";
        const string Ready = "PanelInGameUI(Clone)/m_ClickArea sprite";
        const string MyBall = "GolfBallController/m_MyBall/m_Renderer at ";
        const string Result = "PrefabManager/m_tfParent/PanelResult(Clone)/";
        const string RankChange = "PrefabManager/m_tfParent/PanelRankChange(Clone)/";
        const string Rate = "PrefabManager/m_tfParent/PanelPopupRate(Clone)/";
        const string Notice = "PrefabManager/m_tfParent/PanelPopupCommon(Clone)/";
        const string Menu = "PanelMainTop(Clone)/m_LabelCoin";
        const string OpenMarket = "Application.OpenURL market://details?id=com.example.minigolf";

        bool Attached(int equipID)
        {
            return Saved(10001).Equips.Any(e => e.i32RefEquipID == equipID && e.bIsAttached);
        }

        [Fact]
        public void TheBallSpinPopupOnTheTurnAttachesAnotherOwnedBallAndSetsTheShotsSpin()
        {
            ReturningPlayer();
            using (Session start = StartSession())
            {
                start.Until("wait 60\n", s => s.Contains(Menu));
                // The free chest gives a card of each equip of stage 1's chest group: the Spin Ball too.
                start.Show("click " + Main + "m_FreeChestOpenBtn\nwait 120\nclick " + Chest + "m_ScreenOpenBtnOjbect\nwait 100\n");
                start.Until("click " + Chest + "m_AniSkipBtn\nwait 100\n", s => !s.Contains("PanelOpenChest(Clone)"), 8);
                Assert.False(Attached(102));

                start.Show(Stage);
                start.Until("wait 60\n", s => s.Contains(Ready));
                string spin = start.Show("click " + Top + "m_P1EquipPlayer/m_btnBallSpin\nwait 60\n");
                // The equipped ball first, then the others; an owned one shows its level.
                Assert.Contains(Balls + "01/m_ItemName label \"Starter Ball\"", spin);
                Assert.Contains(Balls + "02/m_ItemName label \"Spin Ball\"", spin);
                Assert.Contains(Balls + "02/m_ItemLevel label \"1\"", spin);

                // Apply with the Spin Ball chosen attaches it; the popup opens on it next time.
                start.Show("click " + Balls + "02\nwait 30\nclick " + Spin + "m_btnApply\nwait 60\n");
                Assert.True(Attached(102));
                Assert.False(Attached(101));
                string again = start.Show("click " + Top + "m_P1EquipPlayer/m_btnBallSpin\nwait 60\n");
                Assert.Contains(Balls + "01/m_ItemName label \"Spin Ball\"", again);

                // A drag on the ball sets the spin point; Apply closes the popup with it, and the
                // shot (from the ball, the camera brought back with the home button) takes it.
                Assert.DoesNotContain("tutorialspiningame", System.IO.File.ReadAllText(m_prefsFile));
                string closed = start.Show("drag 640 360 640 460\nwait 30\nclick " + Spin + "m_btnApply\nwait 30\nclick " + Top + "m_btnHome\nwait 60\n");
                Assert.DoesNotContain(Spin, closed);
                Assert.Equal(1, Prefs()["tutorialspiningame"].GetInt32());
                start.Show("drag 640 360 640 300\nwait 30\n");
                string shot = start.Until("wait 60\n", s => s.Contains(Top + "m_P2CenterStroke label \"1\""));
                Assert.DoesNotContain(MyBall + "(1.0, 0.2, 0.0)", shot);
            }
        }

        [Fact]
        public void AWinThatPassesALeaguePlayerShowsTheRankChangeThenTheSessionsMatchesBringTheRateAndUpdatePrompts()
        {
            // The new player (10004, no trophies) is third in the league; a win's 30 trophies pass Bo.
            Seed(Player(10002, 20, name: "Bo Lee"), Player(10003, 100));
            ReturningPlayer();
            using (Session start = StartSession("RESOURCE_STANDIN_RECOMMEND_UPDATE", "1"))
            {
                // The stage select's first showing opens neither prompt, only the update button.
                string menu = start.Until("wait 60\n", s => s.Contains(Menu));
                Assert.Contains(Main + "m_btnUpdateApp sprite BtnUpdateApp", menu);
                Assert.DoesNotContain(Rate, menu);
                Assert.DoesNotContain(Notice, menu);

                start.Show(Stage);
                // The turn's club is picked once its name shows.
                start.Until("wait 60\n", s => s.Contains(Ready) && s.Contains("m_LbClubName label"));
                // The AI opponent's panel opens no profile: the code asks for one in matches against players only.
                Assert.DoesNotContain("PanelPopupProfileRival", start.Show("click " + Top + "m_P2PlayerInfo\nwait 30\n"));

                // A hole in one wins; the result shows the league rows around the player's new place.
                start.Show("drag 640 360 634 178\nwait 30\n");
                string won = start.Until("wait 120\n", s => s.Contains(Result + "m_btnContinue sprite"));
                // The trophy clips count the win's 30 onto the player's total.
                Assert.Contains(Result + "m_P1TotalTrophy label \"30\"", won);
                // The popup's clips move the rows: the player passed goes down to third.
                string result = start.Until("wait 30\n", s => s.Contains(RankChange + "m_Property[1]/m_RankNum label \"3\""), 10);
                Assert.Contains("ended the AI match: Win", start.Output.ToString());
                Assert.Contains(RankChange + "m_RankName label \"Bronze League\"", result);
                Assert.Contains(RankChange + "m_Property[0]/m_ProfileName label \"10003\"", result);
                Assert.Contains(RankChange + "m_MyProperty/m_RankNum label \"2\"", result);
                Assert.Contains(RankChange + "m_MyProperty/m_RecordNum label \"30\"", result);
                Assert.Contains(RankChange + "m_Property[1]/m_ProfileName label \"Bo Lee\"", result);
                Assert.Contains(RankChange + "m_Property[1]/m_RankNum label \"3\"", result);
                // A row opens that player's profile from the server.
                string profile = start.Show("click " + RankChange + "m_Property[0]\nwait 30\n");
                Assert.Contains("PanelPopupProfileRival(Clone)/m_UID label \"Game ID: 10003\"", profile);
                Assert.Contains("PanelPopupProfileRival(Clone)/m_TrophyCount label \"100\"", profile);

                // Back on the stage select after the session's first win: the rate prompt with its reward.
                string rate = start.Until("click " + Result + "m_btnContinue\nwait 60\n", s => s.Contains(Menu), 5);
                Assert.Contains(Rate + "m_Reward/m_labelReward label \"Enjoying the game? Rate it on Google Play!\"", rate);
                Assert.Contains(Rate + "m_Reward/m_labelRewardNum label \"100\"", rate);
                Assert.DoesNotContain(Notice, rate);
                string rated = start.Show("click " + Rate + "m_btnRate\nwait 30\n");
                Assert.Contains(OpenMarket, start.Output.ToString());
                Assert.DoesNotContain(Rate, rated);
                Assert.Contains("m_LabelCoin label \"1,150\"", rated);
                Assert.Equal(1150, Saved(10004).Coin);

                // After the next match (forfeited) the recommended update asks, once; the rate prompt not again.
                start.Show(Stage);
                start.Until("wait 60\n", s => s.Contains(Ready));
                start.Show("back\nwait 30\nclick PrefabManager/m_tfParent/PanelPopupPause(Clone)/m_BtnQuit\nwait 30\n");
                start.Until("wait 120\n", s => s.Contains(Result + "m_btnContinue sprite"));
                string update = start.Until("click " + Result + "m_btnContinue\nwait 60\n", s => s.Contains(Menu), 5);
                Assert.Contains(Notice + "m_NoticeLabel label \"A new version is out. Update the game now?\"", update);
                Assert.DoesNotContain(Rate, update);
                start.Show("click " + Notice + "m_CenterOkBtn\nwait 30\n");
                Assert.Equal(2, start.Output.ToString().Split(OpenMarket).Length - 1);
            }
        }
    }
}
