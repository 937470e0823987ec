// Stand-in for the Unity engine: audio. AudioClip keeps real sample data; AudioSource plays nothing but keeps its values and follows
// its play position on the DSP clock (AudioSettings.dspTime, the player's clock), so isPlaying ends when a clip would have ended.
using System;
using System.Text;

namespace UnityEngine
{

    public partial class AudioClip : Object
    {
        float[] m_Data = Array.Empty<float>();
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("Length, channels and frequency must be greater than zero.");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_Data = new float[lengthSamples * channels] };
        }
        public bool SetData(float[] data, int offsetSamples)
        {
            if (m_Data.Length == 0) return false;
            for (int i = 0; i < data.Length; i++) m_Data[(offsetSamples * channels + i) % m_Data.Length] = data[i];
            return true;
        }
        // 16-bit PCM or 32-bit float WAV files from the Resources folders.
        internal static AudioClip FromWav(byte[] wav, string name)
        {
            if (wav.Length < 12 || Encoding.ASCII.GetString(wav, 0, 4) != "RIFF" || Encoding.ASCII.GetString(wav, 8, 4) != "WAVE") return null;
            int pos = 12, format = 0, ch = 0, rate = 0, bits = 0;
            while (pos + 8 <= wav.Length)
            {
                string id = Encoding.ASCII.GetString(wav, pos, 4); int size = BitConverter.ToInt32(wav, pos + 4); pos += 8;
                if (id == "fmt ") { format = BitConverter.ToInt16(wav, pos); ch = BitConverter.ToInt16(wav, pos + 2); rate = BitConverter.ToInt32(wav, pos + 4); bits = BitConverter.ToInt16(wav, pos + 14); }
                else if (id == "data" && ch > 0)
                {
                    int width = bits / 8, count = Math.Min(size, wav.Length - pos) / width; if (count < ch) return null;
                    var data = new float[count - count % ch];
                    for (int i = 0; i < data.Length; i++)
                        data[i] = format == 3 && bits == 32 ? BitConverter.ToSingle(wav, pos + i * 4) : bits == 16 ? BitConverter.ToInt16(wav, pos + i * 2) / 32768f : bits == 8 ? (wav[pos + i] - 128) / 128f : 0f;
                    AudioClip clip = Create(name, data.Length / ch, ch, rate, false); clip.SetData(data, 0); return clip;
                }
                pos += size + (size & 1);
            }
            return null;
        }
    }

    public static partial class AudioSettings
    {
        /// <summary>
        /// This clock is real time since startup, unlike Unity, where dspTime counts the samples
        /// the audio hardware has processed.
        /// </summary>
        public static double dspTime => Time.realtimeSinceStartupAsDouble;
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public partial class AudioSource : Behaviour
    {
        double m_StartDsp = -1; float m_PausedAt = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;

        // Seconds into the clip at the current DSP time; a looping clip wraps.
        float Position
        {
            get
            {
                if (m_PausedAt >= 0) return m_PausedAt;
                if (m_StartDsp < 0 || clip == null || !clip) return 0f;
                double t = (AudioSettings.dspTime - m_StartDsp) * pitch;
                if (t < 0) return 0f;
                return loop && clip.length > 0 ? (float)(t % clip.length) : (float)Math.Min(t, clip.length);
            }
        }
        public bool isPlaying => m_StartDsp >= 0 && m_PausedAt < 0 && clip != null && clip && (loop || (AudioSettings.dspTime - m_StartDsp) * pitch < clip.length);
        public float time { get => Position; set { if (m_PausedAt >= 0) m_PausedAt = value; else if (m_StartDsp >= 0) m_StartDsp = AudioSettings.dspTime - value / Math.Max(pitch, 0.0001f); } }
        public int timeSamples { get => clip ? (int)(Position * clip.frequency) : 0; set { if (clip) time = (float)value / clip.frequency; } }
        public void Play() { m_PausedAt = -1; m_StartDsp = AudioSettings.dspTime; }
        /// <summary>
        /// The delay is ignored and the clip starts at once, unlike Unity, where this overload
        /// waits the given number of samples at a 44100 Hz reference rate.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayScheduled(double time) { m_PausedAt = -1; m_StartDsp = time; }
        public void Stop() { m_StartDsp = -1; m_PausedAt = -1; }
        public void Pause() { if (isPlaying) m_PausedAt = Position; }
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object { }
}
