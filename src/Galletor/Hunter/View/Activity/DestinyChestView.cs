/*
 * Shows the destiny chest activity. Init fetches the chest's reward ids from the server, splits
 * them into type-1 entries and all others, fills the grid with item icons and wires the three
 * buttons. InitView reads only the two lists that Init fills, so it must run after that response
 * arrives. The single and ten draws check the local coin count before posting to the server, then
 * apply the returned package change and show the awards. The record button fetches the global log
 * and shows it in a scrolling dialog, and each server callback ends by calling
 * OnRefreshOfSeverData on the bazaar view.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using System.Collections.Generic;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Bazaar;

namespace Galletor.Hunter.View.Activity
{
    public class DestinyChestView : MonoBehaviour
    {
        public Button UseOneBtn;
        public Button UseTenBtn;
        public Button RecordBtn;
        public GameObject Grid;
        public Text ItemNumText;
        /// <summary>
        /// Rewards whose config type is not 1. InitView shows the first five of them, then shows
        /// the rest after the type-1 entries.
        /// </summary>
        private List<DestinyChestVO> _chestList;
        /// <summary>
        /// Rewards with config type 1, shown in grid slots six and seven.
        /// </summary>
        private List<DestinyChestVO> _chestListWeapon;

        void Awake()
        {
            transform.Find("RecordBtn/Image").GetComponent<MyText>().text =LanguageSystem.Instance.getText("button","zi-QuanFuZhongJiangJiLu");
            transform.Find("BottomBtn/UseOneBtn/Text1").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-TuiYanJinBi1Ci");
            transform.Find("BottomBtn/UseOneBtn/Text2").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "mingyunjinbiige");
            transform.Find("BottomBtn/UseTenBtn/Text1").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-TuiYanJinBi10Ci");
            transform.Find("BottomBtn/UseTenBtn/Text2").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "mingynjinbi10ge");
        }
      

        public void Init()
        {
            // Everything after the request runs in the response callback, so the grid, the label
            // and the buttons stay unset until the server answers.
            Framework.Net.HTTP.JsonAct("?act=DestinyChest.main", null, (ret) =>
            {
                var chestList = ret.data["sids"].GetType<string[]>();
                _chestList = new List<DestinyChestVO>();
                _chestListWeapon = new List<DestinyChestVO>();
                for (var i=0;i<chestList.Length;i++)
                {
                    // Server ids arrive as strings and are parsed before lookup. A non-numeric id
                    // makes int.Parse throw, which ends the callback there.
                    var chest = StaticHttpData.Instance.GetChestBySid(int.Parse(chestList[i]));
                    if (chest.type!=1)
                    {
                        _chestList.Add(chest);
                    }
                    else
                    {
                        _chestListWeapon.Add(chest);
                    }
                }
                ItemNumText.text =LanguageSystem.Instance.getReplaceTxt("DestinyChestView","ItemNumText", PackageModel.Instance.GetItemNumById(ItemIdEnum.DestinyChest, true));
                InitView();
                SetButton();
                BazaarViewController.Instance.View.OnRefreshOfSeverData();
            });
        }

        private void InitView()
        {
            // Clearing first keeps repeated Init calls from stacking duplicate icons in the grid.
            DisplayUtils.DestoryAllChildren(Grid.transform);
            // Needs at least five entries in _chestList and two in _chestListWeapon, or the
            // indexing throws. With seven regular and three weapon entries, the grid order is
            // regular 0-4, weapon 0-1, then regular 5-6. Weapon entries past the second are not
            // shown.
            for (var i=0;i<5;i++)
            {
                var item = _chestList[i].item;
                var itemIconView = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Grid.transform).GetComponent<ItemIconView>();
                itemIconView.Init(getItem(item),
                    (itemvo, extra) =>
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(itemvo);
                    });
            }
            for (var i = 0; i < 2; i++)
            {
                var item = _chestListWeapon[i].item;
                var itemIconView = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Grid.transform).GetComponent<ItemIconView>();
                itemIconView.Init(getItem(item),
                    (itemvo, extra) =>
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(itemvo);
                    });
            }
            for (var i=5;i<_chestList.Count;i++)
            {
                var item = _chestList[i].item;
                var itemIconView = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Grid.transform).GetComponent<ItemIconView>();
                itemIconView.Init(getItem(item),
                    (itemvo, extra) =>
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(itemvo);
                    });
            }
        }

        /// <summary>
        /// 数据样式1_1_3 = 物品id_数量_等级
        /// </summary>
        private PackageInfoVO getItem(string itemString)
        {
            // For example, '1001_3' gives id 1001, count 3 and the default level, while '1001'
            // alone returns null.
            var str = itemString.Split('_');
            if (str.Length<2)
            {
                return null;
            }
            var item = new PackageInfoVO();
            item.itemId = int.Parse(str[0]);
            item.num = int.Parse(str[1]);
            if (str.Length>2)
            {
                item.level = int.Parse(str[2]);
            }
            return item;
        }

        private void GetRecord()
        {
            Framework.Net.HTTP.JsonAct("?act=DestinyChest.getLogList", null, (ret) =>
            {
                var text = string.Empty;

                string[] nameColors = {"#ffffff","#57F10B","#3F90FF","#E30BFD","#FF7800"  };
                var logList= ret.data["logList"].asList();
                for(var i=0;i<logList.Count;i++)
                {
                    //获得时间
                    var unix= (int)logList[i]["ct"];
                    // Builds the Unix epoch shifted into the device's local time zone, so the log
                    // times display in local time.
                    System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

                    // Appending seven zeros turns seconds into 100-nanosecond ticks: ct = 90
                    // becomes 900000000 ticks, a span of 90 seconds.
                    long lTime = long.Parse(unix + "0000000");
                    System.TimeSpan toNow = new System.TimeSpan(lTime);
                    var time = startTime.Add(toNow);

                    var item =  StaticHttpData.Instance.GetItem((int)logList[i]["itemId"]);

                    // The colour is picked by item quality, so qualities 0 through 4 select the
                    // five entries of nameColors in order.
                    text +=LanguageSystem.Instance.getReplaceTxt("activity","destiny chest record",  time.ToString("yyyy/MM/dd hh:mm"), logList[i]["name"], nameColors[item.quality], item.name);

                    // The newline goes only between entries, so the text has no trailing blank
                    // line.
                    if(i < logList.Count-1)
                    {
                        text += "\n";
                    }
                }

                DialogSystem.Instance.ShowLogScrollDialog(text, LanguageSystem.Instance.getText("activity", "destiny chest record topname"));
                BazaarViewController.Instance.View.OnRefreshOfSeverData();
            }, true);
        }

        private void SetButton()
        {
            // Clearing first stops each Init from adding another handler, which would make one
            // click fire a draw more than once.
            UseOneBtn.onClick.RemoveAllListeners();
            UseTenBtn.onClick.RemoveAllListeners();
            RecordBtn.onClick.RemoveAllListeners();
            UseOneBtn.onClick.AddListener(() =>
            {
                OpenChest(1);
            });
            UseTenBtn.onClick.AddListener(() =>
            {
                OpenChest(10);
            });
            RecordBtn.onClick.AddListener(()=> { GetRecord(); });
        }

        private void OpenChest(int num)
        {
            // Each draw needs two coins in the local bag: one draw needs 2 and ten draws need 20.
            // Below that, a dialog is shown and no request is sent.
            if(PackageModel.Instance.GetItemNumById(ItemIdEnum.DestinyChest,true)<(num*2))
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("DestinyChestView","not_enough_coin"));
                return;
            }
            var www = new WWWForm();
            www.AddField("count", num);
            Framework.Net.HTTP.JsonAct("?act=DestinyChest.draw", www, (ret) =>
            {
                // The package change is optional in the response. When it is present, it updates
                // the local bag before the coin count is read again for the label.
                if(ret.data["packageChange"] != null)
                {
                    var packageChangeVO = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChangeVO);
                }
                var items = ret.data["award"]["items"].GetType<PackageInfoVO[]>();
                DialogSystem.Instance.ShowChestAward(items);
                ItemNumText.text =LanguageSystem.Instance.getReplaceTxt("DestinyChestView","current_coin", PackageModel.Instance.GetItemNumById(ItemIdEnum.DestinyChest, true));
                BazaarViewController.Instance.View.OnRefreshOfSeverData();
            });
        }
    }
}
