/*
 * Keeps user settings (audio, auto-fight, auto-smelt, share, notices, effects, last login ids,
 * last server, task panel state) in PlayerPrefs, so they last between runs. Booleans are saved as
 * the text "True" or "False" from bool.ToString and read back with bool.Parse, with a default when
 * the key is absent. The audio setters also push the new state to AudioSystem. Initialize copies
 * the stored audio state into AudioSystem and is needed at startup, because AudioSystem only
 * learns these values through Initialize or the setters.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.Systemsetting
{
    public class SystemSettingModel
    {

        private static readonly SystemSettingModel mInstance = new SystemSettingModel();
        public SystemSettingModel()
        {
        }

        public static SystemSettingModel Instance
        {
            get
            {
                return mInstance;
            }
        }

        public void Initialize()
        {
            // The stored switch means "on", so it is inverted into AudioSystem's mute flags: a
            // saved "False" for music mutes the BGM.
            AudioSystem.Instance.IsMuteBGM = !musicSwitch;
            AudioSystem.Instance.IsMuteSFX = !effectSwitch;
        }

        /*音乐开关*/

        public bool musicSwitch
        {
            set
            {
                PlayerPrefs.SetString("isOpenMusic", value.ToString());
                AudioSystem.Instance.IsMuteBGM = !value;
                // Turning music on also restarts the background track, because clearing the mute
                // alone does not restart it. Turning it off only mutes.
                if (value)
                {
                    AudioSystem.Instance.ReplayBGM(); //重播背景乐
                }
            }
            // bool.Parse ignores case, so "True" from ToString parses back, but any other stored
            // text throws FormatException.
            get { return bool.Parse(PlayerPrefs.GetString("isOpenMusic", "true")); }
        }



        /// <summary>
        /// 音效开关
        /// </summary>
        public bool effectSwitch
        {
            set
            {
                PlayerPrefs.SetString("isOpenEffect", value.ToString());
                AudioSystem.Instance.IsMuteSFX = !value;
            }
            get { return bool.Parse(PlayerPrefs.GetString("isOpenEffect", "true")); }
        }

        public int CurrentSceneId
        {
            get { return PlayerPrefs.GetInt("CurrentSceneId", 0); }
            set { PlayerPrefs.SetInt("CurrentSceneId", value); }
        }

        //是否开启自动战斗
        public bool autoFightSwitch
        {
            get { return bool.Parse(PlayerPrefs.GetString("isOpenAutoFight", "false")); }
            set
            {
                PlayerPrefs.SetString("isOpenAutoFight", value.ToString());
            }
        }

        /// <summary>
        /// 获取是否自动战斗（后端接口调用）
        /// </summary>
        /// <returns></returns>
        public int getAutoFightSwitch()
        {
            // The return value is inverted for the server: 0 when auto-fight is on, 1 when it is
            // off.
            return autoFightSwitch ? 0 : 1;
        }

        //是否开启战斗分享
        public bool shareSwitch
        {
            set
            {
                PlayerPrefs.SetString("isOpenShare", value.ToString());
            }
            get { return bool.Parse(PlayerPrefs.GetString("isOpenShare", "true")); }
        }


        public bool noticeSwitch
        {
            set
            {
                PlayerPrefs.SetString("isOpenNoticeSwitch", value.ToString());
            }
            get { return bool.Parse(PlayerPrefs.GetString("isOpenNoticeSwitch", "true")); }
        }
        /// <summary>
        /// 战斗时特效开启
        /// </summary>
        public event System.Action EffectChange;
        /// <summary>
        /// EffectChange fires on every assignment, including one that leaves the value unchanged or
        /// that the TV platform overrides.
        /// </summary>
        public bool effectImgSwitch
        {
            set
            {
                // On the ANDROID_PRILEREL_TV platform the stored value is always false, whatever
                // the caller passes.
                bool val = (UpgradeConfig.PlatFormName == PlatformConfig.PlatFormName.ANDROID_PRILEREL_TV.ToString()) ? false : value;
                PlayerPrefs.SetString("isOpenEffectImgSwitch", val.ToString());
                if (EffectChange != null)
                    EffectChange();
            }
            get { return bool.Parse(PlayerPrefs.GetString("isOpenEffectImgSwitch", "true")); }
        }

        /// <summary>
        /// 是否开启自动重铸
        /// </summary>
        public bool autoSmeltSwitch
        {
            set
            {
                PlayerPrefs.SetString("isOpenAutoSmeltSwitch", value.ToString());
            }
            get { 
                return bool.Parse(PlayerPrefs.GetString("isOpenAutoSmeltSwitch", "true")); 
            }
        }
        //是否自动重铸白色物品
        public bool autoSmeltWhiteSwith
        {
            set
            {
                PlayerPrefs.SetString("autoSmeltWhiteSwith", value.ToString());
            }
            get { return bool.Parse(PlayerPrefs.GetString("autoSmeltWhiteSwith", "true")); }
        }
        //是否自动重铸绿色物品
        public bool autoSmeltGreenSwith
        {
            set
            {
                PlayerPrefs.SetString("autoSmeltGreenSwith", value.ToString());
            }
            // Only white items default to auto-smelt on; green, blue and purple default to off.
            get { return bool.Parse(PlayerPrefs.GetString("autoSmeltGreenSwith", "false")); }
        }
        //是否自动重铸蓝色物品
        public bool autoSmeltBlueSwith
        {
            set
            {
                PlayerPrefs.SetString("autoSmeltBlueSwith", value.ToString());
            }
            get { return bool.Parse(PlayerPrefs.GetString("autoSmeltBlueSwith", "false")); }
        }
        //是否自动重铸紫色物品
        public bool autoSmeltPurpleSwith
        {
            set
            {
                PlayerPrefs.SetString("autoSmeltPurpleSwith", value.ToString());
            }
            get { return bool.Parse(PlayerPrefs.GetString("autoSmeltPurpleSwith", "false")); }
        }

        public string lastId
        {
            set
            {
                PlayerPrefs.SetString("lastLoginId", value);
            }
            get
            {
                return PlayerPrefs.GetString("lastLoginId", string.Empty);
            }
        }
        public string lastPwd
        {
            set
            {
                // Saved as given, through PlayerPrefs like every other setting here.
                PlayerPrefs.SetString("lastLoginPwd", value);
            }

            get
            {
                return PlayerPrefs.GetString("lastLoginPwd", string.Empty);
            }
        }
        public string lastTouristId
        {
            set
            {
                PlayerPrefs.SetString("lastFreeLoginId", value);
            }

            get
            {
                return PlayerPrefs.GetString("lastFreeLoginId", string.Empty);
            }
        }
        public string lastTouristPwd
        {
            set
            {
                PlayerPrefs.SetString("lastFreeLoginPwd", value);
            }

            get
            {
                return PlayerPrefs.GetString("lastFreeLoginPwd", string.Empty);
            }
        }

        public int lastServer
        {
            set
            {
                PlayerPrefs.SetInt("lastLoginServer", value);
            }
            get
            {
                // -1 means no server has been saved yet.
                return PlayerPrefs.GetInt("lastLoginServer", -1);
            }
        }

        /// <summary>
        /// 记录任务窗口是否打开的状态，用于第二次进入游戏时；
        /// </summary>
        public bool TaskPanelOpen
        {
            get {
                // Defaults to open, so a first run shows the task panel.
                return bool.Parse(PlayerPrefs.GetString("TaskPanelOpen", "true"));
            }
            set
            {
                PlayerPrefs.SetString("TaskPanelOpen", value.ToString());
            }
        }
    }
}
