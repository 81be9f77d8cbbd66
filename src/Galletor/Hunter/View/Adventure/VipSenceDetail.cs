/*
 * Draws one VIP scene entry: its icon, its name with used attempts against the limit, a status
 * line and the required VIP level. SetData stores the scene and attempt count and rebinds both
 * buttons. The drop button opens the drop dialog. Clicking the entry checks the attempt limit,
 * then the VIP level, then sends the scene id to the server and plays the returned combat log.
 * After playback, a win raises the local attempt count and the entry is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;

namespace Galletor.Hunter.View.Adventure
{
    public class VipSenceDetail : MonoBehaviour
    {
        public Image SenceIcon;
        public Text SenceName;
        public Text SenceStatue;
        public ImgStrView VipLvISV;
        public Button ViewDropBtn;
        private VipSenceVO data;
        private int fightTime;

        // Use this for initialization
        void Awake()
        {
            transform.Find("DropIcon/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "diaoluo");
            transform.Find("VIPNum/fuben").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zhuanshufuben");   //"专属副本"
       }

        public void SetData(VipSenceVO info, int time)
        {
            data = info;
            fightTime = time;
            SetVipSenceInfo();
            // Listeners are removed first, so reusing this entry with new data leaves one handler
            // per button.
            ViewDropBtn.onClick.RemoveAllListeners();
            ViewDropBtn.onClick.AddListener(ClickDropBtn);
            gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            gameObject.GetComponent<Button>().onClick.AddListener(ClickVipSence);

        }

        void SetVipSenceInfo()
        {
            SenceIcon.overrideSprite = ResourcesUtil.LoadSprite("icon/VipSence/" + data.scene_icon);
            // Both the colour and the 未/已 word switch on attempts below the limit. With limit 3, a
            // count of 1 shows "(1/3)" in #E41401, and a count of 3 shows "(3/3)" in #57F10B.
            string curTimes = (fightTime < data.limit_num) ? "#E41401" : "#57F10B";
            SenceName.text = string.Format("{0} <color={1}>({2}/{3})</color>", data.name, curTimes, fightTime, data.limit_num);
            string newstr =  string.Format(LanguageSystem.Instance.getText("VipSenceDetail", "jrtg"), curTimes, ((fightTime < data.limit_num) ? "未" : "已"));
            SenceStatue.text = newstr;
            VipLvISV.SetValue(data.vip_lv);

        }
        void ClickDropBtn()
        {
            DialogSystem.Instance.ShowVipDropDlg(data.drop_id);
            AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_VipSence, AnalySdkValue.AdventureDetail_VipSence_FightDrop, AnalySdkParam.VIPSenceID, data.drop_id.ToString()); //耳麦-挂机掉落-点击次数
        }
        void ClickVipSence()
        {
            // The attempt limit is checked before the VIP level, so a used-up scene reports that
            // even to a player whose VIP level is too low.
            if(fightTime >= data.limit_num)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("VipSenceDetail", "jryw"));

                return;
            }
            if (UserModel.Instance.Viplv < data.vip_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("VipSenceDetail", "djbg"));
                return;
            }
            BattleVipSence();
        }
        void BattleVipSence()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", data.sid);
            // The scene id is the only field sent; the reply's data is read as a CombatLog and
            // played by the combat controller.
            HTTP.JsonAct("?act=Fight.fightVipSence", form, delegate(GameResponse ret)
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_VipSence, AnalySdkValue.AdventureDetail_VipSence_FightClick, AnalySdkParam.VIPSenceID, data.sid.ToString()); //耳麦-挂机掉落-挑战次数
                CombatLog log = ret.data.GetType<CombatLog>();
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveVipSenceData(log, delegate()
                {
                    if (log.IsWin)
                    {
                        // Only a win is counted, and only locally; no fresh count is fetched from
                        // the server here.
                        fightTime++;  //本地添加战斗次数
                    }
                    SetVipSenceInfo();
                }));

            }, true, false);
        }
    }
}
