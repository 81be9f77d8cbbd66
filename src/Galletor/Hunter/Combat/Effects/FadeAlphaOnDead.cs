/*
 * Fades a unit out after death by driving UnitEffect.Fade from 0 to 1. Init cancels any running
 * fade and resets Fade to 0. OnUnitDead starts a fade that waits Delay seconds, then ramps over
 * Duration.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class FadeAlphaOnDead : MonoBehaviour
    {
        public float Delay = 1.0f;
        public float Duration = 1.0f;

        private UnitEffect mEffect;

        public void Init()
        {
            StopAllCoroutines();
            
            this.mEffect = GetComponent<UnitEffect>();
            if (mEffect == null)
                return;

            mEffect.Fade = 0f;
        }
        
        protected void OnUnitDead()
        {
            this.mEffect = GetComponent<UnitEffect>();
            if (mEffect == null)
                return;

            StartCoroutine(play());
        }

        private IEnumerator play()
        {
            yield return new WaitForSeconds(Delay);

            float beginTime = Time.time;
            while (true)
            {
                // A zero Duration ends at once and leaves Fade unchanged, which avoids dividing by
                // zero.
                if (Duration == 0f)
                    break;

                // With Duration 1, 0.4 seconds after the delay Fade is 0.4.
                float percentage = Mathf.Clamp01((Time.time - beginTime)/Duration);
                mEffect.Fade = percentage;
                
                if (percentage >= 1.0f)
                    break;

                yield return null;
            }
        }
    }
}
