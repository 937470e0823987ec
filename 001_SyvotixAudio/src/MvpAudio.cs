/*
 * Runs all game audio from one Unity component: two looping regional music layers crossfaded
 * between calm and combat, a 16-voice pool for one-shot effects, an actor speech source, an arena
 * announcer, outside sources mixed through named buses, and a subtitle bar. Event ids map to clip
 * names under one Resources folder. Clips load through a cache whose entries are held via
 * AudioClipLifetimePump under a shared owner token. Update recomputes ducking and the combat blend
 * every frame, and ApplyVolumes then pushes every volume. An instance built by CreateOnline stays
 * disabled until ResumeOnlinePlayback binds it to a room, generation, attempt and map, and it can
 * restart its music at the sample phase it would have reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.Audio
{
    /// <summary>
    /// Unity refuses a second instance on one GameObject. Create and CreateOnline also return any
    /// instance already found below the given parent instead of adding another.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class MvpAudio : MonoBehaviour
    {
        /// <summary>
        /// Every clip lookup puts this prefix before the key, so the event "hit" loads the resource
        /// "SyvotixAudio/hit".
        /// </summary>
        const string ResourceRoot = "SyvotixAudio/";
        /// <summary>
        /// Sizes the four parallel voice arrays. PlayClip hard-codes slot 14 as the split between
        /// regular and warning voices, so this limit must stay above 14 for warnings to have any
        /// slot.
        /// </summary>
        const int VoiceLimit = 16;
        /// <summary>
        /// Default minimum gap, in DSP seconds, between two accepted plays of one event id, used by
        /// RepeatFor when an id has no entry of its own: a second "hit" 0.05 s after the first is
        /// dropped.
        /// </summary>
        const double RetriggerSeconds = .06;
        /// <summary>
        /// Update divides unscaled frame time by this value, so the combat blend takes 0.3 s to go
        /// fully from 0 to 1, and the duck level takes 0.3 s to recover upward.
        /// </summary>
        const float FadeSeconds = .30f;
        const float SfxGain = .75f;
        /// <summary>
        /// Music layers are scaled by this value after the bus gain: with the music bus at 1, no
        /// fade, no duck and blend 0, the exploration layer plays at 0.24.
        /// </summary>
        const float MusicGain = .24f;
        /// <summary>
        /// Lookups ignore case. Several ids share one clip: "shoot" and "shotgun" both resolve to
        /// h01_primary, yet each keeps its own retrigger timing and voice cap, because PlayClip
        /// keys those on the event id and not on the resource.
        /// </summary>
        static readonly Dictionary<string, string> Events = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"shoot","h01_primary"},{"hit","hit"},{"explosion","explosion"},{"rescue","rescue"},
            {"checkpoint","checkpoint"},{"portal_shutdown","portal_shutdown"},{"boss_down","boss_down"},
            {"death","death"},{"win","win"},{"menu","menu"},{"reload","reload"},{"empty","empty"},
            {"melee","melee"},{"rustle","rustle"},{"wood_break","wood_break"},{"enemy_shoot","enemy_shoot"},
            {"primary","h13_primary"},{"shotgun","h01_primary"},{"steam","steam"},{"fan","fan"},
            {"drip","drip"},{"pickup","pickup"},{"drop","drop"},
            {"duck","duck"},{"air_burst","air_burst"},{"gloat","gloat"},
            {"metal_break","metal_break"},{"portal_spawn","portal_spawn"},
            {"material.stone.hit","stone_hit_v01"},{"material.wood.break","wood_break"},
            {"hazard.scree.warning","scree_warning_v01"},{"hazard.scree.collapse","scree_collapse_v01"},
            {"hero.H22.dig_contact","dig_v01"},{"hero.H22.craft_complete","craft_v01"},
            {"mechanism.clamp.lock","clamp_v01"},{"material.glass.cut","glass_cut_v01"},
            {"hazard.press.warning","press_warning_v01"},{"hazard.press.impact","press_impact_v01"},
            {"portal.frame.metal_engage","portal_metal_v01"},{"enemy.E02_1.scuttle","small_feet_v01"}
        };
        /// <summary>
        /// Only these ids get hero clips in PlayHero, and the match ignores case. The resource name
        /// is built from the lowercased id, so "h05" and "H05" play the same clip.
        /// ConfiguredHeroCount reports the 26 entries.
        /// </summary>
        static readonly HashSet<string> Heroes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {"H01","H02","H03","H04","H05","H06","H07","H08","H09","H10","H11","H12","H13","H14","H15","H16","H17","H18","H19","H20","H21","H22","H23","H24","H25","H26"};
        /// <summary>
        /// Action names for EquipmentResource and PlayEquipmentAction, matched ignoring case. Many
        /// actions reuse hero or generic clips: Rocket and MicroRocket both play air_burst.
        /// </summary>
        static readonly Dictionary<string, string> EquipmentEvents = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"MachineGun","h03_primary"},{"HornShotgun","h01_primary"},{"Plasma","h23_primary"},
            {"EarthShell","h04_primary"},{"FirePipe","h07_super"},{"IceVolley","h20_primary"},
            {"Rocket","air_burst"},{"Impulse","h02_super"},{"Fists","h21_primary"},{"Drill","melee"},
            {"EnergyBlade","h25_primary"},{"MicroRocket","air_burst"},{"BlockBomb","drop"},
            {"ground_slam","h06_super"},{"drill_contact","dig_v01"},{"boarded","pickup"},{"exited","drop"},
            {"hull_hit","hit"},{"repair_committed","clamp_v01"}};

        /// <summary>
        /// Announcer clips are cached by resource key. announcerLru orders those keys from least to
        /// most recently used, so TryPlayAnnouncer can evict the oldest once more than 8 are
        /// cached.
        /// </summary>
        readonly Dictionary<string, AudioClip> announcerClips = new Dictionary<string, AudioClip>();
        readonly LinkedList<string> announcerLru = new LinkedList<string>();
        /// <summary>
        /// General cache keyed by resource name without the root prefix; regional music and effects
        /// share it. A stored null records a resource known to be missing, so it is not loaded
        /// again. Any clip loaded into it is held under cacheClipOwner.
        /// </summary>
        readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
        /// <summary>
        /// DSP time of the last accepted play for each event id, ignoring case. PlayClip compares
        /// against it to space out repeats, and it is cleared on disable and at level changes.
        /// </summary>
        readonly Dictionary<string, double> lastEvent = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> warned = new HashSet<string>();
        /// <summary>
        /// Seeded from a fresh Guid hash, so variant choices differ between instances. PlayClip
        /// passes it a test that only accepts keys whose clip loads.
        /// </summary>
        readonly SfxVariantSelector soundVariants = new SfxVariantSelector(Guid.NewGuid().GetHashCode());
        AudioSource exploration, combat, announcer;
        readonly AudioSource[] voices = new AudioSource[VoiceLimit];
        /// <summary>
        /// voiceStart, voiceGain and voiceEvent run parallel to voices by slot. The start time
        /// picks the oldest slot to take over, the gain is reapplied by ApplyVolumes, and the event
        /// id is used to count concurrent plays.
        /// </summary>
        readonly double[] voiceStart = new double[VoiceLimit];
        readonly float[] voiceGain = new float[VoiceLimit];
        /// <summary>
        /// Both windows are set from one clip: announcerAvailableAt adds a 0.35 s tail so lines
        /// cannot start back to back, while announcerDuckUntil ends with the clip, so music ducking
        /// lifts before the next line is allowed.
        /// </summary>
        double announcerAvailableAt, announcerDuckUntil;
        bool initialized, combatRequested;
        /// <summary>
        /// blend runs from 0 (calm layer only) to 1 (combat layer only). regionFade scales both
        /// layers during a region change. duck is the music attenuation currently applied. All
        /// three stay within 0..1.
        /// </summary>
        float blend, regionFade = 1f, duck = 1f;
        /// <summary>
        /// DSP time until which a playing warning effect ducks the music.
        /// </summary>
        double duckUntil;
        /// <summary>
        /// Keys of the pair currently assigned. OnEnable reloads the clips from these keys, so a
        /// pair chosen while the component was disabled takes effect on the next enable.
        /// </summary>
        string calmKey = "r01_exploration", combatKey = "r01_combat";
        Coroutine regionChange;
        readonly string[] voiceEvent = new string[VoiceLimit];
        /// <summary>
        /// Created lazily through MixSettings, so bus queries and external registrations work even
        /// before Awake has run.
        /// </summary>
        AudioBusSettings busSettings;
        /// <summary>
        /// Mix state for one outside AudioSource: LocalGain in 0..1 multiplies the bus output gain.
        /// When ReleaseClipWithLevel is set, the source's current clip is held with this object as
        /// owner (HeldClip), level changes tear the binding down, and ReleaseClip is invoked at
        /// that point.
        /// </summary>
        sealed class ExternalBusSource
        {
            public MvpAudioBus Bus;
            public float LocalGain;
            public bool ReleaseClipWithLevel;
            public Action ReleaseClip;
            public AudioClip HeldClip;
        }
        readonly Dictionary<AudioSource, ExternalBusSource> externalBusSources = new Dictionary<AudioSource, ExternalBusSource>();
        /// <summary>
        /// Scratch list that ApplyExternalVolumes reuses, so that destroyed sources are removed
        /// only after the dictionary has been enumerated.
        /// </summary>
        readonly List<AudioSource> removedBusSources = new List<AudioSource>();
        /// <summary>
        /// onlineManaged is set only by CreateOnline. onlineDisposed is set by ClearOnlinePlayback
        /// and is never reset. onlineBound is set by the first successful ResumeOnlinePlayback.
        /// </summary>
        bool onlineManaged, onlineDisposed, onlineBound;
        bool onlineSuspended = true;
        Guid onlineRoom;
        /// <summary>
        /// Together with onlineRoom and onlineMap, these values identify the current online binding
        /// that every online call must match.
        /// </summary>
        uint onlineGeneration, onlineAttempt;
        string onlineMap;
        /// <summary>
        /// Music clock: the DSP time at which both layers were scheduled, the sample they started
        /// from, and the clip length and rate, tagged with the keys they belonged to.
        /// OnlinePhaseSampleAt uses it to work out where playback would be now.
        /// </summary>
        bool musicClockKnown;
        double musicClockStart;
        int musicClockOffset, musicClockSamples, musicClockFrequency;
        string musicClockCalm, musicClockCombat;
        /// <summary>
        /// Owner token for every clip held by the general cache, and for speech and announcer clips
        /// handed over by ReleaseOnlineVoiceCaches. A single ReleaseOwner call on it drops them
        /// all.
        /// </summary>
        readonly object cacheClipOwner = new object();
        AudioSource speech;
        readonly Dictionary<string, AudioClip> speechClips = new Dictionary<string, AudioClip>();
        readonly LinkedList<string> speechLru = new LinkedList<string>();
        Transform speechOwner;
        double speechAvailableAt, speechDuckUntil;
        /// <summary>
        /// The subtitle text stays in place after it expires. CurrentSubtitle hides it once
        /// unscaled time passes subtitleUntil, and subtitlePriority guards replacement while it is
        /// still visible.
        /// </summary>
        string subtitle;
        float subtitleUntil;
        int subtitlePriority;
        GUIStyle subtitleStyle;
        bool subtitleDisplayEnabled;
        /// <summary>
        /// PublishSubtitle does not use this count. It only chooses the bar position in OnGUI and
        /// is clamped to 1..4.
        /// </summary>
        int subtitleViewports = 1;
        public AudioSource AnnouncerSource { get { return announcer; } }
        public string CurrentAnnouncerId { get; private set; }
        /// <summary>
        /// Stays true through the 0.35 s tail after a line ends, not just while the clip sounds.
        /// </summary>
        public bool AnnouncerBusy { get { return initialized && AudioSettings.dspTime < announcerAvailableAt; } }
        /// <summary>
        /// Ducks the music only while the line is still sounding and the announcer bus is not
        /// silent.
        /// </summary>
        bool AudibleAnnouncer { get { return OutputGain(MvpAudioBus.Announcer) > 0f && AudioSettings.dspTime < announcerDuckUntil; } }

        /// <summary>
        /// Priority 32 is more important than speech (48) and effects (96), since lower Unity
        /// priority numbers win. The source is registered as a plain external source at local gain
        /// 0.9, without a clip lease, so ApplyExternalVolumes owns its volume.
        /// </summary>
        void InitializeAnnouncer()
        {
            announcer = MakeSource("Arena announcer", false);
            announcer.priority = 32;
            RegisterExternalSource(announcer, MvpAudioBus.Announcer, .9f);
        }
        /// <summary>
        /// Returns false with duration 0 when speech or an earlier line is still within its window,
        /// the source is gone, the catalog has no such id, or the clip is missing. The language
        /// flag selects the resource key from the catalog record. On success the line restarts the
        /// source and sets both timing windows.
        /// </summary>
        public bool TryPlayAnnouncer(string id, bool russian, out float duration)
        {
            duration = 0f;
            AnnouncerLine record;
            if (!SpeechAvailable || !announcer || !AnnouncerCatalog.TryLine(id, out record)) return false;
            string key = record.Resource(russian);
            AudioClip clip;
            if (!announcerClips.TryGetValue(key, out clip))
            {
                clip = Resources.Load<AudioClip>(ResourceRoot + key);
                if (!clip) { WarnOnce("announcer:" + key, "Missing announcer clip " + key); return false; }
                announcerClips.Add(key, clip); announcerLru.AddLast(key);
                // Eviction starts from the oldest key. A clip now playing on the announcer is
                // moved to the newest end instead of being unloaded. With 9 entries whose oldest
                // is idle, that oldest is unloaded and the cache returns to 8.
                while (announcerLru.Count > 8)
                {
                    string old = announcerLru.First.Value;
                    announcerLru.RemoveFirst();
                    if (announcer.clip == announcerClips[old] && announcer.isPlaying) announcerLru.AddLast(old);
                    else { AudioClip victim = announcerClips[old]; announcerClips.Remove(old); Resources.UnloadAsset(victim); }
                }
            }
            else { announcerLru.Remove(key); announcerLru.AddLast(key); }
            duration = clip.length;
            // The gain goes back to 0.9 through the external-source path, because that path, not
            // ApplyVolumes, sets this source's volume.
            announcer.Stop(); announcer.clip = clip; announcer.pitch = 1f; SetExternalSourceGain(announcer, .9f);
            // Example: a 2.0 s clip started at DSP time 100 keeps the announcer busy until 102.35
            // and ducks the music until 102.0.
            CurrentAnnouncerId = id; announcerAvailableAt = AudioSettings.dspTime + duration + .35;
            announcerDuckUntil = AudioSettings.dspTime + duration; announcer.Play(); return true;
        }
        public void StopAnnouncer()
        {
            if (announcer) { announcer.Stop(); announcer.clip = null; }
            // Zeroing both windows ends AnnouncerBusy and the music ducking at once, so speech can
            // start in the same frame.
            CurrentAnnouncerId = null; announcerAvailableAt = announcerDuckUntil = 0;
        }
        /// <summary>Control-only keys of the two layers currently assigned to playback.</summary>
        public string CurrentCalmKey { get { return calmKey; } }
        public string CurrentCombatKey { get { return combatKey; } }
        public int ConfiguredHeroCount { get { return Heroes.Count; } }

        /// <summary>Master bus volume in 0..1. Listener-only: never feeds simulation.</summary>
        public float Volume { get { return GetBusVolume(MvpAudioBus.Master); } }

        /// <summary>
        /// Searches inactive children as well, and returns whatever instance it finds, which may be
        /// one built by CreateOnline. Otherwise it adds a new child, whose Awake runs once that
        /// child is active in the hierarchy.
        /// </summary>
        public static MvpAudio Create(GameObject parent)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            MvpAudio existing = parent.GetComponentInChildren<MvpAudio>(true);
            if (existing != null) return existing;
            GameObject child = new GameObject("MvpAudio");
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<MvpAudio>();
        }

        /// <summary>
        /// The mix is set up first so that sources and ApplyVolumes can read bus gains. An online
        /// instance skips loading music because ResumeOnlinePlayback supplies it. initialized is
        /// set last, so every method that checks it does nothing until all sources exist.
        /// </summary>
        void Awake()
        {
            InitializeAudioMix();
            for (int i = 0; i < VoiceLimit; i++) voices[i] = MakeSource("SFX " + i, false);
            exploration = MakeSource("R01 Exploration", true);
            combat = MakeSource("R01 Combat", true);
            if (!onlineManaged)
            {
                exploration.clip = Load("r01_exploration");
                combat.clip = Load("r01_combat");
            }
            InitializeSpeech(); InitializeAnnouncer();
            initialized = true; ApplyVolumes();
        }

        /// <summary>
        /// The object is built inactive and activated only after configuration, so the source never
        /// starts with default settings. Sources are 2D with no Doppler. Loops get priority 160 and
        /// one-shots 96, so effects outrank music when Unity runs short of real voices.
        /// </summary>
        AudioSource MakeSource(string objectName, bool loop)
        {
            GameObject go = new GameObject(objectName); go.SetActive(false); go.transform.SetParent(transform, false);
            AudioSource source = go.AddComponent<AudioSource>();
            source.playOnAwake = false; source.loop = loop; source.spatialBlend = 0f; source.dopplerLevel = 0f;
            source.priority = loop ? 160 : 96; go.SetActive(true); return source;
        }

        /// <summary>
        /// Schedules both layers on the same DSP time 0.1 s ahead so that they start in phase.
        /// Online instances return early here because ResumeOnlinePlayback schedules their music
        /// itself.
        /// </summary>
        void OnEnable()
        {
            if (!initialized || onlineManaged) return;
            exploration.clip = Load(calmKey); combat.clip = Load(combatKey); ApplyVolumes();
            double start = AudioSettings.dspTime + .1;
            RecordMusicClock(start);
            if (exploration.clip != null) exploration.PlayScheduled(start);
            if (combat.clip != null) combat.PlayScheduled(start);
        }
        /// <summary>
        /// The online step runs first, while the speech and announcer caches still hold their
        /// clips. Playback then stops, and all cached audio is released last. regionFade returns to
        /// 1 so the next enable is not left silent by an interrupted fade.
        /// </summary>
        void OnDisable()
        {
            if (!initialized) return;
            OnOnlineDisabling();
            StopSpeech(); StopAnnouncer(); SilenceExternalSources();
            if (regionChange != null) { StopCoroutine(regionChange); regionChange = null; }
            regionFade = 1f; exploration.Stop(); combat.Stop();
            foreach (AudioSource voice in voices) voice.Stop(); lastEvent.Clear();
            ReleaseAllCachedAudio();
        }

        /// <summary>
        /// Only records the request. Update then moves blend toward 0 or 1 over FadeSeconds.
        /// </summary>
        public void SetCombat(bool active) { combatRequested = active; }

        /// <summary>
        /// Keys are normalized, so "music.R02.calm" becomes "r02_calm". An unchanged pair returns
        /// true at once. Both clips must load and match in sample count and rate so the two layers
        /// stay phase-aligned. On failure the old pair keeps playing and unused regional clips are
        /// trimmed.
        /// </summary>
        public bool SetRegionMusic(string calm, string intense)
        {
            if (string.IsNullOrWhiteSpace(calm) || string.IsNullOrWhiteSpace(intense)) return false;
            calm = NormalizedMusicKey(calm); intense = NormalizedMusicKey(intense);
            if (calm == calmKey && intense == combatKey) return true;
            AudioClip calmClip = Load(calm), combatClip = Load(intense);
            if (calmClip == null || combatClip == null) { TrimUnusedRegionalMusic(); return false; }
            if (calmClip.samples != combatClip.samples || calmClip.frequency != combatClip.frequency)
            {
                WarnOnce("pair:" + calm, "Unsynchronized regional audio pair: " + calm); TrimUnusedRegionalMusic(); return false;
            }
            calmKey = calm; combatKey = intense;
            if (regionChange != null) StopCoroutine(regionChange);
            // While active, the swap runs through a fade. While inactive, the clips are assigned
            // directly and start on the next OnEnable.
            if (isActiveAndEnabled) regionChange = StartCoroutine(ChangeRegion(calmClip, combatClip));
            else { exploration.clip = calmClip; combat.clip = combatClip; regionFade = 1f; }
            TrimUnusedRegionalMusic();
            return true;
        }

        /// <summary>
        /// Fades out over 0.15 s, swaps the clips while silent, resets the blend to calm, schedules
        /// both layers 0.1 s ahead and fades in over 0.20 s. At 60 fps each fade-out frame removes
        /// about 0.11, so the fade-out takes about 9 frames.
        /// </summary>
        IEnumerator ChangeRegion(AudioClip calm, AudioClip intense)
        {
            while (regionFade > 0f)
            {
                regionFade = Mathf.MoveTowards(regionFade, 0f, Time.unscaledDeltaTime / .15f);
                ApplyVolumes(); yield return null;
            }
            exploration.Stop(); combat.Stop(); exploration.clip = calm; combat.clip = intense; blend = 0f;
            // The old clips left the sources on the line above, so the trim can now release them.
            TrimUnusedRegionalMusic();
            double start = AudioSettings.dspTime + .1;
            RecordMusicClock(start);
            exploration.PlayScheduled(start); combat.PlayScheduled(start);
            while (AudioSettings.dspTime < start) yield return null;
            while (regionFade < 1f)
            {
                regionFade = Mathf.MoveTowards(regionFade, 1f, Time.unscaledDeltaTime / .20f);
                ApplyVolumes(); yield return null;
            }
            regionChange = null;
        }

        /// <summary>Clamped master volume only. No pause, timing, input, ownership or world state changes.</summary>
        public void SetVolume(float value) { SetBusVolume(MvpAudioBus.Master, value); }

        void Update()
        {
            UpdateSpeech();
            // A warning effect ducking to 0.5012 takes precedence. Audible speech or an audible
            // announcer line ducks to 0.6310. Otherwise the target is 1. Each duck term counts
            // only while its bus is audible.
            float target = OutputGain(MvpAudioBus.Sfx) > 0f && AudioSettings.dspTime < duckUntil ? .5012f : ((OutputGain(MvpAudioBus.Voice) > 0f && AudioSettings.dspTime < speechDuckUntil) || AudibleAnnouncer) ? .6310f : 1f;
            // Ducking moves down over 0.015 s, almost at once, but recovers over FadeSeconds.
            duck = Mathf.MoveTowards(duck, target, Time.unscaledDeltaTime / (target < duck ? .015f : FadeSeconds));
            blend = Mathf.MoveTowards(blend, combatRequested ? 1f : 0f, Time.unscaledDeltaTime / FadeSeconds);
            ApplyVolumes();
        }

        /// <summary>
        /// Each layer gets its share of the blend. When the other layer has no clip, the layer
        /// plays at full share. Example: music bus 1, blend 0.5, duck 0.6310 gives each layer 0.24
        /// × 0.6310 × 0.5 ≈ 0.076.
        /// </summary>
        void ApplyVolumes()
        {
            exploration.volume = OutputGain(MvpAudioBus.Music) * MusicGain * regionFade * duck * (combat.clip == null ? 1f : 1f - blend);
            combat.volume = OutputGain(MvpAudioBus.Music) * MusicGain * regionFade * duck * (exploration.clip == null ? 1f : blend);
            // Voices are recomputed from their stored per-event gain, so bus changes also reach
            // effects already playing.
            for (int i = 0; i < voices.Length; i++) voices[i].volume = OutputGain(MvpAudioBus.Sfx) * SfxGain * voiceGain[i];
            if (speech) speech.volume = OutputGain(MvpAudioBus.Voice) * .72f;
            ApplyExternalVolumes();
        }

        public void Play(string eventId)
        {
            // Blank ids are ignored without a warning. Unknown ids warn once per id.
            if (string.IsNullOrWhiteSpace(eventId)) return;
            string resource;
            if (Events.TryGetValue(eventId, out resource)) PlayClip(eventId, resource);
            else WarnOnce("event:" + eventId, "Unknown MVP audio event: " + eventId);
        }

        public void PlayHero(string heroId, bool super = false)
        {
            // A blank or unlisted hero falls back to the generic "explosion" or "shoot" event.
            if (string.IsNullOrWhiteSpace(heroId) || !Heroes.Contains(heroId)) { Play(super ? "explosion" : "shoot"); return; }
            string suffix = super ? "_super" : "_primary";
            // The same string serves as event id and resource, so "H07" with super set plays
            // h07_super and is spaced and capped under that id.
            string eventId = heroId.ToLowerInvariant() + suffix; PlayClip(eventId, eventId);
        }

        /// <summary>
        /// Drops the request before initialization, while disabled, or when the effects bus is
        /// silent. It then applies the retrigger gap, a cap on concurrent voices per id, variant
        /// selection and loading. Only a clip that loads stamps lastEvent, so a missing clip does
        /// not block later attempts.
        /// </summary>
        void PlayClip(string eventId, string resource)
        {
            if (!initialized || !isActiveAndEnabled || OutputGain(MvpAudioBus.Sfx) <= 0f) return;
            double now = AudioSettings.dspTime; bool warning = eventId.EndsWith(".warning", StringComparison.OrdinalIgnoreCase);
            double repeat = RepeatFor(eventId);
            double last;
            if (lastEvent.TryGetValue(eventId, out last) && now - last < repeat) return;
            int active = 0;
            // Counts only slots still playing this id, so a finished voice no longer counts toward
            // the cap.
            for (int i = 0; i < voices.Length; i++) if (voices[i].isPlaying && string.Equals(voiceEvent[i], eventId, StringComparison.OrdinalIgnoreCase)) active++;
            if (active >= CapFor(eventId)) return;
            resource = soundVariants.Select(resource, key => Load(key) != null);
            AudioClip clip = Load(resource); if (clip == null) return;
            lastEvent[eventId] = now;
            int index = -1;
            // Warning events use only slots 14 and 15, and all other events use 0 to 13, so
            // neither group can take over the other's voices.
            int first = warning ? 14 : 0;
            int end = warning ? VoiceLimit : 14;
            for (int i = first; i < end; i++) if (!voices[i].isPlaying) { index = i; break; }
            // When every slot in the range is busy, the one with the earliest start time is taken
            // over. With slot 14 started at 10.0 and slot 15 at 10.4, slot 14 is reused.
            if (index < 0)
            {
                index = first; for (int i = first + 1; i < end; i++) if (voiceStart[i] < voiceStart[index]) index = i;
            }
            AudioSource voice = voices[index]; voice.Stop(); voice.clip = clip;
            voiceGain[index] = EventGain(eventId);
            voice.volume = OutputGain(MvpAudioBus.Sfx) * SfxGain * voiceGain[index];
            // Warnings and portal events keep exact pitch, while every other effect varies by up
            // to 2 % either way.
            voice.pitch = warning || eventId.StartsWith("portal.", StringComparison.OrdinalIgnoreCase) ? 1f : UnityEngine.Random.Range(.98f, 1.02f);
            voiceEvent[index] = eventId;
            // Overlapping warnings keep the music ducked until the later of the two clips ends.
            if (warning) duckUntil = Math.Max(duckUntil, now + clip.length);
            voiceStart[index] = now; voice.Play();
        }

        /// <summary>
        /// Per-event gain under SfxGain, looked up on the lowercased id. Ids not listed, including
        /// hero, equipment and dotted ids, get 0.70. Example: "Drip" gets 0.16, so with the bus at
        /// 1 it plays at 0.75 × 0.16 = 0.12.
        /// </summary>
        static float EventGain(string eventId)
        {
            switch (eventId.ToLowerInvariant())
            {
                case "rustle": case "drip": return .16f;
                case "fan": return .18f;
                case "steam": return .32f;
                case "empty": case "pickup": case "drop": return .40f;
                case "reload": case "enemy_shoot": case "gloat": return .50f;
                case "explosion": case "boss_down": return .90f;
                default: return .70f;
            }
        }

        /// <summary>
        /// A repeat is rejected only when the gap is strictly shorter than this value. Example: a
        /// hazard.scree.warning at 5.0 s blocks another at 5.5 s but accepts one at 5.9 s.
        /// </summary>
        static double RepeatFor(string id)
        {
            switch (id.ToLowerInvariant())
            {
                case "material.wood.break": return .12;
                case "hazard.scree.warning": return .90;
                case "hazard.press.warning": return 1.00;
                case "hazard.scree.collapse": return .35;
                case "hero.h22.dig_contact": return .10;
                case "hero.h22.craft_complete": return .50;
                case "mechanism.clamp.lock": return .30;
                case "material.glass.cut": return .15;
                case "hazard.press.impact": case "enemy.e02_1.scuttle": return .25;
                case "portal.frame.metal_engage": return .70;
                default: return RetriggerSeconds;
            }
        }
        /// <summary>
        /// Caps concurrent voices per id. Unlisted dotted ids, including the "equipment." ids, get
        /// 2. Undotted ids get 14, the whole regular slot range.
        /// </summary>
        static int CapFor(string id)
        {
            switch (id.ToLowerInvariant()) { case "hazard.scree.warning": case "hazard.press.warning": return 1;
                case "material.stone.hit": return 4; case "material.wood.break": case "hero.h22.dig_contact": case "material.glass.cut": return 3; default: return id.Contains(".") ? 2 : 14; }
        }

        /// <summary>
        /// The cast to object separates a stored null, meaning a resource known to be missing, from
        /// a destroyed clip, which Unity's equality also reports as null. The destroyed entry is
        /// removed and its hold released before loading again. A missing resource is stored as null
        /// and warns once.
        /// </summary>
        AudioClip Load(string resource)
        {
            AudioClip cached;
            if (clips.TryGetValue(resource, out cached))
            {
                if ((object)cached == null) return null;
                if (cached) return cached;
                clips.Remove(resource); ReleaseCacheClipIfUnused(cached);
            }
            cached = Resources.Load<AudioClip>(ResourceRoot + resource); clips[resource] = cached;
            if (cached) AudioClipLifetimePump.Hold(cached, cacheClipOwner);
            if (cached == null) WarnOnce("clip:" + resource, "Missing demo AudioClip: " + ResourceRoot + resource);
            return cached;
        }
        void WarnOnce(string key, string message) { if (warned.Add(key)) Debug.LogWarning(message, this); }

        /// <summary>Real AudioClip resource for a weapon display/super action, or null.</summary>
        public static string EquipmentResource(string action)
        {
            string resource;
            // A null action yields null instead of reaching the dictionary lookup.
            return action != null && EquipmentEvents.TryGetValue(action, out resource) ? resource : null;
        }

        public void PlayEquipmentAction(string action)
        {
            string resource = EquipmentResource(action);
            // The event id carries the "equipment." prefix, so a dot is always present: CapFor
            // allows 2 voices and RepeatFor uses the 0.06 s default, counted per action even when
            // actions share a clip.
            if (resource != null) PlayClip("equipment." + action.ToLowerInvariant(), resource);
        }

        AudioBusSettings MixSettings { get { if (busSettings == null) InitializeAudioMix(); return busSettings; } }
        public float GetBusVolume(MvpAudioBus bus) { return MixSettings.GetVolume(bus); }
        public bool IsBusMuted(MvpAudioBus bus) { return MixSettings.IsMuted(bus); }
        public float OutputGain(MvpAudioBus bus) { return MixSettings.OutputGain(bus); }
        public void SetBusVolume(MvpAudioBus bus, float value) { MixSettings.SetVolume(bus, value); }
        public void SetBusMuted(MvpAudioBus bus, bool value) { MixSettings.SetMuted(bus, value); }
        public void ResetAudioMix() { MixSettings.ResetToDefaults(); }
        /// <summary>
        /// Runs at most once. It loads saved levels through the PlayerPrefs adapter and subscribes
        /// to changes; OnDestroy removes that subscription.
        /// </summary>
        void InitializeAudioMix()
        {
            if (busSettings != null) return;
            busSettings = AudioBusSettings.Load(new UnityAudioMixPreferences());
            busSettings.Changed += OnAudioMixChanged;
        }
        void OnAudioMixChanged()
        {
            // When no duck condition holds any more, for example because the ducking bus was just
            // muted, duck snaps to 1 instead of easing back.
            if (!((OutputGain(MvpAudioBus.Sfx) > 0f && AudioSettings.dspTime < duckUntil) || ((OutputGain(MvpAudioBus.Voice) > 0f && AudioSettings.dspTime < speechDuckUntil) || AudibleAnnouncer))) duck = 1f;
            if (initialized) ApplyVolumes();
        }
        /// <summary>
        /// A destroyed or null source throws. Registering a source again updates its entry in
        /// place. Turning the lease off for a source that had one releases its held clip. The
        /// discarded OutputGain call forces the mix settings to exist before the source is bound.
        /// </summary>
        public void RegisterExternalSource(AudioSource source, MvpAudioBus bus, float localGain = 1f, bool releaseClipWithLevel = false, Action releaseClip = null)
        {
            if (!source) throw new ArgumentNullException("source");
            MixSettings.OutputGain(bus); ExternalBusSource state;
            if (!externalBusSources.TryGetValue(source, out state)) { state = new ExternalBusSource(); externalBusSources.Add(source, state); }
            if (state.ReleaseClipWithLevel && !releaseClipWithLevel) { AudioClipLifetimePump.ReleaseOwner(state); state.HeldClip = null; }
            state.Bus = bus; state.LocalGain = LocalGain(localGain); state.ReleaseClipWithLevel = releaseClipWithLevel; state.ReleaseClip = releaseClip;
            RefreshExternalLease(source, state); ApplyExternalSource(source, state);
        }
        /// <summary>
        /// Only leased sources are tracked. When the source's clip reference has changed, the old
        /// hold is dropped and the new clip is held; a null clip leaves nothing held.
        /// </summary>
        void RefreshExternalLease(AudioSource source, ExternalBusSource state)
        {
            if (!state.ReleaseClipWithLevel) return;
            AudioClip current = source ? source.clip : null;
            if ((object)current == (object)state.HeldClip) return;
            AudioClipLifetimePump.ReleaseOwner(state); state.HeldClip = current;
            if (current) AudioClipLifetimePump.Hold(current, state);
        }
        /// <summary>
        /// The entry is removed first. The finally block always stops the source, clears its clip,
        /// zeroes its volume and drops the hold, even when the callback throws, and that failure is
        /// only logged.
        /// </summary>
        void ReleaseExternalBinding(AudioSource source, ExternalBusSource state)
        {
            externalBusSources.Remove(source);
            try { RefreshExternalLease(source, state); if (state.ReleaseClip != null) state.ReleaseClip(); }
            catch (Exception exception) { Debug.LogWarning("External audio lifetime cleanup failed: " + exception.Message, this); }
            finally
            {
                if (source) { source.Stop(); source.clip = null; source.volume = 0f; }
                state.HeldClip = null; AudioClipLifetimePump.ReleaseOwner(state);
            }
        }
        /// <summary>
        /// Iterates over a copy because each release removes an entry. Sources registered without a
        /// lease, such as the announcer, survive level changes.
        /// </summary>
        void ReleaseOwnedExternalSources()
        {
            foreach (KeyValuePair<AudioSource, ExternalBusSource> entry in new List<KeyValuePair<AudioSource, ExternalBusSource>>(externalBusSources))
                if (entry.Value.ReleaseClipWithLevel) ReleaseExternalBinding(entry.Key, entry.Value);
        }
        public void SetExternalSourceGain(AudioSource source, float localGain)
        {
            ExternalBusSource state; if (!source || !externalBusSources.TryGetValue(source, out state)) return;
            state.LocalGain = LocalGain(localGain); ApplyExternalSource(source, state);
        }
        public void UnregisterExternalSource(AudioSource source)
        {
            // The reference check lets a destroyed source still be removed from the dictionary.
            if ((object)source == null) return;
            ExternalBusSource state;
            if (externalBusSources.TryGetValue(source, out state) && state.ReleaseClipWithLevel) ReleaseExternalBinding(source, state);
            else { externalBusSources.Remove(source); if (source) source.volume = 0f; }
        }
        void ApplyExternalSource(AudioSource source, ExternalBusSource state)
        { source.volume = isActiveAndEnabled ? OutputGain(state.Bus) * state.LocalGain : 0f; }
        /// <summary>
        /// Each live source has its lease refreshed before its volume is set, so a clip swapped on
        /// the source since the last frame is held from now on. Destroyed sources are collected and
        /// removed after enumeration.
        /// </summary>
        void ApplyExternalVolumes()
        {
            removedBusSources.Clear();
            foreach (KeyValuePair<AudioSource, ExternalBusSource> entry in externalBusSources)
                if (entry.Key) { RefreshExternalLease(entry.Key, entry.Value); ApplyExternalSource(entry.Key, entry.Value); } else removedBusSources.Add(entry.Key);
            foreach (AudioSource source in removedBusSources)
            {
                ExternalBusSource state;
                if (externalBusSources.TryGetValue(source, out state) && state.ReleaseClipWithLevel) ReleaseExternalBinding(source, state);
                else externalBusSources.Remove(source);
            }
        }
        /// <summary>
        /// Registrations are kept, so the next ApplyVolumes after re-enable restores their levels.
        /// </summary>
        void SilenceExternalSources()
        {
            foreach (KeyValuePair<AudioSource, ExternalBusSource> entry in externalBusSources) if (entry.Key) entry.Key.volume = 0f;
        }
        /// <summary>
        /// NaN and infinity become 0, and other values are clamped, so 1.4 becomes 1.
        /// </summary>
        static float LocalGain(float value) { return float.IsNaN(value) || float.IsInfinity(value) ? 0f : Mathf.Clamp01(value); }
        void OnDestroy()
        {
            // The cache holds are released before unsubscribing and silencing outside sources.
            ReleaseAllCachedAudio();
            if (busSettings != null) busSettings.Changed -= OnAudioMixChanged;
            foreach (KeyValuePair<AudioSource, ExternalBusSource> entry in externalBusSources)
                if (entry.Key) entry.Key.volume = 0f;
            externalBusSources.Clear();
        }
        /// <summary>
        /// Passes every preference call straight through to PlayerPrefs.
        /// </summary>
        sealed class UnityAudioMixPreferences : IAudioMixPreferences
        {
            public bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
            public float GetFloat(string key, float fallback) { return PlayerPrefs.GetFloat(key, fallback); }
            public int GetInt(string key, int fallback) { return PlayerPrefs.GetInt(key, fallback); }
            public void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
            public void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
            public void Save() { PlayerPrefs.Save(); }
        }

        /// <summary>
        /// An existing instance must be online and not cleared, or the call throws. The new object
        /// is built inactive so the online flags are set before Awake runs on activation, and the
        /// component is left disabled so OnEnable does not run.
        /// </summary>
        public static MvpAudio CreateOnline(GameObject parent)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            MvpAudio existing = parent.GetComponentInChildren<MvpAudio>(true);
            if (existing != null) { if (!existing.onlineManaged || existing.onlineDisposed) throw new InvalidOperationException("The online parent already contains another or disposed audio owner."); return existing; }
            GameObject go = new GameObject("Online MvpAudio"); go.SetActive(false); go.transform.SetParent(parent.transform, false);
            MvpAudio a = go.AddComponent<MvpAudio>(); a.onlineManaged = true; a.onlineSuspended = true; a.enabled = false; go.SetActive(true); return a;
        }

        public bool ResumeOnlinePlayback(string roomId, uint generation, uint attempt, string mapKey, string calm, string intense)
        {
            // The room id must be a hyphenated GUID other than all zeros, and generation and
            // attempt must be nonzero.
            Guid room; if (!onlineManaged || onlineDisposed || !initialized || !gameObject.activeInHierarchy ||
                generation == 0 || attempt == 0 || !Guid.TryParseExact(roomId, "D", out room) || room == Guid.Empty) return false;
            calm = OnlineMusicKey(calm); intense = OnlineMusicKey(intense);
            if (!OnlineMapKey(mapKey) || !OnlinePairKeys(calm, intense)) return false;
            // A bound instance rejects a different room or generation, an older attempt, or the
            // same attempt with a different map. A strictly newer attempt is accepted.
            bool stale = (onlineBound && (room != onlineRoom || generation != onlineGeneration || (attempt != onlineAttempt && !OnlineNewerAttempt(attempt, onlineAttempt))) ||
                (onlineBound && attempt == onlineAttempt && mapKey != onlineMap));
            if (stale) return false;
            bool sameOnlineTransition = onlineBound && attempt == onlineAttempt && mapKey == onlineMap;
            // A repeated call for the same attempt and map must name the music already assigned.
            if (sameOnlineTransition && (calm != calmKey || intense != combatKey)) return false;
            AudioClip calmClip = Load(calm), combatClip = Load(intense);
            if (calmClip == null || combatClip == null || calmClip.samples != combatClip.samples || calmClip.frequency != combatClip.frequency || calmClip.samples <= 0 || calmClip.frequency <= 0)
            {
                TrimUnusedRegionalMusic(); return false;
            }
            // resumeHere holds only when playback was stopped, the transition and keys are
            // unchanged, and the recorded clock matches these clips, so the music continues in
            // phase instead of restarting.
            bool resuming = onlineSuspended || !isActiveAndEnabled, sameMusicAssignment = calm == calmKey && intense == combatKey;
            bool resumeHere = resuming && sameOnlineTransition && sameMusicAssignment && musicClockKnown && musicClockCalm == calm && musicClockCombat == intense &&
                musicClockSamples == calmClip.samples && musicClockFrequency == calmClip.frequency;
            // A new transition first clears effects, leased external sources and non-music clips
            // through BeginLevelAudioLifetime.
            if (!sameOnlineTransition) BeginLevelAudioLifetime();
            onlineRoom = room; onlineGeneration = generation; onlineAttempt = attempt; onlineMap = mapKey; onlineBound = true; onlineSuspended = false;
            // When already playing, the call either changes nothing or falls through to the normal
            // crossfade.
            if (!resuming) { if (sameMusicAssignment) return true; return SetRegionMusic(calm, intense); }
            if (regionChange != null) { StopCoroutine(regionChange); regionChange = null; }
            calmKey = calm; combatKey = intense;
            exploration.Stop(); combat.Stop(); exploration.clip = calmClip; combat.clip = combatClip;
            // A restart from the beginning also drops the combat request, so the calm layer leads.
            regionFade = 1f; duck = 1f; duckUntil = 0; if (!resumeHere) { blend = 0f; combatRequested = false; }
            double start = AudioSettings.dspTime + .1;
            int phase = resumeHere ? OnlinePhaseSampleAt(musicClockStart, musicClockOffset, musicClockFrequency, musicClockSamples, start) : 0;
            exploration.timeSamples = phase; combat.timeSamples = phase;
            // Enabling calls OnEnable, which returns early for online instances; scheduling
            // happens below instead.
            enabled = true; ApplyVolumes();
            // The clock stores the phase as its offset, so a later resume measures from the sample
            // actually used here.
            RecordMusicClock(start, phase);
            exploration.PlayScheduled(start); combat.PlayScheduled(start);
            TrimUnusedRegionalMusic(); return true;
        }
        public bool IsOnlinePlaybackReady(string roomId, uint generation, uint attempt, string mapKey)
        { Guid room; return onlineManaged && !onlineDisposed && !onlineSuspended && onlineBound && isActiveAndEnabled &&
                generation != 0 && attempt != 0 && Guid.TryParseExact(roomId, "D", out room) && room == onlineRoom && generation == onlineGeneration && attempt == onlineAttempt && mapKey == onlineMap; }
        /// <summary>
        /// Succeeds only for the exact current binding. Disabling the component then runs
        /// OnDisable, which stops playback and hands the voice caches to the shared owner.
        /// </summary>
        public bool SuspendOnlinePlayback(string roomId, uint generation, uint attempt, string mapKey)
        {
            Guid room; if (!onlineManaged || onlineDisposed || !onlineBound || generation == 0 || attempt == 0 || !Guid.TryParseExact(roomId, "D", out room) ||
                room != onlineRoom || generation != onlineGeneration || attempt != onlineAttempt || mapKey != onlineMap) return false;
            if (!onlineSuspended) CaptureOnlineClock();
            onlineSuspended = true; if (enabled) enabled = false; return true;
        }
        /// <summary>
        /// One-way: later resume and suspend calls fail. When still enabled, disabling runs
        /// OnDisable, which does the cleanup; otherwise the cleanup runs here directly. The empty
        /// keys let later trims drop every regional clip.
        /// </summary>
        public void ClearOnlinePlayback()
        {
            if (!onlineManaged || onlineDisposed) return;
            onlineDisposed = true; onlineSuspended = true; onlineBound = false; musicClockKnown = false; onlineRoom = Guid.Empty; onlineGeneration = onlineAttempt = 0; onlineMap = musicClockCalm = musicClockCombat = null;
            if (enabled) enabled = false; else if (initialized) { ReleaseOnlineVoiceCaches(); StopSpeech(); StopAnnouncer(); SilenceExternalSources(); if (regionChange != null) { StopCoroutine(regionChange); regionChange = null; } ReleaseAllCachedAudio(); }
            calmKey = combatKey = ""; lastEvent.Clear(); duckUntil = 0; combatRequested = false; if (exploration) exploration.volume = 0; if (combat) combat.volume = 0;
            foreach (AudioSource voice in voices) if (voice) voice.volume = 0; if (speech) speech.volume = 0; if (announcer) announcer.volume = 0;
        }
        void OnOnlineDisabling()
        {
            if (!onlineManaged) return;
            if (!onlineSuspended && !onlineDisposed) CaptureOnlineClock();
            onlineSuspended = true; ReleaseOnlineVoiceCaches();
        }
        /// <summary>
        /// Clips are moved under the shared cache owner, with duplicates merged, before the
        /// dictionaries are cleared, so the next ReleaseAllCachedAudio releases them along with the
        /// general cache.
        /// </summary>
        void ReleaseOnlineVoiceCaches()
        {
            HashSet<AudioClip> retained = new HashSet<AudioClip>();
            foreach (AudioClip clip in speechClips.Values) if (clip) retained.Add(clip);
            foreach (AudioClip clip in announcerClips.Values) if (clip) retained.Add(clip);
            foreach (AudioClip clip in retained) AudioClipLifetimePump.Hold(clip, cacheClipOwner);
            speechClips.Clear(); speechLru.Clear(); announcerClips.Clear(); announcerLru.Clear();
        }
        void CaptureOnlineClock()
        {
            // Keeps the clock only when it was recorded for the pair now assigned.
            if (!musicClockKnown || musicClockCalm != calmKey || musicClockCombat != combatKey) musicClockKnown = false;
        }

        /// <summary>
        /// Records nothing usable unless both layers have clips of equal length and rate.
        /// </summary>
        void RecordMusicClock(double start, int offset = 0)
        {
            if (exploration == null || combat == null || exploration.clip == null || combat.clip == null ||
                exploration.clip.samples != combat.clip.samples || exploration.clip.frequency != combat.clip.frequency) { musicClockKnown = false; return; }
            musicClockStart = start; musicClockOffset = offset; musicClockSamples = exploration.clip.samples; musicClockFrequency = exploration.clip.frequency;
            musicClockCalm = calmKey; musicClockCombat = combatKey; musicClockKnown = true;
        }
        static bool OnlineNewerAttempt(uint candidate, uint current)
        { return candidate > current; }
        /// <summary>
        /// Accepts 'R', an area from 01 to 23, '.', '0' and a digit from 1 to 3. "R07.02" passes,
        /// while "R24.01" and "R07.04" fail.
        /// </summary>
        static bool OnlineMapKey(string value) { int area; return value != null && value.Length == 6 && value[0] == 'R' && value[3] == '.' &&
            value[1] >= '0' && value[1] <= '9' && value[2] >= '0' && value[2] <= '9' && value[4] == '0' && value[5] >= '1' && value[5] <= '3' &&
                int.TryParse(value.Substring(1, 2), out area) && area >= 1 && area <= 23; }
        /// <summary>
        /// Same mapping as NormalizedMusicKey, but blank input yields null instead of throwing.
        /// </summary>
        static string OnlineMusicKey(string key) { return string.IsNullOrWhiteSpace(key) ? null : key.StartsWith("music.", StringComparison.OrdinalIgnoreCase) ? key.Substring(6).ToLowerInvariant().Replace('.', '_') : key.ToLowerInvariant(); }
        static bool OnlinePairKeys(string calm, string intense)
        {
            // Only areas 01 to 20 are accepted.
            int area; if (calm == null || intense == null || calm.Length < 4 || calm[0] != 'r' || !int.TryParse(calm.Substring(1, 2), out area) || area < 1 || area > 20) return false;
            // Area 1 must pair "r01_exploration" with "r01_combat". Other areas pair "rNN_calm"
            // with "rNN_combat", so "r05_exploration" is rejected.
            string prefix = "r" + area.ToString("00"); return calm == prefix + (area == 1 ? "_exploration" : "_calm") && intense == prefix + "_combat";
        }
        /// <summary>
        /// Example: start 100.0, offset 0, 48000 Hz, 96000 samples and target 103.5 give 3.5 s
        /// elapsed, which is 168000 samples, or 72000 after wrapping. A target before the start
        /// counts as 0 s.
        /// </summary>
        static int OnlinePhaseSampleAt(double start, int offset, int frequency, int samples, double target)
        {
            if (samples <= 0 || frequency <= 0 || double.IsNaN(start) || double.IsInfinity(start) || double.IsNaN(target) || double.IsInfinity(target)) throw new ArgumentOutOfRangeException("clock");
            double elapsed = Math.Max(0d, target - start);
            if (double.IsInfinity(elapsed)) throw new ArgumentOutOfRangeException("clock");
            double sample = Math.Floor(elapsed * frequency);
            if (double.IsInfinity(sample)) throw new ArgumentOutOfRangeException("clock");
            // The offset is wrapped twice so that a negative offset still lands in 0..samples-1.
            // Example: offset -10 with samples 96000 becomes 95990. The long cast keeps the
            // addition from overflowing int.
            sample %= samples; long nativeOffset = ((long)offset % samples + samples) % samples;
            // Example: 72000 plus an offset of 30000 makes 102000, which wraps to 6000.
            return (int)((sample + nativeOffset) % samples);
        }
        /// <summary>
        /// Matches lowercase keys such as "r01_combat": 'r', two digits, an underscore, then at
        /// least one more character.
        /// </summary>
        static bool IsRegionalMusicKey(string key) { return key != null && key.Length > 4 && key[0] == 'r' && char.IsDigit(key[1]) && char.IsDigit(key[2]) && key[3] == '_'; }
        /// <summary>
        /// Counts only entries whose clip is still alive.
        /// </summary>
        public int CachedRegionalMusicCount { get { int n = 0; foreach (KeyValuePair<string, AudioClip> c in clips) if (IsRegionalMusicKey(c.Key) && c.Value) n++; return n; } }
        internal bool ReferencesAudioClip(AudioClip clip)
        {
            foreach (AudioClip held in clips.Values) if (held == clip) return true;
            foreach (AudioClip held in speechClips.Values) if (held == clip) return true;
            foreach (AudioClip held in announcerClips.Values) if (held == clip) return true;
            return false;
        }
        /// <summary>
        /// Callers remove their key first. The hold is released only when no remaining key still
        /// maps to the clip.
        /// </summary>
        void ReleaseCacheClipIfUnused(AudioClip clip)
        {
            foreach (AudioClip held in clips.Values) if (held == clip) return;
            AudioClipLifetimePump.Release(clip, cacheClipOwner);
        }
        void TrimUnusedRegionalMusic()
        {
            List<string> remove = new List<string>();
            // Keeps the current keys and any clip still on a music source, so during
            // ChangeRegion's fade-out the outgoing pair survives until it is swapped off.
            foreach (KeyValuePair<string, AudioClip> c in clips) if (IsRegionalMusicKey(c.Key) && c.Key != calmKey && c.Key != combatKey && (!c.Value || ((!exploration || exploration.clip != c.Value) && (!combat || combat.clip != c.Value)))) remove.Add(c.Key);
            foreach (string key in remove) { AudioClip clip = clips[key]; clips.Remove(key); ReleaseCacheClipIfUnused(clip); }
        }
        /// <summary>
        /// Regional music is kept so it plays on across the level change. Effects stop, leased
        /// external sources are released, other cached clips are dropped, and retrigger timing and
        /// warning ducking are reset.
        /// </summary>
        public void BeginLevelAudioLifetime()
        {
            foreach (AudioSource voice in voices) if (voice) { voice.Stop(); voice.clip = null; }
            ReleaseOwnedExternalSources();
            List<string> remove = new List<string>();
            foreach (string key in clips.Keys) if (!IsRegionalMusicKey(key)) remove.Add(key);
            foreach (string key in remove) { AudioClip clip = clips[key]; clips.Remove(key); ReleaseCacheClipIfUnused(clip); }
            lastEvent.Clear(); duckUntil = 0;
        }
        /// <summary>
        /// Sources are emptied before the holds are dropped, and a single ReleaseOwner call
        /// releases every hold made under the cache owner.
        /// </summary>
        void ReleaseAllCachedAudio()
        {
            if (exploration) { exploration.Stop(); exploration.clip = null; }
            if (combat) { combat.Stop(); combat.clip = null; }
            foreach (AudioSource voice in voices) if (voice) { voice.Stop(); voice.clip = null; }
            ReleaseOwnedExternalSources();
            clips.Clear(); AudioClipLifetimePump.ReleaseOwner(cacheClipOwner);
        }

        public string CurrentSpeechEventId { get; private set; }

        /// <summary>
        /// Speech is not registered as an external source; ApplyVolumes and UpdateSpeech set its
        /// volume directly.
        /// </summary>
        void InitializeSpeech()
        {
            speech = MakeSource("Actor speech", false);
            speech.priority = 48;
        }
        /// <summary>
        /// Speech and announcer lines block each other until both 0.35 s tails have passed.
        /// </summary>
        public bool SpeechAvailable { get { return initialized && isActiveAndEnabled && AudioSettings.dspTime >= speechAvailableAt && AudioSettings.dspTime >= announcerAvailableAt; } }

        /// <summary>
        /// Needs a live owner transform. The cache is keyed by event id, up to 12 entries, and
        /// eviction keeps the current event even after its clip has finished. Failure returns false
        /// with duration 0.
        /// </summary>
        public bool TryPlaySpeech(string eventId, Transform owner, out float duration)
        {
            duration = 0f; ActorVoiceRecord record;
            if (!SpeechAvailable || !owner || !ActorVoiceCatalog.TryEvent(eventId, out record)) return false;
            AudioClip clip;
            if (!speechClips.TryGetValue(eventId, out clip))
            {
                clip = Resources.Load<AudioClip>(ResourceRoot + record.Resource);
                if (!clip) { WarnOnce("speech:" + eventId, "Missing spoken AudioClip: " + record.Resource); return false; }
                speechClips.Add(eventId, clip); speechLru.AddLast(eventId);
                while (speechLru.Count > 12)
                {
                    string old = speechLru.First.Value; speechLru.RemoveFirst();
                    if (old == CurrentSpeechEventId) speechLru.AddLast(old);
                    else { AudioClip victim = speechClips[old]; speechClips.Remove(old); Resources.UnloadAsset(victim); }
                }
            }
            else { speechLru.Remove(eventId); speechLru.AddLast(eventId); }
            duration = clip.length;
            speech.Stop(); speech.clip = clip; speech.pitch = 1f; speech.volume = OutputGain(MvpAudioBus.Voice) * .72f;
            speechOwner = owner; CurrentSpeechEventId = eventId;
            // Example: a 1.5 s line blocks the next one for 1.85 s and ducks the music for 1.5 s.
            speechAvailableAt = AudioSettings.dspTime + duration + .35; speechDuckUntil = AudioSettings.dspTime + duration;
            speech.Play(); return true;
        }

        public void StopSpeech()
        {
            if (speech) { speech.Stop(); speech.clip = null; }
            speechOwner = null; CurrentSpeechEventId = null; speechDuckUntil = speechAvailableAt = 0;
        }

        void UpdateSpeech()
        {
            // Speech stops as soon as its owner is destroyed or inactive in the hierarchy.
            if (CurrentSpeechEventId != null && (!speechOwner || !speechOwner.gameObject.activeInHierarchy)) StopSpeech();
            if (speech) speech.volume = OutputGain(MvpAudioBus.Voice) * .72f;
        }

        /// <summary>
        /// Matches action kinds exactly, with case, to dotted event ids and ignores unknown kinds.
        /// Play then applies the Events mapping, spacing and caps.
        /// </summary>
        public void PlayStoryAction(string regionId, string actionKind)
        {
            string eventId = null;
            switch (actionKind)
            {
                case "stone_hit": eventId = "material.stone.hit"; break;
                case "wood_destroyed": eventId = "material.wood.break"; break;
                case "scree_warning_started": eventId = "hazard.scree.warning"; break;
                case "scree_mass_released": eventId = "hazard.scree.collapse"; break;
                case "pickaxe_terrain_contact": eventId = "hero.H22.dig_contact"; break;
                case "craft_committed": eventId = "hero.H22.craft_complete"; break;
                case "mechanical_clamp_locked": eventId = "mechanism.clamp.lock"; break;
                case "glass_cut_contact": eventId = "material.glass.cut"; break;
                case "press_warning_started": eventId = "hazard.press.warning"; break;
                case "press_impact_confirmed": eventId = "hazard.press.impact"; break;
                case "portal_frame_engaged": eventId = "portal.frame.metal_engage"; break;
                case "e02_1_ground_step": eventId = "enemy.E02_1.scuttle"; break;
            }
            if (eventId != null) Play(eventId);
        }

        public bool SubtitleDisplayEnabled { get { return subtitleDisplayEnabled; } }
        public int SubtitleViewportCount { get { return subtitleViewports; } }
        public void ConfigureSubtitleDisplay(bool enabled, int actualViewportCount)
        { subtitleDisplayEnabled = enabled; subtitleViewports = Mathf.Clamp(actualViewportCount, 1, 4); }
        /// <summary>
        /// Uses unscaled time, so a paused game does not hold a subtitle on screen.
        /// </summary>
        public string CurrentSubtitle { get { return Time.unscaledTime < subtitleUntil ? subtitle : null; } }
        public void PublishSubtitle(string text, float duration, int priority = 0)
        {
            if (string.IsNullOrWhiteSpace(text) || duration <= 0f) return;
            // A visible line can only be replaced at equal or higher priority. A priority 2 line
            // shown until 10 s ignores a priority 1 line at 8 s.
            if (!string.IsNullOrEmpty(CurrentSubtitle) && priority < subtitlePriority) return;
            // Line breaks become spaces so the text fits the single-line bar.
            subtitle = text.Replace("\r", " ").Replace("\n", " ");
            subtitleUntil = Time.unscaledTime + duration; subtitlePriority = priority;
        }
        /// <summary>
        /// Scale follows height against 720, limited to 0.6..2.5. At 1280×720 with one viewport the
        /// rect is (12, 566, 1256, 32); with 3 or more viewports it sits just above mid-screen at y
        /// = 326.
        /// </summary>
        public static Rect SharedSubtitleRect(float width, float height, int viewports)
        {
            float scale = Mathf.Clamp(height / 720f, .6f, 2.5f); float barHeight = 32f * scale;
            float top = viewports >= 3 ? height * .5f - barHeight - 2f * scale : height - 154f * scale;
            return new Rect(12f * scale, Mathf.Max(0, top), Mathf.Max(0, width - 24f * scale), barHeight);
        }
        void OnGUI()
        {
            if (!subtitleDisplayEnabled || string.IsNullOrEmpty(CurrentSubtitle)) return;
            Rect bar = SharedSubtitleRect(Screen.width, Screen.height, subtitleViewports);
            // The style is built inside OnGUI because GUI.skin is only reachable there.
            if (subtitleStyle == null) subtitleStyle = new GUIStyle(GUI.skin.box) {
                alignment = TextAnchor.MiddleCenter, richText = false, wordWrap = false,
                font = Resources.Load<Font>("SyvotixFonts/NotoSans-Regular") };
            float scale = Mathf.Clamp(Screen.height / 720f, .6f, 2.5f);
            subtitleStyle.fontSize = Mathf.RoundToInt(12f * scale);
            while (subtitleStyle.fontSize > Mathf.RoundToInt(9f * scale) && subtitleStyle.CalcSize(new GUIContent(CurrentSubtitle)).x > bar.width - 12f * scale) subtitleStyle.fontSize--;
            Matrix4x4 restore = GUI.matrix;
            // The identity matrix keeps any GUI scaling set elsewhere from moving the bar; the old
            // matrix is restored afterwards.
            GUI.matrix = Matrix4x4.identity;
            GUI.Box(bar, CurrentSubtitle, subtitleStyle); GUI.matrix = restore;
        }
        /// <summary>
        /// "music.R02.combat" becomes "r02_combat", and "R02_Combat" becomes "r02_combat". A null
        /// key throws, so callers check for blanks first.
        /// </summary>
        internal static string NormalizedMusicKey(string key) { return key.StartsWith("music.", StringComparison.OrdinalIgnoreCase) ? key.Substring(6).ToLowerInvariant().Replace('.', '_') : key.ToLowerInvariant(); }
    }
}
