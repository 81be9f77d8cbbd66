namespace UnityEngine.UI
{
    /// <summary>
    /// White text with a red or a blue outline.
    /// </summary>
    public enum MyTextType
    {
        WriteRed,
        WriteBlue,
    }
}
