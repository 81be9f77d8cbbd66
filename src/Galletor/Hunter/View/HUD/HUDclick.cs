/*
 * Adds click feedback to a HUD button. Every click calls PlayOpen and switches the background
 * music to BGM, then runs Btn_Scale or, for Button_dj, the scale plus a UV sprite effect when
 * image effects are on in settings. CreateEffect spawns a particle prefab that is removed after
 * its duration, and ShowAlfaImage shows an overlay image and calls ShowCombatImage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Util;


namespace Galletor.Hunter.View.HUD
{
    public partial class HUDclick : MonoBehaviour
    {
        public Button _button;
        public AudioClip BGM;
        public ButtonEffect _effect;
        public enum ButtonEffect
        {
            Button_dj,
            Button_Scale
        }
        public Image _NewIcon;

        void Awake()
        {
            // Fetches _button in Awake so Start can add listeners to it; this overwrites any
            // serialized value.
            _button = gameObject.GetComponent<Button>();

            // Falls back to the main BGM clip when none is assigned.
            if (BGM == null)
            {
                BGM = ResourcesUtil.Load("Sounds/BGM/main") as AudioClip;
            }
        }



        /// <summary>
        ///  点击缩放
        /// </summary> 
        void Start()
        {
            // PlayBGM is added first, so on each click it runs before the effect listener.
            _button.onClick.AddListener(PlayBGM);
            switch (_effect)
            {
                case ButtonEffect.Button_dj:
                   _button.onClick.AddListener(Btn_dj);
                    break;
                case ButtonEffect.Button_Scale:
                    _button.onClick.AddListener(Btn_Scale);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reset to false each time ShowAlfaImage runs.
        /// </summary>
        bool notShowAlfa = false;
        Image _alfaImage;
        public void ShowAlfaImage(Image AlfaImage)
        {
            notShowAlfa = false;
            AlfaImage.gameObject.SetActive(true);
            _alfaImage = AlfaImage;
            ShowCombatImage();
        }


        void Btn_dj()
        {
            Btn_Scale();
          
            // With image effects off, only the scale runs.
            if (!SystemSettingModel.Instance.effectImgSwitch)
            {
                return;
            }
            // Needs a UIUVEffectItem on this object; any previous effect is destroyed before the
            // new one is configured and shown.
            UIUVEffectItem effectItem = GetComponent<UIUVEffectItem>();
            effectItem.DestoryEffect();
            var text = Resources.Load<Texture2D>("VFX/Textures/u_dj512");
            effectItem.SetConfig(text, 4, 4, Vector3.one * 2, 16, 30, true, true);
            effectItem.Show();
        }
        /// <summary>
        /// Waits to the end of the frame, then spawns the u_dj particle effect on this object and
        /// runs the scale.
        /// </summary>
        System.Collections.IEnumerator Btndj()
        {
            yield return new WaitForEndOfFrame();
            CreateEffect("VFX/u_dj", this.gameObject);
            Btn_Scale();
        }

        /// <summary>
        /// Instantiates the prefab at VFXPath, attaches it to parent when one is given, and resets
        /// its local position, rotation and scale after parenting so it sits at the parent's
        /// origin. The prefab root needs a ParticleSystem; after that system's duration the object
        /// is destroyed and CallBack, if any, is invoked.
        /// </summary>
        public void CreateEffect(string VFXPath, GameObject parent, System.Action CallBack = null)
        {
            Object obj = ResourcesUtil.Load(VFXPath);
            GameObject VFX = Instantiate(obj) as GameObject;
            if (parent != null)
            {
                VFX.transform.SetParent(parent.transform);
            }
            VFX.transform.localScale = Vector3.one;
            VFX.transform.localPosition = Vector3.zero;
            VFX.transform.localEulerAngles = Vector3.zero;
            ParticleSystem _partics = VFX.GetComponent<ParticleSystem>();
            float duration = _partics.duration;

            M6Main.Instance.DelayExecute(duration, () =>
                {
                    Destroy(VFX);
                    if (CallBack != null)
                    {
                        CallBack();
                    }
                });
        }


        void PlayBGM()
        {
            AudioManager.Instance.PlayOpen();
            AudioSystem.Instance.PlayBGM(BGM);
        }

        void RefreshCombatImage() { ShowCombatImage(); }
    }
}
