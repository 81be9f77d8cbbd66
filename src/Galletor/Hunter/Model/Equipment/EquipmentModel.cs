using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.Model.Equipment
{
    /// <summary>
    /// The player's equipment: what is worn (kept by UserModel), what the bag holds for each slot,
    /// and putting pieces on and taking them off.
    /// </summary>
    public class EquipmentModel : Singleton<EquipmentModel>, IModel
    {
        /// <summary>
        /// The piece worn in part, or null.
        /// </summary>
        public EquipmentVO EquipmentByPart(EquipmentPart part)
        {
            return UserModel.Instance.GetUserEquipment(part);
        }

        public void SetEquipmentByPart(EquipmentPart part, PackageInfoVO item)
        {
            UserModel.Instance.SetUserEquipment(part, item);
        }

        /// <summary>
        /// The bag's equipment for part that the player's level allows, the best first when sort
        /// is true. Both ring slots take rings.
        /// </summary>
        public List<EquipmentVO> GetEquipmentsByType(EquipmentPart part, bool sort)
        {
            int subType = EquipmentPartEntity.Entitys[part.ToString()].SubType;
            List<EquipmentVO> list = new List<EquipmentVO>();
            foreach (PackageInfoVO item in PackageModel.Instance.GetItemsByType(ItemType.Equipment, subType))
            {
                if (item.ItemVO.level <= UserModel.Instance.Level)
                    list.Add(item.EquipmentVO);
            }
            // Weapons come as two sub types.
            if (part == EquipmentPart.weapon)
            {
                foreach (PackageInfoVO item in PackageModel.Instance.GetItemsByType(ItemType.Equipment, 2))
                {
                    if (item.ItemVO.level <= UserModel.Instance.Level)
                        list.Add(item.EquipmentVO);
                }
            }
            if (sort)
                list.Sort();
            return list;
        }

        /// <summary>
        /// 推荐装备: the most powerful piece of the bag for part when it beats the one worn, else
        /// null.
        /// </summary>
        public EquipmentVO CommendEquipmentsByPart(EquipmentPart part)
        {
            EquipmentVO worn = EquipmentByPart(part);
            EquipmentVO best = null;
            foreach (EquipmentVO vo in GetEquipmentsByType(part, false))
            {
                if (best == null || vo.Power > best.Power)
                    best = vo;
            }
            if (best == null || (worn != null && best.Power <= worn.Power))
                return null;
            return best;
        }

        /// <summary>
        /// 穿戴: puts the bag piece (itemId, userItemId) on in part; the piece worn there before
        /// goes back to the bag.
        /// </summary>
        public void EquipFixup(EquipmentPart part, int itemId, int userItemId, Action callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", part.ToString());
            form.AddField("itemId", itemId);
            form.AddField("userItemId", userItemId);
            HTTP.JsonAct("?act=Equip.fitEquip", form, (GameResponse ret) =>
            {
                OnEquipChanged(ret);
                if (callback != null)
                    callback();
            });
        }

        /// <summary>
        /// 卸下: takes the piece worn in part off, into the bag.
        /// </summary>
        public void UnloadEquip(EquipmentPart part, Action callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", part.ToString());
            HTTP.JsonAct("?act=Equip.unloadEquip", form, (GameResponse ret) =>
            {
                OnEquipChanged(ret);
                if (callback != null)
                    callback();
            });
        }

        /// <summary>
        /// The answer carries what is worn now, the bag's change and the player's record (its
        /// power has changed).
        /// </summary>
        private void OnEquipChanged(GameResponse ret)
        {
            if (ret.data == null)
                return;
            if (ret.data.Contains("equip"))
                UserModel.Instance.SetEquips(ret.data["equip"].GetType<Equips>());
            if (ret.data.Contains("packageChange"))
                PackageModel.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
        }
    }
}
