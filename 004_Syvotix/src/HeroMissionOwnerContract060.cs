/*
 * Checks that the ownership links in a mission snapshot are consistent, with player:0 to player:3
 * as the only hero owner ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Syvotix
{
    public static class HeroMissionOwnerContract060
    {
        public static string Canonical(int slot)=>slot is >=0 and <=3
            ?"player:"+slot.ToString(CultureInfo.InvariantCulture)
            :throw new ArgumentOutOfRangeException(nameof(slot));
        public static void RequireCaptured(int slot,string actual)
        {
            // An out-of-range slot throws from Canonical before the ordinal comparison.
            if(actual!=Canonical(slot))throw new ArgumentException("Unsupported noncanonical regular hero owner identity; exact owner cannot be represented by runtime version1.");
        }
        public static bool Valid(HeroMissionRuntimeSnapshot state)
        {
            if(state?.Heroes==null||state.Enemies==null||state.Npcs==null||state.Weapons==null||state.Equipment==null)return false;
            var owners=new HashSet<string>(StringComparer.Ordinal);
            // Heroes, enemies, NPCs and the boss share one identity set. An enemy id equal to
            // player:0, or a repeated hero slot, makes the snapshot invalid.
            foreach(var h in state.Heroes)if(h==null||h.Slot<0||h.Slot>3||!owners.Add(HeroMissionOwnerContract060.Canonical(h.Slot)))return false;
            foreach(var e in state.Enemies)if(e==null||string.IsNullOrEmpty(e.Id)||!owners.Add(e.Id))return false;
            foreach(var n in state.Npcs)if(n==null||string.IsNullOrEmpty(n.Id)||!owners.Add(n.Id))return false;
            if(state.HasBoss){if(string.IsNullOrEmpty(state.MapKey)||!owners.Add("boss:"+state.MapKey))return false;}
            var weaponOwners=new HashSet<string>(StringComparer.Ordinal);
            // An empty OwnerId marks an unowned weapon; a non-empty one must name a known identity
            // that holds no other weapon.
            foreach(var w in state.Weapons){if(w==null)return false;if(!string.IsNullOrEmpty(w.OwnerId)&&(!owners.Contains(w.OwnerId)||!weaponOwners.Add(w.OwnerId)))return false;}
            var equipmentOwners=new HashSet<string>(StringComparer.Ordinal);
            foreach(var e in state.Equipment)
            {
                if(e?.Definition==null||e.State?.Occupants==null)return false;
                int expected;
                // The seat count comes from the catalog profile, whose kind must match. Without a
                // catalog id, only Car and Exosuit are allowed, each with one seat.
                if(!string.IsNullOrEmpty(e.Definition.CatalogId))
                {
                    if(!CatalogEquipmentProfiles.TryGet(e.Definition.CatalogId,out var profile)||profile.Kind!=e.Definition.Kind)return false;
                    expected=profile.Seats;
                }else if(e.Definition.Kind!=SharedEquipmentKind.Car&&e.Definition.Kind!=SharedEquipmentKind.Exosuit)return false;else expected=1;
                if(e.State.Occupants.Length!=expected)return false;
                // Empty seats are allowed, but each occupant must be a known identity and may sit
                // in only one seat across all equipment.
                foreach(var occupant in e.State.Occupants)if(!string.IsNullOrEmpty(occupant)&&(!owners.Contains(occupant)||!equipmentOwners.Add(occupant)))return false;
            }
            return true;
        }
    }
}
