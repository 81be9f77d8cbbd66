/*
 * Data types for the server list and the login exchange with the platform SDK. SppIndex and
 * SppServerListRet carry server lists. SppResult wraps a return code, a message and raw JSON data.
 * SppPuinfo holds the platform login fields. It writes a subset of them into a WWWForm with
 * addToForm, and builds a JSON object string by hand in toJsonString, escaping each string value
 * through JsonEsc.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO
{
    [Serializable]
    public class SppVo
    {
    }

    [Serializable]
    public class SppIndex
    {
        public int defaultServerId;
        public SppServerItem[] serverList;
        public int lastLoginServerId;
        public SppServerItem defaultServer;
    }

    public class SppResult
    {
        public int retcode;
        public string message;
        public LitJson.JsonData data;
    }
    [Serializable]
    public class SppServerListRet
    {
        public SppServerItem[] serverlist;
        public int defaultsid;
    }

    [Serializable]
    public class SppServerItem
    {
        public int lv;
        public int serverId;
        public string serverName;
        public string serverUrl;
        public int status;
        /// <summary>
        /// 聊天服务器
        /// </summary>
        public string chatServer;

        /// <summary>
        /// char port;
        /// </summary>
        public int chatPort;
        /// <summary>
        /// 是否创建过角色
        /// </summary>
        public int ServerHasRole;
        /// <summary>
        /// 备用标识1
        /// </summary>
        public string ServerExt1;
        /// <summary>
        /// 备用标识2
        /// </summary>
        public string ServerExt2;
        /// <summary>
        /// 备用标识3
        /// </summary>
        public string ServerExt3;
        /// <summary>
        /// 玩家在此服务器 Server 中状态
        /// </summary>
        public int ServerStatus2 = -1;

    }
    /// <summary>
    /// 和SDK的数据交互类
    /// </summary>
    public class SppLoginResult
    {
        public SppPuinfo puinfo;
    }

    public class SppPuinfo
    {
        /// <summary>
        /// 平台的UID
        /// </summary>
        public string platUid = string.Empty;

        /// <summary>
        /// 游戏参数
        /// </summary>
        public uint ptime;
        public string puid;
        /// <summary>
        /// UnitySDK的 SIGN
        /// </summary>
        public string sign;
        /// <summary>
        /// 生成PWSIGN的用户昵称
        /// </summary>
        public string Puname;
        /// <summary>
        /// 生成PWSIGN的SIGN
        /// </summary>
        public string PSign;
        public string PWSign;
        public int IsBind;
        public string guid;
        public string gname;
        public string access_token;
        /// <summary>
        /// 平台的账号名
        /// </summary>
        public string userName;
        public string bstr; //用于连接 ChatServer 

        /// <summary>
        /// platUid, puid, sign and ptime are always added, with ptime as decimal text. access_token
        /// and userName are added only when non-empty.
        /// </summary>
        public void addToForm(UnityEngine.WWWForm form)
        {
            form.AddField("platUid", platUid);
            form.AddField("puid", puid);
            form.AddField("sign", sign);
            form.AddField("ptime", ptime.ToString());
            if (!string.IsNullOrEmpty(access_token))
            {
                form.AddField("access_token", access_token);
            }
            if (!string.IsNullOrEmpty(userName))
            {
                form.AddField("userName", userName);
            }
        }
        private static string JsonEsc(string s)
        {
            if (s == null) return string.Empty;
            var sb = new System.Text.StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }
        public string toJsonString
        {
            get
            {
                // The "sign" key carries PSign, not the sign field. ptime and IsBind are written
                // inside quotes, so readers get them as strings. platUid and userName are not
                // included.
                return "{\"puid\":\"" + JsonEsc(puid) +
                                   "\",\"Puname\":\"" + JsonEsc(Puname) +
                                   "\",\"gname\":\"" + JsonEsc(gname) +
                                   "\",\"access_token\":\"" + JsonEsc(access_token) +
                                   "\" ,\"sign\":\"" + JsonEsc(PSign) + //UnitTest中的PSign需要SDK赋值
                                   "\",\"ptime\": \"" + ptime +
                                   "\",\"PWSign\":\"" + JsonEsc(PWSign) + //UnitTest中的PSign需要SDK赋值
                                   "\",\"IsBind\":\"" + IsBind +
                                   "\",\"guid\":\"" + JsonEsc(guid) +
                                   "\"}";
            }
        }
    }

}
