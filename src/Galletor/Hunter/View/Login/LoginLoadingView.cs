/*
 * Builds the login loading screen. Awake shows the progress bar, tips, version and loading-tip
 * text, and hides mTipsImage. It then fills those texts from the language system, UpgradeConfig
 * and a random static notice, and loads and sizes the logo. When M6Main's IsPrilerelTV flag is
 * set, it turns the background sideways to fit the canvas. Callers then report loading through
 * SetProgress, which expects a percentage from 0 to 100. Update keeps spinning mTipsImage even
 * while it is hidden.
 */
namespace Galletor.Hunter.View.Login
{
    using Framework;
    using Framework.Common;
    using Framework.Language;
    using Manager;
    using UnityEngine;
    using UnityEngine.UI;
    using Util;

    [RequirePrefab("GUI/Login/LoginLoadingView")]
    public class LoginLoadingView : SceneBase
    {
        public Slider Slider_Progress;

        public RectTransform Rt_bg;

        public Text Txt_Slider;

        public Text Txt_Version;

        public Text Txt_Tips;
        public Text Txt_ExamineTips;
        public Image mTipsImage;

        public void SetProgress(int progress)
        {
            // Maps the percentage onto the slider's 0 to 1 range; for example, 45 gives a value of
            // 0.45 and the text "LOADING 45%".
            Slider_Progress.value = progress / 100f;
            Txt_Slider.text = string.Format("LOADING {0}%", progress);
        }

        protected override void Awake()
        {
            base.Awake();
            LanvavoSdkManager.Instance.IOSLog("--------------------IsNoExamine");
            Slider_Progress.gameObject.SetActive(true);
            Txt_Tips.gameObject.SetActive(true);
            Txt_Version.gameObject.SetActive(true);
            mTipsImage.gameObject.SetActive(false);
            Txt_ExamineTips.gameObject.SetActive(true);
            Txt_ExamineTips.text = Singleton<LanguageSystem>.Instance.getText("system", "loading_tips");
            Txt_Version.text = UpgradeConfig.AppVersion;
            Txt_Tips.text = StaticHttpData.Instance.GetRandomNoticeByType(6);
            transform.Find("Txt_Left").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Login", "company");
            string path = ResourceManager.GetPath(false, true, "Login/LOGO");
            RawImage logo = transform.Find("Img_Logo").GetComponent<RawImage>();
            logo.texture = Resources.Load<Texture>(path);
            // Resizes the logo to the loaded texture's own pixel size.
            logo.SetNativeSize();

            if (M6Main.Instance.IsPrilerelTV)
            {
                // After the 90-degree turn, the canvas width and height are swapped so the rotated
                // background still covers it; for example, a 1920×1080 canvas gives a 1080×1920
                // background.
                Rt_bg.localRotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);
                Vector2 size = M6Main.Instance.MainCanvas.GetComponent<RectTransform>().sizeDelta;
                Rt_bg.sizeDelta = new Vector2(size.y, size.x);
            }

        }
        public void Update()
        {
            // Every fifth frame the image turns 38 degrees clockwise around z, so the spin speed
            // follows the frame rate.
            if (Time.frameCount % 5 == 0)
            {
                mTipsImage.transform.Rotate(0, 0, -38);
            }
        }
    }
}
