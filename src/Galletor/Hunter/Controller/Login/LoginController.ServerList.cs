using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Controller.Login {
    public partial class LoginController {
        /// <summary>
        /// Opens the server panel: one page button for every 10 servers of the index, the page of
        /// the current server chosen. Nothing opens before the index has come.
        /// </summary>
        private void ShowServerList() {
            SppIndex serverIndex = LoginModel.Instance.ServerIndex;
            if (serverIndex == null || serverIndex.serverList == null || serverIndex.serverList.Length == 0) {
                return;
            }
            View.transform.Find("ChooseSeverPanel").gameObject.SetActive(true);

            RemoveAllChild(View.AllServerList);
            // Page 2 is "021-030"; the last page may be short.
            int pageCount = (serverIndex.serverList.Length + 9) / 10;
            for (int i = 0; i < pageCount; i++) {
                GameObject pageIcon = DisplayUtils.CreateUiToParent("GUI/Login/ServerAll", View.AllServerList.transform);
                // The page is kept in the object name for the click handler, as the server items do.
                pageIcon.name = i.ToString();
                pageIcon.transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("LoginController", "server", (i * 10 + 1).ToString("D3"), (i * 10 + 10).ToString("D3"));
                pageIcon.transform.Find("Choose").gameObject.SetActive(false);
                EventTriggerListener.Get(pageIcon).onClick = (go) => {
                    ShowSingleServerList(int.Parse(go.name));
                };
            }

            // The pages are new, so none is highlighted yet.
            CurrentChoose = -1;
            int current = Array.IndexOf(serverIndex.serverList, LoginModel.Instance.CurrentServer);
            ShowSingleServerList(Math.Max(current, 0) / 10);
        }

        private void CloseChooseServer() {
            View.transform.Find("ChooseSeverPanel").gameObject.SetActive(false);
        }
    }
}
