using System;
using System.Collections.Generic;
using LitJson;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.Controller.Common
{
    /// <summary>
    /// 按钮提示图标. Each controller registers, by button name, a check of whether its button
    /// has something to do; CallNotice tells the buttons (ShowTipsIconItem) of that name to show
    /// or hide their icon. The last state of every name is kept, so a button that appears later
    /// shows the right one at once.
    /// </summary>
    public class ShowIconTipsController
    {
        #region 单例模式
        public static ShowIconTipsController Instance { get { return mInstance; } }

        private static readonly ShowIconTipsController mInstance = new ShowIconTipsController();
        #endregion

        /// <summary>
        /// 显示提示图标的按钮, matched with ShowTipsIconItem.BtnName by name.
        /// </summary>
        public enum ButtonName
        {
            HUD_AdventureBtn,
            HUD_AttributeBtn,
            HUD_CombatBtn,
            HUD_LeaderBoardBtn,
            HUD_MartialBtn,
            HUD_PackageBtn,
            HUD_TaskBtn,
            Adventure_Top_WorldBossBtn,
            Adventure_VipSence,
            Adventure_SenceCopy,
            Adventure_Tower,
            Adventure_UnlimitedBoss,
            Adventure_SingleBoss,
            Attri_Mount,
            Attri_Likewise,
            Attri_Eternal,
            Attri_GodHead,
            Martial_TotemBtn,
            Pack_String,
            Pack_Smelt,
            Pack_string_Mosaic,
            Pack_string_Compound,
            Pack_string_Sophistication,
            Task_Daily,
            Task_Achievement,
        }

        /// <summary>
        /// The buttons whose icon is to show.
        /// </summary>
        public event Action<ButtonName[]> CanShowIcon;

        /// <summary>
        /// The buttons whose icon is to go.
        /// </summary>
        public event Action<ButtonName[]> CanHideIcon;

        /// <summary>
        /// Some icon appeared anew: the icons already shown start their pulse over with it.
        /// </summary>
        public event Action HasNewIcon;

        private readonly Dictionary<string, Func<JsonData, bool>> mValidates = new Dictionary<string, Func<JsonData, bool>>();
        private readonly Dictionary<string, bool> mStates = new Dictionary<string, bool>();
        private readonly Dictionary<ShowTipsIconItem, string> mItems = new Dictionary<ShowTipsIconItem, string>();

        /// <summary>
        /// The check that Init runs for the button; a later one for the same name replaces it.
        /// </summary>
        public void RegisterValidate(string btnName, Func<JsonData, bool> validate)
        {
            mValidates[btnName] = validate;
        }

        /// <summary>
        /// Runs every registered check once, when the player's data has arrived after login.
        /// </summary>
        public void Init()
        {
            foreach (KeyValuePair<string, Func<JsonData, bool>> pair in new List<KeyValuePair<string, Func<JsonData, bool>>>(mValidates))
            {
                CallNotice(pair.Key, pair.Value(null));
            }
        }

        /// <summary>
        /// Shows (show true) or hides the icon of the button btnName.
        /// </summary>
        public void CallNotice(string btnName, bool show)
        {
            mStates[btnName] = show;

            ButtonName button;
            if (Enum.IsDefined(typeof(ButtonName), btnName) && Enum.TryParse(btnName, out button))
            {
                ButtonName[] list = { button };
                Action<ButtonName[]> handler = show ? CanShowIcon : CanHideIcon;
                if (handler != null)
                    handler(list);
                return;
            }

            // A name outside ButtonName reaches its buttons directly.
            foreach (KeyValuePair<ShowTipsIconItem, string> pair in new List<KeyValuePair<ShowTipsIconItem, string>>(mItems))
            {
                if (pair.Value == btnName)
                    pair.Key.Notice(show);
            }
        }

        public void RegisterNotice(ShowTipsIconItem item, string btnName)
        {
            mItems[item] = btnName;
            bool show;
            if (btnName != null && mStates.TryGetValue(btnName, out show))
                item.Notice(show);
        }

        public void UnRegisterNotice(ShowTipsIconItem item)
        {
            mItems.Remove(item);
        }

        public void HasNewIconShow()
        {
            if (HasNewIcon != null)
                HasNewIcon();
        }
    }
}
