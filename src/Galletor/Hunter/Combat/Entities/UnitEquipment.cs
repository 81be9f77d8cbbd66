/*
 * Shows one equipment model under this transform, a weapon or a wing chosen by artifact level.
 * Each rebuild first deletes every existing child.
 */
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	public class UnitEquipment : MonoBehaviour
	{
		public ArtifactVO ArtifactInfo { get; private set; }

		public EquipmentInfo EquipmentInfo {  get; private set; }

		public void InitializeWeapon(EquipmentInfo info)
        {
			// Passing the same info as last time skips the rebuild, so the weapon is not reloaded.
			if (info == this.EquipmentInfo)
			{
				return;
			}

			DisplayUtils.DestoryAllChildren(transform);
			this.EquipmentInfo = info;

			if (info.ArtifactVO != null)
			{
				// The weapon prefab path comes from the artifact level; with no artifact, the old
				// children are still cleared and nothing new is shown.
				var prefab = Resources.Load<GameObject>("VFX/weapon_rank"+info.ArtifactVO.level);
				mGameObject = Instantiate(prefab);
				mGameObject.transform.SetParent(transform, false);
				// Weapon prefabs are turned 90 degrees about X to fit the attach point, while
				// wings below use no rotation. Both copy this object's layer.
				mGameObject.transform.localRotation = Quaternion.Euler(90, 0, 0);
				mGameObject.transform.localScale = Vector3.one;
				DisplayUtils.SetGameObjectLayer(mGameObject,gameObject.layer);
			}

		}

		public void Initialize(ArtifactVO info)
		{
			if (info == this.ArtifactInfo)
			{
				return;
			}

			DisplayUtils.DestoryAllChildren(transform);
			ArtifactInfo = info;

			
				// The wing prefab comes from VFX/wing_rank plus the artifact level.
				var prefab = Resources.Load<GameObject>("VFX/wing_rank" + info.level);
				mGameObject = Instantiate(prefab);
				mGameObject.transform.SetParent(transform, false);
				mGameObject.transform.localRotation = Quaternion.identity;
				mGameObject.transform.localScale = Vector3.one;
			DisplayUtils.SetGameObjectLayer(mGameObject, gameObject.layer);


		}
		
		private GameObject mGameObject;
	}
}
