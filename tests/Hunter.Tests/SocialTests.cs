/*
 * These tests drive the game's social screens with scripted UI commands and check two things: the
 * text the panels show, and the requests recorded in game.Server.Requests with their acts and
 * fields. Each test first starts the game. It uses either plain LogIn or StartWithUser, which
 * rewrites reply files so the user is level 30 and possibly in a guild. Run takes commands such as
 * click, type, wait and show, and returns the text they produce. Several tests add that text into
 * a shown string and check it for the game's exception message at the end. The chat test adds Peer
 * chat clients that connect to the chat port as other users.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Configs;
using T2PChat.Data.Messages;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Society, friends, ranks, mail and chat, each opened as a user would.</summary>
    public class SocialTests : GameTest
    {
        /// <summary>The stand-in's replies with the user at level 30 and, where a guild is given, in it.</summary>
        void StartWithUser(string sociaty, params (string file, string from, string to)[] edits)
        {
            // The caller's edits come first, then the level-30 edits, then the guild edits. For a
            // guild name, the two reply files that carry the user's guild fields change from id 0
            // with an empty name to id 7 with that name. The chat test's league_7 channel depends
            // on that 7. For null, no guild edit is added, so the user stays without a guild.
            RestartWith(edits.Concat(UserAtLevel(30))
                .Concat(sociaty == null ? new (string, string, string)[0] : new[] { "acts/User.main.json", "acts/User.showUserInfo.json" }
                .Select(f => (f, "\"sociatyId\": 0, \"sociatyName\": \"\"", "\"sociatyId\": 7, \"sociatyName\": \"" + sociaty + "\""))).ToArray());
            // Log in only after the restart, so the edited replies are the ones served.
            LogIn();
        }

        [Fact]
        public void LeaderAgreesRefusesAndRecruitsFromTheApplyListAndLevelsTheGuild()
        {
            StartWithUser("Hunters");
            // The guild's main reply comes in here; this is the first of the two Sociaty.main
            // requests counted later.
            var shown = Run("click Btn_Society", "wait 2");
            Assert.Contains("A new guild.", Run("show SocietyInfoPanel"));
            shown += Run("click SocietyInfoPanel/Btn_ApplySociety", "wait 2");
            var list = Run("show ApplyListView/Grid");
            Assert.Contains("\"Dan\"", list);
            Assert.Contains("\"Eve\"", list);
            // The list is closed by its mask and then opened again, so the agree and reject clicks
            // below act on a reopened list.
            shown += LeaveByMask("ApplyListView");
            shown += Run("click SocietyInfoPanel/Btn_ApplySociety", "wait 2");

            // The agreed row must be the one whose name then leaves the list, and the apply id
            // sent is checked exactly.
            shown += Run("click ApplyDetail(Clone)/AgreeBtn#1", "wait 2");
            Assert.Equal("10005", game.Server.Requests.Single(r => r.Act == "Sociaty.agree").Fields["applyId"]);
            Assert.DoesNotContain("\"Dan\"", Run("show ApplyListView/Grid"));
            // With one row gone, the unindexed Reject button hits the remaining applicant, whose
            // own apply id must be sent.
            shown += Run("click ApplyDetail(Clone)/RejectBtn", "wait 2");
            Assert.Equal("10006", game.Server.Requests.Single(r => r.Act == "Sociaty.refuse").Fields["applyId"]);

            // The labelled toggle shows only the guild's setting, and each click sends and shows the other.
            string Labels() => string.Join("+", new[] { "\"On\"", "\"Off\"" }.Where(Run("show Btn_ApplyOpen").Contains));
            Assert.Equal("\"On\"", Labels());
            shown += Run("click Btn_ApplyOpen", "wait 2");
            Assert.Equal("\"Off\"", Labels());
            shown += Run("click Btn_ApplyOpen", "wait 2");
            Assert.Equal("\"On\"", Labels());
            // The two clicks must send needApply 0 and then 1, in that order, matching the labels
            // seen after each click.
            Assert.Equal(new[] { "0", "1" }, game.Server.Requests.Where(r => r.Act == "Sociaty.updateNeedApply").Select(r => r.Fields["needApply"]));
            // The recruit message is typed into the input dialog and sent only once ok_btn
            // confirms it.
            shown += Run("click recruit_Btn", "wait 1", "type InputDialog/Info/InputField Come hunt", "click Info/btns/useItem/ok_btn", "wait 2");
            // The recruit message field is JSON built by the game, holding both the guild name set
            // by StartWithUser and the typed text.
            var recruit = game.Server.Requests.Single(r => r.Act == "Sociaty.recruit").Fields["message"];
            Assert.Contains("\"SocietyName\":\"Hunters\"", recruit);
            Assert.Contains("\"Content\":\"Come hunt\"", recruit);

            shown += Run("click SocietyInfoPanel/Btn_SocietyLvUp", "wait 1", "click LvupBtn", "wait 2");
            Assert.Equal(1, Sent("Sociaty.level"));
            // Two main requests, the first from opening the guild and the second from the refresh
            // after levelling up.
            Assert.Equal(2, Sent("Sociaty.main"));
            shown += Run("click SocietyInfoPanel/Btn_GoldContribute", "wait 2");
            // Without picking from the menu, the contribution sent is the default tier.
            Assert.Equal("1", game.Server.Requests.Single(r => r.Act == "Sociaty.contribute").Fields["contribution"]);
            // Another tier from the menu.
            shown += Run("click SocietyInfoPanel/Btn_ChooseGoldContri", "click Grid_ChooseGoldContri/2", "click SocietyInfoPanel/Btn_GoldContribute", "wait 2");
            // Last, not Single, because the earlier default contribution is also recorded.
            Assert.Equal("25", game.Server.Requests.Last(r => r.Act == "Sociaty.contribute").Fields["contribution"]);
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void OnlyTheGuildsOfficersMayOpenTheApplyList()
        {
            // The leader field is rewritten to a different id, so the logged-in user loads the
            // guild without being its leader.
            StartWithUser("Hunters", ("acts/Sociaty.main.json", "\"leader\": 10001", "\"leader\": 10009"));
            Run("click Btn_Society", "wait 2");
            Assert.Contains("Btn_ApplySociety  [Button not interactable]", Run("show SocietyInfoPanel"));
            Run("click SocietyInfoPanel/Btn_ApplySociety", "wait 2");
            // Clicking the greyed button anyway must send no apply-list request.
            Assert.Equal(0, Sent("Sociaty.getApplyList"));
        }

        [Fact]
        public void WithoutAGuildTheUserAppliesOnceAndJoinsNothingYet()
        {
            StartWithUser(null);
            // StartWithUser(null) leaves the user guildless, so the society button opens the guild
            // list and search instead of a guild.
            Run("click Btn_Society", "wait 2", "click SocietyView/Btn_SocietyList", "wait 2");
            Assert.Contains("Wolves", Run("show SocietyListDialog"));
            LeaveByMask("SocietyListDialog");
            Run("type SearchInput Wol", "click SocietyView/Btn_Search", "wait 2");
            Assert.Contains("[Wolves]", Run("show SearchGridList"));
            // Each row shows the one button of its guild: apply (by approval), applied, join (open).
            string Buttons() => string.Join(", ", Run("show SearchGridList").Split("  SocietyListDetail\n").Skip(1)
                .Select(row => string.Join("+", new[] { "ApplyBtn  [Button]", "HasApplyBtn", "AddBtn  [Button]" }.Where(row.Contains))));
            Assert.Equal("ApplyBtn  [Button], HasApplyBtn, AddBtn  [Button]", Buttons());
            // The apply goes out only after the confirmation tip's ok button.
            Run("click SocietyListDetail/ApplyBtn", "wait 1", "click ItemTips/btns/useItem/ok_btn", "wait 2");
            Assert.Equal("8", game.Server.Requests.Single(r => r.Act == "Sociaty.apply").Fields["sociatyId"]);
            // Applied: the row shows so and offers no second application.
            Assert.Equal("HasApplyBtn, HasApplyBtn, AddBtn  [Button]", Buttons());
        }

        [Fact]
        public void GuildDungeonFightIsRequestedAndManorTeamIsMadeKickedAndLeft()
        {
            StartWithUser("Hunters");
            var shown = Run("click Btn_Society", "wait 2", "click SocietyView/Btn_Dup", "wait 2");
            Assert.Contains("PassNameText  [Text \"Amy\"]", Run("show SocietySencePanel"));
            // The longer wait gives the fight request time to go out before it is counted.
            Run("click SocietySencePanel/BattleBtn", "wait 5");
            Assert.Equal(1, Sent("Sociaty.fight"));

            Run("click Btn_Society", "wait 2");
            // shown is assigned again here, so the final exception check covers the manor steps
            // only.
            shown = Run("click SocietyView/Btn_Manor", "wait 2", "click ScrollGO/SocietyManorItem/MapBtn#1", "wait 2");
            Assert.Contains("Vice leader Amy", Run("show SocietyManorPanel/TeamListGO"));
            shown += Run("click JoinBtn", "wait 2", "click CreateTeamBtn", "wait 1");
            // This first create dialog is left by its mask. The single createTeam counted below
            // shows that leaving it sends nothing.
            shown += LeaveByMask("ManorTeamCreateDialog");
            shown += Run("click CreateTeamBtn", "wait 1", "click ManorTeamCreateDialog/Content/Btn_Create", "wait 2");
            Assert.Equal(1, Sent("GulidFight.createTeam"));
            // Creating the team is followed by a join request for the new team's id.
            Assert.Equal("502", game.Server.Requests.Single(r => r.Act == "GulidFight.join").Fields["teamId"]);
            var team = Run("show SocietyManorPanel/MyTeamGO");
            Assert.Contains("\"Amy\"", team);
            Assert.Contains("OfficeText  [Text \"Leader\"]", team);
            shown += Run("click KickBtn", "wait 2");
            // Kicking sends the kicked member's id as toId, and the member then disappears from
            // the team view.
            Assert.Equal("10002", game.Server.Requests.Single(r => r.Act == "GulidFight.kick").Fields["toId"]);
            Assert.DoesNotContain("\"Amy\"", Run("show SocietyManorPanel/MyTeamGO"));
            shown += Run("click MyTeamGO/StartBattleBtn", "wait 2", "click ExitTeamBtn", "wait 2");
            Assert.Equal(1, Sent("GulidFight.startMatch"));
            Assert.Equal(1, Sent("GulidFight.quit"));
            // After quitting, the panel goes back to listing teams.
            Assert.Contains("TeamListGO", Run("show SocietyManorPanel"));
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void FriendIsDeletedAndAnotherSearchedAndAskedButAnEmptySearchSendsNothing()
        {
            // No StartWithUser here, so the default replies are served unedited.
            LogIn();
            Run("click Btn_Index", "wait 2", "click CombatUIView/FriendsBtn", "wait 2");
            var friends = Run("show FriendsView(Clone)/FriendGrid");
            Assert.Contains("\"Amy\"", friends);
            Assert.Contains("\"Cid\"", friends);
            Run("click FriendDetail/DeleteButton#1", "wait 1", "click ItemTips/btns/useItem/ok_btn", "wait 2");
            Assert.Equal("10002", game.Server.Requests.Single(r => r.Act == "User.delFriend").Fields["toId"]);
            // The friends list is requested twice, once on opening and once to refresh after the
            // deletion.
            Assert.Equal(2, Sent("User.getFriends"));

            Run("click SearchFriendBtn", "wait 1", "click SearchBtn", "wait 1");
            // With the name field still empty, the search button must send no search request.
            Assert.Equal(0, Sent("User.searchByName"));
            Run("type InputNameField Ivy", "click SearchBtn", "wait 2");
            Assert.Contains("Lv.21 Ivy", Run("show NameGrid"));
            // Rows in the name grid are named by user id, and that id is sent as toId in the
            // friend request.
            Run("click NameGrid/10004", "wait 1", "click ItemTips/btns/useItem/ok_btn", "wait 2");
            Assert.Equal("10004", game.Server.Requests.Single(r => r.Act == "User.apply").Fields["toId"]);
            Assert.Contains("Friend request sent.", Run("show DialogLayer"));
        }

        [Fact]
        public void EachRankListIsAskedForAndAWorshipGreysItsRow()
        {
            LogIn();
            Run("click Btn_Index", "wait 2", "click CombatUIView/AllRanking", "wait 2");
            Assert.Contains("<color=#FFD700>R1 Lv33</color> Amy", Run("show WorshipView(Clone)/RankListGrid"));
            // The worship request carries the row's user id as puid.
            Run("click WorshipRankDetail/WorshipBtn#1", "wait 2");
            Assert.Equal("10002", game.Server.Requests.Single(r => r.Act == "Ranking.worShipOpt").Fields["puid"]);
            var row = Run("show RankListGrid/WorshipRankDetail#1");
            Assert.Contains("WorshipBtn  [Button not interactable]", row);
            Assert.Contains("Image  [Text \"Worship\"]", row);
            Run("click WorshipRankDetail/WorshipBtn#2", "wait 2");
            // After a second worship on another row, the counter shows 2 out of a limit of 10.
            Assert.Contains("Worships today: <color=#57F10B>2</color>/10", Run("show WorshipView(Clone)/LastWorshipTimeText"));
            foreach (var tab in new[] { "BattleNumBtn", "LikewiseBtn", "EternalBtn", "MountBtn", "GodHoodBtn" })
                Run("click WorshipView(Clone)/" + tab, "wait 2");
            // The list shown on opening asks for type lv, and each of the five tabs adds one
            // request in click order, six in all.
            Assert.Equal(new[] { "lv", "fight", "likewise", "eternal", "mount", "godhead" },
                game.Server.Requests.Where(r => r.Act == "Ranking.main").Select(r => r.Fields["type"]));
            // The god-head list leaves out those with no god-head.
            Assert.DoesNotContain("Cid", Run("show WorshipView(Clone)/RankListGrid"));
        }

        [Fact]
        public void LeaderboardChallengeFightsAndComesBackToTheRefreshedList()
        {
            StartWithUser(null);
            Run("click Btn_Index", "wait 2", "click CombatUIView/Ranking", "wait 3");
            Assert.Contains("Txt_Name  [Text \"Amy\"]", Run("show LeaderboardView/Tf_ItemList"));
            var shown = Run("click Prefab_ChallengeItem(Clone)/Btn_Challenge#1", "wait 4");
            // The challenge sends the challenged row's rank.
            Assert.Equal("1", game.Server.Requests.Single(r => r.Act == "Arena.battle").Fields["rank"]);
            // After the fight, the last arena request is a main request, so the list is fetched
            // again on return.
            Assert.Equal("Arena.main", game.Server.Requests.Last(r => r.Act.StartsWith("Arena.")).Act);
            Assert.Contains("LeaderboardView", Run("show Canvas/SceneLayer"));
            Run("click SBar/TotalListBtn", "wait 2");
            // The full list starts at page 0.
            Assert.Equal("0", game.Server.Requests.Single(r => r.Act == "Arena.rankList").Fields["page"]);
            shown += Run("click SBar/RewardBtn", "wait 2");
            var rewards = Run("show LeaderboardView/Tf_RewardList");
            // Two reward range labels are checked, one from the small ranks and one from the large
            // ranks.
            Assert.Contains("第4~5名", rewards);
            Assert.Contains("第2001~5000名", rewards);
            // The arena shop's goods at full price have no discount badge.
            shown += Run("click LeaderboardView/ExchangeBtn", "wait 2");
            var goods = Run("show ShopPanel/SpecialItemMask");
            Assert.Contains("Gold pouch", goods);
            Assert.DoesNotContain("/10 price", goods);
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void MailShowsItsAttachmentsAndTakingThemEmptiesTheBox()
        {
            LogIn();
            Run("click Btn_Index", "wait 2", "click CombatUIView/AllEmailBtn", "wait 2");
            // The mail count starts at two.
            Assert.Contains("MailNum  [Text \"2\"]", Run("show MailView"));
            Run("click GetBtn#1", "wait 2");
            var detail = Run("show MailDetailDialog");
            Assert.Contains("A gift for a new hunter.", detail);
            Assert.Contains("×500", detail);
            Run("click AwardBtn", "wait 2");
            // Taking a single mail's attachment sends that mail's id and lowers the count by one.
            Assert.Equal("301", game.Server.Requests.Single(r => r.Act == "Mail.getAward").Fields["mailId"]);
            Assert.Contains("MailNum  [Text \"1\"]", Run("show MailView"));
            Run("click OnGetBtn", "wait 2");
            Assert.Contains("MailNum  [Text \"0\"]", Run("show MailView"));
            // The take-all button is one request for all remaining mail, and it leaves the count
            // at zero.
            Assert.Equal(1, Sent("Mail.getAllAward"));
            LeaveByMask("MailView");
        }

        /// <summary>Another user's chat client, T2PChat's own, on the stand-in's chat part.</summary>
        class Peer : ChatClient
        {
            /// <summary>
            /// Heard collects the content of every channel line and whisper this peer receives, in
            /// arrival order.
            /// </summary>
            public readonly List<string> Heard = new List<string>();
            /// <summary>
            /// The listeners are registered during initialisation, before Connect, so no message
            /// that arrives after connecting is missed.
            /// </summary>
            protected override void OnInitialize()
            {
                AddListener<ChannelMessageResponse>(m => Heard.Add(m.Content));
                AddListener<WhisperMessageResponse>(m => Heard.Add(m.Content));
            }
            public static Peer Start(string uid, string name)
            {
                // The GameObject is named "peer" plus the uid, and Line reads the uid back from
                // that name.
                var peer = new GameObject("peer" + uid).AddComponent<Peer>();
                // It connects to the local chat port, logging in with the given uid and nickname.
                peer.Initialize(new ChatConfig { Host = "127.0.0.1", Port = Galletor.Hunter.Framework.Config.Config.CHATPORT, ServerKey = "serverkey", UserId = uid, Nickname = name, HeartbeatInterval = 5f });
                peer.Connect();
                return peer;
            }
            public void Join(string channel) => Send(new JoinChannelRequest { ChannelName = channel });
            public void Say(string channel, string text) => Send(new ChannelMessageRequest { ChannelName = channel, Content = Line(text) });
            public void Whisper(string uid, string text) => Send(new WhisperMessageRequest { ToUserId = uid, Content = Line(text) });
            /// <summary>
            /// The line is the JSON the game's chat expects. name is the component's object name,
            /// so for "peer20002" Substring(4) gives "20002" as UID. The text is wrapped in the
            /// Content field.
            /// </summary>
            string Line(string text) => "{\"UID\":\"" + name.Substring(4) + "\",\"UName\":\"Dan\",\"Sex\":1,\"VipLv\":0,\"SocietyID\":0,\"SocietyName\":\"\",\"Type\":1,\"Content\":\"" + text + "\"}";
        }

        [Fact]
        public void ChannelLinesReachTheChatViewAndAWhisperOnlyTheNamedUser()
        {
            StartWithUser("Hunters");
            Run("click Btn_Index", "wait 2", "click CombatUIView/ChatBtn", "wait 2");
            var dan = Peer.Start("20002", "Dan");
            var eve = Peer.Start("20003", "Eve");
            // Give both peers time to connect before they join a channel.
            Run("wait 1");
            dan.Join("world");
            eve.Join("world");
            Run("wait 1");
            dan.Say("world", "hello hunters");
            Run("wait 2");
            Assert.Contains("hello hunters", Run("show MainInterFaceView"));
            // Both the game's view and the other peer receive the world channel line.
            Assert.Contains(eve.Heard, l => l.Contains("hello hunters"));

            // The whisper goes to the logged-in user's id, and the other peer must not receive it.
            dan.Whisper("10001", "only for Bob");
            Run("wait 2", "click MainInterFaceView/Btn_Whisper", "wait 1");
            // The whisper's sender is now a partner to pick.
            Assert.Contains("\"Dan\"", Run("show Go_PrivateList"));
            // Picking the partner opens that conversation, which holds the whisper.
            Run("click Go_PrivateList/1", "wait 1");
            Assert.Contains("only for Bob", Run("show MainInterFaceView"));
            Assert.DoesNotContain(eve.Heard, l => l.Contains("only for Bob"));

            // A line of the guild's channel shows on the league tab, not on the world one.
            dan.Join("league_7");
            Run("click MainInterFaceView/Btn_League", "wait 2");
            dan.Say("league_7", "guild meets at dusk");
            Assert.Contains("guild meets at dusk", Run("wait 2", "show MainInterFaceView"));
            // Switching back to the world tab hides the guild channel line.
            Assert.DoesNotContain("guild meets at dusk", Run("click MainInterFaceView/Btn_World", "wait 1", "show MainInterFaceView"));
        }
    }
}
