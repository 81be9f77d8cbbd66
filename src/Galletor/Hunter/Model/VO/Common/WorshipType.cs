namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// Ranking kinds. The order follows the server's "activitype" codes (0 is none), and a member's
    /// name is what Ranking.main receives as its type.
    /// </summary>
    public enum WorshipType
    {
        none,
        lv,
        likewise,
        mount,
        eternal,
        godhead,
        fight,
    }
}
