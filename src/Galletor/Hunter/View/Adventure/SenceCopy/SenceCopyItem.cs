/*
 * Draws one scene-copy entry in the list from its VO and config. SetData picks the background and
 * info text by config type and computes the remaining attempts. It greys out and disables the drop
 * button when the player's level is below the config's level limit. It then rebinds the button to
 * open the drop dialog for this config.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    public class SenceCopyItem : MonoBehaviour
    {
        public RawImage Img_Bg;
        public Text Txt_Title;
        public Text Txt_Info;

        private Model.Adventure.SenceCopy.SenceCopyItemVO _data;
        public Button DropBtn;   // 掉落按钮

        public Text vipNum;

        /// <summary>
        /// Remaining attempts, limit_time minus count; for example, a limit of 5 with 2 used gives
        /// 3.
        /// </summary>
        public int LastTime = 0;

        public void SetData(SenceCopyItemVO data)
        {
            _data = data;

            var config = data.Config;
            LastTime = config.limit_time - data.count;

            if (config.type == 2)
            {
                vipNum.text = config.vip_lv.ToString();
                // The background cycles through four textures by sid % 4 + 1; for example, sid 6
                // loads texture 3.
                string pathStr = "Textures/Adventure/SenceCopy/" + (data.sid % 4 + 1);
                Img_Bg.texture = Resources.Load<Texture>(pathStr);
                Txt_Info.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SenceCopyItem", "sy"), LastTime);
            }
            else
            {
                string pathstr = "Textures/Adventure/SenceCopy/关卡按钮-" + (data.sid % 4 + 1);
                Img_Bg.texture = Resources.Load<Texture>(pathstr);
                Txt_Info.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SenceCopyItem", "dz"), config.limit_level, config.player_num, LastTime);
            }


            // Players below limit_level get a disabled, greyed drop button and background, plus a
            // grey title; the else branch undoes all of this for reused items.
            if (UserModel.Instance.Level < config.limit_level)
            {
                var material = Resources.Load<Material>("Materials/Grey Material");
                DropBtn.enabled = false;
                DropBtn.GetComponent<Image>().material = material;
                DropBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);

                Img_Bg.material = material;
                Txt_Title.text = string.Format("<color=#777777>{0}</color>", config.name);

            }
            else
            {
                DropBtn.enabled = true;
                DropBtn.GetComponent<Image>().material = null;
                DropBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);

                Img_Bg.material = null;
                Txt_Title.text = config.name;
            }


            // Listeners are cleared first so a reused item does not open the dialog once per
            // earlier SetData call.
            DropBtn.onClick.RemoveAllListeners();
            DropBtn.onClick.AddListener(ClickDropBtn);
        }

        private void ClickDropBtn()
        {
            //掉落             
            DialogSystem.Instance.ShowSceneCopyDlg(_data.Config);
        }

        /// <summary>
        /// Reads _data, so it is valid only after SetData.
        /// </summary>
        public int Sid { get { return _data.sid; } }

        void Awake()
        {
            transform.Find("Button/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "diaoluo");
        }
    }
}
