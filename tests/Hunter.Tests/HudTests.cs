/*
 * Checks the main HUD against the test server's replies. It covers shown names and counts, buttons
 * hidden until the combat screen, level-up unlock dialogs, navigation, a locked system, the
 * notice, persisted sound settings and the seven-day gift. Several tests first restart on edited
 * replies, each edit naming a file, the text to find and its replacement. Results are read from
 * Run's text dump of the UI tree and from the server's recorded requests.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    public class HudTests : GameTest
    {
        [Fact]
        public void MainScreenShowsTheUserOfTheReply()
        {
            // At Lv15 the mount (3001) opens, and the bag holds its material; 7 stacks fill the bag's 6 slots.
            RestartWith(UserAtLevel(15).Concat(new[] { ("acts/User.showUserInfo.json", "\"gold\": 1000", "\"gold\": 4321"), ("acts/User.showUserInfo.json", "\"diamond\": 100", "\"diamond\": 88"),
                ("acts/Bag.main.json", "\"slot\": 36", "\"slot\": 6") }).ToArray());
            LogIn();
            var hud = Run("show Canvas/HUDLayer");
            Assert.Contains("Txt_PlayerName  [Text \"Bob\"]", hud);
            Assert.Contains("Txt_Coin  [Text \"4321\"]", hud);
            Assert.Contains("Txt_Diamond  [Text \"88\"]", hud);
            // The optional buttons wait for the combat screen; the badge of the combat screen is on its button.
            foreach (var button in new[] { "GO_Gift", "FirstRechargeBtn", "SpecialBtn", "LuckBtn", "TurnTableBtn", "GodheadRoomBtn", "RedBagButton", "Btn_MonthCard" })
                Assert.DoesNotContain(button + "  [Button]", hud);
            // In the dump, each of these buttons has a newIcon child directly beneath it, which is
            // how its badge shows.
            Assert.Contains("Btn_Index  [Button]\n      newIcon", hud);
            Assert.Contains("Btn_Package  [Button]\n      newIcon", hud);
            Assert.Contains("Btn_Attribut  [Button]\n      newIcon", hud);
        }

        [Fact]
        public void ARaisedLevelShowsTheSystemsItUnlocksOneAfterTheOther()
        {
            // User.main gives Lv1, the user info that follows Lv10: Strengthen and Ranking open at 10.
            RestartWith(("acts/User.showUserInfo.json", "\"lv\": 1,", "\"lv\": 10,"));
            // The two unlocks arrive as separate dialogs, the second after the first's BackClick,
            // and none remains after the second is dismissed.
            LogIn();
            var first = Run("show LvUpDialog");
            Assert.Contains("\"Level 10!\"", first);
            Assert.Contains("\"Strengthen is open\"", first);
            Run("click LvUpDialog/BackClick", "wait 2");
            Assert.Contains("\"Ranking is open\"", Run("show LvUpDialog"));
            Run("click LvUpDialog/BackClick", "wait 2");
            Assert.DoesNotContain("LvUpDialog", Run("show Canvas/DialogLayer"));
        }

        [Fact]
        public void HudButtonsOpenTheirScreensAndHomeGoesBackToCombat()
        {
            LogIn();
            // The output of every Run is collected so that an exception on any of the screens
            // fails the final check.
            var shown = Run("click Btn_Martial", "wait 2");
            Assert.Contains("MartialView", Run("show Canvas/SceneLayer"));
            shown += Run("click Btn_Store", "wait 2");
            Assert.Contains("ShopView", Run("show Canvas/SceneLayer"));
            shown += Run("click Btn_Index", "wait 2");
            var scene = Run("show Canvas/SceneLayer");
            Assert.Contains("CombatUIView", scene);
            Assert.DoesNotContain("MartialView", scene);
            // The combat screen's experience bonus list is left by its mask.
            Assert.Contains("CombatExpDialog", Run("click CombatUIView/ExpBtn", "wait 1", "show Canvas/DialogLayer"));
            LeaveByMask("CombatExpDialog");
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void EveryScreenTheHudOffersOpensWithoutAnException()
        {
            LogIn();
            string shown = "";
            foreach (var button in new[] { "Btn_Attribut", "Btn_Martial", "Btn_Package", "Btn_Leaderboard", "Btn_Store", "Btn_Activity", "Btn_Adventure",
                "Btn_Society", "Btn_BazaarBtn", "Btn_Recharge", "Btn_VipGiftBtn", "Btn_MonthCard", "Btn_Head", "FirstRechargeBtn", "SpecialBtn",
                "TurnTableBtn", "GodheadRoomBtn", "GO_Gift" })
            {
                // Each round returns through Btn_Index, so every button is clicked from the same
                // combat-screen HUD.
                shown += Run("click " + button, "wait 2", "click Btn_Index", "wait 2");
                Assert.DoesNotContain("not found", shown);
            }
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void LockedSystemShowsItsLevelAndSendsNothing()
        {
            LogIn();
            // Counting before the click means any request sent by the locked button would show up
            // as a difference.
            int requests = game.Server.Requests.Count;
            Run("click Btn_Leaderboard", "wait 2");
            Assert.Contains("opens at Lv5", Run("show Canvas/DialogLayer"));
            Assert.Equal(requests, game.Server.Requests.Count);
        }

        [Fact]
        public void NoticeDialogShowsTheServersNotice()
        {
            // No login is done: the notice button is on the screen shown at start.
            Run("wait 2", "click NoticeButton", "wait 2");
            Assert.Contains("Welcome to the stand-in server.", Run("show NoticeDialog"));
        }

        [Fact]
        public void MusicAndSoundSwitchedOffAreKeptAcrossARestart()
        {
            LogIn();
            // Both switches are turned off in the options and confirmed with OK, which sends them
            // as 0 in User.isOpenAutoSmelting.
            Run("click Btn_Head", "wait 1", "click VIPView/OptionBtn", "wait 1", "click MusicOpenBtn", "click SFXOpenBtn", "wait 1", "click OK_Btn", "wait 2");
            var sent = game.Server.Requests.Last(r => r.Act == "User.isOpenAutoSmelting").Fields;
            Assert.Equal("0", sent["music"]);
            Assert.Equal("0", sent["sound_effect"]);

            game.Stop();
            // The restart reuses the same data folder, so the PlayerPrefs written before the stop
            // must still read False.
            game = CommandRunner.Start(persistentDataPath: data);
            Assert.Equal("False", PlayerPrefs.GetString("isOpenMusic"));
            Assert.Equal("False", PlayerPrefs.GetString("isOpenEffect"));
        }

        [Fact]
        public void GiftOfTheHudIsClaimedAndItsAwardShown()
        {
            LogIn();
            Run("click Btn_Index", "wait 2", "click GO_Gift", "wait 2");
            Assert.Contains("Seven-day gift", Run("show GiftItemGrid"));
            Run("click AwardButton#1", "wait 1");
            Assert.Equal(1, Sent("User.getGiftAward"));
            Assert.Contains("GetItemDialog", Run("show DialogLayer"));
            // The award's lines float over the screen, then leave after their time.
            Assert.Contains("\"Gold +100\"", Run("show TopMsg"));
            // Four seconds give the floating award line time to leave.
            Run("wait 4");
            Assert.DoesNotContain("Gold +100", Run("show TopMsg"));
        }
    }
}
