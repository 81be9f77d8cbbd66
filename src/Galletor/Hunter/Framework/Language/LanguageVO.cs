namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// Row of the language table: the text shown for a key of a section (a screen, a dialog, or a
    /// shared group such as "button", "common", "server"). The rows of the "sensitive" section are
    /// the words that names and chat may not hold.
    /// </summary>
    public class LanguageVO
    {
        public string section;
        public string key;
        public string value;
    }
}
