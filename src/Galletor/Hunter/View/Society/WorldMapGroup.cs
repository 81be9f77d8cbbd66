/*
 * Fills a group's ten world-map entries from a list of scene ids and clears any slot that has no
 * id.
 */
using Galletor.Hunter.Util;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using System.Collections.Generic;

namespace Galletor.Hunter.View.Society
{
    public class WorldMapGroup : MonoBehaviour
    {
        public int mGroupId;

        [SerializeField]
        WorldMapItem[] items;

        List<int> mSenceIds = new List<int>();

        public void Init()
        {

        }

        public void Refresh(List<int> senceIds)
        {
            mSenceIds = senceIds;
            // Always walks ten slots, so items needs at least ten entries; ids past the tenth are
            // ignored, and slots with no id get null.
            for (int i = 0; i < 10; i++)
            {
                if (i < senceIds.Count)
                {
                    SenceVO senceVO = StaticHttpData.Instance.GetSence(senceIds[i]);
                    items[i].Refresh(senceVO);
                }
                else
                {
                    items[i].Refresh(null);
                }
            }
        }
    }
}
