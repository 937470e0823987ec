using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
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
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);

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

        static object Call(object target, string name, params object[] args) => target.GetType().GetMethod(name, Any, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(target, args);
        static T Field<T>(object target, string name) => (T)(target.GetType().GetField(name, Any)?.GetValue(target) ?? target.GetType().GetProperty(name, Any).GetValue(target));

        // J3: a campaign saved in the middle of its level comes back there: on the reached checkpoint, with the heroes where they stood.
        [Fact]
        public void AMidLevelSaveReloadsOnTheSavedCheckpoint()
        {
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            void Deploy()
            {
                Assert.True(session.TryJoinLobbyKeyboard());
                Call(session, "ToggleLobbyReady", 0);
                Assert.True(session.ConfirmPlayerLobby());
                session.DeploySelectedMission(0);
                PlayerLoopHost.RunFrames(3);
            }
            session.OpenPlayerLobby(0);
            Deploy();
            var layout = Field<Syvotix.Campaign.LevelLayout>(session, "Layout");
            var hero = UnityEngine.Object.FindFirstObjectByType<PrototypeHeroController>();
            hero.Body.position = layout.Checkpoints[0]; hero.transform.position = layout.Checkpoints[0];
            PlayerLoopHost.RunFrames(3);
            Assert.Equal(0, Field<int>(session, "activeCheckpoint"));
            Vector2 standing = hero.Body.position;
            Call(session, "SaveCampaign");

            // The level is left and the slot is loaded again, as Load campaign does.
            Assert.True(session.OpenSavedCampaignPlayerLobby(0));
            Deploy();
            Assert.Equal(0, Field<int>(session, "activeCheckpoint"));
            hero = UnityEngine.Object.FindFirstObjectByType<PrototypeHeroController>();
            Assert.True(Vector2.Distance(standing, hero.Body.position) < 1f);
        }

        // J6: a gamepad dropping into a running conquest gets an invader seat; leaving steps the invader aside, and the pad's
        // return takes the same seat and invader again.
        [Fact]
        public void ConquestDropInTakesASeatAndRejoinsTheLeftOne()
        {
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            session.GetType().GetMethod("OpenConquestLobby", Any).Invoke(session, new object[] { 0, null });
            Assert.True(session.TryJoinLobbyKeyboard());
            Call(session, "ToggleLobbyReady", 0);
            Assert.True(session.ConfirmPlayerLobby());
            PlayerLoopHost.RunFrames(3);

            FrameWith("gamepad/start");
            var invader = Field<PrototypeEnemy[]>(session, "conquestParticipants")[1];
            Assert.Equal(2, session.ConquestState.NativeCharacters.Length);
            Assert.True(invader.gameObject.activeSelf);
            FrameWith("gamepad/select");
            Assert.True(session.Run.IsPlayerDetached(1));
            Assert.False(invader.gameObject.activeSelf);
            FrameWith("gamepad/start");
            Assert.False(session.Run.IsPlayerDetached(1));
            Assert.Same(invader, Field<PrototypeEnemy[]>(session, "conquestParticipants")[1]);
            Assert.True(invader.gameObject.activeSelf);
        }

        // J7: a player who picked an invader unlocked by a campaign victory fights a local match as that invader, and comes
        // back as it after falling.
        [Fact]
        public void ALocalSeatFightsAndRespawnsAsItsUnlockedInvader()
        {
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            new LocalCharacterUnlocks(Syvotix.Progression.MvpSaveStore.Backend).RecordCampaignVictory("E03-1");
            session.GetType().GetMethod("OpenLocalMatchLobby", Any).Invoke(session, new object[] { LocalMatchMode.FreeForAll });
            Assert.True(session.TryJoinLobbyKeyboard());
            session.ConfigureLobbyCompanions(1);
            for (int i = 0; i < 30 && Call(session, "LocalInvaderOf", 0) == null; i++) Call(session, "CycleLocalLobbyFighter", 0);
            Call(session, "ToggleLobbyReady", 0);
            Assert.True(session.ConfirmPlayerLobby());
            PlayerLoopHost.RunFrames(3);
            var actors = Field<PrototypeActor[]>(session, "localActors");
            var first = Assert.IsType<PrototypeEnemy>(actors[0]);
            Assert.Equal("E03-1", first.CatalogId);
            PlayerLoopHost.RunFrames(200);
            first.ApplySourcedWorldDamage(100000f, Vector2.zero, actors[1]);
            PlayerLoopHost.RunFrames(240);
            Assert.NotSame(first, actors[0]);
            Assert.Equal("E03-1", Assert.IsType<PrototypeEnemy>(actors[0]).CatalogId);
        }
    }
}
