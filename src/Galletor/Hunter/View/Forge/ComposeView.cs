/*
 * Drives the gem-compose panel of the forge, switching between three child panels: choose a gem,
 * compose details, and a max-level state for gems with no recipe. SetChooseEndView looks up the
 * recipe for the chosen gem. It fills the source and target icons, success chance, material count
 * and gold price, then rewires both buttons. ComposeClick sends the compose request for the recipe
 * stored by the last SetChooseEndView, so that method must run first. The reply updates the
 * package, plays a win or lose effect, and after the effect refreshes this panel and the forge
 * list. The red-dot notices are refreshed right away.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Common;

namespace Galletor.Hunter.View.Forge
{
    /// <summary>
    /// 锻造-合成
    /// </summary>
    public class ComposeView : MonoBehaviour
    {
        /// <summary>
        /// SetGOActive is called with 0 (choose), 1 (compose details) and 2 (max level), so the
        /// array needs at least three slots; null slots are skipped when hiding.
        /// </summary>
        public GameObject[] ComposeGO;
        public Activity.ItemIconView ChooseItemIV;

        private Action<PackageInfoVO> callback;     //宝石tips 选择下一颗宝石  回调方法

        public Activity.ItemIconView AdvanceBeforeIV;
        public Activity.ItemIconView AdvanceAfterIV;

        public Text ProbabilityText;
        public Text MaterialText;
        public Text PriceText;

        public Button ComposeBtn;
        public Button OneUseBtn;

        private ComposeVO chooseGemInfo;            //合成信息
        /// <summary>
        /// The gem last shown as material; ComposeClick's reply passes it back to SetChooseEndView
        /// to redraw counts after the effect.
        /// </summary>
        private PackageInfoVO chooseGem;
        /// <summary>
        /// True from the start of CreateEffect until the delayed destroy of the effect object.
        /// </summary>
        private bool isShowEffect = false;
        public Activity.ItemIconView ItemMaxIV;

        void Awake()
        {
            Transform trans = this.transform;

            // Each path must match the prefab hierarchy; if a child is renamed, Find returns null
            // and the GetComponent call throws.
            trans.Find("ChooseCompoundGemView/IntroduceTxt").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "compose choose tips");
            trans.Find("CompoundGemMaxView/IntroText").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "compose max tips");
            trans.Find("CompoundGemView/Info/UseInfo/probability").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "compose probability");
            trans.Find("CompoundGemView/Info/UseInfo/material").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "material");
            trans.Find("CompoundGemView/Info/UseInfo/price").GetComponent<Text>().text = LanguageSystem.Instance.getText("forge", "price");
            trans.Find("CompoundGemView/UseBtn/streng").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "hecheng");
            trans.Find("CompoundGemView/OneUseBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "yijianhecheng");
        }

        /// <summary>
        /// Shows the choose panel and gives the add icon a click handler with an empty body.
        /// </summary>
        public void InitChooseView()
        {
            SetGOActive(0);

            ChooseItemIV.InitAddIcon((obj) =>
            {
            });
        }
        /// <summary>
        /// Also passed as the selection callback of the gem list dialog opened from the max-level
        /// icon.
        /// </summary>
        public void ChooseItemEnd(PackageInfoVO item)
        {
            SetChooseEndView(item);
        }

        /// <summary>
        /// Same as ChooseItemEnd, but first keeps the given callback in the field.
        /// </summary>
        public void ChooseGemItemEnd(PackageInfoVO item, Action<PackageInfoVO> _callback)
        {
            //宝石tips 选择下一颗宝石  回调方法
            callback = _callback;

            SetChooseEndView(item);
        }


        /// <summary>
        /// Panel 1 is shown first; if the gem has no recipe, SetMaxView switches straight to panel
        /// 2 and the compose state below is left unchanged.
        /// </summary>
        public void SetChooseEndView(PackageInfoVO item)
        {
            SetGOActive(1);

            // The recipe is keyed by the item id as a string; null means this gem cannot be
            // composed further.
            ComposeVO compose = StaticHttpData.Instance.GetComposeByFirstItem(item.itemId.ToString());
            if (compose == null)
            {
                SetMaxView(item);
                return;
            }

            // Stored only when a recipe exists, so ComposeClick always works on the last gem that
            // had one.
            chooseGemInfo = compose;
            chooseGem = item;

            //材料
            AdvanceBeforeIV.Init(item, (info, obj) =>
            { }, false, 0);

            //目标
            PackageInfoVO nextGemInfo = new PackageInfoVO();
            // com_item_id is a numeric string; a non-numeric value makes int.Parse throw before
            // any UI is filled.
            nextGemInfo.itemId = int.Parse(compose.com_item_id);
            nextGemInfo.num = 1;
            nextGemInfo.level = 1;          //宝石默认显示1级属性
            AdvanceAfterIV.Init(nextGemInfo, (info, obj) =>
            {
                DialogSystem.Instance.ShowItemTipsDialog(info, null, PropsController.PropsButton.NullBtn, null);
            }, false, 0);
            AdvanceBeforeIV.transform.Find("NameText").GetComponent<Text>().text = item.ItemVO.name;
            AdvanceAfterIV.transform.Find("NameText").GetComponent<Text>().text = nextGemInfo.ItemVO.name;
            // chance is shown as stored plus a percent sign, e.g. 30 becomes "30%".
            ProbabilityText.text = compose.chance + "%";

            // item1_id holds an id and a count joined by '_', and only the part after the first
            // '_' is used; "50001_3" gives needNum 3. A value without '_' throws
            // IndexOutOfRangeException.
            int needNum = int.Parse(compose.item1_id.Split('_')[1]);
            long hasNum = PackageModel.Instance.GetItemNumById(item.itemId, true);

            // Green when the player holds enough, red otherwise; holding 2 with 3 needed shows a
            // red "（2/3）".
            string color = hasNum >= needNum ? "#57F10B" : "#E41401";
            MaterialText.text = string.Format("{0}<color={1}>（{2}/{3}）</color>", item.ItemVO.name, color, hasNum, needNum);

            // The same green/red rule, comparing the player's gold with the recipe's gold cost.
            color = UserModel.Instance.Gold >= compose.gold ? "#57F10B" : "#E41401";
            PriceText.text = string.Format("<color={0}>{1}</color>", color, compose.gold);

            // Listeners are cleared before adding because this method runs again after every
            // compose; otherwise each refresh would stack one more handler and one click would
            // send several requests.
            ComposeBtn.onClick.RemoveAllListeners();
            ComposeBtn.onClick.AddListener(() => ComposeClick());

            OneUseBtn.onClick.RemoveAllListeners();
            OneUseBtn.onClick.AddListener(() => ComposeClick(1));
        }

        #region 一键合成

        /// <summary>
        /// i is 0 for a single compose and 1 for one-click compose. The "type" field is added only
        /// when i is non-zero, so a single compose sends just sid.
        /// </summary>
        private void ComposeClick(int i=0)
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", chooseGemInfo.sid);

            if (i != 0)
            {
                form.AddField("type", i);
            }

            // The target id picks an analytics value from ranges of nine ids each. For example,
            // 50015 falls in 50012–50020. The ranges do not overlap, so at most one event is sent,
            // and ids between ranges, such as 50011, send none.
            if (i == 0)
            {
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50002) && (int.Parse(chooseGemInfo.com_item_id) <= 50010))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_LifeStroneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50012) && (int.Parse(chooseGemInfo.com_item_id) <= 50020))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_MpStroneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50022) && (int.Parse(chooseGemInfo.com_item_id) <= 50030))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_AttackStroneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50032) && (int.Parse(chooseGemInfo.com_item_id) <= 50040))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_ArmorStroneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50042) && (int.Parse(chooseGemInfo.com_item_id) <= 50050))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_HitStroneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50052) && (int.Parse(chooseGemInfo.com_item_id) <= 50060))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_DodgeStroneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50062) && (int.Parse(chooseGemInfo.com_item_id) <= 50070))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_CritLifeStroneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50072) && (int.Parse(chooseGemInfo.com_item_id) <= 50080))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_UncritStroneCompound);
                }
            }
            else if (i == 1)
            {
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50002) && (int.Parse(chooseGemInfo.com_item_id) <= 50010))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_LifeStroneOneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50012) && (int.Parse(chooseGemInfo.com_item_id) <= 50020))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_MpStroneOneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50022) && (int.Parse(chooseGemInfo.com_item_id) <= 50030))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_AttackStroneOneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50032) && (int.Parse(chooseGemInfo.com_item_id) <= 50040))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_ArmorStroneOneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50042) && (int.Parse(chooseGemInfo.com_item_id) <= 50050))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_HitLifeStroneOneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50052) && (int.Parse(chooseGemInfo.com_item_id) <= 50060))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_DodgeStroneOneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50062) && (int.Parse(chooseGemInfo.com_item_id) <= 50070))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_CritStroneOneCompound);
                }
                if ((int.Parse(chooseGemInfo.com_item_id) >= 50072) && (int.Parse(chooseGemInfo.com_item_id) <= 50080))
                {
                    AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Compound, AnalySdkValue.ForgeView_Compound_UncritStroneOneCompound);
                }


            }

            // The reply is handled in the order: package update, then a sound and effect, then,
            // after the effect ends, a view refresh.
            HTTP.JsonAct("?act=Equip.compose", form, (ret) =>
            {
                bool flag = ret.data["flag"].GetType<bool>();

                // packageChange is optional; it is applied before the effect so the counts read in
                // the effect callback already reflect this compose.
                if (ret.Data.Contains("packageChange"))
                {
                    PackageModel.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
                }

                // Success and failure differ only in the sound and the effect prefab; both
                // branches refresh the same way once the effect finishes.
                if (flag)
                {
                    AudioManager.Instance.PlayStWin();
                    CreateEffect("VFX/u_hcc", transform.parent.gameObject, () =>
                    {
                        // Redraws with the same gem so the material count and colors show the new
                        // stock. If none of that gem is left, ForgeController.ComposeBtn is called
                        // instead of reloading the list with the spent gem.
                        SetChooseEndView(chooseGem);
                        long gemNum = PackageModel.Instance.GetItemNumById(chooseGem.itemId, true);
                        if (gemNum > 0)
                        {
                            ForgeController.Instance.InitWeaponList(chooseGem);
                        }
                        else
                        {
                            ForgeController.Instance.ComposeBtn();
                        }
                    });
                }
                else
                {
                    AudioManager.Instance.PlayStLose();
                    CreateEffect("VFX/u_hcs", transform.parent.gameObject, () =>
                    {
                        SetChooseEndView(chooseGem);
                        long gemNum = PackageModel.Instance.GetItemNumById(chooseGem.itemId, true);
                        if (gemNum > 0)
                        {
                            ForgeController.Instance.InitWeaponList(chooseGem);
                        }
                        else
                        {
                            ForgeController.Instance.ComposeBtn();
                        }
                    });
                }

                Debug.Log("hohohohohohoho"+chooseGem.itemId);
                //红点提示 合成背包、排行榜
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_string_Compound.ToString(), ForgeController.Instance.ValidateShowBulidCompoundBtn(null));
                // These notices run as soon as the reply arrives, before the effect ends and
                // before the panel is redrawn.
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ForgeController.Instance.ValidateShowBulidLeaderBoardBtn(null));
            }, true, false);
        }




        #endregion 

        #region 满级状态

        /// <summary>
        /// Shows panel 2; clicking the icon opens the gem list dialog, whose choice returns through
        /// ChooseItemEnd and so back into SetChooseEndView.
        /// </summary>
        private void SetMaxView(PackageInfoVO item)
        {
            SetGOActive(2);

            ItemMaxIV.Init(item, (info, obj) =>
            {
                DialogSystem.Instance.ShowGemListDialog(null, true, ChooseItemEnd);
            }, false, 0);
            ItemMaxIV.transform.Find("NameText").GetComponent<Text>().text = item.ItemVO.name;
        }

        #endregion

        #region 界面动画

        /// <summary>
        /// Hides every panel, then shows only the one at index num; num must be a valid index of
        /// ComposeGO.
        /// </summary>
        private void SetGOActive(int num)
        {
            foreach (var go in ComposeGO)
            {
                if (go != null)
                    go.SetActive(false);
            }

            if (ComposeGO[num] != null)
                ComposeGO[num].SetActive(true);
        }

        #endregion 

        #region 加载合成特效
        /// <summary>
        /// 加载合成特效 路径
        /// </summary>
        private void CreateEffect(string VFXPath,GameObject parent, Action CallBack = null)
        {
            isShowEffect = true;                       //特效播放中
            // The prefab is loaded by path and instantiated each time; nothing is pooled.
            var originalPrefab = ResourcesUtil.Load(VFXPath);
            GameObject VFX_UI = Instantiate(originalPrefab) as GameObject;
            // With no parent the effect stays at scene root; with one, the local transform resets
            // below place it at the parent's origin at unit scale.
            if (parent != null)
            {VFX_UI.transform.SetParent(parent.transform);}
            VFX_UI.transform.localScale = Vector3.one;
            VFX_UI.transform.localPosition = Vector3.zero;
            VFX_UI.transform.localEulerAngles = Vector3.zero;
            // The lifetime equals the duration of the ParticleSystem on the prefab root; a prefab
            // without one there makes this line throw.
            float time = VFX_UI.GetComponent<ParticleSystem>().duration;
            // After that delay the effect is destroyed and the flag cleared, and only then is
            // CallBack run, so the view refresh happens after the effect is gone.
            M6Main.Instance.DelayExecute(time, () =>
            {
                Destroy(VFX_UI);
                isShowEffect = false;         //特效播放结束
                if (CallBack != null)
                {
                    CallBack();
                }
            });
        }


        #endregion
    }
}
