/*
 * Runs the game's own CNetworkManager against a ProudServer listening on loopback, and against the
 * game server run by StandInServers. Each test shares CNetworkManager.Instance and Engine, so the
 * constructor and Dispose reset them. Handlers added with += are removed in finally blocks so no
 * later test gets them. ConnectAndWait initializes the manager once, then connects and pumps
 * Update until the join completes. Login and Until wait for a result in the same way: they poll
 * every 5 ms for up to 5 s, with each condition calling Update so that received messages are
 * handled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Client;
using MiniGolfKing.Protocol;
using Nettention.Proud;
using Servers.Proud;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's message dispatch (CProtocolReceiver, CProtocolMethodManager, CNetworkManager) and its
    /// connect, against the game server stand-in's listener (ProudServer) on 127.0.0.1.
    /// </summary>
    public class NetworkConnectTests : IDisposable
    {
        public NetworkConnectTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            CNetworkManager.Instance.Disconnect();
            Engine.Reset();
        }

        [Fact]
        public void ReceivedMessageReachesItsHandlerByRmiIDAndABadOneIsDropped()
        {
            using (ProudServer server = new ProudServer())
            {
                HostID client = HostID.HostID_None;
                // Keeps the connected client's host ID, so the server can send to it.
                server.ClientJoined += id => client = id;
                // Port 0 lets the system pick a free port, which server.Port then reports.
                server.Start(IPAddress.Loopback, 0, ProtocolVersion.Version);

                List<Pack_ResultLogin> logins = new List<Pack_ResultLogin>();
                int equipNotices = 0;
                LoginAckDelegate onLogin = p => logins.Add(p);
                NotifyEquipItemInfoDelegate onEquip = p => equipNotices++;
                CNetworkManager.Instance.LoginAckEvent += onLogin;
                CNetworkManager.Instance.NotifyEquipItemInfoEvent += onEquip;
                try
                {
                    Assert.Equal(ErrorType.Ok, ConnectAndWait(server.Port));
                    // The server's join event may come after the client's, so the test waits for
                    // the host ID too.
                    Assert.True(Until(() => client != HostID.HostID_None));

                    Message corrupt = new Message();
                    corrupt.Write(GS2CProtocol.NotifyEquipItemInfo);
                    corrupt.Write(1000);   // listEquipItemInfo count, with no elements behind it
                    // This broken message is sent first, before a valid one, to show that it does
                    // not stop the messages behind it.
                    server.Send(client, corrupt);
                    Pack_ResultLogin ack = new Pack_ResultLogin();
                    ack.eErrorCode = EErrorCode.Success;
                    ack.i64PID = 77;
                    ack.strAccessKey = "key";
                    // A valid login answer sent after the broken one; it must be delivered whole.
                    server.Send(client, ack.ToMessage());

                    Assert.True(Until(() => { CNetworkManager.Instance.Update(); return logins.Count > 0; }));
                    Assert.Single(logins);
                    Assert.Equal(77, logins[0].i64PID);
                    Assert.Equal("key", logins[0].strAccessKey);
                    // The broken message never reached its handler.
                    Assert.Equal(0, equipNotices);
                }
                finally
                {
                    CNetworkManager.Instance.LoginAckEvent -= onLogin;
                    CNetworkManager.Instance.NotifyEquipItemInfoEvent -= onEquip;
                }
            }
        }

        [Fact]
        public void ConnectIsRefusedByAServerOfAnotherProtocolVersion()
        {
            using (ProudServer server = new ProudServer())
            {
                // A new random GUID as the server's version can never equal the client's version.
                server.Start(IPAddress.Loopback, 0, System.Guid.NewGuid());

                Assert.Equal(ErrorType.ProtocolVersionMismatch, ConnectAndWait(server.Port));
                // The refused join leaves the session disconnected.
                Assert.Equal(ESessionState.DisConnect, CNetworkManager.Instance.SessionState);
            }
        }

        [Fact]
        public void SavedAccountIsFoundAgainAfterARestartAndAWrongAccessKeyIsRefused()
        {
            // A unique temp file per run, so the two server starts share it and no other test
            // reads it.
            string playersFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "players-" + System.Guid.NewGuid().ToString("N") + ".json");
            List<Pack_ResultLogin> logins = new List<Pack_ResultLogin>();
            List<Pack_PlayerInfo> infos = new List<Pack_PlayerInfo>();
            LoginAckDelegate onLogin = p => logins.Add(p);
            CNetworkManager.Instance.LoginAckEvent += onLogin;
            // Set with =, since it is cleared to null in finally.
            CNetworkManager.Instance.NotifyPlayerInfoEvent = p => infos.Add(p);
            try
            {
                using (Servers.StandInServers servers = Servers.StandInServers.Start(null, 0, true, playersFile))
                {
                    // A new Pack_Login has no PID, so the server creates an account.
                    Login(servers.GamePort, new Pack_Login(), logins);
                    Assert.Equal(EErrorCode.Success, logins[0].eErrorCode);
                    // The player's info follows the login's answer; it is taken before the disconnect.
                    Assert.True(Until(() => { CNetworkManager.Instance.Update(); return infos.Count > 0; }));
                    // Changed on the server's account directly; no packet carries the coins.
                    servers.Game.FindAccount(logins[0].i64PID).Coin = 777;
                    // A request after the change, so the server writes its players.
                    CNetworkManager.Instance.SendMessage(new Pack_TutorialStep { btTutorialStep = 3 });
                    // The next request's handling is seen by the tutorial step, so the write has
                    // been made before the server is shut down.
                    Assert.True(Until(() => servers.Game.FindAccount(logins[0].i64PID).TutorialStep == 3));
                    CNetworkManager.Instance.Disconnect();
                }

                // A second server start reads the same players file, so finding the account here
                // proves that it was saved.
                using (Servers.StandInServers servers = Servers.StandInServers.Start(null, 0, true, playersFile))
                {
                    Pack_Login saved = new Pack_Login();
                    saved.i64PID = logins[0].i64PID;
                    saved.strAccessKey = logins[0].strAccessKey;
                    Login(servers.GamePort, saved, logins);
                    Assert.Equal(EErrorCode.Success, logins[1].eErrorCode);
                    Assert.Equal(logins[0].i64PID, logins[1].i64PID);
                    Assert.True(Until(() => { CNetworkManager.Instance.Update(); return infos.Count > 1; }));
                    // The 777 coins set before the restart come back in the player info.
                    Assert.Equal(777, infos[1].i64Coin);
                    Assert.Equal(3, servers.Game.FindAccount(saved.i64PID).TutorialStep);
                    CNetworkManager.Instance.Disconnect();

                    Pack_Login wrongKey = new Pack_Login();
                    wrongKey.i64PID = saved.i64PID;
                    // The saved PID with a changed key is refused; the account was found but not
                    // the key.
                    wrongKey.strAccessKey = saved.strAccessKey + "x";
                    Login(servers.GamePort, wrongKey, logins);
                    Assert.Equal(EErrorCode.Invalid, logins[2].eErrorCode);
                }
            }
            finally
            {
                CNetworkManager.Instance.LoginAckEvent -= onLogin;
                CNetworkManager.Instance.NotifyPlayerInfoEvent = null;
                System.IO.File.Delete(playersFile);
            }
        }

        /// <summary>
        /// Connects, sends the login and waits until one more login answer than before is in the
        /// list; that new answer is logins[count].
        /// </summary>
        static void Login(int port, Pack_Login login, List<Pack_ResultLogin> logins)
        {
            int count = logins.Count;
            Assert.Equal(ErrorType.Ok, ConnectAndWait(port));
            CNetworkManager.Instance.SendMessage(login);
            Assert.True(Until(() => { CNetworkManager.Instance.Update(); return logins.Count > count; }));
        }

        /// <summary>Connects the game's network manager as the game does and runs its frames until
        /// the join completes; returns the join's error type.</summary>
        static ErrorType ConnectAndWait(int port)
        {
            // Initialize is run only once in the process, when the client protocol is not yet
            // registered.
            if (CProtocolMethodManager.Instance.FindProtocolClassType(ESessionType.Client, EServerType.Game, EServerType.None) == null)
            {
                Assert.True(CNetworkManager.Instance.Initialize());
            }

            ErrorInfo result = null;
            // The join's result is kept by this handler and read after Update has handled it.
            NetClient.JoinServerCompleteDelegate onJoin = (info, reply) => result = info;
            CNetworkManager.Instance.JoinServerCompleteEvent += onJoin;
            try
            {
                Assert.True(CNetworkManager.Instance.Connect(EServerType.Game, "127.0.0.1", port));
                Assert.True(Until(() => { CNetworkManager.Instance.Update(); return result != null; }));
                // Any error type is returned, including ProtocolVersionMismatch, so the caller
                // decides what passes.
                return result.errorType;
            }
            finally
            {
                CNetworkManager.Instance.JoinServerCompleteEvent -= onJoin;
            }
        }

        /// <summary>
        /// Returns true once the condition holds; false after 5 s, which callers assert on.
        /// </summary>
        static bool Until(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 5000)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(5);
            }
            return false;
        }
    }
}
