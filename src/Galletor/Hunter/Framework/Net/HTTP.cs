using System;
using System.Collections;
using UnityEngine;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// Sends the game's requests through WWW. Each answer arrives on a later frame, in a coroutine
    /// of this component, and is handed to the caller's callback there.
    /// </summary>
    public class HTTP : MonoBehaviour
    {
        private static HTTP mInstance;

        /// <summary>
        /// The first access makes the host object, which lives for the whole game.
        /// </summary>
        public static HTTP Instance
        {
            get
            {
                if (mInstance == null)
                {
                    GameObject httpConnetor = new GameObject(typeof(HTTP).Name);
                    DontDestroyOnLoad(httpConnetor);
                    mInstance = httpConnetor.AddComponent<HTTP>();
                }
                return mInstance;
            }
        }

        private int mLoadingIndex;

        #region 游戏服请求
        /// <summary>
        /// Sends act ("?act=Module.action") to the game server that Config.HTTPROOT names.
        /// The callback gets an error answer too, as IsError. filterError: the error is also logged and
        /// shown as a tip. isInBackground: no loading view. canEmpty: with false an answer without
        /// data, or an error, is kept from the callback.
        /// </summary>
        public static void JsonAct(string act, WWWForm form, Action<GameResponse> callback, bool filterError = true, bool isInBackground = false, bool canEmpty = true)
        {
            HttpRequest request = new HttpRequest(Framework.Config.Config.HTTPROOT + act)
            {
                Form = form,
                Callback = callback,
                FilterError = filterError,
                FilterErrorTipsShow = filterError,
                IsInBackground = isInBackground,
                CanEmpty = canEmpty
            };
            Instance.Request(request);
        }

        /// <summary>
        /// Like JsonAct, to a full url. filterErrorTipsShow: an error answer's msg is shown as a tip.
        /// ignoreError: the error answer goes to the callback as it is, with no tip.
        /// </summary>
        public static void json(string url, WWWForm form, Action<GameResponse> callback, bool filterErrorTipsShow = true, bool isInBackground = false, bool ignoreError = false)
        {
            HttpRequest request = new HttpRequest(url)
            {
                Form = form,
                Callback = callback,
                FilterError = !ignoreError,
                FilterErrorTipsShow = filterErrorTipsShow && !ignoreError,
                IsInBackground = isInBackground
            };
            Instance.Request(request);
        }

        public void Request(HttpRequest request)
        {
            StartCoroutine(send(request));
        }

        private IEnumerator send(HttpRequest request)
        {
            // Every request in the foreground has its own key, so one answer closes only its own
            // loading view.
            string loadingKey = null;
            if (!request.IsInBackground)
            {
                loadingKey = "HTTP_" + (++mLoadingIndex);
                LoadingViewController.Instance.Show(loadingKey);
            }

            record(request.Url, request.Form);
            WWW www = request.Form != null ? new WWW(request.Url, request.Form) : new WWW(request.Url);
            yield return www;

            GameResponse response = string.IsNullOrEmpty(www.error)
                ? new GameResponse(www.text, null)
                : new GameResponse(null, www.error);

            if (loadingKey != null)
            {
                LoadingViewController.Instance.close(loadingKey);
            }

            if (response.IsError)
            {
                if (request.FilterError)
                {
                    Debug.LogWarning(request.Url + " -> " + response);
                }
                if (request.FilterErrorTipsShow)
                {
                    TopMsgController.Instance.showMsg(response.msg);
                }
                if (!request.CanEmpty)
                {
                    yield break;
                }
            }
            else if (!request.CanEmpty && response.IsEmpty)
            {
                Debug.LogWarning(request.Url + " -> empty data");
                yield break;
            }

            // A reply that changes the player carries the player's whole record as "user": it is set
            // before the callback, which redraws from UserModel. Another player's record is not.
            UserVO user = response.data.Contains("user") ? response.data["user"].GetType<UserVO>() : null;
            if (user != null && UserModel.Instance._userVO != null && user.uid == UserModel.Instance.Uid)
            {
                UserModel.Instance.SetUserVO(user);
            }

            if (request.Callback != null)
            {
                request.Callback(response);
            }
        }
        #endregion

        #region 原始请求
        /// <summary>
        /// Posts form to url and hands on the answer's text, or the transport error (null on
        /// success), for callers that read the answer themselves.
        /// </summary>
        public void Request(string url, WWWForm form, Action<string, string> callback)
        {
            record(url, form);
            StartCoroutine(send(form != null ? new WWW(url, form) : new WWW(url), callback));
        }

        /// <summary>
        /// Posts data, an already encoded form, to url.
        /// </summary>
        public void RequestTesting(string url, byte[] data, Action<string, string> callback)
        {
            StartCoroutine(send(new WWW(url, data), callback));
        }

        /// <summary>
        /// With a folder for them in the settings, each request with a form is written there for
        /// HttpMessageTestingController to replay.
        /// </summary>
        private static void record(string url, WWWForm form)
        {
            if (form == null || string.IsNullOrEmpty(UpgradeConfig.HttpMessagePath))
            {
                return;
            }
            WriteHttpMessage.PutHttpMessage(url, form);
            WriteHttpMessage.Write();
        }

        private IEnumerator send(WWW www, Action<string, string> callback)
        {
            yield return www;

            string text = null;
            string error = www.error;
            if (string.IsNullOrEmpty(error))
            {
                text = www.text;
                error = null;
            }

            if (callback != null)
            {
                callback(text, error);
            }
        }
        #endregion
    }
}
