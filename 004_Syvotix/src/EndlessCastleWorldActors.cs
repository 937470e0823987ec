/*
 * Spawns the castle's enemies and supporting pieces: skeletons come from the actor registry, while
 * ghosts are built from an inline definition and a procedural visual that draws over the generic
 * enemy art. Also copies enemy brain snapshots to and from save state, drives looping equipment
 * motion audio, and formats fighter card text in Russian or English. EquipmentAudio shares one
 * static set across all instances to cap how many motion loops play at once.
 */
using UnityEngine;
namespace Syvotix {
 public static class EndlessCastleWorldActors {
  public const string SkeletonId="E19-2",GhostId="CASTLE_GHOST";
  /// <summary>
  /// Skeletons are delegated to the registry under SkeletonId. Every other kind becomes a ghost,
  /// which needs a live session. Without one, the method returns false with actor null.
  /// </summary>
  public static bool TrySpawn(PrototypeGameSession session,Transform parent,EndlessCastleWorldSpawn spawn,out PrototypeEnemy actor){
   if(spawn.Kind==EndlessCastleEnemyKind.Skeleton)return AlphaActorRegistry.TrySpawnEnemy(session,parent,SkeletonId,spawn.Position,out actor);
   actor=null;if(!session)return false;
   var w=new AlphaActorDefinition{Id=GhostId,Name="Призрак неоплаченного замка",SourceWorld="Брослоп",Silhouette="рваный парящий саван с полым светящимся лицом",Kind=AlphaActorKind.Enemy,RuntimeReady=true,ImplementationStatus="native-castle-runtime",BehaviorId="castle-ghost",BaseArchetype=EnemyArchetype.EmberImp,MovementRole=AlphaMovementRole.Hover,Ability=AlphaAbility.None,AttackPattern=EnemyAttackPattern.Fireball,Width=.9f,Height=1.3f,Health=30,Speed=2.6f,Range=10,Windup=.6f,Armor=0,CanUseItems=false,CanDriveEquipment=false,ArtResource="SyvotixEndlessCastle/native-procedural-spirit"};
   // The parent is set with worldPositionStays false, and only then is the world position
   // assigned, so the ghost lands exactly at spawn.Position whatever transform the parent has.
   var g=new GameObject("Castle ghost physical native enemy");g.transform.SetParent(parent,false);g.transform.position=spawn.Position;actor=g.AddComponent<PrototypeEnemy>();actor.Initialize(session,w);g.AddComponent<EndlessCastleWorldGhostVisual>().Initialize(actor);return true;
  }
 }
 /// <summary>
 /// The high execution order makes this LateUpdate run after default-order scripts, so Render has
 /// the final say over which generic renderers stay enabled each frame.
 /// </summary>
 [DefaultExecutionOrder(1000)]
 public sealed class EndlessCastleWorldGhostVisual:MonoBehaviour{
  PrototypeEnemy actor;SpriteRenderer image,warning;SpriteRenderer[] generic;
  /// <summary>
  /// Child renderers are collected before the body renderer is added, so the new body is never in
  /// the generic list that Render disables. The warning renderer is found by its name, "Attack
  /// warning".
  /// </summary>
  public void Initialize(PrototypeEnemy enemy){actor=enemy;generic=GetComponentsInChildren<SpriteRenderer>();foreach(var r in generic)if(r.name=="Attack warning")warning=r;var body=new GameObject("Native hollow spirit body");body.transform.SetParent(transform,false);image=body.AddComponent<SpriteRenderer>();image.sprite=EndlessCastleWorldPixels.Ghost(0,false);image.sortingOrder=8;Render();}
  void LateUpdate(){Render();}
  void Render(){if(!actor||!actor.Alive||!image)return;
   // Replace only enemy actor art. The existing attack warning and hostile chevron stay visible.
   foreach(var r in generic)if(r&&r!=warning&&r.name!="Hostile chevron") r.enabled=false;
   // The vertical bob is sin(...)×1.5 rounded to a whole number and divided by 16. At 16 pixels
   // per unit this is a whole-pixel shift, for example 1/16 unit. The instance ID offsets the
   // phase so ghosts bob out of step. ActionFrozen tints the body pale blue.
   bool alert=warning&&warning.enabled;int frame=(int)(Time.time*12);image.sprite=EndlessCastleWorldPixels.Ghost(frame,alert);image.flipX=actor.Facing<0;image.transform.localPosition=Vector2.up*(Mathf.Round(Mathf.Sin(Time.time*3+actor.GetInstanceID())*1.5f)/16);image.color=actor.ActionFrozen?new Color(.55f,.85f,1):Color.white;}
 }
 internal static class EnemyBrainPersistence{
  /// <summary>
  /// A missing brain yields null. Otherwise every snapshot field is copied one-to-one, and Tactical
  /// goes through its Clone method when present.
  /// </summary>
  public static Syvotix.Progression.MvpEnemyActionState Persist(AlphaEnemyBrain brain){if(!brain)return null;var s=brain.Capture();return new Syvotix.Progression.MvpEnemyActionState{CatalogId=s.CatalogId,BehaviorId=s.BehaviorId,Phase=s.Phase,Magazine=s.Magazine,Reserve=s.Reserve,Capacity=s.Capacity,ActionHits=s.ActionHits,PatrolSide=s.PatrolSide,PhaseRemaining=s.PhaseRemaining,SearchRemaining=s.SearchRemaining,MemoryRemaining=s.MemoryRemaining,PatrolElapsed=s.PatrolElapsed,ShieldHealth=s.ShieldHealth,FlightElapsed=s.FlightElapsed,LastSeen=s.LastSeen,Spawn=s.Spawn,LockedAim=s.LockedAim,InFlight=s.InFlight,Tactical=s.Tactical?.Clone()};}
  /// <summary>
  /// A null state does nothing. A missing brain or a state failing IsValid throws instead of
  /// restoring partially.
  /// </summary>
  public static void Restore(AlphaEnemyBrain brain,Syvotix.Progression.MvpEnemyActionState s){if(s==null)return;if(!brain||!s.IsValid())throw new System.ArgumentException("Invalid saved enemy action state");brain.Restore(new AlphaEnemyBrainSnapshot{CatalogId=s.CatalogId,BehaviorId=s.BehaviorId,Phase=s.Phase,Magazine=s.Magazine,Reserve=s.Reserve,Capacity=s.Capacity,ActionHits=s.ActionHits,PatrolSide=s.PatrolSide,PhaseRemaining=s.PhaseRemaining,SearchRemaining=s.SearchRemaining,MemoryRemaining=s.MemoryRemaining,PatrolElapsed=s.PatrolElapsed,ShieldHealth=s.ShieldHealth,FlightElapsed=s.FlightElapsed,LastSeen=s.LastSeen,Spawn=s.Spawn,LockedAim=s.LockedAim,InFlight=s.InFlight,Tactical=s.Tactical?.Clone()});}
 }
 [DisallowMultipleComponent]
 public sealed class EquipmentAudio:MonoBehaviour{
  /// <summary>
  /// Active is shared by every instance and is cleared on subsystem registration. At most LoopLimit
  /// (4) motion loops can be registered at once.
  /// </summary>
  public const int LoopLimit=4;static readonly System.Collections.Generic.HashSet<EquipmentAudio> Active=new System.Collections.Generic.HashSet<EquipmentAudio>();
  RuntimeSharedEquipment owner;PrototypeGameSession session;Syvotix.Audio.MvpAudio mix;AudioSource source;bool requested;float lastMotion,effort,localLoopGain;public static int ActiveLoopCount=>Active.Count;
  public static string MotionResource(SharedEquipmentKind kind)=>kind==SharedEquipmentKind.Glider?"equipment_glider_wind_loop":kind==SharedEquipmentKind.Jetpack?"equipment_jet_thrust_loop":"equipment_engine_loop";
  public AudioSource LoopSource=>source;
  [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void ResetActiveLoops060(){Active.Clear();}
  /// <summary>
  /// Re-initializing first stops any loop and unregisters the old source from the previous mixer.
  /// The AudioSource is added once and reused. It is 2D, has no Doppler effect, and starts silent.
  /// </summary>
  public void Initialize(RuntimeSharedEquipment equipment,PrototypeGameSession game,Syvotix.Audio.MvpAudio audio){StopMotion();if(mix&&source)mix.UnregisterExternalSource(source);owner=equipment;session=game;mix=audio;if(!source)source=gameObject.AddComponent<AudioSource>();source.playOnAwake=false;source.loop=true;source.spatialBlend=0;source.dopplerLevel=0;source.priority=180;source.volume=0;localLoopGain=0;}
  /// <summary>Notes requested motion; amount is clamped to 0..1 effort.</summary>
  public void NoteMotion(bool moving,float amount){requested=moving;lastMotion=Time.time;effort=Mathf.Clamp01(amount);if(!moving)StopMotion();}
  void Update(){
   // The loop counts as live only if NoteMotion ran within the last 0.12 s, so callers must keep
   // calling it while moving. The distance fade is (28 − d)/12 clamped to 0..1: full at 16 units
   // or closer, 0.5 at 22, silent from 28. With no camera it stays at 1.
   bool live=owner&&owner.isActiveAndEnabled&&!owner.Destroyed&&owner.Occupant&&mix&&mix.isActiveAndEnabled&&Time.timeScale>0&&(!session||session.Playing)&&requested&&Time.time-lastMotion<0.12f;float near=1;var cam=Camera.main; if(cam&&owner)near=Mathf.Clamp01((28-Vector2.Distance(cam.transform.position,owner.Body.position))/12);
   if(!live||near<=0){StopMotion();return;}
   // When all slots are taken, the method returns and retries next frame. The mixer receives
   // StopMotion as a callback, and a missing clip leaves the instance unregistered.
   if(!Active.Contains(this)){if(Active.Count>=LoopLimit)return;var clip=Resources.Load<AudioClip>("SyvotixAudio/"+MotionResource(owner.Definition.Kind));if(!clip)return;source.clip=clip;Active.Add(this);mix.RegisterExternalSource(source,Syvotix.Audio.MvpAudioBus.Sfx,localLoopGain,true,StopMotion);source.Play();}
   // Gain eases toward 0.12 × near × lerp(0.55, 1, effort) at 0.6 per unscaled second. At full
   // nearness, effort 0 targets 0.066 and effort 1 targets 0.12, which takes 0.2 s to reach from
   // silence. Gliders keep pitch 1, while others range from 0.88 to 1.05.
   localLoopGain=Mathf.MoveTowards(localLoopGain,0.12f*near*Mathf.Lerp(0.55f,1,effort),Time.unscaledDeltaTime*0.6f);mix.SetExternalSourceGain(source,localLoopGain);source.pitch=owner.Definition.Kind==SharedEquipmentKind.Glider?1:Mathf.Lerp(0.88f,1.05f,effort);}
  /// <summary>
  /// The online sound is emitted with the occupant, or null if there is no owner, before the local
  /// mixer plays the same action name.
  /// </summary>
  public void PlayWeapon(CatalogEquipmentWeapon weapon){session?.EmitOnlineEquipmentSound(weapon.ToString(),owner?owner.Occupant:null);if(mix)mix.PlayEquipmentAction(weapon.ToString());}
  public void PlayAction(string action){session?.EmitOnlineEquipmentSound(action,owner?owner.Occupant:null);if(mix)mix.PlayEquipmentAction(action);}
  /// <summary>
  /// The source is stopped, emptied and unregistered, and this instance frees its slot in Active,
  /// so another equipment loop can start.
  /// </summary>
  public void StopMotion(){requested=false;localLoopGain=0;if(source){source.Stop();source.volume=0;source.clip=null;if(mix)mix.UnregisterExternalSource(source);}Active.Remove(this);}
  void OnDisable(){StopMotion();requested=false;}void OnDestroy(){StopMotion();if(mix&&source)mix.UnregisterExternalSource(source);}
 }
 public sealed class FighterCard {
  public string Id,NameRu,NameEn,DescriptionRu,DescriptionEn,WeaponRu,WeaponEn,SuperRu,SuperEn,SuperDetailRu,SuperDetailEn;
  public Sprite Body,Weapon;public Vector2 Grip;public float Damage,Range,Recovery;public int Capacity;public bool Melee;
  public string Name(bool ru){return ru?NameRu:NameEn;}public string Description(bool ru){return ru?DescriptionRu:DescriptionEn;}public string WeaponName(bool ru){return ru?WeaponRu:WeaponEn;}public string SuperName(bool ru){return ru?SuperRu:SuperEn;}public string SuperDetail(bool ru){return ru?SuperDetailRu:SuperDetailEn;}
  /// <summary>
  /// Numbers use the invariant culture with "0.##", so 3 shows as "3" and 1.234 as "1.23". For
  /// example, English, Damage 12, Range 1.5, ranged, Capacity 6, Recovery 0.75 gives "Damage 12 ·
  /// range 1.5\nCapacity: 6 · recovery 0.75 s". Melee cards label Capacity as the combo count.
  /// </summary>
  public string WeaponDetail(bool ru){string N(float n)=>n.ToString("0.##",System.Globalization.CultureInfo.InvariantCulture);return (ru?"Урон ":"Damage ")+N(Damage)+(ru?" · дальность ":" · range ")+N(Range)+"\n"+(Melee?(ru?"Серия: ":"Combo: "):(ru?"Запас: ":"Capacity: "))+Capacity+(ru?" · восстановление ":" · recovery ")+N(Recovery)+(ru?" с":" s");}
 }
}
