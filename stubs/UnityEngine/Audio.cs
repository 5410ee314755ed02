// Stand-in for the Unity engine (audio clips and sources, asset bundles): clips hold their
// samples; a source plays nothing but keeps its clip, volume and pitch.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float[] data = Array.Empty<float>();

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new() { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        public bool SetData(float[] samplesData, int offsetSamples)
        {
            Array.Copy(samplesData, 0, data, offsetSamples * channels, Math.Min(samplesData.Length, data.Length - offsetSamples * channels));
            return true;
        }

        public bool GetData(float[] samplesData, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, samplesData, 0, Math.Min(samplesData.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public float time;

        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    /// <summary>An asset bundle read from a stream; only data that starts with the bundle signature
    /// is accepted, and the stand-in finds no assets in it.</summary>
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromStream(Stream stream)
        {
            var header = new byte[7];
            if (stream == null || stream.Read(header, 0, header.Length) < header.Length) return null;
            return Encoding.ASCII.GetString(header) == "UnityFS" ? new AssetBundle() : null;
        }

        public T LoadAsset<T>(string name) where T : Object => null;

    }
}
