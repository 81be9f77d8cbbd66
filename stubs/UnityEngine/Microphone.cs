// Stand-in for UnityEngine.Microphone and the sample access of AudioClip: this machine has no
// recording device, so Microphone.devices is empty, nothing records, and a clip's samples read
// as silence.
using System;

namespace UnityEngine
{
    public static class Microphone
    {
        public static string[] devices => new string[0];
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) => null;
        public static void End(string deviceName) { }
        public static bool IsRecording(string deviceName) => false;
        public static int GetPosition(string deviceName) => 0;
    }

    public static class AudioClipSamples
    {
        /// <summary>AudioClip.GetData: fills data with the clip's samples from offsetSamples (silence here).</summary>
        public static bool GetData(this AudioClip clip, float[] data, int offsetSamples)
        {
            Array.Clear(data, 0, data.Length);
            return true;
        }
    }
}
