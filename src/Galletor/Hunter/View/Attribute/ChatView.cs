/*
 * Builds the JSON text that is sent for chat messages. NormalChatData runs a message through the
 * sensitive-word filter and then writes it, together with the current user's id, name, sex, VIP
 * level and society from UserModel, into one JSON object by string concatenation. MsgJsonData
 * keeps one static NormalChatData and sends plain text (type 1) and voice messages (type 2)
 * through it. Every string value is escaped by hand.
 */
using Galletor.Hunter.Manager;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using System;
using System.Text;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Shop;

namespace Galletor.Hunter.View.Attribute
{
    public class NormalChatData
    {
        public string UID;
        public string UName;
        public int Sex = 0;
        public int SocietyID = 0;
        public string SocietyName;
        public int TeamId = 0;
        public int VipLv = 0;
        public string Content;
        public int Type;
        public void SetInfo(string content)
        {
            // Content is stored already filtered, so GetJson never writes unfiltered text.
            Content = LanguageSystem.Instance.FilterSensitive(content);
        }

        /// <summary>
        /// 消息类型
        /// Type=-1服务器消息
        /// Type=999客户端消息
        /// Type=0又是消息
        /// Type=1普通消息
        /// Type=2语音消息
        /// Type=3团队消息
        /// </summary>
        /// <returns></returns>
        public string GetJson(int type)
        {
            // The sender fields come from UserModel.Instance, not from this object; only Content
            // and the type argument are per message. String values go through EscapeJson and
            // numbers are written bare, so content "hi" with type 1 ends the object as
            // "Type":1,"Content":"hi"}.
            var ret = "{\"UID\":\"" + EscapeJson(UserModel.Instance.Uid) + "\",";
            ret += string.Format("\"UName\":\"{1}\",", SearchIpAddress.Instance.IPAdd, EscapeJson(UserModel.Instance.UserName));
            ret += "\"Sex\":" + UserModel.Instance.Sex + ",";
            ret += "\"VipLv\":" + UserModel.Instance.Viplv + ",";
            ret += "\"SocietyID\":" + UserModel.Instance.SocietyId + ",";
            ret += "\"SocietyName\":\"" + EscapeJson(UserModel.Instance.SocietyName) + "\",";
            ret += "\"Type\":" + type + ",";
            ret += "\"Content\":\"" + EscapeJson(Content) + "\"}";
            return ret;
        }

        private static string EscapeJson(object value)
        {
            string s = Convert.ToString(value);
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.AppendFormat("\\u{0:x4}", (int)c);
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }


    }

    public class MsgJsonData
    {
        /// <summary>
        /// There is one shared instance, and each call overwrites its Content right before
        /// serializing it.
        /// </summary>
        static NormalChatData ChatData = new NormalChatData();
        public static string GetJsonString(string content)
        {
            ChatData.SetInfo(content);
            return ChatData.GetJson(1);
        }
        /// <summary>
        /// The voice metadata is built as JSON first and then passed through SetInfo. It therefore
        /// reaches the server as an escaped string inside Content, not as a nested object. Length
        /// is written quoted, as a string.
        /// </summary>
        public static string GetVoiceJson(string url, string FileName, int len)
        {
            var ret = "{\"Address\":\"" + EscapeJson(url) + "\",";
            ret += "\"FileName\":\"" + EscapeJson(FileName) + "\",";
            ret += "\"Length\":\"" + len + "\"}";
            ChatData.SetInfo(ret);
            return ChatData.GetJson(2);
        }

        private static string EscapeJson(string s)
        {
            // This string-typed copy needs an explicit null check, because it does not go through
            // Convert.ToString.
            if (s == null) return string.Empty;
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.AppendFormat("\\u{0:x4}", (int)c);
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
