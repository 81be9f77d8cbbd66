/*
 * Sends the friend HTTP actions (list, delete, apply, agree, refuse), each posting the target user
 * id as the toId form field and handling the reply in a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Controller.Social;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Social;

namespace Galletor.Hunter.Model.Friends
{
	public class FriendModel : Singleton<FriendModel>, IModel
	{
		/// <summary>
		/// Last list returned by the server; replaced on each GetFriendList reply.
		/// </summary>
		private List<LitJson.JsonData> _friendList;
		private bool _isDirty = false;

		public void GetFriendList(System.Action<List<LitJson.JsonData>> callback)
		{
				// The caller's callback runs only when the reply arrives, and receives the same
				// list that is cached here.
				HTTP.JsonAct("?act=User.getFriends",null, delegate(GameResponse ret) {
					_isDirty=false;
					_friendList = ret.Data["friendList"].asList();
					callback(_friendList);
				}, true, false);
		}
		public void DelFriend(long uid,System.Action callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("toId", uid.ToString());
			// After a delete, marks the cache dirty and reloads the social friend view by level
			// before running the caller's callback.
			HTTP.JsonAct("?act=User.delFriend",form, delegate(GameResponse ret) {
				_isDirty=true;
				SocialController.Instance.Init(SocialController.SocialType.Friend,WorshipType.lv);
				callback();
			}, true, false);
		}

		public void AddFriend(long uid)
		{
			WWWForm form = new WWWForm();
			form.AddField("toId", uid.ToString());
			// On reply shows a localized confirmation dialog; nothing is cached.
			HTTP.JsonAct("?act=User.apply",form, delegate(GameResponse ret) {
				DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("FriendModel", "hysqcg"), null, null);
			}, true, false);
		}


		public void AgreeAddFriend(long uid)
		{
			WWWForm form = new WWWForm();
			form.AddField("toId", uid.ToString());
			HTTP.JsonAct("?act=User.agree",form, delegate(GameResponse ret) {

			}, true, false);
		}

		public void RefuseAddFriend(long uid)
		{
			WWWForm form = new WWWForm();
			form.AddField("toId", uid.ToString());
			HTTP.JsonAct("?act=User.refuse",form, delegate(GameResponse ret) {
				
			}, true, false);
		}
		
	}
}
