using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using MiniGolfKing.Protocol;
using Servers;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Runs the start as the README says: in its own process (one run of the app), with the server
    /// stand-ins it starts, its PlayerPrefs and players in this test's own files, fed typed commands.
    /// </summary>
    public abstract class StartRun : IDisposable
    {
        protected readonly string m_prefsFile = Path.Combine(Path.GetTempPath(), "start-prefs-" + Guid.NewGuid().ToString("N") + ".json");
        protected readonly string m_playersFile = Path.Combine(Path.GetTempPath(), "start-players-" + Guid.NewGuid().ToString("N") + ".json");

        public void Dispose()
        {
            File.Delete(m_prefsFile);
            File.Delete(m_playersFile);
        }

        /// <summary>Prefs of a returning player who has finished the tutorial (the PID is the server's first).</summary>
        protected void ReturningPlayer()
        {
            File.WriteAllText(m_prefsFile, "{\"atunity5\":\"10001\",\"ataccesskey\":\"kept\",\"tutorialstep\":4}");
        }

        private ProcessStartInfo StartInfo(string[] environment)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\" --prefs \"" + m_prefsFile + "\" --players \"" + m_playersFile + "\"");
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            for (int i = 0; i + 1 < environment.Length; i += 2)
                info.Environment[environment[i]] = environment[i + 1];
            return info;
        }

        protected string RunStart(string commands, params string[] environment)
        {
            using (Process process = Process.Start(StartInfo(environment)))
            {
                process.StandardInput.Write(commands);
                process.StandardInput.Close();
                System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
                Assert.True(output.Wait(TimeSpan.FromSeconds(300)) && process.WaitForExit(10000), "the start did not end");
                return output.Result;
            }
        }

        /// <summary>A start fed a few commands at a time, for runs whose timing the server or the AI decides.</summary>
        protected Session StartSession(params string[] environment)
        {
            return new Session(Process.Start(StartInfo(environment)));
        }

        protected sealed class Session : IDisposable
        {
            private readonly Process m_process;

            /// <summary>Everything the start has printed so far.</summary>
            public readonly System.Text.StringBuilder Output = new System.Text.StringBuilder();

            internal Session(Process process)
            {
                m_process = process;
            }

            /// <summary>Runs the commands, then `show`; returns what it shows.</summary>
            public string Show(string commands)
            {
                m_process.StandardInput.Write(commands + "show\n");
                m_process.StandardInput.Flush();
                System.Text.StringBuilder shown = null;
                while (true)
                {
                    System.Threading.Tasks.Task<string> read = m_process.StandardOutput.ReadLineAsync();
                    Assert.True(read.Wait(TimeSpan.FromSeconds(60)) && read.Result != null, "the start stopped answering");
                    Output.AppendLine(read.Result);
                    if (read.Result.StartsWith("--- show"))
                        shown = new System.Text.StringBuilder();
                    else if (shown != null && read.Result == "---")
                        return shown.ToString();
                    else if (shown != null)
                        shown.AppendLine(read.Result);
                }
            }

            /// <summary>Runs the commands and `show` again and again until what it shows passes the test.</summary>
            public string Until(string commands, Func<string, bool> done, int tries = 40)
            {
                for (int i = 0; i < tries; i++)
                {
                    string shown = Show(commands);
                    if (done(shown))
                        return shown;
                }
                throw new Xunit.Sdk.XunitException("not shown after " + tries + " tries of: " + commands);
            }

            public void Dispose()
            {
                m_process.StandardInput.Write("quit\n");
                m_process.StandardInput.Close();
                Output.Append(m_process.StandardOutput.ReadToEnd());
                m_process.WaitForExit(10000);
                m_process.Dispose();
            }
        }

        /// <summary>The game server's saved players before the start.</summary>
        protected void Seed(params PlayerAccount[] players)
        {
            File.WriteAllText(m_playersFile, JsonSerializer.Serialize(players, new JsonSerializerOptions { IncludeFields = true }));
        }

        /// <summary>The player as the server saved it.</summary>
        protected PlayerAccount Saved(long pid)
        {
            return JsonSerializer.Deserialize<PlayerAccount[]>(File.ReadAllText(m_playersFile), new JsonSerializerOptions { IncludeFields = true }).Single(p => p.PID == pid);
        }

        /// <summary>A saved player for the server (the access key "kept", as ReturningPlayer's) of that
        /// division, with trophies on stage 1.</summary>
        protected static PlayerAccount Player(long pid, int trophies, byte division = 1, string facebook = "", string name = "")
        {
            PlayerAccount player = new PlayerAccount { PID = pid, AccessKey = "kept", FacebookUserID = facebook, FacebookFullName = name, MaxUnlockStageID = 1, DivisionID = division };
            player.StageRecords.Add(new CPlayerStageRecordInfo { i64PID = pid, i32StageID = 1, i32Trophy = trophies });
            return player;
        }

        /// <summary>
        /// Returning players (10001 on, as many as asked; the prefs are the first's) with the second
        /// stage open: a first start makes the account with its starting equipment, which the others
        /// copy, and each gets the trophies on stage 1 that open stage 2.
        /// </summary>
        protected void SecondStageOpen(int players = 1)
        {
            ReturningPlayer();
            RunStart("wait 120\n");
            PlayerAccount[] saved = new PlayerAccount[players];
            for (int i = 0; i < players; i++)
            {
                saved[i] = Saved(10001);
                saved[i].PID = 10001 + i;
                saved[i].AccessKey = "kept";
                saved[i].MaxUnlockStageID = 2;
                saved[i].StageRecords.Clear();
                saved[i].StageRecords.Add(new CPlayerStageRecordInfo { i64PID = saved[i].PID, i32StageID = 1, i32Trophy = 120, i32AccrueTrophy = 120 });
                saved[i].StageRecords.Add(new CPlayerStageRecordInfo { i64PID = saved[i].PID, i32StageID = 2 });
            }
            Seed(saved);
            ReturningPlayer();
        }

        /// <summary>A start in a match on the second stage, at the player's first turn.</summary>
        protected Session SecondStageMatch()
        {
            const string Main = "PrefabManager/m_tfParent/PanelMain(Clone)/";
            Session start = StartSession();
            start.Until("wait 60\n", s => s.Contains(Main + "m_RightArrow"));
            start.Show("click " + Main + "m_RightArrow\nwait 60\nclick " + Main + "m_ScrollViewObject/m_WrapStage/m_StageScrollObject[1]\n");
            MyTurn(start, 1);
            return start;
        }

        /// <summary>The player's turn of that stroke in a match, once its club is picked (its name shows).</summary>
        protected static string MyTurn(Session start, int stroke)
        {
            return start.Until("wait 60\n", s => s.Contains("PanelInGameUI(Clone)/m_ClickArea sprite") && s.Contains("m_LbClubName label")
                && s.Contains("PrefabManager/m_tfParent/PanelMiniGolfTop(Clone)/m_P1CenterStroke label \"" + stroke + "\""));
        }

        protected Dictionary<string, JsonElement> Prefs()
        {
            return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(m_prefsFile));
        }
    }
}
