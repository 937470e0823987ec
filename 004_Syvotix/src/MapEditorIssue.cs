using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// One finding of map validation: an error blocks a test run, a warning only informs. The
    /// position, when present, is the map point the editor centres on.
    /// </summary>
    public sealed class MapEditorIssue
    {
        public bool Error;
        public string Code, MessageRu, MessageEn;
        public bool HasPosition;
        public Vector2 Position;
    }
}
