/*
 * Records HTTP requests into a shared in-memory buffer and writes the buffer to a text file. Each
 * request becomes one JSON line in the format the replay tasks parse, holding the frame number,
 * URL, Base64 form bytes and the name found after the first '=' in the URL, so ?act=User.main
 * gives User.main.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Timers;
using System.Net.Sockets;

public class WriteHttpMessage
{
    public static StringBuilder sb = new StringBuilder();
    public static void PutHttpMessage(string fullUrl, WWWForm form)
    {
        string json = JsonUtility.ToJson(new TestingTemplet() { frameCount = Time.frameCount, fullUrl = fullUrl, formJson = System.Convert.ToBase64String(form.data), name = fullUrl.Substring(fullUrl.IndexOf("=")+1) });
        PutHttpMessage(json);
    }
    public static void PutHttpMessage(string mess)
    {
        sb.AppendLine(mess);
        Debug.Log("Http消息=" + mess);
    }
    public static void Write()
    {
        string time = string.Empty;
        StreamWriter mStreamWriter = new StreamWriter(Path.Combine(UpgradeConfig.HttpMessagePath, "HttpMessage" + time + ".txt"));
        mStreamWriter.Write(sb.ToString());
        mStreamWriter.Close();
        Debug.LogError("Http消息写入成功");
    }
}
public class TestingTemplet {
    public string name;
    public int frameCount;
    public string fullUrl;
    public string formJson;
    public Dictionary<string, string> headers;


    public byte[] GetData()
    {
        // Reverses the Base64 applied when recording, giving back the raw form bytes to post.
        return System.Convert.FromBase64String(formJson);
    }

}
