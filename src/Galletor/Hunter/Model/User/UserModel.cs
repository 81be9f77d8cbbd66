/*
 * Singleton model that holds the player record from the server, the equipped items and the
 * artifact values, and exposes them as read-only properties. RequestUserInfo posts the user id and
 * feeds the response through SetEquips, SetUserVO and SetArtifactValues before firing
 * OnUserInfoUpdateEvent. SetUserVO compares the new record with the old one to trigger level-up
 * and VIP-change effects, then replaces it. Most properties read _userVO without a null check, so
 * a record must be loaded before they are used. Clear drops the record, the equipment and the
 * userVOChanged handlers.
 */
using System;
using Galletor.Hunter.Model.Equipment;
using System.Collections.Generic;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Package;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.Model.User
{
	class UserModel:Framework.Common.Singleton<UserModel>,IModel
	{
		public List<int> Totems=new List<int>();

		/// <summary>
		/// Set by every SetUserVO call and cleared again in the RequestUserInfo callback after the
		/// top UI binding runs.
		/// </summary>
		public bool Open=false;
		/// <summary>
		/// True only during a SetUserVO call that fills an empty model, that is, the first load
		/// after startup or after Clear.
		/// </summary>
		private bool isInit=false;
		private int oldLevel = 0;//玩家升级提示用

		private int taskid=0;

		public UserVO _userVO;
		private Equips _userEquips;

		/// <summary>
		/// Raised by each SetUserVO call once _userVO holds the new record; Clear removes all
		/// handlers.
		/// </summary>
		public event Action userVOChanged;


		/// <summary>
		/// Order matters here. The level and VIP effects run while _userVO still holds the old
		/// record, so their handlers see the previous values through this model. userVOChanged and
		/// the login status run after the swap.
		/// </summary>
		public void SetUserVO(UserVO vo){
			if (vo == null) {
				UnityEngine.Debug.LogError ("UserVO = null");
			}
			Open = true;
			isInit = false;
			if (_userVO == null) {
				isInit = true;
			}

			// Level-up needs a previous record with a nonzero level and a higher new level. For
			// example, 5 to 5 fires nothing, while 5 to 7 fires once with (5, 7).
			if (this._userVO != null && this._userVO.lv != 0 && vo.lv > this._userVO.lv) {

				AnalySDKManager.UserUpdateEvent();
				LanvavoSdkManager.Instance.OnUpdateRole();
				HUDController.Instance.ShowLvUpEffect(this._userVO.lv, vo.lv);
				EventManager.Instance.TriggerEvent (EventKey.OnUserLevelChangeEvent, this._userVO.lv, vo.lv);
				MpassportController.Instance().SetGameStatus(GameStatusMode.UserLevelUp,null,null);
			}
			// VIP等级变化的处理
			if (this._userVO != null && vo.viplv != this._userVO.viplv) {
				// 播放VIp等级变化的特效
				CombatUIController.Instance.VipLvChange(Math.Abs(vo.viplv - this._userVO.viplv));
				// vip等级跳级提示
				DialogSystem.Instance.ShowVIPLvUpdialog(vo.viplv);
			}

			_userVO = vo;
			if (userVOChanged != null) {
				userVOChanged ();
			}

			// LoginSuccess is reported only when this call filled a previously empty model.
			if (isInit) {
				MpassportController.Instance().SetGameStatus(GameStatusMode.LoginSuccess,null,null);//登入成功
			}
		}

		public void SetEquips(Equips equips){
			this._userEquips = equips;
		}

		/// <summary>
		/// Converts the response's advance data into ArtifactValues, replacing the previous object.
		/// </summary>
		public void SetArtifactValues(JsonData jd)
		{
			this.ArtifactValues = jd.GetType<ArtifactValues> ();
		}

		/// <summary>
		/// Returns the EquipmentVO of the item in the given slot. It returns null when no equipment
		/// is loaded, when the slot is empty, or when the part is not one of the ten listed slots.
		/// </summary>
		public EquipmentVO GetUserEquipment(EquipmentPart part)
		{
			if (_userEquips == null) {
				return null;
			}
			switch (part) {
				case EquipmentPart.belt:
				return _userEquips.belt == null?null:_userEquips.belt.EquipmentVO;
				case EquipmentPart.clothe:
				return _userEquips.clothe == null?null:_userEquips.clothe.EquipmentVO;

				case EquipmentPart.helmet:
				return _userEquips.helmet == null?null:_userEquips.helmet.EquipmentVO;
				case EquipmentPart.jade:
				return _userEquips.jade == null?null:_userEquips.jade.EquipmentVO;
				case EquipmentPart.necklace:
				return _userEquips.necklace == null?null:_userEquips.necklace.EquipmentVO;
				case EquipmentPart.pant:
				return _userEquips.pant == null?null:_userEquips.pant.EquipmentVO;
				case EquipmentPart.ring1:
				return _userEquips.ring1 == null?null:_userEquips.ring1.EquipmentVO;
				case EquipmentPart.ring2:
				return _userEquips.ring2 == null?null:_userEquips.ring2.EquipmentVO;
				case EquipmentPart.shoe:
				return _userEquips.shoe == null?null:_userEquips.shoe.EquipmentVO;
				case EquipmentPart.weapon:
				return _userEquips.weapon == null?null:_userEquips.weapon.EquipmentVO;
				default:
				return null;
			}
		}

		/// <summary>
		/// Same slot lookup as GetUserEquipment, but returns the PackageInfoVO package entry rather
		/// than its EquipmentVO.
		/// </summary>
		public PackageInfoVO GetUserEquipmentPcakage(EquipmentPart part)
		{
			if (_userEquips == null) {
				return null;
			}
			switch (part) {
			case EquipmentPart.belt:
				return _userEquips.belt == null?null:_userEquips.belt;
			case EquipmentPart.clothe:
				return _userEquips.clothe == null?null:_userEquips.clothe;

			case EquipmentPart.helmet:
				return _userEquips.helmet == null?null:_userEquips.helmet;
			case EquipmentPart.jade:
				return _userEquips.jade == null?null:_userEquips.jade;
			case EquipmentPart.necklace:
				return _userEquips.necklace == null?null:_userEquips.necklace;
			case EquipmentPart.pant:
				return _userEquips.pant == null?null:_userEquips.pant;
			case EquipmentPart.ring1:
				return _userEquips.ring1 == null?null:_userEquips.ring1;
			case EquipmentPart.ring2:
				return _userEquips.ring2 == null?null:_userEquips.ring2;
			case EquipmentPart.shoe:
				return _userEquips.shoe == null?null:_userEquips.shoe;
			case EquipmentPart.weapon:
				return _userEquips.weapon == null?null:_userEquips.weapon;
			default:
				return null;
			}
		}

		/// <summary>
		/// Writes itemId into the matching slot field, and null empties the slot. SetEquips must
		/// already have supplied a non-null Equips. Parts outside the ten slots are ignored.
		/// </summary>
		public void SetUserEquipment(EquipmentPart part,PackageInfoVO itemId)
		{
			var val = itemId;
			switch (part) {
				case EquipmentPart.belt:
				_userEquips.belt = val;
				break;
				case EquipmentPart.clothe:
				_userEquips.clothe = val;

				break;
				case EquipmentPart.helmet:
				_userEquips.helmet = val;
				break;
				case EquipmentPart.jade:
				_userEquips.jade = val;
				break;
				case EquipmentPart.necklace:
				_userEquips.necklace = val;
				break;
				case EquipmentPart.pant:
				_userEquips.pant = val;
				break;
				case EquipmentPart.ring1:
				_userEquips.ring1 = val;
				break;
				case EquipmentPart.ring2:
				_userEquips.ring2 = val;
				break;
				case EquipmentPart.shoe:
				_userEquips.shoe = val;
				break;
				case EquipmentPart.weapon:
				_userEquips.weapon = val;
				break;
				default:
				break;
			}
		}

		/// <summary>
		/// Needs a loaded record, because Uid reads _userVO.uid. The callback receives the parsed
		/// GameResponse.
		/// </summary>
		public void RequestUserInfo()
		{
			WWWForm form = new WWWForm();
			form.AddField("uid", Uid);
			HTTP.JsonAct(UrlConfig.SHOW_USER_INFO, form,(GameResponse ret)=>{
				// 设置玩家装备信息
				this.SetEquips(ret.data["equip"].GetType<Equips>());
				// Equipment is set on the line above before this call, so userVOChanged handlers
				// see the new user record together with the new equipment, but still the old
				// artifact values.
				SetUserVO (ret.data["user"].GetType<UserVO>());
				SetEquips(ret.data["equip"].GetType<Equips>());
				SetArtifactValues (ret.Data ["advance"]);
				// 设置武魂信息
				AttrUserInfoVO equips= ret.data.GetType<AttrUserInfoVO>();
				int reforge= equips.equip.reforgeNum;

				// SetUserVO has just set Open to true, so this branch runs on each response and
				// sets Open back to false.
				if (Open) 
				{
					TopMuiController.Instance.Bangding();
					Open = !Open;
				}

				// Fired last, after the user, equipment and artifact data are all in place.
				EventManager.Instance.TriggerEvent(EventKey.OnUserInfoUpdateEvent);

			});
		}
		public string Uid
		{
			get
			{
				return _userVO.uid;
			}
		}

		public string UserName
		{
			get
			{
				return _userVO.name;
			}
		}


		public int Level
		{
			get
			{
				// The only stat here that tolerates a missing record; it gives 0 in that case.
				return _userVO == null ? 0 : _userVO.lv;
			}
		}

		public long Exp
		{
			get
			{
				return _userVO.exp;
			}
		}

		/// <summary>
		/// Looks up the experience needed at the current level in the static data tables.
		/// </summary>
		public double MaxExp
		{
			get
			{
				return StaticHttpData.Instance .GetRoleExp (this._userVO.lv);
			}
		}

		public int Career
		{
			get
			{
				return _userVO.career;
			}
		}

		public int HP
		{
			get
			{
				return _userVO.hp;
			}
		}

		public int Attack
		{
			get
			{
				return _userVO.attack;
			}
		}

		public int Armor
		{
			get
			{
				return _userVO.armor;
			}
		}

		public long Gold
		{
			get
			{
				return _userVO.gold;
			}
		}

		public long Diamond
		{
			get
			{
				return  _userVO.diamond;
			}
		}

		public int Viplv
		{
			get
			{
				return _userVO.viplv;
			}
		}

		public int MilitaryPower
		{
			get
			{
				return _userVO.MilitaryPower;
			}
		}

		public int[] Skills
		{
			get
			{
				return _userVO.skills;
			}
		}

		/// <summary>
		/// Only SetArtifactValues replaces it. It is null until the first call, and Clear leaves it
		/// unchanged.
		/// </summary>
		public ArtifactValues ArtifactValues{ get; private set;}

		public int Likewise
		{
			get
			{
				return _userVO.likewise;
			}
		}

		public int LikewiseCurrent
		{
			get
			{
				return _userVO.likewiseCurrent;
			}
		}
	
		public int Eternal
		{
			get
			{
				return _userVO.eternal;
			}
		}
	
		public int EternalCurrent
		{
			get
			{
				return _userVO.eternalCurrent;
			}
		}
	
		public int Mount
		{
			get
			{
				return _userVO.mount;
			}
		}
	
		public int MountCurrent
		{
			get
			{
				return _userVO.mountCurrent;
			}
		}

		public long Smelting
		{
			get
			{
				return _userVO.smelting;
			}
		}

		/// <summary>
		/// 可用技能点
		/// </summary>
		/// <value>可用技能点的数量</value> 
		public int SkillPoint
		{
			get
			{
				return (int)_userVO.spoints;
			}
		}
		public int SkillPoint_ct
		{
			get
			{
				return _userVO.spoints_ct;
			}
		}

		/// <summary>
		/// 公会id
		/// </summary>
		/// <value>公会id</value> 
		public long SocietyId
		{
			get
			{
				return _userVO.sociatyId;
			}
		}

		/// <summary>
		/// 能否签到
		/// </summary>
		/// <value>能否签到</value> 
		public bool canSign
		{
			get
			{
				// Signing in is possible while the record's sign flag is 0.
				return _userVO.sign == 0;
			}
		}

		public int Sex
		{
			get
			{
				return _userVO.sex;
			}
		}
		public int contribution
		{
			get
			{
				return _userVO.contribution;
			}
		}
		public int allContribute
		{
			get
			{
				return _userVO.totalContribution;
			}
		}
		public string SocietyName
		{
			get
			{
				return _userVO.sociatyName;
			}
		}

		public int Credit
		{
			get 
			{
				return _userVO.credit;
			}
		}

		public long TeamId
		{
			get
			{
				return _userVO.teamId;
			}
		}

		public int MailNum
		{
			get
			{
				return _userVO.mailNum;
			}
		}

		public int CurrentStage
		{
			get
			{
				return _userVO.currStage;
			}
		}

		public int VipPoint
		{
			get
			{
				return _userVO.vipPoint;
			}
		}

		public int TaskId
		{
			get
			{
				return this.taskid;
			}
			set
			{
				this.taskid = value;
			}
		}
		/// <summary>
		/// 加入的天数
		/// </summary>
		public int JoinDays {
			get {
				// Treats NowServer and joinTime as seconds. TimeSpan counts whole days, and one is
				// added so the join day counts as day 1; for example, 90000 seconds after joining
				// gives 1 + 1 = 2.
				return new TimeSpan (0, 0, 0, TimeManager.NowServer - _userVO.joinTime).Days + 1;
			}
		}
		/// <summary>
		/// 持续活动的天数
		/// </summary>
		public int ContinueDays {
			get {
				return _userVO.continueDays;
			}
		}
		/// <summary>
		/// 当前佩戴的称号，没有称号则为0
		/// </summary>
		public int CurrentTitle
		{
			get
			{
				return _userVO.currTitle;
			}
		}
		/// <summary>
		/// 是否是充值玩家
		/// </summary>
		/// <value><c>true</c> if recharge; otherwise, <c>false</c>.</value>
		public int Recharge
		{
			get
			{
				return _userVO.recharge;
			}
		}
		/// <summary>
		/// 装备是否有翻倍
		/// </summary>
		/// <value><c>true</c> if equipup gift; otherwise, <c>false</c>.</value>
		public int EquipupGift
		{
			get
			{
				return _userVO.EquipUpGift;
			}
		}
		/// <summary>
		/// 乾元礼包
		/// </summary>
		/// <value><c>true</c> if likewise gift; otherwise, <c>false</c>.</value>
		public int LikewiseGift
		{
			get
			{
				return _userVO.likewiseGift;
			}
		}
		/// <summary>
		/// 永恒礼包
		/// </summary>
		/// <value><c>true</c> if eternal gift; otherwise, <c>false</c>.</value>
		public int EternalGift
		{
			get
			{
				return _userVO.eternalGift;
			}
		}
		/// <summary>
		/// 降尘礼包
		/// </summary>
		/// <value><c>true</c> if mount gift; otherwise, <c>false</c>.</value>
		public int MountGift
		{
			get
			{
				return _userVO.mountGift;
			}
		}

		/// <summary>
		/// 钻石礼包
		/// </summary>
		/// <value><c>true</c> if diamond gift; otherwise, <c>false</c>.</value>
		public int DiamondGift {
			get
			{
				return _userVO.diamondGift;
			}
		}

		/// <summary>
		/// 龙珠礼包
		/// </summary>
		/// <value><c>true</c> if dragon gift; otherwise, <c>false</c>.</value>
		public int DragonGift
		{
			get
			{
				return _userVO.dragonGift;
			}
		}

		/// <summary>
		/// 轮回之路
		/// </summary>
		public string Reincarnation
		{
			get
			{
				return _userVO.reincarnation;
			}
		}

		/// <summary>
		/// 累计充值的价值
		/// </summary>
		public double totalRechargeDollar
		{
			get
			{
				return _userVO.totalRechargeDollar;
			}
		}

		public int totalConsumeDiamond
		{
			get
			{
				return _userVO.totalConsumeDiamond;
			}
		}

		public int activeDay
		{
			get
			{
				return _userVO.activeDay;
			}
		}

		public string buyNumberStr
		{
			get
			{
				return _userVO.buyNumberStr;
			}
		}
		public bool RoomDouble
		{
			get
			{
				// True only when roomDouble is exactly 1.
				return _userVO.roomDouble == 1;
			}
		}

		public Dictionary<int,int> buyNumberStrDict
		{
			get
			{
				//解析
				Func<string, KeyValuePair<int, int>?> disc = (str) =>
				{
					if (string.IsNullOrEmpty(str))
					{
						return default(KeyValuePair<int, int>?);
					}
					// An entry such as "3_5" splits on '_' into key 3 and value 5. An empty entry
					// or non-numeric parts give null.
					var array = str.Split('_');
					if (array != null && array.Length > 0)
					{
						int key = 0;
						int value = 0;
						if (int.TryParse(array[0], out key) && int.TryParse(array[1], out value))
						{
							return new KeyValuePair<int, int>(key, value);
						}
					}
					return default(KeyValuePair<int, int>?);
				};
				var targetStr = string.Empty;
				if (string.IsNullOrEmpty(targetStr))
				{
					return null;
				}
				var split = targetStr.Split(';');
				var dict = new Dictionary<int, int>();
				for (int i = 0; i < split.Length; i++)
				{
					var pair = disc(split[i]);
				}
				// Returns null rather than an empty dictionary when nothing was collected.
				if (dict.Count > 0)
				{
					return dict;
				}
				return null;
			}
		}
		/// <summary>
		/// 总等级 根据类型
		/// </summary>
		public int LevelSum(int type = 0)
		{
			// Sums the static level of each skill id in Skills. Type 0 counts all skills; any
			// other type counts only skills whose static type equals it. Ids without static data
			// are skipped. A sum of 0 is reported as 1, for example when no skill matches.
			int result = 0;

			foreach(int sid in UserModel.Instance.Skills)
			{
				if(StaticHttpData.Instance.GetSkill(sid)!=null )
				{
					if(type!=0 && StaticHttpData.Instance.GetSkill(sid).type==type)
						result += StaticHttpData.Instance.GetSkill(sid).level;
					else if(type==0)
						result += StaticHttpData.Instance.GetSkill(sid).level;
				}
			}
			if(result == 0)
				result = 1;
			return result;
		}


		/// <summary>
		/// Builds a new wrapper on each read that refers to the current user record and equipment
		/// objects.
		/// </summary>
		public AttrUserInfoVO AttrUserInfoVO
		{
			get
			{
				return new AttrUserInfoVO()
				{
					user = this._userVO,
					equip = this._userEquips,
				};
			}
		}


		/// <summary>
		/// True if any of the ten slots holds an item. SetEquips must have supplied a non-null
		/// Equips first.
		/// </summary>
		public bool HasEquipments{
			get{
				if( _userEquips.weapon != null
				   ||
				   _userEquips.helmet != null
				   ||
				   _userEquips.clothe != null
				   ||
				   _userEquips.pant != null
				   ||
				   _userEquips.shoe != null
				   ||
				   _userEquips.belt != null
				   ||
				   _userEquips.necklace != null
				   ||
				   _userEquips.ring1 != null
				   ||
				   _userEquips.ring2 != null
				   ||
				   _userEquips.jade != null
				   ) return true;
				return false;
			}
		}

		public bool HasUserInfo{
			get{ 
				return this._userVO != null;
			}
		}

		/// <summary>
		/// Also removes every userVOChanged subscriber, so listeners must subscribe again. The next
		/// SetUserVO then counts as a first load and reports LoginSuccess.
		/// </summary>
		public void Clear()
		{
			this.userVOChanged = null;
			this._userVO = null;
			this.SetEquips(null);
		}

	}
	/// <summary>
	/// Artifact progress values that SetArtifactValues fills from the response's advance field.
	/// </summary>
	class ArtifactValues{
		public int eternalsch;
		public int likewisesch;
		public int mountsch;
		public int tmpeternalsch;
		public int tmplikewisesch;
		public int tmpmountsch;
	}
}
