using UnityEngine;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.Audio
{
    /// <summary>
    /// The game's two sound channels on one object that outlasts scene loads: the background music,
    /// looped, and the sound effects. Each can be muted on its own (the player's settings, see
    /// SystemSettingModel); a muted channel keeps its clip, so music goes on where it would be.
    /// </summary>
    [SingletonMono]
    public class AudioSystem : MonoBehaviour
    {
        private AudioSource mBGMSource;
        private AudioSource mSFXSource;

        public static AudioSystem Instance
        {
            get { return SingletonMono.GetInstance<AudioSystem>(); }
        }

        private void Awake()
        {
            mBGMSource = gameObject.AddComponent<AudioSource>();
            mBGMSource.loop = true;
            mBGMSource.playOnAwake = false;
            mSFXSource = gameObject.AddComponent<AudioSource>();
            mSFXSource.loop = false;
            mSFXSource.playOnAwake = false;
        }

        public bool IsMuteBGM
        {
            get { return mBGMSource.mute; }
            set { mBGMSource.mute = value; }
        }

        public bool IsMuteSFX
        {
            get { return mSFXSource.mute; }
            set { mSFXSource.mute = value; }
        }

        /// <summary>
        /// The music already playing goes on uninterrupted; a null clip is ignored.
        /// </summary>
        public void PlayBGM(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            if (mBGMSource.clip == clip && mBGMSource.isPlaying)
            {
                return;
            }
            mBGMSource.clip = clip;
            mBGMSource.Play();
        }

        /// <summary>
        /// Starts the current music again from its beginning.
        /// </summary>
        public void ReplayBGM()
        {
            if (mBGMSource.clip == null)
            {
                return;
            }
            mBGMSource.Stop();
            mBGMSource.Play();
        }

        /// <summary>
        /// Effects overlap; a muted channel plays nothing.
        /// </summary>
        public void PlaySFX(AudioClip clip)
        {
            if (clip == null || mSFXSource.mute)
            {
                return;
            }
            mSFXSource.PlayOneShot(clip);
        }
    }
}
