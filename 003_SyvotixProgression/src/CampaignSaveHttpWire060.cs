/*
 * Defines the request and response shapes exchanged with the save transport, and the serializable
 * records that JsonUtility fills from receipt and slot-list bodies. CampaignSaveJsonGuard parses a
 * JSON text completely before deserialization. It rejects malformed input, duplicate keys,
 * excessive nesting or size, non-finite numbers and any member named wallet or trustedWallet, then
 * checks the root object's member names against a required list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Syvotix.Progression
{
    public sealed class CampaignSaveHttpRequest060
    {
        public readonly string Method, Path, Body;
        public readonly int MaximumResponseBytes;
        private readonly Dictionary<string, string> headers;
        /// <summary>
        /// Returns a fresh copy on every read, so callers cannot change the headers stored in the
        /// request.
        /// </summary>
        public Dictionary<string,string> Headers { get { return new Dictionary<string,string>(headers); } }
        public CampaignSaveHttpRequest060(string method, string path, string body, int maximumResponseBytes, Dictionary<string,string> headers = null)
        { Method=method;Path=path;Body=body;MaximumResponseBytes=maximumResponseBytes;
          // The caller's dictionary is copied and the client header is set afterwards, so it
          // overwrites any value the caller supplied.
          this.headers = headers == null ? new Dictionary<string,string>() : new Dictionary<string,string>(headers);
          this.headers["X-Syvotix-Client"] = "1"; }
    }
    [Serializable] public sealed class CampaignSaveMetadata060 { public string ownerUserId,@namespace,contentVersion,format,payloadSha256,updatedAt;public int slot;public long revision,payloadBytes; }
    /// <summary>
    /// AtomicMetadataHeadersValidated is set by the transport; the adapter rejects a 200 read
    /// without it.
    /// </summary>
    public sealed class CampaignSaveHttpResponse060 { public int Status;public string Body,ContentEncoding;public CampaignSaveMetadata060 Metadata;public bool AtomicMetadataHeadersValidated; }
    [Serializable] public sealed class CampaignSaveReceipt060 { public string ownerUserId,@namespace,operationId,payloadSha256,contentVersion,format,receiptId,recordedAtUTC;public int slot;public long baseRevision,resultRevision; }
    [Serializable] public sealed class CampaignSaveSlotList060 { public string ownerUserId;public CampaignSaveMetadata060[] slots; }
    public static class CampaignSaveJsonGuard
    {
        public static void Check(string json, int maxBytes, params string[] requiredRootMembers)
        {
            // The size bound is measured in strict UTF-8 bytes, so an unpaired surrogate throws
            // instead of being counted.
            if (json == null || new UTF8Encoding(false, true).GetByteCount(json) > maxBytes) throw new System.IO.InvalidDataException("Save JSON size exceeded.");
            // Only root member names are compared. Nested objects are validated, but their names
            // are not returned.
            var reader = new Reader(json); var roots = reader.ReadRoot(); foreach (var required in requiredRootMembers) if (!roots.Contains(required)) throw new System.IO.InvalidDataException("Missing save member: " + required);
        }
        private sealed class Reader
        {
            /// <summary>
            /// at is the read position, and nodes counts every value parsed across the whole
            /// document.
            /// </summary>
            private readonly string text; private int at; private int nodes;
            public Reader(string text) { this.text=text; }
            private void Error() { throw new System.IO.InvalidDataException("Malformed, duplicate or oversized save JSON."); }
            private void White() { while(at<text.Length && (text[at]==' '||text[at]=='\r'||text[at]=='\n'||text[at]=='\t')) at++; }
            private bool Take(char c) { White();if(at<text.Length && text[at]==c){at++;return true;}return false; }
            private void Need(char c) { if(!Take(c)) Error(); }
            /// <summary>
            /// The root must be an object, and nothing but whitespace may follow it.
            /// </summary>
            public HashSet<string> ReadRoot() { White();if(at>=text.Length||text[at]!='{') Error();var roots=Object(0);White();if(at!=text.Length) Error();return roots; }
            private HashSet<string> Object(int depth) {
                // Each object level has its own ordinal key set, so duplicates are caught per
                // object. Keys over 256 characters, and wallet or trustedWallet in any letter
                // case, are refused at every depth.
                Need('{');var roots=new HashSet<string>(System.StringComparer.Ordinal);if(Take('}')) return roots;do{White();var key=String();if(key.Length>256||!roots.Add(key)||key.Equals("wallet",StringComparison.OrdinalIgnoreCase)||key.Equals("trustedWallet",StringComparison.OrdinalIgnoreCase)) Error();Need(':');Value(depth+1);}while(Take(','));Need('}');return roots;
            }
            private void Value(int depth)
            {
                // Depth counts the nesting of objects and arrays. More than 48 levels, or more
                // than 4,000,000 values in total, aborts the parse.
                if(depth>48||++nodes>4000000) Error();White();if(at>=text.Length) Error();char c=text[at];
                if(c=='{') {Object(depth);return;}
                if(c=='['){at++;if(Take(']'))return;do{Value(depth+1);}while(Take(','));Need(']');return;}
                if(c=='"'){String();return;}if(c=='t'){Literal("true");return;}if(c=='f'){Literal("false");return;}if(c=='n'){Literal("null");return;}
                // Follows the JSON number grammar: a leading zero ends the integer part, and a
                // fraction or exponent needs at least one digit. So "-0.5e+3" passes, "1." fails,
                // and in 01 the leftover 1 later breaks the structure.
                int start=at;if(c=='-')at++;if(at>=text.Length)Error();if(text[at]=='0')at++;else if(text[at]>='1'&&text[at]<='9')Digits();else Error();
                if(at<text.Length&&text[at]=='.'){at++;int fraction=at;Digits();if(fraction==at)Error();}
                if(at<text.Length&&(text[at]=='e'||text[at]=='E')){at++;if(at<text.Length&&(text[at]=='+'||text[at]=='-'))at++;int exponent=at;Digits();if(exponent==at)Error();}
                // The number text is also limited to 128 characters and must parse to a finite
                // double.
                if(at-start>128||!double.TryParse(text.Substring(start,at-start),System.Globalization.NumberStyles.Float,System.Globalization.CultureInfo.InvariantCulture,out double numeric)||double.IsNaN(numeric)||double.IsInfinity(numeric))Error();
            }
            private void Digits(){while(at<text.Length&&text[at]>='0'&&text[at]<='9')at++;}
            private void Literal(string value){if(at+value.Length>text.Length||text.Substring(at,value.Length)!=value)Error();at+=value.Length;}
            private string String() {
                Need('"');var out_=new StringBuilder();
                while(at<text.Length){char c=text[at++];if(c=='"'){string s=out_.ToString();new UTF8Encoding(false,true).GetByteCount(s);return s;}if(c<' ')Error();if(c=='\\') { if(at>=text.Length)Error();char e=text[at++];switch(e){case '"':case '/':case '\\':c=e;break;case 'b':c='\b';break;case 'f':c='\f';break;case 'n':c='\n';break;case 'r':c='\r';break;case 't':c='\t';break;case 'u':if(at+4>text.Length||!ushort.TryParse(text.Substring(at,4),System.Globalization.NumberStyles.HexNumber,System.Globalization.CultureInfo.InvariantCulture,out ushort value))throw new System.IO.InvalidDataException("Bad JSON escape.");c=(char)value;at+=4;break;default:Error();break;}}out_.Append(c);}
                Error();return null;
            }
        } }
}
