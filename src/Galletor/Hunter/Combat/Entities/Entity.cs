/*
 * Caches this component's gameObject and transform the first time they are read and returns the
 * cached values after that.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	public class Entity : MonoBehaviour
	{
		public GameObject GameObject
		{
			get
			{
				if (mGameObject == null)
				{
					mGameObject = gameObject;
				}
				return mGameObject;
			}
		}

		public Transform Transform
		{
			get
			{
				if (mTransform == null)
				{
					mTransform = transform;
				}
				return mTransform;
			}
		}

		private GameObject mGameObject;
		private Transform mTransform;
	}
}
