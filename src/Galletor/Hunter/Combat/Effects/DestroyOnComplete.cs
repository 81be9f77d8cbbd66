/*
 * Destroys its object once the attached particle system has finished. Without a ParticleSystem the
 * component disables itself, which stops FixedUpdate from running.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class DestroyOnComplete : MonoBehaviour
    {
        
        private ParticleSystem mParticleSystem;
        
        protected void Awake()
        {
            mParticleSystem = GetComponent<ParticleSystem>();
            if (mParticleSystem == null)
            {
                enabled = false;
            }
        }

        protected void FixedUpdate()
        {
            if (!mParticleSystem.IsAlive())
            {
                Destroy(gameObject);
            }
        }
    }
}
