/*
 * Builds a canonical JSON text from a decision context and a roster of frozen facts ordered by
 * seat, then hashes its UTF-8 bytes through CampaignFullEvidence060.Digest. Member order is fixed
 * in code, strings use a fixed escape table, numbers use invariant formatting, and times are
 * written in UTC with trailing zero fractions trimmed. As a result, equal inputs give equal bytes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
namespace Syvotix.Online
{
    // Stable UTF-8 roster digest.  It binds the complete roster and common context.
    public static class CampaignRosterHash060
    {
        public static byte[] Bytes(CampaignDecisionContext060 context, CampaignFrozenFact060[] roster)
        {
            var b=new StringBuilder(); b.Append('{');Str("context",b);Ctx(context,b);b.Append(',');Str("roster",b);b.Append('[');bool comma=false;
            // OrderBy is stable, so facts that share a seat keep their input order.
            foreach(CampaignFrozenFact060 f in roster.OrderBy(f=>f.Seat))
            {
                if(comma)b.Append(',');comma=true;b.Append('{');
                Str("operationId",b);Id(f.Operation,b);b.Append(',');Str("context",b);Ctx(f.Context,b);b.Append(',');Str("seat",b);Num(f.Seat,b);b.Append(',');Str("role",b);Ascii(f.Role,b);b.Append(',');Str("owner",b);Id(f.Owner,b);b.Append(',');Str("lease",b);Id(f.Lease,b);b.Append(',');Str("receipt",b);Id(f.Receipt,b);b.Append(',');Str("localSlot",b);Num(f.LocalSlot,b);b.Append(',');Str("authorityEpoch",b);Num(f.AuthorityEpoch,b);b.Append(',');Str("actualLife",b);Num(f.ActualLife,b);b.Append(',');Str("connectionId",b);Num(f.Connection,b);b.Append(',');Str("fullSequence",b);Num(f.FullSequence,b);b.Append(',');Str("fullSha256",b);Ascii(f.FullSha256,b);b.Append(',');Str("appliedEvidenceIdentity",b);Ascii(f.AppliedIdentity,b);b.Append(',');Str("appliedObservedAt",b);Time(f.AppliedObservedAt,b);b.Append(',');Str("appliedExpiresAt",b);Time(f.AppliedExpiresAt,b);b.Append(',');Str("readyExpiresAt",b);Time(f.ReadyExpiresAt,b);b.Append('}');
            }
            // Every character written is ASCII, so each one becomes exactly one byte.
            b.Append("]}"); return new UTF8Encoding(false,true).GetBytes(b.ToString());
        }
        public static string Digest(CampaignDecisionContext060 context,CampaignFrozenFact060[] roster){return CampaignFullEvidence060.Digest(Bytes(context,roster));}
        /// <summary>
        /// Any non-ASCII character throws instead of being escaped.
        /// </summary>
        private static void Ascii(string s,StringBuilder b){b.Append('"');foreach(char ch in s){if(ch>127)throw new ArgumentException("ASCII hash vocabulary");
            if(ch=='\\')b.Append("\\\\");else if(ch=='\b')b.Append("\\b");else if(ch=='\t')b.Append("\\t");else if(ch=='\n')b.Append("\\n");else if(ch=='\f')b.Append("\\f");else if(ch=='\r')b.Append("\\r");else if(ch<32||ch==127||ch=='"'||ch=='`'||ch=='<'||ch=='>'||ch=='&'||ch=='\''||ch=='+')b.Append("\\u").Append(((int)ch).ToString("X4",CultureInfo.InvariantCulture));else b.Append(ch);}b.Append('"');}
        /// <summary>
        /// Invariant formatting keeps numbers free of culture-specific separators.
        /// </summary>
        private static void Str(string name,StringBuilder b){Ascii(name,b);b.Append(':');} private static void Num<T>(T value,StringBuilder b) where T:IFormattable{b.Append(value.ToString(null,CultureInfo.InvariantCulture));}
        /// <summary>
        /// The fraction is the ticks within the second, written as seven digits with trailing zeros
        /// removed. For example, 5000000 ticks becomes .5, and a whole second omits the dot. The
        /// suffix is always +00:00.
        /// </summary>
        private static void Id(Guid id,StringBuilder b){Ascii(id.ToString("D"),b);} private static void Time(DateTimeOffset value,StringBuilder b){string fraction=(value.Ticks%TimeSpan.TicksPerSecond).ToString("D7",CultureInfo.InvariantCulture).TrimEnd('0');b.Append('"').Append(value.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss",CultureInfo.InvariantCulture));if(fraction.Length>0)b.Append('.').Append(fraction);b.Append("+00:00\"");}
        /// <summary>
        /// Context members are always written in this order, both at the top level and inside every
        /// fact.
        /// </summary>
        private static void Ctx(CampaignDecisionContext060 c,StringBuilder b){b.Append('{');Str("roomId",b);Id(c.Room,b);b.Append(',');Str("generation",b);Num(c.Generation,b);b.Append(',');Str("configurationHash",b);Ascii(c.ConfigurationHash,b);b.Append(',');Str("contentVersion",b);Ascii(c.ContentVersion,b);b.Append(',');Str("levelId",b);Ascii(c.LevelId,b);b.Append(',');Str("levelEpoch",b);Num(c.LevelEpoch,b);b.Append(',');Str("rosterEpoch",b);Num(c.RosterEpoch,b);b.Append('}');}
    }
}
