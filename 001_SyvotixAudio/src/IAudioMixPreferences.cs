namespace Syvotix.Audio
{
    /// <summary>Minimal player-preference subset required to restore the audio bus mix.</summary>
    public interface IAudioMixPreferences
    {
        /// <summary>
        /// Only the methods needed to restore the volume mix.
        /// </summary>
        bool HasKey(string key);
        /// <summary>
        /// The fallback is returned when the key is absent.
        /// </summary>
        float GetFloat(string key, float fallback);
        int GetInt(string key, int fallback);
        void SetFloat(string key, float value);
        void SetInt(string key, int value);
        /// <summary>
        /// Writes the values set above to storage.
        /// </summary>
        void Save();
    }
}
