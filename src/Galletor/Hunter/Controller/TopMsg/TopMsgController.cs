using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Controller.TopMsg
{
    /// <summary>
    /// 顶部飘字. Short tips that float over every screen and fade away by themselves, the list of
    /// what an act gave, and the icons that fly into the bag. Everything lives in one container
    /// above the dialogs.
    /// </summary>
    public class TopMsgController
    {
        #region 单例模式
        public static TopMsgController Instance { get { return mInstance; } }

        private static readonly TopMsgController mInstance = new TopMsgController();
        #endregion

        private const string MSG_PATH = "GUI/TopMsg/TopMsgItem";
        /// <summary>
        /// A tip stays this long, then fades out in MSG_FADE_TIME.
        /// </summary>
        private const float MSG_STAY_TIME = 1.5f;
        private const float MSG_FADE_TIME = 0.5f;
        /// <summary>
        /// A new tip pushes the ones still shown up by this much, so none covers another.
        /// </summary>
        private const float MSG_SPACE = 40f;
        /// <summary>
        /// The lines of one ShowSlide come one after another, this far apart in time.
        /// </summary>
        private const float SLIDE_INTERVAL = 0.3f;

        private Transform mContainer;
        private readonly List<GameObject> mMsgs = new List<GameObject>();

        /// <summary>
        /// The layer of the tips, made on first use on top of the UI root.
        /// </summary>
        public Transform container
        {
            get
            {
                if (mContainer == null)
                {
                    GameObject go = new GameObject("TopMsg", typeof(RectTransform));
                    mContainer = go.transform;
                    mContainer.SetParent(UISystem.Instance.Root, false);
                    RectTransform rect = (RectTransform)mContainer;
                    rect.anchorMin = Vector2.zero;
                    rect.anchorMax = Vector2.one;
                    rect.sizeDelta = Vector2.zero;
                }
                // Dialogs opened later are put above it; the tips stay on top of them.
                mContainer.SetAsLastSibling();
                return mContainer;
            }
        }

        /// <summary>
        /// Shows msg at position (the middle of the screen when not given).
        /// </summary>
        public void showMsg(string msg, Vector3 position = default(Vector3))
        {
            if (string.IsNullOrEmpty(msg))
                return;
            showMsgLater(msg, position, 0f);
        }

        /// <summary>
        /// Shows the text of key in section of the language table.
        /// </summary>
        public void showLangMsg(string section, string key, Vector3 position)
        {
            showMsg(LanguageSystem.Instance.getText(section, key), position);
        }

        /// <summary>
        /// Lists what an award gave, one tip a line: gold, diamonds, experience and each item of
        /// items (an award) or addItems (a package change).
        /// </summary>
        public void ShowSlide(JsonData award)
        {
            if (award == null || !award.IsObject)
                return;

            List<string> lines = new List<string>();
            long gold = award.Contains("gold") ? award["gold"].GetType<long>() : 0;
            if (gold != 0)
                lines.Add(string.Format(LanguageSystem.Instance.getText("common", "getgold"), gold));
            long diamond = award.Contains("diamond") ? award["diamond"].GetType<long>() : 0;
            if (diamond != 0)
                lines.Add(string.Format(LanguageSystem.Instance.getText("common", "getdiamond"), diamond));
            long exp = award.Contains("exp") ? award["exp"].GetType<long>() : 0;
            if (exp != 0)
                lines.Add(string.Format(LanguageSystem.Instance.getText("common", "getexp"), exp));

            List<PackageInfoVO> items = new List<PackageInfoVO>();
            if (award.Contains("items"))
                items.AddRange(award["items"].GetType<PackageInfoVO[]>() ?? new PackageInfoVO[0]);
            if (award.Contains("addItems"))
                items.AddRange(award["addItems"].GetType<PackageInfoVO[]>() ?? new PackageInfoVO[0]);
            foreach (PackageInfoVO item in items)
            {
                if (item.ItemVO == null)
                    continue;
                lines.Add(string.Format(LanguageSystem.Instance.getText("common", "getitems"), item.ItemVO.name, item.num));
            }

            for (int i = 0; i < lines.Count; i++)
            {
                showMsgLater(lines[i], Vector3.zero, i * SLIDE_INTERVAL);
            }
        }

        /// <summary>
        /// Flies item (an icon) into the bag: after delay it moves to target, in the container's
        /// space, shrinking on the way, in time seconds, and is then destroyed.
        /// </summary>
        public void ShowItemMove(GameObject item, Vector3 target, float time, float delay)
        {
            if (item == null)
                return;
            Transform tf = item.transform;
            tf.SetParent(container, true);
            tf.DOLocalMove(target, time).SetDelay(delay);
            tf.DOScale(0.3f, time).SetDelay(delay).OnComplete(() =>
            {
                if (item != null)
                    Object.Destroy(item);
            });
        }

        /// <summary>
        /// Takes every tip and flying icon away at once, as on leaving the game.
        /// </summary>
        public void Clear()
        {
            mMsgs.Clear();
            if (mContainer != null)
                mContainer.DestoryAllChildren();
        }

        private void showMsgLater(string msg, Vector3 position, float delay)
        {
            if (delay > 0f)
            {
                M6Main.Instance.DelayExecute(delay, () => createMsg(msg, position));
            }
            else
            {
                createMsg(msg, position);
            }
        }

        private void createMsg(string msg, Vector3 position)
        {
            mMsgs.RemoveAll(go => go == null);
            foreach (GameObject shown in mMsgs)
            {
                shown.transform.localPosition += new Vector3(0, MSG_SPACE, 0);
            }

            GameObject tip = DisplayUtils.CreateUiToParent(MSG_PATH, container);
            if (tip == null)
                return;
            Text text = tip.GetComponentInChildren<Text>();
            text.text = msg;
            tip.transform.localPosition = position;
            mMsgs.Add(tip);

            text.DOFade(0f, MSG_FADE_TIME).SetDelay(MSG_STAY_TIME).OnComplete(() =>
            {
                mMsgs.Remove(tip);
                if (tip != null)
                    Object.Destroy(tip);
            });
        }
    }
}
