/*
 * Shows a notice dialog whose title, date, body text and optional banner come from a JSON request
 * made in Init. The request callback fills the texts and builds the body Text object through
 * SetText, then either lays out the text alone through SetTextPos or goes through LoadImg. Banners
 * are cached on disk under a path built from the title. A cached file is loaded straight away;
 * otherwise LoadSingle downloads it, SaveNoticeImg clears the cache folder and writes it, and
 * LoadImgFromFile places it above the text. SetText must run before SetTextPos, because SetTextPos
 * moves _contentText and reads TextHeight.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Notice/NoticeDialog")]
    public class NoticeViewDialog : DialogBase
    {
        public Text TitleText;
        public Text EndText;
        public GameObject RectForm;
        public Button CloseBtn;

        private Text _contentText;
        private string _titleString;
        /// <summary>
        /// Preferred height of the body text, measured in SetText; SetTextPos sizes RectForm from
        /// it.
        /// </summary>
        private float TextHeight = 0;

        protected override void Awake()
        {
            // Loads the title art sprite and the localized label of the close button once, when
            // the dialog object wakes.
            string path =  ResourceManager.GetPath(false, true, "Notice/zi_youxigonggao");
            CachedTransform.Find("BG/Title").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
            
            
            CachedTransform.Find("Btn_close/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "guanbi");
        }

        public void Init()
        {
            
            // On a request error the dialog closes. When "notice" is an array rather than an
            // object, the callback returns and leaves the texts as they are.
            HTTP.json(SppRootConfig.SPPURLROOT + "?act=Index.showNotice", null,
                (ret) =>
                {
                    if (ret.IsError)
                    {
                        close();
                        return;
                    }
                    if (ret.data["notice"].IsArray)
                        return;
                    _titleString = ret.data["notice"]["title"].GetType<string>();
                    TitleText.text = _titleString;
                    // The server text carries literal backslash-n pairs, which are turned into
                    // real line breaks here and in the body.
                    EndText.text = ret.data["notice"]["date"].GetType<string>().Replace("\\n", "\n");
                    SetText(ret.data["notice"]["content"].GetType<string>().Replace("\\n", "\n"));
                    string imgUrl = ret.data["notice"]["imgurl"].GetType<string>();
                    if (!string.IsNullOrEmpty(imgUrl))
                    {
                        LoadImg(imgUrl);
                    }
                    else
                    {
                        SetTextPos(false);
                    }
                }, true, false);
               CloseBtn.onClick.AddListener(close);
            

        }

        /// <summary>
        /// Turns the title into a cache file name. Slashes, backslashes and the platform's invalid
        /// file name characters become underscores, and "." or ".." become "_" or "__". For
        /// example, the title "A/B" gives "NoticeImg/A_B", and a null title gives "NoticeImg/".
        /// </summary>
        private string NoticeImgPath()
        {
            char[] invalid = System.IO.Path.GetInvalidFileNameChars();
            char[] chars = (_titleString ?? string.Empty).ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == '/' || chars[i] == '\\' || System.Array.IndexOf(invalid, chars[i]) >= 0)
                    chars[i] = '_';
            }
            string name = new string(chars);
            if (name == "." || name == "..")
                name = name.Replace('.', '_');
            return "NoticeImg/" + name;
        }

        private void LoadImg(string url)
        {
            // A file already cached for this title is reused, so each title's banner is downloaded
            // at most once while the file stays on disk.
            if (SFile.check_file_exsit(NoticeImgPath()))
            {
                LoadImgFromFile();
            }
            else
            {
                StartCoroutine(LoadSingle(url));
            }
        }

        private void LoadImgFromFile()
        {
            if (!SFile.check_file_exsit(NoticeImgPath()))
                return;
            var rowImg = new GameObject("NoticeImg").AddComponent<RawImage>();
            // The 368 by 130 size matches the RectTransform size set below; LoadImage then resizes
            // the texture to the decoded file's own dimensions.
            Texture2D tex = new Texture2D(368, 130, TextureFormat.ARGB32, false);
            tex.LoadImage(SFile.file_get_contents_byte(NoticeImgPath()));
            rowImg.texture = tex;
            var rect = rowImg.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(368, 130);
            // Setting the anchor and pivot to the top center pins the banner to the top edge of
            // RectForm.
            Vector2 vect2 = new Vector2(0.5f, 1f);
            rect.anchorMin = vect2;
            rect.anchorMax = vect2;
            rect.pivot = vect2;
            DisplayUtils.SetParentTo(rowImg.transform, RectForm.transform);
            SetTextPos(true);
        }

        private void SetTextPos(bool hasImg)
        {
            if (hasImg)
            {
                // The body starts 140 units down, under the 130-high banner with a 10-unit gap,
                // and RectForm grows by the same 140. A body with a TextHeight of 200 therefore
                // gives a form height of 340.
                _contentText.transform.localPosition = new Vector3(0, -140);
                Vector2 size = RectForm.GetComponent<RectTransform>().sizeDelta;
                RectForm.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x,
                    140 + TextHeight);
            }
            else
            {
                _contentText.transform.localPosition = Vector3.zero;
                Vector2 size = RectForm.GetComponent<RectTransform>().sizeDelta;
                RectForm.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x,
                    TextHeight);
            }
        }

        private IEnumerator LoadSingle(string url)
        {
            var www = new WWW(url);
            while (!www.isDone)
            {
                yield return null;
            }
            // On a download error only the log is written, and SetTextPos is not called for this
            // notice.
            if (www.error != null && www.isDone)
            {
                MLogger.LogError(www.error, null);
            }
            else
            {
                SaveNoticeImg(www);
            }
            www.Dispose();
        }

        private void SaveNoticeImg(WWW wwwItem)
        {
            // Emptying the folder first leaves only the newest notice banner on disk.
            SFile.DeleteAllFilesInDictionary("NoticeImg/");
            SFile.file_write_contents(NoticeImgPath(), wwwItem.bytes);
            LoadImgFromFile();
        }

        private void SetText(string content)
        {
            Text text = new GameObject("content").AddComponent<Text>();
            Outline outLine = text.gameObject.AddComponent<Outline>();//文字描边      
            text.text = content;
            text.font = EndText.font;
            text.fontSize = EndText.fontSize;
            text.lineSpacing = EndText.lineSpacing;
            text.color = Color.white;
            outLine.effectColor = Color.black;
            // The width of 368 matches the banner. The tall temporary height lets preferredHeight
            // be measured for the wrapped text before the box is shrunk to fit it.
            text.GetComponent<RectTransform>().sizeDelta = new Vector2(368, 1000);
            TextHeight = text.preferredHeight;
            text.GetComponent<RectTransform>().sizeDelta = new Vector2(368, TextHeight);
            _contentText = text;
            var titleRect = _contentText.GetComponent<RectTransform>();
            Vector2 v2 = new Vector2(0.5f, 1f);
            titleRect.anchorMin = v2;
            titleRect.anchorMax = v2;
            titleRect.pivot = v2;
            DisplayUtils.SetParentTo(text.transform, RectForm.transform);
        }
    }
}
