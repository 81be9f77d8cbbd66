/*
 * Runs the bazaar screen as one shared controller over a BazaarView. Show opens the screen, sets
 * the HUD to the player bar and bottom bar, and opens a tab. OnBind wires the six tab buttons to
 * ShowPanel. ShowPanel keeps one panel object per tab in mPanels and hides the others. It builds a
 * missing panel from a prefab through CreatePanel, asks InitPanel to start that panel's data
 * loading, and greys out the current tab's button. The panel cache lasts as long as one bound view
 * and is emptied on unbind.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Bazaar;
using Galletor.Hunter.View.Shop;

namespace Galletor.Hunter.Controller.Bazaar
{
    /// <summary>
    /// 集市. One screen of offers, a tab each; the panel of a tab is made the first time the tab
    /// opens and loads its own data whenever it opens.
    /// </summary>
    public class BazaarViewController : BasicSceneController<BazaarView>
    {
        #region 单例模式
        public static BazaarViewController Instance { get { return mInstance; } }

        /// <summary>
        /// Built once when the type is initialized; Instance hands this same object to every
        /// caller.
        /// </summary>
        private static readonly BazaarViewController mInstance = new BazaarViewController();
        #endregion

        /// <summary>
        /// The tabs, in the order of their buttons.
        /// </summary>
        public enum AllBazaarSubtype
        {
            /// <summary>
            /// Declaration order matters here. ShowPanel compares each button's position in its
            /// array with the numeric value of mSubtype, so WeekGift must stay 0 and HeavenTreasure
            /// 5. A new tab must take the same place in this enum and in that array.
            /// </summary>
            WeekGift,           //周礼包
            AllGodTreasure,     //众神宝藏
            ExchangeGift,       //兑换礼包
            MonthCard,          //月卡
            BuyGold,            //点金
            HeavenTreasure,     //天命宝箱
        }

        /// <summary>
        /// Prefix of every panel prefab path; CreatePanel appends the prefab name, as in
        /// GUI/Bazaar/VipWeekPanel.
        /// </summary>
        private const string PANEL_PATH = "GUI/Bazaar/";

        /// <summary>
        /// One panel per tab, created on first use and reused after that; all of them are children
        /// of the view's BottomPanel.
        /// </summary>
        private readonly Dictionary<AllBazaarSubtype, GameObject> mPanels = new Dictionary<AllBazaarSubtype, GameObject>();
        /// <summary>
        /// The tab shown last; ShowPanel sets it before it decides which button to grey out.
        /// </summary>
        private AllBazaarSubtype mSubtype;

        /// <summary>
        /// Opens the screen on the tab subtype (the week gift when not given).
        /// </summary>
        public void Show(AllBazaarSubtype subtype = AllBazaarSubtype.WeekGift)
        {
            // Calls the base class's Show directly, not the parameterless override below, so the
            // two overloads never call each other in a loop.
            base.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            ShowPanel(subtype);
        }

        /// <summary>
        /// A call to Show() with no arguments picks this override over the overload with the
        /// optional argument; both paths end up opening the week gift tab.
        /// </summary>
        public override void Show()
        {
            Show(AllBazaarSubtype.WeekGift);
        }

        protected override void OnBind(BazaarView view)
        {
            base.OnBind(view);
            view.WeekGiftBtn.onClick.AddListener(() => ShowPanel(AllBazaarSubtype.WeekGift));
            view.AllGodTreasureBtn.onClick.AddListener(() => ShowPanel(AllBazaarSubtype.AllGodTreasure));
            view.ExchangeGiftBtn.onClick.AddListener(() => ShowPanel(AllBazaarSubtype.ExchangeGift));
            view.MonthCardBtn.onClick.AddListener(() => ShowPanel(AllBazaarSubtype.MonthCard));
            view.BuyGoldBtn.onClick.AddListener(() => ShowPanel(AllBazaarSubtype.BuyGold));
            view.HeavenTreasureBtn.onClick.AddListener(() => ShowPanel(AllBazaarSubtype.HeavenTreasure));
        }

        protected override void OnUnbind(BazaarView view)
        {
            base.OnUnbind(view);
            // The cached panels belong to the view being unbound. Clearing them makes the next
            // ShowPanel build new panels under the next view's BottomPanel instead of reusing the
            // old objects.
            mPanels.Clear();
        }

        /// <summary>
        /// Shows the panel of subtype alone and lets it load its data; its button is shown
        /// pressed (not interactable).
        /// </summary>
        private void ShowPanel(AllBazaarSubtype subtype)
        {
            mSubtype = subtype;
            // Hides every cached panel except the chosen one; a panel that does not exist yet is
            // not in the dictionary and is handled below.
            foreach (KeyValuePair<AllBazaarSubtype, GameObject> pair in mPanels)
            {
                pair.Value.SetActive(pair.Key == subtype);
            }

            GameObject panel;
            // A panel is created at most once per tab; later visits reuse the same object, so its
            // state between visits is kept.
            if (!mPanels.TryGetValue(subtype, out panel))
            {
                panel = CreatePanel(subtype);
                mPanels.Add(subtype, panel);
            }
            panel.SetActive(true);
            // Runs on every visit, not just the first, so the panel loads its data again each time
            // its tab opens.
            InitPanel(panel);

            // The array order must match the enum order. For example, for MonthCard (value 3) only
            // index 3, MonthCardBtn, becomes non-interactable, and the other five stay clickable.
            Button[] buttons = { View.WeekGiftBtn, View.AllGodTreasureBtn, View.ExchangeGiftBtn, View.MonthCardBtn, View.BuyGoldBtn, View.HeavenTreasureBtn };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = i != (int)mSubtype;
            }
        }

        private GameObject CreatePanel(AllBazaarSubtype subtype)
        {
            // Every panel goes under the view's BottomPanel, so this can only run once a view is
            // bound.
            Transform parent = View.BottomPanel.transform;
            switch (subtype)
            {
                case AllBazaarSubtype.WeekGift:
                    return ResourcesUtil.LoadInstantiate<VipWeekPanel>(PANEL_PATH + "VipWeekPanel", parent).gameObject;
                case AllBazaarSubtype.AllGodTreasure:
                    return ResourcesUtil.LoadInstantiate<TreasureView>(PANEL_PATH + "TreasureView", parent).gameObject;
                case AllBazaarSubtype.ExchangeGift:
                    return ResourcesUtil.LoadInstantiate<ExchangeGiftView>(PANEL_PATH + "ExchangeGiftView", parent).gameObject;
                case AllBazaarSubtype.MonthCard:
                    return ResourcesUtil.LoadInstantiate<MonthCardPanel>(PANEL_PATH + "MonthCardPanel", parent).gameObject;
                case AllBazaarSubtype.BuyGold:
                    return ResourcesUtil.LoadInstantiate<BuyGoldView>(PANEL_PATH + "BuyGoldView", parent).gameObject;
                // Covers HeavenTreasure and any value not listed above, so a new enum member
                // without its own case would get a DestinyChestView panel.
                default:
                    return ResourcesUtil.LoadInstantiate<DestinyChestView>(PANEL_PATH + "DestinyChestView", parent).gameObject;
            }
        }

        private static void InitPanel(GameObject panel)
        {
            // Looks only at the MonoBehaviours on the panel's root object, not its children, and
            // calls Init on each one that is one of the three types below. A panel with none of
            // them is shown without any Init call.
            foreach (MonoBehaviour behaviour in panel.GetComponents<MonoBehaviour>())
            {
                if (behaviour is SubNormalShopPanel)
                {
                    ((SubNormalShopPanel)behaviour).Init();
                }
                else if (behaviour is ExchangeGiftView)
                {
                    ((ExchangeGiftView)behaviour).Init();
                }
                else if (behaviour is DestinyChestView)
                {
                    ((DestinyChestView)behaviour).Init();
                }
            }
        }
    }
}
