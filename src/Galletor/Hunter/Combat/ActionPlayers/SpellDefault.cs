namespace Galletor.Hunter.Combat.ActionPlayers
{
    /// <summary>
    /// The plain attack of a unit that casts no skill: its blade light follows the colour of the
    /// weapon's quality.
    /// </summary>
    public static class SpellDefault
    {
        private static readonly string[] QUALITY_COLORS = { "white", "green", "blue", "purple", "orange", "red" };

        /// <summary>
        /// The effect id of the blade light of a weapon of quality for a unit of sex: "r_dg_" for
        /// men, "w_dg_" for women, then the colour, e.g. r_dg_white. Qualities above red stay red.
        /// </summary>
        public static string GetWeaponEffect(int sex, int quality)
        {
            string prefix = sex == 2 ? "w_dg_" : "r_dg_";
            if (quality < 0)
                quality = 0;
            if (quality >= QUALITY_COLORS.Length)
                quality = QUALITY_COLORS.Length - 1;
            return prefix + QUALITY_COLORS[quality];
        }
    }
}
