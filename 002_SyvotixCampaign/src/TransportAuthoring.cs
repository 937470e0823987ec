/*
 * Authored transport data: route connections, mechanism cells and finite platforms. Only the
 * platform definition checks itself; its Validate throws ArgumentException on any out-of-range
 * field.
 */
using System;
using World=Syvotix.World;
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;
namespace Syvotix.Campaign{[Serializable]public sealed class CampaignRouteConnection{public string Id,Kind,LiftId,PlatformId;public Vector2 From,To;public bool RequiresBreach,OneWay;}
[Serializable]public sealed class CampaignTransportCell{public string Id,MaterialId;public Vector2Int Cell;public float Health;public bool Bearing;}
[Serializable]public sealed class CampaignPlatformDefinition{public string Id,Kind,MaterialId,RegionalPaletteId;public Vector2 Position,Size,Travel;public float Period,Phase,Health;public Vector2Int[] SupportCells;
/// <summary>
/// The MaterialId must parse to a block material and round-trip to the same name, so numeric
/// strings are rejected, as are Empty and Bedrock.
/// </summary>
public void Validate(){if(string.IsNullOrWhiteSpace(Id)||(Kind!="MovingPlatform"&&Kind!="CrumblePlatform")||!CampaignTransportDefinition.Finite(Position)||!CampaignTransportDefinition.Finite(Size)||!CampaignTransportDefinition.Finite(Travel)||Size.x<.5f||Size.x>12||Size.y<.2f||Size.y>1||Mathf.Abs(Travel.x)>16||Mathf.Abs(Travel.y)>16||!float.IsFinite(Period)||Period<2f||Period>60||!float.IsFinite(Phase)||Phase<0||Phase>1||!float.IsFinite(Health)||Health<1||Health>10000||!Enum.TryParse(MaterialId,out World.BlockMaterial m)||Enum.GetName(typeof(World.BlockMaterial),m)!=MaterialId||m==World.BlockMaterial.Empty||m==World.BlockMaterial.Bedrock||SupportCells==null||SupportCells.Length<1||SupportCells.Length>8)throw new ArgumentException("Invalid finite platform definition.");
// Support cells must have non-negative coordinates and be distinct.
var seen=new HashSet<Vector2Int>();foreach(var v in SupportCells)if(v.x<0||v.y<0||!seen.Add(v))throw new ArgumentException("Invalid finite platform support.");
// A crumble platform must stay in place, so any travel is rejected.
if(Kind=="CrumblePlatform"&&Travel!=Vector2.zero)throw new ArgumentException("Crumble platform cannot have scripted travel.");}}
}
