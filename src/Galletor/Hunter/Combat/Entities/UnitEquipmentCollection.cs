/*
 * Attaches a unit's weapon and wing objects to bones of its model, and seats the model on a
 * mount's seat bone when the unit rides one. InitializeWeapon and InitializeWing create the
 * equipment child on the first call, reinitialize it on later calls, or destroy it when given
 * null. When the model root already exists, they call OnUnitModelLoaded at once to do the
 * attaching. OnUnitModelLoaded and OnMountModelLoaded both route into SetupMountDummy, which waits
 * until the model, the mount and its seat are all present. The mUnit field is shared by these
 * methods; it is set by the initializers or fetched from the same GameObject.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	using Galletor.Hunter.Combat.Data;
	using Galletor.Hunter.Model.VO.Common;
	
	public class UnitEquipmentCollection : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// Both paths are relative to the model root; if the bone hierarchy differs, Find returns
		/// null and setupDummy leaves the equipment where it is.
		/// </summary>
		private const string DUMMY_WING			= "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Dummy_wing";
		private const string Dummy_weapon		= "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Dummy_weapon";
		
		private Unit mUnit;

		#endregion

		#region Constructors

		public UnitEquipmentCollection()
		{}
		
		#endregion
		
		#region Properties

		public UnitEquipment Weapon	{ get; private set; }
		public UnitEquipment Wing	{ get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Parents with worldPositionStays false, so the equipment keeps its own local offset
		/// relative to the bone; a missing bone or equipment is skipped silently.
		/// </summary>
		private static void setupDummy(Transform dummy, MonoBehaviour entity)
		{
			if (dummy == null) return;
			if (entity == null) return;
			
			entity.transform.SetParent(dummy, false);
			entity.gameObject.SetActive(true);
		}
		/// <summary>
		/// Once a weapon exists, later calls either destroy it (null info) or reinitialize it in
		/// place, and return without touching mUnit or reattaching.
		/// </summary>
		public void InitializeWeapon(EquipmentInfo equipment, Unit unit)
		{
			if (Weapon != null)
			{
				if (equipment == null)
				{
					Destroy(Weapon.gameObject);
					Weapon = null;
				}
				else
					Weapon.InitializeWeapon(equipment);

				return;
			}

			Weapon = createEquipment("Weapon", equipment);
			Weapon.InitializeWeapon(equipment);
			mUnit = unit;
			
			// If the model has not loaded yet, attaching waits until OnUnitModelLoaded runs.
			if (mUnit.Model.Root != null)
				OnUnitModelLoaded();
		}
		public void InitializeWing(ArtifactVO artifact, Unit unit)
		{
			if (Wing != null)
			{
				if (artifact == null)
				{
					Destroy(Wing.gameObject);
					Wing = null;
				}
				else
					Wing.Initialize(artifact);

				return;
			}

			Wing = createEquipment("Wing", artifact);
			Wing.Initialize(artifact);
			
			mUnit = unit;
			
			if (mUnit.Model.Root != null)
				OnUnitModelLoaded();
		}
		
		/// <summary>
		/// Needs Model.Root to be non-null, because it reads the root transform without checking.
		/// </summary>
		protected void OnUnitModelLoaded()
		{
			if (mUnit == null)
				mUnit = GetComponent<Unit>();
			
			var tf = mUnit.Model.Root.transform;

			var weapon = tf.Find(Dummy_weapon);
			var wing = tf.Find(DUMMY_WING);
			
			setupDummy(weapon, Weapon);
			setupDummy(wing, Wing);

			// A non-zero mount means the unit rides; otherwise the model root goes directly under
			// this component's transform.
			if (mUnit.Properties.mount != 0)
				SetupMountDummy();
			else
				mUnit.Model.Root.transform.SetParent(transform, false);
		}
		protected void OnMountModelLoaded()
		{
			SetupMountDummy();
		}
		/// <summary>
		/// Reached from both the model and mount load callbacks, so it returns early until the
		/// mount root, its seat and the model root all exist.
		/// </summary>
		protected void SetupMountDummy()
		{
			if (mUnit == null)
				mUnit = GetComponent<Unit>();
			
			var mountModelRoot = mUnit.Mount.Root;

			if (mountModelRoot == null) return;
			
			var tf = mUnit.Mount.Root.transform;
			var seat = FindSeatDummy(tf);
			
			if (seat == null) return;
			if (mUnit.Model.Root == null) return;
			// Stops a second call from applying the scale and the 90-degree turn again.
			if (mountModelRoot.transform.parent != null && mUnit.Model.Root.transform.parent != null) return; // already setuped
			
			// If the bones between the mount root and the seat have unit scale, the rider's world
			// scale works out to 0.5 × 2 = 1.
			mUnit.Model.Root.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			mUnit.Mount.Root.transform.localScale = new Vector3(2f, 2f, 2f);
			
			mUnit.Model.Root.transform.SetParent(seat, false);
			mUnit.Model.Root.transform.Rotate(Vector3.down, 90);
			mountModelRoot.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Depth-first search that visits children from last to first and returns the first
		/// transform named Dummy_seat, or null when there is none.
		/// </summary>
		private Transform FindSeatDummy(Transform tf)
		{
			if (tf.name == "Dummy_seat") return tf;
			int i = tf.childCount;
			while (i-- > 0)
			{
				var ret = FindSeatDummy(tf.GetChild(i));
				if (ret == null) continue;
				return ret;
			}
			return null;
		}
		
		/// <summary>
		/// The two overloads differ only in which initializer they call on the new UnitEquipment.
		/// </summary>
		private UnitEquipment createEquipment(string rootName, EquipmentInfo equipment)
		{
			var go = new GameObject(rootName);

			var entity = go.AddComponent<UnitEquipment>();
			go.transform.SetParent(transform, false);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			entity.InitializeWeapon(equipment);
			
			return entity;
		}
		private UnitEquipment createEquipment(string rootName, ArtifactVO artifact)
		{
			var go = new GameObject(rootName);

			var entity = go.AddComponent<UnitEquipment>();
			go.transform.SetParent(transform, false);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			entity.Initialize(artifact);

			return entity;
		}
		
		#endregion
	}
}
