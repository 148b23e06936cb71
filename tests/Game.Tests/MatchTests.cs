using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A match against the AI, run from the start as a returning player: the stage pick, the shots by
    /// drag, the AI's turns, the end and the result, a cancel while matching and a forfeit.
    /// </summary>
    public class MatchTests : StartRun
    {
        const string Stage = "click PrefabManager/m_tfParent/PanelMain(Clone)/m_ScrollViewObject/m_WrapStage/m_StageScrollObject[0]\n";
        const string MyBall = "GolfBallController/m_MyBall/m_Renderer at ";
        const string Top = "PrefabManager/m_tfParent/PanelMiniGolfTop(Clone)/";

        static float BallZ(string show)
        {
            return float.Parse(Regex.Match(show, Regex.Escape(MyBall) + @"\([-0-9.]+, [-0-9.]+, ([-0-9.]+)\)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        const string Ready = "PanelInGameUI(Clone)/m_ClickArea sprite";

        [Fact]
        public void PlaysAMatchAgainstTheAIThroughItsResultBackToTheMainMenu()
        {
            ReturningPlayer();
            using (Session start = StartSession())
            {
                start.Until("wait 60\n", s => s.Contains("PanelMainTop(Clone)/m_LabelCoin"));
                start.Show(Stage);
                string matched = start.Until("wait 60\n", s => s.Contains("PanelVsMatching(Clone)/m_P2Name"));
                Assert.Matches("PanelVsMatching\\(Clone\\)/m_P2Name label \"(Mia|Noah|Emma)\"", matched);
                Assert.Contains(MyBall + "(1.0, 0.2, 0.0)", start.Until("wait 60\n", s => s.Contains(Ready)));

                // A long drag, the AI's stroke, then a short one (a putt): the ball moves by other
                // amounts.
                start.Show("drag 640 360 632 180\nwait 30\n");
                string second = start.Until("wait 60\n", s => s.Contains(Ready) && s.Contains(Top + "m_P1CenterStroke label \"2\""));
                Assert.Contains(Top + "m_P2CenterStroke label \"1\"", second);
                float first = BallZ(second);
                Assert.True(first < -15f, "the first shot did not fly: " + first);
                start.Show("drag 640 360 640 300\nwait 30\n");
                string putt = start.Until("wait 60\n", s => s.Contains(Top + "m_P2CenterStroke label \"2\"") || s.Contains("PanelResult(Clone)"));
                // A holed ball is gone from the green: it went to the cup.
                float moved = (putt.Contains(MyBall) ? BallZ(putt) : -25f) - first;
                Assert.True(Math.Abs(moved) < Math.Abs(first) / 2, "the putt went as far as the drive: " + moved);

                // The AI's last stroke ends the match; the result waits for Continue.
                start.Until("wait 60\n", s => s.Contains("PanelResult(Clone)/m_btnContinue sprite"));
                string menu = start.Until("click PrefabManager/m_tfParent/PanelResult(Clone)/m_btnContinue\nwait 60\n", s => s.Contains("PanelMainTop(Clone)/m_LabelCoin"), 5);

                // The server's result: the entry fee taken once, the prize or refund and the trophies
                // paid, as the main menu shows them after Continue.
                Match result = Regex.Match(start.Output.ToString(), @"ended the AI match: (Win|Lose|Draw), trophies (-?\d+), coins (\d+)");
                Assert.True(result.Success, "the match did not end");
                int coins = 1000 - 50 + int.Parse(result.Groups[3].Value);
                Assert.Contains("PanelMainTop(Clone)/m_LabelCoin label \"" + coins.ToString("n0") + "\"", menu);
                Assert.Contains("PanelMain(Clone)/m_TrophyPointLabel label \"" + result.Groups[2].Value + "\"", menu);
                Assert.Equal(coins, Saved(10001).Coin);
            }
        }

        [Fact]
        public void CancelWhileMatchingThenATooShortDragAndAForfeitFromThePausePopup()
        {
            ReturningPlayer();
            using (Session start = StartSession())
            {
                start.Until("wait 60\n", s => s.Contains("PanelMainTop(Clone)/m_LabelCoin"));
                start.Show(Stage + "wait 60\n");
                // The cancel closes the matching without taking the fee.
                string cancelled = start.Show("click PrefabManager/m_tfParent/PanelVsMatching(Clone)/m_CancelObject\nwait 120\n");
                Assert.DoesNotContain("PanelVsMatching(Clone)", cancelled);
                Assert.Contains("PanelMainTop(Clone)/m_LabelCoin label \"1,000\"", cancelled);

                start.Show(Stage);
                start.Until("wait 60\n", s => s.Contains(Ready));
                // A drag too short to count leaves the ball and the turn as they were.
                string shortDrag = start.Show("drag 640 360 640 345\nwait 120\n");
                Assert.Contains(MyBall + "(1.0, 0.2, 0.0)", shortDrag);
                Assert.Contains(Top + "m_P2CenterStroke label \"0\"", shortDrag);
                Assert.Contains("PanelPopupPause(Clone)/m_BtnQuit sprite", start.Show("back\nwait 30\n"));
                // The forfeit is a loss: the fee is gone and the result shows.
                start.Until("click PrefabManager/m_tfParent/PanelPopupPause(Clone)/m_BtnQuit\nwait 60\n", s => s.Contains("PanelResult(Clone)/m_P1Name label"), 5);
                Assert.Contains("left the AI match: Lose", start.Output.ToString());
                Assert.Equal(950, Saved(10001).Coin);
            }
        }
    }

    /// <summary>The turn, stroke and end rules of a match (GolfPlayerManager) and its shared random values.</summary>
    public class MatchRuleTests : System.IDisposable
    {
        public MatchRuleTests()
        {
            Engine.Reset();
            PlayerPrefs.filePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "match-rules-" + System.Guid.NewGuid().ToString("N") + ".json");
        }

        public void Dispose()
        {
            System.IO.File.Delete(PlayerPrefs.filePath);
            Engine.Reset();
            // The game's network object, made for the turn timer, left its handlers on the network
            // manager, which outlives the engine's reset.
            foreach (System.Reflection.FieldInfo f in typeof(MiniGolfKing.Client.CNetworkManager).GetFields())
            {
                if (typeof(System.Delegate).IsAssignableFrom(f.FieldType))
                    f.SetValue(MiniGolfKing.Client.CNetworkManager.Instance, null);
            }
        }

        static GolfPlayerManager TwoPlayers()
        {
            // The balls are the scene's, as the start loads them, built from the tables.
            UnityEngine.Object.Instantiate(Resources.Load("SceneRoots/GolfBallController"));
            ReferenceTable.CReferenceManager.Instance.Load(System.IO.File.ReadAllBytes(System.IO.Path.Combine(Resources.folder, "Data", "table.bytes")));
            DataManager.Instance.Load();
            MiniGolfAccountManager.Instance.TutorialStep = CommonDefine.TutorialStepTypes.Complete;
            GolfPlayerManager players = GolfPlayerManager.Instance;
            players.InitGameInfo();
            players.SetStageType(CommonDefine.StageTypes.Single);
            players.RegisterPlayer(2, 101, "ai", false, 0, "", "", true);
            players.RegisterPlayer(1, 101, "me", true, 0, "", "", false);
            players.MaxRound = 2;
            return players;
        }

        [Fact]
        public void TurnsAlternateAndTheMatchEndsWhenTheLastRoundsPairIsPlayed()
        {
            GolfPlayerManager players = TwoPlayers();

            Assert.Equal(1, players.GetCurrentPlayerPID());
            players.NextPlayer();
            Assert.Equal(2, players.GetCurrentPlayerPID());
            Assert.Equal(1, players.CurrRound);
            Assert.False(players.IsGameEndCheck());
            players.NextPlayer();
            Assert.Equal(1, players.GetCurrentPlayerPID());
            Assert.Equal(2, players.CurrRound);
            // The last round is reached, but the second player still has its reply turn.
            Assert.False(players.IsGameEndCheck());
            players.NextPlayer();
            Assert.True(players.IsGameEndCheck());
        }

        [Fact]
        public void TheOnePlayerWhoHolesInWinsElseTheHigherScoreOrADraw()
        {
            GolfPlayerManager players = TwoPlayers();

            players.SetGameEnd(2);
            players.SetWinnerPID();
            Assert.Equal(2, players.WinnerPID);

            players.SetGameEnd(1);
            players.SetWinnerPID();
            Assert.Equal(0, players.WinnerPID);

            players.GetPlayer(1L).SmallJewelScore = 3;
            players.SetWinnerPID();
            Assert.Equal(1, players.WinnerPID);
        }

        [Fact]
        public void TheFirstPlayerStartsAtStartPointAndTheSecondAtStartPoint2()
        {
            RoundPresetBase preset = new GameObject("preset").AddComponent<RoundPresetBase>();
            GameObject first = new GameObject("StartPoint");
            first.transform.parent = preset.transform;
            first.transform.position = new Vector3(1, 0, 0);
            preset.SetObjectLink();
            // A course for one player holds the first start point alone.
            Assert.Equal(new Vector3(1, 0, 0), preset.GetStartPostion(true));

            GameObject second = new GameObject("StartPoint2");
            second.transform.parent = preset.transform;
            second.transform.position = new Vector3(-1, 0, 0);
            preset.SetObjectLink();
            Assert.Equal(new Vector3(1, 0, 0), preset.GetStartPostion(true));
            Assert.Equal(new Vector3(-1, 0, 0), preset.GetStartPostion(false));
        }

        [Fact]
        public void TheSharedRandomValuesSpanTheWholeRangeOfTheWind()
        {
            System.Collections.Generic.List<short> values = new System.Collections.Generic.List<short> { 0, 5000, 10000 };
            DataManager.Instance.SetRandValueInfo(ref values);
            Utility.SetRandomIndex(0);

            Assert.Equal(-1f, Utility.RandomRange(-1f, 1f));
            Assert.Equal(0f, Utility.RandomRange(-1f, 1f));
            Assert.Equal(1f, Utility.RandomRange(-1f, 1f));
        }
    }
}
