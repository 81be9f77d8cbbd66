/*
 * Control panel for the load test. It reads rate, total and delay settings from input fields,
 * fills the message-type and server dropdowns, and passes start and reset on to the controller.
 * Tasks report events through the public counter methods. Once per second the panel writes every
 * counter, the clock and the frame rate to text, and fires a scheduled start when the current hour
 * and minute, joined as HHmm, equal the wait field. The static singleton set in Awake is how the
 * controller and tasks reach it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HttpMessageTestingUI : MonoBehaviour
{     
    public static HttpMessageTestingUI Instance;
    /// <summary>
    /// Parsed from its field on every read, so an edit takes effect the next time the value is
    /// read.
    /// </summary>
    public int timesForSecond { get{
                return int.Parse(timesForSecondField.text);
        } }
    public int timesForTotle { get { return int.Parse(timesForTotleField.text); } }
    public float TimeDelay { get { return float.Parse(timeDelay.text); } }
    public InputField timesForSecondField;
    public InputField timesForTotleField;
    public InputField timeDelay;
    public Text timeNow;
    public InputField waitForStartField;
    public Text logTest;
    public Text mFPS;
    public Text requireLogin;
    public Text loginSuccess;
    public Text totleMess;
    public Text messSuccess;
    public Text messFail;
    public Text loginDelay;
    public Text messDelay;
    public Text pauseText;
    public Text quitText;

    public Button StartButton;
    public Button WaitStartButton;
    public Button ResetButton;
    public Button PauseButton;

    private int requireLoginCount;

    private int loginSuccessCount;

    private int totleMessCount;

    private int messSuccessCount;

    private int messFailCount;

    private float loginDelayTime;

    private float messDelayTime;
    private int messDelayCount;
    private int quitCount;
    /// <summary>
    /// Whole-second Time.time of the last refresh.
    /// </summary>
    private int second = 0;
    /// <summary>
    /// Armed by the wait button; cleared when the scheduled start fires or on reset.
    /// </summary>
    private bool waitForStart = false;
    private bool pause = false;
    public Dropdown MessType;
    public Dropdown ServerType;
    /// <summary>
    /// Wait before the next step after a replayed generic request; it is set in the Inspector,
    /// because Start does not write it.
    /// </summary>
    public float LastMessDelay;
    public HttpMessageTestingItem DelayTestItemProfab;
    public GridLayoutGroup DelayTestRoot;

    void Awake()
    {
        Application.targetFrameRate = 20;
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Defaults: 5 players per second, 500 in total, a scheduled time of 20:10 and a 1 s step
        // delay.
        StartButton.onClick.AddListener(OnStart);
        WaitStartButton.onClick.AddListener(OnWaitStart);
        ResetButton.onClick.AddListener(OnReset);
        PauseButton.onClick.AddListener(OnPause);

        timesForSecondField.text = "5";
        timesForTotleField.text = "500";
        waitForStartField.text = "2010";
        timeDelay.text = "1";
        MessType.ClearOptions();
        MessType.AddOptions(new List<string> { "HttpMessage", "IndexMain", "IndexLogin", "GameMain", "UserMain", "Fight" });
        ServerType.ClearOptions();
        ServerType.AddOptions(new List<string> { "s1", "s2", "s3", "s4", "s5", "s6", "s7", "s8", "s9", "s10" });
    }

    // Update is called once per frame
    void Update()
    {
        // Example: at Time.time 3.05 with second at 2, the panel refreshes and second becomes 3.
        // Time.time follows timeScale, so refreshes almost stop while paused.
        if (Time.time - second > 1) {
            second = (int)Time.time;
            UpdateSecond();
        }
    }
    void UpdateSecond()
    {
        string hour = DateTime.Now.Hour.ToString("00");
        string min=DateTime.Now.Minute.ToString("00");
        timeNow.text = "时间："+hour + ":" + min+ ":"+DateTime.Now.Second.ToString("00");
        requireLogin.text = "请求登录数量：" + requireLoginCount;
        loginSuccess.text = "登录成功数量：" + loginSuccessCount;
        quitText.text = "退出登录：" + quitCount;
        totleMess.text = "总消息数量：" + totleMessCount;
        messSuccess.text = "消息成功数量：" + messSuccessCount;
        messFail.text = "消息失败数量：" + messFailCount;
        loginDelay.text = "登录消息延时：" + loginDelayTime.ToString("F2")+"秒";
        // Average of the delays reported since the last refresh; both sums restart just below, so
        // the value covers about one second.
        messDelay.text = "消息延时：" + (messDelayTime / messDelayCount).ToString("F2") + "秒";
        mFPS.text = "FPS:" +FPS.f_Fps.ToString("f2");
        messDelayTime = 0;
        messDelayCount =0 ;
        // Example: at 20:10 with the default text 2010, the start fires once, because waitForStart
        // is then cleared.
        if(waitForStart&&hour+min == waitForStartField.text)
        {
            OnStart();
            waitForStart = false;
            PutMessage("触发定时");
        }
    }
    void OnStart()
    {
        PutMessage("开始压测");
        HttpMessageTestingController.Instance.OnStart();
    }
    void OnWaitStart()
    {
        PutMessage("开始定时");
        waitForStart = true;
    }
    /// <summary>
    /// Toggles the pause. The near-zero timeScale nearly stops InvokeRepeating timers, which run on
    /// scaled time, while real-time delay measurement keeps going.
    /// </summary>
    void OnPause()
    {
        if (pause)
        {
            pause = false;
            pauseText.text = "暂停";
            Time.timeScale = 1F;
        }
        else
        {
            pause = true;
            pauseText.text = "恢复";
            Time.timeScale = 0.0000001F;
        }
    }
    /// <summary>
    /// Clears every counter and the log, cancels a pending scheduled start, then resets the
    /// controller's tasks.
    /// </summary>
    void OnReset()
    {
        loginSuccessCount = 0;
        totleMessCount = 0;
        messSuccessCount = 0;
        messFailCount = 0;
        loginDelayTime = 0;
        messDelayTime = 0;
        messDelayCount = 0;
        requireLoginCount = 0;
        quitCount = 0;
        waitForStart = false;
        logTest.text = string.Empty;
        HttpMessageTestingController.Instance.OnReset();
    }
    void WaitForStartClick()
    {
        waitForStart = true;
        PutMessage("开启定时");
    }

    /// <summary>
    /// Each log line starts with the current login-success count.
    /// </summary>
    public void PutMessage(string mess)
    {
        logTest.text += ("num:"+loginSuccessCount+"|" + mess+ "\n");
    }
    public void LoginSuccess()
    {
        loginSuccessCount++;
    }
    public void TotleMess()
    {
        totleMessCount++;
    }
    public void MessSuccess()
    {
        messSuccessCount++;

    }
    public void MessFail()
    {
        messFailCount++;
    }

    /// <summary>
    /// Keeps only the latest login delay, while MessDelay accumulates for the per-second average.
    /// </summary>
    public void LoginDelay(float delay)
    {
        loginDelayTime = delay;
    }
    public void MessDelay(float delay)
    {
        messDelayTime += delay;
        messDelayCount++;
    }

    public void RequireLogin()
    {
        requireLoginCount++;
    }
    public void QuitLogin()
    {
        quitCount++;
    }
    /// <summary>
    /// worldPositionStays false lets the item take the grid's layout instead of keeping its world
    /// transform.
    /// </summary>
    public void AddDelayTestItem(HttpMessageTestingItem item)
    {
        item.gameObject.SetActive(true);
        item.transform.SetParent(DelayTestRoot.transform,false);
    }
}
