// Stand-in for the NatCorder video recorder (NatCorderU.Core.Replay): nothing is rendered here, so a recording is an empty .mp4 file.
using System;
using System.IO;
using UnityEngine;

namespace NatCorderU.Docs
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DocAttribute : Attribute
    {
        public readonly string descriptionKey;

        public DocAttribute(string descriptionKey)
        {
            this.descriptionKey = descriptionKey;
        }
    }
}

namespace NatCorderU.Core
{
    public struct Configuration
    {
        public readonly int width;
        public readonly int height;
        public readonly int framerate;

        public Configuration(int width, int height, int framerate = 30)
        {
            this.width = width;
            this.height = height;
            this.framerate = framerate;
        }
    }

    public sealed class Frame
    {
        public long timestamp;
    }

    /// <summary>
    /// The callback is an Action&lt;string&gt;: the game's VideoCallback(string path) lives in the game assembly,
    /// which this one cannot name; a method group such as OnReplay converts to either.
    /// </summary>
    public static class Replay
    {
        static Action<string> videoCallback;

        public static bool IsRecording { get; private set; }

        public static void StartRecording(Camera camera, Configuration configuration, Action<string> videoCallback)
        {
            Replay.videoCallback = videoCallback;
            IsRecording = true;
        }

        /// <summary>Writes the (frameless) recording to an empty .mp4 under persistentDataPath and hands its path to the callback.</summary>
        public static void StopRecording()
        {
            IsRecording = false;
            Directory.CreateDirectory(Application.persistentDataPath);
            string path = Path.Combine(Application.persistentDataPath, "recording_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".mp4");
            File.WriteAllBytes(path, new byte[0]);
            videoCallback(path);
        }
    }
}
