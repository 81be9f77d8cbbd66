/*
 * Shows the first-recharge gift dialog, where the player either goes to recharge or claims the
 * gift. InitGiftPackage loads the background, then sets up and styles the action button from
 * HUDController.FirstGiftStatue, then asks the server for the gift contents and fills the
 * highlighted item and the grid. GetPackage claims the gift: it asks the server for it, sets the
 * status to 1, plays a flying icon through GetItem, applies any package change and closes.
 * GoToRecharge hands off to RechargeController and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Activity;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Recharge/RechargePackageDialog")]
    public class RechargeDialog : DialogBase
    {
        public RawImage bg;
        public GameObject ItemGrid;
        public ItemIconView WeaponItem;
        public Text WeaponItemName;

        public Button GetPackageBtn;
        public Text GetPackageBtnText;

        public Text Tips1;
        public Text Tips2;
        /// <summary>
        /// Colour of the button text's first Outline as set in the prefab, cached in Awake so
        /// InitGiftPackage can restore it after recolouring.
        /// </summary>
        private Color BtnTextOutlineColor;

        protected override void Awake()
        {
            BtnTextOutlineColor = GetPackageBtnText.GetComponent<Outline>().effectColor;
        }

        protected override void OnShow()
        {
            base.OnShow();
            SetBackMaskAlpha(0.7f);
			Tips1.text= LanguageSystem.Instance.getText("button", "RechargeDialogTips1");
			Tips2.text= LanguageSystem.Instance.getText("button", "RechargeDialogTips2");
		}

        public override void InitGiftPackage(GiftPackageVODetail giftPackageVODetail = null)
        {
            // The background is replaced only when a detail with an image path is passed;
            // otherwise the prefab's texture stays.
            if(giftPackageVODetail!=null&&giftPackageVODetail.imagePath!=null)
            CDNDownloadController.Instance.SetupGiftTexture(giftPackageVODetail.imagePath, bg);

            // The label carries two Outline components. The recharge state turns the first one
            // black with the cached alpha and hides the second; the claim state restores the
            // cached colour and shows the second. Styling is skipped when there are fewer than two
            // outlines.
            Outline[] outline = GetPackageBtnText.GetComponents<Outline>();
            // A status of 2 makes the button claim the gift; any other value sends the player to
            // recharge instead.
            if (HUDController.Instance.FirstGiftStatue != 2)
            {
                GetPackageBtn.onClick.AddListener(GoToRecharge);
                GetPackageBtnText.text = LanguageSystem.Instance.getText("button", "zi_ljcz");


                if (outline.Length > 1)
                {
                    outline[0].effectColor = new Color(0, 0, 0, BtnTextOutlineColor.a);
                    outline[1].enabled = false;
                }
            }
            else
            {
                GetPackageBtnText.text = LanguageSystem.Instance.getText("button", "zi_ljlq");
                if (outline.Length > 1)
                {
                    outline[0].effectColor = BtnTextOutlineColor;
                    outline[1].enabled = true;
                }
                GetPackageBtn.onClick.AddListener(GetPackage);
            }


            HTTP.JsonAct("?act=User.showFristRechargeGift", null, delegate(GameResponse ret)
            {
                // Assumes itemList holds at least one entry. The first entry becomes the large
                // highlighted item, including its level; the other entries are read for itemId and
                // num only.
                List<LitJson.JsonData> jsonlist = ret.data["itemList"].asList();
                PackageInfoVO package = new PackageInfoVO();
                package.itemId = (int)jsonlist[0]["itemId"];
                package.num = (long)jsonlist[0]["num"];
                package.level = (int)jsonlist[0]["level"];
                Debug.LogError(" ItemList[0][itemId]" + jsonlist[0]["itemId"]);

                WeaponItem.Init(package, (PackageInfoVO info, object extra) =>
                {
                    DialogSystem.Instance.ShowItemTipsDialog(info);
                });
                WeaponItemName.text = string.Format(" {0}", package.ItemVO.name);
               
                // Removing the first entry leaves only the items for ItemGrid. Each one gets a
                // fresh icon prefab that opens a tips popup on click.
                jsonlist.RemoveAt(0);
                foreach (LitJson.JsonData json in jsonlist)
                {
                    GameObject obj = Util.DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                    PackageInfoVO pVo = new PackageInfoVO();
                    pVo.itemId = (int)json["itemId"];
                    pVo.num = (long)json["num"];

                    obj.GetComponent<ItemIconView>().Init(pVo, delegate (PackageInfoVO info, object extra)
                     {
                         DialogSystem.Instance.ShowItemTipsDialog(info);
                     });
                }

            }, true);

        }
         void GetPackage()
        {
            HTTP.JsonAct("?act=User.getFristRechargeGift", null, delegate (GameResponse ret)
            {
                // Setting the status to 1 moves it away from 2, so a later InitGiftPackage wires
                // the button for recharging instead of claiming again.
                HUDController.Instance.FirstGiftStatue = 1;
                HUDController.Instance.CheckToFirstRechargeBtn(false);
                GetItem();
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }
                close();
            },true);
        }
        void GoToRecharge()
        {
            Galletor.Hunter.Controller.Recharge.RechargeController.Instance.Init();
            close();
        }

        void GetItem()
        {
            // Builds one FirstPackage icon under the top-message container and moves it towards
            // (60, -400), so the claim shows feedback even though the dialog closes right after.
            GameObject item = Util.DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Galletor.Hunter.Controller.TopMsg.TopMsgController.Instance.container);
            PackageInfoVO pVo = new PackageInfoVO();
            pVo.itemId = Config.ItemIdEnum.FirstPackage;
            pVo.num = 1;
            item.GetComponent<ItemIconView>().Init(pVo);

            item.transform.localScale = Vector3.one;
            Galletor.Hunter.Controller.TopMsg.TopMsgController.Instance.ShowItemMove(item, new Vector3(60, -400), 0.5f, 0.5f);
        }


    }
}
