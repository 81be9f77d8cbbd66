/*
 * Rerolls the attributes of one equipment piece and previews the result before it is saved.
 * ChooseItem stores the selected part and item and looks up the reroll requirements by item
 * quality and level. SetInfo then fills the material, gold, current-attribute rows in kk and
 * preview rows in after. Toggles on the kk rows lock attributes, and Changed keeps the lock count
 * in the diamond text. ClickBtn posts the unlocked attribute names to Equip.reforge and keeps the
 * reply as a preview; ClickSave posts Equip.reforgeSave and applies it. The fields num, attr and
 * oldquality tie row indices together, so SetBeforeAttrInfo must run before SetAfterAtteInfo,
 * Changed and ClickBtn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Forge
{
    /// <summary>
    /// The serialized fields must be linked in the scene. Awake also looks up children by fixed
    /// paths such as "Info/Top/currentattr" and "SaveBth/Image", so renaming those children makes
    /// startup localization throw.
    /// </summary>
    public class SophisticationView : MonoBehaviour
    {
        public Text diamond;
        public GameObject NoAfter;           // 无洗练时属性区域
        /// <summary>
        /// Its children line up with the rows of kk by index, and each needs a "Title" Text and an
        /// "Image" Image for the rise, same or drop marker.
        /// </summary>
        public GameObject after;             // 洗练后属性区域
        /// <summary>
        /// Its children are the current-attribute rows, addressed by index. Each needs a "Title"
        /// Text and a Toggle. SetBeforeAttrInfo renames each used row to its attribute key, and
        /// ClickBtn later sends those names to the server.
        /// </summary>
        public GameObject kk;                // 洗练属性区域
        public ItemIconView TopItem;
        public Text marterial;
        public Text marterialNum;
        public Text goldNum;
        public Button SophistBtn;
        public Button SaveBth;
        /// <summary>
        /// Read only in ClickBtn. When it is on, a material shortage does not stop the request and
        /// isPay is sent as 1.
        /// </summary>
        public Toggle Toggle_AutoBuy;          // 洗练是否自动购买，默认是0
        /// <summary>
        /// Material slot filled by SetStroneInfo; it needs "Image" and "Level" children and Image
        /// and Button components on its root.
        /// </summary>
        public GameObject Strone;              // 需求材料
        /// <summary>
        /// One entry per current row, in row order, holding the attribute's num value;
        /// SetAfterAtteInfo compares it with newquality to pick each row's marker.
        /// </summary>
        public List<int> oldquality;
        /// <summary>
        /// Rebuilt by SetAfterAtteInfo with one value per row: the rerolled num value, or 0 for a
        /// row whose text comes from original.
        /// </summary>
        public List<int> newquality;


        private PowerNumView powerNum;       // 洗练后战斗力
        private EquipmentPart _choosePart;   // 选中的装备位置
        private PackageInfoVO _chooseItem;   // 选中的装备
        private RandomResetVO _randomInfo;	// 洗练需求数据
        private int i = 3;
        /// <summary>
        /// Filled in Awake with an empty entry at index 0 and localized quality names at 1 to 5.
        /// Being static, it is shared by every instance and rebuilt whenever any instance wakes.
        /// </summary>
        private static string[] Quality;
        /// <summary>
        /// Rich-text colors indexed directly by an attribute's quality, so a quality outside 0 to 5
        /// throws IndexOutOfRangeException in every formatter below.
        /// </summary>
        public static string[] Qualiycolor = { "#00FF00", 
                                                 "#00FF00", 
                                                 "#00FF00", 
                                                 "#0000CD", 
                                                 "#FF00FF", 
                                                 "#E6A20C", };
        /// <summary>
        /// Holds the addReforge value from the last Equip.reforge reply; the same value is added to
        /// the item's reforge counter.
        /// </summary>
        private int plusnum = 0;            // +的属性
        /// <summary>
        /// Number of rows in use, shared by the toggle, preview and request code. SetBeforeAttrInfo
        /// caps it at 4, so a fifth or later present attribute is written into a kk row but is
        /// never locked, previewed or sent.
        /// </summary>
        private int num = 0;         // 属性的个数
        /// <summary>
        /// Maps a row index to its attribute key, e.g. {0:"hp",1:"attack"}; SetAfterAtteInfo walks
        /// it to match rows against the keys in original.
        /// </summary>
        private Dictionary<int, string> attr;     // 洗练之前的属性数据

        /// <summary>
        /// The one alarm registered by registerAlarm, kept so the next registration can unregister
        /// it first.
        /// </summary>
        private Alarm _lastAlarm;

        /// <summary>
        /// Unity calls Start once. Init wires the same buttons, and removing listeners before
        /// adding leaves exactly one ClickSave and one ClickBtn handler.
        /// </summary>
        public void Start()
        {
            this.SaveBth.onClick.RemoveAllListeners();
            this.SaveBth.onClick.AddListener(ClickSave);

            this.SophistBtn.onClick.RemoveAllListeners();
            this.SophistBtn.onClick.AddListener(ClickBtn);
        }

        // 设置洗练之前的属性
        /// <summary>
        /// 设置洗练之前的属性
        /// </summary>
        public void SetBeforeAttrInfo(EquipmentVO _equipInfo)
        {
            // With a null argument the rows come from a new EquipmentVO built on _chooseItem, so
            // ChooseItem must already have set it. Every SetInfo call in this class passes null
            // here.
            EquipmentVO beforeAttr;             // 洗练之前的属性

            if (_equipInfo == null)
            {
                beforeAttr = new EquipmentVO(_chooseItem);
            }
            else
            {
                beforeAttr = _equipInfo;
            }

            // Row state is rebuilt on every call, and num also serves as the index of the next
            // free row in kk.
            num = 0;
            attr = new Dictionary<int, string>();
            oldquality = new List<int>();
            // When there is no attribute block, the row area is hidden and num stays 0. Changed
            // then shows 0 and ClickBtn sends an empty attribute list.
            if (beforeAttr.attribute != null)
            {
                kk.gameObject.SetActive(true);
                // Each present attribute takes the next row, always in the order hp, attack,
                // armor, hit, dodge, crit, uncrit, holyAttack, holyArmor, skill_level. For
                // example, hp, attack and crit fill rows 0 to 2. GetString, Getquality and
                // SetRegInfo use the same order, and that keeps their lists aligned with these
                // rows.
                if (beforeAttr.attribute.hp != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    // The localized "attribute" template receives the color, the localized name
                    // and the value. The result goes through string.Format once more with no
                    // arguments.
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                          Qualiycolor[beforeAttr.attribute.hp.quality], LanguageSystem.Instance.getText("common", "hp"),
                                                                          beforeAttr.attribute.hp.num));
                    // Renaming the row to its key lets ClickBtn build the request from row names
                    // alone.
                    kk.transform.GetChild(num).name = "hp";
                    attr.Add(num, "hp");
                    // Stores the value num, not the quality, so later marker comparisons are
                    // between old and new values.
                    oldquality.Add(beforeAttr.attribute.hp.num);
                    num++;
                }

                if (beforeAttr.attribute.attack != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                            Qualiycolor[beforeAttr.attribute.attack.quality], LanguageSystem.Instance.getText("common", "attack"),
                                                                            beforeAttr.attribute.attack.num));
                    kk.transform.GetChild(num).name = "attack";
                    attr.Add(num, "attack");
                    oldquality.Add(beforeAttr.attribute.attack.num);
                    num++;
                }
                if (beforeAttr.attribute.armor != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                             Qualiycolor[beforeAttr.attribute.armor.quality], LanguageSystem.Instance.getText("common", "armor"),
                                                                             beforeAttr.attribute.armor.num));
                    kk.transform.GetChild(num).name = "armor";
                    attr.Add(num, "armor");
                    oldquality.Add(beforeAttr.attribute.armor.num);
                    num++;
                }
                if (_chooseItem.attribute.hit != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).transform.Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                            Qualiycolor[beforeAttr.attribute.hit.quality], LanguageSystem.Instance.getText("common", "hit"),
                                                                             beforeAttr.attribute.hit.num));
                    kk.transform.GetChild(num).name = "hit";
                    attr.Add(num, "hit");
                    oldquality.Add(beforeAttr.attribute.hit.num);
                    num++;
                }
                if (_chooseItem.attribute.dodge != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                             Qualiycolor[beforeAttr.attribute.dodge.quality], LanguageSystem.Instance.getText("common", "dodge"),
                                                                             beforeAttr.attribute.dodge.num));
                    kk.transform.GetChild(num).name = "dodge";
                    attr.Add(num, "dodge");
                    oldquality.Add(beforeAttr.attribute.dodge.num);
                    num++;
                }
                if (_chooseItem.attribute.crit != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                             Qualiycolor[beforeAttr.attribute.crit.quality], LanguageSystem.Instance.getText("common", "crit"),
                                                                             beforeAttr.attribute.crit.num));
                    kk.transform.GetChild(num).name = "crit";
                    attr.Add(num, "crit");
                    oldquality.Add(beforeAttr.attribute.crit.num);
                    num++;
                }
                if (_chooseItem.attribute.uncrit != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                           Qualiycolor[beforeAttr.attribute.uncrit.quality], LanguageSystem.Instance.getText("common", "uncrit"),
                                                                           beforeAttr.attribute.uncrit.num));
                    kk.transform.GetChild(num).name = "uncrit";
                    attr.Add(num, "uncrit");
                    oldquality.Add(beforeAttr.attribute.uncrit.num);
                    num++;
                }
                if (_chooseItem.attribute.holyAttack != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[beforeAttr.attribute.holyAttack.quality], LanguageSystem.Instance.getText("common", "holyAttack"),
                                                                              beforeAttr.attribute.holyAttack.num));
                    kk.transform.GetChild(num).name = "holyAttack";
                    attr.Add(num, "holyAttack");
                    oldquality.Add(beforeAttr.attribute.holyAttack.num);
                    num++;
                }
                if (_chooseItem.attribute.holyArmor != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                            Qualiycolor[beforeAttr.attribute.holyArmor.quality], LanguageSystem.Instance.getText("common", "holyArmor"),
                                                                            beforeAttr.attribute.holyArmor.num));
                    kk.transform.GetChild(num).name = "holyArmor";
                    attr.Add(num, "holyArmor");
                    oldquality.Add(beforeAttr.attribute.holyArmor.num);
                    num++;
                }
                if (_chooseItem.attribute.skill_level != null)
                {
                    kk.transform.GetChild(num).gameObject.SetActive(true);
                    kk.transform.GetChild(num).Find("Title").GetComponent<Text>().text = string.Format(
                                                                  LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                             Qualiycolor[beforeAttr.attribute.skill_level.quality], LanguageSystem.Instance.getText("common", "skill_level"),
                                                                             beforeAttr.attribute.skill_level.num));
                    kk.transform.GetChild(num).name = "skill_level";
                    attr.Add(num, "skill_level");
                    oldquality.Add(beforeAttr.attribute.skill_level.num);
                    num++;
                }
            }
            else
            {
                kk.gameObject.SetActive(false);
                num = 0;
            }

            // Only the first four rows take part in locking, the diamond count, the preview and
            // the reroll request.
            if (num >= 4)
            {
                num = 4;
            }
            // A single row gets a disabled toggle and cannot be locked. With two or more rows,
            // every toggle reports changes to Changed.
            if (num == 1)
            {
                for (int i = 0; i < num; i++)
                {
                    kk.transform.GetChild(i).GetComponent<Toggle>().interactable = false;
                }
            }
            else
            {
                for (int m = 0; m < num; m++)
                {
                    // These listeners are added on every call and never removed here, so after
                    // several refreshes one toggle change runs Changed more than once. Changed
                    // recounts from the toggles each time, so the end state matches.
                    kk.transform.GetChild(m).GetComponent<Toggle>().onValueChanged.AddListener(value => { this.Changed(value); });
                }
            }
            // Recomputes lock limits and the diamond text for the new rows even when no toggle
            // changed.
            this.Changed(true);
        }

        // 设置洗练之后的属性
        /// <summary>
        /// 设置洗练之后的属性
        /// </summary>
        public void SetAfterAtteInfo()
        {

            // A preview exists when the last Equip.reforge reply left newAttribute or original on
            // the item. ClickSave clears both, which makes this method show NoAfter instead.
            if (_chooseItem.newAttribute != null || _chooseItem.original != null)
            {
                after.SetActive(true);
                NoAfter.SetActive(false);
                attribute _at = _chooseItem.newAttribute;                          // 洗练之后的属性
                // changedAttr and newqualitylist hold only the attributes present in newAttribute,
                // in the fixed order. They are consumed one by one through n for rows not found in
                // original.
                List<string> changedAttr = GetString(_chooseItem.newAttribute);
                // RegAttr maps the keys of attributes in original to their formatted text, and it
                // is null when original is null.
                Dictionary<string, string> RegAttr = GetDictionary(_chooseItem.original);   // 对以前的数据替换
                Dictionary<int, string> newAttr = new Dictionary<int, string>();            // 洗练之后的属性值
                List<string> finalnew = new List<string>();                               // 最终的洗炼后的数据

                newquality = new List<int>();
                List<int> newqualitylist = Getquality(_chooseItem.newAttribute);              // 洗练之后的品质

                // n indexes changedAttr and newqualitylist and only moves when a row is not
                // matched in original.
                int n = 0;
                int count = 0;
                // Example: with rows {0:hp,1:attack,2:crit} and original holding attack, row 0
                // takes changedAttr[0] and n becomes 1. Row 1 takes the original attack text with
                // newquality 0, and row 2 takes changedAttr[1].
                for (int i = 0; i < attr.Count; i++)
                {
                    count = 0;
                    // RegAttr 为不能洗练到或不显示洗练到的属性为null，默认用原来的属性 PS:被锁住洗不到的洗练没变化
                    if (RegAttr != null && RegAttr.Count > 0)
                    {
                        foreach (var item in RegAttr)
                        {
                            if (attr[i] == item.Key)
                            {
                                finalnew.Add(item.Value);
                                newquality.Add(0);
                                break;
                            }
                            // count reaches RegAttr.Count only when the loop ends without a match,
                            // because break stops it earlier.
                            count++;
                        }
                        if (count == RegAttr.Count)
                        {
                            // newAttribute must have one entry per unmatched row, in row order;
                            // with fewer entries the list index throws
                            // ArgumentOutOfRangeException.
                            finalnew.Add(changedAttr[n]);
                            newquality.Add(newqualitylist[n]);
                            n++;
                        }
                    }
                    else
                    {
                        // Without original, every row takes the next rerolled entry, so
                        // newAttribute must cover all rows in attr.
                        finalnew.Add(changedAttr[n]);
                        newquality.Add(newqualitylist[n]);
                        n++;
                    }
                }

                // Only the first num rows are drawn; finalnew can be longer when attr holds more
                // than four rows.
                for (int i = 0; i < num; i++)
                {
                    after.transform.GetChild(i).gameObject.SetActive(true);
                    after.transform.GetChild(i).Find("Title").GetComponent<Text>().text = finalnew[i];

                    string url = string.Empty;

                    // A value of 0 (kept from original) or an unchanged value uses sprite 2, a
                    // higher value sprite 1 and a lower value sprite 3. For example, old hp 100
                    // and new hp 120 select sprite 1.
                    if (newquality[i] == 0 || newquality[i] == oldquality[i])
                    {
                        url = "icon/Regulating/2";
                        after.transform.GetChild(i).Find("Image").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(url);
                    }
                    else if (newquality[i] > oldquality[i])
                    {
                        url = "icon/Regulating/1";
                        after.transform.GetChild(i).Find("Image").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(url);
                    }
                    else
                    {
                        url = "icon/Regulating/3";
                        after.transform.GetChild(i).Find("Image").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(url);
                    }

                }
            }
            else
            {
                // No preview: the placeholder is shown, and the hidden rows in after keep whatever
                // they last displayed.
                NoAfter.SetActive(true);
                after.SetActive(false);
            }
        }

        /// <summary>
        /// 获取原始装备属性
        /// </summary>
        public Dictionary<string, string> GetDictionary(attribute vv)
        {
            // Returns null for a null block. Otherwise it returns one formatted entry per present
            // attribute, keyed by the same names SetBeforeAttrInfo gives its rows; each key is
            // added at most once.
            if (vv != null)
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                if (vv.hp != null)
                {
                    data.Add("hp", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.hp.quality], LanguageSystem.Instance.getText("common", "hp"),
                                                                              vv.hp.num)));
                }
                if (vv.attack != null)
                {
                    data.Add("attack", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.attack.quality], LanguageSystem.Instance.getText("common", "attack"),
                                                                              vv.attack.num)));
                }
                if (vv.armor != null)
                {
                    data.Add("armor", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.armor.quality], LanguageSystem.Instance.getText("common", "armor"),
                                                                              vv.armor.num)));
                }
                if (vv.hit != null)
                {
                    data.Add("hit", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.hit.quality], LanguageSystem.Instance.getText("common", "hit"),
                                                                              vv.hit.num)));
                }
                if (vv.dodge != null)
                {
                    data.Add("dodge", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.dodge.quality], LanguageSystem.Instance.getText("common", "dodge"),
                                                                              vv.dodge.num)));
                }
                if (vv.crit != null)
                {
                    data.Add("crit", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.crit.quality], LanguageSystem.Instance.getText("common", "crit"),
                                                                              vv.crit.num)));
                }
                if (vv.uncrit != null)
                {
                    data.Add("uncrit", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.uncrit.quality], LanguageSystem.Instance.getText("common", "uncrit"),
                                                                              vv.uncrit.num)));
                }
                if (vv.holyAttack != null)
                {
                    data.Add("holyAttack", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.holyAttack.quality], LanguageSystem.Instance.getText("common", "holyAttack"),
                                                                              vv.holyAttack.num)));
                }
                if (vv.holyArmor != null)
                {
                    data.Add("holyArmor", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.holyArmor.quality], LanguageSystem.Instance.getText("common", "holyArmor"),
                                                                              vv.holyArmor.num)));
                }
                if (vv.skill_level != null)
                {
                    data.Add("skill_level", string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                              Qualiycolor[vv.skill_level.quality], LanguageSystem.Instance.getText("common", "skill_level"),
                                                                              vv.skill_level.num)));
                }
                return data;
            }
            return null;
        }

        public List<int> Getquality(attribute vv)
        {
            // Collects each present attribute's num value, not its quality, in the fixed order, so
            // item n matches item n of GetString. A null block gives null.
            if (vv != null)
            {
                List<int> list = new List<int>();

                if (vv.hp != null)
                {
                    list.Add(vv.hp.num);
                }
                if (vv.attack != null)
                {
                    list.Add(vv.attack.num);
                }
                if (vv.armor != null)
                {
                    list.Add(vv.armor.num);
                }
                if (vv.hit != null)
                {
                    list.Add(vv.hit.num);

                }
                if (vv.dodge != null)
                {
                    list.Add(vv.dodge.num);

                }
                if (vv.crit != null)
                {
                    list.Add(vv.crit.num);

                }
                if (vv.uncrit != null)
                {
                    list.Add(vv.uncrit.num);

                }
                if (vv.holyAttack != null)
                {

                    list.Add(vv.holyAttack.num);

                }
                if (vv.holyArmor != null)
                {
                    list.Add(vv.holyArmor.num);

                }
                if (vv.skill_level != null)
                {
                    list.Add(vv.skill_level.num);

                }

                return list;
            }
            return null;
        }

        /// <summary>
        /// 获取装备属性文本
        /// </summary>
        public List<string> GetString(attribute vv)
        {
            // Builds the same formatted text as the kk rows, one entry per present attribute in
            // the fixed order. A null block gives null.
            if (vv != null)
            {
                List<string> list = new List<string>();

                if (vv.hp != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                  Qualiycolor[vv.hp.quality], LanguageSystem.Instance.getText("common", "hp"),
                                                                  vv.hp.num)));
                }
                if (vv.attack != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                  Qualiycolor[vv.attack.quality], LanguageSystem.Instance.getText("common", "attack"),
                                                                  vv.attack.num)));
                }
                if (vv.armor != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                  Qualiycolor[vv.armor.quality], LanguageSystem.Instance.getText("common", "armor"),
                                                                  vv.armor.num)));
                }
                if (vv.hit != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                  Qualiycolor[vv.hit.quality], LanguageSystem.Instance.getText("common", "hit"),
                                                                  vv.hit.num)));
                }
                if (vv.dodge != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                  Qualiycolor[vv.dodge.quality], LanguageSystem.Instance.getText("common", "dodge"),
                                                                  vv.dodge.num)));
                }
                if (vv.crit != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                  Qualiycolor[vv.crit.quality], LanguageSystem.Instance.getText("common", "crit"),
                                                                  vv.crit.num)));
                }
                if (vv.uncrit != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                 Qualiycolor[vv.uncrit.quality], LanguageSystem.Instance.getText("common", "uncrit"),
                                                                 vv.uncrit.num)));
                }
                if (vv.holyAttack != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                  Qualiycolor[vv.holyAttack.quality], LanguageSystem.Instance.getText("common", "holyAttack"),
                                                                  vv.holyAttack.num)));
                }
                if (vv.holyArmor != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                Qualiycolor[vv.holyArmor.quality], LanguageSystem.Instance.getText("common", "holyArmor"),
                                                                vv.holyArmor.num)));
                }
                if (vv.skill_level != null)
                {
                    list.Add(string.Format(LanguageSystem.Instance.getReplaceTxt("common", "attribute",
                                                                Qualiycolor[vv.skill_level.quality], LanguageSystem.Instance.getText("common", "skill_level"),
                                                                 vv.skill_level.num)));
                }
                return list;
            }
            return null;
        }

        // 锁定的属性
        public bool Changed(bool value)
        {
            // Counts how many of the first num rows are locked, meaning their toggle is on. The
            // value argument only decides whether toggles are re-enabled first.
            int count = 0;
            if (value)
            {
                count = 0;
                for (int i = 0; i < num; i++)
                {
                    if (count <= num)
                    {
                        if (kk.transform.GetChild(i).GetComponent<Toggle>().isOn)
                            count++;
                    }
                }
            }
            else
            {
                // On an unlock every toggle is re-enabled first. A row disabled by an earlier full
                // lock set can then be chosen again before the limit check below runs.
                for (int i = 0; i < num; i++)
                {
                    kk.transform.GetChild(i).GetComponent<Toggle>().interactable = true;
                }

                count = 0;
                for (int i = 0; i < num; i++)
                {
                    if (count <= num)
                    {
                        if (kk.transform.GetChild(i).GetComponent<Toggle>().isOn)
                            count++;
                    }
                }
            }



            // When all rows but one are locked, the remaining unlocked toggles are disabled, so
            // the player cannot lock the last one. With num 1 and the toggle off, this disables
            // the lone toggle.
            if (count == num - 1)
            {
                for (int i = 0; i < num; i++)
                {
                    if (!kk.transform.GetChild(i).GetComponent<Toggle>().isOn)
                    {
                        kk.transform.GetChild(i).GetComponent<Toggle>().interactable = false;
                    }
                }
            }


            // Shows item level times locked rows; level 20 with 2 locks shows 40, and no locks
            // shows 0.
            diamond.text = (_chooseItem.ItemVO.level * count).ToString();
            return true;
        }

        public void Init()
        {
            // Resets the top icon and rewires both buttons; removing listeners first leaves one
            // handler each after repeated Init calls.
            TopItem.InitAddIcon(extra => { });

            this.SophistBtn.onClick.RemoveAllListeners();
            this.SophistBtn.onClick.AddListener(ClickBtn);

            this.SaveBth.onClick.RemoveAllListeners();
            this.SaveBth.onClick.AddListener(ClickSave);
        }

        public void ChooseItem(EquipmentPart part, PackageInfoVO chooseItem)
        {
            // The part stored here is sent as "type" in both Equip.reforge and Equip.reforgeSave.
            _choosePart = part;
            _chooseItem = chooseItem;                                                 // 装备数据

            // The top icon shows the chosen item with an empty click callback.
            TopItem.GetComponent<ItemIconView>().Init(chooseItem, delegate (PackageInfoVO itemvo, object extra) { }, false, 0);
            // Reroll requirements are looked up by item quality and level. When there are none,
            // SetInfo leaves the panel as it was, so both branches below behave the same.
            _randomInfo = StaticHttpData.Instance.GetRandomResetByTypeAndLevel(chooseItem.ItemVO.quality, _chooseItem.ItemVO.level);   //  洗练需求数据

            if (_randomInfo != null)
            {
                SetInfo();
            }
            else
            {
                SetInfo();
            }
        }

        private void SetInfo(EquipmentVO equipInfo = null)
        {
            // Without reroll data nothing is refreshed, including the attribute rows and the
            // preview.
            if (_randomInfo != null)
            {
                // The requirement names one material item; its static data supplies the name, icon
                // and quality shown below.
                ItemVO itemInfo = StaticHttpData.Instance.GetItem(_randomInfo.item_id);     // 需求材料数据
                // This local num is the owned material count, and it hides the row-count field
                // inside this method.
                long num = PackageModel.Instance.GetItemNumById(_randomInfo.item_id, true);
                marterial.text = itemInfo.name;

                string color;
                // Green when the owned count covers the requirement, red otherwise; owning 3 of a
                // required 5 shows "3/5" in red.
                if (num >= _randomInfo.item_num)
                { color = "#57F10B"; }                    // 充足
                else
                { color = "#E41401"; }                                                          // 不足


                marterialNum.text = string.Format("<color={0}>{1}/{2}</color>", color, num, _randomInfo.item_num);
                // Gold is shown from the requirement data; ClickBtn checks it against UserModel
                // before sending.
                goldNum.text = _randomInfo.gold.ToString();

                // The slot shows the required amount, not the owned amount.
                SetStroneInfo(Strone, itemInfo, _randomInfo.item_num);

                // Current rows must be built before the preview, because SetAfterAtteInfo reads
                // attr, num and oldquality produced here.
                SetBeforeAttrInfo(equipInfo);
                SetAfterAtteInfo();
            }
        }

        /// <summary>
        /// 注册定时器
        /// </summary>
        /// <param name="time"></param>
        private void registerAlarm(long time)
        {
            // Keeps at most one alarm: any earlier one is unregistered before the new one is
            // registered. The time is an absolute server time in milliseconds, and the callback
            // does nothing.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, () => { });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }
        /// <summary>
        /// 保存洗练结果
        /// </summary>
        private void ClickSave()
        {
            // Only the part is sent; the attributes to keep come back in the reply.
            var form = new WWWForm();
            form.AddField("type", _choosePart.ToString());

            HTTP.JsonAct("?act=Equip.reforgeSave", form, ret =>
            {
                // 材料数量变化
                if (ret.data["packageChange"] != null)
                {
                    // Package changes are applied only when the reply includes them.
                    PackageChangeVO itemChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(itemChange);
                }
                     
                // The reply's attribute becomes the item's current block. Clearing newAttribute
                // and original makes the following SetInfo show the empty preview.
                attribute _at = ret.data["attribute"].GetType<attribute>();                          // 洗练之后的属性
                _chooseItem.attribute = _at;

                _chooseItem.newAttribute = null;
                _chooseItem.original = null;

                // The updated item is written back to EquipmentModel under the chosen part before
                // redrawing.
                EquipmentModel.Instance.SetEquipmentByPart(_choosePart, _chooseItem);       // 设置装备数据

                // Rebuilds cost, material and both row sets from the saved attributes.
                SetInfo();
            }, true, false);
        }

        // 显示洗练后的属性
        private void SetRegInfo(List<int> LockAttr, attribute vv)
        {
            // Draws a quick preview from the reroll reply. Locked rows keep the text shown in kk,
            // and the other rows get plain "name+value" labels from vv in the fixed order. In
            // ClickBtn, SetInfo runs right after and rewrites the same Title texts through
            // SetAfterAtteInfo.
            NoAfter.SetActive(false);
            after.SetActive(true);

            Dictionary<int, string> dic = new Dictionary<int, string>();
            // LockAttr holds the indices of toggled-on rows; their current titles are copied so
            // locked rows look unchanged.
            if (LockAttr.Count != 0)
            {
                foreach (var item in LockAttr)
                {
                    var tt = kk.transform.GetChild(item).Find("Title").GetComponent<Text>().text;
                    dic.Add(item, tt);
                }
            }

            // ghg gets one plain label per attribute present in vv, with no quality color.
            List<string> ghg = new List<string>();
            if (vv.hp != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "hp") + string.Format("+{0}", vv.hp.num));
            }
            if (vv.attack != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "attack") + string.Format("+{0}", vv.attack.num));
            }
            if (vv.armor != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "armor") + string.Format("+{0}", vv.armor.num));
            }
            if (vv.hit != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "hit") + string.Format("+{0}", vv.hit.num));
            }
            if (vv.dodge != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "dodge") + string.Format("+{0}", vv.dodge.num));
            }
            if (vv.crit != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "crit") + string.Format("+{0}", vv.crit.num));
            }
            if (vv.uncrit != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "uncrit") + string.Format("+{0}", vv.uncrit.num));
            }
            if (vv.holyAttack != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "holyAttack") + string.Format("+{0}", vv.holyAttack.num));
            }
            if (vv.holyArmor != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "holyArmor") + string.Format("+{0}", vv.holyArmor.num));
            }
            if (vv.skill_level != null)
            {
                ghg.Add(LanguageSystem.Instance.getText("common", "skill_level") + string.Format("+{0}", vv.skill_level.num));
            }

            // Merge example: with num 3 and row 1 locked, row 0 gets ghg[0], row 1 keeps its kk
            // text and row 2 gets ghg[1]. mm equals dic.Count only when no locked index matched.
            List<string> kkl = new List<string>();
            int nn = 0;
            int mm = 0;
            if (dic.Count != 0)
            {
                for (int i = 0; i < num; i++)
                {
                    mm = 0;
                    foreach (var item in dic.Keys)
                    {
                        if (i == item)
                        {
                            kkl.Add(dic[item]);
                            break;
                        }
                        mm++;
                    }
                    if (mm == dic.Count)
                    {
                        // vv must hold one attribute per unlocked row, otherwise ghg[nn] throws
                        // ArgumentOutOfRangeException.
                        kkl.Add(ghg[nn]);
                        nn++;
                    }
                }
            }
            else
            {
                // With nothing locked, every row takes the next label, so vv must cover all num
                // rows.
                for (int i = 0; i < num; i++)
                {
                    kkl.Add(ghg[nn]);
                    nn++;
                }
            }
            for (int i = 0; i < num; i++)
            {
                after.transform.GetChild(i).gameObject.SetActive(true);
                after.transform.GetChild(i).Find("Title").GetComponent<Text>().text = kkl[i];
            }
        }

        private void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {
            // Fills the material slot with its icon, required count and quality frame, and adds a
            // tap handler for item details; num here is the required amount.
            Image icon = IconGO.transform.Find("Image").GetComponent<Image>();

            // An icon value of "0" falls back to the generic item_1 sprite.
            if (Info.icon == "0")
                icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            else
                icon.overrideSprite = ResourcesUtil.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;


            // Native size is applied and the anchors are centered, so the sprite keeps its own
            // pixel size in the middle of the slot.
            icon.SetNativeSize();
            icon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            icon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);

            // 设置数量
            Text _level = IconGO.transform.Find("Level").GetComponent<Text>();
            // Shows the required amount, e.g. "x5".
            _level.text = string.Format("x{0}", num);

            // Picks the frame sprite by item quality 0 to 5; any other quality leaves the previous
            // frame in place.
            switch (Info.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    break;
            }

            // The tips dialog receives a package entry with the material id and the required
            // amount, not the owned count.
            var infovo = new PackageInfoVO();
            infovo.itemId = Info.itemId;
            infovo.num = num;
            // Clearing first makes each refresh replace the tap handler instead of adding another.
            IconGO.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            IconGO.gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                // 点击弹出 道具详情
                DialogSystem.Instance.ShowItemTipsDialog(infovo, null, PropsController.PropsButton.NullBtn, null, 0, null, true);
            });
        }

        protected void Awake()
        {
            // Clears cost and material texts until SetInfo fills them.
            goldNum.text = "0";
            marterial.text = marterialNum.text = string.Empty;

            // Index 0 is empty, so quality values 1 to 5 index their localized names directly.
            Quality = new string[] { string.Empty, 
                                                 LanguageSystem.Instance.getText("PropsView", "quality_1"),
                                                 LanguageSystem.Instance.getText("PropsView", "quality_2"),
                                                 LanguageSystem.Instance.getText("PropsView", "quality_3"),
                                                 LanguageSystem.Instance.getText("PropsView", "quality_4"),
                                                 LanguageSystem.Instance.getText("PropsView", "quality_5")
                                                 };
            // Localizes fixed labels by hierarchy path; a missing child makes Find return null and
            // the following GetComponent call throw.
            Transform t = transform;
            t.Find("Info/Top/currentattr").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "currentattr");
            t.Find("Info/Top/After/AfterAttr").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "afterattr");
            t.Find("Info/Top/After/noneattr/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "noneattr");
            t.Find("Info/Bottom/Line2/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "SophiCost2");
            t.Find("Info/Bottom/Line3/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "SophiCost3");
            t.Find("Info/Bottom/Toggle/Label").GetComponent<Text>().text = LanguageSystem.Instance.getText("mosaic", "atuobuy");
            t.transform.Find("UseBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_xilian_hong");
            t.transform.Find("SaveBth/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "baocun");
        }

        void ClickBtn()
        {
            // Splits the first num rows into unlocked names and locked indices. Rows hp (off),
            // attack (on) and crit (off) give sa "hp;crit;" with a trailing separator and count
            // [1].
            List<int> count = new List<int>();
            string sa = string.Empty;
            for (int i = 0; i < num; i++)
            {
                if (!kk.transform.GetChild(i).GetComponent<Toggle>().isOn)
                {
                    sa += kk.transform.GetChild(i).name + ";";
                }
                else
                {
                    count.Add(i);
                }
            }

            // Nothing is sent until both an item and its reroll data are known; the row scan above
            // runs before this check.
            if (_chooseItem == null || _randomInfo == null)
            {
                return;
            }

            long itemNum = PackageModel.Instance.GetItemNumById(_randomInfo.item_id, true);

            int autoBuy = Toggle_AutoBuy.isOn ? 1 : 0;
            // Without auto-buy, too little material shows a tip and stops. With auto-buy the
            // request goes ahead with isPay set to 1.
            if (autoBuy == 0 && (itemNum < _randomInfo.item_num)) // 没有洗练卷没有自动购买，则提示
            {
                DialogSystem.Instance.ShowTipsDialog(LanguageSystem.Instance.getText("SophisticationView", "djbz"), 300, null);
                return;
            }

            // 玩家金币不足
            if (UserModel.Instance.Gold < _randomInfo.gold)
            {
                // Too little gold opens a confirm dialog whose accept action opens the bazaar's
                // gold purchase page; the reroll is not retried afterwards.
                DialogSystem.Instance.ShowAffirmDialog(
                               LanguageSystem.Instance.getText("SophisticationView", "dscj"),
                               LanguageSystem.Instance.getText("SophisticationView", "jbbz"),
                               new Action(() =>
                               {
                                   BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold);
                               }),
                               null, false);
                return;
            }

            // Records an analytics event before the request is sent.
            AnalySDKManager.TrackEvent(AnalySdkKey.ForgeView_Change, AnalySdkValue.ForgeView_Change_AutovBuyChange);

            // Request fields: the part as "type", the unlocked row names as "attribute" and the
            // auto-buy flag as "isPay".
            WWWForm form = new WWWForm();
            form.AddField("type", _choosePart.ToString());
            form.AddField("attribute", sa);
            form.AddField("isPay", autoBuy);

            HTTP.JsonAct("?act=Equip.reforge", form, ret =>
            {
                // The reply's addReforge is cast to int and added to the item's reforge counter.
                plusnum = (int)ret.data["addReforge"];
                this._chooseItem.reforge += plusnum;

                // Registers an alarm 1500 ms after the current server time, replacing any earlier
                // one.
                registerAlarm(TimeManager.NowServerMs + 1500);
                // 材料变化
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO itemChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(itemChange);
                }

                // attribute holds the rerolled values. When original is present it is stored on
                // the item, and when it is missing any earlier original is cleared.
                attribute _at = ret.data["attribute"].GetType<attribute>();                          // 洗练之后的属性
                if (ret.data["original"] != null)
                {
                    attribute _origin = ret.data["original"].GetType<attribute>();                          // 没有洗到的属性
                    // Logs the raw original JSON at error level on every reply that contains it.
                    UnityEngine.Debug.LogError("ddddddddddddd" + ret.data["original"].ToJson());
                    _chooseItem.original = _origin;
                }
                else
                {
                    _chooseItem.original = null;
                }

                // The preview stays on the item until ClickSave clears it; the item's current
                // attribute block is not changed here.
                _chooseItem.newAttribute = _at;

                // SetRegInfo draws first; SetInfo then rebuilds cost, material count and both row
                // sets from the stored preview.
                SetRegInfo(count, _at);
                SetInfo();

                // The item with its new preview and reforge count is written back to
                // EquipmentModel, and the forge weapon list is refreshed from it.
                EquipmentModel.Instance.SetEquipmentByPart(_choosePart, _chooseItem);
                ForgeController.Instance.InitWeaponList(_chooseItem);

                // 刷新小红点
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_string_Sophistication.ToString(), ForgeController.Instance.ValidateShowBuildSophisticBtn(null));
                // Like the call above, this recomputes a red-dot notice from a ForgeController
                // check, here for the leaderboard button.
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ForgeController.Instance.ValidateShowBulidLeaderBoardBtn(null));
            }, true, false);
        }
    }
}
