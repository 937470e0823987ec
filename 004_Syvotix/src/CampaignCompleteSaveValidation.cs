/*
 * Validates campaign save payloads for the heroes and conquest campaigns, reading the JSON with
 * JsonUtility and throwing InvalidDataException at the first mismatch. TryValidateExact checks the
 * raw format first, then sends the older heroes-run-v5, invaders-conquest-v1 and invaders-iron-v2
 * formats to CampaignCompleteSaveValidation. For other formats it requires a run id and a matching
 * catalogue, then checks heroes schema 6 or conquest schema 2/3 payloads. TryValidateLocalExact
 * accepts only the three newer formats and labels each payload a metadata transition or a full
 * checkpoint, calling TryValidateExact for the latter. Both Try methods turn any exception into an
 * error message and false. Both classes share one Iron rule: Iron mode cannot be dropped, and an
 * Iron run must keep every lost hero that the trusted copy records.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Syvotix.Progression;
namespace Syvotix
{
    public static class CampaignCompleteSaveSuccessor060
    {
        /// <summary>
        /// Returns true with error null on success. On failure it returns false and error holds the
        /// raw-format message or the text of whichever exception was thrown, including exceptions
        /// from the older-format validators.
        /// </summary>
        public static bool TryValidateExact(string campaign,string wireFormat,string payloadJson,string expectedContentVersion,PortalSaveCatalog060 catalog,MvpRunState trustedHeroesCurrent,ConquestRunState trustedInvadersCurrent,out string error)
        {
            error=null;
            try
            {
                if(!CampaignSaveFormatSuccessor060.TryValidateRawFormat(campaign,wireFormat,payloadJson,out error))return false;
                // On the older format paths catalog and expectedContentVersion are never
                // consulted, and the older validators report failure only by throwing.
                if(wireFormat=="heroes-run-v5"){CampaignCompleteSaveValidation.Heroes(payloadJson,trustedHeroesCurrent);return true;}
                if(wireFormat=="invaders-conquest-v1" || wireFormat=="invaders-iron-v2"){CampaignCompleteSaveValidation.Invaders(payloadJson,trustedInvadersCurrent);return true;}
                // The run id must be readable before any typed parsing, and id is reused below as
                // an out target.
                string id; if(!CampaignSaveFormatSuccessor060.TryReadExactRunId(campaign,payloadJson,out id))throw new InvalidDataException("Successor exact original run identity required");
                // The catalogue is fixed to the expected content version here, and catalog.Matches
                // then ties the file's own content version and hash to that catalogue.
                if(catalog==null || catalog.ContentVersion!=expectedContentVersion)throw new InvalidDataException("Current exact source-bound successor catalogue required");
                if(campaign=="heroes")
                {
                    // The guard runs on the raw text before deserialising, so FromJson only sees
                    // payloads that passed it, with a bound of 32<<20 (33,554,432).
                    CampaignTypedSaveGuard060.Check(payloadJson,typeof(HeroesFile),32<<20);
                    HeroesFile v=JsonUtility.FromJson<HeroesFile>(payloadJson);
                    // Unlike the older schema 5 path, the embedded mission snapshot must carry
                    // Version 2.
                    if(v==null || v.schemaVersion!=6 || v.kind!="run" || !catalog.Matches(v.contentVersion,v.portalCatalogSha256) || !CampaignAccountJournalCodec.ValidRun(v.run) || v.run.MissionSnapshot==null || v.run.MissionSnapshot.Version!=2)throw new InvalidDataException("Complete source-bound heroes6 required");
                    string mission;
                    if(!v.run.MissionSnapshot.TryDecode(out mission,out id))throw new InvalidDataException("Invalid successor mission envelope");
                    CampaignTypedSaveGuard060.Check(mission,typeof(HeroMissionRuntimeSnapshot),24<<20);
                    HeroMissionRuntimeSnapshot m=JsonUtility.FromJson<HeroMissionRuntimeSnapshot>(mission);
                    // The width and height passed to Valid come from the decoded snapshot's own
                    // World and are checked together with the run state.
                    if(m==null || m.World==null || m.Version!=2 || !m.Valid(v.run,m.World.width,m.World.height))throw new InvalidDataException("Invalid complete successor hero world");
                    // The Iron comparison comes last, so it only runs on a run that is
                    // structurally valid.
                    IronBarrier(v.run,trustedHeroesCurrent);
                }
                else
                {
                    CampaignTypedSaveGuard060.Check(payloadJson,typeof(InvadersFile),64<<20);
                    InvadersFile v=JsonUtility.FromJson<InvadersFile>(payloadJson);
                    // The required SchemaVersion depends on mode: an Iron campaign needs 3 and any
                    // other mode needs 2, so an Iron state in a schema 2 file is rejected.
                    // State.Valid() is evaluated before State.Campaign.Mode is read.
                    if(v==null || v.State==null || v.Kind!="conquest-campaign" || v.RuntimeVersion!=2 || !catalog.Matches(v.ContentVersion,v.PortalCatalogSha256) || !v.State.Valid() || v.SchemaVersion!=(v.State.Campaign.Mode==MvpLifeMode.Iron?3:2))throw new InvalidDataException("Complete source-bound conquest2/iron3 required");
                    // The current world is checked in a fixed order: native snapshot, then
                    // geometry header against the campaign, then actor identity against the state.
                    ConquestRuntimeSnapshot cur=Runtime(v.RuntimeJson,v.State.CurrentMap);Geometry(cur,v.State.Campaign);ConquestIdentity(cur,v.State);
                    if(string.IsNullOrEmpty(cur.EntryStateJson)||string.IsNullOrEmpty(cur.EntryRuntimeJson))throw new InvalidDataException("Full conquest entry checkpoint required");
                    CampaignTypedSaveGuard060.Check(cur.EntryStateJson,typeof(ConquestRunState),8<<20);ConquestRunState entry=JsonUtility.FromJson<ConquestRunState>(cur.EntryStateJson);
                    // The entry state must share the current map, run id and mode, so an entry
                    // checkpoint from another run or mode cannot be attached.
                    if(entry==null || !entry.Valid() || entry.CurrentMap!=v.State.CurrentMap || entry.Campaign.CampaignRunId!=v.State.Campaign.CampaignRunId || entry.Campaign.Mode!=v.State.Campaign.Mode)throw new InvalidDataException("Entry campaign context mismatch");
                    // The entry runtime is parsed against the current state's map index, but
                    // geometry and identity are checked against the entry state's own campaign.
                    ConquestRuntimeSnapshot er=Runtime(cur.EntryRuntimeJson,v.State.CurrentMap);Geometry(er,entry.Campaign);ConquestIdentity(er,entry);
                    // This keeps entry checkpoints to one level of nesting.
                    if(!string.IsNullOrEmpty(er.EntryStateJson)||!string.IsNullOrEmpty(er.EntryRuntimeJson))throw new InvalidDataException("Recursive entry rejected");
                    // The current and entry campaigns are both held against the same trusted
                    // campaign, so neither can roll back a recorded Iron loss.
                    IronBarrier(v.State.Campaign,trustedInvadersCurrent!=null?trustedInvadersCurrent.Campaign:null);IronBarrier(entry.Campaign,trustedInvadersCurrent!=null?trustedInvadersCurrent.Campaign:null);
                    // Actors with a negative slot are skipped. Any slotted actor in either world
                    // that the state marks as permanently lost rejects the save.
                    if(v.State.Campaign.Mode==MvpLifeMode.Iron)foreach(var a in cur.Actors.Concat(er.Actors)) if(a.Slot>=0 && v.State.IsParticipantPermanentlyLost(a.Slot))throw new InvalidDataException("Lost Iron actor in successor checkpoint");
                }
                return true;
            }catch(Exception e){error=e.Message;return false;}
        }

        /// <summary>
        /// kind starts as MetadataTransition and becomes FullCheckpoint only after a native payload
        /// passes TryValidateExact, so it is meaningful only when the method returns true.
        /// </summary>
        internal static bool TryValidateLocalExact(string campaign, string wireFormat, string payloadJson, string expectedContentVersion, PortalSaveCatalog060 catalog, MvpRunState trustedHeroesCurrent, ConquestRunState trustedInvadersCurrent, out PortalSuccessorLocalWriteKind060 kind, out string error)
        {
            kind = PortalSuccessorLocalWriteKind060.MetadataTransition; error = null;
            try
            {
                // The older wire formats are rejected here, whereas TryValidateExact sends them to
                // the older validators.
                if(wireFormat!="heroes-run-v6" && wireFormat!="invaders-conquest-v2" && wireFormat!="invaders-iron-v3") throw new InvalidDataException("Owned local successor format required");
                if(!CampaignSaveFormatSuccessor060.TryValidateRawFormat(campaign,wireFormat,payloadJson,out error)) return false;
                string id;
                if(!CampaignSaveFormatSuccessor060.TryReadExactRunId(campaign,payloadJson,out id) || catalog==null || catalog.ContentVersion!=expectedContentVersion) throw new InvalidDataException("Exact local run/source catalogue required");
                bool native;
                if(campaign=="heroes")
                {
                    CampaignTypedSaveGuard060.Check(payloadJson,typeof(HeroesFile),32<<20);
                    HeroesFile v=JsonUtility.FromJson<HeroesFile>(payloadJson);
                    // Unlike the exact path, a heroes run may lack a mission snapshot here, so
                    // only the run itself and the catalogue binding are checked.
                    if(v==null || v.schemaVersion!=6 || v.kind!="run" || !catalog.Matches(v.contentVersion,v.portalCatalogSha256) || !CampaignAccountJournalCodec.ValidRun(v.run)) throw new InvalidDataException("Invalid local hero successor state");
                    IronBarrier(v.run,trustedHeroesCurrent);
                    // A mission snapshot marks the payload as native, and native payloads then get
                    // the full mission-world checks in TryValidateExact.
                    native=v.run.MissionSnapshot!=null;
                }
                else
                {
                    CampaignTypedSaveGuard060.Check(payloadJson,typeof(InvadersFile),64<<20);
                    InvadersFile v=JsonUtility.FromJson<InvadersFile>(payloadJson);
                    if(v==null || v.State==null || v.Kind!="conquest-campaign" || v.RuntimeVersion!=2 || v.SchemaVersion!=(v.State.Campaign.Mode==MvpLifeMode.Iron?3:2) || !catalog.Matches(v.ContentVersion,v.PortalCatalogSha256) || !v.State.Valid()) throw new InvalidDataException("Invalid local conquest successor state");
                    IronBarrier(v.State.Campaign,trustedInvadersCurrent!=null?trustedInvadersCurrent.Campaign:null);
                    // A conquest payload counts as native only when it carries runtime JSON.
                    native=!string.IsNullOrEmpty(v.RuntimeJson);
                    // A conquest state with no runtime JSON but with a hero mission snapshot in
                    // its campaign is validated as an embedded hero world, yet it stays a
                    // MetadataTransition.
                    if(!native && v.State.Campaign.MissionSnapshot!=null)
                    {
                        MvpMissionSnapshot m=v.State.Campaign.MissionSnapshot;string json;
                        if(m.Version!=2 || !m.TryDecode(out json,out id)) throw new InvalidDataException("Invalid embedded hero mission");
                        CampaignTypedSaveGuard060.Check(json,typeof(HeroMissionRuntimeSnapshot),24<<20);
                        HeroMissionRuntimeSnapshot world=JsonUtility.FromJson<HeroMissionRuntimeSnapshot>(json);
                        if(world==null || world.World==null || world.Version!=2 || !world.Valid(v.State.Campaign,world.World.width,world.World.height)) throw new InvalidDataException("Invalid embedded hero native world");
                    }
                }
                // TryValidateExact repeats the raw format, catalogue and Iron checks and sets
                // error itself when it fails.
                if(native)
                {
                    if(!TryValidateExact(campaign,wireFormat,payloadJson,expectedContentVersion,catalog,trustedHeroesCurrent,trustedInvadersCurrent,out error)) return false;
                    kind=PortalSuccessorLocalWriteKind060.FullCheckpoint;
                }
                return true;
            }catch(Exception e){error=e.Message;return false;}
        }
        /// <summary>
        /// Unlike the older Runtime helper, this one also requires PortalAmbient060 to be present,
        /// with a bound of 64&lt;&lt;20.
        /// </summary>
        static ConquestRuntimeSnapshot Runtime(string raw,int map){CampaignTypedSaveGuard060.Check(raw,typeof(ConquestRuntimeSnapshot),64<<20);ConquestRuntimeSnapshot v=JsonUtility.FromJson<ConquestRuntimeSnapshot>(raw);if(v==null || v.PortalAmbient060==null || !v.Valid(map))throw new InvalidDataException("Invalid complete conquest native world");return v;}
        /// <summary>
        /// Hero actors' StableIds must equal LiveDefenderIds as sorted sequences, so order is
        /// ignored but duplicates count. For example, heroes [b,a] against the ledger [a,b] pass,
        /// while [a,a] against [a] fail.
        /// </summary>
        static void ConquestIdentity(ConquestRuntimeSnapshot world,ConquestRunState state)
        {
            if(world.Actors.Select(a=>a.OwnerId).Distinct().Count()!=world.Actors.Length)throw new InvalidDataException("Conquest actor owners must be unique");
            if(!world.Actors.Where(a=>a.Hero).Select(a=>a.StableId).OrderBy(x=>x).SequenceEqual(state.Portal.LiveDefenderIds.OrderBy(x=>x)))throw new InvalidDataException("Conquest defender ledger mismatch");
            // Each hero needs a HeroCharges array of length 26 with every value from 0 to 3, and a
            // HeroArmor array of length 26 with every value from -1 to 10000. Heroes skip the
            // participant binding below.
            foreach(var a in world.Actors){if(a.Hero){if(a.HeroCharges==null || a.HeroCharges.Length!=26 || a.HeroCharges.Any(x=>x<0|| x>3)||a.HeroArmor==null || a.HeroArmor.Length!=26 || a.HeroArmor.Any(x=>x<-1||x>10000))throw new InvalidDataException("Invalid hero defender finite resources");continue;}
                // A non-hero actor with a slot must sit below PlayerCount, own the id built from
                // run id and slot, and use that slot's native character. For run id R and slot 1
                // the owner must be "conquest-player:R:1". Non-hero actors with a negative slot
                // are not constrained here.
                if(a.Slot>=0 && (a.Slot>=state.Campaign.PlayerCount || a.OwnerId!="conquest-player:"+state.Campaign.CampaignRunId+":"+a.Slot.ToString() || a.CatalogId!=state.NativeCharacters[a.Slot]))throw new InvalidDataException("Conquest current participant binding mismatch");}
        }
        /// <summary>
        /// The header is only enforced when the state uses "alpha-geography-1". For any other
        /// geometry version the snapshot's header is not examined.
        /// </summary>
        static void Geometry(ConquestRuntimeSnapshot snapshot,MvpRunState state){if(state.MapGeometryVersion=="alpha-geography-1" && (snapshot.GeometryVersion!=state.MapGeometryVersion || string.IsNullOrEmpty(snapshot.GeometryFingerprint)))throw new InvalidDataException("Conquest geometry header mismatch");}
        /// <summary>
        /// A non-Iron run passes unless the trusted run is Iron. An Iron run needs a valid Iron
        /// trusted run with the same id whose lost heroes all appear in the incoming list. Trusted
        /// {h1,h2} against incoming {h1} leaves h2 and rejects, while incoming {h1,h2,h3} passes.
        /// </summary>
        static void IronBarrier(MvpRunState incoming,MvpRunState trusted){if(incoming.Mode!=MvpLifeMode.Iron){if(trusted!=null && trusted.Mode==MvpLifeMode.Iron)throw new InvalidDataException("Iron downgrade");return;}
            if(trusted==null || !CampaignAccountJournalCodec.ValidRun(trusted) || trusted.Mode!=MvpLifeMode.Iron || incoming.CampaignRunId!=trusted.CampaignRunId || trusted.LostHeroIds.Except(incoming.LostHeroIds).Any()) throw new InvalidDataException("Current trusted Iron loss authority required");
        }

        /// <summary>
        /// JsonUtility maps these field names directly to JSON keys, so renaming a field changes
        /// the wire format this parser accepts.
        /// </summary>
        [Serializable] sealed class HeroesFile { public int schemaVersion;public string kind; public MvpRunState run; public string contentVersion,portalCatalogSha256;}
        [Serializable] sealed class InvadersFile { public int SchemaVersion,RuntimeVersion;public string Kind,RuntimeJson,ContentVersion,PortalCatalogSha256;public ConquestRunState State;}
    }
    /// <summary>
    /// Checks the older heroes schema 5 and conquest schema 1/2 files. It returns nothing on
    /// success and throws InvalidDataException on any failure.
    /// </summary>
    public static class CampaignCompleteSaveValidation
    {
        /// <summary>
        /// With the default null trusted state, any Iron run is rejected by IronBarrier.
        /// </summary>
        public static void Heroes(string bytes,MvpRunState trustedServerCurrent=null)
        {
            CampaignSaveJsonGuard.Check(bytes,32<<20,"schemaVersion","kind","run");
            var v=UnityEngine.JsonUtility.FromJson<HeroesFile>(bytes);
            if(v==null||v.schemaVersion!=5||v.kind!="run"||!CampaignAccountJournalCodec.ValidRun(v.run)||v.run.MissionSnapshot==null)throw new InvalidDataException("Complete heroes schema5 checkpoint required.");
            // The envelope must match the run's level index and run id before it is decoded. The
            // id the decode produces is discarded.
            var env=v.run.MissionSnapshot;string json;if(!env.Valid(v.run.LevelIndex,v.run.CampaignRunId)||!env.TryDecode(out json,out _))throw new InvalidDataException("Invalid hero mission envelope.");
            CampaignSaveJsonGuard.Check(json,24<<20,"Version","MapIndex","MapKey","RunId","World","Heroes","DeadSlots","ReviveRemaining","Enemies","Npcs","Weapons","Equipment","Hazards","Bushes","Underground","Cables","Lifts","Transports","Platforms");
            var snap=UnityEngine.JsonUtility.FromJson<HeroMissionRuntimeSnapshot>(json);
            if(snap==null||snap.World==null||!snap.Valid(v.run,snap.World.width,snap.World.height))throw new InvalidDataException("Invalid complete hero physics snapshot.");
            IronBarrier(v.run,trustedServerCurrent);
        }
        public static void Invaders(string bytes,ConquestRunState trustedServerCurrent=null)
        {
            CampaignSaveJsonGuard.Check(bytes,64<<20,"SchemaVersion","Kind","State","RuntimeJson");
            var v=UnityEngine.JsonUtility.FromJson<InvadersFile>(bytes);
            // These schema numbers are one lower than the successor's: 2 for Iron and 1 otherwise.
            // Runtime JSON is mandatory here.
            if(v==null||v.State==null||!v.State.Valid()||v.Kind!="conquest-campaign"||v.SchemaVersion!=(v.State.Campaign.Mode==MvpLifeMode.Iron?2:1)||string.IsNullOrEmpty(v.RuntimeJson))throw new InvalidDataException("Complete conquest schema1/2 checkpoint required.");
            var world=Runtime(v.RuntimeJson,v.State.CurrentMap);
            GeometryHeader(world,v.State.Campaign);
            if(string.IsNullOrEmpty(world.EntryStateJson)||string.IsNullOrEmpty(world.EntryRuntimeJson))throw new InvalidDataException("Missing conquest campaign entry checkpoint.");
            CampaignSaveJsonGuard.Check(world.EntryStateJson,8<<20,"Campaign","NativeCharacters","CapturedMaps","Portal","MapContentVersion","Revision");
            var entryState=UnityEngine.JsonUtility.FromJson<ConquestRunState>(world.EntryStateJson);
            // Unlike the successor path, the entry state is matched only on map and run id, not on
            // mode.
            if(entryState==null||!entryState.Valid()||entryState.CurrentMap!=v.State.CurrentMap||entryState.Campaign.CampaignRunId!=v.State.Campaign.CampaignRunId)throw new InvalidDataException("Conquest entry state identity mismatch.");
            var entryWorld=Runtime(world.EntryRuntimeJson,v.State.CurrentMap);
            GeometryHeader(entryWorld,entryState.Campaign);
            // Owner graphs are checked for both worlds, with a null third argument, before the
            // recursion check.
            ConquestLegacyOwnerGraph060.Require(world,v.State,null);
            ConquestLegacyOwnerGraph060.Require(entryWorld,entryState,null);
            if(!string.IsNullOrEmpty(entryWorld.EntryRuntimeJson)||!string.IsNullOrEmpty(entryWorld.EntryStateJson))throw new InvalidDataException("Recursive conquest entry checkpoint refused.");
            IronBarrier(v.State.Campaign,trustedServerCurrent!=null?trustedServerCurrent.Campaign:null);
            IronBarrier(entryState.Campaign,trustedServerCurrent!=null?trustedServerCurrent.Campaign:null);
            if(v.State.Campaign.Mode==MvpLifeMode.Iron)
                foreach(var a in world.Actors.Concat(entryWorld.Actors))if(a.Slot>=0 && v.State.IsParticipantPermanentlyLost(a.Slot))throw new InvalidDataException("Iron checkpoint contains permanently lost participant.");
        }
        /// <summary>
        /// Unlike the successor helper, this one does not require PortalAmbient060.
        /// </summary>
        static ConquestRuntimeSnapshot Runtime(string bytes,int map)
        {
            CampaignSaveJsonGuard.Check(bytes,64<<20,"MapIndex","World","Actors","DeadSlots","Weapons","Equipment","Hazards","Lifts","Transports","Platforms");
            var snapshot=UnityEngine.JsonUtility.FromJson<ConquestRuntimeSnapshot>(bytes);
            if(snapshot==null||!snapshot.Valid(map))throw new InvalidDataException("Invalid complete conquest physics snapshot.");
            return snapshot;
        }
        /// <summary>
        /// The same geometry rule as the successor's Geometry: it applies only to
        /// "alpha-geography-1" states.
        /// </summary>
        static void GeometryHeader(ConquestRuntimeSnapshot snapshot,MvpRunState run)
        {
            if(run.MapGeometryVersion=="alpha-geography-1"&&(snapshot.GeometryVersion!=run.MapGeometryVersion||string.IsNullOrEmpty(snapshot.GeometryFingerprint)))throw new InvalidDataException("Conquest geometry header mismatch.");
        }
        /// <summary>
        /// The same Iron rule as the successor's IronBarrier, but a missing trusted run gets its
        /// own message.
        /// </summary>
        static void IronBarrier(MvpRunState incoming,MvpRunState trusted)
        {
            if(incoming.Mode!=MvpLifeMode.Iron)
            {
                if(trusted!=null && trusted.Mode==MvpLifeMode.Iron) throw new InvalidDataException("Iron mode cannot be downgraded.");
                return;
            }
            if(trusted==null)
                throw new InvalidDataException("Iron account restore requires current trusted server loss authority; local observations are insufficient.");
            if(!CampaignAccountJournalCodec.ValidRun(trusted)||trusted.Mode!=MvpLifeMode.Iron||incoming.CampaignRunId!=trusted.CampaignRunId||trusted.LostHeroIds.Except(incoming.LostHeroIds).Any())
                throw new InvalidDataException("Iron loss rollback or run authority mismatch.");
        }
        /// <summary>
        /// These older file shapes carry no content version or catalogue hash, so the older path
        /// has no catalogue binding.
        /// </summary>
        [Serializable] sealed class HeroesFile { public int schemaVersion;public string kind; public MvpRunState run; }
        [Serializable] sealed class InvadersFile { public int SchemaVersion;public string Kind;public ConquestRunState State;public string RuntimeJson; }
    }
}
