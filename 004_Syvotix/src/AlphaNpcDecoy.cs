/*
 * Spawns short-lived toy-duck decoys that arm after one second, shove the first non-owner actor
 * that touches them, then vanish. A static registry of live decoys lets the session capture,
 * restore or clear them per owner. Deactivating an instance removes it from the registry at once,
 * because Destroy is deferred to the end of the frame. FixedUpdate works only while the session is
 * playing, and snapshot timers are stored as seconds remaining relative to the current time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
[Serializable] public sealed class AlphaNpcDecoySnapshot
{
 public string Id, OwnerId; public Vector2 Position,Velocity; public float ArmRemaining,LifeRemaining; public bool Spent;
}

public sealed class AlphaNpcDecoy : MonoBehaviour,Syvotix.World.IWorldTriggerDamageable,Syvotix.World.IWorldDamageable
{
 static readonly List<AlphaNpcDecoy> all=new();
 readonly HashSet<string> affected=new(StringComparer.Ordinal); readonly List<Collider2D> overlaps=new();
 PrototypeGameSession session; string id,ownerId; Rigidbody2D body; BoxCollider2D trigger; SpriteRenderer visual; float armAt,expires; bool spent;
 public bool Armed=>!spent && Time.time>=armAt; public bool Spent=>spent; public string Id=>id;
 public static AlphaNpcDecoy Create(PrototypeGameSession game,string owner,Transform parent,Vector2 position,string stableId)
 {
  var root=new GameObject("Winding toy duck "+stableId); root.transform.SetParent(parent,false); root.transform.position=position;
  var d=root.AddComponent<AlphaNpcDecoy>(); d.session=game; d.id=stableId; d.ownerId=owner; d.armAt=Time.time+1f; d.expires=Time.time+8f;
  d.body=root.AddComponent<Rigidbody2D>(); d.body.freezeRotation=true; d.body.collisionDetectionMode=CollisionDetectionMode2D.Continuous;
  var solid=root.AddComponent<BoxCollider2D>(); solid.size=new Vector2(.65f,.35f); solid.sharedMaterial=PrototypeCombatVisuals.ActorMaterial;
  // The solid body ignores every actor collider present at creation, so it never blocks actors;
  // contact with them is detected only through the separate trigger.
  foreach(var actor in PrototypeActor.All) if(actor) foreach(var c in actor.GetComponents<Collider2D>()) Physics2D.IgnoreCollision(solid,c);
  d.trigger=root.AddComponent<BoxCollider2D>(); d.trigger.isTrigger=true; d.trigger.size=new Vector2(1f,.9f); d.trigger.offset=Vector2.up*.25f;
  d.visual=root.AddComponent<SpriteRenderer>(); d.visual.sprite=Syvotix.Art.LootWeaponPixels.Projectile(PickupWeaponKind.DuckShooter); d.visual.sortingOrder=9; all.Add(d); return d;
 }
 void FixedUpdate()
 {
  if(!session || !session.Playing) return;
  // Lifetime is eight seconds from creation; falling below y -6 also removes the decoy.
  if(Time.time>=expires || body.position.y<-6f){Destroy(gameObject);return;}
  // While unarmed, the sprite pulses toward pale green as a warning.
  visual.color=Armed?Color.white:Color.Lerp(Color.white,new Color(.7f,1f,.7f),Mathf.PingPong(Time.time*4f,1f));
  if(!Armed)return;
  overlaps.Clear(); trigger.Overlap(ContactFilter2D.noFilter,overlaps);
  foreach(var c in overlaps) { var actor=c.GetComponentInParent<PrototypeActor>();
   // Skips dead, bodiless or non-simulated actors, the owner, and any actor already recorded in
   // the affected set.
   if(!actor || !actor.Alive || !actor.Body || !actor.Body.simulated || actor.EquipmentUserId==ownerId || !affected.Add(actor.EquipmentUserId)) continue;
   // The push points away from the decoy: an actor at x 3 against a decoy at x 2 gets side 1 and
   // impulse (1.8, 0.8). Marking spent also makes Armed false, so later ticks stop checking, and
   // the decoy lingers at most 0.4 seconds for the burst.
   spent=true; trigger.enabled=false; int side=actor.Body.position.x>=body.position.x?1:-1; actor.Body.AddForce(new Vector2(side*1.8f,.8f),ForceMode2D.Impulse); session.PlaySfx("duck"); PrototypeCombatVisuals.PixelBurst(body.position,new Color(.8f,.9f,.65f),5,2f); expires=Mathf.Min(expires,Time.time+.4f); return;
  }
 }
 public void ApplyWorldDamage(float damage,Vector2 impulse)
 { if(!float.IsFinite(damage)||damage<=0f||spent)return; spent=true; trigger.enabled=false; Destroy(gameObject); }
 public AlphaNpcDecoySnapshot Capture()=>new(){Id=id,OwnerId=ownerId,Position=body.position,Velocity=body.linearVelocity,ArmRemaining=Mathf.Max(0,armAt-Time.time),LifeRemaining=Mathf.Max(0,expires-Time.time),Spent=spent};
 /// <summary>
 /// Only unspent, unexpired decoys of this owner in this session are captured.
 /// </summary>
 public static AlphaNpcDecoySnapshot[] CaptureOwned(PrototypeGameSession game,string owner)
 {var list=new List<AlphaNpcDecoySnapshot>(); foreach(var d in all)if(d && d.session==game && d.ownerId==owner && !d.spent && Time.time<d.expires)list.Add(d.Capture()); return list.ToArray();}
 /// <summary>
 /// The owner's existing decoys are removed first, so restoring replaces rather than merges; a null
 /// array just clears them.
 /// </summary>
 public static void RestoreOwned(PrototypeGameSession game,string owner,Transform parent,AlphaNpcDecoySnapshot[] snapshots)
 {foreach(var d in all.ToArray())if(d&&d.session==game&&d.ownerId==owner){d.gameObject.SetActive(false);Destroy(d.gameObject);}if(snapshots==null)return;var stable=new HashSet<string>(StringComparer.Ordinal);
  // Null, spent, foreign, empty or duplicate-id, non-finite or already expired snapshots are
  // dropped.
  foreach(var s in snapshots){if(s==null||s.Spent||s.OwnerId!=owner||string.IsNullOrEmpty(s.Id)||!stable.Add(s.Id)||!float.IsFinite(s.Position.x)||!float.IsFinite(s.Position.y)||!float.IsFinite(s.LifeRemaining)||s.LifeRemaining<=0)continue;
   // Timers are clamped to the limits Create uses, so an ArmRemaining of 2.5 becomes 1 and a
   // LifeRemaining of 12 becomes 8.
   var d=Create(game,owner,parent,s.Position,s.Id);d.armAt=Time.time+Mathf.Clamp(s.ArmRemaining,0,1);d.expires=Time.time+Mathf.Min(s.LifeRemaining,8);d.body.linearVelocity=s.Velocity;}
 }
 public static void ClearAll(PrototypeGameSession game){foreach(var d in all.ToArray())if(d&&d.session==game){d.gameObject.SetActive(false);Destroy(d.gameObject);}}
 /// <summary>
 /// Clears the static registry when a play session starts, since static state can outlive a run
 /// when domain reload is skipped.
 /// </summary>
 void OnDisable()=>all.Remove(this); [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Reset()=>all.Clear();
}
}
