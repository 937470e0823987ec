/*
 * Runs a session's mission lifecycle: the helicopter deployment map, loading and tearing down a
 * level, and restarting it from a checkpoint. CaptureCheckpoint copies the block world and each
 * level object's state into the session's saved collections. ClearMission empties those
 * collections, and Retry replays them after clearing actors, then respawns enemies, the boss and
 * heroes. Level building spawns authored content such as alpha encounters, barrels, the mechanic,
 * geography machines and rift waves, and checks spawn feet against the world's solid tiles. The
 * extraction rules and the HUD goal line are derived from the layout, the story, the rescue count
 * and the boss and portal flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// Opens the helicopter map on the run's current level.
        /// </summary>
        private void OpenMissionSelection()
        {
            // A map view left from before is disposed first so only one deployment view exists,
            // and a zero time scale freezes gameplay while the map is shown.
            deployment?.Dispose();
            menu = false; Playing = false; SetGameplayTimeScale(0f);
            deployment = new HelicopterMapView(Run.LevelIndex);
            deployment.SetCampaignFaction(IsConquestActive);
            // Captured map indices are divided by the episode count, so each flag is a region
            // index; with an EpisodeCount of 5, map 12 flags region 2. With no ConquestState, null
            // is passed.
            deployment.SetConquestRegionFlags(ConquestState?.CapturedMaps.Select(map => map / HelicopterDeployment.EpisodeCount));
            menuFocus = 0;
        }

        public void DeploySelectedMission(int index)
        {
            // A level index that SelectLevel rejects leaves the map open and loads nothing.
            if (Run == null || deployment == null || !Run.SelectLevel(index)) return;
            deployment.Dispose();
            deployment = null;
            // The old level is torn down before LoadLevel builds the new one, and the run is saved
            // only after that.
            ClearMission();
            LoadLevel();
            SaveRun(false);
        }

        public void ExitDeployment()
        {
            // With no map open there is nothing to leave; otherwise gameplay stays frozen and the
            // shell menu reopens from a reset state.
            if (deployment == null) return;
            deployment.Dispose();
            deployment = null;
            Playing = false; SetGameplayTimeScale(0f);
            menu = true; ResetShellMenu();
        }

        /// <summary>
        /// Tears down the level: actors, props, lighting and markers, and forgets the layout.
        /// </summary>
        private void ClearMission()
        {
            ResetBuildResourceMission();
            ResetSplitCameras();
            ClearLighting(); ClearActors(false); ClearMarkers(); ClearEnvironmentProps();
            ResetPersonalMenus();
            // Nulling the checkpoint makes a later Retry reload the level instead of restoring a
            // snapshot of the level that was just cleared.
            Layout = null; checkpoint = null; machineLinks = null; extractionAt = 0f; won = false;
            savedEnemies.Clear(); savedHeroes.Clear(); savedBushes.Clear(); savedHazards.Clear(); savedRifts.Clear(); savedEquipment.Clear();
            savedPilots.Clear(); savedPickups.Clear(); savedUnderground.Clear(); savedEditorPortals.Clear();
        }

        /// <summary>
        /// Records the level as the checkpoint restores it: the block world, the heroes, the
        /// regular enemies and the state of the level's objects.
        /// </summary>
        private void CaptureCheckpoint()
        {
            // With no layout or world there is no level to record, and any previous checkpoint is
            // kept as it was.
            if (Layout == null || !World) return;
            PreparePortalCheckpointCapture060();
            checkpoint = World.CaptureSnapshot();
            savedHeroes = LiveHeroes().Select(h => new HeroState(h)).ToList();
            // Only live enemies under this session are recorded, and enemies marked with
            // PortalWaveOrigin or driven by a boss controller are left out. On retry the boss
            // comes back through SpawnBoss instead.
            savedEnemies = PrototypeActor.All.OfType<PrototypeEnemy>()
                .Where(e => e && e.Alive && e.transform.IsChildOf(transform) && e.GetComponent<PortalWaveOrigin>() == null && e.BossController == null)
                .Select(e => new EnemyState { Archetype = e.Archetype, Position = e.transform.position, Health = e.Health, Armor = e.ArmorRemaining, UserId = e.EquipmentUserId })
                .ToList();
            savedHazards.Clear();
            // These states are keyed by the component itself, so Retry can restore them only for
            // objects that still exist and skips destroyed keys. Rifts are the exception and are
            // keyed by their portal Point.
            foreach (var hazard in GetComponentsInChildren<RuntimeMapHazard>()) savedHazards[hazard] = hazard.CaptureState();
            savedRifts.Clear();
            foreach (var portal in heroPortals) if (portal) savedRifts[portal.Point] = portal.CaptureState();
            savedEquipment.Clear();
            foreach (var item in RuntimeSharedEquipment.All) if (item && item.transform.IsChildOf(transform)) savedEquipment[item] = item.CaptureState();
            savedPilots = PrototypeActor.All.OfType<CivilianPilot>().Where(p => p && p.Alive && p.transform.IsChildOf(transform)).Select(p => p.CaptureState()).ToList();
            savedPickups.Clear();
            foreach (var pickup in RuntimeWeaponPickup.All) if (pickup && pickup.transform.IsChildOf(transform)) savedPickups[pickup] = pickup.Capture();
            savedUnderground.Clear();
            foreach (var ambush in GetComponentsInChildren<UndergroundAmbush>()) savedUnderground[ambush] = ambush.Capture();
            savedEditorPortals.Clear();
            foreach (var portal in GetComponentsInChildren<RuntimeEditorEnemyPortal>()) savedEditorPortals[portal] = portal.CaptureState();
            savedGeographyLifts.Clear();
            foreach (var lift in geographyLifts) if (lift) savedGeographyLifts[lift] = lift.Capture();
            // Transports and platforms are stored as arrays of captures, and Retry matches each
            // one back to its object by Id.
            geographyTransportCheckpoint = geographyTransports.Where(t => t).Select(t => t.Capture()).ToArray();
            geographyPlatformCheckpoint = geographyPlatforms.Where(p => p).Select(p => p.Capture()).ToArray();
        }

        /// <summary>
        /// Restarts from the last checkpoint: the level objects go back to their recorded state
        /// and the party respawns there. With no checkpoint the level is loaded again.
        /// </summary>
        public void Retry()
        {
            // A failed or completed run cannot be retried.
            if (Run == null || Run.Failed || Run.Completed) return;
            ResetDefeatPresentation(); won = false; menu = false;
            // Without a checkpoint the whole level is loaded again instead.
            if (checkpoint == null || Layout == null) { LoadLevel(); return; }
            ClearActors(true);
            World.RestoreSnapshot(checkpoint);
            foreach (var enemy in savedEnemies)
            {
                // The position is set again after spawning so the enemy stands exactly where it
                // was recorded.
                var restored = SpawnEnemy(enemy.Position, enemy.Archetype, enemy.Health, enemy.Armor, enemy.UserId);
                restored.transform.position = enemy.Position;
            }
            foreach (var item in savedHazards) if (item.Key) item.Key.RestoreState(item.Value);
            foreach (var portal in heroPortals) if (portal && savedRifts.TryGetValue(portal.Point, out var rift)) portal.RestoreState(rift);
            foreach (var item in savedEquipment) if (item.Key) item.Key.RestoreState(item.Value);
            foreach (var item in savedPickups) if (item.Key) item.Key.Restore(item.Value);
            foreach (var item in savedUnderground) if (item.Key) item.Key.Restore(item.Value);
            foreach (var item in savedEditorPortals) if (item.Key) item.Key.RestoreState(item.Value);
            foreach (var item in savedGeographyLifts) if (item.Key) item.Key.Restore(item.Value);
            foreach (var state in geographyTransportCheckpoint) geographyTransports.FirstOrDefault(t => t && t.Id == state.Id)?.Restore(state);
            foreach (var state in geographyPlatformCheckpoint) geographyPlatforms.FirstOrDefault(p => p && p.Id == state.Id)?.Restore(state);
            // The boss is never in savedEnemies, so it is spawned again here unless it was already
            // killed.
            if (!bossDead) SpawnBoss();
            // Each slot that is not detached gets a hero from Run.AssignPlayer. A slot with saved
            // state gets its hero type, charges, upgrade armor and position back, and a slot
            // without it keeps the fresh spawn.
            for (int slot = 0; slot < PlayerCount; slot++)
            {
                if (Run.IsPlayerDetached(slot)) continue;
                string id = Run.AssignPlayer(slot, null);
                if (id == null) continue;
                var hero = SpawnHero(slot, id);
                var saved = savedHeroes.FirstOrDefault(h => h.Slot == slot);
                if (saved == null) continue;
                hero.ChangeHero(saved.Hero); hero.RestoreChargeState(saved.Charges); hero.RestoreUpgradeArmor(saved.UpgradeArmor);
                hero.Body.position = saved.Position; hero.transform.position = saved.Position;
            }
            // Pickups and equipment reconnect to their owners and occupants only after the heroes
            // and enemies above exist in PrototypeActor.All.
            foreach (var pickup in RuntimeWeaponPickup.All) if (pickup && pickup.transform.IsChildOf(transform)) pickup.RestoreOwner(PrototypeActor.All);
            foreach (var item in RuntimeSharedEquipment.All) if (item && item.transform.IsChildOf(transform)) item.RestoreOccupant(PrototypeActor.All);
            RefreshMarkers();
            // If no hero is alive after the restore, play stays paused.
            Playing = LiveHeroes().Length > 0; SetGameplayTimeScale(Playing ? 1f : 0f);
            // Revive timers are zeroed, and each slot's device presence is recorded again for the
            // restored run.
            for (int slot = 0; slot < 4; slot++) { slotHadDevice[slot] = HasDevice(slot); reviveAt[slot] = 0f; }
            Notify(Text("ВОЗВРАТ К ЧЕКПОИНТУ", "BACK TO THE CHECKPOINT"));
        }

        private void ResetEditorCheckpointState()
        {
            savedEditorPortals.Clear();
            savedEditorActorTints.Clear();
        }

        /// <summary>
        /// A hero is respawned only while the level still runs and nobody holds a personal pause
        /// for that seat.
        /// </summary>
        private bool CanRespawnPlayer(int slot) => Playing && Layout != null && !won && !DefeatPresentationActive && !IsPersonalMenuOpen(slot);

        private void ResetLevelEntryCards()
        {
            Array.Clear(levelEntrySeen, 0, 4);
            Array.Clear(levelEntryUntil, 0, 4);
        }

        /// <summary>
        /// Shows a joining player the level's opening card for four seconds.
        /// </summary>
        private void BeginLevelEntryForPlayer(int slot)
        {
            // Each slot sees the card once until ResetLevelEntryCards. Unscaled time keeps the
            // four seconds running even while gameplay time is frozen.
            if (slot < 0 || slot >= 4 || levelEntrySeen[slot]) return;
            levelEntrySeen[slot] = true;
            levelEntryUntil[slot] = Time.unscaledTime + 4f;
        }

        /// <summary>
        /// A level without a story runtime allows extraction at once.
        /// </summary>
        private bool StoryAllowsExtraction => !story || story.Complete;

        /// <summary>
        /// A hero counts as inside when it is within 2.5 world units of Layout.Exit; a destroyed
        /// hero, or a missing layout, counts as outside.
        /// </summary>
        private bool InsideRegionalExit(PrototypeHeroController hero)
            => hero && Layout != null && Vector2.Distance(hero.transform.position, Layout.Exit) < 2.5f;

        private void CreateRegionalExitMarker()
        {
            if (Layout == null) return;
            // The marker sits 0.9 units below the exit point.
            MissionPixelVisuals.Extraction(Marker("Extraction", Layout.Exit - Vector2.up * 0.9f));
        }

        /// <summary>
        /// The last level of a run closes the campaign: the run is completed and saved, and the
        /// shell shows the resolution. Returns true when it took over the win.
        /// </summary>
        private bool CompleteRegionalEpisode()
        {
            // Only the last index of PlayableLevelIds takes over the win. With 12 playable levels,
            // index 11 completes the campaign, while index 10 returns false and leaves the win to
            // the caller.
            if (Run == null || Run.LevelIndex < CampaignCatalog.PlayableLevelIds.Count - 1) return false;
            Run.CompleteLevel(); SaveRun(false);
            won = true; Playing = false; SetGameplayTimeScale(0f); menuFocus = 0;
            audio.Play("win");
            if (story && story.Episode != null) Notify(Text(story.Episode.ResolutionRu, story.Episode.ResolutionEn));
            return true;
        }

        private void RecordHeroCampaignClear(int levelIndex)
        {
            // Each live hero's catalog id is added to the profile, which is written only outside
            // dedicated online authority and custom map previews.
            foreach (var hero in LiveHeroes()) profile.Add(HeroCatalog.Get(hero.Hero).Id);
            if (!DedicatedOnlineProfileAuthority && !IsCustomMapPreview) MvpSaveStore.SaveProfile(profile);
        }

        /// <summary>
        /// Only a dedicated co-op room holds extraction until every seat arrives; a local party
        /// never waits. The seats are the connected ones: each live hero must stand in the exit.
        /// </summary>
        private bool TryHoldServerCoopExtraction()
            => OnlineInputs != null && onlineMode == "coop" && LiveHeroes().Any(hero => !InsideRegionalExit(hero));

        /// <summary>
        /// Clearing every enemy of a campaign level after its boss is announced; the castle's coins
        /// come only from the map's coin budget, so it pays nothing.
        /// </summary>
        private void TryRewardOptionalCampaignCleanup()
        {
            // Any of these modes, a missing layout, or a living boss ends the check before any
            // enemy is scanned.
            if (CastleActive || IsLocalMatchActive || IsConquestActive || IsCustomMapPreview || Layout == null || !bossDead) return;
            // A single live enemy hostile to heroes withholds the notice.
            if (PrototypeActor.All.OfType<PrototypeEnemy>().Any(e => e && e.Alive && e.HostileToHeroes)) return;
            Notify(Text("Карта зачищена", "Map cleared"));
        }

        private void PrepareAlphaStory()
        {
            // CreateAlphaStory reads this prepared story, so PrepareAlphaStory has to run first
            // for the current layout.
            preparedStory = AlphaCampaignMapImporter.GetStory(Layout.LevelId, Layout);
        }

        private void CreateAlphaStory()
        {
            var host = new GameObject("Alpha story");
            host.transform.SetParent(environmentProps.transform, false);
            story = host.AddComponent<AlphaStoryRuntime>();
            story.Initialize(this, preparedStory, environmentProps.transform);
            var saved = Run.StoryAt(Run.LevelIndex);
            // A story saved for this level index is restored together with the rescues, the boss
            // flag and the portal flag. Region music changes only when a calm key is set.
            if (saved != null) story.Restore(saved, rescuedPoints, bossDead, portalClosed);
            if (audio && !string.IsNullOrEmpty(preparedStory.MusicCalmKey)) audio.SetRegionMusic(preparedStory.MusicCalmKey, preparedStory.MusicCombatKey);
        }

        private void SetGeographyBackdrop(string earthBiome, string sourceGroup)
        {
            if (worldBackdrop) worldBackdrop.SetRegion(earthBiome, sourceGroup);
        }

        /// <summary>
        /// Lifts, transports and platforms of the authored geography are built with the props.
        /// </summary>
        private void CreateGeographyEnvironment()
        {
            // All three lists and the links are emptied before rebuilding; a layout with a null
            // array contributes nothing of that kind.
            geographyLifts.Clear(); geographyTransports.Clear(); geographyPlatforms.Clear(); machineLinks = null;
            foreach (var lift in Layout.Elevators ?? Array.Empty<CampaignElevatorDefinition>())
                geographyLifts.Add(RuntimeCampaignElevator.Create(World, environmentProps.transform, lift, ReceiveBuildResourceSource));
            foreach (var transport in Layout.Transports ?? Array.Empty<CampaignTransportDefinition>())
                geographyTransports.Add(RuntimeCampaignTransport.Create(World, environmentProps.transform, transport, ReceiveBuildResourceSource));
            foreach (var platform in Layout.Platforms ?? Array.Empty<CampaignPlatformDefinition>())
                geographyPlatforms.Add(RuntimeCampaignPlatform.Create(World, environmentProps.transform, platform, ReceiveBuildResourceSource));
            // The links are built only after the lists are filled, because they take the
            // transports and lifts as input.
            machineLinks = new RuntimeCampaignMachineLinks(World, geographyTransports, geographyLifts, Layout.LiftBreakers);
        }

        private RuntimeCampaignMachineLinks machineLinks;

        private bool IsGeographyFinitePlatform(string hazardId) => geographyPlatforms.Any(p => p && p.Id == hazardId);

        private bool TryGeographyInteraction(PrototypeHeroController hero)
        {
            // Interact rides a lift one stop up; a lift at its top stop goes back down.
            foreach (var lift in geographyLifts)
                if (lift && (lift.TryInteract(hero, true) || lift.TryInteract(hero, false))) return true;
            // Lifts are tried in list order, and for each lift the true direction is tried before
            // the false one.
            return false;
        }

        /// <summary>
        /// Alpha levels place their enemies and NPCs from the authored placements; a map editor
        /// test play places those of the edited copy.
        /// </summary>
        private void SpawnAlphaEncounter()
        {
            // The failure list and both counters reset on every call, so they describe only this
            // spawn pass.
            alphaSpawnFailures.Clear();
            AlphaEnemiesSpawned = AlphaNpcsSpawned = 0;
            // A map editor test uses its own placements when they are non-null; otherwise the
            // importer supplies the level's placements for its geometry version.
            foreach (var placement in IsCustomMapPreview && mapEditorTest.Placements != null ? mapEditorTest.Placements : AlphaCampaignMapImporter.GetPlacements(Layout.LevelId, Layout.GeometryVersion))
            {
                // Boss placements are skipped by this pass.
                if (placement.Kind == "Boss") continue;
                if (!AlphaActorRegistry.TryGet(placement.CatalogId, out var definition))
                { alphaSpawnFailures.Add($"{placement.Id}: missing definition"); continue; }
                if (!TryAlphaFeet(placement, definition, out var feet, 2))
                { alphaSpawnFailures.Add($"{placement.Id}: no body-sized spawn"); continue; }
                // NPCs spawn at the found feet, and enemies spawn at the feet raised by half their
                // height plus 0.025; a height of 2 puts an enemy 1.025 above its feet.
                if (definition.Kind == AlphaActorKind.Npc)
                {
                    if (AlphaActorRegistry.TrySpawnNpc(this, transform, placement.CatalogId, feet, out _)) AlphaNpcsSpawned++;
                    else alphaSpawnFailures.Add($"{placement.Id}: {AlphaActorRegistry.GetImplementationStatus(placement.CatalogId)}");
                }
                else if (AlphaActorRegistry.TrySpawnEnemy(this, transform, placement.CatalogId, feet + Vector2.up * (definition.Height * 0.5f + 0.025f), out var enemy))
                {
                    // The id ties the enemy to its placement, and CaptureCheckpoint records it as
                    // the enemy's UserId.
                    enemy.EquipmentUserId = $"enemy:{placement.Id}";
                    AlphaEnemiesSpawned++;
                }
                else alphaSpawnFailures.Add($"{placement.Id}: {AlphaActorRegistry.GetImplementationStatus(placement.CatalogId)}");
            }
        }

        private void AddEnemySpawn(Vector2 point, bool shooter, ref List<Vector2> positions, ref List<MvpEncounterSlot> slots)
        {
            var context = new EncounterSlotContext { positions = positions, slots = slots };
            AddEncounterSlot(point, shooter, ref context);
        }

        /// <summary>
        /// Finds feet for a body of the definition's size near the placement: the body's columns
        /// must be free for its height, on solid ground, searching up to the given number of
        /// tiles up and to the sides.
        /// </summary>
        private bool TryAlphaFeet(AlphaActorPlacement placement, AlphaActorDefinition definition, out Vector2 feet, int reach)
        {
            // The feet start at the placement, so a failed search leaves the placement's own feet
            // in the out value.
            feet = placement.Feet;
            // Width 1.2 gives a half of 1, so only column x is checked; width 2.5 gives a half of
            // 2, covering columns x-1 to x+1. The height is rounded up to whole tiles.
            int half = Mathf.CeilToInt(definition.Width * 0.5f), height = Mathf.CeilToInt(definition.Height);
            // The search visits the placement column first and then the left and right columns at
            // each distance. In each column it climbs from 0 to reach tiles up, and the first fit
            // wins.
            for (int distance = 0; distance <= reach; distance++)
                foreach (int dx in distance == 0 ? new[] { 0 } : new[] { -distance, distance })
                    for (int dy = 0; dy <= reach; dy++)
                    {
                        int x = Mathf.FloorToInt(placement.Feet.x) + dx, y = Mathf.FloorToInt(placement.Feet.y) + dy;
                        // The tile under the feet must be solid, and every body cell must lie
                        // inside the world and be empty.
                        bool fits = World.IsSolid(x, y - 1);
                        for (int cx = x - half + 1; fits && cx <= x + half - 1; cx++)
                            for (int cy = y; fits && cy < y + height; cy++)
                                if (!World.Contains(cx, cy) || World.IsSolid(cx, cy)) fits = false;
                        if (!fits) continue;
                        // The returned feet are centred in the tile column at the chosen row.
                        feet = new Vector2(x + 0.5f, y);
                        return true;
                    }
            return false;
        }

        /// <summary>
        /// The level's explosive barrels stand where the map places them; the world owns them
        /// once they are registered.
        /// </summary>
        private void SpawnAuthoredBarrels()
        {
            castleBarrelPresentations.Clear();
            foreach (var position in Layout.BarrelPositions)
            {
                var barrel = new GameObject("Explosive barrel");
                barrel.transform.position = position;
                // Each barrel is handed the World when it is initialized.
                barrel.AddComponent<ExplosiveBarrel>().Initialize(World);
            }
        }

        /// <summary>
        /// The roadside mechanic stands by the first piece of equipment on early levels.
        /// </summary>
        private void SpawnRoadsideMechanic()
        {
            // The mechanic stands near a point two units left of the first equipment item,
            // adjusted by SafeStandingNear.
            var item = Layout.Equipment[0];
            CivilianPilot.Create(this, environmentProps.transform, "mechanic:" + Layout.LevelId, SafeStandingNear(item.Position + Vector2.left * 2f));
        }

        private void RestoreRiftEnemy(MvpRiftEnemy saved, int point)
        {
            // A saved archetype name that does not parse is skipped, so that enemy is not
            // restored.
            if (!Enum.TryParse(saved.Archetype, out EnemyArchetype archetype)) return;
            var enemy = SpawnEnemy(saved.Position, archetype, saved.Health, saved.Armor, saved.UserId, point);
            // Velocity is set after spawning so the enemy keeps moving the way it was recorded.
            enemy.Body.linearVelocity = saved.Velocity;
        }

        /// <summary>
        /// Alpha levels open their rifts with the region's own enemies, one per wave step.
        /// </summary>
        private int EmitAlphaPortalWave(RuntimeHeroPortal portal, int wave)
        {
            // The candidates are the level's distinct enemy catalog ids; with none, the wave
            // spawns nothing.
            var ids = AlphaCampaignMapImporter.GetPlacements(Layout.LevelId, Layout.GeometryVersion)
                .Where(p => p.Kind == "Enemy").Select(p => p.CatalogId).Distinct().ToArray();
            if (ids.Length == 0) return 0;
            // The count is the smallest of the portal's remaining budget, the difficulty wave size
            // and the free room under PortalEnemyLimit. With a budget of 5, a wave size of 3, a
            // limit of 20 and 19 present, one enemy spawns.
            int spawns = Mathf.Min(portal.RemainingSpawnBudget, Mathf.Min(EffectiveDifficultyProfile.PortalWaveSize, PortalEnemyLimit - PortalEnemyCount));
            int spawned = 0;
            // The seed mixes the encounter seed with the portal point times 397 and the wave times
            // 7919, so a given run, portal and wave always draw the same ids.
            var random = new System.Random(Run.EncounterSeed ^ portal.Point * 397 ^ wave * 7919);
            // There are only four candidate spots, so a wave never exceeds four enemies. A spot
            // with no standing position, or a failed spawn, is skipped without counting.
            foreach (float offset in new[] { 4.5f, -4.5f, 6.5f, -6.5f })
            {
                if (spawned >= spawns) break;
                if (!TryStandingPosition((Vector2)portal.transform.position + Vector2.right * offset, out var point)) continue;
                if (!AlphaActorRegistry.TrySpawnEnemy(this, transform, ids[random.Next(ids.Length)], point, out var enemy)) continue;
                // The PortalWaveOrigin mark keeps this enemy out of CaptureCheckpoint's saved
                // enemies.
                enemy.gameObject.AddComponent<PortalWaveOrigin>().Point = portal.Point;
                spawned++;
            }
            return spawned;
        }

        /// <summary>
        /// The 0.6.0 portal monster scenarios belong to online rooms; local portals use the
        /// regular waves.
        /// </summary>
        private bool TryEmitNewPortal060(RuntimeHeroPortal portal, int wave, out int spawned)
        {
            spawned = 0;
            return false;
        }

        /// <summary>
        /// Manual saves need a campaign run with a layout, outside castle, conquest, local match,
        /// preview, editor and online authority modes, and with a writable save slot.
        /// </summary>
        private bool CanManuallySaveCampaign => Run != null && Layout != null && !CastleActive && !IsConquestActive && !IsLocalMatchActive
            && !IsCustomMapPreview && !MapEditorOpen && !DedicatedOnlineProfileAuthority && !heroMissionRestoreBlocked && MvpSaveStore.CanWriteRun(CurrentSaveSlot);

        /// <summary>
        /// The slot is shown one-based, so slot index 0 reads as slot 1.
        /// </summary>
        private string ManualCampaignSaveLabel => Text("Сохранить кампанию · слот ", "Save campaign · slot ") + (CurrentSaveSlot + 1);

        private void SaveCampaign()
        {
            // The notice appears only when SaveRun reports success.
            if (SaveRun(true)) Notify(Text("Кампания сохранена", "Campaign saved"));
        }

        /// <summary>
        /// The goal line for a slot's HUD: the level's briefed objectives while a story beat is
        /// open, then rescues, the portal node and the exit.
        /// </summary>
        private string CurrentMissionGoal(int slot)
        {
            // Local match and castle goals come before any layout check, and a missing layout
            // yields an empty line.
            if (IsLocalMatchActive) return Text("Набирайте очки до конца раунда", "Score points before the round ends");
            if (CastleActive) return Text("Поднимайтесь выше", "Climb higher");
            if (Layout == null) return "";
            if (IsConquestActive) return string.Join(" · ", CampaignMissionBriefings.Get(Run.LevelIndex).Objectives(Russian, true));
            var beat = story ? story.NextRequired : null;
            // A layout whose id is not in PlayableLevelIds gives -1 and never shows the briefing.
            int level = CampaignCatalog.PlayableLevelIds.ToList().IndexOf(Layout.LevelId);
            if (beat != null && level >= 0) return string.Join(" · ", CampaignMissionBriefings.Get(level).Objectives(Russian, false));
            // The rescue target is capped at two: with three rescue points it reads 1/2, and with
            // one point it reads 0/1.
            if (Rescued < Mathf.Min(2, Layout.RescuePoints.Count)) return Text("Закройте разломы и спасите союзников: ", "Close the rifts and rescue allies: ") + Rescued + "/" + Mathf.Min(2, Layout.RescuePoints.Count);
            if (Layout.IsPortalFinale && !portalClosed) return bossDead ? Text("Отключите портальный узел", "Shut down the portal node") : Text("Победите хранителя узла", "Defeat the node guardian");
            return Text("Доберитесь до выхода", "Reach the exit");
        }
    }
}
