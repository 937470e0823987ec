/*
 * Converts a campaign slot's account journal state, meaning an optional pending save, up to 16
 * remote versions and an optional receipt, to and from Unity JsonUtility text, and also encodes
 * single receipts. Encode checks sizes, runs every version through CampaignSaveSyncPolicy.Validate
 * for the slot key, content and format, flattens the domain objects into private serializable DTOs
 * and then decodes its own output. Decode reverses this and repeats the same checks, so text that
 * Encode returns has already passed Decode. Owner and operation GUIDs travel as 32-digit "N"
 * strings.
 */
using System;
using System.Linq;
using System.IO;
using UnityEngine;

namespace Syvotix.Progression
{
    public sealed class CampaignAccountJournalCodec
    {
        /// <summary>
        /// 96 * 1024 * 1024 = 100,663,296. Decode uses it as the size bound for the whole journal
        /// text, and Encode uses it as the ceiling for its estimated payload budget.
        /// </summary>
        public const int MaximumJournalBytes=96*1024*1024;
        /// <summary>
        /// Unity's JsonUtility writes a null nested object as an object of default values, so
        /// HasPending and HasReceipt record presence. Decode reads those flags and ignores Pending
        /// and Receipt when a flag is false.
        /// </summary>
        [Serializable] private sealed class StateDto
        {
            public PendingDto Pending; public VersionDto[]Remotes; public ReceiptDto Receipt; public bool HasPending; public bool HasReceipt; public int Schema=1;
        }
        [Serializable] private sealed class VersionDto
        {
            public string Owner,Campaign,Content,Format,Payload,Digest; public int Slot; public long Revision;
        }
        [Serializable] private sealed class PendingDto { public string Operation; public VersionDto State; }
        [Serializable] private sealed class ReceiptDto { public string Owner,Campaign,Operation,Digest,Id; public int Slot; public long BaseRevision,ResultRevision; }
        /// <summary>
        /// Owner becomes the 32-hex-digit "N" form, and Unpack reads it back with ParseExact in the
        /// same format.
        /// </summary>
        static VersionDto Pack(CampaignSaveVersion v)=>new VersionDto
        {
            Owner=v.Key.Owner.ToString("N"),Campaign=v.Key.Campaign,Slot=v.Key.Slot,Revision=v.Revision,
            Content=v.ContentId,Format=v.Format,Payload=v.Payload,Digest=v.Sha256
        };
        static CampaignSaveVersion Unpack(VersionDto v)
        {
            // JsonUtility can leave a remotes array element null, so a missing version is rejected
            // here instead of failing later with a null reference.
            if(v==null)throw new InvalidDataException("Missing version.");
            return new CampaignSaveVersion(new CampaignSaveKey(Guid.ParseExact(v.Owner,"N"),v.Campaign,v.Slot),v.Revision,v.Content,v.Format,v.Payload,v.Digest);
        }
        /// <summary>
        /// A null receipt packs to null. Encode still sets HasReceipt from the source object and
        /// does not rely on Receipt surviving as null.
        /// </summary>
        static ReceiptDto PackReceipt(CampaignImmutableSaveReceipt r)=>r==null?null:new ReceiptDto
        {
            Owner=r.Key.Owner.ToString("N"),Campaign=r.Key.Campaign,Slot=r.Key.Slot,Operation=r.Operation.ToString("N"),
            BaseRevision=r.BaseRevision,ResultRevision=r.ResultRevision,Digest=r.PayloadSha256,Id=r.ReceiptId
        };
        /// <summary>
        /// Has no null check of its own. Decode only calls it after confirming that dto.Receipt is
        /// present.
        /// </summary>
        static CampaignImmutableSaveReceipt UnpackReceipt(ReceiptDto r)=>new CampaignImmutableSaveReceipt(new CampaignSaveKey(Guid.ParseExact(r.Owner,"N"),r.Campaign,r.Slot),Guid.ParseExact(r.Operation,"N"),r.BaseRevision,r.ResultRevision,r.Digest,r.Id);

        public string EncodeReceipt(CampaignImmutableSaveReceipt receipt)
        {
            var json=JsonUtility.ToJson(PackReceipt(receipt));
            // Single receipts get a 4096 bound, and the guard is given every field name the
            // receipt DTO writes.
            CampaignSaveJsonGuard.Check(json,4096,"Owner","Campaign","Slot","Operation","BaseRevision","ResultRevision","Digest","Id");
            return json;
        }

        public string Encode(CampaignAccountJournalState state,CampaignSaveKey key,string content,string format)
        {
            // The 16-remote limit matches the one Decode enforces, so any state accepted here can
            // be read back.
            if(state==null||state.Remotes.Length>16)throw new InvalidDataException("Invalid journal size.");
            if(content==null||content.Length>256||format==null||format.Length>128)throw new InvalidDataException("Journal metadata is oversized.");
            // Starts with 64 KiB for the envelope and metadata, then adds each payload's estimated
            // escaped JSON length, and throws once the total passes MaximumJournalBytes.
            long budget=64*1024L;
            AddPayloadBudget(ref budget,state.Pending?.State.Payload);
            foreach(var r in state.Remotes)AddPayloadBudget(ref budget,r?.Payload);
            CampaignSaveSyncPolicy.Validate(key,content,format,state.Pending?.State);
            foreach(var r in state.Remotes)CampaignSaveSyncPolicy.Validate(key,content,format,r??throw new InvalidDataException("Missing remote."));
            if(state.Receipt!=null&&!key.Same(state.Receipt.Key))throw new InvalidDataException("Receipt owner mismatch.");
            var dto=new StateDto
            {
                Pending=state.Pending==null?null:new PendingDto{Operation=state.Pending.Operation.ToString("N"),State=Pack(state.Pending.State)},
                Remotes=state.Remotes.Select(Pack).ToArray(),HasPending=state.Pending!=null,HasReceipt=state.Receipt!=null,Receipt=PackReceipt(state.Receipt)
            };
            var json=JsonUtility.ToJson(dto);
            // The decoded result is discarded. The call only proves that the produced text passes
            // the guard, schema and per-version checks Decode applies.
            Decode(json,key,content,format);
            return json;
        }
        static void AddPayloadBudget(ref long budget,string payload)
        {
            if(payload==null)return;
            budget+=2;        // Envelope quotes.
            foreach(var c in payload)budget+=c<32||c>126?6:c==34||c==92?2:1;
            if(budget>MaximumJournalBytes)throw new InvalidDataException("Campaign journal aggregate payload exceeds bounded codec budget.");
        }
        public CampaignAccountJournalState Decode(string bytes,CampaignSaveKey key,string content,string format)
        {
            CampaignSaveJsonGuard.Check(bytes,MaximumJournalBytes,"Schema","HasPending","HasReceipt","Remotes");
            var dto=JsonUtility.FromJson<StateDto>(bytes);
            // Schema must be exactly 1, and a missing Remotes array counts as damage rather than
            // as empty.
            if(dto==null||dto.Schema!=1||dto.Remotes==null||dto.Remotes.Length>16)throw new InvalidDataException("Unsupported or damaged account journal.");
            CampaignSavePending pending=null;
            if(dto.HasPending)
            {
                if(dto.Pending==null)throw new InvalidDataException("Missing pending.");
                // The operation must parse as an "N" GUID; any other form throws FormatException.
                pending=new CampaignSavePending(Guid.ParseExact(dto.Pending.Operation,"N"),Unpack(dto.Pending.State));
            }
            var remotes=dto.Remotes.Select(Unpack).ToArray();
            // Validation runs only after every DTO has been unpacked, so a malformed owner GUID
            // fails before policy checks.
            CampaignSaveSyncPolicy.Validate(key,content,format,pending?.State);
            foreach(var r in remotes)CampaignSaveSyncPolicy.Validate(key,content,format,r);
            // When HasReceipt is set, a missing Receipt object is an error rather than an absent
            // receipt.
            var receipt=dto.HasReceipt?UnpackReceipt(dto.Receipt??throw new InvalidDataException("Missing receipt.")):null;
            if(receipt!=null&&!key.Same(receipt.Key))throw new InvalidDataException("Receipt owner mismatch.");
            return new CampaignAccountJournalState(pending,remotes,receipt);
        }
        /// <summary>
        /// Returns false for a null run and otherwise defers to the run's own IsValid.
        /// </summary>
        public static bool ValidRun(MvpRunState run) { return run!=null&&run.IsValid(); }
    }
}
