/*
 * Shows a combat-power popup that sets a new power total and briefly shows the change from the
 * previous value, with a plus or minus marker. The previous value is kept in the static _power, so
 * every PowerChange shares it and it persists between popups. set, Judege, Start and SetPowerNum
 * all overwrite it. Init stores a callback that is run when the dialog is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Dialog/PowerChange")]
	public class PowerChange : DialogBase
	{
		public ImgStrView Isv_power;
		public GameObject PlusNumGO;
		public ImgStrView Isv_addPower;		
		

		System.Action _callback = null;
		static int _power = 0;

		public void set(int a){
			_power = a;
		}
		
		/// <summary>
		/// 初始化战力
		/// laterMtl 战力
		/// power 之前战力  静态变量
		/// callback 回调
		/// </summary>
		public void Init(int laterMtl ,System.Action callback)
		{
			this._callback = callback;
			SetPowerNum (laterMtl, 1, true, true);			
		}

        /// <summary>
        /// 是否已初始化战力
        /// </summary>
        public bool Judege(int a)
		{
			// Returns true only when both values are non-zero and differ, for example _power 1000
			// and a 1200. In every other case it syncs _power to a and returns false.
			if (a == _power || _power == 0 || a == 0) {
				_power = a;
				return false;
			}
			return true;
		}

		//设置战力 
		public void SetPowerNum(int power, float plusNumShowTime = 1, bool showEffect = true, bool showPlus = true)
		{		
			// For example, _power 1000 and power 950 give num -50, which shows Reduce with 50
			// displayed. A zero difference returns without touching the display.
			int num = power - _power;
			if(num==0){
				_power = power;
				return;
			}
			
			Isv_power.SetValue(power, num != 0 && showEffect, ImgStrView.PivotType.Middle);
			
			_power = power;
			
			if (!showPlus)
				return;
			
			PlusNumGO.gameObject.SetActive(true);
			
			if (num > 0) {
				PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(true);
				PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(false);
			} else if (num < 0) {
				PlusNumGO.transform.Find("Front/Plus").gameObject.SetActive(false);
				PlusNumGO.transform.Find("Front/Reduce").gameObject.SetActive(true);
			}
			
			Isv_addPower.SetValue(Math.Abs(num), false, ImgStrView.PivotType.Left);
			
			// PlusNumGO is hidden again after plusNumShowTime seconds.
			M6Main.Instance.DelayExecute(plusNumShowTime, delegate {
				PlusNumGO.gameObject.SetActive(false);
			});			
		}

		protected override void OnDestroy()
		{
			// The stored callback runs before the base teardown.
			if(_callback!=null)
				_callback.Invoke();
			
			base.OnDestroy();
		}

		protected override void Awake()
		{
			base.Awake();
			var buffBeJsonUrl = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
			transform.Find("Label").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(buffBeJsonUrl);
			isClickMaskClose = true;
		}

		public void Start()
		{
			if(UserModel.Instance.MilitaryPower!=0)
			{
				_power = UserModel.Instance.MilitaryPower;
			}
		}

		public override void close()
		{
			Dispose();
		}		

		/// <summary>
		/// 创建战力飘窗
		/// </summary>
		public MonoView.CreateViewRequest<PowerChange> Create()
		{
			var request = MonoView.Create<PowerChange>();
			request.View.Show ();
			return request;
		}
	}
}
