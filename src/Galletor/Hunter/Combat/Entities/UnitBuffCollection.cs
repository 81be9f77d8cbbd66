/*
 * Creates a buff of type T on a new "Buff" GameObject with a three-second duration and adds it
 * under the "Buffs" holder.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	public class UnitBuffCollection : ComponentCollection<UnitBuff>
	{
		protected override string Name { get { return "Buffs"; } }
		public T Add<T>(int buffId) where T : UnitBuff
		{
			var obj = new GameObject("Buff");
			var buff = obj.AddComponent<T>();
			buff.Duration = 3f;
			Add(buff);
			return buff;
		}
	}
}
