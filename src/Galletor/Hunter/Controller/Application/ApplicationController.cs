/*
 * Runs steps after login. init starts an upgrade check, tags the logger with the user id and logs
 * the login. initConfig builds a chat configuration from server constants and the user model,
 * initializes and connects ChatManager, then closes the upgrade flow and sets FilterController to
 * check the version. Both methods read UserModel, so user data must already be loaded.
 */
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Upgrade;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.Controller.Application
{
    /// <summary>
    /// 声明周期Controller
    /// </summary>
    public class ApplicationController : Singleton<ApplicationController>
    {
        public void init()
        {
            UpgradeModel.Instance.check(false);
            MLogger.SetUid(Singleton<UserModel>.Instance.Uid);
            MLogger.Log("登陆游戏成功");
        }

        public void initConfig()
        {
            updateProgress();
        }

        private void updateProgress()
        {
            T2PChat.Data.Configs.ChatConfig chatConfig = new T2PChat.Data.Configs.ChatConfig();
            chatConfig.HeartbeatInterval = 5f;
            chatConfig.Host = Framework.Config.Config.CHATHOST;
            chatConfig.Nickname = Singleton<UserModel>.Instance.UserName;
            chatConfig.Port = Framework.Config.Config.CHATPORT;
            chatConfig.ServerKey = "serverkey";
            chatConfig.UserId = Singleton<UserModel>.Instance.Uid;

            ChatManager.Instance.Initialize(chatConfig);

            // A failed connect is not logged, and the upgrade and version-check steps below still
            // run.
            if (ChatManager.Instance.Connect())
            {
                MLogger.Log("聊天服务器登陆成功");
            }

            UpgradeModel.Instance.closeUpgrade();

            FilterController.Instance.NeedCheckVersion = true;
        }
    }
}
