using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// The player's bag: the stacks the server sent with Bag.main, kept up to date by the
    /// package changes of later acts. Every change raises PackageDataChanged once.
    /// </summary>
    public class PackageModel : Singleton<PackageModel>, IModel
    {
        private PackageVO _packageVO;
        private readonly List<PackageInfoVO> _items = new List<PackageInfoVO>();

        public event Action PackageDataChanged;

        public PackageVO PackageVO
        {
            get { return _packageVO; }
        }

        /// <summary>
        /// Every stack in the bag, in the order the server sent them.
        /// </summary>
        public List<PackageInfoVO> BagItems
        {
            get { return _items; }
        }

        /// <summary>
        /// The stacks as the bag shows them: higher quality first, then by item id, and stacks of
        /// one item in the order they came.
        /// </summary>
        public List<PackageInfoVO> BagSortedItems
        {
            get
            {
                List<PackageInfoVO> list = new List<PackageInfoVO>(_items);
                List<PackageInfoVO> order = _items;
                list.Sort((a, b) =>
                {
                    int qa = a.ItemVO == null ? -1 : a.ItemVO.quality;
                    int qb = b.ItemVO == null ? -1 : b.ItemVO.quality;
                    if (qa != qb)
                        return qb - qa;
                    if (a.itemId != b.itemId)
                        return a.itemId - b.itemId;
                    return order.IndexOf(a) - order.IndexOf(b);
                });
                return list;
            }
        }

        /// <summary>
        /// Item id to the number held, all stacks added up.
        /// </summary>
        public Dictionary<int, long> BagItemsDict
        {
            get
            {
                Dictionary<int, long> dict = new Dictionary<int, long>();
                foreach (PackageInfoVO item in _items)
                {
                    long num;
                    dict.TryGetValue(item.itemId, out num);
                    dict[item.itemId] = num + item.num;
                }
                return dict;
            }
        }

        /// <summary>
        /// True once every open slot holds a stack; false before the bag has arrived.
        /// </summary>
        public bool IsFull
        {
            get { return _packageVO != null && _items.Count >= _packageVO.slot; }
        }

        /// <summary>
        /// Asks the server for the whole bag and replaces the kept one with it.
        /// </summary>
        public void GetBag()
        {
            HTTP.JsonAct("?act=Bag.main", new WWWForm(), (GameResponse ret) =>
            {
                SetPackage(ret.data.GetType<PackageVO>());
            }, true, true);
        }

        private void SetPackage(PackageVO vo)
        {
            _packageVO = vo;
            _items.Clear();
            if (vo != null && vo.items != null)
                _items.AddRange(vo.items);
            DispatchChanged();
        }

        #region 查询

        /// <summary>
        /// How many of itemId the bag holds: every stack added up (an item splits into stacks of
        /// at most max_lapnum), with all or without.
        /// </summary>
        public long GetItemNumById(int itemId, bool all = false)
        {
            long num = 0;
            foreach (PackageInfoVO item in _items)
            {
                if (item.itemId != itemId)
                    continue;
                num += item.num;
            }
            return num;
        }

        /// <summary>
        /// The first stack of itemId, or null.
        /// </summary>
        public PackageInfoVO GetItemByItemId(int itemId)
        {
            return _items.Find(item => item.itemId == itemId);
        }

        /// <summary>
        /// The stacks of one kind (ItemVO.type) and sub kind (ItemVO.sub_type).
        /// </summary>
        public List<PackageInfoVO> GetItemsByType(ItemType type, int subType)
        {
            return _items.FindAll(item => item.ItemVO != null && item.ItemVO.type == (int)type && item.ItemVO.sub_type == subType);
        }

        /// <summary>
        /// The stacks of one kind and one quality.
        /// </summary>
        public List<PackageInfoVO> GetItemsByQuality(ItemType type, int quality)
        {
            return _items.FindAll(item => item.ItemVO != null && item.ItemVO.type == (int)type && item.ItemVO.quality == quality);
        }

        #endregion

        #region 修改

        /// <summary>
        /// Applies an act's package change: the spent amounts come off their stacks (a stack
        /// spent down to nothing leaves the bag), updated stacks replace the kept ones, and gains
        /// are added to their stack or come in as new stacks.
        /// </summary>
        public void ModifyPackage(PackageChangeVO change)
        {
            if (change == null)
                return;

            if (change.delItems != null)
            {
                foreach (PackageInfoVO del in change.delItems)
                {
                    int index = IndexOf(del.userItemId);
                    if (index < 0)
                        continue;
                    _items[index].num -= del.num;
                    if (del.num <= 0 || _items[index].num <= 0)
                        _items.RemoveAt(index);
                }
            }

            if (change.updateItems != null)
            {
                foreach (PackageInfoVO update in change.updateItems)
                {
                    int index = IndexOf(update.userItemId);
                    if (index < 0)
                        _items.Add(update);
                    else
                        _items[index] = update;
                }
            }

            if (change.addItems != null)
                AddItems(change.addItems);

            DispatchChanged();
        }

        public void AddPackageItems(PackageInfoVO[] items)
        {
            AddItems(items);
            DispatchChanged();
        }

        /// <summary>
        /// Puts the stack's new state in place of the kept one.
        /// </summary>
        public void ModifyPackageItem(PackageInfoVO item, bool dispatch)
        {
            int index = IndexOf(item.userItemId);
            if (index < 0)
                _items.Add(item);
            else
                _items[index] = item;
            if (dispatch)
                DispatchChanged();
        }

        public void DelPackageItem(PackageInfoVO item, bool dispatch)
        {
            int index = IndexOf(item.userItemId);
            if (index >= 0)
                _items.RemoveAt(index);
            if (dispatch)
                DispatchChanged();
        }

        #endregion

        private void AddItems(PackageInfoVO[] items)
        {
            if (items == null)
                return;
            foreach (PackageInfoVO add in items)
            {
                int index = IndexOf(add.userItemId);
                if (index < 0)
                {
                    _items.Add(Copy(add));
                }
                else
                {
                    _items[index].num += add.num;
                }
            }
        }

        private int IndexOf(int userItemId)
        {
            return _items.FindIndex(item => item.userItemId == userItemId);
        }

        /// <summary>
        /// A gain is also shown by its callers (ItemIconView, GetItemDialog), so the bag keeps a
        /// stack of its own that later gains can add to.
        /// </summary>
        private static PackageInfoVO Copy(PackageInfoVO vo)
        {
            return new PackageInfoVO
            {
                userItemId = vo.userItemId,
                star = vo.star,
                itemId = vo.itemId,
                level = vo.level,
                num = vo.num,
                et = vo.et,
                gem = vo.gem,
                reforge = vo.reforge,
                attribute = vo.attribute,
                original = vo.original,
                newAttribute = vo.newAttribute,
                currentStar = vo.currentStar,
                currentPercentage = vo.currentPercentage,
                nextPercentage = vo.nextPercentage,
                maxStar = vo.maxStar,
            };
        }

        private void DispatchChanged()
        {
            if (PackageDataChanged != null)
                PackageDataChanged();
        }
    }
}
