using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Syvotix.Tests
{
    /// <summary>
    /// Conquest, local matches and witness runs played as the Player plays them: menu buttons are clicked where the
    /// screen drew them, keys and pads are pressed, and the session state, the screen and the save files are read.
    /// </summary>
    [Collection("MvpSaveStore")]
    public sealed class PlayMatchTests : EngineTest
    {
        static void Press(string key) => Tap(key, 2, 2);

        // J6: the conquest lobby seats a keyboard invader; the level has the invaders' portal, hero defenders and the invader
        // the keyboard drives, and the slot is saved through ConquestSaveStore; once the map is captured, the next mission's
        // helicopter map is the invaders'.
        [Fact]
        public void ConquestLobbyStartsALevelWithPortalDefendersAndAPlayableInvaderAndSavesTheSlot()
        {
            var session = Start();
            foreach (string button in new[] { "Играть", "Завоевание", "Слот 1", "Подключить клавиатуру 1", "P1 · Готов?", "Начать" }) Click(button);
            Frames(30);

            Assert.True(session.IsConquestActive);
            Assert.Single(UnityEngine.Object.FindObjectsByType<RuntimeConquestPortal>(FindObjectsSortMode.None));
            Assert.NotEmpty(UnityEngine.Object.FindObjectsByType<RuntimeConquestDefender>(FindObjectsSortMode.None));
            var invader = Assert.Single(UnityEngine.Object.FindObjectsByType<RuntimePlayableInvader>(FindObjectsSortMode.None));
            float x = invader.transform.position.x;
            Frames(40, () => InputHost.Press("rightArrow"));
            Frames(1, () => InputHost.Release("rightArrow"));
            Assert.True(invader.transform.position.x > x + 0.5f, "the invader did not walk right from " + x + ": " + invader.transform.position.x);

            string save = File.ReadAllText(Path.Combine(dataPath, "SyvotixMvp", ConquestSaveStore.Key(0)));
            var state = new ConquestSaveStore(MvpSaveStore.Backend).Load(0, out _);
            Assert.True(state != null, save);
            Assert.Equal(new[] { "E03-1" }, state.NativeCharacters);

            foreach (var defender in UnityEngine.Object.FindObjectsByType<RuntimeConquestDefender>(FindObjectsSortMode.None))
                defender.GetComponent<PrototypeHeroController>().ApplySourcedWorldDamage(100000f, Vector2.zero, invader.GetComponent<PrototypeEnemy>());
            Frames(3);
            Click("Следующая миссия");
            Assert.Contains("ЗАХВАТИТЬ МИР", GUIHost.Describe());
            Assert.Equal(new Color(.77f, .29f, .31f), GameObject.Find("Faction flag 0 / 1").GetComponent<Renderer>().sharedMaterial.color);
        }

        // J6: a conquest whose first player has left, whose drop-in stays and whose map is captured continues after a restart
        // with one keyboard, which drives the drop-in's invader, at its saved difficulty (the lobby offers no other) and with
        // its AI companion. Left mid-map, it is saved as the complete checkpoint (the map's runtime with its entry) that the
        // account upload validates; Continue puts the invader back where it stood, and the companion too. Once every player
        // has left, the one keyboard of a continue takes the first player's invader again, and the map's defenders still stand.
        [Fact]
        public void ConquestContinueRestoresTheMapAsSavedWithItsCompanion()
        {
            Start();
            foreach (string button in new[] { "Играть", "Завоевание", "Слот 1", "Подключить клавиатуру 1", "AI-напарники: 0", "Сложность: высокая", "P1 · Готов?", "Начать" }) Click(button);
            Press("gamepad/start");
            Press("f10");
            var second = UnityEngine.Object.FindObjectsByType<RuntimePlayableInvader>(FindObjectsSortMode.None).Single(i => i.Slot == 1).GetComponent<PrototypeEnemy>();
            Frames(60); // the defenders' spawn protection runs out
            foreach (var defender in UnityEngine.Object.FindObjectsByType<RuntimeConquestDefender>(FindObjectsSortMode.None))
                defender.GetComponent<PrototypeHeroController>().ApplySourcedWorldDamage(100000f, Vector2.zero, second);
            Frames(3);
            Restart();
            var session = Start();
            foreach (string button in new[] { "Играть", "Завоевание", "Слот 1", "Подключить клавиатуру 1", "P1 · Готов?" }) Click(button);
            string lobby = GUIHost.Describe();
            Assert.True(lobby.Contains("AI-напарники: 1") && !lobby.Contains("Сложность") && session.Difficulty == MvpDifficulty.Easy, lobby);
            Click("Начать");
            Frames(30);
            Assert.Single(UnityEngine.Object.FindObjectsByType<RuntimePlayableInvader>(FindObjectsSortMode.None), i => i.Companion && i.Slot == -1);
            var player = UnityEngine.Object.FindObjectsByType<RuntimePlayableInvader>(FindObjectsSortMode.None).Single(i => i.Slot == 1).transform;
            Vector2 spawned = player.position;
            Frames(40, () => InputHost.Press("leftArrow"));
            Frames(1, () => InputHost.Release("leftArrow"));
            Press("escape");
            Vector2 standing = player.position;
            Assert.True(Vector2.Distance(spawned, standing) > 1f);
            Click("Главное меню");
            CampaignCompleteSaveValidation.Invaders(File.ReadAllText(Path.Combine(dataPath, "SyvotixMvp", ConquestSaveStore.Key(0))));

            foreach (string button in new[] { "Играть", "Завоевание", "Слот 1", "Подключить клавиатуру 1", "P1 · Готов?", "Начать" }) Click(button);
            var invaders = UnityEngine.Object.FindObjectsByType<RuntimePlayableInvader>(FindObjectsSortMode.None);
            Assert.True(Vector2.Distance(standing, invaders.Single(i => i.Slot == 1).transform.position) < 0.5f);
            Assert.Single(invaders, i => i.Companion);
            Press("f10");
            Press("escape");
            foreach (string button in new[] { "Главное меню", "Играть", "Завоевание", "Слот 1", "Подключить клавиатуру 1", "P1 · Готов?", "Начать" }) Click(button);
            Assert.Contains(UnityEngine.Object.FindObjectsByType<RuntimePlayableInvader>(FindObjectsSortMode.None), i => i.Slot == 0);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsByType<RuntimeConquestDefender>(FindObjectsSortMode.None));

            // A reload that falls due while the invader drives a car is still there after a capture and restore.
            var rider = UnityEngine.Object.FindObjectsByType<RuntimePlayableInvader>(FindObjectsSortMode.None).Single(i => i.Slot == 0);
            var car = RuntimeSharedEquipment.Create(session.World, rider.transform.parent, new SharedEquipmentDefinition { Id = "car", Kind = SharedEquipmentKind.Car, Position = rider.transform.position });
            Assert.True(car.RequestTakeover(rider.GetComponent<PrototypeEnemy>()));
            Frames(40);
            var native = rider.CaptureConquestState(); native.Magazine = 0; native.ReloadRemaining = .1f;
            rider.RestoreConquestState(native);
            Frames(10);
            rider.RestoreConquestState(rider.CaptureConquestState());
            Assert.True(car.TryExit());
            Frames(2);
            Assert.Equal(rider.NativeCapacity, rider.NativeMagazine);
        }

        // J6: the conquest HUD: a fallen invader's line and a departed one's read down, never a defender's health, and
        // the goal line gives the map's invader objectives.
        [Fact]
        public void ConquestHudShowsFallenAndDepartedInvadersDownAndTheInvadersGoal()
        {
            Start();
            foreach (string button in new[] { "Играть", "Завоевание", "Слот 1", "Подключить клавиатуру 1", "P1 · Готов?", "Начать" }) Click(button);
            Press("gamepad/start");
            Press("gamepad/select");
            var invader = UnityEngine.Object.FindObjectsByType<RuntimePlayableInvader>(FindObjectsSortMode.None).Single(i => i.Slot == 0).GetComponent<PrototypeEnemy>();
            invader.ApplySourcedWorldDamage(100000f, Vector2.zero, PrototypeActor.All.OfType<PrototypeHeroController>().First());
            Frames(3);
            string screen = GUIHost.Describe();
            Assert.True(screen.Contains("P1 · выбыл") && screen.Contains("P2 · выбыл") && !screen.Contains("· HP"), screen);
            Assert.Contains(Syvotix.Campaign.CampaignMissionBriefings.Get(0).Objectives(true, true)[0], screen);
        }

        // J7: heroes vs AI with an AI teammate and supply drops; a gamepad drops in over the AI seat (split screen), a drop
        // lands, both humans drop out, the round closes with its results, and the match is listed in the match results.
        [Fact]
        public void LocalMatchTakesDropInsAndDropsSplitsTheScreenAndRecordsItsResult()
        {
            var session = Start();
            foreach (string button in new[] { "Играть", "Мультиплеер", "Арена: герои против AI", "AI-напарники: 0", "Падающие припасы", "Оружие", "Назад к команде",
                "Подключить клавиатуру 1", "P1 · Готов?", "Начать" }) Click(button);
            Assert.True(session.IsLocalMatchActive);
            Assert.Contains("AI2", GUIHost.Describe());

            Press("gamepad/start");
            Assert.Contains("P2 ·", GUIHost.Describe());
            Frames(5);
            Assert.True(session.UsesSplitScreen);
            Assert.Equal(2, session.LocalViewportCount);

            // A drop is announced every 25 s (the first 12 s into the round) over a living human and falls under its parachute;
            // with every human fallen at that moment, it waits for the next cycle.
            bool dropped = false;
            for (int frame = 0; frame < 150 * 60 && !dropped; frame++)
            {
                Frames(1);
                dropped = UnityEngine.Object.FindFirstObjectByType<RuntimeSupplyParachute>() != null;
            }
            Assert.True(dropped);

            Press("f10");
            Press("gamepad/select");
            Frames(3);
            Assert.True(GUIHost.Describe().Contains("ИТОГИ МАТЧА"), GUIHost.Describe());
            foreach (string button in new[] { "Главное меню", "Играть", "Мультиплеер", "Результаты матчей" }) Click(button);
            Assert.True(GUIHost.Describe().Contains("R01.01 · HeroesVersusAi · "), GUIHost.Describe());
            Assert.True(File.Exists(Path.Combine(dataPath, "SyvotixMvp", LocalMatchResults.Key)));
        }

        // J7: a free-for-all round without a time limit ends when its only seat leaves, and the announcer calls the win.
        [Fact]
        public void AnEndlessFreeForAllEndsWhenEverySeatHasLeft()
        {
            var session = Start();
            foreach (string button in new[] { "Играть", "Мультиплеер", "Арена: каждый сам за себя", "Раунд: 3 мин", "Раунд: 10 мин" }) Click(button);
            Assert.Contains("Раунд: без ограничения", GUIHost.Describe());
            foreach (string button in new[] { "Подключить клавиатуру 1", "P1 · Готов?", "Начать" }) Click(button);
            Press("f10");
            Frames(3);
            Assert.True(GUIHost.Describe().Contains("ИТОГИ МАТЧА"), GUIHost.Describe());
            Assert.Equal("win", session.GetComponentInChildren<Syvotix.Audio.MvpAudio>(true).CurrentAnnouncerId);
        }

        // J7: a kill in a local match is called by the announcer: the match's first kill; every seat leaving while it is
        // called ends the match, and its "win" follows once the announcer is free.
        [Fact]
        public void TheAnnouncerCallsTheFirstKillOfALocalMatch()
        {
            var session = Start();
            foreach (string button in new[] { "Играть", "Мультиплеер", "Арена: каждый сам за себя", "Подключить клавиатуру 1" }) Click(button);
            Press("gamepad/start");
            foreach (string button in new[] { "P1 · Готов?", "P2 · Готов?" }) Click(button);
            // With two seats the start row lies below the fold: the menu focus scrolls down to it.
            for (int i = 0; i < 10; i++) Press("downArrow");
            Click("Начать");
            var heroes = PrototypeActor.All.OfType<PrototypeHeroController>().OrderBy(h => h.PlayerIndex).ToArray();
            // The map's own enemies would kill both seats once their spawn protection ends: only the two seats fight here.
            foreach (var enemy in PrototypeActor.All.OfType<PrototypeEnemy>().ToArray()) UnityEngine.Object.Destroy(enemy.gameObject);
            Frames(200);
            heroes[1].TakeHit(1000f, Vector2.zero, heroes[0]);
            var audio = session.GetComponentInChildren<Syvotix.Audio.MvpAudio>(true);
            Assert.Equal("first", audio.CurrentAnnouncerId);
            Press("f10");
            Press("gamepad/select");
            Frames(3);
            Assert.True(GUIHost.Describe().Contains("ИТОГИ МАТЧА") && audio.CurrentAnnouncerId == "first", GUIHost.Describe());
            Frames(90);
            Assert.Equal("win", audio.CurrentAnnouncerId);
        }

        // J13: witness arguments move the saves into a fresh owned folder with its receipt; a bad argument quits with 2.
        [Fact]
        public void WitnessArgumentsSandboxTheSavesAndABadArgumentQuitsWithItsCode()
        {
            string sha = new string('a', 64);
            Assert.Equal(0, Player("-syvotixAudioWitness", "-syvotixAudioWitnessRun", "witness-1", "-syvotixAudioWitnessBuild", sha));
            string root = Assert.Single(Directory.GetDirectories(Path.Combine(dataPath, "SyvotixVerification"), "run-witness-1-*"));
            Assert.Contains(sha, File.ReadAllText(Path.Combine(root, "owner.json")));
            Assert.True(Directory.Exists(Path.Combine(root, "Campaign")));
            Assert.False(Directory.Exists(Path.Combine(dataPath, "SyvotixMvp")));

            Assert.Equal(2, Player("-syvotixAudioWitness", "-syvotixAudioWitnessRun", "bad/run", "-syvotixAudioWitnessBuild", sha));
        }

        int Player(params string[] args)
        {
            // The Player loads every assembly beside it that was built against the engine, so it runs from a copy of the
            // build output without the tests.
            string folder = Path.Combine(dataPath, "player");
            if (!Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(AppContext.BaseDirectory).Where(f => !Path.GetFileName(f).StartsWith("Syvotix.Tests", StringComparison.Ordinal)))
                    Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*", SearchOption.AllDirectories))
                    Copy(file, Path.Combine(folder, Path.GetRelativePath(AppContext.BaseDirectory, file)));
            }
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in new[] { Path.Combine(folder, "Player.dll"), "-frames", "20", "-dataPath", dataPath }.Concat(args)) start.ArgumentList.Add(arg);
            using var player = Process.Start(start);
            player.StandardOutput.ReadToEnd(); player.StandardError.ReadToEnd();
            player.WaitForExit();
            return player.ExitCode;
        }

        static void Copy(string from, string to) { Directory.CreateDirectory(Path.GetDirectoryName(to)); File.Copy(from, to, true); }
    }
}
