/*
 * Dialog for one world-map scene that offers a normal fight and a boss fight. Init stores the
 * scene, binds both buttons, and fills the boss name, icon and two reward icons from the scene's
 * NPC. OnShow then greys out and disables the boss button for users below level 5. Each button
 * posts the scene id to a server action; on reply it starts a combat coroutine on M6Main's
 * instance with the returned log and closes the dialog. Init must run before any click, since both
 * handlers read the stored scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/WorldMap/WorldMapFightDialog")]
    public class WorldMapFightDialog : DialogBase
    {
        public Text TitleText;

		public Button NormalButton;
		public Button BossButton;
		public Text NormalButtonText;
		public Text BossButtonText;
        public Text DialogTips;

        SenceVO mSenceVO;

        [SerializeField]
        Image mIcon;

        [SerializeField]
        Text mBossName;

        [SerializeField]
        GameObject ItemGrid;

        /// <summary>
        /// Two reward icons, gold then exp, created on the first Init and reused afterwards.
        /// </summary>
        GameObject[] ItemGrids = new GameObject[2];

        public void Init(SenceVO senceVO)
        {
            mSenceVO = senceVO;
            TitleText.text = senceVO.name;
            // Any listener from an earlier Init is removed first, so one click sends one request.
            NormalButton.onClick.RemoveListener(ChangeScene);
            NormalButton.onClick.AddListener(ChangeScene);
            BossButton.onClick.RemoveListener(ChooseBossBtn);
            BossButton.onClick.AddListener(ChooseBossBtn);

            NpcVO npcvo = StaticHttpData.Instance.GetNpc(senceVO.npc_id);
            mBossName.text = npcvo.name;
            mIcon.overrideSprite = ResourcesUtil.Load("icon/head/74X74/" + npcvo.icon, typeof(Sprite)) as Sprite;

            // The displayed reward is ten times the NPC's value; for example, gold 25 shows ×250.
            int gold = npcvo.gold * 10;
            // ?? reuses the icon from an earlier Init instead of adding another child to the grid.
            ItemGrids[0] = ItemGrids[0] ?? DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
            ItemGrids[0].transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
            ItemGrids[0].transform.Find("Image").GetComponent<Image>().SetNativeSize();
            ItemGrids[0].transform.Find("NumText").GetComponent<Text>().text = String.Format("×{0}", gold);

            int exp = npcvo.exp * 10;
            ItemGrids[1] = ItemGrids[1] ?? DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
            ItemGrids[1].transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
            ItemGrids[1].transform.Find("Image").GetComponent<Image>().SetNativeSize();
            ItemGrids[1].transform.Find("NumText").GetComponent<Text>().text = String.Format("×{0}", exp);

            NormalButtonText.text = LanguageSystem.Instance.getText("IsExamine","normalfight");
            BossButtonText.text = LanguageSystem.Instance.getText("IsExamine","bossfight");
            DialogTips.text = LanguageSystem.Instance.getText("IsExamine","dialogTips");
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Checked on every show, so the boss button unlocks once the user reaches level 5.
            if (Singleton<UserModel>.Instance.Level < 5)
            {
                BossButton.targetGraphic.material = Resources.Load<Material>("Materials/Grey Material");
                (BossButtonText as MyText).SetGrey(true);
                // Disabling the Button component blocks clicks while the button stays visible.
                BossButton.enabled = false;
            }
            else
            {
                // Null restores the graphic's default material.
                BossButton.targetGraphic.material = null;
                (BossButtonText as MyText).SetGrey(false);
                BossButton.enabled = true;
            }

            
        }
        void ChangeScene()
        {
			WWWForm form = new WWWForm();
			// The scene id is sent as sid.
			form.AddField("sid",mSenceVO.sid);
			HTTP.JsonAct(
				"?act=Fight.choiceCopy",
				form,
				(ret) => {
					Combat.Data.CombatLog combatlog = ret.data.GetType<Combat.Data.CombatLog>();
					M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat(combatlog));
					close();
					// The play log is reported only when that server object exists.
					if (M6Main.Instance.PlayLogServer != null) {
						M6Main.Instance.PlayLogServer.ExamineRequestCombat();
					}
				},
				true
				);
        }
        void ChooseBossBtn()
        {
            // Returns without sending a request when the combat controller reports that a special
            // combat cannot start.
            if (!CombatUIController.Instance.CanCombatSpecial) return;
			WWWForm form = new WWWForm();
			// The scene id is sent under the bossId field.
			form.AddField("bossId",mSenceVO.sid);
            
			HTTP.JsonAct(
				"?act=Fight.fightBoss",
				form,
				(ret) => {
					// Logs the raw reply only when combat-log output is switched on.
					if (M6Main.Instance.mShowCombatLog)
					{
						Debug.Log("FIGHT_FIGHTBOSS！ " + ret.Data.ToJson());
					}
					Combat.Data.CombatLog combatlog = ret.data.GetType<Combat.Data.CombatLog>();
					M6Main.Instance.StartCoroutine(CombatUIController.Instance.BossFight(combatlog));
					close();
				},
				true
				);
        }
    }
}
