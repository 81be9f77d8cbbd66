namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// One row of a damage ranking: who, and how much damage in all.
    /// </summary>
    public class RankListItem
    {
        public string name;
        public long damage;
    }
}
