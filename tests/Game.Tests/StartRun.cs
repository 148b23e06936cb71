using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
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

        protected string RunStart(string commands, params string[] environment)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\" --prefs \"" + m_prefsFile + "\" --players \"" + m_playersFile + "\"");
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
                Assert.True(output.Wait(TimeSpan.FromSeconds(300)) && process.WaitForExit(10000), "the start did not end");
                return output.Result;
            }
        }

        protected Dictionary<string, JsonElement> Prefs()
        {
            return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(m_prefsFile));
        }
    }
}
