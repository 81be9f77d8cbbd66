using System;

namespace Galletor.Hunter.Controller.HUD
{
    /// <summary>
    /// The parts of the HUD a screen shows, combined with |.
    /// </summary>
    [Flags]
    public enum HUDViewState
    {
        None = 0,
        PlayerBar = 1,
        TopBtns = 2,
        Bottom = 4,
    }
}
