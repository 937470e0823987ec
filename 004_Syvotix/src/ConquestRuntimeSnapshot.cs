/*
 * Holds a conquest run's saved state in serializable form. ConquestEquipmentState copies one
 * shared equipment snapshot in and back out. ConquestRuntimeSnapshot groups the map index, world
 * cells, lifts, transports, platforms, actors, weapons, equipment and hazards. The Valid methods
 * bound counts, numbers and ids. The snapshot's check calls each actor's and equipment's own
 * check, the world validator and the private weapon and hazard checks.
 */
using System;
using System.Linq;
using UnityEngine;
namespace Syvotix
{
    [Serializable] public sealed class ConquestEquipmentState
    {
        public string DefinitionId; public string StyleId; public string PaletteId; public double Health; public double Fuel; public int Ammo; public int VariantSeed; public int Facing; public long Revision; public string[] Occupants;
        public Vector2 Position; public Vector2 Velocity; public float ShotRemaining; public float JumpRemaining;
        /// <summary>
        /// The occupant list is copied into a new array by ToArray, so later changes to the live
        /// state leave the capture unchanged.
        /// </summary>
        public static ConquestEquipmentState Capture(SharedEquipmentSnapshot s) { return new ConquestEquipmentState { DefinitionId=s.State.DefinitionId,StyleId=s.State.StyleID,PaletteId=s.State.PaletteID,Health=s.State.Health,Fuel=s.State.Fuel,Ammo=s.State.Ammo,VariantSeed=s.State.VariantSeed,Revision=s.State.Revision,Occupants=s.State.Occupants.ToArray(),Position=s.Position,Velocity=s.Velocity,Facing=s.Facing,ShotRemaining=s.ShotRemaining,JumpRemaining=s.JumpRemaining }; }
        /// <summary>
        /// Empty seat names become null again when the snapshot is rebuilt.
        /// </summary>
        public SharedEquipmentSnapshot Restore() { return new SharedEquipmentSnapshot { Position=Position,Velocity=Velocity,Facing=Facing,ShotRemaining=ShotRemaining,JumpRemaining=JumpRemaining,State=new Syvotix.Equipment.EquipmentSnapshot(DefinitionId,Health,Fuel,Ammo,Revision,Occupants?.Select(owner=>owner==string.Empty?null:owner).ToArray(),StyleId,PaletteId,VariantSeed) }; }
        /// <summary>
        /// Requires a non-empty id of up to 128 characters, 1 to 4 seats, health and fuel in
        /// 0..10000, ammo in 0..10000, timers in 0..60, and finite position and velocity.
        /// </summary>
        public bool Valid() { return !string.IsNullOrEmpty(DefinitionId) && DefinitionId.Length <= 128 && double.IsFinite(Health) && Health>=0 && Health <= 1e4 && double.IsFinite(Fuel) && Fuel>=0 && Fuel <= 1e4 && Ammo>=0 && Ammo <= 10000 && Revision>=0 && Occupants!=null && Occupants.Length>=1 && Occupants.Length<=4 && float.IsFinite(Position.x) && float.IsFinite(Position.y) && float.IsFinite(Velocity.x) && float.IsFinite(Velocity.y) && float.IsFinite(ShotRemaining) && ShotRemaining>=0 && ShotRemaining <= 60 && float.IsFinite(JumpRemaining) && JumpRemaining>=0 && JumpRemaining <= 60; }
    }
    [Serializable] public sealed class ConquestRuntimeSnapshot
    {
        public int MapIndex; public string GeometryVersion; public string GeometryFingerprint;
        /// <summary>
        /// The arrays start empty rather than null. Valid still rejects null for the checked
        /// arrays.
        /// </summary>
        public CampaignElevatorState[] Lifts = Array.Empty<CampaignElevatorState>(); public CampaignTransportState[] Transports = Array.Empty<CampaignTransportState>(); public CampaignPlatformState[] Platforms = Array.Empty<CampaignPlatformState>();
        /// <summary>
        /// DeadSlots lists slots 0..3 without repeats, and no actor may hold a dead slot.
        /// </summary>
        public int[] DeadSlots = Array.Empty<int>(); public ConquestActorState[] Actors = Array.Empty<ConquestActorState>();
        public ConquestPortalAmbientState060[] PortalAmbient060 = Array.Empty<ConquestPortalAmbientState060>();
        public WeaponPickupSnapshot[] Weapons = Array.Empty<WeaponPickupSnapshot>(); public ConquestEquipmentState[] Equipment = Array.Empty<ConquestEquipmentState>(); public ConquestHazardState[] Hazards = Array.Empty<ConquestHazardState>();
        public string EntryStateJson; public string EntryRuntimeJson; public Syvotix.World.WorldSnapshot World;
        /// <summary>
        /// The map index must match, and the world must pass BlockWorld.ValidateSnapshot. It must
        /// be 16..1024 wide and 8..512 tall with exactly width×height cells, so 64×32 needs 2048
        /// cells. Up to 42 actors are allowed, with unique stable ids and unique non-negative
        /// slots. Up to 256 weapons with unique ids, 64 equipment entries and 256 hazards are
        /// allowed.
        /// </summary>
        public bool Valid(int map) { return MapIndex==map && DeadSlots!=null && DeadSlots.Length<=4 && DeadSlots.All(s=>s>=0&&s<4) && DeadSlots.Distinct().Count()==DeadSlots.Length && ConquestPortalAmbientContract060.Valid(this) && World!=null && ValidWorldSnapshot(World) && World.width>=16 && World.width<=1024 && World.height>=8 && World.height<=512 && World.cells!=null && World.cells.Length==World.width*World.height && Actors!=null && Actors.Length<=42 && Actors.All(a=>a!=null&&a.Valid(World.width,World.height)) && Actors.Select(a=>a.StableId).Distinct().Count()==Actors.Length && Actors.All(a=>a.Slot<0||!DeadSlots.Contains(a.Slot)) && Actors.Where(a=>a.Slot>=0).Select(a=>a.Slot).Distinct().Count()==Actors.Count(a=>a.Slot>=0) && Weapons!=null && Weapons.Length<=256 && Weapons.All(ValidWeapon) && Weapons.Select(w=>w.Id).Distinct().Count()==Weapons.Length && Equipment!=null && Equipment.Length<=64 && Equipment.All(e=>e != null && e.Valid()) && Hazards!=null && Hazards.Length<=256 && Hazards.All(ValidHazard); }
        /// <summary>
        /// ValidateSnapshot reports a bad world by throwing ArgumentException, which becomes false
        /// here. Other exception types still propagate.
        /// </summary>
        private static bool ValidWorldSnapshot(Syvotix.World.WorldSnapshot world) { try { Syvotix.World.BlockWorld.ValidateSnapshot(world); return true; } catch(ArgumentException) { return false; } }
        /// <summary>
        /// Debris whose fields are all zero or empty counts as no debris and is set to null, so
        /// this check also edits the hazard. Real debris is valid only on a collapsed hazard. It
        /// needs 1 to 65536 finite offsets and a defined material per offset. Tints must be absent,
        /// or one per offset with every channel in 0..1.
        /// </summary>
        private static bool ValidHazard(ConquestHazardState hazard) { if(hazard==null||hazard.State==null||string.IsNullOrEmpty(hazard.Id))return false; var d=hazard.State.Debris; if(d==null)return true; if(d.id==0&&!d.aggregate&&d.position.Equals(Vector2.zero)&&d.velocity.Equals(Vector2.zero)&&d.rotation==0&&d.angularVelocity==0&&d.health==0&&(d.offsets==null||d.offsets.Length==0)&&(d.materials==null||d.materials.Length==0)&&(d.tints==null||d.tints.Length==0)){hazard.State.Debris=null;return true;} return hazard.State.Collapsed&&d.id>=0&&Finite(d.position)&&Finite(d.velocity)&&float.IsFinite(d.rotation)&&float.IsFinite(d.angularVelocity)&&float.IsFinite(d.health)&&d.health>=0&&d.health<=100000&&d.offsets!=null&&d.offsets.Length>0&&d.offsets.Length<=65536&&d.offsets.All(Finite)&&d.materials!=null&&d.materials.Length==d.offsets.Length&&d.materials.All(m=>Enum.IsDefined(typeof(Syvotix.World.BlockMaterial),m))&&(d.tints==null||d.tints.Length==0||(d.tints.Length==d.offsets.Length&&d.tints.All(c=>Unit(c.r)&&Unit(c.g)&&Unit(c.b)&&Unit(c.a)))); }
        private static bool Finite(Vector2 v)=>float.IsFinite(v.x)&&float.IsFinite(v.y); private static bool Unit(float f)=>float.IsFinite(f)&&f>=0&&f<=1;
        /// <summary>
        /// A weapon needs an id of up to 128 characters, a defined kind, magazine 0..256, reserve
        /// 0..10000, timers in 0..60, and finite position and velocity. OwnerId is checked in
        /// ConquestLegacyOwnerGraph060.
        /// </summary>
        private static bool ValidWeapon(WeaponPickupSnapshot w) { return w!=null && !string.IsNullOrEmpty(w.Id) && w.Id.Length<=128 && Enum.IsDefined(typeof(PickupWeaponKind),w.Kind) && w.Magazine>=0 && w.Magazine<=256 && w.Reserve>=0 && w.Reserve <= 10000 && float.IsFinite(w.ReloadRemaining) && w.ReloadRemaining>=0 && w.ReloadRemaining <= 60 && float.IsFinite(w.ShotRemaining) && w.ShotRemaining>=0 && w.ShotRemaining <= 60 && float.IsFinite(w.Position.x) && float.IsFinite(w.Position.y) && float.IsFinite(w.Velocity.x) && float.IsFinite(w.Velocity.y); }
    }
}
