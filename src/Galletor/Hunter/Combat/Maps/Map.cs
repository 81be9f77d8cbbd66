/*
 * Holds the loaded map prefab and every live combat unit, exposed through the static Instance set
 * in Awake. Load swaps the map prefab and its two lightmap textures. SpawnUnit creates a unit at a
 * random point in its camp's spawn box, registers it by pid and attaches wing, weapon and visual
 * effects. RemoveUnit unregisters a unit and schedules its destruction, and Clear tears down
 * pooled controls, live units and units still waiting to be destroyed. Awake must run before
 * SpawnUnit, because it creates the "Units" parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Movements;
using Galletor.Hunter.Combat.Effects;

using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Maps
{
	/// <summary>
	/// Map.
	/// </summary>
	public class Map : MonoBehaviour
	{
		public static Map Instance;

		/// <summary>
		/// Live units keyed by id. The Add in SpawnUnit throws an ArgumentException on a repeated
		/// pid.
		/// </summary>
		private readonly Dictionary<string, Unit> mUnits = new Dictionary<string, Unit>();
		/// <summary>
		/// Units whose delayed Destroy is still pending, kept so Clear can destroy them at once.
		/// </summary>
		private readonly List<Unit> mUnitsToBeDestroyed = new List<Unit>();
		private Transform mUnitRoot;
		private Transform mMapRoot;

		public void Clear()
		{
			var controls = this.GetComponentsInChildren<IPoolItem>();
			for (int i = 0; i < controls.Length; i++)
			{
				controls[i].DestroyControl();
			}

			foreach (var entry in this.mUnits)
				Destroy(entry.Value.GameObject);
			this.mUnits.Clear();

			// The null filter relies on Unity's overloaded equality, which also treats
			// already-destroyed units as null.
			foreach (var unit in this.mUnitsToBeDestroyed.Where(unit => unit != null))
				UnityEngine.Object.Destroy(unit.GameObject);
			this.mUnitsToBeDestroyed.Clear();
		}

		public Unit[] GetAllUnits()
		{
			return this.mUnits.Values.ToArray();
		}

		public Unit GetUnitById(string id)
		{
			// Dictionary lookups throw on a null key, so a null id returns null early.
			if (id == null) 
				return null;
			Unit unit;
			this.mUnits.TryGetValue(id, out unit);
			return unit;
		}

		/// <summary>
		/// Resolves the scene name from static data through getMapNameById, then loads the map the
		/// same way as the string overload.
		/// </summary>
		public void Load(int stageId)
		{
			if (mMapRoot != null)
				UnityEngine.Object.Destroy(mMapRoot.gameObject);

			string mapName = getMapNameById(stageId);
			var map = Resources.Load<GameObject>("Prefabs/Maps/" + mapName);
			this.mMapRoot = UnityEngine.Object.Instantiate(map, Vector3.zero, Quaternion.identity).transform;
			this.mMapRoot.position = Vector3.zero;
			// Passing worldPositionStays as false keeps the zero local position under this map
			// object.
			this.mMapRoot.SetParent(this.transform, false);
			this.mMapRoot.name = mapName;

			//加载场景灯光
			LightmapSettings.lightmaps = getMapLightmap(mapName);
		}

		public void Load(string mapName)
		{
			if (mMapRoot != null)
				UnityEngine.Object.Destroy(mMapRoot.gameObject);
			
			var map = Resources.Load<GameObject>("Prefabs/Maps/" + mapName);
			this.mMapRoot = UnityEngine.Object.Instantiate(map, Vector3.zero, Quaternion.identity).transform;
			this.mMapRoot.position = Vector3.zero;
			this.mMapRoot.SetParent(this.transform, false);
			this.mMapRoot.name = mapName;
			
			//加载场景灯光
			LightmapSettings.lightmaps = getMapLightmap(mapName);
		}

		/// <summary>
		/// Removal looks up Properties.Id, while SpawnUnit registers the unit under unitInfo.pid.
		/// </summary>
		public void RemoveUnit(Unit unit, float destroyDelay)
		{
			this.mUnits.Remove(unit.Properties.Id);
			this.mUnitsToBeDestroyed.Add(unit);
			Destroy(unit.GameObject, destroyDelay);
		}

		public Unit SpawnUnit(UnitInfo unitInfo)
		{
			var unitObj = new GameObject(unitInfo.pid);
			var unit = unitObj.AddComponent<Unit>();

			// The world position is set before parenting, and passing worldPositionStays as true
			// keeps it after parenting.
			unit.Transform.position = this.getSpawnPosition(unitInfo);
			unit.Transform.SetParent(this.mUnitRoot, true);

			unit.Initialize(unitInfo, true, true, true);
			unit.GameObject.AddComponent<FadeExposureOnBirth>();
			unit.GameObject.AddComponent<FadeAlphaOnDead>();

			// Register unit
			this.mUnits.Add(unitInfo.pid, unit);

			// Add effect for higher quality monsters.
			//翅膀
			if( unitInfo.eternal != 0 )
			{
				ArtifactVO artifactVO = StaticHttpData.Instance.GetArtifact(unitInfo.eternal);
				unit.Equipments.InitializeWing(artifactVO, unit);
			}

			//兵器
			if( unitInfo.likewise != 0 )
			{
				ArtifactVO artifactVO = StaticHttpData.Instance.GetArtifact(unitInfo.likewise);
				// A weaponId of 0 gives quality 0 without an item lookup.
				int quality = unitInfo.weaponId == 0 ? 0 : StaticHttpData.Instance.GetItem(unitInfo.weaponId).quality;
				unit.Equipments.InitializeWeapon(new EquipmentInfo(artifactVO, quality), unit);
			}

			//狂暴的boss
			if( unitInfo.type2 == 3 )
			{
				DisplayUtils.CreateUiToParent("VFX/boss", unitObj.transform);
			}
			//神兽
			if( unitInfo.IsGodHead )
			{
				GameObject fxBlue = DisplayUtils.CreateUiToParent("VFX/u_glodsmoke", unitObj.transform);
				fxBlue.transform.localPosition = new Vector3(0.16f, -0.3f, 0.5f);
				fxBlue.transform.localRotation = Quaternion.Euler(270, 0, 0);
			}

			// 特殊玩家进场效果
			if(unitInfo.IsPlayer && unitInfo.type2 == 1)
			{
				GameObject goldEffect = DisplayUtils.CreateUiToParent("VFX/u_rf", unitObj.transform);
				goldEffect.name = "GoldEffect";
				goldEffect.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
				goldEffect.transform.localPosition = new Vector3(0, 3.1f, 0);
				DisplayUtils.SetGameObjectLayer(goldEffect, 0);
				
			}
			
			
			// A sex of 0 leaves whatever value Initialize set.
			if (unitInfo.sex != 0)
			{
				unit.Properties.Sex = (Sex)unitInfo.sex;
			}

			return unit;
		}

		protected void Awake()
		{
			Instance = this;
			this.mUnitRoot = new GameObject("Units").transform;
			this.mUnitRoot.SetParent(transform, false);
		}

		private LightmapData[] getMapLightmap(string id)
		{
			// Fills exactly two lightmap slots, loaded from "Lightmaps/<name>/LightmapFar-0" and
			// "-1". A missing texture loads as null.
			LightmapData[] newLightmap = new LightmapData[2]{
				new LightmapData(){ lightmapColor = Resources.Load<Texture2D>(string.Format("Lightmaps/{0}/LightmapFar-0", id)) }, 
				new LightmapData(){ lightmapColor = Resources.Load<Texture2D>(string.Format("Lightmaps/{0}/LightmapFar-1", id)) }, 
			};

			return newLightmap;
		}

		private Vector3 getSpawnPosition(UnitInfo info)
		{
			// Looks for "SpawnPoints/Camp_<camp>/SpawnRange_1" in the current map, so Load must
			// have run first. If the path is not found, the unit spawns at the origin.
			var spawnRange = this.mMapRoot.Find(string.Format("SpawnPoints/Camp_{0}/SpawnRange_1", info.camp));
			if (spawnRange == null)
				return Vector3.zero;

			var col = spawnRange.GetComponent<BoxCollider>();
			// x and z are picked uniformly inside the collider's world bounds, and y is pinned to
			// 0. For example, bounds from (-2, _, 3) to (2, _, 5) give an x in [-2, 2] and a z in
			// [3, 5].
			var x = UnityEngine.Random.Range(col.bounds.min.x, col.bounds.max.x);
			var z = UnityEngine.Random.Range(col.bounds.min.z, col.bounds.max.z);

			return new Vector3(x, 0, z);
		}

		private static string getMapNameById(int stageId)
		{
			SenceVO senceVO = StaticHttpData.Instance.GetSence(stageId);

			// A stage with no scene record loads "scene_01".
			if (senceVO == null) return "scene_01";

			return senceVO.scene_id;
		}
	}
}
