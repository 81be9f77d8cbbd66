/*
 * Repeatedly fetches combat logs from the server and plays them on the sibling CombatLogPlayer
 * while this component is enabled. OnEnable sends one request. A failed or empty reply schedules
 * another request two seconds later. A usable reply goes to the play coroutine, whose completion
 * callback calls OnEnable again, so requests and playbacks alternate. mFetchLoopId is captured per
 * request and bumped in OnDisable, which lets replies and retries from an earlier enable be
 * dropped. ExamineRequestCombat sends the same request once without that counter check and chains
 * no further fetch after playback.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.Combat
{
	public class PlayLogFromServer : MonoBehaviour
	{
		protected void Awake()
		{
			this.mPlayer = base.GetComponent<CombatLogPlayer>();
		}

		protected void OnEnable()
		{
			// Captures the loop generation at send time so the reply can tell whether OnDisable
			// has since incremented the counter.
			int loopId = this.mFetchLoopId;
			WWWForm wwwform = new WWWForm();
			wwwform.AddField("pvc", UpgradeConfig.AppVersion);
			HttpRequest arg = new HttpRequest(Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=Fight.fight")
			{
				IsInBackground = true,
				FilterError = false,
				FilterErrorTipsShow = false,
				Form = wwwform,
				Callback = delegate(GameResponse response)
				{
					if (loopId != this.mFetchLoopId)
					{
						return;
					}
					// Status 1 or missing Data counts as failure. The delayed retry repeats the
					// generation test because the component may be disabled during the 2-second
					// wait.
					if (response.Status == 1 || response.Data == null)
					{
						M6Main.Instance.DelayExecute(2f, delegate()
						{
							if (loopId == this.mFetchLoopId)
							{
								this.OnEnable();
							}
						});
					}
					else
					{
						// The completion callback checks no counter: OnDisable calls
						// StopAllCoroutines on this component, which halts play and the player
						// coroutine it started before they reach the callback.
						base.StartCoroutine(this.play(response.Data.ToJson(), delegate()
						{
							this.OnEnable();
						}));
					}
				}
			};
			HTTP.Instance.Request(arg);
		}

		public void ExamineRequestCombat()
		{
			WWWForm wwwform = new WWWForm();
			wwwform.AddField("pvc", UpgradeConfig.AppVersion);
			HttpRequest arg = new HttpRequest(Galletor.Hunter.Framework.Config.Config.HTTPROOT + "?act=Fight.fight")
			{
				IsInBackground = true,
				FilterError = false,
				FilterErrorTipsShow = false,
				Form = wwwform,
				Callback = delegate(GameResponse response)
				{
					// Failures retry every 2 seconds until a usable reply arrives. Unlike
					// OnEnable, this path compares no loop counter.
					if (response.Status == 1 || response.Data == null)
					{
						M6Main.Instance.DelayExecute(2f, delegate()
						{
							this.ExamineRequestCombat();
						});
					}
					else
					{
						base.StartCoroutine(this.play(response.Data.ToJson(), null));
					}
				}
			};
			HTTP.Instance.Request(arg);
		}

		protected void OnDisable()
		{
			// Stops playback and so breaks the fetch-play loop; a DelayExecute retry or request
			// reply already pending still arrives later but no longer continues this loop.
			this.mFetchLoopId++;
			base.StopAllCoroutines();
		}

		private IEnumerator play(string text, Action callback)
		{
			bool mShowCombatLog = M6Main.Instance.mShowCombatLog;
			if (mShowCombatLog)
			{
				Debug.Log("FIGHT！ " + text);
			}
			CombatLog log = null;
			try
			{
				log = JsonConvert.DeserializeObject<CombatLog>(text);
			}
			catch
			{
				Debug.LogWarning("Invalid combat log -> " + text);
			}
			// Text that fails to deserialize, or a JSON null, leaves log null. The 3-second wait
			// then paces the caller's next request instead of playing anything.
			if (log == null)
			{
				yield return new WaitForSeconds(3f);
			}
			else
			{
				CombatUIController.Instance.CurCombatType = global::Galletor.Hunter.Controller.CombatUI.CombatType.Normal;
				// Waits for the player's coroutine to finish, so callback runs only after the
				// whole log has played.
				yield return base.StartCoroutine(this.mPlayer.Play(log));
			}
			if (callback != null)
			{
				callback();
			}
			yield break;
		}

		private CombatLogPlayer mPlayer;

		private int mFetchLoopId;

		private int playlogIndex = 1;

		private string pretext = string.Empty;
	}
}
