/*
 * Checks replicated online room snapshots against fixed size and value budgets, drives the
 * dedicated-server time scale, routes online audio events to local sound banks, and prepares
 * read-only inventories for actors that the portal monster catalog recognizes.
 * OnlinePortalReadonlyAdapter060.TryPrepare round-trips a snapshot and inventory through the wire
 * codec. It then validates the decoded copy, which also runs OnlineClientSnapshotGuard.Check,
 * hashes the ordered rows and wraps everything in a plan. The plan hands copies of the rows to a
 * sink at most once. Every step re-asks the descriptor's context callback whether the selected
 * room is still current.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using SystemRandom = System.Random;
using Syvotix;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Online;
using Syvotix.Online.Client;
using Syvotix.Progression;
using Syvotix.World;
using Debug = UnityEngine.Debug;
using UObject = UnityEngine.Object;
namespace Syvotix {
/// <summary>
/// Check throws InvalidDataException at the first broken rule and returns normally only when the
/// whole snapshot fits every budget.
/// </summary>
public static class OnlineClientSnapshotGuard {
 /// <summary>
 /// Caps width times height of the replicated world, for example 384 by 256 gives exactly 98304
 /// cells; the selected descriptor reuses this cap.
 /// </summary>
 public const int MaxWorldCells=98304;
 public static void Check(OnlineRoomSnapshot state){
  // Actors and visuals must be present, while optional arrays count as length zero through the
  // null-conditional fallbacks.
  if(state==null||state.actors==null||state.actors.Length>512||state.visuals==null||state.visuals.Length>2048||(state.spriteDefinitions?.Length??0)>1024||(state.hud?.Length??0)>4||(state.equipment?.Length??0)>256||state.missingVisualAssets<0||state.missingVisualAssets>100000||state.rescued<0||state.kills<0||(state.status?.Length??0)>2048)throw new InvalidDataException("Replica budget");
  // Actor ids gathered here are reused below, where every HUD entry must point at one of them.
  var ids=new HashSet<uint>();
  var seats=new HashSet<int>();
  foreach(var a in state.actors){PortalMonsterKind060 monster;
   // An actor whose content id the catalog recognizes is only allowed when the snapshot uses
   // serialization 2.
   if(a!=null&&PortalMonsterCatalog060.TryKind(a.contentId,out monster)&&state.snapshotSerialization!=2)throw new InvalidDataException("PM requires negotiated readonly successor");
   // The chain short-circuits, so a null actor, a zero id or a repeated id fails before later
   // tests. An actor with seat -1 or life 0 does not claim its seat, so only the seats of live
   // seated actors must be unique.
   if(a!=null&&a.id!=0&&ids.Add(a.id)&&a.seat>=-1&&a.seat<4&&(a.seat<0||a.life==0||seats.Add(a.seat))&&Point(a.position)&&Point(a.velocity)&&Point(a.aim)&&Number(a.health,-100000,100000)&&a.superCharges>=0&&a.superCharges<=1000&&(a.contentId?.Length??0)<=128&&(a.type?.Length??0)<=128)continue;
   throw new InvalidDataException("Replica actor");
  }
  var visualIds=new HashSet<uint>();
  foreach(var v in state.visuals){
   if(v!=null&&v.id!=0&&visualIds.Add(v.id)&&!string.IsNullOrEmpty(v.spriteKey)&&v.spriteKey.Length<=128&&Point(v.position)&&Point(v.scale)&&Number(v.angle,-100000,100000)&&Tint(v.color)&&(v.layer?.Length??0)<=128)continue;
   throw new InvalidDataException("Replica visual");
  }
  // The pixel total is a long so that summing up to 1024 by 1024 per sprite cannot overflow; the
  // cap of 16 times 1048576 equals sixteen sprites at maximum size.
  var keys=new HashSet<string>();long pixels=0;
  foreach(var definition in state.spriteDefinitions??Array.Empty<OnlineSpriteDefinition>()){
   if(definition==null||string.IsNullOrEmpty(definition.key)||definition.key.Length>128||!keys.Add(definition.key)||definition.width<1||definition.width>1024||definition.height<1||definition.height>1024||!Number(definition.ppu,.001f,256)||!Number(definition.pivotX,0,1)||!Number(definition.pivotY,0,1)||definition.png==null||definition.png.Length>174764)throw new InvalidDataException("Replica sprite");
   pixels+=definition.width*(long)definition.height;
   if(pixels>16*1048576L)throw new InvalidDataException("Replica pixel budget");
  }
  var hudSeats=new HashSet<int>();
  foreach(var h in state.hud??Array.Empty<OnlineActorHud>()){
   // Each HUD row needs its own seat from 0 to 3 and an actorId already accepted in the actor
   // pass; counters such as coins above 999 are rejected.
   if(h==null||h.seat<0||h.seat>3||!hudSeats.Add(h.seat)||!ids.Contains(h.actorId)||h.materials<0||h.materials>250||h.parts<0||h.parts>50||h.coins<0||h.coins>999||h.primaryRemaining<0||h.primaryCapacity<0||h.secondaryMagazine<0||h.secondaryReserve<0||!Number(h.primaryCooldown,0,100000)||!Number(h.superRemaining,0,100000)||!Number(h.primaryCharge,0,1)||!Point(h.superPosition))throw new InvalidDataException("Replica inventory");
  }
  foreach(var equipment in state.equipment??Array.Empty<OnlineEquipmentState>())
   if(equipment==null||!Point(equipment.position)||!Point(equipment.velocity)||!Number(equipment.health,0,100000)||!Number(equipment.maxHealth,0,100000)||!Number(equipment.fuel,0,100000)||!Number(equipment.maxFuel,0,100000)||equipment.ammo<0||equipment.maxAmmo<0)throw new InvalidDataException("Replica equipment");
  var personalSeats=new HashSet<int>();
  // Personal, roster and construction arrays hold at most four rows, one per seat 0 to 3, and each
  // loop rejects a repeated seat.
  if((state.personal?.Length??0)>4||(state.roster?.Length??0)>4||(state.construction?.Length??0)>4)throw new InvalidDataException("Replica seat budget");
  foreach(var personal in state.personal??Array.Empty<OnlinePersonalState>())
   if(personal==null||personal.seat<0||personal.seat>3||!personalSeats.Add(personal.seat)||!Number(personal.shieldRemaining,0,10.01f))throw new InvalidDataException("Replica personal state");
  var rosterSeats=new HashSet<int>();
  foreach(var rosterSeat in state.roster??Array.Empty<OnlineRosterSeat>())
   if(rosterSeat==null||rosterSeat.seat<0||rosterSeat.seat>3||!rosterSeats.Add(rosterSeat.seat)||(rosterSeat.connected&&!OnlineClientContract.IsCanonicalRoom(rosterSeat.userId)))throw new InvalidDataException("Replica roster state");
  var constructionSeats=new HashSet<int>();
  foreach(var construction in state.construction??Array.Empty<OnlineConstructionState>())
   if(construction==null||construction.seat<0||construction.seat>3||!constructionSeats.Add(construction.seat)||construction.materialIndex<0||construction.materialIndex>2||(construction.open&&construction.cost!=new[]{4,8,12}[construction.materialIndex])||(!construction.open&&(construction.cost!=0||construction.canPlace)))throw new InvalidDataException("Replica construction state");
  var world=state.world;
  // A snapshot without a world passes here, and liquid geometry is then never read.
  if(world==null)return;
  // The product is taken in long, and cells must hold exactly width times height entries, for
  // example 12 for a 4 by 3 world.
  if(world.width<1||world.height<1||world.width*(long)world.height>MaxWorldCells||world.cells==null||world.cells.Length!=world.width*(long)world.height||(world.debris?.Length??0)>4096||(world.barrels?.Length??0)>2048)throw new InvalidDataException("Replica world");
  // Every cell material must be a defined BlockMaterial value, and the authored tint is only
  // range-checked when the cell says it has one.
  foreach(var cell in world.cells)if(!Enum.IsDefined(typeof(BlockMaterial),cell.material)||!Number(cell.health,0,100000)||!Number(cell.authoredMaxHealth,0,100000)||(cell.hasAuthoredTint&&!Tint(cell.authoredTint)))throw new InvalidDataException("Replica cell");
  // Debris and barrels share this id set, so an id may appear only once across both lists.
  var passenger=new HashSet<int>();
  int occupied=0;
  // Tints are either absent, empty or one per offset, and materials must always match offsets one
  // to one.
  foreach(var d in world.debris??Array.Empty<DebrisState>()){if(d==null||d.id<1||!passenger.Add(d.id)||!Point(d.position)||!Point(d.velocity)||!Number(d.rotation,-100000,100000)||!Number(d.health,0,100000)||d.offsets==null||d.offsets.Length<1||d.offsets.Length>65536||d.materials==null||d.materials.Length!=d.offsets.Length||(d.tints!=null&&d.tints.Length!=0&&d.tints.Length!=d.offsets.Length))throw new InvalidDataException("Replica section");
   // Offsets are summed across all debris, so the 131072 limit bounds the whole world rather than
   // each piece.
   occupied+=d.offsets.Length;if(occupied>131072)throw new InvalidDataException("Replica section budget");
   for(int i=0;i<d.offsets.Length;i++)if(!Point(d.offsets[i])||!Enum.IsDefined(typeof(BlockMaterial),d.materials[i]))throw new InvalidDataException("Replica section cell");
  }
  foreach(var b in world.barrels??Array.Empty<BarrelState>())if(b==null||b.id<1||!passenger.Add(b.id)||!Point(b.position)||!Number(b.rotation,-100000,100000))throw new InvalidDataException("Replica barrel");
  // Liquid geometry is read last, after every other rule has passed; nothing here catches its
  // result, so any failure goes straight to the caller.
  OnlineClientLiquidGeometry.Read(world);
 }
 /// <summary>
 /// Bounds are inclusive, and NaN or infinite values always fail.
 /// </summary>
 static bool Number(float value,float min,float max)=>!float.IsNaN(value)&&!float.IsInfinity(value)&&value>=min&&value<=max;
 /// <summary>
 /// Every coordinate axis must lie within plus or minus 8192.
 /// </summary>
 static bool Point(Vector2 value)=>Number(value.x,-8192,8192)&&Number(value.y,-8192,8192);
 static bool Point(Vector3 value)=>Number(value.x,-8192,8192)&&Number(value.y,-8192,8192)&&Number(value.z,-8192,8192);
 /// <summary>
 /// Colour channels may range from -16 to 16, but alpha must stay between 0 and 1.
 /// </summary>
 static bool Tint(Color value)=>Number(value.r,-16,16)&&Number(value.g,-16,16)&&Number(value.b,-16,16)&&Number(value.a,0,1);
}
[Serializable] public sealed class OnlineConstructionState { public int seat, materialIndex, cost; public bool open, canPlace; }
/// <summary>
/// The high execution order makes the LateUpdate write to Time.timeScale happen after scripts with
/// lower order values.
/// </summary>
[DefaultExecutionOrder(32000)]
public sealed class DedicatedScaledClockOwner:MonoBehaviour {
 PrototypeGameSession session;
 readonly DedicatedScalePolicy policy=new DedicatedScalePolicy();
 public bool Held=>policy.Held;
 /// <summary>
 /// Configure may succeed only once and needs a live session; a second call or a missing session
 /// throws.
 /// </summary>
 public void Configure(PrototypeGameSession value){
  if(session||!value)throw new InvalidOperationException();
  session=value;
 }
 /// <summary>
 /// The policy sees both the requested value and the current scale, and its answer becomes the time
 /// scale.
 /// </summary>
 internal void NativeWrite(float value)=>Time.timeScale=policy.NativeWrite(value,Time.timeScale);
 internal void Apply(){
  // Without a session or online inputs the time scale is left untouched.
  if(!session||session.OnlineInputs==null)return;
  // An unsupported mode freezes time, disables this component, logs and quits with exit code 5
  // rather than running unscaled.
  if(!session.DedicatedClockSupported){Time.timeScale=0;enabled=false;Debug.LogError("SYVOTIX_CLOCK_UNSUPPORTED_MODE");Application.Quit(5);return;}
  // The policy is given three facts: no seats connected, the simulation blocked by a result or
  // held campaign, and whether active clocking is allowed.
  Time.timeScale=policy.Evaluate(Time.timeScale,session.OnlineRoster.ConnectedSeats==0,session.OnlineResultBlocksSimulation||session.OnlineInitialCampaignHeld060,session.DedicatedClockActiveAllowed);
 }
 void LateUpdate()=>Apply();
}
public static class OnlineLocalAudioPlayback {
 /// <summary>
 /// Play returns false when audio is missing, the event fails bank validation or no local mapping
 /// exists; otherwise it dispatches to the method matching the bank and returns true.
 /// </summary>
 public static bool Play(MvpAudio audio,OnlineAudioEvent value){
  string id;OnlineLocalBank bank;
  if(!audio||!OnlineAudioBank.Valid(value.Kind,value.Sound)||!OnlineAudioBank.TryLocal(value.Sound,out bank,out id))return false;
  switch(bank){
   case OnlineLocalBank.General:audio.Play(id);return true;
   case OnlineLocalBank.HeroPrimary:audio.PlayHero(id,false);return true;
   case OnlineLocalBank.HeroSuper:audio.PlayHero(id,true);return true;
   case OnlineLocalBank.Equipment:audio.PlayEquipmentAction(id);return true;default:return false;}
 }
}
[Serializable] public sealed class OnlinePersonalState { public int seat; public bool menuOpen, alive, respawnPending; public float shieldRemaining; }
internal static class OnlinePortalRawGuard060 {
 internal static void RequireLegacy(string json){CampaignSaveJsonGuard.Check(json,4194304,Array.Empty<string>());CampaignSaveFormatSuccessor060.RequireLegacyNoPortal(json);for(int i=0;i<json.Length;i++)if(json[i]=='"'){StringBuilder sb=new StringBuilder();i++;for(;i<json.Length&&json[i]!='"';i++){char c=json[i];if(c=='\\'){c=json[++i];if(c=='u'){c=(char)Convert.ToUInt16(json.Substring(i+1,4),16);i+=4;}else c=c=='n'?'\n':c=='t'?'\t':c=='r'?'\r':c=='b'?'\b':c=='f'?'\f':c;}sb.Append(c);}int j=i+1;while(j<json.Length&&char.IsWhiteSpace(json[j]))j++;if(j<json.Length&&json[j]==':'&&(sb.ToString().Equals("portalReadonly",StringComparison.OrdinalIgnoreCase)||sb.ToString().Equals("PortalAction",StringComparison.OrdinalIgnoreCase)||sb.ToString().Equals("PortalAmbient060",StringComparison.OrdinalIgnoreCase)))throw new InvalidDataException("Legacy readonly PM member");}}
}
/// <summary>
/// Copy builds a new row with the same fields and a cloned action, or a null action when none is
/// set.
/// </summary>
[Serializable] internal sealed class OnlinePortalActorReadonly060{public uint ActorId;public string OwnerId;public float Armor;public PortalMonsterActionState060 Action;internal OnlinePortalActorReadonly060 Copy()=>new OnlinePortalActorReadonly060{ActorId=ActorId,OwnerId=OwnerId,Armor=Armor,Action=Action?.Clone()};}
[Serializable] internal sealed class OnlinePortalInventoryReadonly060{public string CatalogSha256;public OnlinePortalActorReadonly060[] Actors;public int Version=1;}
/// <summary>
/// The room must be a non-empty GUID in lowercase hyphenated form. The configuration must be 64
/// lowercase hex characters, and the content version must equal the catalog's version. Current
/// turns a throwing callback into false. MatchLocal compares identity fields, and it compares world
/// size only when the snapshot carries a world.
/// </summary>
internal sealed class OnlinePortalSelectedDescriptor060{internal readonly string Room,Content,Configuration,CatalogSha,GameKind,Mode,LevelId;internal readonly uint Generation,Level;internal readonly long Epoch;internal readonly int Width,Height;internal readonly PortalSaveCatalog060 Catalog;private readonly Func<bool> current;internal OnlinePortalSelectedDescriptor060(string room,uint generation,uint level,string configuration,string content,PortalSaveCatalog060 catalog,long epoch,int width,int height,string gameKind,string mode,string levelId,Func<bool> selectedContextCurrent){Guid g;if(!Guid.TryParseExact(room,"D",out g)||g==Guid.Empty||room!=g.ToString("D")||generation==0||level==0||epoch<=0||width<1||height<1||(long)width*height>OnlineClientSnapshotGuard.MaxWorldCells||catalog==null||catalog.ContentVersion!=content||configuration==null||configuration.Length!=64||configuration.Any(c=>(c<'0'||c>'9')&&(c<'a'||c>'f'))||selectedContextCurrent==null)throw new ArgumentException("Selected readonly descriptor");if((gameKind!="campaign_heroes"&&gameKind!="campaign_invaders")||mode!="coop"||!OnlineClientContract.IsLevel(levelId))throw new ArgumentException("Selected PM campaign context");GameKind=gameKind;Mode=mode;LevelId=levelId;Width=width;Height=height;Room=room;Generation=generation;Level=level;Configuration=configuration;Content=content;Catalog=catalog;CatalogSha=catalog.Sha256;Epoch=epoch;current=selectedContextCurrent;}internal bool Current(){try{return current();}catch{return false;}}internal bool Match(OnlineRoomSnapshot s)=>Current()&&MatchLocal(s);internal bool MatchLocal(OnlineRoomSnapshot s)=>s!=null&&s.roomId==Room&&s.generation==Generation&&s.level==Level&&s.configurationHash==Configuration&&s.contentVersion==Content&&s.gameKind==GameKind&&s.mode==Mode&&s.levelId==LevelId&&(s.world==null||(s.world.width==Width&&s.world.height==Height));}
/// <summary>
/// Apply sets applied before calling the sink, so a plan is consumed even when the sink returns
/// false. It refuses once the descriptor stops being current or the snapshot no longer matches, and
/// the sink receives fresh row copies.
/// </summary>
internal sealed class OnlinePortalReadonlyPlan060{bool applied;readonly OnlineRoomSnapshot state;readonly OnlinePortalActorReadonly060[] rows;internal readonly OnlinePortalSelectedDescriptor060 Descriptor;internal readonly string InventorySha256;internal OnlinePortalReadonlyPlan060(OnlineRoomSnapshot s,OnlinePortalActorReadonly060[] inventory,OnlinePortalSelectedDescriptor060 descriptor,string digest){state=s;rows=inventory;Descriptor=descriptor;InventorySha256=digest;}internal bool Apply(Func<OnlineRoomSnapshot,OnlinePortalActorReadonly060[],bool> sink){if(applied||sink==null||!Descriptor.Current()||!Descriptor.MatchLocal(state))return false;applied=true;return sink(state,rows.Select(r=>r.Copy()).ToArray());}}
internal static class OnlinePortalReadonlyAdapter060{
 /// <summary>
 /// Validation runs on the decoded round-trip output rather than on the input objects. Currency is
 /// checked again after decoding, and any exception leaves plan null and returns false.
 /// </summary>
 internal static bool TryPrepare(OnlineRoomSnapshot input,OnlinePortalInventoryReadonly060 inventory,OnlinePortalSelectedDescriptor060 descriptor,out OnlinePortalReadonlyPlan060 plan){plan=null;if(descriptor==null||!descriptor.Current())return false;try{OnlineRoomSnapshot decoded;OnlinePortalInventoryReadonly060 decodedInventory;if(!OnlineSnapshotWireCodec.DecodePortalReadonlyCandidate060(OnlineSnapshotWireCodec.EncodePortalReadonlyCandidate060(input,inventory,descriptor,input?.world!=null),descriptor,input.world!=null,out decoded,out decodedInventory))return false;OnlinePortalActorReadonly060[] rows;if(!descriptor.Current()||!TryValidateInventoryLocal(decoded,decodedInventory,descriptor,out rows))return false;string digest=InventoryDigest(decodedInventory.CatalogSha256,rows);plan=new OnlinePortalReadonlyPlan060(decoded,rows,descriptor,digest);return true;}catch(Exception){return false;}}
 /// <summary>
 /// Unlike the local variant, this entry first requires the descriptor context to be current.
 /// </summary>
 internal static bool TryValidateInventory(OnlineRoomSnapshot input,OnlinePortalInventoryReadonly060 inventory,OnlinePortalSelectedDescriptor060 descriptor,out OnlinePortalActorReadonly060[] ordered){ordered=null;if(descriptor==null||!descriptor.Current())return false;return TryValidateInventoryLocal(input,inventory,descriptor,out ordered);}
 /// <summary>
 /// The digest hashes version-1 JSON of the rows, encoded as UTF-8 without a byte order mark that
 /// throws on invalid characters. Callers pass rows sorted by ActorId, so the same set always
 /// hashes the same.
 /// </summary>
 internal static string InventoryDigest(string catalog,OnlinePortalActorReadonly060[] rows)=>PortalSaveCatalog060.Hash(new UTF8Encoding(false,true).GetBytes(JsonUtility.ToJson(new OnlinePortalInventoryReadonly060{Version=1,CatalogSha256=catalog,Actors=rows})));
 /// <summary>
 /// Besides the descriptor match, this requires serialization 2, inventory version 1, the
 /// descriptor's catalog hash and at most four rows. Snapshot guard failures are caught and become
 /// false.
 /// </summary>
 internal static bool TryValidateInventoryLocal(OnlineRoomSnapshot input,OnlinePortalInventoryReadonly060 inventory,OnlinePortalSelectedDescriptor060 descriptor,out OnlinePortalActorReadonly060[] ordered){ordered=null;if(descriptor==null||!descriptor.MatchLocal(input)||input.snapshotSerialization!=2||inventory==null||inventory.Version!=1||inventory.CatalogSha256!=descriptor.CatalogSha||inventory.Actors==null||inventory.Actors.Length>4)return false;try{OnlineClientSnapshotGuard.Check(input);
  var rows=new Dictionary<uint,OnlinePortalActorReadonly060>();var owners=new HashSet<string>(StringComparer.Ordinal);
  // Each row needs a new non-zero actor id, a unique owner id of 1 to 160 printable ASCII
  // characters, zero armor and an action; one bad row rejects the whole inventory.
  foreach(OnlinePortalActorReadonly060 row in inventory.Actors)if(row!=null&&row.ActorId!=0&&!rows.ContainsKey(row.ActorId)&&!string.IsNullOrEmpty(row.OwnerId)&&row.OwnerId.Length<=160&&!row.OwnerId.Any(c=>c<32||c>126)&&owners.Add(row.OwnerId)&&row.Armor==0&&row.Action!=null)rows.Add(row.ActorId,row.Copy());else return false;
  int pm=0,prototype=0;
  foreach(var a in input.actors){PortalMonsterKind060 monster;bool hasMonster=PortalMonsterCatalog060.TryKind(a.contentId,out monster);
   // A non-catalog actor must have no row, and more than 110 living PrototypeEnemy actors fail
   // validation.
   if(!hasMonster){if(rows.ContainsKey(a.id))return false;if(a.type=="PrototypeEnemy"&&a.alive&&++prototype>110)return false;continue;}
   // At most four catalog actors are allowed, each an unseated living PrototypeEnemy with a row
   // whose catalog id, resources and position fit the descriptor's world size.
   pm++;if(pm>4||a.type!="PrototypeEnemy"||a.seat!=-1||!a.alive||!rows.TryGetValue(a.id,out var row)||row.Action.CatalogId!=a.contentId||!row.Action.ValidResources(a.health,row.Armor)||!row.Action.ValidForPosition(a.position,descriptor.Width,descriptor.Height))return false;}
  // Since each catalog actor needs a row and actor ids are unique, equal counts mean no row is
  // left without an actor. The output is sorted ascending, for example ids 9 and 3 come out as 3,
  // 9.
  if(pm!=rows.Count||!descriptor.MatchLocal(input))return false;ordered=rows.Values.OrderBy(r=>r.ActorId).Select(r=>r.Copy()).ToArray();return true;}catch(Exception){return false;}}
}

[Serializable] public sealed class OnlineWelcome { public int protocol; public string roomId,contentVersion; public uint generation,level,tick; public bool clockRunning; public ulong audioSeed; public ushort[] seats; public uint[] lives; public ulong connectionEpoch,mappingEpoch; }
/// <summary>
/// Seat and team default to -1, which the snapshot guard treats as no seat.
/// </summary>
[Serializable] public sealed class OnlineActorState { public uint id,life; public string type, contentId;public Vector2 position,velocity,aim;public float health; public int facing,seat=-1,team=-1,superCharges;public bool alive; }
[Serializable] public sealed class OnlineSpriteDefinition { public string key; public string png; public int width,height; public float ppu,pivotX,pivotY; }
/// <summary>
/// The snapshot guard requires a non-empty spriteKey of at most 128 characters.
/// </summary>
[Serializable] public sealed class OnlineVisualState { public uint id,actorId; public string spriteKey, layer; public Vector3 position,scale; public float angle;public Color color; public bool flipX,flipY;public int order; }
[Serializable] public sealed class OnlineActorHud{public uint actorId;public int seat;public int materials,parts,coins,primaryRemaining,primaryCapacity,primaryPhase,secondaryKind,secondaryMagazine,secondaryReserve;public float primaryCooldown,superRemaining,primaryCharge;public bool secondaryEquipped,superActive,hasSuperPosition;public Vector2 superPosition;}
[Serializable] public sealed class OnlineEquipmentState{public string id,catalogId;public uint occupantId;public Vector2 position,velocity;public float health,maxHealth,fuel,maxFuel;public int ammo,maxAmmo;}
}
