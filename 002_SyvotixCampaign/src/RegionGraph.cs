/*
 * Describes the sections, exit zones and transitions of a regional map, and decides where leaving
 * a map leads. Resolve checks that a transition belongs to the map key, picks the forward or
 * reverse exit, and returns either a neighbouring episode key or a helicopter departure at the
 * region's ends. It throws ArgumentException when the authored data disagrees with the key.
 */
using System;
using UnityEngine;
namespace Syvotix.Campaign{
[Serializable]public sealed class CampaignSection{public string Id,Name,Role;public int X,Y,Width,Height;public string[] ModuleInstanceIds=Array.Empty<string>();}
[Serializable]public sealed class CampaignExitZone{public string Id,Kind,Label,TargetMapKey;public Vector2 Feet,Size;public bool TerminalRegion;public float DwellSeconds;
/// <summary>
/// A point is inside when it lies within half the width of Feet.x and between .25 below Feet.y and
/// Size.y above it.
/// </summary>
public bool Contains(Vector2 feet)=>Mathf.Abs(feet.x-Feet.x)<=Size.x*.5f&&feet.y>=Feet.y-.25f&&feet.y<=Feet.y+Size.y;}
[Serializable]public sealed class CampaignRegionTransition{public string RegionId;public int Episode;public CampaignExitZone Forward,Reverse;public bool RuntimeValidated;}
/// <summary>
/// Outside a campaign chain, or with no transition, this returns the default departure without
/// checking anything.
/// </summary>
public static class CampaignRegionRouter{public static CampaignDeparture Resolve(string mapKey,CampaignRegionTransition flow,bool reverse,bool campaignChain){if(!campaignChain||flow==null)return default(CampaignDeparture);
if(!TryKey(mapKey,out int r,out int e)||flow.RegionId!="R"+r.ToString("00")||flow.Episode!=e)throw new ArgumentException("Regional transition identity mismatch.");
// The end of the region is episode 3 going forward and episode 1 going backward, and only there
// must the zone be marked terminal.
var zone=reverse?flow.Reverse:flow.Forward;bool end=e==(reverse?1:3);
if(zone==null||zone.TerminalRegion!=end||string.IsNullOrEmpty(zone.Id)||!float.IsFinite(zone.Feet.x)||!float.IsFinite(zone.Feet.y)||!float.IsFinite(zone.Size.x)||!float.IsFinite(zone.Size.y)||zone.Size.x<=0||zone.Size.y<=0||!float.IsFinite(zone.DwellSeconds)||zone.DwellSeconds<0)
throw new ArgumentException("Invalid regional exit zone.");
// Example: "R07.02" going forward expects "R07.03". Terminal zones expect an empty target, and a
// null target is treated as empty.
string expected=end?"":"R"+r.ToString("00")+"."+(e+(reverse?-1:1)).ToString("00");
if((zone.TargetMapKey??"")!=expected||end!=(zone.Kind=="Helicopter"))throw new ArgumentException("A regional exit must keep its canonical neighboring MapKey.");
return new CampaignDeparture{Kind=end?CampaignDepartureKind.Helicopter:CampaignDepartureKind.Neighbor,TargetMapKey=expected,Zone=zone};
}public static bool TryKey(string key,out int region,out int episode){region=episode=0;
// Accepts only "Rnn.ee" with digits in fixed positions, region 1–23 and episode 1–3. On failure
// the out values may hold partly parsed numbers.
return key!=null&&key.Length==6&&key[0]=='R'&&key[3]=='.'&&key[1]>='0'&&key[1]<='9'&&key[2]>='0'&&key[2]<='9'&&key[4]>='0'&&key[4]<='9'&&key[5]>='0'&&key[5]<='9'&&int.TryParse(key.Substring(1,2),out region)&&region>=1&&region<=23&&int.TryParse(key.Substring(4,2),out episode)&&episode>=1&&episode<=3;}
}}
