/*
 * Parses a small private JSON request into a nonce plus campaign full evidence, and builds the
 * reply. A hand-written reader accepts only ASCII text of 2 to 8192 bytes, strings without
 * escapes, unsigned integers, objects with unique keys and arrays of up to 4 items, with at most
 * 128 nodes and depth 6. Read then requires each object to carry exactly the named fields and
 * converts them with typed helpers. The evidence constructor does the final checks, and its
 * ArgumentException becomes the same InvalidDataException. Response hashes the evidence's
 * canonical bytes and copies the context object into the reply only when accepted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Syvotix.Online {
    public sealed class CampaignAppliedProbeRequest060 { public readonly string Nonce; public readonly CampaignFullEvidence060 Batch; public CampaignAppliedProbeRequest060(string nonce,CampaignFullEvidence060 batch){Nonce=nonce;Batch=batch;} }
    public static class CampaignAppliedProbeContract060 {
        /// <summary>
        /// Every parse or shape failure ends here, so callers see one exception type and one
        /// message.
        /// </summary>
        static void Bad(){throw new InvalidDataException("Malformed private applied FULL request");}
        sealed class Node {public string Text;public bool Number;public Dictionary<string,Node> Object;public List<Node> Array;}
        sealed class Reader {
            readonly string text;int at;int nodes;
            /// <summary>
            /// The strict UTF-8 decoder throws on invalid byte sequences, and any character above
            /// 127 is refused as well; two bytes is the smallest possible object, "{}".
            /// </summary>
            public Reader(byte[] bytes){if(bytes==null||bytes.Length<2||bytes.Length>8192)Bad();text=new UTF8Encoding(false,true).GetString(bytes);foreach(char c in text)if(c>127)Bad();}
            void White(){while(at<text.Length&&(text[at]==' '||text[at]=='\t'||text[at]=='\r'||text[at]=='\n'))at++;}bool Take(char c){White();if(at<text.Length&&text[at]==c){at++;return true;}return false;}void Need(char c){if(!Take(c))Bad();}
            /// <summary>
            /// Backslashes are refused, so a string can never contain a quote and ends at the next
            /// one; control characters and content past about 256 characters also fail.
            /// </summary>
            string String(){Need('"');int s=at;while(at<text.Length){char c=text[at++];if(c=='"')return text.Substring(s,at-s-1);if(c<0x20||c=='\\'||at-s>256)Bad();}Bad();return null;}
            /// <summary>
            /// The node count covers the whole document and depth counts nesting. Duplicate keys
            /// fail. A number is 1 to 20 digits with no sign, fraction or leading zero except "0"
            /// itself. true, false and null are not accepted.
            /// </summary>
            Node Value(int depth){if(++nodes>128||depth>6)Bad();White();if(at>=text.Length)Bad();if(text[at]=='"')return new Node{Text=String()};if(Take('{')){Dictionary<string,Node> o=new Dictionary<string,Node>(StringComparer.Ordinal);if(!Take('}')){do{string k=String();Need(':');if(o.ContainsKey(k))Bad();o.Add(k,Value(depth+1));}while(Take(','));Need('}');}return new Node{Object=o};}if(Take('[')){List<Node> a=new List<Node>();if(!Take(']')){do{if(a.Count>=4)Bad();a.Add(Value(depth+1));}while(Take(','));Need(']');}return new Node{Array=a};}int s=at;while(at<text.Length&&text[at]>='0'&&text[at]<='9')at++;if(s==at||at-s>20||(at-s>1&&text[s]=='0'))Bad();return new Node{Text=text.Substring(s,at-s),Number=true};}
            /// <summary>
            /// Any text after the root value other than whitespace fails.
            /// </summary>
            public Node Read(){Node n=Value(0);White();if(at!=text.Length)Bad();return n;}
        }
        /// <summary>
        /// The count must equal the number of names and every name must be present, so both extra
        /// and missing keys fail.
        /// </summary>
        static Dictionary<string,Node> Fields(Node node,params string[] names){if(node==null||node.Object==null||node.Object.Count!=names.Length)Bad();foreach(string n in names)if(!node.Object.ContainsKey(n))Bad();return node.Object;}
        static string S(Dictionary<string,Node> f,string name){Node n=f[name];if(n.Text==null||n.Number||n.Object!=null||n.Array!=null)Bad();return n.Text;}
        /// <summary>
        /// Twenty digits can still exceed ulong; for example, 99999999999999999999 fails TryParse
        /// and is rejected.
        /// </summary>
        static ulong N(Dictionary<string,Node> f,string name){Node n=f[name];if(!n.Number||!ulong.TryParse(n.Text,NumberStyles.None,CultureInfo.InvariantCulture,out _))Bad();return ulong.Parse(n.Text,CultureInfo.InvariantCulture);}
        static uint U(Dictionary<string,Node> f,string name){ulong v=N(f,name);if(v>uint.MaxValue)Bad();return (uint)v;}
        /// <summary>
        /// Slots and seats are limited to 0..3.
        /// </summary>
        static int Seat(Dictionary<string,Node> f,string name){ulong v=N(f,name);if(v>3)Bad();return (int)v;}
        /// <summary>
        /// The string must round-trip through the lowercase "D" format, so uppercase, braced or
        /// empty GUIDs are rejected.
        /// </summary>
        static Guid G(Dictionary<string,Node> f,string name){string s=S(f,name);Guid g;if(!Guid.TryParseExact(s,"D",out g)||g==Guid.Empty||g.ToString("D")!=s)Bad();return Guid.Parse(s);}
        public static CampaignAppliedProbeRequest060 Read(byte[] bytes){
            Dictionary<string,Node> root=Fields(new Reader(bytes).Read(),"nonce","batch");string nonce=S(root,"nonce");
            if(!RuntimeReadyProbeContract060.Hash(nonce))Bad();Dictionary<string,Node> batch=Fields(root["batch"],"operationId","context","ownerUserId","leaseId","connectionId","fullSequence","fullSha256","fighters");
            // The evidence stores the connection as a long, so values above long.MaxValue are
            // refused before the cast.
            Dictionary<string,Node> c=Fields(batch["context"],"roomId","generation","configurationHash","contentVersion","levelId","levelEpoch","rosterEpoch");ulong connection=N(batch,"connectionId");if(connection>long.MaxValue)Bad();
            List<Node> fs=batch["fighters"].Array;if(fs==null||fs.Count<1||fs.Count>4)Bad();CampaignEvidenceFighter060[] g=new CampaignEvidenceFighter060[fs.Count];
            for(int i=0;i<fs.Count;i++){Dictionary<string,Node> f=Fields(fs[i],"receiptId","localSlot","globalSeat","authorityEpoch","actualLife");g[i]=new CampaignEvidenceFighter060(G(f,"receiptId"),Seat(f,"localSlot"),Seat(f,"globalSeat"),N(f,"authorityEpoch"),U(f,"actualLife"));}
            // Turns constructor rule failures, such as a bad hash, a level id or duplicate seats,
            // into the same malformed-request error.
            try{return new CampaignAppliedProbeRequest060(nonce,new CampaignFullEvidence060(G(batch,"operationId"),G(c,"roomId"),U(c,"generation"),S(c,"configurationHash"),S(c,"contentVersion"),S(c,"levelId"),U(c,"levelEpoch"),N(c,"rosterEpoch"),G(batch,"ownerUserId"),G(batch,"leaseId"),(long)connection,U(batch,"fullSequence"),S(batch,"fullSha256"),g));}catch(ArgumentException){Bad();return null;}
        }
        /// <summary>
        /// Finds the context object in the canonical text: start skips the 10 characters of
        /// "context": and end adds 1 to keep its closing brace, which works because ownerUserId
        /// always follows context. The digest covers the whole canonical batch. A refused request
        /// gets status closed and a null context.
        /// </summary>
        public static string Response(CampaignAppliedProbeRequest060 request,bool accepted){byte[] bytes=request.Batch.CanonicalBytes();string text=new UTF8Encoding(false,true).GetString(bytes);int start=text.IndexOf("\"context\":",StringComparison.Ordinal)+10;int end=text.IndexOf("},\"ownerUserId\"",StringComparison.Ordinal)+1;return "{\"nonce\":\""+request.Nonce+"\",\"batchSha256\":\""+CampaignFullEvidence060.Digest(bytes)+"\",\"status\":\""+(accepted?"accepted":"closed")+"\",\"context\":"+(accepted?text.Substring(start,end-start):"null")+"}";}
    }
}
