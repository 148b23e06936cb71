// Part of the game server stand-in (the real game server is not available here): the requests of
// the main menu's social jobs: Facebook and friends, gift box, ranking, profiles, options, push.
// Friends are the accounts linked to the Facebook ids the client lists; gifts wait in the
// receiver's inbox, with the send and open intervals of the common config (hours); rewards are
// the reward table's rows, each given at most its RewardCount times.
using System;
using System.Collections.Generic;
using System.Linq;
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Protocol;
using Nettention.Proud;
using ReferenceTable;

namespace Servers
{
    public sealed partial class GameServer
    {
        /// <summary>Answers one request of these jobs; false when the request is none of them.</summary>
        private bool _DispatchSocial(HostID host, PlayerAccount account, RmiID rmiID, CPacket packet)
        {
            switch ((int)rmiID)
            {
                case (int)C2GSProtocol.InterlockFacebookReq:
                    _OnInterlockFacebook(host, account, (Pack_InterlockFacebook)packet ?? new Pack_InterlockFacebook());
                    return true;

                case (int)C2GSProtocol.SendGiftAndInviteReq:
                    _OnSendGift(host, account, (Pack_SendGiftAndInviteReq)packet ?? new Pack_SendGiftAndInviteReq());
                    return true;

                case (int)C2GSProtocol.OpenGiftAndSendReq:
                    _OnOpenGift(host, account, (Pack_OpenGiftAndSendReq)packet ?? new Pack_OpenGiftAndSendReq());
                    return true;

                case (int)C2GSProtocol.PlayerRewardReq:
                    return _OnSocialReward(host, account, (Pack_PlayerRewardReq)packet ?? new Pack_PlayerRewardReq());

                default:
                    return false;
            }
        }

        /// <summary>What the main menu's social panels read after login: rewards given, division, season.</summary>
        private void _OnLoginSocial(HostID host, PlayerAccount account)
        {
            Pack_PlayerRewardInfo rewards = new Pack_PlayerRewardInfo();
            foreach (KeyValuePair<int, int> pair in account.RewardCounts)
            {
                CPlayerRewardInfo info = new CPlayerRewardInfo();
                info.i32RewardID = pair.Key;
                info.i32Count = pair.Value;
                rewards.listPlayerRewardInfo.Add(info);
            }
            _Send(host, rewards);

            // A league season is a week from Monday 00:00 UTC, numbered from the first Monday of 2001.
            DateTime start = DateTime.UtcNow.Date.AddDays(-(((int)DateTime.UtcNow.DayOfWeek + 6) % 7));
            int seasonNum = (int)((start - new DateTime(2001, 1, 1)).TotalDays / 7) + 1;
            if (account.LeagueSeasonNum != 0 && account.LeagueSeasonNum < seasonNum)
                _EndLeagueSeason(host, account);
            account.LeagueSeasonNum = seasonNum;

            Pack_PlayerMyDivisionInfo division = new Pack_PlayerMyDivisionInfo();
            division.i64PID = account.PID;
            division.btDivisionID = account.DivisionID;
            _Send(host, division);

            CRankingSeasonInfo season = new CRankingSeasonInfo();
            season.eRankingType = ERankingType.League;
            season.i32SeasonNum = seasonNum;
            season.i64StartSeasonTimeTick = start.Ticks;
            season.i64EndSeasonTimeTick = start.AddDays(7).Ticks;
            Pack_RankingSeasonInfoForUser seasons = new Pack_RankingSeasonInfoForUser();
            seasons.listRankingSeasonInfo.Add(season);
            _Send(host, seasons);
        }

        /// <summary>
        /// The first login after the player's league season ended: the player's league (division) as
        /// it ranks now, by trophies then PID; the player moves up a division within its promotion
        /// range, down from its demotion rank.
        /// </summary>
        private void _EndLeagueSeason(HostID host, PlayerAccount account)
        {
            Pack_ResultPrevMyLeagueRankInfo result = new Pack_ResultPrevMyLeagueRankInfo();
            result.btPrevDivisionID = account.DivisionID;
            result.i32PrevMyLeagueID = account.DivisionID;
            int rank = 0, myRank = 0;
            foreach (PlayerAccount other in _League(account))
            {
                CPrevMyLeagueRankHistory history = new CPrevMyLeagueRankHistory();
                history.btDivisionID = other.DivisionID;
                history.i32MyLeagueID = other.DivisionID;
                history.i32Rank = ++rank;
                history.i64PID = other.PID;
                history.i32Level = other.Level;
                history.strFacebookUserID = other.FacebookUserID;
                history.strFacebookFirstName = other.FacebookFullName;
                history.strCountryCode = other.CountryCode;
                history.i64TotalWinningCoin = other.MatchRecord.i64AccrueWinningCoin;
                result.listResultPrevMyLeagueRankInfo.Add(history);
                if (other == account)
                    myRank = rank;
            }

            CRefLeagueDivision division = CReferenceManager.Instance.FindRefLeagueDivision(account.DivisionID);
            if (division != null && division.LeaguePromotionRange >= myRank && CReferenceManager.Instance.FindRefLeagueDivision(account.DivisionID + 1) != null)
                account.DivisionID++;
            else if (division != null && division.LeagueDemotionRange != 0 && division.LeagueDemotionRange <= myRank && account.DivisionID > 1)
                account.DivisionID--;
            _Send(host, result);
        }

        /// <summary>The players in rank order: by trophies, then PID.</summary>
        private static List<PlayerAccount> _Ranked(IEnumerable<PlayerAccount> players)
        {
            return players.OrderByDescending(a => a.Trophy).ThenBy(a => a.PID).ToList();
        }

        /// <summary>The player's league (its division) in rank order.</summary>
        private List<PlayerAccount> _League(PlayerAccount account)
        {
            return _Ranked(m_Accounts.Values.Where(a => a.DivisionID == account.DivisionID));
        }

        /// <summary>
        /// After a match that took the player up the league from oldRank: the rows the rank change
        /// popup moves, the player above (if any), the player, and the player just passed.
        /// </summary>
        private void _SendRankChange(HostID host, PlayerAccount account, int oldRank)
        {
            List<PlayerAccount> league = _League(account);
            int rank = league.IndexOf(account) + 1;
            if (rank >= oldRank)
                return;
            Pack_ChangeMyRankInfo change = new Pack_ChangeMyRankInfo();
            change.cChangeMyRankInfo.eRankingType = ERankingType.League;
            change.cChangeMyRankInfo.i64PID = account.PID;
            for (int i = Math.Max(0, rank - 2); i <= rank; i++)
                change.cChangeMyRankInfo.listRankPlayerInfo.Add(_RankPlayerInfo(ERankingType.League, league[i], i + 1));
            Console.WriteLine("[GameServer] PID " + account.PID + " moved up the league from " + oldRank + " to " + rank);
            _Send(host, change);
        }

        //////////////////////////////////////////////////////////////////////////
        // Facebook

        /// <summary>
        /// A Facebook id that another account holds switches the client to that account; a free one
        /// links this account (one that holds another id is refused).
        /// </summary>
        private void _OnInterlockFacebook(HostID host, PlayerAccount account, Pack_InterlockFacebook req)
        {
            Pack_ResultInterlockFacebook ack = new Pack_ResultInterlockFacebook();
            PlayerAccount owner = string.IsNullOrEmpty(req.strFacebookUserID) ? null
                : m_Accounts.Values.FirstOrDefault(a => a.FacebookUserID == req.strFacebookUserID);
            if (owner == null && string.IsNullOrEmpty(account.FacebookUserID) && !string.IsNullOrEmpty(req.strFacebookUserID))
            {
                owner = account;
                owner.FacebookUserID = req.strFacebookUserID;
                owner.FacebookFullName = (req.strFacebookFirstName + " " + req.strFacebookLastName).Trim();
                Console.WriteLine("[GameServer] PID " + account.PID + " linked to Facebook " + req.strFacebookUserID);
                _GiveInviteRewards(owner);
            }

            if (owner == null)
            {
                ack.eErrroCode = EErrorCode.Invalid;
            }
            else
            {
                ack.eErrroCode = EErrorCode.Success;
                ack.i64InterlockedPID = owner.PID;
                ack.strAccessKey = owner.AccessKey;
            }
            _Send(host, ack);
        }

        /// <summary>Each player who invited this Facebook id gets an install bonus from the new player.</summary>
        private void _GiveInviteRewards(PlayerAccount joined)
        {
            foreach (PlayerAccount inviter in m_Accounts.Values)
            {
                if (inviter == joined || !inviter.InvitedFacebookUserIDs.Remove(joined.FacebookUserID))
                    continue;
                _MakeFriends(inviter, joined);
                _AddGift(inviter, joined, EFriendGiftType.InviteReward);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Friends and gifts

        /// <summary>The two accounts are each other's friends (as Facebook friends are); the other is told when online.</summary>
        private void _MakeFriends(PlayerAccount account, PlayerAccount other)
        {
            if (!account.FriendPIDs.Contains(other.PID))
                account.FriendPIDs.Add(other.PID);
            if (other.FriendPIDs.Contains(account.PID))
                return;
            other.FriendPIDs.Add(account.PID);
            if (other.Host == HostID.HostID_None)
                return;
            CFriendInfo ticks = _FriendTicks(other, account.PID);
            CFriendInfoWithNickName info = new CFriendInfoWithNickName();
            info.i64PID = account.PID;
            info.strFacebookUserID = account.FacebookUserID;
            info.strFacebookFullName = account.FacebookFullName;
            info.i64LastGiftSendTimeTick = ticks.i64LastGiftSendTimeTick;
            info.i64LastGiftOpenTimeTick = ticks.i64LastGiftOpenTimeTick;
            Pack_FriendInfo notify = new Pack_FriendInfo();
            notify.listAddFriendInfo.Add(info);
            _Send(other.Host, notify);
        }

        /// <summary>This account's friend entry for a friend: when it last sent them a gift and opened one of theirs.</summary>
        private static CFriendInfo _FriendTicks(PlayerAccount account, long friendPID)
        {
            CFriendInfo ticks = account.FriendGiftTicks.FirstOrDefault(f => f.i64PID == friendPID);
            if (ticks == null)
            {
                ticks = new CFriendInfo();
                ticks.i64PID = friendPID;
                account.FriendGiftTicks.Add(ticks);
            }
            return ticks;
        }

        /// <summary>The friend entry as the client reads it: the friend's ids with this account's ticks.</summary>
        private static CFriendInfo _FriendInfo(PlayerAccount account, PlayerAccount friend)
        {
            CFriendInfo info = _FriendTicks(account, friend.PID);
            info.strFacebookUserID = friend.FacebookUserID;
            return info;
        }

        /// <summary>Whether a gift interval (hours, from the common config) has passed since the tick.</summary>
        private static bool _IntervalPassed(long tick, string intervalName)
        {
            return new DateTime(tick).AddHours(_ConfigInt(intervalName, 0)) <= DateTime.UtcNow;
        }

        /// <summary>A gift from the sender into the receiver's inbox (while it has room), the receiver told when online.</summary>
        private void _AddGift(PlayerAccount receiver, PlayerAccount sender, EFriendGiftType type)
        {
            if (receiver.Gifts.Count >= _ConfigInt("GiftBoxSize", 50))
                return;
            CFriendGiftInfo gift = new CFriendGiftInfo();
            gift.i64FriendPID = sender.PID;
            gift.eGiftType = type;
            receiver.Gifts.Add(gift);
            if (receiver.Host == HostID.HostID_None)
                return;
            Pack_FriendGiftInfo notify = new Pack_FriendGiftInfo();
            notify.listAddGiftInfo.Add(gift);
            _Send(receiver.Host, notify);
        }

        /// <summary>
        /// A gift to each listed friend whose send interval has passed (others are refused: Invalid when
        /// none is sent); the Facebook ids invited are kept for the install bonus.
        /// </summary>
        private void _OnSendGift(HostID host, PlayerAccount account, Pack_SendGiftAndInviteReq req)
        {
            Pack_ResultSendGiftAndInvite ack = new Pack_ResultSendGiftAndInvite();
            foreach (long pid in req.bIsAll ? account.FriendPIDs.ToList() : req.listFriendPID)
            {
                PlayerAccount friend;
                CFriendInfo ticks = _FriendTicks(account, pid);
                if (!account.FriendPIDs.Contains(pid) || !m_Accounts.TryGetValue(pid, out friend) || !_IntervalPassed(ticks.i64LastGiftSendTimeTick, "GiftSendInterval"))
                    continue;
                ticks.i64LastGiftSendTimeTick = DateTime.UtcNow.Ticks;
                _AddGift(friend, account, EFriendGiftType.Gift);
                ack.listSendFriendInfo.Add(_FriendInfo(account, friend));
            }
            foreach (string id in req.listFriendFacebookUserID.Where(id => !account.InvitedFacebookUserIDs.Contains(id)))
                account.InvitedFacebookUserIDs.Add(id);
            ack.listInviteFacebookUserID.AddRange(req.listFriendFacebookUserID);
            ack.eErrorCode = ack.listSendFriendInfo.Count > 0 || req.listFriendFacebookUserID.Count > 0 ? EErrorCode.Success : EErrorCode.Invalid;
            _Send(host, ack);
        }

        /// <summary>
        /// Opens the listed gifts (all with bIsAll) whose sender's open interval has passed: a gift is
        /// worth GiftCoinAmount coins, an install bonus InviteRewardCoinAmount; opening a gift sends one
        /// back when the send interval allows. Invalid when none is opened.
        /// </summary>
        private void _OnOpenGift(HostID host, PlayerAccount account, Pack_OpenGiftAndSendReq req)
        {
            Pack_ResultOpenGiftAndSend ack = new Pack_ResultOpenGiftAndSend();
            List<CFriendGiftInfo> asked = req.bIsAll ? account.Gifts.ToList() : req.listOpenGiftInfo;
            foreach (CFriendGiftInfo wanted in asked)
            {
                CFriendGiftInfo gift = account.Gifts.FirstOrDefault(g => g.i64FriendPID == wanted.i64FriendPID && g.eGiftType == wanted.eGiftType);
                CFriendInfo ticks = _FriendTicks(account, wanted.i64FriendPID);
                if (gift == null || (gift.eGiftType == EFriendGiftType.Gift && !_IntervalPassed(ticks.i64LastGiftOpenTimeTick, "GiftOpenInterval")))
                    continue;
                account.Gifts.Remove(gift);
                account.Coin += _ConfigInt(gift.eGiftType == EFriendGiftType.Gift ? "GiftCoinAmount" : "InviteRewardCoinAmount", 0);
                ack.listOpenGiftInfo.Add(gift);
                if (gift.eGiftType != EFriendGiftType.Gift)
                    continue;
                ticks.i64LastGiftOpenTimeTick = DateTime.UtcNow.Ticks;

                PlayerAccount friend;
                if (m_Accounts.TryGetValue(gift.i64FriendPID, out friend) && account.FriendPIDs.Contains(friend.PID) && _IntervalPassed(ticks.i64LastGiftSendTimeTick, "GiftSendInterval"))
                {
                    ticks.i64LastGiftSendTimeTick = DateTime.UtcNow.Ticks;
                    _AddGift(friend, account, EFriendGiftType.Gift);
                }
                if (friend != null)
                    ack.listSendFriendInfo.Add(_FriendInfo(account, friend));
            }
            ack.eErrorCode = ack.listOpenGiftInfo.Count > 0 ? EErrorCode.Success : EErrorCode.Invalid;
            _Send(host, ack);
            if (ack.listOpenGiftInfo.Count > 0)
                _Send(host, _PlayerInfo(account));
        }

        //////////////////////////////////////////////////////////////////////////
        // Rewards

        /// <summary>
        /// The rewards of these jobs (review, fan page, Facebook login): the reward row of that id, whose
        /// goods are given at most its RewardCount times; a request past that is answered with the count
        /// and no goods (the client asks for the Facebook reward on every link, and takes a reward
        /// error as the video ads' limit). Other rewards: false.
        /// </summary>
        private bool _OnSocialReward(HostID host, PlayerAccount account, Pack_PlayerRewardReq req)
        {
            CRefReward reward = CReferenceManager.Instance.GetRefRewards().Values.FirstOrDefault(r => r.ID == req.i32RewardID);
            if (reward == null || (reward.RewardType != (byte)EPlayerRewardType.Review && reward.RewardType != (byte)EPlayerRewardType.FanPageLink && reward.RewardType != (byte)EPlayerRewardType.FacebookLogin))
                return false;

            int count;
            account.RewardCounts.TryGetValue(reward.ID, out count);
            bool given = count < reward.RewardCount;
            if (given)
            {
                account.RewardCounts[reward.ID] = ++count;
                if (reward.ItemType == (byte)EItemType.Coin)
                    account.Coin += reward.ItemAmount;
                else if (reward.ItemType == (byte)EItemType.Cash)
                    account.Cash += reward.ItemAmount;
            }

            Pack_ResultPlayerReward ack = new Pack_ResultPlayerReward();
            ack.eErrorCode = EErrorCode.Success;
            ack.eRewardType = (EPlayerRewardType)reward.RewardType;
            ack.cPlayerRewardInfo.i32RewardID = reward.ID;
            ack.cPlayerRewardInfo.i32Count = count;
            _Send(host, ack);
            if (given)
                _Send(host, _PlayerInfo(account));
            return true;
        }
    }
}
