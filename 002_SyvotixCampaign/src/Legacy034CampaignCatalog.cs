/*
 * Loads the campaign's regions and levels from a JSON text resource on first access and caches
 * them. It decides which regions and levels are unlocked from a collection of completed level ids.
 * Playable level ids are a fixed list of 69 keys built when the type is initialized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Syvotix.Campaign
{
 public static class Legacy034CampaignCatalog
 {
  [Serializable]sealed class CatalogData{public List<RegionDefinition> Regions;public List<LevelDefinition> Levels;}
  static IReadOnlyList<string> CreatePlayableIds(){string[] ids=new string[69];for(int i=0;i<ids.Length;i++)ids[i]=AlphaCampaignMapImporter.MapKeyForIndex(i);return Array.AsReadOnly(ids);}
  static CatalogData data;
  /// <summary>
  /// The parsed catalog is cached in data. A missing resource, or a catalog lacking either list,
  /// throws instead of being cached.
  /// </summary>
  static CatalogData Data{get{if(data!=null)return data;var asset=Resources.Load<TextAsset>("SyvotixCampaignCatalogLegacy034");if(!asset)throw new InvalidOperationException("Missing authored SyvotixCampaignCatalog resource.");data=JsonUtility.FromJson<CatalogData>(asset.text);if(data?.Levels==null||data.Regions==null)throw new InvalidOperationException("Invalid campaign catalog.");return data;}}
  public static IReadOnlyList<RegionDefinition> Regions=>Data.Regions;
  public static IReadOnlyList<LevelDefinition> Levels=>Data.Levels;
  public static IReadOnlyList<string> PlayableLevelIds{get;}=CreatePlayableIds();
  /// <summary>
  /// Lookup is by exact id, and an unknown id throws rather than returning null.
  /// </summary>
  public static LevelDefinition GetLevel(string id)=>Data.Levels.Find(level=>level.Id==id)??throw new ArgumentException("Unknown campaign level: "+id,nameof(id));
  public static RegionDefinition GetRegion(string id)=>Data.Regions.Find(region=>region.Id==id)??throw new ArgumentException("Unknown campaign region: "+id,nameof(id));
  public static bool IsRegionUnlocked(string id,IEnumerable<string> completedLevels)
  {
   RegionDefinition region=GetRegion(id);HashSet<string> completed=new HashSet<string>(completedLevels??Array.Empty<string>());
   // Acts open in sequence. Act 0 is always open and act 1 needs R01.03. Each later act needs
   // enough regions of the previous act finished: 3 in act 1, then 4 in each act after it. A
   // region counts as finished when its .03 level is completed.
   if(region.Act==0)return true;
   if(!completed.Contains("R01.03"))return false;
   if(region.Act==1)return true;
   if(CompletedInAct(1,completed)<3)return false;
   if(region.Act==2)return true;
   if(CompletedInAct(2,completed)<4)return false;
   if(region.Act==3)return true;
   if(CompletedInAct(3,completed)<4)return false;
   if(region.Act==4)return true;
   return CompletedInAct(4,completed)>=4;
  }
  static int CompletedInAct(int act,HashSet<string> completed)
  {int count=0;foreach(RegionDefinition region in Regions)if(region.Act==act&&completed.Contains(region.Id+".03"))count++;return count;}
  public static bool IsLevelUnlocked(string id,IEnumerable<string> completedLevels)
  {LevelDefinition level=GetLevel(id);HashSet<string> completed=new HashSet<string>(completedLevels??Array.Empty<string>());if(!IsRegionUnlocked(level.RegionId,completed))return false;int number=int.Parse(id.Substring(id.Length-2));return number==1||completed.Contains(level.RegionId+"."+(number-1).ToString("00"));}
 }
}
