/*
 * Provides validated ordinary enemy profiles from a JSON resource, plus a frontal shield component
 * for enemies. Profiles load once into a cache that is assigned only after every entry passes, so
 * a failed load throws and is retried on the next call. The shield sits on the enemy's facing side
 * and absorbs frontal hits until its health reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
[Serializable] public sealed class AlphaOrdinaryProfile
{
 public string Id,BehaviorId,NativeAction,NativeResource;
 public int Magazine,Reserve,NativeProjectiles;
 public float NativeDamage,DamagePerProjectile,Recovery,ReloadSeconds;
 public bool NativeRanged;
}
public static class AlphaOrdinaryProfiles
{
 [Serializable] sealed class Data { public AlphaOrdinaryProfile[] Profiles; }
 static Dictionary<string,AlphaOrdinaryProfile> cache;
 public static AlphaOrdinaryProfile Get(string id)
 {
  if(cache==null)
  {
   var asset=Resources.Load<TextAsset>("SyvotixAlphaActors/ordinary-profiles"); if(!asset)throw new InvalidOperationException("Ordinary enemy profiles missing");
   var data=JsonUtility.FromJson<Data>(asset.text); var result=new Dictionary<string,AlphaOrdinaryProfile>(StringComparer.Ordinal);
   // The asset must hold exactly 110 profiles. Each needs a unique id, a positive magazine,
   // damage, recovery and reload, and a non-negative reserve.
   if(data?.Profiles==null||data.Profiles.Length!=110)throw new InvalidOperationException("Expected110 ordinary profiles");
   foreach(var p in data.Profiles){if(p==null||string.IsNullOrEmpty(p.Id)||!result.TryAdd(p.Id,p)||p.Magazine<=0||p.Reserve<0||!float.IsFinite(p.NativeDamage)||p.NativeDamage<=0||p.Recovery<=0||p.ReloadSeconds<=0)throw new InvalidOperationException("Invalid ordinary profile");}
   cache=result;
  }
  // Unknown ids throw rather than returning null.
  if(!cache.TryGetValue(id,out var found))throw new InvalidOperationException("Unknown ordinary profile "+id); return found;
 }
 [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Reset()=>cache=null;
}
public sealed class AlphaOrdinaryShield : MonoBehaviour,IActorProjectileRegion,Syvotix.World.IWorldTriggerDamageable,Syvotix.World.IWorldDamageable
{
 PrototypeEnemy actor; BoxCollider2D region; float capacity;
 public float Health{get;private set;}
 public float Capacity=>capacity;
 public bool Broken=>Health<=0;
 public void Initialize(PrototypeEnemy owner,float health)
 {
  if(!owner||!float.IsFinite(health)||health<=0)throw new ArgumentException("Invalid shield");
  actor=owner;capacity=Health=health;
  region=gameObject.AddComponent<BoxCollider2D>();region.isTrigger=true;
  // The region is a thin vertical strip, 0.2 wide and 80 percent of the owner's box height.
  region.size=new Vector2(.2f,owner.GetComponent<BoxCollider2D>().size.y*.8f);
 }
 void LateUpdate()
 {
  if(!actor||!actor.Alive)return;
  // Placed just past the owner's front edge: a box 1 wide facing right puts it at x 0.6.
  transform.localPosition=new Vector2(actor.Facing*(actor.GetComponent<BoxCollider2D>().size.x*.5f+.1f),0);
  region.enabled=!Broken;
 }
 public float CaptureHealth()=>Health;
 public void RestoreHealth(float value)
 {if(!float.IsFinite(value)||value<0||value>capacity)throw new ArgumentException("Invalid shield snapshot");Health=value;if(region)region.enabled=!Broken;}
 public bool TryHit(PrototypeActor source,float damage,Vector2 impulse)
 {
  if(!actor||!actor.Alive||Broken||!source||source==actor||!CombatTeams.CanDamage(source,actor)||CombatTeams.SpawnProtected(actor)||!float.IsFinite(damage)||damage<=0)return false;
  // Hits whose impulse pushes along the facing direction come from behind and pass through: facing
  // 1 with impulse x 2 is rejected, while impulse x -2 is absorbed.
  if(impulse.x*actor.Facing>.05f)return false;
  Health=Mathf.Max(0,Health-damage);if(Broken)region.enabled=false;
  // The owner still takes 15 percent of the impulse as knockback.
  if(actor.Body)actor.Body.AddForce(impulse*.15f,ForceMode2D.Impulse);
  return true;
 }
 public void ApplyWorldDamage(float damage,Vector2 point)
 {if(!float.IsFinite(damage)||damage<=0||Broken)return;Health=Mathf.Max(0,Health-damage);if(Broken&&region)region.enabled=false;}
}
}
