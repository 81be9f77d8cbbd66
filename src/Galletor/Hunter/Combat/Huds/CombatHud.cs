/*
 * Drives the combat screen's canvas. Awake finds child panels by fixed names, exposes them as
 * properties and builds two stretch panels that hold the floating bars and the floating text. Unit
 * bars are placed by projecting world positions through the combat camera and dividing by the
 * canvas scale. The HUD also manages a boss bar, a map name, a fade mask and a defeat panel. The
 * flags hasBarClear and mAllBarClear are shared between destoryUnitBar's delayed callback and
 * DestoryAllNormalBar, so a pending per-unit removal is dropped after a full clear. The show and
 * move methods rely on the roots and camera cached in Awake.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Combat.Huds
{
	using Galletor.Hunter.Combat.Cameras;
	using Galletor.Hunter.Combat.Data;
	using Galletor.Hunter.Combat.Entities;
	using Galletor.Hunter.Framework.Common;
	using Galletor.Hunter.Framework.Dialog;
	using Galletor.Hunter.Framework.GameTime;
	using Galletor.Hunter.Model.VO.Common;
	using Galletor.Hunter.Util;
	
	public partial class CombatHud : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// Found lazily by GameObject name; Unity's overloaded bool check treats a destroyed HUD as
		/// missing, so the search runs again.
		/// </summary>
		private static CombatHud		_instance;
		/// <summary>
		/// Bars are anchored 2 world units above the entity's position before it is projected.
		/// </summary>
		private readonly Vector3		mFloatOffset	= new Vector3(0, 2, 0);

		/// <summary>
		/// Seconds shown on the defeat panel; BattleFail sets it to 3 and countDownDeadTime
		/// decrements it.
		/// </summary>
		private int currentSecond;
		private bool mNotShowTaskLog;
		/// <summary>
		/// True when DestoryAllNormalBar ran while a delayed destoryUnitBar callback was pending;
		/// that callback then resets both flags and skips its work.
		/// </summary>
		private bool mAllBarClear;
		private bool hasBarClear;

		#endregion

		#region Properties

		public static CombatHud	Instance
		{
			get
			{
				if (!_instance)
				{
					var hud = GameObject.Find("Canvas - CombatHud");

					if (hud)
						_instance = hud.GetComponent<CombatHud>();
				}

				return _instance;
			}
		}
		
		public CombatLogPanel	LogPanel			{ get; private set; }
		public UnitBuffPanel	PlayerBuffPanel		{ get; private set; }
		public UnitSkillPanel	PlayerSkillPanel	{ get; set; }
		public UnitStatePanel	PlayerStatePanel	{ get; private set; }
		public UnitStatePanel	TargetStatePanel	{ get; private set; }

		#endregion

		#region Members
		/// <summary>
		/// The fade is a DOTween tween on the mask material; the yield lets a coroutine resume once
		/// the fade's duration has passed.
		/// </summary>
		public IEnumerator FadeToBlack(float duration)
		{
			mBlackMask.material.DOFade(1, duration);

			yield return new WaitForSeconds(duration);
		}
		public IEnumerator FadeToBright(float duration)
		{
			mBlackMask.material.DOFade(0, duration);

			yield return new WaitForSeconds(duration);
		}

		/// <summary>
		/// Counts as black only above 0.9 alpha, so a mask partway through a fade does not.
		/// </summary>
		public bool IsMaskBlack()
		{
			if(mBlackMask != null && mBlackMask.material != null)
				return mBlackMask.material.color.a > 0.9f;

			return false;
		}
		
		public void SetMapName(string map)
		{
			mMapName.gameObject.SetActive(true);
			
			mMapNameText.text = map;
		}
		/// <summary>
		/// Active godhead state moves the boss bar and map name to fixed positions; otherwise they
		/// return to the positions saved in Awake.
		/// </summary>
		public void SetGodheadState(bool godheadState)
		{
			if (godheadState)
			{
				mBossBar.anchoredPosition3D = new Vector3(0, -204, 0);
				mMapName.anchoredPosition3D = new Vector3(0, -150, 0);
			}
			else
			{
				mBossBar.anchoredPosition3D = mBossBarPos;
				mMapName.anchoredPosition3D = mMapNamePos;
			}
		}

		public void OnDestroy()
		{
			mdeadInfoPanel = transform.Find("deadInfoPanel").gameObject;
			
			mdeadInfoPanel.SetActive(false);

		}
		
		public void ShowCombatResult(CombatLog log)
		{
			if (log == null) return;
			
			LogPanel.ShowReward(log.award, log.packageChange);
			
			if (log.HasCompleteTask)
			{
				var task = Singleton<StaticHttpData>.Instance.GetQuest(log.completeTaskId);
				LogPanel.ShowTaskReward(task, log.taskAward, log.packageChange);
			}
		}
		public void ShowTask(CombatLog log)
		{
			if (log == null) return;

			int lv = 0;

			for (int i = 0; i < log.playerList.Length; i++)
			{
				if (log.currId == log.playerList[i].pid)
				{
					lv = log.playerList[i].lv;
					break;
				}
			}
		}

		/// <summary>
		/// The initial offset is 40 canvas units above the projected point, while MoveUnitBar uses
		/// 80.
		/// </summary>
		public GameObject ShowUnitBar(Entity entity)
		{
			var bar = CreateUnitBar();

			var pos = getScreenPosition(entity);
			
			bar.transform.localPosition = new Vector3(pos.x, pos.y + 40);
			
			return bar;
		}
		public GameObject ShowUnitBossHeadHPbar(Entity entity)
		{
			var bar = CreateUnitBossHeadHPbar();

			var pos = getScreenPosition(entity);
			
			bar.transform.localPosition = new Vector3(pos.x, pos.y + 40);
			
			return bar;
		}
		public GameObject ShowBossUnitBar()
		{
			mNotShowTaskLog = true;
			mBossBar.gameObject.SetActive(true);
			
			return mBossBar.gameObject;
		}

		public void HideBossUnitBar()
		{
			mBossBar.gameObject.SetActive(false);
			mNotShowTaskLog = false;
		}

		public void HideMap()
		{
			mMapName.gameObject.SetActive(false);
		}

		/// <summary>
		/// Calls destoryUnit on every bar under the bar root. It then marks any pending delayed
		/// removal to be dropped and hides the boss bar.
		/// </summary>
		public void DestoryAllNormalBar()
		{
			if (mFloatBarRoot == null) return;
			
			for (int i = 0; i < mFloatBarRoot.childCount; i++)
			{
				var stateBar = mFloatBarRoot.GetChild(i).GetComponent<UnitStateBar>();
				var headPoint = mFloatBarRoot.GetChild(i).GetComponent<UnitHeadPoint>();

				if (stateBar)
				{
					stateBar.destoryUnit();
				}
				
				if (headPoint)
				{
					headPoint.destoryUnit();
				}

			}

			if (hasBarClear)
			{
				mAllBarClear = true;
			}
			
			
			if (mBossBar != null)
			{
				HideBossUnitBar();
			}
		}
		
		/// <summary>
		/// Boss units use BossHeadHPbar and the others use HPbar; the bar matching IsBoss must
		/// already exist.
		/// </summary>
		public void MoveUnitBar(Unit entity)
		{
			var pos = getScreenPosition(entity);
			if (!entity.IsBoss)
			{
				entity.HPbar.transform.localPosition = new Vector3(pos.x, pos.y + 80);
			}
			else
			{
				entity.BossHeadHPbar.transform.localPosition = new Vector3(pos.x, pos.y + 80);
			}
		}

		#endregion

		#region Private
		
		private RectTransform mFloatTextRoot;
		private RectTransform mFloatBarRoot;
		private Image mBlackMask;
		private RectTransform mBossBar;
		private Vector3 mBossBarPos;
		private GameObject mdeadInfoPanel;
		private Text mMapNameText;
		private RectTransform mMapName;
		private Vector3 mMapNamePos;
		private Camera mCombatCamera;
		private Canvas mCanvas;
		private Transform mTransform;
		
		/// <summary>
		/// Every Find here assumes the named child exists. mTransform is set first because
		/// CreateNullPanel parents to it. The sibling indices place the bars at Background's index
		/// and the texts at TaskLogPanel's index, which sets draw order. initializeCamera runs last
		/// because it moves mBossBar.
		/// </summary>
		protected void Awake()
		{
			mTransform = transform;
			mCanvas = GetComponent<Canvas>();
			mCombatCamera = FindObjectOfType<CombatCamera>().GetComponentInChildren<Camera>();

			mFloatTextRoot = CreateNullPanel("FloatTexts");
			mFloatBarRoot = CreateNullPanel("FloatBars");
			mFloatBarRoot.transform.SetSiblingIndex(mTransform.Find("Background").GetSiblingIndex());
			mFloatTextRoot.transform.SetSiblingIndex(mTransform.Find("TaskLogPanel").GetSiblingIndex());
			
			mBlackMask = mTransform.Find("Image - FadeMask").GetComponent<Image>();
			mBlackMask.color = Color.black;
			// A copy of the material, so the fades change only this mask and not a shared
			// material.
			mBlackMask.material = new Material(mBlackMask.materialForRendering);
		
			mBlackMask.gameObject.SetActive(true);

            mBossBar = mTransform.Find("BossHpBar").GetComponent<RectTransform>();
			mBossBarPos = mBossBar.anchoredPosition3D;

			PlayerStatePanel = transform.Find("UnitStatePanel - Player").GetComponent<UnitStatePanel>();
			TargetStatePanel = transform.Find("UnitStatePanel - Target").GetComponent<UnitStatePanel>();
			PlayerBuffPanel = transform.Find("UnitBuffPanel - Player").GetComponent<UnitBuffPanel>();
			PlayerSkillPanel = transform.Find("UnitSkillPanel - Player").GetComponent<UnitSkillPanel>();
			LogPanel = transform.Find("CombatLogPanel").GetComponent<CombatLogPanel>();
			
			mMapName =	mTransform.Find("Background/Image - MapBackground").GetComponent<RectTransform>();
			mMapNamePos = mMapName.anchoredPosition3D;
			mMapNameText = mTransform.Find("Background/Image - MapBackground/Text").GetComponent<Text>();

			mdeadInfoPanel = transform.Find("deadInfoPanel").gameObject;
			mdeadInfoPanel.SetActive(false);
			mMapName.gameObject.SetActive(false);

			initializeCamera();
		}

		/// <summary>
		/// Zero offsets and anchors from 0 to 1 make the panel fill its parent.
		/// </summary>
		private RectTransform CreateNullPanel(string name)
		{
			var rect = new GameObject(name).AddComponent<RectTransform>();

			rect.localPosition = Vector3.zero;
			rect.SetParent(mTransform, false);
			rect.pivot = Vector2.zero;
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;

			return rect;
		}
		/// <summary>
		/// Loads the prefab from Resources on every call; scale is reset to one after parenting
		/// because SetParent keeps the world transform.
		/// </summary>
		private GameObject CreateUnitBar()
		{
			var ori = Resources.Load<GameObject>("Prefabs/Huds/UnitStateBar");
			var bar = Instantiate(ori);
			
			bar.transform.SetParent(mFloatBarRoot);
			bar.transform.localScale = Vector3.one;
			
			return bar;
		}
		private GameObject CreateUnitBossHeadHPbar()
		{
			var ori = Resources.Load<GameObject>("Prefabs/Huds/UnitHeadPoint");
			var bar = Instantiate(ori);
			
			bar.transform.SetParent(mFloatBarRoot);
			bar.transform.localScale = Vector3.one;
			
			return bar;
		}

		private GameObject CreateFloatTextImg()
		{
			var ori = Resources.Load<GameObject>("Prefabs/Huds/FloatTextImg");
			var bar = Instantiate(ori);
			
			bar.transform.SetParent(mFloatTextRoot);
			bar.transform.localScale = Vector3.one;
			
			return bar;
		}

		private Text createFloatText()
		{
			var ori = Resources.Load<GameObject>("Prefabs/Huds/FloatText");
			var obj = Instantiate(ori);
			
			obj.transform.SetParent(mFloatTextRoot);
			obj.transform.localScale = Vector3.one;
			
			var text = obj.GetComponent<Text>();
			
			return text;
		}

		/// <summary>
		/// After 0.8 s, unless a full clear happened meanwhile, a unit with type2 below 3 has the
		/// bar child named pid destroyed. A 0.5 s retry follows while the bar root still holds more
		/// than two children. A type2 of 3 or more hides the boss bar instead.
		/// </summary>
		public void destoryUnitBar( string pid ,  int type2)
		{
			hasBarClear = true;
			
			M6Main.Instance.DelayExecute(0.8f,() =>
			{
				if (mAllBarClear)
				{
					mAllBarClear = false;
					hasBarClear = false;
					return;
				}
          		if (type2 < 3 && mFloatBarRoot.transform.Find(pid) != null)
                {
                    var go = mFloatBarRoot.transform.Find(pid).gameObject;
                    var state  = go.GetComponent<UnitStateBar>();    
                    var head = go.GetComponent<UnitHeadPoint>();

                     if (state)
                     {
                         state.destoryUnit();
                     }

                     if (head)
                         head.destoryUnit();
                     
                     M6Main.Instance.DelayExecute(0.5f, (() =>
                     {
	                     if (mFloatBarRoot.transform.childCount > 2)
		                     destoryUnitBar(pid, type2);
					 }));
                }

                if (type2 >= 3)
                {
                    mNotShowTaskLog = false;
                    mBossBar.gameObject.SetActive(false);
                }
				// Cleared when the callback finishes, whether or not a bar was found.
				hasBarClear = false;
            });
        }

        /// <summary>
        /// Shows the fail dialog and the defeat panel, and starts the countdown display at 3.
        /// </summary>
        public void BattleFail()
        {
	        DialogSystem.Instance.ShowBattleFailDialog();
	        mdeadInfoPanel.SetActive(true);
	        currentSecond = 3;
	        setDeadTimeNum();
        }

		/// <summary>
		/// Dividing by scaleFactor turns screen pixels into canvas units; for example, pixel x 600
		/// at scale 2 becomes 300.
		/// </summary>
		private Vector3 getScreenPosition(Entity entity)
		{
			var offset = entity.Transform.position + mFloatOffset;
			var pos = mCombatCamera.WorldToScreenPoint(offset) / mCanvas.scaleFactor;
			
			return pos;
		}

		private void initializeCamera()
		{
			var camTf = GameObject.Find("UICamera");
			var canvas = GetComponent<Canvas>();

			canvas.worldCamera = camTf.GetComponent<Camera>();
			canvas.renderMode = RenderMode.ScreenSpaceCamera;

            if (Screen.width >= 0.7f * Screen.height)
				canvas.scaleFactor = M6Main.Instance.ScaleFactor;
			else
			{
				canvas.scaleFactor = M6Main.Instance.ScaleFactor;
			}
			// On fringe screens every direct child except those tagged IgnoreFringe is scaled by
			// FringeLocal and shifted 25 units down.
			if (M6Main.IsFringeScreen)
			{
				var rect = GetComponent<RectTransform>();

				for (int i = 0; i < rect.childCount; i++)
				{
					var child = rect.GetChild(i);
					
					if (child.tag == "IgnoreFringe")
						continue;
					
					var ls = child.localScale;
					
					child.localScale = new Vector3()
					{
						x = ls.x * M6Main.FringeLocal.x,
						y = ls.y * M6Main.FringeLocal.y,
						z = ls.z * M6Main.FringeLocal.z,
					};
				
					child.localPosition += 25f * Vector3.down;
					
				}
				
			}
			
			// mBossBarPos was saved before this shift, so SetGodheadState(false) restores the
			// position without the 20-unit offset.
			mBossBar.transform.localPosition += 20f * Vector3.down;
		}
		/// <summary>
		/// Each call decrements the count once, after 0.9 s, and refreshes the display.
		/// </summary>
		private void countDownDeadTime()
		{
			M6Main.Instance.DelayExecute(0.9f, () =>
			{
				currentSecond--;
				setDeadTimeNum();
			});
		}

		#endregion

		
	}
}
