/*
 * Shows short speech lines above actors and rations them with two clocks: a shared gate that lets
 * any actor start a line only 1.35 s after the previous one, and a 5.5 s gate for each actor.
 * Every entry point goes through Ready. Ready also requires the actor to be on screen in at least
 * one player view, and it creates the bubble component on demand. Show then stores the text, sets
 * an unscaled display deadline, publishes a subtitle and pushes both gates forward. A static
 * session epoch marks bubbles from an earlier session as stale, and each one clears itself the
 * next time Ready sees it.
 */
using System.Collections.Generic;
using Syvotix.Audio;
using UnityEngine;

namespace Syvotix
{
    /// <summary>Presence bubble with a fixed 5.5 s per-actor cadence after drawing.</summary>
    public sealed class RuntimeBotQuip : MonoBehaviour
    {
        public const float GlobalPauseSeconds = 1.35f;
        public const float ActorPauseSeconds = 5.5f;
        /// <summary>
        /// Scaled Time.time before which no actor may start a line; all bubbles share it, and each
        /// Show moves it.
        /// </summary>
        static float globalNextAllowed;
        /// <summary>
        /// Last Time.time read by Ready, with -1 meaning not read yet. A later reading that is
        /// smaller means the clock went back, so Ready resets the session.
        /// </summary>
        static float lastClock = -1f;
        /// <summary>
        /// ResetSession increments this. A bubble whose own epoch differs is treated as blank, and
        /// its next Ready wipes it.
        /// </summary>
        static int sessionEpoch;
        string line;
        string spokenLine;
        string speechEventId;
        string lastVoiceId;
        float until, nextAllowed;
        int epoch;
        readonly BotQuipHistory actorHistory = new BotQuipHistory(4);
        static readonly BotQuipHistory globalHistory = new BotQuipHistory(8);
        /// <summary>
        /// Empty once the unscaled deadline passes or the session epoch changes, so stale text
        /// stays hidden even before Ready wipes the bubble; SpokenLine and SpeechEventId follow it.
        /// </summary>
        public string Line { get { return epoch == sessionEpoch && Time.unscaledTime < until ? line : ""; } }
        public string SpokenLine { get { return string.IsNullOrEmpty(Line) ? "" : spokenLine ?? ""; } }
        public string SpeechEventId { get { return string.IsNullOrEmpty(Line) ? null : speechEventId; } }
        public BotFaction LastFaction { get; private set; }
        public BotQuipContext LastContext { get; private set; }

        static IEnumerable<Camera> Views(PrototypeActor actor)
        {
            var game = actor.GetComponentInParent<PrototypeGameSession>();
            if (game && game.Run != null && game.UsesSplitScreen)
            {
                Camera previous = null;
                // In split screen, only attached non-companion player slots count; their cameras
                // decide visibility.
                for (int slot = 0; slot < game.PlayerCount; slot++) if (!game.Run.IsPlayerDetached(slot) && !game.IsCompanion(slot))
                    {
                        var camera = game.CameraForPlayer(slot);
                        // Skips a camera equal to the one just yielded, so consecutive slots that
                        // share a camera test it only once.
                        if (camera && camera != previous && camera.isActiveAndEnabled) { previous = camera; yield return camera; }
                    }
            }
            else if (Camera.main) yield return Camera.main;
        }

        static Vector3 ViewPoint(Camera camera, Vector3 position)
        {
            var pixel = camera.GetComponent<MvpPixelCamera>();
            return pixel ? pixel.WorldToViewport(position) : camera.WorldToViewportPoint(position);
        }

        static bool InView(Vector3 point)
        {
            // z > 0 keeps points in front of the camera; x and y must lie in the 0..1 viewport
            // square, edges included.
            return point.z > 0f && point.x >= 0f && point.x <= 1f && point.y >= 0f && point.y <= 1f;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        public static void ResetSession()
        { globalNextAllowed = 0f; lastClock = -1f; globalHistory.Clear(); sessionEpoch++; }

        static bool Ready(PrototypeActor actor, out RuntimeBotQuip bubble)
        {
            bubble = null;
            if (!actor || !actor.Alive || !actor.gameObject.activeInHierarchy) return false;
            float now = Time.time;
            if (lastClock > now) ResetSession();
            lastClock = now;
            if (now < globalNextAllowed) return false;
            bool inspectable = false;
            bool visible = false;
            foreach (var camera in Views(actor))
            {
                inspectable = true;
                if (!InView(ViewPoint(camera, actor.transform.position))) continue;
                visible = true;
                break;
            }
            // With no usable camera the visibility test is skipped; with at least one, the actor
            // must be inside some view.
            if (inspectable && !visible) return false;
            bubble = actor.GetComponent<RuntimeBotQuip>();
            // Even CanSay reaches this step, so a mere query can add the component to the actor.
            if (!bubble) bubble = actor.gameObject.AddComponent<RuntimeBotQuip>();
            if (bubble.epoch != sessionEpoch)
            {
                bubble.epoch = sessionEpoch; bubble.nextAllowed = 0f; bubble.until = 0f;
                bubble.line = bubble.spokenLine = bubble.speechEventId = bubble.lastVoiceId = null;
                bubble.actorHistory.Clear();
            }
            return now >= bubble.nextAllowed;
        }

        public static bool Request(PrototypeActor actor, BotFaction faction, BotQuipContext context, bool russian)
        {
            if (!RuntimeActorSpeech.MatchesFaction(actor, faction)) return false;
            RuntimeBotQuip bubble;
            if (!Ready(actor, out bubble)) return false;
            // Both histories record the choice before the voice cue is tried, so it counts even if
            // no audio plays.
            var selected = BotQuipCatalog.Choose(faction, context, bubble.actorHistory, globalHistory);
            bubble.actorHistory.Remember(selected.Id); globalHistory.Remember(selected.Id);
            float duration;
            string spoken = null, eventId = null;
            ActorVoiceRecord voice;
            // When a recorded cue plays, its text and event id are kept, and lastVoiceId is handed
            // back on the next request; otherwise duration stays 0.
            if (RuntimeActorSpeech.TryPlayBotCue(actor, faction, context, bubble.lastVoiceId, out voice, out duration))
            { spoken = voice.Text(russian); eventId = bubble.lastVoiceId = voice.EventId; }
            bubble.LastFaction = faction; bubble.LastContext = context;
            bubble.Show(selected.Text(russian), duration, spoken, eventId);
            return true;
        }

        public static void Say(PrototypeActor actor, string text)
        {
            TrySay(actor, text);
        }

        public static bool CanSay(PrototypeActor actor)
        {
            return Ready(actor, out _);
        }

        /// <summary>Single-gated authored/boss text; returns false without changing the cadence.</summary>
        public static bool TrySay(PrototypeActor actor, string text, float spokenDuration = 0f)
        {
            RuntimeBotQuip bubble;
            if (string.IsNullOrWhiteSpace(text) || !Ready(actor, out bubble)) return false;
            bubble.Show(text, spokenDuration);
            return true;
        }

        internal static bool TrySayRecorded(PrototypeActor actor, string text, string eventId, float duration)
        {
            RuntimeBotQuip bubble;
            if (string.IsNullOrWhiteSpace(text) || !Ready(actor, out bubble)) return false;
            bubble.lastVoiceId = eventId;
            bubble.Show(text, duration, text, eventId);
            return true;
        }

        void Show(string text, float spokenDuration = 0f, string spoken = null, string eventId = null)
        {
            spokenLine = spoken; speechEventId = eventId;
            // A distinct spoken line is shown above the catalog text, joined by a newline; missing
            // or identical speech shows the text once.
            line = string.IsNullOrEmpty(spoken) || spoken == text ? text : spoken + "\n" + text;
            // Display time is the longer of a length-based 2.1..2.8 s and the audio length plus
            // 0.2 capped at 8. For example, 40 characters give 1.4 + 0.72 = 2.12 s, but a 3 s cue
            // gives 3.2 s.
            until = Time.unscaledTime + Mathf.Max(Mathf.Clamp(1.4f + line.Length * 0.018f, 2.1f, 2.8f),
                Mathf.Clamp(spokenDuration + .2f, 0f, 8f));
            var game = GetComponentInParent<PrototypeGameSession>();
            var audio = game ? game.GetComponentInChildren<MvpAudio>(true) : null;
            if (audio) audio.PublishSubtitle(string.IsNullOrEmpty(spoken) ? text : spoken,
                until - Time.unscaledTime);
            // The gates use scaled Time.time while the display uses unscaled time, so a paused
            // game holds back the next line but still lets the current one expire.
            nextAllowed = Time.time + ActorPauseSeconds;
            globalNextAllowed = Time.time + GlobalPauseSeconds;
        }
    }
}
