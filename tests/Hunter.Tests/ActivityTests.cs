/*
 * Drives the activity, login-award, artifact, rebate, chest, red-bag, gift-code and task screens
 * through scripted Run commands. After each step it checks what a "show" of a screen prints and
 * which requests reached the test server. A test either logs in on the default replies or first
 * rewrites reply files so that a screen opens in a chosen state, through RestartWith edits or
 * through CopyReplies, Replace and RestartOn. Sent counts the requests for an act, and Last reads
 * back the fields of the newest one.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using Xunit;

namespace Hunter.Tests
{
    public class ActivityTests : GameTest
    {
        /// <summary>
        /// Renders the newest request for act as space-separated "key=value" pairs in the order the
        /// request holds them, leaving out the act key itself, so a claim of day 2 of the seven-day
        /// award reads "type=1 date=2". Enumerable.Last throws when no such request was sent, so a
        /// click that sent nothing fails the test here.
        /// </summary>
        private (string Act, string Fields) Last(string act)
        {
            var request = game.Server.Requests.Last(r => r.Act == act);
            return (act, string.Join(" ", request.Fields.Where(f => f.Key != "act").Select(f => f.Key + "=" + f.Value)));
        }

        [Fact]
        public void ActivityScreenHasATabForEachActivityItsSwitchTurnsOn()
        {
            // Both edits change the same switch table: RedBag goes from "1" to "0" and Treasure
            // from "1" to an empty value. The checks below expect neither tab, while every tab in
            // the list stays on.
            RestartWith(("data/activityswitch.json", "\"RedBag\": \"1\"", "\"RedBag\": \"0\""),
                ("data/activityswitch.json", "\"Treasure\": \"1\"", "\"Treasure\": \"\""));
            // The switches are read once a process; this game's table is the one to read.
            typeof(ActivitySwitch).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            LogIn();
            Run("click Btn_Activity", "wait 2");
            string tabs = Run("show ActivityView/TabGrid");
            // The two-space indent and the line end make each check match a tab's own row rather
            // than text inside a longer name.
            foreach (string on in new[] { "SevenLogin", "MonthLogin", "SingleRecharge", "SingleRebate", "ConsumeRebate", "AllServerRebate", "BigDiscount", "AtriReward", "ArtifactReturn", "ExchangeGift" })
                Assert.Contains("  " + on + "\n", tabs);
            Assert.DoesNotContain("RedBag", tabs);
            Assert.DoesNotContain("Treasure", tabs);
            // With the red-bag switch off, opening the screen must not ask the server for the
            // red-bag activity either.
            Assert.Equal(0, Sent("User.showRedbagActivity"));
            // Clearing the cached instance again makes the next test read its own switch table
            // instead of this edited one.
            typeof(ActivitySwitch).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void LoginAwardsClaimTheLatestOpenDayOnceAndTheMonthReSignsAMissedDay()
        {
            // One entry per day of the current month is written below, so in a 30-day month the
            // list runs from date 1 to date 30 and the grid's last button reads 30.
            int days = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
            string replies = CopyReplies();
            // Day 1 taken, day 2 open: the award belongs to day 2 whichever day is viewed.
            Replace(replies, "acts/User.showGift.json", "{\"date\": 1, \"status\": 1}, {\"date\": 2, \"status\": 0}", "{\"date\": 1, \"status\": 2}, {\"date\": 2, \"status\": 1}");
            // The statuses run by day: days 1 and 2 get 2 (taken, as in the seven-day list), day 3
            // gets 3, day 4 gets 1 (open) and later days get 0. The test expects day 3 to open a
            // re-sign dialog priced at the reply's diamond value of 10.
            File.WriteAllText(Path.Combine(replies, "acts/User.showGift.type2.json"), "{\"code\": 0, \"msg\": \"\", \"data\": {\"list\": ["
                + string.Join(", ", Enumerable.Range(1, days).Select(d => "{\"date\": " + d + ", \"status\": " + (d < 3 ? 2 : d == 3 ? 3 : d == 4 ? 1 : 0) + "}"))
                + "], \"leftResignNum\": 1, \"resignNum\": 0, \"diamond\": 10}}");
            RestartOn(replies);
            LogIn();
            Run("click Btn_Activity", "wait 2");
            Assert.Contains("ItemIntro  [Text \"Day 2\"]", Run("show PanelRoot/SevenLogin"));
            Run("click BtnList/3", "wait 1");
            Assert.Contains("ItemIntro  [Text \"Day 3\"]", Run("show PanelRoot/SevenLogin"));
            // Day 3 is viewed but not due, so claiming it only shows the come-back notice. The
            // next step returns to day 2 before claiming.
            Run("click SevenLogin/GetItemBtn", "wait 1");
            Assert.Contains("Come back on that day to claim it.", Run("show ConfirmDialog"));
            Run("click ConfirmDialog/Button", "click BtnList/2", "click SevenLogin/GetItemBtn", "wait 2");
            // Type 1 is the seven-day list and type 2 the month list, matching the two reply files
            // set up above.
            Assert.Equal("type=1 date=2", Last("User.getGiftAward").Fields);
            Assert.Contains("GetItemDialog", Run("show Canvas/DialogLayer"));
            // A second claim after the award dialog closes finds the button disabled and sends
            // nothing, so the count stays at one.
            Run("click GetItemDialog/OKBtn", "click SevenLogin/GetItemBtn", "wait 1");
            Assert.Contains("GetItemBtn  [Button not interactable]", Run("show PanelRoot/SevenLogin"));
            Assert.Equal(1, Sent("User.getGiftAward"));

            Run("click TabGrid/MonthLogin", "wait 2");
            Assert.Contains("  " + days + "  [Button]", Run("show WeekIconGrid"));
            // Day 4 has status 1, so clicking it claims at once with no dialog.
            Run("click WeekIconGrid/4", "wait 2");
            Assert.Equal("type=2 date=4", Last("User.getGiftAward").Fields);
            Run("click GetItemDialog/OKBtn", "wait 1");
            Assert.Contains("4  [Button not interactable]", Run("show WeekIconGrid"));
            // Day 3 has status 3, so clicking it opens the priced re-sign dialog instead of
            // sending a claim. The count is still 2 until OK sends it as a month claim for date 3.
            Run("click WeekIconGrid/3", "wait 1");
            Assert.Contains("PriceText  [Text \"10\"]", Run("show LoginAddDialog"));
            Assert.Equal(2, Sent("User.getGiftAward"));
            Run("click LoginAddDialog/OKBtn", "wait 2");
            Assert.Equal("type=2 date=3", Last("User.getGiftAward").Fields);
        }

        [Fact]
        public void ArtifactRewardsAndReturnsAreClaimed()
        {
            LogIn();
            Run("click Btn_Activity", "wait 2", "click TabGrid/AtriReward", "wait 2");
            Assert.Contains("\"Old soul rewards\"", Run("show PanelRoot/AtriReward/TitleText"));
            var list = Run("show AtriReward/Grid");
            Assert.Contains("NameImg  [Text \"Old soul\"]", list);
            Assert.Contains("\"Not yet\"", list);
            // Claiming the first row sends its sid. After the award dialog closes, the tab fetches
            // its list again, which makes two main requests.
            Run("click AdvanDayDetail/AwardBtn#1", "wait 2");
            Assert.Equal("sid=1", Last("ArtifactReward.getAward").Fields);
            Run("click GetItemDialog/OKBtn", "wait 2");
            Assert.Equal(2, Sent("ArtifactReward.main"));

            Run("click TabGrid/ArtifactReturn", "wait 2");
            Assert.Contains("Raise your soul to level 1.", Run("show ArtifactReturn/RuleText"));
            Run("click ArtifactReturnDetail/AwardBtn#1", "wait 2", "click GetItemDialog/OKBtn");
            Assert.Equal("type=1", Last("User.getArtifactLvAward").Fields);
            var returns = Run("show ArtifactReturn/Grid");
            Assert.Contains("\"Claimed\"", returns);
            Assert.Contains("AdvanceText  [Text \"Old soul Reach\"]", returns);
        }

        [Fact]
        public void RebatesAreClaimedAndOffersBought()
        {
            LogIn();
            Run("click Btn_Activity", "wait 2", "click TabGrid/SingleRecharge", "wait 2");
            Run("click SingleRebateDetail/RewardBtn", "wait 2");
            Assert.Equal("sid=4", Last("Recharge.award").Fields);
            Run("click GetItemDialog/OKBtn", "click TabGrid/AllServerRebate", "wait 2");
            Assert.Contains("When the server has topped up 300 diamonds", Run("show AllServerRebate/Grid"));
            Run("click TabGrid/BigDiscount", "wait 2");
            Assert.Contains("Server stock: 45/50", Run("show BigDiscount/Grid"));
            // Buying from the discount list sends the offer id, and the list is fetched a second
            // time after the buy.
            Run("click BigDiscountDetail/BuyBtn", "wait 2");
            Assert.Equal("id=2", Last("ServerPanicBuyCtrl.buy").Fields);
            Assert.Equal(2, Sent("ServerPanicBuyCtrl.main"));

            // The special offer is reached from the main screen, not from the activity screen. Its
            // buy answers with a "Bought." notice before LeaveByMask closes the package dialog.
            Run("click Btn_Index", "wait 1", "click SpecialBtn", "wait 2", "click SpecialPackageDialog/mBuy", "wait 2");
            Assert.Contains("Bought.", Run("show ConfirmDialog"));
            Assert.Equal("id=1", Last("SpecialOfferCtrl.buy").Fields);
            LeaveByMask("SpecialPackageDialog");
        }

        [Fact]
        public void DestinyChestTurntableAndRedBagsDrawAndClaim()
        {
            // Four of item 30006 go into the bag. With that stock the ten-draw is refused before
            // any request is sent, while the single draw goes out.
            RestartWith(("acts/Bag.main.json", "\"items\": [", "\"items\": [{\"userItemId\": 502, \"itemId\": 30006, \"num\": 4},"));
            LogIn();
            Run("click Btn_Activity", "wait 2", "click TabGrid/Treasure", "wait 2");
            Run("click Treasure/UseTenBtn", "wait 1");
            Assert.Contains("Not enough fate coins.", Run("show ConfirmDialog"));
            Assert.Equal(0, Sent("DestinyChest.draw"));
            Run("click ConfirmDialog/Button", "click Treasure/UseOneBtn", "wait 2");
            Assert.Equal("count=1", Last("DestinyChest.draw").Fields);
            Assert.Contains("Fate coins: ", Run("show Treasure/ItemNumText"));
            Run("click Treasure/RecordBtn", "wait 2");
            Assert.Contains("Draw record", Run("show LogScrollDialog"));

            Run("click TabGrid/RedBag", "wait 2", "click RedBag/GetDiamondBtn", "wait 2");
            Assert.Equal(1, Sent("User.getRedbagAward"));
            // The combat screen shows the red-bag button in red-bag time, which nothing here starts: it is set by hand.
            Galletor.Hunter.Controller.HUD.HUDController.Instance.isRedBagTime = true;
            // The flag is cleared right after the grab so the red-bag button does not stay on for
            // the steps that follow.
            Run("click Btn_Index", "wait 1", "click RedBagButton", "wait 2", "click PacketDetail/RobRedPackctButton", "wait 2");
            Galletor.Hunter.Controller.HUD.HUDController.Instance.isRedBagTime = false;
            Assert.Equal("id=7", Last("User.robRedBag").Fields);

            // The long wait covers the wheel's spin. A paid single draw must be followed by
            // exactly one award request.
            Run("click TurnTableBtn", "wait 2", "click TurnTableDialog/OneTimeButton", "wait 8");
            Assert.Equal("number=1 isPay=1", Last("TurnTable.drawItem").Fields);
            Assert.Equal(1, Sent("TurnTable.getAward"));
            Assert.Contains("\"Spin\"", Run("show GetItemDialog"));
        }

        [Fact]
        public void GiftCodeIsSentAsTypedAndTheRankActivityShows()
        {
            LogIn();
            Run("click Btn_Activity", "wait 2", "click TabGrid/ExchangeGift", "wait 2");
            Run("type ExchangeGift/_Input ABCD1234", "click ExchangeGift/getGiftBtn", "wait 2");
            Assert.Equal("cdkey=ABCD1234", Last("User.cdkey").Fields);
            Assert.Contains("Congratulations, you got", Run("show GetItemDialog"));

            Run("click GetItemDialog/OKBtn", "click Btn_Index", "wait 1", "click CombatUIView/RankActiviBtn", "wait 2");
            var rank = Run("show RankActiviDlg");
            Assert.Contains("Level race", rank);
            Assert.Contains("×10", rank);
            Assert.Contains("Ranks 11 to 20", rank);
            LeaveByMask("RankActiviDlg");
        }

        [Fact]
        public void TasksAreListedAndClaimedAndTheMainTaskLeadsToItsStage()
        {
            // The copy is made before any edit so that the task-list file can be rewritten later
            // in this same run, after the claim, and the reopened screen reads the new file.
            string replies = CopyReplies();
            RestartOn(replies);
            LogIn();
            Run("click Btn_Index", "wait 1", "click CombatUIView/TaskBtn", "wait 2");
            var tasks = Run("show TaskView/taskGrid");
            Assert.Contains("TaskName  [Text \"Log in\"]", tasks);
            Run("click TaskList/TaskBtn", "wait 2");
            // Claiming the daily login task sends its id together with its type and subtype.
            Assert.Equal("id=2 type=2 subtype=2", Last("Assignment.drawAward").Fields);
            // Opened again, the claimed daily chain keeps its row.
            Replace(replies, "acts/Assignment.getassignmentList.json", "\"maxAwardId\": 0, \"idList\": [2]", "\"maxAwardId\": 2, \"idList\": [2]");
            Assert.Contains("TaskName  [Text \"Log in\"]", Run("click Btn_Index", "wait 1", "click CombatUIView/TaskBtn", "wait 2", "show TaskView/taskGrid"));

            Run("click Btn_Index", "wait 1", "click CombatUIView/MainTask", "wait 2");
            Assert.Contains("First steps", Run("show TaskDetail/MainTaskInfo"));
            Run("click TaskDetail/GetMainTaskeBtn", "wait 2");
            // The main task leads through its detail to a stage choice, which is sent with the
            // stage's sid.
            Assert.Equal("sid=1", Last("Fight.choiceCopy").Fields);
        }
    }
}
