/*
 * Fetches the player's god stones from the server and lays them out as icons around a circle. Init
 * requests the list, sorts it by id ascending, builds one icon per entry and then asks the martial
 * view to refresh from server data. SetSacrificeIcon destroys existing icons first, so each Init
 * rebuilds the ring from scratch.
 */
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Martial
{
    public class GodSacrificeView : MonoBehaviour
    {
        private List<JsonData> GodSacrificeList;
        public GameObject GodSacrificeGo;

        public void Init()
        {

            HTTP.JsonAct(
            "?act=Equip.getSacrifice",
            null 
            ,
            (ret =>
            {
                GodSacrificeList = ret.data["list"].asList();
                // Sorting by ascending id fixes each stone's position on the ring.
                GodSacrificeList.Sort((data1, data2) => (int)data1["id"] - (int)data2["id"]); //列表排序;
                SetSacrificeIcon();


                MartialController.Instance.View.OnRefreshOfSeverData();
            })
            );
        }

        /// <summary>
        /// 根据神石祭祀等级放置列表（从低到高），并根据等级显示不同颜色图片
        /// </summary>
        private void SetSacrificeIcon()
        {
            DisplayUtils.DestoryAllChildren(GodSacrificeGo.transform);

            for (int i = 0; i < GodSacrificeList.Count; i++)
            {
                float radius = 210;
                // Icon i sits 45 degrees further clockwise from the top at radius 210: i 0 is at
                // (0, 210), i 2 at (210, 0), so eight icons fill the circle and a ninth would land
                // on the first.
                float rangle = 45 * i * (float)Math.PI / 180;
                float py = (float)Math.Cos(rangle) * radius;
                float px = (float)Math.Sin(rangle) * radius;
                GameObject icon =
                    DisplayUtils.CreateUiToParent("GUI/Martial/GodStoneGO", GodSacrificeGo.transform);
                icon.transform.localPosition = new Vector3(px, py);
                // Static level data comes from the id, while experience comes from the server
                // entry.
                GodSacrificeVO godVO = StaticHttpData.Instance.GetGodSacrificeById((int)GodSacrificeList[i]["id"]);
                icon.GetComponent<GodSacrificeItem>()
                    .SetGodStone(godVO, (int)GodSacrificeList[i]["exp"]);
            }


        }
    }
}
