/*
 * Fills in the localized captions of two buttons under this object's martialState child. Both
 * strings come from the "button" section of the language table and are set once when the component
 * wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Bazaar;

namespace Galletor.Hunter.View.Martial
{
    public class MartialDetail1 : MonoBehaviour

    {


        /// <summary>
        /// Awake runs before the panel is first drawn, so the labels are already set when it
        /// appears. If either child path is missing, Find returns null and the GetComponent call
        /// throws.
        /// </summary>
        void Awake()
        {
            transform.Find("martialState/martialUpBtn/name").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shengjiwuxue");
            transform.Find("martialState/TopInfo/ChangeBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-qiehuan");

        }
    }
}
