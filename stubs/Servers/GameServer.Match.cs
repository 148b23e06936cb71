// Part of the game server stand-in (the real game server is not available here): the requests of
// the match jobs: stage pick, matching, turns, the end of a match and its result. A player who joins
// a stage waits the stage's MatchingPeriod; then an AI from the AI tables (RefAiAbility for the
// stage, a name from RefDummyAIData) is the opponent. An AI match is played on the client, which
// reports its end; the server decides the winner from the report and pays the result.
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
                        if (m_Matches.TryGetValue(account.PID, out match) && match.IsStarted && !match.IsEnded)
                            _Send(host, _StartTurn(account.PID, 1, 1));
                    }
                    return true;

                case (int)C2GSProtocol.NotifyEndAIMultiMatch:
                    _OnEndAIMatch(host, account, ((Pack_EndAIMultiMatch)packet ?? new Pack_EndAIMultiMatch()).cResultAIMultiMatch, false);
                    return true;

                case (int)C2GSProtocol.NotifyLeaveStageForAIMatch:
                    _OnEndAIMatch(host, account, ((Pack_LeaveStageForAIMatch)packet ?? new Pack_LeaveStageForAIMatch()).cResultAIMultiMatch, true);
                    return true;

                case (int)C2GSProtocol.NotifyLeaveStage:
                    _OnEndAIMatch(host, account, new CResultAIMultiMatch(), true);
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
                if (variation != null && variation.Count > 0 && account.VictoryChests.All(c => c.btSlot != slot))
                {
                    chest.btSlot = slot;
                    chest.i32ChestID = (variation.FirstOrDefault(v => v.StageID == stageID) ?? variation[0]).ChestID;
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
