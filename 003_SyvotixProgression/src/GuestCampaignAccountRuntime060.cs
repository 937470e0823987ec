/*
 * Declares the shared vocabulary for campaign save exchange, account ownership and portal
 * gameplay. The enums give the outcomes of an account save exchange, the sync actions that follow,
 * owner choices, upgrade kinds, portal stages, difficulty, life mode and resource kinds. The
 * interfaces are the contracts that choice sources, account context, transports, HTTP clients,
 * codecs and raw migration backends implement. IMvpSaveBackend is the base string key-value
 * contract, and the durable account backend extends it with a write flag, a status text and
 * revocation.
 */
using System;
using UnityEngine;

namespace Syvotix.Progression
{
 public enum CampaignAccountExchangeOutcome
 {
  Remote,
  Receipt,
  Conflict,
  AmbiguousTimeout,
  Offline,
  Unauthorized,
  Invalid
 }
 public enum CampaignOwnerChoice060
 {
  /// <summary>
  /// Both members start at 1, so a default-initialised value (0) is neither choice and cannot be
  /// read as a decision.
  /// </summary>
  ChooseRemote=1,
  ChooseLocal=2
 }
 public enum CampaignSyncAction
 {
  Offline,
  RemoteAvailable,
  RetrySameOperation,
  Conflict,
  AwaitReceipt
 }
 public enum CastleUpgradeKind
 {
  Damage,
  Armor
 }
 public enum ConquestPortalStage
 {
  Unplaced,
  Placed,
  Defending,
  Captured
 }
 public interface ICampaignAccountChoiceSource060
 {
  /// <summary>
  /// The key, session epoch and pending save are passed with the callbacks, so an implementation
  /// can tie each probe result to the state it was asked about.
  /// </summary>
  bool TryProbe(CampaignSaveKey key,long epoch,CampaignSavePending pending,Action<CampaignChoiceProbe060> completed,Action<string> failed);
  void CancelOwned();
 }
 public interface ICampaignAccountContext
 {
  Guid Owner{get;}
  long SessionEpoch{get;}
  bool IsAuthenticatedNonGuest{get;}
  bool VerifyRemote(CampaignSaveVersion remote);
 }
public interface ICampaignAccountDurableBackend060:IMvpSaveBackend
 {
  bool CanWrite{get;}
  string WriteStatus{get;}
 void RevokeWriter();
 }
 public interface ICampaignAccountSaveTransport
 {
  bool Online{get;}
  bool TryBegin(CampaignAccountExchange request,Action<CampaignAccountExchangeReply> completed);
  void CancelOwnedRequest();
 }
 public interface ICampaignPendingCodec
 {
  string Encode(CampaignSavePending pending);
  CampaignSavePending Decode(string bytes);
 }
    public interface ICampaignSaveHttp060
    {
     bool Online { get; }
     bool TryBegin(CampaignSaveHttpRequest060 request, System.Action<CampaignSaveHttpResponse060> completed);
     void CancelOwnedRequest();
    }
 public interface IExactCampaignMigrationBackend060
 {
  /// <summary>
  /// In the transaction code, a lease is acquired before any raw read or write and is disposed when
  /// the exclusive block ends.
  /// </summary>
  IDisposable AcquireExclusiveOwnedLease();
  byte[] ReadRaw(string key);
  /// <summary>
  /// Archives are addressed by key plus the lowercase hex SHA-256 of the exact bytes, as computed
  /// by PortalSaveCatalog060.Hash.
  /// </summary>
  void CreateImmutableArchive(string key,string sha256,byte[] exactOriginal);
  byte[] ReadArchive(string key,string sha256);
  bool CompareAndReplaceRaw(string key,byte[] exactExpectedOriginal,byte[] replacement);
 }
 public interface IMvpSaveBackend
 {
  string Read(string key);
  void Write(string key,string value);
  void Delete(string key);
 }
 public enum MvpDifficulty
 {
  Easy,
  Normal,
  Hard
 }
 public enum MvpLifeMode
 {
  Campaign,
  Iron
 }
 public enum MvpResourceKind
 {
  Materials,
  Parts,
  Coins,
  Ammunition,
  Weapon
 }
}
