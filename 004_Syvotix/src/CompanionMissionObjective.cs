/*
 * A value type pairing a companion objective's kind and key with its position and interaction
 * radius.
 */
using UnityEngine;

namespace Syvotix
{
    public struct CompanionMissionObjective
    {
        public CompanionObjectiveKind Kind;
        public string Key;
        public Vector2 Position;
        public float InteractionRadius;
    }
}
