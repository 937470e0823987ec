/*
 * Validates the seats and start state of an online cooperative campaign on the client.
 * CampaignExpectedRoster060 turns a verified descriptor into four seat roles ordered by global
 * seat and a mask of seats that must be filled. CampaignSeatMap060 applies the same role rules to
 * a role list and maps this client's local slots to global seats.
 * CampaignStartPresentationPolicy060 accepts waiting and started updates only while they stay
 * consistent and never move backwards, and CampaignStartView060 checks one start snapshot against
 * a seat map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Progression;
using Syvotix.Campaign;
using Syvotix.World;
using UnityEngine;
namespace Syvotix.Online.Client {
/// <summary>Immutable roster of selected seats from a verified campaign descriptor.</summary>
public sealed class CampaignExpectedRoster060 {
 private readonly string[] roles;
 public string RoomId { get; } public uint Generation { get; } public string ConfigurationHash { get; } public string ContentVersion { get; } public int RequiredMask { get; }
 /// <summary>
 /// Sorting by global seat makes index i mean seat i, and only the first four roles are read. Roles
 /// localHuman, empty, onlineVacancy, empty give RequiredMask 0b0101.
 /// </summary>
 private CampaignExpectedRoster060(HumanRoomDescriptor056 descriptor){RoomId=descriptor.roomId;Generation=descriptor.generation;ConfigurationHash=descriptor.configurationHash;ContentVersion=descriptor.configuration.contentVersion;roles=descriptor.seats.OrderBy(s=>s.globalSeat).Select(s=>s.role).ToArray();for(int i=0;i<4;i++)if(roles[i]=="localHuman"||roles[i]=="onlineVacancy")RequiredMask|=1<<i;}
 /// <summary>
 /// Throws ArgumentException unless the shared room check passes for mode coop and the game kind is
 /// campaign_heroes.
 /// </summary>
 public static CampaignExpectedRoster060 FromVerifiedDescriptor(HumanRoomDescriptor056 descriptor,string content){ if(!OnlineHumanRoomsWire056.Room(descriptor,content,"coop")||descriptor.configuration.gameKind!="campaign_heroes")throw new ArgumentException("Verified campaign descriptor required"); return new CampaignExpectedRoster060(descriptor);}
 public bool Matches(string room,uint generation,string config,string content)=>RoomId==room&&Generation==generation&&ConfigurationHash==config&&ContentVersion==content;
 /// <summary>
 /// Returns false for seats outside 0..3, and onlineVacancy counts as selected.
 /// </summary>
 public bool Selected(int globalSeat)=>globalSeat>=0&&globalSeat<4&&roles[globalSeat]!="empty";
}

/// <summary>Monotonic waiting/started transition policy for the selected seats.</summary>
public sealed class CampaignStartPresentationPolicy060 {
 private readonly int required; public string WaitingText {get;private set;}
 private ulong lastRoster;private long lastView,startedAuthorization;private uint lastLevel;private string lastHash,startedHash;private bool started;
 /// <summary>
 /// The mask must name at least one of seats 0..3 and no higher bit, and every update must carry
 /// exactly this mask.
 /// </summary>
 public CampaignStartPresentationPolicy060(int expectedRequiredMask){if(expectedRequiredMask<1||(expectedRequiredMask&~15)!=0)throw new ArgumentException("Selected mask");required=expectedRequiredMask;}
 public bool Accept(string phase,int requiredMask,int admitted,int acked,int ready,uint level,uint outerLevel,ulong roster,long view,long authorization,string hash,bool clockRunning){
  // Masks must nest: admitted within required, acked within admitted, ready within acked. View is
  // roster*2, plus 1 when started, so roster 5 gives 10 waiting and 11 started, and the roster cap
  // keeps that inside a long. Roster, view and level may not decrease, and a repeated view must
  // repeat its hash. Once started, a waiting update is refused and the authorization and hash are
  // fixed. A rejected update leaves all state unchanged.
  if(requiredMask!=required||(admitted&~required)!=0||(acked&~admitted)!=0||(ready&~acked)!=0||level==0||level!=outerLevel||roster==0||roster>0x3FFFFFFFFFFFFFFFUL||view!=(long)roster*2+(phase=="started"?1:0)||roster<lastRoster||view<lastView||level<lastLevel||!Hash(hash)||(phase!="waiting"&&phase!="started")||phase=="waiting"&&(clockRunning||authorization!=0||started)||phase=="started"&&authorization<=0||view==lastView&&lastHash!=null&&hash!=lastHash||started&&(authorization!=startedAuthorization||hash!=startedHash))return false;
  // Required 0b0101 with admitted 0b0001 and ready 0 reports 1/2 connected and 0/2 world accepted.
  if(!started&&phase=="started"){startedAuthorization=authorization;startedHash=hash;}lastRoster=roster;lastView=view;lastLevel=level;lastHash=hash;started|=phase=="started";WaitingText=phase=="waiting"?"Ожидаем выбранных игроков · подключены "+Count(admitted)+"/"+Count(required)+" · мир принят "+Count(ready)+"/"+Count(required):null;return true;
 }
 private static int Count(int mask){int n=0;for(int i=0;i<4;i++)if((mask&(1<<i))!=0)n++;return n;} private static bool Hash(string s)=>s!=null&&s.Length==64&&s.All(c=>(c>='0'&&c<='9')||(c>='a'&&c<='f'));
}

public sealed class CampaignSeatMap060 {
 private readonly int[] localToGlobal; public int RequiredMask {get;}
 public CampaignSeatMap060(string[] orderedRoles,int[] ownedGlobalSeats){
  // Exactly four roles and at most four owned seats are allowed; an empty owned list is accepted.
  if(orderedRoles==null||orderedRoles.Length!=4||ownedGlobalSeats==null||ownedGlobalSeats.Length>4)throw new ArgumentException("Selected seats");
  for(int i=0;i<4;i++){var role=orderedRoles[i];if(role=="localHuman"||role=="onlineVacancy")RequiredMask|=1<<i;else if(role!="empty")throw new ArgumentException("Selected role");}
  if(RequiredMask==0)throw new ArgumentException("Empty campaign");var seen=new HashSet<int>();localToGlobal=(int[])ownedGlobalSeats.Clone();
  // Each owned seat must be a required seat in 0..3 and appear once. The array is a clone, so
  // later edits by the caller do not reach the map.
  foreach(var g in localToGlobal){if(g<0||g>3||(RequiredMask&(1<<g))==0||!seen.Add(g))throw new ArgumentException("Owned seat map");}
 }
 public int GlobalSeatForLocalSlot(int slot)=>localToGlobal[slot]; public int LocalCount=>localToGlobal.Length;
}

public sealed class CampaignStartView060 {
 public string Phase; public string RosterHash; public long BarrierEpoch; public int RequiredMask,AdmittedMask,AckedMask,ReadyMask;
 public bool Valid(CampaignSeatMap060 map,bool clockRunning){
  // Applies the same mask nesting as the policy, plus a positive barrier epoch and a 64-character
  // lowercase hex hash.
  if(map==null||RequiredMask!=map.RequiredMask||RequiredMask<1||(RequiredMask&~15)!=0||(AdmittedMask&~RequiredMask)!=0||(AckedMask&~AdmittedMask)!=0||(ReadyMask&~AckedMask)!=0||BarrierEpoch<=0||!Hash(RosterHash))return false;
  // A waiting view needs a stopped clock, and a started view needs every required seat ready.
  return (Phase=="waiting"&&!clockRunning)||(Phase=="started"&&ReadyMask==RequiredMask);
 }
 static bool Hash(string s) => s!=null&&s.Length==64&&s.All(c=>(c>='0'&&c<='9')||(c>='a'&&c<='f'));
 public string WaitingText => Phase=="waiting" ? "Ожидаем подключения и готовности выбранных игроков…" : null;
}
}
