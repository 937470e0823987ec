/*
 * Defines two versions of a four-seat room configuration, each with validation rules and a hash of
 * a fixed canonical JSON form, plus a policy that admits a user-created, human-only room from its
 * raw JSON. A configuration must pass validation before Canonical produces text, and
 * ConfigurationHash hashes that text. TryRead in the policy parses the raw text and accepts it
 * only when it is valid, passes the policy, re-serializes to exactly the same text and hashes to
 * the supplied value. Compatible then adds generation and seat-count checks on top of TryRead.
 */
using System;
using System.Collections.Generic; using System.Linq; using System.Security.Cryptography; using System.Text;
using Syvotix.Progression; using UnityEngine;
namespace Syvotix.Online {
[Serializable] public sealed class TrustedRoomConfiguration {
 public int schema; public int protocol; public int capacity; public int humanSeats; public int botSeats; public string gameKind; public string mode; public string contentVersion; public string levelId; public string arenaRules; public int[] teamSizes;
 /// <summary>
 /// Only two exact shapes pass: a four-player campaign co-op room with no level or arena rules and
 /// one team of four, or a free-for-all arena on R01.01 with four one-player teams. On failure,
 /// reason keeps the generic message set first.
 /// </summary>
 public bool RuntimeSupported(out string reason) { reason="Runtime capability not implemented."; if(schema!=1 || protocol!=2 || capacity!=4 || humanSeats!= 4 || botSeats!=0 || !Content(contentVersion) || teamSizes==null) return false; bool campaign=gameKind=="campaign" && mode=="coop" && levelId==null && arenaRules==null && teamSizes.SequenceEqual(new int[]{4}); bool arena=gameKind=="arena_ffa" && mode=="arena" && levelId=="R01.01" && arenaRules=="ffa-infinite" && teamSizes.SequenceEqual(new int[]{1,1,1,1}); if(campaign || arena){reason=null; return true;} return false;}
 /// <summary>
 /// Accepts exactly 64 characters, each a digit or a lowercase a–f, so uppercase hex fails.
 /// </summary>
 public static bool Hash(string value)=>value!=null&&value.Length==64&&value.All(c=>c>=48&&c<=57||c>=97&&c<=102);
 /// <summary>
 /// 71 is the seven-character "sha256:" prefix plus a 64-character hash.
 /// </summary>
 public static bool Content(string value)=>value!=null&&value.Length==71&&value.StartsWith("sha256:",StringComparison.Ordinal)&&Hash(value.Substring(7));
 /// <summary>
 /// Throws with the RuntimeSupported reason. Fields that RuntimeSupported pins to one value are
 /// written as literals, and keys always come in this order.
 /// </summary>
 public string Canonical(){ if(!RuntimeSupported(out string reason)) throw new ArgumentException(reason); return "{\"schema\":1,\"gameKind\":\""+gameKind+"\",\"mode\":\""+mode+"\",\"contentVersion\":\""+contentVersion+"\",\"protocol\":2,\"capacity\":4,\"levelId\":"+(levelId==null?"null":"\""+levelId+"\"")+",\"arenaRules\":"+(arenaRules==null?"null":"\""+arenaRules+"\"")+",\"humanSeats\":4,\"botSeats\":0,\"teamSizes\":["+string.Join(",",teamSizes)+"]}";}
 /// <summary>
 /// Produces 64 lowercase hex characters, the same form that Hash accepts.
 /// </summary>
 public string ConfigurationHash(){ using(SHA256 sha=SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Canonical()))).Replace("-","").ToLowerInvariant(); }
}
[Serializable] public sealed class TrustedRoomSeatV2 { public int seat; public int team; public string kind; public string characterId; }
[Serializable] public sealed class TrustedRoomConfigurationV2 {
 public int schema=2;
 public int protocol=2;
 public int capacity=4;
 public int humanSeats;
 public int botSeats;
 public int difficulty=1;
 public int lifeMode;
 public int durationSeconds;
 public int supplyDrops;
 public string gameKind;
 public string mode;
 public string contentVersion;
 public string mapKey;
 public string customMapAssetKey;
 public string customMapSha256;
 public bool friendlyFire;
 public bool campaignFalls;
 public bool botOnlyTest;
 public TrustedRoomSeatV2[] seats;
 /// <summary>
 /// Non-empty, at most max characters, no "..", and only letters, digits, '-', '_' or '.'.
 /// </summary>
 static bool Token(string s, int max)=>!string.IsNullOrEmpty(s)&&s.Length<=max&&!s.Contains("..")&&s.All(c=>(c>='A'&&c<='Z')||(c>='a'&&c<='z')||(c>='0'&&c<='9')||c=='-'||c=='_'||c=='.');
 /// <summary>
 /// Accepts R, a two-digit number from 01 to 23, '.', '0', then 1 to 3. For example, "R23.03"
 /// passes, while "R24.01" and "R05.04" fail.
 /// </summary>
 static bool Map(string s)=> s != null && s.Length==6 && s[0]=='R' && s[1]>='0'&&s[1]<='9' && s[2]>='0'&&s[2]<='9' && s[3]=='.' && int.TryParse(s.Substring(1,2), out int number) && number>=1 && number<=23 && s[4]=='0' && s[5]>='1' && s[5]<='3';
 /// <summary>
 /// Turns empty strings into null where validation and the canonical form expect null. Custom map
 /// fields keep their value for editor_test, and only empty seats have characterId cleared.
 /// </summary>
 public void NormalizeExpectedOptionalNulls() { if(gameKind!="editor_test") { if(customMapAssetKey=="") customMapAssetKey=null; if(customMapSha256=="") customMapSha256=null; } if(seats!=null) foreach(var slot in seats) if(slot!=null && slot.kind=="empty" && slot.characterId=="") slot.characterId=null; }
 /// <summary>
 /// Seats must be humans first, then bots, then empty. With 2 humans and 1 bot, seats 0–1 are
 /// human, 2 is a bot and 3 is empty. supplyDrops may set only its low three bits. An arena with a
 /// single occupant is allowed only for arena_ffa with one human. Occupied arena_team seats must
 /// span exactly two teams.
 /// </summary>
 public bool StructurallyValid(){ if(schema!=2 || protocol!=2 || capacity!=4 || humanSeats<0 || humanSeats>4 || botSeats<0 || botSeats>4 || humanSeats+botSeats<1 || humanSeats+botSeats>4 || (humanSeats==0 && !botOnlyTest) || (botOnlyTest && humanSeats!=0) || !TrustedRoomConfiguration.Content(contentVersion) || difficulty<0 || difficulty>2 || lifeMode<0 || lifeMode>1 || (durationSeconds!=0 && durationSeconds!=180 && durationSeconds!=600) || supplyDrops<0 || (supplyDrops&~7)!=0 || !Map(mapKey) || seats==null || seats.Length!=4) return false; if(gameKind=="campaign_invaders" && mapKey!="R23.03") return false; bool arena=gameKind=="arena_ffa" || gameKind=="arena_team"; bool coop=gameKind=="campaign_heroes" || gameKind=="campaign_invaders"; bool endless=gameKind=="endless_castle"; bool editorTest=gameKind=="editor_test"; if(arena && humanSeats+botSeats<2 && !(gameKind=="arena_ffa" && humanSeats==1 && botSeats==0) || (!arena && !coop && !endless && !editorTest) || mode != (arena ? "arena" : "coop") || (!arena && durationSeconds!=0) || (!coop && campaignFalls)) return false; if(editorTest ? !Token(customMapAssetKey,80) || !TrustedRoomConfiguration.Hash(customMapSha256) : customMapAssetKey!=null || customMapSha256!=null) return false; for(int i=0;i<4;i++){ var seat=seats[i]; string expected=i<humanSeats?"human":i<humanSeats+botSeats?"bot":"empty"; if(seat==null || seat.seat!=i || seat.kind!=expected || seat.team<0 || seat.team>1 || (expected=="empty" ? seat.characterId!=null : !Token(seat.characterId,48))) return false; } if(gameKind=="arena_team" && seats.Take(humanSeats+botSeats).Select(s=>s.team).Distinct().Count()!=2) return false; return true; }
 /// <summary>
 /// The campaign_invaders map check runs before StructurallyValid so that this case reports its own
 /// reason.
 /// </summary>
 public bool RuntimeSupported(out string reason){ reason="Native reverse campaign starts at R23.03; later maps require its saved checkpoint."; if(gameKind=="campaign_invaders" && mapKey!="R23.03") return false; reason="Invalid bounded configuration."; if(!StructurallyValid()) return false; if(humanSeats<1 || botOnlyTest || gameKind=="endless_castle" || gameKind=="editor_test"){reason="Bot-only/castle/editor runtime authority phase not enabled."; return false;} reason=null; return true;}
 /// <summary>
 /// Writes null as the JSON literal null, so "null" and a missing value encode differently.
 /// </summary>
 internal static string Quote(string x)=>x==null?"null":"\""+x+"\"";
 /// <summary>
 /// Keys are written in a fixed order, and seats are written in array order.
 /// </summary>
 public string Canonical(){ if(!StructurallyValid()) throw new ArgumentException("Invalid bounded configuration."); string Bool(bool x)=>x?"true":"false"; return "{\"schema\":2,\"protocol\":2,\"capacity\":4,\"humanSeats\":"+humanSeats+",\"botSeats\":"+botSeats+",\"difficulty\":"+difficulty+",\"lifeMode\":"+lifeMode+",\"durationSeconds\":"+durationSeconds+",\"supplyDrops\":"+supplyDrops+",\"gameKind\":"+Quote(gameKind)+",\"mode\":"+Quote(mode)+",\"contentVersion\":"+Quote(contentVersion)+",\"mapKey\":"+Quote(mapKey)+",\"customMapAssetKey\":"+Quote(customMapAssetKey)+",\"customMapSha256\":"+Quote(customMapSha256)+",\"friendlyFire\":"+Bool(friendlyFire)+",\"campaignFalls\":"+Bool(campaignFalls)+",\"botOnlyTest\":"+Bool(botOnlyTest)+",\"seats\":["+string.Join(",",seats.Select(s=>"{\"seat\":"+s.seat+",\"team\":"+s.team+",\"kind\":"+Quote(s.kind)+",\"characterId\":"+Quote(s.characterId)+"}"))+"]}";}
 public string ConfigurationHash(){ using(SHA256 sha=SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Canonical()))).Replace("-","").ToLowerInvariant(); }
}
public static class UserCreatedHumanRooms055Policy {
 public static bool Enabled => true;
 /// <summary>
 /// Accepts only campaign_heroes or arena_ffa rooms with humans only and no custom map, friendly
 /// fire, supply drops or timer. All four seats, empty ones included, must be on team 0. Each human
 /// seat's characterId must pass MvpRunState.SupportedHero.
 /// </summary>
 public static bool Accept(TrustedRoomConfigurationV2 c){ if(c==null || !c.StructurallyValid() || c.botSeats!=0 || c.botOnlyTest || c.humanSeats<1 || c.humanSeats>4 || c.capacity!=4) return false; if(c.gameKind!="campaign_heroes" && c.gameKind!="arena_ffa") return false; if(c.customMapAssetKey!=null || c.customMapSha256!=null || c.friendlyFire || c.supplyDrops!=0 || c.durationSeconds!=0 || (c.gameKind=="arena_ffa" && c.campaignFalls)) return false; for(int i=0;i<4;i++) if(c.seats[i].team!=0 || (i<c.humanSeats && !MvpRunState.SupportedHero(c.seats[i].characterId))) return false; return true; }
 /// <summary>
 /// The raw text must equal the canonical text exactly, so any change in whitespace or key order
 /// fails. The hash is then recomputed from that text. Any exception other than
 /// OutOfMemoryException makes the call return false, with c left null.
 /// </summary>
 public static bool TryRead(string raw,string hash,string content,string mode,out TrustedRoomConfigurationV2 c){ c=null; if(raw==null || raw.Length>8192 || !TrustedRoomConfiguration.Hash(hash)) return false; try{ var candidate=JsonUtility.FromJson<TrustedRoomConfigurationV2>(raw); candidate?.NormalizeExpectedOptionalNulls(); if(!Accept(candidate) || candidate.contentVersion!=content || candidate.mode!=mode || candidate.Canonical()!=raw || candidate.ConfigurationHash()!=hash) return false; c=candidate; return true;}catch(Exception e) when(!(e is OutOfMemoryException)){return false;}}
 /// <summary>
 /// TryRead runs only when both generations are non-zero and equal. If a later seat check fails,
 /// the result is false, but c still holds the parsed configuration.
 /// </summary>
 public static bool Compatible(string raw,string hash,string content,string mode,uint expectedGeneration,uint actualGeneration,int admissionCapacity,int reservedHumanSeats,out TrustedRoomConfigurationV2 c){ c=null; return expectedGeneration!=0 && expectedGeneration==actualGeneration && TryRead(raw,hash,content,mode,out c) && admissionCapacity==c.humanSeats && reservedHumanSeats>=1 && reservedHumanSeats<=c.humanSeats; }
}
}
