/*
 * Lazily loads NPC profiles from a JSON resource into a dictionary keyed by ordinal id and serves
 * lookups from it; role and mood strings are parsed into enums with fallbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
[Serializable] public sealed class AlphaNpcProfile
{
 public string Id,Role,Variant,Disposition,ToolKind,EnglishName,BodyMorphology;
 public string WarningRu,WarningEn,ServiceRu,ServiceEn; public string[] QuipsRu,QuipsEn;
 public float ServiceRadius=2.2f,WorkSeconds=1.5f; public int Stock,ToolStock,TradeWeapon;
 /// <summary>
 /// A missing or unparseable Role yields Guide, and Mood falls back to Neutral the same way.
 /// </summary>
 public AlphaNpcRole ServiceRole=>Enum.TryParse(Role,out AlphaNpcRole r)?r:AlphaNpcRole.Guide;
 public AlphaNpcDisposition Mood=>Enum.TryParse(Disposition,out AlphaNpcDisposition d)?d:AlphaNpcDisposition.Neutral;
 public string Service(bool russian)=>russian?ServiceRu:ServiceEn;
}
[Serializable] internal sealed class AlphaNpcProfileData { public AlphaNpcProfile[] Profiles; }

public static class AlphaNpcProfiles
{
 static Dictionary<string,AlphaNpcProfile> profiles;
 static void Ensure()
 {
  if(profiles!=null)return; profiles=new Dictionary<string,AlphaNpcProfile>(StringComparer.Ordinal);
  // A missing asset leaves the dictionary empty but non-null, so later calls don't retry the load
  // and Count stays 0.
  var text=Resources.Load<TextAsset>("SyvotixAlphaActors/npc-profiles"); if(!text)return;
  var data=JsonUtility.FromJson<AlphaNpcProfileData>(text.text); if(data?.Profiles==null)return;
  // Entries with empty ids are skipped, and the first profile for a repeated id wins.
  foreach(var p in data.Profiles)if(!string.IsNullOrEmpty(p.Id)&&!profiles.ContainsKey(p.Id))profiles.Add(p.Id,p);
 }
 public static bool TryGet(string id,out AlphaNpcProfile profile){Ensure();if(string.IsNullOrEmpty(id)){profile=null;return false;}return profiles.TryGetValue(id,out profile);}
 public static int Count{get{Ensure();return profiles.Count;}}
 [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Reset()=>profiles=null;
}
}
