/*
 * Checks the network response wrapper and the static data loader against a local test server that
 * answers each act with set text. Load points the game's HTTP root at the server, resets the
 * loader and starts the load. It then pumps engine frames until a condition holds or 300 frames
 * pass. Tests reset IsInit between loads so that each Load waits for a fresh completion. Retry and
 * download counts are read from the server's per-act record.
 */
using System;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Upgrade.Utils;
using Xunit;

namespace Hunter.Tests
{
    public class DataTests
    {
        [Fact]
        public void ErrorAnswersAndBrokenRepliesAreErrors()
        {
            // A reply is an error when there is no text, when it is not JSON, or when its code is
            // not 0; only code 0 exposes data.
            Assert.True(new GameResponse(null, "timeout").IsError);
            Assert.True(new GameResponse("not json", null).IsError);
            Assert.True(new GameResponse("{\"code\":2,\"msg\":\"full\",\"data\":null}", null).IsError);
            var ok = new GameResponse("{\"code\":0,\"msg\":\"\",\"data\":{\"n\":1}}", null);
            Assert.False(ok.IsError);
            Assert.Equal(1, (int)ok.data["n"]);
        }

        static void Load(TestServer server, Func<bool> done)
        {
            Galletor.Hunter.Framework.Config.Config.HTTPROOT = server.Root;
            DataUpdateUtil.Instance.InitState();
            DataUpdateUtil.Instance.loadServerJsonData();
            // At most 300 frames of 1/30 s each, which is 10 s of game time. The 5 ms sleeps let
            // the server's answers arrive between frames.
            for (int i = 0; i < 300 && !done(); i++)
            {
                Engine.Frames(1);
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void ChangedDataListFailingIsAskedThreeTimesThenGivenUp()
        {
            using var server = new TestServer(act => "{\"code\":1,\"msg\":\"down\",\"data\":null}");
            // The condition never holds, so all 300 frames run and every retry has time to happen
            // before the count is checked.
            Load(server, () => false);
            Assert.Equal(3, server.Count("StaticData.getChangedData"));
        }

        [Fact]
        public void TableWhoseVersionIsCachedIsNotDownloadedAgain()
        {
            // A fresh version on each run means no earlier cache file can match, so the first load
            // must download the table.
            string version = Guid.NewGuid().ToString("N");
            using var server = new TestServer(act => act == "StaticData.getChangedData"
                ? "{\"code\":0,\"msg\":\"\",\"data\":{\"npc\":\"" + version + "\"}}"
                : "{\"code\":0,\"msg\":\"\",\"data\":{\"npc\":[{\"npc_id\":1,\"name\":\"Wolf\"}]}}");
            Load(server, () => DataUpdateUtil.Instance.IsInit);
            Assert.Equal(1, server.Count("StaticData.getConf"));
            DataUpdateUtil.Instance.IsInit = false;
            // The second load asks for the changed list again, but it finds the table's version
            // cached and skips getConf.
            Load(server, () => DataUpdateUtil.Instance.IsInit);
            Assert.Equal(2, server.Count("StaticData.getChangedData"));
            Assert.Equal(1, server.Count("StaticData.getConf"));
            // A cached copy that no longer parses is downloaded again.
            Galletor.Hunter.Framework.Util.SFile.file_write_contents("LOCAL_DATA_NPC_" + version + ".txt", "[{\"npc_id\":");
            DataUpdateUtil.Instance.IsInit = false;
            Load(server, () => DataUpdateUtil.Instance.IsInit);
            Assert.True(DataUpdateUtil.Instance.IsInit);
            Assert.Equal(2, server.Count("StaticData.getConf"));
        }

        [Fact]
        public void IndexFailingIsRetriedTwiceAtOnceThenAfterTwoSeconds()
        {
            // The platform index is asked at the settings' own address.
            using var server = new TestServer(act => "{\"code\":1,\"msg\":\"down\",\"data\":null}", 8600);
            var main = new UnityEngine.GameObject("M6Main").AddComponent<Galletor.Hunter.M6Main>();
            void FramesUntil(int count, int frames)
            {
                for (int i = 0; i < frames && server.Count("Index.main") < count; i++) { Engine.Frames(1); System.Threading.Thread.Sleep(10); }
            }
            FramesUntil(3, 300);
            Assert.Equal(3, server.Count("Index.main"));
            // 45 frames are 1.5 s of game time, still short of the two-second pause, so no fourth
            // request has been made yet.
            Engine.Frames(45);
            Assert.Equal(3, server.Count("Index.main"));
            FramesUntil(6, 300);
            Assert.Equal(6, server.Count("Index.main"));
            UnityEngine.Object.Destroy(main.gameObject);
            Engine.Frames(1);
        }
    }
}
