/*
 * Shows one artifact level reward row. Init looks up the artifact by sid, labels the row with the
 * artifact type name, shows its name sprite and level, and sets the claim button from a status
 * code. A claim posts the artifact type to the server and shows the awarded items. It also applies
 * any package change in the response. Awake loads the level image texture, which is the same for
 * every row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    public class ArtifactReturnDetail : MonoBehaviour
    {
        public Button AwardBtn;
        public Image NameImg;
        public UVImage LevelImg;

        /// <summary>
        /// Static artifact config. RewardItem sends its type, not its sid.
        /// </summary>
        private ArtifactVO _rewardInfo;


        /// <summary>
        /// status  0可领取 1已领取 2不可领取
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="status"></param>
        public void Init(int sid, int status)
        {
            // ArtifactReturnView builds the sid as type × 1000 + level; for example, type 3 at
            // level 12 is 3012.
            _rewardInfo = StaticHttpData.Instance.GetArtifact(sid);
            transform.Find("AdvanceText").GetComponent<Text>().text = LanguageSystem.Instance.getText("artifact", "artifact name"+_rewardInfo.type) + " " + LanguageSystem.Instance.getText("activity", "advance to");
            SetArtifactName();
            SetButton(status);

        }

        private void SetArtifactName()
        {

            // The name is an image loaded from "Artifact/name_" plus the sid, so each type and
            // level pair has its own sprite path.
            string _name = ResourceManager.GetPath(false, true, "Artifact/name_" + _rewardInfo.sid);
            LevelImg.SetCur(_rewardInfo.level);

            NameImg.sprite = ResourcesUtil.LoadSprite(_name);
        }
        /// <summary>
        /// 0可领取  1已领取  2 不可领取
        /// </summary>
        /// <param name="status"></param>
        private void SetButton(int status)
        {
            // Only status 0 enables the button and attaches RewardItem. Statuses 1 and 2 disable
            // it with their own labels; any other value only disables it.
            if (status != 0)
            {
                AwardBtn.interactable = false;
                if (status == 2)
                {
                    AwardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "NotAward-2");
                    AwardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                }
                else if (status == 1)
                {
                    AwardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "HasAward-2");
                    AwardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                }
            }
            else
            {
                AwardBtn.interactable = true;
                AwardBtn.transform.Find("Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "GetAward-2");
                AwardBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                AwardBtn.onClick.AddListener(RewardItem);
            }
        }


        //领取奖励
        private void RewardItem()
        {
            WWWForm form = new WWWForm();
            form.AddField("type", _rewardInfo.type);
            HTTP.JsonAct("?act=User.getArtifactLvAward", form, (GameResponse ret) =>
            {

               
                // The button is marked claimed only in the dialog's callback.
                DialogSystem.Instance.ShowGetItemDialog(ret.data["awards"], LanguageSystem.Instance.getText("activity", "artifact reward name"), LanguageSystem.Instance.getText("common", "get item"),()=> {

                    SetButton(1);
                },false,false,true);
                // Runs right after the dialog is opened and does not wait for the dialog's
                // callback.
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO _packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();

                    PackageModel.Instance.ModifyPackage(_packageChange);
                }
            }, true, false);
        }
        // Use this for initialization
        void Awake()
        {
            var path = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            LevelImg.GetComponent<RawImage>().texture = Resources.Load<Texture>(path);

        }
    }
}
