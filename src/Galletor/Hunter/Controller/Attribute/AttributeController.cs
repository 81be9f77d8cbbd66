/*
 * Drives the character attribute screen through one shared instance: opening it sends a profile
 * request for a user id, and the response picks the game status and HUD mode and renders the
 * chosen tab, for the local player or for another user. It also caches the full and owned godhead
 * lists from the server. The unlock, equip, unload and switch requests update that cache from
 * their responses and, for most of them, the package model and view. Icon notice checks compare
 * equipped gear with recommended gear and item counts with artifact costs. Once Init is called,
 * they rerun on every package change.
 */
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Util;
using UnityEngine;
using System;
using System.Collections.Generic;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Platform;
using LitJson;

namespace Galletor.Hunter.Controller.Attribute
{
    public class AttributeController : BasicSceneController<AttributeView>
    {
        /// <summary>
        /// Created eagerly by the static initializer and handed out by Instance, so every caller
        /// shares the same cache and view state.
        /// </summary>
        private static readonly AttributeController mInstance = new AttributeController();

        private ArtifactVO Mount;
        private ArtifactVO LikeWise;
        private ArtifactVO Eternal;

        public static int UserMountId;
        public static int UserLikeWiseId;
        public static int UserEternalId;

        public static int Mountattack;
        public static int Mounthp;
        public static int Mountarmor;

        public static int Likewiseattack;
        public static int Likewisehp;
        public static int Likewisearmor;

        public static int Eternalattack;
        public static int Eternalhp;
        public static int Eternalarmor;

        string otheruid;

        private bool Update = true;

        /// <summary>
        /// While this is false and the lists are loaded, godhead requests are answered from the
        /// cache. A successful Godhead.main response sets it to false, and Clear sets it back to
        /// true.
        /// </summary>
        public bool mGoaHeadDataDirty = true;

        /// <summary>
        /// Holds the callback given to ShowUser, stored only once the profile response arrives. The
        /// close button runs it once and then clears it.
        /// </summary>
        System.Action _closeAction;

        /// <summary>
        /// The tab passed to View.Show when a profile response arrives. Plain Show() reuses
        /// whatever tab was last set here.
        /// </summary>
        ArtifactType _type;

        public bool artifact_advance;
   
        /// <summary>
        /// Every godhead from the last Godhead.main response, kept in server order.
        /// </summary>
        List<GodHeadVO> mTotleGodheadList;
        /// <summary>
        /// Holds the godheads with level above zero, sorted by Power from high to low when fetched.
        /// Entries added later by UpdateGodHeadData go on the end without re-sorting.
        /// </summary>
        List<GodHeadVO> mOwnGodheadList;

        /// <summary>
        /// Recomputed on each ValidateShowHudAttri call, from the equipment comparison only.
        /// </summary>
        public bool showBestAttriBtn = false;

        /// <summary>
        /// Backing value for Godhead. The Attri_GodHead validator returns it without checking
        /// anything else.
        /// </summary>
        bool _godhead = false;

        public AttributeController()
        {
            
        }
        /// <summary>
        /// The tab must be stored before the request starts, because it is read only in the
        /// asynchronous response.
        /// </summary>
        public void Show(ArtifactType type)
        {
            _type = type;
            Show();
        }

        /// <summary>
        /// When the view is already open, this only switches tabs and sends no request. Otherwise
        /// it fetches a fresh profile for the local player.
        /// </summary>
        public void ShowAttrView()
        {
            if (this.View.IsVisible)
            {
                this.View.ShowChild(ArtifactType.Attribute);
            }
            else 
            {
                Show(ArtifactType.Attribute);
            }
        }

        public void ShowGodHeadView()
        {
            if (this.View.IsVisible)
            {
                this.View.ShowChild(ArtifactType.godhead);
            }
            else 
            {
                Show(ArtifactType.godhead);
            }
        }

        /// <summary>
        /// Always requests the local player's uid. Rendering happens later, in the response
        /// callback.
        /// </summary>
        public override void Show()
        {
            RequestUserInfo(UserModel.Instance.Uid);
        }

        /// <summary>
        /// The callback runs when the view is closed, in place of the default reopen of the
        /// attribute tab.
        /// </summary>
        public void ShowUser(string uid, System.Action callback = null)
        {
            RequestUserInfo(uid, callback);
        }

        protected override void OnBind(AttributeView view)
        {
            base.OnBind(view);

            // Each notice button gets a validator. The godhead one only reports the flag set
            // through Godhead.
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_AttributeBtn.ToString(),  ValidateShowHudAttri);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Mount.ToString(), ValidateShowMount);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Likewise.ToString(), ValidateShowLikewise);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Eternal.ToString(), ValidateShowEternal);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_GodHead.ToString(), (JsonData date) => { return _godhead; });

            this.View.Btn_Close.onClick.AddListener(() =>
            {
                 // The saved game status is restored first, so a pending callback or the reopen
                 // below runs with the previous status.
                 MpassportController.Instance().RestoreLastGameStatus();
                 if (_closeAction != null)
                 {
                    Debug.Log("第一次为什么没有进入这里");
                     this._closeAction?.Invoke();
                     this._closeAction = null;
                 }
                 else 
                 {
                    // With no pending callback, closing does not hide the view. It requests the
                    // local player's profile again on the attribute tab.
                    this.Show(ArtifactType.Attribute);
                 }
            });
        }

        public void ShowArtifactAdvance()
        {
            // Opens the advance screen for the view's current tab.
            ArtifactController.Instance.Show(View.CurType);
        }

        public void ShowGodHeadAdvance(GodHeadVO info)
        {
            GodHeadController.Instance.Init(info);
        }      

        private void RequestUserInfo(string uid, System.Action callback = null)
        {
            // Remembered so that later godhead fetches can ask for this user's data while another
            // user is being shown.
            otheruid = uid;
            WWWForm form = new WWWForm();
            form.AddField("uid",uid);
            HTTP.JsonAct(UrlConfig.SHOW_USER_INFO, form, (GameResponse ret) =>
            {
                _closeAction = callback;

                // The status is switched before rendering. That makes the HUD branch below hide
                // the HUD, and makes ValidateShow return false while another user is shown.
                if (uid != UserModel.Instance.Uid)
                {
                    MpassportController.Instance().SetGameStatus(Platform.VO.GameStatusMode.ShowOtherUser);
                }

                var data = ret.data.GetType<AttrUserInfoVO>();
                CheckId(data);
                this.View.Show(_type, data);

                if (MpassportController.Instance().CurGameStatusMode == Platform.VO.GameStatusMode.ShowOtherUser)
                {
                    HUDController.Instance.SetHudState(HUDViewState.None);
                }
                else
                {
                    HUDController.Instance.SetHudState(
                        HUDViewState.PlayerBar |
                        HUDViewState.Bottom);
                }

            }, true);
        }

        public void CheckId(AttrUserInfoVO data) 
        {
        }

        #region 神宠相关
        /// <summary>
        /// A cache hit answers at once. Otherwise a full fetch runs and the owned list is delivered
        /// from its callback, because that callback sets the dirty flag to false and fills both
        /// lists.
        /// </summary>
        public void RequestOwnGodHeadInfo(System.Action<List<GodHeadVO>> callback){
            if(!mGoaHeadDataDirty && mOwnGodheadList != null){
                callback(mOwnGodheadList);
                return;
            }
            RequestAllGodHeadInfo((item) => {
                if(!mGoaHeadDataDirty && mOwnGodheadList != null){
                    callback(mOwnGodheadList);
                }
            });
        }
        /// <summary>
        /// A cache hit returns a copy of the full list as an array. Otherwise one Godhead.main
        /// request refills both lists.
        /// </summary>
        public void RequestAllGodHeadInfo(System.Action<GodHeadVO[]> callback)
        {
            if (!mGoaHeadDataDirty && mTotleGodheadList != null)
            {
                callback(mTotleGodheadList.ToArray());
                return;
            }
            WWWForm form = new WWWForm();

            // A uid is sent only when another user is being shown and one was remembered.
            // Otherwise the form carries no uid.
            if (!string.IsNullOrEmpty(otheruid) && MpassportController.Instance().CurGameStatusMode == Platform.VO.GameStatusMode.ShowOtherUser)
                form.AddField("uid", otheruid);

            var url = "?act=Godhead.main";
            HTTP.JsonAct(url, form, (GameResponse ret) =>
            {
                var list = GodHeadController.Instance.ParseGodHeadList(ret.data["godhead"]);
                mTotleGodheadList = new List<GodHeadVO>(list);
                // Example: godheads at levels 0, 2 and 5 with powers 100, 300 and 800 give an
                // owned list of the last two, sorted as 800 then 300.
                mOwnGodheadList = mTotleGodheadList.FindAll((item) => {
                    return item.godHood.lv > 0;
                });
                mOwnGodheadList.Sort((n1 , n2) => {
                    return n2.Power.CompareTo(n1.Power);
                });
                mGoaHeadDataDirty = false;
                // The callback receives the freshly parsed array, not the cached list.
                callback(list);
            }, true);
        }

        /// <summary>
        /// Both lists must already be loaded by RequestAllGodHeadInfo. A godhead matching by ini_id
        /// replaces its entry in each list. If it is missing from the owned list, as with a newly
        /// unlocked one, it is appended there.
        /// </summary>
        public void UpdateGodHeadData(GodHeadVO target){
            var totleIndex = mTotleGodheadList.FindIndex((item) => {
                return item.godHood.ini_id == target.godHood.ini_id;
            });
            if(totleIndex != -1){
                mTotleGodheadList[totleIndex] = target;
                Debug.Log("神宠数据更新了！mTotleGodheadList");
            }
            var ownIndex = mOwnGodheadList.FindIndex((item) => {
                return item.godHood.ini_id == target.godHood.ini_id;
            });
            if(ownIndex != -1){
                mOwnGodheadList[ownIndex] = target;
                Debug.Log("神宠数据更新了！mOwnGodheadList");
            } else {
                mOwnGodheadList.Add(target);
                Debug.Log("神宠数据更新了！mOwnGodheadList => Add");
            }
        }

        /// <summary>
        /// 解锁神宠
        /// </summary>
        /// <param name="ini_id">神宠的 ini_id</param>
        public void UnlockGodHead(int ini_id,System.Action<JsonData> callback)
        {
            var form = new WWWForm();
            // Identifies which godhead the server should unlock.
            form.AddField("ini_id", ini_id);

            var url = "?act=Godhead.unblocking";
            HTTP.JsonAct(url, form, (GameResponse ret) =>
            {
                Debug.Log("UnlockGodHead ret.data=" + ret.data.ToJson());
                var godhead = GodHeadController.Instance.ParseGodHead(ret.data["godhead"]);
                // The cache and view list are updated before the caller's callback runs, so the
                // callback sees the unlocked entry.
                UpdateGodHeadData(godhead);
                this.View.UpdateGodHeadList(godhead);

                callback(ret.data);

                // The inventory change is applied after the callback, and the godhead detail is
                // then shown again with the new data.
                var packageData = ret.data["packageChange"].GetType<PackageChangeVO>();
                PackageModel.Instance.ModifyPackage(packageData);

                this.View.ShowGodHead(godhead, null, 1);

            },true);
        }

        /// <summary>
        /// 手动装备神格
        /// 装备接口会返回神宠信息
        /// </summary>
        /// <param name="items">神格的 userItemId</param>
        public void EquipGodHead(PackageInfoVO[] items ,int skillPos,int ini_id ,bool ISupdate = true)
        {
            Debug.Log("神格id：" + ini_id + " 装备了:" + items);
            var form = new WWWForm();
            var itemstr = string.Empty;
            // Item ids are joined with a trailing separator. For example, ids 11 and 12 give
            // "11;12;". An empty array sends an empty string.
            for (int index = 0; index < items.Length; index++)
            {
                itemstr += items[index].userItemId;
                itemstr += ";";
            }
            Debug.Log("神格id：" + ini_id + " 装备了 itemstr:" + itemstr);
            form.AddField("userItemId", itemstr);
            form.AddField("ini_id", ini_id);

            var url = "?act=Godhead.fitEquip";
            HTTP.JsonAct(url, form, (GameResponse ret) =>
            {
                Debug.Log("EquipGodHead ret.data=" + ret.data.ToJson());
                // The parsed response becomes GodHeadController's current godhead before the
                // cache, package and view are refreshed from it.
                GodHeadController.Instance.GodHead = GodHeadController.Instance.ParseGodHead(ret.data["godhead"]);
                UpdateGodHeadData(GodHeadController.Instance.GodHead);

                var packageData = ret.data["packageChange"].GetType<PackageChangeVO>();
                PackageModel.Instance.ModifyPackage(packageData);

                this.View.UpdateGodHeadList(GodHeadController.Instance.GodHead);
                View.UpdateGodHead();
                // Passing false refreshes the lists but skips reopening the godhead detail.
                if (ISupdate)
                {
                    View.ShowGodHead(GodHeadController.Instance.GodHead, null, 1);
                }
            },true);
        }
        /// <summary>
        /// 卸下神格
        /// </summary>
        /// <param name="sPos">神格所在的孔的位置</param>
        public void UnloadEquipGodHead(string sPos, int ini_id)
        {
            var form = new WWWForm();
            form.AddField("position", sPos);
            form.AddField("ini_id", ini_id);

            Debug.Log("UnloadEquipGodHead sPos=" + sPos + ",ini_id=" + ini_id);
            HTTP.JsonAct("?act=Godhead.unloadEquip", form, (GameResponse ret) =>
            {
                // Here the response is applied only when the code is 0. Otherwise nothing changes
                // locally.
                if (ret.code == 0)
                {
                    Debug.Log("UnloadEquipGodHead ret.data=" + ret.data.ToJson());
                    GodHeadController.Instance.GodHead = GodHeadController.Instance.ParseGodHead(ret.data["godhead"]);
                    UpdateGodHeadData(GodHeadController.Instance.GodHead);

                    var packageData = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageData);

                    this.View.UpdateGodHeadList(GodHeadController.Instance.GodHead);
                    View.UpdateGodHead();
                    View.ShowGodHead(GodHeadController.Instance.GodHead, null, 1);
                }

            },true);
        }

        /// <summary>
        /// 切换神格
        /// </summary>
        public void SwithGodHead(int ini_id,System.Action callback)
        {
            WWWForm wwwfrom = new WWWForm();
            wwwfrom.AddField("ini_id", ini_id);

            HTTP.JsonAct("?act=Godhead.godheadFight", wwwfrom, (GameResponse ret) =>
            {
                // Only the current godhead and the cache change. No package or view refresh
                // happens before the callback runs.
                GodHeadController.Instance.GodHead = GodHeadController.Instance.ParseGodHead(ret.data["godhead"]);
                UpdateGodHeadData(GodHeadController.Instance.GodHead);
                callback();
            },true);
        }
        #endregion

        public static AttributeController Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// Each call adds another handler to PackageDataChanged. On each package change, the
        /// handlers recompute the HUD, Eternal, Likewise and Mount notices and push them.
        /// </summary>
        public void Init()
        {
            PackageModel.Instance.PackageDataChanged += ()=>{

                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_AttributeBtn.ToString(), ValidateShowHudAttri(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Eternal.ToString(), ValidateShowEternal(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Likewise.ToString(), ValidateShowLikewise(null));
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Mount.ToString(), ValidateShowMount(null));
            };
        }

        public bool ValidateShowHudAttri(JsonData jd)
        {
            showBestAttriBtn = false;

            // Checks equipment parts 0 through 9, stopping at the first part whose recommended
            // item differs from what is equipped.
            for (int i = 0; i < 10; i++)
            {
                EquipmentPart part = (EquipmentPart)i;

                EquipmentVO equip = EquipmentModel.Instance.EquipmentByPart(part);
                EquipmentVO equipInBag = EquipmentModel.Instance.CommendEquipmentsByPart((EquipmentPart)i);
                // Example: an empty slot with a recommended bag item, or an equipped item whose
                // ItemId differs from the recommended one, sets the flag. A part with no
                // recommended item never sets it.
                if((equip == null && equipInBag != null) || (equipInBag != null && equipInBag.ItemId != equip.ItemId)) {
                    showBestAttriBtn = true;
                    break;
                }
            }

            // Uses short-circuit evaluation, so the later checks are skipped once one is true.
            // showBestAttriBtn was already computed above either way.
            return ValidateShowMount(jd) 
                || ValidateShowLikewise(jd) 
                || ValidateShowEternal(jd) 
                || showBestAttriBtn
                || Godhead;
        }

        public bool ValidateShowMount(JsonData jd = null)
        {
            // The user's current mount id. It is checked against the Mount module's unlock level.
            int id = UserModel.Instance.Mount;
            return ValidateShow(id, ModuleEnum.Mount);
        }

        public bool ValidateShowLikewise(JsonData jd = null)
        {
            int id = UserModel.Instance.Likewise;
            return ValidateShow(id, ModuleEnum.Likewise);
        }

        public bool ValidateShowEternal(JsonData jd = null)
        {
            int id = UserModel.Instance.Eternal;
            return ValidateShow(id, ModuleEnum.Understand);
        }

        /// <summary>
        /// Returns false while another user is shown, for id 0, below the module's unlock level, or
        /// for an artifact whose item_id is 0. Otherwise it compares held items with the cost.
        /// Example: item_num 5 with 3 of item_id and 2 of item2_id gives 5 ≥ 5, so true.
        /// </summary>
        public bool ValidateShow(int artifactId, ModuleEnum eEnum)
        {
            if (MpassportController.Instance().CurGameStatusMode == Platform.VO.GameStatusMode.ShowOtherUser)
            {
                return false;
            }
            if (artifactId != 0 && UserModel.Instance.Level >= StaticHttpData.Instance.GetUnlockSystem(eEnum).unlock_lv)
            {
                ArtifactVO artifactVO = StaticHttpData.Instance.GetArtifact(artifactId);
                if (artifactVO.item_id != 0 && PackageModel.Instance.GetItemNumById(artifactVO.item_id, true) + PackageModel.Instance.GetItemNumById(artifactVO.item2_id, true) >= artifactVO.item_num)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// 神格的提示
        public bool Godhead
        {
            set 
            {
                // Setting the same value again sends no notice. Only real changes reach
                // ShowIconTipsController.
                if (_godhead == value)
                {
                    return;
                }
                _godhead = value;
                ShowIconTipsController.Instance.CallNotice(
                ShowIconTipsController.ButtonName.Attri_GodHead.ToString(),
                _godhead);

            }
            get 
            {

                return _godhead;
            }
        }
        /// <summary>
        /// Drops both cached lists and marks the data dirty, so the next godhead request goes back
        /// to the server.
        /// </summary>
        public void Clear(){
            mGoaHeadDataDirty = true;
            mOwnGodheadList = null;
            mTotleGodheadList = null;
        }
    }
}
