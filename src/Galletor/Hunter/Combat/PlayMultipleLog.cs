/*
 * Plays bundled combat logs from Resources in numbered order, starting at Index. When the next
 * numbered asset is missing, Index wraps to 0, so playback cycles forever. It stops only if asset
 * 0 itself cannot be loaded. Each log plays to completion on the sibling CombatLogPlayer before
 * Index advances.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Combat
{
	public class PlayMultipleLog : MonoBehaviour
	{
		protected void Awake()
		{
			this.mPlayer = base.GetComponent<CombatLogPlayer>();
		}

		protected IEnumerator Start()
		{
			for (;;)
			{
				TextAsset logAsset = Resources.Load<TextAsset>("Configs/FakedCombatLog" + this.Index);
				if (logAsset == null || logAsset.text == null)
				{
					if (this.Index == 0)
					{
						break;
					}
					this.Index = 0;
				}
				else
				{
					CombatLog log = JsonConvert.DeserializeObject<CombatLog>(logAsset.text);
					Debug.Log(string.Format("[Combat]====== <color=#00ffff>Index {0}</color> ======", this.Index));
					yield return base.StartCoroutine(this.mPlayer.Play(log));
					this.Index++;
				}
			}
			Debug.LogWarning("Can't find any log to play.");
			yield break;
		}

		public int Index;

		private CombatLogPlayer mPlayer;
	}
}
