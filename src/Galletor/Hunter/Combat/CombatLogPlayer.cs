using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Cameras;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Data.Configs;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Maps;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat
{
	/// <summary>
	/// Plays a CombatLog on the combat scene: the stage's map, the units of playerList, then
	/// actionList one action at a time. Each action code is played by the handler that
	/// Configs/CombatPlayerConfig names for it:
	///   attack  id attacks with skill val (0 a plain attack); each entry of to lands on its hit
	///   move    id runs up to the unit to[0].id
	///   hp      id's hp changes by val (negative is damage); param crit marks a critical hit
	///   dodge   id dodges
	///   mp      id's mana changes by val
	///   buff    id gets buff val, lasting the buff config's duration
	///   dead    id dies and leaves the map
	///   wait    nothing happens for val ms
	/// An action's effect entries follow it; param time is a pause after it, in seconds.
	/// </summary>
	public class CombatLogPlayer : MonoBehaviour
	{
		#region Fields

		private const string ConfigPath = "Configs/CombatPlayerConfig";
		private const string HitEvent = "hit";
		private const float FadeTime = 0.5f;
		private const float MapNameTime = 2f;
		private const float DefaultHitTime = 0.4f;
		private const float DefaultMoveTime = 3f;
		private const float DefaultStopDistance = 1.5f;
		private const float DeadRemoveDelay = 2f;
		private const float WinPause = 1f;
		private const float FailPause = 3f;

		private readonly Dictionary<int, ActionConfigInfo> mActionConfigs = new Dictionary<int, ActionConfigInfo>();
		private readonly Dictionary<int, BuffConfigInfo> mBuffConfigs = new Dictionary<int, BuffConfigInfo>();

		/// <summary>
		/// The stage whose map is loaded; 0 before the first log.
		/// </summary>
		private int mStageId;

		/// <summary>
		/// Raised by Clear; a log being played checks it after every step and stops when it changed.
		/// </summary>
		private int mPlayId;

		#endregion

		#region Properties

		public static CombatLogPlayer Instance { get; private set; }

		public CombatLog CurrentLog { get; private set; }

		public CombatHud Hud
		{
			get { return CombatHud.Instance; }
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised when a log on another stage starts, before the screen fades out for the new map.
		/// </summary>
		public event Action SwitchMapBegin;

		#endregion

		#region Members

		/// <summary>
		/// Brings up the combat scene when it is not loaded, then plays the whole log and shows its
		/// result. A lost battle waits out the dead panel's countdown before it ends.
		/// </summary>
		public IEnumerator Play(CombatLog log)
		{
			if (log == null)
				yield break;

			int playId = mPlayId;
			CurrentLog = log;

			yield return CombatUIController.Instance.LoadCombatScene();
			if (playId != mPlayId) yield break;

			yield return prepareMap(log.stageId);
			if (playId != mPlayId) yield break;

			spawnUnits(log);
			Hud.ShowTask(log);

			if (Hud.IsMaskBlack())
				yield return Hud.FadeToBright(FadeTime);

			if (log.actionList != null)
			{
				foreach (var action in log.actionList)
				{
					yield return playAction(action);
					if (playId != mPlayId) yield break;
				}
			}

			Hud.ShowCombatResult(log);
			if (log.IsWin)
			{
				yield return new WaitForSeconds(WinPause);
			}
			else
			{
				Hud.BattleFail();
				yield return new WaitForSeconds(FailPause);
			}
		}

		/// <summary>
		/// Stops the log being played and takes its units and bars away; the next log loads its map
		/// again.
		/// </summary>
		public void Clear()
		{
			mPlayId++;
			CurrentLog = null;
			mStageId = 0;

			if (Map.Instance != null)
				Map.Instance.Clear();

			if (Hud != null)
				Hud.DestoryAllNormalBar();
		}

		#endregion

		#region Private

		protected void Awake()
		{
			Instance = this;
			loadConfig();
		}

		private void loadConfig()
		{
			var asset = Resources.Load<TextAsset>(ConfigPath);
			if (asset == null || asset.text == null)
			{
				Debug.LogWarning("[Combat]Can't load combat player config -> " + ConfigPath);
				return;
			}

			var config = JsonConvert.DeserializeObject<CombatPlayerConfigInfo>(asset.text);
			if (config.ActionConfigs != null)
			{
				foreach (var action in config.ActionConfigs)
					mActionConfigs[action.Id] = action;
			}
			if (config.BuffConfigs != null)
			{
				foreach (var buff in config.BuffConfigs)
					mBuffConfigs[buff.Id] = buff;
			}
		}

		/// <summary>
		/// A new stage fades out, loads its map and names it for a while; the same stage only
		/// clears the last battle's units.
		/// </summary>
		private IEnumerator prepareMap(int stageId)
		{
			var map = Map.Instance;
			if (stageId == mStageId)
			{
				map.Clear();
				Hud.DestoryAllNormalBar();
				yield break;
			}

			if (SwitchMapBegin != null)
				SwitchMapBegin();

			yield return Hud.FadeToBlack(FadeTime);

			map.Clear();
			Hud.DestoryAllNormalBar();
			map.Load(stageId);
			mStageId = stageId;

			SenceVO sence = StaticHttpData.Instance.GetSence(stageId);
			if (sence != null)
			{
				Hud.SetMapName(sence.name);
				M6Main.Instance.DelayExecute(MapNameTime, hideMapName);
			}
		}

		private void hideMapName()
		{
			if (Hud != null)
				Hud.HideMap();
		}

		/// <summary>
		/// The player's own unit (currId) fills the player panels and takes the camera.
		/// </summary>
		private void spawnUnits(CombatLog log)
		{
			if (log.playerList == null)
				return;

			foreach (var info in log.playerList)
			{
				Unit unit = Map.Instance.SpawnUnit(info);
				if (info.pid != log.currId)
					continue;

				Hud.PlayerStatePanel.Unit = unit;
				Hud.PlayerBuffPanel.Unit = unit;

				var combatCamera = FindObjectOfType<CombatCamera>();
				if (combatCamera != null)
					combatCamera.Follow(unit.Transform);
			}
		}

		private IEnumerator playAction(ActionInfo action)
		{
			if (M6Main.Instance.mShowCombatLog)
				Debug.Log("[Combat]" + action);

			ActionConfigInfo config;
			if (!mActionConfigs.TryGetValue(action.action, out config))
			{
				Debug.LogWarning("[Combat]No handler for action " + action);
				yield break;
			}

			switch (config.HandlerId)
			{
				case "attack":
					yield return attack(action, config);
					break;
				case "move":
					yield return move(action, config);
					break;
				case "wait":
					yield return new WaitForSeconds(action.val / 1000f);
					break;
				default:
					apply(action, config);
					break;
			}

			if (action.effect != null)
			{
				foreach (var effect in action.effect)
					yield return playAction(effect);
			}

			float time = getParam(config, "time", 0f);
			if (time > 0)
				yield return new WaitForSeconds(time);
		}

		/// <summary>
		/// The results in to land together on the attack's "hit" frame, or after param hit seconds
		/// when the model has no such event.
		/// </summary>
		private IEnumerator attack(ActionInfo action, ActionConfigInfo config)
		{
			Unit actor = Map.Instance.GetUnitById(action.id);
			if (actor != null && actor.Properties.IsAlive)
			{
				Unit target = action.to != null && action.to.Length > 0 ? Map.Instance.GetUnitById(action.to[0].id) : null;
				if (target != null)
				{
					var toward = target.Transform.position - actor.Transform.position;
					if (toward != Vector3.zero)
						actor.Transform.forward = toward;

					if (actor.Properties.IsSelf)
						Hud.TargetStatePanel.Unit = target;
				}

				castSkill(actor, (int)action.val);
				actor.Animation.PlayAttack();
				yield return waitHit(actor, getParam(config, "hit", DefaultHitTime));
			}

			if (action.to != null)
			{
				foreach (var result in action.to)
					yield return playAction(result);
			}
		}

		private void castSkill(Unit actor, int skillId)
		{
			if (skillId == 0)
				return;

			UnitSkill skill = actor.Skills.GetSkillByInitialId(skillId);
			if (skill != null)
				skill.Cast();

			SkillVO skillVO = skill != null ? skill.Info : StaticHttpData.Instance.GetSkill(skillId);
			if (skillVO != null)
				Hud.ShowFloatText(actor, skillVO.name);
		}

		private IEnumerator waitHit(Unit actor, float timeout)
		{
			bool hit = false;
			Action<string> onSignal = name =>
			{
				if (name == HitEvent)
					hit = true;
			};

			AnimationEventSignal signal = actor.Animation.Signal;
			if (signal != null)
				signal.Signaled += onSignal;

			float endTime = Time.time + timeout;
			while (!hit && Time.time < endTime)
				yield return null;

			if (signal != null)
				signal.Signaled -= onSignal;
		}

		/// <summary>
		/// Ends when the mover stands within param distance of the target, or after param timeout
		/// seconds.
		/// </summary>
		private IEnumerator move(ActionInfo action, ActionConfigInfo config)
		{
			Unit actor = Map.Instance.GetUnitById(action.id);
			Unit target = action.to != null && action.to.Length > 0 ? Map.Instance.GetUnitById(action.to[0].id) : null;
			if (actor == null || target == null || !actor.Properties.IsAlive)
				yield break;

			actor.Movement.StopDistance = getParam(config, "distance", DefaultStopDistance);
			actor.Movement.Follow(target, true);

			float endTime = Time.time + getParam(config, "timeout", DefaultMoveTime);
			while (actor != null && actor.Movement.IsMoving && Time.time < endTime)
				yield return null;
		}

		/// <summary>
		/// The handlers that take no time: each changes one unit and shows it over the unit.
		/// </summary>
		private void apply(ActionInfo action, ActionConfigInfo config)
		{
			Unit unit = Map.Instance.GetUnitById(action.id);
			if (unit == null)
				return;

			var properties = unit.Properties;
			switch (config.HandlerId)
			{
				case "hp":
					bool isCrit = getParam(config, "crit", false);
					properties.SetHp(properties.Hp + action.val);
					Hud.ShowFloatText(unit, action.val, isCrit);
					if (isCrit)
						shake();
					break;
				case "dodge":
					Hud.ShowFloatDodge(unit);
					break;
				case "mp":
					properties.SetMp(properties.Mp + action.val);
					Hud.ShowFloatMp(unit, action.val);
					break;
				case "buff":
					addBuff(unit, (int)action.val);
					break;
				case "dead":
					// SetHp(0) sends the death signals when the log kills a unit with hp left.
					if (properties.IsAlive)
						properties.SetHp(0);
					Hud.RefreshTask(properties.Id);
					Map.Instance.RemoveUnit(unit, DeadRemoveDelay);
					break;
				default:
					Debug.LogWarning("[Combat]Unknown handler " + config.HandlerId);
					break;
			}
		}

		private void addBuff(Unit unit, int buffId)
		{
			var buff = unit.Buffs.Add<UnitBuff>(buffId);
			buff.Id = buffId;

			BuffConfigInfo config;
			if (mBuffConfigs.TryGetValue(buffId, out config) && config.Parameter != null && config.Parameter["duration"] != null)
				buff.Duration = config.Parameter["duration"].Value<float>();
		}

		private void shake()
		{
			var cameraShake = FindObjectOfType<CameraShake>();
			if (cameraShake != null)
				cameraShake.Play();
		}

		private static T getParam<T>(ActionConfigInfo config, string key, T defaultValue)
		{
			if (config.Parameter == null)
				return defaultValue;

			JToken value = config.Parameter[key];
			return value == null ? defaultValue : value.Value<T>();
		}

		#endregion
	}
}
