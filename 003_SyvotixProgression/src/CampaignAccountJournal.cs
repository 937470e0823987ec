/*
 * Keeps each campaign slot's save journal: one optional unresolved pending operation, a list of
 * observed remote versions and a receipt, encoded by the codec under one key per slot. Persist
 * records a pending operation and remote evidence. Complete clears the pending operation once a
 * verified receipt matches it, and WithdrawOwnerChoice swaps in a pre-staged withdrawn journal.
 * Every write goes through Commit, which accepts it only after exact readback.
 */
using System;
using System.IO;
using System.Linq;
namespace Syvotix.Progression
{
 public sealed class CampaignImmutableSaveReceipt
 {
  public readonly CampaignSaveKey Key;public readonly Guid Operation;public readonly long BaseRevision,ResultRevision;public readonly string PayloadSha256,ReceiptId;
  public CampaignImmutableSaveReceipt(CampaignSaveKey key,Guid operation,long baseRevision,long resultRevision,string digest,string receiptId)
  {
   // The result revision must be exactly one past the base, and excluding long.MaxValue keeps
   // baseRevision+1 from overflowing. The digest must be 64 lowercase hex characters.
   if(key==null||operation==Guid.Empty||baseRevision<0||baseRevision==long.MaxValue||resultRevision!=baseRevision+1||string.IsNullOrWhiteSpace(receiptId)||receiptId.Length>256||digest==null||digest.Length!=64||digest.Any(c=>(c<'0'||c>'9')&&(c<'a'||c>'f')))throw new ArgumentException("Invalid immutable save receipt.");
   Key=key;Operation=operation;BaseRevision=baseRevision;ResultRevision=resultRevision;PayloadSha256=digest;ReceiptId=receiptId;
  }
 }
 public sealed class CampaignAccountJournalState
 {
  public readonly CampaignSavePending Pending;private readonly CampaignSaveVersion[] remotes;public readonly CampaignImmutableSaveReceipt Receipt;
  /// <summary>
  /// Cloning here and in the constructor keeps callers from changing the stored array.
  /// </summary>
  public CampaignSaveVersion[] Remotes{get{return (CampaignSaveVersion[])remotes.Clone();}}
  public CampaignAccountJournalState(CampaignSavePending pending,CampaignSaveVersion[] remotes,CampaignImmutableSaveReceipt receipt=null){Pending=pending;this.remotes=(CampaignSaveVersion[])(remotes??Array.Empty<CampaignSaveVersion>()).Clone();Receipt=receipt;}
 }
 public sealed class CampaignAccountJournal
 {
  private readonly IMvpSaveBackend storage;private readonly CampaignAccountJournalCodec codec;private readonly Func<CampaignImmutableSaveReceipt,bool> verifiedReceipt;
  public CampaignAccountJournal(IMvpSaveBackend storage,CampaignAccountJournalCodec codec,Func<CampaignImmutableSaveReceipt,bool> verifiedReceipt){this.storage=storage??throw new ArgumentNullException("storage");this.codec=codec??throw new ArgumentNullException("codec");this.verifiedReceipt=verifiedReceipt??throw new ArgumentNullException("verifiedReceipt");}
  private static string Key(CampaignSaveKey key){return "journal-"+key.StorageKey;}
  public CampaignAccountJournalState Read(CampaignSaveKey key,string content,string format){
   // A missing journal reads as empty, with no pending operation, no remotes and no receipt.
   string text=storage.Read(Key(key));return text==null?new CampaignAccountJournalState(null,null,null):codec.Decode(text,key,content,format);
  }
  public void Persist(CampaignSaveKey key,string content,string format,CampaignSavePending pending,CampaignSaveVersion remote){
   var current=Read(key,content,format);CampaignSaveSyncPolicy.Validate(key,content,format,pending!=null?pending.State:null);CampaignSaveSyncPolicy.Validate(key,content,format,remote);
   // An unresolved operation may only be rewritten by the same operation with the same revision
   // and state. Passing null to clear it is refused as well.
   if(current.Pending!=null&&(pending==null||current.Pending.Operation!=pending.Operation||current.Pending.State.Revision!=pending.State.Revision||!current.Pending.State.SameState(pending.State)))throw new InvalidOperationException("Unresolved campaign operation cannot be replaced.");
   var list=current.Remotes.ToList();if(remote!=null&&!list.Any(r=>r.Revision==remote.Revision&&r.SameState(remote)))list.Add(remote);
   // The cap is checked after merging, so adding a new distinct remote past 16 fails and the
   // stored journal stays as it was.
   if(list.Count>16)throw new InvalidDataException("Conflict archive is full; existing evidence preserved.");
   Commit(Key(key),codec.Encode(new CampaignAccountJournalState(pending,list.ToArray(),current.Receipt),key,content,format));
  }
  public void Complete(CampaignSaveKey key,string content,string format,CampaignImmutableSaveReceipt receipt){
   var current=Read(key,content,format);var pending=current.Pending;
   if(receipt==null||!verifiedReceipt(receipt)||!key.Same(receipt.Key))throw new InvalidDataException("Unverified receipt cannot complete campaign save.");
   // With nothing pending, repeating the receipt already recorded succeeds without a write. Any
   // other receipt is refused.
   if(pending==null){if(!SameReceipt(current.Receipt,receipt))throw new InvalidOperationException("No matching pending operation.");return;}
   if(receipt.Operation!=pending.Operation||receipt.BaseRevision!=pending.State.Revision||receipt.PayloadSha256!=pending.State.Sha256)throw new InvalidDataException("Save receipt tuple mismatch.");
   // Each operation's receipt has its own key and is written before the journal. If the journal
   // write fails, a retry finds the same pending operation and an identical stored receipt, which
   // is accepted.
   var receiptKey=Key(key)+".receipt-"+receipt.Operation.ToString("N");var receiptText=codec.EncodeReceipt(receipt);var existingReceipt=storage.Read(receiptKey);if(existingReceipt!=null&&existingReceipt!=receiptText)throw new InvalidDataException("Immutable receipt evidence differs.");Commit(receiptKey,receiptText);Commit(Key(key),codec.Encode(new CampaignAccountJournalState(null,current.Remotes,receipt),key,content,format));
  }
  /// <summary>
  /// A journal already equal to the withdrawn text returns at once. Otherwise the stored text must
  /// still equal the original exactly. The disposition is guarded before reading, before writing
  /// and after writing.
  /// </summary>
  internal void WithdrawOwnerChoice(CampaignVerifiedDisposition060 disposition){if(disposition==null)throw new ArgumentNullException("disposition");disposition.Guard(storage);var current=storage.Read(Key(disposition.Key));if(current==disposition.WithdrawnJournal)return;if(current!=disposition.OriginalJournal)throw new InvalidOperationException("Campaign journal advanced during owner choice; original pending retained.");var pending=codec.Decode(current,disposition.Key,disposition.Content,disposition.Format);if(pending.Pending==null||pending.Pending.Operation!=disposition.OriginalOperation)throw new InvalidDataException("Disposition does not match active immutable operation.");disposition.Guard(storage);Commit(Key(disposition.Key),disposition.WithdrawnJournal);disposition.Guard(storage);}
  private static bool SameReceipt(CampaignImmutableSaveReceipt a,CampaignImmutableSaveReceipt b){return a!=null&&b!=null&&a.Key.Same(b.Key)&&a.Operation==b.Operation&&a.BaseRevision==b.BaseRevision&&a.ResultRevision==b.ResultRevision&&a.PayloadSha256==b.PayloadSha256&&a.ReceiptId==b.ReceiptId;}
  /// <summary>
  /// A throwing write is tolerated only if the stored text already matches. Success also requires
  /// an exact readback.
  /// </summary>
  private void Commit(string key,string bytes){try{storage.Write(key,bytes);}catch{if(storage.Read(key)!=bytes)throw;}if(storage.Read(key)!=bytes)throw new IOException("Campaign journal durable readback failed.");}
 }
}
