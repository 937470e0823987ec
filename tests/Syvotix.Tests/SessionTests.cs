using System;
using UnityEngine;
using Xunit;

namespace Syvotix.Tests
{
    public sealed class SessionTests : EngineTest
    {
        // J1: the player's start creates the session (no scene holds it), the session builds itself and draws the main menu;
        // Enter opens the focused screen and Esc comes back.
        [Fact]
        public void StartDrawsTheMainMenuAndKeysMoveIntoAScreenAndBack()
        {
            Start();

            Assert.Single(UnityEngine.Object.FindObjectsByType<PrototypeGameSession>(FindObjectsSortMode.None));
            Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<Syvotix.World.BlockWorld>());
            string main = GUIHost.Describe();
            Assert.Contains("SYVOTIX", main);
            Assert.Contains("Играть", main);
            Assert.Contains("Настройки", main);

            FrameWith("enter");
            string game = GUIHost.Describe();
            Assert.Contains("ИГРАТЬ", game);
            Assert.Contains("Кампания", game);
            Assert.DoesNotContain("Настройки", game);

            FrameWith("escape");
            Assert.Contains("Настройки", GUIHost.Describe());
        }

        // A raised checkpoint's banner is drawn with its active sprite.
        static bool CheckpointRaised() => Array.Exists(UnityEngine.Object.FindObjectsByType<SpriteRenderer>(FindObjectsSortMode.None), r => r.name == "Mission pixels checkpoint-active");

        // J3: a campaign saved in the middle of its level comes back there: on the reached checkpoint, with the heroes where they stood.
        [Fact]
        public void AMidLevelSaveReloadsOnTheSavedCheckpoint()
        {
            var session = Start();
            void Deploy()
            {
                Frames(1);
                Click("Подключить клавиатуру 1"); Click("P1 · Готов?");
                Assert.True(session.ConfirmPlayerLobby());
                session.DeploySelectedMission(0);
                PlayerLoopHost.RunFrames(3);
            }
            session.OpenPlayerLobby(0);
            Deploy();
            // The hero raises the first checkpoint and walks back to the start, where the campaign is saved from the pause menu.
            var hero = UnityEngine.Object.FindFirstObjectByType<PrototypeHeroController>();
            Vector2 standing = hero.Body.position;
            hero.Body.position = session.Layout.Checkpoints[0]; hero.transform.position = session.Layout.Checkpoints[0];
            PlayerLoopHost.RunFrames(3);
            Assert.True(CheckpointRaised());
            hero.Body.position = standing; hero.transform.position = standing;
            PlayerLoopHost.RunFrames(3);
            Tap("escape", 2, 3);
            Click("Сохранить кампанию · слот 1");

            // The level is left and the slot is loaded again, as Load campaign does.
            Assert.True(session.OpenSavedCampaignPlayerLobby(0));
            Deploy();
            Assert.True(CheckpointRaised());
            hero = UnityEngine.Object.FindFirstObjectByType<PrototypeHeroController>();
            Assert.True(Vector2.Distance(standing, hero.Body.position) < 1f);
        }

        // J6: a gamepad dropping into a running conquest gets an invader seat; leaving steps the invader aside, and the pad's
        // return takes the same seat and invader again.
        [Fact]
        public void ConquestDropInTakesASeatAndRejoinsTheLeftOne()
        {
            var session = Start();
            foreach (string button in new[] { "Играть", "Завоевание", "Слот 1", "Подключить клавиатуру 1", "P1 · Готов?", "Начать" }) Click(button);
            PlayerLoopHost.RunFrames(3);

            FrameWith("gamepad/start");
            var invader = session.CampaignParticipantActor(1);
            Assert.Equal(2, session.ConquestState.NativeCharacters.Length);
            Assert.True(invader.gameObject.activeSelf);
            FrameWith("gamepad/select");
            Assert.True(session.Run.IsPlayerDetached(1));
            Assert.False(invader.gameObject.activeSelf);
            FrameWith("gamepad/start");
            Assert.False(session.Run.IsPlayerDetached(1));
            Assert.Same(invader, session.CampaignParticipantActor(1));
            Assert.True(invader.gameObject.activeSelf);
        }

        // J7: a player who picked an invader unlocked by a campaign victory fights a local match as that invader, and comes
        // back as it after falling.
        [Fact]
        public void ALocalSeatFightsAndRespawnsAsItsUnlockedInvader()
        {
            var session = Start();
            new LocalCharacterUnlocks(Syvotix.Progression.MvpSaveStore.Backend).RecordCampaignVictory("E03-1");
            foreach (string button in new[] { "Играть", "Мультиплеер", "Арена: каждый сам за себя", "AI-напарники: 0", "Подключить клавиатуру 1" }) Click(button);
            string invaderName = FighterCardCatalog.Get("E03-1").Name(true);
            for (int i = 0; i < 30 && !GUIHost.Describe().Contains("P1 · Клавиатура · левая / соло · " + invaderName); i++) Click("P1 · Клавиатура");
            Click("P1 · Готов?");
            Assert.True(session.ConfirmPlayerLobby());
            PlayerLoopHost.RunFrames(3);
            var first = Assert.IsType<PrototypeEnemy>(session.CampaignParticipantActor(0));
            Assert.Equal("E03-1", first.CatalogId);
            PlayerLoopHost.RunFrames(200);
            first.ApplySourcedWorldDamage(100000f, Vector2.zero, session.CampaignParticipantActor(1));
            PlayerLoopHost.RunFrames(240);
            Assert.NotSame(first, session.CampaignParticipantActor(0));
            Assert.Equal("E03-1", Assert.IsType<PrototypeEnemy>(session.CampaignParticipantActor(0)).CatalogId);
        }
    }
}
