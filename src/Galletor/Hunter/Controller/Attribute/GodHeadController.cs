/*
 * Drives the god head detail screen. Init stores the selected GodHeadVO and shows it. Button
 * handlers then send unblocking, star-up and quality-up requests, and each reply is applied to the
 * package model, parsed by ParseGodHead, passed to AttributeController and redrawn. The stored
 * _godHead is the shared state every request reads its ini_id from, so Init has to run before any
 * button is used. Star-up can run as a loop: IsAutoAdvance is checked after each reply and, while
 * it is set, RequestAdvance is scheduled again after 0.3 seconds.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Controller.Attribute
{
    public class GodHeadController : BasicSceneController<GodHeadView>
    {
        /// <summary>
        /// Six colors, one per quality index 0 to 5, in the same order as the hex strings below.
        /// </summary>
        public static Color[] QualityColor = new Color[] { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f), Color.red };
        /// <summary>
        /// Hex colors for Unity rich-text tags; GetGodHeadTopName indexes this by the configured
        /// quality, so every configured quality has to lie between 0 and 5.
        /// </summary>
        public static string[] qualityColor = new string[] { "#ffffff", "#00ff00", "#0000ff", "#7700ff", "#ff7700", "#ff0000" };
        /// <summary>
        /// Set by the auto button and cleared by the manual button, by StopAutoAdvance, by a
        /// shortfall of items or by reaching the star target; the RequestAdvance and GodHeadAdvance
        /// reply handlers schedule another star-up only while this is true.
        /// </summary>
        public bool IsAutoAdvance { get; private set; }

        /// <summary>
        /// The god head on screen; Init sets it and each server reply replaces it with a newly
        /// parsed object. Requests read its ini_id directly, so it has to be non-null before any
        /// handler runs.
        /// </summary>
        private GodHeadVO _godHead;
        private GodHeadVO _fightGodHead;


        /// <summary>
        /// 当前神宠在阵上
        /// </summary>
        public GodHeadVO fightGodHead
        {
            get { return _fightGodHead; }
            set { _fightGodHead = value; }
        }

        /// <summary>
        /// Reading never yields null: while _godHead is null, each call returns a new empty
        /// GodHeadVO that is not stored, and the setter assigns the field.
        /// </summary>
        public GodHeadVO GodHead
        {
            set { _godHead = value; }
            get
            {
                if (_godHead == null)
                {
                    return new GodHeadVO();
                }
                return _godHead;
            }
        }

        /// <summary>
        /// Single shared instance, created eagerly by the static readonly field below.
        /// </summary>
        public static GodHeadController Instance
        {
            get { return mInstance; }
        }

        private static readonly GodHeadController mInstance = new GodHeadController();

        /// <summary>
        /// Entry point for the screen: switches the HUD to its bottom state, stores the record that
        /// later requests use, and draws it.
        /// </summary>
        public void Init(GodHeadVO godHead)
        {
            HUDController.Instance.SetHudState(HUDViewState.Bottom);
            _godHead = godHead;
            View.ShowGodHead(godHead);
            return;
        }

        /// <summary>
        /// Rebinds the specified view.
        /// </summary>
        /// <param name="view">View.</param>
        protected override void OnBind(GodHeadView view)
        {
            base.OnBind(view);

            // Btn_Advance runs the unblocking request and Btn_StarUp runs a single manual star-up,
            // while the auto buttons start and stop the star-up loop.
            View.Btn_Return.onClick.AddListener(OnReturnClick);

            View.Btn_Advance.onClick.AddListener(OnJingJieClick);
            View.Btn_AutoAdvance.onClick.AddListener(OnAutoAdvanceClick);
            View.Btn_StopAutoAdvance.onClick.AddListener(StopAutoAdvance);
            View.Btn_StarUp.onClick.AddListener(OnAdvanceClick);
        }

        private void OnReturnClick()
        {
            // Leaves this screen by showing the attribute screen for the godhead artifact type.
            AttributeController.Instance.Show(ArtifactType.godhead);
        }

        #region 升星
        //手动升级
        private void OnAdvanceClick()
        {
            // Cleared first so that this request's reply does not schedule another round.
            IsAutoAdvance = false;
            RequestAdvance();
        }
        #endregion

        #region 界限
        /// <summary>
        /// 神宠界限
        /// </summary>
        private void OnJingJieClick()
        {
            // Sends only the ini_id; the reply holds the optional package delta and the updated
            // god head.
            WWWForm form = new WWWForm();
            form.AddField("ini_id", _godHead.godHood.ini_id);
            HTTP.JsonAct("?act=Godhead.unblocking", form,
                (ret) =>
                {
                    // The package change is applied to PackageModel only when the reply contains
                    // it; the god head is parsed either way.
                    if (ret.Data.Contains("packageChange"))
                    {
                        PackageChangeVO _packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                        Singleton<PackageModel>.Instance.ModifyPackage(_packageChange);
                    }
                    // The parsed reply replaces _godHead rather than patching it, then the same
                    // object goes to AttributeController and the view.
                    _godHead = ParseGodHead(ret.data["godhead"]);
                    //神兵数据更新
                    AttributeController.Instance.UpdateGodHeadData(_godHead);

                    View.ShowGodHead(_godHead);
                });
        }
        #endregion
        #region 升星
        /// <summary>
        /// 自动升级
        /// </summary>
        private void OnAutoAdvanceClick()
        {
            // Set before the first request so that its reply keeps scheduling RequestAdvance until
            // the flag is cleared.
            IsAutoAdvance = true;
            RequestAdvance();
        }

        /// <summary>
        /// Builds one entry per configured god head in config order, then overlays server stats.
        /// Example: config lists ini_ids 101, 102 and 103 and the server dict has only key "102";
        /// the result has three entries, 101 and 103 stay at lv 0 with only their config ids, and
        /// 102 gets full stats plus deblockct 1 and ttl -1. Server keys with no config match are
        /// ignored.
        /// </summary>
        public GodHeadVO[] ParseGodHeadList(JsonData jsonData)
        {
            var dict = jsonData.asDict();
            List<GodHeadConfVO> godHeadConfVO = StaticHttpData.Instance.GetGodHeadList();
            GodHeadVO[] godHeads = new GodHeadVO[godHeadConfVO.Count];
            //遍历服务器数据
            for (int i = 0; i < godHeads.Length; i++)
            {
                godHeads[i] = new GodHeadVO();
            }

            for (int index = 0; index < godHeadConfVO.Count; index++)
            {
                // If the new VO has no info object, one is created; either way the level is reset
                // to 0 and both ids are copied from config.
                if (godHeads[index].godHood == null)
                {
                    godHeads[index].godHood = new GodHeadInfo();
                }
                godHeads[index].godHood.lv = 0;
                godHeads[index].godHood.ini_id = godHeadConfVO[index].ini_id;
                godHeads[index].godHood.id = godHeadConfVO[index].id;
            }
            foreach (var kv in dict)
            {
                for (int index = 0; index < godHeads.Length; index++)
                {
                    // Server keys are ini_ids as strings, so int.Parse throws on a non-numeric
                    // key; the break stops at the first config entry with that ini_id.
                    if (godHeads[index].godHood.ini_id == int.Parse(kv.Key))
                    {
                        // Each value goes through ToJson before int.Parse, which works for JSON
                        // integers; a quoted string or a fractional number makes int.Parse throw.
                        godHeads[index].godHood.lv = int.Parse(kv.Value["lv"].ToJson());
                        godHeads[index].godHood.star = int.Parse(kv.Value["currentStar"].ToJson());
                        godHeads[index].godHood.armor = int.Parse(kv.Value["armor"].ToJson());
                        godHeads[index].godHood.attack = int.Parse(kv.Value["attack"].ToJson());
                        godHeads[index].godHood.crit = int.Parse(kv.Value["crit"].ToJson());
                        godHeads[index].godHood.dodge = int.Parse(kv.Value["dodge"].ToJson());
                        godHeads[index].godHood.hit = int.Parse(kv.Value["hit"].ToJson());
                        godHeads[index].godHood.hp = int.Parse(kv.Value["hp"].ToJson());
                        godHeads[index].godHood.mp = int.Parse(kv.Value["mp"].ToJson());
                        godHeads[index].godHood.uncrit = int.Parse(kv.Value["uncrit"].ToJson());
                        godHeads[index].godHood.battle = int.Parse(kv.Value["battle"].ToJson());
                        // Star experience is stored in exp, which RequestAdvance compares with the
                        // star config's star_exp.
                        godHeads[index].godHood.exp = int.Parse(kv.Value["starExp"].ToJson());
                        // An empty equip array or object leaves equip as the new GodHeadVO holds
                        // it.
                        if (kv.Value["equip"].Count != 0)
                        {
                            godHeads[index].equip = kv.Value["equip"].GetType<GodHeadVO.GodHeadEquips>();
                        }
                        // Only entries matched from server data get deblockct 1 and ttl -1;
                        // unmatched entries keep the values they started with.
                        godHeads[index].godHood.deblockct = 1;
                        godHeads[index].godHood.ttl = -1;
                        break;
                    }
                }
            }
            return godHeads;
        }

        /// <summary>
        /// Parses one god head from a reply with the same field mapping as ParseGodHeadList, but
        /// reads ini_id from the data itself, since there is no config entry to copy it from, and
        /// always returns a new object that callers store in place of their old one.
        /// </summary>
        public GodHeadVO ParseGodHead(JsonData jsonData)
        {
            var dict = jsonData.asDict();
            GodHeadVO godHeadItem = new GodHeadVO();
            godHeadItem.godHood = new GodHeadInfo();
            Debug.Log("ddddddddddd"+godHeadItem.godHood.ini_id);
            godHeadItem.godHood.ini_id = int.Parse(jsonData["ini_id"].ToJson());
            godHeadItem.godHood.lv = int.Parse(jsonData["lv"].ToJson());
            godHeadItem.godHood.star = int.Parse(jsonData["currentStar"].ToJson());
            godHeadItem.godHood.armor = int.Parse(jsonData["armor"].ToJson());
            godHeadItem.godHood.attack = int.Parse(jsonData["attack"].ToJson());
            godHeadItem.godHood.crit = int.Parse(jsonData["crit"].ToJson());
            godHeadItem.godHood.dodge = int.Parse(jsonData["dodge"].ToJson());
            godHeadItem.godHood.hit = int.Parse(jsonData["hit"].ToJson());
            godHeadItem.godHood.hp = int.Parse(jsonData["hp"].ToJson());
            godHeadItem.godHood.mp = int.Parse(jsonData["mp"].ToJson());
            godHeadItem.godHood.uncrit = int.Parse(jsonData["uncrit"].ToJson());
            godHeadItem.godHood.battle = int.Parse(jsonData["battle"].ToJson());
            godHeadItem.godHood.exp = int.Parse(jsonData["starExp"].ToJson());
            if (jsonData["equip"].Count != 0)
            {
                godHeadItem.equip = jsonData["equip"].GetType<GodHeadVO.GodHeadEquips>();
            }
            godHeadItem.godHood.deblockct = 1;
            godHeadItem.godHood.ttl = -1;
            return godHeadItem;
        }

        /// <summary>
        /// Stops the auto advance.
        /// </summary>
        public void StopAutoAdvance()
        {
            // Only clears the flag; a reply already pending still runs its handler, which checks
            // the flag before scheduling again.
            IsAutoAdvance = false;
        }

        /// <summary>
        /// 请求升级
        /// </summary>
        private void RequestAdvance()
        {
            // 如果没有升级石了，那么自动关闭自动升级
            // 自动强化速度（0.3）
            int isPay = View.Toggle_AutoBuy.isOn ? 1 : 0;
            // Config for the next star (current star + 1) at the current level; it gives the item
            // and amount to spend and the star_exp target. The reply closure captures it, so the
            // check after the reply uses the config of the star that was requested.
            GodHeadStar currentStar = StaticHttpData.Instance.GetGodHeadStarByIniId(_godHead.godHood.ini_id, _godHead.godHood.lv, _godHead.godHood.star + 1);
            // With auto-buy off the bag has to hold enough items already. Example: num 5 with 2 in
            // the bag opens the buy dialog for 3, shows the auto-start button again, ends auto
            // mode and sends nothing.
            if (isPay == 0)
            {
                int itemNumByID = (int)PackageModel.Instance.GetItemNumById(currentStar.item_id);
                if (itemNumByID < currentStar.num)
                {
                    // 显示购买界面
                    DialogSystem.Instance.ShowAttrBuyItemDialog(currentStar.item_id, currentStar.num - itemNumByID);
                    View.Btn_AutoAdvance.gameObject.SetActive(true);
                    View.Btn_StopAutoAdvance.gameObject.SetActive(false);
                    StopAutoAdvance();
                    return;
                }
            }
            // With auto-buy on, the shortfall check is skipped and isPay is sent as 1.
            WWWForm form = new WWWForm();
            form.AddField("isPay", isPay);
            form.AddField("ini_id", _godHead.godHood.ini_id);
            HTTP.JsonAct("?act=Godhead.starLevelUp", form,
                (ret) =>
                {
                    if (ret.Data.Contains("packageChange"))
                    {
                        PackageChangeVO _packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                        Singleton<PackageModel>.Instance.ModifyPackage(_packageChange);
                    }
                    Debug.Log("升星:ret.data=" + ret.data.ToJson());
                    _godHead = ParseGodHead(ret.data["godhead"]);
                    //神兵数据更新
                    AttributeController.Instance.UpdateGodHeadData(_godHead);
                    //如果神兵直接升级变满级 或者 神兵升级经验刚好满足
                    if (_godHead.godHood.exp == currentStar.star_exp || _godHead.godHood.star == 10)
                    {
                        View.ShowGodHead(_godHead);
                        StopAutoAdvance();
                    }
                    else
                    {
                        View.ShowGodHead(_godHead);
                        // The next round is scheduled 0.3 seconds later only while the flag is
                        // still set, so the loop sends one request per reply.
                        View.UpdateGodHead(true);
                    }
                    //循环升级
                    if (IsAutoAdvance)
                    {
                        //自动升级循环体
                        M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                    }
                }, true, true);
        }

        /// <summary>
        /// Quality-up request for the current god head. After the reply is applied, the caller's
        /// callback runs, and if auto mode is still on, the star-up loop resumes through
        /// RequestAdvance. callback is invoked without a null check, so callers have to pass one.
        /// </summary>
        public void GodHeadAdvance(Action callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("ini_id", _godHead.godHood.ini_id);
            Debug.Log("GodHeadAdvance _godHead.id=" + _godHead.godHood.ini_id);
            HTTP.JsonAct("?act=Godhead.qualityUp", form,
                (ret) =>
                {
                    Debug.Log("GodHeadAdvance ret.data=" + ret.data.ToJson());
                    if (ret.Data.Contains("packageChange"))
                    {
                        PackageChangeVO _packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                        Singleton<PackageModel>.Instance.ModifyPackage(_packageChange);
                    }
                    _godHead = ParseGodHead(ret.data["godhead"]);
                    //神兵数据更新
                    AttributeController.Instance.UpdateGodHeadData(_godHead);

                    // Runs after _godHead is replaced, so the callback sees the new data.
                    callback();
                    //循环升级
                    if (IsAutoAdvance)
                    {
                        //自动升级循环体
                        M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                    }
                });
        }

        /// <summary>
        /// Equips at most one candidate per slot in a single call: it takes the first GodHead-type
        /// package item for each part, drops those whose slot on the current god head is already
        /// filled, and passes the rest to AttributeController with this god head's ini_id.
        /// </summary>
        public void OneKeyEquip()
        {
            List<PackageInfoVO> pkg = new List<PackageInfoVO>();

            // Parts 1 to 6 inclusive; only the first item returned for each part is considered.
            for (int i = 1; i < 7; i++)
            {
                ServerEquipmentPart part = (ServerEquipmentPart)i;

                List<PackageInfoVO> items = PackageModel.Instance.GetItemsByType(ItemType.GodHead, i);

                if (items != null && items.Count > 0)
                {
                    pkg.Add(items[0]);
                }
            }

            List<PackageInfoVO> itemCanLv = new List<PackageInfoVO>();

            //过滤掉不符合属性的物品
            for (int i = 0; i < pkg.Count; i++)
            {
                ItemVO itemVo = StaticHttpData.Instance.GetItem(pkg[i].itemId);
                Debug.Log("OneKeyEquip nItemId=" + pkg[i].itemId + ",ini_id=" + GodHead.godHood.ini_id);
                bool bEquipped = false;

                // An item with no config entry skips the slot check and is kept.
                if (itemVo != null)
                {
                    // sub_type maps to a slot: 1 weapon, 2 ring, 3 necklace, 4 helmet, 5 clothe, 6
                    // shoe, the same mapping SetGodHeadEquip writes; any other value never counts
                    // as equipped.
                    switch (itemVo.sub_type)
                    {
                        case 1:
                            if (GodHead.equip.weapon != null)
                                bEquipped = true;
                            break;
                        case 4:
                            if (GodHead.equip.helmet != null)
                                bEquipped = true;
                            break;
                        case 5:
                            if (GodHead.equip.clothe != null)
                                bEquipped = true;
                            break;
                        case 6:
                            if (GodHead.equip.shoe != null)
                                bEquipped = true;
                            break;
                        case 2:
                            if (GodHead.equip.ring != null)
                                bEquipped = true;
                            break;
                        case 3:
                            if (GodHead.equip.necklace != null)
                                bEquipped = true;
                            break;
                    }

                    if (bEquipped)
                    {
                        Debug.Log("已经装备了就不要再装备了 nItemId=" + pkg[i].itemId);
                        continue;
                    }
                }

                if (pkg[i] != null)
                    itemCanLv.Add(pkg[i]);
            }

            //执行一键装备
            AttributeController.Instance.EquipGodHead(itemCanLv.ToArray(), 0, GodHead.godHood.ini_id, true);
        }

        /// <summary>
        /// Builds a rich-text block: the quality-colored name, a fixed line, then eight rows in the
        /// order hp, mp, attack, armor, hit, dodge, crit, uncrit. Each label is looked up in the
        /// common language table and wrapped in a fixed color, and is followed by the value from
        /// _godHead; tabs set the column layout.
        /// </summary>
        public string GetGodHeadAttrText()
        {
            string text = string.Empty;
            string color = "<color=#ed7d31>";
            // Reads _godHead directly, so it has to be set.
            text += "\t\t\t\t\t\t" + GetGodHeadTopName(_godHead.godHood.ini_id);
            text += "\n";
            text += "\t\t\t\t\t\t神宠属性永久生效\n";

            text += "\t\t\t" + color + LanguageSystem.Instance.getText("common", "hp") + "</color>" + "\t\t\t\t\t\t";
            text += _godHead.godHood.hp + "\n";

            text += "\t\t\t" + color + LanguageSystem.Instance.getText("common", "mp") + "</color>" + "\t\t\t\t\t\t";
            text += _godHead.godHood.mp + "\n";

            text += "\t\t\t" + color + LanguageSystem.Instance.getText("common", "attack") + "</color>" + "\t\t\t\t\t\t";
            text += _godHead.godHood.attack + "\n";

            text += "\t\t\t" + color + LanguageSystem.Instance.getText("common", "armor") + "</color>" + "\t\t\t\t\t\t";
            text += _godHead.godHood.armor + "\n";

            text += "\t\t\t" + color + LanguageSystem.Instance.getText("common", "hit") + "</color>" + "\t\t\t\t\t\t";
            text += _godHead.godHood.hit + "\n";

            text += "\t\t\t" + color + LanguageSystem.Instance.getText("common", "dodge") + "</color>" + "\t\t\t\t\t\t";
            text += _godHead.godHood.dodge + "\n";

            text += "\t\t\t" + color + LanguageSystem.Instance.getText("common", "crit") + "</color>" + "\t\t\t\t\t\t";
            text += _godHead.godHood.crit + "\n";

            text += "\t\t\t" + color + LanguageSystem.Instance.getText("common", "uncrit") + "</color>" + "\t\t\t\t\t\t";
            text += _godHead.godHood.uncrit + "\n";


            text += "\n";

            return text;
        }

        /// <summary>
        /// Looks up config by ini_id and wraps its name in the color for its quality. Example:
        /// quality 2 gives the name inside a #0000ff color tag.
        /// </summary>
        public string GetGodHeadTopName(int ini_id)
        {
            GodHeadConfVO confVo = StaticHttpData.Instance.GetGodHeadByIniId(ini_id);
            string text = string.Format("<color={0}>{1}</color>", qualityColor[confVo.quality], confVo.name);
            return text;
        }

        /// <summary>
        /// Stores the item in the slot that matches its config sub_type, with the same mapping
        /// OneKeyEquip checks; other sub_types change nothing. Writes go through GodHead, so they
        /// reach _godHead only when one is set.
        /// </summary>
        public void SetGodHeadEquip(PackageInfoVO item)
        {
            switch (item.ItemVO.sub_type)
            {
                case 1:
                    GodHead.equip.weapon = item;
                    break;
                case 4:
                    GodHead.equip.helmet = item;
                    break;
                case 5:
                    GodHead.equip.clothe = item;
                    break;
                case 6:
                    GodHead.equip.shoe = item;
                    break;
                case 2:
                    GodHead.equip.ring = item;
                    break;
                case 3:
                    GodHead.equip.necklace = item;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the slot named by pos; names have to match the lowercase slot names exactly, and
        /// unknown names leave equipment unchanged.
        /// </summary>
        public void UploadGodHeadEquip(string pos)
        {
            switch (pos)
            {
                case "weapon":
                    GodHead.equip.weapon = null;
                    break;
                case "clothe":
                    GodHead.equip.clothe = null;
                    break;
                case "shoe":
                    GodHead.equip.shoe = null;
                    break;
                case "helmet":
                    GodHead.equip.helmet = null;
                    break;
                case "ring":
                    GodHead.equip.ring = null;
                    break;
                case "necklace":
                    GodHead.equip.necklace = null;
                    break;
                default:
                    break;
            }
        }



        #endregion
    }
}
