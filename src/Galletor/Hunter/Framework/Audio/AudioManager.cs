using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Manager
{
    /// <summary>
    /// The game's sound effects by their use, played on AudioSystem's effect channel. Each clip is
    /// loaded from Sounds/SFX once and kept.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private const string SFX_PATH = "Sounds/SFX/";

        private readonly Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();

        public void PlayClick()
        {
            play("click");
        }

        public void PlayError()
        {
            play("error");
        }

        public void PlayOpen()
        {
            play("open");
        }

        public void PlaySell()
        {
            play("sell");
        }

        public void PlayLevelUp()
        {
            play("levelup");
        }

        /// <summary>
        /// 成功
        /// </summary>
        public void PlayStWin()
        {
            play("st_win");
        }

        /// <summary>
        /// 失败
        /// </summary>
        public void PlayStLose()
        {
            play("st_lose");
        }

        /// <summary>
        /// 玩家死亡
        /// </summary>
        public void PlayDie()
        {
            play("die");
        }

        /// <summary>
        /// 怪物死亡
        /// </summary>
        public void PlayMDie()
        {
            play("mdie");
        }

        private void play(string name)
        {
            AudioClip clip;
            if (!mClips.TryGetValue(name, out clip))
            {
                clip = Resources.Load<AudioClip>(SFX_PATH + name);
                mClips.Add(name, clip);
            }
            AudioSystem.Instance.PlaySFX(clip);
        }
    }
}
