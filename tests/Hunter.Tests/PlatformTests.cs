/*
 * Checks the channel behaviour that the settings file's platform name selects: remote-control
 * focus on TV, sign-in through the channel SDK, and payments that answer unpaid. It also covers
 * the version comparison, the timing of the item frame effect and the tester that replays recorded
 * requests. StartOn copies the built Resources into the test's folder, rewrites the platform in
 * the settings and restarts the game on that copy. OpenTester then restarts on the same copy with
 * the tester scene. Focused reads the remote-control model to name the control that has focus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Galletor.Hunter.Model.Upgrade.Utils;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The platform channels of the settings, the TV remote, the version rules and the UV effects.</summary>
    public class PlatformTests : GameTest
    {
        /// <summary>Starts the game again with the built Resources, the settings naming this platform.</summary>
        string StartOn(string platform, string moreSettings = "")
        {
            // File.Copy is called without overwrite, so StartOn can run only once per test; a
            // second copy into the same folder would throw.
            string root = Path.Combine(data, "res");
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(root, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "Resources"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            string settings = Path.Combine(root, CommandRunner.SettingsFile);
            // Extra settings are inserted right after every opening brace, so the text passed in
            // must end with a comma to keep the file valid JSON.
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("ANDROID_DEFAULT", platform).Replace("{", "{" + moreSettings));
            game.Stop();
            // As in a new process, the login screen's first show starts the SDK.
            typeof(Galletor.Hunter.View.Login.LoginView).GetField("FirstShow", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // The copied Resources are the root, and the data folder stays the test's own.
            game = CommandRunner.Start(root, data);
            return root;
        }

        /// <summary>Starts again on the Resources in root with the tester's scene, as the Player's --tester does.</summary>
        void OpenTester(string root)
        {
            game.Stop();
            game = CommandRunner.Start(root, data, tester: true);
            // The tester will send each recorded request once, 0.2 seconds apart.
            Run("wait 0.1", "type timesForTotleField 1", "type timeDelay 0.2");
        }

        /// <summary>The channel SDK's answer to its sign-in, as its native side sends it.</summary>
        static void SdkSignsIn() => LanvavoSdkContains.Instance.LoginSuccessCallBack("{\"uid\":\"tv7\",\"token\":\"tok\",\"userName\":\"ann\"}");

        /// <summary>
        /// Inside a scroll view the scroll node holds the focus, otherwise the current node does;
        /// the result is "parent/name", or "none" when nothing is focused.
        /// </summary>
        static string Focused()
        {
            var model = TVIputController.Instance.Model;
            var node = model.mInToScrollRect ? model.mCurrentScrolNode : model.mCurrentNode;
            return node == null ? "none" : node.selectable.transform.parent.name + "/" + node.selectable.name;
        }

        [Fact]
        public void TvRemoteFocusesTheDialogBackClosesItConfirmClicksAndTheStoreAnswersUnpaid()
        {
            StartOn("ANDROID_PRILEREL_TV");
            Run("wait 2");
            SdkSignsIn();
            // The notice that the sign-in opens, with its close button below.
            Run("wait 2");
            Assert.True(Sent("Index.loginByPlatUid") >= 1);
            // The notice opens with focus on its default control. Down moves to the close button,
            // and a second Up stays on the top control rather than wrapping.
            Assert.Equal("NoticeDialog/mDefaultSelectable", Focused());
            Run("key DownArrow", "wait 0.2");
            Assert.Equal("NoticeDialog/CloseBtn", Focused());
            Run("key UpArrow", "wait 0.2", "key UpArrow", "wait 0.2");
            Assert.Equal("NoticeDialog/mDefaultSelectable", Focused());

            // Escape acts as Back: it closes the notice, and focus returns to the login panel.
            Run("key Escape", "wait 1");
            Assert.DoesNotContain("NoticeDialog", Run("show Canvas/DialogLayer"));
            Assert.Equal("SeverPanel/loginBtn", Focused());
            Run("key UpArrow", "wait 0.2");
            Assert.Equal("SeverPanel/ServerListBtn", Focused());

            // Down returns to loginBtn, and JoystickButton0 acts as confirm, so a second index
            // request follows the login.
            Run("key DownArrow", "wait 0.2", "key JoystickButton0", "wait 3");
            Assert.True(Sent("Index.main") >= 2);
            Assert.Contains("CreateNickView", Run("show Canvas/SceneLayer"));
            Assert.StartsWith("CreateNickView/", Focused());

            Run("click barbarian", "click male", "type input_name Bob", "click btn_create", "wait 8");
            // The male choice sends sex 1.
            Assert.Equal("1", game.Server.Requests.Last(r => r.Act == "User.main").Fields["sex"]);

            // On the HUD the arrows lead to the bag and Enter opens it; Back asks to quit, and Cancel stays.
            Assert.Equal("HUDLayer/Btn_Index", Focused());
            // Three presses of Right lead from Btn_Index to Btn_Package.
            Run("key RightArrow", "wait 0.2", "key RightArrow", "wait 0.2", "key RightArrow", "wait 0.2");
            Assert.Equal("HUDLayer/Btn_Package", Focused());
            Run("key JoystickButton0", "wait 2");
            Assert.Contains("PackageView", Run("show Canvas/SceneLayer"));
            // Back on the bag opens the quit question with focus on ok; Left moves to cancel,
            // confirming it closes the dialog, and the game keeps running.
            Run("key Escape", "wait 1");
            Assert.Equal("useItem/ok_btn", Focused());
            Run("key LeftArrow", "wait 0.2");
            Assert.Equal("useItem/cancel_btn", Focused());
            Run("key JoystickButton0", "wait 1");
            Assert.DoesNotContain("AffirmDialog", Run("show Canvas/DialogLayer"));
            Assert.False(game.Quit);

            // The TV store's payment answers unpaid.
            Run("click Btn_Recharge", "wait 2", "click RechargeDetail#1", "wait 2");
            Assert.Equal(1, Sent("Pay.createOrder"));
            Assert.Contains("购买失败！", Run("show Canvas"));
        }

        [Fact]
        public void TvHighlightMovesToTheNearestControlInThePressedDirection()
        {
            // Five buttons are laid out in the plane, "a" at the origin, and the model links each
            // one to its nearest neighbour in each direction.
            var model = new TVIputModel();
            var nodes = new[] { ("a", 0f, 0f), ("right", 100f, 10f), ("farRight", 300f, 0f), ("up", 10f, 100f), ("upRight", 80f, 90f) }
                .Select(p => { var go = new GameObject(p.Item1); go.AddComponent<Button>(); go.transform.position = new Vector3(p.Item2, p.Item3, 0f); return go.GetComponent<Selectable>(); })
                .ToList();
            var first = model.RefreshNode(model.xAxisList, model.yAxisList, model.GetNodeListFromSelectableList(nodes), false);
            var a = model.xAxisList.First(n => n.selectable.name == "a");
            // From "a", Right gives "right" at (100, 10) over "farRight" at (300, 0), and Up gives
            // "up" at (10, 100) over "upRight" at (80, 90). Nothing lies to its left or below, and
            // Right then Left leads back to "a".
            Assert.Equal("up", first.selectable.name);
            Assert.Equal("right", a.GetNode(KeyCode.RightArrow).selectable.name);
            Assert.Equal("up", a.GetNode(KeyCode.UpArrow).selectable.name);
            Assert.Null(a.GetNode(KeyCode.LeftArrow));
            Assert.Null(a.GetNode(KeyCode.DownArrow));
            Assert.Equal("a", a.GetNode(KeyCode.RightArrow).GetNode(KeyCode.LeftArrow).selectable.name);
        }

        [Fact]
        public void VersionsCompareByTheirFourWeightedPartsAndAnUnreadablePartThrows()
        {
            // compare is true when the first version is at least the second, and a null second
            // version counts as lower.
            Assert.True(VersionCompareUtil.compare("1.0.0", "1.0.0"));
            Assert.True(VersionCompareUtil.compare("1.2.0", "1.1.9"));
            // Worked: 1.0.9 is 1000900 and 1.1 is 1010000, so it is false.
            Assert.False(VersionCompareUtil.compare("1.0.9", "1.1"));
            Assert.True(VersionCompareUtil.compare("1.0.0", null));
            // Each part is worth 100 times the next and only four parts count: 1·1000000 + 2·10000
            // + 3·100 + 4 = 1020304, and the fifth part is dropped.
            Assert.Equal(1020304, VersionCompareUtil.getIntFromVerison("1.2.3.4.5"));
            // Parts past 99 run into the next one: 1.0.100 counts as 1.1.0.
            Assert.True(VersionCompareUtil.compare("1.0.100", "1.1"));
            Assert.Throws<FormatException>(() => VersionCompareUtil.compare("1.0.beta", "1.0.0"));
        }

        [Fact]
        public void QuickChannelSignsInThroughTheSdkAndItsPaymentAnswersUnpaid()
        {
            StartOn("ANDROID_QUICK");
            Run("wait 2");
            SdkSignsIn();
            // Escape and CloseBtn close the notice; the login then sends the uid from the SDK's
            // answer as platUid.
            Run("wait 2", "key Escape", "click CloseBtn", "click loginBtn", "wait 3", "type input_name Bob", "click btn_create", "wait 8");
            Assert.Equal("tv7", game.Server.Requests.Last(r => r.Act == "Index.loginByPlatUid").Fields["platUid"]);
            Run("click Btn_Recharge", "wait 2", "click RechargeDetail#1", "wait 2");
            Assert.Equal(1, Sent("Pay.createOrder"));
            Assert.Contains("购买失败！", Run("show Canvas"));
        }

        [Fact]
        public void YybChannelShowsOnlyItsSignInButtonsBeforeTheSdkSignIn()
        {
            // On this channel only its own sign-in button, QQBtn, shows, and the account fields
            // and login button stay hidden until the SDK signs in.
            StartOn("ANDROID_YYB");
            var login = Run("wait 2", "show LoginView");
            Assert.Contains("QQBtn", login);
            foreach (var control in new[] { "pwdInput", "loginBtn", "logoutBtn" })
                Assert.DoesNotContain(control, login);
        }

        [Fact]
        public void PurpleItemsFrameEffectAdvancesWithTheEnginesTime()
        {
            // The stand-in's replies, with one purple item in the bag.
            string replies = CopyReplies();
            string items = Path.Combine(replies, "data", "item.json");
            // One quality-2 entry of the item table becomes quality 3, and the bag reply is
            // replaced by one holding only a stack of item 101.
            File.WriteAllText(items, File.ReadAllText(items).Replace("\"quality\": 2, \"buy_price\": \"20\"", "\"quality\": 3, \"buy_price\": \"20\""));
            File.WriteAllText(Path.Combine(replies, "acts", "Bag.main.json"),
                "{\"code\": 0, \"msg\": \"\", \"data\": {\"slot\": 36, \"nextOpenTime\": 0, \"items\": [{\"userItemId\": 7, \"star\": 0, \"itemId\": 101, \"level\": 1, \"num\": 2, \"et\": 0, \"gem\": null, \"reforge\": 0}]}}");
            RestartOn(replies);

            LogIn();
            Run("click Btn_Package", "wait 1");
            var frames = new List<string> { Run("show UIEffect") };
            // Each wait of 0.075 s exceeds one frame at 14 a second (1/14 ≈ 0.0714 s), so each
            // dump is taken on a later cell. The four dumps span 0.225 s, about 3.2 frames, so no
            // two of them can land on the same cell of the sixteen.
            for (int i = 0; i < 3; i++) frames.Add(Run("wait 0.075", "show UIEffect"));
            Assert.All(frames, f => Assert.Contains("RawImage zsfix uv", f));
            // 14 frames a second: each step shows the next cell of the 4x4 sheet.
            Assert.Equal(4, frames.Distinct().Count());
        }

        [Fact]
        public void RecordedRequestsAreReplayedByTheTesterWithTheirCountAndDelayAndTheAppStoreAnswersUnpaid()
        {
            // The settings name the folder for the recorded requests: the game's Resources, where the tester reads them.
            string root = StartOn("IOS_DEFAULT", "\"HttpMessagePath\": \"" + Path.Combine(data, "res").Replace("\\", "/") + "\",");
            LogIn();
            // Each line of the recorded file is one JSON record, and formJson holds the request's
            // form in Base64.
            var lines = File.ReadAllLines(Path.Combine(root, "HttpMessage.txt"));
            var login = Newtonsoft.Json.Linq.JObject.Parse(lines.First(l => l.Contains("\"Index.login\"")));
            Assert.EndsWith("?act=Index.login", (string)login["fullUrl"]);
            Assert.True((int)login["frameCount"] > 0);
            Assert.Contains("pname=ann", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)login["formJson"])));
            Assert.Contains(lines, l => l.Contains("\"name\":\"User.main\""));

            // The App Store answers the pack's payment unpaid: the failure shows and nothing is credited.
            Run("click Btn_Recharge", "wait 2", "click RechargeDetail#1", "wait 0.5");
            Assert.Equal(1, Sent("Pay.createOrder"));
            Assert.Contains("The payment was not completed.", Run("show TopMsg"));
            // The unpaid answer credits nothing, so the diamonds stay at the 100 from the replies.
            Assert.Equal(100, Galletor.Hunter.Model.User.UserModel.Instance.Diamond);

            int users = Sent("User.main");
            // The replay logs in once, with an account other than the recorded one, and the
            // nickname it creates is that account's name.
            OpenTester(root);
            Run("click StartButton", "wait 3");
            var logins = game.Server.Requests.Where(r => r.Act == "Index.login").ToList();
            Assert.Single(logins);
            Assert.NotEqual("ann", logins[0].Fields["pname"]);
            Assert.Equal(logins[0].Fields["pname"], game.Server.Requests.Last(r => r.Act == "User.main").Fields["name"]);
            var items = Run("show DelayTestRoot");
            Assert.Contains("url  [Text \"Index.login\"]", items);
            Assert.Contains("url  [Text \"User.main\"]", items);
            // A count of 1 matches the times set in OpenTester.
            Assert.Contains("count  [Text \"1\"]", items);
            Assert.Contains("总消息数量：", Run("show totleMess"));
        }

        [Fact]
        public void AnEmptyRecordedFileStopsTheTesterBeforeAnyRequest()
        {
            string root = StartOn("ANDROID_DEFAULT");
            // An empty recorded file makes the start throw ArgumentOutOfRangeException before any
            // request is sent, and no rows appear.
            File.WriteAllText(Path.Combine(root, "HttpMessage.txt"), "");
            OpenTester(root);
            var shown = Run("click StartButton", "wait 1");
            Assert.Contains("exception in the game: ArgumentOutOfRangeException", shown);
            Assert.Empty(game.Server.Requests);
            Assert.DoesNotContain("url", Run("show DelayTestRoot"));
        }
    }
}
