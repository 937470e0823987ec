using System;
using System.IO;
using System.Linq;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Syvotix.Tests
{
    // J2, J3 and J9 as the Player runs them: the start creates the session, clicks and keys go through the stand-in's input and IMGUI.
    [Collection("MvpSaveStore")]
    public sealed class PlayCampaignTests : EngineTest
    {
        PrototypeGameSession session;

        // The engine is seeded, so a run plays the same way each time.
        void Start() => session = Start(seed: 1);

        // Presses and releases land inside a frame's input step, as the Player's script lines do; each call runs that frame.
        static void Down(params string[] keys) => Frames(1, () => { foreach (string key in keys) InputHost.Press(key); });
        static void Up(params string[] keys) => Frames(1, () => { foreach (string key in keys) InputHost.Release(key); });
        static void Tap(string key) => Tap(key, 2, 3);

        // New campaign in slot 1 from the main menu; keyboard 1 joins by its button, a gamepad by Start. Each player picks
        // the first hero (past "random"), so no random test hero is drawn for them.
        void NewCampaignLobby(bool gamepad)
        {
            Click("Играть"); Click("Кампания"); Click("Новая кампания"); Click("Слот 1");
            Frames(10);
            Click("Подключить клавиатуру 1");
            Click("P1 · Клавиатура"); Click("P1 · Клавиатура");
            if (gamepad) { Tap("gamepad/start"); Click("P2 · Геймпад"); Click("P2 · Геймпад"); }
        }

        // From the helicopter map into the mission, with the keys of both heroes released.
        void Deploy()
        {
            Assert.Contains("ВЫСАДИТЬСЯ", GUIHost.Describe());
            Click("ВЫСАДИТЬСЯ");
            Frames(20);
            Assert.True(session.Playing);
        }

        // 40 frames: both heroes jump and press their action key once.
        static void RunAndJump()
        {
            Down("space", "e"); Frames(2); Up("e"); Frames(8); Up("space"); Down("gamepad/buttonSouth"); Frames(11);
            Up("gamepad/buttonSouth"); Down("gamepad/buttonEast"); Frames(1); Up("gamepad/buttonEast"); Frames(13);
        }

        PrototypeHeroController Hero(int slot) => PrototypeActor.All.OfType<PrototypeHeroController>().FirstOrDefault(h => h && h.PlayerIndex == slot);

        // J2: lobby (keyboard and gamepad, hero, AI teammate, difficulty) -> map -> deploy -> pause and squad menus -> the first level
        // played by input: the switch, both rifts, a checkpoint, the exit -> victory.
        [Fact]
        public void CampaignRunsFromTheLobbyThroughPauseAndSquadMenusToVictory()
        {
            Start();
            NewCampaignLobby(true);
            string lobby = GUIHost.Describe();
            Assert.Contains("P1 · Клавиатура", lobby);
            Assert.Contains("P2 · Геймпад", lobby);
            Click("AI-напарники: 0");
            Click("Сложность: высокая");
            Click("P1 · Готов?"); Click("P2 · Готов?");
            Assert.Contains("AI-напарники: 1", GUIHost.Describe());
            Assert.Contains("Сложность: лёгкая", GUIHost.Describe());
            Click("Начать");
            Deploy();
            Assert.Equal(CampaignCatalog.PlayableLevelIds[0], session.Layout.LevelId);
            Assert.Equal(3, session.PlayerCount);
            // The HUD's goal is the mission's briefed objectives, not a story beat's completion line.
            Assert.Contains("Освободить диспетчера · Разбить замок ремонтных ворот", GUIHost.Describe());

            Tap("escape");
            Assert.Contains("ПАУЗА", GUIHost.Describe());
            Click("Игроки");
            Assert.Contains("ИГРОКИ В ЗАБЕГЕ", GUIHost.Describe());
            Click("Назад к паузе");
            Click("Продолжить");
            Assert.True(session.Playing);

            float startX = Hero(0).transform.position.x;
            Down("rightArrow", "z", "gamepad/leftStick/right", "gamepad/buttonWest");
            float reached = startX;
            Frames(29);
            for (int step = 0; step < 10; step++) { RunAndJump(); if (Hero(0)) reached = Mathf.Max(reached, Hero(0).transform.position.x); }
            Frames(11);
            Up("gamepad/leftStick/right", "gamepad/buttonWest");
            // P1 then steers by position to the exit and holds it (a fall can send the party back to the checkpoint).
            Vector2 exit = session.Layout.Exit;
            for (int frame = 0; frame < 1500 && !GUIHost.Describe().Contains("МИССИЯ ВЫПОЛНЕНА"); frame++)
            {
                var hero = Hero(0);
                float dx = hero ? exit.x - hero.transform.position.x : 0f;
                if (dx > 1f && Keyboard.current.rightArrowKey.isPressed == false) Down("rightArrow");
                else if (dx <= 1f && Keyboard.current.rightArrowKey.isPressed) Up("rightArrow");
                else if (dx < -1f && !Keyboard.current.leftArrowKey.isPressed) Down("leftArrow");
                else if (dx >= -1f && Keyboard.current.leftArrowKey.isPressed) Up("leftArrow");
                else if (dx > 1f && frame % 40 == 0) Down("space");
                else if (frame % 40 == 12 && Keyboard.current.spaceKey.isPressed) Up("space");
                else Frames(1);
            }

            Assert.True(session.Kills > 0);
            Assert.Equal(2, session.Rescued);
            Assert.True(GUIHost.Describe().Contains("МИССИЯ ВЫПОЛНЕНА"), GUIHost.Describe() + string.Join(";", PrototypeActor.All.OfType<PrototypeHeroController>().Select(h => h.name + h.transform.position + h.Alive)));
            Assert.Equal(1, session.Run.LevelIndex);
            Assert.True(reached > startX + 30f);
        }

        // J2: a lone hero on the highest difficulty runs into the first enemies without shooting: the party falls and the defeat menu follows.
        [Fact]
        public void ALoneHeroWhoDiesEndsTheRunInDefeat()
        {
            Start();
            NewCampaignLobby(false);
            Click("P1 · Готов?");
            Click("Начать");
            Deploy();
            Down("rightArrow");
            Frames(400);
            Assert.Contains("ПОРАЖЕНИЕ", GUIHost.Describe());
            Assert.Contains("К чекпоинту", GUIHost.Describe());
        }

        // J9: during play MvpAudio computes the region music with the combat crossfade, the effects of shots and pickups, and an actor's
        // speech with its subtitle (the stand-in plays nothing; clips, volumes and text are what is checked).
        [Fact]
        public void PlayProducesRegionMusicWithTheCombatCrossfadeEffectsAndSubtitledSpeech()
        {
            Start();
            NewCampaignLobby(false);
            Click("AI-напарники: 0");
            Click("Сложность: высокая");
            Click("P1 · Готов?");
            Click("Начать");
            Deploy();
            var audio = UnityEngine.Object.FindFirstObjectByType<MvpAudio>();
            var sources = audio.GetComponentsInChildren<AudioSource>(true);
            AudioSource calm = sources.Single(s => s.gameObject.name == "R01 Exploration"), combat = sources.Single(s => s.gameObject.name == "R01 Combat");
            Assert.Equal("r01_exploration", calm.clip.name);
            Assert.Equal("r01_combat", combat.clip.name);
            bool calmOnly = false, fight = false, subtitled = false, shot = false;
            Down("rightArrow", "z");
            for (int step = 0; step < 1200 && !(calmOnly && fight && subtitled && shot); step++)
            {
                if (step % 40 == 0) Down("space", "e");
                else if (step % 40 == 12) Up("space", "e");
                else Frames(1);
                calmOnly |= calm.volume > 0f && combat.volume == 0f;
                fight |= combat.volume > 0f && calm.volume == 0f;
                subtitled |= audio.CurrentSpeechEventId != null && !string.IsNullOrEmpty(audio.CurrentSubtitle);
                // The shot is heard while it plays: its pooled voice is taken by later effects once it ends.
                shot |= sources.Any(s => s.isPlaying && s.gameObject.name.StartsWith("SFX ", StringComparison.Ordinal) && s.clip && s.clip.name.Contains("_primary", StringComparison.Ordinal));
            }
            Assert.True(calmOnly);
            Assert.True(fight);
            Assert.True(subtitled);
            Assert.True(shot);
        }

        // J3: the run is saved to slot 1 from the pause menu, the main menu lists the slot, and Load campaign continues it on the saved
        // level with the hero that the lobby remembered for the keyboard player.
        [Fact]
        public void ASavedRunContinuesFromItsSlotOnTheSavedLevel()
        {
            Start();
            NewCampaignLobby(false);
            string hero = GUIHost.Describe().Split('\n').First(l => l.Contains("P1 · Клавиатура")).Split(" · ").Last();
            Click("P1 · Готов?");
            Click("Начать");
            Deploy();
            string level = session.Layout.LevelId;
            Tap("escape");
            Click("Сохранить кампанию · слот 1");
            Assert.Contains("Кампания сохранена", GUIHost.Describe());
            Assert.True(File.Exists(Path.Combine(dataPath, "SyvotixMvp", "run.json")));
            Assert.True(File.Exists(Path.Combine(dataPath, "SyvotixMvp", "lobby-character-preferences.v1.json")));
            Click("Главное меню");
            Click("Играть"); Click("Кампания"); Click("Продолжить кампанию");
            Assert.Contains("Слот 1 · миссия 1 · игроков 1", GUIHost.Describe());
            Click("Слот 1");
            Frames(10);
            Assert.Contains("ПРОДОЛЖЕНИЕ КАМПАНИИ", GUIHost.Describe());
            Click("Подключить клавиатуру 1");
            Assert.Contains("P1 · Клавиатура · левая / соло · " + hero, GUIHost.Describe());
            Click("P1 · Готов?");
            Click("Начать");
            Deploy();
            Assert.Equal(level, session.Layout.LevelId);
            Assert.Equal(0, session.Run.LevelIndex);
        }

        // Hero equipment memory: the hero takes the first map's pistol, the memory file keeps it, and after a restart the same
        // hero of a new run starts the map holding it.
        [Fact]
        public void APickedWeaponIsRememberedAndComesBackWithTheHeroInALaterRun()
        {
            Start();
            NewCampaignLobby(false);
            Click("P1 · Готов?"); Click("Начать"); Deploy();
            var loot = RuntimeWeaponPickup.All.Single(p => p.Id == "R01.01-loot-0");
            Down("rightArrow");
            for (int frame = 0; frame < 120 && Hero(0).transform.position.x < loot.transform.position.x - .3f; frame++) Frames(1);
            Up("rightArrow"); Tap("e");
            Assert.Same(loot, RuntimeWeaponPickup.HeldBy(Hero(0)));
            Frames(320);
            Assert.Contains("pickup.pistol", File.ReadAllText(Path.Combine(dataPath, "SyvotixHeroEquipment", HeroEquipmentMemory.SaveKey)));

            Restart();
            Start();
            Click("Играть"); Click("Кампания"); Click("Новая кампания"); Click("Слот 2"); Frames(10);
            Click("Подключить клавиатуру 1"); Click("P1 · Готов?"); Click("Начать"); Deploy();
            Assert.Equal(PickupWeaponKind.Pistol, RuntimeWeaponPickup.HeldBy(Hero(0)).State.Kind);
        }

        // A campaign's pending equipment fall of sequence 1 (a jetpack), as a saved run holds it, lands as a catalogue jetpack
        // (its warning is cut short, as a lone 1-HP hero may fall to the map's enemies before the full 3 s).
        [Fact]
        public void APendingCampaignJetpackFallLandsAsACatalogueModel()
        {
            Start();
            NewCampaignLobby(false);
            Click("P1 · Готов?"); Click("Начать"); Deploy();
            var fall = session.Run.Resources.CampaignFalls.Single(f => f.MapKey == session.Layout.LevelId);
            fall.Pending = new MvpCampaignPendingFall { Kind = 2, Sequence = 1, Position = Hero(0).Body.position + Vector2.up * 5, Remaining = .2f };
            Frames(30);
            Assert.Null(fall.Pending);
            var drop = RuntimeSharedEquipment.All.Single(e => e.Definition.Id == "campaign-fall:" + session.Layout.LevelId + ":1");
            Assert.Equal(SharedEquipmentKind.Jetpack, drop.Profile.Kind);
            Assert.Same(CatalogEquipmentProfiles.Get(drop.Definition.CatalogId), drop.Profile);
        }

        // A finger on the screen joins the campaign lobby as a touch player, who then deploys.
        [Fact]
        public void ATouchJoinsTheCampaignLobbyAndDeploys()
        {
            Start();
            Click("Играть"); Click("Кампания"); Click("Новая кампания"); Click("Слот 1"); Frames(10);
            Frames(1, () => InputHost.Touch(640, 600)); Frames(2, InputHost.Untouch);
            Assert.Contains("P1 · Сенсор", GUIHost.Describe());
            Click("P1 · Готов?"); Click("Начать"); Deploy();
        }
    }
}
