/*
 * Saves and loads a campaign level for the session. SaveRun checks the current mode, captures
 * story, rift, NPC resource and hero mission state into Run, then writes it to the current slot or
 * through the portal-successor path. LoadLevel tears down the previous level's actors, props,
 * markers and lighting, and resets counters and flags. It then rebuilds Layout from Run, restores
 * saved progress, and spawns enemies, the boss, props, markers and the team. Heroes are placed on
 * ground found by scanning World cells near a route point, falling back to recovery anchors and
 * finally to spawn. Layout, spawn, Run and the bossDead, portalClosed and activeCheckpoint flags
 * are state shared by every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Campaign;
using Syvotix.Audio;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// Returns true only when a write was confirmed; each mode that must not persist returns
        /// false, and forceWorldCapture is passed on to CapturePersistentHeroMission.
        /// </summary>
        private bool SaveRun(bool forceWorldCapture = false)
        {
            // With dedicated online profile authority, nothing is captured or written locally.
            if (DedicatedOnlineProfileAuthority)
            {
                return false;
            }
            // Blocks a save on the campaign level Run is actually on when
            // RegularHeroOwnersSupported060 fails, reporting HeroMissionSaveError before anything
            // is captured.
            if (Run != null && !IsConquestActive && !CastleActive && !IsCustomMapPreview
                && !IsLocalMatchActive && !IsLocalMatchLobby
                && !MapEditorOpen && !MapEditorLobbyRequested && Layout != null
                && Layout.LevelId == CampaignCatalog.PlayableLevelIds[Run.LevelIndex]
                && !RegularHeroOwnersSupported060())
            {
                MvpSaveStore.ReportRunFailure(HeroMissionSaveError);
                return false;
            }
            // The build-resource mission is captured before the local-match and conquest returns,
            // so those modes still record it.
            CaptureBuildResourceMission();
            if (IsLocalMatchActive || IsLocalMatchLobby)
            {
                return false;
            }
            if (IsConquestActive) return SaveConquestRun();
            // Equipment memory is flushed before the castle, preview and editor checks, so those
            // states flush it even though they return false.
            FlushHeroEquipmentMemory();
            if (CastleActive || IsCustomMapPreview || MapEditorOpen || MapEditorLobbyRequested) return false;
            if (Run == null) return false;
            // The story capture takes the live bossDead and portalClosed flags, which LoadLevel
            // reads back through Run.StoryAt.
            if (story && Layout != null) Run.StoreStory(story.Capture(bossDead, portalClosed));
            if (Layout != null)
            {
                foreach (var portal in heroPortals) if (portal) Run.StoreRift(portal.CaptureState());
            }
            if (Layout != null)
            {
                // The level index comes from the layout's map key rather than Run.LevelIndex and
                // is passed to each pilot's capture.
                int levelIndex = AlphaCampaignMapImporter.IndexForMapKey(Layout.LevelId);
                // Only living pilots under this session contribute; a null result from
                // CapturePersistentResources is skipped.
                foreach (var pilot in PrototypeActor.All.OfType<CivilianPilot>())
                    if (pilot && pilot.Alive && pilot.transform.IsChildOf(transform) &&
                        pilot.CapturePersistentResources(levelIndex) is { } resources)
                        Run.StoreNpcResources(resources);
            }
            // A failed hero mission capture stops before any write, so the data already stored
            // into Run stays only in memory.
            if (!CapturePersistentHeroMission(forceWorldCapture))
            {
                MvpSaveStore.ReportRunFailure(HeroMissionSaveError);
                return false;
            }
            // The portal-successor context replaces the ordinary slot write entirely.
            var saved = HasExplicitPortalSuccessorContext060
                ? TrySaveExplicitPortalSuccessor060()
                : MvpSaveStore.TrySaveRun(Run, CurrentSaveSlot);
            // Side progress is synchronized only after a confirmed write.
            if (saved) SynchronizeCampaignSideProgress();
            // If the portal sink reported a committed write but the save still failed, the message
            // says the continuation is closed; any other failure gets the generic unconfirmed-save
            // message.
            if (!saved)
            {
                // The run stays in memory.
                var reason = (HasExplicitPortalSuccessorContext060 &&
                              (LastPortalSuccessorSaveOutcome060?.SinkReportedCommitted ?? false))
                    ? Text("Sink подтвердил запись; контекст изменился, продолжение закрыто.",
                        "Sink reported a committed write; context changed, continuation closed.")
                    : Text("Не удалось подтвердить сохранение. Забег остаётся в памяти.",
                        "Save was not confirmed. Run remains in memory.");
                Notify(reason);
            }
            else if (!HasExplicitPortalSuccessorContext060
                     && MvpSaveStore.LastError != null) Notify(MvpSaveStore.LastError);
            return saved;
        }

        /// <summary>
        /// Public entry point that saves without forcing a world capture and discards the result.
        /// </summary>
        public void SaveNpcProgress() => SaveRun();

        /// <summary>
        /// Teardown must finish before Layout is rebuilt, and the team is spawned after enemies,
        /// the boss, props and the build-resource mission so that owners and checkpoints see the
        /// full level.
        /// </summary>
        private void LoadLevel()
        {
            BeginOnlineAttempt();
            ResetBuildResourceMission();
            // Conquest uses its own loader after the online attempt and the build-resource reset.
            if (IsConquestActive)
            {
                LoadConquestLevel();
                return;
            }
            ResetSupplyDropCycle();
            ResetLevelEntryCards();
            ResetEditorCheckpointState();
            ResetPersonalMenus();
            ResetSplitCameras();
            ResetDetachedTeamState();
            deployment?.Dispose();
            deployment = null;
            ResetDefeatPresentation(); SetGameplayTimeScale(1f);
            AlphaCableTrap.ClearAll(this);
            ClearLighting();
            // Passing false also starts a new equipment-memory run, because no checkpoint pickups
            // are kept.
            ClearActors(false);
            ClearMarkers();
            ClearEnvironmentProps();
            rescuedPoints.Clear();
            Rescued = Kills = 0;
            activeCheckpoint = -1;
            won = portalClosed = false;
            extractionAt = 0;
            savedAlphaBoss = null;
            // Custom map previews build the editor test world; otherwise the catalog id at
            // Run.LevelIndex is used.
            Layout = IsCustomMapPreview
                ? BuildMapEditorTestWorld()
                // A saved run keeps building its map with its own geometry version.
                : CampaignLevelBuilder.Build(World, CampaignCatalog.PlayableLevelIds[Run.LevelIndex],
                    Run.MapGeometryVersion);
            spawn = Layout.Spawn;
            // PrepareAlphaStory runs first because the backdrop reads preparedStory.EarthBiome.
            PrepareAlphaStory();
            SetGeographyBackdrop(preparedStory.EarthBiome,
                CampaignCatalog.GetRegion(CampaignCatalog.GetLevel(Layout.LevelId).RegionId).EnemyGroup);
            var storyState = Run.StoryAt(Run.LevelIndex);
            // A level without a portal finale counts its boss as dead, so SpawnBoss is skipped. On
            // a finale, the saved story decides both the boss and the portal flags.
            bossDead = !Layout.IsPortalFinale || storyState?.BossDefeated == true;
            portalClosed = Layout.IsPortalFinale && storyState?.NodeClosed == true;
            // Pads the layout to at least two rescue points, at one and two thirds of the width
            // along SafeRoute. For Width 90 with no points, that gives indexes 30 and then 60,
            // each placed 0.9 above its route cell. SafeRoute must therefore reach index
            // Width*2/3.
            while (Layout.RescuePoints.Count < 2)
            {
                var index = Layout.Width * (Layout.RescuePoints.Count + 1) / 3;
                var point = Layout.SafeRoute[index];
                Layout.RescuePoints.Add(new Vector2(index + 0.5f, point.y + 0.9f));
            }
            // Saved rescue ids beyond the current point count are dropped, and Rescued is taken
            // from what remains.
            foreach (var id in Run.RescuedPointIds) if (id < Layout.RescuePoints.Count) rescuedPoints.Add(id);
            Rescued = rescuedPoints.Count;
            if (!IsCustomMapPreview)
            {
                // Heroes awarded in the run are re-added to the profile, which is saved unless the
                // dedicated authority owns it.
                foreach (var id in Run.AwardedHeroIds) profile.Add(id);
                if (!DedicatedOnlineProfileAuthority) MvpSaveStore.SaveProfile(profile);
            }
            SpawnEncounter();
            if (!bossDead) SpawnBoss();
            CreateEnvironmentProps();
            CreateAlphaStory();
            ResetUpgradeArmorBudget();
            SpawnAuthoredBarrels();
            CreateMarkers();
            ApplyMapEditorObjectProperties();
            InitializeBuildResourceMission();
            // A fresh team spawns only when no persistent mission was restored and restoration was
            // not blocked; a blocked restore leaves no team.
            if (!RestorePersistentHeroMission() && !heroMissionRestoreBlocked) SpawnTeam();
            ResolveBuildResourceWeaponOwners();
            // Play starts only with online inputs or at least one live hero; otherwise time scale
            // 0 freezes the level.
            Playing = !heroMissionRestoreBlocked && (OnlineInputs != null || LiveHeroes().Length > 0);
            SetGameplayTimeScale(Playing ? 1f : 0f);
            // The checkpoint is captured after spawning so it includes the team.
            if (!heroMissionRestoreBlocked) CaptureCheckpoint();
            cameraShake = 0f;
            // The camera starts 7 units right of and 2 above spawn, at z -10.
            cameraCenter = new Vector3(spawn.x + 7f, spawn.y + 2f, -10f);
            gameCamera.transform.position = cameraCenter;
            var lightingObject = new GameObject("World pixel lighting"); lightingObject.transform.SetParent(transform, false);
            surfaceLighting = lightingObject.AddComponent<WorldPixelLighting>();
            // The lighting callback reads portalClosed on each call, so closing the portal later
            // changes the lighting.
            surfaceLighting.Initialize(World, gameCamera, Layout, environmentProps.transform, () => !portalClosed);
            // Records device presence for all four slots; revive timers are zeroed only when no
            // hero mission was restored, so restored timers survive.
            for (int slot = 0; slot < 4; slot++) { slotHadDevice[slot] = HasDevice(slot); if (!heroMissionRestored) reviveAt[slot] = 0f; }
            if (!heroMissionRestoreBlocked) Notify(Text(story.Episode.OpeningRu, story.Episode.OpeningEn));
        }
        /// <summary>
        /// A detached slot within Run's player count, or a companion slot, counts as having a
        /// device without checking physical input.
        /// </summary>
        private bool HasDevice(int slot) => ((Run != null && slot < Run.PlayerCount && Run.IsPlayerDetached(slot)) || IsCompanion(slot)) ? true : HasPhysicalDevice(slot);
        private bool HasPhysicalDevice(int slot)
        {
            return MvpInput.HasPlayerDevice(slot);
        }
        private void SpawnEncounter()
        {
            // From level index 6 on, only the Alpha encounter is used. Custom previews run the
            // authored path first and then add the Alpha encounter.
            if (Run.LevelIndex >= 6) { SpawnAlphaEncounter(); return; }
            alphaSpawnFailures.Clear();
            AlphaEnemiesSpawned = AlphaNpcsSpawned = 0;
            var positions = new List<Vector2>(); var slots = new List<MvpEncounterSlot>();
            // The difficulty profile filters authored spawns by index, and ids ending in "-2" are
            // flagged to AddEnemySpawn.
            for (var i = 0; i < Layout.EnemySpawns.Count; i++) if (MvpDifficultyProfile.For(Difficulty).IncludeAuthoredEnemy(i)) { var spawn = Layout.EnemySpawns[i]; AddEnemySpawn(spawn.Position, spawn.EnemyId.EndsWith("-2"), ref positions, ref slots); }
            // The selection depends on the run's encounter seed, level and difficulty, and its
            // entries line up index by index with positions.
            var selected = MvpEncounterSelector.Select(Run.EncounterSeed, Run.LevelIndex, Difficulty, slots);
            // Bruisers are lifted 0.3 units. Each selected name is parsed back into
            // EnemyArchetype, so the selector must return enum names.
            for (var i = 0; i < positions.Count; i++) SpawnEnemy(positions[i] + (selected[i] == nameof(EnemyArchetype.Bruiser) ? Vector2.up * 0.3f : Vector2.zero), (EnemyArchetype)Enum.Parse(typeof(EnemyArchetype), selected[i]));
            if (IsCustomMapPreview) SpawnAlphaEncounter();
        }
        /// <summary>
        /// Negative health and armor keep the archetype defaults. Health must be above zero to
        /// restore, while armor 0 is restored. A null userId gets a unique "enemy:" id, and a
        /// non-negative portalPoint tags the wave origin.
        /// </summary>
        private PrototypeEnemy SpawnEnemy(Vector2 point, EnemyArchetype archetype,
            float health = -1f, float armor = -1f, string userId = null, int portalPoint = -1)
        {
            var enemy = new GameObject("Invader " + archetype);
            enemy.transform.SetParent(transform, false);
            enemy.transform.position = point;
            var invader = enemy.AddComponent<PrototypeEnemy>(); invader.Initialize(this, archetype);
            if (health > 0) invader.RestoreHealth(health);
            if (armor >= 0) invader.RestoreArmor(armor);
            invader.EquipmentUserId = userId ?? $"enemy:{Guid.NewGuid():N}";
            if (portalPoint >= 0) enemy.AddComponent<PortalWaveOrigin>().Point = portalPoint;
            return invader;
        }
        /// <summary>
        /// Each failure is recorded in alphaSpawnFailures and returns without a boss. The body is
        /// spawned half its height plus 0.025 above the feet found by TryAlphaFeet.
        /// </summary>
        private void SpawnBoss(float health = -1f)
        {
            if (!AlphaActorRegistry.TryGet(Layout.BossId, out var boss))
            {
                alphaSpawnFailures.Add($"boss {Layout.BossId}: missing definition"); return;
            }
            var placement = new AlphaActorPlacement { Id = "boss", CatalogId = Layout.BossId, Kind = "Boss", Feet = Layout.BossSpawn - Vector2.up * 0.9f };
            if (!TryAlphaFeet(placement, boss, out var feet, 4))
            {
                alphaSpawnFailures.Add($"boss {Layout.BossId}: no body-sized arena spawn"); return;
            }
            if (!AlphaBossFactory.TrySpawn(this, transform, Layout.BossId, feet + Vector2.up * (boss.Height * 0.5f + 0.025f), out var enemy))
            {
                alphaSpawnFailures.Add($"boss {Layout.BossId}: {AlphaActorRegistry.GetImplementationStatus(Layout.BossId)}"); return;
            }
            enemy.EquipmentUserId = $"boss:{Layout.LevelId}";
            if (health > 0f) enemy.RestoreHealth(health);
            // Saved boss state is applied only when it belongs to the same catalog boss.
            if (savedAlphaBoss != null && savedAlphaBoss.CatalogId == Layout.BossId)
                enemy.BossController.RestoreState(savedAlphaBoss);
            if (story) story.RefreshBossBindings();
            // Boss defeat is routed to BossDefeated through the controller's event.
            enemy.BossController.Defeated += _ => BossDefeated();
        }

        /// <summary>
        /// Slots are spread 0.9 units apart from spawn.x, and the player id is set before equipment
        /// restore and owner resolution.
        /// </summary>
        private PrototypeHeroController SpawnHero(int slot, string heroId)
        {
            var player = new GameObject("Player " + (slot + 1));
            player.transform.SetParent(transform, false);
            player.transform.position = SafePosition(spawn.x + slot * 0.9f);
            var hero = player.AddComponent<PrototypeHeroController>(); hero.Initialize(this, slot, HeroFromId(heroId));
            hero.EquipmentUserId = $"player:{slot}";
            RestoreHeroEquipment(hero);
            ResolveBuildResourceWeaponOwners();
            if (IsCompanion(slot)) player.AddComponent<RuntimeHeroCompanion>().Initialize(this, hero);
            RegisterOnlineParticipantBody(slot, hero);
            return hero;
        }
        /// <summary>
        /// x is clamped to [1, Width-2]. For layouts other than "alpha-geography-1" it is also
        /// rounded to a SafeRoute index: x 12.4 uses route cell 12, placed at (point.x+0.5,
        /// point.y+0.9).
        /// </summary>
        private Vector2 SafePosition(float x)
        {
            var center = new Vector2(Mathf.Clamp(x, 1, World.Width - 2), spawn.y);
            if (Layout.GeometryVersion != "alpha-geography-1" && Layout.SafeRoute != null && Layout.SafeRoute.Count > 0)
            {
                var index = Mathf.Clamp(Mathf.RoundToInt(x), 0, Layout.SafeRoute.Count - 1);
                var point = Layout.SafeRoute[index];
                center = new Vector2(point.x + 0.5f, point.y + 0.9f);
            }
            return SafeStandingNear(center);
        }

        /// <summary>
        /// The last resort returns spawn even when no standing cell was found there.
        /// </summary>
        private Vector2 SafeStandingNear(Vector2 reference)
        {
            if (TryStandingPosition(reference, out var centered)) return centered;
            // If the authored route point is overhanging, use a conservative
            // physical anchor instead of landing a hero in mid-air.
            var anchors = Layout.GeometryVersion == "alpha-geography-1"
                ? Layout.RecoveryAnchors.OrderBy(point => Vector2.Distance(point, reference))
                : Layout.RecoveryAnchors.OrderBy(point => Mathf.Abs(point.x - reference.x));
            foreach (var anchor in anchors)
                if (TryStandingPosition(anchor, out var supported)) return supported;
            return spawn;
        }

        /// <summary>
        /// Scans columns within 7 of the reference, and rows from 8 below to 6 above the cell under
        /// it, for a solid cell with two empty cells above. For reference (10.2, 5.0), ground at
        /// (10,3) gives candidate (10.5, 4.61) with score 0.3 + 0.39*1.4 = 0.846. Strict comparison
        /// keeps the first of equal scores. When nothing qualifies, the result stays the reference
        /// and the method returns false.
        /// </summary>
        private bool TryStandingPosition(Vector2 reference, out Vector2 result)
        {
            result = reference;
            var best = float.PositiveInfinity;
            var referenceX = Mathf.FloorToInt(reference.x);
            var referenceY = Mathf.FloorToInt(reference.y - 1f);
            for (int x = Mathf.Max(1, referenceX - 7); x <= Mathf.Min(World.Width - 2, referenceX + 7); x++)
            {
                for (int y = Mathf.Max(0, referenceY - 8); y <= Mathf.Min(World.Height - 3, referenceY + 6); y++)
                {
                    // The row limit of Height-3 keeps y+2 inside the world.
                    if (!World.IsSolid(x, y) || World.IsSolid(x, y + 1) || World.IsSolid(x, y + 2)) continue;
                    var candidate = new Vector2(x + 0.5f, y + 1.61f);
                    var score = Mathf.Abs(candidate.x - reference.x) + Mathf.Abs(candidate.y - reference.y) * 1.4f;
                    if (score < best) { best = score; result = candidate; }
                }
            }
            return !float.IsPositiveInfinity(best);
        }

        /// <summary>
        /// A slot for which AssignPlayer returns null gets no hero.
        /// </summary>
        private void SpawnTeam()
        {
            for (var slot = 0; slot < PlayerCount; slot++)
            {
                var heroId = Run.AssignPlayer(slot, null);
                if (heroId != null) SpawnHero(slot, heroId);
            }
        }

        /// <summary>
        /// Equipment is captured and flushed before anything is destroyed. When pickups are
        /// preserved, only those in savedPickups survive. Objects are deactivated before Destroy so
        /// that they drop out at once, because Unity defers destruction to the end of the frame.
        /// </summary>
        private void ClearActors(bool preserveCheckpointPickups = false)
        {
            CaptureHeroEquipmentWorld();
            FlushHeroEquipmentMemory(false);
            // With every weapon gone, the next spawn begins a new run of the equipment memory.
            if (!preserveCheckpointPickups) HeroEquipment.BeginRun();
            if (audio) { audio.BeginLevelAudioLifetime(); audio.StopSpeech(); }
            AlphaNpcDecoy.ClearAll(this);
            AlphaHeroAbilities.ClearWorldObjects(World);
            AlphaEnemyBrain.ClearWorldObjects(World);
            foreach (var pickup in RuntimeWeaponPickup.All.ToArray())
                if (pickup && pickup.transform.IsChildOf(transform))
                {
                    if (!preserveCheckpointPickups || !savedPickups.ContainsKey(pickup))
                    { pickup.gameObject.SetActive(false); Destroy(pickup.gameObject); }
                }
            PrototypeCombatVisuals.ClearBodies();
            foreach (var actor in PrototypeActor.All.ToArray())
                if (actor != null) { actor.gameObject.SetActive(false); Destroy(actor.gameObject); }
            foreach (var projectile in FindObjectsByType<PrototypeProjectile>(FindObjectsSortMode.None))
                { var c = (Component)projectile; c.gameObject.SetActive(false); Destroy(c.gameObject); }
        }

        /// <summary>
        /// story and the portal list are cleared even when no props root exists.
        /// </summary>
        private void ClearEnvironmentProps()
        {
            story = null; heroPortals.Clear();
            if (environmentProps == null) return;
            environmentProps.SetActive(false); Destroy(environmentProps); environmentProps = null;
        }
        private void ClearLighting()
        {
            ResetSplitLighting();
            if (!surfaceLighting) return;
            surfaceLighting.Disconnect(); Destroy(surfaceLighting.gameObject); surfaceLighting = null;
        }

        /// <summary>
        /// Rebuilds the props root from scratch. Concealing props become bushes, and kind strings
        /// are parsed with Enum.Parse, which throws on an unknown name. Conquest gets no hero
        /// portals, rift restores or ambushes.
        /// </summary>
        private void CreateEnvironmentProps()
        {
            ClearEnvironmentProps();
            environmentProps = new GameObject("Neighborhood props");
            environmentProps.transform.SetParent(transform, false);
            CreateGeographyEnvironment();
            foreach (var prop in Layout.Props)
                if (prop.ProvidesConcealment) RuntimeEnvironmentProps.Create(World, environmentProps.transform, "bush", prop.Position, prop.Variant);
                else WorldPropVisuals.Create(environmentProps.transform, prop.Kind, prop.Position, prop.Variant, prop.Scale);
            // Finite platforms authored by the Alpha geography already have their
            // runtime roles and are not created again as map hazards.
            foreach (var hazard in Layout.Hazards)
            {
                if (!IsGeographyFinitePlatform(hazard.Id))
                    RuntimeMapHazards.Create(World, environmentProps.transform,
                        new MapHazardDefinition { Kind = (MapHazardKind)Enum.Parse(typeof(MapHazardKind), hazard.Kind), Position = hazard.Position, Size = hazard.Size, Travel = hazard.Travel, Period = hazard.Period, Phase = hazard.Phase }).name = hazard.Id;
            }
            for (var point = 0; !IsConquestActive && point < Layout.RescuePoints.Count; point++)
            {
                var heroPortal = RuntimeHeroPortal.Create(this, environmentProps.transform, point); heroPortals.Add(heroPortal);
                // Enemies saved in each rift state are restored at that rescue point's portal.
                if (Run.RiftAt(point) is { } riftState) foreach (var enemy in riftState.Enemies)
                        RestoreRiftEnemy(enemy, point);
            }
            foreach (var item in Layout.Equipment)
                RuntimeSharedEquipment.Create(World, environmentProps.transform,
                    CatalogEquipmentPlacement.Resolve(World, new SharedEquipmentDefinition
                    {
                        Id = item.Id, CatalogId = item.CatalogId, StyleId = item.StyleId, PaletteId = item.PaletteId,
                        Kind = (SharedEquipmentKind)Enum.Parse(typeof(SharedEquipmentKind), item.Kind),
                        Position = item.Position, Style = item.Style
                    }));
            // The roadside mechanic appears only outside conquest, on levels before index 6 that
            // have equipment.
            if (!IsConquestActive && Layout.Equipment.Count > 0 && Run.LevelIndex < 6)
                SpawnRoadsideMechanic();
            foreach (var item in Layout.Loot)
                RuntimeWeaponPickup.Create(World, environmentProps.transform,
                    (PickupWeaponKind)Enum.Parse(typeof(PickupWeaponKind), item.Kind), item.Position, item.Id);
            // Ambushes sit at quarter widths clamped to [10, Width-10], for Width 80 at x 20, 40
            // and 60. Each is created only where the route top is at least 7, 4.5 below that top,
            // and the middle one is flagged.
            for (var ambush = 0; !IsConquestActive && ambush < 3; ambush++)
            {
                var x = Mathf.Clamp(Layout.Width * (ambush + 1) / 4, 10, Layout.Width - 10);
                var top = Layout.SafeRoute[x].y;
                if (top >= 7) UndergroundAmbush.Create(this, environmentProps.transform, new Vector2(x + 0.5f, top - 4.5f), top, ambush == 1);
            }
        }

        private void ClearMarkers() { foreach (var marker in markers) if (marker != null) { marker.SetActive(false); Destroy(marker); } markers.Clear(); }
        private Transform Marker(string name, Vector2 position) { var marker = new GameObject(name); marker.transform.position = position; markers.Add(marker); return marker.transform; }
        /// <summary>
        /// Checkpoints up to activeCheckpoint are drawn as reached; with -1, none are. Markers sit
        /// 0.9 below each point.
        /// </summary>
        private void CreateMarkers()
        {
            for (var i = 0; i < Layout.Checkpoints.Count; i++)
                MissionPixelVisuals.Checkpoint(Marker("Checkpoint " + i, Layout.Checkpoints[i] - Vector2.up * 0.9f), i <= activeCheckpoint);
            if (Layout.IsPortalFinale) MissionPixelVisuals.Portal(Marker("Portal node", Layout.PortalNodePosition), portalClosed);
            CreateRegionalExitMarker();
        }
        private void RefreshMarkers() { ClearMarkers(); CreateMarkers(); }
        /// <summary>
        /// Live heroes are those alive and passing OnlineParticipation, which decides whether play
        /// starts in LoadLevel.
        /// </summary>
        private PrototypeHeroController[] LiveHeroes() => PrototypeActor.All.OfType<PrototypeHeroController>().Where(h => h.Alive && OnlineParticipation(h)).ToArray();
    }
}
