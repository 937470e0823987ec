using Syvotix.Equipment;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// What one mounted hero's equipment looked like when an arena frame was observed: the live
    /// objects it came from and the values read from them at that moment.
    /// </summary>
    public sealed class ArenaMountedObservation060
    {
        public readonly RuntimeSharedEquipment Equipment;
        public readonly Rigidbody2D Body;
        public readonly Transform Parent;
        public readonly SharedEquipmentDefinition Definition;
        public readonly EquipmentState State;
        public readonly CatalogEquipmentProfile Profile;
        public readonly string DefinitionId, CatalogId, ProfileId, StateDefinitionId, StyleId, PaletteId;
        public readonly SharedEquipmentKind Kind;
        public readonly Vector2 Position, Velocity, Aim;
        public readonly double Health, Fuel;
        public readonly int Ammo, Seat, Facing, VariantSeed;
        public readonly long Revision;
        public readonly string[] Occupants;

        internal ArenaMountedObservation060(RuntimeSharedEquipment equipment, Rigidbody2D body, Transform parent,
            SharedEquipmentDefinition definition, EquipmentState state, CatalogEquipmentProfile profile, string definitionId,
            string catalogId, string profileId, string stateDefinitionId, SharedEquipmentKind kind, Vector2 position,
            Vector2 velocity, Vector2 aim, double health, double fuel, int ammo, long revision, int seat, int facing,
            string styleId, string paletteId, int variantSeed, string[] occupants)
        {
            Equipment = equipment; Body = body; Parent = parent; Definition = definition; State = state; Profile = profile;
            DefinitionId = definitionId; CatalogId = catalogId; ProfileId = profileId; StateDefinitionId = stateDefinitionId;
            Kind = kind; Position = position; Velocity = velocity; Aim = aim; Health = health; Fuel = fuel; Ammo = ammo;
            Revision = revision; Seat = seat; Facing = facing; StyleId = styleId; PaletteId = paletteId; VariantSeed = variantSeed;
            Occupants = occupants == null ? new string[0] : (string[])occupants.Clone();
        }
    }

    /// <summary>
    /// How one native hero is shown in an arena frame: hero id, aim, facing, super charges, life
    /// and, when mounted, the equipment observation.
    /// </summary>
    public sealed class ArenaNativePresentation060
    {
        public readonly string HeroId;
        public readonly Vector2 Aim;
        public readonly int Facing;
        public readonly int SuperCharges;
        public readonly bool Alive;
        public readonly ArenaMountedObservation060 Mounted;

        internal ArenaNativePresentation060(string heroId, Vector2 aim, int facing, int superCharges, bool alive,
            ArenaMountedObservation060 mounted)
        {
            HeroId = heroId; Aim = aim; Facing = facing; SuperCharges = superCharges; Alive = alive; Mounted = mounted;
        }
    }
}
