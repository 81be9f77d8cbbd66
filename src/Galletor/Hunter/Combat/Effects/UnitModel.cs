/*
 * Loads a unit model prefab from Resources under Models/Units/{id}/{id} and instantiates it at the
 * origin, named "Model". It then sends "OnUnitModelLoaded" to the unit's components. Load does
 * this as a coroutine that polls the async request each frame, and it also tints a "warrior"
 * child. LoadSync loads at once and does no tinting.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
	public class UnitModel : MonoBehaviour
	{
		public string ResId { get; private set; }

		public GameObject Root { get; private set; }

		public IEnumerator Load(string id, bool needHalfAlf, Color color)
		{
			ResId = id;
			var path = $"Models/Units/{id}/{id}";

			var request = Resources.LoadAsync<GameObject>(path);

			while (!request.isDone)
			{
				yield return null;
			}

			var prefab = request.asset as GameObject;
			// When the prefab is missing, Root keeps its old value and no loaded message is sent,
			// so UnitAnimation never binds.
			if (prefab == null)
			{
				Debug.LogWarning("Load unit model failed -> " + path);
				yield break;
			}

			var modelObj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
			modelObj.name = "Model";
			Root = modelObj;
		

			SendMessage("OnUnitModelLoaded", SendMessageOptions.DontRequireReceiver);
			if (Root.transform.Find("warrior") != null)
			{
				SetColor(color);
				
			
			}
		}

		void SetColor(Color color)
		{
			
			// Renderer.materials returns this renderer's own material instances, so setting
			// _FluidColor tints only this model and not the shared assets.
			var sharedMaterials = Root.transform.Find("warrior").GetComponent<SkinnedMeshRenderer>().materials;
			
			foreach (Material material in sharedMaterials)
			{
				material.SetColor("_FluidColor", color);
			}

		}
		public void LoadSync(string id)
		{
			ResId = id;
			var path = $"Models/Units/{id}/{id}";
			var prefab = Resources.Load<GameObject>(path);
			var modelObj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
			modelObj.name = "Model";
			Root = modelObj;
			SendMessage("OnUnitModelLoaded", SendMessageOptions.DontRequireReceiver);
		}
	
	}
}
