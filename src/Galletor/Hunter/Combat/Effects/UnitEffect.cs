using UnityEngine;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Effects
{
    /// <summary>
    /// Plays effects on a unit and drives the look of its materials: Fade takes it from fully
    /// shown (0) to gone (1), and Exposure brightens it, from 1 at full glare down to 0 for its
    /// normal colours.
    /// </summary>
    public class UnitEffect : MonoBehaviour
    {
        private const string ExposureProperty = "_Exposure";

        private float mFade;
        private float mExposure;

        public float Fade
        {
            get { return mFade; }
            set
            {
                mFade = Mathf.Clamp01(value);
                apply();
            }
        }

        public float Exposure
        {
            get { return mExposure; }
            set
            {
                mExposure = Mathf.Clamp01(value);
                apply();
            }
        }

        /// <summary>
        /// Plays the effect prefab VFX/{effectId} on the unit; it goes once its particles end.
        /// </summary>
        public void Play(string effectId)
        {
            if (string.IsNullOrEmpty(effectId))
            {
                return;
            }
            var effect = DisplayUtils.CreateUiToParent("VFX/" + effectId, transform);
            if (effect.GetComponent<DestroyOnComplete>() == null)
            {
                effect.AddComponent<DestroyOnComplete>();
            }
        }

        /// <summary>
        /// Renderers are looked up on every change, since the model and the equipment are loaded
        /// after the unit is made. Reading materials gives this unit its own copies.
        /// </summary>
        private void apply()
        {
            foreach (var renderer in GetComponentsInChildren<Renderer>())
            {
                foreach (var material in renderer.materials)
                {
                    if (material.HasProperty("_Color"))
                    {
                        var color = material.color;
                        color.a = 1f - mFade;
                        material.color = color;
                    }
                    if (material.HasProperty(ExposureProperty))
                    {
                        material.SetFloat(ExposureProperty, mExposure);
                    }
                }
            }
        }
    }
}
