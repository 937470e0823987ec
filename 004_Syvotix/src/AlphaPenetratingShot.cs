/*
 * Moves a hero shot along its velocity each frame and damages the solid terrain cells, actors and
 * world objects it crosses, nearest first, until its penetration count or lifetime runs out.
 * Launch spawns the shot, pulling the spawn point back if a solid collider lies between the hero's
 * body and the requested position. Update gathers terrain contacts from a cell walk and collider
 * contacts from a raycast, sorts them by distance and spends one penetration per hit. End
 * optionally explodes and then destroys the shot.
 */
using UnityEngine;
using System.Collections.Generic;
using Syvotix.Art;
using Syvotix.World;
namespace Syvotix{public sealed class AlphaPenetratingShot:MonoBehaviour{
 /// <summary>
 /// struck and struckCells let each actor, damageable and terrain cell take at most one hit from
 /// this shot.
 /// </summary>
 BlockWorld world;PrototypeHeroController owner;Vector2 velocity;float damage,life,blast;float sourceScale=1;int remaining;readonly HashSet<int> struck=new HashSet<int>();readonly HashSet<Vector2Int> struckCells=new HashSet<Vector2Int>();
 public BlockWorld World=>world;struct Contact{public float Distance;public Vector2 Point;public Vector2Int Cell;public Collider2D Collider;public bool Terrain;}readonly List<Contact> contacts=new List<Contact>();
 /// <summary>
 /// The spawn point stops 0.02 units short of the first blocking hit. Triggers, actors and the
 /// hero's own mounted equipment do not block.
 /// </summary>
 public static AlphaPenetratingShot Launch(BlockWorld world,PrototypeHeroController hero,Vector2 position,Vector2 velocity,float damage,int penetration,float lifetime=1f,float blast=0f){CombatTeams.RegisterAttack(hero);if(hero&&hero.Body){var from=hero.Body.position;var step=position-from;foreach(var h in Physics2D.RaycastAll(from,step.normalized,step.magnitude)){if(h.collider.isTrigger||h.collider.GetComponentInParent<PrototypeActor>())continue;var shared=h.collider.GetComponentInParent<RuntimeSharedEquipment>();if(shared&&shared==hero.MountedEquipment)continue;position=h.point-step.normalized*.02f;break;}}
  var go=new GameObject("Native penetrating hero shot");go.transform.position=position;go.transform.SetParent(world.transform,true);var s=go.AddComponent<AlphaPenetratingShot>();s.world=world;s.owner=hero;s.velocity=velocity;s.damage=damage;s.sourceScale=hero?hero.CastleDamageMultiplier:1;s.remaining=penetration;s.life=lifetime;s.blast=blast;var sr=go.AddComponent<SpriteRenderer>();sr.sprite=blast>1?NativeSuperPixels.Get("rocket"):NativeProjectilePixels.Get(false,false);sr.sortingOrder=12;sr.transform.rotation=Quaternion.Euler(0,0,Mathf.Atan2(velocity.y,velocity.x)*Mathf.Rad2Deg);return s;}
 /// <summary>
 /// Walks every unit cell the segment crosses. tx and ty are fractions of delta; the walk steps on
 /// whichever boundary comes first, and on both axes at an exact corner. d&gt;1 ends the walk past
 /// the segment's end, and leaving the world after having entered it stops it early.
 /// </summary>
 void AddTerrainContacts(Vector2 start,Vector2 delta){int x=Mathf.FloorToInt(start.x),y=Mathf.FloorToInt(start.y),endX=Mathf.FloorToInt(start.x+delta.x),endY=Mathf.FloorToInt(start.y+delta.y);int sx=delta.x>0?1:delta.x<0?-1:0,sy=delta.y>0?1:delta.y<0?-1:0;float tx=sx==0?float.PositiveInfinity:((sx>0?x+1:x)-start.x)/delta.x,ty=sy==0?float.PositiveInfinity:((sy>0?y+1:y)-start.y)/delta.y,dx=sx==0?float.PositiveInfinity:1/Mathf.Abs(delta.x),dy=sy==0?float.PositiveInfinity:1/Mathf.Abs(delta.y);float d=0;int guard=Mathf.Abs(endX-x)+Mathf.Abs(endY-y)+1;bool startedInRange=false;for(int i=0;i<guard;i++){bool inside=world.Contains(x,y);if(startedInRange&&!inside)break;if(inside)startedInRange=true;if(inside&&world.IsSolid(x,y))contacts.Add(new Contact{Terrain=true,Cell=new Vector2Int(x,y),Distance=d*delta.magnitude,Point=start+delta*d});if(x==endX&&y==endY)break;if(tx<ty){d=tx;tx+=dx;x+=sx;}else if(ty<tx){d=ty;ty+=dy;y+=sy;}else{d=tx;tx+=dx;ty+=dy;x+=sx;y+=sy;}if(d>1)break;}}
 /// <summary>
 /// Clamping dt to life lets the last frame travel only the remaining lifetime. The world's own
 /// non-trigger collider is skipped because its cells already come from AddTerrainContacts.
 /// </summary>
 void Update(){if(!world){Destroy(gameObject);return;}if(Time.deltaTime<=0)return;if(life<=0){End(transform.position);return;}var dt=Mathf.Min(Time.deltaTime,life);life-=dt;var start=(Vector2)transform.position;var delta=velocity*dt;var dir=velocity.normalized;contacts.Clear();AddTerrainContacts(start,delta);var selfBody=world.GetComponent<Rigidbody2D>();foreach(var h in Physics2D.RaycastAll(start,dir,delta.magnitude)){if(h.collider.attachedRigidbody==owner?.Body)continue;var shared=h.collider.GetComponentInParent<RuntimeSharedEquipment>();if(shared&&owner&&shared==owner.MountedEquipment)continue;if(!h.collider.isTrigger&&h.collider.GetComponentInParent<BlockWorld>()==world&&h.collider.attachedRigidbody==selfBody)continue;contacts.Add(new Contact{Collider=h.collider,Point=h.point,Distance=h.distance});}
  contacts.Sort((a,b)=>a.Distance.CompareTo(b.Distance));
  // Terrain cells take the unscaled damage, while actors and damageables receive
  // damage*sourceScale. With penetration 2, the first actor leaves remaining at 1 and the second
  // ends the shot at its point. A solid collider with nothing damageable ends the shot at once,
  // and a trigger that yields no hit is passed through.
  foreach(var contact in contacts){if(contact.Terrain){if(!world.IsSolid(contact.Cell.x,contact.Cell.y)||!struckCells.Add(contact.Cell))continue;world.DamageAt(new Vector2(contact.Cell.x+.5f,contact.Cell.y+.5f),damage);if(--remaining<=0){End(contact.Point);return;}continue;}if(!contact.Collider)continue;if(AlphaHitRegions.ConsumeContact(contact.Collider,owner,damage*sourceScale,dir*6+Vector2.up*2)){End(contact.Point);return;}var actor=contact.Collider.GetComponentInParent<PrototypeActor>();if(actor){if(!CombatTeams.CanDamage(owner,actor)||!struck.Add(actor.GetInstanceID()))continue;if(actor is CivilianPilot pilot)pilot.NotifyAggression(owner);actor.TakeHit(damage*sourceScale,dir*6+Vector2.up*2,owner);if(--remaining<=0){End(contact.Point);return;}continue;}bool hit=false;foreach(var mb in contact.Collider.GetComponentsInParent<MonoBehaviour>()){if(mb is not IWorldDamageable d||contact.Collider.isTrigger&&mb is not IWorldTriggerDamageable||!struck.Add(mb.GetInstanceID()))continue;PrototypeCombatDamage.ApplyWorldDamage(d,damage*sourceScale,dir*4,owner);hit=true;}if(contact.Collider.isTrigger&&!hit)continue;if(hit&&--remaining<=0){End(contact.Point);return;}if(!hit&&!contact.Collider.isTrigger){End(contact.Point);return;}}transform.position=start+delta;if(life<=0)End(transform.position);}
 void End(Vector2 point){if(blast>0)world.Explode(point,blast,blast+1,damage,8,owner,sourceScale);PrototypeCombatVisuals.PixelBurst(point,Color.yellow,8,5);Destroy(gameObject);}
}}
