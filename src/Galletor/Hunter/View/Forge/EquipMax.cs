/*
 * Fills the labels of the two buttons under UseBtn with localized text when the object awakes; it
 * has no other behavior.
 */
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Forge
{
    public class EquipMax : MonoBehaviour
    {
        void Awake()
        {
            // The paths are relative to this object and must match the prefab's children.
            transform.Find("UseBtn/streng").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-qianghua-red");
            transform.Find("UseBtn/advance").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shengxin_red");
        }
    }
}
