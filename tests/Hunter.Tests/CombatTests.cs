/*
 * Drives the game's combat screens end to end. Each test restarts with text edits applied to the
 * server's reply files, logs in and runs UI script lines (click, wait, show, type). It then
 * asserts on the dumped scene text and on the requests the server recorded. StartWith and StartAt
 * fix that order (restart, login, navigation) and open every test. Watch samples the combat HUD
 * and dialog layer in 0.4 s steps so that fight events can be ordered by frame index, and First
 * finds the frame where a text first appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// The tests use GameTest's helpers; Sent(act) is compared with counts, so it gives how many
    /// requests of that act the server recorded.
    /// </summary>
    public class CombatTests : GameTest
    {
        /// <summary>Logged in with the stand-in's replies changed so (the user at level 30: adventure opens at 10), then lines run.</summary>
        void StartWith(params (string file, string from, string to)[] changes) =>
            StartAt(new[] { "click Btn_Adventure", "wait 2", "click SBar/SingleBoss", "wait 2" }, changes);

        /// <summary>
        /// The caller's edits come first and UserAtLevel(30)'s are appended, so each test plays a
        /// level-30 user; the lines then navigate from the screen shown after login.
        /// </summary>
        void StartAt(string[] lines, params (string file, string from, string to)[] changes)
        {
            // The edits take effect through the restart, so they are in place before LogIn and
            // before any screen asks for its reply.
            RestartWith(changes.Concat(UserAtLevel(30)).ToArray());
            LogIn();
            Run(lines);
        }

        /// <summary>The combat screen every 0.4 s for seconds.</summary>
        List<string> Watch(float seconds)
        {
            // Each pass waits 0.4 s and keeps one frame, so 10 s gives roughly 25 frames and a
            // frame's index times 0.4 is about its time since the watch began.
            var frames = new List<string>();
            for (float t = 0; t < seconds; t += 0.4f)
                frames.Add(Run("wait 0.4", "show Canvas - CombatHud", "show Canvas/DialogLayer"));
            return frames;
        }

        /// <summary>
        /// Returns -1 when no frame holds the text, as List.FindIndex does; callers order events by
        /// comparing these indexes.
        /// </summary>
        static int First(List<string> frames, string text) => frames.FindIndex(f => f.Contains(text));

        [Fact]
        public void SingleBossFightPlaysTheLogInOrderAndShowsTheRewards()
        {
            // With no edits the default replies apply, in which the boss shows as Ogre at level
            // 10.
            StartWith();
            Assert.Contains("Name  [Text \"Ogre(Lv.10)\"]", Run("show SingleBossView"));
            Run("click SingleBossView/Btn_Fight");
            var frames = Watch(10);

            // Only one fight request: a won fight is not sent again, unlike the lost one in the
            // next test.
            Assert.Equal(1, Sent("SingleBoss.fight"));
            Assert.DoesNotContain(frames, f => f.Contains("exception in the game"));
            // Units appear with their bars, the hits land in the log's order and the float texts show them.
            int spawned = First(frames, "Text - Name  [Text \"Ogre\"]");
            int firstHit = First(frames, "UnitStateBar - Hp  [Slider 0.6]");
            // The search starts at the first hit's frame, so a 900 can only be found at or after
            // it; if no first hit was found, firstHit is -1 and FindIndex throws instead of
            // returning.
            int secondHit = frames.FindIndex(firstHit, f => f.Contains("        900"));
            // InRange is inclusive: a spawn in the same frame as the first hit passes, while a
            // spawn not found (-1) fails.
            Assert.InRange(spawned, 0, firstHit);
            Assert.True(firstHit < secondHit, "the crit of 900 comes after the hit of 600");
            Assert.Contains("        600", frames[firstHit]);
            // The buff comes, then goes when its 3 s are out.
            int buff = First(frames, "BuffIcon_0");
            // Both ends are inclusive, so a buff first seen in the frame of either hit passes.
            Assert.InRange(buff, firstHit, secondHit);
            // The last frame comes about 10 s after the fight began, well past the buff's 3 s.
            Assert.DoesNotContain("BuffIcon_0", frames.Last());
            // The dead boss leaves, the player stays; the rewards are told.
            Assert.DoesNotContain("    m_3", frames.Last());
            Assert.Contains("    p_10001", frames.Last());
            Assert.Contains("Small exp potion", frames.Last());
            // The doubled backslash makes the expected text a literal backslash and n, so the dump
            // must hold the reward lines joined by those two characters rather than by real
            // newlines.
            Assert.Contains("Gold +100\\nExp +200\\n", frames.Last());
            // The frames are joined so that the dialog's name in any one of them fails the test.
            Assert.DoesNotContain("BattleFailDialog", string.Concat(frames));
        }

        [Fact]
        public void LostFightShowsTheFailDialogAndItsCountdown()
        {
            // Two edits to the fight reply: win goes from 1 to 0, and the action-7 entry names the
            // player p_10001 instead of the boss m_3.
            StartWith(("acts/SingleBoss.fight.json", "\"win\": 1", "\"win\": 0"), ("acts/SingleBoss.fight.json", "{\"action\": 7, \"id\": \"m_3\"}", "{\"action\": 7, \"id\": \"p_10001\"}"));
            Run("click SingleBossView/Btn_Fight");
            // Twelve seconds instead of ten leave room for the dialog and its countdown after the
            // fight.
            var frames = Watch(12);
            int fail = First(frames, "BattleFailDialog");
            Assert.True(fail >= 0, "the fail dialog shows");
            // In the frame where the dialog first shows, its dead-info panel is part of it.
            Assert.Contains("deadInfoPanel", frames[fail]);
            // Skip(fail) includes the dialog's first frame, but only a later frame can lack the
            // panel, which shows that the countdown ran out within the watch.
            Assert.Contains(frames.Skip(fail), f => !f.Contains("deadInfoPanel"));
            // A lost single boss fight is fought again.
            Assert.True(Sent("SingleBoss.fight") >= 2);
        }

        [Fact]
        public void ConjureWithTooFewDiamondsTellsSoAndSendsNothing()
        {
            // The diamond count is edited in both the main and the user-info replies, so either
            // reply gives 5.
            StartWith(("acts/User.main.json", "\"diamond\": 100,", "\"diamond\": 5,"), ("acts/User.showUserInfo.json", "\"diamond\": 100,", "\"diamond\": 5,"));
            Run("click SingleBossView/Btn_Conjure", "wait 1");
            Assert.Contains("Not enough diamonds.", Run("show Canvas/DialogLayer"));
            // The refusal happens in the client: the server records no conjure.
            Assert.Equal(0, Sent("SingleBoss.conjure"));
            // Another tab does not make the boss's model again behind its own panel.
            Assert.Contains("LevelLimitText", Run("click SBar/Tower", "wait 2", "show TowerView"));
            Assert.DoesNotContain(SceneView.All(), n => n.Path.Contains("SingleBossView/_ui3dCamera/BossParent/"));

            // Exactly the special summon's 50 diamonds are enough for it.
            var vip1With50 = new[] { "acts/User.main.json", "acts/User.showUserInfo.json" }
                .SelectMany(f => new[] { (f, "\"diamond\": 100,", "\"diamond\": 50,"), (f, "\"viplv\": 0", "\"viplv\": 1") }).ToArray();
            // StartWith restarts again, so this half runs on a fresh game; the array holds four
            // edits, two for each user reply, setting 50 diamonds and VIP level 1.
            StartWith(vip1With50);
            // The affirm dialog's ok has to be clicked before the conjure is sent.
            Run("click SingleBossView/Btn_LegendConjure", "wait 1", "click AffirmDialog/ItemTips/btns/useItem/ok_btn", "wait 2");
            // Single also fails if no conjure or several were sent; the special summon sends type
            // "true".
            Assert.Equal("true", game.Server.Requests.Single(r => r.Act == "SingleBoss.conjure").Fields["type"]);
        }

        [Fact]
        public void BossListFightsAnOpenBossAndMopsUp()
        {
            // No edits: the params array is empty, so only the level-30 user change applies.
            StartAt(new[] { "click Btn_Index", "wait 2", "click CombatUIView/FightBossBtn", "wait 1" });
            var list = Run("show BossListDialog/grid");
            Assert.Contains("BossName  [Text \"Slime 1级\"]", list);
            Assert.Contains("unlock  [Text", list);
            // The row named 1 starts the fight; its request carries bossId "1" and the frames then
            // show Wolf.
            Run("click grid/1/Button");
            var frames = Watch(5);
            // Last takes the newest fightBoss request in case more than one was sent.
            Assert.Equal("1", game.Server.Requests.Last(r => r.Act == "Fight.fightBoss").Fields["bossId"]);
            Assert.Contains(frames, f => f.Contains("Text - Name  [Text \"Wolf\"]"));
            Assert.Contains("Small exp potion", frames.Last());

            // Mop-up is reached through the same fight-boss button, and it answers with a get-item
            // dialog and one mop-up request.
            Run("click CombatUIView/FightBossBtn", "wait 1", "click MopUp_Button", "wait 1");
            Assert.Contains("GetItemDialog", Run("show Canvas/DialogLayer"));
            Assert.Equal(1, Sent("Fight.mopup"));
        }

        [Fact]
        public void QuickFightWithNoneLeftTellsSoAndSendsNothing()
        {
            // remainNum goes from 2 to 0 in the quick-fight reply, so the dialog opens with no
            // fights left.
            StartAt(new[] { "click Btn_Index", "wait 2", "click CombatUIView/AccelerateBtn", "wait 1" }, ("acts/Fight.showQuickFight.json", "\"remainNum\": 2", "\"remainNum\": 0"));
            Run("click QuickFightDialog/OKButton", "wait 1");
            Assert.Contains("No quick fights left today.", Run("show Canvas/DialogLayer"));
            Assert.Equal(0, Sent("Fight.quickFight"));
        }

        [Fact]
        public void WorldBossAndTowerShowTheirStateAndFight()
        {
            StartAt(new[] { "click Btn_Adventure", "wait 2", "click SBar/WorldBoss", "wait 2" });
            var boss = Run("show AdventureView");
            Assert.Contains("Txt_Progress  [Text \"3000 / 5000\"]", boss);
            Assert.DoesNotContain("TowerView", boss);
            Run("click WorldBossView/Btn_Fight");
            Assert.Contains(Watch(6), f => f.Contains("Text - Name  [Text \"Ogre\"]"));
            Assert.Equal(1, Sent("WorldBoss.fight"));

            // The extra 3 s bring the time since the fight began to about 9 s before the tab
            // changes.
            Run("wait 3", "click SBar/Tower", "wait 2");
            var tower = Run("show TowerView");
            Assert.Contains("LevelLimitText  [Text \"<color=#57F10B>1 level</color>\"]", tower);
            Assert.Contains("Ann</color>: <color=#ff7800>900", tower);
            // Fourteen seconds let the tower fight play through before the win dialog is looked
            // for.
            Run("click TowerView/Btn_Challenge", "wait 14");
            Assert.Contains("TowerWinDialog", Run("show Canvas/DialogLayer"));
        }

        [Fact]
        public void WorldMapShowsItsCitiesRefusesOneAheadAndFightsTheCurrentBoss()
        {
            StartAt(new[] { "click Btn_Index", "wait 2", "click CombatUIView/MoveBtn", "wait 2" });
            var map = Run("show WorldMapView");
            Assert.Contains("mTitleText  [Text \"Ogre cave\"]", map);
            Assert.Contains("mContentText  [Text \"Fighting here\"]", map);

            // Item_1 is the city ahead of the current one, and its click opens no fight dialog.
            Run("click Item_1/mButton", "wait 1");
            Assert.DoesNotContain("WorldMapFightDialog", Run("show Canvas/DialogLayer"));

            Run("click Item_0/mButton", "wait 1");
            Assert.Contains("mBossName  [Text \"Slime\"]", Run("show WorldMapFightDialog"));
            Run("click WorldMapFightDialog/BossButton");
            Assert.Contains(Watch(5), f => f.Contains("Text - Name  [Text \"Wolf\"]"));
            // The boss button sends the same fightBoss bossId "1" that the boss list sends.
            Assert.Equal("1", game.Server.Requests.Last(r => r.Act == "Fight.fightBoss").Fields["bossId"]);
        }
        [Fact]
        public void SceneCopyJoinsAndCreatesTeamsAndTheCombatTeamButtonShowsTheTeam()
        {
            StartAt(new[] { "click Btn_Adventure", "wait 2", "click SBar/SenceCopy", "wait 2", "click TF_List/SenceItem", "wait 2" });
            Assert.Contains("Txt_Name  [Text \"Cid\"]", Run("show SenceCopyView/TF_TeamList"));
            // The second team item asks for a password: the typed 1234 goes out as passwd with
            // that team's id.
            Run("click TF_TeamList/SenceCopyTeamItem#2", "wait 1", "type InputDialog/Info/InputField 1234", "click InputDialog/Info/btns/useItem/ok_btn", "wait 1");
            var join = game.Server.Requests.Last(r => r.Act == "SenceCopy.join").Fields;
            Assert.Equal("1125037103", join["teamId"]);
            Assert.Equal("1234", join["passwd"]);
            Assert.Contains("Txt_Name  [Text \"Ann\"]", Run("show SenceCopyView/Tf_MemberList"));

            Run("click SenceCopyView/Btn_Quit", "wait 1", "click SenceCopyView/Btn_CreateTeam", "wait 1");
            Assert.Contains("Txt_5  [Text \"Slime den\"]", Run("show SenceCopyTeamCreateDialog"));
            // Closing through the mask creates nothing, and the next click opens the dialog anew.
            LeaveByMask("SenceCopyTeamCreateDialog");
            Run("click SenceCopyView/Btn_CreateTeam", "wait 1", "type SenceCopyTeamCreateDialog/Content/Input_Power 100", "click SenceCopyTeamCreateDialog/Content/Btn_Create", "wait 1", "click SenceCopyView/Btn_Fight", "wait 4");
            // The power typed as 100 is sent as the team's fightVal.
            Assert.Equal("100", game.Server.Requests.Last(r => r.Act == "SenceCopy.create").Fields["fightVal"]);
            Assert.Equal(1, Sent("SenceCopy.fight"));

            // Back on the home screen, the invite button opens the team view after a confirm
            // dialog.
            Run("click Btn_Index", "wait 2", "click CombatUIView/InviteBtn", "wait 1", "click DialogLayer/ConfirmDialog/Button", "wait 1");
            Assert.Contains("Name  [Text \"Ann\"]", Run("show FormTeamView/TMList"));
            Run("click FormTeamDetail(Clone)/Kick", "wait 1", "click AffirmDialog/ItemTips/btns/useItem/ok_btn", "wait 1");
            // The kick is sent only after the affirm dialog's ok is clicked.
            Assert.Equal("10002", game.Server.Requests.Last(r => r.Act == "Team.kick").Fields["toId"]);
            Assert.DoesNotContain("Ann", Run("show FormTeamView/TMList"));
        }
        [Fact]
        public void ATeamCallShowsInTheSystemChatAndItsApplyButtonJoinsTheTeam()
        {
            // The chat panel, opened once, joins the world channel that the call is posted to.
            StartAt(new[] { "click Btn_Index", "wait 2", "click CombatUIView/ChatBtn", "wait 2", "click Btn_Index", "wait 2", "click CombatUIView/InviteBtn", "wait 1", "click DialogLayer/ConfirmDialog/Button", "wait 1" });
            // The team view's own invite posts the call; chat is then opened on its system tab,
            // where the call is read.
            Run("click FormTeamView/InviteBtn", "wait 2", "click DialogLayer/ConfirmDialog/Button", "click CombatUIView/ChatBtn", "wait 2", "click MainInterFaceView/Btn_System", "wait 2");
            Assert.Contains("Txt_Content  [Text \"Bob calls for team members.\"]", Run("show MainInterFaceView/Txt_Content"));
            // Apply asks for a confirm first, and then exactly one join is sent for the calling
            // team.
            Run("click Btns/ApplySocietyBtn", "wait 1", "click AffirmDialog/ItemTips/btns/useItem/ok_btn", "wait 2");
            Assert.Equal("21", game.Server.Requests.Single(r => r.Act == "Team.joinTeam").Fields["teamId"]);
        }
        [Fact]
        public void QuestionsFetchTheQuestionAndTakeOneAnswer()
        {
            // The question runs from 2023 to 2036, whatever the clocks of the test say.
            StartAt(new[] { "click Btn_Adventure", "wait 2", "click SBar/Questions", "wait 2" },
                ("acts/Questions.main.json", "\"st\": {{now}}", "\"st\": 1700000000"), ("acts/Questions.main.json", "\"per_questeon_sec\": 8", "\"per_questeon_sec\": 400000000"));
            Assert.Contains("Txt_Center  [Text \"1: How many legs has a wolf?\"]", Run("show QuestionsView"));
            // Sign-up comes first; Btn_Answer2 then sends index "1", so answer indexes count from
            // 0.
            Run("click QuestionsView/Content/Main/Btn_SignUp", "wait 1", "click Btn_Answers/Btn_Answer2", "wait 1");
            Assert.Equal(1, Sent("Questions.signUp"));
            Assert.Equal("1", game.Server.Requests.Last(r => r.Act == "Questions.answer").Fields["index"]);
            // After one answer the chosen button is disabled, which keeps a second answer from
            // being sent.
            Assert.Contains("Btn_Answer2  [Button disabled]  [Image 按钮-1]", Run("show QuestionsView"));
        }
        [Fact]
        public void VipDropsAndAbattoirRanksAreListedAndAMatchNotFoundWaitsAndTheTeamActsAreSent()
        {
            // The match reply loses its fightId and isContinue fields, and the ranking gets Ann
            // with uid 10002 and rank 1 beside the entry of rank 3.
            StartAt(new[] { "click Btn_Adventure", "wait 2", "click SBar/VipSence", "wait 2", "click VipSenceItem/ViewDropBtn#1", "wait 1" },
                ("acts/Abattoir.startMatch.json", "\"fightId\": \"f_1\", \"isContinue\": false", ""),
                ("acts/Abattoir.main.json", "\"rank\": 3}]", "\"rank\": 3}, {\"uid\": 10002, \"name\": \"Ann\", \"lv\": 32, \"viplv\": 1, \"fightVal\": 1500, \"score\": 300, \"rank\": 1}]"));
            Assert.Contains("name  [Text \"Gold pouch\"]", Run("show VipSenceDropDlg/ItemGrid"));
            LeaveByMask("VipSenceDropDlg");
            // A one-digit VIP level is drawn at once.
            Assert.Contains("  VipLvISV\n    unitPrefab\n    1\n", Run("show VipSenceItem#2"));

            Run("click SBar/Abattoir", "wait 2", "click AddMember/Btn_ScoreRank", "wait 1");
            var ranks = Run("show AbattoirRankDlg");
            // Rows wrap names in rich-text colours, and Ann's rank-1 row has a different colour
            // from Bob's.
            Assert.Contains("NameText  [Text \"<color=#FF7800>Ann</color>\"]", ranks);
            Assert.Contains("NameText  [Text \"<color=#57F10B>Bob</color>\"]", ranks);
            Assert.Equal("20", game.Server.Requests.Last(r => r.Act == "Abattoir.getRankList").Fields["end"]);
            LeaveByMask("AbattoirRankDlg");

            // shown gathers the text of every later step, so one check at the end can look for an
            // exception across all of them.
            var shown = Run("click BtnList/Btn_StartBattle", "wait 2");
            // With no fightId in its reply, the match dialog waits and shows its tip.
            Assert.Contains("TipsText  [Text \"Tip: the match waits for a team of the same strength.\"]", Run("show AbattoirMatchDialog"));
            // Only the leader's card carries the leader icon, and only the others a Kick.
            Assert.DoesNotContain("KickBtn", Run("show MemberGrid/MemberDetail1"));
            Assert.DoesNotContain("LeaderIconGO", Run("show MemberGrid/MemberDetail2"));
            // The match is cancelled before the kick, and the kick on the second card goes out
            // with Ann's uid 10002.
            shown += Run("click AbattoirMatchDialog/CancelBtn", "wait 1", "click MemberGrid/MemberDetail2/HasMember/KickBtn", "wait 1");
            // The emptied slot offers the invites, and nothing of the kicked member.
            var slot = Run("show MemberGrid/MemberDetail2");
            Assert.Contains("Btn_InviteSociety  [Button]", slot);
            Assert.DoesNotContain("Ann", slot);
            Assert.DoesNotContain("KickBtn", slot);
            // Inviting from the emptied slot sends the team call with type "0".
            shown += Run("click MemberGrid/MemberDetail2/AddMember/Btn_InviteSociety", "wait 1");
            Assert.Equal(1, Sent("Abattoir.cancelMatch"));
            Assert.Equal("10002", game.Server.Requests.Single(r => r.Act == "Abattoir.kick").Fields["toId"]);
            Assert.Equal("0", game.Server.Requests.Single(r => r.Act == "Abattoir.teamCall").Fields["type"]);
            // Leaving hides the team page with its cards and invites; a team made again shows them.
            shown += Run("click BtnList/Btn_ExitTeam", "wait 1");
            var main = Run("show AbattoirView");
            Assert.Contains("Btn_SignUp  [Button]", main);
            Assert.DoesNotContain("MemberDetail", main);
            shown += Run("click Main/Btn_SignUp", "wait 1", "click Team/Btn_CreateTeam", "wait 1", "click AbattoirTeamCreateDialog/Content/Btn_Create", "wait 2");
            Assert.Equal(1, Sent("Abattoir.createTeam"));
            Assert.Contains("NameText  [Text \"Bob\"]", Run("show MemberGrid/MemberDetail1"));
            shown += Run("click BtnList/Btn_ExitTeam", "wait 1", "click Main/Btn_SignUp", "wait 1");
            Assert.Contains("Txt_Name  [Text \"Cid\"]", Run("show Team/TeamListGrid"));
            // Joining Cid's team sends teamId "78", and the first card then shows Ann.
            shown += Run("click TeamListGrid/SenceCopyTeamItem#1", "wait 2");
            Assert.Equal("78", game.Server.Requests.Single(r => r.Act == "Abattoir.join").Fields["teamId"]);
            Assert.Contains("NameText  [Text \"Ann\"]", Run("show MemberGrid/MemberDetail1"));
            Assert.DoesNotContain("exception in the game", shown);
        }
        [Fact]
        public void AFoundAbattoirMatchShowsBothTeamsThenPlaysTheirFight()
        {
            // startMatch keeps its default reply here, with fightId f_1, so the match is found and
            // the battle dialog opens at once.
            StartAt(new[] { "click Btn_Adventure", "wait 2", "click SBar/Abattoir", "wait 2", "click BtnList/Btn_StartBattle", "wait 1" });
            Assert.Contains("NameText  [Text \"Ann\"]", Run("show AbattoirBattleDlg/TopGrid"));
            Assert.Contains("NameText  [Text \"Dan\"]", Run("show AbattoirBattleDlg/BottomGrid"));
            // The six watched seconds play the fight that was fetched by that fid.
            var frames = Watch(6);
            Assert.Equal("f_1", game.Server.Requests.Last(r => r.Act == "Fight.replay").Fields["fid"]);
            Assert.Contains(frames, f => f.Contains("29级 Dan"));
            // The fight's end fetches the page again for the new score.
            Run("wait 4");
            // The count of 2 is the page's first load plus its reload after the fight.
            Assert.Equal(2, Sent("Abattoir.main"));
        }
        [Fact]
        public void SceneCopyWithNoRunsLeftTellsSoAndSendsNothing()
        {
            // count goes from 1 to 300 in the scene copy reply, so clicking the scene item shows
            // the no-runs dialog.
            StartAt(new[] { "click Btn_Adventure", "wait 2", "click SBar/SenceCopy", "wait 2" }, ("acts/SenceCopy.main.json", "\"count\": 1", "\"count\": 300"));
            Run("click TF_List/SenceItem", "wait 1");
            Assert.Contains("txt_content  [Text \"No runs left today.\"]", Run("show ConfirmDialog"));
            // No team list is asked for once the runs are out.
            Assert.Equal(0, Sent("SenceCopy.getTeamList"));
        }
    }
}
