using System;
using UnityEngine;
using Galletor.Hunter.Combat.Data.AnimationEvents;

namespace Galletor.Hunter.Combat
{
    /// <summary>
    /// Sits on a unit's model root and raises Signaled with each event name of EventInfo when the
    /// playing clip passes the event's frame, e.g. the "hit" frame of an attack.
    /// </summary>
    public class AnimationEventSignal : MonoBehaviour
    {
        public AnimationEventInfo EventInfo { get; set; }

        public event Action<string> Signaled;

        private Animation mAnimation;
        private string mClipName;
        private int mLastFrame = -1;
        private bool mIsDead;

        /// <summary>
        /// A dead unit signals nothing more, so a hit frame of a clip cut short by death is not
        /// reported.
        /// </summary>
        public void OnUnitDead()
        {
            mIsDead = true;
            mClipName = null;
            mLastFrame = -1;
        }

        protected void Awake()
        {
            mAnimation = GetComponent<Animation>();
        }

        protected void Update()
        {
            if (mIsDead || mAnimation == null || EventInfo == null || EventInfo.ClipEvents == null)
            {
                return;
            }
            foreach (var clip in EventInfo.ClipEvents)
            {
                if (!mAnimation.IsPlaying(clip.Name))
                {
                    continue;
                }
                var state = mAnimation[clip.Name];
                var frame = Mathf.FloorToInt(state.time * state.clip.frameRate);
                // A new clip, or the same one started over, counts its frames from the start.
                if (clip.Name != mClipName || frame < mLastFrame)
                {
                    mClipName = clip.Name;
                    mLastFrame = -1;
                }
                if (clip.Frames != null)
                {
                    foreach (var frameEvent in clip.Frames)
                    {
                        if (frameEvent.Frame > mLastFrame && frameEvent.Frame <= frame)
                        {
                            raise(frameEvent.Events);
                        }
                    }
                }
                mLastFrame = frame;
                return;
            }
            mClipName = null;
            mLastFrame = -1;
        }

        private void raise(string[] events)
        {
            if (events == null || Signaled == null)
            {
                return;
            }
            foreach (var name in events)
            {
                Signaled(name);
            }
        }
    }
}
