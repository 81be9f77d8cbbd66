/*
 * Mirrors the persistent switches held by the SystemSettingModel singleton onto the dialog's
 * buttons, and sends them to the server when the player confirms. Awake fills the fixed labels
 * from LanguageSystem. Init then reads each switch, passes it to SetApplyBtn and hooks one click
 * handler per button. Every handler writes its new value straight back to the model, so the model
 * changes on each click rather than on OK. The auto-smelt master switch and its four quality
 * switches are coupled, and ClickOKBtn packs the qualities into one form field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Dialog;
namespace Galletor.Hunter.View.Dialog {
	[RequirePrefab("GUI/VIP/SettingDialog")]
	public partial class GameSettingDialog:DialogBase
	{
		/// <summary>
		/// Each button from here through S_PurpleBtn is paired with one SystemSettingModel switch,
		/// both in Init and in its click handler.
		/// </summary>
		public Button MusicOpenBtn;
		public Button SFXOpenBtn;
		public Button EffectOpenBtn;
		public Button SmeltOpenBtn;
		public Button S_WhiteBtn;
		public Button S_GreenBtn;
		public Button S_BlueBtn;
		public Button S_PurpleBtn;
		public Button OK_Btn;
		/// <summary>
		/// Receives the LanguageSystem "SmeltResultDialog"/"js" template, with the player's Uid
		/// filling its {0} placeholder.
		/// </summary>
		public Text UIDText;
		public void Init ()
		{
			// Each block reads a switch and calls SetApplyBtn with false as the last argument,
			// whereas the click handlers pass true for the same buttons.
			bool isMusicSwitch = SystemSettingModel.Instance.musicSwitch;
			SetApplyBtn (isMusicSwitch, MusicOpenBtn.gameObject, false);
			MusicOpenBtn.onClick.AddListener (ClickMusicBtn);
			bool isEffectSwitch = SystemSettingModel.Instance.effectSwitch;
			SetApplyBtn (isEffectSwitch, SFXOpenBtn.gameObject, false);
			SFXOpenBtn.onClick.AddListener (ClickSFXBtn);
			bool isEffectImg = SystemSettingModel.Instance.effectImgSwitch;
			SetApplyBtn (isEffectImg, EffectOpenBtn.gameObject, false);
			EffectOpenBtn.onClick.AddListener (ClickEffectBtn);
			bool isAutoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
			SetApplyBtn (isAutoSmeltSwitch, SmeltOpenBtn.gameObject, false);
			SmeltOpenBtn.onClick.AddListener (ClickSmletBtn);
			bool isAutoSmeltWhiteSwitch = SystemSettingModel.Instance.autoSmeltWhiteSwith;
			SetApplyBtn (isAutoSmeltWhiteSwitch, S_WhiteBtn.gameObject, false);
			S_WhiteBtn.onClick.AddListener (ClickSmletWBtn);
			bool isAutoSmeltGreenSwitch = SystemSettingModel.Instance.autoSmeltGreenSwith;
			SetApplyBtn (isAutoSmeltGreenSwitch, S_GreenBtn.gameObject, false);
			S_GreenBtn.onClick.AddListener (ClickSmletGBtn);
			bool isAutoSmeltBlueSwitch = SystemSettingModel.Instance.autoSmeltBlueSwith;
			SetApplyBtn (isAutoSmeltBlueSwitch, S_BlueBtn.gameObject, false);
			S_BlueBtn.onClick.AddListener (ClickSmletBBtn);
			bool isAutoSmeltPurpleSwitch = SystemSettingModel.Instance.autoSmeltPurpleSwith;
			SetApplyBtn (isAutoSmeltPurpleSwitch, S_PurpleBtn.gameObject, false);
			S_PurpleBtn.onClick.AddListener (ClickSmletPBtn);
			OK_Btn.onClick.AddListener (ClickOKBtn);
			UIDText.text = string.Format (LanguageSystem.Instance.getText ("SmeltResultDialog", "js"), UserModel.Instance.Uid);
		
			// The visual-effects toggle is hidden only when the platform name equals
			// ANDROID_PRILEREL_TV; on every other platform it stays visible.
			EffectOpenBtn.gameObject.SetActive (UpgradeConfig.PlatFormName != PlatformConfig.PlatFormName.ANDROID_PRILEREL_TV.ToString ());

		}

		/// <summary>
		/// Toggle pattern shared by all click handlers: the value is read once, the button is set
		/// to its inverse, then the model stores that same inverse, so button and model agree after
		/// the click.
		/// </summary>
		private void ClickMusicBtn ()
		{
			bool isMusicSwitch = SystemSettingModel.Instance.musicSwitch;
			SetApplyBtn (!isMusicSwitch, MusicOpenBtn.gameObject, true);
			SystemSettingModel.Instance.musicSwitch = !isMusicSwitch;
		}

		/// <summary>
		/// The SFX button drives effectSwitch, which ClickOKBtn sends as sound_effect.
		/// </summary>
		private void ClickSFXBtn ()
		{
			bool isEffectSwitch = SystemSettingModel.Instance.effectSwitch;
			SetApplyBtn (!isEffectSwitch, SFXOpenBtn.gameObject, true);
			SystemSettingModel.Instance.effectSwitch = !isEffectSwitch;
		}

		/// <summary>
		/// The Effect button drives effectImgSwitch, which is sent as special_effect.
		/// </summary>
		private void ClickEffectBtn ()
		{
			bool isEffectImg = SystemSettingModel.Instance.effectImgSwitch;
			SetApplyBtn (!isEffectImg, EffectOpenBtn.gameObject, true);
			SystemSettingModel.Instance.effectImgSwitch = !isEffectImg;
		}

		private void ClickSmletBtn ()
		{
			bool isAutoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
			SetApplyBtn (!isAutoSmeltSwitch, SmeltOpenBtn.gameObject, true);
			SystemSettingModel.Instance.autoSmeltSwitch = !isAutoSmeltSwitch;
			// isAutoSmeltSwitch holds the value from before the toggle, so this branch runs only
			// when the master switch has just been turned off. It then clears all four qualities
			// in both the buttons and the model. Turning the master on leaves the stored qualities
			// as they were.
			if (isAutoSmeltSwitch) {
				SetApplyBtn (false, S_WhiteBtn.gameObject, true);
				SetApplyBtn (false, S_GreenBtn.gameObject, true);
				SetApplyBtn (false, S_BlueBtn.gameObject, true);
				SetApplyBtn (false, S_PurpleBtn.gameObject, true);

				SystemSettingModel.Instance.autoSmeltWhiteSwith = false;
				SystemSettingModel.Instance.autoSmeltGreenSwith = false;
				SystemSettingModel.Instance.autoSmeltBlueSwith = false;
				SystemSettingModel.Instance.autoSmeltPurpleSwith = false;
			}
		}

		/// <summary>
		/// Example with master off and white off: ClickSmletBtn turns the master on, skipping its
		/// clearing branch because the old value was false, then white is toggled on. With the
		/// master already on, only the white switch flips.
		/// </summary>
		private void ClickSmletWBtn ()
		{
			bool isAutoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
			if (!isAutoSmeltSwitch) {
				// Picking a quality while auto smelt is off turns auto smelt on first.
				ClickSmletBtn ();
			}
			bool isAutoSmeltSwith = SystemSettingModel.Instance.autoSmeltWhiteSwith;
			SetApplyBtn (!isAutoSmeltSwith, S_WhiteBtn.gameObject, true);
			SystemSettingModel.Instance.autoSmeltWhiteSwith = !isAutoSmeltSwith;
		}

		private void ClickSmletGBtn ()
		{
			bool isAutoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
			if (!isAutoSmeltSwitch) {
				ClickSmletBtn ();
			}
			bool isAutoSmeltSwith = SystemSettingModel.Instance.autoSmeltGreenSwith;
			SetApplyBtn (!isAutoSmeltSwith, S_GreenBtn.gameObject, true);
			SystemSettingModel.Instance.autoSmeltGreenSwith = !isAutoSmeltSwith;
		}

		private void ClickSmletBBtn ()
		{
			bool isAutoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
			if (!isAutoSmeltSwitch) {
				ClickSmletBtn ();
			}
			bool isAutoSmeltSwith = SystemSettingModel.Instance.autoSmeltBlueSwith;
			SetApplyBtn (!isAutoSmeltSwith, S_BlueBtn.gameObject, true);
			SystemSettingModel.Instance.autoSmeltBlueSwith = !isAutoSmeltSwith;
		}

		private void ClickSmletPBtn ()
		{
			bool isAutoSmeltSwitch = SystemSettingModel.Instance.autoSmeltSwitch;
			if (!isAutoSmeltSwitch) {
				ClickSmletBtn ();
			}
			bool isAutoSmeltSwith = SystemSettingModel.Instance.autoSmeltPurpleSwith;
			SetApplyBtn (!isAutoSmeltSwith, S_PurpleBtn.gameObject, true);
			SystemSettingModel.Instance.autoSmeltPurpleSwith = !isAutoSmeltSwith;
		}

		private void ClickOKBtn ()
		{
			WWWForm form = new WWWForm ();
			// Sent as 1 in every case; whether auto smelt is on shows only through whether the
			// quality field is added below.
			form.AddField ("is_auto_smelting", 1);

			if (SystemSettingModel.Instance.autoSmeltSwitch) {
				// Builds an underscore-joined list of the chosen quality codes: white 0, green 1,
				// blue 2, purple 3. Example with white and blue on: "0_", then "0_2_", trimmed to
				// "0_2".
				string quality = string.Empty;
				if (SystemSettingModel.Instance.autoSmeltWhiteSwith) {
					quality += "0_";
				}
				if (SystemSettingModel.Instance.autoSmeltGreenSwith) {
					quality += "1_";
				}
				if (SystemSettingModel.Instance.autoSmeltBlueSwith) {
					quality += "2_";
				}
				if (SystemSettingModel.Instance.autoSmeltPurpleSwith) {
					quality += "3_";
				}
				// The guard keeps Substring from getting a length of -1 when no quality is on; in
				// that case an empty string is sent as quality.
				if (quality.Length > 0) {
					quality = quality.Substring (0, quality.Length - 1);
				}
				form.AddField ("quality", quality);
			}
			form.AddField ("music", SystemSettingModel.Instance.musicSwitch ? 1 : 0);
			form.AddField ("special_effect", SystemSettingModel.Instance.effectImgSwitch ? 1 : 0);
			form.AddField ("sound_effect", SystemSettingModel.Instance.effectSwitch ? 1 : 0);
			// The dialog closes only inside this callback, so it stays open until HTTP.JsonAct
			// invokes it.
			HTTP.JsonAct ("?act=User.isOpenAutoSmelting", form, (GameResponse ret) => {
				close ();
			});
		}
		protected override void Awake(){
			base.Awake ();
			// Each path is relative to this dialog's transform. If a child is renamed, Find
			// returns null and GetComponent throws, so the labels after it are not set.
			transform.Find ("TopName/name").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("setting", "title");
			transform.Find ("Music/Text").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("setting","music");
			transform.Find ("SFX/Text").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("setting","sfx");
			transform.Find ("Effect/Text").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("setting","vfx");
			transform.Find ("Smelt/Text").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("setting","smelt");
			transform.Find ("S_White/Text").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("setting","white");
			transform.Find ("S_Green/Text").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("setting","green");
			transform.Find ("S_Blue/Text").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("setting","blue");
			transform.Find ("S_Purple/Text").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("setting","purple");
			transform.Find ("AutoSmelt").GetComponent<Text>().text=LanguageSystem.Instance.getText ("setting","autosmelt");
			transform.Find ("OK_Button/Image").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("button","zi-queren-blue");
		}

	}

}
