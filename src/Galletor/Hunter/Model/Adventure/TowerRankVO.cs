namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// One row of a tower floor's ranking: the player and the damage they did to its boss.
    /// </summary>
    public class TowerRankVO
    {
        public string name;
        public long damage;
    }
}
