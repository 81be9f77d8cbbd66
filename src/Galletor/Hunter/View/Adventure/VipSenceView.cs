/*
 * Requests the VIP scene list from the server and, in the response callback, rebuilds the grid
 * with one item per returned entry. Each item is bound to its static scene data, looked up by sid,
 * and to the count the server sent; the adventure view is then told that server data has
 * refreshed.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Adventure
{
    public class VipSenceView : MonoBehaviour
    {
        public GameObject SenceGrid;

        public void Show()
        {
            HTTP.JsonAct("?act=Fight.showVipSence", null, ret =>
            {
                List<JsonData> sences = ret.data["senceCount"].asList();
                // Clearing happens inside the callback, so the previous items stay visible until a
                // response arrives.
                DisplayUtils.DestoryAllChildren(SenceGrid.transform);
                for (int i = 0; i < sences.Count; i++)
                {
                    VipSenceVO vo = StaticHttpData.Instance.GetVipSenceBySid((int)sences[i]["sid"]);
                    GameObject go = DisplayUtils.CreateUiToParent(("GUI/Adventure/VipSenceItem"), SenceGrid.transform);
                    go.GetComponent<VipSenceDetail>().SetData(vo, (int)sences[i]["count"]);
                }
                AdventureController.Instance.View.OnRefreshOfSeverData();
            }, true, false);
        }
    }

}
