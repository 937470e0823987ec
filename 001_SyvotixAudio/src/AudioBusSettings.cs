/*
 * Stores and mixes five audio bus levels (volume plus mute flag) and persists them through an
 * IAudioMixPreferences store. Load reads every bus value once, and the setters write back to the
 * store, call Save and raise Changed only when a value really differs. OutputGain multiplies each
 * bus by the level at index 0 and treats a muted bus as zero. Master is read from and written to
 * LegacyMasterVolumeKey, and every other key is built from Prefix and the lower-cased bus name.
 */
using System;

namespace Syvotix.Audio
{
    /// <summary>
    /// Deterministic bus mix model.
    ///
    /// Every non-master bus is scaled by the Master level. Muting is
    /// non-destructive: the stored volume is kept while muted.
    ///
    /// Migration: Master is the pre-existing MVP volume key, preserving current
    /// configuration while new buses receive namespaced keys.
    /// </summary>
    public sealed class AudioBusSettings
    {
        public const string LegacyMasterVolumeKey = "audio.mvp.masterVolume";
        public event Action Changed;
        /// <summary>
        /// Namespaced key root, so Music would map to "audio.mix.v1.music.volume" and
        /// "audio.mix.v1.music.muted".
        /// </summary>
        private const string Prefix = "audio.mix.v1.";
        private readonly IAudioMixPreferences preferences;
        /// <summary>
        /// Indexed by the bus cast to int; Check keeps every index within 0..4 to match the size of
        /// 5.
        /// </summary>
        private readonly float[] volumes = new float[5];
        private readonly bool[] muted = new bool[5];

        private AudioBusSettings(IAudioMixPreferences store)
        {
            preferences = store;
        }

        public static AudioBusSettings Load(IAudioMixPreferences store)
        {
            if (store == null) throw new ArgumentNullException("store");
            AudioBusSettings result = new AudioBusSettings(store);
            foreach (MvpAudioBus bus in Enum.GetValues(typeof(MvpAudioBus))) {
                float fallback = DefaultVolume(bus);
                // A stored NaN or infinity falls back to the bus default, while an out-of-range
                // number is clamped to 0..1.
                result.volumes[(int)bus] = Sanitize(
                    store.GetFloat(VolumeKey(bus), fallback), fallback);
                // Only a stored 1 counts as muted; a missing key or any other integer reads as
                // unmuted.
                result.muted[(int)bus] = store.GetInt(MuteKey(bus), 0) == 1;
            }
            return result;
        }

        public static float DefaultVolume(MvpAudioBus bus)
        {
            Check(bus);
            return bus == MvpAudioBus.Master ? 0.8f : 1f;
        }

        public static string VolumeKey(MvpAudioBus bus)
        {
            Check(bus);
            return bus == MvpAudioBus.Master ? LegacyMasterVolumeKey :
                Prefix + bus.ToString().ToLowerInvariant() + ".volume";
        }

        public static string MuteKey(MvpAudioBus bus)
        {
            Check(bus);
            return Prefix + bus.ToString().ToLowerInvariant() + ".muted";
        }

        public float GetVolume(MvpAudioBus bus)
        {
            Check(bus);
            return volumes[(int)bus];
        }

        public bool IsMuted(MvpAudioBus bus)
        {
            Check(bus);
            return muted[(int)bus];
        }

        public float OutputGain(MvpAudioBus bus)
        {
            Check(bus);
            // Master returns its own level, and other buses are scaled by it, so Master 0.8 with a
            // bus at 0.5 gives 0.4. Muting index 0 makes every result 0, while the stored volumes
            // stay untouched.
            return bus == MvpAudioBus.Master ?
                   (muted[0] ? 0f : volumes[0]) :
                   (muted[0] ? 0f : volumes[0]) *
                   (muted[(int)bus] ? 0f : volumes[(int)bus]);
        }

        public void SetVolume(MvpAudioBus bus, float value)
        {
            Check(bus);
            // Here NaN or infinity becomes 0 rather than the default, and 1.7 clamps to 1.
            value = Sanitize(value, 0f);
            // The comparison uses the sanitized value, so resending an equal or clamped-equal
            // level skips the write, the Save and the event.
            if (volumes[(int)bus] == value) return;
            volumes[(int)bus] = value;
            preferences.SetFloat(VolumeKey(bus), value);
            preferences.Save();
            if (Changed != null) Changed();
        }

        public void SetMuted(MvpAudioBus bus, bool value)
        {
            Check(bus);
            if (muted[(int)bus] == value) return;
            muted[(int)bus] = value;
            preferences.SetInt(MuteKey(bus), value ? 1 : 0);
            preferences.Save();
            if (Changed != null) Changed();
        }

        /// <summary>
        /// Unlike the setters, this always writes every key, saves once at the end and raises
        /// Changed even if nothing differed.
        /// </summary>
        public void ResetToDefaults()
        {
            foreach (MvpAudioBus bus in Enum.GetValues(typeof(MvpAudioBus))) {
                volumes[(int)bus] = DefaultVolume(bus);
                muted[(int)bus] = false;
                preferences.SetFloat(VolumeKey(bus), volumes[(int)bus]);
                preferences.SetInt(MuteKey(bus), 0);
            }
            preferences.Save();
            if (Changed != null) Changed();
        }

        private static float Sanitize(float value, float fallback)
        {
            if (float.IsNaN(value) || float.IsInfinity(value)) return fallback;
            return Math.Max(0f, Math.Min(1f, value));
        }

        private static void Check(MvpAudioBus bus)
        {
            if ((int)bus < 0 || (int)bus > 4) throw new ArgumentOutOfRangeException(
                "bus");
        }
    }
}
