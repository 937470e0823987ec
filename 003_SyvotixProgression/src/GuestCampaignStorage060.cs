/*
 * Guards desktop campaign save files behind an ownership scope. Before and after each raw step,
 * the scope checks that a supplied lifecycle callback still returns true and that
 * MvpSaveStore.Backend is still the expected backend. OwnedDesktopCampaignStorage060 builds that
 * scope, and WithExclusive takes a lease and hands caller code an OwnedCampaignRawTransaction060.
 * The transaction does byte-exact reads, archives, compare-and-replace and create-if-absent, each
 * confirmed by readback. OwnerScopedCampaignBackend gives each owner and apply operation its own
 * key prefix and checks every write by reading it back. The remaining classes validate portal
 * monster action state and accept catalog bytes only when they match a reviewed canonical form and
 * hash.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Syvotix.Progression
{
 public sealed class OwnedDesktopCampaignStorage060:IDisposable
 {
  /// <summary>
  /// actual supplies the raw directory; expectedCurrent is what MvpSaveStore.Backend must still be
  /// (the parent for an isolated child scope); busy blocks re-entrant WithExclusive calls.
  /// </summary>
  readonly DesktopFileSaveBackend actual;readonly IMvpSaveBackend expectedCurrent;readonly Func<bool> reviewedCurrent;readonly Func<IMvpSaveBackend> currentBackend;bool disposed,busy;
  /// <summary>
  /// Reads 1 while every currency check passes and 0 after any check fails or Dispose, so a stale
  /// scope reports epoch 0.
  /// </summary>
  public ulong CurrentEpoch{get{return Current()?AcceptedEpoch:0UL;}}
  public ulong AcceptedEpoch{get;}=1UL;
  /// <summary>
  /// expected defaults to backend, so a guest scope compares the store against its own file
  /// backend.
  /// </summary>
  OwnedDesktopCampaignStorage060(DesktopFileSaveBackend backend,Func<bool> lifecycle,Func<IMvpSaveBackend> provider,IMvpSaveBackend expected=null){actual=backend;expectedCurrent=expected??backend;reviewedCurrent=lifecycle;currentBackend=provider;}
  public static bool TryCreateForCurrentGuestBackend(IMvpSaveBackend expectedActual,Func<bool> independentlyReviewedExclusiveLifecycle,out OwnedDesktopCampaignStorage060 scope)
  {
   scope=null;
   // Returns true only if the lifecycle callback returns true, the backend is a
   // DesktopFileSaveBackend that is also MvpSaveStore.Backend, its raw directory exists, a
   // migration backend can be created, and the new scope passes Current; any exception gives false
   // with a null scope.
   try{if(independentlyReviewedExclusiveLifecycle==null||!independentlyReviewedExclusiveLifecycle()||!(expectedActual is DesktopFileSaveBackend backend)||!ReferenceEquals(MvpSaveStore.Backend,expectedActual))return false;
    if(!Directory.Exists(backend.RawDirectory060))return false;
    if(!DesktopCampaignRawMigration060.TryCreate(expectedActual,independentlyReviewedExclusiveLifecycle,out var _))return false;var constructed=new OwnedDesktopCampaignStorage060(backend,independentlyReviewedExclusiveLifecycle,()=>MvpSaveStore.Backend);if(!constructed.Current())return false;scope=constructed;return true;}catch{return false;}
  }
  internal static bool TryMintIsolatedVersion060(IMvpSaveBackend expectedParent,Func<bool> independentlyReviewedNamespaceLifecycle,out OwnedDesktopCampaignStorage060 scope)
  {
   scope=null;
   try{
    // The child scope is valid only while the store still holds the parent backend, and the parent
    // is passed as expectedCurrent to enforce that.
    if(!(expectedParent is DesktopFileSaveBackend parent)||independentlyReviewedNamespaceLifecycle==null||!independentlyReviewedNamespaceLifecycle()||!ReferenceEquals(MvpSaveStore.Backend,parent)||!Directory.Exists(parent.RawDirectory060))return false;
    DesktopCampaignRawMigration060.CheckPath(parent.RawDirectory060);
    var child=Path.GetFullPath(Path.Combine(parent.RawDirectory060,"v060"));
    // The resolved child must sit directly under the raw directory; the parent string is compared
    // exactly.
    if(Path.GetDirectoryName(child)!=parent.RawDirectory060)return false;
    DesktopCampaignRawMigration060.CheckPath(child);
    // The lifecycle and store are checked again after the path checks, because either can change
    // between calls.
    if(!independentlyReviewedNamespaceLifecycle()||!ReferenceEquals(MvpSaveStore.Backend,parent))return false;
    var childBackend=new DesktopFileSaveBackend(child);
    var constructed=new OwnedDesktopCampaignStorage060(childBackend,independentlyReviewedNamespaceLifecycle,()=>MvpSaveStore.Backend,parent);
    // Both checks run before CreateDirectory, so a failed check stops before the v060 directory is
    // made.
    if(!constructed.Current()||!DesktopCampaignRawMigration060.TryCreate(childBackend,constructed.Current,out var _))return false;
    Directory.CreateDirectory(child);
    DesktopCampaignRawMigration060.CheckPath(child);
    if(!constructed.Current())return false;
    scope=constructed;
    return true;
   }catch{return false;}
  }
  /// <summary>
  /// disposed is tested at both ends, so a Dispose that lands while the callbacks run still fails
  /// the check; a throwing callback counts as not current.
  /// </summary>
  bool Current(){try{return !disposed&&reviewedCurrent!=null&&reviewedCurrent()&&ReferenceEquals(currentBackend(),expectedCurrent)&&!disposed;}catch{return false;}}
  /// <summary>
  /// Dispose releases nothing and only sets the flag, but every later Current, WithExclusive and
  /// migration-backend request then fails.
  /// </summary>
  public void Dispose(){disposed=true;}
  public IExactCampaignMigrationBackend060 CreateSingleUseMigrationBackend()
  {
   if(!Current()||!DesktopCampaignRawMigration060.TryCreate(actual,Current,out var scope))throw new InvalidOperationException("Current independently owned desktop scope absent");
   return scope;
  }
  /// <summary>
  /// Skips the lifecycle callback and compares the store's peeked backend, so ReadRawFinal060 can
  /// check currency without running caller code.
  /// </summary>
  public bool CurrentWithoutCallbacks060{get{return !disposed&&ReferenceEquals(MvpSaveStore.PeekCurrentBackend060,expectedCurrent);}}
  public T WithExclusive<T>(Func<OwnedCampaignRawTransaction060,T> action){return WithExclusive(action,null);}
  /// <summary>
  /// Order: check, mark busy, create a migration backend, take the lease, recheck, run action,
  /// RequireCurrent, then the optional terminal fence. The transaction closes in finally, so any
  /// retained reference throws afterwards. A throw after action leaves any writes it made in place,
  /// and the result is not returned.
  /// </summary>
  public T WithExclusive<T>(Func<OwnedCampaignRawTransaction060,T> action,Action<OwnedCampaignRawTransaction060> terminalFence)
  {
   if(action==null||busy||!Current())throw new InvalidOperationException("Current owned storage unavailable");
   busy=true;
   try{
    var raw=CreateSingleUseMigrationBackend();
    using(var lease=raw.AcquireExclusiveOwnedLease()){
     if(lease==null||!Current())throw new InvalidOperationException("Owned lease unavailable");
     var transaction=new OwnedCampaignRawTransaction060(actual,raw,Current,()=>CurrentWithoutCallbacks060);
     try{var result=action(transaction);transaction.RequireCurrent();terminalFence?.Invoke(transaction);return result;}finally{transaction.Close();}
    }
   }finally{busy=false;}
  }
 }
 /// <summary>
 /// Raw operations for a single WithExclusive block; every method except ReadRawFinal060 and Equal
 /// calls RequireCurrent first.
 /// </summary>
 public sealed class OwnedCampaignRawTransaction060
 {
  /// <summary>
  /// CommitAttempted and LastReadbackConfirmed let a caller tell an untouched file from a write
  /// whose readback did not match.
  /// </summary>
  readonly DesktopFileSaveBackend actual;readonly IExactCampaignMigrationBackend060 raw;readonly Func<bool> current;readonly Func<bool> noCallbacksCurrent;bool closed;public bool CommitAttempted{get;private set;}public bool LastReadbackConfirmed{get;private set;}
  internal OwnedCampaignRawTransaction060(DesktopFileSaveBackend backend,IExactCampaignMigrationBackend060 raw,Func<bool> current,Func<bool> localOnly){actual=backend;this.raw=raw;this.current=current;noCallbacksCurrent=localOnly;}
  internal void Close(){closed=true;}
  public void RequireCurrent(){if(closed||!current())throw new InvalidOperationException("Owned storage lifecycle revoked");DesktopCampaignRawMigration060.CheckPath(actual.RawDirectory060);}
  public byte[] ReadRaw(string key){RequireCurrent();return raw.ReadRaw(key);}
  /// <summary>
  /// Reads straight from disk under the callback-free check, so it works inside the terminal fence,
  /// which runs before Close; an absent file returns null.
  /// </summary>
  public byte[] ReadRawFinal060(string key)
  {
   if(closed||!noCallbacksCurrent()||!ExactCampaignMigration060.Key(key))throw new InvalidOperationException("Terminal owned source closed");
   var path=Path.GetFullPath(Path.Combine(actual.RawDirectory060,key));
   // A key that resolves anywhere other than directly inside the raw directory throws.
   if(Path.GetDirectoryName(path)!=actual.RawDirectory060)throw new IOException("Terminal source containment");
   DesktopCampaignRawMigration060.CheckPath(path);
   byte[] value=null;
   if(File.Exists(path)){
    using(var s=new FileStream(path,FileMode.Open,FileAccess.Read,FileShare.Read)){
     // Files over 64 MiB (67108864 bytes) are refused before allocation.
     if(s.Length>67108864L)throw new InvalidDataException("Terminal source bound");
     value=new byte[(int)s.Length];
     int offset=0,read;
     while(offset<value.Length&&(read=s.Read(value,offset,value.Length-offset))>0)offset+=read;
     // A short fill means the file shrank, and a further byte means it grew.
     if(offset!=value.Length||s.ReadByte()!=-1)throw new IOException("Terminal source changed during read");
    }
   }
   if(closed||!noCallbacksCurrent())throw new InvalidOperationException("Terminal owned source revoked");
   DesktopCampaignRawMigration060.CheckPath(path);
   return value;
  }
  /// <summary>
  /// A null input stands for an absent file and throws. The archive is read back and compared
  /// byte-for-byte before the method returns.
  /// </summary>
  public void ArchiveExact(string key,byte[] bytes){RequireCurrent();if(bytes==null)throw new InvalidDataException("Absent file is not an original");var h=PortalSaveCatalog060.Hash(bytes);raw.CreateImmutableArchive(key,h,bytes);if(!Equal(raw.ReadArchive(key,h),bytes))throw new IOException("Exact archive readback failed before commit");RequireCurrent();}
  /// <summary>
  /// CommitAttempted is set and the readback flag is cleared before the swap. If
  /// CompareAndReplaceRaw returns false, the method returns false with no readback; otherwise it
  /// returns whether the stored bytes equal next.
  /// </summary>
  public bool ReplaceExact(string key,byte[] expected,byte[] next){RequireCurrent();CommitAttempted=true;LastReadbackConfirmed=false;if(!raw.CompareAndReplaceRaw(key,expected,next))return false;LastReadbackConfirmed=Equal(raw.ReadRaw(key),next);RequireCurrent();return LastReadbackConfirmed;}
  public bool CreateAbsentExact(string key,byte[] next)
  {
   RequireCurrent();
   if(!ExactCampaignMigration060.Key(key)||next==null||next.Length==0||next.Length>67108864)throw new ArgumentException("Bounded owned key/payload required");
   var path=Path.GetFullPath(Path.Combine(actual.RawDirectory060,key));
   if(Path.GetDirectoryName(path)!=actual.RawDirectory060)throw new IOException("Owned source containment failure");
   DesktopCampaignRawMigration060.CheckPath(path);
   // For example "save.json" becomes "save.json.<32 hex digits>.tmp" in the same directory, and
   // CreateNew makes the open fail if that name exists.
   var temporary=path+"."+Guid.NewGuid().ToString("N")+".tmp";
   DesktopCampaignRawMigration060.CheckPath(temporary);
   // An existing key returns false before CommitAttempted is set, so the caller sees that no
   // commit was attempted.
   if(raw.ReadRaw(key)!=null)return false;
   RequireCurrent();
   CommitAttempted=true;LastReadbackConfirmed=false;
   if(!Directory.Exists(actual.RawDirectory060))throw new IOException("Owned desktop root is absent");
   using(var s=new FileStream(temporary,FileMode.CreateNew,FileAccess.Write,FileShare.None)){
    // Flush(true) pushes the bytes through to disk before the move.
    s.Write(next,0,next.Length);s.Flush(true);
   }
   RequireCurrent();
   DesktopCampaignRawMigration060.CheckPath(path);DesktopCampaignRawMigration060.CheckPath(temporary);
   // Absence is checked again after the write, because the key may have appeared meanwhile;
   // File.Move also throws if the destination exists.
   if(raw.ReadRaw(key)!=null)return false;
   RequireCurrent();
   File.Move(temporary,path);
   RequireCurrent();
   LastReadbackConfirmed=Equal(raw.ReadRaw(key),next);
   RequireCurrent();
   return LastReadbackConfirmed;
  }
  /// <summary>
  /// Two nulls are equal and one null is not; otherwise the lengths must match and every byte must
  /// match.
  /// </summary>
  public static bool Equal(byte[] a,byte[] b){if(a==null||b==null)return a==b;if(a.Length!=b.Length)return false;for(int i=0;i<a.Length;i++)if(a[i]!=b[i])return false;return true;}
 }
 public static class CampaignLegacySourceContext060
 {
  public static void RetainLoadedLegacy(MvpRunState run)
  {
   if(run==null)throw new ArgumentNullException("run");
   run.MarkLoadedLegacy060();
  }
 }
 /// <summary>
 /// Maps each key to "account-{owner}-apply-{operation}-{key}" using 32-digit GUIDs, so different
 /// owners or operations never share a durable key.
 /// </summary>
 public sealed class OwnerScopedCampaignBackend : IMvpSaveBackend {
  readonly IMvpSaveBackend durable;
  readonly string prefix;
  public readonly Guid Owner;
  public readonly Guid ApplyOperation;
  public Action<string,string> AfterVerifiedWrite;
  public OwnerScopedCampaignBackend(IMvpSaveBackend durable,Guid owner,Guid applyOperation){if(durable==null||owner==Guid.Empty||applyOperation==Guid.Empty)throw new ArgumentException("Missing owner/apply storage context.");this.durable=durable;Owner=owner;ApplyOperation=applyOperation;prefix="account-"+owner.ToString("N")+"-apply-"+applyOperation.ToString("N")+"-";}
  /// <summary>
  /// Allows letters, digits, '.', '-' and '_', at most 192 characters with no "..". For example
  /// "run.json" maps to the prefix followed by "run.json".
  /// </summary>
  string Map(string key){if(string.IsNullOrEmpty(key)||key.Length>192||key.Contains("..")||key.Any(c=>!char.IsLetterOrDigit(c)&&c!='.'&&c!='-'&&c!='_'))throw new ArgumentException("Invalid account draft key.");return prefix+key;}
  /// <summary>
  /// The wallet file always reads as null through this adapter.
  /// </summary>
  public string Read(string key){return key=="castle-progression.json"?null:durable.Read(Map(key));}
  /// <summary>
  /// Invalid UTF-16 makes the strict encoder throw. A failed durable write is tolerated only if
  /// readback already holds the same bytes, and readback is always checked afterwards.
  /// AfterVerifiedWrite receives the unmapped key.
  /// </summary>
  public void Write(string key,string bytes){if(key=="castle-progression.json")throw new InvalidOperationException("Authoritative wallet/spend/rewards adapter pending; wallet writes closed.");if(bytes==null)throw new ArgumentNullException("bytes");if(new UTF8Encoding(false,true).GetByteCount(bytes)>67108864)throw new InvalidDataException("Account draft value exceeds bounded cache limit.");var m=Map(key);try{durable.Write(m,bytes);}catch{if(durable.Read(m)!=bytes)throw;}if(durable.Read(m)!=bytes)throw new IOException("Account draft durable readback failed.");AfterVerifiedWrite?.Invoke(key,bytes);}
  /// <summary>
  /// Seeding the same bytes twice does nothing, and seeding different bytes throws.
  /// </summary>
  public void SeedImmutable(string key,string bytes){var old=Read(key);if(old!=null&&old!=bytes)throw new InvalidDataException("Apply operation already contains different immutable input/draft bytes.");if(old==null)Write(key,bytes);}
  /// <summary>
  /// The old value is first preserved under key plus ".deleted-" plus its hash, so deleting
  /// identical content again reuses that copy. The deletion is then confirmed by readback.
  /// </summary>
  public void Delete(string key){if(key=="castle-progression.json")throw new InvalidOperationException("Wallet deletion refused.");var old=Read(key);if(old!=null)SeedImmutable(key+".deleted-"+CampaignSaveVersion.Hash(old),old);durable.Delete(Map(key));if(durable.Read(Map(key))!=null)throw new IOException("Account draft deletion was not durable.");}
 }
 [Serializable]public sealed class PortalMonsterActionState060
 {
  public string CatalogId;public int Phase;public int Ammunition;public float Remaining;public bool HitSpent;public UnityEngine.Vector2 Anchor;public UnityEngine.Vector2 LockedAim;
  public bool Valid(){
   bool ok=CatalogId=="PM060_ORCHESTRANT"||CatalogId=="PM060_INTERCOM_HOUND";
   if(!ok||!Finite(Anchor)||!Finite(LockedAim)||Mathf.Abs(LockedAim.magnitude-1f)>.001f)return false;
   bool o=CatalogId=="PM060_ORCHESTRANT";
   // Maximum Remaining per phase: orchestrant 1.15, 0.2 and 1.8; hound 0.65, 0.35 and 1.25; phase
   // 0 and other phases 0.
   float max=Phase==1?(o?1.15f:.65f):Phase==2?(o?.2f:.35f):Phase==3?(o?1.8f:1.25f):0f;
   if(Remaining>max)return false;
   // Active phases need positive Remaining, and the orchestrant may never have HitSpent. For
   // example, an orchestrant in phase 3 with 6 ammunition is valid only up to 0.9 remaining.
   if(Phase!=0&&Remaining<=0||(o&&HitSpent)||(!o&&Phase==1&&HitSpent)||(o&&Phase==2&&Ammunition>5)||(o&&Phase==3&&Ammunition==6&&Remaining>.9f))return false;
   // NaN slips past the earlier Remaining comparison and is rejected here by IsFinite.
   return Phase>=0&&Phase<=3&&float.IsFinite(Remaining)&&Remaining>=0&&Remaining<=2&&Ammunition>=0&&Ammunition<=6&&(CatalogId!="PM060_INTERCOM_HOUND"||Ammunition==0)&&(CatalogId!="PM060_ORCHESTRANT"||Phase!=1||Ammunition>0)&&(Phase!=0||Remaining==0);
  }
  /// <summary>
  /// The health ceilings of 36 and 55 equal maxHealth in the canonical catalog, and armor must be
  /// exactly zero.
  /// </summary>
  public bool ValidResources(float health,float armor){if(!Valid()||!float.IsFinite(health)||health<=0||health>(CatalogId=="PM060_ORCHESTRANT"?36:55))return false;return armor==0;}
  /// <summary>
  /// True only when every field holds its default value.
  /// </summary>
  public bool IsAbsent(){return string.IsNullOrEmpty(CatalogId) && Phase==0 && Ammunition==0 && Remaining==0f && !HitSpent && Anchor.x==0 && Anchor.y==0 && LockedAim.x==0 && LockedAim.y==0;}
  public bool ValidForPosition(UnityEngine.Vector2 position,int width,int height){
   // Anchor must lie within [0,width)×[0,height), and the hound must stay within 3.05 of it, its
   // catalog tether radius 3 plus a small margin.
   return Valid()&&Finite(position)&&width>0&&height>0&&Anchor.x>=0&&Anchor.x<width&&Anchor.y>=0&&Anchor.y<height&&(CatalogId!="PM060_INTERCOM_HOUND"||UnityEngine.Vector2.Distance(position,Anchor)<=3.05f);
  }
  /// <summary>
  /// Each component must also lie within ±1,000,000.
  /// </summary>
  static bool Finite(UnityEngine.Vector2 v){return float.IsFinite(v.x) && float.IsFinite(v.y) && UnityEngine.Mathf.Abs(v.x)<=1000000 && UnityEngine.Mathf.Abs(v.y)<=1000000;}
  public PortalMonsterActionState060 Clone(){return (PortalMonsterActionState060)MemberwiseClone();}
 }
 // Actual runtime MVP source inventory. Campaign application rejects mismatch,
 // then consumes the exact reviewed bytes into its owned catalog copy.
 public sealed class PortalSaveSourceReference060
 {
  public string ContentVersion{get;}public string SourceInventorySha256{get;}public string CanonicalCatalogSha256{get;}
  /// <summary>
  /// The content version must be "sha256:" followed by 64 lowercase hex digits, and both hashes
  /// must be 64 lowercase hex digits.
  /// </summary>
  public PortalSaveSourceReference060(string contentVersion,string sourceInventorySha256,string canonicalCatalogSha256){if(!PortalSaveCatalog060.Content(contentVersion)||!PortalSaveCatalog060.Hex(sourceInventorySha256)||!PortalSaveCatalog060.Hex(canonicalCatalogSha256))throw new ArgumentException("Invalid reviewed save source reference");ContentVersion=contentVersion;SourceInventorySha256=sourceInventorySha256;CanonicalCatalogSha256=canonicalCatalogSha256;}
 }
 public sealed class PortalSaveCatalog060
 {
  readonly byte[] canonical;
  /// <summary>
  /// CanonicalBytes returns a fresh copy on each read, so callers cannot change the stored catalog.
  /// </summary>
  public string ContentVersion{get;}public string SourceInventorySha256{get;}public string Sha256{get;}public byte[] CanonicalBytes{get{return (byte[])canonical.Clone();}}
  PortalSaveCatalog060(PortalSaveSourceReference060 reference,byte[] bytes){canonical=(byte[])bytes.Clone();ContentVersion=reference.ContentVersion;SourceInventorySha256=reference.SourceInventorySha256;Sha256=reference.CanonicalCatalogSha256;}
  public static byte[] ProposedCanonicalBytes(string sourceInventorySha256)
  {
   if(!Hex(sourceInventorySha256))throw new ArgumentException("Missing actual source inventory SHA");
   const string actorValues=
    "\"actors\":[{\"id\":\"PM060_ORCHESTRANT\",\"kind\":\"ambient-story-enemy\",\"bodyWidth\":0.7,\"bodyHeight\":1.65,\"maxHealth\":36,\"maxArmor\":0,\"maxAmmunition\":6,\"tetherRadius\":0},{\"id\":\"PM060_INTERCOM_HOUND\",\"kind\":\"ambient-story-enemy\",\"bodyWidth\":1.25,\"bodyHeight\":1.25,\"maxHealth\":55,\"maxArmor\":0,\"maxAmmunition\":0,\"tetherRadius\":3}";
   // The source hash is written first and the actor list is fixed, so the same hash always yields
   // identical bytes (UTF-8, no BOM).
   var text="{\"sourceInventorySha256\":\""+sourceInventorySha256+"\","+actorValues+"]}";
   return new UTF8Encoding(false,true).GetBytes(text);
  }
  public static bool TryMatchReviewedBytes(byte[] bytes,PortalSaveSourceReference060 reference,out PortalSaveCatalog060 catalog)
  {
   catalog=null;
   // Returns true only if the bytes are 8192 or fewer, equal byte-for-byte the canonical form for
   // the reference's source hash, and hash to the reference's catalog SHA.
   if(bytes==null||reference==null||bytes.Length>8192)return false;
   var expected=ProposedCanonicalBytes(reference.SourceInventorySha256);
   if(bytes.Length!=expected.Length)return false;
   for(int i=0;i<bytes.Length;i++)if(bytes[i]!=expected[i])return false;
   if(Hash(bytes)!=reference.CanonicalCatalogSha256)return false;
   catalog=new PortalSaveCatalog060(reference,bytes);return true;
  }
  /// <summary>
  /// Compares version and hash only, not the bytes.
  /// </summary>
  public bool Matches(string contentVersion,string catalogSha256){return ContentVersion==contentVersion&&Sha256==catalogSha256;}
  public static string Hash(byte[] bytes){using(var sha=SHA256.Create())return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-","").ToLowerInvariant();}
  /// <summary>
  /// Hex accepts only lowercase, matching Hash's output, so uppercase digests fail; Content expects
  /// 71 characters in all.
  /// </summary>
  internal static bool Hex(string s){if(s==null||s.Length!=64)return false;foreach(var c in s)if(!((c>='0'&&c<='9')||(c>='a'&&c<='f')))return false;return true;}internal static bool Content(string s){return s!=null&&s.StartsWith("sha256:",StringComparison.Ordinal)&&Hex(s.Substring(7));}
 }
}
