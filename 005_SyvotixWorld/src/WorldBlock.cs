/*
 * Declares the world's shared vocabulary: block materials, surface families and backdrop biomes as
 * enums, serializable per-cell block and liquid state, and small interfaces through which entities
 * opt into world damage, sourced combat damage, liquid blocking and explosive impulses. None of
 * these types hold behaviour. Elsewhere, the integer value of a BlockMaterial feeds sprite cache
 * keys, and the surface family picks how a material's profile is shaded.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
#pragma warning disable 0414
namespace Syvotix.World
{
    /// <summary>
    /// Empty has value 0, so a zero-initialized CellState reads as an Empty cell. Inserting or
    /// reordering members shifts every later material's value and therefore its sprite cache key.
    /// </summary>
    public enum BlockMaterial
    {
        Empty, Dirt, Stone, Wood, Metal, Glass, Bedrock,
        Clay, Sand, Gravel, Rock, Sandstone, StoneMasonry, Mud, Basalt,
        Granite, Marble, Brick, Concrete, ReinforcedConcrete, Plaster,
        LightPartition, Log, TimberBeam, SteelBeam, SheetMetal, RoofTile,
        RoofSlate, Asphalt, CeramicTile, Snow, Ice, BioWall, AlienOre,
        TechPanel, ArcaneStone, Leaves
    }

    [Serializable]
    public struct CellState
    {
        public BlockMaterial material;
        public float health;
        public bool requiresSupport;
        public float authoredMaxHealth;
        /// <summary>Valid only with <see cref="hasAuthoredTint"/>.</summary>
        public Color authoredTint;
        public bool hasAuthoredTint;
    }

    /// <summary>Solid atlas substrates.</summary>
    public enum MaterialSurface
    {
        Earth, Aggregate, Rock, Masonry, Plaster, Timber, Steel, Glass, Ceramic,
        Snow, Ice, Organic, Alien
    }

    public enum EarthBackdropBiome
    {
        City, Coast, Quarry, Desert, Mountain, Forest, Historic, Industrial,
        Arctic, Underground, Geothermal, Savanna, DataCentre, SubtropicalCourtyard
    }

    /// <summary>Optional liquid contract.</summary>
    public interface IWorldLiquidObstacle
    {
        bool BlocksLiquid { get; }
    }

    /// <summary>
    /// Water is explicitly 1, so the default value 0 matches no named kind.
    /// </summary>
    public enum LiquidKind { Water = 1 }

    [Serializable]
    public struct LiquidCellState
    {
        public int Index, Units, FlowX, FlowY;
    }

    public interface IWorldDamageSource
    {
        float WorldDamageMultiplier { get; }
    }

    /// <summary>Explicitly opted-in entities that can receive damage plus attributed source.</summary>
    public interface IWorldCombatReceiver : IWorldDamageable
    {
        bool AcceptsWorldDamage(IWorldDamageable source);
        void ApplySourcedWorldDamage(float damage, Vector2 impulse, IWorldDamageable source);
    }

    /// <summary>Gameplay damage only.</summary>
    public interface IWorldDamageable
    {
        void ApplyWorldDamage(float damage, Vector2 impulse);
    }

    /// <summary>Damageables that also take hits through their trigger colliders.</summary>
    public interface IWorldTriggerDamageable : IWorldDamageable
    {
    }

    /// <summary>Opt-in explosive displacement.</summary>
    public interface IWorldImpulseReceiver
    {
        /// <summary>
        /// The decision receives the damage source, so a receiver can accept or refuse displacement
        /// depending on who caused it.
        /// </summary>
        bool AcceptsWorldImpulse(IWorldDamageable source);
    }
}
#pragma warning restore 0414
