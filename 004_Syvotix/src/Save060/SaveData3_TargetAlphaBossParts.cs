/*
 * Typed, read-only views over parsed JSON save data: boss kernel counters, 2D points, limb and
 * bomb entries, and lift, transport and platform entries. Each class wraps one JsonValue060 and
 * hands its base a schema location string. Its getters look up a named field with Field and
 * convert it on every access, and nothing is cached. Object-valued fields come back as new child
 * views that receive the parent's Lifetime lease, and array fields come back as SaveMappedList060
 * instances with a per-element converter. Most shapes exist twice, once keyed by a $defs entry and
 * once by a property or items path, with the same getters.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
/// <summary>
/// View of the Kernel object inside a boss snapshot. Its getters match
/// SaveData3_TargetAlphaBossKernelSnapshot field for field, and only the schema location string
/// given to the base differs.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_Kernel:FrozenSaveDto060
{
/// <summary>
/// The lease defaults to null, so a view built without one passes null to FrozenSaveDto060. The
/// first base argument names the schema node this view stands for, and the trailing false is passed
/// through unchanged.
/// </summary>
public SaveData3_TargetAlphaBossSnapshot_Kernel(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossSnapshot/properties/Kernel",value,lifetime,false){}
/// <summary>
/// Phase is looked up and converted on every get. The bounds int.MinValue and int.MaxValue span the
/// whole int range, so AsInt32 gets no limit narrower than the type itself.
/// </summary>
public int Phase{get{return Field("Phase").AsInt32(int.MinValue,int.MaxValue);}}
public int AttackIndex{get{return Field("AttackIndex").AsInt32(int.MinValue,int.MaxValue);}}
public int Stage{get{return Field("Stage").AsInt32(int.MinValue,int.MaxValue);}}
/// <summary>
/// AsSingle is bounded by float.MinValue and float.MaxValue, the full finite float span, so any
/// finite stored number is in range here.
/// </summary>
public float Remaining{get{return Field("Remaining").AsSingle(float.MinValue,float.MaxValue);}}
/// <summary>
/// AsBoolean takes no bounds, and the value is returned as converted.
/// </summary>
public bool DeathReported{get{return Field("DeathReported").AsBoolean();}}
}
/// <summary>
/// $defs form of the kernel snapshot. Both kernel classes read the same five fields, but they share
/// no base beyond FrozenSaveDto060, so one cannot be passed where the other is expected.
/// </summary>
public sealed class SaveData3_TargetAlphaBossKernelSnapshot:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossKernelSnapshot(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossKernelSnapshot",value,lifetime,false){}
/// <summary>
/// Every property repeats the Field lookup and the conversion, so code that reads Phase many times
/// in a loop may keep it in a local instead.
/// </summary>
public int Phase{get{return Field("Phase").AsInt32(int.MinValue,int.MaxValue);}}
public int AttackIndex{get{return Field("AttackIndex").AsInt32(int.MinValue,int.MaxValue);}}
public int Stage{get{return Field("Stage").AsInt32(int.MinValue,int.MaxValue);}}
public float Remaining{get{return Field("Remaining").AsSingle(float.MinValue,float.MaxValue);}}
public bool DeathReported{get{return Field("DeathReported").AsBoolean();}}
}
/// <summary>
/// Point view for the snapshot's LockedTarget. The lower-case property names x and y are exactly
/// the keys handed to Field.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_LockedTarget:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossSnapshot_LockedTarget(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossSnapshot/properties/LockedTarget",value,lifetime,false){}
/// <summary>
/// Coordinates are returned as stored, with no unit change or offset applied.
/// </summary>
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Standalone $defs point with the same x and y pair as the per-property point classes. No getter
/// in this file returns this type, because each owner uses its own point class.
/// </summary>
public sealed class SaveData3_TargetPoint2:FrozenSaveDto060
{
public SaveData3_TargetPoint2(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetPoint2",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for the snapshot's Home field, with the same shape as the other point classes but its
/// own schema location.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_Home:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossSnapshot_Home(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossSnapshot/properties/Home",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for the snapshot's BodyPosition field.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_BodyPosition:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossSnapshot_BodyPosition(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossSnapshot/properties/BodyPosition",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for the snapshot's BodyVelocity field. The two components are returned as stored.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_BodyVelocity:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossSnapshot_BodyVelocity(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossSnapshot/properties/BodyVelocity",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// View of one element of a snapshot's Limbs array. Its object getters build the
/// TargetAlphaBossLimbState child classes, so a Position read from a limb item carries the
/// LimbState schema location rather than one under Limbs/items.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_Limbs_items:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossSnapshot_Limbs_items(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossSnapshot/properties/Limbs/items",value,lifetime,false){}
/// <summary>
/// Id comes back through AsString with no format check in this class.
/// </summary>
public string Id{get{return Field("Id").AsString();}}
/// <summary>
/// Each read builds a new child view over Field("Position") and passes this view's Lifetime, so the
/// child reads under the parent's lease. Two reads yield two distinct objects, so compare
/// coordinates, not references.
/// </summary>
public SaveData3_TargetAlphaBossLimbState_Position Position{get{return new SaveData3_TargetAlphaBossLimbState_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetAlphaBossLimbState_Velocity Velocity{get{return new SaveData3_TargetAlphaBossLimbState_Velocity(Field("Velocity"),Lifetime);}}
public SaveData3_TargetAlphaBossLimbState_Origin Origin{get{return new SaveData3_TargetAlphaBossLimbState_Origin(Field("Origin"),Lifetime);}}
public SaveData3_TargetAlphaBossLimbState_Destination Destination{get{return new SaveData3_TargetAlphaBossLimbState_Destination(Field("Destination"),Lifetime);}}
/// <summary>
/// Size is a separate x and y pair, and nothing here relates it to Position.
/// </summary>
public SaveData3_TargetAlphaBossLimbState_Size Size{get{return new SaveData3_TargetAlphaBossLimbState_Size(Field("Size"),Lifetime);}}
public float Remaining{get{return Field("Remaining").AsSingle(float.MinValue,float.MaxValue);}}
public float Health{get{return Field("Health").AsSingle(float.MinValue,float.MaxValue);}}
/// <summary>
/// Progress and Duration are read independently, and no ratio between them is computed here.
/// </summary>
public float Progress{get{return Field("Progress").AsSingle(float.MinValue,float.MaxValue);}}
public float Duration{get{return Field("Duration").AsSingle(float.MinValue,float.MaxValue);}}
public bool Returning{get{return Field("Returning").AsBoolean();}}
/// <summary>
/// Kind is returned as a raw int, with no mapping to named values in this class.
/// </summary>
public int Kind{get{return Field("Kind").AsInt32(int.MinValue,int.MaxValue);}}
}
/// <summary>
/// $defs form of a limb entry. Its getters and child types are the same as the Limbs items view.
/// </summary>
public sealed class SaveData3_TargetAlphaBossLimbState:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossLimbState(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossLimbState",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
/// <summary>
/// Builds the same LimbState_Position child that the items view builds, sharing this view's
/// Lifetime.
/// </summary>
public SaveData3_TargetAlphaBossLimbState_Position Position{get{return new SaveData3_TargetAlphaBossLimbState_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetAlphaBossLimbState_Velocity Velocity{get{return new SaveData3_TargetAlphaBossLimbState_Velocity(Field("Velocity"),Lifetime);}}
public SaveData3_TargetAlphaBossLimbState_Origin Origin{get{return new SaveData3_TargetAlphaBossLimbState_Origin(Field("Origin"),Lifetime);}}
public SaveData3_TargetAlphaBossLimbState_Destination Destination{get{return new SaveData3_TargetAlphaBossLimbState_Destination(Field("Destination"),Lifetime);}}
public SaveData3_TargetAlphaBossLimbState_Size Size{get{return new SaveData3_TargetAlphaBossLimbState_Size(Field("Size"),Lifetime);}}
public float Remaining{get{return Field("Remaining").AsSingle(float.MinValue,float.MaxValue);}}
public float Health{get{return Field("Health").AsSingle(float.MinValue,float.MaxValue);}}
public float Progress{get{return Field("Progress").AsSingle(float.MinValue,float.MaxValue);}}
public float Duration{get{return Field("Duration").AsSingle(float.MinValue,float.MaxValue);}}
public bool Returning{get{return Field("Returning").AsBoolean();}}
public int Kind{get{return Field("Kind").AsInt32(int.MinValue,int.MaxValue);}}
}
/// <summary>
/// Point view for a limb's Position. It is created by both limb classes and never directly by a
/// snapshot.
/// </summary>
public sealed class SaveData3_TargetAlphaBossLimbState_Position:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossLimbState_Position(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossLimbState/properties/Position",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for a limb's Velocity.
/// </summary>
public sealed class SaveData3_TargetAlphaBossLimbState_Velocity:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossLimbState_Velocity(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossLimbState/properties/Velocity",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for a limb's Origin.
/// </summary>
public sealed class SaveData3_TargetAlphaBossLimbState_Origin:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossLimbState_Origin(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossLimbState/properties/Origin",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for a limb's Destination.
/// </summary>
public sealed class SaveData3_TargetAlphaBossLimbState_Destination:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossLimbState_Destination(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossLimbState/properties/Destination",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Size stored as an x and y pair, read through the same AsSingle bounds as the point classes.
/// </summary>
public sealed class SaveData3_TargetAlphaBossLimbState_Size:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossLimbState_Size(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossLimbState/properties/Size",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// View of one element of a snapshot's Bombs array. Its Position and Velocity getters build the
/// BombState child classes, as the $defs bomb view does.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_Bombs_items:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossSnapshot_Bombs_items(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossSnapshot/properties/Bombs/items",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
/// <summary>
/// A new child view is made on every read and given this view's Lifetime.
/// </summary>
public SaveData3_TargetAlphaBossBombState_Position Position{get{return new SaveData3_TargetAlphaBossBombState_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetAlphaBossBombState_Velocity Velocity{get{return new SaveData3_TargetAlphaBossBombState_Velocity(Field("Velocity"),Lifetime);}}
public float Remaining{get{return Field("Remaining").AsSingle(float.MinValue,float.MaxValue);}}
public float Health{get{return Field("Health").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// $defs form of a bomb entry, with the same five getters as the Bombs items view.
/// </summary>
public sealed class SaveData3_TargetAlphaBossBombState:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossBombState(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossBombState",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
public SaveData3_TargetAlphaBossBombState_Position Position{get{return new SaveData3_TargetAlphaBossBombState_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetAlphaBossBombState_Velocity Velocity{get{return new SaveData3_TargetAlphaBossBombState_Velocity(Field("Velocity"),Lifetime);}}
public float Remaining{get{return Field("Remaining").AsSingle(float.MinValue,float.MaxValue);}}
public float Health{get{return Field("Health").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for a bomb's Position, created by both bomb classes.
/// </summary>
public sealed class SaveData3_TargetAlphaBossBombState_Position:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossBombState_Position(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossBombState/properties/Position",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for a bomb's Velocity.
/// </summary>
public sealed class SaveData3_TargetAlphaBossBombState_Velocity:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossBombState_Velocity(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossBombState/properties/Velocity",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for the snapshot's AdvancedDirection.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_AdvancedDirection:FrozenSaveDto060
{
public SaveData3_TargetAlphaBossSnapshot_AdvancedDirection(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetAlphaBossSnapshot/properties/AdvancedDirection",value,lifetime,false){}
/// <summary>
/// Components are returned as stored, and nothing here rescales the direction to unit length.
/// </summary>
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// View of one element of a mission runtime snapshot's Lifts array. Its Velocity getter builds the
/// CampaignElevatorState child, so lift items and the $defs elevator view share that child type.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items:FrozenSaveDto060
{
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Lifts/items",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
/// <summary>
/// Y is a single float, not a point. The x and y pair for this entry lives only in Velocity.
/// </summary>
public float Y{get{return Field("Y").AsSingle(float.MinValue,float.MaxValue);}}
public float Health{get{return Field("Health").AsSingle(float.MinValue,float.MaxValue);}}
public float Dwell{get{return Field("Dwell").AsSingle(float.MinValue,float.MaxValue);}}
/// <summary>
/// CurrentStop and TargetStop are raw ints, and nothing here checks them against Queue or against
/// each other.
/// </summary>
public int CurrentStop{get{return Field("CurrentStop").AsInt32(int.MinValue,int.MaxValue);}}
public int TargetStop{get{return Field("TargetStop").AsInt32(int.MinValue,int.MaxValue);}}
public bool MotorFailed{get{return Field("MotorFailed").AsBoolean();}}
public bool StoryBreaker{get{return Field("StoryBreaker").AsBoolean();}}
/// <summary>
/// A new Velocity view is built per read and given this view's Lifetime.
/// </summary>
public SaveData3_TargetCampaignElevatorState_Velocity Velocity{get{return new SaveData3_TargetCampaignElevatorState_Velocity(Field("Velocity"),Lifetime);}}
/// <summary>
/// Wraps the array's Items with a converter that applies AsInt32 to each element. For example, a
/// stored [2,0,3] reads as a list whose element at index 1 is 0. Every get builds a new
/// SaveMappedList060.
/// </summary>
public IReadOnlyList<int> Queue{get{return new SaveMappedList060<int>(Field("Queue").Items,x=>x.AsInt32(int.MinValue,int.MaxValue));}}
/// <summary>
/// A plain int read with full-range bounds, the same as the other integer fields.
/// </summary>
public int FallenDebrisId{get{return Field("FallenDebrisId").AsInt32(int.MinValue,int.MaxValue);}}
}
/// <summary>
/// $defs form of an elevator entry, with the same getters as the Lifts items view.
/// </summary>
public sealed class SaveData3_TargetCampaignElevatorState:FrozenSaveDto060
{
public SaveData3_TargetCampaignElevatorState(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCampaignElevatorState",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
public float Y{get{return Field("Y").AsSingle(float.MinValue,float.MaxValue);}}
public float Health{get{return Field("Health").AsSingle(float.MinValue,float.MaxValue);}}
public float Dwell{get{return Field("Dwell").AsSingle(float.MinValue,float.MaxValue);}}
public int CurrentStop{get{return Field("CurrentStop").AsInt32(int.MinValue,int.MaxValue);}}
public int TargetStop{get{return Field("TargetStop").AsInt32(int.MinValue,int.MaxValue);}}
public bool MotorFailed{get{return Field("MotorFailed").AsBoolean();}}
public bool StoryBreaker{get{return Field("StoryBreaker").AsBoolean();}}
public SaveData3_TargetCampaignElevatorState_Velocity Velocity{get{return new SaveData3_TargetCampaignElevatorState_Velocity(Field("Velocity"),Lifetime);}}
/// <summary>
/// Same mapped-list construction as the items view. Element conversion is done by the AsInt32
/// delegate passed in.
/// </summary>
public IReadOnlyList<int> Queue{get{return new SaveMappedList060<int>(Field("Queue").Items,x=>x.AsInt32(int.MinValue,int.MaxValue));}}
public int FallenDebrisId{get{return Field("FallenDebrisId").AsInt32(int.MinValue,int.MaxValue);}}
}
/// <summary>
/// Point view for an elevator's Velocity, created by both elevator classes.
/// </summary>
public sealed class SaveData3_TargetCampaignElevatorState_Velocity:FrozenSaveDto060
{
public SaveData3_TargetCampaignElevatorState_Velocity(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCampaignElevatorState/properties/Velocity",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// View of one element of a mission runtime snapshot's Transports array. Its Drive, Position and
/// Velocity getters build the CampaignTransportState child classes.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items:FrozenSaveDto060
{
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Transports/items",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
/// <summary>
/// Drive returns a TransportState_Drive whose Offset builds a TransportDriveState_Offset.
/// Evaluating item.Drive.Offset.x therefore does three Field lookups and creates two wrappers every
/// time.
/// </summary>
public SaveData3_TargetCampaignTransportState_Drive Drive{get{return new SaveData3_TargetCampaignTransportState_Drive(Field("Drive"),Lifetime);}}
/// <summary>
/// Each element of CellHealth goes through AsSingle with full finite float bounds.
/// </summary>
public IReadOnlyList<float> CellHealth{get{return new SaveMappedList060<float>(Field("CellHealth").Items,x=>x.AsSingle(float.MinValue,float.MaxValue));}}
/// <summary>
/// Each element of CellDetached goes through AsBoolean. The list is built from its own field,
/// separately from CellHealth.
/// </summary>
public IReadOnlyList<bool> CellDetached{get{return new SaveMappedList060<bool>(Field("CellDetached").Items,x=>x.AsBoolean());}}
public SaveData3_TargetCampaignTransportState_Position Position{get{return new SaveData3_TargetCampaignTransportState_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetCampaignTransportState_Velocity Velocity{get{return new SaveData3_TargetCampaignTransportState_Velocity(Field("Velocity"),Lifetime);}}
/// <summary>
/// Rotation and AngularVelocity are single floats returned as stored, with no angle wrapping
/// applied here.
/// </summary>
public float Rotation{get{return Field("Rotation").AsSingle(float.MinValue,float.MaxValue);}}
public float AngularVelocity{get{return Field("AngularVelocity").AsSingle(float.MinValue,float.MaxValue);}}
/// <summary>
/// DebrisIds maps each array element with AsInt32. An empty JSON array yields a list with zero
/// elements.
/// </summary>
public IReadOnlyList<int> DebrisIds{get{return new SaveMappedList060<int>(Field("DebrisIds").Items,x=>x.AsInt32(int.MinValue,int.MaxValue));}}
}
/// <summary>
/// $defs form of a transport entry, with the same getters as the Transports items view.
/// </summary>
public sealed class SaveData3_TargetCampaignTransportState:FrozenSaveDto060
{
public SaveData3_TargetCampaignTransportState(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCampaignTransportState",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
public SaveData3_TargetCampaignTransportState_Drive Drive{get{return new SaveData3_TargetCampaignTransportState_Drive(Field("Drive"),Lifetime);}}
public IReadOnlyList<float> CellHealth{get{return new SaveMappedList060<float>(Field("CellHealth").Items,x=>x.AsSingle(float.MinValue,float.MaxValue));}}
public IReadOnlyList<bool> CellDetached{get{return new SaveMappedList060<bool>(Field("CellDetached").Items,x=>x.AsBoolean());}}
public SaveData3_TargetCampaignTransportState_Position Position{get{return new SaveData3_TargetCampaignTransportState_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetCampaignTransportState_Velocity Velocity{get{return new SaveData3_TargetCampaignTransportState_Velocity(Field("Velocity"),Lifetime);}}
public float Rotation{get{return Field("Rotation").AsSingle(float.MinValue,float.MaxValue);}}
public float AngularVelocity{get{return Field("AngularVelocity").AsSingle(float.MinValue,float.MaxValue);}}
public IReadOnlyList<int> DebrisIds{get{return new SaveMappedList060<int>(Field("DebrisIds").Items,x=>x.AsInt32(int.MinValue,int.MaxValue));}}
}
/// <summary>
/// Drive object nested in a transport. Its getters match
/// SaveData3_TargetCampaignTransportDriveState, and its Offset getter returns that class's Offset
/// child type.
/// </summary>
public sealed class SaveData3_TargetCampaignTransportState_Drive:FrozenSaveDto060
{
public SaveData3_TargetCampaignTransportState_Drive(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCampaignTransportState/properties/Drive",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
/// <summary>
/// Builds the DriveState Offset child with this view's Lifetime, so offsets read through a
/// transport carry the TransportDriveState schema location.
/// </summary>
public SaveData3_TargetCampaignTransportDriveState_Offset Offset{get{return new SaveData3_TargetCampaignTransportDriveState_Offset(Field("Offset"),Lifetime);}}
public float Speed{get{return Field("Speed").AsSingle(float.MinValue,float.MaxValue);}}
public float Dwell{get{return Field("Dwell").AsSingle(float.MinValue,float.MaxValue);}}
public int CurrentStop{get{return Field("CurrentStop").AsInt32(int.MinValue,int.MaxValue);}}
public int TargetStop{get{return Field("TargetStop").AsInt32(int.MinValue,int.MaxValue);}}
/// <summary>
/// Brake and Failed are separate flags read independently through AsBoolean.
/// </summary>
public bool Brake{get{return Field("Brake").AsBoolean();}}
public bool Failed{get{return Field("Failed").AsBoolean();}}
/// <summary>
/// Each ActiveDevices element is converted with AsString, and the list is rebuilt on every get.
/// </summary>
public IReadOnlyList<string> ActiveDevices{get{return new SaveMappedList060<string>(Field("ActiveDevices").Items,x=>x.AsString());}}
}
/// <summary>
/// $defs form of a transport drive, with the same getters as the Drive view.
/// </summary>
public sealed class SaveData3_TargetCampaignTransportDriveState:FrozenSaveDto060
{
public SaveData3_TargetCampaignTransportDriveState(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCampaignTransportDriveState",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
public SaveData3_TargetCampaignTransportDriveState_Offset Offset{get{return new SaveData3_TargetCampaignTransportDriveState_Offset(Field("Offset"),Lifetime);}}
public float Speed{get{return Field("Speed").AsSingle(float.MinValue,float.MaxValue);}}
public float Dwell{get{return Field("Dwell").AsSingle(float.MinValue,float.MaxValue);}}
public int CurrentStop{get{return Field("CurrentStop").AsInt32(int.MinValue,int.MaxValue);}}
public int TargetStop{get{return Field("TargetStop").AsInt32(int.MinValue,int.MaxValue);}}
public bool Brake{get{return Field("Brake").AsBoolean();}}
public bool Failed{get{return Field("Failed").AsBoolean();}}
public IReadOnlyList<string> ActiveDevices{get{return new SaveMappedList060<string>(Field("ActiveDevices").Items,x=>x.AsString());}}
}
/// <summary>
/// Point view for a drive's Offset, created by both drive classes.
/// </summary>
public sealed class SaveData3_TargetCampaignTransportDriveState_Offset:FrozenSaveDto060
{
public SaveData3_TargetCampaignTransportDriveState_Offset(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCampaignTransportDriveState/properties/Offset",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for a transport's Position.
/// </summary>
public sealed class SaveData3_TargetCampaignTransportState_Position:FrozenSaveDto060
{
public SaveData3_TargetCampaignTransportState_Position(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCampaignTransportState/properties/Position",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// Point view for a transport's Velocity.
/// </summary>
public sealed class SaveData3_TargetCampaignTransportState_Velocity:FrozenSaveDto060
{
public SaveData3_TargetCampaignTransportState_Velocity(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCampaignTransportState/properties/Velocity",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
/// <summary>
/// View of one element of a mission runtime snapshot's Platforms array, holding timers, health, two
/// flags, a position and a debris id.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items:FrozenSaveDto060
{
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items(JsonValue060 value,SaveDtoLease060 lifetime=null)
 :base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Platforms/items",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
/// <summary>
/// Clock and Warning are separate floats, and nothing here compares them.
/// </summary>
public float Clock{get{return Field("Clock").AsSingle(float.MinValue,float.MaxValue);}}
public float Warning{get{return Field("Warning").AsSingle(float.MinValue,float.MaxValue);}}
public float Health{get{return Field("Health").AsSingle(float.MinValue,float.MaxValue);}}
/// <summary>
/// Collapsed and Suppressed are read independently, and no combined state is derived in this class.
/// </summary>
public bool Collapsed{get{return Field("Collapsed").AsBoolean();}}
public bool Suppressed{get{return Field("Suppressed").AsBoolean();}}
/// <summary>
/// Position is built as a CampaignPlatformState_Position child with this view's Lifetime, so it
/// carries that state's schema location rather than one under Platforms/items.
/// </summary>
public SaveData3_TargetCampaignPlatformState_Position Position{get{return new SaveData3_TargetCampaignPlatformState_Position(Field("Position"),Lifetime);}}
/// <summary>
/// Read with full-range int bounds, like FallenDebrisId on lift items.
/// </summary>
public int FallenDebrisId{get{return Field("FallenDebrisId").AsInt32(int.MinValue,int.MaxValue);}}
}
}
