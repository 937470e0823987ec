using System;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// The local party camera choice (kept in PlayerPrefs) and, per camera owner, the decision to
    /// split the screen. Automatic splits once the party no longer fits the widest shared view
    /// and joins again when it fits comfortably, holding each change for a moment so the camera
    /// does not flicker at the edge.
    /// </summary>
    public sealed class PartyCameraPolicy
    {
        public const string PreferenceKey = "Syvotix.Camera.Mode.v1";
        // The shared camera grows to a half-height of 14 (see FollowSharedPartyCamera).
        const float MaxSharedHeight = 14f, JoinHeight = 12f;
        const double HoldSeconds = 1.0;
        bool split;
        double changedAt = double.NegativeInfinity;

        public static PartyCameraMode Selection
        {
            get
            {
                int stored = PlayerPrefs.GetInt(PreferenceKey, (int)PartyCameraMode.Automatic);
                return Enum.IsDefined(typeof(PartyCameraMode), stored) ? (PartyCameraMode)stored : PartyCameraMode.Automatic;
            }
        }

        public static bool SetSelection(PartyCameraMode mode)
        {
            if (!Enum.IsDefined(typeof(PartyCameraMode), mode)) return false;
            try { PlayerPrefs.SetInt(PreferenceKey, (int)mode); PlayerPrefs.Save(); }
            catch (PlayerPrefsException) { return false; }
            SyvotixSettingsSnapshot.NotifyLocalCommit();
            return true;
        }

        /// <summary>
        /// positions[0..count) are the live party members; viewWidth and viewHeight are the
        /// half-extents of the default shared view. Locked forces a split.
        /// </summary>
        public bool Resolve(PartyCameraMode mode, bool locked, Vector2[] positions, int count, float viewWidth, float viewHeight, double time)
        {
            bool next;
            if (locked || mode == PartyCameraMode.Split) next = true;
            else if (mode == PartyCameraMode.Shared || positions == null || count < 2) next = false;
            else
            {
                float minX = positions[0].x, maxX = minX, minY = positions[0].y, maxY = minY;
                for (int i = 1; i < count && i < positions.Length; i++)
                {
                    minX = Mathf.Min(minX, positions[i].x); maxX = Mathf.Max(maxX, positions[i].x);
                    minY = Mathf.Min(minY, positions[i].y); maxY = Mathf.Max(maxY, positions[i].y);
                }
                float aspect = Mathf.Max(.1f, viewWidth / Mathf.Max(.1f, viewHeight));
                float needed = Mathf.Max((maxY - minY) * .5f + 3f, (maxX - minX) * .5f / aspect + 2f);
                next = split ? needed > JoinHeight : needed > MaxSharedHeight;
                if (next != split && time - changedAt < HoldSeconds) next = split;
            }
            if (next != split) { split = next; changedAt = time; }
            return split;
        }
    }
}
