/*
 * Checks three models directly, without starting a game: bag changes on a new PackageModel, the
 * choice of the current server in LoginModel, and the status history of the passport controller.
 * LoginModel, SystemSettingModel and MpassportController are shared instances, so each test sets
 * every value it reads before asserting.
 */
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Xunit;

namespace Hunter.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Builds one bag stack; the tests need only its user id, item id and count.
        /// </summary>
        static PackageInfoVO Stack(int userItemId, int itemId, long num) =>
            new PackageInfoVO { userItemId = userItemId, itemId = itemId, num = num };

        [Fact]
        public void PackageChangeSpendsUpdatesAndAddsStacks()
        {
            // A bag of its own: the game's bag keeps the handlers that earlier game tests' controllers set on it.
            var bag = new PackageModel();
            bag.AddPackageItems(new[] { Stack(1, 100, 5), Stack(2, 200, 3), Stack(3, 300, 1) });
            int changed = 0;
            System.Action onChanged = () => changed++;
            bag.PackageDataChanged += onChanged;

            // Worked through: item 100 goes 5 − 2 + 4 = 7, item 200 goes 3 − 3 = 0 and its stack
            // leaves, and the delete for absent stack 9 is ignored. Item 300 is set to 7 and item
            // 400 arrives with 2, leaving the stacks of 100, 300 and 400. All of it raises the
            // changed event once.
            bag.ModifyPackage(new PackageChangeVO
            {
                delItems = new[] { Stack(1, 100, 2), Stack(2, 200, 3), Stack(9, 900, 1) },
                updateItems = new[] { Stack(3, 300, 7) },
                addItems = new[] { Stack(1, 100, 4), Stack(4, 400, 2) },
            });
            bag.PackageDataChanged -= onChanged;

            Assert.Equal(1, changed);
            Assert.Equal(7, bag.GetItemNumById(100));
            Assert.Equal(0, bag.GetItemNumById(200));
            Assert.Equal(7, bag.GetItemNumById(300));
            Assert.Equal(2, bag.GetItemNumById(400));
            Assert.Equal(3, bag.BagItems.Count);
        }

        [Fact]
        public void CurrentServerIsTheLastPlayedElseTheDevicesElseTheDefault()
        {
            var servers = new[]
            {
                new SppServerItem { serverId = 1, serverName = "one" },
                new SppServerItem { serverId = 2, serverName = "two" },
                new SppServerItem { serverId = 3, serverName = "three" },
            };
            SystemSettingModel.Instance.lastServer = 2;

            // The server's last login (3) wins; with it at 0, the device's saved server (2) is
            // used; with neither, the default (1) is used.
            LoginModel.Instance.setDefaultServer(new SppIndex { serverList = servers, lastLoginServerId = 3, defaultServerId = 1 });
            Assert.Equal("three", LoginModel.Instance.CurrentServer.serverName);
            LoginModel.Instance.setDefaultServer(new SppIndex { serverList = servers, lastLoginServerId = 0, defaultServerId = 1 });
            Assert.Equal("two", LoginModel.Instance.CurrentServer.serverName);
            // Setting the saved server to -1 means none is saved, and it stays at -1 for later
            // tests.
            SystemSettingModel.Instance.lastServer = -1;
            LoginModel.Instance.setDefaultServer(new SppIndex { serverList = servers, defaultServerId = 1 });
            Assert.Equal("one", LoginModel.Instance.CurrentServer.serverName);
        }

        [Fact]
        public void ViewingAnotherPlayerReturnsToTheStatusBefore()
        {
            var passport = MpassportController.Instance();
            passport.SetGameStatus(GameStatusMode.LoginSuccess);
            passport.SetGameStatus(GameStatusMode.ShowOtherUser);
            // Setting the same status twice must not make it the one to go back to, so the restore
            // returns to LoginSuccess.
            passport.SetGameStatus(GameStatusMode.ShowOtherUser);
            passport.RestoreLastGameStatus();
            Assert.Equal(GameStatusMode.LoginSuccess, passport.CurGameStatusMode);
        }
    }
}
