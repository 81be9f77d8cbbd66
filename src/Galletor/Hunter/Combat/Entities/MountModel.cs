/*
 * Loads a mount prefab from VFX/horse_rank{id % 3000} and makes it a child of this unit, named
 * "Mount". For example id 3002 loads horse_rank2. Load does this as a coroutine polling an async
 * request, and LoadSync does it at once. Both then bind Animation with automatic playback off and
 * send "OnMountModelLoaded".
 */
using System.Collections;

using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	public class MountModel : MonoBehaviour
	{
		public int ResId { get; private set; }

		public GameObject Root { get; private set; }

		public Animation Animation { get; private set; }

		public IEnumerator Load(int id)
		{
			ResId = id;
			var mid = id %3000;
			var path = $"VFX/horse_rank{mid}";

			var request = Resources.LoadAsync<GameObject>(path);

			while (!request.isDone)
			{
				yield return null;
			}

			var prefab = request.asset as GameObject;
			// On a missing prefab, Root and Animation keep their earlier values and no loaded
			// message is sent.
			if (prefab == null)
			{
				Debug.LogWarning("Load mount model failed -> " + path);
				yield break;
			}

			var modelObj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
			modelObj.transform.SetParent(transform, false);
			modelObj.name = "Mount";
			Root = modelObj;

			// GetComponentInChildren returns the first Animation found on this GameObject or its
			// children.
			Animation = GetComponentInChildren<Animation>();
			Animation.playAutomatically = false;

			SendMessage("OnMountModelLoaded", SendMessageOptions.DontRequireReceiver);
		}

		public void LoadSync(int id)
		{
			ResId = id;
			var mid = id % 3000;
			var path = $"VFX/horse_rank{mid}";
			var prefab = Resources.Load<GameObject>(path);
			var modelObj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
			modelObj.transform.SetParent(transform, false);
			modelObj.name = "Mount";
			Root = modelObj;

			Animation = GetComponentInChildren<Animation>();
			Animation.playAutomatically = false;

			SendMessage("OnMountModelLoaded", SendMessageOptions.DontRequireReceiver);
		}
	}
}
