using System;

namespace Galletor.Hunter.Framework.GameTime
{
    /// <summary>
    /// A callback for a moment of server time, in milliseconds (TimeManager.NowServerMs). Once
    /// registered with TimeManager it runs on the first frame at or after that moment, once.
    /// </summary>
    public class Alarm
    {
        public long Time { get; private set; }

        public Action Callback { get; private set; }

        public Alarm(long time, Action callback)
        {
            Time = time;
            Callback = callback;
        }
    }
}
