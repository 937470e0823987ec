/*
 * Validates the ambient portal monsters stored in a conquest snapshot. NativePosition bounds a
 * point against the grid, and BodyClear requires every cell under a monster's body to be inside
 * the grid and empty. Valid applies both checks to each entry, along with a cap of four entries,
 * catalog and portal-action consistency and a speed limit. It also rejects ids that collide with
 * snapshot actors, weapon pickups or each other.
 */
using System;
using System.Linq;
using Syvotix.Progression;
using UnityEngine;
using Syvotix.World;

namespace Syvotix
{
    public static class ConquestPortalAmbientContract060
    {
        public const int MaximumLiveStoryActors = 4;
        /// <summary>
        /// The allowed margin is 4 cells sideways, 8 below and 16 above the grid, and NaN or
        /// infinity fails.
        /// </summary>
        public static bool NativePosition(Vector2 p, int width, int height)
        {
            return float.IsFinite(p.x) && float.IsFinite(p.y) &&
                p.x >= -4 && p.x <= width + 4 && p.y >= -8 && p.y <= height + 16;
        }
        public static bool BodyClear(ConquestPortalAmbientState060 actor, WorldSnapshot world)
        {
            // Grid size limits and a cells length of width*height are checked before any indexing.
            if (actor == null || world == null || world.width < 16 || world.width > 1024 ||
                world.height < 8 || world.height > 512 || world.cells == null || world.cells.Length != world.width * world.height || !NativePosition(actor.Position, world.width, world.height)) return false;
            if (!PortalMonsterCatalog060.TryKind(actor.CatalogId, out var kind)) return false;
            // Orchestrant body is 0.7 by 1.65; every other kind uses 1.25 by 1.25.
            var width = kind == PortalMonsterKind060.Orchestrant ? .7f : 1.25f;
            var height = kind == PortalMonsterKind060.Orchestrant ? 1.65f : 1.25f;
            // The bottom edge is the body centre minus half the height, lowered a further 0.025.
            var bottom = actor.Position.y - height * .5f - .025f;
            // The 0.04 insets keep a body that only touches a cell boundary from claiming the
            // neighbouring cell. For example, an Orchestrant at x=5.5 gives left=floor(5.19)=5 and
            // right=floor(5.81)=5, so it covers one column.
            var left = Mathf.FloorToInt(actor.Position.x - width * .5f + .04f);
            var right = Mathf.FloorToInt(actor.Position.x + width * .5f - .04f);
            var lower = Mathf.FloorToInt(bottom + .04f);
            var upper = Mathf.FloorToInt(bottom + height - .04f);
            for (var row = lower; row <= upper; row++)
                for (var column = left; column <= right; column++)
                {
                    // Cells outside the grid count as blocked. A body reaching into the margin
                    // that NativePosition allows therefore still fails here.
                    if (column < 0 || column >= world.width || row < 0 || row >= world.height ||
                        world.cells[row * world.width + column].material != BlockMaterial.Empty) return false;
                }
            return true;
        }
        public static bool Valid(ConquestRuntimeSnapshot snapshot)
        {
            if (snapshot?.World == null || snapshot.Actors == null) return false;
            // A null array is treated as empty, so a snapshot without ambient monsters passes.
            var values = snapshot.PortalAmbient060 ?? Array.Empty<ConquestPortalAmbientState060>();
            if (values.Length > MaximumLiveStoryActors) return false;
            // Gathers actor stable ids and weapon pickup ids. Each entry's id must appear in
            // neither list, and its owner id, which must equal its id, must not match any actor's
            // owner.
            var ids = snapshot.Actors.Select(a => a?.StableId).Concat((snapshot.Weapons ?? Array.Empty<WeaponPickupSnapshot>()).Select(w => w?.Id)).ToArray();
            var owners = snapshot.Actors.Select(a => a?.OwnerId).ToArray();
            // A velocity sqrMagnitude of at most 40000 limits speed to 200. PortalPoint may run
            // from -1 to 32.
            if (!values.All(a => a != null && !string.IsNullOrEmpty(a.Id) && a.Id.Length < 128 &&
                    a.Id == a.OwnerId && a.Archetype == EnemyArchetype.GuardBrawler &&
                    a.PortalPoint >= -1 && a.PortalPoint <= 32 &&
                    NativePosition(a.Position, snapshot.World.width, snapshot.World.height) &&
                    BodyClear(a, snapshot.World) && PortalMonsterCatalog060.TryKind(a.CatalogId, out _) &&
                    a.PortalStateValid060(2, snapshot.World.width, snapshot.World.height) &&
                    float.IsFinite(a.Velocity.x) && float.IsFinite(a.Velocity.y) && a.Velocity.sqrMagnitude <= 40000 &&
                    !ids.Contains(a.Id) && !owners.Contains(a.OwnerId))) return false;
            // This line is reached only when every entry is non-null, so the Id reads are sound.
            // Duplicate ids among the entries fail here.
            var identifiers = values.Select(a => a.Id).ToArray();
            return identifiers.Distinct().Count() == identifiers.Length;
        }
    }

    [Serializable]
    public sealed class ConquestPortalAmbientState060
    {
        public string Id;
        public string OwnerId;
        public string CatalogId;
        public EnemyArchetype Archetype;
        public Vector2 Position;
        public Vector2 Velocity;
        public float Health;
        public float Armor;
        public PortalMonsterActionState060 PortalAction;
        /// <summary>
        /// Requires the action's catalog id to match this state's own, then leaves the health,
        /// armor and position checks to the action.
        /// </summary>
        public bool PortalStateValid060(int version, int width, int height)
        {
            return PortalAction != null && PortalAction.CatalogId == CatalogId &&
                PortalAction.ValidResources(Health, Armor) && PortalAction.ValidForPosition(Position, width, height);
        }
        /// <summary>
        /// The default -1 is the lowest value Valid accepts.
        /// </summary>
        public int PortalPoint = -1;
    }
}
