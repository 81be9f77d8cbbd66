/*
 * Drives the whole game through text commands to check the bag, the forge screens, smelting and
 * the bazaar, with each test running on a fresh game from the GameTest base. Run sends lines such
 * as "click", "type", "wait" and "show" to the runner and returns what they print, and the asserts
 * search that printed tree or the requests the in-process server recorded. Most tests begin with
 * OpenBag, which logs in through the nickname screen first. The forge tests instead restart on
 * edited replies through LogInAtLevel30, so that every forge tab is open and the gold is known.
 * Counting requests by act, with Sent or Single, is how a test proves that a request was sent
 * exactly once or never.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Forge;
using Player;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The bag and what works on items: props, forge, smelt, bazaar.</summary>
    public class ItemsTests : GameTest
    {
        /// <summary>
        /// Logs in and creates the nickname, then presses the HUD's bag button; the wait gives the
        /// bag reply time to arrive before anything reads the grid.
        /// </summary>
        private void OpenBag()
        {
            LogIn();
            Run("click Btn_Package", "wait 2");
        }

        /// <summary>The stand-in's replies with the user at level 30, where every forge tab is open, holding that gold.</summary>
        private void LogInAtLevel30(int gold = 1000)
        {
            // Every reply that carries the user is moved to level 30, and the gold of 1000 in the
            // two user replies becomes the given amount, so 5000 gives "\"gold\": 5000". Replace
            // asserts that the old text is present, so even the default of 1000, which changes
            // nothing, still fails here if a reply no longer holds it. RestartWith restarts the
            // game, which is why OpenBag comes after it.
            RestartWith(UserAtLevel(30).Concat(new[] { "acts/User.main.json", "acts/User.showUserInfo.json" }
                .Select(f => (f, "\"gold\": 1000", "\"gold\": " + gold))).ToArray());
            OpenBag();
            // buildBtn in the bag opens the forge, which every forge test starts from.
            Run("click buildBtn", "wait 2");
        }

        [Fact]
        public void BagListsTheItemsWithQualityFramesAndAnItemShowsItsAttributes()
        {
            OpenBag();
            // Seven stacks are held out of 36 slots; the seven ids checked below are those stacks.
            Assert.Contains("\"7/36\"", Run("show PackageView/text"));
            var grid = Run("show PackageView/Grid");
            Assert.Contains("100  [Image Green]", grid);
            Assert.Contains("101  [Image Blue]", grid);
            Assert.Contains("\"×5\"", grid);
            // Higher quality first, then by item id.
            var order = Regex.Matches(grid, @"^    (\d+)  ", RegexOptions.Multiline).Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { "101", "40001", "100", "102", "1001", "1001", "39001" }, order.Take(7));
            // "#1" picks the first of the cells with that name.
            Run("click 1001#1", "wait 1");
            var tips = Run("show PropsView/WeaponTips");
            Assert.Contains("\"Iron sword\"", tips);
            Assert.Contains("\"+2\"", tips);
            Assert.DoesNotContain("no_inset", tips);
            // Each tips shows only its own panel.
            var shown = Run("show PropsView");
            Assert.DoesNotContain("ItemTips", shown);
            Assert.DoesNotContain("GodHeadWeaponTips", shown);
            // The weapon tips is closed by its mask before the potion is opened, so the check
            // below proves that the second tips did not leave the first one's panel behind.
            Run("click PropsView/BackMask", "wait 1", "click 100#1", "wait 1");
            Assert.Contains("\"Small exp potion\"", Run("show PropsView/ItemTips"));
            Assert.DoesNotContain("WeaponTips", Run("show PropsView"));
            // And only its own button group.
            Assert.Equal(new[] { "alluseItem" }, Regex.Matches(Run("show ItemTips/btns"), @"^  (\w+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void UsedAndSoldItemsLeaveTheBag()
        {
            OpenBag();
            // Using one of the five potions sends num 1 for userItemId 1, and the cell drops from
            // ×5 to ×4 without the bag being reopened.
            Run("click 100#1", "wait 1", "click alluseItem/use_btn", "wait 2");
            var used = game.Server.Requests.Single(r => r.Act == "Bag.useItem").Fields;
            Assert.Equal("1", used["num"]);
            Assert.Equal("1", used["userItemId"]);
            Assert.Contains("\"×4\"", Run("show Grid/PackageItem/100#1"));

            // Selling item 102 (userItemId 5) sends its request at once; the confirm dialog only
            // reports the result, and afterwards the count is 6/36 because the whole stack left.
            Run("click 102#1", "wait 1", "click useandbuy/sell_btn", "wait 2");
            Assert.Equal("5", game.Server.Requests.Single(r => r.Act == "Bag.sellItem").Fields["userItemId"]);
            Run("click ConfirmDialog/Button", "wait 1");
            Assert.Contains("\"6/36\"", Run("show PackageView/text"));
            // The rebuilt cells: a frame and a "+2" only where an item has them.
            var grid = Run("show PackageView/Grid");
            // After the rebuild, exactly four green frames and one "+2" remain, so rebuilt cells
            // do not keep the marks of the cells they replace.
            Assert.Equal(4, Regex.Matches(grid, @"\[Image Green\]").Count);
            Assert.Single(Regex.Matches(grid, "\"\\+2\""));
        }

        [Fact]
        public void ExpandingTheBagOpensTheSlotsUpToTheLockedOneChosen()
        {
            OpenBag();
            // RightBtn pages to the locked slots, and choosing the second locked cell opens both
            // slots up to it. That is why the dialog asks for ×2, orderNum is 2, and the bag goes
            // from 36 to 38 slots.
            Run("click RightBtn", "wait 1", "click Grid/PackageItem/PackageItem#8", "wait 1");
            Assert.Contains("\"×2\"", Run("show PackageDialog/txt_num"));
            Assert.Contains("\"Open more bag slots for 20 diamonds?\"", Run("show PackageDialog/txt_content"));
            Run("click PackageDialog/Ok", "wait 2");
            Assert.Equal("2", game.Server.Requests.Single(r => r.Act == "Bag.expand").Fields["orderNum"]);
            Assert.Contains("\"7/38\"", Run("show PackageView/text"));
        }

        [Fact]
        public void ForgeRefinesRaisesAStarSetsAndTakesOutAGemAndComposes()
        {
            // 5000 gold covers the 1500 that strengthening costs, so no gold tip interrupts the
            // run.
            LogInAtLevel30(5000);
            // Strengthening +2 costs 1500 gold and 3 stones, bought with the piece as auto-buy is on.
            Run("click UseInfo/Toggle", "click ShowEquipView/StrengBtn", "wait 2");
            Assert.Equal("1", game.Server.Requests.Single(r => r.Act == "Equip.intensify").Fields["autoBuy"]);
            // The strengthened piece now reads +3 in the forge grid, without the forge being
            // reopened.
            Assert.Contains("\"+3\"", Run("show ForgeView/Grid"));

            // Change_Btn#1 opens refining for the first piece in the forge grid.
            Run("click ForgeView/Change_Btn#1", "wait 2");
            // Cost of refining from random_reset: one exp potion (5 held) and 100 gold.
            var refine = Run("show SophisticationView");
            // The material label reads held/needed: five potions held and one needed. After one
            // refine it reads 4/1.
            Assert.Contains("\"<color=#57F10B>5/1</color>\"", refine);
            Assert.Contains("goldNum  [Text \"100\"]", refine);
            Run("click SophisticationView/SophistBtn", "wait 2");
            // The attribute field lists each rerolled attribute followed by a semicolon.
            Assert.Equal("hp;attack;", game.Server.Requests.Single(r => r.Act == "Equip.reforge").Fields["attribute"]);
            Assert.Contains("\"<color=#57F10B>4/1</color>\"", Run("show SophisticationView/marterialNum"));
            Run("click SophisticationView/SaveBth", "wait 2");
            Assert.Equal(1, Sent("Equip.reforgeSave"));

            // A star from the star table: 0 to 1 for one potion and 100 gold, then 1 to 2 for two.
            Run("click ForgeView/Advance_Btn#1", "wait 2");
            Assert.Contains("\"<color=#FF7800>100</color>\"", Run("show ShowUpstarView/UseInfo"));
            Run("click ShowUpstarView/UseBtn", "wait 2");
            // The star is raised on userItemId 3. After it the screen shows the 1-star level and
            // the next step's cost of 200, twice the 100 shown before.
            Assert.Equal("3", game.Server.Requests.Single(r => r.Act == "Equip.upStar").Fields["userItemId"]);
            var star = Run("show ShowUpstarView");
            Assert.Contains("BeforeStar  [Text \"1星\"]", star);
            Assert.Contains("\"<color=#FF7800>200</color>\"", star);

            // Choosing the effect of material slot 0 and then the gem in the list inlays gem
            // 40001, and the slot shows its icon.
            Run("click ForgeView/Mosaic_Btn#1", "wait 2", "click MaterialsGo/0/Effect", "wait 2", "click ChooseBtn", "wait 2");
            Assert.Equal("40001", game.Server.Requests.Single(r => r.Act == "Equip.inlay").Fields["gemId"]);
            Assert.Contains("Icon  [Image 40001]", Run("show MaterialsGo/0"));
            // Clicking the filled slot and its currentGem button unloads index 0, and the icon
            // leaves the slot.
            Run("click MaterialsGo/0/Effect", "wait 2", "click currentGem/ChooseBtn", "wait 2");
            Assert.Equal("0", game.Server.Requests.Single(r => r.Act == "Equip.gemUnload").Fields["index"]);
            Assert.DoesNotContain("Image 40001", Run("show MaterialsGo/0"));

            // The label reads held/needed as 4/3. Composing sid 2 spends three gems and yields
            // 40002, leaving 4 − 3 = 1, which is why the label then reads 1/3.
            Run("click ForgeView/Compose_Btn#1", "wait 2");
            Assert.Contains("（4/3）", Run("show ComposeView/MaterialText"));
            Run("click ComposeView/ComposeBtn", "wait 5");
            Assert.Equal("2", game.Server.Requests.Single(r => r.Act == "Equip.compose").Fields["sid"]);
            Assert.Contains("Image 40002", Run("show ForgeView/Grid"));
            Assert.Contains("（1/3）", Run("show ComposeView/MaterialText"));
        }

        [Fact]
        public void ForgeWithTooLittleGoldOrTooFewPiecesShowsATipAndSendsNothing()
        {
            // The default gold of 1000 is below the 1500 that strengthening needs.
            LogInAtLevel30();
            // Strengthening +2 to +3 costs 1500 gold; the user has 1000.
            Run("click ShowEquipView/StrengBtn", "wait 1");
            Assert.Contains("Not enough gold. Buy some now?", Run("show DialogLayer"));
            Assert.Equal(0, Sent("Equip.intensify"));
            // The tip offers the bazaar's gold tab.
            Run("click ok_btn", "wait 2");
            Assert.Contains("BuyGoldView", Run("show BazaarView/BottomPanel"));
            Run("click Btn_Package", "wait 2", "click buildBtn", "wait 2");

            Run("click ForgeView/Change_Btn#1", "wait 2");
            // All five of userItemId 1, the potion that refining costs, are removed through the
            // model. The refine then finds 0 of 1 and must refuse on the client.
            PackageModel.Instance.ModifyPackage(new PackageChangeVO { delItems = new[] { new PackageInfoVO { userItemId = 1, num = 5 } } });
            Run("click SophisticationView/SophistBtn", "wait 2");
            Assert.Contains("Not enough refine stones.", Run("show DialogLayer"));
            Assert.Equal(0, Sent("Equip.reforge"));

            // Raising a star also needs the potions, so with none left it shows its tip and sends
            // no upStar either.
            Run("click ForgeView/Advance_Btn#1", "wait 2", "click ShowUpstarView/UseBtn", "wait 1");
            Assert.Contains("Not enough advance stones.", Run("show DialogLayer"));
            Assert.Equal(0, Sent("Equip.upStar"));
        }

        [Fact]
        public void SmeltingTheChosenEquipmentShowsWhatCameBackAndNothingChosenShowsATip()
        {
            OpenBag();
            Run("click smeltingBtn", "wait 2");
            // Splitting on the icon text and subtracting one counts its occurrences, so both
            // pieces of 1001 start in the smelt panel.
            Assert.Equal(2, Run("show SmeltMartialPanel").Split("ItemImage  [Image 1001]").Length - 1);
            // The first piece is taken out of its slot and picked again from the bag's list; the second is taken out.
            Run("click SmeltMartialDetail(Clone)#1", "wait 1", "click SmeltMartialDetail(Clone)#1", "wait 1",
                "click WeaponListDetail/chooseBtn", "wait 1", "click SmeltMartialDetail(Clone)#2", "wait 1", "click SmeltButton", "wait 1");
            // Only userItemId 6 is sent: the first piece was taken out and picked again from the
            // list, while the second was taken out and left out.
            Assert.Equal("6", game.Server.Requests.Single(r => r.Act == "Equip.smelting").Fields["userItemIds"]);
            Assert.Contains("Smelt points +20", Run("show SmeltView/SmeltResult"));
            Assert.Contains("\"20\"", Run("show SmeltView/SmeltNumText"));
            Assert.Contains("\"2\"", Run("show SmeltView/Chip_1Text"));

            // After the result is closed the slots are empty, so smelting again only shows the
            // tip, and the request count stays at one.
            Run("click ConfirmDialog/Button", "wait 1", "click SmeltButton", "wait 1");
            Assert.Contains("请选择装备！", Run("show DialogLayer"));
            Assert.Equal(1, Sent("Equip.smelting"));
            // Leaving the screen takes its handler off the bag model, which outlives this game.
            Run("click Btn_Index", "wait 1");
        }

        [Fact]
        public void BazaarOpensOnTheTabItIsAskedFor()
        {
            LogIn();
            Run("click Btn_BazaarBtn", "wait 2");
            // The bazaar opens on the weekly VIP panel, and its gift button cannot be pressed.
            var week = Run("show BazaarView");
            Assert.Contains("VipWeekPanel", week);
            Assert.Contains("WeekGiftBtn  [Button not interactable]", week);
            Run("click Btn_Store", "wait 2", "click TreasureIconBtn", "wait 2");
            var treasure = Run("show BazaarView");
            Assert.Contains("LeftOneText  [Text \"500\"]", treasure);
            Assert.Contains("AllGodTreasureBtn  [Button not interactable]", treasure);
            // Each tab is reached from the store again, so the text checked belongs to the panel
            // just asked for.
            Run("click Btn_Store", "wait 2", "click ShopView/BuyGoldBtn", "wait 2");
            var gold = Run("show BazaarView");
            Assert.Contains("DiamondPriceText  [Text \"免费\"]", gold);
            Assert.Contains("BuyGoldBtn  [Button not interactable]", gold);
            // The combat screen's HUD opens the month cards; the one that can be claimed is claimed by its own button.
            Run("click Btn_Index", "wait 2", "click Btn_MonthCard", "wait 2", "click LeftCard/ButtonInfo/BuyBtn", "wait 2");
            // Only the card that can be claimed sends its award request, with type 7.
            Assert.Equal("7", game.Server.Requests.Single(r => r.Act == "Recharge.getRechargeMonthAward").Fields["type"]);
            Run("click ConfirmDialog/Button", "wait 1", "click BazaarView/HeavenTreasureBtn", "wait 2");
            // Opening the chest twice, with the week tab in between, still shows seven icons each
            // time, so reopening the chest does not add to the grid a second time.
            Assert.Equal(7, Run("show DestinyChestView/Grid").Split("ItemIcon").Length - 1);
            Run("click BazaarView/WeekGiftBtn", "wait 2", "click BazaarView/HeavenTreasureBtn", "wait 2");
            Assert.Equal(7, Run("show DestinyChestView/Grid").Split("ItemIcon").Length - 1);
            Run("click BottomBtn/UseOneBtn", "wait 1");
            // With no fate coins the draw stops on the client and shows a tip, and no draw request
            // is sent.
            Assert.Contains("Not enough fate coins.", Run("show DialogLayer"));
            Assert.Equal(0, Sent("DestinyChest.draw"));
        }
    }
}
