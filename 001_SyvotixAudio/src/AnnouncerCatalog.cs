using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.Audio
{
    /// <summary>One arena announcer cue with a Russian and an English clip under SyvotixAudio/.</summary>
    [Serializable]
    public sealed class AnnouncerLine
    {
        public string Id;
        public string RussianResource;
        public string EnglishResource;
        public string Resource(bool russian) { return russian ? RussianResource : EnglishResource; }
    }

    /// <summary>Announcer cues by event key ("first", "headshot", "win"...), read once from Resources/SyvotixAudio/announcer.</summary>
    public static class AnnouncerCatalog
    {
        [Serializable]
        sealed class CatalogData { public AnnouncerLine[] Lines; }
        static Dictionary<string, AnnouncerLine> lines;

        public static bool TryLine(string id, out AnnouncerLine line)
        {
            line = null;
            if (string.IsNullOrEmpty(id)) return false;
            if (lines == null)
            {
                lines = new Dictionary<string, AnnouncerLine>(StringComparer.Ordinal);
                TextAsset asset = Resources.Load<TextAsset>("SyvotixAudio/announcer");
                CatalogData data = asset ? JsonUtility.FromJson<CatalogData>(asset.text) : null;
                if (data != null && data.Lines != null)
                    foreach (AnnouncerLine entry in data.Lines) if (entry != null && !string.IsNullOrEmpty(entry.Id)) lines[entry.Id] = entry;
            }
            return lines.TryGetValue(id, out line);
        }
    }
}
