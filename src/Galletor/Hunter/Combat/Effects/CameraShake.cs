/*
 * Shakes a camera vertically with a legacy animation clip built in code. Awake finds the first
 * Camera on this object or its children, adds an Animation to that camera's object and registers a
 * six-key clip on localPosition.y. Play only starts that clip, so it works only after Awake has
 * run.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class CameraShake : MonoBehaviour
    {

        
        private Animation mAnimation;
        private AnimationClip mCriticalClip;

        public void Play()
        {
            mAnimation.Play(mCriticalClip.name);
        }

       public CameraShake()
        {

            
        }

        protected void Awake()
        {
            var cam = transform.GetComponentInChildren<Camera>();
            mAnimation = cam.gameObject.AddComponent<Animation>();

            mAnimation.playAutomatically = false;

            var curve = new AnimationCurve(getCritical());
     
            mCriticalClip = new AnimationClip {frameRate = 30, wrapMode = WrapMode.Once};
            // Animation components play only clips marked legacy.
            mCriticalClip.legacy = true;

            // The empty path animates the camera's own object, because the Animation sits on that
            // object.
            mCriticalClip.SetCurve(string.Empty, typeof (Transform), "localPosition.y", curve);
            mCriticalClip.name = "Critical";
            Debug.Log("mCriticalClip.name1" + mCriticalClip.name);
            mAnimation.AddClip(mCriticalClip, "Critical");
            
            // At speed 5 the one-second curve plays in about 0.2 seconds.
            mAnimation[mCriticalClip.name].speed = 5.0f;
        }


        private static Keyframe[] getCritical()
        {
            var criticalKeys = new Keyframe[6];
            criticalKeys[0] = new Keyframe(0f, 0f);
            criticalKeys[1] = new Keyframe(0.057f, 0.248f);
            criticalKeys[2] = new Keyframe(0.14f, -0.331f);
            criticalKeys[3] = new Keyframe(0.315f, 0.165f);
            criticalKeys[4] = new Keyframe(0.846f, -0.124f);
            criticalKeys[5] = new Keyframe(1f, 0.041f);
            return criticalKeys;
        }
    }
}
