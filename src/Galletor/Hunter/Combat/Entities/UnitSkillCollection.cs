/*
 * Builds one UnitSkill component per skill record, stores them in the base ComponentCollection,
 * and looks them up by ini_id. Awake caches the Unit on the same GameObject, and Initialize passes
 * it as the owner, so Initialize must run after Awake.
 */
using System.Linq;
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
	using Galletor.Hunter.Framework.Common;
	using Galletor.Hunter.Model.VO.Common;
	
	public class UnitSkillCollection : ComponentCollection<UnitSkill>
	{
		#region Constructors

		public UnitSkillCollection()
		{}
		
		#endregion
		
		#region Properties

		protected override string Name	{ get { return "Skills"; } }
		protected Unit		Unit		{ get; private set; }

		#endregion
		#region Methods
		public UnitSkill GetSkillByInitialId(int skillId)
		{
			// Returns the first skill whose ini_id matches, or null when none does.
			return Items.FirstOrDefault(item => item.Info.ini_id == skillId);
		}

		public void Initialize(SkillVO[] skillInfos)
		{
			// Cleared first so that calling Initialize again replaces the skills rather than
			// appending to them.
			Clear();
			
			foreach (var skill in skillInfos)
			{
				var go = new GameObject("Skill");
				var entity = go.AddComponent<UnitSkill>();
				
				entity.Initialize(Unit, skill);
				
				Add(entity);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			
			Unit = GetComponent<Unit>();
		}
		
		#endregion
	}
}
