// Entry of the server stand-ins (the game's real servers are not available here) for the start and
// the tests: starts the game server stand-in, the resource server with its file host and the push
// server on free loopback ports, the resource server naming the game server's port in its reply.
using System;
using System.IO;

namespace Servers
{
    public sealed class StandInServers : IDisposable
    {
        /// <summary>http://127.0.0.1:PORT, to assign to CNetworkManager.ResourceServerURL.</summary>
        public string ResourceServerUrl { get { return Resource.Url; } }

        /// <summary>Base URL of the file host (the reply's BaseAssetURL).</summary>
        public string FileHostUrl { get { return Resource.FileHostUrl; } }

        /// <summary>The game server's port (the one named in the reply even when it is not running).</summary>
        public int GamePort { get; private set; }

        public GameServer Game { get; private set; }

        public ResourceServer Resource { get; private set; }

        /// <summary>The push server; its Url is the value for GCMManager.PushServerURL.</summary>
        public PushServer Push { get; private set; }

        private StandInServers()
        {
        }

        /// <summary>Where the game server keeps its players unless a setting names a file: the user's data folder.</summary>
        public static string DefaultPlayersFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "minigolf-start", "players.json"); }
        }

        /// <summary>
        /// The game server is down when the variable GAME_STANDIN_DOWN is "1". playersFile: where the
        /// game server keeps its players (null: the variable GAME_STANDIN_PLAYERS, else the default file).
        /// </summary>
        public static StandInServers Start(string dataFolder = null, int gamePort = 0, string playersFile = null)
        {
            return Start(dataFolder, gamePort, Environment.GetEnvironmentVariable("GAME_STANDIN_DOWN") != "1",
                playersFile ?? Environment.GetEnvironmentVariable("GAME_STANDIN_PLAYERS") ?? DefaultPlayersFile);
        }

        /// <summary>
        /// dataFolder: what the file host serves and where table.bytes is read from (default: the
        /// built game's Resources/Data beside this assembly). gamePort 0 picks a free port.
        /// startGameServer false: the resource server still names a port, but nothing listens
        /// there (the game server is down). playersFile null: players are kept in memory only.
        /// </summary>
        public static StandInServers Start(string dataFolder, int gamePort, bool startGameServer, string playersFile = null)
        {
            if (string.IsNullOrEmpty(dataFolder))
                dataFolder = Path.Combine(AppContext.BaseDirectory, "Resources", "Data");

            string tablePath = Path.Combine(dataFolder, "table.bytes");
            if (!File.Exists(tablePath))
                tablePath = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "table.bytes");

            StandInServers servers = new StandInServers();
            servers.Game = new GameServer(tablePath, playersFile);
            if (startGameServer)
            {
                servers.Game.Start(gamePort);
                servers.GamePort = servers.Game.Port;
            }
            else
            {
                servers.GamePort = gamePort != 0 ? gamePort : _FreePort();
            }

            servers.Resource = new ResourceServer(dataFolder);
            servers.Resource.GameServerPort = servers.GamePort;
            servers.Resource.Start();
            servers.Push = new PushServer();
            servers.Push.Start(_FreePort());
            return servers;
        }

        /// <summary>A port that is free now (nothing is left listening on it).</summary>
        private static int _FreePort()
        {
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            if (Resource != null)
                Resource.Dispose();
            if (Game != null)
                Game.Dispose();
            if (Push != null)
                Push.Dispose();
        }
    }
}
