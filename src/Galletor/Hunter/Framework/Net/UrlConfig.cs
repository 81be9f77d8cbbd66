namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// Acts that more than one place sends, for HTTP.JsonAct or after Config.HTTPROOT.
    /// </summary>
    public static class UrlConfig
    {
        /// <summary>背包扩充 (orderNum, type, coins)</summary>
        public const string PACKAGE_EXPAND = "?act=Bag.expand";

        /// <summary>出售道具 (userItemId)</summary>
        public const string PACKAGE_SELLITEM = "?act=Bag.sellItem";

        /// <summary>查看玩家信息 (uid)</summary>
        public const string SHOW_USER_INFO = "?act=User.showUserInfo";

        /// <summary>更换神器外观 (type, value)</summary>
        public const string ChangeArtifact = "?act=User.changeArtifact";
    }
}
