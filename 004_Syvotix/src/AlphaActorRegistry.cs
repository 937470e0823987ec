/*
 * Loads actor definitions from JSON text assets under Resources on first use and answers lookups
 * and spawn requests by id. Ensure reads the base catalog, then lets an NPC catalog and an enemy
 * catalog replace entries that already exist. If any override fails validation, it clears the
 * dictionary and throws, so the next access tries again. After the merge, every RuntimeReady entry
 * must have an art resource that AlphaActorVisual reports as present. Spawning sends boss ids to
 * AlphaBossFactory and builds other ids as PrototypeEnemy or CivilianPilot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;
using Syvotix.Art;
namespace Syvotix{[Serializable] public sealed class AlphaActorDefinition{public string Id;public string Name;public string SourceWorld;public string Silhouette;public string ArtResource;public string ImplementationStatus;public string BehaviorId;public AlphaActorKind Kind;public AlphaMovementRole MovementRole;public AlphaAbility Ability;public EnemyArchetype BaseArchetype;public EnemyAttackPattern AttackPattern;public float Width;public float Height;public float Health;public float Speed;public float Range;public float Windup;public float Armor;public bool RuntimeReady;public bool CanUseItems;public bool CanDriveEquipment;public Vector2 BodySize{get{return new Vector2(Width,Height);}}public EnemyDefinition EnemyProfile(){return new EnemyDefinition(SourceWorld,Width,Height,Health,Speed,Range,Windup,AttackPattern,false);}}
/// <summary>
/// Wrapper that matches the JSON root object with its Actors array, because JsonUtility parses into
/// an object and not into a bare array.
/// </summary>
[Serializable] internal sealed class AlphaActorCatalogData{public AlphaActorDefinition[] Actors;}
/// <summary>
/// Null means nothing is loaded yet. An empty dictionary means loading ran but found no usable base
/// catalog.
/// </summary>
public static class AlphaActorRegistry{ static Dictionary<string,AlphaActorDefinition> definitions;
 /// <summary>
 /// An override is rejected if it is null, has no id, repeats an id within its own catalog, has no
 /// base entry, or is not of the kind its catalog expects on both sides. Ready overrides also need
 /// finite positive width, height and health, plus an art resource. Enemy overrides cannot target
 /// BOSS_SUPERINTELLIGENCE or any id ending in "-5". A missing base catalog gives an empty
 /// registry, but an override catalog that is present without an Actors array throws.
 /// </summary>
 static void Ensure(){ if(definitions!=null)return; definitions=new Dictionary<string,AlphaActorDefinition>(StringComparer.Ordinal); var asset=Resources.Load<TextAsset>("SyvotixAlphaActors/catalog"); if(!asset)return; var data=JsonUtility.FromJson<AlphaActorCatalogData>(asset.text); if(data?.Actors==null)return; foreach(var actor in data.Actors)if(!string.IsNullOrEmpty(actor.Id))definitions.Add(actor.Id,actor); var npcAssetBeforeChief=Resources.Load<TextAsset>("SyvotixAlphaActors/npc-catalog"); if(npcAssetBeforeChief){ var npcData=JsonUtility.FromJson<AlphaActorCatalogData>(npcAssetBeforeChief.text); var npcIds=new HashSet<string>(StringComparer.Ordinal); if(npcData?.Actors==null){definitions=null;throw new InvalidOperationException("NPC catalog has no Actors array");} foreach(var actor in npcData.Actors){AlphaActorDefinition original;if(actor==null||string.IsNullOrEmpty(actor.Id)||!npcIds.Add(actor.Id)||!definitions.TryGetValue(actor.Id,out original)||original.Kind!=AlphaActorKind.Npc||actor.Kind!=AlphaActorKind.Npc||(actor.RuntimeReady&&(!float.IsFinite(actor.Width)||!float.IsFinite(actor.Height)||!float.IsFinite(actor.Health)||actor.Width<=0f||actor.Height<=0f||actor.Health<=0f||string.IsNullOrEmpty(actor.ArtResource)))){definitions=null;throw new InvalidOperationException("Invalid NPC override: "+(actor==null?null:actor.Id));}} foreach(var actor in npcData.Actors)definitions[actor.Id]=actor;} var enemyAsset=Resources.Load<TextAsset>("SyvotixAlphaActors/enemy-catalog"); if(enemyAsset){ var enemyData=JsonUtility.FromJson<AlphaActorCatalogData>(enemyAsset.text); var enemyIds=new HashSet<string>(StringComparer.Ordinal); if(enemyData?.Actors==null){definitions=null;throw new InvalidOperationException("Enemy catalog has no Actors array");} foreach(var actor in enemyData.Actors){AlphaActorDefinition original;if(actor==null||string.IsNullOrEmpty(actor.Id)||!enemyIds.Add(actor.Id)||!definitions.TryGetValue(actor.Id,out original)||original.Kind!=AlphaActorKind.Enemy||actor.Kind!=AlphaActorKind.Enemy||actor.Id=="BOSS_SUPERINTELLIGENCE"||actor.Id.EndsWith("-5",StringComparison.Ordinal)||(actor.RuntimeReady&&(!float.IsFinite(actor.Width)||!float.IsFinite(actor.Height)||!float.IsFinite(actor.Health)||actor.Width<=0f||actor.Height<=0f||actor.Health<=0f||string.IsNullOrEmpty(actor.ArtResource)))){definitions=null;throw new InvalidOperationException("Invalid ordinary enemy override: "+(actor==null?null:actor.Id));}} foreach(var actor in enemyData.Actors)definitions[actor.Id]=actor;}
 // Final check over the merged set, so an override that switches RuntimeReady to true must point
 // at a resource that exists.
 foreach(var actor in definitions.Values)if(actor.RuntimeReady&&!AlphaActorVisual.HasResource(actor.ArtResource)){definitions=null;throw new InvalidOperationException("Ready actor has incomplete native resources: "+actor.Id);} }
 /// <summary>
 /// A null id returns false instead of reaching the dictionary. The implemented counts include only
 /// RuntimeReady entries of each kind.
 /// </summary>
 public static bool TryGet(string id,out AlphaActorDefinition definition){Ensure();if(id==null){definition=null;return false;}return definitions.TryGetValue(id,out definition);} public static IEnumerable<AlphaActorDefinition> All{get{Ensure();return definitions.Values;}} public static int CountImplementedEnemies{get{return Count(AlphaActorKind.Enemy);}} public static int CountImplementedNpcs{get{return Count(AlphaActorKind.Npc);}}
 /// <summary>
 /// Scans every definition on each call; nothing is cached.
 /// </summary>
 static int Count(AlphaActorKind kind){int count=0;foreach(var actor in All)if(actor.Kind==kind&&actor.RuntimeReady)count++;return count;}
  /// <summary>
  /// Ids that are not in the catalog report the fixed string "unknown-id".
  /// </summary>
  public static string GetImplementationStatus(string id){AlphaActorDefinition actor;return TryGet(id,out actor)?actor.ImplementationStatus:"unknown-id";}
 /// <summary>
 /// Boss ids skip all catalog checks. Any other id must be a ready enemy with its art present. The
 /// position is set in world space after parenting, and the object name joins the id and the
 /// display name.
 /// </summary>
 public static bool TrySpawnEnemy(PrototypeGameSession session,Transform parent,string id,Vector2 bodyPosition,out PrototypeEnemy actor){ if(AlphaBossFactory.Supports(id))return AlphaBossFactory.TrySpawn(session,parent,id,bodyPosition,out actor); actor=null; AlphaActorDefinition definition; if(!session||!TryGet(id,out definition)||!definition.RuntimeReady||definition.Kind!=AlphaActorKind.Enemy)return false; if(!AlphaActorVisual.HasResource(definition.ArtResource))return false; var go=new GameObject(id+" "+definition.Name); go.transform.SetParent(parent,false); go.transform.position=bodyPosition; actor=go.AddComponent<PrototypeEnemy>(); actor.Initialize(session,definition); return true;}
 /// <summary>
 /// Same checks for NPCs, except that placement is by feet position and CivilianPilot.CreateAlpha
 /// builds the object.
 /// </summary>
 public static bool TrySpawnNpc(PrototypeGameSession session,Transform parent,string id,Vector2 feetPosition,out CivilianPilot actor){actor=null;AlphaActorDefinition definition;if(!session||!TryGet(id,out definition)||!definition.RuntimeReady||definition.Kind!=AlphaActorKind.Npc)return false;if(!AlphaActorVisual.HasResource(definition.ArtResource))return false;actor=CivilianPilot.CreateAlpha(session,parent,definition,feetPosition);return true;}
  /// <summary>
  /// Runs at subsystem registration on each play start, so a cache left from an earlier session is
  /// dropped even when the domain is not reloaded.
  /// </summary>
  [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Reset(){definitions=null;}}}
