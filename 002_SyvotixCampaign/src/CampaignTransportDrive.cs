/*
 * Describes a train or ferry, a group of terrain cells that travels between authored stops, and
 * drives it one step at a time. A definition is validated before it is used, both by the drive and
 * by the terrain extractor. The drive holds position, speed, dwell timer, stop indices and the set
 * of applied device ids. SetDevice changes that set and Step advances motion from it. Capture and
 * Restore round-trip the drive through a serializable state that is checked against the definition
 * first, and the terrain helper clears the carried source cells before a rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;
namespace Syvotix.Campaign
{
 [Serializable] public sealed class CampaignTransportDefinition
 {
  public string Id,Kind; public Vector2 Origin; public Vector2[] Stops; public Vector2Int[] GuideCells=Array.Empty<Vector2Int>();
  public CampaignTransportCell[] Cells; public string[] ReleaseDeviceIds; public string BrakeDeviceId;
  public float Speed=2f,Acceleration=2f,BrakeDeceleration=6f; public bool Loop,InitiallyReleased; public float DwellSeconds=3f; public int InitialStop;
  public void Validate()
  {
   // Each tunable must be finite, above zero and no more than its cap. A definition has 2 to 8
   // stops and 1 to 4096 cells, and InitialStop must index a stop.
   if(string.IsNullOrWhiteSpace(Id)||(Kind!="Train"&&Kind!="Ferry")||!Finite(Origin)||Stops==null||Stops.Length<2||Stops.Length>8||InitialStop<0||InitialStop>=Stops.Length||Cells==null||Cells.Length==0||Cells.Length>4096||!Positive(Speed,8)||!Positive(Acceleration,16)||!Positive(BrakeDeceleration,32)||!Positive(DwellSeconds,20))throw new ArgumentException("Invalid finite transport definition.");
   // Stops must lie within 1024 horizontally and 512 vertically of zero, and no two stops may be
   // equal.
   HashSet<Vector2> ps=new HashSet<Vector2>(); foreach(Vector2 p in Stops)if(!Finite(p)||Mathf.Abs(p.x)>1024||Mathf.Abs(p.y)>512||!ps.Add(p))throw new ArgumentException("Invalid transport stop.");
   HashSet<string> ids=new HashSet<string>(StringComparer.Ordinal); HashSet<Vector2Int> cells=new HashSet<Vector2Int>(); bool bearing=false;
   // The material name must round-trip exactly through the enum, which rejects numeric strings and
   // differing case. Empty and Bedrock are not allowed as moving cells.
   foreach(CampaignTransportCell cell in Cells){if(cell==null||string.IsNullOrWhiteSpace(cell.Id)||!ids.Add(cell.Id)||!cells.Add(cell.Cell)||Mathf.Abs(cell.Cell.x)>256||Mathf.Abs(cell.Cell.y)>128||!Positive(cell.Health,10000)||!Enum.TryParse(cell.MaterialId,out BlockMaterial material)||!Enum.IsDefined(typeof(BlockMaterial),material)||Enum.GetName(typeof(BlockMaterial),material)!=cell.MaterialId||material==BlockMaterial.Empty||material==BlockMaterial.Bedrock)throw new ArgumentException("Invalid finite transport cell.");bearing|=cell.Bearing;}
   // At least one cell must be marked Bearing. Cell ids and cell offsets must each be unique, and
   // offsets stay within 256 by 128.
   if(!bearing)throw new ArgumentException("A transport needs finite bearing cells."); if(ReleaseDeviceIds!=null&&ReleaseDeviceIds.Length>16)throw new ArgumentException("Too many transport release devices.");
   ids.Clear();foreach(string id in ReleaseDeviceIds??Array.Empty<string>())if(string.IsNullOrWhiteSpace(id)||!ids.Add(id))throw new ArgumentException("Duplicate transport release device.");
   // Guide cells must be non-negative and distinct. A ferry may have none, but a train needs at
   // least one.
   HashSet<Vector2Int> g=new HashSet<Vector2Int>(); if(GuideCells==null||GuideCells.Length>1024||(Kind=="Train"&&GuideCells.Length==0))throw new ArgumentException("Train needs finite world-supported rail guides.");
   foreach(Vector2Int c in GuideCells)if(c.x<0||c.y<0||!g.Add(c))throw new ArgumentException("Invalid finite rail guide.");
   if(Kind=="Train"&&string.IsNullOrWhiteSpace(BrakeDeviceId))throw new ArgumentException("A train needs its actual brake device.");
  }
  /// <summary>
  /// Positive accepts values in (0, max], so zero, negatives, NaN and infinities all fail.
  /// </summary>
  internal static bool Finite(Vector2 p)=>float.IsFinite(p.x)&&float.IsFinite(p.y); static bool Positive(float value,float max)=>float.IsFinite(value)&&value>0&&value<=max;
 }
 [Serializable] public sealed class CampaignTransportDriveState{public string Id;public Vector2 Offset;public float Speed,Dwell;public int CurrentStop,TargetStop;public bool Brake,Failed;public string[] ActiveDevices;}
 public sealed class CampaignTransportDrive
 {
  /// <summary>
  /// active only ever holds the brake id or release ids, because SetDevice ignores any other id.
  /// </summary>
  CampaignTransportDefinition definition; Vector2 offset; float speed,dwell; int current,target; bool brake,failed; HashSet<string> active=new HashSet<string>(StringComparer.Ordinal);
  public Vector2 Offset=>offset;public float Speed=>speed;public bool Brake=>brake;public bool Failed=>failed;
  /// <summary>
  /// Unless InitiallyReleased is set, every release device must be applied and at least one must be
  /// defined, so a null or empty list keeps the transport held.
  /// </summary>
  public bool Released{get{if(definition.InitiallyReleased)return true;foreach(string id in definition.ReleaseDeviceIds??Array.Empty<string>())if(!active.Contains(id))return false;return definition.ReleaseDeviceIds!=null&&definition.ReleaseDeviceIds.Length>0;}}
  /// <summary>
  /// The drive starts parked at the initial stop with a full dwell, so the first departure waits
  /// DwellSeconds.
  /// </summary>
  public CampaignTransportDrive(CampaignTransportDefinition value){value.Validate();definition=value;current=target=value.InitialStop;offset=value.Stops[current];dwell=value.DwellSeconds;}
  /// <summary>
  /// Ids that the definition does not name return false and change nothing. brake is recomputed
  /// from the set on each call, so applying and clearing stay in step.
  /// </summary>
  public bool SetDevice(string id,bool applied){bool relevant=id==definition.BrakeDeviceId||Array.IndexOf(definition.ReleaseDeviceIds??Array.Empty<string>(),id)>=0;if(!relevant)return false;if(applied)active.Add(id);else active.Remove(id);brake=!string.IsNullOrEmpty(definition.BrakeDeviceId)&&active.Contains(definition.BrakeDeviceId);return true;}
  public void Fail(){failed=true;speed=0;}
  public Vector2 Step(float dt)
  {
   // A dt above a quarter second is rejected, and a failed transport stays where it is.
   if(!float.IsFinite(dt)||dt<=0||dt>.25f)throw new ArgumentOutOfRangeException(nameof(dt)); if(failed)return offset;
   Vector2 delta=definition.Stops[target]-offset;float distance=delta.magnitude;
   // A held or braking transport coasts toward its target while slowing, moving by the average of
   // its old and new speed. For example, speed 2, deceleration 6 and dt 0.1 give a new speed of
   // 1.4 and a move of 0.17.
   if(!Released||brake){float ns=Mathf.Max(0,speed-definition.BrakeDeceleration*dt),move=Mathf.Min(distance,(speed+ns)*.5f*dt);if(distance>.0001f)offset+=delta/distance*move;speed=ns;return offset;}
   if(distance<=.001f)
   {
    // On arrival the position snaps to the stop and dwell counts down. The next target is chosen
    // only when dwell reaches zero, and a non-looping transport at its last stop stays there.
    offset=definition.Stops[target];current=target;speed=0;dwell=Mathf.Max(0,dwell-dt);if(dwell>0)return offset;
    if(current+1<definition.Stops.Length)target=current+1;else if(definition.Loop)target=0;else return offset;
    // Dwell is refilled for the next arrival, and the new leg begins in this same step.
    dwell=definition.DwellSeconds;delta=definition.Stops[target]-offset;distance=delta.magnitude;
   }
   // Speed is capped at sqrt(2·deceleration·distance) so the transport can still stop at the
   // target. With deceleration 6 and 0.12 left, the cap is 1.2.
   float braking=Mathf.Sqrt(2*definition.BrakeDeceleration*distance);speed=Mathf.Min(definition.Speed,braking,speed+definition.Acceleration*dt);
   float amount=Mathf.Min(distance,speed*dt);if(distance>.0001f)offset+=delta/distance*amount;return offset;
  }
  /// <summary>
  /// Device ids are sorted ordinally, so equal states capture identical arrays whatever the set
  /// order.
  /// </summary>
  public CampaignTransportDriveState Capture(){string[] devices=new string[active.Count];active.CopyTo(devices);Array.Sort(devices,StringComparer.Ordinal);return new CampaignTransportDriveState{Id=definition.Id,Offset=offset,Speed=speed,Dwell=dwell,CurrentStop=current,TargetStop=target,Brake=brake,Failed=failed,ActiveDevices=devices};}
  public void ValidateState(CampaignTransportDriveState state)
  {
   // A checkpoint holds at most the release devices plus the brake. Its target must be either the
   // current stop or the stop Step would pick next: the following stop, stop 0 when looping, or
   // otherwise the current stop.
   if(state==null||state.Id!=definition.Id||!CampaignTransportDefinition.Finite(state.Offset)||!float.IsFinite(state.Speed)||state.Speed<0||state.Speed>definition.Speed||!float.IsFinite(state.Dwell)||state.Dwell<0||state.Dwell>definition.DwellSeconds||state.CurrentStop<0||state.CurrentStop>=definition.Stops.Length||state.TargetStop<0||state.TargetStop>=definition.Stops.Length||state.ActiveDevices==null||state.ActiveDevices.Length>(definition.ReleaseDeviceIds?.Length??0)+1)throw new ArgumentException("Invalid transport checkpoint.");int expected=state.CurrentStop+1<definition.Stops.Length?state.CurrentStop+1:definition.Loop?0:state.CurrentStop;if(state.TargetStop!=state.CurrentStop&&state.TargetStop!=expected)throw new ArgumentException("Checkpoint skips an authored transport stop.");
   // The offset is projected onto the leg from the current stop to the target and must lie within
   // 0.05 of it. For a=(0,0), b=(4,0) and offset (2,0.03), u is 0.5 and the distance 0.03, so it
   // passes. A zero-length leg is compared against the stop itself.
   Vector2 a=definition.Stops[state.CurrentStop],b=definition.Stops[state.TargetStop],d=b-a;float u=d.sqrMagnitude<=1e-6f?0:Vector2.Dot(state.Offset-a,d)/d.sqrMagnitude;if(u<-.001f||u>1.001f||Vector2.Distance(state.Offset,a+d*Mathf.Clamp01(u))>.05f||(state.Failed&&state.Speed!=0))throw new ArgumentException("Transport checkpoint leaves the authored rail/water route.");
   // Every listed device must be named by the definition, and Brake must agree with whether the
   // brake device is listed.
   HashSet<string> ids=new HashSet<string>(StringComparer.Ordinal);foreach(string id in state.ActiveDevices)if(!ids.Add(id)||(id!=definition.BrakeDeviceId&&Array.IndexOf(definition.ReleaseDeviceIds??Array.Empty<string>(),id)<0))throw new ArgumentException("Invalid transport device receipt.");if(state.Brake!=(!string.IsNullOrEmpty(definition.BrakeDeviceId)&&ids.Contains(definition.BrakeDeviceId)))throw new ArgumentException("Transport brake state does not match its device.");
  }
  /// <summary>
  /// Validation runs before any field is written, so a rejected checkpoint leaves the drive
  /// unchanged.
  /// </summary>
  public void Restore(CampaignTransportDriveState state){ValidateState(state);offset=state.Offset;speed=state.Speed;dwell=state.Dwell;current=state.CurrentStop;target=state.TargetStop;brake=state.Brake;failed=state.Failed;active.Clear();foreach(string id in state.ActiveDevices)active.Add(id);}
 }
 public static class CampaignTransportTerrain
 {
  /// <summary>
  /// Every definition and cell is checked before any cell is cleared, so a mismatch leaves the
  /// world untouched.
  /// </summary>
  public static void ExtractBeforeRebuild(BlockWorld world,CampaignTransportDefinition[] definitions)
  {
   HashSet<Vector2Int> removed=new HashSet<Vector2Int>();List<Vector2Int> cells=new List<Vector2Int>();foreach(CampaignTransportDefinition definition in definitions??Array.Empty<CampaignTransportDefinition>())
   {
    definition.Validate();foreach(CampaignTransportCell cell in definition.Cells)
    {
     // Each cell's world position must sit at a cell centre: p=(10.5,3.5) floors to (10,3) and
     // passes, while (10,3) fails. A cell claimed twice across definitions, or one whose terrain
     // material differs from its own material, is rejected.
     Vector2 p=definition.Origin+definition.Stops[definition.InitialStop]+cell.Cell;Vector2Int c=new Vector2Int(Mathf.FloorToInt(p.x),Mathf.FloorToInt(p.y));if(Mathf.Abs(p.x-c.x-.5f)>.001f||Mathf.Abs(p.y-c.y-.5f)>.001f||!removed.Add(c)||world.GetMaterial(c.x,c.y)!=(BlockMaterial)Enum.Parse(typeof(BlockMaterial),cell.MaterialId))throw new ArgumentException("Moving finite cell does not match its source terrain.");cells.Add(c);
    }
   }
   foreach(Vector2Int c in cells)world.SetCell(c.x,c.y,BlockMaterial.Empty,false);
  }
 }
}
