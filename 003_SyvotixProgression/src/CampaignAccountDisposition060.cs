/*
 * Records an owner's explicit choice to withdraw a pending campaign save as an immutable archive,
 * without changing the journal itself. Stage reads the stored journal, checks a fresh probe
 * against its pending operation, builds the withdrawn journal text, and packs both journals and
 * the payloads into a JSON archive. It re-checks that archive with Validate, reserves the choice
 * in a per-slot index through Reserve, and writes the archive through Commit. It returns a
 * verified disposition carrying both journal texts. The current delegate is re-checked before each
 * write, so a changed session stops the work.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
namespace Syvotix.Progression
{
 public sealed class CampaignAccountDisposition060
 {
  public const int MaximumArchiveBytes=96*1024*1024;
  private readonly IMvpSaveBackend storage;
  public CampaignAccountDisposition060(IMvpSaveBackend storage){this.storage=storage??throw new ArgumentNullException("storage");}
  /// <summary>
  /// Adds the choice to the slot's archive index, or confirms it is already there, and returns the
  /// index JSON. The key joins the owner with the first 32 hex characters of the storage-key hash,
  /// so every choice for one slot shares one index.
  /// </summary>
  private string Reserve(CampaignSaveKey key,Guid choice,string archive,out string indexKey)
  {
   indexKey="account-"+key.Owner.ToString("N")+"-apply-"+CampaignSaveVersion.Hash(key.StorageKey).Substring(0,32)+"-source-choice-index.json";
   string text=storage.Read(indexKey);IndexDto index;if(text==null)index=new IndexDto{Owner=key.Owner.ToString("N"),Campaign=key.Campaign,Slot=key.Slot,Entries=Array.Empty<IndexEntry>()};else{CampaignSaveJsonGuard.Check(text,16*1024,"Schema","Slot","Owner","Campaign","Entries");index=JsonUtility.FromJson<IndexDto>(text);}
   // The index must name this exact owner, campaign and slot and hold at most 16 entries. Each
   // entry needs a canonical non-empty "N" GUID, a 64-character lowercase hex digest and a size
   // from 1 to MaximumArchiveBytes.
   if(index==null||index.Schema!=1||index.Owner!=key.Owner.ToString("N")||index.Campaign!=key.Campaign||index.Slot!=key.Slot||index.Entries==null||index.Entries.Length>16||index.Entries.Any(e=>e==null||!Guid.TryParseExact(e.Choice,"N",out var g)||g==Guid.Empty||e.Choice!=g.ToString("N")||e.Digest==null||e.Digest.Length!=64||e.Digest.Any(c=>(c<'0'||c>'9')&&(c<'a'||c>'f'))||e.Bytes<=0||e.Bytes>MaximumArchiveBytes))throw new InvalidDataException("Disposition index identity/capacity rejected.");
   if(index.Entries.Select(e=>e.Choice).Distinct().Count()!=index.Entries.Length)throw new InvalidDataException("Duplicate disposition reservation.");
   string digest=CampaignSaveVersion.Hash(archive);int size=new UTF8Encoding(false,true).GetByteCount(archive);var existing=index.Entries.FirstOrDefault(e=>e.Choice==choice.ToString("N"));
   // Staging the same choice again with an identical archive returns the index without a write.
   // The same choice with any other digest or size is refused.
   if(existing!=null){if(existing.Digest==digest&&existing.Bytes==size)return JsonUtility.ToJson(index);throw new InvalidDataException("Immutable choice reservation differs.");}
   // New reservations stop at 16 entries, or when the summed sizes would pass 192 MiB, leaving the
   // pending operation in place.
   if(index.Entries.Length==16||index.Entries.Sum(e=>e.Bytes)+size>192*1024*1024)throw new InvalidDataException("Disposition archive capacity exhausted; pending retained.");
   index.Entries=index.Entries.Concat(new[]{new IndexEntry{Choice=choice.ToString("N"),Digest=digest,Bytes=size}}).ToArray();string indexJson=JsonUtility.ToJson(index);Commit(indexKey,indexJson);return indexJson;
  }
  /// <summary>
  /// A throwing write is forgiven only when the stored text already equals what was written, which
  /// covers a write that landed before failing. Success always needs an exact readback.
  /// </summary>
  private void Commit(string key,string bytes)
  {try{storage.Write(key,bytes);}catch{if(storage.Read(key)!=bytes)throw;}if(storage.Read(key)!=bytes)throw new IOException("Disposition storage exact readback failed.");}
  private readonly CampaignAccountJournalCodec codec=new CampaignAccountJournalCodec();
  private static string B64(string text){return Convert.ToBase64String(new UTF8Encoding(false,true).GetBytes(text));}
  /// <summary>
  /// Re-encoding must give back the same string, so each value has only one accepted base64 form.
  /// The decoded bytes must also be valid UTF-8.
  /// </summary>
  private static string Text(string text){if(text==null||text.Length>MaximumArchiveBytes)throw new InvalidDataException("Archive field bound rejected.");byte[] raw=Convert.FromBase64String(text);if(Convert.ToBase64String(raw)!=text)throw new InvalidDataException("Noncanonical archive base64 refused.");return new UTF8Encoding(false,true).GetString(raw);}
  [Serializable]private sealed class Dto
  {public int Schema=1;public string Status="WithdrawnByOwnerChoice";public int Choice;public int Slot;public string Owner;public string Campaign;public string ChoiceOperation;public string OriginalOperation;public string Content;public string Format;public long Epoch;public long BaseRevision,SelectedRevision,CurrentRevision;public string PendingDigest,SelectedDigest,CurrentDigest,ReceiptStatus,ReceiptRaw,OriginalJournal64,WithdrawnJournal64,CurrentPayload64,SelectedPayload64;}
  [Serializable]private sealed class IndexEntry{public string Choice;public string Digest;public int Bytes;}
  [Serializable]private sealed class IndexDto{public int Schema=1;public int Slot;public string Owner;public string Campaign;public IndexEntry[] Entries;}
  public CampaignVerifiedDisposition060 Stage(CampaignSaveKey key,string content,string format,long epoch,Guid choice,CampaignOwnerChoice060 mode,CampaignSaveVersion selected,CampaignChoiceProbe060 probe,Func<bool> current)
  {
   if(current==null||!current()||epoch<=0||choice==Guid.Empty||!Enum.IsDefined(typeof(CampaignOwnerChoice060),mode)||!(storage is ICampaignAccountDurableBackend060 durable)||!durable.CanWrite)throw new InvalidOperationException("Owned writer and explicit choice context required.");
   string originalText=storage.Read("journal-"+key.StorageKey)??throw new InvalidOperationException("No immutable pending journal.");
   var original=codec.Decode(originalText,key,content,format);CampaignSavePending pending=original.Pending??throw new InvalidOperationException("No pending operation to withdraw.");
   CampaignSaveSyncPolicy.Validate(key,content,format,selected);CampaignSaveSyncPolicy.Validate(key,content,format,probe?.Current);
   // The probe must be verified and describe this key and epoch, and the very pending operation,
   // state and revision found in the stored journal.
   if(probe==null||!probe.Verified()||probe.Current==null||!probe.Key.Same(key)||probe.Epoch!=epoch||probe.Pending.Operation!=pending.Operation||!probe.Pending.State.SameState(pending.State)||probe.Pending.State.Revision!=pending.State.Revision)throw new InvalidDataException("Fresh choice probe differs from immutable pending.");
   // Choosing remote requires the selection to still equal the freshly observed current version.
   // Choosing local only requires it to share the current revision, which is the compare-and-swap
   // base.
   if(mode==CampaignOwnerChoice060.ChooseRemote&&(selected.Revision!=probe.Current.Revision||!selected.SameState(probe.Current)))throw new InvalidDataException("Selected remote advanced; explicit choice must be renewed.");
   if(mode==CampaignOwnerChoice060.ChooseLocal&&selected.Revision!=probe.Current.Revision)throw new InvalidDataException("Chosen local CAS base differs from newly observed current.");
   // The probed current version is appended unless a remote with the same revision and state
   // exists, so prior evidence is kept without duplicates.
   var remotes=original.Remotes.ToList();if(!remotes.Any(r=>r.Revision==probe.Current.Revision&&r.SameState(probe.Current)))remotes.Add(probe.Current);
   string withdrawnText=codec.Encode(new CampaignAccountJournalState(null,remotes.ToArray(),original.Receipt),key,content,format);
   // The selected payload is stored only when its state differs from the current one. The proof
   // sums the UTF-8 bytes of everything that will be base64-encoded.
   string selectedPayload=selected.SameState(probe.Current)?null:selected.Payload;long proof=(long)new UTF8Encoding(false,true).GetByteCount(originalText)+new UTF8Encoding(false,true).GetByteCount(withdrawnText)+new UTF8Encoding(false,true).GetByteCount(probe.Current.Payload)+(selectedPayload==null?0:new UTF8Encoding(false,true).GetByteCount(selectedPayload));
   // Base64 grows data by about four thirds, and 32 KiB is allowed for the rest of the JSON. For
   // example, 72 MiB of raw text estimates 96 MiB plus 32 KiB and is refused.
   if(proof*4/3+32*1024>96L*1024*1024)throw new InvalidDataException("Immutable disposition archive capacity exceeded; pending retained.");
   Dto dto=new Dto{Choice=(int)mode,Slot=key.Slot,Owner=key.Owner.ToString("N"),Campaign=key.Campaign,ChoiceOperation=choice.ToString("N"),OriginalOperation=pending.Operation.ToString("N"),Content=content,Format=format,Epoch=epoch,BaseRevision=pending.State.Revision,PendingDigest=pending.State.Sha256,SelectedRevision=selected.Revision,SelectedDigest=selected.Sha256,CurrentRevision=probe.Current.Revision,CurrentDigest=probe.Current.Sha256,ReceiptStatus=probe.ReceiptFound?"FoundImmutableReceipt":"Observed404Missing",ReceiptRaw=probe.ReceiptRaw,OriginalJournal64=B64(originalText),WithdrawnJournal64=B64(withdrawnText),CurrentPayload64=B64(probe.Current.Payload),SelectedPayload64=selectedPayload==null?null:B64(selectedPayload)};
   string archive=JsonUtility.ToJson(dto);Validate(archive,key,content,format,epoch,choice);
   // Each owner and choice id maps to one archive key. A stored archive there must match byte for
   // byte, so a retry with the same evidence passes and different evidence is refused.
   var archiveKey="account-"+key.Owner.ToString("N")+"-apply-"+choice.ToString("N")+"-source-withdrawn.json";var existingArchive=storage.Read(archiveKey);if(existingArchive!=null&&existingArchive!=archive)throw new InvalidDataException("Immutable explicit choice identifier already has different evidence.");
   if(!current())throw new InvalidOperationException("Choice session changed before archive.");
   var indexKey="";
   // The index entry is committed before the archive. If the archive write then fails, the
   // reservation stays, and an identical retry is accepted by Reserve.
   var indexJson=Reserve(key,choice,archive,out indexKey);
   if(!current())throw new InvalidOperationException("Choice session changed before archive commit.");Commit(archiveKey,archive);
   if(storage.Read(archiveKey)!=archive||!current()||!durable.CanWrite)throw new IOException("Disposition exact durable readback/context failed; no withdrawal.");
   return new CampaignVerifiedDisposition060(storage,current,key,choice,pending.Operation,epoch,archiveKey,archive,originalText,withdrawnText,content,format,indexKey,indexJson);
  }
  /// <summary>
  /// Re-derives every summary field from the archive's embedded journals and payloads and throws on
  /// the first mismatch.
  /// </summary>
  public void Validate(string archive,CampaignSaveKey key,string content,string format,long epoch,Guid choice)
  {
   CampaignSaveJsonGuard.Check(archive,MaximumArchiveBytes,"Schema","Status","Choice","Slot","Owner","Campaign","ChoiceOperation","OriginalOperation","Content","Format","Epoch","BaseRevision","PendingDigest","SelectedRevision","SelectedDigest","CurrentRevision","CurrentDigest","ReceiptStatus","ReceiptRaw","OriginalJournal64","WithdrawnJournal64","CurrentPayload64","SelectedPayload64");Dto d=JsonUtility.FromJson<Dto>(archive);if(d==null||d.Schema!=1||d.Status!="WithdrawnByOwnerChoice"||d.Owner!=key.Owner.ToString("N")||d.Campaign!=key.Campaign||d.Slot!=key.Slot||d.Content!=content||d.Format!=format||d.Epoch!=epoch||epoch<=0||d.ChoiceOperation!=choice.ToString("N")||choice==Guid.Empty||!Enum.IsDefined(typeof(CampaignOwnerChoice060),d.Choice))throw new InvalidDataException("Explicit archive identity/choice rejected.");
   var original=codec.Decode(Text(d.OriginalJournal64),key,content,format);var withdrawn=codec.Decode(Text(d.WithdrawnJournal64),key,content,format);
   var pending=original.Pending;if(pending==null||d.OriginalOperation!=pending.Operation.ToString("N")||d.BaseRevision!=pending.State.Revision||d.PendingDigest!=pending.State.Sha256||withdrawn.Pending!=null)throw new InvalidDataException("Archive pending transition rejected.");
   var remote=new CampaignSaveVersion(key,d.CurrentRevision,content,format,Text(d.CurrentPayload64),d.CurrentDigest);
   // An absent selected payload stands for the current version. It is allowed only when the
   // selected revision and digest equal the current ones.
   bool payloadAbsent=string.IsNullOrEmpty(d.SelectedPayload64);if(payloadAbsent&&(d.SelectedRevision!=remote.Revision||d.SelectedDigest!=remote.Sha256))throw new InvalidDataException("Absent selected payload cannot denote a different version.");
   var selected=new CampaignSaveVersion(key,d.SelectedRevision,content,format,payloadAbsent?remote.Payload:Text(d.SelectedPayload64),d.SelectedDigest);
   var remotes=original.Remotes.ToList();if(!remotes.Any(r=>r.Revision==remote.Revision&&r.SameState(remote)))remotes.Add(remote);
   // Rebuilding the withdrawn journal from the original and comparing the encoded text exactly
   // shows the withdrawal only cleared the pending operation. Every remote and the receipt must
   // remain.
   if(codec.Encode(new CampaignAccountJournalState(null,remotes.ToArray(),original.Receipt),key,content,format)!=Text(d.WithdrawnJournal64))throw new InvalidDataException("Archive would remove existing remote/receipt evidence.");
   if(d.Choice==(int)CampaignOwnerChoice060.ChooseRemote&&(selected.Revision!=remote.Revision||!selected.SameState(remote))||d.Choice==(int)CampaignOwnerChoice060.ChooseLocal&&selected.Revision!=remote.Revision)throw new InvalidDataException("Archive selection/CAS differs.");
   // A missing-receipt observation must carry no raw receipt text. A found receipt is checked
   // against the key, pending operation and content, and any other status is rejected.
   if(d.ReceiptStatus=="Observed404Missing"){if(!string.IsNullOrEmpty(d.ReceiptRaw))throw new InvalidDataException("Missing receipt carries false evidence.");}
   else if(d.ReceiptStatus=="FoundImmutableReceipt")CampaignAccountChoiceHttp060.ValidateReceipt(d.ReceiptRaw,key,pending,content);else throw new InvalidDataException("Unknown immutable receipt observation.");
  }
 }
}
