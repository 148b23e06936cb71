// Stand-in for the game's game server (the real server is not available here): listens through the
// ProudNet replacement's server half with the game's protocol GUID, decodes each request with the
// game's own packet classes (CPacket subclasses found by their ProtocolPacket id), keeps each
// player's state in its players file (JSON), new players seeded from the game's own tables
// (CReferenceManager over the packed table file), and answers with the replies the client waits for, computed from the request, that
// state and the tables. Requests it has no answer for are logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Protocol;
using Nettention.Proud;
using ReferenceTable;
using Servers.Proud;

namespace Servers
{
    public sealed partial class GameServer : IDisposable
    {
        private readonly object m_Lock = new object();
        private readonly ProudServer m_Server = new ProudServer();
        private readonly Dictionary<RmiID, Type> m_PacketTypes = new Dictionary<RmiID, Type>();
        private readonly Dictionary<long, PlayerAccount> m_Accounts = new Dictionary<long, PlayerAccount>();
        private readonly Dictionary<HostID, PlayerAccount> m_Sessions = new Dictionary<HostID, PlayerAccount>();
        private long m_NextPID = 10001;
        private bool m_Running;

        /// <summary>Protocol GUID the listener accepts; the game's own unless a test changes it before Start.</summary>
        public System.Guid ProtocolVersion = GALNEVEX.NetworkCommon.ProtocolVersion.Version;

        /// <summary>The file the players are kept in (null: in memory only).</summary>
        public string PlayersFile { get; private set; }

        private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Where the packed tables were read from (null when none was found).</summary>
        public string TablePath { get; private set; }

        public int Port { get; private set; }

        public bool IsRunning { get { return m_Running; } }

        /// <summary>The listener itself, for tests that look at connections.</summary>
        public ProudServer Listener { get { return m_Server; } }

        /// <summary>Every request id received, in order (for tests).</summary>
        public readonly List<RmiID> Received = new List<RmiID>();

        public GameServer(string tablePath, string playersFile = null)
        {
            foreach (Type type in typeof(CPacket).Assembly.GetTypes())
            {
                if (type.IsAbstract || !typeof(CPacket).IsAssignableFrom(type))
                    continue;
                ProtocolPacketAttribute attr = type.GetCustomAttribute<ProtocolPacketAttribute>(false);
                if (attr != null && !m_PacketTypes.ContainsKey(attr.rmiID))
                    m_PacketTypes.Add(attr.rmiID, type);
            }

            TablePath = tablePath;
            if (!string.IsNullOrEmpty(tablePath) && File.Exists(tablePath))
            {
                if (!CReferenceManager.Instance.Load(File.ReadAllBytes(tablePath)))
                    Console.WriteLine("[GameServer] the tables in " + tablePath + " did not load");
            }
            else
            {
                Console.WriteLine("[GameServer] no table file at " + tablePath + "; new players start empty");
            }

            PlayersFile = playersFile;
            if (!string.IsNullOrEmpty(playersFile) && File.Exists(playersFile))
            {
                foreach (PlayerAccount account in JsonSerializer.Deserialize<List<PlayerAccount>>(File.ReadAllText(playersFile), s_JsonOptions))
                {
                    m_Accounts[account.PID] = account;
                    m_NextPID = Math.Max(m_NextPID, account.PID + 1);
                }
                Console.WriteLine("[GameServer] " + m_Accounts.Count + " players read from " + playersFile);
            }

            m_Server.ClientJoined += _OnClientJoined;
            m_Server.ClientLeft += _OnClientLeft;
            m_Server.MessageReceived += _OnMessage;
        }

        public void Start(int port = 0)
        {
            m_Server.Start(IPAddress.Loopback, port, ProtocolVersion);
            Port = m_Server.Port;
            m_Running = true;
        }

        /// <summary>Stops listening and drops every connection (the server is then "down").</summary>
        public void Stop()
        {
            m_Running = false;
            m_Server.Stop();
            lock (m_Lock)
            {
                foreach (PlayerAccount account in m_Sessions.Values)
                    account.Host = HostID.HostID_None;
                m_Sessions.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>The account with this PID, or null.</summary>
        public PlayerAccount FindAccount(long pid)
        {
            lock (m_Lock)
            {
                PlayerAccount account;
                return m_Accounts.TryGetValue(pid, out account) ? account : null;
            }
        }

        public PlayerAccount[] Accounts
        {
            get { lock (m_Lock) return m_Accounts.Values.ToArray(); }
        }

        //////////////////////////////////////////////////////////////////////////

        private void _OnClientJoined(HostID host)
        {
            Console.WriteLine("[GameServer] client " + (int)host + " joined");
        }

        private void _OnClientLeft(HostID host)
        {
            lock (m_Lock)
            {
                PlayerAccount account;
                if (m_Sessions.TryGetValue(host, out account))
                {
                    account.Host = HostID.HostID_None;
                    m_Sessions.Remove(host);
                }
            }
            Console.WriteLine("[GameServer] client " + (int)host + " left");
        }

        private void _OnMessage(HostID host, Message msg)
        {
            RmiID rmiID;
            if (!msg.Read(out rmiID))
                return;

            CPacket packet = null;
            Type packetType;
            if (m_PacketTypes.TryGetValue(rmiID, out packetType) && msg.ReadOffset < msg.Length)
            {
                packet = (CPacket)Activator.CreateInstance(packetType);
                packet.FromMessage(msg);
            }

            lock (m_Lock)
            {
                Received.Add(rmiID);
                try
                {
                    _Dispatch(host, rmiID, packet);
                    if (rmiID != C2GSProtocol.NotifyHeartBeat)
                        _Save();
                }
                catch (Exception e)
                {
                    Console.WriteLine("[GameServer] request " + (int)rmiID + " failed: " + e);
                }
            }
        }

        private void _Dispatch(HostID host, RmiID rmiID, CPacket packet)
        {
            if (rmiID == C2GSProtocol.LoginReq)
            {
                _OnLogin(host, packet as Pack_Login ?? new Pack_Login());
                return;
            }

            PlayerAccount account;
            if (!m_Sessions.TryGetValue(host, out account))
            {
                Console.WriteLine("[GameServer] request " + (int)rmiID + " before login from client " + (int)host + "; ignored");
                return;
            }

            switch ((int)rmiID)
            {
                case (int)C2GSProtocol.NotifyHeartBeat:
                    account.LastHeartBeatTick = DateTime.UtcNow.Ticks;
                    account.HeartBeatCount++;
                    break;

                case (int)C2GSProtocol.NotifyTutorialStepInfo:
                    account.TutorialStep = ((Pack_TutorialStep)packet).btTutorialStep;
                    break;

                case (int)C2GSProtocol.NotifyChangePlayerConfig:
                    {
                        Pack_ChangePlayerConfig req = (Pack_ChangePlayerConfig)packet;
                        account.Config[req.eConfigType] = req.i32ConfigValue;
                        Pack_PlayerConfigInfo reply = new Pack_PlayerConfigInfo();
                        foreach (KeyValuePair<EPlayerConfigType, int> pair in account.Config)
                            reply.DicConfig.Add(pair.Key, pair.Value);
                        _Send(host, reply);
                    }
                    break;

                case (int)C2GSProtocol.AttachEquipItemReq:
                    _OnAttachEquip(host, account, (Pack_AttachEquipItem)packet);
                    break;

                case (int)C2GSProtocol.FriendInfoReq:
                    _OnFriendInfo(host, account, (Pack_FriendListReq)packet ?? new Pack_FriendListReq());
                    break;

                case (int)C2GSProtocol.AnotherPlayerProfileReq:
                    {
                        Pack_PlayerProfile req = (Pack_PlayerProfile)packet ?? new Pack_PlayerProfile();
                        Pack_ResultPlayerProfile reply = new Pack_ResultPlayerProfile();
                        PlayerAccount other;
                        if (m_Accounts.TryGetValue(req.i64PID, out other))
                            reply.cPlayerProfileInfo = _Profile(other);
                        else
                            reply.eErrorCode = EErrorCode.Invalid;
                        _Send(host, reply);
                    }
                    break;

                case (int)C2GSProtocol.SearchRankReq:
                    _OnSearchRank(host, account, (Pack_SearchRankForUser)packet ?? new Pack_SearchRankForUser());
                    break;

                default:
                    // The social jobs' rewards go to their own handler; the goods' one takes the others.
                    if (!_DispatchMatch(host, account, rmiID, packet) && !_DispatchSocial(host, account, rmiID, packet) && !_DispatchGoods(host, account, rmiID, packet))
                        Console.WriteLine("[GameServer] no answer for request " + (int)rmiID + " from PID " + account.PID);
                    break;
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Login

        private void _OnLogin(HostID host, Pack_Login req)
        {
            Pack_ResultLogin ack = new Pack_ResultLogin();
            ack.i64CurServerTimeTick = DateTime.UtcNow.Ticks;

            PlayerAccount account;
            if (req.i64PID == 0 || !m_Accounts.TryGetValue(req.i64PID, out account))
            {
                account = _NewAccount();
                Console.WriteLine("[GameServer] PID " + req.i64PID + " unknown: new account " + account.PID);
            }
            else if (account.AccessKey != req.strAccessKey)
            {
                Console.WriteLine("[GameServer] PID " + req.i64PID + ": wrong access key");
                ack.eErrorCode = EErrorCode.Invalid;
                _Send(host, ack);
                return;
            }
            else
            {
                Console.WriteLine("[GameServer] PID " + req.i64PID + " logged in");
            }

            // A second login of the same account takes the session over from the older connection.
            if (account.Host != HostID.HostID_None && account.Host != host)
                m_Sessions.Remove(account.Host);

            account.Host = host;
            account.DeviceID = req.strDeviceID ?? string.Empty;
            account.LanguageCode = req.strLanguageCode ?? string.Empty;
            account.BuildVersion = req.strBuildVersion ?? string.Empty;
            m_Sessions[host] = account;

            ack.eErrorCode = EErrorCode.Success;
            ack.i64PID = account.PID;
            ack.strAccessKey = account.AccessKey;
            _Send(host, ack);

            // What the title waits for before IsLoggedIn: player, equipment, chests, stage records.
            _ChargeFreeChests(account);
            _Send(host, _PlayerInfo(account));

            Pack_EquipItem equips = new Pack_EquipItem();
            equips.listEquipItemInfo.AddRange(account.Equips);
            _Send(host, equips);

            // Every victory slot, the free ones empty: the client adds a won chest into its slot.
            Pack_VictoryTreasureChestInfo chests = new Pack_VictoryTreasureChestInfo();
            for (byte slot = 0; slot < VictoryChestSlots; slot++)
                chests.listVictoryTreasureChestInfo.Add(account.VictoryChests.FirstOrDefault(c => c.btSlot == slot) ?? new CVictoryTreasureChest { btSlot = slot });
            _Send(host, chests);

            Pack_PlayerStageRecordInfo records = new Pack_PlayerStageRecordInfo();
            records.i32MaxUnlockStageID = account.MaxUnlockStageID;
            records.listPlayerStageRecordInfo.AddRange(account.StageRecords);
            _Send(host, records);

            Pack_PlayerMatchRecordInfo matchRecord = new Pack_PlayerMatchRecordInfo();
            matchRecord.cPlayerMatchRecordInfo = account.MatchRecord;
            _Send(host, matchRecord);

            Pack_PlayerConfigInfo config = new Pack_PlayerConfigInfo();
            foreach (KeyValuePair<EPlayerConfigType, int> pair in account.Config)
                config.DicConfig.Add(pair.Key, pair.Value);
            _Send(host, config);

            _OnLoginSocial(host, account);
            _OnLoginGoods(host, account);
        }

        /// <summary>A new account seeded from the tables' common config (NRU_* entries).</summary>
        private PlayerAccount _NewAccount()
        {
            PlayerAccount account = new PlayerAccount();
            account.PID = m_NextPID++;
            account.AccessKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            account.Nickname = "Player" + account.PID;
            account.CountryCode = _Config("NRU_CountryCode", "US");
            account.Level = 1;
            account.Coin = _ConfigInt("NRU_Coin", 0);
            account.Cash = _ConfigInt("NRU_Cash", 0);
            account.FreeChestCnt = (byte)_ConfigInt("NRU_FreeChestCnt", 0);
            account.LastChargeFreeChestTimeTick = DateTime.UtcNow.Ticks;
            account.MatchRecord.i64PID = account.PID;
            account.Config[EPlayerConfigType.Push] = 1;

            // Starting equipment: each NRU_Equipped id, attached (one of each equip type).
            HashSet<byte> attachedTypes = new HashSet<byte>();
            foreach (string id in _Config("NRU_Equipped", string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                CRefEquip refEquip = CReferenceManager.Instance.FindRefEquip(int.Parse(id.Trim()));
                if (refEquip == null)
                {
                    Console.WriteLine("[GameServer] NRU_Equipped names equip " + id + ", which the tables lack");
                    continue;
                }
                account.Equips.Add(_NewEquip(refEquip, 1, attachedTypes.Add(refEquip.EquipType)));
            }

            // The first stage (by view order) that is on is open; it gets a blank record.
            CRefStage first = CReferenceManager.Instance.GetRefStages().Values
                .Where(s => s.OnOff > 0).OrderBy(s => s.ViewOrder).FirstOrDefault();
            if (first != null)
            {
                account.MaxUnlockStageID = first.ID;
                CPlayerStageRecordInfo record = new CPlayerStageRecordInfo();
                record.i64PID = account.PID;
                record.i32StageID = first.ID;
                account.StageRecords.Add(record);
            }

            m_Accounts.Add(account.PID, account);
            return account;
        }

        /// <summary>An equipment item at a level, its stats taken from the equip's stat level group.</summary>
        private static CEquipItemInfo _NewEquip(CRefEquip refEquip, byte level, bool attached)
        {
            CEquipItemInfo info = new CEquipItemInfo();
            info.i32RefEquipID = refEquip.ID;
            info.btLevel = level;
            info.bIsAttached = attached;
            _FillStats(info, refEquip);
            return info;
        }

        private static void _FillStats(CEquipItemInfo info, CRefEquip refEquip)
        {
            info.DicStats.Clear();
            List<CRefEquipStatLevelGroup> group = CReferenceManager.Instance.FindRefEquipStatLevelGroup(refEquip.StatLevelGroupID);
            CRefEquipStatLevelGroup stat = group == null ? null : group.FirstOrDefault(s => s.Level == info.btLevel);
            info.DicStats[EEquipStatType.Power] = stat == null ? 0 : stat.Power;
            info.DicStats[EEquipStatType.Sensitivity] = stat == null ? 0 : stat.Sensitivity;
            info.DicStats[EEquipStatType.Jump] = stat == null ? 0 : stat.Jump;
            info.DicStats[EEquipStatType.TopSpin] = stat == null ? 0 : stat.TopSpin;
            info.DicStats[EEquipStatType.DownSpin] = stat == null ? 0 : stat.DownSpin;
            info.DicStats[EEquipStatType.Attack] = stat == null ? 0 : stat.Attack;
            info.DicStats[EEquipStatType.Defense] = stat == null ? 0 : stat.Defense;
        }

        private static string _Config(string name, string fallback)
        {
            CRefCommonConfig config = CReferenceManager.Instance.GetRefCommonConfigs().Values
                .FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            return config == null ? fallback : config.Value;
        }

        private static int _ConfigInt(string name, int fallback)
        {
            int value;
            return int.TryParse(_Config(name, string.Empty), out value) ? value : fallback;
        }

        private static Pack_PlayerInfo _PlayerInfo(PlayerAccount account)
        {
            Pack_PlayerInfo info = new Pack_PlayerInfo();
            info.i64PID = account.PID;
            info.strFacebookUserID = account.FacebookUserID;
            info.strFacebookFullName = account.FacebookFullName;
            info.strCountryCode = account.CountryCode;
            info.i32Level = account.Level;
            info.i32Exp = account.Exp;
            info.i64Coin = account.Coin;
            info.i64Cash = account.Cash;
            info.btFreeChestCnt = account.FreeChestCnt;
            info.i64LastChargeFreeChestTimeTick = account.LastChargeFreeChestTimeTick;
            info.i64PaymentAmount = account.PaymentAmount;
            return info;
        }

        private static CPlayerProfileInfo _Profile(PlayerAccount account)
        {
            CPlayerProfileInfo profile = new CPlayerProfileInfo();
            profile.i64PID = account.PID;
            profile.strFacebookUserID = account.FacebookUserID;
            profile.strFacebookFirstName = account.FacebookFullName;
            profile.strCountryCode = account.CountryCode;
            profile.i64AccrueWinningCoin = account.MatchRecord.i64AccrueWinningCoin;
            profile.i32Trophy = account.Trophy;
            profile.i32LongestStreakWinCnt = account.MatchRecord.i32LongestStreakWinCnt;
            profile.i32StreakWinCnt = account.MatchRecord.i32StreakWinCnt;
            foreach (CPlayerStageRecordInfo record in account.StageRecords)
            {
                profile.i32TotalPlayCnt += record.i32PlayCnt;
                profile.i32TotalWinCnt += record.i32WinCnt;
                profile.i32TotalHoleInCnt += record.i32HoleInCnt;
                profile.i32TotalHoleInOneCnt += record.i32TotalHoleInOneCnt;
                profile.i32TotalAlbatrossCnt += record.i32TotalAlbatrossCnt;
                profile.i32TotalEagleCnt += record.i32TotalEagleCnt;
                profile.i32TotalBirdieCnt += record.i32TotalBirdieCnt;
            }
            return profile;
        }

        //////////////////////////////////////////////////////////////////////////
        // Main-menu requests

        private void _OnAttachEquip(HostID host, PlayerAccount account, Pack_AttachEquipItem req)
        {
            Pack_ResultAttachEquipItem ack = new Pack_ResultAttachEquipItem();
            ack.i32RefEquipID = req.i32RefEquipID;

            CEquipItemInfo target = account.Equips.FirstOrDefault(e => e.i32RefEquipID == req.i32RefEquipID);
            CRefEquip refEquip = CReferenceManager.Instance.FindRefEquip(req.i32RefEquipID);
            if (target == null || refEquip == null)
            {
                ack.eErrorCode = EErrorCode.Invalid;
                _Send(host, ack);
                return;
            }

            foreach (CEquipItemInfo equip in account.Equips)
            {
                CRefEquip other = CReferenceManager.Instance.FindRefEquip(equip.i32RefEquipID);
                if (other != null && other.EquipType == refEquip.EquipType)
                    equip.bIsAttached = equip == target;
            }
            ack.eErrorCode = EErrorCode.Success;
            _Send(host, ack);
        }

        private void _OnFriendInfo(HostID host, PlayerAccount account, Pack_FriendListReq req)
        {
            // Friends are the accounts whose sign-in id is in the client's friend list.
            Pack_ResultFriendInfo ack = new Pack_ResultFriendInfo();
            ack.eErrorCode = EErrorCode.Success;
            foreach (PlayerAccount other in m_Accounts.Values)
            {
                if (other == account || string.IsNullOrEmpty(other.FacebookUserID) || !req.listFriendFacebookUserID.Contains(other.FacebookUserID))
                    continue;
                _MakeFriends(account, other);
                ack.listFriendInfo.Add(_FriendInfo(account, other));
            }
            ack.listFriendGiftInfo.AddRange(account.Gifts);
            _Send(host, ack);
        }

        private void _OnSearchRank(HostID host, PlayerAccount account, Pack_SearchRankForUser req)
        {
            // The accounts of the ranking (league: the player's division; friends: the player and
            // friends; global: all), by trophies, then PID.
            List<PlayerAccount> players;
            if (req.eRankingType == ERankingType.League)
                players = _League(account);
            else if (req.eRankingType == ERankingType.Friend)
                players = _Ranked(m_Accounts.Values.Where(a => a == account || account.FriendPIDs.Contains(a.PID)));
            else
                players = _Ranked(m_Accounts.Values);
            Pack_ResultSearchRankForUser ack = new Pack_ResultSearchRankForUser();
            ack.cResultSearchRank.eErrorCode = EErrorCode.Success;
            ack.cResultSearchRank.eRankingType = req.eRankingType;
            ack.cResultSearchRank.i64PID = account.PID;

            int rank = 0;
            foreach (PlayerAccount other in players)
                ack.cResultSearchRank.listRankPlayerInfo.Add(_RankPlayerInfo(req.eRankingType, other, ++rank));
            _Send(host, ack);
        }

        private static CRankPlayerInfo _RankPlayerInfo(ERankingType type, PlayerAccount other, int rank)
        {
            CRankPlayerInfo info = new CRankPlayerInfo();
            info.eRankingType = type;
            info.i64PID = other.PID;
            info.i32Level = other.Level;
            info.strFacebookUserID = other.FacebookUserID;
            info.strFacebookFirstName = other.FacebookFullName;
            info.strCountryCode = other.CountryCode;
            info.btDivisionID = other.DivisionID;
            info.i32MyLeagueID = other.DivisionID;
            info.i32Rank = rank;
            info.i64Score = other.Trophy;
            return info;
        }

        //////////////////////////////////////////////////////////////////////////

        /// <summary>Writes every player to the players file (a new file, then moved over the old).</summary>
        private void _Save()
        {
            if (string.IsNullOrEmpty(PlayersFile))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(PlayersFile)));
            string temp = PlayersFile + ".new";
            File.WriteAllText(temp, JsonSerializer.Serialize(m_Accounts.Values.ToList(), s_JsonOptions));
            File.Move(temp, PlayersFile, true);
        }

        private void _Send(HostID host, CPacket packet)
        {
            m_Server.Send(host, packet.ToMessage());
        }
    }
}
