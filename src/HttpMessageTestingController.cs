/*
 * Drives an HTTP load test. On start it loads a recorded request script from Resources, then a
 * repeating timer creates simulated players (TestingTask), one per tick, until the configured
 * total is reached. Each player owns its own HTTP component and replays the script one request at
 * a time. Every reply schedules the next step, and the login reply signs the later calls. Players
 * report counts and delays to the UI singleton, and per-URL average delays are kept here and shown
 * as list items that are re-sorted every second.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.VO;
using System.Collections.Generic;
using Galletor.Hunter.Framework;

public class HttpMessageTestingController : GameBase
{
    /// <summary>
    /// Set in Awake; the nested tasks reach the controller only through this field.
    /// </summary>
    public static HttpMessageTestingController Instance;
    StreamReader sr;
    bool mStart = false;
    string data;
    /// <summary>
    /// Delay statistics keyed by the name passed to UpdateDelayData; each entry owns one list item
    /// in the UI.
    /// </summary>
    Dictionary<string, Templet> mDictData = new Dictionary<string, Templet>();
    /// <summary>
    /// One row of statistics: totleDelay is the sum of delays, count the number of recorded replies
    /// and preDelay their running average.
    /// </summary>
    public class Templet
    {
        public string url;
        public float preDelay;
        public float totleDelay;
        public int count;
        public HttpMessageTestingItem item;
    }
    /// <summary>
    /// On the first delay for a name it creates the entry and its UI item, then adds the delay and
    /// recomputes the average. Example: delays 0.2 and 0.4 give a total of 0.6, a count of 2 and an
    /// average of 0.30. The item's object name is set to that average with two decimals.
    /// </summary>
    public void UpdateDelayData(string url, float delay)
    {
        Templet t;
        if (!mDictData.TryGetValue(url, out t))
        {
            t = new Templet();
            mDictData.Add(url , t);
            t.url = url;
            t.item = CreatItem();
            HttpMessageTestingUI.Instance.AddDelayTestItem(t.item);
        }
        t.totleDelay += delay;
        t.count++;
        t.preDelay = t.totleDelay / t.count;
        t.item.transform.name = t.preDelay.ToString("f2");
        t.item.UpdateItem(t);
    }
    /// <summary>
    /// One task per simulated player. Its Count is both the running total that Add checks against
    /// the limit and the suffix of each new player name.
    /// </summary>
    List<TestingTask> testList = new List<TestingTask>();

    /// <summary>
    /// Orders the items by descending average delay, so the slowest requests come first. Sibling
    /// index i follows sorted position i, and the grid lays children out in that order.
    /// </summary>
    public void SortItemSibling()
    {
        List<Templet> arr = new List<Templet>(mDictData.Values);
        arr.Sort(new Comparison<Templet>((Templet item1, Templet item2)=> {
            return item2.preDelay.CompareTo(item1.preDelay);
        }));

        for (int i = 0; i < arr.Count; i++)
        {
            arr[i].item.transform.SetSiblingIndex(i);
        }
    }
    /// <summary>
    /// Clones the prefab held by the UI; AddDelayTestItem later parents and activates the clone.
    /// </summary>
    public HttpMessageTestingItem CreatItem()
    {
        var go = Instantiate(HttpMessageTestingUI.Instance.DelayTestItemProfab.gameObject);
        var item = go.GetComponent<HttpMessageTestingItem>();
        return item;
    }

    /// <summary>
    /// Sets the singleton and starts the list re-sort, first after one second and then every
    /// second.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 30;
        Instance = this;
        InvokeRepeating("SortItemSibling", 1F, 1F);

    }
    /// <summary>
    /// Picks the recorded script whose resource name appears in the selected dropdown text, then
    /// starts the spawn timer.
    /// </summary>
    public void OnStart()
    {
        mStart = true;
        string mess = HttpMessageTestingUI.Instance.MessType.options[HttpMessageTestingUI.Instance.MessType.value].text;

        // The checks run in order, so the first match wins; if nothing matches, data keeps its
        // earlier value.
        if (mess.Contains("IndexMain"))
        {
            data = Resources.Load<TextAsset>(("IndexMain")).text;
        }
        else if (mess.Contains("IndexLogin"))
        {
            data = Resources.Load<TextAsset>(("IndexLogin")).text;
        }
        else if (mess.Contains("GameMain"))
        {
            data = Resources.Load<TextAsset>(("GameMain")).text;
        }
        else if (mess.Contains("UserMain"))
        {
            data = Resources.Load<TextAsset>(("UserMain")).text;
        }
        else if (mess.Contains("Fight"))
        {
            data = Resources.Load<TextAsset>(("Fight")).text;
        }
        else if (mess.Contains("HttpMessage"))
        {
            Debug.Log("HttpMessage");
            data = Resources.Load<TextAsset>(("HttpMessage")).text;
        }


        // Example: 5 players per second gives a spawn interval of 0.2 s.
        float delay = 1F / HttpMessageTestingUI.Instance.timesForSecond;
        // Cancelling first keeps a repeated start from running two spawn timers at once.
        CancelInvoke("Add");
        InvokeRepeating("Add", 0F, delay);
    }
    /// <summary>
    /// Stops spawning through mStart and destroys each task's HTTP object together with its
    /// coroutines. Clearing the list resets the count that Add compares with the total, so the next
    /// start spawns a full set again.
    /// </summary>
    public void OnReset()
    {
        mStart = false;
        foreach (var item in testList)
        {
            item.Reset();
        }
        testList.Clear();
    }
    /// <summary>
    /// Runs on the spawn timer; when the list reaches the configured total, it cancels its own
    /// timer.
    /// </summary>
    void Add()
    {
        if (!mStart)
        {
            return;
        }
        if (testList.Count >= HttpMessageTestingUI.Instance.timesForTotle)
        {
            CancelInvoke("Add");
            return;
        }

        // Whole seconds since the Unix epoch, as an int.
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        int timestamp = Convert.ToInt32(timeSpan.TotalSeconds);
        var mess = IntToBase64(timestamp);

        // Prefix of letter, digit, letter. The integer Range excludes its upper bound, so the
        // letters run from A to Y and the digit from 0 to 8.
        string str = (char)UnityEngine.Random.Range(65, 90)+"" + (char)UnityEngine.Random.Range(48,57) + ""+ (char)UnityEngine.Random.Range(65, 90);

        // The name is prefix plus encoded time plus list index, so names made in the same second
        // still differ. The login step also uses it as the password.
        TestingTask newone = new TestingTask(data, str+mess+testList.Count);
        testList.Add(newone);
    }
    /// <summary>
    /// Writes the int big-endian into four bytes and Base64-encodes them into eight characters
    /// ending in two '=' pads. It cuts at the first '=' to leave six characters, then drops the
    /// first two and returns four. The dropped pair carries only the top twelve bits of the time.
    /// </summary>
    public static string IntToBase64(int times)
    {
        byte[] bts = new byte[4];
        for (int i = 0; i < 4; i++)
        {
            // The shift followed by the cast keeps one byte: i=0 takes bits 31 to 24 and i=3 takes
            // bits 7 to 0.
            bts[i] = (byte)((times >> (24 - i * 8)));
        }
        var mess = Convert.ToBase64String(bts);
        var messa = mess.Substring(0, mess.IndexOf("="));

        return  messa.Substring(2);
    }
    void Update()
    {
        if (!mStart)
        {
            return;
        }
    }

    /// <summary>
    /// Prefixes the game HTTP root before sending through json.
    /// </summary>
    public void QJson(string url, byte[] data, Action<SppResponse> call, HTTP http)
    {
        json(Galletor.Hunter.Framework.Config.Config.HTTPROOT + url, data, call, http);
    }
    /// <summary>
    /// Prefixes the SPP root before sending through json.
    /// </summary>
    public void SJson(string url, byte[] data, Action<SppResponse> call, HTTP http)
    {
        json(SppRootConfig.SPPURLROOT + url, data, call, http);
    }
    /// <summary>
    /// Sends one request on the given HTTP component and turns every outcome into an SppResponse
    /// for call.
    /// </summary>
    public void json(string url, byte[] data, Action<SppResponse> call, HTTP http)
    {

        string mess = HttpMessageTestingUI.Instance.ServerType.options[HttpMessageTestingUI.Instance.ServerType.value].text;
        // Every occurrence of s1 in the URL becomes the selected server text, for example s3;
        // choosing s1 leaves the URL unchanged.
        url = url.Replace("s1", mess);

        // Unity's object-to-bool test: the request is sent only while the dropdown component
        // exists.
        if (HttpMessageTestingUI.Instance.ServerType)
            http.RequestTesting(url, data, delegate (string t, string e)
            {
                SppResponse ret;
                // A transport error, a JSON parse error and a null parse result all become code 1
                // with a message, so callers branch on the response alone.
                if (e == null)
                {
                    try
                    {
                        ret = LitJson.JsonMapper.ToObject<SppResponse>(t);
                        if (ret == null)
                        {
                            ret = new SppResponse();
                            ret.code = 1;
                            if (string.IsNullOrEmpty(t))
                                ret.msg = "IsNullOrEmpty http result";
                            else{
                                ret.msg = "ret is null";
                            }
                        }
                    }
                    catch (LitJson.JsonException exception)
                    {
                        ret = new SppResponse();
                        ret.code = 1;
                        ret.msg = exception.Message;
                        ret.data = null;
                    }
                }
                else
                {
                    ret = new SppResponse();
                    ret.code = 1;
                    ret.msg = e;
                }
                if (call != null)
                {
                    call(ret);
                }
            });
    }
    /// <summary>
    /// One simulated player. It parses the script into steps and walks them with MoveNext, and each
    /// reply schedules the next step after a delay taken from the UI.
    /// </summary>
    public class TestingTask
    {
        /// <summary>
        /// A fresh GameObject per player keeps each player's requests and coroutines apart, and
        /// lets Reset destroy them together.
        /// </summary>
        HTTP http;
        bool finish = false;
        int startFrameCount;
        IList<TestingTemplet> list = new List<TestingTemplet>();
        /// <summary>
        /// Current step; it advances only on a successful reply.
        /// </summary>
        int index;
        string sid = string.Empty;
        /// <summary>
        /// Login reply data, needed to sign the Index.main request on the game host.
        /// </summary>
        Galletor.Hunter.Model.VO.SppPuinfo Puinfo;
        string pname;
        /// <summary>
        /// Once any step of the login chain fails, MoveNext returns at once and the player stops.
        /// </summary>
        bool loginFail = false;
        /// <summary>
        /// The script holds one JSON object per line; blank lines are skipped, and the first
        /// request is sent at once.
        /// </summary>
        public TestingTask(string data, string pname)
        {
            GameObject obj = new GameObject();
            http = obj.AddComponent<HTTP>();
            startFrameCount = Time.frameCount;
            this.pname = pname;
            string[] dataList = data.Split('\n');
            for (int i = 0; i < dataList.Length; i++)
            {
                if (!string.IsNullOrEmpty(dataList[i]))
                {
                    TestingTemplet temp = new TestingTemplet();
                    temp = JsonUtility.FromJson<TestingTemplet>(dataList[i].Trim());
                    list.Add(temp);
                }
            }

            MoveNext();
        }
        public void Reset()
        {
            http.StopAllCoroutines();
            GameObject.Destroy(http.gameObject);
        }
        /// <summary>
        /// Sends the current step's request. The callback counts the result in the UI and schedules
        /// the next call through DelayExecute.
        /// </summary>
        public void MoveNext()
        {
            if (loginFail)
            {
                return;
            }
            // Past the last step, index is pinned to it, so the final request repeats for as long
            // as the player keeps running.
            if (index > list.Count - 1)
            {
                index = list.Count - 1;
            }
            TestingTemplet tt = list[index];
            // Start time for this step; each reply measures its delay against it in real time,
            // unaffected by pause.
            float loginTime=Time.realtimeSinceStartup;

            // Login posts the generated name as both account name and password. A success records
            // the login delay and the per-URL delay.
            if (tt.name == "Index.login")
            {
                HttpMessageTestingUI.Instance.TotleMess();
                WWWForm loginForm = new WWWForm();
                loginForm.AddField("gamename",UpgradeConfig.GameName);
                loginForm.AddField("lang",UpgradeConfig.Lan);
                loginForm.AddField("ServerId","1");
                SppModel.Instance.setDeviceInfo(loginForm);
                loginForm.AddField("pname",pname);
                loginForm.AddField("password", pname);
                loginForm.AddField("pvc", UpgradeConfig.AppVersion);

                HttpMessageTestingController.Instance.SJson("?act=Index.login", loginForm.data, delegate (SppResponse ret)
                {
                        // Puinfo is read before the error check, so the following steps see
                        // whatever the reply held.
                        Puinfo = ret.get<Galletor.Hunter.Model.VO.SppPuinfo>();
                    if (ret.isError())
                    {
                        HttpMessageTestingUI.Instance.MessFail();
                        HttpMessageTestingUI.Instance.PutMessage(tt.name + "=" + ret.msg);
                        // MoveNext is still scheduled, but loginFail is set right after, so that
                        // call returns without sending.
                        HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.TimeDelay, MoveNext);
                        HttpMessageTestingUI.Instance.QuitLogin();
                        loginFail = true;
                    }
                    else
                    {
                            HttpMessageTestingUI.Instance.MessSuccess();
                        HttpMessageTestingUI.Instance.LoginDelay(Time.realtimeSinceStartup - loginTime);

                        index++;
                            HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.TimeDelay, MoveNext);
                            HttpMessageTestingController.Instance.UpdateDelayData("Index.login", Time.realtimeSinceStartup - loginTime);
                        }
                    

                }, http);


            }
            else if (tt.name == "Index.main")
            {
                // If the recorded URL starts with the checked host prefix, Index.main goes to the
                // game root, signed with the login reply. Otherwise the recorded form bytes are
                // replayed to the SPP root.
                if (tt.fullUrl.StartsWith("http://gd.wx.s1"))
                {
                    HttpMessageTestingUI.Instance.TotleMess();
                    WWWForm form = new WWWForm();
                    SppModel.Instance.setDeviceInfo(form);
                    form.AddField("gamename", UpgradeConfig.GameName);
                    // Without a login reply, the player counts a failure and quits before sending
                    // anything.
                    if (Puinfo == null)
                    {
                        HttpMessageTestingUI.Instance.PutMessage(tt.name + "=" + "尚未收到登录反馈");
                        HttpMessageTestingUI.Instance.MessFail();
                        HttpMessageTestingUI.Instance.QuitLogin();
                        loginFail = true;
                        return;
                    }
                    form.AddField("platUid", Puinfo.platUid);
                    form.AddField("puid", Puinfo.puid);
                    form.AddField("sign", Puinfo.sign);
                    form.AddField("ptime", Puinfo.ptime.ToString());
                    form.AddField("platUid", Puinfo.platUid);
                    form.AddField("plat", UpgradeConfig.PlatFormName);
                    form.AddField("serverId", "1");
                    form.AddField("pvc", UpgradeConfig.AppVersion);
                    HttpMessageTestingController.Instance.QJson("?act=Index.main", form.data, delegate (SppResponse ret)
                    {
                        HttpMessageTestingUI.Instance.MessDelay(Time.realtimeSinceStartup - loginTime);
                        if (ret.isError())
                        {
                            HttpMessageTestingUI.Instance.MessFail();
                            HttpMessageTestingUI.Instance.PutMessage(tt.name + "=" + ret.msg);
                            HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.TimeDelay, MoveNext);
                            HttpMessageTestingUI.Instance.QuitLogin();
                            loginFail = true;
                        }
                        else
                        {
                            HttpMessageTestingUI.Instance.MessSuccess();
                            index++;
                            HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.TimeDelay, MoveNext);
                            HttpMessageTestingController.Instance.UpdateDelayData("Index.main", Time.realtimeSinceStartup - loginTime);

                        }
                        }, http);
                }
                else
                {
                    HttpMessageTestingUI.Instance.TotleMess();
                    HttpMessageTestingController.Instance.SJson("?act=Index.main", tt.GetData()
                    , delegate (SppResponse ret)
                    {
                        HttpMessageTestingUI.Instance.MessDelay(Time.realtimeSinceStartup - loginTime);
                        if (ret.isError())
                        {
                            HttpMessageTestingUI.Instance.MessFail();
                            HttpMessageTestingUI.Instance.PutMessage(tt.name + "=" + ret.msg);
                            HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.TimeDelay, MoveNext);
                            HttpMessageTestingUI.Instance.QuitLogin();
                            loginFail = true;
                        }
                        else
                        {
                            HttpMessageTestingUI.Instance.MessSuccess();
                            index++;
                            HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.TimeDelay, MoveNext);
                            HttpMessageTestingController.Instance.UpdateDelayData("Index.main", Time.realtimeSinceStartup - loginTime);

                        }
                    }, http);

                }
            }
            else if (tt.name == "User.main")
            {
                // Counts a login request, then sends User.main with the player name. A success
                // here is what the UI counts as a login success.
                HttpMessageTestingUI.Instance.TotleMess();
                HttpMessageTestingUI.Instance.RequireLogin();
                WWWForm form = new WWWForm();
                form.AddField("sex", "1");
                form.AddField("name", pname);
                SppModel.Instance.setDeviceInfo(form);
                form.AddField("plat", UpgradeConfig.PlatFormName);
                form.AddField("pvc", UpgradeConfig.AppVersion);

                HttpMessageTestingController.Instance.QJson("?act=User.main", form.data, delegate (SppResponse ret)
                {
                    HttpMessageTestingUI.Instance.MessDelay(Time.realtimeSinceStartup - loginTime);
                    if (ret.isError())
                    {
                        HttpMessageTestingUI.Instance.MessFail();
                        HttpMessageTestingUI.Instance.PutMessage(tt.name + "=|name = "+pname+"|" + ret.msg);
                        HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.TimeDelay, MoveNext);
                        HttpMessageTestingUI.Instance.QuitLogin();
                        loginFail = true; ;
                    }
                    else
                    {
                        HttpMessageTestingUI.Instance.LoginSuccess();
                        HttpMessageTestingUI.Instance.MessSuccess();
                        index++;
                        HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.TimeDelay, MoveNext);
                        HttpMessageTestingController.Instance.UpdateDelayData("User.main", Time.realtimeSinceStartup - loginTime);
                    }
                    }, http);

            }
            else
            {
                HttpMessageTestingUI.Instance.TotleMess();
                // Any other step replays the recorded URL and form bytes. A failure does not stop
                // the player: index stays the same, so the same step is retried after
                // LastMessDelay.
                HttpMessageTestingController.Instance.json(tt.fullUrl, tt.GetData()
                , delegate (SppResponse ret)
                {
                    if (ret.isError())
                    {
                        HttpMessageTestingUI.Instance.MessFail();
                        HttpMessageTestingUI.Instance.PutMessage(tt.name + "=" + ret.msg);
                        HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.LastMessDelay, MoveNext);

                    }
                    else
                    {
                        HttpMessageTestingUI.Instance.MessSuccess();
                        HttpMessageTestingUI.Instance.MessDelay(Time.realtimeSinceStartup - loginTime);
                        index++;
                        HttpMessageTestingController.Instance.DelayExecute(HttpMessageTestingUI.Instance.LastMessDelay, MoveNext);
                        HttpMessageTestingController.Instance.UpdateDelayData(tt.name, Time.realtimeSinceStartup - loginTime);

                    }
                }, http);

            }
        }

        /// <summary>
        /// Compares the current step's recorded frame number with the frames elapsed since this
        /// task was created.
        /// </summary>
        public void Update()
        {
            if (finish)
            {
                return;
            }
            if (list[index].frameCount > (Time.frameCount - startFrameCount))
            {
                return;
            }


        }

        static string getHostFromUrl(string url)
        {
            //去掉http头及尾巴上的/
            string host = url.ToLower().Replace("https://", string.Empty).Replace("http://", string.Empty);
            host = host.Split('/')[0];

            return host;
        }
    }
}
