/*
 * Packs a hero mission JSON string into a serializable envelope: UTF-8 bytes are gzip-compressed,
 * Base64-encoded and stored with their length and SHA-256 hex digest, and the header ties them to
 * a map index, derived map key and run id. Encoding and successful validation record a minimal
 * proof in a three-entry shared cache under one lock, letting Valid skip decompression for bodies
 * already proven. TryDecode reverses the encoding with a length-bounded inflate, rechecks length
 * and hash, then reruns the runtime version check. The remaining classes are serializable state
 * records, some with their own bounds checks and copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Syvotix.Progression
{
    // Suspended gameplay snapshot. Corrupt bodies are rejected with an error
    // and remain bounded and source-preserving.
    [Serializable] public sealed class MvpMissionSnapshot
    {
        /// <summary>
        /// Raw limit is 24 MiB (25,165,824 bytes) and compressed limit 2 MiB (2,097,152 bytes).
        /// </summary>
        public const int MaximumRawBytes = 24*1024*1024, MaximumCompressedBytes = 2*1024*1024;
        public int Version=1, MapIndex, RawBytes;
        public string MapKey, CampaignRunId, Sha256, Data;
        /// <summary>
        /// Gate serializes all access to Verified, which every instance shares.
        /// </summary>
        private static readonly object Gate=new object();
        private static readonly List<MvpMissionSnapshot> Verified=new List<MvpMissionSnapshot>();
        public static MvpMissionSnapshot Encode(string json,int map,string mapKey,string runId)
        {
            return EncodeVersion(json,map,mapKey,runId,1);
        }
        public static MvpMissionSnapshot EncodeSuccessor(string json,int map,string mapKey,
            string runId,PortalSaveCatalog060 catalog,string expectedContentVersion)
        {
            // Successor (version 2) bodies are encoded only when the supplied catalog's
            // ContentVersion equals the expected string; a null catalog is rejected too.
            if (catalog==null || catalog.ContentVersion!=expectedContentVersion)
                throw new InvalidDataException("Current reviewed successor catalogue required.");
            return EncodeVersion(json,map,mapKey,runId,2);
        }
        private static MvpMissionSnapshot EncodeVersion(string json,int map,string mapKey,
            string runId,int version)
        {
            if (json==null) throw new ArgumentNullException("json");
            CampaignSaveFormatSuccessor060.RequireHeroRuntimeVersion(json,version);
            // Strict UTF-8 without a byte-order mark: unpaired surrogates throw instead of being
            // replaced, so decoding later reproduces the same bytes and hash.
            Encoding encoding=new UTF8Encoding(false,true);
            byte[] raw=encoding.GetBytes(json);
            // Empty JSON is rejected as well as oversize input.
            if (raw.Length<1 || raw.Length>MaximumRawBytes)
                throw new InvalidDataException("Hero mission exceeds the bounded snapshot limit.");
            byte[] compressed;
            using (MemoryStream memory=new MemoryStream())
            {
                // The gzip stream is disposed before ToArray so its final block and trailer are
                // flushed; leaveOpen true keeps memory readable afterwards.
                using (GZipStream gzip=new GZipStream(memory,CompressionLevel.Optimal,true)) gzip.Write(raw,0,raw.Length);
                compressed=memory.ToArray();
            }
            if (compressed.Length>MaximumCompressedBytes)
                throw new InvalidDataException("Compressed hero mission exceeds the bounded snapshot limit.");
            MvpMissionSnapshot value=new MvpMissionSnapshot{Version=version,MapIndex=map,MapKey=mapKey,
                CampaignRunId=runId,RawBytes=raw.Length,Sha256=Hash(raw),
                Data=Convert.ToBase64String(compressed)};
            // Checked after construction so map range, key format and run id pass the same rule
            // used when loading.
            if (!value.HeaderValid(map,runId)) throw new InvalidDataException("Hero mission identity is invalid.");
            lock(Gate){Remember(value);}
            return value;
        }
        private bool HeaderValid(int map,string runId)
        {
            return (Version==1 || Version==2) &&
                MapIndex==map && map>=0 && map<69 &&
                MapKey=="R"+(map/3+1).ToString("00")+"."+((map%3)+1).ToString("00") &&
                Guid.TryParseExact(CampaignRunId,"N",out Guid _) && CampaignRunId==runId &&
                RawBytes>0 && RawBytes<=MaximumRawBytes && Sha256!=null && Sha256.Length==64 &&
                Data!=null && Data.Length>0 && Data.Length<=((MaximumCompressedBytes+2)/3)*4;
        }
        public bool Valid(int map,string runId)
        {
            if (!HeaderValid(map,runId)) return false;
            lock(Gate)
            {
                // A cached proof matches on version, length, digest and body text; map and run
                // were already checked by HeaderValid above.
                foreach(MvpMissionSnapshot proof in Verified)
                    if(proof.Version==Version && proof.RawBytes==RawBytes && proof.Sha256==Sha256 && proof.Data==Data)
                        return true;
                // Decoding runs inside the lock, so concurrent validations wait, and only a
                // successful decode is remembered.
                string decoded,error; if(!TryDecode(out decoded,out error)) return false;
                Remember(this);
            }
            return true;
        }
        private static void Remember(MvpMissionSnapshot value)
        {
            // Oldest-first eviction keeps at most three proofs.
            if(Verified.Count==3) Verified.RemoveAt(0);
            // Only the fields compared in Valid are copied, so the cache holds no map or run
            // identity.
            Verified.Add(new MvpMissionSnapshot{Version=value.Version,RawBytes=value.RawBytes,
                Sha256=value.Sha256,Data=value.Data});
        }
        public bool TryDecode(out string json,out string error)
        {
            json=null; error=null;
            try
            {
                // Uses the snapshot's own map and run, so this checks internal consistency rather
                // than which map the caller expects.
                if(!HeaderValid(MapIndex,CampaignRunId))
                    throw new InvalidDataException("Unsupported or damaged hero mission envelope; source preserved.");
                byte[] compressed=Convert.FromBase64String(Data);
                if(compressed.Length>MaximumCompressedBytes) throw new InvalidDataException("Hero mission compressed length is invalid.");
                byte[] raw;
                using(MemoryStream input=new MemoryStream(compressed))
                using(GZipStream gzip=new GZipStream(input,CompressionMode.Decompress))
                using(MemoryStream output=new MemoryStream())
                {
                    byte[] buffer=new byte[8192]; int count;
                    while((count=gzip.Read(buffer,0,buffer.Length))>0)
                    {
                        // Stops inflating as soon as output would pass the declared length,
                        // bounding memory when a small body expands hugely.
                        if(output.Length+count>RawBytes) throw new InvalidDataException("Hero mission decompression length mismatch.");
                        output.Write(buffer,0,count);
                    }
                    raw=output.ToArray();
                }
                // A shorter stream or a different digest is rejected; the snapshot's own fields
                // are left unchanged on every failure.
                if(raw.Length!=RawBytes || Hash(raw)!=Sha256)
                    throw new InvalidDataException("Hero mission checksum or length differs; source preserved.");
                json=new UTF8Encoding(false,true).GetString(raw);
                CampaignSaveFormatSuccessor060.RequireHeroRuntimeVersion(json,Version);
                return true;
            }
            catch(Exception exception)
            when(exception is IOException || exception is InvalidDataException || exception is ArgumentException ||
                 exception is FormatException || exception is InvalidOperationException)
            { error=exception.Message; return false; }
        }
        private static string Hash(byte[] value)
        { using(SHA256 sha=SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(value)).Replace("-","").ToLowerInvariant(); }
    }

    // Minimal suspended opponent state.
    [Serializable] public sealed class MvpEnemyTacticalState
    {
        public int Mode;
        public float Remaining,DecisionRemaining,ReportRemaining,ObservationAge,HoldRemaining;
        public bool HasObservation;
        public Vector2 Goal,Observed,CoverFeet;
        public string AllyId;
        /// <summary>
        /// Tactical timers are limited to 0..60, tighter than the action state's 0..3600.
        /// </summary>
        private static bool Clock(float value)
        { return float.IsFinite(value) && value>=0f && value<=60f; }
        private static bool Point(Vector2 value)
        { return float.IsFinite(value.x) && float.IsFinite(value.y); }
        public bool IsValid()
        {
            return Mode>=0 && Mode<=3 && Clock(Remaining) && Clock(DecisionRemaining) &&
                Clock(ReportRemaining) && Clock(ObservationAge) && Clock(HoldRemaining) &&
                Point(Goal) && Point(Observed) && Point(CoverFeet) &&
                (AllyId==null || AllyId.Length<=64) &&
                (Mode==0 || Remaining>0f) &&
                (HasObservation || Observed==Vector2.zero);
        }
        public bool IsEmpty()
        {
            return Mode==0 && Remaining==0f && DecisionRemaining==0f && ReportRemaining==0f &&
                ObservationAge==0f && HoldRemaining==0f && !HasObservation &&
                Goal==Vector2.zero && Observed==Vector2.zero && CoverFeet==Vector2.zero &&
                string.IsNullOrEmpty(AllyId);
        }
        /// <summary>
        /// A shallow copy suffices because every field is a value type or a string.
        /// </summary>
        public MvpEnemyTacticalState Clone()
        { return (MvpEnemyTacticalState)MemberwiseClone(); }
    }

    [Serializable] public sealed class MvpNpcResourceState
    {
        public int Level;
        public string UserId;
        public string CatalogId;
        public int Supplies, Tools, MischiefRemaining, ActionSequence;
        public string[] TradedIds=Array.Empty<string>();

        /// <summary>
        /// TradedIds gets a fresh array, with null turned into empty, so edits to the clone's array
        /// do not reach the source.
        /// </summary>
        public MvpNpcResourceState Clone()
        {
            return new MvpNpcResourceState{Level=Level,UserId=UserId,CatalogId=CatalogId,
                Supplies=Supplies,Tools=Tools,MischiefRemaining=MischiefRemaining,
                ActionSequence=ActionSequence,TradedIds=(string[])(TradedIds??Array.Empty<string>()).Clone()};
        }
        private static bool Key(string value)
        { return !string.IsNullOrWhiteSpace(value) && value.Length<=64; }
        public bool Valid()
        {
            return Level>=0 && Level<69 &&
                Key(UserId) && Key(CatalogId) && CatalogId.StartsWith("NPC_",StringComparison.Ordinal) &&
                Supplies>=0 && Supplies<=100 &&
                Tools>=0 && Tools<=100 &&
                MischiefRemaining>=0 && MischiefRemaining<=3 && ActionSequence>=0 && ActionSequence<=1000000 &&
                TradedIds!=null && TradedIds.Length<=256 &&
                Array.TrueForAll(TradedIds,Key) &&
                new HashSet<string>(TradedIds,StringComparer.Ordinal).Count==TradedIds.Length;
        }
    }

    /// <summary>
    /// This and the following classes hold data only and define no validation or cloning.
    /// </summary>
    [Serializable] public sealed class MvpResourceInventory
    {
        public string OwnerId;
        public int Materials, Parts, Coins, DeathSequence;
    }

    [Serializable] public sealed class MvpResourceDrop
    {
        public string Id, MapKey; public MvpResourceKind Kind; public int Amount, WeaponKind;
        public UnityEngine.Vector2 Position, Velocity;
        public bool HasWeaponState;
        public string OwnerId; public int Magazine, Reserve; public float ReloadRemaining, ShotRemaining;
    }

    [Serializable] public sealed class MvpBuiltBlock
    {
        public string MapKey, Material;
        public int X, Y, Cost;
        public string Id; public float Health; public bool Destroyed;
    }

    [Serializable] public sealed class MvpResourceSourceState
    {
        public string Id, MapKey;
        public float Health;
        public UnityEngine.Vector2 Position;
    }
}
