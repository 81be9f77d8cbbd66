/*
 * Plays a unit's animation clips on the model created by UnitModel, and plays matching clips on
 * the mount when the unit rides one. Unit.Awake adds this component next to UnitModel, so the
 * "OnUnitModelLoaded" message that UnitModel sends reaches OnUnitModelLoaded here, which binds
 * Root to the model's Animation. Until that binding finishes, every Play request goes through
 * run() and waits in mActionQueue. Update then runs the queued requests one per frame. Whenever no
 * clip is playing, Update falls back to a standing loop for living units and to the death clip for
 * dead ones.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using Galletor.Hunter.Combat.Data.AnimationEvents;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Framework.Common;

using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class UnitAnimation : MonoBehaviour
    {
        public Animation Root { get; private set; }

        public AnimationEventSignal Signal { get; private set; }

        public void PlayAttack()
        {
            run(() =>
            {
                Root.Play("atk");
            });
        }

        /// <summary>
        /// PlayQueued with QueueMode.PlayNow starts a separate copy of the clip's state at once, so
        /// the speed set here changes only this playback and not later Play calls of the same clip.
        /// </summary>
        public void PlayCustom(string clipName, float speed)
        {
            run(() =>
            {
                var state = Root.PlayQueued(clipName, QueueMode.PlayNow);
                state.speed = speed;
            });
        }

        public void PlayDeath()
        {
            run(() =>
            {
                // A nonzero mount id means the rider plays its "r_" clip while the mount's own
                // Animation plays the plain clip; the mount's Animation is null until MountModel
                // has loaded it.
                if (mUnit.Properties.mount != 0)
                {
                    Root.Play("r_die");
                    if (mUnit.Mount.Animation != null)
                    {
                        mUnit.Mount.Animation.Play("die");
                    }
                }
                else
                {
                    Root.Play("die");
                }
            });
        }

        public void PlayRun()
        {
            run(() =>
            {
                if (mUnit.Properties.mount != 0)
                {
                    // While mounted the rider keeps the seated standing pose and only the mount
                    // plays its run clip.
                    Root.Play("r_std");
                    if (mUnit.Mount.Animation != null)
                    {
                        mUnit.Mount.Animation.Play("run");
                    }
                }
                else
                {
                    Root.Play("run");
                }
            });
        }

        public void PlaySpell()
        {
        }

        public void PlayStand()
        {
            run(() =>
            {
                if (mUnit.Properties.mount != 0)
                {
                    Root.Play("r_std");
                    if (mUnit.Mount.Animation != null)
                    {
                        mUnit.Mount.Animation.Play("std");
                    }
                }
                else
                {
                    Root.Play("std");
                }
            });
        }

        public void Stop()
        {
            run(() =>
            {
                Root.Stop();
            });
        }

        protected void Awake()
        {
            mUnit = GetComponent<Unit>();
        }

        /// <summary>
        /// Plays the player or monster death sound only while the combat UI view is active and
        /// enabled, then plays the death animation either way.
        /// </summary>
        protected void OnUnitDead()
        {
            if (mUnit.Properties.IsPlayer && Controller.CombatUI.CombatUIController.Instance.View.isActiveAndEnabled)
            {
                Manager.AudioManager.Instance.PlayDie();
            }
            else if (mUnit.Properties.IsMonster && Controller.CombatUI.CombatUIController.Instance.View.isActiveAndEnabled)
            {
                Manager.AudioManager.Instance.PlayMDie();
            }
            PlayDeath();
        }

        protected void OnUnitModelLoaded()
        {
            // Clearing the flag first sends any Play calls made during setup into the queue rather
            // than onto a half-bound Root.
            mIsInitialized = false;
            createAnimations();
            if (mUnit.Properties.IsMonster)
            {
                // Gives each monster a random starting facing; Next(0, 360) yields whole degrees
                // from 0 to 359.
                transform.Rotate(Vector3.up, new System.Random().Next(0, 360));
            }
            mIsInitialized = true;
        }

        protected void Update()
        {
            // Root stays null until the model has loaded, so queued actions and the fallback loop
            // both wait for it.
            if (Root == null)
            {
                return;
            }
            if (mActionQueue.Count > 0)
            {
                // Only one queued action runs per frame, so a burst of requests made before
                // loading plays out over that many frames, in order.
                var action = mActionQueue.Dequeue();
                action();
            }
            if (!Root.isPlaying)
            {
                if (mUnit.Properties.IsAlive)
                {
                    PlayStand();
                }
                else
                {
                    PlayDeath();
                }
            }
        }

        private void createAnimations()
        {
            // The signal component and its JSON config are only set up the first time for a given
            // model root; if the component already exists, the config is not reloaded.
            Signal = mUnit.Model.Root.GetComponent<AnimationEventSignal>();
            if (Signal == null)
            {
                Signal = mUnit.Model.Root.AddComponent<AnimationEventSignal>();
                // The event config is a TextAsset that sits at the same Resources path as the
                // model prefab.
                var path = $"Models/Units/{mUnit.Model.ResId}/{mUnit.Model.ResId}";
                var asset = Resources.Load<TextAsset>(path);
                if (asset == null || asset.text == null)
                {
                    Debug.LogWarning("Can't load animation event signal config -> " + mUnit.Model.ResId);
                }
                else
                {
                    Signal.EventInfo = JsonConvert.DeserializeObject<AnimationEventInfo>(asset.text);
                    var scale = Signal.EventInfo.Scale;
                    // A Scale of zero or less leaves the model's local scale unchanged.
                    if (scale > 0)
                    {
                        Signal.gameObject.transform.localScale = new Vector3(scale, scale, scale);
                    }
                }
            }
            Root = mUnit.Model.Root.GetComponent<Animation>();
            // Turning off automatic play and stopping leaves Root idle, so the next Update sees
            // nothing playing and starts the stand or death clip.
            Root.playAutomatically = false;
            Root.Stop();
        }

        private void run(Action action)
        {
            if (mIsInitialized)
            {
                action();
            }
            else
            {
                mActionQueue.Enqueue(action);
            }
        }

        private Unit mUnit;
        private bool mIsInitialized;
        private readonly Queue<Action> mActionQueue = new Queue<Action>();
    }
}
