/*
 * Fills one weapon entry in a list from a PackageInfoVO. SetWeapon loads the icon and a quality
 * frame, configures the frame's UV effect, and writes the rank text, forge level badge, name and
 * power number. It also picks which of two button labels shows. BattleNum turns an EquipVO's stats
 * at a given forge level into one power number. That number is used for the entry's own display
 * and by ShowRecommendIcon, which compares it with the equipped item. SetWeapon must run before
 * ShowRecommendIcon, because the latter reads WeaponInfo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Controller.WeaponList
{
    public class WeaponListDetail : MonoBehaviour
    {
        /// <summary>
        /// Set by SetWeapon and read by ShowRecommendIcon, so it stays null until SetWeapon has
        /// run.
        /// </summary>
        public PackageInfoVO WeaponInfo;

        public EquipmentPart type;

        /// <summary>
        /// Writes the localized texts of both button labels once; SetWeapon then only switches
        /// which of the two is visible.
        /// </summary>
        public void Awake()
        {
            transform.Find("chooseBtn/equipIcon").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zhuangbei");          
            transform.Find("chooseBtn/ChooseIcon").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-blue");
        }

        /// <summary>
        /// 设置武器信息
        /// </summary>
        /// <param name="info">武器信息</param>
        public void SetWeapon(PackageInfoVO info, bool isEquip, bool IsChoose = false, Action<PackageInfoVO> callback = null)
        {
            WeaponInfo = info;
    
            Image _icon = transform.Find("WeaponBack/Image").GetComponent<Image>();
            // An icon value of "0" falls back to the item_1 sprite instead of loading a path built
            // from the value.
            if (WeaponInfo.ItemVO.icon == "0")
            {
                _icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else 
            {
                _icon.overrideSprite = ResourcesUtil.Load("icon/" + WeaponInfo.ItemVO.icon, typeof(Sprite)) as Sprite;              
            }
            // An effect already on the frame is reused after being cleared; otherwise one is
            // added. After this block effect is never null, and settings from an earlier, higher
            // quality do not carry over.
            UIUVEffectItem effect = transform.Find("WeaponBack").GetComponent<UIUVEffectItem>();
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            else
            {
                effect = transform.Find("WeaponBack").gameObject.AddComponent<UIUVEffectItem>();
            }
            // Quality picks the frame sprite. Only qualities 3 to 5 also configure the animated
            // effect, with quality 5 at a larger scale. Values outside 0 to 5 change neither the
            // frame sprite nor the effect.
            switch (WeaponInfo.ItemVO.quality)
            {
                case 0:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                 
                    break;
                case 1:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
           
                    break;
                case 2:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
         
                    break;
                case 3:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                 
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 4:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                  
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 5:
                    transform.Find("WeaponBack").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                 
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2f, 2f, 2f), 16, 14);
                    break;
            }
            Text turn = transform.Find("WeaponBack/Text").GetComponent<Text>();
            // Type 5 shows the level with a fixed suffix. Otherwise, reincarnation 0 fills the
            // turntolv template with reincarnation and level as its two format arguments, and any
            // other reincarnation fills the turn template with reincarnation alone.
            if (WeaponInfo.ItemVO.type == 5)
            {
                turn.text = string.Format("{0}阶", WeaponInfo.ItemVO.level);
            }
            else if (WeaponInfo.ItemVO.reincarnation == 0)
            {
                turn.text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "turntolv"), WeaponInfo.ItemVO.reincarnation, WeaponInfo.ItemVO.level);
            }
            else
            {
                turn.text = string.Format(Singleton<LanguageSystem>.Instance.getText("common", "turn"), WeaponInfo.ItemVO.reincarnation);
            }

            // Streng and Diamond are switched off first, then at most one is switched on. Below
            // nMaxLev the entry shows "+N" for levels of 1 or more. At or above nMaxLev it shows
            // the diamond.
            transform.Find("WeaponBack/Streng").gameObject.SetActive(false);
            transform.Find("WeaponBack/Diamond").gameObject.SetActive(false);
            // For example, with nMaxLev 10: level 0 shows neither, level 4 shows "+4", and level
            // 10 or 12 shows the diamond.
            if (WeaponInfo.level < ForgeController.Instance.nMaxLev && WeaponInfo.level > 0)
            {
                transform.Find("WeaponBack/Streng").gameObject.SetActive(true);
                transform.Find("WeaponBack/Streng").GetComponent<Text>().text = string.Format("+{0}", WeaponInfo.level);
            }
            else if (WeaponInfo.level >= ForgeController.Instance.nMaxLev)
            {
                transform.Find("WeaponBack/Diamond").gameObject.SetActive(true);
            }

            // The name always carries the level, so level 0 reads as "name +0".
            transform.Find("WeaponName").GetComponent<Text>().text = WeaponInfo.ItemVO.name + " +" + WeaponInfo.level;
            // Only types 2 and 5 get a computed power, from the static EquipVO for itemId at this
            // entry's forge level; other types show 0.
            if (WeaponInfo.ItemVO.type == 2 || WeaponInfo.ItemVO.type == 5)
            {
                EquipVO equipInfo = Singleton<StaticHttpData>.Instance.GetEquip(WeaponInfo.itemId);           
                transform.Find("Battle/BattleNum").GetComponent<Text>().text = BattleNum(equipInfo, WeaponInfo.level) .ToString();

            }else
            {
                transform.Find("Battle/BattleNum").GetComponent<Text>().text ="0";
            }
            // isEquip shows the equipIcon label; otherwise ChooseIcon shows.
            if (isEquip)
            {
                transform.Find("chooseBtn/equipIcon").gameObject.SetActive(true);
                transform.Find("chooseBtn/ChooseIcon").gameObject.SetActive(false);
            }else
            {
                transform.Find("chooseBtn/equipIcon").gameObject.SetActive(false);
                transform.Find("chooseBtn/ChooseIcon").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Computes the power of equipNow and of this entry, each from its static EquipVO at its
        /// own level, and shows RecommendIcon when this entry is stronger. It only ever switches
        /// the icon on, so an equal or weaker result leaves the icon as it was.
        /// </summary>
        public void ShowRecommendIcon(PackageInfoVO equipNow)
        {
            int nowBattleNum = BattleNum(Singleton<StaticHttpData>.Instance.GetEquip(equipNow.itemId), equipNow.level);
            EquipVO equipInfo = Singleton<StaticHttpData>.Instance.GetEquip(WeaponInfo.itemId);
            int changeBattle = BattleNum(equipInfo,WeaponInfo.level);
            if ( changeBattle > nowBattleNum)
            {
                transform.Find("RecommendIcon").gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Each stat grows by 10% per level, attack by 20%, and the growth is truncated to int
        /// before adding. The grown stats are then weighted 1, 1, 5, 5, 20, 20, 25, 25. Example at
        /// level 3: hp 100 gives 100 + 30 = 130, and attack 50 gives 50 + 30 = 80, adding 400. A
        /// small stat can gain nothing: hp 7 at level 1 adds (int)0.7 = 0.
        /// </summary>
        public int BattleNum(EquipVO info,int level)
        {
            int nowHp = info.hp + (int)(info.hp * level * 0.1);
            int nowMp = info.mp + (int)(info.mp * level * 0.1);
            int nowAttack = info.attack + (int)(info.attack * level * 0.2);
            int nowArmor = info.armor + (int)(info.armor * level * 0.1);
            int nowHit = info.hit + (int)(info.hit * level * 0.1);
            int nowDodge = info.dodge + (int)(info.dodge * level * 0.1);
            int nowCrit = info.crit + (int)(info.crit * level * 0.1);
            int nowAntiCrit = info.uncrit + (int)(info.uncrit * level * 0.1);
          
            return nowHp + nowMp + nowAttack * 5 + nowArmor * 5 + nowHit * 20 + nowDodge * 20 + nowCrit * 25 + nowAntiCrit * 25;
        }

    }
}
