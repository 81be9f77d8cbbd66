using System;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// Waits that views hold by fixed seconds, run on the game's frames (M6Main).
    /// </summary>
    public class HardCodeProcessor : Singleton<HardCodeProcessor>
    {
        public void DelayExecute(float delay, Action action)
        {
            M6Main.Instance.DelayExecute(delay, action);
        }
    }
}
