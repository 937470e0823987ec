/*
 * Wraps JSON replies in schema-checked models and sends HTTP requests through a cookie transport,
 * recording each mutation in a durable journal. ReadAsync sends GET requests with no journal
 * entry. MutateAsync first stores a Prepared operation, and ReplayAsync reloads one. Both then go
 * through SendAsync, which moves the journal entry to InFlight before sending and then to
 * Committed, RejectedNoMutation or Unknown based on the reply. HttpScope060 supplies the context
 * string that ties a journal entry to its auth flow or owner, along with the CSRF token.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Syvotix.Contracts060;
namespace Syvotix.Client060 {
public sealed class AuthCurrentAuthActive060:ContractModel060{
 public const string Reference="server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/CurrentAuthActive";
 public AuthCurrentAuthActive060(JsonValue060 value):base(value,Reference){}
 /// <summary>
 /// Decodes the bytes against this schema reference with a depth limit of 16. The base constructor
 /// then validates the result again.
 /// </summary>
 public static AuthCurrentAuthActive060 Decode(byte[] bytes,int maximumBytes)=>new AuthCurrentAuthActive060(FrozenSchema060.Decode(bytes,Reference,maximumBytes,16));
 public string CredentialExpiresAt=>Field("credentialExpiresAt").AsString(); public AuthProfileSummary060 Profile=>new AuthProfileSummary060(Field("profile")); public string Validity=>Field("validity").AsString();
}
public sealed class AuthCurrentAuthTerminal060:ContractModel060{
 public const string Reference="server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/CurrentAuthTerminal";
 public AuthCurrentAuthTerminal060(JsonValue060 value):base(value,Reference){}
 public static AuthCurrentAuthTerminal060 Decode(byte[] bytes,int maximumBytes)=>new AuthCurrentAuthTerminal060(FrozenSchema060.Decode(bytes,Reference,maximumBytes,16));
 /// <summary>
 /// Unlike the active form, the expiry and profile are returned as raw values, so callers must
 /// handle whatever kind the terminal schema allows, null included.
 /// </summary>
 public JsonValue060 CredentialExpiresAt=>Field("credentialExpiresAt"); public JsonValue060 Profile=>Field("profile"); public string Validity=>Field("validity").AsString();
}
public sealed class HttpScope060{
 public readonly string OriginalContext;
 readonly string csrf;
 /// <summary>
 /// The context must be 1 to 512 characters long. The CSRF token may be null, which leaves AddCsrf
 /// throwing credential_required later.
 /// </summary>
 public HttpScope060(string exactOriginalContext,string issuedCsrf){if(string.IsNullOrEmpty(exactOriginalContext)||exactOriginalContext.Length>512)throw new ArgumentException();
  if(issuedCsrf!=null)ContractDomains060.Binding43(issuedCsrf);OriginalContext=exactOriginalContext;csrf=issuedCsrf;}
 /// <summary>
 /// The context becomes "Auth/" + flowId + "/" + generation. The generation is kept as its original
 /// text but must parse as a decimal in 1 to long.MaxValue-1, so a flow id "a…" with generation "3"
 /// gives "Auth/a…/3".
 /// </summary>
 public static HttpScope060 FromFlow(AuthFlowReply060 reply){var r=new JsonObjectReader060(reply.Node);var id=r.Required("flowId").AsString();ContractDomains060.Uuid(id);var generation=r.Required("generation").AsString();r.Required("generation").AsInt64Decimal(1,long.MaxValue-1);ContractDomains060.Utc7(r.Required("expiresAt").AsString());var csrf=r.Required("csrfToken").AsString();r.Complete();return new HttpScope060("Auth/"+id+"/"+generation,csrf);}
 /// <summary>
 /// Keeps the same CSRF token but rebinds the context to the owner. Entries prepared under the auth
 /// flow context will then fail ReplayAsync's context check.
 /// </summary>
 public HttpScope060 ForOwner(string authenticatedOwnerId){ContractDomains060.Uuid(authenticatedOwnerId);return new HttpScope060("Owner/"+authenticatedOwnerId,csrf);}
 internal void AddCsrf(Dictionary<string,string> headers){if(csrf==null)throw new ContractException060("credential_required");headers.Add("X-Syvotix-CSRF",csrf);}
}
public sealed class AdapterReply060<T>where T:class{
 public readonly int Status;public readonly T Value;public readonly CommonError060 Error;public readonly bool Unknown;public readonly JournalOperation060 Original;
 internal AdapterReply060(int status,T value,CommonError060 error,bool unknown,JournalOperation060 original){Status=status;Value=value;Error=error;Unknown=unknown;Original=original;}
}
public sealed class ClientHttpAdapter060{
 readonly IHttpCookieTransport060 transport;readonly OriginalJournal060 journal;
 public ClientHttpAdapter060(IHttpCookieTransport060 cookieTransport,OriginalJournal060 durableJournal){transport=cookieTransport??throw new ArgumentNullException(nameof(cookieTransport));journal=durableJournal??throw new ArgumentNullException(nameof(durableJournal));}
 public Task<AdapterReply060<T>> ReadAsync<T>(HttpRoute060 route,string id,HttpScope060 scope,Func<JsonValue060,T>decode,CancellationToken cancellation,string lookupFamily=null,string lookupKind=null,string queryPath=null)where T:class{
  // A query path is accepted only for the joinable-rooms route and must begin with that pattern
  // followed by "?". Any other route must pass an id for expansion.
  if(route.Method!="GET")throw new ArgumentException();var path=queryPath??route.Expand(id);if(queryPath!=null&&(route.Pattern!="/api/human-rooms/joinable"||!queryPath.StartsWith(route.Pattern+"?",StringComparison.Ordinal)))throw new ArgumentException();
  return SendAsync(route,path,scope,null,decode,cancellation,lookupFamily,lookupKind);
 }
 public async Task<AdapterReply060<T>> MutateAsync<T>(HttpRoute060 route,string pathId,string operationId,string family,string kind,HttpScope060 scope,ContractModel060 request,Func<JsonValue060,T>decode,CancellationToken cancellation)where T:class{
  // A body's operationId or requestId field, if present, must equal the operationId argument. This
  // lets a reply's echoed id be compared with the journal entry later.
  if(route.Method=="GET"||request==null||scope==null||route.RequestSchema==null)throw new ArgumentException();ContractDomains060.Uuid(operationId);FrozenSchema060.Validate(request.Node,route.RequestSchema);var o=request.Node.AsObject();foreach(var key in new[]{"operationId","requestId"})if(o.TryGetValue(key,out var value)&&value.AsString()!=operationId)throw new ContractException060("operation_body_conflict");
  var raw=request.NewRequestBytes();if(raw.Length>route.RequestBytes)throw new ContractException060("body_limit_exceeded");
  var original=new JournalOperation060(operationId,route.Method,route.Expand(pathId),family,kind,scope.OriginalContext,raw,OriginalState060.Prepared,null);
  // The record returned by the journal is the one used from here on, so its route and body bytes
  // are what get sent.
  original=await journal.PrepareAsync(original,cancellation).ConfigureAwait(false);
  return await SendAsync(route,original.Route,scope,original,decode,cancellation,family,kind).ConfigureAwait(false);
 }
 public async Task<AdapterReply060<T>> ReplayAsync<T>(string operationId,HttpRoute060 route,HttpScope060 scope,Func<JsonValue060,T>decode,CancellationToken cancellation)where T:class{
  var original=await journal.LoadAsync(operationId,cancellation).ConfigureAwait(false);if(original==null||scope==null||original.Context!=scope.OriginalContext||original.Method!=route.Method)throw new ContractException060("context_conflict");
  // For a pattern with a placeholder such as "/api/x/{id}/y", the stored route must start with
  // "/api/x/" and end with "/y". A pattern with no brace must match exactly.
  var pattern=route.Pattern;var parameter=pattern.IndexOf('{');if(parameter<0?original.Route!=pattern:!original.Route.StartsWith(pattern.Substring(0,parameter),StringComparison.Ordinal)||!original.Route.EndsWith(pattern.Substring(pattern.IndexOf('}',parameter)+1),StringComparison.Ordinal))throw new ContractException060("context_conflict");
  // Re-checks the stored body against the route's current request schema and size limit before
  // resending it. The decoded value is discarded.
  FrozenSchema060.Decode(original.BodyBytes,route.RequestSchema,route.RequestBytes,route.Depth);
  return await SendAsync(route,original.Route,scope,original,decode,cancellation,original.Family,original.Kind).ConfigureAwait(false);
 }
 async Task<AdapterReply060<T>> SendAsync<T>(HttpRoute060 route,string path,HttpScope060 scope,JournalOperation060 original,Func<JsonValue060,T>decode,CancellationToken cancellation,string family,string kind)where T:class{
  var headers=new Dictionary<string,string>(StringComparer.Ordinal){{"X-Syvotix-Client","1"}};
  // These checks run before the journal transition, so a missing scope, operation or valid
  // family/kind pair throws while the entry is still in its earlier state.
  if(route.Csrf){if(scope==null)throw new ContractException060("credential_required");scope.AddCsrf(headers);}
  if(route.OperationHeader){if(original==null)throw new ContractException060("invalid_request");headers.Add("X-Syvotix-Operation",original.Id);}
  if(route.FamilyHeader){ValidateFamilyKind(family,kind);headers.Add("X-Syvotix-Operation-Family",family);}
  if(route.KindHeader){ValidateFamilyKind(family,kind);headers.Add("X-Syvotix-Operation-Kind",kind);}
  // This is the only transition that honours cancellation. All later ones use
  // CancellationToken.None so that an outcome seen from the server is still recorded.
  if(original!=null)original=await journal.TransitionAsync(original,OriginalState060.InFlight,null,cancellation).ConfigureAwait(false);
  await OrdinaryHttpGate060.AcquireAsync(cancellation).ConfigureAwait(false);HttpResponse060 response;
  // The gate is released in finally even if the transport throws. Auth routes pass 15000 and all
  // others pass 5000 as the request's final argument.
  try{response=await transport.SendAsync(new HttpRequest060(route.Method,path,original?.BodyBytes,headers,route.ResponseBytes,route.Family=="Auth"?15000:5000),cancellation).ConfigureAwait(false);}finally{OrdinaryHttpGate060.Release();}
  if(response.TransportUnknown){if(original!=null)original=await journal.TransitionAsync(original,OriginalState060.Unknown,null,CancellationToken.None).ConfigureAwait(false);return new AdapterReply060<T>(0,null,null,true,original);}
  // A 204 from logout is treated as an unknown outcome rather than decoded, and the reply has no
  // value.
  if(response.Status==204&&route.Pattern=="/api/auth/logout"){if(original!=null)original=await journal.TransitionAsync(original,OriginalState060.Unknown,null,CancellationToken.None).ConfigureAwait(false);return new AdapterReply060<T>(204,null,null,true,original);}
  // A reply that fails its status-specific schema is reported as unknown, with the raw bytes saved
  // on the journal entry.
  JsonValue060 value;try{value=FrozenSchema060.Decode(response.BodyBytes,route.ResponseSchema(response.Status),route.ResponseBytes,route.Depth);}catch(ContractException060){if(original!=null)original=await journal.TransitionAsync(original,OriginalState060.Unknown,response.BodyBytes,CancellationToken.None).ConfigureAwait(false);return new AdapterReply060<T>(response.Status,null,null,true,original);}
  if(response.Status>=400){
   // The error may be wrapped in an "error" field or be the whole body. Only outcomeKnowledge
   // "Unknown" sets the flag here, so Committed and NoMutation errors come back as known.
   var wrapped=value.AsObject().TryGetValue("error",out var e);var errorNode=wrapped?e:value;var error=ReadCommonError(errorNode);var unknown=errorNode.AsObject()["outcomeKnowledge"].AsString()=="Unknown";
   // An error echoing a different, non-null operationId forces the Unknown state whatever the
   // server's outcomeKnowledge says.
   if(original!=null){var knowledge=errorNode.AsObject()["outcomeKnowledge"].AsString();var state=knowledge=="Committed"?OriginalState060.Committed:knowledge=="NoMutation"?OriginalState060.RejectedNoMutation:OriginalState060.Unknown;var id=errorNode.AsObject()["operationId"];if(id.Kind!=JsonKind060.Null&&id.AsString()!=original.Id){state=OriginalState060.Unknown;unknown=true;}original=await journal.TransitionAsync(original,state,response.BodyBytes,CancellationToken.None).ConfigureAwait(false);}
   return new AdapterReply060<T>(response.Status,null,error,unknown,original);
  }
  if(original!=null){var match=MatchesOriginal(value,original.Id);original=await journal.TransitionAsync(original,match?OriginalState060.Committed:OriginalState060.Unknown,response.BodyBytes,CancellationToken.None).ConfigureAwait(false);}
  // The value is decoded even when the echoed id does not match. In that case the reply is flagged
  // unknown through the journal state.
  return new AdapterReply060<T>(response.Status,decode(value),null,original!=null&&original.State==OriginalState060.Unknown,original);
 }
 /// <summary>
 /// Rebuilds the error from just these five fields and parses it again under tight limits, so any
 /// other fields in the error node are dropped.
 /// </summary>
 static CommonError060 ReadCommonError(JsonValue060 alreadyValidatedRouteError){var o=alreadyValidatedRouteError.AsObject();var names=new[]{"code","retryable","retryAfterSeconds","operationId","outcomeKnowledge"};var pairs=new string[names.Length*2];for(var i=0;i<names.Length;i++){pairs[i*2]=names[i];pairs[i*2+1]=System.Text.Encoding.UTF8.GetString(JsonWrite060.Encode(o[names[i]]));}return CommonError060.Read(StrictJson060.Parse(JsonWrite060.Object(pairs),new JsonLimits060(2048,3,32,256,0,5)));}
 /// <summary>
 /// An "original" field takes priority over the top-level ids. For example,
 /// {"original":{"operationId":"k"}} matches id "k", while {"original":null} never matches.
 /// </summary>
 static bool MatchesOriginal(JsonValue060 value,string id){if(value.Kind!=JsonKind060.Object)return false;var o=value.AsObject();if(o.TryGetValue("original",out var original))return original.Kind!=JsonKind060.Null&&MatchesOriginal(original,id);if(o.TryGetValue("operationId",out var operation))return operation.AsString()==id;return o.TryGetValue("requestId",out var request)&&request.AsString()==id;}
 /// <summary>
 /// Accepts six pairs only: Auth with Guest, EmailRequest, EmailVerify or Logout; Settings with
 /// SettingsPut; and Progression with ProfileImport.
 /// </summary>
 static void ValidateFamilyKind(string family,string kind){if(!(family=="Auth"&&(kind=="Guest"||kind=="EmailRequest"||kind=="EmailVerify"||kind=="Logout")||family=="Settings"&&kind=="SettingsPut"||family=="Progression"&&kind=="ProfileImport"))throw new ContractException060("invalid_request");}
}
public class ContractModel060{
 public JsonValue060 Node{get;private set;}public string SchemaReference{get;private set;}
 /// <summary>
 /// Validation happens before any field is stored, so every model instance holds a value that
 /// passed its schema.
 /// </summary>
 public ContractModel060(JsonValue060 value,string reference){FrozenSchema060.Validate(value,reference);Node=value;SchemaReference=reference;}
 /// <summary>
 /// A missing field throws invalid_metadata instead of returning null, while a field present with a
 /// null value is returned as-is.
 /// </summary>
 protected JsonValue060 Field(string name){if(!Node.AsObject().TryGetValue(name,out var value))throw new ContractException060("invalid_metadata");return value;}
 public bool HasField(string name)=>Node.Kind==JsonKind060.Object&&Node.AsObject().ContainsKey(name);
 protected static T Nullable<T>(JsonValue060 value,Func<JsonValue060,T>read)where T:class=>value.Kind==JsonKind060.Null?null:read(value);
 /// <summary>
 /// Each item is mapped through read into a new array, and that array is returned as a read-only
 /// wrapper.
 /// </summary>
 protected static IReadOnlyList<T>Array<T>(JsonValue060 value,Func<JsonValue060,T>read){var items=value.AsArray(16384);var result=new T[items.Count];for(var i=0;i<result.Length;i++)result[i]=read(items[i]);return System.Array.AsReadOnly(result);}
 /// <summary>
 /// Encodes the node again on each call, so every caller gets a fresh byte array.
 /// </summary>
 public byte[] NewRequestBytes()=>JsonWrite060.Encode(Node);
}
}
