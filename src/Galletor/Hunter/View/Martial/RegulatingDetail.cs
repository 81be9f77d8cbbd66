/*
 * Drives the acupoint panel. Acupoint sids encode their meridian as sid / 1000 (for example, 1001
 * is in meridian 1), and a next_id of 0 marks the end of the chain. Init loads the lit sids from
 * the server, works out the next point and the meridian to show, then wires the level-up button.
 * LvUpBtn checks level and gold, posts the charge, and on success plays an effect whose callback
 * runs RefreshPanel to advance the state. SetPrice and GetInfoText show the cost and description
 * of the next point. CreateEffect and DestoryEffect keep at most one effect and one pending
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Martial;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Martial
{
    /// <summary>
    /// 调息详情界面
    /// </summary>

    public partial class RegulatingDetail : MonoBehaviour
    {
        public Image TitleImg;

        public GameObject RegulatingPont; // 选穴部分的经脉，部分穴点父节点

        public GameObject RegulatingLine; // 经脉线条图

        public Button LevelUpBtn;       // 升级按钮

        public Text PriceText;          // 升级价格

        public Button LeftBtn;          // 左按键
        public Button RightBtn;         // 右按键

        public PowerNumView PowerGO;        // 数值 总战力

        public Text CurrentInfoText;  // 当前选中的描述

        public GameObject CurrentInfoGO;  // 当前选中的描述

        /// <summary>
        /// Holds the sids of lit acupoints: those returned by the server, plus each one lit later
        /// through RefreshPanel. It stays null until Init's response arrives.
        /// </summary>
        private List<int> _hasRewardSids;

        /// <summary>
        /// The meridian that holds _nextAcupoint, or the last meridian once every point is lit.
        /// </summary>
        private MeridiansVO _nowMeridians;  // 当前经脉信息

        /// <summary>
        /// The sid of the meridian currently drawn. The arrows change it without touching
        /// _nowMeridians. SetButton treats 1 as the lowest value.
        /// </summary>
        private int _currentMeridian;

        private int _nextAcupoint;  // 表示下一个可操作的前置id，会随着操作进行刷新


        /// <summary>
        /// Set to true by Init and the right arrow, and to false by the left arrow.
        /// </summary>
        bool _fromLeft;

        bool _isRegulate;                    // 是否是第一次调息

        /// <summary>
        /// True from CreateEffect until DestoryEffect, and used to decide whether a previous effect
        /// must be destroyed first.
        /// </summary>
        bool isShowEffect = false; // 用于判断当前是否正在播放特效

        private GameObject UIEffect; // 用于存储选取的当前特效

        private System.Action EffectCallBack; // 用于记录特效播放完成之后的回调函数。

        /// <summary>
        /// awake
        /// </summary>
        void Awake()
        {
            // Loads the sprite for the total-power label from the path that ResourceManager
            // builds.
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            transform.Find("Pwoer/Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
        }

        /// <summary>
        /// 外部调用
        /// 获得经脉，穴位的信息
        /// </summary>
        public void Init()
        {
            // The request is asynchronous and all state is set inside its callback. Because the
            // level-up listener is only attached there, LvUpBtn cannot run before the data exists.
            HTTP.JsonAct("?act=Acupoint.main", null, delegate (GameResponse ret)
            {
                // The server lists the lit sids in data["sids"].
                _hasRewardSids = ret.data["sids"].GetType<int[]>().ToList();

                if (_hasRewardSids.Count() > 0)
                {
                    // The highest lit sid is taken as the latest point. Its next_id gives the next
                    // point: for example, a next_id of 2006 selects meridian 2 and a next_id of
                    // 3001 selects meridian 3.
                    _nextAcupoint = StaticHttpData.Instance.GetAcupointBySid(_hasRewardSids.Max()).next_id;
                    int nextMeridianId = _nextAcupoint / 1000;
                    // When next_id is 0, the quotient is 0 and the meridian of the last lit point
                    // is shown instead. For example, a highest sid of 5008 shows meridian 5.
                    if (nextMeridianId == 0) // 即：最后一个穴点已经点亮，下一穴点索引肯定位0，而且最后一个穴点在最后一条经脉中
                        _nowMeridians = StaticHttpData.Instance.GetMeridiansBySid(_hasRewardSids.Max() / 1000);
                    else
                        _nowMeridians = StaticHttpData.Instance.GetMeridiansBySid(nextMeridianId);
                }
                else
                {
                    // With no points lit, the panel starts on meridian 1 with its first point,
                    // 1001.
                    _nowMeridians = StaticHttpData.Instance.GetMeridiansBySid(1);
                    _nextAcupoint = 1001;
                }

                // 隐藏最大经脉的升级按钮
                if (_nextAcupoint == 0)
                {
                    // The button is only ever hidden here, never shown again, so otherwise it
                    // keeps its state from the prefab.
                    LevelUpBtn.gameObject.SetActive(false);
                }

                _currentMeridian = _nowMeridians.sid; // 记录当前显示的经脉信息

                // 设置总战力
                if (PowerGO != null)
                {
                    PowerGO.SetPowerNum(UserModel.Instance.MilitaryPower, 1, true, true);
                }
            //设置升级按钮相应函数
            LevelUpBtn.onClick.RemoveAllListeners();
                // Listeners are cleared first so that repeated Init calls do not make one click
                // run LvUpBtn several times.
                LevelUpBtn.onClick.AddListener(LvUpBtn);    // 强化按键的触发

                _fromLeft = true;
                // Init sets _fromLeft to true just before this first draw of the meridian.
                ShowMeridians(_nowMeridians.sid, false);

                // SetPrice is called after _nextAcupoint is known, so it shows that point's cost,
                // or 0 if everything is lit.
                SetPrice();

                MartialController.Instance.View.OnRefreshOfSeverData();

            }, true, false);

        }

        // 设置左右按键的有效性及方法
        // _fromLeft 用于记录经脉调整需要展示的方式
        void SetButton()
        {
            // The left arrow is hidden on meridian 1. The right arrow is hidden on a meridian
            // whose next_id is 0.
            if (_currentMeridian == 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            else
            {
                LeftBtn.gameObject.SetActive(true);
            }

            if (StaticHttpData.Instance.GetMeridiansBySid(_currentMeridian).next_id == 0) // 因为初始化经脉或者操作调息，最接近当前穴点的敞开经脉所以这边就不用担心找不到所属经脉的情况
            {
                RightBtn.gameObject.SetActive(false);
            }
            else
            {
                RightBtn.gameObject.SetActive(true);
            }
            // 设置触发事件，左按键
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(() =>
            {
                _fromLeft = false;
                // The arrows step the meridian sid by one, so consecutive meridian sids are
                // expected. This matches how SetButton hides the arrows at the two ends.
                _currentMeridian--;
                ShowMeridians(_currentMeridian, true);
            });

            // 设置右按键
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(() =>
            {
                _fromLeft = true;
                _currentMeridian++;
                ShowMeridians(_currentMeridian, true);
            });
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        void RefreshPanel()
        {
            // 将已操作穴点保存
            _hasRewardSids.Add(_nextAcupoint);

            // 获取下一个操作穴点ID
            // 判断是否刷新当前经脉（根据下一个穴点所属是否是之前显示的经脉）
            if (RegulatingPont.transform.Find(_nextAcupoint.ToString()) == null)
            {
                // If the user has browsed to another meridian, the point being lit is not among
                // the drawn nodes. The panel redraws the meridian that holds it so the Find on the
                // next line succeeds.
                _currentMeridian = _nowMeridians.sid;
                ShowMeridians(_nowMeridians.sid, false);
            }
            // State 1 marks a lit point. State 2 is used below for the next point to light.
            RegulatingPont.transform.Find(_nextAcupoint.ToString()).GetComponent<AcupointView>().SetState(1); // 设置穴点状态为已激活


            // Example: lighting 1005 with next_id 2001 gives 2 > 1, so the panel moves to meridian
            // 2. With next_id 1006 it gives 1, which is not > 1, so 1006 is marked as state 2 in
            // place.
            int nextAcupoint = StaticHttpData.Instance.GetAcupointBySid(_nextAcupoint).next_id;
            int newAcupoint_MeridianId = nextAcupoint / 1000;
            // A higher sid / 1000 means the next point lies in a later meridian, so the panel
            // moves on to it; when next_id is 0 the quotient is 0, the else branch runs, no
            // point is marked and the upgrade button is hidden.
            if (newAcupoint_MeridianId > _nextAcupoint / 1000) // 用于判断(下一个穴点)得到的前置ID所属的经脉和(当前穴点)的经脉Id是否一样，从而确定是否需要刷新经脉
            {
                _nextAcupoint = nextAcupoint;

                _nowMeridians = StaticHttpData.Instance.GetMeridiansBySid(_nextAcupoint / 1000);
                _currentMeridian = _nowMeridians.sid; // 记录当前显示的经脉信息
                ShowMeridians(_nowMeridians.sid, true);
            }
            else
            {
                _nextAcupoint = nextAcupoint;

                if (_nextAcupoint != 0)
                    RegulatingPont.transform.Find(_nextAcupoint.ToString()).GetComponent<AcupointView>().SetState(2);
                else
                    LevelUpBtn.gameObject.SetActive(false);

            }

            // The price is reset after _nextAcupoint has moved, so it now shows the following
            // point's cost, or 0 at the end.
            SetPrice(); // 重设升级所需费用
        }

        // 设置点穴所需金币
        // id根据给定的后置值寻找下一个前置穴点的PriceText
        void SetPrice()
        {
            // info stays null when _nextAcupoint is 0, or when the lookup finds nothing. In that
            // case the price shows "0" and the description is hidden.
            AcupointVO info = null;
            if (_nextAcupoint != 0)
            {
                info = StaticHttpData.Instance.GetAcupointBySid(_nextAcupoint);
            }

            if (info != null)
            {
                PriceText.text = info.cop_num.ToString();

                // 文字描述
                CurrentInfoGO.gameObject.SetActive(true); // 显示描述信息光效果
                CurrentInfoText.text = GetInfoText(info);
            }
            else
            {
                // 文字描述
                PriceText.text = "0";

                CurrentInfoGO.gameObject.SetActive(false); // 隐藏描述信息光效果
            }
        }

        // 下次穴点描述文本
        string GetInfoText(AcupointVO _acupointInfo)
        {
            // The text is built as the point name plus the "not activate" text, then a newline,
            // then the "regulating point" template. The template is filled with the effect list, a
            // colour, the unlock level and the chance.
            string str;

            // 穴点名
            str = _acupointInfo.name;

            // “未激活” 
            str += LanguageSystem.Instance.getText("martial", "not activate");

            // 换行
            str += "\n";

            // 解锁属性+效果
            // 符合等级条件时

            string levelColor;
            // The first colour is used while the user's level is below unlock. The second is used
            // once it is reached, and a level equal to unlock counts as reached.
            if (UserModel.Instance.Level < _acupointInfo.unlock)
            {
                levelColor = "E41401";
            }
            else
            {
                levelColor = "57F10B";
            }
            // 带颜色的，下一个穴点的详细信息
            str += LanguageSystem.Instance.getReplaceTxt("martial", "regulating point", getEffectString(_acupointInfo), levelColor, _acupointInfo.unlock, _acupointInfo.chance);

            return str;
        }

        // 穴点效果字符串
        string getEffectString(AcupointVO _acupointInfo)
        {
            // Each stat above zero adds "name+value" plus a newline, and zero or negative stats
            // are skipped. The last newline is cut: hp 100 and attack 20 give "hp+100\nattack+20".
            // If no stat is above zero, the result is empty.
            string str = string.Empty;
            if (_acupointInfo.hp > 0)
                str += LanguageSystem.Instance.getText("common", "hp") + "+" + _acupointInfo.hp + "\n";
            if (_acupointInfo.mp > 0)
                str += LanguageSystem.Instance.getText("common", "mp") + "+" + _acupointInfo.mp + "\n";
            if (_acupointInfo.attack > 0)
                str += LanguageSystem.Instance.getText("common", "attack") + "+" + _acupointInfo.attack + "\n";
            if (_acupointInfo.armor > 0)
                str += LanguageSystem.Instance.getText("common", "armor") + "+" + _acupointInfo.armor + "\n";
            if (_acupointInfo.hit > 0)
                str += LanguageSystem.Instance.getText("common", "hit") + "+" + _acupointInfo.hit + "\n";
            if (_acupointInfo.dodge > 0)
                str += LanguageSystem.Instance.getText("common", "dodge") + "+" + _acupointInfo.dodge + "\n";
            if (_acupointInfo.crit > 0)
                str += LanguageSystem.Instance.getText("common", "crit") + "+" + _acupointInfo.crit + "\n";
            if (_acupointInfo.uncrit > 0)
                str += LanguageSystem.Instance.getText("common", "uncrit") + "+" + _acupointInfo.uncrit + "\n";
            if (str.Length == 0)
                return str;
            return str.Substring(0, str.Length - 1);
        }

        /// <summary>
        /// 强化按键
        /// </summary>
        void LvUpBtn()
        {
            // The level and gold checks here are local only. The server's flag still decides the
            // outcome. The button is hidden once _nextAcupoint is 0, so clicks always target a
            // real point.
            AcupointVO acupoint = StaticHttpData.Instance.GetAcupointBySid(_nextAcupoint);

            if (UserModel.Instance.Level < acupoint.unlock)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("RegulatingDetai", "zzmq"), null, null);
                return;
            }
            // When gold is short, confirming the dialog opens the bazaar on its BuyGold tab. No
            // request is sent.
            if (UserModel.Instance.Gold < acupoint.cop_num)
            {
                DialogSystem.Instance.ShowAffirmDialog(
                    LanguageSystem.Instance.getText("RegulatingDetai", "dscj"),
                    LanguageSystem.Instance.getText("RegulatingDetai", "jbbz"),
                    delegate
                    {
                        BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold);
                    },
                    null, false
                );
                return;
            }
            // The analytics event is recorded only after both local checks pass, before the
            // request is sent.
            AnalySDKManager.TrackEvent(AnalySdkKey.SkillView_Regulating, AnalySdkValue.SkillView_Regulating_LvUpBtn);
            WWWForm form = new WWWForm();
            form.AddField("sid", _nextAcupoint);

            HTTP.JsonAct("?act=Acupoint.charge", form, delegate (GameResponse ret)
            {
                // Only a flag of 1 counts as success. Any other value takes the failure path.
                if ((int)ret.data["flag"] == 1)
                {
                    // 点穴成功
                    CreateEffect("VFX/u_jhc", MartialController.Instance.View.gameObject, RefreshPanel);

                    // 数值
                    if (PowerGO != null)
                    {
                        PowerGO.gameObject.SetActive(true);
                        // The 1.5 passed here matches the 1.5-second delay that hides the power
                        // display again.
                        PowerGO.SetPowerNum(UserModel.Instance.MilitaryPower, 1.5f, true, true);
                        M6Main.Instance.DelayExecute(1.5f, () =>
                        {
                            PowerGO.gameObject.SetActive(false);
                        });
                    }
                }
                else
                {
                    // 点穴失败
                    CreateEffect("VFX/u_jhs", MartialController.Instance.View.gameObject, () =>
                    {
                        // On failure, _nextAcupoint is unchanged, so the next attempt targets the
                        // same point. The meridian is only redrawn.
                        ShowMeridians(_nowMeridians.sid, false);
                    });
                }
            }, true, false);
        }

        /// <summary>
        /// 特效调用函数
        /// 1.使用_UIeffect 对象存储 创建出来的特效，并会传入此界面的transform节点下，可以通过父节点的获得会使用到坐标进行显示
        /// 2.isShowEffect 用于记录当前是否有特效，然后通过传入新的特性对象，和调用此函数来销毁当前特效
        /// </summary>
        /// <param name="VFXPath">需要产生特效的路径</param>
        /// <param name="parent">需要转化到谁的父节点</param>
        /// <param name="CallBack">特效播放完成之后的回调函数，在DestoryEffect ()方法中调用</param>
        public void CreateEffect(string VFXPath, GameObject parent, System.Action CallBack = null)
        {
            // Only one effect exists at a time. Destroying the old one also runs its pending
            // callback before the new callback is stored.
            if (isShowEffect)
            {
                DestoryEffect();
            }
            isShowEffect = true;
            Object effectPrefab = ResourcesUtil.Load(VFXPath);
            UIEffect = Object.Instantiate(effectPrefab) as GameObject;
            // The callback is stored only after any earlier effect is gone, so the earlier
            // callback was run rather than overwritten.
            EffectCallBack = CallBack;
            //设置父节点和坐标
            if (parent != null)
            {
                UIEffect.transform.SetParent(parent.transform);
            }

            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;

            // The effect's root must carry a ParticleSystem. Its duration sets the delay before
            // automatic destruction.
            float duration = UIEffect.GetComponent<ParticleSystem>().duration;

            M6Main.Instance.DelayExecute(duration, () =>
            {
                // The timer reads the UIEffect field when it fires. If the effect was already
                // destroyed and the field cleared, it does nothing.
                if (UIEffect == null)
                {
                    return;
                }
                DestoryEffect();
            });
        }

        /// <summary>
        /// 销毁当前创建的特效
        /// </summary>
        public void DestoryEffect()
        {
            Object.Destroy(UIEffect);
            UIEffect = null;
            isShowEffect = false;
            if (EffectCallBack != null)
            {
                // The callback runs on every destroy path: the timer, replacement by a new effect,
                // or OnDisable. It runs after the flags are reset.
                EffectCallBack();
            }
            EffectCallBack = null;
        }

        protected void OnDisable()
        {
            // Disabling the panel ends any running effect and runs its callback immediately. A
            // successful charge therefore still reaches RefreshPanel if the panel closes
            // mid-effect.
            DestoryEffect();
        }
    }
}
