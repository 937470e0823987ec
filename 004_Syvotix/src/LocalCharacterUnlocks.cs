/*
 * Keeps the set of invader characters unlocked on this save, loaded once from a JSON record and
 * extended by campaign victories. A record that fails its checks leaves the set empty and blocks
 * writes for the session. The constructor does not catch an exception from the backend read.
 */
using System;using System.Collections.Generic;using System.Linq;using Syvotix.Progression;using UnityEngine;
namespace Syvotix{
// A pure local progression board. Invaders unlock after a campaign victory. Missing records start fresh;
// damaged/future records are preserved and immutable for the session.
public sealed class LocalCharacterUnlocks
{
public const string Key="local-character-unlocks.v1.json";
[Serializable]sealed class File{public string[]Invaders;public int schemaVersion=1;public string kind="local-character-unlocks";}
static readonly string[]supported=new[]{"E03-1","E05-2","E09-2","E13-8","E17-2","E04-7"};
public static IReadOnlyList<string> SupportedInvaders{get{return Array.AsReadOnly(supported);}}
public static bool Supported(string id){return supported.Contains(id,StringComparer.Ordinal);}
readonly IMvpSaveBackend backend;
readonly HashSet<string>opened=new HashSet<string>(StringComparer.Ordinal);
string committed;
bool writable=true;
public string Error{get;private set;}
public LocalCharacterUnlocks(IMvpSaveBackend backend){
 this.backend=backend??throw new ArgumentNullException(nameof(backend));committed=backend.Read(Key);
 if(string.IsNullOrEmpty(committed))return;
 try{
  var f=JsonUtility.FromJson<File>(committed);
  // Each id must be supported and appear only once, so the list can never be longer than the
  // supported table.
  if(f==null||f.schemaVersion!=1||f.kind!="local-character-unlocks"||f.Invaders==null||f.Invaders.Length>supported.Length||f.Invaders.Distinct().Count()!=f.Invaders.Length||f.Invaders.Any(id=>!Supported(id)))throw new ArgumentException("Unsupported or damaged character unlocks");
  foreach(var id in f.Invaders)opened.Add(id);
 }catch(Exception e){writable=false;Error=e.Message;}
}
public bool IsUnlocked(string id){return opened.Contains(id);}
public string[] Unlocked{get{return opened.OrderBy(id=>id,StringComparer.Ordinal).ToArray();}}
public bool RecordCampaignVictory(string id){
 if(!Supported(id)||!writable)return false;
 // An id that is already unlocked succeeds without touching storage.
 if(opened.Contains(id))return true;
 try{
  if(backend.Read(Key)!=committed){Error="Character unlocks changed in another client";return false;}
  var next=new File{Invaders=opened.Concat(new[]{id}).OrderBy(value=>value,StringComparer.Ordinal).ToArray()};
  // The id joins the in-memory set only after Write returns, so a failed write unlocks nothing.
  var json=JsonUtility.ToJson(next,true);backend.Write(Key,json);committed=json;opened.Add(id);return true;
 }catch(Exception e){Error=e.Message;return false;}
}
}
}
