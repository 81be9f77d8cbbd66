using System;
using System.IO;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.Controller.MainInterface
{
    /// <summary>
    /// 语音. Records the player's voice from the device's microphone into the chat panel's
    /// AudioSource, saves a recording as a WAV file and uploads it for the chat.
    /// </summary>
    public class MicroPhoneController
    {
        #region 单例模式
        public static MicroPhoneController Instance { get { return mInstance; } }

        private static readonly MicroPhoneController mInstance = new MicroPhoneController();
        #endregion

        /// <summary>
        /// A recording is at most MAX_RECORD_TIME seconds of mono sound at FREQUENCY.
        /// </summary>
        private const int MAX_RECORD_TIME = 30;
        private const int FREQUENCY = 8000;

        private string mDevice;

        public bool isRecording { get; private set; }

        /// <summary>
        /// Takes the device's first microphone; false when it has none.
        /// </summary>
        public bool Initilize()
        {
            string[] devices = Microphone.devices;
            if (devices.Length == 0)
            {
                MLogger.Log("no microphone");
                return false;
            }
            mDevice = devices[0];
            return true;
        }

        /// <summary>
        /// Starts recording into audioSource's clip; false when a recording already runs or the
        /// microphone does not start.
        /// </summary>
        public bool StartRecord(AudioSource audioSource)
        {
            if (isRecording)
                return false;
            audioSource.Stop();
            audioSource.clip = Microphone.Start(mDevice, false, MAX_RECORD_TIME, FREQUENCY);
            isRecording = audioSource.clip != null;
            return isRecording;
        }

        /// <summary>
        /// Ends the recording; false when none ran.
        /// </summary>
        public bool StopRecord(AudioSource audioSource)
        {
            if (!isRecording)
                return false;
            Microphone.End(mDevice);
            isRecording = false;
            return true;
        }

        /// <summary>
        /// Writes the first seconds of the recording in audioSource as fileName.wav (16-bit mono
        /// PCM) in the game's data folder.
        /// </summary>
        public void SaveClipData(AudioSource audioSource, string fileName, int seconds)
        {
            AudioClip clip = audioSource.clip;
            if (clip == null)
                return;
            int count = Math.Min(seconds * clip.frequency, clip.samples) * clip.channels;
            float[] samples = new float[Math.Max(count, 0)];
            clip.GetData(samples, 0);
            File.WriteAllBytes(GetVoicePath(fileName), ToWav(samples, clip.channels, clip.frequency));
        }

        /// <summary>
        /// Uploads the saved recording fileName of seconds length to the game server.
        /// </summary>
        public void PostVoice(string fileName, int seconds)
        {
            string path = GetVoicePath(fileName);
            if (!File.Exists(path))
                return;
            WWWForm form = new WWWForm();
            form.AddField("fileName", fileName);
            form.AddField("length", seconds);
            form.AddField("data", Convert.ToBase64String(File.ReadAllBytes(path)));
            HTTP.JsonAct("?act=Chat.uploadVoice", form, (GameResponse ret) =>
            {
                MLogger.Log("voice uploaded: " + fileName);
            }, true, true);
        }

        private static string GetVoicePath(string fileName)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, fileName + ".wav");
        }

        /// <summary>
        /// The samples as a WAV file: the RIFF header, then each sample as a 16-bit integer.
        /// </summary>
        private static byte[] ToWav(float[] samples, int channels, int frequency)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                int dataSize = samples.Length * 2;
                writer.Write(new[] { 'R', 'I', 'F', 'F' });
                writer.Write(36 + dataSize);
                writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)channels);
                writer.Write(frequency);
                writer.Write(frequency * channels * 2);
                writer.Write((short)(channels * 2));
                writer.Write((short)16);
                writer.Write(new[] { 'd', 'a', 't', 'a' });
                writer.Write(dataSize);
                foreach (float sample in samples)
                {
                    writer.Write((short)(Mathf.Clamp(sample, -1f, 1f) * short.MaxValue));
                }
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
