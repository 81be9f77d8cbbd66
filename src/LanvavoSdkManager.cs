/*
 * Single entry point the game uses for the channel SDK. Init picks a LanvavoSdkImpl subclass from
 * the platform name in UpgradeConfig, and the other methods forward to that object. The manager
 * lives on its own GameObject, which survives scene loads and also hosts LanvavoSdkContains, so
 * native messages and game calls meet on one object. LanvavoPaymentAction pairs a recharge id with
 * success and failure callbacks.
 */
using System;
using LanvavoSDK;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Model.User;
using Galletor.Framework.Log;
using Galletor.Hunter.Model.VO.Common;

/// <summary>
/// 支付Action
/// </summary>
public class LanvavoPaymentAction
{
    public int mRechargeId;
    public Action<string> mSuccessAction;
    public Action<string> mFailAction;
    public LanvavoPaymentAction(int mRechargeId, Action<string> mSuccessAction, Action<string> mFailAction)
    {
        this.mRechargeId = mRechargeId;
        this.mSuccessAction = mSuccessAction;
        this.mFailAction = mFailAction;
    }
}

public class LanvavoSdkManager : MonoBehaviour
{
    static LanvavoSdkManager _instance;
    public static LanvavoSdkManager Instance
    {
        get
        {
            // The first access creates a host GameObject. Init must run before any forwarding
            // method, otherwise mLanvavoSdkImpl is null.
            if (_instance == null)
            {
                // The GameObject is named after the type, "LanvavoSdkManager", and Init later adds
                // LanvavoSdkContains to this same object.
                GameObject sdkConnetor = new GameObject(typeof(LanvavoSdkManager).ToString());//SDK容器
                _instance = sdkConnetor.AddComponent<LanvavoSdkManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 回调的实现
    /// </summary>
    private LanvavoSdkImpl mLanvavoSdkImpl;

    private bool _isInitSuccess;

    public bool IsInitSuccess
    {
        get { return _isInitSuccess; }
    }

    #region 初始化
    /// <summary>
    /// Returns the active implementation cast to T, or null with an error log when it is a
    /// different subclass or Init has not run.
    /// </summary>
    public T GetEntitas<T>() where T : LanvavoSdkImpl
    {
        if (mLanvavoSdkImpl is T)
        {
            return mLanvavoSdkImpl as T;
        }
        Debug.LogError("无法获得SDK实例!!!!! T = " + typeof(T));
        return default(T);
    }

    public bool IsType(PlatformConfig.PlatFormName platForm)
    {
        return mLanvavoSdkImpl.PlatForm == platForm;
    }

    public PlatformConfig.PlatFormName GetPlatType()
    {
        return mLanvavoSdkImpl.PlatForm;
    }

    public void Init()
    {
        // Enum.Parse needs the exact enum member name and throws ArgumentException for any other
        // string.
        PlatformConfig.PlatFormName _tempPlatform = (PlatformConfig.PlatFormName) Enum.Parse(typeof(PlatformConfig.PlatFormName), UpgradeConfig.PlatFormName);
        switch (_tempPlatform)
        {
            case PlatformConfig.PlatFormName.ANDROID_DEFAULT:
                mLanvavoSdkImpl = new LanvavoSdk_Default();
                break;
            case PlatformConfig.PlatFormName.ANDROID_JINGQI:
                mLanvavoSdkImpl = new LanvavoSdk_Android_JINQI();
                break;
            case PlatformConfig.PlatFormName.IOS_JINGQI:
                mLanvavoSdkImpl = new LanvavoSdk_IOS_JINQI();
                break;
            case PlatformConfig.PlatFormName.ANDROID_PRILEREL_TV:
                mLanvavoSdkImpl = new LanvavoSdk_Android_PrilerelTV();
                break;
            case PlatformConfig.PlatFormName.IOS_DEFAULT:
                mLanvavoSdkImpl = new LanvavoSdk_IOS_Default();
                break;
            case PlatformConfig.PlatFormName.ANDROID_QUICK:
                mLanvavoSdkImpl = new LanvavoSdk_ANDROID_QUICK();
                break;
            case PlatformConfig.PlatFormName.IOS_QUICK:
                mLanvavoSdkImpl = new LanvavoSdk_ANDROID_QUICK();
                break;
            case PlatformConfig.PlatFormName.ANDROID_YYB:
                mLanvavoSdkImpl = new LanvavoSdk_ANDROID_YYB();
                break;
        }
        // The parsed value becomes the implementation's PlatForm, which IsType and GetPlatType
        // report.
        mLanvavoSdkImpl.Init(_tempPlatform);
        // Keeps the host object, with the manager and the SDK message receiver, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
        // The native side's messages arrive here.
        gameObject.AddComponent<LanvavoSdkContains>();

    }

    private void RegisterEvent()
    {
    }
    #endregion

    #region 函数接口

    #region 初始化，登录，登出，设置角色信息

    /// <summary>
    /// Returns nothing; init results are handled by the SDKInitSuccessEvent and SDKInitFailEvent
    /// handlers that LanvavoSdkImpl.Init registered.
    /// </summary>
    public void InitSDK()
    {
        mLanvavoSdkImpl.InitSDK();
    }

    public void Login()
    {
        Debug.LogError("LanvavoSdkManager:Login");
        mLanvavoSdkImpl.Login();
    }

    public void Logout()
    {
        mLanvavoSdkImpl.Logout();
    }

    public bool ExistExitDialog()
    {
        return mLanvavoSdkImpl.ExistExitDialog();
    }

    public void OnExit()
    {
        mLanvavoSdkImpl.OnExit();
    }

    /// <summary>
    /// 创建角色
    /// </summary>
    public void OnRegisterRole()
    {
        mLanvavoSdkImpl.OnRegisterRole();
    }

    /// <summary>
    /// 角色登录
    /// </summary>
    public void OnLoginRole()
    {
        mLanvavoSdkImpl.OnLoginRole();
    }

    /// <summary>
    /// 角色升级
    /// </summary>
    public void OnUpdateRole()
    {
        mLanvavoSdkImpl.OnUpdateRole();
    }

    #endregion

    #region 支付

    /// <summary>
    /// The implementation keeps these callbacks until the server answers; a second call before then
    /// replaces them.
    /// </summary>
    public void OnPayment(RechargeVO info, Action<object> SuccessCallBack = null, Action<object> FailCallBack = null, GiftPackageVODetail giftVo = null)
    {
        mLanvavoSdkImpl.OnPayment(info, SuccessCallBack, FailCallBack, giftVo);
    }
    #endregion

    #region 通用

    public void HideSplash()
    {
        mLanvavoSdkImpl.HideSplash();
    }
    #endregion

    /// <summary>
    ///IOS log测试
    /// </summary>
    /// <param name="mess"></param>
    public void IOSLog(string mess)
    {
        mLanvavoSdkImpl.IOSLog(mess);
    }

    #endregion

    #region SDK需要面对监听
    //UI界面需要的监听
    /// <summary>
    /// SDK需要登录的监听区
    /// </summary>
    /// <param name="form"></param>
    public void LoginStatControl(ref WWWForm form)
    {
        // ref lets the implementation add fields to the caller's login form; the base
        // implementation leaves it unchanged.
        mLanvavoSdkImpl.LoginStatControl(ref form);
    }
    #endregion

    /// <summary>
    /// SDK  是否有刘海屏
    /// </summary>
    /// <returns></returns>
    public bool IsNotchScreen()
    {
        // Unlike the other forwarders, this one answers false before Init instead of throwing.
        if (mLanvavoSdkImpl == null)
        {
            return false;
        }
        return mLanvavoSdkImpl.IsNotchScreen();
    }
}
