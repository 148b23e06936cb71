using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Protocol;
using Nettention.Proud;
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A match of two players, run as the README says: two starts, the second on the first's server
    /// stand-ins; the pairing on the second stage, a turn streamed to the other client with the jewels
    /// it took, an emoticon, a time-out and the end for both.
    /// </summary>
    public class OnlineMatchTests : StartRun
    {
        const string Menu = "PrefabManager/m_tfParent/PanelMain(Clone)/";
        const string Top = "PrefabManager/m_tfParent/PanelMiniGolfTop(Clone)/";
        const string Stage = "click " + Menu + "m_ScrollViewObject/m_WrapStage/m_StageScrollObject[1]";

        readonly string m_prefsFile2 = Path.Combine(Path.GetTempPath(), "start-prefs2-" + System.Guid.NewGuid().ToString("N") + ".json");

        /// <summary>A start in its own process, fed commands while it runs.</summary>
        sealed class Start : IDisposable
        {
            readonly Process m_process;
            readonly List<string> m_lines = new List<string>();

            public Start(string arguments)
            {
                ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\" " + arguments);
                info.RedirectStandardInput = true;
                info.RedirectStandardOutput = true;
                info.UseShellExecute = false;
                m_process = Process.Start(info);
                m_process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (m_lines) m_lines.Add(e.Data); };
                m_process.BeginOutputReadLine();
            }

            public string Output { get { lock (m_lines) return string.Join("\n", m_lines); } }

            public void Send(string command)
            {
                m_process.StandardInput.WriteLine(command);
            }

            /// <summary>The first output line that matches, waiting for it.</summary>
            public Match WaitFor(string pattern, int seconds = 30)
            {
                Stopwatch watch = Stopwatch.StartNew();
                do
                {
                    Match match = Regex.Match(Output, pattern);
                    if (match.Success)
                        return match;
                    Thread.Sleep(100);
                }
                while (watch.Elapsed.TotalSeconds < seconds);
                throw new Xunit.Sdk.XunitException("no output matches " + pattern + ":\n" + Output);
            }

            /// <summary>Shows until what it shows contains the text; gives that show.</summary>
            public string ShowUntil(string text, int seconds = 30)
            {
                Stopwatch watch = Stopwatch.StartNew();
                string show = null, last = null;
                do
                {
                    int count;
                    lock (m_lines)
                        count = m_lines.Count;
                    Send("show");
                    for (Stopwatch wait = Stopwatch.StartNew(); show == null && wait.Elapsed.TotalSeconds < 10; Thread.Sleep(50))
                    {
                        lock (m_lines)
                        {
                            int start = m_lines.FindIndex(count, line => line.StartsWith("--- show"));
                            int end = start < 0 ? -1 : m_lines.FindIndex(start, line => line == "---");
                            if (end > 0)
                                show = string.Join("\n", m_lines.GetRange(start, end - start));
                        }
                    }
                    if (show != null && show.Contains(text))
                        return show;
                    last = show;
                    show = null;
                    Thread.Sleep(500);
                }
                while (watch.Elapsed.TotalSeconds < seconds);
                throw new Xunit.Sdk.XunitException("never shown: " + text + "\n" + last);
            }

            public void Dispose()
            {
                if (!m_process.HasExited)
                    Send("quit");
                if (!m_process.WaitForExit(10000))
                    m_process.Kill();
                m_process.Dispose();
            }
        }

        [Fact]
        public void TwoStartsArePairedSeeEachOthersTurnJewelsAndEmoticonAndTheMatchEndsForBoth()
        {
            SecondStageOpen(2);
            File.WriteAllText(m_prefsFile2, "{\"atunity5\":\"10002\",\"ataccesskey\":\"kept\",\"tutorialstep\":4}");
            try
            {
                using (Start first = new Start("--prefs \"" + m_prefsFile + "\" --players \"" + m_playersFile + "\""))
                {
                    string url = first.WaitFor(@"server stand-ins at (\S+)").Groups[1].Value;
                    first.WaitFor("PID 10001 logged in");
                    using (Start second = new Start("--prefs \"" + m_prefsFile2 + "\" --servers " + url))
                    {
                        first.ShowUntil(Menu + "m_ScrollViewObject");
                        second.ShowUntil(Menu + "m_ScrollViewObject");
                        // The two ask for the same stage within its MatchingPeriod: they are paired, no AI.
                        first.Send("click " + Menu + "m_RightArrow");
                        second.Send("click " + Menu + "m_RightArrow");
                        first.Send("wait 60");
                        first.Send(Stage);
                        first.WaitFor("PID 10001 waits for a match on stage 2");
                        second.Send("wait 60");
                        second.Send(Stage);
                        first.WaitFor("PID 10001 and PID 10002 are matched on stage 2");
                        // The turn starts when both have loaded the round; the first's ball is ready
                        // after the intro.
                        first.WaitFor("turn 1: PID 10001", 40);
                        Assert.Contains(Top + "m_P2PlayerInfo/m_PlayerName label \"10002\"", first.ShowUntil(Top + "m_P1PlayerInfo/m_PlayerName label \"10001\""));

                        // The first shoots down the line of its jewels; the second replays the shot from
                        // the stream and the result, the jewels gone and scored, and then has its turn.
                        Assert.Contains("/Wealth/Big1/Gem(Clone) at (1.0, 0.3, -10.0)", second.ShowUntil(Top + "m_P2PlayerInfo/m_Point label \"0\""));
                        first.Send("wait 960");
                        first.Send("drag 640 360 640 200");
                        first.WaitFor("PID 10001 played turn 1; took 1002, 1001", 60);
                        string shot = Regex.Match(first.ShowUntil(Top + "m_P1PlayerInfo/m_Point label \"8\""), @"m_MyBall/m_Renderer at (\([^)]*\))").Groups[1].Value;
                        string seen = second.ShowUntil("GolfBallController/m_OpponentBall/m_Renderer at " + shot);
                        Assert.Contains(Top + "m_P2CenterStroke label \"1\"", seen);
                        Assert.Contains(Top + "m_P2PlayerInfo/m_Point label \"8\"", seen);
                        Assert.DoesNotContain("/Wealth/Big1/Gem", seen);
                        first.WaitFor("turn 2: PID 10002");

                        // An emoticon of the second shows over the second's name on the first.
                        second.Send("click " + Top + "m_Emoticon/m_btnEmoticon");
                        second.Send("click " + Top + "m_Emoticon/m_btnEmotionOn/m_IconParent/2");
                        first.ShowUntil(Top + "m_Emoticon/m_Player2Emoticon/m_IconEmoticon/m_Sprite sprite Emoticon2");

                        // The second lets its turn run out; the first is told and has the next turn.
                        first.WaitFor("PID 10002 let turn 2 time out", 60);
                        first.WaitFor("turn 3: PID 10001");

                        // The first leaves the match: a loss for it, a win for the second, on both.
                        first.Send("back");
                        first.Send("wait 30");
                        first.Send("click PrefabManager/m_tfParent/PanelPopupPause(Clone)/m_BtnQuit");
                        first.WaitFor("PID 10001 left the match with PID 10002: Lose, trophies 0, coins 0");
                        first.WaitFor("PID 10002 ended the match with PID 10001: Win, trophies 32, coins 200");
                        foreach (Start start in new[] { first, second })
                        {
                            start.ShowUntil("PanelResult(Clone)/m_btnContinue");
                            start.Send("wait 600");
                            start.Send("click PrefabManager/m_tfParent/PanelResult(Clone)/m_btnContinue");
                        }
                        first.ShowUntil("PanelMainTop(Clone)/m_LabelCoin label \"900\"");
                        Assert.Contains(Menu + "m_TrophyPointLabel label \"152\"", second.ShowUntil("PanelMainTop(Clone)/m_LabelCoin label \"1,100\""));
                    }
                }
            }
            finally
            {
                File.Delete(m_prefsFile2);
            }
        }
    }

    /// <summary>
    /// The turn rules of a match of two players, asked of the game server stand-in by two clients
    /// that send what the game's network manager sends.
    /// </summary>
    public class OnlineMatchRuleTests : IDisposable
    {
        readonly StandInServers m_servers;

        public OnlineMatchRuleTests()
        {
            Engine.Reset();
            m_servers = StandInServers.Start(null, 0, true, null);
        }

        public void Dispose()
        {
            m_servers.Dispose();
            Engine.Reset();
        }

        /// <summary>A client of the game server over the ProudNet replacement, with the game's own protocol classes.</summary>
        sealed class Player : IMessageReceiver, IDisposable
        {
            readonly NetClient m_client = new NetClient();
            readonly CProtocolSender m_sender = new CProtocolSender(typeof(C2GSProtocol));
            readonly List<KeyValuePair<RmiID, Message>> m_received = new List<KeyValuePair<RmiID, Message>>();
            public long PID;

            public Player(int port)
            {
                m_client.AttachProxy(m_sender);
                m_client.AttachStub(new CProtocolReceiver(typeof(GS2CProtocol), this));
                NetConnectionParam param = new NetConnectionParam();
                param.serverIP = "127.0.0.1";
                param.serverPort = (ushort)port;
                param.protocolVersion = new Nettention.Proud.Guid(ProtocolVersion.Version);
                Assert.True(m_client.Connect(param));
                Stopwatch watch = Stopwatch.StartNew();
                while (!m_client.HasServerConnection() && watch.ElapsedMilliseconds < 5000)
                {
                    m_client.FrameMove();
                    Thread.Sleep(5);
                }
                PID = Next<Pack_ResultLogin>(new Pack_Login()).i64PID;
            }

            public void ReceivedMessage(HostID hostID, RmiID rmiID, Message cMsg)
            {
                m_received.Add(new KeyValuePair<RmiID, Message>(rmiID, cMsg));
            }

            public void Send(RmiID rmiID, IPacket packet = null)
            {
                Assert.True(m_sender.SendMsg(new List<HostID> { HostID.HostID_Server }, rmiID, packet));
            }

            /// <summary>Sends the request (if any), then takes the next message of that packet type.</summary>
            public T Next<T>(IPacket request = null) where T : CPacket, new()
            {
                if (request != null)
                    Send(request.GetRmiID(), request);
                T packet = new T();
                Stopwatch watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 5000)
                {
                    m_client.FrameMove();
                    int index = m_received.FindIndex(m => m.Key == packet.GetRmiID());
                    if (index >= 0)
                    {
                        packet.FromMessage(m_received[index].Value);
                        m_received.RemoveAt(index);
                        return packet;
                    }
                    Thread.Sleep(5);
                }
                throw new Xunit.Sdk.XunitException(typeof(T).Name + " did not come to PID " + PID);
            }

            public void Dispose()
            {
                m_client.Dispose();
            }
        }

        static Pack_JoinStage Join()
        {
            Pack_JoinStage join = new Pack_JoinStage { i32StageID = 1 };
            join.listDownloadedMapInfo.Add(new CMapInfo { i32StageMapID = 101 });
            return join;
        }

        [Fact]
        public void TurnsAlternateOnlyForTheirPlayerAndAHoleInEndsTheMatchAfterThePairOfTurns()
        {
            using (Player first = new Player(m_servers.GamePort))
            using (Player second = new Player(m_servers.GamePort))
            {
                Assert.Equal(EErrorCode.Success, first.Next<Pack_ResultJoinStage>(Join()).eErrorCode);
                Assert.Equal(EErrorCode.Success, second.Next<Pack_ResultJoinStage>(Join()).eErrorCode);
                Pack_ReadyToStartMatch[] ready = { first.Next<Pack_ReadyToStartMatch>(), second.Next<Pack_ReadyToStartMatch>() };
                Assert.All(ready, r => Assert.Equal(EAIType.None, r.eAIType));
                Assert.All(ready, r => Assert.Equal(first.PID, r.i64CurTurnPlayerPID));
                Assert.Equal(second.PID, ready[0].cOpponentPlayerProfileInfo.i64PID);
                Assert.Equal(first.PID, ready[1].cOpponentPlayerProfileInfo.i64PID);
                Assert.Equal(ready[0].listRandomValue, ready[1].listRandomValue);

                // The turn starts when both are ready.
                first.Send(C2GSProtocol.ReadyToStartMatchAck);
                second.Send(C2GSProtocol.ReadyToStartMatchAck);
                Pack_StartPlayerTurn turn = second.Next<Pack_StartPlayerTurn>();
                Assert.Equal(1, turn.i32TotalTurnCnt);
                Assert.Equal(first.PID, turn.i64CurTurnPlayerPID);
                Assert.Equal(1, first.Next<Pack_StartPlayerTurn>().i32TotalTurnCnt);

                // A result of the one whose turn it is not goes nowhere; the first one's goes to the
                // second as it was sent.
                Pack_ResultPlayerTurn wrong = new Pack_ResultPlayerTurn();
                wrong.cResultPlayerTurn.btRandomIdx = 9;
                second.Send(C2GSProtocol.NotifyResultPlayerTurn, wrong);
                Pack_ResultPlayerTurn holeIn = new Pack_ResultPlayerTurn();
                holeIn.cResultPlayerTurn.btRandomIdx = 7;
                holeIn.cResultPlayerTurn.DicBallPath[first.PID] = new CBallPath { eBallState = EBallState.HoleIn };
                first.Send(C2GSProtocol.NotifyResultPlayerTurn, holeIn);
                Pack_ResultOpponentPlayerTurn relayed = second.Next<Pack_ResultOpponentPlayerTurn>();
                Assert.Equal(EErrorCode.Success, relayed.eErrorCode);
                Assert.Equal(7, relayed.cResultOpponentPlayerTurn.btRandomIdx);
                Assert.Equal(EBallState.HoleIn, relayed.cResultOpponentPlayerTurn.DicBallPath[first.PID].eBallState);

                // The second's ack starts its reply turn.
                second.Send(C2GSProtocol.ResultOpponentPlayerTurnAck);
                Pack_StartPlayerTurn reply = first.Next<Pack_StartPlayerTurn>();
                Assert.Equal(2, reply.i32TotalTurnCnt);
                Assert.Equal(second.PID, reply.i64CurTurnPlayerPID);
                Assert.Equal(1, reply.i32CurStroke);

                // The second lets it time out (the first's next result is that, not the second's
                // early one); after the first's ack the pair of turns with a hole-in is played and the
                // match ends, the one who holed in the winner.
                second.Send(C2GSProtocol.NotifyMatchPlayerTimeOut);
                Assert.Equal(EErrorCode.Match_Error_Turn_TimeOut, first.Next<Pack_ResultOpponentPlayerTurn>().eErrorCode);
                first.Send(C2GSProtocol.ResultOpponentPlayerTurnAck);
                Pack_EndMatch won = first.Next<Pack_EndMatch>();
                Pack_EndMatch lost = second.Next<Pack_EndMatch>();
                Assert.Equal(EMatchResultType.Win, won.eResultType);
                Assert.Equal(EMatchResultType.Lose, lost.eResultType);
                Assert.False(won.bIsLeftStage);
                Assert.Equal(1000 - 50 + 100, m_servers.Game.FindAccount(first.PID).Coin);
                Assert.Equal(1000 - 50, m_servers.Game.FindAccount(second.PID).Coin);
            }
        }
    }
}
