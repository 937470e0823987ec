/*
 * Turns a backend EvidencePending reply into an immutable receipt using a narrow JSON reader. The
 * reader accepts only a flat object of exactly seven members, each a quoted string from a
 * restricted character set or the literal false. Read checks the status, the ready flag, the hash
 * form, two UTC timestamps and two canonical GUIDs. In history mode, a bare null yields no
 * receipt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
namespace Syvotix.Online
{
    // One immutable EvidencePending receipt.  It is accepted only while the originating identity is current.
    public sealed class CampaignPendingReceipt060
    {
        public readonly Guid Operation, Intent;
        public readonly string BatchSha256;
        public readonly DateTimeOffset CreatedAt, ExpiresAt;
        internal CampaignPendingReceipt060(Guid op,Guid intent,string hash,DateTimeOffset created,DateTimeOffset expires){Operation=op;Intent=intent;BatchSha256=hash;CreatedAt=created;ExpiresAt=expires;}
        /// <summary>
        /// All five fields must be equal, including both timestamps.
        /// </summary>
        public bool Same(CampaignPendingReceipt060 r) { return r!=null&&Operation==r.Operation&&Intent==r.Intent&&BatchSha256==r.BatchSha256&&CreatedAt==r.CreatedAt&&ExpiresAt==r.ExpiresAt; }
    }
    public static class CampaignPendingReceiptCodec060
    {
        /// <summary>
        /// \G anchors each match at the given index. Values allow only letters, digits and :._+-
        /// with no escapes, numbers or nesting. Group 5 captures the separator that follows.
        /// </summary>
        private static readonly Regex Member=new Regex("\\G[ \\t\\r\\n]*\"([A-Za-z0-9]+)\"[ \\t\\r\\n]*:[ \\t\\r\\n]*(\"([A-Za-z0-9:._+-]*)\"|(false))[ \\t\\r\\n]*([,}])",RegexOptions.CultureInvariant);
        private static void Bad(){throw new InvalidDataException("Malformed immutable EvidencePending receipt");}
        public static DateTimeOffset Utc(string s)
        {
            // Only a Z or +00:00 suffix passes this early check.
            if(s==null||(!s.EndsWith("Z",StringComparison.Ordinal)&&!s.EndsWith("+00:00",StringComparison.Ordinal)))Bad();
            var formats=new List<string>{"yyyy-MM-dd'T'HH:mm:ss'Z'","yyyy-MM-dd'T'HH:mm:sszzz"};
            // Fractional seconds of one to seven digits are accepted in both suffix forms.
            for(int digits=1;digits<=7;digits++)
            { formats.Add("yyyy-MM-dd'T'HH:mm:ss."+new string('f',digits)+"'Z'"); formats.Add("yyyy-MM-dd'T'HH:mm:ss."+new string('f',digits)+"zzz"); }
            // A parsed offset other than zero is also rejected.
            DateTimeOffset value; if(!DateTimeOffset.TryParseExact(s,formats.ToArray(),CultureInfo.InvariantCulture,DateTimeStyles.AssumeUniversal,out value)||value.Offset!=TimeSpan.Zero)Bad(); return value;
        }
        public static CampaignPendingReceipt060 Read(byte[] bytes, bool history=false)
        {
            // The strict decoder throws on invalid UTF-8, and any non-ASCII character is refused
            // even when it is valid.
            if(bytes==null||bytes.Length<2||bytes.Length>8192)Bad(); string json=new UTF8Encoding(false,true).GetString(bytes); foreach(char ch in json)if(ch>127)Bad(); json=json.Trim(' ','\t','\r','\n'); if(history&&json=="null")return null; if(json.Length<2||json[0]!='{')Bad();
            int index=1; var fields=new Dictionary<string,Tuple<string,bool>>(StringComparer.Ordinal);
            // Each member must begin exactly where the previous one ended, and duplicate names
            // fail. The loop ends at the closing brace; trailing text or a member count other than
            // seven fails. An empty object fails because a member needs a name.
            Match item; do { item=Member.Match(json,index); if(!item.Success||item.Index!=index)Bad(); string name=item.Groups[1].Value; if(fields.ContainsKey(name))Bad(); fields.Add(name,new Tuple<string,bool>(item.Groups[3].Success?item.Groups[3].Value:item.Groups[4].Value,item.Groups[4].Success)); index=item.Index+item.Length; } while(item.Groups[5].Value!="}"); if(index!=json.Length||fields.Count!=7)Bad();
            // Text fails when a field is absent or holds the literal false instead of a string.
            string Text(string n){Tuple<string,bool> v;if(!fields.TryGetValue(n,out v)||v.Item2)Bad();return v.Item1;}
            // Only a non-empty lowercase D-format GUID that round-trips exactly is accepted.
            Guid Id(string n){string s=Text(n);Guid g;if(!Guid.TryParseExact(s,"D",out g)||g==Guid.Empty||g.ToString("D")!=s)Bad();return g;}
            // ready must be the literal false; the string "false" is rejected.
            if(Text("status")!="EvidencePending"||!fields.ContainsKey("ready")||!fields["ready"].Item2||fields["ready"].Item1!="false")Bad();
            // The intent must expire strictly after it was created.
            string hash=Text("batchSha256"); if(!RuntimeReadyProbeContract060.Hash(hash))Bad(); DateTimeOffset created=Utc(Text("createdAt")),expires=Utc(Text("intentExpiresAt")); if(expires<=created)Bad();
            return new CampaignPendingReceipt060(Id("operationId"),Id("intentId"),hash,created,expires);
        }
    }
}
