/*
 * Keeps the mission's resources and block building. Terrain cells and bushes are registered as
 * resource sources and polled every quarter second. A spent source is recorded in
 * missionResources.DestroyedSources and leaves a drop, which keeps it from being registered or
 * dropping again. Drops are collected into the actor's inventory, the coin budget or a weapon
 * pickup. Materials pay for blocks placed next to solid ground within reach, and each placed block
 * is stored per map. The state changes made here set resourceDirty.
 */
using System;
using System.Linq;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// CheckTerrainResourceSources skips its scan until Time.time reaches this value, which
        /// limits polling to every 0.25 s.
        /// </summary>
        private float nextResourceSourceCheck;

        /// <summary>
        /// Where drops that leave the world are put back.
        /// </summary>
        public Vector2 ResourceRecoveryPoint => spawn;

        /// <summary>
        /// Returns null when the mission has no resource state, the actor is missing, or the actor
        /// has no equipment user id. Callers then treat the actor as unable to collect or build.
        /// </summary>
        public MvpResourceInventory ResourceInventory(PrototypeActor actor)
            => missionResources != null && actor && !string.IsNullOrEmpty(actor.EquipmentUserId) ? missionResources.Inventory(actor.EquipmentUserId) : null;

        /// <summary>
        /// The map's hidden terrain sources: breaking the cell releases its drop. A source
        /// destroyed earlier in the run stays spent.
        /// </summary>
        private void RegisterTerrainResourceSources()
        {
            // The dictionary is cleared first, so no source from an earlier layout survives.
            // Castles, local matches and a missing layout register nothing.
            resourceSources.Clear();
            if (Layout == null || CastleActive || IsLocalMatchActive) return;
            System.Collections.Generic.List<ResourceSource> table;
            // The last argument is true for a campaign map (MapIndex ≥ 0) that is not a custom
            // preview. If building that table throws InvalidOperationException, the non-campaign
            // table is used instead.
            try { table = ResourceLootLedger.TerrainTable(World, Layout.LevelId, CampaignUpgradeCoinBudget.MapIndex(Layout.LevelId) >= 0 && !IsCustomMapPreview); }
            catch (InvalidOperationException) { table = ResourceLootLedger.TerrainTable(World, Layout.LevelId, false); }
            // Sources already destroyed this run are skipped, so breaking the same cell again
            // yields nothing.
            foreach (var source in table)
                if (!missionResources.DestroyedSources.Contains(source.Id)) resourceSources[source.Id] = source;
        }

        /// <summary>
        /// Bushes are the level's resource props: a cut bush leaves wood for building. Their
        /// health is reported and checked like any source.
        /// </summary>
        private void RegisterPropResourceSources()
        {
            // Reporter components added by an earlier call are removed before the list is rebuilt,
            // so re-registering does not stack them on a bush.
            foreach (var (source, prop, _, _) in resourceProps) if (prop) Destroy(prop.GetComponent<RuntimeResourcePropSource>());
            resourceProps.Clear();
            if (Layout == null || !environmentProps) return;
            var bushes = environmentProps.GetComponentsInChildren<RuntimeBush>();
            for (int index = 0; index < bushes.Length; index++)
            {
                var bush = bushes[index];
                // The id depends on the bush's index in the hierarchy, for example "L:prop:2" for
                // level L's third bush. Saved health and spent state match only while that order
                // holds.
                string id = Layout.LevelId + ":prop:" + index;
                if (missionResources.DestroyedSources.Contains(id)) continue;
                uint hash = ResourceLootLedger.Hash(id);
                // Amount and Materials are both 1 + hash % 3, so a bush yields 1 to 3 wood, the
                // same for a given id every time. For example, hash 7 gives 1 + 1 = 2.
                var source = new ResourceSource { Id = id, Position = bush.transform.position, Material = BlockMaterial.Wood, Kind = MvpResourceKind.Materials, Amount = 1 + (int)(hash % 3u), Materials = 1 + (int)(hash % 3u) };
                var saved = missionResources.SourceStates.FirstOrDefault(s => s.Id == id);
                // Health saved by an earlier report is restored before the reporter starts
                // watching the bush.
                if (saved != null) bush.RestoreHP(saved.Health);
                bush.gameObject.AddComponent<RuntimeResourcePropSource>().Initialize(this, source, bush.CaptureState);
                // The bush is kept with its capture and restore delegates, so later checks and
                // re-registration can reach it.
                resourceProps.Add((source, bush.gameObject, bush.CaptureState, bush.RestoreHP));
            }
        }

        public void NotifyBuildResourceSourceHealth(string id, float health)
        {
            if (missionResources == null || Layout == null || string.IsNullOrEmpty(id)) return;
            var state = missionResources.SourceStates.FirstOrDefault(s => s.Id == id);
            // The first report for an id creates its state record, tagged with the current map.
            if (state == null) missionResources.SourceStates.Add(state = new MvpResourceSourceState { Id = id, MapKey = Layout.LevelId });
            state.Health = health;
            resourceDirty = true;
        }

        /// <summary>
        /// A spent source drops what it held where it ended up, once.
        /// </summary>
        public void NotifyBuildResourceSourceDestroyed(ResourceSource source)
        {
            // A source already in DestroyedSources returns here, so one source never produces a
            // second drop.
            if (missionResources == null || Layout == null || source == null || missionResources.DestroyedSources.Contains(source.Id)) return;
            resourceSources.Remove(source.Id);
            missionResources.DestroyedSources.Add(source.Id);
            // The drop uses index 0 of the source id and appears half a tile to the right of and
            // one tile above the source position.
            if (source.Amount > 0)
                RuntimeResourceDrop.Create(this, new MvpResourceDrop
                {
                    Id = ResourceLootLedger.DropId(source.Id, 0), MapKey = Layout.LevelId, Kind = source.Kind, Amount = source.Amount,
                    WeaponKind = source.WeaponKind, Position = source.Position + new Vector2(.5f, 1f)
                });
            NotifyCampaignFallDestruction();
            resourceDirty = true;
        }

        /// <summary>
        /// Terrain sources are spent when their cell is gone, however it was broken.
        /// </summary>
        private void CheckTerrainResourceSources()
        {
            if (Time.time < nextResourceSourceCheck) return;
            nextResourceSourceCheck = Time.time + .25f;
            // ToArray copies the sources because NotifyBuildResourceSourceDestroyed removes
            // entries from resourceSources inside this loop.
            foreach (var source in resourceSources.Values.Where(s => s.Terrain).ToArray())
                if (!World.IsSolid((int)source.Position.x, (int)source.Position.y)) NotifyBuildResourceSourceDestroyed(source);
            // Each bush reporter checks its own health, and the prop list is snapshotted first.
            foreach (var (_, prop, _, _) in resourceProps.ToArray())
                if (prop && prop.GetComponent<RuntimeResourcePropSource>() is { } reporter) reporter.Check();
        }

        /// <summary>
        /// Materials and parts go to the collector's inventory, coins of the map's budget to the
        /// castle wallet once per receipt, weapons into the collector's hands.
        /// </summary>
        public bool TryCollectBuildResource(PrototypeActor actor, MvpResourceDrop record)
        {
            var inventory = ResourceInventory(actor);
            // An actor without an inventory, a null record or a non-positive amount collects
            // nothing and returns false.
            if (inventory == null || record == null || record.Amount <= 0) return false;
            bool collected;
            switch (record.Kind)
            {
                // Add takes materials and then parts. Its result decides whether the drop counts
                // as collected.
                case MvpResourceKind.Materials: collected = missionResources.Add(actor.EquipmentUserId, record.Amount, 0); break;
                case MvpResourceKind.Parts: collected = missionResources.Add(actor.EquipmentUserId, 0, record.Amount); break;
                case MvpResourceKind.Weapon:
                    // A weapon drop becomes a pickup at the actor's body. If the actor cannot
                    // claim it, the pickup is destroyed again.
                    var pickup = RuntimeWeaponPickup.Create(World, transform, (PickupWeaponKind)record.WeaponKind, actor.Body.position, record.Id);
                    collected = pickup.TryClaim(actor);
                    if (!collected) Destroy(pickup.gameObject);
                    break;
                // Every other kind is handled as coins.
                default:
                    if (CampaignUpgradeCoinBudget.IsBudgetDrop(record.Id))
                    {
                        string receipt = CampaignUpgradeCoinBudget.Receipt(record.MapKey, record.Id);
                        // A set coin authority decides budget coins. Otherwise the receipt is
                        // redeemed locally, unless a dedicated online profile authority is in
                        // force.
                        collected = CampaignUpgradeCoinAuthority != null
                            ? CampaignUpgradeCoinAuthority(actor.EquipmentUserId, record.MapKey, record.Id)
                            : !DedicatedOnlineProfileAuthority && UpgradeProgression.TryRewardCampaignReceipt(receipt, record.Amount);
                    }
                    else
                    {
                        // Plain coins are refused whole rather than clamped. For example, with the
                        // wallet 5 short of MaxCoins, a drop of 10 adds nothing.
                        collected = inventory.Coins + record.Amount <= MvpResourceState.MaxCoins;
                        if (collected) inventory.Coins += record.Amount;
                    }
                    break;
            }
            if (collected) resourceDirty = true;
            return collected;
        }

        /// <summary>
        /// A fallen fighter leaves its materials and parts where it fell.
        /// </summary>
        public void DropBuildResourceInventoryOnDeath(PrototypeActor actor)
        {
            var inventory = ResourceInventory(actor);
            if (inventory == null || Layout == null) return;
            // DeathSequence is incremented first so each death gets fresh drop ids, for example
            // "death:U:3:materials" for user U's third death.
            inventory.DeathSequence++;
            string prefix = "death:" + actor.EquipmentUserId + ":" + inventory.DeathSequence;
            if (inventory.Materials > 0)
                RuntimeResourceDrop.Create(this, new MvpResourceDrop { Id = prefix + ":materials", MapKey = Layout.LevelId, Kind = MvpResourceKind.Materials, Amount = inventory.Materials, Position = actor.transform.position });
            if (inventory.Parts > 0)
                RuntimeResourceDrop.Create(this, new MvpResourceDrop { Id = prefix + ":parts", MapKey = Layout.LevelId, Kind = MvpResourceKind.Parts, Amount = inventory.Parts, Position = actor.transform.position });
            // Coins are kept. Only materials and parts are dropped and set to zero.
            inventory.Materials = inventory.Parts = 0;
            resourceDirty = true;
        }

        /// <summary>
        /// A block can be built in an empty cell within three tiles of the builder, next to
        /// solid ground, not inside anybody, when the builder can pay for it.
        /// </summary>
        public bool CanPlaceConstruction(PrototypeActor actor, int x, int y, BlockMaterial material)
        {
            var inventory = ResourceInventory(actor);
            // Only materials listed in constructionMaterials can be built, and only by a live
            // actor.
            if (inventory == null || !actor.Alive || Array.IndexOf(constructionMaterials, material) < 0) return false;
            // The cost is paid in materials alone.
            if (inventory.Materials < ResourceLootLedger.ConstructionCost(material)) return false;
            if (!World.Contains(x, y) || World.IsSolid(x, y)) return false;
            // Reach is measured from the body to the cell centre, up to 3 units.
            if (Vector2.Distance(actor.Body.position, new Vector2(x + .5f, y + .5f)) > 3f) return false;
            // At least one of the four direct neighbours must be solid.
            if (!World.IsSolid(x - 1, y) && !World.IsSolid(x + 1, y) && !World.IsSolid(x, y - 1) && !World.IsSolid(x, y + 1)) return false;
            // The cell box is 0.98 wide so that a collider only touching its edge does not block
            // the build.
            var cell = new Bounds(new Vector3(x + .5f, y + .5f), Vector3.one * .98f);
            return !PrototypeActor.All.Any(a => a && a.Alive && a.GetComponent<Collider2D>() is { } body && body.bounds.Intersects(cell));
        }

        public bool TryPlaceConstruction(PrototypeActor actor, int x, int y, BlockMaterial material)
        {
            if (!CanPlaceConstruction(actor, x, y, material)) return false;
            missionResources.Spend(actor.EquipmentUserId, ResourceLootLedger.ConstructionCost(material), 0);
            World.SetCell(x, y, material);
            // The world is rebuilt after each placed block.
            World.Rebuild();
            if (Layout != null)
            {
                // An earlier record for the same map cell is replaced, so each cell keeps one
                // built-block entry.
                missionResources.BuiltBlocks.RemoveAll(b => b.MapKey == Layout.LevelId && b.X == x && b.Y == y);
                // The stored health is capped at 10000.
                missionResources.BuiltBlocks.Add(new MvpBuiltBlock { MapKey = Layout.LevelId, Material = material.ToString(), X = x, Y = y,
                    Cost = ResourceLootLedger.ConstructionCost(material), Id = Guid.NewGuid().ToString("N"), Health = Mathf.Min(World.GetHealth(x, y), 10000f) });
            }
            PlaySfx("drop");
            resourceDirty = true;
            return true;
        }

        /// <summary>
        /// Builds the next block of a bridge towards the goal under the builder's feet line.
        /// </summary>
        public bool TryBuildResourceBridge(PrototypeActor actor, Vector2 goal)
        {
            if (!actor || !actor.Body) return false;
            // A goal directly above or below the body counts as lying to the right.
            int direction = goal.x >= actor.Body.position.x ? 1 : -1;
            // The bridge row is 1.25 below the body's position, which is the row under the feet.
            int y = Mathf.FloorToInt(actor.Body.position.y - 1.25f);
            // Tries one and then two cells ahead, in stone only. For example, from x 4.6 facing
            // right it tries cells 5 and then 6.
            for (int step = 1; step <= 2; step++)
                if (TryPlaceConstruction(actor, Mathf.FloorToInt(actor.Body.position.x) + direction * step, y, BlockMaterial.Stone)) return true;
            return false;
        }

        /// <summary>
        /// The build button places the builder's chosen material in front of its feet; the
        /// press is consumed either way.
        /// </summary>
        public HeroInput FilterConstructionInput(PrototypeActor actor, HeroInput input)
        {
            // Input without a build press passes through unchanged.
            if (!input.BuildPressed || !actor) return input;
            // The press is cleared before any check, so the returned input never carries it.
            input.BuildPressed = false;
            // Panels are keyed by player index for heroes and by campaign participant slot
            // otherwise, which is -1 when the actor has none.
            int slot = actor is PrototypeHeroController hero ? hero.PlayerIndex : CampaignParticipantSlotOf(actor);
            if (!constructionPanels.TryGetValue(slot, out var panel)) constructionPanels[slot] = panel = new ConstructionPanel { Actor = actor };
            panel.Actor = actor;
            // Each panel allows at most one placement attempt every 0.2 s.
            if (Time.time < panel.PlaceAt) return input;
            panel.PlaceAt = Time.time + .2f;
            int facing = actor is PrototypeHeroController h ? h.Facing : actor is PrototypeEnemy e ? e.Facing : 1;
            // The target is the cell in front of the feet. If placing there fails, the cell below
            // it is tried.
            int x = Mathf.FloorToInt(actor.Body.position.x) + facing, y = Mathf.FloorToInt(actor.Body.position.y - .5f);
            // The index is clamped, so a stale index still selects a valid material.
            var material = constructionMaterials[Mathf.Clamp(panel.MaterialIndex, 0, constructionMaterials.Length - 1)];
            if (!TryPlaceConstruction(actor, x, y, material) && !TryPlaceConstruction(actor, x, y - 1, material))
            {
                // A refused build switches to the next material the builder may afford.
                panel.MaterialIndex = (panel.MaterialIndex + 1) % constructionMaterials.Length;
                return input;
            }
            // BuildFrame records the frame of the last successful placement.
            panel.BuildFrame = Time.frameCount;
            return input;
        }

        private int CampaignParticipantSlotOf(PrototypeActor actor)
        {
            // Scans the four participant slots and returns -1 when the actor holds none of them.
            for (int slot = 0; slot < 4; slot++) if (CampaignParticipantActor(slot) == actor) return slot;
            return -1;
        }

        /// <summary>
        /// The nearest unspent terrain source the bot may reach: where to stand and what to hit.
        /// </summary>
        public bool TryFindBuildResourceTarget(PrototypeActor actor, out Vector2 standing, out Vector2 strike, bool terrain, Func<Vector2, bool> reachable)
        {
            // The outputs default to the actor's position, so callers have a value even when false
            // is returned.
            standing = strike = actor ? actor.Body.position : Vector2.zero;
            if (!actor) return false;
            // Weapon sources are skipped, and the rest are tried nearest first by squared
            // distance.
            foreach (var source in resourceSources.Values.Where(s => s.Terrain == terrain && s.Kind != MvpResourceKind.Weapon)
                .OrderBy(s => (s.Position - actor.Body.position).sqrMagnitude))
            {
                Vector2 cell = source.Position + new Vector2(.5f, .5f);
                // The bot stands on the tile above the source's cell centre and strikes the centre
                // itself.
                if (!TryStandingPosition(cell + Vector2.up, out var spot) || !reachable(spot)) continue;
                standing = spot; strike = cell;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A hero's melee also works the terrain it hits.
        /// </summary>
        public void DamageHeroTerrain(PrototypeHeroController hero, Vector2 point, float damage)
        {
            // A hit point outside the world does nothing.
            if (!hero || !World || !World.Contains(Mathf.FloorToInt(point.x), Mathf.FloorToInt(point.y))) return;
            World.DamageAt(point, damage);
        }
    }
}
