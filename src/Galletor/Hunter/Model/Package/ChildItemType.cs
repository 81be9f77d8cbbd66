namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// ItemVO.sub_type values of gems: a skill gem fits only a weapon, one to a weapon.
    /// </summary>
    public enum ChildItemType
    {
        Skill = 2,      //技能宝石
    }
}
