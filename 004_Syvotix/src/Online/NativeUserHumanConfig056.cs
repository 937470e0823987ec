/*
 * Checks, serializes and hashes a four-card room setup for human players, then turns it into
 * runtime seats. Valid is the gate: Canonical, ConfigurationHash and RuntimeConfiguration throw
 * when it fails, and TryRead returns false. Canonical writes fixed-order JSON, and the lowercase
 * hex of its SHA-256 is the configuration hash. TryRead accepts raw text only if it parses,
 * validates, matches the expected content and mode, re-serializes to exactly the same text and
 * hashes to the given value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Syvotix.Campaign; using Syvotix.Online; using Syvotix.Progression; using Syvotix.World;
using Syvotix.Audio; using UnityEngine;

namespace Syvotix.Online {[Serializable] public sealed class NativeUserHumanConfig056{public int schema;public int protocol;public int capacity;public int difficulty;public int lifeMode;public int durationSeconds;public int supplyDrops;public string humanCharacterPolicy;public string gameKind;public string contentVersion;public string mapKey;public bool friendlyFire;public bool campaignFalls;public NativeRoomCard056[] cards;public int Humans=>cards==null?0:cards.Count(c=>c!=null&&c.role!="empty");public string Mode=>gameKind=="arena_ffa"?"arena":"coop";
/// <summary>
/// Header fields must hold fixed values. supplyDrops must fit in the low three bits (5 passes, 8
/// fails), and card indices must be a permutation of 0..3. Local humans need slots 0..n-1 with no
/// gaps and n≥1, while every other card needs slot -1. Arena needs at least two non-empty cards and
/// no campaignFalls. Campaign needs zero duration, zero supply drops and no friendly fire. Only
/// non-empty campaign cards carry a required hero.
/// </summary>
public bool Valid(){if(schema!=3||protocol!=2||capacity!=4||humanCharacterPolicy!="ownedAdmissionV1"||(gameKind!="campaign_heroes"&&gameKind!="arena_ffa")||!TrustedRoomConfiguration.Content(contentVersion)||!Syvotix.Online.Client.OnlineClientContract.IsLevel(mapKey)||difficulty<0||difficulty>2||lifeMode<0||lifeMode>1||(durationSeconds!=0&&durationSeconds!=180&&durationSeconds!=600)||supplyDrops<0||(supplyDrops&~7)!=0||cards==null||cards.Length!=4)return false;if(cards.Any(c=>c==null||c.card<0||c.card>3||(c.role!="localHuman"&&c.role!="onlineVacancy"&&c.role!="empty"))||cards.Select(c=>c.card).Distinct().Count()!=4)return false;var seats=cards.Where(c=>c.role=="localHuman").OrderBy(c=>c.localSlot).ToArray();if(seats.Length<1||!seats.Select(c=>c.localSlot).SequenceEqual(Enumerable.Range(0,seats.Length))||cards.Any(c=>c.role!="localHuman"&&c.localSlot!=-1))return false;if(gameKind=="arena_ffa"&&(Humans<2||campaignFalls))return false;if(gameKind=="campaign_heroes"&&(durationSeconds!=0||supplyDrops!=0||friendlyFire))return false;return cards.All(c=>c.role=="empty"?c.requiredHero==null:gameKind=="campaign_heroes"?Hero(c.requiredHero):c.requiredHero==null);}
/// <summary>
/// Accepts exactly "H01" to "H26". The round-trip comparison rejects text that int.TryParse still
/// reads, such as "H+1".
/// </summary>
public static bool Hero(string s){int n;return s!=null&&s.Length==3&&s[0]=='H'&&int.TryParse(s.Substring(1),out n)&&n>=1&&n<=26&&s=="H"+n.ToString("D2",CultureInfo.InvariantCulture);}
/// <summary>
/// Puts local humans first, then online vacancies, then empty cards, each group by card index.
/// RuntimeConfiguration numbers seats in this order.
/// </summary>
public NativeRoomCard056[] OrderedSeats()=>cards.OrderBy(c=>c.role=="localHuman"?0:c.role=="onlineVacancy"?1:2).ThenBy(c=>c.card).ToArray();
/// <summary>
/// Key order is fixed and cards are sorted by index. A slot of -1 and a null hero are written as
/// null. TryRead compares raw text against this exact string, so any change to the layout changes
/// every hash and rejects previously valid text.
/// </summary>
public string Canonical(){string B(bool x){return x?"true":"false";}if(!Valid())throw new ArgumentException("Invalid schema3 human config");return "{\"schema\":3,\"protocol\":2,\"capacity\":4,\"humanCharacterPolicy\":"+Quote(humanCharacterPolicy)+",\"gameKind\":"+Quote(gameKind)+",\"contentVersion\":"+Quote(contentVersion)+",\"mapKey\":"+Quote(mapKey)+",\"difficulty\":"+difficulty+",\"lifeMode\":"+lifeMode+",\"durationSeconds\":"+durationSeconds+",\"supplyDrops\":"+supplyDrops+",\"friendlyFire\":"+B(friendlyFire)+",\"campaignFalls\":"+B(campaignFalls)+",\"cards\":["+string.Join(",",cards.OrderBy(c=>c.card).Select(c=>"{\"card\":"+c.card+",\"role\":"+Quote(c.role)+",\"localSlot\":"+(c.localSlot<0?"null":c.localSlot.ToString(CultureInfo.InvariantCulture))+",\"requiredHero\":"+Quote(c.requiredHero)+"}"))+"]}";}
/// <summary>
/// Produces 64 lowercase hex characters, with no dashes, over the UTF-8 bytes of Canonical.
/// </summary>
public string ConfigurationHash(){using(var s=System.Security.Cryptography.SHA256.Create())return BitConverter.ToString(s.ComputeHash(Encoding.UTF8.GetBytes(Canonical()))).Replace("-","").ToLowerInvariant();}
/// <summary>
/// Length, null and hash-format checks run before parsing. The null slot is rewritten to -1 and
/// empty hero strings are set back to null, so that Valid and Canonical see what the canonical text
/// wrote as null. Any exception except OutOfMemoryException yields false.
/// </summary>
public static bool TryRead(string raw,string hash,string content,string mode,out NativeUserHumanConfig056 result){result=null;if(raw==null||raw.Length>8192||!TrustedRoomConfiguration.Hash(hash))return false;try{var v=JsonUtility.FromJson<NativeUserHumanConfig056>(raw.Replace("\"localSlot\":null","\"localSlot\":-1"));if(v?.cards!=null)foreach(var c in v.cards)if(c!=null&&c.requiredHero=="")c.requiredHero=null;if(v==null||!v.Valid()||v.contentVersion!=content||v.Mode!=mode||v.Canonical()!=raw||v.ConfigurationHash()!=hash)return false;result=v;return true;}catch(Exception x) when(!(x is OutOfMemoryException)){return false;}}
/// <summary>
/// Seat i is the i-th card from OrderedSeats. Empty cards become seats with no character. Local
/// humans and online vacancies become human seats that use requiredHero or else "H09", all on team
/// 0 with no bots.
/// </summary>
public TrustedRoomConfigurationV2 RuntimeConfiguration(){if(!Valid())throw new ArgumentException();var os=OrderedSeats();return new TrustedRoomConfigurationV2{humanSeats=Humans,botSeats=0,gameKind=gameKind,mode=Mode,contentVersion=contentVersion,mapKey=mapKey,difficulty=difficulty,lifeMode=lifeMode,durationSeconds=durationSeconds,supplyDrops=supplyDrops,friendlyFire=friendlyFire,campaignFalls=campaignFalls,seats=os.Select((c,i)=>new TrustedRoomSeatV2{seat=i,kind=c.role=="empty"?"empty":"human",team=0,characterId=c.role=="empty"?null:c.requiredHero??"H09"}).ToArray()};}
/// <summary>
/// A null string becomes the JSON literal null. Any other string is wrapped in double quotes as it
/// stands.
/// </summary>
internal static string Quote(string x){return x==null?"null":"\""+x+"\"";}
}
}
