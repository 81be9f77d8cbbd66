/*
 * Lists the god heads the player owns, one row each, so they can be placed in or removed from
 * rooms. SetData asks AttributeController for the owned list and builds rows only when the reply
 * arrives; each row is loaded under Tf_Grid by CreateItem and filled by its own Init.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Framework.Dialog;
using System.Collections.Generic;

[RequirePrefab("GUI/GodHeadRoom/GodHeadRoomDialog")]
public class GodHeadRoomDialog : DialogBase
{
    public Text Txt_TopName;
    public Button Btn_Close;

    public Transform Tf_Grid;

    private const string ItemPrefabPath = "GUI/GodHeadRoom/GodHeadRoomDialogItem";
    
    private List<GodHeadVO> mGodHeadVOs;

    /// <summary>
    /// Rows are added without clearing the grid, so each call appends another full set; a null list
    /// adds none.
    /// </summary>
    public void SetData()
    {
        // Rows are built when the owned list arrives.
        AttributeController.Instance.RequestOwnGodHeadInfo((List<GodHeadVO> list) =>
        {
            mGodHeadVOs = list;

            if (mGodHeadVOs != null)
            {
                for (int i = 0; i < mGodHeadVOs.Count; ++i)
                {
                    GodHeadRoomDialogItem item = CreateItem();
                    item.Init(mGodHeadVOs[i]);
                }
            }
        });
    }
    
    protected override void OnStart()
    {
        base.OnStart();

        // Localizes the close button label and wires it to close the dialog.
        transform.Find("BackGround/Btn_Close/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "close");
        Btn_Close.onClick.AddListener(close);
    }

    public GodHeadRoomDialogItem CreateItem()
    {
        // Loads the row prefab as a child of the grid and returns its GodHeadRoomDialogItem
        // component.
        GodHeadRoomDialogItem item = ResourcesUtil.LoadInstantiate<GodHeadRoomDialogItem>(ItemPrefabPath, Tf_Grid);
        return item;
    }

    public static GodHeadRoomDialog Create()
    {
        CreateViewRequest<GodHeadRoomDialog> createRequest = MonoView.Create<GodHeadRoomDialog>();
        return createRequest.View;
    }
}
