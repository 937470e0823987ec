/*
 * Validates and decodes server publications for a receiving client. A PublicationDescriptor060
 * holds the lengths, hashes, epochs and baseline of one publication. ControlJson060 writes and
 * strictly reads the small control messages, the offer carrying a descriptor and the admission
 * ticket, in a fixed byte layout. PublicationGraphCodec060.Decode checks a composite's descriptor
 * against the Welcome060 admission, parses and schema-checks the public and pocket bodies, and
 * rebuilds a Fast frame on top of the previous decoded publication. It then cross-checks
 * references inside the public graph and returns a DecodedPublication060, which becomes the
 * previous argument for the next Fast frame, with one EdgeReceipt060 per owned slot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Syvotix.Client060;
using Syvotix.Contracts060;
namespace Syvotix.Online060{public sealed class PublicationDescriptor060{public readonly ReceiverContext060 Context;
/// <summary>
/// Immutable metadata for one publication; every field is set once by the constructor after all
/// checks pass, so any existing instance already meets the limits below.
/// </summary>
public readonly FrameKind060 Kind;public readonly ulong TransferId,PublicationSequence,MappingEpoch;
public readonly int PublicLength,PocketLength,TotalBytes;
public readonly string PublicSha256,PocketSha256,FullSha256,OwnedGroupDigest;
public readonly BaselineIdentity060 Baseline;
public PublicationDescriptor060(ReceiverContext060 context,FrameKind060 kind,ulong transfer,ulong sequence,
int publicLength,int pocketLength,string publicHash,string pocketHash,string fullHash,
BaselineIdentity060 baseline,ulong mapping,string groupHash){
// Zero is rejected for transfer, sequence and mapping epoch, and both lengths are bounded before
// any sum is formed; only the Full and Fast kinds are accepted.
if(context==null||baseline==null||transfer==0||sequence==0||mapping==0||
(kind!=FrameKind060.Full&&kind!=FrameKind060.Fast)||publicLength<1||publicLength>4194295||
pocketLength<1||pocketLength>65536)throw new ContractException060("invalid_metadata");
// The sum is taken in long with an 8-byte overhead; e.g. a Full frame with publicLength 4194295
// and pocketLength 1 gives 8+4194295+1 = 4194304, exactly the Full cap, while a Fast frame is
// capped at 262144.
long total=8L+publicLength+pocketLength;
if(total>(kind==FrameKind060.Full?4194304L:262144L))throw new ContractException060("body_limit_exceeded");
// A Full frame must be its own baseline: the baseline's transfer id and full sequence must equal
// this descriptor's transfer and sequence. A Fast frame's baseline is instead matched in Decode
// against the body's requiresBaseline.
if(kind==FrameKind060.Full&&(baseline.TransferId!=transfer||baseline.FullSequence!=sequence))
throw new ContractException060("invalid_metadata");
Context=context;Kind=kind;TransferId=transfer;PublicationSequence=sequence;
PublicLength=publicLength;PocketLength=pocketLength;TotalBytes=(int)total;
// Hashes are stored as returned by ContractDomains060.Sha256, so Same compares those results, not
// the raw input strings.
PublicSha256=ContractDomains060.Sha256(publicHash);PocketSha256=ContractDomains060.Sha256(pocketHash);
FullSha256=ContractDomains060.Sha256(fullHash);Baseline=baseline;MappingEpoch=mapping;
OwnedGroupDigest=ContractDomains060.Sha256(groupHash);
}
/// <summary>
/// Field-by-field equality; TotalBytes is left out because it follows from the two lengths, and a
/// null argument gives false rather than throwing.
/// </summary>
public bool Same(PublicationDescriptor060 d){return d!=null&&Context.SameContext(d.Context)&&Kind==d.Kind&&
TransferId==d.TransferId&&PublicationSequence==d.PublicationSequence&&PublicLength==d.PublicLength&&
PocketLength==d.PocketLength&&PublicSha256==d.PublicSha256&&PocketSha256==d.PocketSha256&&
FullSha256==d.FullSha256&&Baseline.Same(d.Baseline)&&MappingEpoch==d.MappingEpoch&&
OwnedGroupDigest==d.OwnedGroupDigest;}
public static PublicationDescriptor060 Read(JsonValue060 value){var o=new JsonObjectReader060(value);
var context=ReceiverContext060.Read(o.Required("context"));
string kind=o.Required("logicalKind").AsString();
if(kind!="Full"&&kind!="Fast")throw new ContractException060("invalid_metadata");
ulong transfer=o.Required("transferId").AsUInt64Decimal(1,ulong.MaxValue);
ulong sequence=o.Required("publicationSequence").AsUInt64Decimal(1,ulong.MaxValue);
int pub=o.Required("publicLength").AsInt32(1,4194295);
int pocket=o.Required("pocketLength").AsInt32(1,65536);
// totalBytes is not trusted: its lowest accepted value, 10, is 8 plus the minimum of 1 for each
// length, and after construction it must equal the computed sum, e.g. publicLength 100 and
// pocketLength 20 require totalBytes 128.
int total=o.Required("totalBytes").AsInt32(10,4194304);
var descriptor=new PublicationDescriptor060(context,kind=="Full"?FrameKind060.Full:FrameKind060.Fast,
transfer,sequence,pub,pocket,o.Required("publicSha256").AsString(),o.Required("pocketSha256").AsString(),
o.Required("fullSha256").AsString(),BaselineIdentity060.Read(o.Required("baseline")),o.Required("mappingEpoch").AsUInt64Decimal(1,ulong.MaxValue),
o.Required("ownedGroupDigest").AsString());
o.Complete();if(total!=descriptor.TotalBytes)throw new ContractException060("invalid_metadata");return descriptor;}
}

public static partial class ControlJson060{internal static string Q(string s){if(s==null)throw new ArgumentNullException("s");
// Q writes a JSON string without escaping, so it refuses every character that would need one:
// anything outside 32 to 126, plus quote and backslash. A null input throws ArgumentNullException
// rather than a contract error.
foreach(char c in s)if(c<32||c>126||c=='"'||c=='\\')throw new ContractException060("invalid_metadata");return "\""+s+"\"";}
/// <summary>
/// 64-bit values are written as quoted decimal strings to match the AsUInt64Decimal reads, while N
/// writes 32-bit values as bare numbers.
/// </summary>
internal static string U(ulong n){return Q(n.ToString(System.Globalization.CultureInfo.InvariantCulture));}
internal static string N(uint n){return n.ToString(System.Globalization.CultureInfo.InvariantCulture);}
/// <summary>
/// Member order and spacing are fixed by concatenation, so the same context always yields the same
/// bytes; Guids use the D format and the connection epoch is quoted.
/// </summary>
internal static string Context(ReceiverContext060 c){return "{"+"\"contractSha256\":"+Q(c.ContractSha256)+
",\"roomId\":"+Q(c.RoomId.ToString("D"))+",\"generation\":"+N(c.Generation)+
",\"levelEpoch\":"+N(c.LevelEpoch)+",\"worldInstanceId\":"+Q(c.WorldInstanceId.ToString("D"))+
",\"configurationSha256\":"+Q(c.ConfigurationSha256)+",\"contentVersion\":"+Q(c.ContentVersion)+
",\"gameKind\":"+Q(ProtocolEnums060.GameKind(c.GameKind))+",\"mapKey\":"+Q(c.MapKey)+
",\"connectionEpoch\":"+U(c.ConnectionEpoch)+"}";}
internal static string Baseline(BaselineIdentity060 b){return "{\"transferId\":"+U(b.TransferId)+",\"fullSequence\":"+
U(b.FullSequence)+",\"worldBaseRevision\":"+U(b.WorldBaseRevision)+"}";}
/// <summary>
/// Any control message over 4096 UTF-8 bytes is rejected; Admission does not pass through this
/// check.
/// </summary>
internal static byte[] Bytes(string json){var b=Utf8.GetBytes(json);if(b.Length>4096)
throw new ContractException060("body_limit_exceeded");return b;}
/// <summary>
/// The encoder emits no byte order mark and throws on invalid UTF-16 such as a lone surrogate.
/// </summary>
static readonly UTF8Encoding Utf8=new UTF8Encoding(false,true);
public static byte[] Offer(PublicationDescriptor060 d){return Bytes("{\"logicalKind\":\"ServerPublicationOffer\",\"descriptor\":"+Descriptor(d)+"}");}
/// <summary>
/// After a strict parse, the envelope must name ServerPublicationOffer and hold a descriptor; every
/// descriptor check runs inside PublicationDescriptor060.Read.
/// </summary>
public static PublicationDescriptor060 ReadOffer(byte[] raw){var v=StrictJson060.Parse(raw,new JsonLimits060(4096,12,256,512,4,32));
var o=new JsonObjectReader060(v);if(o.Required("logicalKind").AsString()!="ServerPublicationOffer")
throw new ContractException060("invalid_metadata");var d=PublicationDescriptor060.Read(o.Required("descriptor"));
o.Complete();return d;}
// The ticket appears once and the reader recomputes the byte-canonical body
// to reject any other encoding.
public static byte[] Admission(string ticket){return Utf8.GetBytes("{\"ticket\":"+Q(ContractDomains060.SafeTicket(ticket))+"}");}
/// <summary>
/// Order matters: SafeTicket and Complete throw their own errors first, and only a body that passes
/// them reaches the byte comparison, which fails as invalid_json.
/// </summary>
public static string ReadAdmission(byte[] raw){var o=new JsonObjectReader060(
StrictJson060.Parse(raw,new JsonLimits060(2048+13,2,2,2048,0,1)));
string ticket=ContractDomains060.SafeTicket(o.Required("ticket").AsString());o.Complete();
if(!ExactHash060.EqualBytes(raw,Admission(ticket)))throw new ContractException060("invalid_json");
return ticket;}
}

/// <summary>
/// For a Fast frame, Public holds the merged full frame rather than the patch body, so this object
/// can serve as the base for the next Fast frame.
/// </summary>
public sealed class DecodedPublication060{
public readonly PublicationDescriptor060 Descriptor;
public readonly JsonValue060 Public,Pocket;
public readonly ulong WorldRevision;public readonly uint Tick;public readonly bool ClockRunning;
internal DecodedPublication060(PublicationDescriptor060 descriptor,JsonValue060 body,JsonValue060 pocket,ulong revision,uint tick,bool running,EdgeReceipt060[] edges){
Descriptor=descriptor;Public=body;Pocket=pocket;WorldRevision=revision;Tick=tick;ClockRunning=running;receipts=edges;}
private readonly EdgeReceipt060[] receipts;
/// <summary>
/// Returns a shallow copy so a caller cannot replace entries in the stored array; the receipts
/// themselves have only readonly fields.
/// </summary>
public EdgeReceipt060[] EdgeReceipts{get{return (EdgeReceipt060[])receipts.Clone();}}
public JsonValue060 Section(string name){return Public.AsObject()[name];}
}
/// <summary>
/// Decode appends #/$defs/ and a definition name to this base to select the frame, fast frame or
/// pocket definition.
/// </summary>
public static class PublicationGraphCodec060{public const string Schema=
"release060-transport-whole-addressed-root6--transport.schema.proposal.json";
public static JsonValue060 Field(JsonValue060 node,string name){return node.AsObject()[name];}
/// <summary>
/// Nullable members become null when their JSON value is null. Unlike Decode, this checks only the
/// numeric ranges given here, not ordinal order or relations between sequences.
/// </summary>
public static ProcessedInputState060 ReadProcessed(JsonValue060 value){
var edge=Field(value,"edgeWindow");var items=Field(edge,"edgeObservations").AsArray(128);
var observations=new EdgeObservation060[items.Count];
for(int i=0;i<observations.Length;i++){var e=items[i];var shadow=Field(e,"coalescedIntoSequence");
var sample=Field(e,"sampledServerTick");var processed=Field(e,"processedServerTick");
var cause=Field(e,"cause");
observations[i]=new EdgeObservation060(Field(e,"observationOrdinal").AsUInt64Decimal(1,ulong.MaxValue),
Field(e,"sequence").AsUInt32(1,uint.MaxValue),(ushort)Field(e,"bit").AsInt32(int.MinValue,int.MaxValue),
Field(e,"disposition").AsString(),
shadow.Kind==JsonKind060.Null?null:shadow.AsUInt32(1,uint.MaxValue),
sample.Kind==JsonKind060.Null?null:sample.AsUInt32(0,uint.MaxValue),
processed.Kind==JsonKind060.Null?null:processed.AsUInt32(0,uint.MaxValue),
cause.Kind==JsonKind060.Null?null:cause.AsString());}
return new ProcessedInputState060(Field(value,"acceptedSequence").AsUInt32(0,uint.MaxValue),
Field(value,"sampledSequence").AsUInt32(0,uint.MaxValue),Field(value,"sampledServerTick").AsUInt32(0,uint.MaxValue),
Field(value,"processedSequence").AsUInt32(0,uint.MaxValue),Field(value,"disposition").AsString(),
Field(edge,"edgeWindowTruncated").AsBoolean(),
Field(edge,"edgeWindowFirstOrdinal").AsUInt64Decimal(0,ulong.MaxValue),
Field(edge,"edgeWindowLastOrdinal").AsUInt64Decimal(0,ulong.MaxValue),observations);
}
static void Require(bool condition){if(!condition)throw new ContractException060("invalid_metadata");}
static JsonValue060 Parse(byte[] bytes,int max){return StrictJson060.Parse(bytes,
new JsonLimits060(max,48,2097152,max,98304,64));}
/// <summary>
/// Checks run in this order: descriptor against socket and admission, size-capped parse, schema,
/// contexts and sequences, graph joins, then per-slot pocket data. Any failure throws, and nothing
/// is returned.
/// </summary>
public static DecodedPublication060 Decode(CompositeForApply060 composite,Welcome060 admission,DecodedPublication060 previous){
if(composite==null||admission==null)throw new ArgumentNullException();
var d=composite.Descriptor;d.Context.RequireCurrentSocket(admission.Context.ConnectionEpoch,admission.Context);
// The mapping epoch and owned-group digest must match the admission, so a publication for another
// mapping is rejected before any parsing.
Require(d.MappingEpoch==admission.MappingEpoch&&d.OwnedGroupDigest==admission.RequiredBaseline.OwnedGroupDigest);
var body=Parse(composite.PublicUtf8(),4194304);
var pocket=Parse(composite.PocketUtf8(),65536);
FrozenSchema060.Validate(body,Schema+"#/$defs/"+(d.Kind==FrameKind060.Full?"PublicFrame":"PublicFastFrame"));
FrozenSchema060.Validate(pocket,Schema+"#/$defs/OwnedPocket");
var context=Field(body,"context");MatchPublicContext(context,d.Context);
Require(Field(context,"publicationSequence").AsUInt64Decimal(1,ulong.MaxValue)==d.PublicationSequence);
ulong revision=Field(context,"worldRevision").AsUInt64Decimal(1,ulong.MaxValue);
JsonValue060 publicValue=body;
if(d.Kind==FrameKind060.Full)Require(BaselineIdentity060.Read(Field(body,"baseline")).Same(d.Baseline));
else{Require(previous!=null&&BaselineIdentity060.Read(Field(body,"requiresBaseline")).Same(d.Baseline));
Require(Field(body,"previousWorldRevision").AsUInt64Decimal(1,ulong.MaxValue)==previous.WorldRevision&&
Field(body,"newWorldRevision").AsUInt64Decimal(1,ulong.MaxValue)==revision&&revision>previous.WorldRevision);
publicValue=MergeFast(body,previous.Public);
// The merged frame is validated again as a full PublicFrame, so every later step sees the same
// shape for both kinds.
FrozenSchema060.Validate(publicValue,Schema+"#/$defs/PublicFrame");}
Require(ReceiverContext060.Read(Field(pocket,"context")).SameContext(d.Context));
Require(Field(pocket,"publicationSequence").AsUInt64Decimal(1,ulong.MaxValue)==d.PublicationSequence&&
Field(pocket,"mappingEpoch").AsUInt64Decimal(1,ulong.MaxValue)==d.MappingEpoch&&
Field(pocket,"ownedGroupDigest").AsString()==d.OwnedGroupDigest);
// CheckScalars recurses through arrays and objects, so every number at any depth is read through
// AsSingle over the full float range.
CheckScalars(publicValue);CheckScalars(pocket);
CheckPublicJoins(publicValue,d,admission);
var owned=Field(pocket,"owned").AsArray(4);
Require(owned.Count==admission.OwnedBindings.Length);
var receipts=new EdgeReceipt060[owned.Count];int seen=0;
foreach(var item in owned){var binding=OwnedBinding060.Read(Field(item,"binding"));
// seen is a bit mask of the slots already used: with two entries, slots 1 then 0 give masks 2 then
// 3, while a repeated slot 1 or any slot 2 fails. Because the counts match and duplicates fail,
// each slot below the count is filled once, leaving no null receipt.
Require(binding.LocalSlot<owned.Count&&(seen&(1<<binding.LocalSlot))==0&&
binding.Same(admission.OwnedBindings[binding.LocalSlot]));seen|=1<<binding.LocalSlot;
var processed=Field(item,"processedInput");
Require(OwnedBinding060.Read(Field(processed,"binding")).Same(binding));
Require(Field(processed,"connectionEpoch").AsUInt64Decimal(1,ulong.MaxValue)==d.Context.ConnectionEpoch&&
Field(processed,"mappingEpoch").AsUInt64Decimal(1,ulong.MaxValue)==d.MappingEpoch);
uint accepted=Field(processed,"acceptedSequence").AsUInt32(0,uint.MaxValue);
uint sampled=Field(processed,"sampledSequence").AsUInt32(0,uint.MaxValue);
// Sequences must satisfy processed <= sampled <= accepted; e.g. accepted 7, sampled 5 and
// processed 5 pass, while processed 6 fails.
Require((Field(processed,"processedSequence").AsUInt32(0,uint.MaxValue)<=sampled)&&
(sampled<=accepted));
var edge=Field(processed,"edgeWindow");
ulong first=Field(edge,"edgeWindowFirstOrdinal").AsUInt64Decimal(0,ulong.MaxValue);
ulong last=Field(edge,"edgeWindowLastOrdinal").AsUInt64Decimal(0,ulong.MaxValue);
var observations=Field(edge,"edgeObservations").AsArray(128);
// An empty window must report ordinals 0 and 0; a non-empty one needs first of at least 1 and last
// not below first.
Require(observations.Count==0?first==0&&last==0:first>0&&last>=first);
ulong previousOrdinal=0;
// Ordinals must strictly rise within first to last, and the first and last entries must equal
// those bounds; e.g. 3, 4, 6 with first 3 and last 6 passes, since gaps are allowed. sequence is
// read only for its range check.
foreach(var o in observations){ulong ordinal=Field(o,"observationOrdinal").AsUInt64Decimal(1,ulong.MaxValue);
Require(ordinal>previousOrdinal&&ordinal>=first&&ordinal<=last);previousOrdinal=ordinal;
Field(o,"sequence").AsUInt32(1,uint.MaxValue);}
if(observations.Count>0)Require(previousOrdinal==last&&Field(observations[0],"observationOrdinal").AsUInt64Decimal(1,ulong.MaxValue)==first);
// The receipt carries last as its ordinal, which is 0 for an empty window.
receipts[binding.LocalSlot]=new EdgeReceipt060(binding.LocalSlot,
d.Context.ConnectionEpoch,d.MappingEpoch,binding.Life,last);
var construction=Field(item,"construction");
// materialIndex 0, 1 or 2 must name Wood, Stone or Metal, in that order.
if(construction.Kind!=JsonKind060.Null){int material=Field(construction,"materialIndex").AsInt32(0,2);
Require(Field(construction,"materialId").AsString()==new[]{"Wood","Stone","Metal"}[material]);}
var primary=Field(item,"primary");
// A null capacity skips the remaining check; secondary has no such option and needs both numbers.
if(primary.Kind!=JsonKind060.Null){var cap=Field(primary,"capacity");if(cap.Kind!=JsonKind060.Null)
Require(Field(primary,"remaining").AsInt32(0,int.MaxValue)<=cap.AsInt32(0,int.MaxValue));}
var secondary=Field(item,"secondary");
if(secondary.Kind!=JsonKind060.Null)Require(Field(secondary,"magazine").AsInt32(0,int.MaxValue)<=
Field(secondary,"capacity").AsInt32(0,int.MaxValue));
}
// Tick and clock state come from the received body's context, which for a Fast frame is also the
// context placed into the merged frame.
return new DecodedPublication060(d,publicValue,pocket,revision,Field(context,"tick").AsUInt32(0,uint.MaxValue),
Field(context,"clockRunning").AsBoolean(),receipts);}
/// <summary>
/// connectionEpoch is not compared here; rosterEpoch and worldRevision are only range-checked, and
/// worldRevision is then checked in the Fast revision chain.
/// </summary>
static void MatchPublicContext(JsonValue060 c,ReceiverContext060 x){Require(Field(c,"contractSha256").AsString()==x.ContractSha256&&
ContractDomains060.Uuid(Field(c,"roomId").AsString())==x.RoomId&&
Field(c,"generation").AsUInt32(1,int.MaxValue-1)==x.Generation&&
Field(c,"levelEpoch").AsUInt32(0,uint.MaxValue)==x.LevelEpoch&&
ContractDomains060.Uuid(Field(c,"worldInstanceId").AsString())==x.WorldInstanceId&&
Field(c,"configurationSha256").AsString()==x.ConfigurationSha256&&
Field(c,"contentVersion").AsString()==x.ContentVersion&&
Field(c,"gameKind").AsString()==ProtocolEnums060.GameKind(x.GameKind)&&
Field(c,"mapKey").AsString()==x.MapKey);Field(c,"rosterEpoch").AsUInt64Decimal(1,ulong.MaxValue);
Field(c,"worldRevision").AsUInt64Decimal(1,ulong.MaxValue);}
/// <summary>
/// Starts from a copy of the previous frame's top-level members, always replaces context and audio,
/// then applies exactly nine patches that must come in the Sections order.
/// </summary>
static JsonValue060 MergeFast(JsonValue060 fast,JsonValue060 old){var m=new Dictionary<string,JsonValue060>(old.AsObject());
m["context"]=Field(fast,"context");m["audio"]=Field(fast,"audio");
var patches=Field(fast,"sectionPatches").AsArray(9);Require(patches.Count==9);
for(int i=0;i<9;i++){var patch=patches[i];string section=Field(patch,"section").AsString();Require(section==Sections[i]);
// An Unchanged section keeps the previous frame's member; this includes actorRemovals when actors
// is unchanged.
if(Field(patch,"presence").AsString()=="Unchanged")continue;var value=Field(patch,"value");
// Some sections map to other member names: terrain replaces the whole world, liquid replaces only
// world.liquid, actors splits into actors and actorRemovals, assets becomes spriteDefinitions and
// result becomes publicResult. Because terrain comes before liquid, a changed terrain plus a
// changed liquid leaves the new liquid inside the new world.
switch(section){case "terrain":m["world"]=value;break;case "liquid":m["world"]=ReplaceMember(m["world"],"liquid",value);break;
case "actors":m["actors"]=Field(value,"bodies");m["actorRemovals"]=Field(value,"removals");break;
case "assets":m["spriteDefinitions"]=value;break;case "result":m["publicResult"]=value;break;default:m[section]=value;break;}}
return Object(m);}
static JsonValue060 ReplaceMember(JsonValue060 node,string key,JsonValue060 value){
var m=new Dictionary<string,JsonValue060>(node.AsObject());m[key]=value;return Object(m);}
/// <summary>
/// Rebuilds a JsonValue060 by encoding each member value, writing the object and parsing it back
/// under the 4194304 limit.
/// </summary>
static JsonValue060 Object(Dictionary<string,JsonValue060> members){var names=new List<string>();
foreach(var pair in members){names.Add(pair.Key);names.Add(Encoding.UTF8.GetString(JsonWrite060.Encode(pair.Value)));}
return Parse(JsonWrite060.Object(names.ToArray()),4194304);}
static void CheckScalars(JsonValue060 node){if(node.Kind==JsonKind060.Number){node.AsSingle(float.MinValue,float.MaxValue);return;}
if(node.Kind==JsonKind060.Array)foreach(var item in node.Items)CheckScalars(item);
else if(node.Kind==JsonKind060.Object)foreach(var pair in node.Members)CheckScalars(pair.Value);}
static readonly string[] Sections=new[]{"roster","terrain","liquid","actors","visuals","assets","equipment","objectives","result"};
static void CheckPublicJoins(JsonValue060 body,PublicationDescriptor060 d,Welcome060 admission){
Require(Field(body,"declaredCapacity").AsInt32(1,50)==admission.DeclaredCapacity);
// Actor ids must be unique after ContractDomains060.ActorId; a globalSeat of -1 means no seat, and
// any other seat may appear only once.
var actors=new Dictionary<string,JsonValue060>(StringComparer.Ordinal);var seats=new HashSet<int>();
foreach(var a in Field(body,"actors").AsArray(512)){
string id=ContractDomains060.ActorId(Field(a,"actorId").AsString());Require(!actors.ContainsKey(id));actors.Add(id,a);
int seat=Field(a,"globalSeat").AsInt32(-1,49);
if(seat>=0)Require(seats.Add(seat));}
// The seat set is reused for the roster, whose seats must be unique and below the declared
// capacity (capacity 8 allows 0 to 7), and each entry must carry the context's rosterEpoch.
int actual=0;seats.Clear();ulong rosterEpoch=Field(Field(body,"context"),"rosterEpoch").AsUInt64Decimal(1,ulong.MaxValue);
foreach(var r in Field(body,"roster").AsArray(50)){
int seat=Field(r,"globalSeat").AsInt32(0,admission.DeclaredCapacity-1);Require(seats.Add(seat)&&
Field(r,"rosterEpoch").AsUInt64Decimal(1,ulong.MaxValue)==rosterEpoch);
if(Field(r,"connectionState").AsString()!="Vacant")actual++;
JsonValue060 actorId=Field(r,"actorId");
// A linked actor must exist with the same seat and life as its roster entry.
if(actorId.Kind!=JsonKind060.Null){JsonValue060 actor;Require(actors.TryGetValue(actorId.AsString(),out actor)&&
Field(actor,"globalSeat").AsInt32(int.MinValue,int.MaxValue)==seat&&
Field(actor,"life").AsUInt32(0,uint.MaxValue)==Field(r,"life").AsUInt32(0,uint.MaxValue));}}
Require(actual==Field(body,"actualParticipantCount").AsInt32(0,50));
// A removed actor must belong to this world instance, be absent from the current actors and have
// been last published no later than this publication.
foreach(var r in Field(body,"actorRemovals").AsArray(512))
Require(ContractDomains060.Uuid(Field(r,"worldInstanceId").AsString())==d.Context.WorldInstanceId&&
!actors.ContainsKey(Field(r,"actorId").AsString())&&
Field(r,"lastPublicationSequence").AsUInt64Decimal(1,ulong.MaxValue)<=d.PublicationSequence);
var definitions=new HashSet<string>();
// Sprite keys must be unique, and each visual needs a unique id, a defined sprite key, and either
// no actor or an existing one.
foreach(var s in Field(body,"spriteDefinitions").AsArray(1024))
Require(definitions.Add(Field(s,"key").AsString()));
var visuals=new HashSet<string>();
foreach(var v in Field(body,"visuals").AsArray(2048))
{Require(visuals.Add(Field(v,"visualId").AsString())&&
definitions.Contains(Field(v,"spriteKey").AsString()));var id=Field(v,"actorId");
Require(id.Kind==JsonKind060.Null||actors.ContainsKey(id.AsString()));}
var equipment=new HashSet<string>();
// Equipment ids must be unique and each occupant must be a current actor; afterwards each actor's
// mounted equipment must be null or a listed id.
foreach(var e in Field(body,"equipment").AsArray(256)){Require(equipment.Add(Field(e,"instanceId").AsString()));
foreach(var o in Field(e,"occupants").AsArray(4))
Require(actors.ContainsKey(Field(o,"actorId").AsString()));}
foreach(var a in actors.Values){var mounted=Field(a,"mountedEquipmentId");
Require(mounted.Kind==JsonKind060.Null||equipment.Contains(mounted.AsString()));}
}
}
/// <summary>
/// Per-slot record of the last edge observation ordinal from a decoded pocket, together with the
/// epochs and life it was issued under.
/// </summary>
public sealed class EdgeReceipt060{public readonly int LocalSlot;
public readonly ulong ConnectionEpoch,MappingEpoch,Ordinal;public readonly uint Life;
public EdgeReceipt060(int local,ulong connection,ulong mapping,uint life,ulong ordinal){
// The slot must be 0 to 3 and the epochs and life must be nonzero, while ordinal 0 is allowed
// because an empty edge window yields it.
if(local<0||local>3||connection==0||mapping==0||life==0)
throw new ContractException060("invalid_metadata");
LocalSlot=local;ConnectionEpoch=connection;MappingEpoch=mapping;Life=life;Ordinal=ordinal;}
/// <summary>
/// In JSON, the ordinal is stored under the name edgeObservationAckOrdinal.
/// </summary>
public static EdgeReceipt060 Read(JsonValue060 value){var o=new JsonObjectReader060(value);
var r=new EdgeReceipt060(o.Required("localSlot").AsInt32(0,3),
o.Required("connectionEpoch").AsUInt64Decimal(1,ulong.MaxValue),
o.Required("mappingEpoch").AsUInt64Decimal(1,ulong.MaxValue),
o.Required("life").AsUInt32(1,uint.MaxValue),
o.Required("edgeObservationAckOrdinal").AsUInt64Decimal(0,ulong.MaxValue));
o.Complete();return r;}
}
}
