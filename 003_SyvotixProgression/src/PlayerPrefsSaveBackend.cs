/*
 * Keeps each save key as a string in Unity PlayerPrefs under a prefix, by default SyvotixMvp/, and
 * calls PlayerPrefs.Save after every write and delete; an absent key reads as null.
 */
using UnityEngine;

namespace Syvotix.Progression
{
    public sealed class PlayerPrefsSaveBackend : IMvpSaveBackend
    {
        private readonly string prefix;

        public PlayerPrefsSaveBackend(string prefix = "SyvotixMvp/")
        {
            this.prefix = prefix;
        }

        public string Read(string key)
        {
            return PlayerPrefs.HasKey(prefix + key) ? PlayerPrefs.GetString(prefix + key) : null;
        }

        public void Write(string key, string value)
        {
            PlayerPrefs.SetString(prefix + key, value);
            PlayerPrefs.Save();
        }

        public void Delete(string key)
        {
            PlayerPrefs.DeleteKey(prefix + key);
            PlayerPrefs.Save();
        }
    }
}
