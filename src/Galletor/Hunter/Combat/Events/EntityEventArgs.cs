/*
 * Event argument types: BuffChangeEventArgs carries the arrays of buffs added and removed, and
 * CollectionChangeEventArgs carries the changed item and the kind of change.
 */
using System;

namespace Galletor.Hunter.Combat.Events
{
	using Galletor.Hunter.Combat.Entities;
	
	public class BuffChangeEventArgs : EventArgs
	{
		#region Constructors

		public BuffChangeEventArgs()
		{}
		
		#endregion
		
		#region Properties

		public UnitBuff[] Add		{ get; set;}
		public UnitBuff[] Remove	{ get; set; }

		#endregion
	}
}
namespace Galletor.Hunter.Combat.Events
{
	using Galletor.Hunter.Combat.Entities;
	using System;

	public class CollectionChangeEventArgs : EventArgs
	{
		#region Constructors

		public CollectionChangeEventArgs()
		{}
		
		#endregion

		#region Properties

		/// <summary>
		/// Typed as object, so handlers cast it to the collection's element type.
		/// </summary>
		public object				Item	{ get; set; }
		public CollectionChangeMethod	Method	{ get; set; }

		#endregion
	}
}
