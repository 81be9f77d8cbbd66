/*
 * Runs a prize wheel: Init fetches the wheel layout and prices, StartRotate checks funds and
 * requests a draw, and Rotate spins the pointer once per drawn prize before collecting the awards.
 * Init keeps the server's display list in awards and decorates the child slots of list in that
 * same order. The draw response puts its results in number. Rotate then walks number through tween
 * completion callbacks, matches each result to its slot in awards, and after the last spin
 * requests and shows the award and re-enables the controls that StartRotate disabled.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Package;


namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Recharge/TurnTableDialog")]
    public class TurnTableDialog : DialogBase
    {
        public AnimationCurve curve;
        public GameObject Pointer;
        public Text ScrollText;
        public Text OneTimeDiamondText;
        public Button OneTimeButton;
        public Text TenTimeDiamondText;
        public Button TenTimeButton;
        public Text TitleText;


        public GameObject list;
        int onediamond;
        int tendiamond;
        public Button StartBtn;
        /// <summary>
        /// Slot position of the current result, counted from one: awards.IndexOf plus one, so a
        /// result missing from awards gives 0.
        /// </summary>
        public int index;
        /// <summary>
        /// Extra rotation beyond the full turns, 45 degrees per slot position.
        /// </summary>
        int addangle;
        float begain;

        /// <summary>
        /// Prize ids in wheel order from the info request. Rotate looks up each drawn prize in this
        /// list, so Init must fill it before any draw.
        /// </summary>
        List<LitJson.JsonData> awards;
        List<LitJson.JsonData> number;

        public Text TipsText1;
        public Text TipsText2;
        protected override void Awake()
        {
            base.Awake();
            // StartBtn makes a single draw paid with item 30009 (isPay 0), OneTimeButton makes a
            // single diamond draw, and TenTimeButton makes ten diamond draws.
            StartBtn.onClick.AddListener(() =>
            {
                StartRotate(1, 0);
            });
            OneTimeButton.onClick.AddListener(() =>
            {
                StartRotate(1, 1);
            });

            TenTimeButton.onClick.AddListener(() =>
            {
                StartRotate(10, 1);
            });

            OneTimeButton.transform.Find("Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_chouyici");
            TenTimeButton.transform.Find("Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_choushici");
            TipsText1.text= LanguageSystem.Instance.getText("button", "zi_zhuangpanTips1");
			TipsText2.text= LanguageSystem.Instance.getText("button", "zi_zhuangpanTips2");
		}

        public void Init()
        {

            HTTP.JsonAct("?act=TurnTable.getTurnTableInfo", null, delegate(GameResponse ret)
            {

                if (ret.data["turnTable"]["display"] != null)
                {

                    awards = ret.data["turnTable"]["display"].asList();
                    // Award i decorates child i of list, so the slot children must be ordered like
                    // the display list. Entries with no TurnTableVo leave their slot unchanged.
                    for (int i = 0; i < awards.Count; i++)
                    {
                        TurnTableVo turn = StaticHttpData.Instance.GetTurnTable((int)awards[i]);
                        if (turn != null)
                        {
                            GameObject go = list.transform.GetChild(i).gameObject;
                            GameObject obj = go.GetComponentInChildren<PackageItem>().gameObject;
                            obj.GetComponent<PackageItem>().ResetActiveState();
                            Image icon = obj.transform.Find("Item").GetComponent<Image>();
                            icon.gameObject.SetActive(true);
                            // An icon of "0" falls back to the item_1 sprite.
                            if (turn.icon == "0")
                            {
                                icon.overrideSprite = (ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite);
                            }
                            else
                            {
                                icon.overrideSprite = (ResourcesUtil.Load(turn.icon, typeof(Sprite)) as Sprite);
                            }
                            UIUVEffectItem zhekou = obj.transform.GetComponent<UIUVEffectItem>();
                            // Prizes whose type2 is 8, 1 or 2 get the red frame and an animated UV
                            // effect.
                            if (turn.type2 == 8 || turn.type2 == 1 || turn.type2 == 2)
                            {
                                obj.transform.GetComponent<Image>().overrideSprite = (ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite);
                                zhekou.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(1.5f, 1.5f, 1.5f), 16, 14);
                            }
                            // Only the part of item_id before the first underscore is used, so
                            // "1001_5" becomes item 1001; a non-numeric prefix makes int.Parse
                            // throw.
                            int id = int.Parse(turn.item_id.Split('_')[0]);
                            obj.transform.GetComponent<Button>().interactable = true;
                            PackageInfoVO vo = new PackageInfoVO();
                            vo.itemId = id;
                            vo.num = 1;
                            // Each iteration builds its own vo, so every slot's click handler
                            // shows tips for its own item.
                            obj.gameObject.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                DialogSystem.Instance.ShowItemTipsDialog(vo);
                            }
                          );

                        }
                    }
                }

                if (ret.data["turnTable"] != null)
                {
                    if (ret.data["turnTable"]["once"] != null)
                    {
                        OneTimeDiamondText.text = ret.data["turnTable"]["once"].ToString();
                        onediamond = (int)ret.data["turnTable"]["once"];
                    }
                    if (ret.data["turnTable"]["ten"] != null)
                    {
                        TenTimeDiamondText.text = ret.data["turnTable"]["ten"].ToString();
                        tendiamond = (int)ret.data["turnTable"]["ten"];
                    }
                }
                // ScrollText shows the player's count of item 30009, which StartRotate requires
                // for a draw with isPay 0.
                ScrollText.text = "x" + PackageModel.Instance.GetItemNumById(30009).ToString();
                TitleText.text = LanguageSystem.Instance.getText("TurnTableDialog", "toptitle");

            }, true);

        }

        public void StartRotate(int i, int ispay)
        {
            // Only the local pre-checks differ by mode. A paid single draw needs onediamond. A
            // non-paid single draw needs one item 30009 and otherwise offers a paid draw. Ten
            // draws need tendiamond whatever ispay is. Any other count goes straight to the
            // request.
            if (i == 1 && ispay == 1)
            {
                if (UserModel.Instance.Diamond < onediamond)
                {
                    DialogSystem.Instance.ShowNoDiamondDialog(LanguageSystem.Instance.getText("common", "no diamond"), close);
                    return;
                }
            }
            else if (i == 1 && ispay == 0)
            {
                if (PackageModel.Instance.GetItemNumById(30009) < 1)
                {
                    // The prompt includes the single-draw diamond price. Confirming calls
                    // StartRotate(1, 1), which runs the diamond check again.
                    DialogSystem.Instance.ShowAffirmDialog(string.Format(LanguageSystem.Instance.getText("TurnTableDialog", "diamondcontent"), onediamond), 
                        LanguageSystem.Instance.getText("dialog", "tip title"), () => StartRotate(1, 1));

                    

                    return;
                }
            }
            else if (i == 10)
            {
                if (UserModel.Instance.Diamond < tendiamond)
                {
                    DialogSystem.Instance.ShowNoDiamondDialog(LanguageSystem.Instance.getText("common", "no diamond"), close);
                    return;
                }

            }


            WWWForm form = new WWWForm();
            form.AddField("number", i);
            form.AddField("isPay", ispay);

            HTTP.JsonAct("?act=TurnTable.drawItem", form, delegate (GameResponse ret)
            {
                Debug.LogError("++++++++++++++++" + ret.data.ToJson());
                if (ret.Data.Contains("packageChange"))
                {
                    PackageModel.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
                }
                ScrollText.text = "x" + PackageModel.Instance.GetItemNumById(30009).ToString();
                // The draw response replaces number with the prizes to animate. Rotate(0) starts
                // the first spin; the lines below then lock the mask, hide StartBtn and disable
                // both buttons until the last spin ends.
                number = ret.data["turnTable"].asList();
                Rotate(0);
                if (transform.Find("BackMask") != null)
                {
                    transform.Find("BackMask").gameObject.GetComponent<EventTrigger>().enabled = false;

                }
                StartBtn.gameObject.SetActive(false);

                OneTimeButton.enabled = false;
                TenTimeButton.enabled = false;


            }, true);


        }

        public void Rotate(int i)
        {
            if (i < number.Count)
            {
                // Example: if number[i] equals awards[2], index is 3 and addangle is 135.
                index = awards.IndexOf(number[i]) + 1;

                addangle = index * 45;

                Debug.LogError("addangle" + addangle);
                begain = Pointer.transform.localEulerAngles.z % (360);
                // The first spin lasts 5 seconds with -(3600 + addangle), e.g. -3735 for addangle
                // 135; each later spin lasts 1 second with -(360 + addangle). Each completion
                // callback advances i and calls Rotate again, so the spins play one after another.
                if (i == 0)
                {
                    Pointer.transform.DOLocalEulerAnglesFromSelfAngle(-(3600 + addangle), 5)
         .SetEase(curve).OnComplete(() =>
         {
             i++;
             Rotate(i);
         });
                }
                else
                {
                    Pointer.transform.DOLocalEulerAnglesFromSelfAngle(-(360 + addangle), 1)
         .SetEase(curve).OnComplete(() =>
         {
             i++;
             Rotate(i);
         });
                }

            }
            else
            {
                // After the last result, the awards are requested and shown with a callback that
                // also slides them as a top message. The controls are re-enabled immediately,
                // without waiting for that response.
                HTTP.JsonAct("?act=TurnTable.getAward", null, delegate (GameResponse ret)
                {
                    Debug.LogError("获得十次的抽奖奖品" + ret.data.ToJson());
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],
                        LanguageSystem.Instance.getText("TurnTableDialog", "getawardtitle"),
                        LanguageSystem.Instance.getText("common", "get item"), () =>
                        {
                            Galletor.Hunter.Controller.TopMsg.TopMsgController.Instance.ShowSlide(ret.data["award"]);
                        }, false, false, true);
                }, true);

                if (transform.Find("BackMask") != null)
                {

                    transform.Find("BackMask").gameObject.GetComponent<EventTrigger>().enabled = true;

                }

                StartBtn.gameObject.SetActive(true);

                OneTimeButton.enabled = true;
                TenTimeButton.enabled = true;



            }
        }
    }

}
