/*
 * Holds global build and platform settings. Fixed values such as version, language and game name
 * are public static fields. ServerName, PlatFormName, EditionNumber and HttpMessagePath come from
 * a dictionary that LanguageSystem.InitUpgradeConfig builds on first use and that is kept until
 * Reset clears it.
 */
using System.Collections.Generic;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;

public class UpgradeConfig
{
    #region   全局参数
    //游戏包配置
    public static string AppVersion = "1.0.0";

    public static string Lan = "ZH_CN";


    public static string GameName = "M6_ANDROID_OUTER";

    //构建时间
    public static string VersionBuild = "2018-05-23 11:00";

    public static string Origin = "u3d";
    #endregion

    #region  平台配置
    public static string PlatFormId = "android";

    public static string PlatFormSdkLabel = "default";

    //是否为开发模式
    public static bool IsDevelopment = true;

    private static Dictionary<string, string> _dict;
    /// <summary>
    /// Loaded lazily, so LanguageSystem must be able to supply it on first access; later reads
    /// reuse the same dictionary.
    /// </summary>
    private static Dictionary<string, string> dict
    {
        get
        {
            if (null == _dict)
            {
                _dict = Singleton<LanguageSystem>.Instance.InitUpgradeConfig();
            }
            return _dict;
        }

    }

    /// <summary>
    /// Not assigned here, so it holds UpdateMode's default value until set; UpgradeModel.check
    /// copies it into the resource config.
    /// </summary>
    public static UpdateMode Mode;


    //服务器名称
    public static string ServerName
    {
        // Indexing throws KeyNotFoundException if the loaded dictionary lacks the key; the same
        // holds for PlatFormName and EditionNumber.
        get { return dict["ServerName"]; }
    }
    //平台名称
    public static string PlatFormName
    {
        get { return dict["PlatFormName"]; }
    }

    //是否版本号显示为整数3507=》35.07
    public static bool EditionNumber
    {
        get { return bool.Parse(dict["EditionNumber"]); }
    }

    //Http消息记录的目录, 没有则不记录
    public static string HttpMessagePath
    {
        get
        {
            string path;
            // Unlike the other entries, a missing key gives null instead of throwing.
            return dict.TryGetValue("HttpMessagePath", out path) ? path : null;
        }
    }

    public static void Reset()
    {
        // Only drops the cached dictionary; the next property read builds it again from
        // LanguageSystem.
        _dict = null;
    }

    #endregion
}
