using System;
using Syvotix.Online;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// The session's side of online rooms as a local client sees it: no room is running, so
    /// nothing here holds, publishes or replaces local play. Starting and running a room
    /// (StartOnlineRoom, TickOnlineRoom's room work) belongs to the online client and dedicated
    /// server.
    /// </summary>
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// The inputs of a running room, one per seat; null in local play.
        /// </summary>
        public Func<int, HeroInput> OnlineInputs { get; private set; }
        /// <summary>
        /// A dedicated room's profile authority is the server's; a client keeps its own.
        /// </summary>
        public bool DedicatedOnlineProfileAuthority { get; private set; }
        private CastleProgression DedicatedOnlineBaselineProgression => castleProgression ??= CastleProgression.Load();
        public bool OnlineResultBlocksSimulation => OnlineInputs != null && serverResultHeld && !serverResultApplying;
        public bool OnlineInitialCampaignHeld060 => false;
        private bool ArenaNativeActive060 => false;

        // A client without a room has no room tick and no server results to deliver.
        private void TickOnlineRoom() { }
        private void TickServerResultBoundary() { }

        private void TickArenaNative060() { }
        private bool ArenaNativeDeath060(PrototypeHeroController hero) => false;

        public bool ArenaNativeCanDamage060(PrototypeActor source, PrototypeActor target, out bool canDamage)
        {
            canDamage = false;
            return false;
        }

        private void BeginOnlineAttempt() => AuthorizeServerNextAttempt();

        /// <summary>
        /// Every local hero takes part; an online seat only while it is connected.
        /// </summary>
        private bool OnlineParticipation(PrototypeHeroController hero)
            => OnlineInputs == null || !onlineRosterInitialized || hero.PlayerIndex < 0 || OnlineRoster.Connected(hero.PlayerIndex);

        private void RegisterOnlineParticipantBody(int slot, PrototypeHeroController hero)
        {
            if (OnlineInputs != null) onlineLastActors[slot] = hero;
        }

        /// <summary>
        /// Audio events are published only to a room's clients; local play hears them directly.
        /// </summary>
        public void EmitOnlineAudio(OnlineAudioKind kind, PrototypeActor source = null, int variant = 0) { }

        private void StopCapturedCompletionLeases() => capturedCompletionLeases.Stop();

        public bool HasOwnerFighter056(int slot) => OnlineInputs != null && ownerFighters056.Seat(slot) != null;
        public float OwnerDamageMultiplier056(int slot, PrototypeHero hero) => ownerFighters056.DamageMultiplier(slot, HeroCatalog.Get(hero).Id);
    }
}
