/*
 * Portal the heroes attack in conquest: a trigger box whose health lives in the session's conquest
 * state rather than on this component. Actor sources count only when they carry a hero-faction
 * RuntimeConquestRole, while non-actor sources pass. Damage that brings health to zero calls the
 * session's ConquestPortalBroken, and LateUpdate tints the sprites toward red as health falls.
 */
using System.Linq;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed class RuntimeConquestPortal : MonoBehaviour, IWorldCombatReceiver, IWorldDamageable, IWorldTriggerDamageable
    {
        PrototypeGameSession session; SpriteRenderer[] visuals;
        public float Health => session.ConquestState.Portal.Health;
        public void Initialize(PrototypeGameSession owner, Vector2 position)
        {
            session = owner; transform.position = position;
            var c = gameObject.AddComponent<BoxCollider2D>(); c.size = new Vector2(2.7f, 3.1f); c.offset = Vector2.up * 1.55f; c.isTrigger = true;
            MissionPixelVisuals.Portal(transform, false); visuals = GetComponentsInChildren<SpriteRenderer>();
        }
        public bool AcceptsWorldDamage(IWorldDamageable source) => !(source is PrototypeActor a) || a.GetComponent<RuntimeConquestRole>()?.Faction == ConquestFaction.Hero;
        public void ApplySourcedWorldDamage(float damage, Vector2 impulse, IWorldDamageable source) { if (AcceptsWorldDamage(source)) ApplyWorldDamage(damage, impulse); }
        public void ApplyWorldDamage(float damage, Vector2 impulse)
        {
            // Ignores non-finite or non-positive damage and a portal that is already broken, so
            // the break call is not repeated.
            if (!float.IsFinite(damage) || damage <= 0 || Health <= 0) return;
            session.ConquestState.Portal.Health = Mathf.Max(0, Health - damage);
            if (Health <= 0) session.ConquestPortalBroken();
        }
        void LateUpdate()
        {
            if (!session || session.ConquestState == null) return;
            // The blend factor is health over 160, e.g. 80 health sits halfway between red and
            // white while Defending, or grey otherwise.
            foreach (var part in visuals) if (part) part.color = Color.Lerp(Color.red, session.ConquestState.Portal.Stage == ConquestPortalStage.Defending ? Color.white : new Color(.6f, .65f, .7f), Health / 160);
        }
    }
}
