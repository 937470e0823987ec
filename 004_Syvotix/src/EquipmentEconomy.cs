/*
 * Keeps each hero's last picked weapon and ammunition and persists them as one versioned JSON file
 * plus a backup. HeroEquipmentIdentity converts between weapon kinds and string ids.
 * HeroEquipmentMemory validates the file on construction and tracks per-run ownership through
 * BeginRun, Acquired, Observe and Release. Flush writes only if the stored text is unchanged since
 * this instance last read or wrote it.
 */
using System;
using System.IO;
using System.Linq;
namespace Syvotix
{
    [Serializable] public sealed class HeroEquipmentRecord{public string HeroId,WeaponId;public int Magazine,Reserve;public HeroEquipmentRecord Copy()=>new HeroEquipmentRecord{HeroId=HeroId,WeaponId=WeaponId,Magazine=Magazine,Reserve=Reserve};}
    [Serializable] public sealed class HeroEquipmentFile{public int SchemaVersion;public string Kind;public long Revision;public HeroEquipmentRecord[] Heroes;}
    public static class HeroEquipmentIdentity
    {
        /// <summary>
        /// Each id's position equals its PickupWeaponKind integer value, so both lookups below
        /// depend on this order.
        /// </summary>
        static readonly string[] Weapons={"pickup.pistol","pickup.shotgun","pickup.machine-gun","pickup.grenade-launcher","pickup.duck-shooter","pickup.air-burst"};
        public static string WeaponId(PickupWeaponKind kind){int i=(int)kind;if(i<0||i>=Weapons.Length)throw new ArgumentOutOfRangeException(nameof(kind));return Weapons[i];}
        /// <summary>
        /// An unknown or null id yields false with kind set to value 0, so callers must check the
        /// result before using kind.
        /// </summary>
        public static bool TryWeapon(string id,out PickupWeaponKind kind){int i=Array.IndexOf(Weapons,id);kind=(PickupWeaponKind)(i<0?0:i);return i>=0;}
        /// <summary>
        /// Accepts exactly H followed by two digits, except H00: H26 and H99 pass, while H7 and h01
        /// fail.
        /// </summary>
        public static bool ValidHero(string id)=>id!=null&&id.Length==3&&id[0]=='H'&&id[1]>='0'&&id[1]<='9'&&id[2]>='0'&&id[2]<='9'&&id!="H00";
        /// <summary>
        /// Returns null when there is nothing to restore: no record, an id outside the weapon
        /// table, or zero total ammunition. An empty magazine with reserve left passes
        /// ReloadSeconds as the third Restore argument instead of 0.
        /// </summary>
        public static WeaponPickupState Restore(HeroEquipmentRecord record,float now)
        {if(record==null||!TryWeapon(record.WeaponId,out var kind)||record.Magazine+record.Reserve==0)return null;var w=new WeaponPickupState(kind);w.Restore(record.Magazine,record.Reserve,record.Magazine==0&&record.Reserve>0?w.ReloadSeconds:0,w.Interval,now);return w;}
    }
    public sealed class HeroEquipmentMemory
    {
        /// <summary>
        /// loadedJson and loadedBackup keep the exact strings last read or written, and Flush
        /// compares against them to detect writes from another session. The isolated flag disables
        /// loading, tracking and writing.
        /// </summary>
        public const string SaveKey="hero-equipment-memory.v1.json"; readonly Syvotix.Progression.IMvpSaveBackend backend;readonly IHeroEquipmentCodec codec;readonly bool isolated; string loadedJson,loadedBackup;long revision;
        public bool Dirty{get;private set;} public bool ReadOnly{get;private set;} public string LastError{get;private set;}
        readonly System.Collections.Generic.Dictionary<string,HeroEquipmentRecord> records=new(StringComparer.Ordinal);readonly System.Collections.Generic.Dictionary<string,string> activeOwners=new(StringComparer.Ordinal);readonly System.Collections.Generic.HashSet<string> unavailable=new(StringComparer.Ordinal);
        public HeroEquipmentMemory(Syvotix.Progression.IMvpSaveBackend backend,IHeroEquipmentCodec codec,bool isolated=false){this.backend=backend??throw new ArgumentNullException(nameof(backend));this.codec=codec??throw new ArgumentNullException(nameof(codec));this.isolated=isolated;if(!isolated)Load();}
        /// <summary>
        /// The backup is parsed only to validate it, so a corrupt .bak also makes the memory
        /// read-only. A missing main file leaves records empty at revision 0.
        /// </summary>
        void Load(){try{loadedJson=backend.Read(SaveKey);loadedBackup=backend.Read(SaveKey+".bak");var file=Parse(loadedJson);Parse(loadedBackup);if(file==null)return;revision=file.Revision;foreach(var r in file.Heroes)records.Add(r.HeroId,r.Copy());}catch(Exception e){ReadOnly=true;LastError=e.Message;}}
        /// <summary>
        /// Ids must be unique, and records.Add in Load relies on that. Known weapons are also
        /// capped by their real size: a capacity of 8 allows a magazine of at most 8 and a reserve
        /// of at most 24. Unrecognised weapon ids pass if they are short and non-blank.
        /// </summary>
        HeroEquipmentFile Parse(string json){if(json==null)return null;if(json.Length>128*1024)throw new InvalidDataException("Equipment profile exceeds its read limit.");var file=codec.Decode(json);if(file==null||file.SchemaVersion!=1||file.Kind!="hero-equipment-memory"||file.Revision<0||file.Revision==long.MaxValue||file.Heroes==null||file.Heroes.Length>99)throw new InvalidDataException("Unsupported or corrupt equipment profile; existing bytes preserved.");var ids=new System.Collections.Generic.HashSet<string>(StringComparer.Ordinal);foreach(var r in file.Heroes){if(r==null||!HeroEquipmentIdentity.ValidHero(r.HeroId)||!ids.Add(r.HeroId)||string.IsNullOrWhiteSpace(r.WeaponId)||r.WeaponId.Length>64||r.Magazine<0||r.Reserve<0||r.Magazine>256||r.Reserve>1024)throw new InvalidDataException("Invalid equipment entry; existing bytes preserved.");if(HeroEquipmentIdentity.TryWeapon(r.WeaponId,out var kind)){var weapon=new WeaponPickupState(kind);if(r.Magazine>weapon.Capacity||r.Reserve>weapon.Capacity*3)throw new InvalidDataException("Equipment ammunition exceeds its actual capacity.");}}return file;}
        public HeroEquipmentRecord LastPicked(string heroId)=>!isolated&&records.TryGetValue(heroId,out var r)?r.Copy():null;
        public void BeginRun(){if(isolated)return;activeOwners.Clear();unavailable.Clear();}
        /// <summary>
        /// Restoring needs a stored record, no current owner for the hero this run, no forbid mark
        /// and no pickup already placed.
        /// </summary>
        public bool CanRestore(string heroId,bool alreadyHasWorldPickup=false)=>!isolated&&!alreadyHasWorldPickup&&!unavailable.Contains(heroId)&&!activeOwners.ContainsKey(heroId)&&records.ContainsKey(heroId);
        /// <summary>
        /// The owner string must match the state's OwnerId. A successful claim also lifts any
        /// earlier forbid for this hero.
        /// </summary>
        public bool Acquired(string heroId,string owner,WeaponPickupState state){if(isolated||!HeroEquipmentIdentity.ValidHero(heroId)||string.IsNullOrEmpty(owner)||state==null||state.OwnerId!=owner)return false;activeOwners[heroId]=owner;unavailable.Remove(heroId);return Remember(heroId,state);}        
        public bool Observe(string heroId,string owner,WeaponPickupState state){if(isolated||state==null||state.OwnerId!=owner||!activeOwners.TryGetValue(heroId,out var current)||current!=owner)return false;return Remember(heroId,state);}        
        /// <summary>
        /// An identical weapon and ammunition leave Dirty untouched, so an unchanged observation
        /// causes no write.
        /// </summary>
        bool Remember(string heroId,WeaponPickupState state){var id=HeroEquipmentIdentity.WeaponId(state.Kind);if(records.TryGetValue(heroId,out var old)&&old.WeaponId==id&&old.Magazine==state.Magazine&&old.Reserve==state.Reserve)return true;records[heroId]=new HeroEquipmentRecord{HeroId=heroId,WeaponId=id,Magazine=state.Magazine,Reserve=state.Reserve};Dirty=true;return true;}
        public void Release(string heroId,string owner,bool forbidRestore){if(isolated)return;if(activeOwners.TryGetValue(heroId,out var current)&&current==owner)activeOwners.Remove(heroId);if(forbidRestore)unavailable.Add(heroId);}        
        public void ForbidRestore(string heroId){if(!isolated) unavailable.Add(heroId);}        
        /// <summary>
        /// Re-reads both files and refuses to write if either differs from what this instance last
        /// saw. The new file holds copies of the records sorted by HeroId and is parsed again
        /// before writing. The old main file goes to .bak first, and loadedBackup is updated at
        /// once so a retry still matches if the main write fails. Revision 4 becomes 5, and on
        /// failure Dirty stays true.
        /// </summary>
        public bool Flush(){if(isolated)return true;if(ReadOnly)return false;if(!Dirty)return true;try{var current=backend.Read(SaveKey);var currentBackup=backend.Read(SaveKey+".bak");Parse(current);Parse(currentBackup);if(current!=loadedJson||currentBackup!=loadedBackup)throw new IOException("Equipment profile changed in another session; write refused.");if(revision>=long.MaxValue-1)throw new InvalidDataException("Equipment revision limit reached.");var file=new HeroEquipmentFile{SchemaVersion=1,Kind="hero-equipment-memory",Revision=revision+1,Heroes=records.Values.OrderBy(r=>r.HeroId,StringComparer.Ordinal).Select(r=>r.Copy()).ToArray()};var json=codec.Encode(file);Parse(json);if(current!=null){backend.Write(SaveKey+".bak",current);loadedBackup=current;}backend.Write(SaveKey,json);loadedJson=json;revision=file.Revision;Dirty=false;LastError=null;return true;}catch(Exception e){LastError=e.Message;return false;}}
    }
}
