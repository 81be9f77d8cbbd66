/*
 * Shows a dialog that describes an attribute bonus in two tiers, with its content chosen by a type
 * code. Init stores the type first, because SetText and SetIcon read it. It then fills the title
 * and intro texts, greys or restores the icon, and writes each tier's progress against a target of
 * 10. Type 1 selects quality texts and the Quality icon; any other type selects forge texts, and
 * only type 2 touches the Forge icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Model.Attribute;

namespace Galletor.Hunter.View.Attribute
{
    /// <summary>
    /// 属性加成
    /// </summary>
    [RequirePrefab("GUI/Attribute/AttriAdditionDialog")]
    public class AttriAdditionDialog : DialogBase
    {
        public Text TopNameText;
        public GameObject ItemIcon;
        public GameObject Lv1GO;
        public GameObject Lv2GO;

        /// <summary>
        /// Type code set by Init: 1 selects quality content, while 2 and any other value select
        /// forge texts.
        /// </summary>
        int _type;

        public void Init(int type, int level1, int level2)
        {
            // Must be assigned before the calls below, since they branch on it.
            _type = type;
            SetText();
            SetIcon(level1, level2);
            SetLevelText(level1, level2); 
        }

        private void SetText()
        {
            if (_type == 1)
            {
                TopNameText.text =  LanguageSystem.Instance.getText("attribute", "attri quality");
                Lv1GO.transform.Find("Intro").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "quality1");
                Lv2GO.transform.Find("Intro").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "quality2");
            }
            else
            {
                TopNameText.text = LanguageSystem.Instance.getText("attribute", "attri forge");
                Lv1GO.transform.Find("Intro").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "forge1");
                Lv2GO.transform.Find("Intro").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "forge2");
            }
            // Both award lines use the quality award keys whatever the type.
            Lv1GO.transform.Find("Award").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "quality award1");
            Lv2GO.transform.Find("Award").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "quality award2");
        }

        private void SetIcon(int lv1, int lv2)
        {
            // Any type other than 1 or 2 leaves both icons untouched.
            if (_type == 1)
            {
                // The combined count lv1 + lv2 decides the look: below 10 the icon gets the grey
                // material, otherwise its material is cleared back to the default.
                if (lv1 + lv2 < 10)
                {
                    ItemIcon.transform.Find("Quality").gameObject.SetActive(true);
                    Material mat = Resources.Load<Material>("Materials/Grey Material");
                    ItemIcon.transform.Find("Quality").GetComponent<Image>().material = mat;
                }
                else
                {
                    ItemIcon.transform.Find("Quality").gameObject.SetActive(true);
                    ItemIcon.transform.Find("Quality").GetComponent<Image>().material = null;
                }
            }
            else if (_type == 2)
            {
                if (lv1 + lv2 < 10)
                {
                    ItemIcon.transform.Find("Forge").gameObject.SetActive(true);
                    Material mat = Resources.Load<Material>("Materials/Grey Material");
                    ItemIcon.transform.Find("Forge").GetComponent<Image>().material = mat;
                }
                else
                {
                    ItemIcon.transform.Find("Forge").gameObject.SetActive(true);
                    ItemIcon.transform.Find("Forge").GetComponent<Image>().material = null;
                }
            }

        }

        private void SetLevelText(int lv1, int lv2)
        {

            // The first tier counts lv1 + lv2: for lv1 4 and lv2 3 it reads "(7/10)" in red with a
            // grey award line.
            Lv1GO.transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)", lv1+lv2);
            if (lv1 + lv2 < 10)
            {
                Lv1GO.transform.Find("Num").GetComponent<Text>().color = new Color(0.9f,0.08f,0f);
                Lv1GO.transform.Find("Award").GetComponent<Text>().color = Color.grey;
            }

            // The second tier counts lv2 alone, so lv2 3 reads "(3/10)"; at 10 or more the colours
            // of either tier are left as they were.
            Lv2GO.transform.Find("Num").GetComponent<Text>().text = string.Format("({0}/10)", lv2);
            if (lv2 < 10)
            {
                Lv2GO.transform.Find("Num").GetComponent<Text>().color = new Color(0.9f, 0.08f, 0f);
                Lv2GO.transform.Find("Award").GetComponent<Text>().color = Color.grey;
            }
        }
    }
}
