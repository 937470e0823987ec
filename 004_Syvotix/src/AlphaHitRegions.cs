/*
 * Routes a hit to the first region component on a collider or its parents whose TryHit accepts it.
 * Melee finds those colliders by casting a ray from attacker to target.
 */
using UnityEngine;

namespace Syvotix;

public static class AlphaHitRegions {
  public static bool ConsumeContact(
    Collider2D collider,
    PrototypeActor source,
    float damage,
    Vector2 impulse
  ) {
    MonoBehaviour[] components = collider.GetComponentsInParent<MonoBehaviour>();
    foreach (MonoBehaviour monoBehaviour in components) {
      IActorProjectileRegion component =
        monoBehaviour as IActorProjectileRegion;
      if (
        component != null &&
        component.TryHit(source, damage, impulse)
      ) {
        return true;
      }
    }

    return false;
  }

  public static bool ConsumeMelee(
    PrototypeActor target,
    PrototypeHeroController source,
    float damage,
    Vector2 impulse
  ) {
    if (target == null || target.Body == null) {
      return false;
    }

    Vector2 vector = source.Body.position;
    Vector2 vector2 = target.Body.position - vector;
    Vector2 normalized = vector2.normalized;
    // The extra 0.05 carries the ray just past the target's position: source (0,0) and target
    // (3,4) give direction (0.6,0.8) and length 5.05.
    float distance = vector2.magnitude + 0.05f;
    RaycastHit2D[] array =
      Physics2D.RaycastAll(vector, normalized, distance);
    foreach (RaycastHit2D raycastHit2D in array) {
      Collider2D collider = raycastHit2D.collider;
      // Skips colliders on the attacker's own body so it cannot hit itself.
      if (collider.attachedRigidbody == source.Body) {
        continue;
      }

      // Other actors along the line are passed over, not hit.
      if (
        collider.GetComponentInParent<PrototypeActor>() != target
      ) {
        continue;
      }

      float amount =
        PrototypeCombatDamage.Scale(damage, source);
      // A rejected hit falls through to the next collider on the ray.
      if (ConsumeContact(collider, source, amount, impulse)) {
        return true;
      }
    }

    return false;
  }
}
