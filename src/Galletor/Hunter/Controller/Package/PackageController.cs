/*
 * Drives the bag screen and its red-dot hints. Show asks the model for bag data and hooks
 * InitPackage to the next PackageDataChanged. InitPackage unhooks itself, caches the slot total
 * and sorted items, and updates the count label and the build button's grey state. SetPackageGrid
 * then draws the 30 cells of _currentPage from pooled prefabs. Unlocking goes through
 * OpenLockGrid, whose server reply feeds OpenGird to unlock cells in place, raise the slot total
 * and redraw when a new row of locked cells is due. The Validate methods, registered in the
 * constructor and re-run by the handler Init adds, decide the HUD, build and smelt hints.
 */
using System.Collections.Generic;
using Galletor.Framework.Log;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Package;
using ItemIdEnum = Galletor.Hunter.Config.ItemIdEnum;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Controller.Package
{


  public class PackageController : BasicSceneController<PackageView>
  {
    #region 单例模式

    public static PackageController Instance { get { return mInstance; } }

    /// <summary>
    /// The static field creates the shared instance, so the constructor's hint registrations run
    /// when the type is first used.
    /// </summary>
    private static readonly PackageController mInstance = new PackageController();
    #endregion



    /// <summary>
    /// Cells drawn per page; OpenGird's i % 30 and unlockNum % 30 rely on the same page size.
    /// </summary>
    public const int PAGE_COUNT = 30;
    private PackageModel _model = Singleton<PackageModel>.Instance;
    /// <summary>
    /// Cached server bag data, set in InitPackage. slot is the number of unlocked cells, and
    /// nextOpenTime feeds the countdown on the first locked cell.
    /// </summary>
    private PackageVO PackageInfo;
    private readonly string PACKAGE_ITEM_PATH = "GUI/Package/PackageItem";
    /// <summary>
    /// 1-based page number; Show resets it to 1 and after that only SetPage changes it.
    /// </summary>
    private int _currentPage;
    /// <summary>
    /// Owned items in display order; the cell at index i shows _sortList[i]. Filled by InitPackage,
    /// or lazily by GetIteminBag.
    /// </summary>
    internal List<PackageInfoVO> _sortList;

    public bool equip_levelup_guide; //装备强化指引
    /// <summary>
    /// When set, OnBuildBtn goes on to the mosaic tab after opening the forge, provided the mosaic
    /// system is unlocked.
    /// </summary>
    public bool inlay_guide; //镶嵌研究指引

    public PackageController()
    {
      // Each hint key is tied to a check that returns whether its red dot shows. The bag's
      // string-tip key uses ForgeController's build check rather than this class's own.
      ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_PackageBtn.ToString(), ValidateHudPackage);
      ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_String.ToString(), ForgeController.Instance.ValidateShowBuild);
      ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_Smelt.ToString(), this.ValidateShowSmelt);
    }

    public override void Show()
    {
      base.Show();
      Singleton<PackageModel>.Instance.GetBag();
      // InitPackage removes this handler on its first run, so each Show triggers one rebuild from
      // the next data change.
      Singleton<PackageModel>.Instance.PackageDataChanged += Instance.InitPackage;
      HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
      // Every fresh open starts on the first page.
      _currentPage = 1;
    }

    public void InitPackage()
    {
      // Unhooking first keeps later model changes from rebuilding the grid until Show hooks it
      // again.
      Singleton<PackageModel>.Instance.PackageDataChanged -= Instance.InitPackage;
      PackageInfo = Singleton<PackageModel>.Instance.PackageVO;
      _sortList = _model.BagSortedItems;//背包已有的道具

      // Reads owned/unlocked; for example, 57 items with 140 slots gives "57/140".
      this.View.text.text = _sortList.Count.ToString() + "/" + PackageInfo.slot.ToString(); //左上角文字框内容
      //锻造屏蔽
      if (Singleton<UserModel>.Instance.Level < 10)
      {
        // Below player level 10 the build button gets the grey material and greyed text. From
        // level 10 up, the material is cleared to null and the text ungreyed, undoing any earlier
        // greying.
        var mat = Resources.Load<Material>("Materials/Grey Material");
        this.View.buildBtn.transform.Find("Bg").GetComponent<Image>().material = mat;
        this.View.buildBtn.transform.Find("Text").GetComponent<MyText>().SetGrey(true);
      }
      else
      {
        this.View.buildBtn.transform.Find("Bg").GetComponent<Image>().material = null;
        this.View.buildBtn.transform.Find("Text").GetComponent<MyText>().SetGrey(false);
      }

      SetPackageGrid();

    }

    /// <summary>
    /// 背包展示界面事件
    /// </summary>
    /// <param name="IsRefresh"></param>
    private void SetPackageGrid(bool IsRefresh = false)
    {
      // Returns without touching the grid when the view is hidden, so data arriving after the
      // screen closed changes nothing here.
      if (!View.IsVisible)
        return;
      // Returns every cell from the previous draw to the pool before the page is rebuilt.
      RemoveAllChild(this.View.Grid);
      // Below 240 slots the cell total rounds up to the next multiple of 5, and adds a full row
      // when slot already is one: 140 gives 140 + 5 = 145. So at least one locked cell follows the
      // open ones. From 240 on, count equals slot and no locked cells are drawn.
      var count = PackageInfo.slot < 240 ? PackageInfo.slot + (5 - PackageInfo.slot % 5) : PackageInfo.slot;        //139 < 240  ==> 139 + （5-139%5）= 139 + 1 = 140
      // At 240 or more slots the page count is count / 30, so 240 gives 8 pages.
      var maxPageNum = PackageInfo.slot < 240 ? PackageInfo.slot / PAGE_COUNT + 1 : count / PAGE_COUNT;            //139 < 240  ==> 139 / 30 + 1 = 4+1 = 5
      //左右按钮的显示
      if (M6Main.Instance.IsPrilerelTV)
      {
        // With this flag both arrows stay visible on every page; LeftBtnClick and RightBtnClick
        // still refuse to move past the first or last page.
        this.View.LeftBtn.gameObject.SetActive(true);
        this.View.RightBtn.gameObject.SetActive(true);
      }
      else
      {
        // Otherwise the left arrow hides on page 1 and the right arrow on the last page.
        if (_currentPage == 1)
        {
          this.View.LeftBtn.gameObject.SetActive(false);
        }
        else
        {
          this.View.LeftBtn.gameObject.SetActive(true);
        }
        if (_currentPage == maxPageNum)
        {
          this.View.RightBtn.gameObject.SetActive(false);
        }
        else
        {
          this.View.RightBtn.gameObject.SetActive(true);
        }
      }
      this.View.PageText.text = string.Format("{0}/{1}", _currentPage, maxPageNum);
      //遍历每个30格的单格子，针对每个格子进行Item内容的设置；每次展示单页面的格子道具
      for (int i = (_currentPage - 1) * PAGE_COUNT; i < _currentPage * PAGE_COUNT; i++)
      {
        // The loop covers indices (page - 1) * 30 through page * 30 - 1, for example 30 to 59 on
        // page 2. It stops early at the cell total, so the last page can be short.
        if (i >= count)
        {
          break;
        }
        // Cells come from the pool, so ResetActiveState runs before any new content is set.
        var obj = CreateUi(PACKAGE_ITEM_PATH, this.View.Grid);
        var item = obj.GetComponentInChildren<PackageItem>();
        item.ResetActiveState();
        //设置PackageItem中ItemInfo的内容
        if (i < _sortList.Count)    //如果格子的index未超过背包中已有道具的数量，对其setitem | 当前循环index代表的格子应设置其为已拥有道具（levelorstarlevel文字展示的是该装备的lvl或者starlvl）
                    item.SetItem(_sortList[i], i + 1);
        // Owned items fill the lowest indices and locked cells start at index slot, with i + 1
        // passed as the cell number. Only the first locked cell (index slot) gets the nextOpenTime
        // countdown: with 139 slots, index 139 is locked cell 140 and carries it.
        if (i >= PackageInfo.slot)  //如果格子index超过了背包最大PackageInfo.slot可拥有道具数量（当前循环index代表的格子应设置其为可解锁格子，其levelorstarlevel文字展示的是增加多少数量格子）
        {
          item.InitLockGrid(i + 1);
          if (i == PackageInfo.slot)
          {
            item.SetCountdownTime(PackageInfo.nextOpenTime);
          }
        }
      }
      // OpenGird passes IsRefresh after a row of slots opens. If more pages exist, the view steps
      // forward through RightBtnClick, which redraws without the flag, so this runs at most once
      // per call.
      if (IsRefresh && _currentPage < maxPageNum)
      {
        RightBtnClick();
      }
      //更新背包标题上标识 
      View.OnRefreshOfSeverData();
    }


    /// <summary>
    /// 某物品是否在背包中  物品id
    /// </summary>
    /// <param name="ItemId"></param>
    /// <returns></returns>
    public int GetIteminBag(int ItemId)
    {
      // Loads the list from the model if InitPackage has not run yet. Returns the display position
      // of the first entry with this item id, or -1 when none has it.
      if (_sortList == null)
        _sortList = _model.BagSortedItems;
      for (int i = 0; i < _sortList.Count; i++)
      {
        if (_sortList[i].itemId == ItemId)
        {
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// 点击"开启"键
    /// </summary>
    /// <param name="LockNum"></param>
    public void OpenLockGrid(int LockNum, bool isBuy)
    {
      // LockNum is the slot total to reach, not a count. With 139 slots and LockNum 142, orderNum
      // is 3, the dialog shows ×3, and GetAllBagsPrice receives 139 and 142.
      if (isBuy)
      {
        WWWForm openLockForm = new WWWForm();
        int _orderNum = LockNum - PackageInfo.slot;
        openLockForm.AddField("orderNum", _orderNum);
        int _gold = Singleton<StaticHttpData>.Instance.GetAllBagsPrice(PackageInfo.slot, LockNum);
        DialogSystem.Instance.ShowPackageDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("dialog", "package open", _gold), "×" + (LockNum - PackageInfo.slot), () =>
        {
          //消费请求
          HTTP.JsonAct(UrlConfig.PACKAGE_EXPAND, openLockForm, (_gameResponse) =>
          {
            OpenGird(LockNum, (int)_gameResponse.data["nextOpenTime"]);
          });
        });
      }
      else
      {
        // Without buying, the screen is shown again, which re-requests the bag and rebuilds it on
        // the next data change.
        Show();
      }
    }

    private void OpenGird(int unlockNum, int nextOpenTime)
    {
      var count = PackageInfo.slot < 240 ? PackageInfo.slot + (5 - PackageInfo.slot % 5) : PackageInfo.slot;
      var maxPageNum = PackageInfo.slot < 240 ? PackageInfo.slot / PAGE_COUNT + 1 : count / PAGE_COUNT;

      // Unlocks cells in place on the grid now shown: slot index i maps to child i % 30, so slot
      // 139 is child 19. The opened slots are therefore expected to be on the current page.
      for (int i = PackageInfo.slot; i < unlockNum; i++)
      {
        int index = i % 30;
        var item = this.View.Grid.transform.GetChild(index).GetChild(0).GetComponent<PackageItem>();
        item.UnlockGrid();
      }
      // The cached slot total and timer change only after the loop, since the loop starts from the
      // old slot value.
      PackageInfo.slot = unlockNum;
      PackageInfo.nextOpenTime = nextOpenTime;
      // Reaching a multiple of 5 below 240 means a new row of locked cells is due, so the page is
      // rebuilt, moving forward a page if one exists.
      if (PackageInfo.slot % 5 == 0 && unlockNum < 240)
      {
        SetPackageGrid(true);
      }
      this.View.text.text = _sortList.Count.ToString() + "/" + PackageInfo.slot.ToString();
      // The countdown goes to the first still-locked cell, child unlockNum % 30; after unlocking
      // up to 140 that is child 20.
      this.View.Grid.transform.GetChild(unlockNum % 30).GetChild(0).GetComponent<PackageItem>().SetCountdownTime(PackageInfo.nextOpenTime);
    }




    /// <summary>
    /// 点击左侧按钮做出的事件
    /// </summary>
    private void LeftBtnClick()
    {
      // Already on the first page, so there is nothing to do.
      if (_currentPage == 1)
      {
        return;
      }
      SetPage(_currentPage - 1);
    }

    /// <summary>
    /// 点击右侧按钮做出的事件
    /// </summary>
    private void RightBtnClick()
    {
      // Recomputes the last page from the current slot total with the same rule as SetPackageGrid,
      // and stops there.
      var count = PackageInfo.slot < 240 ? PackageInfo.slot + (5 - PackageInfo.slot % 5) : PackageInfo.slot;
      var maxPage = PackageInfo.slot < 240 ? PackageInfo.slot / PAGE_COUNT + 1 : count / PAGE_COUNT;
      if (_currentPage == maxPage)
      {
        return;
      }
      SetPage(_currentPage + 1);
    }

    public void SetPage(int page)
    {
      // The grid is rebuilt even when the page number is unchanged.
      _currentPage = page;
      SetPackageGrid();
    }


    /// <summary>
    /// 往背包真实数据添加道具
    /// </summary>
    /// <param name="num">道具数量 -1已使用额外道具-2已使用宝箱-3已使用须弥芥子袋子</param>
    public void useItem(PackageInfoVO ItemInfo, int num = 1)
    {
      // Sends the item id, the owned instance id and the amount; locally, num 0 and 1 both count
      // as a single use.
      WWWForm form = new WWWForm();
      form.AddField("itemId", ItemInfo.itemId);
      form.AddField("userItemId", ItemInfo.userItemId);
      form.AddField("num", num);

      HTTP.JsonAct("?act=Bag.useItem", form, delegate(GameResponse ret)
      {
        // A non-zero code is logged and leaves local data unchanged.
        if (ret.code != 0)
        {
          MLogger.Log(ret.msg);
          return;
        }

        // When the server returns a bag change, the model applies it and InitPackage redraws, and
        // the local count changes below are skipped. Only items of sub_type 5, or type 6 with
        // sub_type 1, also show the gain slide.
        if (ret.data["packageChange"] != null)
        {
          Singleton<PackageModel>.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
          InitPackage();
          if (ItemInfo.ItemVO.sub_type == 5 || (ItemInfo.ItemVO.type == 6 && ItemInfo.ItemVO.sub_type == 1))
          {
            TopMsgController.Instance.ShowSlide(ret.data["packageChange"]);
          }
          return;

        }
        // For a single use, a stack of 5 drops to 4 and is saved back; a stack of 1 is deleted.
        if (num == 0 || num == 1)
        {
          if (ItemInfo.num > 1)
          {
            ItemInfo.num--;
            Singleton<PackageModel>.Instance.ModifyPackageItem(ItemInfo, true);
          }
          else
          {
            Singleton<PackageModel>.Instance.DelPackageItem(ItemInfo, true);
          }
        }
        else
        {
          // For a larger num the local entry is removed when the whole stack was used;
          // partial use reduces the count by num.
          if (ItemInfo.num == num)
          {
            Singleton<PackageModel>.Instance.DelPackageItem(ItemInfo, true);
          }
          else if (num > 1 && ItemInfo.num > num)
          {
            // For example, a stack of 10 used with num 4 leaves 6.
            ItemInfo.num -= num;
            Singleton<PackageModel>.Instance.ModifyPackageItem(ItemInfo, true);
          }
        }

      });
    }

    //使用礼包道具   获得道具浮板
    void UseGiftDialog(JsonData _change)
    {
      // The gained items are read from addItems in the change data and shown in the gain dialog
      // with the gift title.
      JsonData data = _change["addItems"];
      DialogSystem.Instance.ShowGetItemDialog(data, Singleton<LanguageSystem>.Instance.getText("dialog", "use gift title"), Singleton<LanguageSystem>.Instance.getText("common", "get item2"));
    }


    //背包界面
    protected override void OnBind(PackageView view)
    {
      base.OnBind(view);

      // Hooks up the build, smelt and page-arrow buttons once the view is bound.
      view.buildBtn.onClick.AddListener(OnBuildBtn);
      view.smeltingBtn.onClick.AddListener(OnSmeltingBtn);
      view.LeftBtn.onClick.AddListener(LeftBtnClick);
      view.RightBtn.onClick.AddListener(RightBtnClick);

    }
    /// <summary>
    /// 点击建造 
    /// </summary>
    public void OnBuildBtn()
    {
      // The click is logged first, so it is tracked even while the system is still locked.
      AnalySDKManager.TrackEvent(AnalySdkKey.PackageView, AnalySdkValue.PackageView_Build);
      // Below the strengthen unlock level, a dialog names the system and its level, and nothing
      // else opens.
      if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
      {
        UnlockSystemVO unlockSys = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Streng);
        DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "lock system tips", unlockSys.system, unlockSys.unlock_lv), null);
        return;
      }

      ForgeController.Instance.ChooseWeapon();

      // After the forge opens, the mosaic tab follows only when inlay_guide is set and the player
      // has reached the mosaic unlock level.
      if (inlay_guide && Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
      {
        ForgeController.Instance.MosaicBtn();
      }
    }

    public void OnSmeltingBtn()
    {
      AnalySDKManager.TrackEvent(AnalySdkKey.PackageView, AnalySdkValue.PackageView_Smelt);
      SmeltController.Instance.Show();
    }

    /// <summary>
    /// 本身装备强化星级  达到角色等级上限、强化宝石数量不足                                []T1 ([]表示格子灰蓝色背景)
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public bool ValidateShowBuildStreng(LitJson.JsonData jd)
    {
      // Walks equipment parts 0 to 9; the jd argument is not read.
      for (int i = 0; i < 10; i++)
      {
        Controller.Equipment.EquipmentPart part = (Controller.Equipment.EquipmentPart)i;
        //玩家当前装备
        EquipmentVO userEquip = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
        // Equipped items below quality 3 never raise the hint; empty parts fail the next test.
        if (userEquip != null && userEquip.Quality < 3)
          continue;
        // Needs the strengthen system unlocked, an equipment level under 10, and more than (level
        // + 1) * 3 strengthen gems: level 4 needs at least 16.
        if (userEquip != null &&
           Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetUnlockSystem(Config.ModuleEnum.Streng).unlock_lv &&
           Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.StrengGem, true) > (userEquip.Level + 1) * 3 &&
           userEquip.Level < 10)
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// 本身装备出现进阶                                                                      []T2~R
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public bool ValidateShowBuildAdvance(LitJson.JsonData jd)
    {
      for (int i = 0; i < 10; i++)
      {
        Controller.Equipment.EquipmentPart part = (Controller.Equipment.EquipmentPart)i;
        //玩家当前装备
        EquipmentVO userEquip = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
        // Only equipment at level 10 or above is checked for advancement.
        if (userEquip != null && userEquip.Level >= 10)
        {
          AdvanceVO userAdvance = Singleton<StaticHttpData>.Instance.GetAdvance(userEquip.ItemId);
          // Requires a next stage (next_id not 0), a player level of at least the item's level
          // plus 10 (item level 20 needs 30), and at least item_num of the required item.
          if (userAdvance.next_id != 0 &&
             Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetItem(userEquip.ItemId).level + 10 &&
             Singleton<PackageModel>.Instance.GetItemNumById(userAdvance.item_id, true) >= userAdvance.item_num)
          {
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// 建造提示框
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public bool ValidateShowBuild(LitJson.JsonData jd)
    {
      if (ValidateShowBuildStreng(jd) ||
       ValidateShowBuildAdvance(jd))
        return true;
      return false;
    }
    /// <summary>
    /// 熔炼提示框
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public bool ValidateShowSmelt(LitJson.JsonData jd)
    {
      // The smelt hint follows the model's IsFull flag.
      return _model.IsFull;
    }
    /// <summary>
    /// 背包提示框
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public bool ValidateHudPackage(LitJson.JsonData jd)
    {
      // The HUD bag button lights up when either the build hint or the smelt hint would.
      if (ValidateShowBuild(jd) || this.ValidateShowSmelt(jd))
        return true;
      return false;
    }

    /// <summary>
    /// 检查数据显示小红点
    /// </summary>
    public void Init()
    {
      //背包
      Singleton<PackageModel>.Instance.PackageDataChanged += () =>
      {
        // On each bag data change, all three hints are re-evaluated with null data; each Init call
        // adds another such handler.
        ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_PackageBtn.ToString(), this.ValidateHudPackage(null));
        ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String.ToString(), ForgeController.Instance.ValidateShowBuild(null));
        ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_Smelt.ToString(), this.ValidateShowSmelt(null));
      };

    }

    public GameObject CreateUi(string prefabPath, GameObject parent)
    {
      // Pooled objects keep their last transform, so scale, position, rotation and size are reset
      // after reparenting. A null parent leaves the parent unchanged.
      GameObject ui = PoolManager.Instance.GetObject(prefabPath);
      if (parent != null)
      {
        ui.transform.SetParent(parent.transform);
      }

      ui.SetActive(true);
      ui.transform.localScale = Vector3.one;
      ui.transform.localPosition = Vector3.zero;
      ui.transform.localEulerAngles = Vector3.zero;
      ui.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

      return ui;
    }
    /// <summary>
    /// 销毁Content下已存在的格子
    /// </summary>
    /// <returns>The all child.</returns>
    public void RemoveAllChild(GameObject parentGameObject)
    {
      // The recovery event is raised before any cell goes back to the pool.
      EventManager.Instance.TriggerEvent(EventKey.OnPackageViewRecoveryEvent);
      // Always takes child 0 while any remain. Each cell's ItemInfo is cleared before it returns
      // to the pool, so a reused cell holds no old item.
      while (parentGameObject.transform.childCount > 0)
      {
        Transform root = parentGameObject.transform.GetChild(0);
        PackageItem item = root.GetComponentInChildren<PackageItem>();
        if (item)
        {
          item.ItemInfo = null;
          PoolManager.Instance.RecoverObject(PACKAGE_ITEM_PATH, root.gameObject);
        }
        else
        {
          Debug.LogError("can not find PackageItem");
        }
      }
    }
  }
}
