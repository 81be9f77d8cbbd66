/*
 * Fills a dialog's item panel with one row per entry of a string-to-int dictionary, each row a
 * prefab instance showing the key and the value as text. Init hands the dictionary to ShowItem,
 * which first empties the panel with RemoveAllChild and then builds each row through CreateUi.
 * Because the panel is cleared first, calling Init again replaces the rows instead of appending to
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Dialog/GetStarDialog")]

	public class StartTipsDialog : DialogBase
	{
        private Action _callback;
        public GameObject ItemListPanel;

        public void Init(Dictionary<string, int> list, int width, Action callback = null)
        {
            Debug.Log("出现在TOP层的而是这个吗");
            ShowItem(list);
        }

        private void ShowItem(Dictionary<string, int> list, bool isGetItem = false)
        {
            // Clearing first keeps rows from an earlier call from stacking up under the new ones.
            RemoveAllChild(ItemListPanel);
            foreach (var dic in list)
            {
                GameObject goPrefab;
                goPrefab = CreateUi("GUI/Dialog/StarItem", ItemListPanel);
                // Each row prefab needs children named exactly "key" and "Value" with a Text
                // component; if Find returns null, the GetComponent call throws.
                goPrefab.transform.Find("key").GetComponent<Text>().text = dic.Key;
                goPrefab.transform.Find("Value").GetComponent<Text>().text = dic.Value.ToString();
            }
        }

        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            var tmpPrefab = ResourcesUtil.Load(prefabPath);
            var go = Instantiate(tmpPrefab) as GameObject;
            if (parent != null)
            {
                // SetParent keeps the world position by default, so the local scale, position,
                // rotation and size are reset afterwards to place the row at the parent's origin.
                go.transform.SetParent(parent.transform);
            }

            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            // A zero sizeDelta makes the RectTransform exactly as large as its anchor rectangle.
            go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return go;
        }

        public void RemoveAllChild(GameObject parentGameObject)
        {
            // Destroy is deferred until the end of the frame, so each child is detached first;
            // that drops childCount at once and lets the loop end instead of fetching child 0
            // forever.
            while (parentGameObject.transform.childCount > 0)
            {
                Transform tChild = parentGameObject.transform.GetChild(0);
                tChild.SetParent(null);
                Destroy(tChild.gameObject);
            }
        }
    }
}
