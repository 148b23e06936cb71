/*
 * Boots the game against the local servers and checks the boot outcomes: a returning player
 * reaches the main menu with the server's values, and a new player gets an account and goes
 * straight into the tutorial game. A game server that is down leads to the network retry popup,
 * and a market URL in the resource reply forces an update. Each test sets its servers through
 * ReturningPlayer or environment pairs, then asserts on the `show` output and on PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The boot jobs, asserted on what `show` prints and on what PlayerPrefs kept.
    /// </summary>
    public class StartTests : StartRun
    {
        [Fact]
        public void ReturningPlayerReachesTheMainMenuWithTheServersValues()
        {
            ReturningPlayer();

            string output = RunStart("wait 500\nshow\nquit\n");

            Assert.Contains("PanelMainTop(Clone)/m_LabelCoin label \"1,000\"", output);
            Assert.Contains("PanelMainTop(Clone)/m_LabelCash label \"30\"", output);
            Assert.Contains("PanelMain(Clone)/m_LabelUserLV label \"1\"", output);
        }

        [Fact]
        public void NewPlayerIsGivenAnAccountAndGoesToTheTutorial()
        {
            // With no seeded player the server creates 10001; a new player lands in the in-game
            // tutorial and never reaches the main menu.
            string output = RunStart("wait 600\nshow\nquit\n");

            Dictionary<string, JsonElement> prefs = Prefs();
            Assert.Equal("10001", prefs["atunity5"].GetString());
            // The access key must be issued, not left at "0".
            Assert.NotEqual("0", prefs["ataccesskey"].GetString());
            Assert.Contains("PanelInGameUI(Clone)/m_P2Name label \"Liam\"", output);
            Assert.DoesNotContain("PanelMainTop(Clone)", output);
        }

        [Fact]
        public void GameServerDownShowsTheRetryPopup()
        {
            string output = RunStart("wait 400\nshow\nquit\n", "GAME_STANDIN_DOWN", "1");

            Assert.Contains("PanelPopupCommon(Clone)/m_TitleLabel label \"Network\"", output);
            Assert.DoesNotContain("PanelMainTop(Clone)", output);
        }

        [Fact]
        public void MarketUrlInTheResourceReplyForcesAnUpdate()
        {
            string output = RunStart("wait 400\nshow\nquit\n", "RESOURCE_STANDIN_MARKET_URL", "market://details");

            Assert.Contains("PanelPopupCommon(Clone)/m_TitleLabel label \"Update\"", output);
            // No account is stored on a forced update: either no prefs file was written or it
            // lacks atunity5.
            Assert.False(File.Exists(m_prefsFile) && Prefs().ContainsKey("atunity5"));
        }
    }
}
