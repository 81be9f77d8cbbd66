/*
 * Keeps a list of child components under a holder GameObject named by Name, created in Awake under
 * this object. It raises Changed after each add or removal.
 */
using System;
using System.Collections.Generic;

using Galletor.Hunter.Combat.Events;

using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	public class ComponentCollection<T> : MonoBehaviour where T : Component
	{
		public List<T> Items { get; private set; }

		protected virtual string Name { get { return "Items"; } }

		public void Add(T item)
		{
			// SetParent with false keeps the item's local position, rotation and scale, measured
			// now relative to the holder.
			item.transform.SetParent(mRoot, false);
			Items.Add(item);
			raiseChanged(item, CollectionChangeMethod.Add);
		}

		public void Clear()
		{
			// Each Remove shrinks Items, so taking the first item until the list is empty removes
			// every entry, duplicates included.
			while (Items.Count > 0)
			{
				Remove(Items[0]);
			}
		}

		public void Remove(T item)
		{
			// An item that is not in the list is ignored: no event fires and nothing is destroyed.
			if (!Items.Remove(item))
			{
				return;
			}
			raiseChanged(item, CollectionChangeMethod.Remove);
			Destroy(item.gameObject);
		}

		protected virtual void Awake()
		{
			Items = new List<T>();
			mRoot = new GameObject(Name).transform;
			mRoot.SetParent(transform, false);
		}

		private void raiseChanged(T item, CollectionChangeMethod method)
		{
			if (Changed == null)
			{
				return;
			}
			Changed(this, new CollectionChangeEventArgs
			{
				Item = item,
				Method = method
			});
		}

		private Transform mRoot;

		public event EventHandler<CollectionChangeEventArgs> Changed;
	}
}
