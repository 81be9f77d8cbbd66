using UnityEngine;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Controller.Attribute
{
    /// <summary>
    /// 神器升阶. The advance screen of the player's artifacts (weapon, wings, mount): one advance
    /// at a time, advances in a row until stopped or short of material, or an advance paid in
    /// diamonds.
    /// </summary>
    public class ArtifactController : BasicSceneController<ArtifactView>
    {
        #region 单例模式
        public static ArtifactController Instance { get { return mInstance; } }

        private static readonly ArtifactController mInstance = new ArtifactController();
        #endregion

        private const string EFFECT_PATH = "VFX/u_shengjie";
        /// <summary>
        /// The pause between two advances in a row.
        /// </summary>
        private const float AUTO_INTERVAL = 0.5f;

        private bool mAutoAdvance;

        /// <summary>
        /// Opens the advance screen on the artifact type.
        /// </summary>
        public void Show(ArtifactType type)
        {
            View.Show(type);
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar);
            SetAutoButtons();
        }

        protected override void OnBind(ArtifactView view)
        {
            base.OnBind(view);
            view.Btn_Return.onClick.AddListener(() =>
            {
                ArtifactType type = View.Type;
                Close();
                AttributeController.Instance.Show(type);
            });
            view.Btn_Advance.onClick.AddListener(() => Advance(false));
            view.Btn_AutoAdvance.onClick.AddListener(() =>
            {
                mAutoAdvance = true;
                SetAutoButtons();
                Advance(false);
            });
            view.Btn_StopAutoAdvance.onClick.AddListener(StopAutoAdvance);
            view.Btn_DiamondAdvance.onClick.AddListener(() =>
            {
                ArtifactVO vo = StaticHttpData.Instance.GetArtifact(CurrentId());
                DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getReplaceTxt("artifact", "diamond advance", vo.diamond),
                    LanguageSystem.Instance.getText("artifact", "diamond advance title"), () => Advance(true));
            });
        }

        /// <summary>
        /// Ends advancing in a row; the advance under way still completes.
        /// </summary>
        public void StopAutoAdvance()
        {
            mAutoAdvance = false;
            SetAutoButtons();
        }

        /// <summary>
        /// Advances the artifact once; short of material it stops advancing in a row, unless
        /// missing material is bought (the screen's toggle) or diamonds pay for all.
        /// </summary>
        private void Advance(bool diamond)
        {
            ArtifactVO vo = StaticHttpData.Instance.GetArtifact(CurrentId());
            bool autoBuy = View.Toggle_AutoBuy.isOn;
            long owned = PackageModel.Instance.GetItemNumById(vo.item_id, true) + PackageModel.Instance.GetItemNumById(vo.item2_id, true);
            if (!diamond && !autoBuy && owned < vo.item_num)
            {
                StopAutoAdvance();
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("artifact", "no item"));
                return;
            }

            WWWForm form = new WWWForm();
            form.AddField("type", View.Type.ToString());
            form.AddField("autoBuy", autoBuy ? 1 : 0);
            form.AddField("diamond", diamond ? 1 : 0);
            int before = CurrentId();
            HTTP.JsonAct("?act=User.artifactAdvance", form, (GameResponse ret) =>
            {
                if (ret.IsError)
                {
                    StopAutoAdvance();
                    return;
                }
                if (ret.data.Contains("packageChange"))
                    PackageModel.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                if (ret.data.Contains("advance"))
                    UserModel.Instance.SetArtifactValues(ret.data["advance"]);
                if (!IsViewAlive)
                    return;

                View.UpdateArtifact(true);
                // A new rank ends advancing in a row, so the player sees it.
                if (CurrentId() != before)
                {
                    StopAutoAdvance();
                    View.CreateEffect(EFFECT_PATH, View.gameObject);
                }
                else if (mAutoAdvance)
                {
                    M6Main.Instance.DelayExecute(AUTO_INTERVAL, () =>
                    {
                        if (mAutoAdvance && IsViewAlive)
                            Advance(false);
                    });
                }
            }, false);
        }

        private int CurrentId()
        {
            switch (View.Type)
            {
                case ArtifactType.eternal:
                    return UserModel.Instance.Eternal;
                case ArtifactType.mount:
                    return UserModel.Instance.Mount;
                default:
                    return UserModel.Instance.Likewise;
            }
        }

        private void SetAutoButtons()
        {
            if (!IsViewAlive)
                return;
            View.Btn_AutoAdvance.gameObject.SetActive(!mAutoAdvance);
            View.Btn_StopAutoAdvance.gameObject.SetActive(mAutoAdvance);
        }
    }
}
