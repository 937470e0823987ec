using System.Linq;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// The castle's live loop: the world follows the highest and lowest local heroes, fallen
        /// heroes wait for a shrine, and a party with nobody standing ends the climb.
        /// </summary>
        private void TickCastle()
        {
            var heroes = LiveHeroes();
            if (heroes.Length > 0) castleWorld.Tick(heroes.Max(h => h.Body.position.y), heroes.Min(h => h.Body.position.y));
            foreach (var hero in heroes)
                if (hero.InteractPressed) AttemptInteraction(hero.PlayerIndex);
            for (int slot = 0; slot < PlayerCount; slot++)
                if (pendingPersonalRevive[slot] && !IsPersonalMenuOpen(slot) && !LiveHeroes().Any(h => h.PlayerIndex == slot))
                {
                    pendingPersonalRevive[slot] = false;
                    string id = Run.AssignPlayer(slot);
                    if (id == null) continue;
                    var revived = SpawnHero(slot, id);
                    revived.Body.position = CastleJoinPosition(pendingCastleReference[slot]);
                    revived.transform.position = revived.Body.position;
                }
            if (heroes.Length == 0 && !won && !TryCastleTeamRecoveryTick()) BeginDefeatPresentation();
            audio.SetCombat(castleWorld.LiveEnemyCount > 0 && heroes.Length > 0);
        }

        private void ResetCastleRevives()
        {
            for (int slot = 0; slot < 4; slot++) { castleFallenHeroes[slot] = null; pendingPersonalRevive[slot] = false; }
            castleRecoverySegment = -1;
        }

        private void RememberCastleFallenHero(PrototypeHeroController hero)
        {
            if (hero.PlayerIndex < 0 || hero.PlayerIndex > 3) return;
            castleFallenHeroes[hero.PlayerIndex] = new CastleFallenHero(hero);
            pendingCastleReference[hero.PlayerIndex] = hero.Body.position;
        }

        /// <summary>
        /// A live hero at an unused revive shrine brings back every fallen teammate there, with
        /// the charges and armour they fell with.
        /// </summary>
        private bool TryCastleReviveInteraction(PrototypeHeroController hero)
        {
            if (!castleFallenHeroes.Any(f => f != null)) return false;
            var shrine = castleWorld.RevivePoints.FirstOrDefault(p => p && !p.Used
                && Vector2.Distance(hero.transform.position, p.transform.position) < EndlessCastleRevivePoint.UseRadius);
            if (!shrine || !shrine.TryConsume()) return false;
            for (int slot = 0; slot < 4; slot++)
            {
                var fallen = castleFallenHeroes[slot];
                if (fallen == null || slot >= PlayerCount || Run.IsPlayerDetached(slot)) continue;
                castleFallenHeroes[slot] = null;
                string id = Run.AssignPlayer(slot, fallen.Id) ?? Run.AssignPlayer(slot);
                if (id == null) continue;
                var revived = SpawnHero(slot, id);
                revived.RestoreChargeState(fallen.Charges);
                revived.RestoreUpgradeArmor(fallen.Armor);
                revived.Body.position = shrine.StandingPosition; revived.transform.position = shrine.StandingPosition;
            }
            PlaySfx("rescue");
            Notify(Text("Святилище вернуло павших", "The shrine brought back the fallen"));
            return true;
        }

        /// <summary>
        /// With the whole party down, one unused shrine of the current segment brings everyone
        /// back once; the segment is remembered so the same shrine cannot do it twice.
        /// </summary>
        private bool TryCastleTeamRecoveryTick()
        {
            var shrine = castleWorld.RevivePoints.Where(p => p && !p.Used && p.Segment != castleRecoverySegment)
                .OrderBy(p => p.Segment).FirstOrDefault();
            if (!shrine || !shrine.TryConsume()) return false;
            castleRecoverySegment = shrine.Segment;
            for (int slot = 0; slot < PlayerCount; slot++)
            {
                if (Run.IsPlayerDetached(slot)) continue;
                var fallen = castleFallenHeroes[slot];
                castleFallenHeroes[slot] = null;
                string id = (fallen != null ? Run.AssignPlayer(slot, fallen.Id) : null) ?? Run.AssignPlayer(slot);
                if (id == null) continue;
                var revived = SpawnHero(slot, id);
                if (fallen != null) { revived.RestoreChargeState(fallen.Charges); revived.RestoreUpgradeArmor(fallen.Armor); }
                revived.Body.position = shrine.StandingPosition; revived.transform.position = shrine.StandingPosition;
            }
            Notify(Text("Святилище подняло отряд", "The shrine raised the party"));
            return LiveHeroes().Length > 0;
        }

        /// <summary>
        /// The castle rebases the world downwards as the party climbs. The controller moves the
        /// terrain and its own enemies; everything else the session placed moves here by the same
        /// rows, so nothing visibly jumps.
        /// </summary>
        private void ShiftCastleActors(float dy)
        {
            Vector2 delta = new(0f, dy);
            foreach (var actor in PrototypeActor.All.ToArray())
            {
                if (!actor || !actor.transform.IsChildOf(transform) || actor.GetComponent<EndlessCastleWorldReward>()) continue;
                Move(actor.transform, actor.Body, delta);
                if (actor is PrototypeHeroController hero) hero.OnFloatingOriginShift(delta);
                else if (actor is PrototypeEnemy enemy) enemy.OnFloatingOriginShift(delta);
            }
            foreach (var pickup in RuntimeWeaponPickup.All.ToArray())
                if (pickup && !pickup.Owner && pickup.transform.IsChildOf(transform)) Move(pickup.transform, pickup.GetComponent<Rigidbody2D>(), delta);
            foreach (var item in RuntimeSharedEquipment.All.ToArray())
                if (item && item.transform.IsChildOf(transform)) Move(item.transform, item.GetComponent<Rigidbody2D>(), delta);
            spawn += delta;
            cameraCenter += (Vector3)delta;
            if (gameCamera) gameCamera.transform.position += (Vector3)delta;
            ShiftSplitCameras(delta);
        }

        /// <summary>
        /// Moves a body and its transform together, as the castle controller moves its enemies.
        /// </summary>
        private static void Move(Transform target, Rigidbody2D body, Vector2 delta)
        {
            if (body) { body.position += delta; target.position = body.position; }
            else target.position += (Vector3)delta;
        }
    }
}
