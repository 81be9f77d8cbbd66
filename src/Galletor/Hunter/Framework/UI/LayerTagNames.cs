namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// Names of the UI root's layers, from the bottom up. The HUD view takes the name of its layer
    /// too, so its buttons are found at "Canvas/HUDLayer/HUDLayer/...".
    /// </summary>
    public static class LayerTagNames
    {
        public const string SceneLayer = "SceneLayer";
        public const string HUDLayer = "HUDLayer";
        public const string DialogLayer = "DialogLayer";
    }
}
