using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syvotix.Equipment
{
    /// <summary>
    /// Fixed numbers of one piece of equipment: health, the damage taken through the hull and the
    /// weak point, fuel, ammunition and seats.
    /// </summary>
    public sealed class EquipmentDefinition
    {
        public string Id { get; }
        public EquipmentKind Kind { get; }
        public double MaxHealth { get; }
        public bool ClosedCabin { get; }
        public double HullDamageMultiplier { get; }
        public double WeakPointMultiplier { get; }
        public double MaxFuel { get; }
        public double FuelBurnPerSecond { get; }
        public int MaxAmmo { get; }
        public int Seats { get; }
        /// <summary>
        /// Riders may eject when the equipment is destroyed.
        /// </summary>
        public bool EjectionCandidates { get; }

        public EquipmentDefinition(string id, EquipmentKind kind, double maxHealth, bool closedCabin, double hullDamageMultiplier,
            double weakPointMultiplier, double maxFuel, double fuelBurnPerSecond, int maxAmmo, int seats, bool ejectionCandidates)
        {
            if (string.IsNullOrWhiteSpace(id) || !double.IsFinite(maxHealth) || maxHealth <= 0 || !double.IsFinite(hullDamageMultiplier) || hullDamageMultiplier < 0
                || !double.IsFinite(weakPointMultiplier) || weakPointMultiplier < 0 || !double.IsFinite(maxFuel) || maxFuel < 0
                || !double.IsFinite(fuelBurnPerSecond) || fuelBurnPerSecond < 0 || maxAmmo < 0 || seats < 1)
                throw new ArgumentException("Invalid equipment definition.");
            Id = id; Kind = kind; MaxHealth = maxHealth; ClosedCabin = closedCabin; HullDamageMultiplier = hullDamageMultiplier;
            WeakPointMultiplier = weakPointMultiplier; MaxFuel = maxFuel; FuelBurnPerSecond = fuelBurnPerSecond; MaxAmmo = maxAmmo;
            Seats = seats; EjectionCandidates = ejectionCandidates;
        }
    }

    /// <summary>
    /// The saved values of one equipment state; empty seats are null.
    /// </summary>
    [Serializable]
    public sealed class EquipmentSnapshot
    {
        public string DefinitionId;
        public double Health;
        public double Fuel;
        public int Ammo;
        public long Revision;
        public string[] Occupants;
        public string StyleID;
        public string PaletteID;
        public int VariantSeed;

        public EquipmentSnapshot() { }
        public EquipmentSnapshot(string definitionId, double health, double fuel, int ammo, long revision, string[] occupants,
            string styleId, string paletteId, int variantSeed)
        {
            DefinitionId = definitionId; Health = health; Fuel = fuel; Ammo = ammo; Revision = revision;
            Occupants = occupants == null ? null : (string[])occupants.Clone(); StyleID = styleId; PaletteID = paletteId; VariantSeed = variantSeed;
        }
    }

    public struct EquipmentDamageResult
    {
        public double Applied;
        public bool DestroyedNow;
        public EquipmentDamageStage Stage;
    }

    /// <summary>
    /// Named looks for catalogue equipment; a placed style number picks one by index.
    /// </summary>
    public static class EquipmentAppearance
    {
        public static readonly ReadOnlyCollection<string> Styles = Array.AsReadOnly(new[] { "civilian-retro", "sci-fi-testlab", "field-glass", "chevron", "plated", "patchwork" });
        public static readonly ReadOnlyCollection<string> Palettes = Array.AsReadOnly(new[] { "safety-orange", "olive-cream", "ice-cyan", "plum-lime", "red-ivory", "rust-teal" });
    }

    /// <summary>
    /// Live health, fuel, ammunition and seats of one piece of equipment. Every change raises
    /// Revision.
    /// </summary>
    public sealed class EquipmentState
    {
        readonly string[] occupants;
        public EquipmentDefinition Definition { get; }
        public double Health { get; private set; }
        public double Fuel { get; private set; }
        public int Ammo { get; private set; }
        public long Revision { get; private set; }
        public string StyleID { get; }
        public string PaletteID { get; }
        public int VariantSeed { get; }
        public bool Destroyed => Health <= 0;
        /// <summary>
        /// Equipment without a fuel tank runs as long as it is intact.
        /// </summary>
        public bool Powered => !Destroyed && (Definition.MaxFuel <= 0 || Fuel > 0);
        public EquipmentDamageStage Stage => StageFor(Health / Definition.MaxHealth);

        public EquipmentState(EquipmentDefinition definition, string styleId, string paletteId, int variantSeed)
        {
            Definition = definition ?? throw new ArgumentNullException(nameof(definition));
            Health = definition.MaxHealth; Fuel = definition.MaxFuel; Ammo = definition.MaxAmmo;
            StyleID = styleId; PaletteID = paletteId; VariantSeed = Math.Max(0, variantSeed);
            occupants = new string[definition.Seats];
        }

        /// <summary>
        /// Throws on a snapshot of another definition or with values out of range, so a bad save
        /// never yields a partial state.
        /// </summary>
        public static EquipmentState Restore(EquipmentDefinition definition, EquipmentSnapshot snapshot)
        {
            if (definition == null || snapshot == null || snapshot.DefinitionId != definition.Id || !double.IsFinite(snapshot.Health)
                || snapshot.Health < 0 || snapshot.Health > definition.MaxHealth || !double.IsFinite(snapshot.Fuel) || snapshot.Fuel < 0
                || snapshot.Fuel > definition.MaxFuel || snapshot.Ammo < 0 || snapshot.Ammo > definition.MaxAmmo || snapshot.Revision < 0
                || snapshot.Occupants == null || snapshot.Occupants.Length != definition.Seats || snapshot.VariantSeed < 0)
                throw new ArgumentException("Invalid equipment snapshot.");
            var occupied = snapshot.Occupants.Where(id => !string.IsNullOrEmpty(id)).ToArray();
            if (occupied.Distinct(StringComparer.Ordinal).Count() != occupied.Length) throw new ArgumentException("One user holds two seats.");
            var state = new EquipmentState(definition, snapshot.StyleID, snapshot.PaletteID, snapshot.VariantSeed)
            { Health = snapshot.Health, Fuel = snapshot.Fuel, Ammo = snapshot.Ammo, Revision = snapshot.Revision };
            for (int seat = 0; seat < state.occupants.Length; seat++)
                state.occupants[seat] = string.IsNullOrEmpty(snapshot.Occupants[seat]) || state.Destroyed ? null : snapshot.Occupants[seat];
            return state;
        }

        public EquipmentSnapshot Capture() => new EquipmentSnapshot(Definition.Id, Health, Fuel, Ammo, Revision, occupants, StyleID, PaletteID, VariantSeed);

        public static EquipmentDamageStage StageFor(double fraction) =>
            fraction <= 0 ? EquipmentDamageStage.Destroyed : fraction <= .25 ? EquipmentDamageStage.Critical
            : fraction <= .5 ? EquipmentDamageStage.Damaged : fraction < 1 ? EquipmentDamageStage.Scratched : EquipmentDamageStage.Intact;

        public string GetOccupant(int seat) => seat >= 0 && seat < occupants.Length ? occupants[seat] : null;

        /// <summary>
        /// A hull hit is scaled by the hull multiplier and a weak-point hit by the weak-point
        /// multiplier; a pilot hit reaches the pilot, not the equipment. The reduction is taken off
        /// the scaled damage first.
        /// </summary>
        public EquipmentDamageResult ApplyDamage(double damage, EquipmentHit hit, double reduction)
        {
            var result = new EquipmentDamageResult { Stage = Stage };
            if (Destroyed || !double.IsFinite(damage) || damage <= 0 || hit == EquipmentHit.Pilot) return result;
            double scaled = damage * (hit == EquipmentHit.WeakPoint ? Definition.WeakPointMultiplier : Definition.HullDamageMultiplier);
            if (double.IsFinite(reduction) && reduction > 0) scaled = Math.Max(0, scaled - reduction);
            if (scaled <= 0) return result;
            result.Applied = Math.Min(Health, scaled);
            Health -= result.Applied; Revision++;
            if (Health <= 0)
            {
                Health = 0; result.DestroyedNow = true;
                for (int seat = 0; seat < occupants.Length; seat++) occupants[seat] = null;
            }
            result.Stage = Stage;
            return result;
        }

        /// <summary>
        /// Returns the health restored; nothing is restored once destroyed.
        /// </summary>
        public double Repair(double amount)
        {
            if (Destroyed || !double.IsFinite(amount) || amount <= 0) return 0;
            double restored = Math.Min(amount, Definition.MaxHealth - Health);
            if (restored <= 0) return 0;
            Health += restored; Revision++;
            return restored;
        }

        /// <summary>
        /// Burns fuel for the given seconds and returns what was actually burnt, which is less when
        /// the tank runs dry.
        /// </summary>
        public double ConsumeFuel(double seconds)
        {
            if (Destroyed || !double.IsFinite(seconds) || seconds <= 0 || Fuel <= 0) return 0;
            double burnt = Math.Min(Fuel, seconds * Definition.FuelBurnPerSecond);
            if (burnt <= 0) return 0;
            Fuel -= burnt; Revision++;
            return burnt;
        }

        public bool TryFire(int rounds)
        {
            if (Destroyed || rounds <= 0 || Ammo < rounds) return false;
            Ammo -= rounds; Revision++;
            return true;
        }

        /// <summary>
        /// A user may hold one seat only, and a taken seat is refused.
        /// </summary>
        public bool TryMount(string userId, int seat)
        {
            if (Destroyed || string.IsNullOrEmpty(userId) || seat < 0 || seat >= occupants.Length || occupants[seat] != null
                || Array.IndexOf(occupants, userId) >= 0) return false;
            occupants[seat] = userId; Revision++;
            return true;
        }

        /// <summary>
        /// Without force, a rider cannot leave a destroyed hull through this call.
        /// </summary>
        public bool TryDismount(int seat, bool force)
        {
            if (seat < 0 || seat >= occupants.Length || occupants[seat] == null || (!force && Destroyed)) return false;
            occupants[seat] = null; Revision++;
            return true;
        }
    }
}
