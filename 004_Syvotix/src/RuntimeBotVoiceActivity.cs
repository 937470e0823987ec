/*
 * Watches one bot or hero companion and turns changes in its situation into quip requests through
 * RuntimeBotQuip.Request. Attach sets or resets the saved state. Every quarter second, Update
 * compares the held weapon, mounted equipment, kill count and awareness with their last saved
 * values and picks one context by a fixed priority. Periodic lines come every 12 to 18 s, with the
 * period fixed for each actor by its instance id.
 */
using UnityEngine;

namespace Syvotix
{
    /// <summary>Periodic and event-driven voice quips for bots and hero companions.</summary>
    [DisallowMultipleComponent]
    public sealed class RuntimeBotVoiceActivity : MonoBehaviour
    {
        public const float MinimumPeriodicSeconds = 12f;
        public const float MaximumPeriodicSeconds = 18f;

        PrototypeGameSession session;
        PrototypeActor actor;
        RuntimeHeroCompanion companion;
        float nextObserve;
        float nextPeriodic;
        bool hadContact;
        bool introduced;
        int observedKills;
        RuntimeWeaponPickup held;
        RuntimeSharedEquipment mounted;

        /// <summary>Attaches or resets the voice observer on the given actor.</summary>
        public static RuntimeBotVoiceActivity Attach(PrototypeGameSession game, PrototypeActor controlled)
        {
            if (!game || !controlled) return null;
            var activity = controlled.GetComponent<RuntimeBotVoiceActivity>();
            if (!activity) activity = controlled.gameObject.AddComponent<RuntimeBotVoiceActivity>();
            activity.session = game; activity.actor = controlled;
            activity.companion = controlled.GetComponent<RuntimeHeroCompanion>();
            // The first check comes 0.7 s after attaching. Kills and held items are saved now, so
            // things the actor already has don't count as new events.
            activity.nextObserve = Time.time + 0.7f;
            activity.nextPeriodic = Time.time + activity.Period();
            activity.observedKills = game.Kills; activity.hadContact = activity.introduced = false;
            activity.held = RuntimeWeaponPickup.HeldBy(controlled);
            activity.mounted = controlled.MountedEquipment;
            return activity;
        }

        float Period()
        {
            // Adds 0 to 6.00 s based on the instance id. For example, id 1234 gives 1234 % 601 =
            // 32, so the period is 12.32 s. The uint cast keeps negative ids in range.
            return MinimumPeriodicSeconds + ((uint)actor.GetInstanceID() % 601u) / 100f;
        }

        void Update()
        {
            if (!session || !actor || !actor.Alive || !session.Playing ||
                session.DefeatPresentationActive || Time.timeScale <= 0f || Time.time < nextObserve) return;
            if (session.IsLocalMatchActive && session.LocalParticipantSlot(actor) >= 0 &&
                !session.IsCompanion(session.LocalParticipantSlot(actor))) return;
            // A hero speaks only while an enabled companion drives it, which also ensures
            // companion is set when the Rescue branch reads its Intent.
            if (actor.IsHero && (!companion || !companion.enabled)) return;
            nextObserve = Time.time + 0.25f;
            var faction = session.IsLocalMatchActive
                ? session.LocalBotFaction(actor)
                : actor.IsHero ? BotFaction.Allied : BotFaction.Hostile;
            var aware = companion
                ? companion.VisibleTarget != null
                : session.IsLocalMatchActive
                ? session.LocalOpponent(actor) != null
                : actor is PrototypeEnemy enemy && enemy.CanDetect(session.NearestHero(actor.transform.position));
            var weapon = RuntimeWeaponPickup.HeldBy(actor);
            var seat = actor.MountedEquipment;
            // Only a change to a non-null item counts; dropping a weapon or leaving a seat just
            // updates the saved value.
            bool gained = weapon && weapon != held;
            bool boarded = seat && seat != mounted;
            held = weapon; mounted = seat;
            bool victory = session.Kills > observedKills && (hadContact || aware) && actor.IsHero;
            observedKills = session.Kills;
            BotQuipContext context;
            // The first match wins: new weapon, new seat, victory, first sight of an enemy, the
            // hero's opening Rally, then a due periodic line. The WeaponSpotted fallback clears
            // periodic, so no request is sent.
            bool periodic = true;
            if (gained) context = BotQuipContext.WeaponAcquired;
            else if (boarded) context = BotQuipContext.EquipmentBoarded;
            else if (victory) context = BotQuipContext.Victory;
            else if (aware && !hadContact) context = BotQuipContext.Attack;
            else if (!introduced && actor.IsHero) context = BotQuipContext.Rally;
            else if (Time.time >= nextPeriodic && (aware || actor.IsHero))
            { context = aware ? BotQuipContext.Attack : companion.Intent == "rescue" ? BotQuipContext.Rescue : BotQuipContext.Rally; }
            else { context = BotQuipContext.WeaponSpotted; periodic = false; }
            hadContact = aware;
            if (!periodic) return;
            // A refused request leaves introduced unset, and a due periodic line is retried one
            // second later instead of waiting a full period.
            if (RuntimeBotQuip.Request(actor, faction, context, session.Russian))
            { introduced = true; nextPeriodic = Time.time + Period(); }
            else if (Time.time >= nextPeriodic) nextPeriodic = Time.time + 1f;
        }
    }
}
