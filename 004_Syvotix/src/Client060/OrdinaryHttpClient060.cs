/*
 * Builds and sends JSON API requests to one fixed origin. HttpRoute060 holds per-route metadata: a
 * path pattern with at most one id placeholder, request and response schema names, byte and depth
 * limits, header flags and a map from status code to response schema. HttpRequest060 validates
 * method, path and headers in its constructor, and both request and response copy their byte
 * arrays on the way in and out. NativeCookieTransport060 sends through a cookie-keeping HttpClient
 * and turns timeouts, transport errors and any response it will not accept into a status-0
 * TransportUnknown result instead of throwing. OrdinaryHttpGate060 limits concurrency to 8, and
 * callers pair AcquireAsync with Release.
 */
using System;using System.Collections.Generic;using System.Collections.ObjectModel;using System.Globalization;using System.IO;using System.Net;using System.Net.Http;using System.Net.Http.Headers;using System.Threading;using System.Threading.Tasks;using Syvotix.Contracts060;

namespace Syvotix.Client060
{
 public sealed class HttpRoute060
 {
  public readonly string Family,Method,Pattern,RequestSchema,Kind;public readonly int RequestBytes,ResponseBytes,QueryBytes,Depth;
  public readonly bool Csrf,OperationHeader,FamilyHeader,KindHeader;internal readonly IReadOnlyDictionary<int,string> Responses;
  /// <summary>
  /// The responses map is copied, so later changes to the caller's dictionary do not reach the
  /// route.
  /// </summary>
  internal HttpRoute060(string family,string method,string path,string requestSchema,string kind,int requestBytes,int responseBytes,int queryBytes,int depth,bool csrf,bool operation,bool familyHeader,bool kindHeader,Dictionary<int,string> responses){Family=family;Method=method;Pattern=path;RequestSchema=requestSchema;Kind=kind;RequestBytes=requestBytes;ResponseBytes=responseBytes;QueryBytes=queryBytes;Depth=depth;Csrf=csrf;OperationHeader=operation;FamilyHeader=familyHeader;KindHeader=kindHeader;Responses=new Dictionary<int,string>(responses);}
  /// <summary>
  /// Only the first {...} placeholder is replaced, and the id goes through ContractDomains060.Uuid
  /// first. Passing an id to a pattern without a placeholder throws ArgumentException.
  /// </summary>
  public string Expand(string id=null){int hole=Pattern.IndexOf('{');if(hole<0){if(id!=null)throw new ArgumentException();return Pattern;}ContractDomains060.Uuid(id);int close=Pattern.IndexOf('}',hole);return Pattern.Substring(0,hole)+id+Pattern.Substring(close+1);}
  /// <summary>
  /// A status the route does not list throws invalid_metadata, not a transport error.
  /// </summary>
  public string ResponseSchema(int status){string result;if(!Responses.TryGetValue(status,out result))throw new ContractException060("invalid_metadata");return result;}
  public static string SearchPath(RoomSearchQuery060 query)
  {
   // The text after "sha256:" is checked with ContractDomains060.Sha256. Up to 6 game kinds are
   // sorted ordinally, and duplicates are rejected. Because of the sort, ["b","a"] and ["a","b"]
   // produce the same path. groupSlots must be 1–4 and pageSize 1–64.
   var reader=new JsonObjectReader060(query.Node);string version=reader.Required("contentVersion").AsString();string requirements=reader.Required("requirementsHash").AsString();if(!version.StartsWith("sha256:",StringComparison.Ordinal))throw new ContractException060("invalid_request");ContractDomains060.Sha256(version.Substring(7));var kinds=reader.Required("gameKinds").AsArray(6);string[] set=new string[kinds.Count];for(int i=0;i<set.Length;i++)set[i]=kinds[i].AsString();Array.Sort(set,StringComparer.Ordinal);for(int i=1;i<set.Length;i++)if(set[i]==set[i-1])throw new ContractException060("invalid_request");int slots=reader.Required("groupSlots").AsInt32(1,4);int size=reader.Required("pageSize").AsInt32(1,64);string visibility=reader.Required("visibility").AsString();var cursor=reader.Nullable("cursor");reader.Complete();
   // Game kinds are joined with commas without escaping. The cursor is appended only when present.
   // The query after '?' is limited to 2048 UTF-8 bytes, and a longer one throws
   // body_limit_exceeded.
   string path="/api/human-rooms/joinable?contentVersion="+Uri.EscapeDataString(version)+"&requirementsHash="+Uri.EscapeDataString(requirements)+"&gameKinds="+string.Join(",",set)+"&groupSlots="+slots.ToString(CultureInfo.InvariantCulture)+"&visibility="+Uri.EscapeDataString(visibility)+"&pageSize="+size.ToString(CultureInfo.InvariantCulture);if(cursor!=null)path+="&cursor="+Uri.EscapeDataString(ContractDomains060.Token(cursor.AsString(),1,1024,"_-"));if(System.Text.Encoding.UTF8.GetByteCount(path.Substring(path.IndexOf('?')+1))>2048)throw new ContractException060("body_limit_exceeded");return path;
  }
 }
 public sealed class HttpRequest060
 {
  public readonly string Method,Path;public readonly int ResponseByteLimit,DeadlineMilliseconds;readonly byte[] body;
  /// <summary>
  /// Body returns a fresh copy on each read, so callers cannot change the stored bytes.
  /// </summary>
  internal readonly IReadOnlyDictionary<string,string> Headers;internal byte[] Body{get{return body==null?null:(byte[])body.Clone();}}
  public HttpRequest060(string method,string path,byte[] exactBody,IDictionary<string,string> headers,int responseBytes,int deadlineMilliseconds)
  {
   // The path must start with "/api/" and must not contain '#', '\\', "..", CR or LF. Only GET,
   // POST and PUT are allowed, and GET must have no body. The response limit and deadline must
   // both be at least 1.
   if(path==null||!path.StartsWith("/api/",StringComparison.Ordinal)||path.Contains("#")||path.Contains("\\")||path.Contains("..")||path.Contains("\r")||path.Contains("\n"))throw new ArgumentException("invalid_request");if((method!="GET"&&method!="POST"&&method!="PUT")||responseBytes<1||deadlineMilliseconds<1)throw new ArgumentException("invalid_request");if(method=="GET"&&exactBody!=null)throw new ArgumentException("invalid_request");
   // Only the five X-Syvotix headers are allowed, each at most 128 characters with no CR or LF.
   // X-Syvotix-Client must be exactly "1".
   Method=method;Path=path;body=exactBody==null?null:(byte[])exactBody.Clone();var safe=new Dictionary<string,string>(StringComparer.Ordinal);foreach(var header in headers){if(header.Key!="X-Syvotix-Client"&&header.Key!="X-Syvotix-CSRF"&&header.Key!="X-Syvotix-Operation"&&header.Key!="X-Syvotix-Operation-Family"&&header.Key!="X-Syvotix-Operation-Kind")throw new ArgumentException("invalid_request");if(header.Value==null||header.Value.IndexOf('\r')>=0||header.Value.IndexOf('\n')>=0||header.Value.Length>128)throw new ArgumentException("invalid_request");safe.Add(header.Key,header.Value);}string client;if(!safe.TryGetValue("X-Syvotix-Client",out client)||client!="1")throw new ArgumentException("invalid_request");Headers=safe;ResponseByteLimit=responseBytes;DeadlineMilliseconds=deadlineMilliseconds;
  }
 }
 public sealed class HttpResponse060
 {
  /// <summary>
  /// Status is 0 when TransportUnknown is set. BodyBytes returns a copy on each read.
  /// </summary>
  public readonly int Status;public readonly bool TransportUnknown;readonly byte[] bytes;public byte[] BodyBytes{get{return (byte[])bytes.Clone();}}
  /// <summary>
  /// A null body is stored as an empty array.
  /// </summary>
  public HttpResponse060(int status,byte[] body,bool unknown=false){Status=status;bytes=body==null?new byte[0]:(byte[])body.Clone();TransportUnknown=unknown;}
  public static HttpResponse060 Unknown(){return new HttpResponse060(0,null,true);}
 }
 public static class OrdinaryHttpGate060
 {
  /// <summary>
  /// At most 8 holders at a time. Releasing more than was acquired throws SemaphoreFullException
  /// once the count would pass 8.
  /// </summary>
  static readonly SemaphoreSlim gate=new SemaphoreSlim(8,8);
  public static Task AcquireAsync(CancellationToken cancellation){return gate.WaitAsync(cancellation);}public static void Release(){gate.Release();}
 }
 /// <summary>Owns or borrows one cookie-holding HttpClient.</summary>
 public sealed class NativeCookieTransport060 : IHttpCookieTransport060,IDisposable
 {
  readonly HttpClient client;readonly Uri origin;readonly bool ownsClient;
  /// <summary>
  /// Only the exact default origin is accepted. Redirects are off, so 3xx responses come back as
  /// ordinary results. The client timeout is infinite because each request enforces its own
  /// deadline through a cancellation token.
  /// </summary>
  public NativeCookieTransport060(string apiOrigin="https://syvotix.ru"){if(apiOrigin!="https://syvotix.ru")throw new ArgumentException("origin_denied");origin=new Uri(apiOrigin);ownsClient=true;var h=new HttpClient(new HttpClientHandler{UseCookies=true,CookieContainer=new CookieContainer(),AllowAutoRedirect=false});h.Timeout=System.Threading.Timeout.InfiniteTimeSpan;client=h;}
  /// <summary>
  /// A borrowed client is not disposed by this transport, and the origin stays fixed.
  /// </summary>
  public NativeCookieTransport060(HttpClient privateCookieOwner){client=privateCookieOwner??throw new ArgumentNullException("privateCookieOwner");origin=new Uri("https://syvotix.ru");ownsClient=false;}
  public async Task<HttpResponse060> SendAsync(HttpRequest060 request,CancellationToken cancellation)
  {
   // The linked token fires on caller cancellation or on the deadline. ResponseHeadersRead leaves
   // the body unread, so it can be read under a size limit. Cancellation, HttpRequestException and
   // IOException all become Unknown.
   using(var deadline=CancellationTokenSource.CreateLinkedTokenSource(cancellation)){deadline.CancelAfter(request.DeadlineMilliseconds);try{using(var message=new HttpRequestMessage(new HttpMethod(request.Method),new Uri(origin,request.Path))){message.Headers.TryAddWithoutValidation("Origin","https://syvotix.ru");foreach(var header in request.Headers)message.Headers.TryAddWithoutValidation(header.Key,header.Value);byte[] exact=request.Body;if(exact!=null){message.Content=new ByteArrayContent(exact);message.Content.Headers.ContentType=new MediaTypeHeaderValue("application/json"){CharSet="utf-8"};}using(var response=await client.SendAsync(message,HttpCompletionOption.ResponseHeadersRead,deadline.Token).ConfigureAwait(false)){
    // A status outside 200–599, a declared length over the limit or any content encoding gives
    // Unknown. A 204 skips the content-type check. Any other body must be application/json with
    // utf-8 or no charset. With a limit of 10000, the second 8192-byte block brings the total to
    // 16384, so the read stops with Unknown.
    if(response.StatusCode<HttpStatusCode.OK||(int)response.StatusCode>599)return HttpResponse060.Unknown();if(response.Content.Headers.ContentLength>request.ResponseByteLimit||response.Content.Headers.ContentEncoding.Count!=0)return HttpResponse060.Unknown();if(response.StatusCode==HttpStatusCode.NoContent)return new HttpResponse060(204,new byte[0],false);MediaTypeHeaderValue type=response.Content.Headers.ContentType;if(type==null||type.MediaType!="application/json"||(type.CharSet!=null&&!string.Equals(type.CharSet,"utf-8",StringComparison.OrdinalIgnoreCase)))return HttpResponse060.Unknown();using(Stream input=await response.Content.ReadAsStreamAsync().ConfigureAwait(false))using(var retained=new MemoryStream()){var block=new byte[8192];int count;while((count=await input.ReadAsync(block,0,block.Length,deadline.Token).ConfigureAwait(false))!=0){if(retained.Length+count>request.ResponseByteLimit)return HttpResponse060.Unknown();retained.Write(block,0,count);}return new HttpResponse060((int)response.StatusCode,retained.ToArray(),false);}
   }}}catch(OperationCanceledException){return HttpResponse060.Unknown();}catch(HttpRequestException){return HttpResponse060.Unknown();}catch(IOException){return HttpResponse060.Unknown();}}
  }public void Dispose(){if(ownsClient)client.Dispose();}
 }
}
