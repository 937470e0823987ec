/*
 * Validates, encodes and cross-checks the JSON messages of a campaign collect exchange (pull, ack,
 * manager report) and of a binding revocation exchange (plan, intent, receipt, revoke ack). Every
 * public entry point runs a type-specific Guard first, which throws InvalidDataException with a
 * short reason code on the first failed rule. Messages are serialized through NativeJson060, and a
 * decoded payload is accepted only if re-encoding it gives back the same bytes. SHA-256 digests of
 * those canonical encodings link messages to each other, so a change to any encoded field breaks
 * the digest match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
#nullable enable
namespace Syvotix.NativePrivate060 { internal static class PrivateCodec {
 /// <summary>
 /// Strict UTF-8 with no BOM: GetString throws DecoderFallbackException on invalid bytes, and
 /// GetBytes throws on lone surrogates instead of substituting characters.
 /// </summary>
 static readonly UTF8Encoding Utf8=new UTF8Encoding(false,true);
 /// <summary>
 /// Lowercase hex, which is the form Hash accepts, so any digest produced here passes the
 /// 64-character lowercase check.
 /// </summary>
 public static string Sha(ReadOnlySpan<byte> bytes)=>Hex(HashBytes(bytes),false);
 /// <summary>
 /// Guid "D" format is lowercase and hyphenated, so a GUID has exactly one key; Key relies on this
 /// by round-tripping parsed keys through here.
 /// </summary>
 public static string EventKey(Guid originalEventId){if(originalEventId==Guid.Empty)throw Bad("event_id");return "cc1:"+originalEventId.ToString("D");}
 /// <summary>
 /// Guard runs before serialization, so an invalid event never yields bytes or a digest.
 /// </summary>
 public static byte[] EventBytes(NativeCollectionEvent e){Guard(e);return Raw(e);}
 public static string EventDigest(NativeCollectionEvent e)=>Sha(EventBytes(e));
 public static string ContextDigest(NativeContext context){Guard(context);return Sha(Raw(context));}
 /// <summary>
 /// The projection couples a context with one collector; intents, plan bindings and revocation
 /// receipts all carry this digest and must agree on it.
 /// </summary>
 public static string FullAuthorityProjectionDigest(NativeContext context,AdmittedCollector collector){GuardProjection(context,collector);return Sha(Raw(new FullAuthorityProjection(context,collector)));}
 public static string RevocationPlanDigest(LifetimeRevocationPlan plan){Guard(plan);return Sha(Raw(plan));}
 public static string RevocationIntentDigest(LifetimeRevocationIntent intent){Guard(intent);return Sha(Raw(intent));}
 /// <summary>
 /// Uppercase hex, unlike Sha, truncated to the first 24 of 64 characters. The event guard
 /// recomputes this from SourceKey and requires DropId to equal it exactly.
 /// </summary>
 public static string CampaignDropId(string sourceKey)=>"upgrade-v1-drop-"+Hex(HashBytes(Utf8.GetBytes(sourceKey)),true)[..24]+"-0";
 /// <summary>
 /// Compares full canonical encodings, so a retry that differs only in a timestamp or deadline is
 /// rejected as well.
 /// </summary>
 public static void RequireRetainedEventUnchanged(NativeCollectionEvent original,NativeCollectionEvent retry)=>Require(EventBytes(original).AsSpan().SequenceEqual(EventBytes(retry)),"retained_event_changed_or_retimed");
 /// <summary>
 /// Both mappings are guarded separately before their encodings are compared byte for byte.
 /// </summary>
 public static void RequireOriginalMappingUnchanged(OriginalOperationMapping original,OriginalOperationMapping retry){Guard(original);Guard(retry);Require(Raw(original).AsSpan().SequenceEqual(Raw(retry)),"original_mapping_changed_unknown_outcome");}
 /// <summary>
 /// GuardValue throws for any type it does not list. The size limit is applied to the encoded
 /// bytes, not to the object.
 /// </summary>
 public static byte[] Encode<T>(T value){GuardValue(value);var bytes=Raw(value);if(bytes.Length>Limit<T>())throw Bad("full_envelope_oversize");return bytes;}
 public static T Decode<T>(ReadOnlySpan<byte> bytes){
   // Empty input is rejected here with the oversize reason. Only format, overflow and decoder
   // errors are mapped to the generic reason; an InvalidDataException raised by a guard inside
   // Encode propagates with its own reason code.
   if(bytes.Length==0||bytes.Length>Limit<T>())throw Bad("full_envelope_oversize");
   // Strict UTF-8 before parsing, then exact original bytes round trip.
   try{ Utf8.GetString(bytes); var value=NativeJson060.Read<T>(bytes)??throw Bad("null_payload"); byte[] expected=Encode(value); if(!bytes.SequenceEqual(expected))throw Bad("noncanonical_order_duplicate_unknown_or_encoding"); return value;}
   catch(Exception exception) when(exception is FormatException or OverflowException or DecoderFallbackException){throw Bad("invalid_utf8_json_type_or_bounds");}
 }
 /// <summary>
 /// Builds the pending pull response that would carry this event, using a fixed 64-character 'f'
 /// nonce that passes Hash, and returns its encoded length. Encode throws if the response breaks
 /// any guard or exceeds 4096 bytes, so an event that could never be delivered fails before it is
 /// accepted.
 /// </summary>
 public static int ValidateBeforeAccept(NativeCollectionEvent e){var s=new string('f',64);var r=new CampaignCollectPullResponse(1,"syvotix-economy060-native-campaign-collect-v1",s,e.Context,"pending",EventDigest(e),e,null);return Encode(r).Length;}
 /// <summary>
 /// Same size and shape check for the "revoking" response, which carries the intent and must have
 /// no event or event digest.
 /// </summary>
 public static int ValidateBeforeControlAccept(LifetimeRevocationIntent intent){Guard(intent);var s=new string('f',64);var r=new CampaignCollectPullResponse(1,"syvotix-economy060-native-campaign-collect-v1",s,intent.OriginalContext,"revoking",null,null,intent);return Encode(r).Length;}
 /// <summary>
 /// The receipt must repeat every identifying field of the intent, including a fresh digest of the
 /// whole intent. Its recorded time may equal the request time but not precede it.
 /// </summary>
 public static void MatchRevocationReceipt(LifetimeRevocationIntent intent,LifetimeRevocationReceipt receipt){Guard(intent);Guard(receipt);Require(intent.RevocationIntentId==receipt.RevocationIntentId&&intent.BindingId==receipt.BindingId&&intent.OriginalBindingRevision==receipt.PreviousBindingRevision&&intent.OriginalContextSha256==receipt.OriginalContextSha256&&intent.FullAuthorityProjectionSha256==receipt.FullAuthorityProjectionSha256&&RevocationIntentDigest(intent)==receipt.OriginalIntentSha256&&receipt.RecordedAtUnixMilliseconds>=intent.OriginalRequestedAtUnixMilliseconds,"revocation_receipt_binding");}
 /// <summary>
 /// Both counts must equal the binding count, and plan guards keep intent ids distinct, so each
 /// binding consumes a different intent and receipt and nothing extra can be present. Each intent
 /// must also still point at this exact plan digest.
 /// </summary>
 public static void RequireAllAffectedBindingsClosed(LifetimeRevocationPlan plan,IReadOnlyList<LifetimeRevocationIntent> intents,IReadOnlyList<LifetimeRevocationReceipt> receipts){Guard(plan);Require(intents.Count==plan.AffectedBindings.Length&&receipts.Count==plan.AffectedBindings.Length,"plan_incomplete_closed_receipts");foreach(var binding in plan.AffectedBindings){var intentMatches=intents.Where(i=>i.RevocationIntentId==binding.RevocationIntentId).ToArray();Require(intentMatches.Length==1,"plan_intent_missing_duplicate");var receiptMatches=receipts.Where(r=>r.RevocationIntentId==binding.RevocationIntentId).ToArray();Require(receiptMatches.Length==1,"plan_receipt_missing_duplicate");Require(intentMatches[0].PlanSha256==RevocationPlanDigest(plan),"plan_intent_plan_changed");MatchRevocationReceipt(intentMatches[0],receiptMatches[0]);}}
 /// <summary>
 /// The event key check applies only when the request named a key and the response carries an
 /// event; an empty or closed response passes on nonce and context alone.
 /// </summary>
 public static void Match(CampaignCollectPullRequest request,CampaignCollectPullResponse response){Guard(request);Guard(response);Require(request.Nonce==response.Nonce&&request.Context==response.Context,"nonce_or_context_mismatch");Require(response.Event==null||request.EventKey==null||request.EventKey==response.Event.EventKey,"requested_event_mismatch");}
 /// <summary>
 /// Recording time must fall in [observed, deadline), so a mapping recorded at exactly the deadline
 /// fails. The command tuple is rebuilt from the event's own fields and compared with the stored
 /// tuple bytes, so a mapping cannot name a different catalog, map or source.
 /// </summary>
 public static void GuardMapping(OriginalOperationMapping m,NativeCollectionEvent e){Guard(e);Guard(m);Require(m.EventKey==e.EventKey&&m.EventEnvelopeSha256==EventDigest(e)&&m.OwnerUserId==e.Collector.OwnerUserId,"mapping_event_owner");Require(m.MappingRecordedAtUnixMilliseconds>=e.OriginalObservedAtUnixMilliseconds&&m.MappingRecordedAtUnixMilliseconds<e.OriginalDeadlineUnixMilliseconds,"mapping_original_deadline");var original=new EconomyCommand(m.OriginalOperationId,m.OriginalExpectedWalletRevision,new CampaignCollect(e.Collection.CatalogKey,e.Context.MapKey,e.Collection.SourceKey,e.EventKey));Require(EconomyPolicy.TupleBytes(original).AsSpan().SequenceEqual(Base64(m.OriginalTupleBase64,1024)),"mapping_original_tuple_changed");}
 /// <summary>
 /// The decoded receipt's base wallet revision must equal the revision the original command
 /// expected, so a receipt for a different compare-and-set step is rejected.
 /// </summary>
 public static void MatchReceipt(ExactReceiptEnvelope envelope,NativeCollectionEvent e,OriginalOperationMapping mapping){GuardMapping(mapping,e);Guard(envelope);Require(envelope.EventKey==e.EventKey&&envelope.EventEnvelopeSha256==mapping.EventEnvelopeSha256&&envelope.OwnerUserId==mapping.OwnerUserId&&envelope.OriginalOperationId==mapping.OriginalOperationId&&envelope.OriginalTupleSha256==mapping.OriginalTupleSha256,"ack_mapping_mismatch");Require(Receipt(envelope).BaseWalletRevision==mapping.OriginalExpectedWalletRevision,"ack_cas_mismatch");}
 /// <summary>
 /// Request and response must carry equal receipts (compared with ==), and both contexts must equal
 /// the retained event's context.
 /// </summary>
 public static void MatchAck(CampaignCollectAckRequest request,CampaignCollectAckResponse response,NativeCollectionEvent retained,OriginalOperationMapping original){GuardValue(request);GuardValue(response);MatchReceipt(request.Receipt,retained,original);Require(request.Nonce==response.Nonce&&request.Context==retained.Context&&response.Context==retained.Context&&request.Receipt==response.Receipt,"ack_exact_original_envelope");}
 /// <summary>
 /// Serializes without any guard; callers guard first.
 /// </summary>
 static byte[] Raw<T>(T value)=>NativeJson060.Write(value!);
 /// <summary>
 /// Byte limits by message type: 4096 for the three response types, 16384 for the manager report,
 /// 8192 for everything else. These match the Base64 bounds used when a report embeds a request and
 /// a response.
 /// </summary>
 static int Limit<T>()=>typeof(T)==typeof(CampaignCollectPullResponse)||typeof(T)==typeof(CampaignCollectAckResponse)||typeof(T)==typeof(LifetimeRevokeAckResponse)?4096:typeof(T)==typeof(CampaignCollectManagerReport)?16384:8192;
 /// <summary>
 /// A null value matches no type pattern and reaches the default branch, as do context, collector
 /// and identity values, so those cannot be encoded directly.
 /// </summary>
 static void GuardValue<T>(T value){ switch(value){case NativeCollectionEvent e:Guard(e);break;case CampaignCollectPullRequest r:Guard(r);break;case CampaignCollectPullResponse r:Guard(r);break;case CampaignCollectAckRequest r:Header(r.Schema,r.Purpose,r.Nonce);Guard(r.Context);Guard(r.Receipt);break;case CampaignCollectAckResponse r:Header(r.Schema,r.Purpose,r.Nonce);Guard(r.Context);Guard(r.Receipt);Require(r.Status is "durably_acknowledged" or "closed","ack_status");break;case OriginalOperationMapping m:Guard(m);break;case ExactReceiptEnvelope r:Guard(r);break;case CampaignCollectManagerReport r:Guard(r);break;case LifetimeRevocationIntent i:Guard(i);break;case LifetimeRevocationPlan p:Guard(p);break;case LifetimeRevocationReceipt r:Guard(r);break;case LifetimeRevokeAckRequest r:RevokeHeader(r.Schema,r.Purpose,r.Nonce);Guard(r.OriginalContext);GuardRevokeEnvelope(r.OriginalContext,r.OriginalCollector,r.Receipt,r.ReceiptSha256);break;case LifetimeRevokeAckResponse r:RevokeHeader(r.Schema,r.Purpose,r.Nonce);Guard(r.OriginalContext);GuardRevokeEnvelope(r.OriginalContext,r.OriginalCollector,r.Receipt,r.ReceiptSha256);Require(r.Status is "durably_released" or "closed","revoke_ack_status");break;default:throw Bad("unsupported_contract_type");}}
 static void Guard(CampaignCollectPullRequest r){Header(r.Schema,r.Purpose,r.Nonce);Guard(r.Context);if(r.EventKey!=null)Key(r.EventKey);}
 /// <summary>
 /// Status decides the payload shape: "pending" needs exactly an event plus its recomputed digest,
 /// "revoking" needs exactly an intent for the same context, and "empty" or "closed" need all three
 /// payload fields null.
 /// </summary>
 static void Guard(CampaignCollectPullResponse r){Header(r.Schema,r.Purpose,r.Nonce);Guard(r.Context);Require(r.Status is "pending" or "empty" or "closed" or "revoking","pull_status");if(r.Status=="pending"){Require(r.Event!=null&&r.EventEnvelopeSha256!=null&&r.RevocationIntent==null,"pending_event_required");Guard(r.Event);Hash(r.EventEnvelopeSha256);Require(r.Event.Context==r.Context&&r.EventEnvelopeSha256==EventDigest(r.Event),"event_context_or_digest");}else if(r.Status=="revoking"){Require(r.Event==null&&r.EventEnvelopeSha256==null&&r.RevocationIntent!=null,"revoking_distinct_shape");Guard(r.RevocationIntent);Require(r.RevocationIntent.OriginalContext==r.Context,"revocation_original_context");}else Require(r.Event==null&&r.EventEnvelopeSha256==null&&r.RevocationIntent==null,"closed_empty_payload");}
 /// <summary>
 /// The map key must equal the level id, and only the two campaign kinds in coop mode pass. The
 /// binding revision stops below long.MaxValue so that adding one later cannot overflow.
 /// </summary>
 static void Guard(NativeContext c){Require(c!=null,"context_null");Id(c.RoomId);Require(c.Generation>0&&c.LevelEpoch>0&&c.RosterEpoch>0&&c.RegistryEpoch>0&&c.BoundaryId!=0,"context_epoch");Hash(c.ConfigurationHash);ContentVersion(c.ContentVersion);Id(c.RunId);Id(c.BindingId);Require(c.BindingRevision>0&&c.BindingRevision<long.MaxValue,"binding_revision");Level(c.LevelId);Require(c.MapKey==c.LevelId,"exact_campaign_map");Require(c.GameKind is "campaign_heroes" or "campaign_invaders"&&c.Mode=="coop","closed_gamekind_mode");}
 /// <summary>
 /// The deadline window is at most 120000 ms: observed 1000 with deadline 121000 passes, 121001
 /// fails. The lease must last at least until the deadline. Fighter kind follows game kind, and the
 /// collection must be a visible, pending coin drop within 1100 mm of a live collector.
 /// </summary>
 static void Guard(NativeCollectionEvent e){Require(e!=null,"event_null");Id(e.EventId);Require(e.EventKey==EventKey(e.EventId)&&e.EventSequence!=0,"stable_event_key");Guard(e.Context);Time(e.OriginalObservedAtUnixMilliseconds);Time(e.OriginalDeadlineUnixMilliseconds);Require(e.OriginalDeadlineUnixMilliseconds>e.OriginalObservedAtUnixMilliseconds&&e.OriginalDeadlineUnixMilliseconds-e.OriginalObservedAtUnixMilliseconds<=120000,"original_deadline");var a=e.Collector;Require(a!=null,"collector_null");Id(a.OwnerUserId);Id(a.LeaseId);Id(a.ReceiptId);Id(a.ActorBindingId);Time(a.LeaseExpiresAtUnixMilliseconds);Require(a.ConnectionId>0&&a.LocalSlot is >=0 and <=3&&a.GlobalSeat is >=0 and <=3&&a.AuthorityEpoch>0&&a.ActualLife>0&&e.OriginalDeadlineUnixMilliseconds<=a.LeaseExpiresAtUnixMilliseconds,"admitted_binding_or_lease");Token(a.CharacterId,64);Require(a.FighterKind==(e.Context.GameKind=="campaign_heroes"?"hero":"nativeInvader"),"actual_fighter_kind");var c=e.Collection;Require(c!=null,"collection_null");Require(c.CatalogKey=="upgrade-coins-v1"&&c.CatalogRevision>0&&c.CatalogRevision<long.MaxValue,"closed_catalog");Hash(c.SourceTableSha256);Hash(c.AuthoredMaximumProvenanceSha256);Token(c.SourceKey,96);Token(c.NativeObjectKey,96);Token(c.SourceFamily,16);Token(c.DropId,64);Require(c.SourceKey.StartsWith("upgrade-coins-v1:",StringComparison.Ordinal)&&c.SourceFamily=="terrain"&&c.DropId==CampaignDropId(c.SourceKey)&&c.DropKind=="coins"&&c.PendingMembership&&c.CollectorAlive&&c.VisibleToCollector&&c.DistanceMillimeters is >=0 and <=1100,"actual_collection_witness");}
 /// <summary>
 /// Wallet revision 0 is allowed here, unlike binding revisions. The stored tuple bytes are decoded
 /// (at most 1024) and must hash to the stored tuple digest.
 /// </summary>
 static void Guard(OriginalOperationMapping m){Require(m!=null,"mapping_null");Key(m.EventKey);Hash(m.EventEnvelopeSha256);Id(m.OwnerUserId);Id(m.OriginalOperationId);Require(m.OriginalExpectedWalletRevision>=0&&m.OriginalExpectedWalletRevision<long.MaxValue,"mapping_revision");Hash(m.OriginalTupleSha256);Require(Sha(Base64(m.OriginalTupleBase64,1024))==m.OriginalTupleSha256,"mapping_tuple_digest");Time(m.MappingRecordedAtUnixMilliseconds);}
 /// <summary>
 /// Every digest in the intent is recomputed from the data it carries. The intent must then find
 /// exactly one plan binding with its id, and that binding must agree on binding, revision, owner,
 /// seat and projection digest.
 /// </summary>
 static void Guard(LifetimeRevocationIntent i){Require(i!=null,"revocation_intent_null");Id(i.RevocationIntentId);Id(i.BindingId);Guard(i.OriginalContext);Time(i.OriginalRequestedAtUnixMilliseconds);Require(i.OriginalBindingRevision>0&&i.OriginalBindingRevision<long.MaxValue&&i.BindingId==i.OriginalContext.BindingId&&i.OriginalBindingRevision==i.OriginalContext.BindingRevision&&i.OriginalContextSha256==ContextDigest(i.OriginalContext),"revocation_original_binding");Require(i.FullAuthorityProjectionSha256==FullAuthorityProjectionDigest(i.OriginalContext,i.OriginalCollector),"revocation_original_full_projection");Guard(i.Plan);Require(i.PlanSha256==RevocationPlanDigest(i.Plan)&&i.OriginalRequestedAtUnixMilliseconds==i.Plan.OriginalRequestedAtUnixMilliseconds,"revocation_original_plan");var current=i.Plan.AffectedBindings.Where(b=>b.RevocationIntentId==i.RevocationIntentId).ToArray();Require(current.Length==1,"plan_current_intent");Require(current[0].BindingId==i.BindingId&&current[0].OriginalBindingRevision==i.OriginalBindingRevision&&current[0].OwnerUserId==i.OriginalCollector.OwnerUserId&&current[0].GlobalSeat==i.OriginalCollector.GlobalSeat&&current[0].FullAuthorityProjectionSha256==i.FullAuthorityProjectionSha256,"plan_current_binding");}
 /// <summary>
 /// Seats must strictly increase within 0..3, so 0,2,3 passes while 1,1 or 2,0 fails; this also
 /// caps the plan at four bindings. Binding ids and intent ids must each be distinct.
 /// </summary>
 static void Guard(LifetimeRevocationPlan p){Require(p!=null,"plan_null");Id(p.PlanId);Time(p.OriginalRequestedAtUnixMilliseconds);Require(p.AffectedBindings is {Length:>=1 and <=4},"plan_native_capacity_four");int last=-1;foreach(var b in p.AffectedBindings){Require(b!=null,"plan_binding_null");Id(b.BindingId);Id(b.OwnerUserId);Id(b.RevocationIntentId);Hash(b.FullAuthorityProjectionSha256);Require(b.OriginalBindingRevision>0&&b.OriginalBindingRevision<long.MaxValue&&b.GlobalSeat>last&&b.GlobalSeat<=3,"plan_seat_order_revision");last=b.GlobalSeat;}Require(p.AffectedBindings.Select(b=>b.BindingId).Distinct().Count()==p.AffectedBindings.Length&&p.AffectedBindings.Select(b=>b.RevocationIntentId).Distinct().Count()==p.AffectedBindings.Length,"plan_duplicate_binding_or_intent");}
 /// <summary>
 /// Applies the same collector checks as the event guard, except the lease-versus-deadline check,
 /// because a projection has no event deadline.
 /// </summary>
 static void GuardProjection(NativeContext context,AdmittedCollector a){Guard(context);Require(a!=null,"projection_collector_null");Id(a.OwnerUserId);Id(a.LeaseId);Id(a.ReceiptId);Id(a.ActorBindingId);Time(a.LeaseExpiresAtUnixMilliseconds);Require(a.ConnectionId>0&&a.LocalSlot is >=0 and <=3&&a.GlobalSeat is >=0 and <=3&&a.AuthorityEpoch>0&&a.ActualLife>0&&a.FighterKind==(context.GameKind=="campaign_heroes"?"hero":"nativeInvader"),"projection_admitted_binding");Token(a.CharacterId,64);}
 /// <summary>
 /// A closed revision is always exactly one more than the previous revision; the previous revision
 /// stops below long.MaxValue so that increment cannot overflow.
 /// </summary>
 static void Guard(LifetimeRevocationReceipt r){Require(r!=null,"revocation_receipt_null");Require(r.Schema==1&&r.Purpose=="syvotix-economy060-manager-lifetime-revoke-receipt-v1","revocation_receipt_purpose");Id(r.ReceiptId);Id(r.RevocationIntentId);Id(r.BindingId);Hash(r.OriginalContextSha256);Hash(r.FullAuthorityProjectionSha256);Hash(r.OriginalIntentSha256);Time(r.RecordedAtUnixMilliseconds);Require(r.PreviousBindingRevision>0&&r.PreviousBindingRevision<long.MaxValue&&r.ClosedBindingRevision==r.PreviousBindingRevision+1,"revocation_closed_revision");}
 /// <summary>
 /// The receipt is tied both to its own transmitted digest and to a digest of the context and
 /// collector carried in the ack.
 /// </summary>
 static void GuardRevokeEnvelope(NativeContext original,AdmittedCollector collector,LifetimeRevocationReceipt receipt,string sha){Guard(receipt);Hash(sha);Require(Sha(Raw(receipt))==sha&&receipt.BindingId==original.BindingId&&receipt.PreviousBindingRevision==original.BindingRevision&&receipt.OriginalContextSha256==ContextDigest(original)&&receipt.FullAuthorityProjectionSha256==FullAuthorityProjectionDigest(original,collector),"revocation_exact_envelope");}
 /// <summary>
 /// Only "committed" or "replayed" outcomes pass. Receipt is called here for its checks alone.
 /// </summary>
 static void Guard(ExactReceiptEnvelope r){Require(r!=null,"receipt_envelope_null");Key(r.EventKey);Hash(r.EventEnvelopeSha256);Id(r.OwnerUserId);Id(r.OriginalOperationId);Hash(r.OriginalTupleSha256);Hash(r.ExactReceiptSha256);Require(r.Outcome is "committed" or "replayed","ack_noncommitted_outcome");Receipt(r);}
 /// <summary>
 /// The embedded receipt must match its digest, decode to exactly its own bytes and describe one
 /// campaign_collect step: result revision equals base plus one, amount in 1..32320, run and
 /// boundary fields absent, and a UTC timestamp.
 /// </summary>
 static EconomyReceipt Receipt(ExactReceiptEnvelope r){var bytes=Base64(r.ExactReceiptBase64,1024);Require(Sha(bytes)==r.ExactReceiptSha256,"receipt_digest");Utf8.GetString(bytes);var receipt=NativeJson060.Read<EconomyReceipt>(bytes)??throw Bad("receipt_null");Require(bytes.AsSpan().SequenceEqual(NativeJson060.Write(receipt)),"receipt_not_exact_existing_encoding");Require(receipt.OwnerUserId==r.OwnerUserId&&receipt.OperationId==r.OriginalOperationId&&receipt.ReceiptId!=Guid.Empty&&receipt.Action=="campaign_collect"&&receipt.Sequence>0&&receipt.BaseWalletRevision>=0&&receipt.BaseWalletRevision<long.MaxValue&&receipt.ResultWalletRevision==receipt.BaseWalletRevision+1&&receipt.Balance>=0&&receipt.Amount>0&&receipt.Amount<=32320&&!receipt.RunId.HasValue&&!receipt.RunRevision.HasValue&&!receipt.ResourceRevision.HasValue&&!receipt.Boundary.HasValue&&receipt.RecordedAt.Offset==TimeSpan.Zero,"receipt_binding_or_shape");return receipt;}
 static void Guard(CapturedRuntimeIdentity i){Require(i!=null,"identity_null");Id(i.ManagerId);Id(i.RoomOwnerUserId);Id(i.ClaimId);Id(i.AttemptId);Require(i.SlotRevision>0,"slot_revision");Hash(i.ContainerId);Hash(i.FullArtifactSha256);Require(i.FullImageDigest!=null&&i.FullImageDigest.Length==71&&i.FullImageDigest.StartsWith("sha256:",StringComparison.Ordinal),"image_digest");Hash(i.FullImageDigest[7..]);Hash(i.SpecSha256);Hash(i.SourceSha256);Hash(i.CapabilitySha256);Hash(i.NetworkId);Token(i.NetworkName,64);Require(IPAddress.TryParse(i.ContainerIpv4,out var ip)&&ip.AddressFamily==AddressFamily.InterNetwork&&ip.ToString()==i.ContainerIpv4&&!IPAddress.IsLoopback(ip)&&i.ContainerIpv4!="0.0.0.0"&&i.ContainerIpv4!="255.255.255.255","captured_ipv4");}
 /// <summary>
 /// Runtime identity must be the same before and after. The embedded request and response must
 /// match their digests, decode canonically and pair up as a pending event. Deadlines must chain:
 /// observed ≤ validated &lt; report deadline ≤ both the original and the protected deadline.
 /// </summary>
 static void Guard(CampaignCollectManagerReport r){Require(r.Schema==1&&r.Purpose=="syvotix-economy060-manager-campaign-report-v1","report_schema_purpose");Id(r.ReportId);Guard(r.Before);Guard(r.After);Require(r.Before==r.After,"before_after_runtime_changed");Hash(r.Nonce);var req=Base64(r.RequestBase64,8192);var resp=Base64(r.ResponseBase64,4096);Hash(r.RequestSha256);Hash(r.ResponseSha256);Hash(r.EventEnvelopeSha256);Require(Sha(req)==r.RequestSha256&&Sha(resp)==r.ResponseSha256,"report_transport_digest");var request=Decode<CampaignCollectPullRequest>(req);var response=Decode<CampaignCollectPullResponse>(resp);Match(request,response);Require(response.Status=="pending"&&r.Nonce==request.Nonce&&r.EventEnvelopeSha256==response.EventEnvelopeSha256,"report_original_event");var e=response.Event!;Require(r.OriginalObservedAtUnixMilliseconds==e.OriginalObservedAtUnixMilliseconds&&r.OriginalDeadlineUnixMilliseconds==e.OriginalDeadlineUnixMilliseconds,"report_retimed_event");Time(r.ExchangeValidatedAtUnixMilliseconds);Time(r.ProtectedCurrentDeadlineUnixMilliseconds);Time(r.ReportDeadlineUnixMilliseconds);Require(r.ExchangeValidatedAtUnixMilliseconds>=r.OriginalObservedAtUnixMilliseconds&&r.ReportDeadlineUnixMilliseconds>r.ExchangeValidatedAtUnixMilliseconds&&r.ReportDeadlineUnixMilliseconds<=r.OriginalDeadlineUnixMilliseconds&&r.ReportDeadlineUnixMilliseconds<=r.ProtectedCurrentDeadlineUnixMilliseconds,"report_deadline");}
 /// <summary>
 /// The length bound is the Base64 size of max bytes, e.g. max 1024 gives 4*342 = 1368 characters.
 /// Re-encoding must reproduce the input, which rejects whitespace and other non-canonical forms.
 /// </summary>
 static byte[] Base64(string? value,int max){Require(value!=null&&value.Length>0&&value.Length<=4*((max+2)/3),"base64_bound");byte[] b;try{b=Convert.FromBase64String(value);}catch(FormatException){throw Bad("base64");}Require(b.Length<=max&&Convert.ToBase64String(b)==value,"canonical_base64");return b;}
 /// <summary>
 /// Nonces use the same 64-character lowercase hex rule as digests.
 /// </summary>
 static void Header(int schema,string purpose,string? nonce){Require(schema==1&&purpose=="syvotix-economy060-native-campaign-collect-v1","schema_purpose");Hash(nonce);}
 static void RevokeHeader(int schema,string purpose,string? nonce){Require(schema==1&&purpose=="syvotix-economy060-native-lifetime-revoke-v1","control_schema_purpose");Hash(nonce);}
 /// <summary>
 /// TryParseExact also accepts uppercase GUIDs, but the round trip through EventKey accepts only
 /// the lowercase form.
 /// </summary>
 static void Key(string? value)=>Require(value!=null&&value.StartsWith("cc1:",StringComparison.Ordinal)&&Guid.TryParseExact(value[4..],"D",out var id)&&id!=Guid.Empty&&value==EventKey(id),"event_key");
 static void Id(Guid id)=>Require(id!=Guid.Empty,"empty_guid");
 /// <summary>
 /// Exactly 64 characters, lowercase hex only; uppercase digests fail.
 /// </summary>
 static void Hash(string? value)=>Require(value is {Length:64}&&value.All(c=>(c>='0'&&c<='9')||(c>='a'&&c<='f')),"lower_sha_or_nonce");
 /// <summary>
 /// "sha256:" plus 64 hex characters gives the 71-character length.
 /// </summary>
 static void ContentVersion(string? value){Require(value!=null&&value.Length==71&&value.StartsWith("sha256:",StringComparison.Ordinal),"canonical_content_version");Hash(value![7..]);}
 /// <summary>
 /// Length 1..max, ASCII letters, digits and - _ : . / only; empty strings fail.
 /// </summary>
 static void Token(string? value,int max)=>Require(value!=null&&value.Length>0&&value.Length<=max&&value.All(c=>(c>='A'&&c<='Z')||(c>='a'&&c<='z')||(c>='0'&&c<='9')||c=='-'||c=='_'||c==':'||c=='.'||c=='/'),"bounded_ascii_token");
 /// <summary>
 /// Accepts "R" + level 01..23 + ".0" + 1..3: "R07.02" passes, "R24.01" and "R07.04" fail.
 /// </summary>
 static void Level(string? value)=>Require(value is {Length:6}&&value[0]=='R'&&value[1] is >='0' and <='9'&&value[2] is >='0' and <='9'&&int.TryParse(value.AsSpan(1,2),out var n)&&n>=1&&n<=23&&value[3]=='.'&&value[4]=='0'&&value[5] is >='1' and <='3',"authored_level");
 /// <summary>
 /// Zero and negative times fail; the upper bound caps how far ahead a timestamp may lie.
 /// </summary>
 static void Time(long value)=>Require(value>0&&value<=253402300799999,"unix_milliseconds");
 /// <summary>
 /// All failures go through here, so the reason string is the only way to tell one failed rule from
 /// another.
 /// </summary>
 static void Require(bool condition,string reason){if(!condition)throw Bad(reason);}
 static InvalidDataException Bad(string reason)=>new InvalidDataException(reason);
 /// <summary>
 /// Copies the span into an array because ComputeHash takes a byte array.
 /// </summary>
 static byte[] HashBytes(ReadOnlySpan<byte> bytes){using(var sha=SHA256.Create())return sha.ComputeHash(bytes.ToArray());}
 /// <summary>
 /// Two hex characters per byte, so a 32-byte hash becomes 64 characters.
 /// </summary>
 static string Hex(byte[] bytes,bool upper){var builder=new StringBuilder(bytes.Length*2);foreach(var b in bytes)builder.Append(b.ToString(upper?"X2":"x2"));return builder.ToString();}
}} // namespace Syvotix.NativePrivate060
