using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
	
	/// <summary>
	/// Raw config row; range conditions are strings that GiftPackageVODetail parses into ranges.
	/// </summary>
	public class GiftPackageVO
	{

		/// <summary>
		/// 礼包ID
		/// </summary>
		public int id;

		/// <summary>
		/// 面板名称
		/// </summary>
		public string name;

		/// <summary>
		/// 礼包类型 1-首充礼包 2-通用礼包 3-月卡礼包
		/// </summary>
		public int type;


		/// <summary>
		/// 第一个充值ID
		/// </summary>
		public int rechargeId;

		/// <summary>
		/// 第二个充值ID
		/// </summary>
		public int rechargeId2;

		/// <summary>
		/// 显示次数
		/// </summary>
		public int showTimes;

		/// <summary>
		/// 图片路径
		/// </summary>
		public string imagePath;

		/// <summary>
		/// 按钮文本
		/// </summary>
		public string buttonTxt;

		/// <summary>
		/// 图标文本
		/// </summary>
		public string iconTxt;
		/// <summary>
		/// 弹出条件-等级
		/// </summary>
		public string lv;

		/// <summary>
		/// 弹出条件-付费金额
		/// </summary>
		public string payMoney;
		/// <summary>
		/// 弹出条件-活跃天数
		/// </summary>
		public string activeday;
		/// <summary>
		/// 弹出条件-自有钻石
		/// </summary>
		public string ownDiamond;
		/// <summary>
		/// 弹出条件-消费钻石
		/// </summary>
		public string useDiamond;
		/// <summary>
		/// 弹出条件-VIP等级
		/// </summary>
		public string vip;
		/// <summary>
		/// 弹出条件-主线任务进度
		/// </summary>
		public string taskLevel;
		/// <summary>
		/// 弹出条件-道具
		/// </summary>
		public string ItemList;

		public string buySelfId;

		private GiftPackageVODetail _detail;
		/// <summary>
		/// Built once on first access and cached, so later edits to this row are not reflected in
		/// it.
		/// </summary>
		public GiftPackageVODetail detail {
			get {
				_detail = _detail ?? new GiftPackageVODetail(this);
				return _detail;
			}
		}

	}

/// <summary>
/// 便于查询的结构
/// </summary>
public class GiftPackageVODetail
{
	/// <summary>
	/// Values must match GiftPackageVO.type (1 first recharge, 2 common, 3 card); any other value
	/// leaves type at its default of 0.
	/// </summary>
	public enum GiftPackageEnum
	{
		FirstRecharge = 1,
		Common = 2,
		Card = 3,
	}
		/// <summary>
		/// 礼包ID
		/// </summary>
		public int id;

		/// <summary>
		/// 面板名称
		/// </summary>
		public string name;
	public GiftPackageEnum type;

		/// <summary>
		/// 第一个充值ID
		/// </summary>
		public int rechargeId;

		/// <summary>
		/// 第二个充值ID
		/// </summary>
		public int rechargeId2;

		/// <summary>
		/// 显示次数
		/// </summary>
	public int showTimes;


		/// <summary>
		/// 图片路径
		/// </summary>
		public string imagePath;

		/// <summary>
		/// 按钮文本
		/// </summary>
		public string buttonTxt;

		/// <summary>
		/// 图标文本
		/// </summary>
		public string iconTxt;

		/// <summary>
		/// 弹出条件-等级
		/// </summary>
		public KeyValuePair<int,int>? lv;
		
		/// <summary>
		/// 弹出条件-付费金额
		/// </summary>
		public KeyValuePair<int,int>? payMoney;
		/// <summary>
		/// 弹出条件-活跃天数
		/// </summary>
		public KeyValuePair<int,int>? activeday;
		/// <summary>
		/// 弹出条件-自有钻石
		/// </summary>
		public KeyValuePair<int,int>? ownDiamond;
		/// <summary>
		/// 弹出条件-消费钻石
		/// </summary>
		public KeyValuePair<int, int>? useDiamond;
		public KeyValuePair<int,int>? vip;
		/// <summary>
		/// 弹出条件-主线任务进度
		/// </summary>
		public KeyValuePair<int,int>? taskLevel;
		/// <summary>
		/// 弹出条件-道具
		/// </summary>
		public List<PairVO<int,int>> ItemList;

	/// <summary>
	/// Range for how many times rechargeId has already been bought.
	/// </summary>
	public KeyValuePair<int,int>? buySelfId;

	public GiftPackageVODetail(GiftPackageVO vo)
	{
		id = vo.id;
		name = vo.name;
		rechargeId = vo.rechargeId;
		rechargeId2 = vo.rechargeId2;
		showTimes = vo.showTimes;
		imagePath = vo.imagePath;
		buttonTxt = vo.buttonTxt;
		iconTxt = vo.iconTxt;
		GiftPackageEnum type;
		if (Enum.TryParse(vo.type.ToString(), out type))
		{
			this.type = type;
		}
			lv = ParseRange(vo.lv);
		payMoney = ParseRange(vo.payMoney);
		activeday = ParseRange(vo.activeday);
		ownDiamond = ParseRange(vo.ownDiamond);
		useDiamond = ParseRange(vo.useDiamond);
		vip = ParseRange(vo.vip);
		taskLevel = ParseRange(vo.taskLevel);
		ItemList = Global.Instance.ParseVOs<PairVO<int, int>>(vo.ItemList);
		buySelfId = ParseRange(vo.buySelfId);
	}

	/// <summary>
	/// 解析最小值和最大值，无条件时为null
	/// </summary>
	private static KeyValuePair<int,int>? ParseRange(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return null;
		}
		string[] parts = value.Split(new char[] { ',', '|', '~' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length != 2)
		{
			return null;
		}
		int min;
		int max;
		if (!int.TryParse(parts[0].Trim(), out min) || !int.TryParse(parts[1].Trim(), out max))
		{
			return null;
		}
		return new KeyValuePair<int,int>(min, max);
	}

}
