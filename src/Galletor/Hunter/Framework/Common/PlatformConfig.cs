namespace Galletor.Hunter.Framework.Common
{
    public static class PlatformConfig
    {
        /// <summary>
        /// The channels the game is built for; the settings file's PlatFormName is one of these
        /// names.
        /// </summary>
        public enum PlatFormName
        {
            ANDROID_DEFAULT,
            ANDROID_YYB,
            ANDROID_QUICK,
            ANDROID_JINGQI,
            ANDROID_PRILEREL_TV,
            IOS_DEFAULT,
            IOS_QUICK,
            IOS_JINGQI,
        }
    }
}
