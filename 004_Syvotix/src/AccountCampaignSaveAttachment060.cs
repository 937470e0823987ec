/*
 * Attaches account campaign saving to a client identity and rebuilds it whenever the signed-in
 * owner or account epoch changes. Ensure adds or reuses the component. Initialize verifies the
 * packaged content once and subscribes to identity changes. IdentityChanged tears down the
 * previous state and calls Ready, which wires up storage, the save service, the capability read
 * and the choice source. Update then starts the capability read once the REST client is idle, and
 * polls the owner list until that succeeds or 15 seconds pass. StopOwned bumps a generation
 * counter, which invalidates every callback captured for an earlier owner.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Syvotix.Online.Client;
namespace Syvotix{public sealed class AccountCampaignSaveAttachment060:MonoBehaviour{
 /// <summary>
 /// Shape of the packaged SyvotixOnlineContent asset, read by JsonUtility and checked against the
 /// verified manifest.
 /// </summary>
 [Serializable]sealed class CompactIdentity{public int protocol;public string contentVersion;public string[] levelIds;}
 OnlineClientIdentity identity;OnlineCampaignSaveUi060 service;AccountCampaignBrowserWriter060 browser;
 /// <summary>
 /// Every teardown increments generation. Callbacks compare the serial they captured against it
 /// through Current, so work begun for a previous owner stops passing checks.
 /// </summary>
 Syvotix.Progression.ICampaignAccountDurableBackend060 backend;RegularCampaignAccountSource060 source;Guid observedOwner;long observedEpoch,generation;bool pendingRead;double readDeadline;
 string content;
 NormalAccountCapabilityRead060 normalCapabilityRead060;
 bool normalCapabilityBeginPending060;
 const string HeroesInternalJournalTag="heroes-run-v5",InvadersInternalJournalTag="invaders-full-checkpoint";
 public static void Ensure(OnlineClientIdentity identity){if(!identity)return;var a=identity.GetComponent<AccountCampaignSaveAttachment060>();if(!a)a=identity.gameObject.AddComponent<AccountCampaignSaveAttachment060>();a.Initialize(identity);}
 /// <summary>
 /// Reattaching the same identity does nothing. A different identity first unhooks and tears down
 /// the old one, so only one Changed subscription stays live.
 /// </summary>
 void Initialize(OnlineClientIdentity current){if(identity==current)return;if(identity)identity.Changed-=IdentityChanged;StopOwned();identity=current;service=identity.GetComponent<OnlineCampaignSaveUi060>();if(!service)service=identity.gameObject.AddComponent<OnlineCampaignSaveUi060>();
  // If the content check fails, content stays null, and IdentityChanged then reports Failed
  // instead of starting storage.
  try{content=PackagedContent();}catch{content=null;service.SetUiState060(AccountSaveUiState060.Failed);}
  identity.Changed+=IdentityChanged;IdentityChanged();}
 /// <summary>
 /// Returns the verified content string only when all of these hold: the manifest verifies its own
 /// bytes, the compact asset uses protocol 2, both assets name the same content, and the level id
 /// lists match in order. A missing asset or any mismatch throws.
 /// </summary>
 static string PackagedContent(){var manifestAsset=Resources.Load<TextAsset>("SyvotixOnline/SimulationManifest");var identityAsset=Resources.Load<TextAsset>("SyvotixOnlineContent");var manifest=manifestAsset?JsonUtility.FromJson<OnlineSimulationManifest>(manifestAsset.text):null;var compact=identityAsset?JsonUtility.FromJson<CompactIdentity>(identityAsset.text):null;string verified;if(manifest==null||!manifest.TryVerify(manifestAsset.bytes,out verified)||compact==null||compact.protocol!=2||!OnlineClientContract.SameContent(verified,compact.contentVersion)||compact.levelIds==null||!compact.levelIds.SequenceEqual(manifest.levelIds))throw new InvalidOperationException("Packaged campaign identity unavailable.");return verified;}
 bool Current(Guid owner,long epoch,long serial){Guid current;return this&&identity&&serial==generation&&identity.HasProfile&&!identity.IsGuest&&identity.AccountContextEpoch060==epoch&&Guid.TryParse(identity.ProfileId,out current)&&current==owner;}
 /// <summary>
 /// Owner stays Guid.Empty for guests or missing profiles, which leads to SessionLost. serial is
 /// read after StopOwned has bumped generation, so it matches only this pass.
 /// </summary>
 void IdentityChanged(){Guid owner=Guid.Empty;long epoch=identity?identity.AccountContextEpoch060:0;if(identity&&identity.HasProfile&&!identity.IsGuest)Guid.TryParse(identity.ProfileId,out owner);if(owner==observedOwner&&epoch==observedEpoch)return;StopOwned();observedOwner=owner;observedEpoch=epoch;if(owner==Guid.Empty||epoch<=0){service?.SetUiState060(AccountSaveUiState060.SessionLost);return;}if(content==null||identity.Rest==null){service.SetUiState060(AccountSaveUiState060.Failed);return;}long serial=generation;service.SetUiState060(AccountSaveUiState060.Preparing);try{Ready(Syvotix.Progression.AccountCampaignDurableStorage060.Desktop(Path.Combine(Application.persistentDataPath,"SyvotixAccount060")),owner,epoch,serial);}catch{service.SetUiState060(AccountSaveUiState060.Failed);}}
 /// <summary>
 /// A writer created for an owner who is no longer current is revoked at once instead of being
 /// kept.
 /// </summary>
 void Ready(Syvotix.Progression.ICampaignAccountDurableBackend060 writer,Guid owner,long epoch,long serial){if(!Current(owner,epoch,serial)){writer?.RevokeWriter();return;}
  backend=writer;
  try{
   source=new RegularCampaignAccountSource060(identity,owner,epoch,null,null,content);
   var ordinaryBackend=Syvotix.Progression.MvpSaveStore.Backend;
   service.Configure(identity,writer,ordinaryBackend,source,content,HeroesInternalJournalTag,InvadersInternalJournalTag,context=>new Syvotix.Progression.CampaignSaveHttpAdapter060(identity.Rest.CreateCampaignSaveTransport060(context),context,writer,content,HeroesInternalJournalTag,InvadersInternalJournalTag,source.WireLabel,source.ValidateWholeSave));source.BindExactRemoteProof(service.VerifyRemote);
   normalCapabilityRead060 = new NormalAccountCapabilityRead060(
    () => new AccountSaveCapabilityIdentity060(
     observedOwner,
     identity ? identity.AccountContextEpoch060 : 0,
     Current(owner,epoch,serial)),
    () => checked((long)(Time.realtimeSinceStartupAsDouble * 1000.0)),
    identity.Rest.CreateNormalCapabilityTransport060(
     () => Current(owner,epoch,serial)),
    content,
    ReviewedOrdinarySaveRegistryFactory060.Create());
   source.BindNormalNewOperationCapability060(campaign=>
    normalCapabilityRead060!=null && normalCapabilityRead060.CurrentFor(campaign));
   // Begin is deferred to Update, so it waits until the REST client is not busy.
   normalCapabilityBeginPending060=true;
   service.ConfigureChoiceSource060(new Syvotix.Progression.CampaignAccountChoiceHttp060(identity.Rest.CreateCampaignSaveTransport060(service),service,content,HeroesInternalJournalTag,InvadersInternalJournalTag,source.WireLabel,source.ValidateWholeSave));
   // Currency is checked again after setup, so an identity change during configuration tears
   // everything down instead of scheduling a read.
   if(!Current(owner,epoch,serial)){StopOwned();return;}
   pendingRead=true;readDeadline=Time.realtimeSinceStartupAsDouble+15;
  }catch{StopOwned();service.SetUiState060(AccountSaveUiState060.Failed);}
 }
 void Update(){
  if(normalCapabilityRead060!=null)
  {
   if(normalCapabilityBeginPending060 && identity && identity.Rest!=null && !identity.Rest.Busy)
   {
    normalCapabilityBeginPending060=false;
    normalCapabilityRead060.Begin();
   }
   normalCapabilityRead060.Tick();
  }
  // The owner-list read is retried every frame until TryRefreshOwnerList060 succeeds. After 15
  // seconds without success the UI shows Offline.
  if(!pendingRead)return;if(!Current(observedOwner,observedEpoch,generation)){StopOwned();return;}if(Time.realtimeSinceStartupAsDouble>readDeadline){pendingRead=false;service.SetUiState060(AccountSaveUiState060.Offline);return;}if(identity.Rest!=null&&!identity.Rest.Busy&&service.TryRefreshOwnerList060())pendingRead=false;}
 /// <summary>
 /// The finally block still revokes the writer and clears backend and source if the service throws
 /// while stopping.
 /// </summary>
 void StopOwned(){generation++;pendingRead=false;normalCapabilityBeginPending060=false;normalCapabilityRead060?.Dispose();normalCapabilityRead060=null;try{service?.StopForAttachment060();}finally{browser?.Release();backend?.RevokeWriter();backend=null;source=null;}}
 void OnDestroy(){if(identity)identity.Changed-=IdentityChanged;StopOwned();identity=null;}
}}
