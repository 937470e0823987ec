/*
 * Serializable records with public fields that hold a world's size, cells, foundations, pending
 * collapses, debris, barrels and liquid in one object graph.
 */
using System;
using UnityEngine;

namespace Syvotix.World
{
    [Serializable]
    public sealed class WorldSnapshot
    {
        public int width, height, nextEntityId;
        public CellState[] cells;
        public int[] foundations;
        public PendingCollapseState[] pendingCollapses;
        public DebrisState[] debris;
        public BarrelState[] barrels;
        public LiquidSnapshot liquid;
    }

    [Serializable]
    public sealed class PendingCollapseState
    {
        public int[] seeds;
        public float remaining, impulse;
        public Vector2 center;
        /// <summary>
        /// Copies the seeds array so changing the clone's seeds leaves the original alone; seeds
        /// must be non-null, or the copy throws.
        /// </summary>
        public PendingCollapseState Clone() => new PendingCollapseState { seeds = (int[])seeds.Clone(), remaining = remaining, impulse = impulse, center = center };
    }

    [Serializable]
    public sealed class DebrisState
    {
        public int id;
        public bool aggregate;
        public Vector2 position, velocity;
        public float rotation, angularVelocity, health;
        public Vector2[] offsets;
        public BlockMaterial[] materials;
        public Color[] tints;
    }

    [Serializable]
    public sealed class BarrelState
    {
        public int id;
        public Vector2 position, velocity;
        /// <summary>
        /// Fuse and remainingFuse are stored separately, so a restored barrel keeps its configured
        /// fuse alongside the time still left.
        /// </summary>
        public float rotation, angularVelocity, health, radius, actorRadius, damage, impulse, fuse, remainingFuse;
        public bool armed;
    }
}
