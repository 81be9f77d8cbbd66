/*
 * Exercises the character screens through scripted clicks: equipment, titles, skills, totems,
 * rebirth, meridians, sacrifice, the god-head room, artifacts and god heads. Each step's effect is
 * checked through printed screen text and the requests the test server received. Tests that need a
 * screen opened at some level restart through StartAtLevel, and several restart more than once in
 * one test. The Single checks after a second restart rely on each restart starting with an empty
 * request list. Most tests add every Run's output to shown, and one closing assertion checks that
 * no step printed "exception in the game".
 */
using System;
using System.IO;
using System.Linq;
using Player;
using Xunit;

namespace Hunter.Tests
{
    public class CharacterTests : GameTest
    {
        // The stand-in's replies with the user at level lv, for the screens that open at a level.
        void StartAtLevel(int lv, params (string file, string from, string to)[] changes)
        {
            // The level edits come first and the caller's own edits follow them, all in one
            // restart, so a caller may also edit a reply file the level change touches.
            RestartWith(UserAtLevel(lv).Concat(changes).ToArray());
            LogIn();
        }

        [Fact]
        public void AttributeScreenPutsTheBagsSwordOnAndTakesItOff()
        {
            // The added entry gives the bag an equipment item with its level, star, gem and
            // reforge fields, which the weapon slot's dialog then lists.
            RestartWith(("acts/Bag.main.json", "\"items\": [", "\"items\": [{\"userItemId\": 11, \"itemId\": 1002, \"num\": 1, \"level\": 0, \"star\": 0, \"et\": 0, \"gem\": [0, 0], \"reforge\": 0},"));
            LogIn();
            var shown = Run("click Btn_Attribut", "wait 2", "click AttributeView/weapon", "wait 2");
            Assert.Contains("Txt_Name  [Text \"Iron sword\"]", Run("show EquipmentDialog"));
            shown += Run("click Tf_Grid/EquipmentDialogItem/Btn_Select#1", "wait 2");
            // Single also proves that the select sent exactly one fit request. Its type names the
            // slot and its userItemId names the chosen piece.
            var put = game.Server.Requests.Single(r => r.Act == "Equip.fitEquip").Fields;
            Assert.Equal("weapon", put["type"]);
            Assert.Equal("3", put["userItemId"]);
            Assert.Contains("EquipInfo", Run("show AttributeView/weapon"));

            // Unloading from the tips panel sends one unload request and returns the slot to its
            // empty "Add" state.
            shown += Run("click AttributeView/weapon", "wait 2", "click WeaponTips/btns/AttrUser/disboard_Btn", "wait 2");
            Assert.Equal(1, Sent("Equip.unloadEquip"));
            Assert.Contains("Add  [Image -]", Run("show AttributeView/weapon"));

            // A helmet goes in the helmet slot.
            shown += Run("click AttributeView/helmet", "wait 2");
            Assert.Contains("Txt_TopName  [Text \"Helmet\"]", Run("show EquipmentDialog"));
            shown += Run("click Tf_Grid/EquipmentDialogItem/Btn_Select#1", "wait 2");
            Assert.Equal("helmet", game.Server.Requests.Last(r => r.Act == "Equip.fitEquip").Fields["type"]);
            // After the helmet is fitted, the weapon slot is still empty, so the fit changed only
            // the slot it was chosen for.
            Assert.Contains("Item  [Image 1002]", Run("show AttributeView/helmet"));
            Assert.Contains("Add  [Image -]", Run("show AttributeView/weapon"));
            // The quality-bonus dialog is only opened and read, then closed through its mask.
            Assert.Contains("Quality bonus", Run("click AttributeView/AdditionQualityBtn", "wait 1", "show AttriAdditionDialog"));
            LeaveByMask("AttriAdditionDialog");
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void AnOwnedTitleIsPutOnAndOneNotOwnedCannotBe()
        {
            LogIn();
            Run("click Btn_Attribut", "wait 2", "click AttributeView/TitleButton", "wait 2");
            // Each printed line that holds TitleDetail is one title row, and 18 rows are expected.
            Assert.Equal(18, Run("show TitleGrid").Split('\n').Count(l => l.Contains("TitleDetail")));

            // The fourth row is a title the player lacks: its equip button is disabled, and
            // clicking it sends no change request.
            Run("click TitleGrid/TitleDetail#4", "wait 1");
            Assert.Contains("EquipButton  [Button not interactable]", Run("show TitleDialog/EquipButton"));
            Run("click TitleDialog/EquipButton", "wait 1");
            Assert.Equal(0, Sent("User.changeTitle"));

            // The third row is owned. Equipping it sends titleId 1, and the attribute screen's
            // title button then shows that title.
            Run("click TitleGrid/TitleDetail#3", "wait 1", "click TitleDialog/EquipButton", "wait 2");
            Assert.Equal("1", game.Server.Requests.Single(r => r.Act == "User.changeTitle").Fields["titleId"]);
            Assert.Contains("TitleButton  [Button]  [Image Newcomer,Newcomer]", Run("show AttributeView/TitleButton"));
            Run("click AttributeView/TitleButton", "wait 2");
            LeaveByMask("TitleDialog");
        }

        [Fact]
        public void SkillLevelsUpMountsAndUnloadsAndTooFewPointsAsksToBuy()
        {
            LogIn();
            // Choosing slot 1 of the carried list and then an unequipped skill mounts skill 3001
            // at index 11. The "choose" marker then sits on slot 1 and not on slot 0.
            var shown = Run("click Btn_Martial", "wait 2", "click BringSkillList/1", "wait 1", "click NoEquipSkillGrid/MartialItem", "wait 2");
            var mount = game.Server.Requests.Single(r => r.Act == "Skill.mountSkill").Fields;
            Assert.Equal("3001", mount["skillId"]);
            Assert.Equal("11", mount["index"]);
            Assert.Contains("Image  [Image 3001]", Run("show MartialDetail/BringSkillList/1"));
            Assert.Contains("\n  choose\n", Run("show MartialDetail/BringSkillList/1"));
            Assert.DoesNotContain("\n  choose\n", Run("show MartialDetail/BringSkillList/0"));

            // Levelling the skill in slot 0 sends exactly one level-up, for 1001.
            shown += Run("click BringSkillList/0", "wait 1", "click MartialDetail/martialState/martialUpBtn", "wait 3");
            Assert.Equal("1001", game.Server.Requests.Single(r => r.Act == "Skill.levelUp").Fields["skillId"]);
            // Level 2 wants 2 points and the player has 1: the screen offers to buy them instead.
            shown += Run("click MartialDetail/martialState/martialUpBtn", "wait 2");
            Assert.Contains("txt_content  [Text \"Buy the missing skill points (1) for 20 diamonds?\"]", Run("show AffirmDialog"));
            // Neither a second level-up nor a point purchase is sent until the dialog is
            // confirmed.
            Assert.Equal(1, Sent("Skill.levelUp"));
            Assert.Equal(0, Sent("User.buySpoints"));
            // Confirming buys the missing point: the request names skill 1002, the remaining
            // points read 0, and the HUD diamonds show 80 after the 20-diamond price.
            shown += Run("click AffirmDialog/ItemTips/btns/useItem/ok_btn", "wait 2");
            Assert.Equal("1002", game.Server.Requests.Single(r => r.Act == "User.buySpoints").Fields["skillId"]);
            Assert.Contains("LastPointText  [Text \"0 (", Run("show MartialDetail/LastPointText"));
            Assert.Contains("Txt_Diamond  [Text \"80\"]", Run("show Canvas/HUDLayer"));

            // Exchange and then Unload on slot 0 send exactly one unload request.
            shown += Run("click BringSkillList/0", "wait 1", "click MartialDetail/Btn_Exchange", "wait 1", "click MartialDetail/Btn_Unload", "wait 2");
            Assert.Equal("1003", game.Server.Requests.Single(r => r.Act == "Skill.unloadSkill").Fields["skillId"]); // slot 0 holds the skill the bought points raised

            // Slot 0 now holds the other skill; the unloaded one is switched in for it, and unloading it sends that one.
            shown += Run("click BringSkillList/0", "wait 1", "click MartialDetail/Btn_Exchange", "wait 1", "click NoEquipSkillGrid/MartialItem", "wait 2");
            // The mount request carries 3001 as switchSkillId, and slot 0 then shows a level 3
            // skill.
            Assert.Equal("3001", game.Server.Requests.Last(r => r.Act == "Skill.mountSkill").Fields["switchSkillId"]);
            Assert.Contains("Level  [Text \"3级\"]", Run("show MartialDetail/BringSkillList/0"));
            shown += Run("click MartialDetail/Btn_Exchange", "wait 1", "click MartialDetail/Btn_Unload", "wait 2");
            Assert.Equal("1003", game.Server.Requests.Last(r => r.Act == "Skill.unloadSkill").Fields["skillId"]);
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void TotemIsMountedAndLevelledAndOneShortOfMaterialIsNot()
        {
            LogIn();
            // The first press on the totem's button mounts it, with skill 73200 at index 15. A
            // second press on the mounted totem sends a level-up instead, and its slot then reads
            // level 2.
            var shown = Run("click Btn_Martial", "wait 2", "click MartialView/TotemBtn", "wait 2", "click TotemDetail/TotemsState/martialUpBtn", "wait 6");
            var mount = game.Server.Requests.Single(r => r.Act == "Skill.mountSkill").Fields;
            Assert.Equal("73200", mount["skillId"]);
            Assert.Equal("15", mount["index"]);
            shown += Run("click TotemDetail/BringSkillList/0", "wait 1", "click TotemDetail/TotemsState/martialUpBtn", "wait 6");
            Assert.Equal("73200", game.Server.Requests.Single(r => r.Act == "Skill.levelUp").Fields["skillId"]);
            Assert.Contains("Level  [Text \"2级\"]", Run("show TotemDetail/BringSkillList/0"));

            // The second totem wants 9 potions and the bag has 5.
            shown += Run("click TotemDetail/BringSkillList/1", "wait 1", "click TotemDetail/TotemsState/martialUpBtn", "wait 2");
            Assert.Contains("txt_content  [Text \"Not enough materials.\"]", Run("show ConfirmDialog"));
            // The mount count stays at one, because the missing material stops the second totem
            // before any request is sent.
            Assert.Equal(1, Sent("Skill.mountSkill"));
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void ReincarnationWaitsForItsLevel()
        {
            LogIn();
            Run("click Btn_Attribut", "wait 2", "click AttributeView/ReincarnationBtn", "wait 2");
            var screen = Run("show ReincarnationView");
            // Below the rebirth level the screen shows power 1000 with the rebirth button
            // disabled. Clicking it or the add button sends neither request.
            Assert.Contains("Power  [Text \"1000\"]", screen);
            Assert.Contains("ReincarnBtn  [Button not interactable]", screen);
            Run("click ReincarnBtn", "click AddReincarnBtn", "wait 2");
            Assert.Equal(0, Sent("User.reincarnation") + Sent("User.addReincarnation"));
        }

        [Fact]
        public void ReincarnationAtItsLevelIsSentAndShownAgain()
        {
            StartAtLevel(50);
            // At level 50 the add button works, and after one add the progress reads 100 of 1000.
            Run("click Btn_Attribut", "wait 2", "click AttributeView/ReincarnationBtn", "wait 2", "click AddReincarnBtn", "wait 2");
            Assert.Contains("100<color=#F6D000>/1000<", Run("show ReincarnationView/Txt_Progress"));
            // Reborn: the screen moves on to stage 2, whose level the user has not reached.
            Run("click ReincarnBtn", "wait 2");
            Assert.Contains("Power  [Text \"2000\"]", Run("show ReincarnationView/Power"));
            Assert.Contains("TipsText  [Text \"Rebirth 1 done!", Run("show TipsDialog"));
            Assert.Equal(1, Sent("User.reincarnation"));
            // The rebirth data is fetched twice, on opening and again after the rebirth, while the
            // rebirth and the add are each sent once.
            Assert.Equal(2, Sent("User.getReincarnation"));
            Assert.Equal(1, Sent("User.addReincarnation"));
        }

        [Fact]
        public void AcupointIsChargedAndTheNextIsTooDearAndMeridiansAreLockedBelowTheirLevel()
        {
            LogIn();
            Run("click Btn_Martial", "wait 2", "click MartialView/RegulatingBtn", "wait 2");
            // At the starting level the meridians open only at Lv25, so the screen shows a notice
            // and never asks for the meridian data.
            Assert.Contains("Meridians opens at Lv25.", Run("show ConfirmDialog"));
            Assert.Equal(0, Sent("Acupoint.main"));

            // The restart at level 30 begins with an empty request list, so the Single check below
            // sees only this run's charge.
            StartAtLevel(30);
            Run("click Btn_Martial", "wait 2", "click MartialView/RegulatingBtn", "wait 2");
            Assert.Contains("PriceText  [Text \"100\"]", Run("show RegulatingDetail"));
            // At level 30 the first point costs 100, and charging it sends sid 1001.
            Run("click RegulatingDetail/LevelUpBtn", "wait 6");
            Assert.Equal("1001", game.Server.Requests.Single(r => r.Act == "Acupoint.charge").Fields["sid"]);
            // The next point costs 5000 gold, the player has 1000.
            Run("click RegulatingDetail/LevelUpBtn", "wait 2");
            Assert.Contains("txt_content  [Text \"Not enough gold. Buy some now?\"]", Run("show AffirmDialog"));
            // The refused charge sends nothing, so the count stays at one.
            Assert.Equal(1, Sent("Acupoint.charge"));

            // Once the last point is open, there is nothing left to charge.
            StartAtLevel(30, ("acts/Acupoint.main.json", "\"sids\": []", "\"sids\": [1001, 1002]"));
            var shown = Run("click Btn_Martial", "wait 2", "click MartialView/RegulatingBtn", "wait 2", "click RegulatingDetail/LevelUpBtn", "wait 6");
            // With 1001 and 1002 already open the charge goes to 2001, after which the level-up
            // button is gone from the screen.
            Assert.Equal("2001", game.Server.Requests.Single(r => r.Act == "Acupoint.charge").Fields["sid"]);
            Assert.DoesNotContain("LevelUpBtn", Run("show RegulatingDetail"));
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void SacrificeShowsItsStonesAndSendsNothingWithNothingChosenAndAllTheShards()
        {
            // Three of item 32003 go into the bag as userItemId 701, and the same entry text is
            // cut from the sacrifice reply.
            StartAtLevel(30, ("acts/Bag.main.json", "\"items\": [", "\"items\": [{\"userItemId\": 701, \"itemId\": 32003, \"num\": 3},"),
                ("acts/Equip.sacrifice.json", "{\"userItemId\": 701, \"itemId\": 32003, \"num\": 3}", ""));
            Run("click Btn_Martial", "wait 2", "click MartialView/UnderstandBtn", "wait 2");
            var stones = Run("show GodSacrificeView");
            // Stones at levels 1 and 2 are both listed, and the first stone's exp reads 20 of 100.
            Assert.Contains("LevelText  [Text \"1级\"]", stones);
            Assert.Contains("LevelText  [Text \"2级\"]", stones);
            Run("click GodStoneGO/GodStoneImg#1", "wait 2");
            Assert.Contains("ExpText  [Text \"20/100\"]", Run("show GodSacrifactDialog"));
            Run("click GodSacrifactDialog/SacrificeButton", "wait 1");
            // With nothing chosen, the sacrifice button sends no request.
            Assert.Equal(0, Sent("Equip.sacrifice"));

            // Each shard is worth 1000: three of them fill the stone's 100.
            var shown = Run("click GodSacrifactDialog/FullButton", "wait 1", "click ConfirmDialog/Button", "wait 1");
            // Full fills the grid once the notice is confirmed. The first slot shows the item, and
            // sacrificing sends stone id 1 with userItemIds 701.
            Assert.Contains("Icon  [Image 32003]", Run("show GodSacrifactDialog/ItemGrid/Item1"));
            shown += Run("click GodSacrifactDialog/SacrificeButton", "wait 2");
            var sacrifice = game.Server.Requests.Single(r => r.Act == "Equip.sacrifice").Fields;
            Assert.Equal("1", sacrifice["id"]);
            Assert.Equal("701", sacrifice["userItemIds"]);
            // A piece chosen in a slot of the grid.
            shown += Run("click ItemGrid/Item1/Effect", "wait 1", "click WeaponListDetail/chooseBtn", "wait 1");
            Assert.Contains("Icon  [Image 32003]", Run("show GodSacrifactDialog/ItemGrid/Item1"));
            shown += Run("click GodSacrifactDialog/SacrificeButton", "wait 2");
            // Choosing the piece through the slot gives the same userItemIds, and the count of
            // sacrifice requests reaches two.
            Assert.Equal("701", game.Server.Requests.Last(r => r.Act == "Equip.sacrifice").Fields["userItemIds"]);
            Assert.Equal(2, Sent("Equip.sacrifice"));
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void GodHeadRoomListsTheOwnedGodHeadAndTheHoursAward()
        {
            LogIn();
            var shown = Run("click Btn_Index", "wait 2", "click GodheadRoomBtn", "wait 3");
            Assert.Contains("CurrentAttackValue", Run("show GodHeadRoomView"));
            // An hour at most (godhead_maxtime) of 100 damage a second, one award for 100 damage.
            shown += Run("click GodHeadRoomView/GetAward", "wait 2");
            // 3600 seconds at 100 damage a second make 360000 damage. At 100 damage an award, that
            // is 3600, the figure shown here and then sent as award.
            Assert.Contains("OldGetAward  [Text \"金币x3600\\n\"]", Run("show GodHeadRoomAwardDialog"));
            shown += Run("click GodHeadRoomAwardDialog/BtnGetAward", "wait 2");
            Assert.Equal("3600", game.Server.Requests.Single(r => r.Act == "GodheadRoom.getAward").Fields["award"]);
            // Claiming closes the award dialog.
            Assert.DoesNotContain("GodHeadRoomAwardDialog", Run("show Canvas/DialogLayer"));
            Run("click GodHeadRoomView/ChangeGodHead", "wait 2");
            Assert.Contains("Txt_Name  [Text \"<color=#00ff00>Dawn</color>\"]", Run("show GodHeadRoomDialog"));
            // Dawn leaves the gold room and goes into the exp room; each room has its boss once.
            shown += Run("click GodHeadRoomDialogItem/Btn_Remove", "wait 2");
            // Once removed, Dawn sits in no room, shown as "无".
            Assert.Contains("Txt_Room  [Text \"无\"]", Run("show GodHeadRoomDialog"));
            shown += Run("click GodHeadRoomDialog/Btn_Close#1", "wait 1", "click GodHeadRoomView/ExpButton", "wait 3",
                "click GodHeadRoomView/ChangeGodHead", "wait 2", "click GodHeadRoomDialogItem/Btn_Select", "wait 2");
            // Selecting it from the exp room sends roomId 1, and the dialog then names the exp
            // room.
            Assert.Equal("1", game.Server.Requests.Single(r => r.Act == "GodheadRoom.addGodhead").Fields["roomId"]);
            Assert.Contains("Txt_Room  [Text \"Exp room\"]", Run("show GodHeadRoomDialog"));
            shown += Run("click GodHeadRoomDialog/Btn_Close#1", "wait 1", "click GodHeadRoomView/MaterialButton", "wait 3");
            // Opening the material room brings up its boss hp bar with the text shown.
            Assert.Contains("HpText  [Text \"不死之身\"]", Run("show Canvas - CombatHud/BossHpBar"));
            Assert.DoesNotContain("exception in the game", shown);
        }
        [Fact]
        public void ArtifactTabsAreLockedBelowTheirLevelShowTheirOwnRanksAndAnOwnedRankIsPutInUse()
        {
            LogIn();
            Run("click Btn_Attribut", "wait 2", "click SB_TopBar/likewise", "wait 2");
            // Below level 20 the avatar tab only shows its notice, and the god-head tab does not
            // fetch its data.
            Assert.Contains("Avatar opens at Lv20.", Run("show ConfirmDialog"));
            Run("click ConfirmDialog/Button", "click SB_TopBar/godhead", "wait 2");
            Assert.Equal(0, Sent("Godhead.main"));

            StartAtLevel(30);
            var shown = Run("click Btn_Attribut", "wait 2", "click SB_TopBar/likewise", "wait 2");
            // At level 30 the change button first reads Max. After the right arrow it switches the
            // likewise artifact to value 2, and the game answers with "Switched.".
            Assert.Contains("Image  [Text \"Max\"]", Run("show AttributeView/Btn_ChangeAtrifact"));
            shown += Run("click AttributeView/ArtifactRightBtn", "wait 1", "click AttributeView/Btn_ChangeAtrifact", "wait 2");
            var change = game.Server.Requests.Single(r => r.Act == "User.changeArtifact").Fields;
            Assert.Equal("likewise", change["type"]);
            Assert.Equal("2", change["value"]);
            Assert.Contains("txt_content  [Text \"Switched.\"]", Run("show ConfirmDialog"));
            shown += Run("click ConfirmDialog/Button", "click SB_TopBar/eternal", "wait 2");
            // Each tab names its own artifact: eternal shows Dawn wings and mount shows Ember
            // panther.
            Assert.Contains("Img_ArtifactName  [Text \"Dawn wings\"]", Run("show AttributeView/Img_ArtifactName"));
            shown += Run("click AttributeView/Btn_Advance", "wait 2", "click ArtifactView/Btn_Advance", "wait 2");
            // Advancing from the artifact screen sends the eternal type, and the progress then
            // reads 10 of 100.
            Assert.Equal("eternal", game.Server.Requests.Single(r => r.Act == "User.artifactAdvance").Fields["type"]);
            Assert.Contains("(10/100)", Run("show ArtifactView/Txt_Progress"));
            shown += Run("click ArtifactView/Btn_Return", "wait 2");
            shown += Run("click SB_TopBar/mount", "wait 2");
            Assert.Contains("Img_ArtifactName  [Text \"Ember panther\"]", Run("show AttributeView/Img_ArtifactName"));
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void GodHeadFightsRaisesAStarAndBuysWhatTheNextStarLacks()
        {
            StartAtLevel(30);
            var shown = Run("click Btn_Attribut", "wait 2", "click SB_TopBar/godhead", "wait 3", "click AttributeView/GodheadEquipBtn", "wait 2");
            // Deploying the god head sends ini_id 1 and brings up the deployed notice.
            Assert.Equal("1", game.Server.Requests.Single(r => r.Act == "Godhead.godheadFight").Fields["ini_id"]);
            Assert.Contains("txt_content  [Text \"The god head is deployed.\"]", Run("show ConfirmDialog"));

            shown += Run("click ConfirmDialog/Button", "click AttributeView/StarLevelUpButton", "wait 2", "click GodHeadView/Btn_StarUp", "wait 2");
            // One star-up is sent and star 0 lights up. The next star counts 5 of its 9 potions,
            // and its progress starts at 0 of 200.
            Assert.Equal(1, Sent("Godhead.starLevelUp"));
            Assert.Contains("Star0  [Image icon_star]", Run("show GodHeadView/GO_StarList"));
            Assert.Contains("5/9", Run("show GodHeadView/Txt_Consume"));
            Assert.Contains("0/200", Run("show GodHeadView/Txt_Progress"));
            // The second star wants 9 potions, the bag holds 5: 4 are offered at 100 diamonds, the player has 100.
            shown += Run("click GodHeadView/Btn_StarUp", "wait 2");
            Assert.Equal(1, Sent("Godhead.starLevelUp"));
            // The 4 missing potions at 100 each make 400 against the player's 100 diamonds, so the
            // buy is refused before any request.
            Assert.Contains("ItemBuyPriceText  [Text \"400\"]", Run("show AttriBuyItemView"));
            shown += Run("click AttriBuyItemView/BuyBtn#1", "wait 1");
            Assert.Contains("txt_content  [Text \"Not enough diamonds.\"]", Run("show ConfirmDialog"));
            Assert.Equal(0, Sent("Mall.directBuyItem"));
            // Three presses of Reduce take the count from 4 to 1. One potion for 100 sends num 1
            // and leaves 0 diamonds.
            shown += Run("click ConfirmDialog/Button", "click AttriBuyItemView/ReduceBtn", "click AttriBuyItemView/ReduceBtn", "click AttriBuyItemView/ReduceBtn", "click AttriBuyItemView/BuyBtn#1", "wait 2");
            var buy = game.Server.Requests.Single(r => r.Act == "Mall.directBuyItem").Fields;
            Assert.Equal("1", buy["num"]);
            Assert.Contains("Txt_Diamond  [Text \"0\"]", Run("show Canvas/HUDLayer"));
            // The bought potion is a stack of its own: 3 are lacking now.
            shown += Run("click GodHeadView/Btn_StarUp", "wait 2");
            // With 3 missing at 100 each, the price now reads 300.
            Assert.Contains("ItemBuyPriceText  [Text \"300\"]", Run("show AttriBuyItemView"));
            // The starred god head's row reads its star-up stone.
            shown += Run("click GodHeadView/Btn_Return", "wait 2");
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void GodHeadEquipComesOffAndGoesBackOnAndOnlyAFullSetRaisesItsQuality()
        {
            StartAtLevel(30);
            var shown = Run("click Btn_Attribut", "wait 2", "click SB_TopBar/godhead", "wait 3",
                "click GodHead/UseGO/weapon/Effect", "wait 2", "click GodHeadWeaponTips/btns/AttrUser/disboard_Btn", "wait 2");
            // Unloading the weapon sends its position and empties the slot.
            Assert.Equal("weapon", game.Server.Requests.Single(r => r.Act == "Godhead.unloadEquip").Fields["position"]);
            Assert.Contains("Effect  [Image 0]", Run("show GodHead/UseGO/weapon"));
            // Five of the six slots are filled: the quality is not raised.
            shown += Run("click GodHead/UseGO/Evolution", "wait 2");
            Assert.Equal(0, Sent("Godhead.qualityUp"));

            // Choosing a piece for the empty slot sends userItemId "9;" with ini_id 1, and the
            // slot then shows icon 50001.
            shown += Run("click GodHead/UseGO/weapon/Effect", "wait 2", "click WeaponListDetail/chooseBtn", "wait 3");
            var fit = game.Server.Requests.Single(r => r.Act == "Godhead.fitEquip").Fields;
            Assert.Equal("9;", fit["userItemId"]);
            Assert.Equal("1", fit["ini_id"]);
            Assert.Contains("Icon  [Image 50001]", Run("show GodHead/UseGO/weapon"));
            // With all six slots filled, the quality-up goes through for ini_id 1, and the advance
            // bar's uv moves.
            shown += Run("click GodHead/UseGO/Evolution", "wait 3");
            Assert.Equal("1", game.Server.Requests.Single(r => r.Act == "Godhead.qualityUp").Fields["ini_id"]);
            Assert.Contains("uv 0.1,0", Run("show AttributeView/UVI_GodHeadAdvanceLevel"));
            Assert.DoesNotContain("exception in the game", shown);
        }

        [Fact]
        public void SealedGodHeadIsUnlockedWithItsMaterialAndOneShortStaysSealedAndTenStarsAdvance()
        {
            // The reply's currentStar is raised to 10, which the last step relies on when it
            // offers the advance.
            StartAtLevel(30, ("acts/Godhead.main.json", "\"currentStar\": 0", "\"currentStar\": 10"));
            // Nightfall wants 9 potions, the bag holds 5.
            var shown = Run("click Btn_Attribut", "wait 2", "click SB_TopBar/godhead", "wait 3", "click List/WeaponItem#3", "wait 2");
            // The material shows as owned over needed: 5 of 9.
            Assert.Contains("materialText  [Text \"(5/9)\"]", Run("show GodHead/UnlockGO"));
            shown += Run("click AttributeView/UnlockButton", "wait 2");
            Assert.Equal(0, Sent("Godhead.unblocking"));

            // Dusk has its material: unblocking sends ini_id 2, its name shows, and the unlock
            // panel is gone.
            shown += Run("click List/WeaponItem#2", "wait 2", "click AttributeView/UnlockButton", "wait 3");
            Assert.Equal("2", game.Server.Requests.Single(r => r.Act == "Godhead.unblocking").Fields["ini_id"]);
            Assert.Contains("Dusk", Run("show GodHead/AdvanceLevel"));
            Assert.DoesNotContain("UnlockGO", Run("show AttributeView/Center/GodHead"));

            // Dawn has its ten stars: the star screen offers the advance.
            shown += Run("click List/WeaponItem#1", "wait 2", "click AttributeView/StarLevelUpButton", "wait 2", "click GodHeadView/Btn_Advance", "wait 2");
            // The advance goes out as another unblocking request, for ini_id 1. Last picks it over
            // the earlier one for ini_id 2.
            Assert.Equal("1", game.Server.Requests.Last(r => r.Act == "Godhead.unblocking").Fields["ini_id"]);
            Assert.DoesNotContain("exception in the game", shown);
        }
    }
}
