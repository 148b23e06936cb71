/*
 * Drives the game's start with scripted commands and checks the printed `show` dumps, the saved
 * player records and the PlayerPrefs file for the main menu's social features. Two or three
 * players share one server, and `RunAs` swaps each player's own PlayerPrefs in before a run and
 * saves it back afterwards. Because of that swap, player IDs follow creation order: the player
 * whose first run comes first gets 10001, the next 10002. Most tests split the output on "---
 * show", so index 1 holds the first `show` and index 0 the text before it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MiniGolfKing.Protocol;
using Servers;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main menu's social jobs through the start: Facebook link, friends and account switch, the
    /// gift box, ranks, profiles, options, the rate and update prompts, push; two or three players
    /// on one server, each with their own PlayerPrefs.
    /// </summary>
    public class SocialTests : StartRun, IDisposable
    {
        /// <summary>
        /// Object paths of the panels as `show` prints them, joined with child names to make click
        /// targets and expected lines.
        /// </summary>
        const string Main = "PrefabManager/m_tfParent/PanelMain(Clone)/";
        const string Bottom = "PrefabManager/m_tfParent/PanelMainBottom(Clone)/";
        const string Gift = "PrefabManager/m_tfParent/PanelGiftBox(Clone)/";
        /// <summary>
        /// Logs in through the main menu's Facebook button once the start has settled; with no user
        /// in the environment the login is cancelled.
        /// </summary>
        const string Login = "wait 400\nclick " + Main + "m_FacebookLoginBtn\nwait 30\n";
        /// <summary>
        /// Reaches the Facebook connect through the gift box's guest view, for a player who is
        /// linked already but whose run starts unconnected.
        /// </summary>
        const string Reconnect = "wait 400\nclick " + Bottom + "m_GiftBoxBtn\nwait 10\nclick " + Gift + "objGuest/BtnConnectToFacebook\nwait 30\n";
        const string SendTab = "click " + Gift + "objTab/BtnSendRequest\nwait 10\n";
        /// <summary>
        /// Opens the send tab first and then the inbox, so that switching back to the inbox
        /// refreshes it.
        /// </summary>
        const string InBox = SendTab + "click " + Gift + "objTab/BtnInBox\nwait 10\n";
        /// <summary>
        /// Environment pairs for the run: each player's Facebook user and friend list name the
        /// other player, so the two see each other as friends.
        /// </summary>
        static readonly string[] Alex = { "FB_STANDIN_USER", "1001:Alex Kim", "FB_STANDIN_FRIENDS", "2002:Bo Lee" };
        static readonly string[] Bo = { "FB_STANDIN_USER", "2002:Bo Lee", "FB_STANDIN_FRIENDS", "1001:Alex Kim" };

        /// <summary>Runs the start as one player, whose PlayerPrefs are kept between that player's runs.</summary>
        string RunAs(string player, string commands, params string[] environment)
        {
            string own = m_prefsFile + "." + player;
            File.WriteAllText(m_prefsFile, File.Exists(own) ? File.ReadAllText(own) : "{\"tutorialstep\":4}");
            string output = RunStart(commands, environment);
            File.Copy(m_prefsFile, own, true);
            return output;
        }

        /// <summary>
        /// Because the class names IDisposable again, this method hides the base one and is also
        /// the one that interface calls reach. It removes every player's prefs copy (File.Delete
        /// does not throw when the file is missing) and then runs the base cleanup.
        /// </summary>
        public new void Dispose()
        {
            foreach (string player in new[] { "alex", "bo", "new" })
                File.Delete(m_prefsFile + "." + player);
            base.Dispose();
        }

        [Fact]
        public void FacebookLoginLinksAndShowsTheFriendAnotherPlayersIdSwitchesAndACancelChangesNothing()
        {
            // Bo runs first and links Facebook 2002, so Bo owns PID 10001 and Alex is created as
            // 10002.
            RunAs("bo", Login + "quit\n", Bo);

            // Without a Facebook user the login is cancelled: the button stays, and the name label
            // falls back to the PID.
            string cancelled = RunAs("alex", Login + "show\nquit\n");
            Assert.Contains(Main + "m_FacebookLoginBtn sprite BtnFacebookLogin", cancelled);
            Assert.Contains(Main + "m_LabelUserName label \"10002\"", cancelled);

            // The same player now logs in as Facebook 1001: the server links PID 10002, the login
            // button disappears, and the gift box's send list shows the friend.
            string linked = RunAs("alex", Login + "show\nclick " + Bottom + "m_GiftBoxBtn\nwait 10\nclick " + Gift + "objTab/BtnSendRequest\nwait 10\nshow\nquit\n", Alex);
            string[] shows = linked.Split("--- show");
            Assert.Contains("[GameServer] PID 10002 linked to Facebook 1001", linked);
            Assert.DoesNotContain(Main + "m_FacebookLoginBtn", shows[1]);
            Assert.Contains(Main + "m_LabelUserName label \"Alex\"", shows[1]);
            Assert.Contains(Gift + "uiSendRequest/uiGrid/000/labelName label \"Bo Lee\"", shows[2]);

            // A fresh player logging in with Bo's Facebook ID is switched to Bo's account, and
            // that PID is saved as atunity5.
            string switched = RunAs("new", Login + "wait 400\nshow\nquit\n", Bo);
            Assert.Contains("[GameServer] PID 10001 logged in", switched);
            Assert.Contains(Main + "m_LabelUserName label \"Bo Lee\"", switched);
            Assert.Contains("\"atunity5\":\"10001\"", File.ReadAllText(m_prefsFile + ".new"));
        }

        [Fact]
        public void AGiftIsOpenedAndSentBackAndWithinTheIntervalTheSenderCanOnlyAccept()
        {
            const string Row = Gift + "uiInBox/EnoughGiftInbox/uiGrid/000/";
            // Bo links first, so Bo is 10001; the Saved(10001) check at the end reads Bo's record.
            RunAs("bo", Login + "quit\n", Bo);

            // After Alex sends the gift, the friend's row is no longer in the send list.
            string sent = RunAs("alex", Login + "click " + Bottom + "m_GiftBoxBtn\nwait 10\n" + SendTab + "click " + Gift + "uiSendRequest/BtnSendRequest\nwait 10\nshow\nquit\n", Alex);
            Assert.DoesNotContain(Gift + "uiSendRequest/uiGrid/000/labelName", sent);

            // Bo's inbox row shows the sender and the 100-coin gift; accept-and-send takes the
            // coins and empties the box to 0/50.
            string opened = RunAs("bo", Reconnect + InBox + "show\nclick " + Row + "BtnAcceptSend\nwait 10\nshow\nquit\n", Bo);
            string[] shows = opened.Split("--- show");
            Assert.Contains(Row + "labelTop label \"Alex Kim\"", shows[1]);
            Assert.Contains(Row + "labelBottom label \"100\"", shows[1]);
            Assert.Contains("m_LabelCoin label \"1,600\"", shows[2]);
            Assert.Contains(Gift + "uiInBox/EnoughGiftInbox/labelGiftCount label \"Gift: 0/50\"", shows[2]);

            // Within Alex's own send interval, Bo's returned gift offers only plain accept. The
            // send list is empty, and accepting it also brings Alex to 1,600.
            string back = RunAs("alex", Reconnect + InBox + "show\n" + SendTab + "show\nclick " + Gift + "objTab/BtnInBox\nwait 10\nclick " + Row + "BtnAccept\nwait 10\nshow\nquit\n", Alex);
            shows = back.Split("--- show");
            Assert.Contains(Row + "labelTop label \"Bo Lee\"", shows[1]);
            Assert.Contains(Row + "BtnAccept sprite BtnAccept", shows[1]);
            Assert.DoesNotContain(Row + "BtnAcceptSend", shows[1]);
            Assert.DoesNotContain("uiSendRequest/uiGrid/000/labelName", shows[2]);
            Assert.Contains("m_LabelCoin label \"1,600\"", shows[3]);
            // Opening within Alex's send interval sends nothing back: Bo's inbox stays empty.
            Assert.Empty(Saved(10001).Gifts);
        }
    

        [Fact]
        public void AFacebookLinkAgainGivesNoSecondRewardAndLeavesTheVideoAdOffered()
        {
            // Seeds Alex as already rewarded once for the Facebook login and holding 1000 coins.
            PlayerAccount alex = Player(10001, 0, 1, "1001", "Alex Kim");
            alex.RewardCounts[(int)EPlayerRewardType.FacebookLogin] = 1;
            alex.Coin = 1000;
            Seed(alex);
            ReturningPlayer();

            // Reconnects, closes the gift box with back, then watches the video ad. The coins go
            // 1000 + 100 = 1100 in the label and the saved record, so the second link adds no
            // login reward.
            string output = RunStart(Reconnect + "back\nwait 30\nclick " + Main + "m_VideoAd\nwait 120\nshow\nquit\n", Alex);

            Assert.Contains("PanelPopupVideoAd(Clone)/m_labelRewardCountCenter label \"x100\"", output);
            Assert.Contains("m_LabelCoin label \"1,100\"", output);
            Assert.Equal(1100, Saved(10001).Coin);
        }

        [Fact]
        public void AnInvitedFriendLeavesTheInviteListAndOnLinkingGivesTheInviterTheInviteReward()
        {
            const string Invite = Gift + "uiInviteFriends/";
            const string Row = Gift + "uiInBox/EnoughGiftInbox/uiGrid/000/";
            // Invitable friends rather than friends, so both names appear in the invite list.
            string[] inviting = { "FB_STANDIN_USER", "1001:Alex Kim", "FB_STANDIN_INVITABLE_FRIENDS", "2002:Bo Lee,4004:Di Ray" };

            // Shows the full list, searches "bo" and shows the filtered list, then clears the
            // search. It sends with nothing checked, checks row 000 and sends again.
            string invited = RunAs("alex", Login + "click " + Bottom + "m_GiftBoxBtn\nwait 10\nclick " + Gift + "objTab/BtnInviteFriends\nwait 10\nshow\ntype " + Invite + "inputSearch bo\nshow\n"
                + "type " + Invite + "inputSearch\nclick " + Invite + "BtnSendFriendInvites\nwait 10\nclick " + Invite + "uiGrid/000/toggleCheck\nclick " + Invite + "BtnSendFriendInvites\nwait 10\nshow\nquit\n", inviting);
            string[] shows = invited.Split("--- show");
            Assert.Contains(Invite + "uiGrid/000/labelName label \"Bo Lee\"", shows[1]);
            Assert.Contains(Invite + "uiGrid/001/labelName label \"Di Ray\"", shows[1]);
            // The reward line shown while inviting (200) is the amount the invite bonus later
            // pays.
            Assert.Contains(Invite + "labelReward label \"200\"", shows[1]);
            Assert.DoesNotContain("Di Ray", shows[2]);
            // The invite with none checked sent nothing; the one with Bo checked sent Bo only.
            Assert.Contains(Invite + "uiGrid/000/labelName label \"Di Ray\"", shows[3]);
            Assert.DoesNotContain("Bo Lee", shows[3]);
            // Only the checked friend's Facebook ID is stored on the inviter.
            Assert.Equal(new[] { "2002" }, Saved(10001).InvitedFacebookUserIDs);

            // Once the invited friend links Facebook, the inviter's inbox holds the install bonus
            // naming that friend and the 200 coins.
            RunAs("bo", Login + "quit\n", Bo);
            string rewarded = RunAs("alex", Reconnect + InBox + "show\nclick " + Row + "BtnAcceptSend\nwait 10\nshow\nquit\n", Alex);
            shows = rewarded.Split("--- show");
            Assert.Contains(Row + "labelTop label \"Friend install bonus!\"", shows[1]);
            Assert.Contains(Row + "labelBottom label \"Bo Lee - 200\"", shows[1]);
            Assert.Contains("m_LabelCoin label \"1,700\"", shows[2]);
        }

        [Fact]
        public void RanksFollowTrophiesThenPidTheLeagueHoldsTheDivisionAndARowOpensThatPlayersProfile()
        {
            const string Rank = "PrefabManager/m_tfParent/PanelRank(Clone)/";
            const string League = Rank + "m_RankListObj/m_LeagueRankObject/m_LeagueParentGrid/";
            // The second argument to Player is what the rank rows show as the record; the third is
            // the division.
            PlayerAccount me = Player(10001, 5);
            me.FriendPIDs.Add(10003);
            // Two players tie on 30, and one player sits in division 2 with 99.
            Seed(me, Player(10002, 30, 1, "2002", "Bo Lee"), Player(10003, 30), Player(10004, 99, 2));
            ReturningPlayer();

            // The global and friend tabs share one grid: each tab shows its own rows, also when it
            // comes back within the minute that the ranks are kept. The tab toggles hold no group,
            // so a tab that is on is clicked off and on again.
            string again = "click " + Rank + "m_FriendBtn\nclick " + Rank + "m_FriendBtn\nwait 30\nshow\nclick " + Rank + "m_GlobalBtn\nclick " + Rank + "m_GlobalBtn\nwait 30\nshow\n";
            string output = RunStart("wait 400\nclick " + Bottom + "m_RankBtn\nwait 30\nshow\nclick " + League + "001\nwait 30\nclick " + Rank + "m_FriendBtn\nwait 30\nclick " + Rank + "m_GlobalBtn\nwait 30\nshow\n" + again + "quit\n");
            string[] shows = output.Split("--- show");
            // Pulls the global-list names in printed order; the optional #n suffix covers the
            // repeated item objects.
            Func<string, string[]> rows = show => Regex.Matches(show, "m_GlobalBaseItem\\(Clone\\)(?:#\\d+)?/m_ProfileName label \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();

            // The league lists only division-1 players, from 30 down. The tie on 30 puts 10002
            // before 10003, and the player's own row is 003 with the "me" frame.
            Assert.Contains(League + "001/m_ProfileName label \"Bo Lee\"", shows[1]);
            Assert.Contains(League + "001/m_RecordNum label \"30\"", shows[1]);
            Assert.Contains(League + "002/m_ProfileName label \"10003\"", shows[1]);
            Assert.Contains(League + "003/m_ProfileFrame sprite ProfileFrameMe", shows[1]);
            Assert.DoesNotContain("label \"10004\"", shows[1]);
            Assert.Contains(Rank + "m_MyRankEmblemName label \"Bronze League\"", shows[1]);
            // The global list holds every player, sorted by trophies and then by PID: 99, 30
            // (10002), 30 (10003), 5. The friend tab holds only the player and their one friend.
            Assert.Equal(new[] { "10004", "Bo Lee", "10003", "10001" }, rows(shows[2]));
            Assert.Equal(new[] { "10003", "10001" }, rows(shows[3]));
            Assert.Equal(new[] { "10004", "Bo Lee", "10003", "10001" }, rows(shows[4]));
            Assert.Contains("PanelPopupProfileRival(Clone)/m_PlayerName label \"Bo Lee\"", shows[2]);
            Assert.Contains("PanelPopupProfileRival(Clone)/m_TrophyCount label \"30\"", shows[2]);
        }

        [Fact]
        public void AfterTheLeagueSeasonTheWeekResultShowsTheLeagueAndTheTopPlayerMovesUpADivision()
        {
            const string Week = "PrefabManager/m_tfParent/PanelRankResultWeek(Clone)/";
            const string Division = "PrefabManager/m_tfParent/PanelRankResultWeekDivision(Clone)/";
            // Finds this week's Monday: (DayOfWeek + 6) % 7 counts the days since Monday. Sunday
            // (0) gives 6 and Monday (1) gives 0.
            DateTime monday = DateTime.UtcNow.Date.AddDays(-(((int)DateTime.UtcNow.DayOfWeek + 6) % 7));
            PlayerAccount[] players = { Player(10001, 50), Player(10002, 30, 1, "2002", "Bo Lee"), Player(10003, 10) };
            foreach (PlayerAccount player in players)
                player.LeagueSeasonNum = (int)((monday - new DateTime(2001, 1, 1)).TotalDays / 7);
            Seed(players);
            ReturningPlayer();

            string output = RunStart("wait 400\nshow\nclick " + Week + "m_OkBtnObj\nwait 60\nshow\nquit\n");
            string[] shows = output.Split("--- show");

            Assert.Contains(Week + "m_RankName label \"Bronze League\"", shows[1]);
            // The top player (50) holds row 001 of the result league and, after OK, the division
            // screen shows a move up; the saved division becomes 2.
            Assert.Contains(Week + "m_LeaguePanel/m_LeagueParentGrid/001/m_ProfileFrame sprite ProfileFrameMe", shows[1]);
            Assert.Contains(Week + "m_LeaguePanel/m_LeagueParentGrid/002/m_ProfileName label \"Bo Lee\"", shows[1]);
            Assert.Contains(Division + "m_DivisionUp sprite DivisionUp", shows[2]);
            Assert.Contains(Division + "m_CurrentDivision[1] sprite DivisionCurrent", shows[2]);
            Assert.Equal(2, Saved(10001).DivisionID);
        }

        [Fact]
        public void AGiftFromAFriendWhoseLastGiftWasOpenedWithinTheIntervalWaitsAndCannotBeOpened()
        {
            const string Box = Gift + "uiInBox/EnoughGiftInbox/";
            PlayerAccount alex = Player(10001, 0, 1, "1001", "Alex Kim");
            alex.FriendPIDs.Add(10002);
            // The last gift from this friend was opened an hour ago, so a new gift from them falls
            // inside the interval.
            alex.FriendGiftTicks.Add(new CFriendInfo { i64PID = 10002, i64LastGiftOpenTimeTick = DateTime.UtcNow.AddHours(-1).Ticks });
            alex.Gifts.Add(new CFriendGiftInfo { i64FriendPID = 10002, eGiftType = EFriendGiftType.Gift });
            Seed(alex, Player(10002, 0, 1, "2002", "Bo Lee"));
            ReturningPlayer();

            // Uses accept-all after viewing the inbox; the waiting gift must survive it.
            string output = RunStart(Reconnect + InBox + "show\nclick " + Box + "BtnAcceptSendAll\nwait 10\nshow\nquit\n", Alex);
            string[] shows = output.Split("--- show");

            Assert.Contains(Box + "uiGrid/000/labelTop label \"Bo Lee\"", shows[1]);
            Assert.Contains(Box + "uiGrid/000/BtnCoolDown sprite BtnCoolDown", shows[1]);
            // With an hour gone and run time passing after seeding, the remaining time reads just
            // under 23 hours.
            Assert.Contains(Box + "uiGrid/000/labelCoolDown label \"22H 59M\"", shows[1]);
            Assert.DoesNotContain(Box + "uiGrid/000/BtnAccept", shows[1]);
            // Accept-all opened nothing: the gift is still counted and the coins are unchanged.
            Assert.Contains(Box + "labelGiftCount label \"Gift: 1/50\"", shows[2]);
            Assert.Contains("m_LabelCoin label \"500\"", shows[2]);
        }
    

        [Fact]
        public void OptionsSwitchSoundAndPushChangeTheLanguageShowTermsCreditsMailAndGiveTheFanPageRewardOnce()
        {
            const string Option = "PrefabManager/m_tfParent/PanelPopupSettings(Clone)/";
            const string Language = "PrefabManager/m_tfParent/PanelPopupSettingsLanguage(Clone)/";
            // ReturningPlayer gives cash 30, which the fan-page check below relies on.
            ReturningPlayer();

            // Turns sound effects and push off and shows them. It turns sound back on, picks
            // language item #2, then reopens the language list and shows it. It opens the terms,
            // credits and FAQ, then presses the fan-page link three times, showing after the first
            // press and after the last.
            string output = RunStart("wait 400\nclick " + Main + "m_OptionBtn\nwait 10\nclick " + Option + "toggleSoundSFX/ToggleSoundSFX\nclick " + Option + "toggleGCM/TogglePush\nwait 10\nshow\n"
                + "click " + Option + "toggleSoundSFX/ToggleSoundSFX\nclick " + Option + "btnLanguage\nwait 10\nclick " + Language + "transItemRoot/objListItem(Clone)#2\nclick " + Language + "btnClose\nclick " + Option + "btnLanguage\nwait 10\nshow\n"
                + "click " + Language + "btnClose\nclick " + Option + "btnTerms\nclick " + Option + "btnCredit\nclick " + Option + "btnFAQ\n"
                + "click " + Option + "btnFacebookLink\nwait 40\nshow\nclick " + Option + "btnFacebookLink\nwait 10\nclick " + Option + "btnFacebookLink\nwait 10\nshow\nquit\n", "FB_STANDIN_USER", "1001:Alex Kim");
            string[] shows = output.Split("--- show");

            Assert.Contains(Option + "toggleSoundSFX/ToggleSoundSFX sprite ToggleOff", shows[1]);
            Assert.Contains(Option + "toggleGCM/TogglePush sprite ToggleOff", shows[1]);
            Assert.Contains(Option + "toggleSoundSFX/ToggleSoundSFX sprite ToggleOn", shows[2]);
            // PlayerPrefs and the server's player record both hold the final settings: sound back
            // on, push off.
            Assert.Equal(1, Prefs()["SoundSfx"].GetInt32());
            Assert.Equal(0, Prefs()["Push"].GetInt32());
            Assert.Contains("\"Config\":{\"Push\":0}", File.ReadAllText(m_playersFile));
            Assert.Contains(Language + "transItemRoot/objListItem(Clone)/labelName label \"Anglais\"", shows[2]);
            Assert.Contains("PanelPopupSettingsTerms(Clone)/wrapContentsTerms/TermsLine0 label \"Terms of Service\"", shows[3]);
            Assert.Contains("PanelPopupSettingsCredits(Clone)/Credits label", shows[3]);
            // The FAQ opens a mail link whose encoded subject carries the app version and the
            // player's PID.
            Assert.Contains("Application.OpenURL mailto:support%40helpdesk.example?subject=%5BAOS%5D%5Bv.1.01.01.000003%5D%5B10001%5D", output);
            Assert.Contains(Option + "adUnits[1]/FanPageReward/FanPageRewardAmount label \"10\"", shows[3]);
            Assert.Contains(Option + "adUnits[2]/FanPageRewarded/FanPageRewardedAmount label \"Liked\"", shows[4]);
            // The fan-page reward is paid once, 30 + 10 = 40 cash, and the link opens the page
            // twice over the three presses.
            Assert.Contains("m_LabelCash label \"40\"", shows[4]);
            Assert.Equal(2, Regex.Matches(output, "Application.OpenURL https://www.facebook.example/minigolf").Count);
        }
    

        [Fact]
        public void ARecommendedUpdateShowsTheUpdateButtonThatOpensTheMarket()
        {
            ReturningPlayer();

            // The environment pair makes the resource server recommend an update, which only adds
            // the menu button rather than blocking the start.
            string output = RunStart("wait 400\nshow\nclick " + Main + "m_btnUpdateApp\nwait 5\nquit\n", "RESOURCE_STANDIN_RECOMMEND_UPDATE", "1");

            Assert.Contains(Main + "m_btnUpdateApp sprite BtnUpdateApp", output);
            Assert.Contains("Application.OpenURL market://details?id=com.example.minigolf", output);
        }

        [Fact]
        public void PushRegistrationReachesThePushServerAndLocalNotificationsAreScheduledInTheBackground()
        {
            ReturningPlayer();

            // Goes to the background and back once with push on, then turns push off and goes to
            // the background again.
            string output = RunStart("wait 400\nshow\nresume\npause\nwait 5\nresume\nclick " + Main + "m_OptionBtn\nwait 10\nclick PrefabManager/m_tfParent/PanelPopupSettings(Clone)/toggleGCM/TogglePush\npause\nwait 5\nquit\n");

            // The registration ID saved in PlayerPrefs is the one the push server logs and the one
            // stored as the player's DeviceID.
            string id = Prefs()["SaveRegisterId"].GetString();
            Assert.StartsWith("YOUR_GCM_SENDER_ID:", id);
            Assert.Contains("[PushServer] player 10001 registered push id " + id, output);
            Assert.Equal(1, Prefs()["IosDeviceToken"].GetInt32());
            Assert.Contains("\"DeviceID\":\"" + id + "\"", File.ReadAllText(m_playersFile));
            Assert.DoesNotContain(Main + "m_btnUpdateApp", output);
            // In the background the local notifications are scheduled (none with push off), back they are cancelled.
            Assert.Equal(3, Regex.Matches(output, @"\[LocalPush\] in \d+ s: Mini Golf: ").Count);
            Assert.Contains("[LocalPush] in 86400 s: Mini Golf: Your friends are waiting on the green!", output);
            Assert.Contains("[LocalPush] 3 cancelled", output);
        }
    }
}
