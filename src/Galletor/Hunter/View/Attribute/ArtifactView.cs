/*
 * Drives the artifact advancement screen: it localises its fixed labels once, shows the screen for
 * the chosen artifact type, and fills the blessing progress bar, the consumable item slot and
 * advance particle effects. Show(type) records the type that the tips button and the rest of the
 * partial class read, and then triggers UpdateArtifact(false) to refresh the data. Hiding the
 * screen stops any running auto-advance through ArtifactController and releases the artifact held
 * by the 3D UI camera. Only one UI effect is tracked at a time, in UIEffect, together with its
 * completion callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/ArtifactView")]
    public partial class ArtifactView : SceneBase
    {
        public Button Btn_Return;

        public ImgStrView Isv_power; //战力Text
        public ImgStrView Isv_Add;

        public MyText Img_ArtifactName; //神器名
        public UVImage UVI_ArtifactAdvanceLevel;

        public Text gold; //到达该阶需要的金币

        public Slider Slider_Progress; //进度条
        public Text Txt_Progress; //进度文字

        public Text Txt_Consume; //当前消耗物品的数量

        public Toggle Toggle_AutoBuy; //是否自动购买

        public Button Btn_Advance; //神器升阶按钮
        public Button Btn_AutoAdvance; //自动升阶按钮
        public Button Btn_StopAutoAdvance; //停止自动升阶按钮
        public Button Btn_DiamondAdvance;

        public GameObject Strone;

        public Button Btn_Tips; //提示

        private Vector3 _isvAddInitPosition;
        private Vector3 _oldposition;

        private int _curProgessValue;
        private int _lastProgessValue;

        /// <summary>
        /// Set only by Show(ArtifactType). The tips button picks its counter from it when clicked,
        /// so the dialog follows the most recent type.
        /// </summary>
        private ArtifactType _type; //标签里面的类型

        private UI3DCamera _ui3dCamera;

        private readonly UserModel _userModel = Singleton<UserModel>.Instance;
        public ArtifactType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Looks up the scene's UI3DCamera lazily on first access and caches it in _ui3dCamera.
        /// </summary>
        private UI3DCamera ui3dCamera
        {
            get { return _ui3dCamera ?? (_ui3dCamera = FindObjectOfType<UI3DCamera>()); }
        }

        DG.Tweening.Tweener _addTweener;

        protected override void Awake()
        {
            // Stores the resting position of the gain indicator before any animation moves it, so
            // ENextToHide can put it back.
            _oldposition = Isv_Add.transform.localPosition;
            base.Awake();
            // Each label below is filled from the "artifact" or "button" language tables once per
            // instance. Their text does not change when the type changes.
            Toggle_AutoBuy.transform.Find("Label").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("artifact", "AdvanceAutoLabel");
            CachedTransform.Find("Bottom2/consume/price").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("artifact", "comsumegold");

            string path = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            UVI_ArtifactAdvanceLevel.GetComponent<UnityEngine.UI.RawImage>().texture = ResourcesUtil.LoadSprite(path).texture;
            path = ResourceManager.GetPath(false, true, "Attribute/zi_zuanshijinejie");
            CachedTransform.Find("Bottom2/DiamondAdvanceBtn/Image").GetComponent<UnityEngine.UI.MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_zuanshijinejie");
            path = ResourceManager.GetPath(false, true, "Attribute/zi-tingzhijinjie");
            CachedTransform.Find("Bottom2/StopAutoAdvanceBtn/Image").GetComponent<UnityEngine.UI.MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-tingzhijinjie");
            path = ResourceManager.GetPath(false, true, "Attribute/zi-kaishijinjie");
            CachedTransform.Find("Bottom2/AdvanceBtn/Image").GetComponent<UnityEngine.UI.MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-kaishijinjie");
            path = ResourceManager.GetPath(false, true, "Attribute/zi-zidongjinjie");
            CachedTransform.Find("Bottom2/AutoAdvanceBtn/Image").GetComponent<UnityEngine.UI.MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-zidongjinjie");
            path = ResourceManager.GetPath(false, true, "Attribute/zi-fanhui");
            CachedTransform.Find("ReturnBtn/Image").GetComponent<UnityEngine.UI.MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-fanhui");
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhanli");
            CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path); //战力
        }

        protected override void OnHide()
        {
            base.OnHide();
            (Controller as ArtifactController).StopAutoAdvance();

            // Checks the cached field rather than the ui3dCamera property, so hiding never starts
            // a scene search; the release only runs if the camera was looked up earlier.
            if (_ui3dCamera)
            {
                _ui3dCamera.DestoryArtifact(this);
            }
        }

        public void Show(ArtifactType type)//这个是表示角标显示出来的类型 AllArtifactVo
        {
            Isv_Add.gameObject.SetActive(false);
            _isvAddInitPosition = Isv_Add.transform.localPosition;
            _type = type;//脚本里的类型

            // Clearing the listeners first means repeated Show calls leave exactly one tips
            // handler on the button.
            Btn_Tips.onClick.RemoveAllListeners();
            Btn_Tips.onClick.AddListener(delegate ()
            {
                int tmptime;
                // Eternal and mount have their own counters. Every other type uses the likewise
                // counter.
                switch (_type)
                {
                    case ArtifactType.eternal:
                        tmptime = _userModel.ArtifactValues.tmpeternalsch;
                        break;
                    case ArtifactType.mount:
                        tmptime = _userModel.ArtifactValues.tmpmountsch;
                        break;
                    default:
                        tmptime = _userModel.ArtifactValues.tmplikewisesch;
                        break;
                }

                DateTime curDate = DateTime.Today;
                curDate = curDate + new TimeSpan(1, 0, 0, 0); //去到明天0点0分0秒
                // 621355968000000000 is the .NET tick count at the Unix epoch, and there are ten
                // million ticks per second, so this turns next local midnight into Unix seconds,
                // comparable with TimeManager.NowServer.
                long timestamp = (curDate.ToUniversalTime().Ticks - 621355968000000000L) / 10000000; //转化时间戳
                // Seconds left until midnight, measured against server time. For example, with
                // 5,400 seconds left the dialog shows 1 hour, 30 minutes and 0 seconds.
                TimeSpan span0 = new TimeSpan(0, 0, (int)(timestamp - TimeManager.NowServer));

                var str = Singleton<LanguageSystem>.Instance.getText("artifact", "Progress Tips");
                str += "\n\n";
                str += Singleton<LanguageSystem>.Instance.getReplaceTxt("artifact", "Progress Tips2",
                                                                               tmptime,
                                                                               span0.Hours,
                                                                               span0.Minutes,
                                                                               span0.Seconds
                                                                               );
                DialogSystem.Instance.ShowTipsDialog(str);
            });
            Show();
        }

        void Show()
        {
            // The base show must run before UpdateArtifact(false), which fills the widgets without
            // animation.
            base.Show();
            UpdateArtifact(false);
        }

        /// <summary>
        /// 设置进度条
        /// </summary>
        /// <param name="current"></param>
        /// <param name="tmpSch"></param>
        /// <param name="max"></param>
        /// <param name="isChange"></param>
        public void SetProgress(double current, int tmpSch, double max, bool isChange)
        {
            // Guards against dividing by zero: with no maximum, the bar is empty and the label
            // shows a green 0 instead of a ratio.
            if (max == 0)
            {
                Slider_Progress.value = 0;
                Txt_Progress.text = Singleton<LanguageSystem>.Instance.getText("artifact", "current blessP") + "<color=#00ff00>0</color>";
            }
            else
            {
                // Normalised fill for the slider, for example current 30 of max 120 gives 0.25.
                float newone = (float)(current / max);
                // When isChange is true, the bar animates to the new value over 0.6 seconds
                // through DOTween. Otherwise it jumps there, as on the first display.
                if (isChange)
                {
                    Slider_Progress.DOValue(newone, 0.6f);
                }
                else
                {
                    Slider_Progress.value = newone;
                }

                Txt_Progress.text = string.Format(Singleton<LanguageSystem>.Instance.getText("artifact", "current blessP") + " ({0}/{1})", current, max);
            }
        }

        /// <summary>
        /// 设置道具信息
        /// </summary>
        private void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {
            Image icon = IconGO.transform.Find("Image").GetComponent<Image>();
            // An icon value of "0" falls back to the item_1 sprite.
            if (Info.icon == "0")
            {
                icon.overrideSprite = ResourcesUtil.Load(string.Format("icon/item_{0}", 1), typeof(Sprite)) as Sprite;
            }
            else
            {
                icon.overrideSprite = ResourcesUtil.Load(string.Format("icon/{0}", Info.icon),
                                                           typeof(Sprite)) as Sprite;
            }
            icon.SetNativeSize();
            // Anchors are centred after SetNativeSize so the icon keeps its native size in the
            // middle of the frame.
            icon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            icon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            // Quality 0 to 5 selects the frame sprite. Any other quality leaves the frame as it
            // was.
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
                default:
                    break;
            }
            // The tips payload is built now with the count passed in, so the click shows the
            // values from this call.
            var pi = new Model.Package.PackageInfoVO();
            pi.itemId = Info.itemId;
            pi.num = num;

            // Listeners are replaced, not added to, because this slot is refilled on every
            // refresh.
            IconGO.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            IconGO.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                DialogSystem.Instance.ShowItemTipsDialog(pi);
            });
        }

        /// <summary>
        /// 神器升阶特效
        /// </summary>
        /// <param name="VFXPath">Path.</param>
        /// <param name="parent">Parent.</param>
        public void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null)
        {
            // The prefab is expected to have a ParticleSystem on its root; its duration decides
            // when the effect is removed.
            UnityEngine.Object obj = ResourcesUtil.Load(VFXPath);
            // Stored in the single UIEffect slot, so DestoryEffect and the delayed cleanup act on
            // the newest effect.
            UIEffect = Instantiate(obj) as GameObject;
            this.EffectCallBack = CallBack;
            // With no parent, the effect stays at the root, and the local transform resets below
            // apply in that space.
            if (parent != null)
            {
                UIEffect.transform.SetParent(parent.transform);
            }
            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;
            float t = UIEffect.GetComponent<ParticleSystem>().duration;
            // Schedules automatic removal once one particle cycle has played.
            M6Main.Instance.DelayExecute(t, () =>
            {
                // DestoryEffect may already have run and nulled the field, for example from a
                // manual call, so the delayed removal then does nothing.
                if (UIEffect == null) return;
                DestoryEffect();
            });
        }

        public void DestoryEffect()
        {
            // The callback is read after the object is destroyed and then cleared, so each
            // effect's callback fires at most once.
            Destroy(UIEffect);
            UIEffect = null;
            if (EffectCallBack != null)
            {
                EffectCallBack();
            }
            EffectCallBack = null;
        }

        /// <summary>
        /// 隐藏效果回调
        /// </summary>
        void ENextToHide()
        {
            // Restores the position captured in Awake and hides the indicator, ready for its next
            // animated appearance.
            Isv_Add.transform.localPosition = _oldposition;
            Isv_Add.gameObject.SetActive(false);
        }

        private GameObject UIEffect;

        private Action EffectCallBack;
    }
}
