/*
 * Main forge scene with five tab buttons. It localizes their labels on Awake. On every enable it
 * greys out strengthen, upstar, mosaic and reforge when the player's level is below each module's
 * unlock level, and restores them otherwise. While active it advances the forge controller's timer
 * each frame with the current game time.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Config;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.View.Forge
{
    /// <summary>
    /// 锻造界面
    /// </summary>
    [Galletor.Hunter.Framework.RequirePrefab("GUI/Forge/ForgeView")]
    public class ForgeView : SceneBase
    {
        /// <summary>
        /// Compose_Btn is not checked against an unlock level in OnEnable.
        /// </summary>
        public Button Streng_Btn;
        public Button Advance_Btn;
        public Button Mosaic_Btn;
        public Button Change_Btn;
        public Button Compose_Btn;

        public PowerNumView PowerNum;
        public Transform Grid;

        public GameObject ButtomPanel;
        public GameObject List;

        /// <summary>
        /// The label paths under TopButton/Grid must match the prefab; a missing child makes the
        /// lookup throw.
        /// </summary>
        protected override void Awake()
        {
            transform.Find("TopButton/Grid/Compound_Btn/Name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "hecheng-blue");
            transform.Find("TopButton/Grid/Mosaic_Btn/Name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-xiangqian");
            transform.Find("TopButton/Grid/Change_Btn/Name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_xilian");
            transform.Find("TopButton/Grid/Streng_Btn/Name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-qianghua");
            transform.Find("TopButton/Grid/Advance_Btn/Name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shengxin");
        }

        public void Delay(float time, System.Action AfterCall)
        {
        }        

        /// <summary>
        /// The lock check runs on every enable, not once, so buttons change state as soon as the
        /// view is shown again after a level-up.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            var Unlock = Singleton<StaticHttpData>.Instance;

            //判断强化
            var NowLev = UserModel.Instance.Level;
            // Locked only when the level is strictly below unlock_lv: level 9 against unlock_lv 10
            // is greyed, level 10 is not.
            if (NowLev < Unlock.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
            {
                // GetComponentsInChildren also returns the button's own Image, so the grey
                // material covers the root as well as every child image.
                Image[] img = Streng_Btn.GetComponentsInChildren<Image>();
                // The grey material is loaded from Resources on each locked check.
                Material gray = Resources.Load<Material>("Materials/Grey Material");
                foreach (Image i in img)
                {
                    i.material = gray;
                }
                Streng_Btn.GetComponent<Image>().material = gray;
                Streng_Btn.GetComponentInChildren<MyText>().SetGrey(true);
            }
            else 
            {
                // Clearing the material restores the default UI material; without this, a button
                // greyed on an earlier enable would stay grey after unlocking.
                Image[] img = Streng_Btn.GetComponentsInChildren<Image>();
                foreach (Image i in img)
                {
                    i.material = null;
                }
                Streng_Btn.GetComponent<Image>().material = null;
                Streng_Btn.GetComponentInChildren<MyText>().SetGrey(false);
            }

            //判断升星
            if (NowLev < Unlock.GetUnlockSystem(ModuleEnum.Upstar).unlock_lv)
            {
                Image[] img = Advance_Btn.GetComponentsInChildren<Image>();
                Material gray = Resources.Load<Material>("Materials/Grey Material");
                foreach (Image i in img)
                {
                    i.material = gray;
                }
                Advance_Btn.GetComponent<Image>().material = gray;
                Advance_Btn.GetComponentInChildren<MyText>().SetGrey(true);
            }
            else
            {
                Image[] img = Advance_Btn.GetComponentsInChildren<Image>();
                foreach (Image i in img)
                {
                    i.material = null;
                }
                Advance_Btn.GetComponent<Image>().material = null;
                Advance_Btn.GetComponentInChildren<MyText>().SetGrey(false);
            }

            //判断镶嵌
            if (NowLev < Unlock.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
            {
                Image[] img = Mosaic_Btn.GetComponentsInChildren<Image>();
                Material gray = Resources.Load<Material>("Materials/Grey Material");
                foreach (Image i in img)
                {
                    i.material = gray;
                }
                Mosaic_Btn.GetComponent<Image>().material = gray;
                Mosaic_Btn.GetComponentInChildren<MyText>().SetGrey(true);
            }
            else
            {
                Image[] img = Mosaic_Btn.GetComponentsInChildren<Image>();
                foreach (Image i in img)
                {
                    i.material = null;
                }
                Mosaic_Btn.GetComponent<Image>().material = null;
                Mosaic_Btn.GetComponentInChildren<MyText>().SetGrey(false);
            }

            //判断洗练
            if (NowLev < Unlock.GetUnlockSystem(ModuleEnum.Reforge).unlock_lv)
            {
                Image[] img = Change_Btn.GetComponentsInChildren<Image>();
                Material gray = Resources.Load<Material>("Materials/Grey Material");
                foreach (Image i in img)
                {
                    i.material = gray;
                }
                Change_Btn.GetComponent<Image>().material = gray;
                Change_Btn.GetComponentInChildren<MyText>().SetGrey(true);
            }
            else
            {
                Image[] img = Change_Btn.GetComponentsInChildren<Image>();
                foreach (Image i in img)
                {
                    i.material = null;
                }
                Change_Btn.GetComponent<Image>().material = null;
                Change_Btn.GetComponentInChildren<MyText>().SetGrey(false);
            }
        }

        /// <summary>
        /// Unity calls Update only while this view is active, so the controller's timer advances
        /// only while the forge view is open. A null timer is skipped.
        /// </summary>
        void Update()
        {
            if (ForgeController.Instance._Timer == null)
            {
                return;
            }
            float time = Time.time;
            ForgeController.Instance._Timer.exec(time);
        }
    }
}
