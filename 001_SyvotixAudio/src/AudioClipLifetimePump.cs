/*
 * Keeps AudioClips alive while owners hold them and unloads retired clips once nothing in the
 * scene still uses them. Hold, Release and ReleaseOwner pass owner changes, stamped with real
 * time, into a static ledger and lazily create one hidden persistent pump object. The pump's
 * Update polls the ledger, at most every 0.25 seconds and only while retired clips are pending. It
 * hands the ledger checks for clip liveness and for use by any AudioSource or MvpAudio, plus
 * Resources.UnloadAsset as the unload action.
 */
using System;
using UnityEngine;

namespace Syvotix.Audio
{
    // Periodically probes retired clips and unloads them once no source or mixer references them.
    public sealed class AudioClipLifetimePump : MonoBehaviour
    {
        private static AudioClipRetirementLedger<AudioClip> ledger =
            new AudioClipRetirementLedger<AudioClip>(0.5, 0.25);

        // Diagnostics only; the pure ledger owns safety.
        public static int PendingClipReferences => ledger.PendingRetiredCount;
        public static int TrackedClipReferences => ledger.TrackedClipCount;
        public static int UnloadAssetAPIRequests => ledger.UnloadRequestCount;
        public static int FailedUnloadAPIRequests => ledger.FailedRequestCount;
        private static AudioClipLifetimePump instance;
        private static bool quitting;
        private double nextProbe;
        private static double Now => Time.realtimeSinceStartupAsDouble;

        /// <summary>
        /// Runs before scene load to clear the static state, so the ledger, instance and quitting
        /// flag start fresh even when the domain is not reloaded between play sessions.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Reset()
        {
            ledger = new AudioClipRetirementLedger<AudioClip>(0.5, 0.25);
            instance = null;
            quitting = false;
        }

        private static void Ensure()
        {
            // No pump is created in edit mode or during shutdown, and DontDestroyOnLoad keeps the
            // one pump alive across scene changes.
            if (instance != null || quitting || !Application.isPlaying) return;
            GameObject go = new GameObject("Audio clip lifetime retire pump");
            go.hideFlags = HideFlags.HideInHierarchy;
            DontDestroyOnLoad(go);
            instance = go.AddComponent<AudioClipLifetimePump>();
        }

        public static void Hold(AudioClip clip, object owner)
        {
            // Unity's overloaded null check also rejects destroyed clips here, so only live clips
            // gain an owner.
            if (!Application.isPlaying || clip == null || quitting) return;
            if (!ledger.Acquire(clip, owner, Now)) {
                throw new InvalidOperationException(
                    "An AudioClip being unloaded must be reloaded before ownership is acquired.");
            }
            Ensure();
        }

        public static void Release(AudioClip clip, object owner)
        {
            // ReferenceEquals is used so that a clip Unity has already destroyed can still be
            // released from the ledger.
            if (!Application.isPlaying || quitting || ReferenceEquals(clip, null)) return;
            ledger.Release(clip, owner, Now);
            Ensure();
        }

        public static void ReleaseOwner(object owner)
        {
            if (!Application.isPlaying || quitting) return;
            ledger.ReleaseOwner(owner, Now);
            Ensure();
        }

        private void Update()
        {
            if (quitting || ledger.PendingRetiredCount == 0 || Now < nextProbe) return;
            nextProbe = Now + 0.25;
            // FindObjectsOfTypeAll also returns inactive objects, so sources on disabled objects
            // still keep their clips referenced.
            AudioSource[] sources = Resources.FindObjectsOfTypeAll<AudioSource>();
            MvpAudio[] mixers = Resources.FindObjectsOfTypeAll<MvpAudio>();
            ledger.Process(Now, clip => clip != null, clip => {
                for (int i = 0; i < sources.Length; ++i) {
                    if (sources[i] != null && sources[i].clip == clip) return true;
                }
                for (int i = 0; i < mixers.Length; ++i) {
                    if (mixers[i] != null && mixers[i].ReferencesAudioClip(clip)) return true;
                }
                return false;
            }, clip => Resources.UnloadAsset(clip));
        }

        private void OnApplicationQuit() { quitting = true; }
        /// <summary>
        /// Clearing the instance lets a later Hold or Release call create a new pump.
        /// </summary>
        private void OnDestroy() { if (instance == this) instance = null; }
    }
}
