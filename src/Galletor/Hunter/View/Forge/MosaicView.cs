/*
 * Drives the gem inlay panel for one equipment piece. ChooseItem records the piece and its part,
 * notes whether any inlaid gem is a skill gem, and builds one gem slot per quality level. Clicking
 * a slot stores its index in currentChooseGem and opens the gem list dialog. The dialog's choice
 * comes back through ChooseGemEnd, which sends either an unload or an inlay request. Each server
 * reply updates the gem array, the equipment and package models, the slot icon, the weapon list
 * and the notice badges, so ChooseItem must run before any slot is clicked.
 */
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Attribute;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Forge;

namespace Galletor.Hunter.View.Forge
{
    public class MosaicView : MonoBehaviour
    {
        /// <summary>
        /// 武器Icon
        /// </summary>
        public Button MainItemBtn;

        /// <summary>
        /// 材料栏
        /// </summary>
        public GameObject MaterialsGo;

        public GameObject PriceInfo;

        public Text PriceNum;


        public Text InfoText;

        private PowerNumView power;

        private PackageInfoVO _chooseItem;
        private EquipmentPart _choosePart;

        /// <summary>
        /// Slot index of the last clicked gem slot; set by the slot callbacks and read by UnloadGem
        /// and InlayGem, including in their response handlers.
        /// </summary>
        private int currentChooseGem;

        /// <summary>
        /// Whether the chosen piece holds a skill gem; passed to the gem list dialog on each slot
        /// click.
        /// </summary>
        private bool hasSkillGem = false;

        /// <summary>
        /// 计时器
        /// </summary>
        private Alarm _lastAlarm;

        

        public void Init()
        {
            InfoText.gameObject.SetActive(true);
            MainItemBtn.GetComponent<ItemIconView>().InitAddIcon((object extra) =>
            {

            });
            
        }


        public void ChooseItem(EquipmentPart part, PackageInfoVO chooseItem)
        {
            _choosePart = part;
			_chooseItem = chooseItem;

            InfoText.gameObject.SetActive(false);

            hasSkillGem = false;
            EquipmentVO EquipData = new EquipmentVO(chooseItem);
            MainItemBtn.GetComponent<ItemIconView>().Init(chooseItem, (PackageInfoVO itemvo, object extra) =>
            {
                

            } );
            // Any nonzero entry is a gem itemId; the scan stops at the first gem whose sub_type is
            // Skill. A null array leaves the flag false.
            if(_chooseItem.gem != null)
            {
                for (int i = 0; i < _chooseItem.gem.Length; i++)
                {
                    if (_chooseItem.gem[i] == 0) continue;
                    ItemVO currentGem = StaticHttpData.Instance.GetItem(_chooseItem.gem[i]);

                    if (currentGem.sub_type == (int)ChildItemType.Skill)
                    {
                        hasSkillGem = true;
                        break;
                    }


                }
            }
            

            SetMartialsForm();
        }

        /// <summary>
        /// 根据武器品阶设置物品栏
        /// </summary>
        private void SetMartialsForm()
        {
            MaterialsGo.gameObject.SetActive(true);

            // One slot per quality level, named by index under MaterialsGo; for example, quality 3
            // gives slots 0, 1 and 2. A null gem array makes every slot empty.
            for (int i = 0; i < _chooseItem.ItemVO.quality; i++)
            {
                if(_chooseItem.gem != null && _chooseItem.gem[i] != 0)
                {
                    SetIcon(_chooseItem.gem[i], i);
                }
                else
                {
                    SetIcon(0, i);
                }
                
                
            }
        }


        /// <summary>
        /// 选中相应材料打开的回调
        /// </summary>
        /// <param name="choose">选中材料</param>
        private void ChooseGemEnd(PackageInfoVO choose)
        {
            // A userItemId of 0 is taken as the request to take the gem out; any other value
            // inlays the chosen gem.
            if (choose.userItemId == 0)
            {
                UnloadGem(choose);
            }
            else
            {
                InlayGem(choose);
            }

            // While the inlay guide flag is set, the server is told the guide is done, and the
            // flag is cleared only when the reply arrives.
            if (PackageController.Instance.inlay_guide)
            {
                WWWForm _send = new WWWForm();
                _send.AddField("type", "inlay_guide");
                HTTP.JsonAct("?act=User.updateGuide", _send, (GameResponse retdate) =>
                {
                    PackageController.Instance.inlay_guide = false;
                }, true, false);
            }
        }

        private void UnloadGem(PackageInfoVO choose)
        {
            // Unloading a skill gem clears the flag before the request is sent.
            if (choose.ItemVO.sub_type == (int)ChildItemType.Skill)
            {
                hasSkillGem = false;
            }
            WWWForm _send = new WWWForm();
            // The part name and slot index identify which gem to take out.
            _send.AddField("type", _choosePart.ToString());
            _send.AddField("index", currentChooseGem);
            HTTP.JsonAct("?act=Equip.gemUnload", _send, (ret) =>
            {
                // After the server replies, the slot is zeroed in the model first, then rebuilt as
                // an empty slot, and the package change from the reply is applied.
                _chooseItem.gem[currentChooseGem] = 0;
                EquipmentModel.Instance.SetEquipmentByPart(_choosePart, _chooseItem);
                SetIcon(0, currentChooseGem);
                PackageChangeVO packVO = ret.data["packageChange"].GetType<PackageChangeVO>();

                (PackageModel.Instance).ModifyPackage(packVO);

                // Refreshes the weapon list and the mosaic and leaderboard notice badges so they
                // match the new gems.
                ForgeController.Instance.InitWeaponList(_chooseItem);

                // 卸下宝石
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_string_Mosaic.ToString(), ForgeController.Instance.ValidateShowBulidMosaicBtn(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ForgeController.Instance.ValidateShowBulidLeaderBoardBtn(null));
            });
        }


        private void InlayGem( PackageInfoVO choose)
        {
            WWWForm _send = new WWWForm();
            _send.AddField("type", _choosePart.ToString());
            _send.AddField("index", currentChooseGem);
            _send.AddField("gemId", choose.itemId);
            // The skill flag is set when the request is sent, not when the reply arrives.
            if(choose.ItemVO.sub_type == (int)ChildItemType.Skill)
            {
                hasSkillGem = true;
            }
            HTTP.JsonAct("?act=Equip.inlay", _send, (ret) =>
            {

                // An item with no gems yet gets an array of quality plus one entries, all 0,
                // before the slot is written.
                if (_chooseItem.gem == null) _chooseItem.gem = new int[_chooseItem.ItemVO.quality + 1];
                _chooseItem.gem[currentChooseGem] = choose.itemId;
                EquipmentModel.Instance.SetEquipmentByPart(_choosePart, _chooseItem);
                SetIcon(choose.itemId, currentChooseGem);
                registerAlarm(TimeManager.NowServerMs + 1500);
                PackageChangeVO packVO = ret.data["packageChange"].GetType<PackageChangeVO>();

                (PackageModel.Instance).ModifyPackage(packVO);

                ForgeController.Instance.InitWeaponList(_chooseItem);

                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_string_Mosaic.ToString(), ForgeController.Instance.ValidateShowBulidMosaicBtn(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ForgeController.Instance.ValidateShowBulidLeaderBoardBtn(null));
            });

        }

        private void registerAlarm(long time)
        {

        }

        private void SetIcon(int gemId, int extradate)
        {
            // An itemId of 0 means an empty slot, set up through InitAddIcon; a click opens the
            // gem list with no current gem.
            if(gemId == 0)
            {
                ItemIconView item = MaterialsGo.transform.Find(extradate.ToString()).GetComponent<ItemIconView>();

                // The slot index is stored as extra data, so the click callback gets it back
                // through extra and records it in currentChooseGem.
                item.SetExtraData(extradate, null, 0);
                item.InitAddIcon((object extra) =>
                {
                    currentChooseGem = (int)extra;
                    DialogSystem.Instance.ShowGemListDialog(null, hasSkillGem, ChooseGemEnd);
                });
            }
            else
            {
                // A filled slot shows a new PackageInfoVO holding only the gem's itemId, and a
                // click opens the gem list with that gem's ItemVO as the current gem.
                PackageInfoVO gem = new PackageInfoVO();
                gem.itemId = gemId;
                ItemIconView item = MaterialsGo.transform.Find(extradate.ToString()).GetComponent<ItemIconView>();
                item.SetExtraData(extradate, gem, _chooseItem.ItemVO.sub_type);

                item.Init(gem, (PackageInfoVO item2, object extra) =>
                {
                    currentChooseGem = (int)extra;
                    //这是已经镶嵌了宝石的本身回调
                    DialogSystem.Instance.ShowGemListDialog(gem.ItemVO, hasSkillGem, ChooseGemEnd);
                });
            }


            
        }

        private void Awake()
        {
            //文字转语言
            transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "mosaicRule");
        }
    }
}
