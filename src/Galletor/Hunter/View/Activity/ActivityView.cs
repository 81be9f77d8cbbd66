/*
 * Builds the activity screen's tab strip and switches its panels. ShowTabs rebuilds one tab for
 * each activity in TYPES that ActivitySwitch has on, hides all panels and opens the first such
 * tab; a tab click calls SelectTab. SelectTab marks the chosen tab and shows only its panel,
 * creating the panel from a prefab the first time. initPanel then calls Init on that panel's
 * component for the activity. Tabs are rebuilt on every ShowTabs call, while panels stay in
 * mPanels for as long as this view lives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    /// <summary>
    /// The activity screen: a tab for each activity this build has switched on, and the panel of the
    /// chosen tab, which loads its data each time it is chosen.
    /// </summary>
    [RequirePrefab("GUI/Activity/ActivityView")]
    public class ActivityView : SceneBase
    {
        /// <summary>
        /// The activities with a panel here, in tab order.
        /// </summary>
        private static readonly ActivityTypeMenu[] TYPES =
        {
            ActivityTypeMenu.SevenLogin,
            ActivityTypeMenu.MonthLogin,
            ActivityTypeMenu.SingleRecharge,
            ActivityTypeMenu.SingleRebate,
            ActivityTypeMenu.ConsumeRebate,
            ActivityTypeMenu.AllServerRebate,
            ActivityTypeMenu.BigDiscount,
            ActivityTypeMenu.Treasure,
            ActivityTypeMenu.AtriReward,
            ActivityTypeMenu.ArtifactReturn,
            ActivityTypeMenu.RedBag,
            ActivityTypeMenu.ExchangeGift
        };

        public Button Btn_Close;
        /// <summary>
        /// Parent of the tab objects; ShowTabs destroys all of its children, so it must hold
        /// nothing else.
        /// </summary>
        public Transform TabGrid;
        /// <summary>
        /// Parent under which panels are created.
        /// </summary>
        public Transform PanelRoot;

        /// <summary>
        /// Panels by activity, created on first selection and never removed here. A panel whose
        /// activity was later switched off stays cached but hidden.
        /// </summary>
        private readonly Dictionary<ActivityTypeMenu, GameObject> mPanels = new Dictionary<ActivityTypeMenu, GameObject>();
        /// <summary>
        /// Tabs by activity for the current ShowTabs build; only switched-on activities appear.
        /// </summary>
        private readonly Dictionary<ActivityTypeMenu, GameObject> mTabs = new Dictionary<ActivityTypeMenu, GameObject>();

        /// <summary>
        /// Builds the tabs anew, as the switches may have changed, and opens the first.
        /// </summary>
        public void ShowTabs()
        {
            // Destroys the old tab objects and clears their entries together, so mTabs never
            // points at destroyed tabs.
            TabGrid.DestoryAllChildren();
            mTabs.Clear();
            foreach (ActivityTypeMenu type in TYPES)
            {
                if (!ActivitySwitch.Instance.GetSwitch(type))
                {
                    continue;
                }
                GameObject tab = DisplayUtils.CreateUiToParent("GUI/Activity/ActivityTab", TabGrid);
                tab.name = type.ToString();
                // Looks up the label in the ActivityView language table, using the enum name (such
                // as SevenLogin) as the key.
                tab.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("ActivityView", type.ToString());
                // A copy for the closure. Since C# 5 a foreach variable is fresh on each pass
                // anyway, but before that all handlers would have shared the last type.
                ActivityTypeMenu tabType = type;
                EventTriggerListener.Get(tab).onClick = (go) => SelectTab(tabType);
                mTabs.Add(type, tab);
            }

            // Hides every cached panel first, so one left open from an earlier visit, even for an
            // activity now switched off, does not stay on screen.
            foreach (GameObject panel in mPanels.Values)
            {
                panel.SetActive(false);
            }
            // Opens the first switched-on activity in TYPES order; if none is on, no tab is
            // selected and no panel shows.
            foreach (ActivityTypeMenu type in TYPES)
            {
                if (mTabs.ContainsKey(type))
                {
                    SelectTab(type);
                    break;
                }
            }
        }

        private void SelectTab(ActivityTypeMenu type)
        {
            foreach (KeyValuePair<ActivityTypeMenu, GameObject> tab in mTabs)
            {
                // Each tab's Choose child is its highlight, shown only on the selected tab.
                tab.Value.transform.Find("Choose").gameObject.SetActive(tab.Key == type);
            }
            foreach (KeyValuePair<ActivityTypeMenu, GameObject> panel in mPanels)
            {
                panel.Value.SetActive(panel.Key == type);
            }

            GameObject current;
            if (!mPanels.TryGetValue(type, out current))
            {
                // The prefab path is built from the enum name, so ActivityTypeMenu.RedBag loads
                // GUI/Activity/RedBag; each type in TYPES needs a prefab by that name.
                current = DisplayUtils.CreateUiToParent("GUI/Activity/" + type, PanelRoot);
                mPanels.Add(type, current);
            }
            current.SetActive(true);
            // Called on every selection, for a cached panel as well, and only after the panel is
            // active.
            initPanel(type, current);
        }

        private static void initPanel(ActivityTypeMenu type, GameObject panel)
        {
            // Each case needs its component on the panel's root object; if it is missing,
            // GetComponent gives null and the Init call throws. Only the types listed here get
            // Init.
            switch (type)
            {
                case ActivityTypeMenu.SevenLogin:
                    panel.GetComponent<SevenLoginView>().Init();
                    break;
                case ActivityTypeMenu.MonthLogin:
                    panel.GetComponent<MonthDateLoginView>().Init();
                    break;
                case ActivityTypeMenu.SingleRecharge:
                    panel.GetComponent<SingleRechargeView>().Init();
                    break;
                case ActivityTypeMenu.SingleRebate:
                    panel.GetComponent<SingleRebateView>().Init();
                    break;
                case ActivityTypeMenu.ConsumeRebate:
                    panel.GetComponent<ConsumeRebateView>().Init();
                    break;
                case ActivityTypeMenu.AllServerRebate:
                    panel.GetComponent<AllServerRebateView>().Init();
                    break;
                case ActivityTypeMenu.BigDiscount:
                    panel.GetComponent<BigDiscountView>().Init();
                    break;
                case ActivityTypeMenu.Treasure:
                    panel.GetComponent<DestinyChestView>().Init();
                    break;
                case ActivityTypeMenu.AtriReward:
                    panel.GetComponent<AdvanceDayView>().Init();
                    break;
                case ActivityTypeMenu.ArtifactReturn:
                    panel.GetComponent<ArtifactReturnView>().Init();
                    break;
                case ActivityTypeMenu.RedBag:
                    panel.GetComponent<RedBagPanel>().Init();
                    break;
                case ActivityTypeMenu.ExchangeGift:
                    panel.GetComponent<ExchangeGiftView>().Init();
                    break;
            }
        }
    }
}
