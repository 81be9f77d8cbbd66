/*
 * Lists the player's equipment for one body part so the player can pick a piece. CreateEquip makes
 * the view, fills it through createEquip and stores the selection callback. Each row's select
 * button sends OnItemSelect up the hierarchy with its EquipmentVO; that reaches this dialog's
 * OnItemSelect, which passes the item to the callback and closes. The area for the currently
 * equipped piece is shown or collapsed depending on whether that part has one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Equipment
{
    [RequirePrefab("GUI/Equipment/EquipmentDialog")]
    public class EquipmentDialog : DialogBase
    {
        private EquipmentModel _equipmentModel = Singleton<EquipmentModel>.Instance;

        private const string _equipmentItemPrefabPath = "GUI/Equipment/EquipmentDialogItem";

        public Text Txt_TopName;
        public Button Btn_Close;

        public Transform Tf_Grid;
        public GameObject GO_EquipNow;

        private EquipmentDialogType _dialogType;

        private global::System.Action<EquipmentVO> _onSelect;


        private void Awake()
        {

        }

        /// <summary>
        /// Localizes the close label and both labels of the equipped row's button, then hooks the
        /// close button.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();


            transform.Find("Btn_Close/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "close");
            transform.Find("Attr_Choose/EquipNow/EquipmentDialogItem/ChooseBtn/EquipIcon").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zhuangbei");
            transform.Find("Attr_Choose/EquipNow/EquipmentDialogItem/ChooseBtn/ChooseIcon").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zhuangbei");

            Btn_Close.onClick.AddListener(close);
        }

        public static EquipmentDialog Create()
        {
            CreateViewRequest<EquipmentDialog> createRequest = MonoView.Create<EquipmentDialog>();
            return createRequest.View;
        }

        /// <summary>
        /// The callback is stored after the rows are built; that is enough because it is only read
        /// when a row is clicked.
        /// </summary>
        public static EquipmentDialog CreateEquip(EquipmentPart part, global::System.Action<EquipmentVO> onSelect)
        {
            CreateViewRequest<EquipmentDialog> createRequest = MonoView.Create<EquipmentDialog>();

            EquipmentDialog dialog = createRequest.View;

            dialog.createEquip(part);
            dialog._onSelect = onSelect;
            return dialog;
        }

        /// <summary>
        /// Rows are appended to Tf_Grid without clearing, so this runs once per dialog, which
        /// CreateEquip creates fresh.
        /// </summary>
        private void createEquip(EquipmentPart part)
        {
            _dialogType = EquipmentDialogType.Equip;

            // EquipmentPartEntity.Entitys is keyed by the enum name of the part; a part without an
            // entry throws on lookup.
            Txt_TopName.text = LanguageSystem.Instance.getReplaceTxt("EquipmentDialog", "TopName", EquipmentPartEntity.Entitys[part.ToString()].Name);

            // The grandparent of the grid is the RectTransform that gets collapsed when nothing is
            // equipped; its original position is kept so only its y changes.
            RectTransform rt = Tf_Grid.parent.parent.GetComponent<RectTransform>();
            Vector3 backup = rt.localPosition;

            EquipmentVO vo = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
            if (vo == null)
            {
                GO_EquipNow.SetActive(false);

                // With nothing equipped, x and z are kept while y and the height are both set to
                // 0.
                rt.localPosition = new Vector3(backup.x, 0.0f, backup.z);
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, 0.0f);
            }
            else
            {
                GO_EquipNow.SetActive(true);

                EquipmentDialogItem item = GO_EquipNow.transform.Find("EquipmentDialogItem").gameObject.GetComponent<EquipmentDialogItem>();
                item.SetData(_dialogType, vo);
            }


            List<EquipmentVO> equipments = _equipmentModel.GetEquipmentsByType(part, true);
            // The recommended piece is looked up once and given to every row, and each row
            // compares it to its own item by UserItemId.
            EquipmentVO votmp = _equipmentModel.CommendEquipmentsByPart(part);
            for (var i = 0; i < equipments.Count; i++)
            {
                GameObject obj = DisplayUtils.CreateUiToParent(_equipmentItemPrefabPath, Tf_Grid);
                EquipmentDialogItem item = obj.GetComponent<EquipmentDialogItem>();
                item.SetData(_dialogType, equipments[i]);
                item.SetCommend(votmp);
            }
        }

        /// <summary>
        /// Reached by name through SendMessageUpwards from a row; _onSelect must have been set, as
        /// CreateEquip does, before any row is clicked.
        /// </summary>
        private void OnItemSelect(EquipmentVO vo)
        {
            _onSelect(vo);
            base.close();
        }
    }
}
