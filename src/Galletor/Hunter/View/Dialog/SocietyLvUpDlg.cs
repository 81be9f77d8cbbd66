/*
 * Shows what a society needs to reach its next level by comparing its contribution, gold and four
 * token counts against a requirement record for its level, coloring each count by whether it meets
 * the requirement. Init stores that record in _gulidInfo before calling SetTopInfo and
 * SetItemInfo, which both read it, so those two must not run first. The level-up button sends the
 * request, and on response it asks the controller to refresh society info and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Society;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/SocietyLvUpDlg")]
    public class SocietyLvUpDlg : DialogBase
    {
        public Text ContributeText;
        public Text GoldText;

        public Text Item1Text;
        public Text Item2Text;
        public Text Item3Text;
        public Text Item4Text;

        public Button LvupBtn;
    
        private GulidVO _gulidInfo;
        /// <summary>
        /// Index 0 marks a count below its requirement; index 1 marks a count that meets or exceeds
        /// it.
        /// </summary>
        private string[] colorlist=new string[]{ "#E41401","#57F10B"};

        public void Init(SocietyVO societyInfo)
        {
            _gulidInfo = Singleton<StaticHttpData>.Instance.getGulidBySid(societyInfo.level);

            SetTopInfo(societyInfo);
            SetItemInfo(societyInfo);

            LvupBtn.onClick.RemoveAllListeners();
            LvupBtn.onClick.AddListener (ClickLvUpBtn);
        }
    
        private void SetTopInfo(SocietyVO info)
        {
            // Equality counts as met: a contribution of 500 against a requirement of 500 uses
            // colorlist[1], while 499 uses colorlist[0].
            string color = info.contribution>=_gulidInfo.contribution ? colorlist[1] : colorlist[0];
            ContributeText.text = string.Format("<color={0}>{1}/{2}</color>", color, info.contribution, _gulidInfo.contribution);

            color = info.contribution_gold >= _gulidInfo.gold ? colorlist[1] : colorlist[0];
            GoldText.text = string.Format("<color={0}>{1}/{2}</color>", color, info.contribution_gold, _gulidInfo.gold);
        }

        /// <summary>
        /// The four token rows repeat one pattern: read the society's count, pick the color by
        /// comparing it with the matching num_ field of _gulidInfo, look up the token's display
        /// name, then write the name and count/required.
        /// </summary>
        private void SetItemInfo(SocietyVO info)
        {
            int num = info.num_39001;
            // The test is written as num < requirement, so an exact match counts as met here too,
            // as in SetTopInfo.
            string color = num < _gulidInfo.num_39001 ? colorlist[0] : colorlist[1];
            string name = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken1).name;

            Item1Text.text = string.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", name , color , num , _gulidInfo.num_39001);

             num = info.num_39002;
             color = num < _gulidInfo.num_39002 ? colorlist[0] : colorlist[1];
             name = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken2).name;

            Item2Text.text = string.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", name, color, num, _gulidInfo.num_39002);
            num = info.num_39003;
            color = num < _gulidInfo.num_39003 ? colorlist[0] : colorlist[1];
            name = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken3).name;

            Item3Text.text = string.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", name, color, num, _gulidInfo.num_39003);
            num = info.num_39004;
            color = num < _gulidInfo.num_39004 ? colorlist[0] : colorlist[1];
            name = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.SocietyToken4).name;

            Item4Text.text = string.Format("<color=#E30BFD>{0}</color> <color={1}>{2}/{3}</color>", name, color, num, _gulidInfo.num_39004);
        }

        void ClickLvUpBtn()
        {
            // No form is sent, and the dialog closes only inside the response callback, after the
            // controller refresh has been started.
            HTTP.JsonAct("?act=Sociaty.level", null, (GameResponse ret) =>
            {
                SocietyController.Instance.RefreshSocietyInfo();
                close();
            });
        }
        
        protected override void Awake()
        {
            base.Awake();

            // These labels are found by child path, so renaming those children in the prefab makes
            // Find return null and the GetComponent call throw.
            transform.Find("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyLvUp", "title");
            transform.Find("Info/Contribute/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyLvUp", "Contribute");
            transform.Find("Info/Gold/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyLvUp", "Gold");

            transform.Find("Btn_LvUp/Image").GetComponent<MyText>().text=LanguageSystem.Instance.getText("button", "zi_shengjigonghui");
           
        }
    }
}
