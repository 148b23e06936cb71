using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The boot jobs, each run as the README says: the start in its own process (one run of the app),
    /// with the server stand-ins it starts, fed typed commands, asserted on what `show` prints and on
    /// what PlayerPrefs kept.
    /// </summary>
    public class StartTests : IDisposable
    {
        private readonly string m_prefsFile = Path.Combine(Path.GetTempPath(), "start-prefs-" + Guid.NewGuid().ToString("N") + ".json");

        public void Dispose()
        {
            File.Delete(m_prefsFile);
        }

        private string RunStart(string commands, params string[] environment)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\" --prefs \"" + m_prefsFile + "\"");
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            for (int i = 0; i + 1 < environment.Length; i += 2)
                info.Environment[environment[i]] = environment[i + 1];

            using (Process process = Process.Start(info))
            {
                process.StandardInput.Write(commands);
                process.StandardInput.Close();
                System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
                Assert.True(output.Wait(TimeSpan.FromSeconds(120)) && process.WaitForExit(10000), "the start did not end");
                return output.Result;
            }
        }

        private Dictionary<string, JsonElement> Prefs()
        {
            return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(m_prefsFile));
        }

        [Fact]
        public void ReturningPlayerReachesTheMainMenuWithTheServersValues()
        {
            File.WriteAllText(m_prefsFile, "{\"atunity5\":\"10001\",\"ataccesskey\":\"kept\",\"tutorialstep\":4}");

            string output = RunStart("wait 500\nshow\nquit\n");

            Assert.Contains("PanelMainTop(Clone)/m_LabelCoin label \"1,000\"", output);
            Assert.Contains("PanelMainTop(Clone)/m_LabelCash label \"30\"", output);
            Assert.Contains("PanelMain(Clone)/m_LabelUserLV label \"1\"", output);
        }

        [Fact]
        public void NewPlayerIsGivenAnAccountAndGoesToTheTutorial()
        {
            string output = RunStart("wait 600\nshow\nquit\n");

            Dictionary<string, JsonElement> prefs = Prefs();
            Assert.Equal("10001", prefs["atunity5"].GetString());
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
            Assert.False(File.Exists(m_prefsFile) && Prefs().ContainsKey("atunity5"));
        }
    }
}
