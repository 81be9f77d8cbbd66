using System;
using LitJson;

namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// The game server's answer to one act.
    ///
    /// The server answers every act with one JSON object:
    ///   {"code": 0, "msg": "", "data": { ... }}
    /// code 0 is success and any other code an error, msg then saying which (a key of the "server"
    /// language section, or plain text); data is the act's payload, an object whose keys the callers
    /// read (ret.data["user"], ret.data["packageChange"] ...), and may be null or left out.
    /// A transport error or an unreadable answer becomes code 1 with the reason in msg.
    /// </summary>
    public class GameResponse
    {
        public int code;

        public string msg;

        public JsonData data;

        public GameResponse(string text, string error)
        {
            if (error != null)
            {
                code = 1;
                msg = error;
                return;
            }
            if (string.IsNullOrEmpty(text))
            {
                code = 1;
                msg = "IsNullOrEmpty http result";
                return;
            }
            try
            {
                JsonData ret = JsonMapper.ToObject(text);
                if (ret == null || !ret.IsObject)
                {
                    code = 1;
                    msg = "ret is not an object";
                    return;
                }
                code = ret.ContainsKey("code") ? toInt(ret["code"]) : 1;
                msg = ret.ContainsKey("msg") && ret["msg"] != null ? ret["msg"].ToString() : string.Empty;
                data = ret.ContainsKey("data") ? ret["data"] : null;
            }
            catch (Exception err)
            {
                code = 1;
                msg = err.Message;
                data = null;
            }
        }

        public bool IsError
        {
            get { return code != 0; }
        }

        public int Status
        {
            get { return code; }
        }

        public string Msg
        {
            get { return msg; }
        }

        public JsonData Data
        {
            get { return data; }
        }

        /// <summary>
        /// True when the answer carries no payload: no data, or an empty object or list.
        /// </summary>
        public bool IsEmpty
        {
            get { return data == null || ((data.IsObject || data.IsArray) && data.Count == 0); }
        }

        public override string ToString()
        {
            return string.Format("code: {0}, msg: {1}, data: {2}", code, msg, data != null ? data.ToJson() : null);
        }

        private static int toInt(JsonData value)
        {
            if (value == null)
            {
                return 1;
            }
            if (value.IsInt)
            {
                return (int)value;
            }
            if (value.IsLong)
            {
                return (int)(long)value;
            }
            int ret;
            return int.TryParse(value.ToString(), out ret) ? ret : 1;
        }
    }
}
