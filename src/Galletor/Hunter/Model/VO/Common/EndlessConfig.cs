/*
 * Configuration row with an NPC, a level, rewards and power. NpcVO looks the NPC up in
 * StaticHttpData on every read, with no caching.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO.Common
{
	public class EndlessConfig
	{
		public int id;
		public int npc_id;
		public int level;
		public int item;
		public int gold;
		public int diamond;
		public long exp;
		public int power;
		public NpcVO NpcVO
		{
			get
			{
				return StaticHttpData.Instance.GetNpc (this.npc_id);
			}
		}
	}
}
