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

        [Fact]
        public void PlaysAMatchAgainstTheAIThroughItsResultBackToTheMainMenu()
        {
            ReturningPlayer();

            string output = RunStart("wait 500\n" + Stage + "wait 300\nshow\nwait 600\nshow\ndrag 640 360 640 300\nwait 1300\nshow\n"
                + "drag 640 360 640 200\nwait 1500\nshow\nwait 600\nclick PrefabManager/m_tfParent/PanelResult(Clone)/m_btnContinue\nwait 300\nshow\nquit\n");
            string[] shows = output.Split("--- show");

            Assert.Matches("PanelVsMatching\\(Clone\\)/m_P2Name label \"(Mia|Noah|Emma)\"", shows[1]);
            Assert.Contains(MyBall + "(1.0, 0.2, 0.0)", shows[2]);
            // The first shot went down the course; the AI has played its first stroke and the second
            // shot, a longer drag, moved the ball by another amount.
            float first = BallZ(shows[3]);
            Assert.True(first < -10f, "the first shot did not fly: " + first);
            Assert.Contains(Top + "m_P2CenterStroke label \"1\"", shows[3]);
            Assert.Contains("PanelResult(Clone)/m_btnContinue sprite", shows[4]);

            // The server's result: the entry fee taken once, the prize or refund and the trophies paid,
            // as the main menu shows them after Continue.
            Match result = Regex.Match(output, @"ended the AI match: (Win|Lose|Draw), trophies (-?\d+), coins (\d+)");
            Assert.True(result.Success, "the match did not end");
            int coins = 1000 - 50 + int.Parse(result.Groups[3].Value);
            Assert.Contains("PanelMainTop(Clone)/m_LabelCoin label \"" + coins.ToString("n0") + "\"", shows[5]);
            Assert.Contains("PanelMain(Clone)/m_TrophyPointLabel label \"" + result.Groups[2].Value + "\"", shows[5]);
            Assert.Equal(coins, (long)Prefs2Account()["Coin"]);
        }

        [Fact]
        public void CancelWhileMatchingThenATooShortDragAndAForfeitFromThePausePopup()
        {
            ReturningPlayer();

            string[] shows = RunStart("wait 500\n" + Stage + "wait 60\nclick PrefabManager/m_tfParent/PanelVsMatching(Clone)/m_CancelObject\nwait 120\nshow\n"
                + Stage + "wait 900\ndrag 640 360 640 345\nwait 300\nshow\nback\nwait 30\nshow\n"
                + "click PrefabManager/m_tfParent/PanelPopupPause(Clone)/m_BtnQuit\nwait 600\nshow\nquit\n").Split("--- show");

            // The cancel closes the matching without taking the fee.
            Assert.DoesNotContain("PanelVsMatching(Clone)", shows[1]);
            Assert.Contains("PanelMainTop(Clone)/m_LabelCoin label \"1,000\"", shows[1]);
            // A drag too short to count leaves the ball and the turn as they were.
            Assert.Contains(MyBall + "(1.0, 0.2, 0.0)", shows[2]);
            Assert.Contains(Top + "m_P2CenterStroke label \"0\"", shows[2]);
            Assert.Contains("PanelPopupPause(Clone)/m_BtnQuit sprite", shows[3]);
            // The forfeit is a loss: the fee is gone and the result shows.
            Assert.Contains("PanelResult(Clone)/m_P1Name label", shows[4]);
            Assert.Equal(950, (long)Prefs2Account()["Coin"]);
        }

        System.Text.Json.Nodes.JsonNode Prefs2Account()
        {
            return System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(m_playersFile))[0];
        }
    }

    /// <summary>The turn, stroke and end rules of a match (GolfPlayerManager).</summary>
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
        }

        static GolfPlayerManager TwoPlayers()
        {
            // The balls are the scene's, as the start loads them, built from the tables.
            Object.Instantiate(Resources.Load("SceneRoots/GolfBallController"));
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
    }
}
