/*
 * Holds the GameTest base that every game test derives from, and the tests of the login screen,
 * server choice, nickname creation and logout. Each test object gets its own temporary data folder
 * and a running CommandRunner, which Dispose stops. A test may restart the game on a copy of the
 * server's reply files with some texts replaced; the copy lives in that same folder, so nothing
 * changes the built replies. LogInToCreateNickname and LogIn are the shared login steps that the
 * item and platform tests also call.
 */
using System;
using System.IO;
using System.Linq;
using Galletor.Hunter.Model.User;
using Player;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The game from M6Main in the engine stand-in, with the game-server stand-in in this process.</summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// A new folder for each test object, so what one test saves never reaches another.
        /// </summary>
        protected readonly string data = Path.Combine(Path.GetTempPath(), "hunter-tests-" + Guid.NewGuid().ToString("N"));
        protected CommandRunner game;

        protected GameTest()
        {
            game = CommandRunner.Start(persistentDataPath: data);
            GameServer.Server.Log = null;
        }

        /// <summary>
        /// Stops whichever game is current; restarts assign game, so this is always the last one
        /// started.
        /// </summary>
        public void Dispose() => game.Stop();

        /// <summary>A copy of the stand-in's reply files and tables in this test's folder, to change before RestartOn.</summary>
        protected string CopyReplies()
        {
            // The copy keeps each file's path relative to the build output, so names such as
            // "acts/User.main.json" resolve in it. Only files under an acts or data folder are
            // copied, and existing copies are overwritten, so a second call in the same test
            // starts again from the built files.
            string replies = Path.Combine(data, "server");
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.json", SearchOption.AllDirectories)
                .Where(f => f.Contains(Path.DirectorySeparatorChar + "acts" + Path.DirectorySeparatorChar) || f.Contains(Path.DirectorySeparatorChar + "data" + Path.DirectorySeparatorChar)))
            {
                string to = Path.Combine(replies, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
            return replies;
        }

        /// <summary>Replaces a text that must be there in a file of those replies (acts/... or data/...).</summary>
        protected static void Replace(string replies, string file, string from, string to)
        {
            string path = Path.Combine(replies, file);
            string text = File.ReadAllText(path);
            // Fails the test if the text is absent, so an edit can never quietly miss. Every
            // occurrence is replaced, not only the first.
            Assert.Contains(from, text);
            File.WriteAllText(path, text.Replace(from, to));
        }

        /// <summary>Restarts the game on a copy of the stand-in's replies with those texts replaced.</summary>
        protected void RestartWith(params (string file, string from, string to)[] changes)
        {
            // Each call copies afresh, so edits from an earlier RestartWith in the same test do
            // not carry over.
            string replies = CopyReplies();
            foreach (var (file, from, to) in changes)
                Replace(replies, file, from, to);
            RestartOn(replies);
        }

        /// <summary>The changes that put the stand-in's user at level lv, in every reply that carries the user.</summary>
        protected static (string file, string from, string to)[] UserAtLevel(int lv) =>
            Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "acts"), "*.json").Where(f => File.ReadAllText(f).Contains("\"name\": \"{{name}}\", \"lv\": 1,"))
                .Select(f => ("acts/" + Path.GetFileName(f), "\"lv\": 1,", "\"lv\": " + lv + ",")).ToArray();

        /// <summary>Restarts the game against the replies in that folder.</summary>
        protected void RestartOn(string replies)
        {
            // The old game is stopped first, and the same data folder is passed again, so saved
            // settings survive the restart.
            game.Stop();
            game = CommandRunner.Start(persistentDataPath: data, serverDataFolder: replies);
        }

        /// <summary>
        /// Each line's output is followed by a newline and the outputs are joined in order, so a
        /// test can search the text of several commands at once.
        /// </summary>
        protected string Run(params string[] lines) => string.Concat(lines.Select(line => game.Run(line) + "\n"));

        /// <summary>
        /// Counts the recorded requests with that act; a count of 0 is how tests show that nothing
        /// reached the server.
        /// </summary>
        protected int Sent(string act) => game.Server.Requests.Count(r => r.Act == act);

        /// <summary>Clicks a dialog's mask and checks that the dialog has gone; what the click printed.</summary>
        protected string LeaveByMask(string dialog)
        {
            string shown = Run("click " + dialog + "/BackMask", "wait 1");
            Assert.DoesNotContain(dialog, Run("show Canvas/DialogLayer"));
            return shown;
        }

        /// <summary>
        /// Signs in with a fixed account and password and stops on the nickname screen, since the
        /// server treats this account as new.
        /// </summary>
        protected void LogInToCreateNickname() => Run("wait 2", "type nameInput ann", "type pwdInput secret", "click loginBtn", "wait 3");

        protected void LogIn()
        {
            LogInToCreateNickname();
            // The eight-second wait lets the main screen and its replies load before the caller's
            // next step.
            Run("type input_name Bob", "click btn_create", "wait 8");
        }
    }

    public class LoginTests : GameTest
    {
        [Fact]
        public void StartShowsTheLoginScreenWithTheVersionAndTheIndexServerAndTheGuestLoginAsksFirst()
        {
            Run("wait 2");
            // The server line shows the index reply's server, and the version line shows the
            // game's version.
            Assert.Contains("\"S1 Local One\"", Run("show LoginView/serverText"));
            Assert.Contains("\"V. 1.0.0\"", Run("show LoginView/VersionText"));
            // The QQ, WeChat and guest buttons are another channel's.
            var login = Run("show LoginView");
            foreach (var button in new[] { "QQBtn", "WXBtn", "GuestBtn" })
                Assert.DoesNotContain(button, login);
            var panel = Run("show LoginView/SeverPanel");
            foreach (var control in new[] { "nameInput", "pwdInput", "ServerListBtn", "loginBtn" })
                Assert.Contains(control, panel);
            // At least one, since the index may be asked for more than once during start.
            Assert.True(Sent("Index.main") >= 1);

            // The guest login logs in with the device's tourist account once it is confirmed.
            Assert.Contains("Text  [Text \"Guest login\"]", Run("show LoginView/FreeLoginButton"));
            // Cancelling the confirmation sends no login; only the second attempt, which is
            // confirmed, does.
            Run("click FreeLoginButton", "wait 1", "click AffirmDialog/ItemTips/btns/useItem/cancel_btn", "wait 1");
            Assert.Equal(0, Sent("Index.login"));
            Run("click FreeLoginButton", "wait 1", "click AffirmDialog/ItemTips/btns/useItem/ok_btn", "wait 3");
            var tourist = game.Server.Requests.Single(r => r.Act == "Index.login").Fields;
            Assert.StartsWith("tourist", tourist["pname"]);
            // The password is not to be guessed from the account's name.
            Assert.DoesNotContain(tourist["pname"].Substring("tourist".Length), tourist["password"]);
            Assert.Contains("CreateNickView", Run("show Canvas/SceneLayer"));
        }

        [Fact]
        public void ChosenServerShowsOnTheServerLine()
        {
            // The list's second entry, index 1, is the second server, and choosing it replaces the
            // name on the server line.
            var list = Run("wait 2", "click ServerListBtn", "wait 1", "show LoginView/SingleServerList");
            Assert.Contains("S2 Local Two", list);
            Run("click SingleServerList/1/NameText", "wait 1");
            Assert.Contains("\"S2 Local Two\"", Run("show LoginView/serverText"));
        }

        [Fact]
        public void LoginCreatesTheNicknameThenTheMainScreenShowsItAndChatConnects()
        {
            LogInToCreateNickname();
            // First is used because later logins in the same run would add more Index.login
            // requests.
            var login = game.Server.Requests.First(r => r.Act == "Index.login");
            Assert.Equal("ann", login.Fields["pname"]);
            Assert.Contains("CreateNickView", Run("show Canvas/SceneLayer"));

            // Choosing barbarian sends sex 3, and the female choice in the logout test sends 2.
            // The chat server then lists the user id 10001 from the replies.
            Run("click barbarian", "type input_name Bob", "click btn_create", "wait 8");
            Assert.Equal("Bob", game.Server.Requests.Last(r => r.Act == "User.main").Fields["name"]);
            Assert.Equal("3", game.Server.Requests.Last(r => r.Act == "User.main").Fields["sex"]);
            Assert.Contains("Txt_PlayerName  [Text \"Bob\"]", Run("show Canvas/HUDLayer"));
            Assert.Contains("10001", game.Server.ChatUsers);
        }

        [Fact]
        public void EmptyOrForbiddenNicknamesAreRefusedAndNothingIsSent()
        {
            LogInToCreateNickname();
            // An empty name is refused on the client; closing the tip must remove the dialog
            // before the forbidden name is tried.
            Run("click btn_create", "wait 1");
            Assert.Contains("Please enter a nickname.", Run("show DialogLayer"));
            Run("click ConfirmDialog/Button", "wait 1");
            Assert.DoesNotContain("ConfirmDialog", Run("show DialogLayer"));
            Run("type input_name xbadwordx", "click btn_create", "wait 1");
            Assert.Contains("forbidden word", Run("show DialogLayer"));
            // Neither refusal reaches the server, so no User.main was sent.
            Assert.Equal(0, Sent("User.main"));
        }

        [Fact]
        public void LogoutGoesBackToTheLoginScreenAndClearsTheUser()
        {
            LogInToCreateNickname();
            Run("click female", "type input_name Bob", "click btn_create", "wait 8", "click Btn_Head", "wait 1");
            Assert.Equal("2", game.Server.Requests.Last(r => r.Act == "User.main").Fields["sex"]);
            Run("click VIPView/LogoutBtn", "wait 2");
            Assert.Equal(1, Sent("Index.logout"));
            Assert.Contains("LoginView", Run("show Canvas/SceneLayer"));
            Assert.DoesNotContain("CreateNickView", Run("show Canvas/SceneLayer"));
            // Logging out must also clear the user model's data, not only change screens.
            Assert.Null(UserModel.Instance._userVO);
        }
    }
}
