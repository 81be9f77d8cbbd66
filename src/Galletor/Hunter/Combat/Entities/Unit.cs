/*
 * Builds a combat unit. Awake attaches the model, mount, animation, properties, buffs, skills,
 * equipment, effect and movement components to the unit's GameObject. Initialize then copies a
 * UnitInfo into the properties. When the requested model id matches the one already loaded,
 * Initialize only refreshes the equipment and the gold effect. Otherwise it loads a new model and
 * mount, either synchronously or as coroutines, and then creates the HP bars through CombatHud.
 * OnDestroy tells any bars it created that the unit is gone.
 */
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Movements;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	public class Unit : Entity
	{
		public UnitStateBar HPbar;
		public UnitHeadPoint BossHeadHPbar;
		private bool IsLoadBar;
		public bool IsBoss
		{ 
			// Units with type2 of 3 or more get the boss head bar and boss bar in Initialize, but
			// only when bars were requested, which is why IsLoadBar is part of the test.
			get { return Properties.type2 >= 3 && IsLoadBar; }

		}
		
		public UnitAnimation Animation { get; private set; }

		public UnitBuffCollection Buffs { get; private set; }

		public UnitEffect Effect { get; private set; }

		public UnitEquipmentCollection Equipments { get; private set; }

		public UnitModel Model { get; private set; }

		public MountModel Mount { get; private set; }

		public UnitMovement Movement { get; private set; }

		public UnitPropertyCollection Properties { get; private set; }

		public UnitSkillCollection Skills { get; private set; }

		/// <summary>
		/// The last flag shows or hides the existing model, HP bar and gold effect. When it is
		/// false, only IsLoadBar is updated and the unit data is left as it was.
		/// </summary>
		public void Initialize(UnitInfo unitInfo, bool sync = false,bool bIsLoadBar= false,bool a=true)
		{
			IsLoadBar = bIsLoadBar;
			if (transform.Find("Model")!=null)
			{
			transform.Find("Model").gameObject.SetActive(a);
			}
			if (HPbar!=null)
            {
				HPbar.gameObject.SetActive(a);
            }
			if (transform.Find("GoldEffect") != null)
			{
				transform.Find("GoldEffect").gameObject.SetActive(a);
			}
			if (a == false)
            {
				return;
            }
			Properties.Id = unitInfo.pid;
			Properties.Name = unitInfo.name;
			Properties.Camp = unitInfo.camp;
			Properties.Hp = unitInfo.hp;
			Properties.MaxHp = unitInfo.mhp;
			Properties.Mp = unitInfo.mp;
			Properties.MaxMp = unitInfo.mp;
			Properties.Level = unitInfo.lv;
			Properties.VipLevel = unitInfo.viplv;
			// Players whose type starts with "man" are male and other players female; every
			// non-player unit is male.
			Properties.Sex = unitInfo.IsPlayer ? (unitInfo.type.StartsWith("man") ? Data.Sex.Male : Data.Sex.Female) : Data.Sex.Male;
			Properties.Icon = unitInfo.icon;

			Properties.LegionName = unitInfo.sociatyName;
			Properties.type2 = unitInfo.type2;
			Properties.Reincarnation = unitInfo.reincarnation;
			Properties.title = unitInfo.title;
			Properties.mount = unitInfo.mount;

			var fad = GameObject.GetComponent<Galletor.Hunter.Combat.Effects.FadeAlphaOnDead>();
			if (fad != null)
			{
				if (Properties.IsPlayer || Properties.IsGodHead)
					fad.Init();
			}

			var weaponId = unitInfo.type;
			// The model resource id is the type string, so a matching ResId means the right model
			// is already loaded and only the gear needs updating.
			if (Model.ResId == weaponId)
			{
				if (Properties.likewise != unitInfo.likewise)
				{
					var art = Framework.Common.Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.likewise);
					// The weapon quality comes from the item with id weaponId; a weaponId of 0
					// gives quality 0.
					var curLevel = unitInfo.weaponId == 0?0: Framework.Common.Singleton<StaticHttpData>.Instance.GetItem(unitInfo.weaponId).quality;
					
					Equipments.InitializeWeapon(new EquipmentInfo(art, curLevel), this);
				}
				if (Properties.eternal != unitInfo.eternal)
                {
					var eternal = Galletor.Hunter.Framework.Common.Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.eternal);
					Equipments.InitializeWing(eternal, this);
                }

				Properties.likewise = unitInfo.likewise;
				Properties.eternal = unitInfo.eternal;
				if (Properties.IsPlayer)
				{
					// For players, type2 0 removes the gold effect and type2 1 adds one if it is
					// missing. The effect is the VFX/u_rf prefab at 0.01 scale, placed 3.1 units
					// up on layer 0.
					if (Properties.type2 == 0 && transform.Find("GoldEffect") != null)
					{
						Destroy(transform.Find("GoldEffect").gameObject);
					}
					else if (Properties.type2 == 1 && transform.Find("GoldEffect") == null)
					{
						var effect = DisplayUtils.CreateUiToParent("VFX/u_rf", transform);
						effect.name = "GoldEffect";
						effect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
						effect.transform.localPosition = new Vector3(0, 3.1f, 0);
						DisplayUtils.SetGameObjectLayer(effect, 0);
					}
				}
				// This early return also skips the HP bar setup below, so a reused model keeps
				// whatever bars it already has.
				return;
			}
			else
			{
				Properties.likewise = unitInfo.likewise;
				Properties.eternal = unitInfo.eternal;
				// The rim color sent to the model is black by default, orange for type2 1 and
				// purple for type2 2; only the async Load uses it.
				var fullFillRim = Color.black;
				
				if (Properties.type2 ==1)
				{
					fullFillRim = new Color(1f,0.65f,0.44f);
				}
				else if (Properties.type2 ==2)
				{
					fullFillRim = new Color(0.75f,0.3f,1f);
				}

				if (transform.Find("Model") != null && Properties.IsGodHead)
				{
					// For god heads, the old model child is removed before the new model is
					// loaded.
					DestroyObject(transform.Find("Model").gameObject);
				}

				if (sync)
				{
					Model.LoadSync(weaponId);
					if (unitInfo.mount != 0)
					{
						Mount.LoadSync(unitInfo.mount);
					}
				}
				else
				{
					StartCoroutine(Model.Load(weaponId, Properties.IsGodHead, fullFillRim));
					if (unitInfo.mount != 0)
					{
						// The mount loads as a separate coroutine, so it may finish before or
						// after the model.
						StartCoroutine(Mount.Load(unitInfo.mount));
					}
				}

            }
            // With no CombatHud in the scene, the unit gets no bars.
            if (CombatHud.Instance == null)
            {
                return;
            }

            //hpbar
            if (HPbar == null && Properties.type2 < 3 && IsLoadBar)
            {
				HPbar = CombatHud.Instance.ShowUnitBar(this).GetComponent<UnitStateBar>();
				
				HPbar.Unit = this;
                HPbar.name = Properties.Id;

            }
            else if (Properties.type2 >= 3 && IsLoadBar)
			{
				BossHeadHPbar = CombatHud.Instance.ShowUnitBossHeadHPbar(this).GetComponent<UnitHeadPoint>();
				BossHeadHPbar.name = Properties.Id;

				HPbar = CombatHud.Instance.ShowBossUnitBar().GetComponent<UnitStateBar>();
				HPbar.Unit = this;
			}
		

		

		}
		
        public void RefreshHPBarPos()
        {
            CombatHud.Instance.MoveUnitBar(this);
        }
		

        protected void Awake()
        {
            // UnitModel and UnitAnimation sit on this same GameObject, so the messages each model
            // sends reach UnitAnimation. UnitAnimation's Awake can find this Unit with
            // GetComponent.
            Model = GameObject.AddComponent<UnitModel>();
            Mount = GameObject.AddComponent<MountModel>();
            Animation = GameObject.AddComponent<UnitAnimation>();
            Properties = GameObject.AddComponent<UnitPropertyCollection>();
            Buffs = GameObject.AddComponent<UnitBuffCollection>();
            Skills = GameObject.AddComponent<UnitSkillCollection>();
            Equipments = GameObject.AddComponent<UnitEquipmentCollection>();
            Effect = GameObject.AddComponent<UnitEffect>();
            Movement = GameObject.AddComponent<UnitMovement>();
        }

        protected void Start()
        {
            // The model is usually not bound yet at this point, so this stand request waits in
            // UnitAnimation's queue.
            Animation.PlayStand();
        }

        protected void OnDestroy()
        {
            if (HPbar != null)
            {
                HPbar.destoryUnit();

            }
			if (BossHeadHPbar != null)
            {
				BossHeadHPbar.destoryUnit();
            }


        }
    }
}
