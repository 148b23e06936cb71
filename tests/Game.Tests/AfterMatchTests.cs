using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What a match against the AI adds to the main-menu jobs, run from the start as a returning
    /// player: the ball spin popup on the player's turn.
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

        JsonNode Account()
        {
            return JsonNode.Parse(System.IO.File.ReadAllText(m_playersFile))[0];
        }

        bool Attached(int equipID)
        {
            foreach (JsonNode equip in Account()["Equips"].AsArray())
            {
                if ((int)equip["i32RefEquipID"] == equipID)
                    return (bool)equip["bIsAttached"];
            }
            return false;
        }

        [Fact]
        public void TheBallSpinPopupOnTheTurnAttachesAnotherOwnedBallAndSetsTheShotsSpin()
        {
            ReturningPlayer();
            using (Session start = StartSession())
            {
                start.Until("wait 60\n", s => s.Contains("PanelMainTop(Clone)/m_LabelCoin"));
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
    }
}
