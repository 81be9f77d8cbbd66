using UnityEngine;

/// <summary>
/// Fires its callback each time exec sees more than delay seconds since the last firing, and stops
/// after repeatCount firings when repeatCount is positive; 0 or -1 repeats until Stop.
/// </summary>
public class Timer
{
    public int currentCount;
    public int repeatCount;
    public float delay;
    private float LastTime = 0;
    private System.Action<Timer> callback = null;
    private bool isStart = false;

    public Timer(float delaySeconds, System.Action<Timer> callback, int repeatCount = -1)
    {
        delay = delaySeconds;
        this.callback = callback;
        this.repeatCount = repeatCount;
        // LastTime starts at construction, not at Start, so after a late Start the first exec may
        // fire at once.
        this.LastTime = Time.time;
    }

    public void Start()
    {
        isStart = true;
    }

    public void Stop()
    {
        isStart = false;
    }

    public void exec(float time)
    {
        if (isStart == false)
            return;

        if ((time - LastTime) > delay)
        {
            if (callback != null)
                callback(this);
            LastTime = time;
            currentCount++;
            // For example, with repeatCount 3 the timer stops itself right after its third
            // callback.
            if (repeatCount > 0 && currentCount >= repeatCount)
            {
                isStart = false;
            }
        }
    }
}
