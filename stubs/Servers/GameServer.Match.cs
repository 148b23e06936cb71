// Part of the game server stand-in (the real game server is not available here): the requests of
// the match jobs: stage pick, matching, turns, the end of a match and its result. A player who joins
// a stage waits the stage's MatchingPeriod; another player who joins the same stage in that time is
// the opponent, else an AI from the AI tables (RefAiAbility for the stage, a name from
// RefDummyAIData). An AI match is played on the client, which reports its end; the server decides
// the winner from the report and pays the result. A match of two players runs its turns on the
// server: each turn's result (or time-out) is handed to the other player, whose ack starts the next
// turn; the two clients stream each turn to each other through the match's P2P group.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Protocol;
using Nettention.Proud;
using ReferenceTable;

namespace Servers
{
    public sealed partial class GameServer
    {
        /// <summary>Number of shared random values a match carries (the client reads them as value / 10000).</summary>
        private const int RandomValueCount = 256;

        /// <summary>A player's match, from the join until the result is left (kept in memory only).</summary>
        private sealed class MatchState
        {
            public int StageID;
            public List<int> MapIDs = new List<int>();
            public Timer MatchingTimer;
            public bool IsStarted;
            public bool IsEnded;
            public CRefAiAbility AI;
            public CPlayerProfileInfo Opponent;
            public PlayerMatch Pair;
        }

        /// <summary>A match of two players, shared by both players' MatchState.</summary>
        private sealed class PlayerMatch
        {
            /// <summary>The two players; the first plays the odd turns.</summary>
            public long[] PIDs;
            public int StageID;
            public HostID Group;
            public int MaxStroke;
            /// <summary>The turn being played, from 1 (0 until both are ready).</summary>
            public int Turn;
            public HashSet<long> Ready = new HashSet<long>();
            /// <summary>The current turn's result or time-out went to the other player.</summary>
            public bool IsReported;
            /// <summary>Hole-ins, the last reported jewel scores and the stroke, as an AI match's report holds them.</summary>
            public CResultAIMultiMatch Result = new CResultAIMultiMatch();

            public long CurrentPID { get { return PIDs[(Turn - 1) % 2]; } }

            public long Other(long pid) { return PIDs[0] == pid ? PIDs[1] : PIDs[0]; }
        }

        private readonly Dictionary<long, MatchState> m_Matches = new Dictionary<long, MatchState>();
        private readonly Random m_Random = new Random();

        /// <summary>Seconds a player waits before an AI is matched (null: the stage's MatchingPeriod).</summary>
        public double? MatchingSeconds;

        private bool _DispatchMatch(HostID host, PlayerAccount account, RmiID rmiID, CPacket packet)
        {
            switch ((int)rmiID)
            {
                case (int)C2GSProtocol.JoinStageReq:
                    _OnJoinStage(host, account, (Pack_JoinStage)packet ?? new Pack_JoinStage());
                    return true;

                case (int)C2GSProtocol.CancelJoinStageReq:
                    {
                        Pack_ResultCancelJoinStage ack = new Pack_ResultCancelJoinStage();
                        MatchState match;
                        if (m_Matches.TryGetValue(account.PID, out match) && !match.IsStarted)
                        {
                            match.MatchingTimer.Dispose();
                            m_Matches.Remove(account.PID);
                            ack.eErrorCode = EErrorCode.Success;
                        }
                        else
                        {
                            ack.eErrorCode = EErrorCode.Match_Error_Not_Exist_Waiting_Player;
                        }
                        _Send(host, ack);
                    }
                    return true;

                case (int)C2GSProtocol.ReadyToStartMatchAck:
                    {
                        MatchState match;
                        if (!m_Matches.TryGetValue(account.PID, out match) || !match.IsStarted || match.IsEnded)
                            return true;
                        if (match.Pair == null)
                            _Send(host, _StartTurn(account.PID, 1, 1));
                        else if (match.Pair.Ready.Add(account.PID) && match.Pair.Ready.Count == 2)
                            _NextTurn(match.Pair);
                    }
                    return true;

                case (int)C2GSProtocol.NotifySwingPlayer:
                    {
                        PlayerMatch pair = _TurnOf(account.PID);
                        if (pair != null)
                            Console.WriteLine("[GameServer] PID " + account.PID + " swings (turn " + pair.Turn + ")");
                    }
                    return true;

                case (int)C2GSProtocol.NotifyResultPlayerTurn:
                    _OnResultPlayerTurn(account.PID, ((Pack_ResultPlayerTurn)packet ?? new Pack_ResultPlayerTurn()).cResultPlayerTurn);
                    return true;

                case (int)C2GSProtocol.NotifyMatchPlayerTimeOut:
                    {
                        PlayerMatch pair = _TurnOf(account.PID);
                        if (pair == null)
                            return true;
                        pair.IsReported = true;
                        Console.WriteLine("[GameServer] PID " + account.PID + " let turn " + pair.Turn + " time out");
                        Pack_ResultOpponentPlayerTurn timeOut = new Pack_ResultOpponentPlayerTurn();
                        timeOut.eErrorCode = EErrorCode.Match_Error_Turn_TimeOut;
                        _SendTo(pair.Other(account.PID), timeOut);
                    }
                    return true;

                case (int)C2GSProtocol.ResultOpponentPlayerTurnAck:
                    {
                        MatchState match;
                        PlayerMatch pair = m_Matches.TryGetValue(account.PID, out match) && !match.IsEnded ? match.Pair : null;
                        // The other player has seen the turn: the next one starts, or the match ends.
                        if (pair != null && pair.IsReported && pair.CurrentPID != account.PID)
                            _NextTurn(pair);
                    }
                    return true;

                case (int)C2GSProtocol.NotifyEndAIMultiMatch:
                    _OnEndAIMatch(host, account, ((Pack_EndAIMultiMatch)packet ?? new Pack_EndAIMultiMatch()).cResultAIMultiMatch, false);
                    return true;

                case (int)C2GSProtocol.NotifyLeaveStageForAIMatch:
                    _OnEndAIMatch(host, account, ((Pack_LeaveStageForAIMatch)packet ?? new Pack_LeaveStageForAIMatch()).cResultAIMultiMatch, true);
                    return true;

                case (int)C2GSProtocol.NotifyLeaveStage:
                    {
                        MatchState match;
                        if (m_Matches.TryGetValue(account.PID, out match) && match.Pair != null && !match.IsEnded)
                            _EndPlayerMatch(match.Pair, account.PID);
                        else
                            _OnEndAIMatch(host, account, new CResultAIMultiMatch(), true);
                    }
                    return true;

                case (int)C2GSProtocol.NotifyLeaveResultEndMatch:
                    m_Matches.Remove(account.PID);
                    return true;

                default:
                    return false;
            }
        }

        private void _OnJoinStage(HostID host, PlayerAccount account, Pack_JoinStage req)
        {
            Pack_ResultJoinStage ack = new Pack_ResultJoinStage();
            CRefStage stage = CReferenceManager.Instance.FindRefStage(req.i32StageID);
            List<int> groupMaps = stage == null ? new List<int>() : (CReferenceManager.Instance.FindRefStageMapGroup(stage.MapGroupID) ?? new List<CRefStageMapGroup>()).Select(g => g.MapID).ToList();
            List<int> maps = req.listDownloadedMapInfo.Select(m => m.i32StageMapID).Where(groupMaps.Contains).ToList();

            if (stage == null || stage.OnOff == 0 || m_Matches.ContainsKey(account.PID) || maps.Count == 0)
                ack.eErrorCode = EErrorCode.Invalid;
            else if (account.Coin < stage.EntryFee || account.AccrueTrophy < stage.ReqTrophy)
                ack.eErrorCode = EErrorCode.Invalid;
            else
                ack.eErrorCode = EErrorCode.Success;
            _Send(host, ack);
            if (ack.eErrorCode != EErrorCode.Success)
                return;

            MatchState match = new MatchState();
            match.StageID = stage.ID;
            match.MapIDs = maps;
            m_Matches[account.PID] = match;
            long pid = account.PID;

            // Someone who waits for the same stage, with a map in common, is the opponent.
            foreach (KeyValuePair<long, MatchState> waiting in m_Matches)
            {
                PlayerAccount other;
                if (waiting.Key != pid && waiting.Value.StageID == stage.ID && !waiting.Value.IsStarted && waiting.Value.MapIDs.Intersect(maps).Any()
                    && m_Accounts.TryGetValue(waiting.Key, out other) && other.Host != HostID.HostID_None)
                {
                    _StartPlayerMatch(waiting.Key, pid);
                    return;
                }
            }
            Console.WriteLine("[GameServer] PID " + pid + " waits for a match on stage " + stage.ID);
            double seconds = MatchingSeconds ?? stage.MatchingPeriod;
            match.MatchingTimer = new Timer(_ => { lock (m_Lock) _StartAIMatch(pid, match); }, null, TimeSpan.FromSeconds(seconds), Timeout.InfiniteTimeSpan);
        }

        /// <summary>No one else waits for the stage in time: the opponent is an AI of the stage.</summary>
        private void _StartAIMatch(long pid, MatchState match)
        {
            PlayerAccount account;
            MatchState current;
            if (!m_Accounts.TryGetValue(pid, out account) || !m_Matches.TryGetValue(pid, out current) || current != match || match.IsStarted)
                return;

            List<CRefAiAbility> abilities = CReferenceManager.Instance.GetRefAiAbilitys().Values
                .Where(a => a.UsingStageInfo.Split(',', StringSplitOptions.RemoveEmptyEntries).Contains(match.StageID.ToString())).ToList();
            List<CRefDummyAIData> names = CReferenceManager.Instance.GetRefDummyAIDatas().Values.ToList();
            if (abilities.Count == 0 || names.Count == 0 || account.Host == HostID.HostID_None)
            {
                Console.WriteLine("[GameServer] no AI for stage " + match.StageID + "; the match of PID " + pid + " is dropped");
                m_Matches.Remove(pid);
                return;
            }

            match.IsStarted = true;
            match.AI = abilities[m_Random.Next(abilities.Count)];
            CRefDummyAIData name = names[m_Random.Next(names.Count)];
            match.Opponent = new CPlayerProfileInfo();
            match.Opponent.i64PID = name.ID;
            match.Opponent.strFacebookFirstName = name.Name;
            match.Opponent.strCountryCode = name.CountryCode;

            // The entry fee is taken once, when the match is made.
            CRefStage stage = CReferenceManager.Instance.FindRefStage(match.StageID);
            account.Coin -= stage.EntryFee;
            _Send(account.Host, _PlayerInfo(account));

            Pack_ReadyToStartMatch ready = new Pack_ReadyToStartMatch();
            ready.i32StageID = match.StageID;
            ready.i32StageMapID = _PickMap(stage, match.MapIDs);
            ready.i32PresetID = 1;
            ready.i64CurTurnPlayerPID = pid;
            ready.i32OpponentPlayerTrophy = Math.Max(0, account.Trophy + m_Random.Next(-20, 21));
            ready.eAIType = (EAIType)match.AI.AIType;
            ready.i32AIAbilityID = match.AI.AbilityID;
            ready.cOpponentPlayerProfileInfo = match.Opponent;
            for (int i = 0; i < RandomValueCount; i++)
                ready.listRandomValue.Add((short)m_Random.Next(10000));
            int[,] equips = { { match.AI.BallID, match.AI.BallLevel }, { match.AI.DriverID, match.AI.DriverLevel }, { match.AI.IronID, match.AI.IronLevel },
                              { match.AI.WedgeID, match.AI.WedgeLevel }, { match.AI.PutterID, match.AI.PutterLevel }, { match.AI.GloveID, match.AI.GloveLevel } };
            for (int i = 0; i < equips.GetLength(0); i++)
            {
                CRefEquip refEquip = CReferenceManager.Instance.FindRefEquip(equips[i, 0]);
                if (refEquip != null)
                    ready.listOpponentAttachEquipItemInfo.Add(_NewEquip(refEquip, (byte)Math.Max(1, equips[i, 1]), true));
            }
            _Send(account.Host, ready);
            _Save();
        }

        /// <summary>
        /// Two players wait for one stage: both pay the entry fee, join one P2P group and get the same
        /// map, preset and random values; the one who waited longer plays first.
        /// </summary>
        private void _StartPlayerMatch(long firstPID, long secondPID)
        {
            MatchState[] matches = { m_Matches[firstPID], m_Matches[secondPID] };
            PlayerAccount[] accounts = { m_Accounts[firstPID], m_Accounts[secondPID] };
            if (matches[0].MatchingTimer != null)
                matches[0].MatchingTimer.Dispose();

            CRefStage stage = CReferenceManager.Instance.FindRefStage(matches[0].StageID);
            PlayerMatch pair = new PlayerMatch();
            pair.PIDs = new long[] { firstPID, secondPID };
            pair.StageID = stage.ID;
            int mapID = _PickMap(stage, matches[0].MapIDs.Intersect(matches[1].MapIDs).ToList());
            // The client's round ends its strokes at the same table value.
            pair.MaxStroke = CReferenceManager.Instance.FindRefStageMap(mapID).MaxStrokeCnt;
            pair.Group = m_Server.CreateP2PGroup(new HostID[] { accounts[0].Host, accounts[1].Host }, null);

            List<short> randomValues = new List<short>();
            for (int i = 0; i < RandomValueCount; i++)
                randomValues.Add((short)m_Random.Next(10000));

            for (int i = 0; i < 2; i++)
            {
                PlayerAccount account = accounts[i];
                PlayerAccount opponent = accounts[1 - i];
                matches[i].IsStarted = true;
                matches[i].Pair = pair;
                matches[i].Opponent = _Profile(opponent);
                account.Coin -= stage.EntryFee;
                _Send(account.Host, _PlayerInfo(account));

                Pack_ReadyToStartMatch ready = new Pack_ReadyToStartMatch();
                ready.i32StageID = stage.ID;
                ready.i32StageMapID = mapID;
                ready.i32PresetID = 1;
                ready.i64CurTurnPlayerPID = firstPID;
                ready.i32OpponentPlayerTrophy = opponent.Trophy;
                ready.eAIType = EAIType.None;
                ready.cOpponentPlayerProfileInfo = matches[i].Opponent;
                ready.listRandomValue.AddRange(randomValues);
                ready.listOpponentAttachEquipItemInfo.AddRange(opponent.Equips.Where(e => e.bIsAttached));
                _Send(account.Host, ready);
            }
            Console.WriteLine("[GameServer] PID " + firstPID + " and PID " + secondPID + " are matched on stage " + stage.ID + ", map " + mapID);
            _Save();
        }

        /// <summary>The match whose current turn is pid's, while its result is still to come; else null.</summary>
        private PlayerMatch _TurnOf(long pid)
        {
            MatchState match;
            if (!m_Matches.TryGetValue(pid, out match) || match.IsEnded || match.Pair == null || match.Pair.Turn == 0)
                return null;
            return match.Pair.CurrentPID == pid && !match.Pair.IsReported ? match.Pair : null;
        }

        /// <summary>
        /// The current player's result: hole-ins and jewel scores are kept for the end, and the
        /// result goes to the other player as it was sent.
        /// </summary>
        private void _OnResultPlayerTurn(long pid, CResultPlayerTurn result)
        {
            PlayerMatch pair = _TurnOf(pid);
            if (pair == null)
            {
                Console.WriteLine("[GameServer] PID " + pid + " reports a turn that is not its own; ignored");
                return;
            }
            pair.IsReported = true;
            foreach (KeyValuePair<long, CBallPath> ball in result.DicBallPath)
            {
                if (ball.Value.eBallState == EBallState.HoleIn && !pair.Result.listPlayerHoleIn.Contains(ball.Key))
                    pair.Result.listPlayerHoleIn.Add(ball.Key);
            }
            foreach (CJewelScore score in result.listJewelScore)
            {
                Dictionary<EJewelType, int> scores;
                if (!pair.Result.DicPlayerJewelScore.TryGetValue(score.i64PlayerPID, out scores))
                    pair.Result.DicPlayerJewelScore[score.i64PlayerPID] = scores = new Dictionary<EJewelType, int>();
                scores[score.eJewelType] = score.i32Score;
            }
            // What the turn took or changed on the course (jewels and item boxes taken, obstacles hit,
            // objects made) goes to the other player with the result; the log names it.
            Console.WriteLine("[GameServer] PID " + pid + " played turn " + pair.Turn + (pair.Result.listPlayerHoleIn.Contains(pid) ? ": hole in" : "")
                + (result.listObtainJewel.Count > 0 ? "; took " + string.Join(", ", result.listObtainJewel) : "")
                + (result.listCollisionFixedObstacle.Count > 0 ? "; obstacles " + string.Join(", ", result.listCollisionFixedObstacle.Select(o => o.Key + ":" + o.Value)) : "")
                + (result.listMoveObstaclePath.Count + result.listCreateJewelPath.Count + result.listCreateObstaclePath.Count + result.listCreateItemBoxPath.Count > 0
                    ? "; moved or made " + string.Join(", ", result.listMoveObstaclePath.Select(o => o.i16ID).Concat(result.listCreateJewelPath.Select(j => j.i16ID)).Concat(result.listCreateObstaclePath.Select(o => o.i16ID)).Concat(result.listCreateItemBoxPath.Select(b => b.i16ID)))
                    : ""));

            Pack_ResultOpponentPlayerTurn relay = new Pack_ResultOpponentPlayerTurn();
            relay.eErrorCode = EErrorCode.Success;
            relay.cResultOpponentPlayerTurn = result;
            _SendTo(pair.Other(pid), relay);
        }

        /// <summary>
        /// The next turn to both players; the match ends after the last stroke's pair of turns, or
        /// after the pair of turns in which someone holed in.
        /// </summary>
        private void _NextTurn(PlayerMatch pair)
        {
            if (pair.Turn >= pair.MaxStroke * 2 || (pair.Turn % 2 == 0 && pair.Result.listPlayerHoleIn.Count > 0))
            {
                _EndPlayerMatch(pair, 0);
                return;
            }
            pair.Turn++;
            pair.IsReported = false;
            pair.Result.i32Stroke = (pair.Turn + 1) / 2;
            Pack_StartPlayerTurn start = _StartTurn(pair.CurrentPID, pair.Result.i32Stroke, pair.Turn);
            Console.WriteLine("[GameServer] turn " + pair.Turn + ": PID " + pair.CurrentPID);
            foreach (long pid in pair.PIDs)
                _SendTo(pid, start);
        }

        /// <summary>
        /// The end of a match of two players, each paid its own result: the one who left loses, else
        /// the one player who holed in wins, else the higher jewel score, else a draw.
        /// </summary>
        private void _EndPlayerMatch(PlayerMatch pair, long leftPID)
        {
            CRefStage stage = CReferenceManager.Instance.FindRefStage(pair.StageID);
            foreach (long pid in pair.PIDs)
            {
                PlayerAccount account = m_Accounts[pid];
                m_Matches[pid].IsEnded = true;
                EMatchResultType type = leftPID != 0 ? (pid == leftPID ? EMatchResultType.Lose : EMatchResultType.Win) : _MatchWinner(pid, pair.Other(pid), pair.Result);
                Pack_EndMatch end = _PayResult(account, stage, type, pair.Result.listPlayerHoleIn.Contains(pid), pair.Result.i32Stroke);
                end.bIsLeftStage = leftPID != 0;
                foreach (KeyValuePair<long, Dictionary<EJewelType, int>> scores in pair.Result.DicPlayerJewelScore)
                    end.DicPlayerJewelScore[scores.Key] = scores.Value;

                Console.WriteLine("[GameServer] PID " + pid + " " + (pid == leftPID ? "left" : "ended") + " the match with PID " + pair.Other(pid) + ": " + type + ", trophies " + end.i32OffsetTrophy + ", coins " + end.i32OffsetCoin);
                if (account.Host == HostID.HostID_None)
                    continue;
                _SendRecords(account.Host, account);
                _SendOffers(account.Host, account, false);
                _Send(account.Host, end);
            }
            m_Server.DestroyP2PGroup(pair.Group);
        }

        private void _SendTo(long pid, CPacket packet)
        {
            PlayerAccount account;
            if (m_Accounts.TryGetValue(pid, out account) && account.Host != HostID.HostID_None)
                _Send(account.Host, packet);
        }

        /// <summary>One of the stage's maps that the client has, by the map group's probabilities.</summary>
        private int _PickMap(CRefStage stage, List<int> maps)
        {
            List<CRefStageMapGroup> group = CReferenceManager.Instance.FindRefStageMapGroup(stage.MapGroupID).Where(g => maps.Contains(g.MapID)).ToList();
            int roll = m_Random.Next(Math.Max(1, group.Sum(g => g.Probability)));
            foreach (CRefStageMapGroup entry in group)
            {
                roll -= entry.Probability;
                if (roll < 0)
                    return entry.MapID;
            }
            return group[0].MapID;
        }

        private Pack_StartPlayerTurn _StartTurn(long pid, int stroke, int turn)
        {
            Pack_StartPlayerTurn start = new Pack_StartPlayerTurn();
            start.i32CurStroke = stroke;
            start.i32TotalTurnCnt = turn;
            start.i64CurTurnPlayerPID = pid;
            start.i64ExpireTurnTick = DateTime.UtcNow.AddSeconds(_ConfigInt("PlayerTurnTime", 30)).Ticks;
            return start;
        }

        /// <summary>
        /// The end of an AI match as the client reports it (or its leaving, a loss): the winner is
        /// the one player who holed in; with both or neither, the higher jewel score, else a draw.
        /// </summary>
        private void _OnEndAIMatch(HostID host, PlayerAccount account, CResultAIMultiMatch result, bool isLeft)
        {
            MatchState match;
            if (!m_Matches.TryGetValue(account.PID, out match) || !match.IsStarted || match.IsEnded)
            {
                Console.WriteLine("[GameServer] PID " + account.PID + " ends a match it is not in; ignored");
                return;
            }
            match.IsEnded = true;

            long aiPID = match.Opponent.i64PID;
            EMatchResultType type = isLeft ? EMatchResultType.Lose : _MatchWinner(account.PID, aiPID, result);
            bool holeIn = result.listPlayerHoleIn.Contains(account.PID);
            int leagueRank = _League(account).IndexOf(account) + 1;
            Pack_EndMatch end = _PayResult(account, CReferenceManager.Instance.FindRefStage(match.StageID), type, holeIn, result.i32Stroke);
            end.bIsLeftStage = isLeft;
            foreach (KeyValuePair<long, Dictionary<EJewelType, int>> pair in result.DicPlayerJewelScore)
                end.DicPlayerJewelScore[pair.Key] = pair.Value;

            Console.WriteLine("[GameServer] PID " + account.PID + " " + (isLeft ? "left" : "ended") + " the AI match: " + type + ", trophies " + end.i32OffsetTrophy + ", coins " + end.i32OffsetCoin);
            _SendRecords(host, account);
            _SendOffers(host, account, false);
            _SendRankChange(host, account, leagueRank);
            _Send(host, end);
        }

        /// <summary>The result of a match for pid against opponent from the client's report.</summary>
        private static EMatchResultType _MatchWinner(long pid, long opponent, CResultAIMultiMatch result)
        {
            bool mine = result.listPlayerHoleIn.Contains(pid);
            bool theirs = result.listPlayerHoleIn.Contains(opponent);
            if (mine != theirs)
                return mine ? EMatchResultType.Win : EMatchResultType.Lose;

            int myScore = _JewelScore(result, pid);
            int theirScore = _JewelScore(result, opponent);
            if (myScore == theirScore)
                return EMatchResultType.Draw;
            return myScore > theirScore ? EMatchResultType.Win : EMatchResultType.Lose;
        }

        private static int _JewelScore(CResultAIMultiMatch result, long pid)
        {
            Dictionary<EJewelType, int> scores;
            return result.DicPlayerJewelScore.TryGetValue(pid, out scores) ? scores.Values.Sum() : 0;
        }

        /// <summary>
        /// Pays a match's result into the account by the stage's table row: trophies (win, draw,
        /// lose; never below zero), coins (the prize on a win, the entry fee back on a draw), exp and
        /// level, the stage and match records, the next stage unlocked by trophies, and a victory chest
        /// in a free slot on a win.
        /// </summary>
        private Pack_EndMatch _PayResult(PlayerAccount account, CRefStage stage, EMatchResultType type, bool holeIn, int stroke)
        {
            Pack_EndMatch end = new Pack_EndMatch();
            end.eErrorCode = EErrorCode.Success;
            end.eResultType = type;
            end.i32CurStroke = stroke;

            CPlayerStageRecordInfo record = account.StageRecords.FirstOrDefault(r => r.i32StageID == stage.ID);
            if (record == null)
            {
                record = new CPlayerStageRecordInfo();
                record.i64PID = account.PID;
                record.i32StageID = stage.ID;
                account.StageRecords.Add(record);
            }

            int trophy = type == EMatchResultType.Win ? stage.WinTrophy : type == EMatchResultType.Draw ? stage.DrawTrophy : -Math.Min(stage.LoseTrophy, record.i32Trophy);
            int coin = type == EMatchResultType.Win ? stage.Prize : type == EMatchResultType.Draw ? stage.EntryFee : 0;
            end.i32OffsetTrophy = trophy;
            end.i32OffsetCoin = coin;
            end.i32OpponentOffsetTrophy = type == EMatchResultType.Win ? -stage.LoseTrophy : type == EMatchResultType.Lose ? stage.WinTrophy : stage.DrawTrophy;

            record.i32Trophy += trophy;
            record.i32AccrueTrophy += Math.Max(0, trophy);
            record.i32PlayCnt++;
            if (type == EMatchResultType.Win)
                record.i32WinCnt++;
            else if (type == EMatchResultType.Lose)
                record.i32LoseCnt++;
            if (holeIn)
            {
                record.i32HoleInCnt++;
                if (stroke == 1)
                    record.i32TotalHoleInOneCnt++;
            }

            account.Coin += coin;
            account.Exp += type == EMatchResultType.Win ? stage.WinExp : stage.LoseExp;
            foreach (CRefPlayerLevel level in CReferenceManager.Instance.GetRefPlayerLevels().Values.OrderBy(l => l.Level))
            {
                if (account.Exp >= level.RequireExp)
                    account.Level = Math.Max(account.Level, level.Level);
            }

            CPlayerMatchRecordInfo matchRecord = account.MatchRecord;
            if (type == EMatchResultType.Win)
            {
                matchRecord.i64AccrueWinningCoin += coin;
                matchRecord.i32StreakWinCnt++;
                matchRecord.i32StreakLoseCnt = 0;
                matchRecord.i32LongestStreakWinCnt = Math.Max(matchRecord.i32LongestStreakWinCnt, matchRecord.i32StreakWinCnt);
            }
            else if (type == EMatchResultType.Lose)
            {
                matchRecord.i32StreakLoseCnt++;
                matchRecord.i32StreakWinCnt = 0;
                matchRecord.i32LongestStreakLoseCnt = Math.Max(matchRecord.i32LongestStreakLoseCnt, matchRecord.i32StreakLoseCnt);
            }

            // The next stages whose trophy requirement the player now meets are open.
            foreach (CRefStage next in CReferenceManager.Instance.GetRefStages().Values.Where(s => s.OnOff > 0).OrderBy(s => s.ViewOrder))
            {
                if (next.ReqTrophy > account.AccrueTrophy)
                    break;
                if (account.StageRecords.All(r => r.i32StageID != next.ID))
                {
                    CPlayerStageRecordInfo open = new CPlayerStageRecordInfo();
                    open.i64PID = account.PID;
                    open.i32StageID = next.ID;
                    account.StageRecords.Add(open);
                }
                account.MaxUnlockStageID = next.ID;
            }

            end.cObtainVictoryChestInfo.btSlot = CommonDefine.NotSlotNoMagicNumber255;
            if (type == EMatchResultType.Win)
                end.cObtainVictoryChestInfo = _VictoryChest(account, stage.ID);
            return end;
        }

        /// <summary>
        /// The next victory chest in the order table (its variation group's chest for the stage, else
        /// its first) in the first free slot; with no slot free, none (slot 255).
        /// </summary>
        private CVictoryTreasureChest _VictoryChest(PlayerAccount account, int stageID)
        {
            CVictoryTreasureChest chest = new CVictoryTreasureChest();
            chest.btSlot = CommonDefine.NotSlotNoMagicNumber255;
            chest.i32StageID = stageID;
            List<CRefVictoryTreasureChestOrder> order = CReferenceManager.Instance.GetRefVictoryTreasureChestOrders().Values.OrderBy(o => o.OrderID).ToList();
            if (order.Count == 0)
                return chest;
            List<CRefTreasureChestVariationGroup> variation = CReferenceManager.Instance.FindRefTreasureChestVariationGroup(order[account.VictoryChestOrder % order.Count].VariationGroupID);
            for (byte slot = 0; slot < VictoryChestSlots; slot++)
            {
                if (variation != null && variation.Count > 0 && account.VictoryChests.All(c => c.btSlot != slot || c.i32ChestID == 0))
                {
                    chest.btSlot = slot;
                    chest.i32ChestID = (variation.FirstOrDefault(v => v.StageID == stageID) ?? variation[0]).ChestID;
                    account.VictoryChests.RemoveAll(c => c.btSlot == slot);
                    account.VictoryChests.Add(chest);
                    account.VictoryChestOrder++;
                    break;
                }
            }
            return chest;
        }

        /// <summary>Victory chest slots on the stage select.</summary>
        private const int VictoryChestSlots = 4;

        private void _SendRecords(HostID host, PlayerAccount account)
        {
            _Send(host, _PlayerInfo(account));
            Pack_PlayerStageRecordInfo records = new Pack_PlayerStageRecordInfo();
            records.i32MaxUnlockStageID = account.MaxUnlockStageID;
            records.listPlayerStageRecordInfo.AddRange(account.StageRecords);
            _Send(host, records);
            Pack_PlayerMatchRecordInfo matchRecord = new Pack_PlayerMatchRecordInfo();
            matchRecord.cPlayerMatchRecordInfo = account.MatchRecord;
            _Send(host, matchRecord);
        }
    }
}
