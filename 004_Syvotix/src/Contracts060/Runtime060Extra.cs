/*
 * Decodes and checks protocol data: a bounded little-endian byte reader, a fixed record of an
 * original operation with its body hash, Ed25519 signature checks over a length-prefixed preimage,
 * enum name mapping, and strict readers for receiver context and error objects. Every failure is
 * thrown through JsonValue060.Bad with a short error code rather than returned. A protected
 * signature check runs from RequireProtectedJson, which parses the payload, through
 * RequireProtected and ProtectedSignaturePreimage060.Encode, which builds the signed bytes, to
 * RequirePure and VerifyPure. ProtocolError060 uses ReceiverContext060 to bind an error to the
 * current authenticated socket and CommonError060 for the error body.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Math.EC.Rfc8032;
namespace Syvotix.Contracts060 {
/// <summary>
/// Reads values in order from a private copy of the input, so later changes to the caller's array
/// never affect the reads. The offset only moves forward, and each read checks its bounds first.
/// Callers end with Complete so that trailing bytes are rejected.
/// </summary>
public sealed class BinaryReader060 {
 readonly byte[] bytes; int offset;
 /// <summary>
 /// The size limit is checked before the clone, so an oversized input is rejected without being
 /// copied.
 /// </summary>
 public BinaryReader060(byte[] bytes,int maximumBytes){if(bytes==null)throw new ArgumentNullException("bytes");if(bytes.Length>maximumBytes)throw JsonValue060.Bad("body_limit_exceeded");this.bytes=(byte[])bytes.Clone();}
 public int Remaining{get{return bytes.Length-offset;}}
 /// <summary>
 /// A negative count is rejected too, so Bytes(-1) fails with invalid_metadata instead of an
 /// allocation error.
 /// </summary>
 void Need(int count){if(count<0||count>Remaining)throw JsonValue060.Bad("invalid_metadata");}
 public byte Byte(){Need(1);return bytes[offset++];}
 /// <summary>
 /// Little-endian order: the bytes 0x34, 0x12 give 0x1234.
 /// </summary>
 public ushort UInt16(){Need(2);ushort v=(ushort)(bytes[offset]|(bytes[offset+1]<<8));offset+=2;return v;}
 /// <summary>
 /// The value is built as an int because the shift by 24 can set the sign bit. The unchecked cast
 /// keeps the bits, so a top byte of 0xFF gives a value above int.MaxValue rather than a negative
 /// number.
 /// </summary>
 public uint UInt32(){Need(4);int v=bytes[offset]|(bytes[offset+1]<<8)|(bytes[offset+2]<<16)|(bytes[offset+3]<<24);offset+=4;return unchecked((uint)v);}
 /// <summary>
 /// C# evaluates the left operand first, so the first four bytes form the low half. Each half
 /// checks its own bounds, so with five bytes left the first read consumes four before the second
 /// one throws.
 /// </summary>
 public ulong UInt64(){return UInt32()|((ulong)UInt32()<<32);}
 /// <summary>
 /// BitConverter.GetBytes and ToSingle use the same machine byte order, so the 32 bits are
 /// reinterpreted unchanged as a float. The result then goes to FiniteSingle together with the
 /// caller's bounds.
 /// </summary>
 public float Single(float minimum,float maximum){return ContractDomains060.FiniteSingle(BitConverter.ToSingle(BitConverter.GetBytes(UInt32()),0),minimum,maximum);}
 public byte[] Bytes(int count){Need(count);byte[] r=new byte[count];Buffer.BlockCopy(bytes,offset,r,0,count);offset+=count;return r;}
 /// <summary>
 /// Call this after the last field to require that the input was consumed exactly.
 /// </summary>
 public void Complete(){if(Remaining!=0)throw JsonValue060.Bad("invalid_metadata");}
}
/// <summary>
/// Holds the identifying fields of an operation, a private copy of its body, and the body hash,
/// which is computed once at construction.
/// </summary>
public sealed class OriginalOperation060 {
 public readonly Guid OperationId; public readonly string Method,Route,Purpose,Context,BodySha256; readonly byte[] body;
 /// <summary>
 /// The id must be non-zero and every text field non-empty. An empty body array is accepted; only a
 /// null body is rejected.
 /// </summary>
 public OriginalOperation060(Guid id,string method,string route,string purpose,string context,byte[] originalBody){if(id==Guid.Empty||String.IsNullOrEmpty(method)||String.IsNullOrEmpty(route)||String.IsNullOrEmpty(purpose)||String.IsNullOrEmpty(context)||originalBody==null)throw new ArgumentException("invalid original operation");OperationId=id;Method=method;Route=route;Purpose=purpose;Context=context;body=(byte[])originalBody.Clone();BodySha256=ExactHash060.Sha256(body);}
 /// <summary>
 /// Returns a new copy on each call, so callers cannot change the stored bytes that BodySha256
 /// describes.
 /// </summary>
 public byte[] OriginalBody(){return (byte[])body.Clone();}
 /// <summary>
 /// Bodies are compared byte for byte with ExactHash060.EqualBytes rather than through BodySha256.
 /// The strings are compared ordinally with ==.
 /// </summary>
 public bool SameOriginal(OriginalOperation060 other){return other!=null&&OperationId==other.OperationId&&Method==other.Method&&Route==other.Route&&Purpose==other.Purpose&&Context==other.Context&&ExactHash060.EqualBytes(body,other.body);}
}
/// <summary>
/// Holds one Ed25519 public key that is checked once at construction and then used for every
/// verification.
/// </summary>
public sealed class Ed25519Verifier060 {
 readonly byte[] publicKey;
 /// <summary>
 /// The key must be exactly Ed25519.PublicKeySize bytes and pass BouncyCastle's full public-key
 /// validation. The copy is made before validation, so the bytes that were checked are the bytes
 /// that are stored.
 /// </summary>
 public Ed25519Verifier060(byte[] admittedPublicKey32){if(admittedPublicKey32==null||admittedPublicKey32.Length!=Ed25519.PublicKeySize)throw JsonValue060.Bad("invalid_metadata");publicKey=(byte[])admittedPublicKey32.Clone();if(!Ed25519.ValidatePublicKeyFull(publicKey,0))throw JsonValue060.Bad("invalid_metadata");}
 /// <summary>
 /// The preimage size is capped before verification. The signature must be canonical base64 that
 /// decodes to exactly 64 bytes; otherwise Signature64 throws instead of this method returning
 /// false. Verification is pure Ed25519 over the whole array.
 /// </summary>
 public bool VerifyPure(byte[] exactPreimage,string signatureBase64){if(exactPreimage==null||exactPreimage.Length>ProtectedSignaturePreimage060.MaximumPreimageBytes)throw JsonValue060.Bad("body_limit_exceeded");return Ed25519.Verify(ProtectedSignaturePreimage060.Signature64(signatureBase64),0,publicKey,0,exactPreimage,0,exactPreimage.Length);}
 public void RequirePure(byte[] exactPreimage,string signatureBase64){if(!VerifyPure(exactPreimage,signatureBase64))throw JsonValue060.Bad("invalid_metadata");}
 /// <summary>
 /// Builds the preimage from the metadata and payload, then verifies it. Any invalid field throws
 /// from Encode before the signature is looked at.
 /// </summary>
 public void RequireProtected(Guid publicationId,string purpose,string issuerRole,Guid issuerId,string keyId,ulong observedAtUnixMs,ulong expiresAtUnixMs,ulong revokeEpoch,string payloadSha256,byte[] retainedPayloadUtf8,string signatureBase64,int routePayloadLimit){byte[] preimage=ProtectedSignaturePreimage060.Encode(publicationId,purpose,issuerRole,issuerId,keyId,observedAtUnixMs,expiresAtUnixMs,revokeEpoch,payloadSha256,retainedPayloadUtf8,routePayloadLimit);RequirePure(preimage,signatureBase64);}
 /// <summary>
 /// The payload is parsed under the given limits first, and limits.MaxBytes then caps the payload
 /// inside Encode. The parsed value is returned only after the signature holds. Because parsing
 /// comes first, malformed JSON fails before any signature error.
 /// </summary>
 public JsonValue060 RequireProtectedJson(Guid publicationId,string purpose,string issuerRole,Guid issuerId,string keyId,ulong observedAtUnixMs,ulong expiresAtUnixMs,ulong revokeEpoch,string payloadSha256,byte[] retainedPayloadUtf8,string signatureBase64,JsonLimits060 limits){if(limits==null)throw new ArgumentNullException("limits");JsonValue060 parsed=StrictJson060.Parse(retainedPayloadUtf8,limits);RequireProtected(publicationId,purpose,issuerRole,issuerId,keyId,observedAtUnixMs,expiresAtUnixMs,revokeEpoch,payloadSha256,retainedPayloadUtf8,signatureBase64,limits.MaxBytes);return parsed;}
}
/// <summary>
/// Builds the exact byte string that protected signatures cover.
/// </summary>
public static class ProtectedSignaturePreimage060 {
 /// <summary>
 /// The preimage cap leaves 1024 bytes above the payload cap for the prefix and the metadata
 /// fields.
 /// </summary>
 public const int MaximumPayloadBytes=67108864; public const int MaximumPreimageBytes=MaximumPayloadBytes+1024;
 /// <summary>
 /// Purposes and Roles are parallel arrays: the purpose at index i may only be paired with the role
 /// at index i. For example, "backend.owner.alias" at index 3 pairs with "BackendOwner". Any new
 /// entry must go at the same position in both arrays.
 /// </summary>
 static readonly string[] Purposes=new string[]{"root.release.association","backend.catalog.selection","dedicated.native.current","backend.owner.alias","backend.current.authority","backend.consumer.watermark","backend.economy.original-receipt","backend.economy.receipt-authorization","syvotix.owner-action.spend.source1","syvotix.owner-action.gameplay.source1","syvotix.owner-action.consumer-watermark.source1","syvotix-economy060-manager-campaign-report-v1","backend.npc.service-original","backend.npc.service-authorization","backend.env03.diagnostic-permit","backend.env03.applied-authorization"};
 static readonly string[] Roles=new string[]{"RootRelease","CatalogIssuer","DedicatedNative","BackendOwner","BackendCurrent","ConsumerWatermark","BackendReceipt","BackendReceipt","BackendOwner","BackendOwner","ConsumerWatermark","ManagerReport","BackendNpcService","BackendNpcService","DiagnosticAdmissionIssuer","DiagnosticAdmissionIssuer"};
 /// <summary>
 /// Array.IndexOf returns -1 for an unknown or null purpose, which gives purpose_denied. Several
 /// purposes share a role, but each purpose has exactly one role.
 /// </summary>
 public static void RequirePurposeRole(string purpose,string role){int index=Array.IndexOf(Purposes,purpose);if(index<0||Roles[index]!=role)throw JsonValue060.Bad("purpose_denied");}
 /// <summary>
 /// Base64 of n bytes takes at most ceil(n/3)*4 characters. For a maximum of 64 that is (64+2)/3*4
 /// = 88, so a longer string is rejected before decoding. The round trip through
 /// Convert.ToBase64String then rejects any other spelling of the same bytes, such as added
 /// whitespace, so each value has exactly one accepted encoding.
 /// </summary>
 public static byte[] CanonicalBase64(string encoded,int maximumBytes,int? exactBytes=null){if(encoded==null||maximumBytes<0||encoded.Length>((long)maximumBytes+2)/3*4)throw JsonValue060.Bad("body_limit_exceeded");byte[] value;try{value=Convert.FromBase64String(encoded);}catch(FormatException){throw JsonValue060.Bad("invalid_metadata");}if(value.Length>maximumBytes||(exactBytes!=null&&value.Length!=exactBytes.Value)||Convert.ToBase64String(value)!=encoded)throw JsonValue060.Bad("invalid_metadata");return value;}
 public static byte[] Signature64(string signatureBase64){return CanonicalBase64(signatureBase64,64,64);}
 /// <summary>
 /// Zero is rejected, so both timestamps and revokeEpoch must be at least 1. The invariant culture
 /// writes plain digits with no grouping, so 1700 becomes "1700".
 /// </summary>
 static string Positive(ulong value){if(value==0)throw JsonValue060.Bad("invalid_metadata");return value.ToString(CultureInfo.InvariantCulture);}
 /// <summary>
 /// Characters above 127 are rejected before encoding, because Encoding.ASCII would replace them
 /// with '?' and two different strings could then produce the same preimage.
 /// </summary>
 static byte[] Ascii(string value){if(value==null)throw JsonValue060.Bad("invalid_metadata");foreach(char c in value)if(c>127)throw JsonValue060.Bad("invalid_metadata");return Encoding.ASCII.GetBytes(value);}
 /// <summary>
 /// Writes a 4-byte length from ExactHash060.WriteUInt32 followed by the raw bytes, so field
 /// boundaries cannot be shifted between adjacent fields. The checked cast throws if the length
 /// does not fit in a uint.
 /// </summary>
 static void Field(Stream stream,byte[] raw){byte[] length=new byte[4];ExactHash060.WriteUInt32(length,0,checked((uint)raw.Length));stream.Write(length,0,4);stream.Write(raw,0,raw.Length);}
 /// <summary>
 /// The payload must not exceed the smaller of the route limit and MaximumPayloadBytes, its hash
 /// must equal payloadSha256, both times must fit in a long, expiry must come strictly after
 /// observation, and the bytes must decode as UTF-8. The layout is an ASCII prefix ending in NUL,
 /// then nine length-prefixed ASCII fields in fixed order (Guids in "D" form), then the payload.
 /// Changing the order, the formats or the prefix changes every preimage and breaks existing
 /// signatures.
 /// </summary>
 public static byte[] Encode(Guid publicationId,string purpose,string issuerRole,Guid issuerId,string keyId,ulong observedAtUnixMs,ulong expiresAtUnixMs,ulong revokeEpoch,string payloadSha256,byte[] retainedPayloadUtf8,int routePayloadLimit){if(publicationId==Guid.Empty||issuerId==Guid.Empty||retainedPayloadUtf8==null||routePayloadLimit<0)throw JsonValue060.Bad("invalid_metadata");if(retainedPayloadUtf8.Length>Math.Min(routePayloadLimit,MaximumPayloadBytes))throw JsonValue060.Bad("body_limit_exceeded");RequirePurposeRole(purpose,issuerRole);ContractDomains060.Token(keyId,1,160,"._:/-");ContractDomains060.Sha256(payloadSha256);if(ExactHash060.Sha256(retainedPayloadUtf8)!=payloadSha256||observedAtUnixMs>long.MaxValue||expiresAtUnixMs>long.MaxValue||expiresAtUnixMs<=observedAtUnixMs)throw JsonValue060.Bad("invalid_metadata");try{StrictJson060.Utf8.GetCharCount(retainedPayloadUtf8);}catch(DecoderFallbackException){throw JsonValue060.Bad("invalid_json");}string[] fields=new string[]{publicationId.ToString("D"),purpose,issuerRole,issuerId.ToString("D"),keyId,Positive(observedAtUnixMs),Positive(expiresAtUnixMs),Positive(revokeEpoch),payloadSha256};using(MemoryStream stream=new MemoryStream()){byte[] prefix=Encoding.ASCII.GetBytes("SYVOTIX-PROTECTED-DATA\0");stream.Write(prefix,0,prefix.Length);foreach(string field in fields)Field(stream,Ascii(field));Field(stream,retainedPayloadUtf8);if(stream.Length>MaximumPreimageBytes)throw JsonValue060.Bad("body_limit_exceeded");return stream.ToArray();}}
}
/// <summary>
/// Converts between wire names and enum values, using array position as the numeric value.
/// </summary>
public static class ProtocolEnums060 {
 /// <summary>
 /// The position of a name is the GameKind060 value, so "arena_ffa" corresponds to 2. Reordering
 /// this array changes the mapping.
 /// </summary>
 static readonly string[] GameNames=new string[]{"campaign_heroes","campaign_invaders","arena_ffa","arena_team","endless_castle","editor_test"};
 /// <summary>
 /// Matching is exact and ordinal; a null or unknown name throws.
 /// </summary>
 public static GameKind060 GameKind(string value){for(int index=0;index<GameNames.Length;index++)if(GameNames[index]==value)return (GameKind060)index;throw JsonValue060.Bad("invalid_metadata");}
 /// <summary>
 /// The range check also rejects integers cast to GameKind060 that have no name.
 /// </summary>
 public static string GameKind(GameKind060 value){int index=(int)value;if(index<0||index>=GameNames.Length)throw JsonValue060.Bad("invalid_metadata");return GameNames[index];}
 /// <summary>
 /// Matching is case-sensitive, so "normal" is rejected.
 /// </summary>
 public static CampaignLifeMode060 LifeMode(string value){if(value=="Normal")return CampaignLifeMode060.Normal;if(value=="Iron")return CampaignLifeMode060.Iron;throw JsonValue060.Bad("invalid_metadata");}
 /// <summary>
 /// Four frame kinds are client-only and five are server-only; any other kind is rejected in both
 /// directions. Every direction other than ClientToDedicated is held to the server set.
 /// </summary>
 public static void RequireDirection(FrameKind060 kind,TransportDirection060 direction){bool clientFrame=kind==FrameKind060.Personal||kind==FrameKind060.Construction||kind==FrameKind060.AppliedAck||kind==FrameKind060.Recovery;bool serverFrame=kind==FrameKind060.Welcome||kind==FrameKind060.Full||kind==FrameKind060.Fast||kind==FrameKind060.ProtocolError||kind==FrameKind060.ServerPublicationOffer;if(direction==TransportDirection060.ClientToDedicated?!clientFrame:!serverFrame)throw JsonValue060.Bad("invalid_request");}
}
/// <summary>
/// Immutable identity of a room connection. The constructor is private, so instances come only from
/// the validating Create or Read.
/// </summary>
public sealed class ReceiverContext060 {
 public readonly string ContractSha256,ConfigurationSha256,ContentVersion,MapKey;
 public readonly Guid RoomId,WorldInstanceId;
 public readonly uint Generation,LevelEpoch;
 public readonly ulong ConnectionEpoch;
 public readonly GameKind060 GameKind;
 ReceiverContext060(string contract,Guid room,uint generation,uint level,Guid world,string configuration,string content,GameKind060 gameKind,string map,ulong connection){ContractSha256=contract;RoomId=room;Generation=generation;LevelEpoch=level;WorldInstanceId=world;ConfigurationSha256=configuration;ContentVersion=content;GameKind=gameKind;MapKey=map;ConnectionEpoch=connection;}
 /// <summary>
 /// The content version must be "sha256:" followed by text that ContractDomains060.Sha256 accepts.
 /// ProtocolEnums060.GameKind is called only for its range check, and its result is discarded. The
 /// level and connection epoch must be non-zero.
 /// </summary>
 public static ReceiverContext060 Create(string contract,Guid room,uint generation,uint level,Guid world,string configuration,string content,GameKind060 gameKind,string map,ulong connection){ContractDomains060.Sha256(contract);ContractDomains060.Sha256(configuration);ContractDomains060.RoomGeneration(generation);if(room==Guid.Empty||world==Guid.Empty||level==0||connection==0||content==null||!content.StartsWith("sha256:",StringComparison.Ordinal))throw JsonValue060.Bad("invalid_metadata");ContractDomains060.Sha256(content.Substring(7));ProtocolEnums060.GameKind(gameKind);ContractDomains060.Token(map,1,96,"._:/-");return new ReceiverContext060(contract,room,generation,level,world,configuration,content,gameKind,map,connection);}
 /// <summary>
 /// All ten members are required, and Complete rejects extra members. The generation must be
 /// between 1 and 2147483646, and connectionEpoch is read as a decimal string.
 /// </summary>
 public static ReceiverContext060 Read(JsonValue060 value){JsonObjectReader060 r=new JsonObjectReader060(value);string contract=ContractDomains060.Sha256(r.Required("contractSha256").AsString());Guid room=ContractDomains060.Uuid(r.Required("roomId").AsString());uint generation=r.Required("generation").AsUInt32(1,2147483646);uint level=r.Required("levelEpoch").AsUInt32(1,uint.MaxValue);Guid world=ContractDomains060.Uuid(r.Required("worldInstanceId").AsString());string configuration=ContractDomains060.Sha256(r.Required("configurationSha256").AsString());string content=r.Required("contentVersion").AsString();if(!content.StartsWith("sha256:",StringComparison.Ordinal))throw JsonValue060.Bad("invalid_metadata");ContractDomains060.Sha256(content.Substring(7));GameKind060 kind=ProtocolEnums060.GameKind(r.Required("gameKind").AsString());string map=ContractDomains060.Token(r.Required("mapKey").AsString(),1,96,"._:/-");ulong epoch=r.Required("connectionEpoch").AsUInt64Decimal(1,ulong.MaxValue);r.Complete();return new ReceiverContext060(contract,room,generation,level,world,configuration,content,kind,map,epoch);}
 /// <summary>
 /// Every field must match. Strings are compared ordinally.
 /// </summary>
 public bool SameContext(ReceiverContext060 other){return other!=null&&ContractSha256==other.ContractSha256&&RoomId==other.RoomId&&Generation==other.Generation&&LevelEpoch==other.LevelEpoch&&WorldInstanceId==other.WorldInstanceId&&ConfigurationSha256==other.ConfigurationSha256&&ContentVersion==other.ContentVersion&&GameKind==other.GameKind&&MapKey==other.MapKey&&ConnectionEpoch==other.ConnectionEpoch;}
 /// <summary>
 /// Any of a zero authenticated epoch, a different epoch or a different context gives
 /// context_conflict.
 /// </summary>
 public void RequireCurrentSocket(ulong authenticatedCurrentEpoch,ReceiverContext060 authenticatedContext){if(authenticatedCurrentEpoch==0||ConnectionEpoch!=authenticatedCurrentEpoch||!SameContext(authenticatedContext))throw JsonValue060.Bad("context_conflict");}
}
/// <summary>
/// Carries an error code, retry hints, an optional operation id and what is known about the
/// outcome.
/// </summary>
public sealed class CommonError060 {
 /// <summary>
 /// The position of a name is its ErrorCode060 value. Read tests index 22
 /// ("commit_outcome_unknown") by number, so inserting a code before it breaks that check.
 /// </summary>
 static readonly string[] Codes=new string[]{"invalid_request","invalid_json","duplicate_member","unknown_member","invalid_metadata","credential_required","credential_expired","purpose_denied","origin_denied","csrf_denied","resource_not_found","operation_body_conflict","revision_conflict","context_conflict","scope_retired","body_limit_exceeded","unsupported_media","unsupported_encoding","rate_limited","quota_exceeded","dependency_unavailable","authority_unavailable","commit_outcome_unknown","recovery_required"};
 public readonly ErrorCode060 Code; public readonly bool Retryable; public readonly int? RetryAfterSeconds; public readonly Guid? OperationId; public readonly OutcomeKnowledge060 OutcomeKnowledge;
 CommonError060(ErrorCode060 code,bool retryable,int? delay,Guid? operation,OutcomeKnowledge060 outcome){Code=code;Retryable=retryable;RetryAfterSeconds=delay;OperationId=operation;OutcomeKnowledge=outcome;}
 /// <summary>
 /// Null retryAfterSeconds and operationId pass the checks, because lifted comparisons with null
 /// are false. CodeName is called only for its range check. CommitOutcomeUnknown requires an
 /// outcome of Unknown.
 /// </summary>
 public static CommonError060 Create(ErrorCode060 code,bool retryable,int? retryAfterSeconds,Guid? operationId,OutcomeKnowledge060 outcome){CodeName(code);if(retryAfterSeconds<0||retryAfterSeconds>3600||operationId==Guid.Empty||(int)outcome<0||(int)outcome>3||(code==ErrorCode060.CommitOutcomeUnknown&&outcome!=OutcomeKnowledge060.Unknown))throw JsonValue060.Bad("invalid_metadata");return new CommonError060(code,retryable,retryAfterSeconds,operationId,outcome);}
 public static string CodeName(ErrorCode060 code){int index=(int)code;if(index<0||index>=Codes.Length)throw JsonValue060.Bad("invalid_metadata");return Codes[index];}
 /// <summary>
 /// When Nullable returns null, retryAfterSeconds or operationId stays unset. Outcome names must
 /// match exactly. Complete runs before the cross-check that code 22 requires an outcome of
 /// Unknown.
 /// </summary>
 public static CommonError060 Read(JsonValue060 value){JsonObjectReader060 r=new JsonObjectReader060(value);string name=r.Required("code").AsString();int index=Array.IndexOf(Codes,name);if(index<0)throw JsonValue060.Bad("invalid_metadata");bool retryable=r.Required("retryable").AsBoolean();JsonValue060 delayValue=r.Nullable("retryAfterSeconds");int? delay=delayValue==null?null:delayValue.AsInt32(0,3600);JsonValue060 operationValue=r.Nullable("operationId");Guid? operation=operationValue==null?null:ContractDomains060.Uuid(operationValue.AsString());string outcomeName=r.Required("outcomeKnowledge").AsString();OutcomeKnowledge060 outcome;switch(outcomeName){case "NoMutation":outcome=OutcomeKnowledge060.NoMutation;break;case "Committed":outcome=OutcomeKnowledge060.Committed;break;case "Unknown":outcome=OutcomeKnowledge060.Unknown;break;case "NotApplicable":outcome=OutcomeKnowledge060.NotApplicable;break;default:throw JsonValue060.Bad("invalid_metadata");}r.Complete();if(index==22&&outcome!=OutcomeKnowledge060.Unknown)throw JsonValue060.Bad("invalid_metadata");return new CommonError060((ErrorCode060)index,retryable,delay,operation,outcome);}
}
/// <summary>
/// An error frame bound to the receiver context it refers to.
/// </summary>
public sealed class ProtocolError060 {
 public readonly ReceiverContext060 Context; public readonly bool Fatal; public readonly CommonError060 Error;
 ProtocolError060(ReceiverContext060 context,bool fatal,CommonError060 error){Context=context;Fatal=fatal;Error=error;}
 /// <summary>
 /// The context must match the current socket first. RecoveryRequired is the only non-fatal code
 /// and is marked retryable. Eight other codes are fatal and not retryable; any other code is
 /// rejected. The error always has no delay, no operation id and NoMutation.
 /// </summary>
 public static ProtocolError060 Create(ReceiverContext060 context,ErrorCode060 code,ulong authenticatedCurrentEpoch,ReceiverContext060 authenticatedContext){if(context==null)throw new ArgumentNullException("context");context.RequireCurrentSocket(authenticatedCurrentEpoch,authenticatedContext);bool close=code!=ErrorCode060.RecoveryRequired;if(close&&code!=ErrorCode060.InvalidRequest&&code!=ErrorCode060.InvalidJson&&code!=ErrorCode060.DuplicateMember&&code!=ErrorCode060.UnknownMember&&code!=ErrorCode060.InvalidMetadata&&code!=ErrorCode060.ContextConflict&&code!=ErrorCode060.BodyLimitExceeded&&code!=ErrorCode060.UnsupportedEncoding)throw JsonValue060.Bad("invalid_metadata");return new ProtocolError060(context,close,CommonError060.Create(code,!close,null,null,OutcomeKnowledge060.NoMutation));}
 /// <summary>
 /// The received JSON must show the same rules: "Fatal" needs closeAfterSend true, a non-retryable
 /// error and one of the eight fatal codes, while "Recoverable" needs closeAfterSend false, a
 /// retryable error and recovery_required. The context is checked before the other members are
 /// read, so a stale context gives context_conflict even if later fields are malformed.
 /// </summary>
 public static ProtocolError060 Read(JsonValue060 value,ulong authenticatedCurrentEpoch,ReceiverContext060 authenticatedContext){JsonObjectReader060 r=new JsonObjectReader060(value);ReceiverContext060 context=ReceiverContext060.Read(r.Required("context"));context.RequireCurrentSocket(authenticatedCurrentEpoch,authenticatedContext);string severity=r.Required("severity").AsString();if(severity!="Fatal"&&severity!="Recoverable")throw JsonValue060.Bad("invalid_metadata");bool fatal=severity=="Fatal";if(r.Required("scope").AsString()!="RejectedCurrentPacketOnly"||r.Required("closeAfterSend").AsBoolean()!=fatal)throw JsonValue060.Bad("invalid_metadata");CommonError060 error=CommonError060.Read(r.Required("error"));r.Complete();if(error.OperationId!=null||error.RetryAfterSeconds!=null||error.OutcomeKnowledge!=OutcomeKnowledge060.NoMutation||error.Retryable==fatal)throw JsonValue060.Bad("invalid_metadata");bool fatalCode=error.Code==ErrorCode060.InvalidRequest||error.Code==ErrorCode060.InvalidJson||error.Code==ErrorCode060.DuplicateMember||error.Code==ErrorCode060.UnknownMember||error.Code==ErrorCode060.InvalidMetadata||error.Code==ErrorCode060.ContextConflict||error.Code==ErrorCode060.BodyLimitExceeded||error.Code==ErrorCode060.UnsupportedEncoding;if((fatal?!fatalCode:error.Code!=ErrorCode060.RecoveryRequired))throw JsonValue060.Bad("invalid_metadata");return new ProtocolError060(context,fatal,error);}
}
}
