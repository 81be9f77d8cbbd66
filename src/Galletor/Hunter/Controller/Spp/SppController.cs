/*
 * Runs the client's login sequence through one shared instance. InitStart clears controller, model
 * and UI state, then loadIndex requests the index data, and doIndex retries on error before
 * storing version strings and the default server. The login entry points send platform results to
 * doLoginResult, or straight to requestLogin. requestLogin points HTTP at the current server,
 * posts device, platform user and server fields to Index.main, and passes the returned data to
 * LoginController. The logout methods call Index.logout, then either run InitStart again or invoke
 * the caller's callback.
 */
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.Upgrade;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Framework.Common;
using System;
using Galletor.Hunter.Model.Society;

namespace Galletor.Hunter.Controller.Spp
{
    internal class SppController
    {
        #region 登录流程 & 请求首页
        /*
		 * 请求首页、登陆账户
		 */
        private static readonly SppController mInstance = new SppController();

        /// <summary>
        /// Model singletons are captured once, when the instance is constructed.
        /// </summary>
        private readonly LoginModel mLoginModel = LoginModel.Instance;
        private readonly SppModel mSppModel = SppModel.Instance;

        /// <summary>
        /// 请求次数，[请求index接口为例]如果连续三次都失败，提示错误并延迟重试
        /// </summary>
        private int mRetryTimes = 0;

        public SppController()
        {
        }

        public static SppController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// ChangeServer [clearCache:清空缓存,是否需要重新下载资源/域名]
        /// </summary>
        /// <param name="clearCache"></param>
        public void InitStart(bool clearCache = true, bool IsChangeServer = false)
        {
            // LoginOut always passes true, so every logout also wipes the user cache.
            if (clearCache)
            {
                UserCacheUtil.clearUserCache();
            }
			M6Main.Instance.StopAllCoroutines();
            ChatManager.Instance.Disconnect();
            CombatUIController.Instance.Clear();
            Singleton<LeaderboardModel>.Instance.ClearModel();
            Singleton<SocietyManorModel>.Instance.SetVONull(true);
            FilterController.Instance.NeedCheckVersion = false;
            UpgradeModel.Instance.clean();
            Singleton<SenceCopyModel>.Instance.Clear();
            UISystem.Instance.Clear();
            DialogSystem.Instance.Clear();
            HUDController.Instance.Clear();
            // The login view is shown partway through the teardown, before the top message, shop,
            // attribute and god head room controllers are cleared.
            LoginController.Instance.Show();
            TopMsgController.Instance.Clear();
            ShopController.Instance.Clear();
            AttributeController.Instance.Clear();
			GodHeadRoomController.Instance.Clear();
			// A server change clears the user and login models unconditionally. Otherwise the user
			// model is cleared only when it holds user info.
			if (IsChangeServer) {
                Singleton<UserModel>.Instance.Clear();
                LoginModel.Instance.Cleer();
			}

            if (Singleton<UserModel>.Instance.HasUserInfo)
            {
                Singleton<UserModel>.Instance.Clear();
            }
            // loadIndex shows the loading view and starts the index request, so every reset ends
            // on a fresh index fetch.
            loadIndex();
        }

        /// <summary>
        /// 登出登录
        /// </summary>
        public void LoginOut(bool logoutSDK = true)
        {
            Debug.Log("spp -------------- LoginOut1");
            // The callback ignores ret, so the local reset runs whether or not the server accepted
            // the logout.
            HTTP.JsonAct("?act=Index.logout", null, (ret) =>
            {
                Debug.Log("spp -------------- LoginOut2");
                // Passing false keeps the SDK session, but InitStart(true) still clears the cache
                // and game state.
                if (logoutSDK == true)
                {
                    LanvavoSdkManager.Instance.Logout();
                }
                InitStart(true);
            });
        }

        public void LoginOutServer(Action callback)
        {
            // Same logout request, but nothing is cleared here. The optional callback is all that
            // runs afterwards.
            HTTP.JsonAct("?act=Index.logout", null, (ret) =>
                {
                    if (callback != null)
                        callback.Invoke();
                });
        }

        /// <summary>
        /// (特例)用户名和密码登录
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pwd"></param>
        public void LoginPwd(int serverId, string name, string pwd)
        {
            // Password, forced and platform logins all finish in doLoginResult.
            mSppModel.login(serverId, name, pwd, doLoginResult);
        }

        /// <summary>
        /// 原谅登录
        /// </summary>
        /// <param name="puid"></param>
        public void LoginForce(string puid)
        {
            mSppModel.LoginForce(puid, doLoginResult);
        }

        /// <summary>
        /// SDK平台通进SDK接口获取用户信息，之后需验证登录
        /// </summary>
        public void LoginPlat()
        {
            mSppModel.loginPlat(doLoginResult);
        }

        public void LoginPlatAnySDK()
        {
            // This path checks the error itself and then calls requestLogin without storing
            // Puinfo. requestLogin therefore uses whatever Puinfo is already in LoginModel.
            mSppModel.LoginAnySdkStat((SppResponse res) =>
            {
                if (res.isError())
                {
                    LoadingViewController.Instance.close();
                    TopMsgController.Instance.showMsg(res.msg, new Vector3(0, -140, 0));
                    return;
                }
                MLogger.Log("SppController, 登录成功！准备登录游戏服！");
                requestLogin();
            });
        }

        public void LoginPlatJinQiSDK()
        {
            Debug.Log("LoginPlatJinQiSDK");
            // Unlike the AnySDK path, this one stores Puinfo from the response and raises an event
            // instead of calling requestLogin.
            mSppModel.LoginJinQiSdkStat((SppResponse res) =>
            {
                Debug.Log("LoginPlatJinQiSDK  res = " + res.msg);
                if (res.isError())
                {
                    LoadingViewController.Instance.close();
                    TopMsgController.Instance.showMsg(res.msg, new Vector3(0, 0, 0));
                    return;
                }
                MLogger.Log("SppController, 登录成功！准备登录游戏服！");
                LoginModel.Instance.Puinfo = res.data.GetType<SppPuinfo>();
                EventManager.Instance.TriggerEvent(EventKey.OnPlatLoginServiceSuccessEvent);
            });
        }

        /// <summary>
        /// 登录平台返回结果
        /// 向自己平台服务器，获取sessionId[签名]
        /// </summary>
        /// <param name="result"></param>
        public void doLoginResult(SppResponse result)
        {
            // On error the loading view closes and the stored Puinfo is left unchanged.
            if (result.isError())
            {
                LoadingViewController.Instance.close();
                TopMsgController.Instance.showMsg(result.msg, new Vector3(0, 0, 0));
                return;
            }
            // Puinfo is stored before requestLogin, because requestLogin reads it back from
            // LoginModel.
            var pUinfo = result.get<SppPuinfo>();
            LoginModel.Instance.Puinfo = pUinfo;
            requestLogin();
        }

        public void requestLogin()
        {
            FilterController.Instance.Initialize();

            SppPuinfo pUinfo = LoginModel.Instance.Puinfo;

            // HTTPROOT is set from the selected server before the Index.main request, so the
            // request goes to that server. CurrentServer must already be set.
            Framework.Config.Config.HTTPROOT = mLoginModel.CurrentServer.serverUrl; ;
            Debug.Log("Config.HTTPROOT = " + Framework.Config.Config.HTTPROOT);
            AudioClip m = ResourcesUtil.Load("Sounds/BGM/main") as AudioClip;
            AudioSystem.Instance.PlayBGM(m);
            // 构造表单
            WWWForm form = new WWWForm();
            mSppModel.setDeviceInfo(form);
            pUinfo.addToForm(form);
            // platUid is added explicitly, next to the fields from addToForm.
            form.AddField("platUid", LoginModel.Instance.Puinfo.platUid);
            form.AddField("plat", UpgradeConfig.PlatFormName);
            form.AddField("serverId", mLoginModel.CurrentServer.serverId);

            // 请求后端index.main
            HTTP.JsonAct("?act=Index.main", form, (ret) =>
            {
                // The loading view closes on both success and error.
                LoadingViewController.Instance.close();
                if (ret.IsError)
                {
                    TopMsgController.Instance.showMsg(ret.msg);
                }
                else
                {
                    LoginController.Instance.loginSucess(ret.data);
                    MLogger.Log("登陆游戏服登录成功2");
                }
            });
        }

        #endregion

        #region 请求Index

        /// <summary>
        /// 请求首页 [获取服务器配置、域名..]
        /// </summary>
        private void loadIndex()
        {
            Debug.Log("Loading open -> loadIndex");
            LoadingViewController.Instance.Show();
            mSppModel.getIndex(doIndex);
        }

        /*
		 * 处理请求首页返回的数据
		 */
        private void doIndex(SppResponse result)
        {
            if (result.isError())
            {
                // The counter counts consecutive failures. The first and second failures retry at
                // once (counter 1, then 2). The third makes it 3, which is over 2: the counter
                // resets to 0, the error is shown, and a delayed retry is scheduled, so the cycle
                // can repeat without end.
                mRetryTimes++;
                //请求三次
                if (mRetryTimes > 2)
                {
                    mRetryTimes = 0;
                    LoadingViewController.Instance.close();
                    TopMsgController.Instance.showMsg(result.msg);
                    M6Main.Instance.DelayExecute(2, () =>
                        {
                            mSppModel.getIndex(doIndex);
                        });
                }
                else
                {
                    // 重试操作
                    mSppModel.getIndex(doIndex);
                }
            }
            else
            {
                // version is read without a check. update_version and examine_version are
                // optional, and when absent the values already in UpgradeModel stay in place.
                UpgradeModel.Instance.lastVersion = result.data["version"].GetType<string>();
                if (result.data["update_version"] != null)
                {
                    UpgradeModel.Instance.updateVersion = result.data["update_version"].GetType<string>();
                }
                if (result.data["examine_version"] != null)
                {
                    UpgradeModel.Instance.examineVersion = result.data["examine_version"].GetType<string>();
                }
                // The same response is also parsed as a whole into SppIndex, so that LoginModel
                // can choose the default server.
                var indexVo = result.get<SppIndex>();
                LoginModel.Instance.setDefaultServer(indexVo);
                // The loading view closes with the "default" argument only after the default
                // server is set.
                LoadingViewController.Instance.close("default");
            }
        }

        #endregion
    }
}
