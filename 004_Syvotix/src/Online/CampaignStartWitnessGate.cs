/*
 * Parses a size-limited, escape-free JSON subset into a typed campaign Start decision, then checks
 * whether its authorization can start the campaign. The codec's reader builds a node tree, and
 * typed field helpers turn it into a decision with an optional grant of frozen roster facts. The
 * gate's Validate method compares that grant with the expected context, the verified seat roles
 * and the current witness evidence of each connection, and it yields a plan. Commit pins the first
 * plan, so later validations and commits succeed only for the same authorization, barrier epoch
 * and payload. Room metadata and conquest checkpoint identities are validated separately.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Syvotix.Online {
/// <summary>
/// MissingSeats returns a fresh copy on each read, and the constructor copies the array it is
/// given, so callers cannot change the stored seats.
/// </summary>
public sealed class CampaignStartDecision060 {
    public readonly string Status; public readonly int Required,Admitted,Acked,ClientReady; readonly int[] missing;
    public int[] MissingSeats=>(int[])missing.Clone(); public readonly CampaignStartGrant060 Authorization;
    internal CampaignStartDecision060(string status,int required,int admitted,int acked,int ready,int[] absent,CampaignStartGrant060 grant){Status=status;Required=required;Admitted=admitted;Acked=acked;ClientReady=ready;missing=(int[])absent.Clone();Authorization=grant;}
}
public static class CampaignStartDecisionCodec060 {
    static void Bad(){throw new InvalidDataException("Malformed typed campaign Start decision");}
    sealed class Node{public string Text;public bool Number,Null;public Dictionary<string,Node> Object;public List<Node> Array;}
    sealed class Reader {
        readonly string text; int at,nodes;
        /// <summary>
        /// Input must be 2 to 16384 bytes; strict UTF-8 decoding throws on invalid sequences, and
        /// any character above 127 is rejected, so every accepted text is plain ASCII.
        /// </summary>
        public Reader(byte[] bytes){if(bytes==null||bytes.Length<2||bytes.Length>16384)Bad();text=new UTF8Encoding(false,true).GetString(bytes);foreach(char c in text)if(c>127)Bad();}
        void White(){while(at<text.Length&&(text[at]==' '||text[at]=='\n'||text[at]=='\r'||text[at]=='\t'))at++;}
        /// <summary>
        /// The ++at&gt;0 term advances past the matched character and is always true, so one
        /// expression both consumes and reports the match.
        /// </summary>
        bool Take(char c){White();return at<text.Length&&text[at]==c&&++at>0;}
        void Need(char c){if(!Take(c))Bad();}
        /// <summary>
        /// Escapes are not supported, so a backslash or control character fails. Content may be up
        /// to 256 characters: the 257th makes at-start 257 and trips the limit, while the closing
        /// quote returns before the check.
        /// </summary>
        string String(){Need('"');int start=at;while(at<text.Length){char c=text[at++];if(c=='"')return text.Substring(start,at-start-1);if(c<0x20||c=='\\'||at-start>256)Bad();}Bad();return null;}
        /// <summary>
        /// Nesting deeper than 6 or more than 512 values in total rejects the input, which bounds
        /// recursion and work.
        /// </summary>
        Node Value(int depth){if(depth>6||++nodes>512)Bad();White();if(at>=text.Length)Bad();if(text[at]=='"')return new Node{Text=String()};
            // Keys use ordinal comparison, and a repeated key is rejected rather than overwritten.
            if(Take('{')){var o=new Dictionary<string,Node>(StringComparer.Ordinal);if(!Take('}')){do{var key=String();Need(':');if(o.ContainsKey(key))Bad();o.Add(key,Value(depth+1));}while(Take(','));Need('}');}return new Node{Object=o};}
            // Arrays hold at most 4 elements, which matches the four seats and also caps
            // frozenRoster and missingSeats.
            if(Take('[')){var a=new List<Node>();if(!Take(']')){do{if(a.Count>=4)Bad();a.Add(Value(depth+1));}while(Take(','));Need(']');}return new Node{Array=a};}
            if(text.Substring(at).StartsWith("null",StringComparison.Ordinal)){at+=4;return new Node{Null=true};}
            // Numbers are unsigned digit runs only, with no sign, fraction or exponent, at most 20
            // digits and no leading zero: "0" passes, "007" fails.
            int start=at;while(at<text.Length&&text[at]>='0'&&text[at]<='9')at++;if(start==at||at-start>20||(at-start>1&&text[start]=='0'))Bad();return new Node{Text=text.Substring(start,at-start),Number=true};
        }
        /// <summary>
        /// Only whitespace may follow the single top-level value.
        /// </summary>
        public Node Read(){var n=Value(0);White();if(at!=text.Length)Bad();return n;}
    }
    /// <summary>
    /// The key count must equal the number of names and every name must be present, so any extra or
    /// missing key rejects the object.
    /// </summary>
    static Dictionary<string,Node> Fields(Node node,params string[] names){if(node?.Object==null||node.Object.Count!=names.Length)Bad();foreach(var n in names)if(!node.Object.ContainsKey(n))Bad();return node.Object;}
    /// <summary>
    /// A null node has no Text, so it fails here like numbers, objects and arrays.
    /// </summary>
    static string S(Dictionary<string,Node> fields,string name){var n=fields[name];if(n.Text==null||n.Number||n.Object!=null||n.Array!=null)Bad();return n.Text;}
    /// <summary>
    /// A 20-digit value above ulong.MaxValue fails TryParse and is rejected instead of overflowing.
    /// </summary>
    static ulong N(Dictionary<string,Node> fields,string name){var n=fields[name];if(!n.Number||!ulong.TryParse(n.Text,NumberStyles.None,CultureInfo.InvariantCulture,out _))Bad();return ulong.Parse(n.Text,CultureInfo.InvariantCulture);}
    static uint U(Dictionary<string,Node> fields,string name){var value=N(fields,name);if(value>uint.MaxValue)Bad();return (uint)value;}
    static int Seat(Dictionary<string,Node> fields,string name){var value=N(fields,name);if(value>3)Bad();return (int)value;}
    /// <summary>
    /// Only the lowercase hyphenated "D" form round-trips through ToString("D"), so uppercase or
    /// braced GUIDs fail, as does the empty GUID.
    /// </summary>
    static Guid G(Dictionary<string,Node> fields,string name){var s=S(fields,name);Guid value;if(!Guid.TryParseExact(s,"D",out value)||value==Guid.Empty||value.ToString("D")!=s)Bad();return Guid.Parse(s);}
    static CampaignDecisionContext060 Context(Node node){var f=Fields(node,"roomId","generation","configurationHash","contentVersion","levelId","levelEpoch","rosterEpoch");var c=new CampaignDecisionContext060(G(f,"roomId"),U(f,"generation"),S(f,"configurationHash"),S(f,"contentVersion"),S(f,"levelId"),U(f,"levelEpoch"),N(f,"rosterEpoch"));
        // ContentVersion must be "sha256:" (7 characters) plus 64 more, 71 in total, and the hash
        // test is applied to the part after the prefix.
        if(c.Generation==0||c.LevelEpoch==0||c.RosterEpoch==0||!RuntimeReadyProbeContract060.Hash(c.ConfigurationHash)||c.ContentVersion.Length!=71||!c.ContentVersion.StartsWith("sha256:",StringComparison.Ordinal)||!RuntimeReadyProbeContract060.Hash(c.ContentVersion.Substring(7))||!Client.OnlineClientContract.IsLevel(c.LevelId))Bad();return c;}
    static int Count(Dictionary<string,Node> f,string key){var v=N(f,key);if(v>4)Bad();return (int)v;}
    static long PositiveLong(Dictionary<string,Node> f,string key){var v=N(f,key);if(v==0||v>long.MaxValue)Bad();return (long)v;}
    /// <summary>
    /// A fact object must carry exactly these 17 keys; its nested context goes through the same
    /// checks as the top-level context.
    /// </summary>
    static CampaignFrozenFact060 Fact(Node node){var f=Fields(node,"operationId","context","seat","role","owner","lease","receipt","localSlot","authorityEpoch","actualLife","connectionId","fullSequence","fullSha256","appliedEvidenceIdentity","appliedObservedAt","appliedExpiresAt","readyExpiresAt");
        var role=S(f,"role");var fullSha=S(f,"fullSha256");var evidence=S(f,"appliedEvidenceIdentity");var epoch=N(f,"authorityEpoch");var life=U(f,"actualLife");var seq=U(f,"fullSequence");
        if((role!="localHuman"&&role!="onlineVacancy")||!RuntimeReadyProbeContract060.Hash(fullSha)||evidence.Length==0||evidence.Length>256||epoch==0||life==0||seq==0)Bad();
        var observed=CampaignPendingReceiptCodec060.Utc(S(f,"appliedObservedAt"));var applied=CampaignPendingReceiptCodec060.Utc(S(f,"appliedExpiresAt"));var ready=CampaignPendingReceiptCodec060.Utc(S(f,"readyExpiresAt"));
        // The observation time must come strictly before both the applied and ready expiries; seat
        // and localSlot are limited to 0 to 3, and connectionId must be positive.
        if(applied<=observed||ready<=observed)Bad();return new CampaignFrozenFact060(G(f,"operationId"),Context(f["context"]),Seat(f,"seat"),role,G(f,"owner"),G(f,"lease"),G(f,"receipt"),Seat(f,"localSlot"),epoch,life,PositiveLong(f,"connectionId"),seq,fullSha,evidence,observed,applied,ready);}
    public static CampaignStartDecision060 Read(byte[] bytes){
        var f=Fields(new Reader(bytes).Read(),"status","requiredSeats","admittedSeats","ackedSeats","clientReadySeats","missingSeats","authorization");var status=S(f,"status");
        if(status!="Closed"&&status!="Waiting"&&status!="Authorized")Bad();int required=Count(f,"requiredSeats"),admitted=Count(f,"admittedSeats"),acked=Count(f,"ackedSeats"),ready=Count(f,"clientReadySeats");
        // Counts must not increase along ready ≤ acked ≤ admitted ≤ required, each at most 4;
        // missing seats must be distinct numbers from 0 to 3.
        if(ready>acked||acked>admitted||admitted>required)Bad();var missingNodes=f["missingSeats"].Array;if(missingNodes==null)Bad();var remaining=new List<int>();foreach(var n in missingNodes){ulong v=0;if(!n.Number||!ulong.TryParse(n.Text,out v)||v>3||remaining.Contains((int)v))Bad();remaining.Add((int)v);}
        CampaignStartGrant060 grant=null;
        // Authorization is either the null literal or an object; any other node type makes Fields
        // reject it.
        if(!f["authorization"].Null){
            var a=Fields(f["authorization"],"authorizationId","context","barrierEpoch","rosterHash","frozenRoster","expiresAt");var roster=S(a,"rosterHash");if(!RuntimeReadyProbeContract060.Hash(roster))Bad();
            // A grant needs 1 to 4 frozen facts, the upper bound coming from the reader's array
            // limit.
            var facts=a["frozenRoster"].Array;if(facts==null||facts.Count<1)Bad();grant=new CampaignStartGrant060(G(a,"authorizationId"),Context(a["context"]),PositiveLong(a,"barrierEpoch"),roster,facts.Select(Fact).ToArray(),CampaignPendingReceiptCodec060.Utc(S(a,"expiresAt")));
        }
        // A grant must be present exactly when the status is "Authorized"; "Closed" or "Waiting"
        // with a grant is rejected.
        if((status=="Authorized")!=(grant!=null))Bad();return new CampaignStartDecision060(status,required,admitted,acked,ready,remaining.ToArray(),grant);
    }
}
public sealed class CampaignCurrentWitness060 {
    public readonly CampaignFullEvidence060 Evidence; public readonly DateTimeOffset LeaseExpiresAt;
    public CampaignCurrentWitness060(CampaignFullEvidence060 evidence,DateTimeOffset leaseExpiry){Evidence=evidence;LeaseExpiresAt=leaseExpiry;}
}
/// <summary>
/// The evidence groups are copied on construction and on each read of Groups.
/// </summary>
public sealed class CampaignStartValidatedPlan060 {
    public readonly CampaignStartGrant060 Grant;
    readonly CampaignFullEvidence060[] groups; internal readonly string Payload;
    public CampaignFullEvidence060[] Groups=>(CampaignFullEvidence060[])groups.Clone();
    internal CampaignStartValidatedPlan060(CampaignStartGrant060 grant,CampaignFullEvidence060[] witnesses,string payload){Grant=grant;groups=(CampaignFullEvidence060[])witnesses.Clone();Payload=payload;}
}
public sealed partial class CampaignStartWitnessGate060 {
    /// <summary>
    /// An empty accepted value means nothing has been committed yet; once set, these three values
    /// fix the only acceptable start.
    /// </summary>
    Guid accepted; long epoch; string immutablePayload;
    public bool Validate(CampaignStartDecision060 decision,CampaignDecisionContext060 expected,string[] verifiedRoles,CampaignCurrentWitness060[] witnesses,
        DateTimeOffset now,Func<CampaignFullEvidence060,bool> stillCurrent,out CampaignStartValidatedPlan060 plan){
        plan=null;
        // Any invalid input returns false with plan left null; exactly four roles and one to four
        // witnesses are required.
        if(decision==null||decision.Status!="Authorized"||decision.Authorization==null||expected==null||verifiedRoles==null||verifiedRoles.Length!=4||witnesses==null||witnesses.Length<1||witnesses.Length>4||stillCurrent==null)return false;
        // The arrays are cloned so changes the caller makes after this point cannot affect the
        // checks.
        verifiedRoles=(string[])verifiedRoles.Clone();witnesses=(CampaignCurrentWitness060[])witnesses.Clone();
        var grant=decision.Authorization;
        if(grant.Context==null||!grant.Context.Same(expected)||grant.ExpiresAt<=now)return false;
        int required=0;
        // Bit i is set for each seat whose role needs a fighter; any role other than "empty" is
        // rejected. For example, ["localHuman","empty","onlineVacancy","empty"] gives 0b0101 = 5.
        for(int i=0;i<4;i++){string role=verifiedRoles[i];if(role=="localHuman"||role=="onlineVacancy")required|=1<<i;else if(role!="empty")return false;}
        int requiredCount=0;for(int i=0;i<4;i++)if((required&(1<<i))!=0)requiredCount++;
        // The decision must report every required seat as admitted, acked and client-ready, with
        // none missing; the mask 5 means all four counts must be 2.
        if(requiredCount==0||decision.Required!=requiredCount||decision.Admitted!=requiredCount||decision.Acked!=requiredCount||decision.ClientReady!=requiredCount||decision.MissingSeats.Length!=0)return false;
        var roster=grant.FrozenRoster;if(roster.Length!=requiredCount)return false;
        int satisfied=0;var receipts=new HashSet<Guid>();var byConnection=new Dictionary<long,CampaignCurrentWitness060>();var operations=new HashSet<Guid>();
        // Each witness lease must be unexpired and must last at least as long as the grant, and
        // its evidence must match the expected context and still be current. No two witnesses may
        // share a connection or an operation.
        foreach(var current in witnesses){var evidence=current==null?null:current.Evidence;if(evidence==null||current.LeaseExpiresAt<=now||grant.ExpiresAt>current.LeaseExpiresAt||!expected.Matches(evidence)||!stillCurrent(evidence)||byConnection.ContainsKey(evidence.Connection)||!operations.Add(evidence.Operation))return false;byConnection.Add(evidence.Connection,current);}
        var connectionFactMask=new Dictionary<long,int>();
        foreach(var fact in roster){
            // Each fact must fill a required seat that is not yet filled, use a fresh receipt and
            // the verified role, be currently valid and outlast the grant, and name a connection
            // that has a witness.
            if(fact==null||fact.Context==null||string.IsNullOrEmpty(fact.AppliedIdentity)||fact.Seat<0||fact.Seat>3||(required&(1<<fact.Seat))==0||(satisfied&(1<<fact.Seat))!=0||!receipts.Add(fact.Receipt)||
                fact.Role!=verifiedRoles[fact.Seat]||!fact.Context.Same(expected)||fact.AppliedObservedAt>now||fact.AppliedExpiresAt<=now||fact.ReadyExpiresAt<=now||
                grant.ExpiresAt>fact.AppliedExpiresAt||grant.ExpiresAt>fact.ReadyExpiresAt||!byConnection.TryGetValue(fact.Connection,out var current))return false;
            // The fact must agree with its connection's witnessed operation, owner, lease and full
            // snapshot sequence and hash.
            var evidence=current.Evidence;if(fact.Operation!=evidence.Operation||fact.Owner!=evidence.Owner||fact.Lease!=evidence.Lease||fact.FullSequence!=evidence.FullSequence||
                fact.FullSha256!=evidence.FullSha256)return false;
            var fighters=evidence.Fighters;if(fact.LocalSlot<0||fact.LocalSlot>=fighters.Length)return false;var fighter=fighters[fact.LocalSlot];
            // The fighter at the fact's local slot must match it on slot, seat, receipt, authority
            // epoch and life.
            if(fighter.LocalSlot!=fact.LocalSlot||fighter.GlobalSeat!=fact.Seat||fighter.Receipt!=fact.Receipt||fighter.AuthorityEpoch!=fact.AuthorityEpoch||fighter.ActualLife!=fact.ActualLife)return false;
            satisfied|=1<<fact.Seat;
            // This collects, for each connection, the local slots its facts cover.
            connectionFactMask[fact.Connection]=connectionFactMask.TryGetValue(fact.Connection,out var mask)?mask|(1<<fact.LocalSlot):1<<fact.LocalSlot;
        }
        // Every required seat must be filled, every witnessed connection must have a fact, and the
        // roster hash recomputed from the grant context and frozen roster must equal the granted
        // one.
        if(satisfied!=required||connectionFactMask.Count!=byConnection.Count||CampaignRosterHash060.Digest(grant.Context,roster)!=grant.RosterHash)return false;
        // Each connection's facts must cover all of its fighters; with 2 fighters the mask must be
        // (1<<2)-1 = 3.
        foreach(var pair in byConnection)if(connectionFactMask[pair.Key]!=(1<<pair.Value.Evidence.Fighters.Length)-1)return false;
        // Leases and currency are checked again after the other checks, so a witness that expired
        // or went stale during validation fails.
        foreach(var current in witnesses){if(current.LeaseExpiresAt<=now||!stillCurrent(current.Evidence))return false;}
        string payload=Payload(grant);
        // Once a plan is committed, only the same authorization, barrier epoch and payload
        // validate; this check does not change any state.
        if(accepted!=Guid.Empty&&(accepted!=grant.Authorization||epoch!=grant.BarrierEpoch||immutablePayload!=payload))return false;
        // The plan keeps the witness evidence in the caller's witness order.
        plan=new CampaignStartValidatedPlan060(grant,witnesses.Select(w=>w.Evidence).ToArray(),payload);return true;
    }
    /// <summary>
    /// The first commit stores the plan's identity and returns true; later commits return true only
    /// for an identical plan, so repeats have no effect and conflicting ones fail.
    /// </summary>
    public bool Commit(CampaignStartValidatedPlan060 plan){if(plan==null)return false;
        if(accepted!=Guid.Empty)return accepted==plan.Grant.Authorization&&epoch==plan.Grant.BarrierEpoch&&immutablePayload==plan.Payload;
        accepted=plan.Grant.Authorization;epoch=plan.Grant.BarrierEpoch;immutablePayload=plan.Payload;return true;}
}
public sealed class CurrentRoomMetadata060 {
    public Guid RoomId{get;}public uint Generation{get;}public string ConfigurationHash{get;}public string ContentVersion{get;}
    public string GameKind{get;}public string Mode{get;}public string LevelId{get;}public uint LevelEpoch{get;}public ulong RosterEpoch{get;}
    CurrentRoomMetadata060(Guid room,uint generation,string hash,string content,string kind,string mode,string level,uint epoch,ulong roster){RoomId=room;Generation=generation;ConfigurationHash=hash;ContentVersion=content;GameKind=kind;Mode=mode;LevelId=level;LevelEpoch=epoch;RosterEpoch=roster;}
    public static bool TryObserve(Guid room,uint generation,string hash,string content,string kind,string mode,string level,uint epoch,ulong roster,
        bool nativeModeMatches,bool playing,bool hasWorld,bool listenerReady,out CurrentRoomMetadata060 observed){
        observed=null;
        // Every readiness flag must be true and each identity field non-empty or nonzero; the hash
        // and content checks are delegated.
        if(room==Guid.Empty||generation==0||!TrustedRoomConfiguration.Hash(hash)||!TrustedRoomConfiguration.Content(content)||epoch==0||roster==0||!nativeModeMatches||!playing||!hasWorld||!listenerReady||!LevelToken(level))return false;
        bool pvp=kind=="arena_ffa"||kind=="arena_team";
        // Because && binds tighter than ||, this rejects a kind that is neither arena nor one of
        // the listed coop kinds, and also any mode mismatch: arena kinds need "arena", the others
        // "coop".
        if(!pvp&&kind!="campaign_heroes"&&kind!="campaign_invaders"&&kind!="endless_castle"&&kind!="editor_test"||mode!=(pvp?"arena":"coop"))return false;
        observed=new CurrentRoomMetadata060(room,generation,hash,content,kind,mode,level,epoch,roster);return true;
    }
    /// <summary>
    /// Level tokens are 1 to 128 ASCII letters, digits, '.', '-' or '_' and must not contain "..".
    /// </summary>
    static bool LevelToken(string value){if(string.IsNullOrEmpty(value)||value.Length>128||value.Contains(".."))return false;foreach(char c in value)if(!(c>='A'&&c<='Z')&&!(c>='a'&&c<='z')&&!(c>='0'&&c<='9')&&c!='.'&&c!='-'&&c!='_')return false;return true;}
    public bool Matches(Guid room,uint generation,string hash,string content)=>RoomId==room&&Generation==generation&&ConfigurationHash==hash&&ContentVersion==content;
}
/// <summary>
/// Configuration and content hashes must be 64 lowercase hex characters, the version must be
/// exactly "sha256:" plus the content hash, and the mode must be "campaign_invaders", otherwise
/// construction throws.
/// </summary>
public sealed class DedicatedConquestCheckpointContext060 {
 public Guid RoomId{get;} public uint Generation{get;} public string ConfigurationHash{get;} public string ContentVersion{get;}
 public string ContentHash{get;} public string Mode=>"campaign_invaders";
 public DedicatedConquestCheckpointContext060(Guid room,uint generation,string configurationHash,string contentVersion,string contentHash,string mode){
  if(room==Guid.Empty||generation==0||!Hex(configurationHash)||!Hex(contentHash)||mode!="campaign_invaders"||contentVersion!="sha256:"+contentHash) throw new ArgumentException("Invalid exact content pair/checkpoint identity.");
  RoomId=room;Generation=generation;ConfigurationHash=configurationHash;ContentVersion=contentVersion;ContentHash=contentHash;
 }
 static bool Hex(string s)=>s!=null&&s.Length==64&&s.All(c=>(c>='0'&&c<='9')||(c>='a'&&c<='f'));
 /// <summary>
 /// Hex-only hashes and the fixed GUID and number formats cannot contain a newline, so this joined
 /// string separates fields unambiguously and Matches compares it as a whole.
 /// </summary>
 internal string Identity=>RoomId.ToString("D")+"\n"+Generation.ToString(CultureInfo.InvariantCulture)+"\n"+ConfigurationHash+"\n"+ContentVersion+"\n"+ContentHash+"\n"+Mode;
 public bool Matches(DedicatedConquestCheckpointContext060 other)=>other!=null&&Identity==other.Identity;
}
public sealed class DedicatedConquestCheckpointReceipt060 {
 public string Key{get;} public ulong Sequence{get;} public string Sha256{get;}
 internal DedicatedConquestCheckpointReceipt060(string key,ulong sequence,string sha){Key=key;Sequence=sequence;Sha256=sha;}
}
}
