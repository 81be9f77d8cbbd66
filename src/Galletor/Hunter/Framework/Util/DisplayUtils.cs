using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// Building and clearing pieces of UI under a parent.
    /// </summary>
    public static class DisplayUtils
    {
        /// <summary>
        /// Instantiates the prefab at the Resources path under parent; null when the prefab can't
        /// be loaded.
        /// </summary>
        public static GameObject CreateUiToParent(string path, Transform parent)
        {
            GameObject prefab = ResourcesUtil.Load(path) as GameObject;
            if (prefab == null)
                return null;

            GameObject go = (GameObject)Object.Instantiate(prefab);
            go.name = prefab.name;
            SetParentTo(go.transform, parent);
            return go;
        }

        /// <summary>
        /// Moves child under parent at the parent's origin, unscaled and unrotated.
        /// </summary>
        public static void SetParentTo(this Transform child, Transform parent)
        {
            child.SetParent(parent, false);
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }

        /// <summary>
        /// Destroys every child of parent. They leave it at once, so children added right after
        /// are the only ones it has.
        /// </summary>
        public static void DestoryAllChildren(this Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                GameObject child = parent.GetChild(i).gameObject;
                child.SetActive(false);
                child.transform.SetParent(null, false);
                Object.Destroy(child);
            }
        }

        /// <summary>
        /// Sets every child of parent active or not; except, when given, gets the opposite.
        /// </summary>
        public static void ActiveAllChild(Transform parent, bool active, Transform except = null)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                child.gameObject.SetActive(child == except ? !active : active);
            }
        }

        /// <summary>
        /// Puts go and everything under it on the render layer.
        /// </summary>
        public static void SetGameObjectLayer(GameObject go, int layer)
        {
            go.layer = layer;
            for (int i = 0; i < go.transform.childCount; i++)
                SetGameObjectLayer(go.transform.GetChild(i).gameObject, layer);
        }

        /// <summary>
        /// Builds value out of copies of unitPrefab laid out left to right. The copies are named
        /// by position, "0", "1", ..., and in each only the child named by its character is
        /// active.
        /// </summary>
        public static GameObject CreateStrGameObj(GameObject unitPrefab, string value)
        {
            GameObject go = new GameObject(value, typeof(RectTransform));
            go.AddComponent<HorizontalLayoutGroup>();

            for (int i = 0; i < value.Length; i++)
            {
                GameObject unit = (GameObject)Object.Instantiate(unitPrefab);
                unit.name = i.ToString();
                SetParentTo(unit.transform, go.transform);
                ActiveAllChild(unit.transform, false, unit.transform.Find(value[i].ToString()));
            }
            return go;
        }
    }
}
