/*
 * Moves a helicopter cursor over 69 map nodes from CampaignEarthAtlas, arranged as 23 regions of 3
 * episodes. Movement is either steered by the player or flown towards a chosen node. Also holds a
 * browser storage backend whose every operation validates the key and then throws outside WebGL,
 * and tracks per-slot lobby readiness bound to input devices.
 */
using System;
using UnityEngine;

namespace Syvotix.Progression
{
    public sealed class HelicopterDeployment
    {
        public const int RegionCount = 23, EpisodeCount = 3, MapCount = 69;
        public Vector2 Position { get; private set; }
        public int SelectedIndex { get; private set; }
        /// <summary>
        /// "Arrived" means within 0.009 of the selected node.
        /// </summary>
        public bool AtDestination => Vector2.Distance(Position, Node(SelectedIndex)) < .009f;
        public int SelectedRegion => SelectedIndex / EpisodeCount;
        public static Vector2 Node(int index) => CampaignEarthAtlas.Node(Mathf.Clamp(index, 0, MapCount - 1));
        public HelicopterDeployment(int index = 0) { SelectedIndex = Mathf.Clamp(index, 0, MapCount - 1); Position = Node(SelectedIndex); }
        /// <summary>
        /// Only sets the target; Advance moves the helicopter.
        /// </summary>
        public bool FlyTo(int index) { if (index < 0 || index >= MapCount) return false; SelectedIndex = index; target = index; return true; }
        public bool FlyToRegion(int region) { if (region < 0 || region >= RegionCount) return false; return FlyTo(region * EpisodeCount); }
        public void Advance(Vector2 controls, float seconds)
        {
            if (!float.IsFinite(seconds) || seconds <= 0f) return;
            // Stick input above 0.2 magnitude (squared 0.04) cancels the autopilot. Both manual
            // and autopilot flight move at 0.31 units per second.
            if (controls.sqrMagnitude > .04f) { target = -1; Position += Vector2.ClampMagnitude(controls, 1f) * (.31f * seconds); }
            else if (target >= 0) Position = Vector2.MoveTowards(Position, Node(target), .31f * seconds);
            Position = new Vector2(Mathf.Clamp(Position.x, .06f, .94f), Mathf.Clamp(Position.y, .12f, .86f));
            // During free flight, the selection snaps to the first episode of a region whose node
            // lies within 0.025. If none is that close, the previous selection is kept.
            if (target < 0) { float best = .025f; int nearest = SelectedRegion; for (int i = 0; i < RegionCount; ++i) { float d = Vector2.Distance(Position, Node(i * EpisodeCount)); if (d < best) { best = d; nearest = i; } } if (nearest != SelectedRegion) SelectedIndex = nearest * EpisodeCount; }
        }
        int target = -1;
    }

    public sealed class HeroCampaignBrowserStorage : IMvpSaveBackend
    {
        public const string OriginPrefix = "SyvotixHeroCampaignShared/v1/";
        /// <summary>
        /// Returns the backend unchanged after a null check.
        /// </summary>
        public static IMvpSaveBackend ForHeroRuns(IMvpSaveBackend backend) => backend ?? throw new ArgumentNullException(nameof(backend));
        static void CheckKey(string key) { if (!CompressedHeroRunSaveBackend.ValidKey(key)) throw new ArgumentException("Invalid hero campaign storage key.", nameof(key)); }
        public string Read(string key) { CheckKey(key); throw new System.PlatformNotSupportedException("Hero campaign browser storage requires a WebGL player."); }
        public void Write(string key, string value) { CheckKey(key); if (value == null) throw new ArgumentNullException(nameof(value)); throw new System.PlatformNotSupportedException("Hero campaign browser storage requires a WebGL player."); }
        public void Delete(string key) { CheckKey(key); throw new System.PlatformNotSupportedException("Hero campaign browser storage requires a WebGL player."); }
    }

    public sealed class LobbyReadinessState
    {
        readonly bool[] ready = new bool[4];
        readonly int[] devices = new int[4];
        public void Reset() { Array.Clear(ready, 0, 4); Array.Clear(devices, 0, 4); }
        /// <summary>
        /// Device 0 is never valid, and a slot counts as ready only for the device that set it.
        /// </summary>
        public bool IsReady(int slot, int device) => slot >= 0 && slot < 4 && device != 0 && ready[slot] && devices[slot] == device;
        public bool Set(int slot, bool value, int device) { if (slot < 0 || slot >= 4 || device == 0) return false; ready[slot] = value; devices[slot] = device; return true; }
        /// <summary>
        /// Only slots 0 to humans−1 are checked, and zero humans counts as all ready.
        /// </summary>
        public bool AllReady(int humans, Func<int, int> device) { if (humans < 0 || humans > 4 || device == null) return false; for (int i = 0; i < humans; ++i) if (!IsReady(i, device(i))) return false; return true; }
    }
}
