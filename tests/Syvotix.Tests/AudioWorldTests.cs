using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syvotix.Audio;
using Syvotix.World;
using UnityEngine;
using Xunit;

// The engine stand-in is one player with static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Syvotix.Tests
{
    public sealed class AudioWorldTests : IDisposable
    {
        /// <summary>
        /// Unique to each test instance, so the host's files and the recursive delete in Dispose
        /// stay within this run's own folder.
        /// </summary>
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "syvotix-audioworld-" + Guid.NewGuid().ToString("N"));

        public AudioWorldTests() { StartPlayer(); }
        /// <summary>
        /// Also called in the middle of tests to simulate a fresh launch. Settings the test expects
        /// back, such as bus volumes, must then be reloaded from saved preferences by newly created
        /// components.
        /// </summary>
        void StartPlayer()
        {
            PlayerLoopHost.Reset();
            // A batch-mode start with no room to host: its hooks clear the static state (the audio part's clip ledger), and no
            // client session builds a world of its own beside the tests' worlds.
            PlayerLoopHost.Initialize(new[] { "Syvotix" }, dataPath, true);
            // Lets an exception thrown while frames run reach the test as a failure.
            PlayerLoopHost.RethrowExceptions = true;
            PlayerLoopHost.RunStartup();
        }
        /// <summary>
        /// Resets the host first, then removes the whole temporary folder recursively.
        /// </summary>
        public void Dispose() { PlayerLoopHost.Reset(); Directory.Delete(dataPath, true); }

        /// <summary>
        /// Counts blast damage received. When placed on a trigger collider, the blast test expects
        /// it to receive none.
        /// </summary>
        sealed class Target : MonoBehaviour, IWorldDamageable { public float Taken; public void ApplyWorldDamage(float damage, Vector2 impulse) { Taken += damage; } }
        /// <summary>
        /// Implements the trigger interface, which is what the blast test expects to let a trigger
        /// collider take damage.
        /// </summary>
        sealed class TriggerTarget : MonoBehaviour, IWorldTriggerDamageable { public float Taken; public void ApplyWorldDamage(float damage, Vector2 impulse) { Taken += damage; } }

        /// <summary>
        /// Every world built here has a solid stone floor along row 0, which later tests rely on
        /// for support and as a barrier. Configure runs before any cell is set.
        /// </summary>
        static BlockWorld NewWorld(int width, int height)
        {
            BlockWorld world = new GameObject("World").AddComponent<BlockWorld>();
            world.Configure(width, height);
            for (int x = 0; x < width; x++) world.SetCell(x, 0, BlockMaterial.Stone);
            return world;
        }
        /// <summary>
        /// Adds a 0.8-unit box, smaller than one cell, centred on the given point. The trigger flag
        /// decides which damage rule the blast test checks.
        /// </summary>
        static T Place<T>(Vector2 at, bool trigger) where T : MonoBehaviour
        {
            GameObject go = new GameObject(typeof(T).Name); go.transform.position = at;
            BoxCollider2D box = go.AddComponent<BoxCollider2D>(); box.size = Vector2.one * .8f; box.isTrigger = trigger;
            return go.AddComponent<T>();
        }

        // ---- World (005) ----

        [Fact]
        public void DamagedPillarCollapsesIntoFallingDebris()
        {
            // Builds a pillar at x=2 (rows 1 and 2) carrying a beam at (3,2) and (4,2), all
            // standing on the floor.
            BlockWorld world = NewWorld(8, 6);
            world.SetCell(2, 1, BlockMaterial.Stone); world.SetCell(2, 2, BlockMaterial.Stone);
            world.SetCell(3, 2, BlockMaterial.Stone); world.SetCell(4, 2, BlockMaterial.Stone);
            world.Rebuild();
            var changed = new List<(int, int)>(); world.CellChanged += (x, y, m) => changed.Add((x, y));

            // 40 damage leaves 60 health, so a stone cell starts at 100, and one such hit moves it
            // to damage stage 1.
            world.DamageAt(new Vector2(2.5f, 1.5f), 40f);
            Assert.Equal(60f, world.GetHealth(2, 1));
            Assert.Equal(1, world.GetDamageStage(2, 1));
            // 100 more exceeds the remaining 60 and removes the cell. The beam at (3,2) is still
            // solid right after, so the collapse happens only as frames run.
            world.DamageAt(new Vector2(2.5f, 1.5f), 100f);
            Assert.False(world.IsSolid(2, 1));
            Assert.True(world.IsSolid(3, 2));

            // Within 30 frames the pillar top and the beam become one debris body holding all
            // three materials, now below row 2's centre, while the floor cell under the pillar
            // stays.
            PlayerLoopHost.RunFrames(30);
            Assert.False(world.IsSolid(2, 2) || world.IsSolid(3, 2) || world.IsSolid(4, 2));
            Assert.True(world.IsSolid(2, 0));
            Assert.Equal(1, world.ActiveMatterBodies);
            DebrisState piece = world.CaptureSnapshot().debris.Single();
            Assert.Equal(3, piece.materials.Length);
            Assert.True(piece.position.y < 2.5f);
            // The change event also fires for a beam cell that was never hit directly.
            Assert.Contains((4, 2), changed);
        }

        [Fact]
        public void WaterFallsAndSpreadsWithItsVolumeKept()
        {
            // The stone at (1,1) sits beside column 0, the path the water takes down.
            BlockWorld world = NewWorld(6, 4);
            world.SetCell(1, 1, BlockMaterial.Stone);
            world.Rebuild();
            world.ConfigureLiquids(new[] { new LiquidReservoirDefinition { Id = "pool", X = 0, Y = 3, Width = 1, Height = 1 } });
            // A 1x1 reservoir fills its cell with 16 units.
            Assert.Equal(16, world.Liquids.GetUnits(0, 3));

            // After 60 frames the top cell is empty, water rests at row 1 on the floor, none has
            // entered the stone, and all 16 units are still present.
            PlayerLoopHost.RunFrames(60);
            Assert.Equal(0, world.Liquids.GetUnits(0, 3));
            Assert.True(world.Liquids.GetUnits(0, 1) > 0);
            Assert.Equal(0, world.Liquids.GetUnits(1, 1));
            Assert.Equal(16, world.Liquids.TotalUnits);
            Assert.True(world.Liquids.VolumeBalanced);
        }

        [Fact]
        public void SnapshotRestoresCellsDebrisAndWater()
        {
            BlockWorld world = NewWorld(6, 4);
            world.SetCell(1, 1, BlockMaterial.Wood); world.Rebuild();
            world.DamageAt(new Vector2(1.5f, 1.5f), 10f);
            world.DetachCellAsDebris(3, 0);
            world.ConfigureLiquids(new[] { new LiquidReservoirDefinition { Id = "pool", X = 4, Y = 1, Width = 1, Height = 1 } });
            // The captured state has wood damaged once, one floor cell turned into debris, and one
            // reservoir of water.
            WorldSnapshot saved = world.CaptureSnapshot();

            // Destroying the wood and reconfiguring the grid means restoration has to bring back
            // every part of the captured state itself.
            world.DamageAt(new Vector2(1.5f, 1.5f), 1000f);
            world.Configure(6, 4);
            world.RestoreSnapshot(saved);
            Assert.Equal(BlockMaterial.Wood, world.GetMaterial(1, 1));
            // 25 is the wood's health after the 10 damage taken before capture.
            Assert.Equal(25f, world.GetHealth(1, 1));
            Assert.False(world.IsSolid(3, 0));
            Assert.Equal(1, world.ActiveMatterBodies);
            Assert.Equal(16, world.Liquids.GetUnits(4, 1));
            // The observation succeeds only when its callback returns true. Its cells then encode
            // to exactly the captured cells.
            Assert.True(world.TryObserveReadonlyWorld060(() => true, out WorldReadonlyObservation060 seen));
            Assert.Equal(saved.cells, seen.CopyForEncoding().cells);
            Assert.False(world.TryObserveReadonlyWorld060(() => false, out _));
        }

        [Fact]
        public void BrokenSnapshotsAreRefused()
        {
            // Each case starts from a fresh valid 4x3 snapshot and breaks one thing.
            WorldSnapshot Good() { BlockWorld w = NewWorld(4, 3); w.SetCell(1, 1, BlockMaterial.Dirt); return w.CaptureSnapshot(); }
            // A 4x3 grid needs twelve cells, so five are refused.
            WorldSnapshot s = Good(); s.cells = new CellState[5];
            Assert.Throws<ArgumentException>(() => BlockWorld.ValidateSnapshot(s));
            // Debris whose id equals nextEntityId is refused.
            s = Good(); s.debris = new[] { new DebrisState { id = s.nextEntityId, offsets = new[] { Vector2.zero }, materials = new[] { BlockMaterial.Stone } } };
            Assert.Throws<ArgumentException>(() => BlockWorld.ValidateSnapshot(s));
            // Four units placed at index 0 are refused. In a grid 4 wide, index 0 falls in the
            // stone floor row.
            s = Good(); s.liquid = new LiquidSnapshot { Width = 4, Height = 3, Budget = new LiquidSimulationBudget(), Cells = new[] { new LiquidCellState { Index = 0, Units = 4 } }, InitialUnits = 4, Sources = new LiquidSourceDefinition[0], Drains = new LiquidDrainDefinition[0] };
            Assert.Throws<ArgumentException>(() => BlockWorld.ValidateSnapshot(s));
            // Moving the same units to index 6, the empty cell (2,1), makes the snapshot pass.
            s.liquid.Cells[0].Index = 6; BlockWorld.ValidateSnapshot(s);
            // (2,2) is an empty top-row cell, and a foundation anchor there is refused. A height
            // of 4096 is out of range.
            Assert.Throws<ArgumentException>(() => NewWorld(4, 3).SetFoundationAnchors(new[] { new Vector2Int(2, 2) }));
            Assert.Throws<ArgumentOutOfRangeException>(() => NewWorld(4, 3).Configure(4, 4096));
        }

        [Fact]
        public void BarrelBlastReachesOpenTargetsOnly()
        {
            // The barrel sits at (4.5,1.5), with bedrock in column 6 between it and the target at
            // 7.5, and a stone cell at (4,2) above it. There is an open target to the left and two
            // trigger targets above.
            BlockWorld world = NewWorld(12, 5);
            world.SetCell(6, 1, BlockMaterial.Bedrock); world.SetCell(4, 2, BlockMaterial.Stone); world.Rebuild();
            Target open = Place<Target>(new Vector2(2.5f, 1.5f), false);
            Target shielded = Place<Target>(new Vector2(7.5f, 1.5f), false);
            Target plainTrigger = Place<Target>(new Vector2(3.5f, 2.5f), true);
            TriggerTarget foliage = Place<TriggerTarget>(new Vector2(5.5f, 2.5f), true);
            ExplosiveBarrel barrel = new GameObject("Barrel").AddComponent<ExplosiveBarrel>();
            barrel.transform.position = new Vector2(4.5f, 1.5f); barrel.Initialize(world);
            Vector2 blast = Vector2.zero; world.ExplosionOccurred += (at, r) => blast = at;

            // 40 damage arms the barrel rather than blowing it up at once. The blast comes during
            // the following frames and destroys the barrel, which Unity's overloaded bool check
            // then reports as false.
            barrel.ApplyWorldDamage(40f, Vector2.zero);
            Assert.True(barrel.IsArmed);
            PlayerLoopHost.RunFrames(20);
            Assert.False(barrel);
            Assert.NotEqual(Vector2.zero, blast);
            // The plain Target on a trigger collider and the target behind the bedrock take
            // nothing. The open target and the trigger-interface target both take damage.
            Assert.True(open.Taken > 0f && foliage.Taken > 0f);
            Assert.Equal(0f, shielded.Taken);
            Assert.Equal(0f, plainTrigger.Taken);
            // The blast hurts the stone at (4,2) but does not break it: its health ends between
            // zero and its full material value.
            float left = world.GetHealth(4, 2);
            Assert.True(left > 0f && left < BlockMaterials.Health(BlockMaterial.Stone));

            // An explosion with these zero-valued arguments leaves the stone's health exactly
            // where it was.
            world.Explode(new Vector2(4.5f, 2.5f), 3f, 0f, 50f, 0f);
            Assert.Equal(left, world.GetHealth(4, 2));
        }

        [Fact]
        public void SupportPassesDownAlwaysAndSidewaysOnlyBetweenCohesiveCells()
        {
            // 3x2 grid, anchor bottom-left: stone above it, sand and stone beside.
            var materials = new[] { BlockMaterial.Stone, BlockMaterial.Sand, BlockMaterial.Empty, BlockMaterial.Stone, BlockMaterial.Stone, BlockMaterial.Sand };
            // Indices run row by row from the bottom: 0-2 are row 0 and 3-5 are row 1. The anchors
            // list 0 twice and 99, which is outside the six cells, and neither makes the call
            // throw.
            bool[] supported = BlockSupportGraph.Supported(3, 2, materials, new[] { 0, 0, 99 });
            // Cell 3 is held from below and cell 4 sideways by stone 3. Sand cells 1 and 5 get no
            // sideways support, and cell 2 is empty.
            Assert.Equal(new[] { true, false, false, true, true, false }, supported);
            // Six materials for a 3x3 grid with no anchors is refused.
            Assert.Throws<ArgumentException>(() => BlockSupportGraph.Supported(3, 3, materials, new int[0]));
        }

        // ---- Audio (001) ----

        [Fact]
        public void BusVolumesKeepThroughPlayerPrefs()
        {
            // A newly created session audio defaults to a master volume of .8.
            MvpAudio audio = MvpAudio.Create(new GameObject("Session"));
            Assert.Equal(.8f, audio.Volume);
            audio.SetBusVolume(MvpAudioBus.Music, .3f);
            audio.SetBusMuted(MvpAudioBus.Voice, true);

            // After the restart, fresh components read the music volume and the voice mute back
            // from saved preferences.
            StartPlayer();
            audio = MvpAudio.Create(new GameObject("Session"));
            Assert.Equal(.3f, audio.GetBusVolume(MvpAudioBus.Music));
            Assert.True(audio.IsBusMuted(MvpAudioBus.Voice));
            // .24 is master .8 times music .3. A muted bus outputs zero.
            Assert.Equal(.24f, audio.OutputGain(MvpAudioBus.Music), 5);
            Assert.Equal(0f, audio.OutputGain(MvpAudioBus.Voice));
            // Once reset and restarted, the stored keys read back as volume 1 and not muted.
            audio.ResetAudioMix();
            StartPlayer();
            Assert.Equal(1f, PlayerPrefs.GetFloat(AudioBusSettings.VolumeKey(MvpAudioBus.Music)));
            Assert.Equal(0, PlayerPrefs.GetInt(AudioBusSettings.MuteKey(MvpAudioBus.Voice)));
        }

        /// <summary>
        /// In-memory preference store. Values are boxed, so a getter's cast throws
        /// InvalidCastException unless the seeded type matches: float for volumes, int for mute
        /// flags. Saves counts persist calls.
        /// </summary>
        sealed class Prefs : IAudioMixPreferences
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>(); public int Saves;
            public bool HasKey(string key) { return Values.ContainsKey(key); }
            public float GetFloat(string key, float fallback) { return Values.TryGetValue(key, out object v) ? (float)v : fallback; }
            public int GetInt(string key, int fallback) { return Values.TryGetValue(key, out object v) ? (int)v : fallback; }
            public void SetFloat(string key, float value) { Values[key] = value; }
            public void SetInt(string key, int value) { Values[key] = value; }
            public void Save() { Saves++; }
        }

        [Fact]
        public void MixRulesSanitizeScaleAndMute()
        {
            var prefs = new Prefs();
            // Master comes from its own key, apart from the per-bus key pattern used below.
            prefs.Values["audio.mvp.masterVolume"] = .5f;
            prefs.Values["audio.mix.v1.music.volume"] = float.NaN;
            prefs.Values["audio.mix.v1.sfx.volume"] = 7f;
            prefs.Values["audio.mix.v1.voice.muted"] = 2;
            // Load sanitizes each value. NaN music comes back as 1. A volume of 7 gives an Sfx
            // gain of .5, which is master .5 times 1. A mute flag of 2 counts as not muted.
            AudioBusSettings mix = AudioBusSettings.Load(prefs);
            Assert.Equal(.5f, mix.GetVolume(MvpAudioBus.Master));
            Assert.Equal(1f, mix.GetVolume(MvpAudioBus.Music));
            Assert.Equal(.5f, mix.OutputGain(MvpAudioBus.Sfx));
            Assert.False(mix.IsMuted(MvpAudioBus.Voice));
            // The infinite volume is refused without a save or a Changed event. Only the 0 is
            // stored, giving one save and one change.
            int changes = 0; mix.Changed += () => changes++;
            mix.SetVolume(MvpAudioBus.Music, float.PositiveInfinity);
            mix.SetVolume(MvpAudioBus.Music, 0f);
            Assert.Equal((0f, 1, 1), (mix.GetVolume(MvpAudioBus.Music), prefs.Saves, changes));
            // Muting master zeroes every bus's output while that bus's stored volume stays at 1.
            mix.SetMuted(MvpAudioBus.Master, true);
            Assert.Equal(0f, mix.OutputGain(MvpAudioBus.Announcer));
            Assert.Equal(1f, mix.GetVolume(MvpAudioBus.Announcer));
            // A bus value outside the enum and a null store are both refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => mix.GetVolume((MvpAudioBus)5));
            Assert.Throws<ArgumentNullException>(() => AudioBusSettings.Load(null));
        }

        [Fact]
        public void SfxVariantsRotateWithoutImmediateRepeats()
        {
            // Seeded selector, so the sequence of picks repeats from run to run.
            var selector = new SfxVariantSelector(7);
            string last = null;
            // Thirty picks in a row each stay in the explosion family and never equal the previous
            // pick.
            for (int i = 0; i < 30; i++)
            {
                string pick = selector.Select("explosion");
                Assert.Contains(pick, SfxVariantSelector.FamilyResources("explosion"));
                Assert.NotEqual(last, pick); last = pick;
            }
            // Family names match case-insensitively, and the callback decides which variant key is
            // accepted. An exact variant key comes back as given even when the callback rejects
            // it, and a name with no family returns unchanged.
            Assert.Equal("h01_primary_v02", selector.Select("H01_PRIMARY", key => key == "h01_primary_v02"));
            Assert.Equal("h01_primary_v02", selector.Select("h01_primary", key => key == "h01_primary_v02"));
            Assert.Equal("dig_v01", selector.Select("dig_v01", key => false));
            Assert.Equal("menu", selector.Select("menu"));
            Assert.Empty(SfxVariantSelector.FamilyResources(null));

            MvpAudio audio = MvpAudio.Create(new GameObject("Session"));
            PlayerLoopHost.RunFrame();
            // Four requests leave only two non-looping sources playing, one explosion variant and
            // the hazard warning cue. The second explosion and the unknown event add none.
            audio.Play("explosion"); audio.Play("explosion"); audio.Play("hazard.press.warning"); audio.Play("no.such.event");
            AudioSource[] playing = audio.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying && !s.loop).ToArray();
            Assert.Equal(2, playing.Length);
            Assert.Contains(playing[0].clip.name, SfxVariantSelector.FamilyResources("explosion"));
            // The assertions expect the hazard cue on the source named SFX 14.
            Assert.Equal(("SFX 14", "press_warning_v01"), (playing[1].name, playing[1].clip.name));
        }

        [Fact]
        public void LevelChangeRetiresUnusedClipsOnceNothingPlaysThem()
        {
            MvpAudio audio = MvpAudio.Create(new GameObject("Session"));
            PlayerLoopHost.RunFrame();
            audio.Play("hit");
            AudioClip hit = audio.GetComponentsInChildren<AudioSource>().Single(s => s.clip && s.clip.name == "hit").clip;
            // A source outside the session holds the same clip, so the clip is still in use.
            AudioSource other = new GameObject("Other").AddComponent<AudioSource>();
            other.clip = hit;

            // Begins a new level's audio. The hit clip is still held by the outside source, so
            // after 60 frames it remains loaded.
            audio.BeginLevelAudioLifetime();
            PlayerLoopHost.RunFrames(60);
            Assert.True(hit);
            // Once that last reference drops, the clip is unloaded within 30 frames, and the
            // destroyed clip then compares false.
            other.clip = null;
            PlayerLoopHost.RunFrames(30);
            Assert.False(hit);
            // The new level also starts looping its calm track.
            Assert.Equal("r01_exploration", audio.CurrentCalmKey);
            Assert.True(audio.GetComponentsInChildren<AudioSource>().Any(s => s.loop && s.clip && s.clip.name == "r01_exploration"));
        }

        [Fact]
        public void RetirementLedgerWaitsForGraceAndRetries()
        {
            // Grace of .5 and retry interval of .25, in the same units as the timestamps passed
            // below. The two predicates stay the same on every Process call.
            var ledger = new AudioClipRetirementLedger<object>(.5, .25);
            object clip = new object(), owner = new object(), unloaded = null;
            int throwsLeft = 1;
            Action<object> unload = c => { if (throwsLeft-- > 0) throw new InvalidOperationException(); unloaded = c; };
            Assert.True(ledger.Acquire(clip, owner, 1));
            ledger.Release(clip, owner, 2);
            // The clip was released at 2, so at 2.4 the grace has not passed and it stays pending.
            ledger.Process(2.4, c => true, c => false, unload);
            Assert.Equal(1, ledger.PendingRetiredCount);
            // At 2.6 the grace has passed. The unload throws once, which counts as a failed
            // request and not as an unload request.
            ledger.Process(2.6, c => true, c => false, unload);
            Assert.Equal((1, 0), (ledger.FailedRequestCount, ledger.UnloadRequestCount));
            // 2.7 is before 2.6 plus .25, so there is no retry yet. A clock going back to 1.0
            // unloads nothing either.
            ledger.Process(2.7, c => true, c => false, unload);
            Assert.Null(unloaded);
            ledger.Process(1.0, c => true, c => false, unload);
            Assert.Null(unloaded);
            // 2.9 is past the retry interval, and the unload now succeeds.
            ledger.Process(2.9, c => true, c => false, unload);
            Assert.Same(clip, unloaded);
            // The clip can be acquired again. Released at 3 and processed at 3.5, exactly one
            // grace later, it is unloaded, bringing unload requests to 2.
            Assert.True(ledger.Acquire(clip, owner, 3));
            ledger.Release(clip, owner, 3); ledger.Process(3.5, c => true, c => false, unload);
            Assert.Equal(2, ledger.UnloadRequestCount);
            // A zero retry interval and a NaN release time are both refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => new AudioClipRetirementLedger<object>(.5, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => ledger.Release(clip, owner, double.NaN));
        }

        [Fact]
        public void SpeechAndAnnouncerTakeTurnsAndSpeechEndsWithItsSpeaker()
        {
            MvpAudio audio = MvpAudio.Create(new GameObject("Session"));
            PlayerLoopHost.RunFrame();
            GameObject speaker = new GameObject("E13-8");
            // The catalog is looked up with a lowercase id while the speaker object is named in
            // uppercase. Text returns different strings for its two flag values.
            Assert.True(ActorVoiceCatalog.TryFind("e13-8", "gloat", out ActorVoiceRecord line));
            Assert.NotEqual(line.Text(true), line.Text(false));

            // The speech plays with a 1.5-second length and blocks the announcer while it runs.
            Assert.True(audio.TryPlaySpeech(line.EventId, speaker.transform, out float length));
            Assert.Equal(1.5f, length, 3);
            Assert.False(audio.TryPlayAnnouncer("win", true, out _));
            // Destroying the speaker ends its speech within two frames.
            UnityEngine.Object.Destroy(speaker);
            PlayerLoopHost.RunFrames(2);
            Assert.Null(audio.CurrentSpeechEventId);

            // The reverse also holds: an active announcer refuses speech.
            Assert.True(audio.TryPlayAnnouncer("win", true, out _));
            Assert.True(audio.AnnouncerBusy && audio.AnnouncerSource.isPlaying);
            Assert.False(audio.TryPlaySpeech(line.EventId, audio.transform, out _));
            audio.StopAnnouncer();
            // An unknown cue, an unknown speaker event and a null event id are all refused.
            Assert.False(audio.TryPlayAnnouncer("no-such-cue", false, out _));
            Assert.False(audio.TryPlaySpeech("vo.enemy.nobody.gloat.01", audio.transform, out _));
            Assert.False(ActorVoiceCatalog.TryEvent(null, out _));

            // A newline is flattened to a space, and a later subtitle passed -1 does not replace
            // the current one. After 70 frames the 1-second subtitle has expired.
            audio.PublishSubtitle("first\nline", 1f);
            audio.PublishSubtitle("quiet", 1f, -1);
            Assert.Equal("first line", audio.CurrentSubtitle);
            PlayerLoopHost.RunFrames(70);
            Assert.Null(audio.CurrentSubtitle);
        }

        [Fact]
        public void OnlineMusicWaitsForAValidResume()
        {
            GameObject room = new GameObject("Room");
            // Online audio starts disabled, with no clip on its looping source, until a resume is
            // accepted.
            MvpAudio audio = MvpAudio.CreateOnline(room);
            Assert.False(audio.enabled);
            Assert.Null(audio.GetComponentsInChildren<AudioSource>().First(s => s.loop).clip);
            // Asking again for the same room returns the same instance. The parent of a session
            // audio made with Create is refused.
            Assert.Same(audio, MvpAudio.CreateOnline(room));
            Assert.Throws<InvalidOperationException>(() => MvpAudio.CreateOnline(MvpAudio.Create(new GameObject("Session")).transform.parent.gameObject));

            string id = Guid.NewGuid().ToString("D");
            // Only the third call, with matching level and music keys and a third argument of 2,
            // is accepted. After that, a call with the lower value 1 is refused even with matching
            // keys.
            Assert.False(audio.ResumeOnlinePlayback(id, 1, 1, "R24.01", "music.r07.calm", "music.r07.combat"));
            Assert.False(audio.ResumeOnlinePlayback(id, 1, 1, "R07.02", "music.r07.calm", "music.r08.combat"));
            Assert.True(audio.ResumeOnlinePlayback(id, 1, 2, "R07.02", "music.r07.calm", "music.r07.combat"));
            // Readiness is checked against the same id, numbers and level that were accepted.
            Assert.True(audio.IsOnlinePlaybackReady(id, 1, 2, "R07.02"));
            Assert.False(audio.ResumeOnlinePlayback(id, 1, 1, "R07.02", "music.r07.calm", "music.r07.combat"));
            // Suspending disables the component again. After ClearOnlinePlayback, even the higher
            // value 3 is refused.
            Assert.True(audio.SuspendOnlinePlayback(id, 1, 2, "R07.02"));
            Assert.False(audio.enabled);
            audio.ClearOnlinePlayback();
            Assert.False(audio.ResumeOnlinePlayback(id, 1, 3, "R07.02", "music.r07.calm", "music.r07.combat"));
        }
    }
}
