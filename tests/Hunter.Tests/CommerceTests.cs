/*
 * Covers the shop, week packs, chests, gold buying, recharge, month card, first-recharge gift, VIP
 * page and HUD gift package. Each test logs in, drives the UI with script lines and asserts on the
 * dumped scene text, the server's recorded requests and client models such as PackageModel and
 * UserModel. Where a test starts a payment, the payment ends unpaid, so those paths are checked by
 * the unpaid message, unchanged diamonds and which requests are or are not sent. StartAsVip1
 * rewrites every JSON reply in a copied folder instead of single strings, and it runs before
 * LogIn.
 */
using System;
using System.IO;
using System.Linq;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Player;
using Xunit;

namespace Hunter.Tests
{
    public class CommerceTests : GameTest
    {
        /// <summary>Restarts on a copy of the stand-in's replies whose user has VIP level 1 and 100 VIP points.</summary>
        private void StartAsVip1()
        {
            // CopyReplies gives a folder this test may edit; every .json under it, subfolders
            // included, gets both replacements, so any reply with those fields gives VIP 1 and 100
            // points.
            string replies = CopyReplies();
            foreach (var file in Directory.GetFiles(replies, "*.json", SearchOption.AllDirectories))
                File.WriteAllText(file, File.ReadAllText(file).Replace("\"viplv\": 0", "\"viplv\": 1").Replace("\"vipPoint\": 0", "\"vipPoint\": 100"));
            // The restart must come before LogIn so that login reads the edited folder.
            RestartOn(replies);
        }

        [Fact]
        public void ShopListsItsGoodsAndSellsThemAtTheDiscountedTotal()
        {
            LogIn();
            var shop = Run("click Btn_Store", "wait 2", "show ShopPanel");
            Assert.Contains("Small exp potion", shop);
            // The goods show their discount as 8/10 of the price.
            Assert.Contains("\"8/10 price\"", shop);

            // A count of 0 sends nothing.
            Run("click SpecialItem#2", "wait 1", "click ReduceBtn", "click BuyBtn#1", "wait 1");
            // With the count at 0 the buy button sends no request.
            Assert.Equal(0, Sent("ExcShop.buy"));

            // 2 x 100 at 8/10.
            Run("click AddBtn", "click AddBtn");
            // From the 0 left by ReduceBtn the two adds make a count of 2, and 2 × 100 × 8/10
            // gives the 160 shown.
            Assert.Contains("\"160\"", Run("show ItemBuyPriceText"));
            Run("click BuyBtn#1", "wait 2");
            var buy = game.Server.Requests.Single(r => r.Act == "ExcShop.buy").Fields;
            // The second special item is goods id 3, and num carries the count of 2.
            Assert.Equal("3", buy["id"]);
            Assert.Equal("2", buy["num"]);
            Assert.Contains("Bought.", Run("show DialogLayer"));
            Assert.Contains("Txt_Diamond  [Text \"20\"]", Run("show Canvas/HUDLayer"));
            Assert.Equal(5 + 1, PackageModel.Instance.GetItemNumById(100, true)); // the bag's 5 and the one of the reply
        }

        [Fact]
        public void WeekPacksCheckTheirStockAndDiamondsBeforeBuying()
        {
            LogIn();
            Run("click Btn_Store", "wait 2", "click VipWeekBtn", "wait 2");
            // The second week pack has no purchases left: its confirm shows a message and sends
            // nothing.
            Run("click RechargWeekDetail#2", "wait 1", "click ok_btn", "wait 1");
            Assert.Contains("No purchases of this pack are left.", Run("show DialogLayer"));
            Assert.Equal(0, Sent("ExcShop.buy"));
            Run("click RechargWeekDetail#1", "wait 1", "click ok_btn", "wait 2");
            var buy = game.Server.Requests.Single(r => r.Act == "ExcShop.buy").Fields;
            // The first pack is bought through the same buy act as the shop, with goods id 4 and
            // type 5.
            Assert.Equal("4", buy["id"]);
            Assert.Equal("5", buy["type"]);

            // The third pack costs more than the diamonds held: a no-diamond dialog opens and the
            // count of buys stays at 1.
            Run("click RechargWeekDetail#3", "wait 1", "click ok_btn", "wait 1");
            Assert.Contains("Not enough diamonds.", Run("show NoDiamondDialog"));
            Assert.Equal(1, Sent("ExcShop.buy"));

            Run("click RechargrBtn", "wait 2");
            Assert.Contains("RechargeView", Run("show Canvas/SceneLayer"));
        }

        [Fact]
        public void ChestsDrawAndShowTheirAwardAndGoldIsBought()
        {
            LogIn();
            Run("click Btn_BazaarBtn", "wait 2", "click AllGodTreasureBtn#1", "wait 2");
            Assert.Contains("\"5 draws left today\"", Run("show TreasureView/LeftLastText"));

            // Ten gold draws with five left are refused here.
            Run("click LeftTenBtn", "wait 1");
            // Ten draws with five left are refused before any gold draw is sent.
            Assert.Contains("Not enough draws left today.", Run("show DialogLayer"));
            Assert.Equal(0, Sent("Chest.goldDraw"));

            // The free draw's hour of cooldown starts at the draw, however long the screen stood open.
            Run("wait 10", "click RightOneBtn", "wait 2");
            // The pattern accepts 00:59:57 to 00:59:59 because 2 s pass between the draw and the
            // read; a cooldown counted from the screen's opening would show about 00:59:48 after
            // the extra 10 s wait.
            Assert.Matches("RightLastText  \\[Text \"00:59:5[789]", Run("show TreasureView/RightLastText"));
            Assert.Equal("0", game.Server.Requests.Single(r => r.Act == "Chest.diamondDrawOne").Fields["isDiamond"]);
            Assert.Contains("Gold pouch", Run("show ShopChestAwardDialog"));

            // The first buy-gold button opens the view, and its own buy button then buys once.
            Run("click BuyGoldBtn#1", "wait 2", "click BuyGoldView/BuyGoldBtn", "wait 2");
            Assert.Equal(1, Sent("HandGold.main"));
            Assert.Contains("Txt_Coin  [Text \"2000\"]", Run("show Canvas/HUDLayer"));
            Assert.Equal(2, Sent("HandGold.getInfo"));
        }

        [Fact]
        public void RechargeListsThePacksAndAnUnpaidPaymentLeavesTheDiamonds()
        {
            LogIn();
            var packs = Run("click Btn_Recharge", "wait 2", "show RechargeView/Grid");
            Assert.Contains("60 diamonds", packs);
            Assert.Contains("300 diamonds", packs);
            Assert.Contains("A handful of diamonds (double on first top-up)", packs);
            // The request count is taken after the list loads, and an unpaid payment must leave it
            // unchanged.
            int requests = game.Server.Requests.Count;

            // The unpaid message is read 0.5 s after the click; the later 2 s wait gives any late
            // change time to show before the diamonds are checked.
            Run("click RechargeDetail#1", "wait 0.5");
            Assert.Contains("The payment was not completed.", Run("show TopMsg"));
            Run("wait 2");
            // Diamonds stay at the replies' 100 in both the model and the HUD.
            Assert.Equal(100, UserModel.Instance.Diamond);
            Assert.Contains("Txt_Diamond  [Text \"100\"]", Run("show Canvas/HUDLayer"));
            Assert.Equal(requests, game.Server.Requests.Count);
        }

        [Fact]
        public void MonthCardIsClaimedAndAnUnboughtCardGoesToPayment()
        {
            // The edited gift package becomes type 3 with rechargeId 3 and rechargeId2 7.
            RestartWith(("data/giftpackage.json", "\"type\": 2, \"rechargeId\": 2, \"rechargeId2\": 0", "\"type\": 3, \"rechargeId\": 3, \"rechargeId2\": 7"));
            LogIn();
            // The month award is asked for once during login.
            Assert.Equal(1, Sent("Recharge.showRechargeMonthAward"));
            // The card gift package: the unbought card is offered, the claimable one leads to the month-card tab.
            // The HUD's luck button shows only after the offline earnings' gift package popped up: its click is made by hand.
            Galletor.Hunter.Model.GiftPackage.GiftPackageModel.Instance.ShowCurrentGiftPackage();
            var card = Run("wait 2", "show NewMonthCardDialog");
            Assert.Contains("MonthText  [Text \"Buy\"]", card);
            Assert.Contains("YearText  [Text \"Claim\"]", card);
            // Buy places one order (one unpaid answer); Claim starts none.
            Run("click NewMonthCardDialog/MonthBtn", "wait 0.5");
            // Single fails on zero or several unpaid lines, so one click places exactly one order.
            Assert.Single(Run("show TopMsg").Split('\n'), line => line.Contains("The payment was not completed."));
            LeaveByMask("NewMonthCardDialog");
            // Leaving by the mask closed the dialog, so the package is shown again for the Claim
            // path.
            Galletor.Hunter.Model.GiftPackage.GiftPackageModel.Instance.ShowCurrentGiftPackage();
            Run("wait 2", "click NewMonthCardDialog/YearBtn", "wait 0.5");
            Assert.DoesNotContain("The payment was not completed.", Run("show TopMsg"));
            Run("wait 1.5");
            Assert.Contains("MonthCardPanel", Run("show Canvas/SceneLayer"));
            Run("click Btn_Index", "wait 2", "click Btn_MonthCard", "wait 2", "click LeftCard/ButtonInfo/BuyBtn", "wait 2");
            // Claiming from the left card sends type "7", the rechargeId2 of the edited package.
            Assert.Equal("7", game.Server.Requests.Single(r => r.Act == "Recharge.getRechargeMonthAward").Fields["type"]);
            Assert.Contains("Claimed", Run("show DialogLayer"));

            // The right card is unbought: it goes to payment and sends no shop buy.
            Run("click RightCard/ButtonInfo/BuyBtn", "wait 0.5");
            Assert.Contains("The payment was not completed.", Run("show TopMsg"));
            Assert.Equal(0, Sent("ExcShop.buy"));
        }

        [Fact]
        public void FirstRechargeGiftShowsItsItemsAndLeadsToRecharge()
        {
            LogIn();
            var gift = Run("click Btn_Index", "wait 2", "click FirstRechargeBtn", "wait 2", "show RechargePackageDialog");
            Assert.Contains("Iron sword", gift);
            Assert.Contains("×10", gift);
            LeaveByMask("RechargePackageDialog");
            Run("click FirstRechargeBtn", "wait 2", "click GetPackageBtn", "wait 2");
            // The gift button claims nothing here and opens the recharge view instead.
            Assert.Equal(0, Sent("User.getFristRechargeGift"));
            Assert.Contains("RechargeView", Run("show Canvas/SceneLayer"));
        }

        [Fact]
        public void VipShowsTheLevelAndPointsToTheNextAndItsGiftIsClaimed()
        {
            StartAsVip1();
            LogIn();
            var vip = Run("click Btn_Head", "wait 1", "show VIPView");
            Assert.Contains("VipLvText  [Text \"VIP1\"]", vip);
            // The 200 matches 300 − 100 from the 100/300 progress of points.
            Assert.Contains("DiamondNumText  [Text \"200\"]", vip);
            Assert.Contains("\"100/300\"", vip);
            Run("click VIPView/CloseBtn", "wait 1");

            // The top-up screen counts the same points.
            Assert.Contains("diamondNumText  [Text \"200\"]", Run("click Btn_Recharge", "wait 2", "show RechargeView"));

            Run("click Btn_VipGiftBtn", "wait 2", "click RewardBtn#1", "wait 2");
            // The VIP gift claim carries VIP level 1 as its vip field.
            Assert.Equal("1", game.Server.Requests.Single(r => r.Act == "Vip.getVipGift").Fields["vip"]);
            Assert.Contains("GetItemDialog", Run("show DialogLayer"));
        }

        [Fact]
        public void GiftPackageOfTheHudGoesToPaymentAndStaysUnpaid()
        {
            LogIn();
            // The HUD's luck button shows only after a common gift package popped up as the offline earnings were
            // claimed, a dialog that nothing opens here: its click is made by hand.
            Galletor.Hunter.Model.GiftPackage.GiftPackageModel.Instance.ShowCurrentGiftPackage();
            var dialog = Run("wait 2", "show CommonPackageDialog");
            Assert.Contains("\"Buy\"", dialog);
            // Its picture, downloaded from the stand-in at login, is kept on the device and shown.
            Assert.True(File.Exists(Path.Combine(data, "CDN", "gift_month_bg.png")));
            Assert.Contains("bg  [RawImage ]", dialog);
            Run("click GetPackageBtn", "wait 0.5");
            Assert.Contains("The payment was not completed.", Run("show TopMsg"));
            // Diamonds stay at 100 after the unpaid attempt.
            Assert.Equal(100, UserModel.Instance.Diamond);
            LeaveByMask("CommonPackageDialog");
            // A pack with no picture goes to payment the same way.
            Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.ShowGiftPackageDialog<Galletor.Hunter.View.Dialog.CommonPackageDialog>(new GiftPackageVO { rechargeId = 2, buttonTxt = "Buy" }.detail);
            // Clicking its buy button raises no in-game exception, although the package has no
            // picture.
            Assert.DoesNotContain("exception in the game", Run("wait 1", "click GetPackageBtn", "wait 0.5"));
            Assert.Contains("The payment was not completed.", Run("show TopMsg"));
        }
    }
}
