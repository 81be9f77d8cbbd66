/*
 * On Start, steps UnitEffect.Exposure down from 1 to 0 over Duration seconds, once per frame.
 * Nothing happens without a UnitEffect.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class FadeExposureOnBirth : MonoBehaviour
    {
        public float Duration = 0.5f;

        private UnitEffect mEffect;

        protected void Start()
        {
            this.mEffect = GetComponent<UnitEffect>();

            if (mEffect == null)
                return;

            StartCoroutine(play());
        }

        private IEnumerator play()
        {
            float beginTime = Time.time;
            while (true)
            {
                // A zero Duration exits immediately and leaves Exposure unchanged.
                if (Duration == 0f) 
                    break;
                
                var percentage = Mathf.Clamp01((Time.time - beginTime)/Duration);
                // With Duration 0.5, after 0.25 seconds Exposure is 0.5.
                mEffect.Exposure = 1f - percentage;
                if (percentage >= 1.0f)
                    break;

                yield return null;
            }

        }
    }
}
