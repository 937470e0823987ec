/*
 * An immutable record of one applied full snapshot: its operation, room context, owner lease and
 * connection, sequence and hash, and an ordered group of 1 to 4 fighters. The constructor rejects
 * empty ids, zero counters, malformed hashes, content versions and level ids, and any group whose
 * local slots differ from their index or whose seats or receipts repeat. It clones the group, and
 * Fighters clones it again, so callers cannot reorder the stored fighters. SameCurrent compares
 * against live state and Matches against a decoded intent. CanonicalBytes writes JSON in a fixed
 * order, which Digest turns into lowercase SHA-256 hex.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Syvotix.Online {
    public sealed class CampaignEvidenceFighter060 {
        public readonly Guid Receipt; public readonly int LocalSlot,GlobalSeat; public readonly ulong AuthorityEpoch; public readonly uint ActualLife;
        public CampaignEvidenceFighter060(Guid receipt,int localSlot,int globalSeat,ulong authorityEpoch,uint actualLife){Receipt=receipt;LocalSlot=localSlot;GlobalSeat=globalSeat;AuthorityEpoch=authorityEpoch;ActualLife=actualLife;}
        /// <summary>
        /// Equal only when all five fields match; a null argument is never equal.
        /// </summary>
        public bool Same(CampaignEvidenceFighter060 other){return other!=null&&Receipt==other.Receipt&&LocalSlot==other.LocalSlot&&GlobalSeat==other.GlobalSeat&&AuthorityEpoch==other.AuthorityEpoch&&ActualLife==other.ActualLife;}
    }
    public sealed class CampaignFullEvidence060 {
        public readonly Guid Operation,Room,Owner,Lease;public readonly uint Generation,LevelEpoch,FullSequence;public readonly ulong RosterEpoch;public readonly long Connection;
        public readonly string ConfigurationHash,ContentVersion,LevelId,FullSha256;readonly CampaignEvidenceFighter060[] fighters;
        public CampaignEvidenceFighter060[] Fighters{get{return (CampaignEvidenceFighter060[])fighters.Clone();}}
        public CampaignFullEvidence060(Guid operation,Guid room,uint generation,string config,string content,string levelId,uint level,ulong roster,Guid owner,Guid lease,long connection,uint sequence,string hash,CampaignEvidenceFighter060[] group){
            if(operation==Guid.Empty||room==Guid.Empty||owner==Guid.Empty||lease==Guid.Empty||generation==0||level==0||roster==0||connection<=0||sequence==0||!Hash(config)||!Hash(hash)||!Content(content)||!Level(levelId)||group==null||group.Length<1||group.Length>4)throw new ArgumentException("Original FULL evidence context");
            // Fighter i must carry LocalSlot i; slots 0,1 with seats 2,0 pass, while seats 1,1 or
            // a repeated receipt fail.
            var seats=new System.Collections.Generic.HashSet<int>();var receipts=new System.Collections.Generic.HashSet<Guid>();for(int i=0;i<group.Length;i++){CampaignEvidenceFighter060 f=group[i];if(f==null||f.Receipt==Guid.Empty||f.LocalSlot!=i||f.GlobalSeat<0||f.GlobalSeat>3||f.AuthorityEpoch==0||f.ActualLife==0||!seats.Add(f.GlobalSeat)||!receipts.Add(f.Receipt))throw new ArgumentException("Complete ordered owner group");}
            Operation=operation;Room=room;Generation=generation;ConfigurationHash=config;ContentVersion=content;LevelId=levelId;LevelEpoch=level;RosterEpoch=roster;Owner=owner;Lease=lease;Connection=connection;FullSequence=sequence;FullSha256=hash;fighters=(CampaignEvidenceFighter060[])group.Clone();
        }
        public bool SameCurrent(Guid room,uint gen,string config,string content,string levelId,uint level,ulong roster,Guid owner,Guid lease,long connection,CampaignEvidenceFighter060[] group){
            // Compares fighters pairwise in order, so the same fighters in another order do not
            // match; Operation, FullSequence and FullSha256 are not compared here.
            if(Room!=room||Generation!=gen||ConfigurationHash!=config||ContentVersion!=content||LevelId!=levelId||LevelEpoch!=level||RosterEpoch!=roster||Owner!=owner||Lease!=lease||Connection!=connection||group==null||group.Length!=fighters.Length)return false;for(int i=0;i<fighters.Length;i++)if(!fighters[i].Same(group[i]))return false;return true;
        }
        /// <summary>
        /// Only the fields an intent carries are compared; the hash comparison is ordinal, and both
        /// sides are lowercase hex after validation.
        /// </summary>
        public bool Matches(CampaignAppliedFullIntent060 intent){return intent!=null&&Room==intent.Room&&Generation==intent.Generation&&LevelEpoch==intent.LevelEpoch&&RosterEpoch==intent.RosterEpoch&&FullSequence==intent.FullSequence&&FullSha256==intent.FullSha256&&LevelId==intent.LevelId;}
        public byte[] CanonicalBytes(){
            string G(Guid id){return id.ToString("D");}
            // The key order and compact form match the field names Read demands, and numbers use
            // the invariant culture so the bytes and digest are the same on every locale; Response
            // depends on "},\"ownerUserId\"" directly following context.
            StringBuilder b=new StringBuilder();b.Append("{\"operationId\":\"").Append(G(Operation)).Append("\",\"context\":{\"roomId\":\"").Append(G(Room)).Append("\",\"generation\":").Append(N(Generation)).Append(",\"configurationHash\":\"").Append(ConfigurationHash).Append("\",\"contentVersion\":\"").Append(ContentVersion).Append("\",\"levelId\":\"").Append(LevelId).Append("\",\"levelEpoch\":").Append(N(LevelEpoch)).Append(",\"rosterEpoch\":").Append(N(RosterEpoch)).Append("},\"ownerUserId\":\"").Append(G(Owner)).Append("\",\"leaseId\":\"").Append(G(Lease)).Append("\",\"connectionId\":").Append(N(Connection)).Append(",\"fullSequence\":").Append(N(FullSequence)).Append(",\"fullSha256\":\"").Append(FullSha256).Append("\",\"fighters\":[");
            for(int i=0;i<fighters.Length;i++){if(i>0)b.Append(',');var f=fighters[i];b.Append("{\"receiptId\":\"").Append(G(f.Receipt)).Append("\",\"localSlot\":").Append(N(f.LocalSlot)).Append(",\"globalSeat\":").Append(N(f.GlobalSeat)).Append(",\"authorityEpoch\":").Append(N(f.AuthorityEpoch)).Append(",\"actualLife\":").Append(N(f.ActualLife)).Append('}');}
            return new UTF8Encoding(false,true).GetBytes(b.Append("]}").ToString());
        }
        /// <summary>
        /// Returns 64 lowercase hex characters.
        /// </summary>
        public static string Digest(byte[] bytes){using(SHA256 sha=SHA256.Create())return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-","").ToLowerInvariant();}
        static bool Hash(string value){if(value==null||value.Length!=64)return false;foreach(char c in value)if((c<'0'||c>'9')&&(c<'a'||c>'f'))return false;return true;}
        /// <summary>
        /// "sha256:" plus 64 hex characters gives 71.
        /// </summary>
        static bool Content(string value){return value!=null&&value.Length==71&&value.StartsWith("sha256:",StringComparison.Ordinal)&&Hash(value.Substring(7));}
        /// <summary>
        /// The pattern is R, two digits with the first in 0..2, a dot, 0, then 1..3, and the
        /// two-digit number must be 1..23; "R07.02" passes, while "R24.01" and "R00.01" fail.
        /// </summary>
        static bool Level(string value){if(value==null||value.Length!=6||value[0]!='R'||value[3]!='.'||value[1]<'0'||value[1]>'2'||value[2]<'0'||value[2]>'9'||value[4]!='0'||value[5]<'1'||value[5]>'3')return false;int id=(value[1]-'0')*10+value[2]-'0';return id>=1&&id<=23;}
        internal static string N<T>(T value) where T:IFormattable{return value.ToString(null,CultureInfo.InvariantCulture);}
    }
    public sealed class CampaignFullConfirmation060 {public readonly CampaignFullEvidence060 Evidence;public readonly double EmittedAt,ConfirmedAt;internal CampaignFullConfirmation060(CampaignFullEvidence060 evidence,double emitted,double confirmed){Evidence=evidence;EmittedAt=emitted;ConfirmedAt=confirmed;}}
}
