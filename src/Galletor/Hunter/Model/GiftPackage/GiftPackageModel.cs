/*
 * Chooses which gift-package popup to show and remembers across sessions which entry was shown
 * last, how often, and when. SetState must set the timing rule before InitData, which stores the
 * configured list and starts downloading its images. GetRechargeData proceeds only when the list
 * is loaded, the timing rule allows a popup and every image has downloaded; it then walks the list
 * in a ring from the remembered entry, checking each entry's player conditions and show limit, and
 * persists the first match. Month-card and year-card states come from the server in Init and are
 * refreshed when a card purchase arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Model.GiftPackage
{
	
	public class GiftPackageModel:Singleton<GiftPackageModel> ,IModel
	{

		/// <summary>
		/// Timing rule read by CanShow; set from a server string in SetState.
		/// </summary>
		enum GiftState
		{
			Close = 0,
			OneDayOneShow = 1,
			OneDayTwoShow = 2,
			EveryStartApp = 3,
			IntervalsStartApp = 4,
		}
		//0-nobuy,1=canget,2=hasget
		public enum MonthCardState{
			nobuy = 0,
			canget = 1,
			hasget = 2,
			/// <summary>
			/// noknow is the state before the server answers; it never equals nobuy, so
			/// AllowShowMonthCard stays false until the server reports nobuy for at least one card.
			/// </summary>
			noknow = -1,
		}

		public MonthCardState monthState =MonthCardState.noknow;
		public MonthCardState yearState = MonthCardState.noknow;


		/// <summary>
		/// Ordered popup candidates; the remembered index points into this list.
		/// </summary>
		private List<GiftPackageVODetail> mList;
		private GiftState state;

		public bool mShowCommonGiftPackageButton = false;

		private const  string LastShowGiftPackageIdKey = "LastShowGiftPackageIdKey";
		private int _lastShowGiftPackageId = 0;
		/// <summary>
		/// 最后显示的礼包在频表的ID
		/// </summary>
		public int mLastShowGiftPackageId
		{
			// Each read reloads from PlayerPrefs (0 when the key is absent), and the setter writes
			// and saves only when the value differs from the last one read or written.
			get { 
				_lastShowGiftPackageId = PlayerPrefs.GetInt (LastShowGiftPackageIdKey); 
			return _lastShowGiftPackageId;}
			set {
				if (_lastShowGiftPackageId != value) {
					_lastShowGiftPackageId = value;
					PlayerPrefs.SetInt (LastShowGiftPackageIdKey, _lastShowGiftPackageId);
					PlayerPrefs.Save ();
				}
			}
		}

		private const  string LastShowGiftPackageCountKey = "LastShowGiftPackageCountKey";
		private int _lastShowGiftPackageCount = 0;
		/// <summary>
		/// 最后显示的礼包时间记忆,同样id下显示的次数
		/// </summary>
		public int mLastShowGiftPackageCount
		{
			// Persisted the same way as mLastShowGiftPackageId.
			get {
				_lastShowGiftPackageCount = PlayerPrefs.GetInt (LastShowGiftPackageCountKey); 
				return _lastShowGiftPackageCount;}
			set {
				if (_lastShowGiftPackageCount != value) {
					_lastShowGiftPackageCount = value;
					PlayerPrefs.SetInt (LastShowGiftPackageCountKey, _lastShowGiftPackageCount);
					PlayerPrefs.Save ();
				}
			}
		}

		private const  string LastShowGiftPackageTimeKey = "LastShowGiftPackageTimeKey";
		private int _lastShowGiftPackageTime = 0;
		/// <summary>
		/// 最后显示的礼包时间记忆
		/// </summary>
		public int mLastShowGiftPackageTime
		{
			// Persisted the same way; holds a server timestamp in seconds form as passed to
			// TimeUtil.TimestampDateTime.
			get {
				_lastShowGiftPackageTime = PlayerPrefs.GetInt (LastShowGiftPackageTimeKey); 
			return _lastShowGiftPackageTime;}
			set {
				if (_lastShowGiftPackageTime != value) {
					_lastShowGiftPackageTime = value;
					PlayerPrefs.SetInt (LastShowGiftPackageTimeKey, _lastShowGiftPackageTime);
					PlayerPrefs.Save ();
				}
			}
		}

		/// <summary>
		/// 资源是否下载完成
		/// </summary>
		private bool AllTextureDownloadFuccess;

		//调用initdata之前设置
		public void SetState(string mess){
			// A string that does not parse leaves num at 0, which is Close, so no popup is
			// allowed.
			int num;
			int.TryParse(mess,out num);
			state = (GiftState)num;
		}

		/// <summary>
		/// 初始化数据
		/// </summary>
		public void InitData(List<GiftPackageVODetail> data)
		{
			// Texture downloads start here, so GetRechargeData returns null until they finish.
			mList = data;
			CheckGiftTexture ();
		}

		/// <summary>
		/// 配置表刷新时，重置记忆，从头开始查询礼包
		/// </summary>
		public void OnDataConfigDownloadSuccess(){
			Debug.Log ("配置表更新了弹窗信息重置");
			// Restarts the search from the first entry with no shows counted; the last show time
			// is kept, so daily rules still apply.
			mLastShowGiftPackageId = 0;
			mLastShowGiftPackageCount = 0;
		}

		/// <summary>
		/// 调出开关检测
		/// </summary>
		public bool CanShow()
		{
			// Both times come from server timestamps, and the day rules compare DayOfYear only.
			DateTime lastShowTime = TimeUtil.TimestampDateTime(mLastShowGiftPackageTime);
			DateTime nowTime = TimeUtil.TimestampDateTime(TimeManager.NowServer);

			switch (state) {
			case GiftState.Close:
				return false;
			case GiftState.EveryStartApp:
				return true;
			case GiftState.OneDayOneShow:
				if (lastShowTime.DayOfYear != nowTime.DayOfYear) {
					return true;
				}
				return false;
			// Allows one show on a new day, then one more if the last was before noon and it is
			// now noon or later; e.g. last 10:00 and now 13:00 gives true, after which the saved
			// time is 13:00 and it stays false until the next day.
			case GiftState.OneDayTwoShow:
				if (lastShowTime.DayOfYear != nowTime.DayOfYear) {
					return true;
				} else {
					return lastShowTime.Hour < 12 && nowTime.Hour >= 12;
				}
			// Shows on every second app start, when the start count is even.
			case GiftState.IntervalsStartApp:
				return TimeManager.Instance.StartAppTimes % 2 == 0;
			}
			return false;
		}

		//遍历下确保礼包图片都已下载到本地
		public void CheckGiftTexture(){
			// Entries sharing an image path are downloaded once, and entries without a path are
			// skipped.
			Dictionary<string,GiftPackageVODetail> temp = new Dictionary<string, GiftPackageVODetail> ();
			for (int i = 0; i < mList.Count; i++) {
				if (!string.IsNullOrEmpty(mList [i].imagePath)&&!temp.ContainsKey(mList[i].imagePath)) {
					temp.Add (mList [i].imagePath,mList [i]);
				}
			}
			// Counts down once per successful download; the ready flag is set only when every
			// unique image has succeeded, so a failed download, or a list with no images at all,
			// leaves it false.
			int count = temp.Count;
			foreach (var item in temp) {
				if (!string.IsNullOrEmpty(item.Value.imagePath)) {
					CDNDownloadController.Instance.DownLoadGiftPackageTexture (1, item.Value.imagePath, delegate(int retid, bool retbool) {

						if (retbool) {
							count--;
						}

						if (count == 0) {
							
							AllTextureDownloadFuccess = true;
						}
					});
				}
			}
		}

		/// <summary>
		/// 寻找要显示的礼包
		/// </summary>
		public GiftPackageVODetail GetNextGiftPackage()
		{
			if ((mList == null) || (mList.Count == 0)) {
				Debug.Log ("无法读到表格数据");
				return null;
			}
			if (!(CanShow ())) {
				Debug.Log ("弹窗时间规则不满足");
				return null;
			}
			if(!AllTextureDownloadFuccess){
				Debug.Log ("图片还未下载完成");
				return null;
			}

			// Returns the remembered entry without checking its conditions or updating the memory.
			return mList [mLastShowGiftPackageId];
		}

		//点击按钮的出窗口调用
		public void ShowCurrentGiftPackage()
		{
			// Reopens the remembered entry for a button click; unlike ShowGiftPackage it does not
			// advance the memory or change mShowCommonGiftPackageButton.
			GiftPackageVODetail detail = mList [mLastShowGiftPackageId];
			if (detail != null) {
				AnalySDKManager.TrackEvent(AnalySdkKey.GiftPackage,AnalySdkValue.GiftPackage_ClickShow);
				AnalySDKManager.TrackEvent (AnalySdkKey.GiftPackage.ToString (), AnalySdkValue.GiftPackage_ClickShowByID.ToString () + detail.id.ToString ());
				switch (detail.type)
				{
				case GiftPackageVODetail.GiftPackageEnum.Card:
					DialogSystem.Instance.ShowGiftPackageDialog<NewMonthCardDialog>(detail);
					break;
				case GiftPackageVODetail.GiftPackageEnum.FirstRecharge:
					DialogSystem.Instance.ShowGiftPackageDialog<RechargeDialog>(detail);
					break;
				case GiftPackageVODetail.GiftPackageEnum.Common:
					DialogSystem.Instance.ShowGiftPackageDialog<CommonPackageDialog>(detail);
					break;
				}
			} else {
				Debug.Log ("当前无弹窗");
			}
		}
			
		public void ShowGiftPackage()
		{
			Debug.Log ("触发弹窗逻辑");

			// GetRechargeData advances and saves the memory, so each call can move to a different
			// entry.
			GiftPackageVODetail detail = GetRechargeData();
			if (detail != null)
			{
				AnalySDKManager.TrackEvent(AnalySdkKey.GiftPackage,AnalySdkValue.GiftPackage_Show);
				AnalySDKManager.TrackEvent (AnalySdkKey.GiftPackage.ToString (), AnalySdkValue.GiftPackage_ShowByID.ToString () + detail.id.ToString ());
				switch (detail.type)
				{
				case GiftPackageVODetail.GiftPackageEnum.Card:
					DialogSystem.Instance.ShowGiftPackageDialog<NewMonthCardDialog>(detail);
					mShowCommonGiftPackageButton = false;
					break;
				case GiftPackageVODetail.GiftPackageEnum.FirstRecharge:
					DialogSystem.Instance.ShowGiftPackageDialog<RechargeDialog>(detail);
					mShowCommonGiftPackageButton = false;
					break;
				case GiftPackageVODetail.GiftPackageEnum.Common:
					DialogSystem.Instance.ShowGiftPackageDialog<CommonPackageDialog>(detail);
					// Only common packages leave the reopen button visible.
					mShowCommonGiftPackageButton = true;
					break;
				}
			}
		}

		/// <summary>
		/// 寻找要显示的礼包
		/// </summary>
		public GiftPackageVODetail GetRechargeData()
		{
			if ((mList == null) || (mList.Count == 0)) {
				Debug.Log ("无法读到表格数据");
				return null;
			}
			if (!(CanShow ())) {
				Debug.Log ("弹窗时间规则不满足");
				return null;
			}
			if(!AllTextureDownloadFuccess){
				Debug.Log ("图片还未下载完成");
				return null;
			}

			//data
			Dictionary<int,long> items = PackageModel.Instance.BagItemsDict;
			int lv = UserModel.Instance.Level;
			double payMoney = UserModel.Instance.totalRechargeDollar;
			int activeday = UserModel.Instance.activeDay;
			long ownDiamond = UserModel.Instance.Diamond;
			int useDiamond = UserModel.Instance.totalConsumeDiamond;
			int vip = UserModel.Instance.Viplv;
			//用来识别强插货币相关的礼包
			Dictionary<int,int> buySelfId = UserModel.Instance.buyNumberStrDict;
			int taskLevel = UserModel.Instance.TaskId;

			//查询
			if (mLastShowGiftPackageId > mList.Count - 1) {
				OnDataConfigDownloadSuccess ();
			}
			int index = mLastShowGiftPackageId;
			Debug.Log ("index = " + mLastShowGiftPackageId);

			// times is the number of shows already made for the entry at index.
			int times = mLastShowGiftPackageCount;
			Debug.Log ("times =  " + mLastShowGiftPackageCount);

			// Moves to the next entry, wrapping to 0 at the end, and clears times because the
			// count belonged to the previous entry.
			Action addIndex = () => {
				index++;
				if(index>=mList.Count) index = 0;
				times = 0;
			};

			// Every range is inclusive from Key to Value, and a null range means no condition;
			// e.g. lv 10~20 accepts levels 10 and 20 but not 21. Any failing rule rejects the
			// entry.
			Func<bool> CheckSuccess = () => {
				GiftPackageVODetail detail = mList [index];
				// An entry is exhausted once shown showTimes times; showTimes 2 allows shows at
				// times 0 and 1.
				if (times >= detail.showTimes)
				{Debug.Log(mList[index].name+"showTimes不符合规则");return false;}
				if (detail.lv != null)
				{
					if (lv < detail.lv.Value.Key || lv > detail.lv.Value.Value)
					{Debug.Log(mList[index].name+"lv不符合规则");return false;}
				}
				if (detail.payMoney !=null)
				{
					if (payMoney < detail.payMoney.Value.Key || payMoney > detail.payMoney.Value.Value)
					{Debug.Log(mList[index].name+"payMoney不符合规则");return false;}
				}
				if (detail.activeday != null)
				{
					if (activeday < detail.activeday.Value.Key || activeday > detail.activeday.Value.Value)
					{Debug.Log(mList[index].name+"activeday不符合规则");return false;}
				}
				if (detail.ownDiamond != null)
				{
					if (ownDiamond < detail.ownDiamond.Value.Key || ownDiamond > detail.ownDiamond.Value.Value)
					{Debug.Log(mList[index].name+"ownDiamond不符合规则");return false;}
				}
				if (detail.useDiamond !=null)
				{
					if (useDiamond < detail.useDiamond.Value.Key || useDiamond > detail.useDiamond.Value.Value)
					{Debug.Log(mList[index].name+"detail不符合规则");return false;}
				}
				if (detail.vip != null)
				{
					if (vip < detail.vip.Value.Key || vip > detail.vip.Value.Value)
					{Debug.Log(mList[index].name+"vip不符合规则");return false;}
				}
				// Compares how many times the entry's rechargeId has been bought, counting 0 when
				// absent; the check is skipped when the user has no purchase record.
				if (detail.buySelfId != null && buySelfId != null)
				{
					int num = buySelfId.ContainsKey(detail.rechargeId) ? buySelfId[detail.rechargeId] : 0;
					if (num < detail.buySelfId.Value.Key || num > detail.buySelfId.Value.Value)
					{Debug.Log(mList[index].name+"buySelfId不符合规则");return false;}
				}
				if (detail.taskLevel != null)
				{
					if (taskLevel < detail.taskLevel.Value.Key || taskLevel > detail.taskLevel.Value.Value)
					{Debug.Log(mList[index].name+"taskLevel不符合规则");return false;}
				}
				if (detail.ItemList != null && detail.ItemList.Count > 0)
				{
					for (int i = 0; i < detail.ItemList.Count; i++)
					{
						long itemNum;
						// An item absent from the bag fails the entry even if its range starts at
						// 0.
						if (items.TryGetValue(detail.ItemList[i].id, out itemNum))
						{
							if (itemNum < detail.ItemList[i].pair.Value.Key || itemNum > detail.ItemList[i].pair.Value.Value)
							{Debug.Log(mList[index].name+"ItemList不符合规则");return false;}
						}
						else
						{
							Debug.Log("找不到Itemid = " + detail.ItemList[i].id);
							return false;
						}
					}
				}
				// Card packages are skipped unless at least one of the two cards is still
				// unbought; first-recharge packages are skipped once any recharge is recorded.
				if (detail.type == GiftPackageVODetail.GiftPackageEnum.Card && 
					!AllowShowMonthCard()) 
				{
					Debug.Log(mList[index].name+"月卡全买了");
					return false;
				}
				if (detail.type == GiftPackageVODetail.GiftPackageEnum.FirstRecharge &&
					UserModel.Instance.Recharge != 0)
				{
					Debug.Log(mList[index].name+"判断首充礼包时，已买过，跳过此条");
					return false;
				}
				return true;
			};
			if (index > mList.Count - 1) {
				Debug.Log ("index > mList.Count - 1");
				return null;
			}
			int length = mList.Count;
			// Makes mList.Count + 1 checks, so after a full lap the starting entry is checked
			// again with times reset to 0; e.g. Count 3 from index 1 checks entries 1, 2, 0, 1.
			while (true) {
				if (length-- < 0) {
					Debug.Log ("表格都查完，没有合适弹窗");
					return null;
				}
				if (CheckSuccess ()) {
					// Saves the show time, the chosen entry and its incremented count, e.g. a
					// second show of the same entry stores count 2.
					mLastShowGiftPackageTime = TimeManager.NowServer;
					mLastShowGiftPackageId = index;
					mLastShowGiftPackageCount = times + 1;
					return mList [index];
				}
				Debug.Log (mList[index].name + "不符合规则");
				addIndex ();
			}

		}

		/// <summary>
		/// 月卡满了不弹
		/// </summary>
		public bool AllowShowMonthCard(){
			// True while either card is still unbought.
			return monthState == MonthCardState.nobuy || yearState == MonthCardState.nobuy;
		}
		private void UpdateMonthCardData() {
			// Rows of type 7 set monthState and rows of type 2 set yearState from their status,
			// then listeners of OnMonthCardUpdateEvent are notified.
			HTTP.JsonAct("?act=Recharge.showRechargeMonthAward", null, delegate(GameResponse ret) {
				List<LitJson.JsonData> rechargeData = ret.data["list"].asList();

				foreach (var data in rechargeData) {
					//7普通月卡，2限时月卡
					if ((int)data["type"] == 7) {
						monthState = (MonthCardState)(int)data["status"];
					} 
					if((int)data["type"] == 2){
						yearState = (MonthCardState)(int)data["status"];

					}
				}
				EventManager.Instance.TriggerEvent(EventKey.OnMonthCardUpdateEvent,null);
			}, true, false);
		}

		public void Init(){
			Debug.Log ("OnDataConfigDownloadSuccessEvent  Init");
			// Registers for purchase arrivals before fetching, so later card purchases refresh the
			// states.
			EventManager.Instance.RegisterEvent (EventKey.PayGoodsReachEvent, RefreshMonthCard, EventManager.Priority.low);
			UpdateMonthCardData();
		}
		private void RefreshMonthCard(object[] mess = null) {
			if (mess != null) {
				// mess[0] is the pay id; purchases of any other recharge type are ignored, while
				// an id missing from the static table still triggers a refresh.
				int payId = (int)mess[0];

				RechargeVO rechargeVo = StaticHttpData.Instance.GetBuyRechargeByID(payId);
				//7普通月卡，2限时月卡
				if (rechargeVo != null && rechargeVo.type != 7&&rechargeVo.type != 2) {
					return;
				}

				//计算新发放的月卡奖励
				UpdateMonthCardData();
			}
		}
	}



}
