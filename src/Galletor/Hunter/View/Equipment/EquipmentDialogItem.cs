/*
 * One row in the equipment picker. SetData stores the dialog type and the item, then UpdateView
 * fills icon, quality frame, name, level requirement, power and the enhancement badge. SetCommend
 * switches on the recommended marker. Clicking the select button sends the row's item up the
 * hierarchy as OnItemSelect. Awake caches the two button icons that UpdateView toggles, so SetData
 * must not run before Awake.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.View.Package;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Equipment
{
    public class EquipmentDialogItem : MonoBehaviour
    {
        public Image Img_Equipment;
        public Text Txt_Level;
        public Text Txt_Name;
        public Text Txt_Power;
        public GameObject Go_Recommend;
        public ItemQualityFrame IQF_Frame;
        public Button Btn_Select;

        /// <summary>
        /// 记录装备的Icon图片
        /// </summary>
        private GameObject _equipIcon;
        /// <summary>
        /// 记录选择装备的Icon图片
        /// </summary>
        private GameObject _chooseIcon;

        public Text LevelText;

        public Image LevelDiamond;


        public EquipmentVO _data;

        private EquipmentDialogType _type;

        public void SetData(EquipmentDialogType type, EquipmentVO data)
        {
            _type = type;
            _data = data;
            UpdateView();
        }

        public void SetCommend(EquipmentVO vo)
        {
            // The marker is on only when the recommended piece has this row's UserItemId; the
            // argument must be non-null.
            Go_Recommend.SetActive(vo.UserItemId == _data.UserItemId);
        }

        public void UpdateView()
        {
            Model.VO.Common.ItemVO tItemVO = Singleton<StaticHttpData>.Instance.GetItem(_data.ItemId);
            // The "turntolv" template is filled with the item's reincarnation value and the
            // piece's required level, looked up through the item's static data.
            Txt_Level.text = string.Format(LanguageSystem.Instance.getText("common", "turntolv"), tItemVO.reincarnation, _data.RequireLevel);
            Txt_Name.text = _data.Name;
            if (_data.Level > 0)
            {
                Txt_Name.text += string.Format(" +{0}", _data.Level);
            }
            Txt_Power.text = _data.Power.ToString();

            // Both badges start hidden so a reused row drops its old badge. Level 3 shows the "+3"
            // text, level 10 shows only the diamond, and level 0 or above 10 shows neither; the
            // name gets " +n" for any level above 0.
            LevelDiamond.gameObject.SetActive(false);
            LevelText.gameObject.SetActive(false);
            if (_data.Level > 0 && _data.Level < 10)
            {
                LevelText.gameObject.SetActive(true);
                LevelText.text = string.Format("+{0}", _data.Level);
            }
            else if (_data.Level == 10)
            {
                LevelDiamond.gameObject.SetActive(true);
            }

            //根据物品的quality来设置品质框
            IQF_Frame.Quality = _data.Quality;

            //显示图片
            Img_Equipment.overrideSprite = ResourcesUtil.LoadSprite("icon/" + _data.Icon);

            // Only the Equip type sets the icons, showing the equip icon and hiding the choose
            // icon; other types leave both as they were.
            switch (_type)
            {
                case EquipmentDialogType.Equip:
                    _equipIcon.SetActive(true);
                    _chooseIcon.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        private void Awake()
        {
            _equipIcon = Btn_Select.transform.Find("EquipIcon").gameObject;
            _chooseIcon = Btn_Select.transform.Find("ChooseIcon").gameObject;

            _equipIcon.GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-zhuangbei-red");
            _chooseIcon.GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-zhuangbei-red");

            // 选择按钮
            Btn_Select.onClick.AddListener(delegate ()
            {
                // SendMessageUpwards calls OnItemSelect on this object and every ancestor, which
                // is how EquipmentDialog receives the choice.
                SendMessageUpwards("OnItemSelect", _data);
            });
        }
    }
}
