/*
 * A Unity component that runs one HTTP exchange at a time against a configured API origin and
 * hands the result back on the main thread. Request starts a flight with a fresh id. Profile, auth
 * and settings paths go through the typed SelectedClient060 stack, and room paths on the
 * whitelists are sent raw by Fetch. Each outcome becomes a Reply offered to a locked queue capped
 * at eight, and Update drains that queue to call the stored callback once; OnOnlineRest can also
 * feed replies into it as base64 JSON. Campaign-save transports run a separate coroutine flight on
 * the same HttpClient and cookies, and Busy keeps the two kinds of flight from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Syvotix.Client060;
using Syvotix.Contracts060;
using Syvotix.Progression;

namespace Syvotix.Online.Client
{
[SuppressMessage("Style","IDE0060")]
[SuppressMessage("Reliability","CA1031")]
public sealed class OnlineClientRest : MonoBehaviour
{
    /// <summary>
    /// Upper bound in bytes (512 KiB) for raw Fetch bodies and for bodies injected through
    /// OnOnlineRest, and the default limit ParseLocal060 scales its parse limits from.
    /// </summary>
    public const int MaxResponseBytes = 524288;
    /// <summary>
    /// A Reply carries a flight id, an HTTP status and a body, and status 0 with an empty body
    /// stands for any failure. The public fields and Serializable let JsonUtility fill it in
    /// OnOnlineRest.
    /// </summary>
    [Serializable]
    private sealed class Reply { public int id; public int status; public string body; }
    /// <summary>
    /// Async continuations that may run off the main thread write to this queue and Update drains
    /// it, so every access is under gate; once eight replies wait, new ones are dropped.
    /// </summary>
    private readonly Queue<Reply> replies = new Queue<Reply>();
    private readonly object gate = new object();
    private Action<int,string> callback;
    private int serial;
    /// <summary>
    /// Id of the running typed flight, with 0 meaning idle; queued replies whose id differs are
    /// discarded, so late answers from cancelled flights never reach a newer callback.
    /// </summary>
    private int activeId;
    /// <summary>
    /// Realtime when the current flight started; Update uses it for the 33-second watchdog.
    /// </summary>
    private double began;
    private string origin;
    private HttpClient client;
    /// <summary>
    /// typedCancellation060 cancels the current typed flight after 32 seconds or when Cancel runs.
    /// </summary>
    private CancellationTokenSource typedCancellation060, cancellation;
    /// <summary>
    /// A flight is current only while Serial still equals saveSerial060 and ContextCurrent returns
    /// true; Complete is cleared before it is invoked, so it runs at most once.
    /// </summary>
    private sealed class SaveFlight060 { public long Serial; public Coroutine Routine; public Func<bool> ContextCurrent; public Action<CampaignSaveHttpResponse060> Complete; public CancellationTokenSource Cancellation; public int DeadlineSeconds = 15; }
    private SaveFlight060 saveFlight060;
    /// <summary>
    /// Incremented on each save start and in CancelCampaignSave060, which makes every older flight
    /// fail CurrentSave060.
    /// </summary>
    private long saveSerial060;
    private OriginalJournal060 journal060;
    private ClientHttpAdapter060 adapter060;
    private SelectedClient060 selected060;
    private HttpScope060 flowScope060;
    private string flowExpires060;
    /// <summary>
    /// Profile id taken from the last successful profile read or auth result; Settings060 requires
    /// it and a committed logout clears it.
    /// </summary>
    private string typedOwner060;
    public SelectedClient060 Selected060 { get { return selected060; } }
    public HttpScope060 CurrentScope060 { get { return flowScope060; } }
    public OriginalJournal060 OriginalJournal060 { get { return journal060; } }
    /// <summary>
    /// Builds the typed stack once and returns early afterwards. The HttpClient has its own cookie
    /// container, no automatic redirects and no timeout, because deadlines come from cancellation
    /// tokens. The typed adapter, Fetch and the save flights all share this client, so cookies set
    /// by auth calls accompany raw and save requests too.
    /// </summary>
    private void EnsureTyped060()
    {
        if (adapter060 != null) return;
        string root=Path.Combine(Application.persistentDataPath,"private-originals006");
        IPrivateJournalStore060 store=new FilePrivateJournalStore060(root,new WindowsPrivateJournalCipher060(root));
        if(client==null)client=new HttpClient(OnlineHostOverride.Wrap(new HttpClientHandler(){ CookieContainer=new CookieContainer(),UseCookies=true,AllowAutoRedirect=false })){Timeout=System.Threading.Timeout.InfiniteTimeSpan};
        IHttpCookieTransport060 transport=new NativeCookieTransport060(client);
        journal060=new OriginalJournal060(store); adapter060=new ClientHttpAdapter060(transport,journal060); selected060=new SelectedClient060(adapter060);
    }
    /// <summary>
    /// Drops the typed objects and the cached auth scope; the next EnsureTyped060 rebuilds them and
    /// reuses the HttpClient if it still exists.
    /// </summary>
    private void ClearTypedIdentity060(){adapter060=null;selected060=null;flowScope060=null;flowExpires060=null;typedOwner060=null;}
    private async Task EnsureFlow060(System.Threading.CancellationToken cancellation)
    { if(flowScope060!=null && ContractDomains060.Utc7(flowExpires060)>DateTime.UtcNow)return;
      var flow=await selected060.GetApiAuthFlowAsync(null,cancellation); if(flow.Unknown||flow.Status!=200||flow.Value==null)throw new InvalidOperationException("auth_flow_unavailable");
      flowScope060=HttpScope060.FromFlow(flow.Value); flowExpires060=flow.Value.Node.AsObject()["expiresAt"].AsString();
    }
    /// <summary>
    /// Gives a retried request the same operation id. A pending journal entry with the same family,
    /// kind and scope context, whose body matches by SHA-256 and then byte for byte, returns its
    /// id; otherwise a new GUID in "D" form is used. Two identical guest posts while the first is
    /// still pending therefore share one id.
    /// </summary>
    private async Task<string> OriginalId060(string family,string kind,ContractModel060 body,HttpScope060 scope,System.Threading.CancellationToken cancellation)
    { byte[] bytes=body.NewRequestBytes(); string sha=ExactHash060.Sha256(bytes);
      foreach(var e in await journal060.PendingAsync(cancellation)) if(e.Family==family&&e.Kind==kind&&e.Context==scope.OriginalContext&&e.BodySha256==sha&&ExactHash060.EqualBytes(bytes,e.BodyBytes))return e.Id;
      return Guid.NewGuid().ToString("D");
    }
    /// <summary>
    /// The UTF8Encoding here throws on invalid bytes instead of substituting them, and every limit
    /// derives from limit, 524288 by default.
    /// </summary>
    private static JsonValue060 ParseLocal060(string json,int limit=MaxResponseBytes)
    { return StrictJson060.Parse(new UTF8Encoding(false,true).GetBytes(json),new JsonLimits060(limit,32,limit/2,limit,16384,512)); }
    private static string Json060(JsonValue060 value){return new UTF8Encoding(false,true).GetString(JsonWrite060.Encode(value));}
    /// <summary>
    /// Enqueues exactly one Reply tagged with flight, except in the raw branch, which returns early
    /// because Fetch enqueues its own. Any exception, including cancellation at 32 seconds or a
    /// failed contract check, ends as status 0 with an empty body.
    /// </summary>
    private async Task RunTyped060(int flight,string path,string method,string json,System.Threading.CancellationToken cancellation)
    {
        // Starts as a failure, and branches overwrite status and body only when they get a usable
        // answer.
        var response=new Reply{id=flight,status=0,body=""};
        try{
            EnsureTyped060(); await EnsureFlow060(cancellation);
            if(path=="/api/profile" && method=="GET"){
                var read=await selected060.GetApiProfileAsync(flowScope060,cancellation);
                response.status=read.Unknown?0:read.Status;
                // Only a 200 with a value yields a body, the ownerSummary object, whose id becomes
                // typedOwner060 for later settings calls.
                if(read.Value!=null && read.Status==200){var summary=read.Value.Node.AsObject()["ownerSummary"];typedOwner060=summary.AsObject()["id"].AsString();response.body=Json060(summary);}
            } else if(path=="/api/auth/guest" && method=="POST"){
                // The guest body is always a null nickname; the caller's json is not used here.
                var request=new AuthGuestRequest060(ParseLocal060("{\"nickname\":null}")); string id=await OriginalId060("Auth","Guest",request,flowScope060,cancellation);
                var reply=await selected060.PostApiAuthGuestAsync(id,request,flowScope060,cancellation); AuthResult060(reply,response,"Guest");
            } else if(path=="/api/auth/email/request" && method=="POST"){
                var request=new AuthEmailRequest060(ParseLocal060(json)); string id=await OriginalId060("Auth","EmailRequest",request,flowScope060,cancellation);
                var reply=await selected060.PostApiAuthEmailRequestAsync(id,request,flowScope060,cancellation); AuthResult060(reply,response,"EmailRequest");
            } else if(path=="/api/auth/email/verify" && method=="POST"){
                // Callers send requestId and code, and these are repacked as challengeId for the
                // verify contract, mirroring EmailRequest, which hands the server's challengeId
                // back under the name requestId.
                var inputs=new JsonObjectReader060(ParseLocal060(json)); string challenge=inputs.Required("requestId").AsString(),code=inputs.Required("code").AsString(); inputs.Complete();
                var request=new AuthVerifyRequest060(ParseLocal060(Encoding.UTF8.GetString(JsonWrite060.Object(new[]{"challengeId",JsonWrite060.Quote(challenge),"code",JsonWrite060.Quote(code)}))));
                string id=await OriginalId060("Auth","EmailVerify",request,flowScope060,cancellation);
                var reply=await selected060.PostApiAuthEmailVerifyAsync(id,request,flowScope060,cancellation); AuthResult060(reply,response,"EmailVerify");
            } else if(path=="/api/auth/logout" && method=="POST"){
                var request=new AuthLogoutRequest060(ParseLocal060(json)); string id=await OriginalId060("Auth","Logout",request,flowScope060,cancellation);
                var reply=await selected060.PostApiAuthLogoutAsync(id,request,flowScope060,cancellation);
                // A 204 alone is not reported as success. The operation is read back by id, and
                // 204 is returned only when its original operationId equals the id sent. In that
                // case the journal entry moves to Committed and the owner is cleared; otherwise
                // status stays 0.
                if(reply.Status==204){var observed=await selected060.GetApiAuthOperationsByidAsync(id,flowScope060,cancellation,"Auth","Logout"); var operation=observed.Status!=200||observed.Value==null?null:observed.Value.Node.AsObject()["original"];
                    if(operation!=null&&operation.Kind!=JsonKind060.Null&&operation.AsObject()["operationId"].AsString()==id){await journal060.TransitionAsync(reply.Original,OriginalState060.Committed,JsonWrite060.Encode(operation),cancellation);response.status=204;typedOwner060=null;}
                } else {response.status=reply.Unknown?0:reply.Status;}
            } else if(path=="/api/profile/settings"){
                await Settings060(method,json,response,cancellation);
            } else if(AllowedPath(path)&&AllowedRoomMethod(path,method)){
                await Fetch(flight,origin+path,method,json,cancellation);return;
            } else {
                // Reached, for example, by GET /api/room-requests: AllowedPath accepts it but
                // AllowedRoomMethod requires POST, so the flight ends as status 0.
                throw new InvalidOperationException("typed_room_consumer_required");
            }
        } catch(Exception){response.status=0;response.body="";}
        // If eight replies already wait, this one is dropped and the Update watchdog finishes the
        // flight with status 0 after 33 seconds.
        lock(gate)if(replies.Count<8)replies.Enqueue(response);
    }
    /// <summary>
    /// Status follows the reply, with Unknown mapped to 0. EmailRequest returns only the requestId,
    /// while the other kinds return the profile summary and record its id.
    /// </summary>
    private void AuthResult060(AdapterReply060<AuthMutationReply060> reply,Reply response,string kind)
    {
        response.status=reply.Unknown?0:reply.Status; if(reply.Value==null)return; var outer=reply.Value.Node.AsObject(); var result=outer["original"].AsObject()["result"].AsObject();
        if(kind=="EmailRequest"){response.body=Encoding.UTF8.GetString(JsonWrite060.Object(new[]{"requestId",JsonWrite060.Quote(result["challengeId"].AsString())}));return;}
        // An answer whose current validity is not "Current", or a verify whose tag is not
        // "VerifyIssued", is turned into 401 with an empty body even when the server reported
        // success.
        var current=outer["current"].AsObject(); if(current["validity"].AsString()!="Current" || (kind=="EmailVerify" && result["tag"].AsString()!="VerifyIssued")){response.status=401;return;}
        var summary=current["profile"];typedOwner060=summary.AsObject()["id"].AsString();response.body=Json060(summary);
    }
    private async Task Settings060(string method,string json,Reply response,System.Threading.CancellationToken cancellation)
    {
        // Settings need an owner from an earlier profile read or auth reply, and the scope is
        // narrowed to that owner; without one the answer is 401 and no request is sent.
        if(typedOwner060==null){response.status=401;return;} HttpScope060 scope=flowScope060.ForOwner(typedOwner060);
        if(method=="GET") {var read=await selected060.GetApiProfileSettingsAsync(scope,cancellation);response.status=read.Unknown?0:read.Status;if(read.Value!=null)response.body=SettingsSnapshot060(read.Value.Node);return;}
        // Only GET and PUT are handled; any other method throws and reaches the callback as status
        // 0.
        if(method!="PUT")throw new InvalidOperationException();
        var inputs=new JsonObjectReader060(ParseLocal060(json)); inputs.Required("schemaVersion").AsInt32(2,2);string id=inputs.Required("requestId").AsString();
        JsonValue060 expectedValue=inputs.Required("expectedRevision");long expected;
        // expectedRevision may be a decimal string or a bare JSON number. NumberStyles.None
        // rejects signs, whitespace, fractions and exponents, so 7 passes while -1, 1.5 or 1e3
        // throw invalid_metadata; long.MaxValue is refused too, matching the string path's upper
        // bound of long.MaxValue-1.
        if(expectedValue.Kind==JsonKind060.String)expected=expectedValue.AsInt64Decimal(0,long.MaxValue-1);
        else if(expectedValue.Kind!=JsonKind060.Number||!long.TryParse(expectedValue.NumberLexeme,System.Globalization.NumberStyles.None,System.Globalization.CultureInfo.InvariantCulture,out expected)||expected<0||expected==long.MaxValue)throw new ContractException060("invalid_metadata");
        JsonValue060 settings=inputs.Required("settings"); inputs.Complete();
        // Rebuilds the PUT envelope from the fields just read, so exactly four keys go out:
        // schemaVersion fixed at 2, and expectedRevision always a quoted decimal string, whichever
        // form came in.
        var envelopeBytes=JsonWrite060.Object(new[]{"schemaVersion","2","requestId",JsonWrite060.Quote(id),"expectedRevision",JsonWrite060.Quote(expected.ToString(System.Globalization.CultureInfo.InvariantCulture)),"settings",Json060(settings)});
        var put=new ProfileSettingsPut060(ParseLocal060(Encoding.UTF8.GetString(envelopeBytes)));
        var saved=await selected060.PutApiProfileSettingsAsync(id,put,scope,cancellation); response.status=saved.Unknown?0:saved.Status;
        // A committed result returns its snapshot. Otherwise status becomes originalHttpStatus,
        // read with bounds 400 and 499, and the body stays empty.
        if(saved.Value!=null){var outer=saved.Value.Node.AsObject();var original=outer["original"].AsObject();if(original["resultState"].AsString()=="Committed")response.body=SettingsSnapshot060(original["committedResult"]);else response.status=original["originalHttpStatus"].AsInt32(400,499);}
    }
    /// <summary>
    /// Reduces a snapshot to schemaVersion 2, revision written as an unquoted number, and the
    /// settings value, dropping any other fields.
    /// </summary>
    private static string SettingsSnapshot060(JsonValue060 snapshot)
    {var value=snapshot.AsObject();long revision=value["revision"].AsInt64Decimal(0,long.MaxValue);return Encoding.UTF8.GetString(JsonWrite060.Object(new[]{"schemaVersion","2","revision",revision.ToString(System.Globalization.CultureInfo.InvariantCulture),"settings",Json060(value["settings"])}));}
    /// <summary>
    /// Both Request and BeginSave060 check this, so at most one flight of either kind runs at once.
    /// </summary>
    public bool Busy { get { return activeId!=0 || CampaignSaveBusy060; } }
    /// <summary>
    /// Refused while busy or when IsApiOrigin rejects the value. Only scheme, host and port are
    /// kept, so any path or query is dropped before request paths are appended.
    /// </summary>
    public bool Configure(string apiOrigin)
    {
        if(Busy||!OnlineClientContract.IsApiOrigin(apiOrigin))return false;
        Uri u=new Uri(apiOrigin); origin=u.GetLeftPart(UriPartial.Authority); return true;
    }
    /// <summary>
    /// A null json selects GET and anything else POST; RequestSettings uses PUT instead of POST.
    /// </summary>
    public bool Request(string path,string json,Action<int,string> completed)
    {
        return Request(path,json==null?"GET":"POST",json,completed);
    }
    public bool RequestSettings(string json,Action<int,string> completed)
    { return Request("/api/profile/settings",json==null?"GET":"PUT",json,completed); }
    /// <summary>
    /// Returns false without starting anything when busy, unconfigured or given no callback.
    /// </summary>
    private bool Request(string path,string method,string json,Action<int,string> completed)
    {
        if(Busy||origin==null||completed==null)return false;
        // Wraps before overflow so that ++serial yields 1; activeId therefore never becomes 0,
        // which would read as idle.
        if(serial==int.MaxValue)serial=0;
        activeId=++serial; callback=completed; began=Time.realtimeSinceStartupAsDouble;
        typedCancellation060=new CancellationTokenSource(); typedCancellation060.CancelAfter(TimeSpan.FromSeconds(32));
        // Not awaited: the result arrives only through the reply queue and Update, and RunTyped060
        // catches its own exceptions.
        RunTyped060(activeId,path,method,json,typedCancellation060.Token);
        return true;
    }
    /// <summary>
    /// Applies only to paths AllowedPath already accepted. The human-rooms collection and ticket or
    /// import paths need POST, and other human paths need GET. Capabilities, configuration and
    /// single room-request paths are GET only, and the room-requests collection is POST only. Any
    /// other allowed path, such as /api/rooms, passes with any method.
    /// </summary>
    private static bool AllowedRoomMethod(string path,string method)
    {
        if(HumanPath056(path))return string.Equals(method,path=="/api/human-rooms"||path.EndsWith("/tickets",StringComparison.Ordinal)||path.EndsWith("/import",StringComparison.Ordinal)?"POST":"GET");
        if(path=="/api/room-capabilities"||path.EndsWith("/configuration",StringComparison.Ordinal)||path.StartsWith("/api/room-requests/",StringComparison.Ordinal))return method=="GET";
        return path!="/api/room-requests"||method=="POST";
    }
    /// <summary>
    /// Accepts three fixed paths. The joinable query needs its fixed 50-character prefix and
    /// 11-character suffix, and the content-version text between them must pass
    /// TrustedRoomConfiguration.Hash.
    /// </summary>
    private static bool HumanPath056(string path)
    {
        if(path=="/api/profile/hero-progression"||path=="/api/profile/hero-progression/import"||path=="/api/human-rooms")return true;
        if(path!=null&&path.StartsWith("/api/human-rooms/joinable?contentVersion=sha256%3A",StringComparison.Ordinal)&&path.EndsWith("&protocol=2",StringComparison.Ordinal))return TrustedRoomConfiguration.Hash(path.Substring(50,path.Length-50-11));
        // Creator and ticket paths need a 36-character segment at offset 17 that IsCanonicalRoom
        // accepts, for example a tickets path of 17+36+8 = 61 characters.
        foreach(var suffix in new[]{"/creator","/tickets"})if(path!=null&&path.Length==17+36+suffix.Length&&path.StartsWith("/api/human-rooms/",StringComparison.Ordinal)&&path.EndsWith(suffix,StringComparison.Ordinal)&&OnlineClientContract.IsCanonicalRoom(path.Substring(17,36)))return true;
        return false;
    }
    private static bool AllowedPath(string path)
    {
        if(HumanPath056(path))return true;
        // When Schema2Rooms is off, the capability, room-request and configuration paths are
        // refused here, before the fixed list below can accept them; human paths were already
        // accepted above regardless.
        if(!Release055OnlineFeatures.Schema2Rooms&&(path=="/api/room-capabilities"||path=="/api/room-requests"||(path!=null&&(path.StartsWith("/api/room-requests/",StringComparison.Ordinal)||path.EndsWith("/configuration",StringComparison.Ordinal)))))return false;
        if(path=="/api/room-capabilities"||path=="/api/room-requests"||path=="/api/profile/settings" ||path=="/api/profile"||path=="/api/rooms"||
            path=="/api/auth/guest"||path=="/api/auth/logout" ||path=="/api/auth/email/request" ||path=="/api/auth/email/verify")return true;
        // "/api/room-requests/" is 19 characters, so a length of 55 leaves exactly 36 characters
        // for the room id.
        if(path!=null&&path.Length==55&&path.StartsWith("/api/room-requests/",StringComparison.Ordinal)&&
            OnlineClientContract.IsCanonicalRoom(path.Substring(19)))return true;
        // Do not route slash-wrapped segments through public helpers designed for
        // one complete room identifier.  Construct the /api/rooms/{roomId}/configuration
        // target contract directly from its fixed length and literal delimiters.
        if(path!=null&&path.Length==61&&path.StartsWith("/api/rooms/",StringComparison.Ordinal)&&
            path.EndsWith("/configuration",StringComparison.Ordinal)&&
            OnlineClientContract.IsCanonicalRoom(path.Substring(11,36)))return true;
        // Bind the ticket operation to the exact /api/rooms/{roomId}/tickets
        // contract.  Applying StartsWith("/api/rooms/") before path inspection would
        // feed an unvalidated segment such as /tickets, /configuration, or another
        // suffix directly into the room identifier predicate.
        return path!=null&&path.Length==55&&path.StartsWith("/api/rooms/",StringComparison.Ordinal)&&
            path.EndsWith("/tickets",StringComparison.Ordinal)&&
            OnlineClientContract.IsCanonicalRoom(path.Substring(11,path.Length-11-8));
    }
    /// <summary>
    /// Sends the request raw on the shared client. It reads headers first so the size can be
    /// checked before the body is downloaded.
    /// </summary>
    private async Task Fetch(int id,string url,string method,string json,System.Threading.CancellationToken token)
    {
        var result=new Reply{id=id,status=0,body=""};
        try {
            using(HttpRequestMessage request=new HttpRequestMessage(new HttpMethod(method),url)){request.Headers.TryAddWithoutValidation("X-Syvotix-Client","1");
                if(json!=null)request.Content=new StringContent(json,Encoding.UTF8,"application/json");
                using(HttpResponseMessage response=await client.SendAsync(request,HttpCompletionOption.ResponseHeadersRead,token).ConfigureAwait(false)){
                    // A declared length above 524288 is rejected up front. A missing length passes
                    // here and is bounded by the read loop.
                    if(response.Content.Headers.ContentLength>MaxResponseBytes)throw new InvalidDataException();
                    using(Stream input=await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using(MemoryStream buffer=new MemoryStream()){
                        byte[] block=new byte[8192];int read;
                        while((read=await input.ReadAsync(block,0,block.Length,token).ConfigureAwait(false))!=0){
                            // Enforces the bound while streaming, so a 600,000-byte body without
                            // Content-Length fails on the block that crosses 524,288 bytes.
                            if(buffer.Length+read>MaxResponseBytes)throw new InvalidDataException();
                            buffer.Write(block,0,read);
                        }
                        // Invalid UTF-8 throws. Status is set only after the body decodes, so any
                        // failure leaves status 0 and an empty body, while non-2xx answers arrive
                        // with their status and body.
                        result.body=new UTF8Encoding(false,true).GetString(buffer.ToArray());result.status=(int)response.StatusCode;
                    }
                }
            }
        }catch(Exception){}
        // After ConfigureAwait(false) this can run on a pool thread, which is why the enqueue is
        // locked.
        lock(gate)if(replies.Count<8)replies.Enqueue(result);
    }

    /// <summary>
    /// Lets a reply arrive as base64 JSON from outside the HTTP path. Four base64 characters decode
    /// to three bytes, so 4,194,304 characters yield at most 3,145,728 bytes.
    /// </summary>
    public void OnOnlineRest(string base64)
    {
        try {
            if(base64==null||base64.Length>4_194_304)return;
            byte[] raw=System.Convert.FromBase64String(base64);
            if(raw.Length>3_145_728)return;
            var value=JsonUtility.FromJson<Syvotix.Online.Client.OnlineClientRest.Reply>(Encoding.UTF8.GetString(raw));
            // Dropped unless it belongs to the active flight, has a status from 0 to 599, and has
            // a body of at most 524288 UTF-8 bytes; malformed input is swallowed.
            if(value==null||value.id!=activeId||value.status<0||value.status>599||value.body==null||Encoding.UTF8.GetByteCount(value.body)>MaxResponseBytes)return;
            lock (gate) if(replies.Count<8) replies.Enqueue(value);
        } catch(Exception){}
    }
    private void Update()
    {
        // Watchdog one second after the typed token cancels at 32 seconds, so the callback fires
        // with status 0 even when no reply was queued.
        if(activeId!=0&&Time.realtimeSinceStartupAsDouble-began>33)Finish(0,"");
        // Handles at most eight replies per frame, the same as the queue cap; replies for older
        // flights are dequeued and discarded.
        for(int i=0;i<8;i++) {
            Reply item; lock(gate) { if(replies.Count==0) break; item=replies.Dequeue(); }
            if(item.id==activeId&&activeId!=0) Finish(item.status,item.body);
        }
    }
    /// <summary>
    /// The callback is captured before Cancel clears it, so by the time it runs Busy is false and
    /// it can start a new Request.
    /// </summary>
    private void Finish(int status,string body){
        var target=callback; Cancel(); if(target!=null) target(status,body);
    }
    // Invalidates only the current flight.
    public void Cancel(){typedCancellation060?.Cancel();typedCancellation060?.Dispose();typedCancellation060=null;if(cancellation!=null){cancellation.Cancel();cancellation.Dispose();cancellation=null;}activeId=0;callback=null;}
    /// <summary>
    /// Also disposes the HttpClient and its cookies. The next typed request creates a fresh client,
    /// and saves cannot start before then because BeginSave060 needs a client.
    /// </summary>
    public void ClearIdentity()
    {
        CancelCampaignSave060();Cancel();ClearTypedIdentity060();client?.Dispose();client=null;
    }
    /// <summary>
    /// Destroying the component tears everything down the same way.
    /// </summary>
    private void OnDestroy() { ClearIdentity(); }
    private bool CampaignSaveBusy060 { get { return saveFlight060!=null; } }
    public ICampaignSaveHttp060 CreateCampaignSaveTransport060(Syvotix.Progression.ICampaignAccountContext context)
    { if(context==null)throw new ArgumentNullException(nameof(context));return new SaveTransport060(this,context); }
    /// <summary>
    /// Only deadlines of 15 and 2 seconds are accepted. The flight is registered before the
    /// coroutine starts, so Busy is already true when this returns.
    /// </summary>
    private bool BeginSave060(CampaignSaveHttpRequest060 request,Func<bool> current,Action<CampaignSaveHttpResponse060> complete,
        out SaveFlight060 flight,int deadlineSeconds=15)
    {
        flight=null;
        if(deadlineSeconds!=15&&deadlineSeconds!=2)return false;
        // Refused while busy, when the context is no longer current, when the origin fails
        // IsApiOrigin (as before Configure), or when the serial is exhausted.
        if(Busy||!current()||!OnlineClientContract.IsApiOrigin(origin)||saveSerial060==long.MaxValue)return false;
        if(client==null)return false;
        flight=new SaveFlight060{Serial=++saveSerial060,ContextCurrent=current,Complete=complete,DeadlineSeconds=deadlineSeconds};
        saveFlight060=flight;flight.Routine=StartCoroutine(RunSave060(request,flight));return true;
    }
    private bool CurrentSave060(SaveFlight060 flight)
    {
        // The `this` test uses Unity's destroyed-object check, so destroying the component makes
        // every flight stale; an exception from the context predicate also counts as not current.
        try{return this&&saveFlight060==flight&&flight.Serial==saveSerial060&&flight.ContextCurrent();}catch{return false;}
    }
    private System.Collections.IEnumerator RunSave060(CampaignSaveHttpRequest060 request,SaveFlight060 flight)
    {
        // Delay one frame so a caller cannot synchronously enter the transport.
        yield return null;
        // Stale before sending: the slot is released and the completion is dropped without being
        // invoked.
        if(!CurrentSave060(flight)){if(saveFlight060==flight)saveFlight060=null;flight.Complete=null;yield break;}
        CampaignSaveHttpResponse060 result=new CampaignSaveHttpResponse060{Status=0};
        flight.Cancellation=new CancellationTokenSource();
        // The deadline is enforced twice: the token cancels the send, and the polling loop below
        // also cancels on realtime overrun or when the flight goes stale.
        flight.Cancellation.CancelAfter(TimeSpan.FromSeconds(flight.DeadlineSeconds));
        var task=FetchSave060(client,origin,request,flight.Cancellation.Token);
        double began=Time.realtimeSinceStartupAsDouble;
        while(!task.IsCompleted){
            if(!CurrentSave060(flight)||Time.realtimeSinceStartupAsDouble-began>flight.DeadlineSeconds){flight.Cancellation.Cancel();break;}
            yield return null;
        }
        // Only a completed task supplies the response; an abandoned loop leaves Status 0.
        if(task.IsCompletedSuccessfully)result=task.Result;
        flight.Cancellation.Dispose();flight.Cancellation=null;
        // Stale after the exchange means no callback. Otherwise the slot is cleared before
        // invoking, so the callback can begin another save.
        if(!CurrentSave060(flight)){if(saveFlight060==flight)saveFlight060=null;flight.Complete=null;yield break;}
        saveFlight060=null;flight.Routine=null;
        var complete=flight.Complete;flight.Complete=null;complete?.Invoke(result);
    }
    /// <summary>
    /// Accepts only exactly "application/json" or "application/json; charset=utf-8", ignoring case,
    /// with no content encoding; a missing Content-Type also throws.
    /// </summary>
    private static void RequireMedia060(string media,string encoding)
    { if(!string.IsNullOrEmpty(encoding)||media==null||(!media.Equals("application/json",StringComparison.OrdinalIgnoreCase)&&!media.Equals("application/json; charset=utf-8",StringComparison.OrdinalIgnoreCase)))
            throw new InvalidDataException("Save media/encoding rejected."); }
    /// <summary>
    /// Every failure here, whether redirect, media type, size, decoding or cancellation, returns
    /// Status 0 instead of throwing.
    /// </summary>
    private static async Task<CampaignSaveHttpResponse060> FetchSave060(
        HttpClient cookieOwner,string origin,CampaignSaveHttpRequest060 request,System.Threading.CancellationToken cancellation)
    {
        using(var message=new HttpRequestMessage(new HttpMethod(request.Method),origin+request.Path))
        {
            if(request.Body!=null)
            {
                // Bodies for paths containing "/heroes/" are capped at 33,554,432 bytes and all
                // others at 67,108,864, both enforced by StrictBytes.
                byte[] exactBody=CampaignSaveRawHttpGuard060.StrictBytes(
                    request.Body,request.Path.Contains("/heroes/")?33554432:
                    67108864);
                message.Content=new ByteArrayContent(exactBody);
                message.Content.Headers.ContentType=new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            }
            // Caller headers are copied except Content-Type, which is already set on the content.
            foreach(var pair in request.Headers)
                if(pair.Key!="Content-Type")message.Headers.TryAddWithoutValidation(pair.Key,pair.Value);
            // POST requests carry an Origin header equal to the configured origin.
            if(request.Method=="POST")message.Headers.TryAddWithoutValidation("Origin",origin);
            try
            {
                using(HttpResponseMessage response=await cookieOwner.SendAsync(message,HttpCompletionOption.ResponseHeadersRead,cancellation).ConfigureAwait(false))
                {
                    // The handler does not follow redirects, so a 3xx arrives here and is
                    // rejected.
                    if((int)response.StatusCode>=300&&(int)response.StatusCode<400)throw new InvalidDataException("Save redirect rejected.");
                    RequireMedia060(response.Content.Headers.ContentType?.ToString(),response.Content.Headers.ContentEncoding.Count==0?null:string.Join(",",response.Content.Headers.ContentEncoding));
                    // Success bodies may use the full MaximumResponseBytes, while error bodies get
                    // the smaller of it and 16,384; a request allowing 1 MiB still gets 16,384
                    // bytes for a 409.
                    int bound=response.IsSuccessStatusCode?request.MaximumResponseBytes:Math.Min(request.MaximumResponseBytes,16384);
                    long? declared=response.Content.Headers.ContentLength;
                    if(declared>bound)throw new InvalidDataException("Save response content length exceeds bound.");
                    using(Stream input=await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using(MemoryStream buffer=new MemoryStream())
                    {
                        byte[] block=new byte[8192];int read;
                        while((read=await input.ReadAsync(block,0,block.Length,cancellation).ConfigureAwait(false))>0)
                        {
                            if(buffer.Length+read>bound)throw new InvalidDataException("Save response stream exceeds bound.");
                            buffer.Write(block,0,read);
                        }
                        var parsed=new CampaignSaveHttpResponse060{Status=(int)response.StatusCode,Body=CampaignSaveRawHttpGuard060.Decode(buffer.ToArray(),bound)};
                        // Metadata is decoded only for a 200 on a path TryKey recognises. Each
                        // header lookup merges response and content header values, and the
                        // validated flag is set only after DecodeMetadata returns.
                        if(parsed.Status==200&&CampaignSaveRawHttpGuard060.TryKey(request.Path,out _,out _))
                        {parsed.Metadata=CampaignSaveRawHttpGuard060.DecodeMetadata(request.Path,name=>{var values=new List<string>();IEnumerable<string> found;
                            if(response.Headers.TryGetValues(name,out found))values.AddRange(found);
                            if(response.Content.Headers.TryGetValues(name,out found))values.AddRange(found);
                            return values.ToArray();});parsed.AtomicMetadataHeadersValidated=true;}
                        return parsed;
                    }
                }
            }catch{return new CampaignSaveHttpResponse060{Status=0};}
        }
    }
    /// <summary>
    /// Releases the slot and bumps the serial so every later check in the running coroutine fails.
    /// It drops the completion, so the caller gets no callback, then cancels the token and stops
    /// the coroutine.
    /// </summary>
    private void CancelCampaignSave060()
    {
        var flight=saveFlight060;if(flight==null)return;
        saveFlight060=null;++saveSerial060;flight.Complete=null;
        flight.Cancellation?.Cancel();flight.Cancellation?.Dispose();flight.Cancellation=null;
        if(flight.Routine!=null)StopCoroutine(flight.Routine);flight.Routine=null;
    }
    internal ICampaignSaveHttp060 CreateNormalCapabilityTransport060(Func<bool> selectedIdentityCurrent)
    {
        // Throws ArgumentNullException on a null predicate.
        if(selectedIdentityCurrent==null)throw new ArgumentNullException(nameof(selectedIdentityCurrent));
        return new NormalCapabilityTransport060(this,selectedIdentityCurrent);
    }
    private sealed class SaveTransport060:ICampaignSaveHttp060{
        private readonly OnlineClientRest owner;private readonly ICampaignAccountContext context;private SaveFlight060 owned;
        public SaveTransport060(OnlineClientRest owner,ICampaignAccountContext context){this.owner=owner;this.context=context;}
        /// <summary>
        /// Online needs a live component, a configured origin and an authenticated non-guest
        /// context.
        /// </summary>
        public bool Online{get{return owner&&owner.origin!=null&&context.IsAuthenticatedNonGuest;}}
        public bool TryBegin(CampaignSaveHttpRequest060 request,Action<CampaignSaveHttpResponse060> complete){
            if(!Online||owner.Busy||complete==null){return false;}
            // Snapshots the owner and session epoch. The flight stays current only while both are
            // unchanged and the context is still non-guest, so a sign-out or account switch
            // mid-save suppresses the completion.
            Guid expectedOwner=context.Owner;long epoch=context.SessionEpoch;if(expectedOwner==Guid.Empty||epoch<=0)return false;
            CampaignSaveRawHttpGuard060.ValidateRequest(request);
            return owner.BeginSave060(request,()=>context.IsAuthenticatedNonGuest&&context.Owner==expectedOwner&&context.SessionEpoch==epoch,complete,out owned, 15);
        }
        /// <summary>
        /// Cancels only when the component's current flight is the one this transport started, so
        /// it cannot cancel another transport's save; it forgets the flight either way.
        /// </summary>
        public void CancelOwnedRequest(){if(owner&&owned!=null&&owner.saveFlight060==owned)owner.CancelCampaignSave060();owned=null;}
    }
    private sealed class NormalCapabilityTransport060:ICampaignSaveHttp060{
        private readonly OnlineClientRest owner;private readonly Func<bool> current;private SaveFlight060 owned;
        internal NormalCapabilityTransport060(OnlineClientRest owner,Func<bool> current){this.owner=owner;this.current=current;}
        public bool Online{get{try{return owner&&owner.origin!=null&&current();}catch{return false;}}}
        public bool TryBegin(CampaignSaveHttpRequest060 request,Action<CampaignSaveHttpResponse060> complete){
            // Accepts just one request shape: a GET of the capabilities path with no body, an
            // 8192-byte response limit, a completion and Online true.
            if(request==null||request.Method!="GET"||request.Path!="/api/campaign-saves060/capabilities"||request.Body!=null||
                request.MaximumResponseBytes!=8192||complete==null||!Online)return false;
            var headers=request.Headers;string client;
            // Requires exactly one header, X-Syvotix-Client set to "1", and runs the flight with
            // the 2-second deadline.
            if(headers.Count!=1||!headers.TryGetValue("X-Syvotix-Client",out client)||client!="1")return false;
            return owner.BeginSave060(request,current,complete,out owned,2);
        }
        public void CancelOwnedRequest(){if(owner&&owned!=null&&owner.saveFlight060==owned)owner.CancelCampaignSave060();owned=null;}
    }
}
}
