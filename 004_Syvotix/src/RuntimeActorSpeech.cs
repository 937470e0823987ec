using Syvotix.Audio;

namespace Syvotix
{
    /// <summary>
    /// Recorded actor lines: finds the voiced line of an actor's catalogue id for an intent or a
    /// bot cue, plays it through the session's MvpAudio and shows it in the actor's bubble.
    /// </summary>
    public static class RuntimeActorSpeech
    {
        static string EntityId(PrototypeActor actor) =>
            actor is PrototypeEnemy enemy ? enemy.CatalogId : actor is CivilianPilot civilian ? civilian.CatalogId : null;

        static MvpAudio Audio(PrototypeActor actor)
        {
            var session = actor.GetComponentInParent<PrototypeGameSession>();
            return session ? session.GetComponentInChildren<MvpAudio>(true) : null;
        }

        static bool Russian(PrototypeActor actor)
        {
            var session = actor.GetComponentInParent<PrototypeGameSession>();
            return !session || session.Russian;
        }

        /// <summary>
        /// In a local match the teams decide who is hostile, so every faction matches. Elsewhere
        /// enemies and hostile civilians speak as Hostile, heroes as Allied and other civilians as
        /// Neutral.
        /// </summary>
        public static bool MatchesFaction(PrototypeActor actor, BotFaction faction)
        {
            if (!actor) return false;
            var session = actor.GetComponentInParent<PrototypeGameSession>();
            if (session && session.IsLocalMatchActive) return true;
            bool hostile = actor is PrototypeEnemy || actor is CivilianPilot civilian && civilian.HostileToHeroes;
            switch (faction)
            {
                case BotFaction.Hostile: return hostile;
                case BotFaction.Allied: return actor.IsHero;
                default: return !hostile && !actor.IsHero;
            }
        }

        /// <summary>
        /// Returns false when the actor has no recorded line for the intent or may not speak yet,
        /// so the caller can fall back to a written quip. A line whose clip cannot play now is
        /// still shown.
        /// </summary>
        public static bool TrySay(PrototypeActor actor, string intent)
        {
            ActorVoiceRecord record;
            if (!actor || !RuntimeBotQuip.CanSay(actor) || !ActorVoiceCatalog.TryFind(EntityId(actor), intent, out record)) return false;
            float duration = Play(actor, record.EventId);
            return RuntimeBotQuip.TrySayRecorded(actor, record.Text(Russian(actor)), record.EventId, duration);
        }

        /// <summary>
        /// Chooses a recorded cue for the bot context, other than the previous one where possible,
        /// and plays it. The duration is that of the clip, or 0 when none played.
        /// </summary>
        public static bool TryPlayBotCue(PrototypeActor actor, BotFaction faction, BotQuipContext context, string previousVoiceId,
            out ActorVoiceRecord voice, out float duration)
        {
            duration = 0f; voice = null;
            if (!actor || !BotVoiceCueCatalog.TryChoose(faction, context, EntityId(actor), previousVoiceId, out voice)) return false;
            duration = Play(actor, voice.EventId);
            return true;
        }

        static float Play(PrototypeActor actor, string eventId)
        {
            var audio = Audio(actor); float duration;
            return audio && audio.TryPlaySpeech(eventId, actor.transform, out duration) ? duration : 0f;
        }
    }
}
