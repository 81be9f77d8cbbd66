/*
 * Screen for viewing and raising one god pet. It shows the pet's stars, advance level, power and
 * 3D model, and switches its bottom panel between star-up, advance and fully-maxed layouts.
 * ShowGodHead stores the GodHeadVO and picks the layout from the star count and the static level
 * table. Each layout then calls SetGodHeadInfo to refresh the stars, name, power and model.
 * SetProgress and CreateEffect animate the star-up bar and its particles, and OnHide stops auto
 * star-up on the GodHeadController and removes the model.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Shop;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Model.Package;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/GodHeadView")]
    public partial class GodHeadView : SceneBase
    {
        public Button Btn_Return;
        public Text Txt_Fighting; //战力
        public Text Txt_Defense; //防御
        public Text Txt_Life; //生命
        public ImgStrView Isv_power;
        public ImgStrView Isv_Add;

        //星数
        public UVImage UVI_GodHeadAdvanceLevel;//神宠等级

        public GameObject GO_StarList;

        public Slider Slider_Progress; //进度条
        public Text Txt_Progress; //进度详情
        public Text Txt_Consume; //消耗
        public GameObject ConsumeItem; //消耗道具

        public Toggle Toggle_AutoBuy; //自动购买

        public Button Btn_StarUp;//升星
        public Button Btn_Advance;//进阶

        public Button Btn_AutoAdvance;//开始自动升星
        public Button Btn_StopAutoAdvance;//停止自动升星

        private GameObject UIEffect;

        public Text Name;
        public Text MaxText;

        /// <summary>
        /// The local position of Isv_Add, captured each time ShowGodHead runs.
        /// </summary>
        private Vector3 _isvAddInitPosition;
        private GodHeadVO _godHead;
        //神宠模型挂点
        private UI3DCamera ui3dCamera
        {
            // Searches the scene for the camera on first use and reuses the cached reference after
            // that.
            get { return _ui3dCamera ?? (_ui3dCamera = FindObjectOfType<UI3DCamera>()); }
        }

        private UI3DCamera _ui3dCamera;

        /// <summary>
        /// Sets the localized captions and loads the advance-level texture and power-label sprite
        /// once. Each child path searched here must exist in the view's prefab, or the chained
        /// GetComponent call fails.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            //自动购买
            Toggle_AutoBuy.transform.Find("Label").GetComponent<Text>().text = LanguageSystem.Instance.getText("GodHeadView", "autobuy");

            string path = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            UVI_GodHeadAdvanceLevel.GetComponent<RawImage>().texture = ResourcesUtil.LoadSprite(path).texture;

            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhanli");
            CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi-fanhui");
            CachedTransform.Find("ReturnBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-fanhui");

            path = ResourceManager.GetPath(false, true, "Martial/zi_shengxing");
            CachedTransform.Find("Bottom2/StarUpBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_shengxing");

            path = ResourceManager.GetPath(false, true, "Forge/zi-jinjie-red");
            CachedTransform.Find("Bottom2/AdvanceBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-jinjie-red");

            path = ResourceManager.GetPath(false, true, "Martial/zi_zidongshengxing");
            CachedTransform.Find("Bottom2/AutoAdvanceBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_zidongshengxing");

            path = ResourceManager.GetPath(false, true, "Martial/zi_tingzhishengxing");
            Btn_StopAutoAdvance.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_tingzhishengxing");
        }

        /// <summary>
        /// Auto star-up is stopped on the controller each time the view hides. The backing field is
        /// checked instead of the ui3dCamera property, so hiding never starts a scene search. Only
        /// a camera already found by SetGodHeadInfo is told to remove this view's model.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();
            (Controller as GodHeadController).StopAutoAdvance();
            if (_ui3dCamera)
            {
                _ui3dCamera.HideGodHead(this);
            }
        }

        /// <summary>
        /// 显示神武界面
        /// </summary>
        public void ShowGodHead(GodHeadVO godHead)
        {
            // Hides the power-increase number and records its position before any layout change.
            Isv_Add.gameObject.SetActive(false);
            _isvAddInitPosition = Isv_Add.transform.localPosition;
            _godHead = godHead;
            Debug.Log("kihfkshfkshfwi" + _godHead.godHood.ini_id + _godHead.godHood.lv);

            var dataGodHeadUP = StaticHttpData.Instance.GetGodHeadLvById(_godHead.godHood.ini_id, _godHead.godHood.lv);

            Debug.Log("jjjjjjjjjjjjjj" + dataGodHeadUP.next_lv);

            // Ten stars plus a next level in the table means the pet must advance. Ten stars with
            // next_lv 0 means it is fully maxed. Fewer than ten stars gives the star-up layout.
            // For example, star 10 at a level whose row has next_lv 4 goes to ShowAdvance.
            if (_godHead.godHood.star == 10 && dataGodHeadUP.next_lv != 0)
            {
                ShowAdvance();
            }
            else if (_godHead.godHood.star == 10 && dataGodHeadUP.next_lv == 0)
            {
                SetMaxLv();
            }
            else
            {
                ShowLvUp();
            }

            Show();
        }

        #region 物品信息
        /// <summary>
        /// Fills an item slot. The icon comes from icon/ plus the item's icon name, and an icon of
        /// "0" falls back to icon/item_1. The frame comes from quality 0 to 5; any other quality
        /// leaves the frame sprite as it was. Clearing listeners before adding means repeated calls
        /// keep exactly one tooltip handler, which shows the item with the required count num.
        /// </summary>
        private void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {
            Image image = IconGO.transform.Find("Image").GetComponent<Image>();
            if (Info.icon == "0")
            {
                image.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                image.overrideSprite = ResourcesUtil.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;
            }

            // Native size plus centered anchors keep the icon at its own pixel size in the middle
            // of the slot.
            image.SetNativeSize();
            image.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            image.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);

            switch (Info.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    break;
            }

            var StroneModel = new PackageInfoVO();
            StroneModel.itemId = Info.itemId;
            StroneModel.num = num;
            IconGO.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            IconGO.gameObject.GetComponent<Button>().onClick.AddListener(
                   () => { DialogSystem.Instance.ShowItemTipsDialog(StroneModel, null, PropsController.PropsButton.NullBtn); }
                 );

        }
        #endregion

        #region 升级
        /// <summary>
        /// 显示升星
        /// </summary>
        public void ShowLvUp()
        {
            // Undoes what SetMaxLv changes: interactability, grey material and grey caption on the
            // three star-up buttons, and the hidden cost row. ShowAdvance does not clear this grey
            // state.
            Btn_StarUp.interactable = true;
            Btn_StopAutoAdvance.interactable = true;
            Btn_AutoAdvance.interactable = true;

            Txt_Consume.gameObject.gameObject.SetActive(true);
            CachedTransform.Find("Bottom2/consumebg").gameObject.SetActive(true);
            MaxText.gameObject.SetActive(false);

            Slider_Progress.gameObject.SetActive(true);
            Btn_StarUp.gameObject.SetActive(true);
            // Only one of the start and stop buttons is shown, chosen by whether the controller is
            // auto-advancing.
            bool isAutoAdvance=(Controller as GodHeadController).IsAutoAdvance;
            Btn_AutoAdvance.gameObject.SetActive(!isAutoAdvance);
            Btn_StopAutoAdvance.gameObject.SetActive(isAutoAdvance);


            Btn_StarUp.GetComponent<Image>().material = null;
            Btn_StarUp.transform.GetChild(0).GetComponent<MyText>().SetGrey(false);
            Btn_AutoAdvance.GetComponent<Image>().material = null;
            Btn_AutoAdvance.transform.GetChild(0).GetComponent<MyText>().SetGrey(false);
            Btn_StopAutoAdvance.GetComponent<Image>().material = null;
            Btn_StopAutoAdvance.transform.GetChild(0).GetComponent<MyText>().SetGrey(false);

            Btn_Advance.gameObject.SetActive(false);
            Toggle_AutoBuy.gameObject.SetActive(true); //自动购买
            Slider_Progress.transform.Find("ProgressTips").GetComponent<Button>().onClick.RemoveAllListeners();


            UpdateGodHead(false);
            // The cost row sits at y -80 in this layout; SetAdvanceInfo moves it to -60.
            Txt_Consume.gameObject.transform.localPosition = new Vector3(150, -80f, 0);
            CachedTransform.Find("Bottom2/consumebg").transform.localPosition = new Vector3(-129, -80f, 0);
            SetGodHeadInfo();
        }

        /// <summary>
        /// 满级显示
        /// </summary>
        public void SetMaxLv()
        {

            // The star-up buttons stay visible but greyed and non-interactive, and MaxText
            // replaces the cost row.
            Slider_Progress.gameObject.SetActive(false); //进度条
            Btn_StarUp.gameObject.SetActive(true);//升星

            Btn_Advance.gameObject.SetActive(false);//进阶

            Btn_StarUp.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            Btn_StarUp.transform.GetChild(0).GetComponent<MyText>().SetGrey(true);
            Btn_StarUp.interactable = false;


            bool isAutoAdvance=(Controller as GodHeadController).IsAutoAdvance;
            Btn_AutoAdvance.gameObject.SetActive(!isAutoAdvance);
            Btn_StopAutoAdvance.gameObject.SetActive(isAutoAdvance);

            Btn_AutoAdvance.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            Btn_AutoAdvance.transform.GetChild(0).GetComponent<MyText>().SetGrey(true);
            Btn_AutoAdvance.interactable = false;

            Btn_StopAutoAdvance.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            Btn_StopAutoAdvance.transform.GetChild(0).GetComponent<MyText>().SetGrey(true);
            Btn_StopAutoAdvance.interactable = false;

            Toggle_AutoBuy.gameObject.SetActive(false); //自动购买

            //关闭空间 显示满级标示
            Txt_Consume.gameObject.gameObject.SetActive(false);
            CachedTransform.Find("Bottom2/consumebg").gameObject.SetActive(false);
            MaxText.gameObject.SetActive(true);
            MaxText.text = "神宠星级已满";
            SetGodHeadInfo();
        }

        /// <summary>
        /// All three layouts share this method. The model starts at offset (0, -0.4, 12.5), turned
        /// 180° around Y, at scale 1. Each listed ini_id then overrides the angle and scale so its
        /// model faces and fits the camera. An ini_id missing from the switch keeps the defaults.
        /// </summary>
        private void SetGodHeadInfo()
        {

            SetStar();

            UVI_GodHeadAdvanceLevel.SetCur(_godHead.godHood.lv);


            Isv_power.SetValue(_godHead.Power, type: ImgStrView.PivotType.Middle);


            Vector3 offset3 = new Vector3(0, -0.4f, 12.5f);
            Quaternion roation = Quaternion.AngleAxis(180, Vector3.up);
            float scale = 1.0f;

            switch (_godHead.godHood.ini_id)
            {
                case 1001:
                    roation = Quaternion.AngleAxis(176, Vector3.up);
                    scale = 0.9f;
                    break;
                case 2001:
                    roation = Quaternion.AngleAxis(185, Vector3.up);
                    scale = 0.8f;
                    break;
                case 3001:
                    roation = Quaternion.AngleAxis(200, Vector3.up);
                    scale = 0.6f;
                    break;
                case 4001:
                    roation = Quaternion.AngleAxis(182, Vector3.up);
                    scale = 0.6f;
                    break;
                case 5001:
                    roation = Quaternion.AngleAxis(167, Vector3.up);
                    scale = 0.85f;
                    break;
                case 6001:
                    roation = Quaternion.AngleAxis(170, Vector3.up);
                    scale = 0.8f;
                    break;
                case 7001:
                    roation = Quaternion.AngleAxis(180, Vector3.up);
                    scale = 0.6f;
                    break;
                case 8001:
                    roation = Quaternion.AngleAxis(185, Vector3.up);
                    scale = 0.8f;
                    break;
            }
            var GodHeadStarData = StaticHttpData.Instance.GetGodHeadStarByIniId(_godHead.godHood.ini_id, 1, 1);
            var GodHeadById = StaticHttpData.Instance.GetGodHeadByIniId(_godHead.godHood.ini_id);
            // The model asset comes from the static row for this ini_id. This view is passed as
            // owner, the same owner OnHide later hides.
            ui3dCamera.ShowGodhead(GodHeadById.model, offset3, roation, scale, this, 1);
        }

        /// <summary>
        /// 设置星数
        /// </summary>
        private void SetStar()
        {

            // The first star slots get the lit sprite and the rest get the empty one; star 3
            // lights children 0–2 and empties 3–9. GO_StarList needs at least ten children.
            for (int i = 0; i < _godHead.godHood.star; i++)
            {
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/icon_star");
            }

            for (int i = _godHead.godHood.star; i < 10; i++)
            {
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/icon_noStar");
            }

            // The title comes from the controller, and its color is QualityColor indexed by the
            // pet's quality in the static table.
            Name.text = GodHeadController.Instance.GetGodHeadTopName(_godHead.godHood.ini_id);

            #region 设置头衔颜色
            var GodHeadByIniId = StaticHttpData.Instance.GetGodHeadByIniId(_godHead.godHood.ini_id);
            Name.color = TreasureAwardDialog.QualityColor[GodHeadByIniId.quality];
            #endregion

        }

        /// <summary>
        /// Plays the effect on the newest star's slot, child star - 1, so star must be at least 1
        /// here.
        /// </summary>
        private void SetStarLvUPEffect()
        {
            MartialController.Instance.CreateEffect("VFX/u_shengestar", GO_StarList.transform.GetChild(_godHead.godHood.star - 1).gameObject);
        }

        #endregion

        #region 进度条
        /// <summary>
        /// 设置神武升级进度条
        /// </summary>
        public void SetProgress(double current, double max, bool isChange)
        {
            //满级
            if (max == 0)
            {
                // max 0 means there is no next star to fill, so the bar is emptied and the plain
                // progress text is shown.
                Slider_Progress.value = 0;
                Txt_Progress.text = LanguageSystem.Instance.getText("GodHeadView", "Txt_Progress");
            }
            else
            {
                // The fill ratio: current 30 with max 120 gives 0.25. The text below reads the
                // next star's row, id (lv-1)*10+star+1 (lv 2, star 3 gives 14), and shows current
                // against that row's star_exp.
                float value = (float)(current / max);

                //判断是否升级
                if (isChange)
                {
                    //升级
                    if (value < 0.000001F)
                    {
                        // During a change, a ratio near zero is read as a star just gained. The
                        // star effect plays, the bar runs to full over 0.6 s, and on completion it
                        // snaps to the new ratio while the power number animates.
                        SetStarLvUPEffect();
                        Slider_Progress.DOValue(1, 0.6f, false).OnComplete(() => { Slider_Progress.value = value; });
                        Isv_power.SetValue(_godHead.Power, true);
                    }
                    else
                    {
                        // Otherwise the bar only tweens forward; a ratio at or below the current
                        // bar value leaves it as it is.
                        if (value > Slider_Progress.value)
                        {
                            Slider_Progress.DOValue(value, 0.6f, false);
                        }
                    }

                }
                else
                {
                    // Without a change the bar jumps straight to the ratio, with no animation.
                    Slider_Progress.value = value;
                }

                //神宠星级数据
                var StarData = StaticHttpData.Instance.GetGodHeadStarById(((_godHead.godHood.lv - 1) * 10) + _godHead.godHood.star + 1);

                //进度描述
                Txt_Progress.text = LanguageSystem.Instance.getReplaceTxt("GodHeadView", "Txt_Progress_value", current, StarData.star_exp);
            }




        }
        #endregion

        #region 进阶

        /// <summary>
        /// The progress bar and all star-up buttons are hidden, and only the advance button and its
        /// material cost remain.
        /// </summary>
        public void ShowAdvance()
        {
            Txt_Consume.gameObject.gameObject.SetActive(true);
            CachedTransform.Find("Bottom2/consumebg").gameObject.SetActive(true);
            MaxText.gameObject.SetActive(false);

            Slider_Progress.gameObject.SetActive(false);
            Btn_StarUp.gameObject.SetActive(false);
            Btn_AutoAdvance.gameObject.SetActive(false);
            Btn_StopAutoAdvance.gameObject.SetActive(false);

            Btn_Advance.gameObject.SetActive(true);
            Toggle_AutoBuy.gameObject.SetActive(false);


            // Info comes first, then the cost row, which repositions and fills the consumebg slot.
            SetGodHeadInfo();
            SetAdvanceInfo();

        }

        /// <summary>
        /// 设置进阶信息
        /// </summary>
        private void SetAdvanceInfo()
        {
            // Reads the row for the current level to get the item and count that advancing costs.
            var GodHeadUP = StaticHttpData.Instance.GetGodHeadLvById(_godHead.godHood.ini_id, _godHead.godHood.lv);
            Txt_Consume.gameObject.transform.localPosition = new Vector3(150, -60f, 0);
            CachedTransform.Find("Bottom2/consumebg").transform.localPosition = new Vector3(-129, -60f, 0);
            var item = StaticHttpData.Instance.GetItem(GodHeadUP.item_id);
            SetStroneInfo(CachedTransform.Find("Bottom2/consumebg").gameObject, item, GodHeadUP.num);

            // The owned count is green when it covers the requirement and red when short. Owning 3
            // of 5 gives a red "3/5".
            var Stone = PackageModel.Instance.GetItemNumById(item.itemId);
            var colors = string.Empty;
            if (Stone >= GodHeadUP.num)
            {
                colors = string.Format("<color=#00ff00>{0}/{1}</color>", Stone, GodHeadUP.num);
            }
            else
            {
                colors = string.Format("<color=#ff0000>{0}/{1}</color>", Stone, GodHeadUP.num);
            }

            // The item name is tinted by its quality through GodHeadController.qualityColor.
            Txt_Consume.text = LanguageSystem.Instance.getReplaceTxt("GodHeadView", "advanceconsume", GodHeadController.qualityColor[item.quality], item.name, colors);
        }
        #endregion

        #region UIEffect

        /// <summary>
        /// Spawns a particle prefab under parent, or at scene root when parent is null, and resets
        /// its local transform. It then schedules DestoryEffect through M6Main.DelayExecute after
        /// the ParticleSystem's duration. The prefab root must carry a ParticleSystem for that
        /// lookup.
        /// </summary>
        public void CreateEffect(string VFXPath, GameObject parent, System.Action CallBack = null)
        {
            UnityEngine.Object VFXObj = ResourcesUtil.Load(VFXPath);
            UIEffect = UnityEngine.Object.Instantiate(VFXObj) as GameObject;
            // Only the latest effect and callback are held. The delayed call acts on whatever
            // UIEffect holds when it fires, and does nothing if that is already null.
            EffectCallBack = CallBack;

            if (parent != null)
            {
                UIEffect.transform.SetParent(parent.transform);
            }

            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;
            float delayTime = UIEffect.GetComponent<ParticleSystem>().duration;

            M6Main.Instance.DelayExecute(delayTime, () =>
            {
                if (UIEffect == null) return;
                DestoryEffect();
            });
        }

        public void DestoryEffect()
        {
            GameObject.Destroy(UIEffect);
            UIEffect = null;
            // The callback is cleared after it runs, so it fires once per stored effect.
            if (EffectCallBack != null)
            {
                EffectCallBack();
            }
            EffectCallBack = null;
        }

        System.Action EffectCallBack;
        #endregion

        private Tweener _addTweener;

        #region showAdd
        /// <summary>
        /// Hides the power-increase number.
        /// </summary>
        private void aqs()
        {
            Isv_Add.gameObject.SetActive(false);
        }
        #endregion
    }
}
