/*
 * Loads authored campaign maps and their story episodes from JSON text assets in Resources, checks
 * them, and turns them into LevelLayout objects and filled BlockWorlds. Read parses and caches one
 * map document per key and geometry generation. Generate turns that document into a layout, and
 * Build writes the layout's cells into a world between the geography hooks and the rebuild.
 * GetStory loads the matching story episode against a live or freshly generated layout, then
 * rewrites object feet, hazard links and beat feet in place. A separate pure helper works out
 * damage transitions for story devices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;

namespace Syvotix.Campaign {
/// <summary>
/// One palette entry: Symbol is compared as a string with a single map cell character, and
/// MaterialId must name a defined BlockMaterial value.
/// </summary>
[Serializable] public sealed class CampaignMaterialSymbol { public string Symbol; public string MaterialId; }
public static class AlphaCampaignMapImporter {
    /// <summary>
    /// Holds parsed documents keyed by map key plus "@" and the geometry revision; entries are
    /// never removed, so a document is parsed at most once per key and revision.
    /// </summary>
    static readonly Dictionary<string, AlphaMapDocument> Cache = new Dictionary<string, AlphaMapDocument>();
    /// <summary>
    /// Maps indices 0 to 68 onto keys for 23 regions with three maps each; for example index 4
    /// gives region 4/3+1 = 2 and map 4%3+1 = 2, so "R02.02".
    /// </summary>
    public static string MapKeyForIndex(int index) { if (index < 0 || index >= 69) throw new ArgumentOutOfRangeException("index"); return "R" + (index/3 + 1).ToString("00") + "." + (index%3 + 1).ToString("00"); }
    /// <summary>
    /// Inverse of MapKeyForIndex: the key must be exactly six characters shaped "Rnn.nn", with
    /// region 1 to 23 and map 1 to 3, so "R02.02" gives (2-1)*3 + 2-1 = 4; anything else throws
    /// instead of returning a sentinel.
    /// </summary>
    public static int IndexForMapKey(string key) { int region; if (key == null || key.Length != 6 || key[0] != 'R' || key[3] != '.' || !int.TryParse(key.Substring(1,2),out region) || !int.TryParse(key.Substring(4,2),out int map) || region < 1 || region > 23 || map < 1 || map > 3) throw new ArgumentException("Invalid campaign map key: " + key); return (region - 1) * 3 + map - 1; }
    /// <summary>
    /// Checks only the current-generation folder, so a map that exists only under the legacy folder
    /// reports false.
    /// </summary>
    public static bool HasAuthored(string key) => Resources.Load<TextAsset>("AlphaCampaign/" + key) != null;
    // Cached per map and geometry generation, so one generation's document is never
    // served for the other.
    static AlphaMapDocument Read(string key, string revision = null) {
        // A null revision shares its cache entry with an explicit "alpha-geography-1", so both
        // read from the same folder.
        string cacheKey = key + "@" + (revision ?? "alpha-geography-1");
        if (Cache.TryGetValue(cacheKey, out AlphaMapDocument cached)) return cached;
        // Only the exact "legacy034" revision selects the legacy folder; any other value reads the
        // current folder but still gets its own cache entry.
        string folder = revision == "legacy034" ? "AlphaCampaignLegacy034/" : "AlphaCampaign/";
        TextAsset asset = Resources.Load<TextAsset>(folder + key); if (asset == null) throw new InvalidOperationException("Missing authored alpha map " + key);
        AlphaMapDocument document = JsonUtility.FromJson<AlphaMapDocument>(asset.text);
        // The document must name the requested key, have one row per Height and hold a route of at
        // least two points; Generate depends on that route for its per-column lookup and length
        // sums.
        if (document == null || document.MapKey != key || document.Rows == null || document.Rows.Length != document.Height || document.Route == null || document.Route.Length < 2) throw new InvalidOperationException("Malformed alpha map " + key);
        // Each row must be exactly Width characters, so Generate can index Rows[y][x] without
        // bounds checks.
        foreach (string row in document.Rows) if (row == null || row.Length != document.Width) throw new InvalidOperationException("Wrong row width " + key);
        // Only documents that pass every check reach the cache, so a malformed asset throws again
        // on every call.
        Cache[cacheKey] = document; return document;
    }
    /// <summary>
    /// The episode is parsed fresh on each call, but a liveLayout passed in is changed: hazards
    /// without ids get generated ids.
    /// </summary>
    public static AlphaStoryEpisode GetStory(string key, LevelLayout liveLayout = null) {
        int index = IndexForMapKey(key);
        // Read the story for the same geometry generation the layout uses.
        TextAsset asset = Resources.Load<TextAsset>((liveLayout != null && liveLayout.GeometryVersion == "legacy034" ? "AlphaStoryLegacy034/" : "AlphaStory/") + key);
        if (asset == null) throw new InvalidOperationException("Missing typed story " + key);
        AlphaStoryEpisode episode = JsonUtility.FromJson<AlphaStoryEpisode>(asset.text);
        // Without a live layout, one is built with CampaignLevelBuilder.Generate only to resolve
        // positions and ids for this call.
        LevelLayout layout = liveLayout ?? CampaignLevelBuilder.Generate(key);
        if (layout.LevelId != key) throw new ArgumentException("Story/layout identity mismatch: " + key);
        // Unnamed hazards get stable ids derived from the map key.
        for (int h = 0; h < layout.Hazards.Count; h++) if (string.IsNullOrEmpty(layout.Hazards[h].Id)) layout.Hazards[h].Id = key + ".hazard." + h;
        foreach (AlphaStoryObject story in episode.Objects ?? Array.Empty<AlphaStoryObject>()) {
            // Early maps on another geometry generation re-anchor each story object to the
            // supported route floor nearest its route fraction, away from recovery and
            // rescue markers.
            if (index < 6 && layout.GeometryVersion != "alpha-geography-1") {
                // The target column comes from the route fraction, clamped to keep a 12-column
                // margin on the left and 18 on the right; for Width 200, fraction 0.5 gives 100
                // and fraction 0.99 clamps to 182.
                int sx = Mathf.Clamp(Mathf.RoundToInt(layout.Width * story.RouteFraction), 12, layout.Width - 18);
                Vector2 supported = Vector2.zero; float best = float.MaxValue;
                foreach (Vector2Int c in layout.SafeRoute) {
                    // Skips columns outside the margins and any column not strictly closer than
                    // the best so far, so on ties the earliest SafeRoute cell wins.
                    if (c.x < 12 || c.x >= layout.Width - 18 || Mathf.Abs(c.x - sx) >= best) continue;
                    Vector2 cand = new Vector2(c.x + 0.5f, c.y);
                    bool blocked = false;
                    // A candidate within 4 units horizontally of any recovery anchor or rescue
                    // point is rejected, whatever its height.
                    foreach (Vector2 a in layout.RecoveryAnchors) if (Mathf.Abs(a.x - cand.x) < 4f) blocked = true;
                    foreach (Vector2 r in layout.RescuePoints) if (Mathf.Abs(r.x - cand.x) < 4f) blocked = true;
                    // A valid floor cell is air with air above and a non-air cell below, so the
                    // object stands on solid ground.
                    if (blocked || layout.At(c.x, c.y) != BlockMaterial.Empty || layout.At(c.x, c.y + 1) != BlockMaterial.Empty || layout.At(c.x, c.y - 1) == BlockMaterial.Empty) continue;
                    // Story feet are centred horizontally in the cell and sit at the cell's y.
                    supported = cand; best = Mathf.Abs(c.x - sx);
                }
                // best is still float.MaxValue only when no column passed every test, which is
                // treated as an authoring error.
                if (best == float.MaxValue) throw new InvalidOperationException("No valid story object floor: " + story.Id);
                story.Feet = supported;
            }
        }
        // Early-map mechanisms link to a fixed authored hazard, which must still be of the expected kind.
        if (index < 6) {
            // h is the index into layout.Hazards, kind is the story object Appearance to link, and
            // hazardKind is the Kind that hazard must still have; keys not listed leave h at -1
            // and link nothing.
            string kind = null; string hazardKind = null; int h = -1;
            if (key == "R01.02") { kind = "valve"; hazardKind = "Steam"; h = 1; }
            if (key == "R01.03") { kind = "valve"; hazardKind = "Steam"; h = 2; }
            if (key == "R02.01") { kind = "sorter"; hazardKind = "Fan"; h = 2; }
            if (key == "R02.02") { kind = "drain_valve"; hazardKind = "ChemicalDrip"; h = 0; }
            if (key == "R02.03") { kind = "capsule_battery"; hazardKind = "Steam"; h = 3; }
            // Throws when the layout has too few hazards or the indexed hazard's Kind has changed,
            // so a reordered hazard list cannot link the wrong hazard without notice.
            if (h >= 0 && (h >= layout.Hazards.Count || layout.Hazards[h].Kind != hazardKind)) throw new InvalidOperationException("Authored mechanism hazard changed: " + key);
            // Every object whose Appearance equals kind is linked, replacing any authored
            // LinkedHazardIds with the single hazard id; that id is already filled in by the
            // naming loop if it was empty.
            foreach (AlphaStoryObject story in episode.Objects ?? Array.Empty<AlphaStoryObject>())
                if (h >= 0 && story.Appearance == kind) story.LinkedHazardIds = new[] { layout.Hazards[h].Id };
        }
        // Beats resolve their feet from the live markers ("node", "boss", "exit",
        // "rescue:N") or from the targeted story object's feet.
        foreach (AlphaStoryBeat beat in episode.Beats ?? Array.Empty<AlphaStoryBeat>()) {
            // Live markers are in living-feet space, so they are shifted down 0.9 to match the
            // story's feet space.
            if (beat.TargetId == "node") beat.Feet = ToLegacyFeet(layout.PortalNodePosition);
            else if (beat.TargetId == "boss") beat.Feet = ToLegacyFeet(layout.BossSpawn);
            else if (beat.TargetId == "exit") beat.Feet = ToLegacyFeet(layout.Exit);
            // N is an ordinal into the rescue points; an unknown ordinal is authoring corruption.
            else if (beat.TargetId != null && beat.TargetId.StartsWith("rescue:", StringComparison.Ordinal)) {
                // The text after "rescue:" is parsed as an integer, so "rescue:1" selects
                // RescuePoints[1]; negative, non-numeric or out-of-range ordinals throw.
                if (!int.TryParse(beat.TargetId.Substring(7), out int ordinal) || ordinal < 0 || ordinal >= layout.RescuePoints.Count)
                    throw new InvalidOperationException("Unknown rescue marker " + beat.TargetId + " in " + key);
                beat.Feet = ToLegacyFeet(layout.RescuePoints[ordinal]);
            }
            else foreach (AlphaStoryObject story in episode.Objects ?? Array.Empty<AlphaStoryObject>())
                if (story.Id == beat.TargetId) { beat.Feet = story.Feet; break; }
        }
        // A boss switch must name the boss valve, optionally with index 0, 1 or 2.
        foreach (AlphaStoryObject story in episode.Objects ?? Array.Empty<AlphaStoryObject>()) {
            if (string.IsNullOrEmpty(story.LinkedBossSwitchId)) continue;
            // For BossId "X" the accepted values are "X.valve", "X.valve.0", "X.valve.1" and
            // "X.valve.2"; a layout with no boss rejects every non-empty switch link.
            string exact = layout.BossId + ".valve"; bool okGate = !string.IsNullOrEmpty(layout.BossId) &&
                (story.LinkedBossSwitchId == exact || story.LinkedBossSwitchId == exact + ".0" || story.LinkedBossSwitchId == exact + ".1" || story.LinkedBossSwitchId == exact + ".2");
            if (!okGate) throw new InvalidOperationException("Wrong authored boss mechanism: " + story.Id);
        }
        return episode;
    }
    // Early maps on the legacy generation carry no placements.
    public static IReadOnlyList<AlphaActorPlacement> GetPlacements(string key, string revision = null) => revision == "legacy034" && IndexForMapKey(key) < 6 ? Array.Empty<AlphaActorPlacement>() : (Read(key, revision).Placements ?? Array.Empty<AlphaActorPlacement>());
    /// <summary>
    /// Always reads the current generation, and returns no warnings for maps without an authored
    /// asset instead of throwing.
    /// </summary>
    public static IReadOnlyList<string> GetPlacementWarnings(string key) => !HasAuthored(key) ? Array.Empty<string>() : (Read(key).PlacementExceptions ?? Array.Empty<string>());
    // Unknown symbols are corruption: never coerce them to air.
    public static BlockMaterial DecodeMaterial(char symbol) {
        // The fixed alphabet has no default case, so every other character falls through to the
        // throw.
        switch (symbol) { case '.': return BlockMaterial.Empty; case '#': return BlockMaterial.Dirt; case 'S': return BlockMaterial.Snow; case 'W': return BlockMaterial.Wood; case 'M': return BlockMaterial.Metal; case 'G': return BlockMaterial.Glass; case 'B': return BlockMaterial.Bedrock; }
        throw new InvalidOperationException("Unknown alpha cell material " + symbol);
    }
    // Maps may declare their own symbol palette; without one the fixed alphabet applies.
    public static BlockMaterial DecodeMaterial(char symbol, CampaignMaterialSymbol[] palette) {
        if (palette == null) return DecodeMaterial(symbol);
        // Palette entries are scanned in order and the first whose Symbol equals the character
        // wins; null entries are skipped.
        foreach (CampaignMaterialSymbol s in palette) if (s != null && s.Symbol == symbol.ToString()) {
            // Enum.TryParse also accepts numeric strings, so IsDefined is needed to reject numbers
            // that name no BlockMaterial value.
            if (!Enum.TryParse(s.MaterialId, out BlockMaterial m) || !Enum.IsDefined(typeof(BlockMaterial), m)) throw new InvalidOperationException("Unsupported authored material " + s.MaterialId);
            return m;
        }
        throw new InvalidOperationException("Unknown authored symbol " + symbol);
    }
    public static LevelLayout Generate(string key) => Generate(key, null);
    /// <summary>
    /// Takes the map document from Read with the same revision, and the boss, objective and finale
    /// flag from the catalog entry, which must exist for the key.
    /// </summary>
    public static LevelLayout Generate(string key, string revision) {
        AlphaMapDocument doc = Read(key, revision); LevelDefinition def = CampaignCatalog.GetLevel(key);
        // Blocks and RequiresSupport are row-major with index y*Width+x, the same indexing that At
        // and Build use.
        LevelLayout result = new LevelLayout { LevelId=key, Width=doc.Width, Height=doc.Height, BossId=def.BossId, Objective=def.Objective, IsPortalFinale=!string.IsNullOrEmpty(def.BossId), Blocks=new BlockMaterial[doc.Width*doc.Height], RequiresSupport=new bool[doc.Width*doc.Height] };
        // Row 0 is y = 0. Bottom-row cells, air and bedrock never require support.
        for (int y=0;y<doc.Height;y++) for (int x=0;x<doc.Width;x++) { int i=y*doc.Width+x; BlockMaterial m=DecodeMaterial(doc.Rows[y][x], doc.MaterialSymbols); result.Blocks[i]=m; result.RequiresSupport[i]=m!=BlockMaterial.Empty && m!=BlockMaterial.Bedrock && y>0; }
        // A missing geometry version falls back to the requested legacy revision.
        result.GeometryVersion = doc.GeometryVersion ?? (revision == "legacy034" ? revision : null);
        result.GeometryFingerprint = doc.GeometryFingerprint;
        result.RegionalPaletteId = doc.RegionalPaletteId;
        result.RouteKind = doc.RouteKind;
        // Missing arrays become empty arrays, so layout consumers need no null checks;
        // Environment, RegionTransition and LiquidBudget are copied as they are and may be null.
        result.ModulePlacements = doc.ModulePlacements ?? Array.Empty<CampaignModulePlacement>();
        result.Environment = doc.Environment;
        result.RegionTransition = doc.RegionTransition;
        result.Sections = doc.Sections ?? Array.Empty<CampaignSection>();
        result.RouteConnections = doc.RouteConnections ?? Array.Empty<CampaignRouteConnection>();
        result.Elevators = doc.Elevators ?? Array.Empty<CampaignElevatorDefinition>();
        result.Transports = doc.Transports ?? Array.Empty<CampaignTransportDefinition>();
        result.LiftBreakers = doc.LiftBreakers ?? Array.Empty<CampaignLiftBreakerDefinition>();
        result.Platforms = doc.Platforms ?? Array.Empty<CampaignPlatformDefinition>();
        result.FoundationAnchors = doc.FoundationAnchors ?? Array.Empty<Vector2Int>();
        result.LiquidReservoirs = doc.LiquidReservoirs ?? Array.Empty<Syvotix.World.LiquidReservoirDefinition>();
        result.LiquidSources = doc.LiquidSources ?? Array.Empty<Syvotix.World.LiquidSourceDefinition>();
        result.LiquidDrains = doc.LiquidDrains ?? Array.Empty<Syvotix.World.LiquidDrainDefinition>();
        result.LiquidBudget = doc.LiquidBudget;
        // Document feet are moved up 0.9 into living-feet space; ToLegacyFeet reverses this.
        result.Spawn = ToLivingFeet(doc.SpawnFeet); result.Exit = ToLivingFeet(doc.ExitFeet); result.BossSpawn = ToLivingFeet(doc.BossFeet); result.PortalNodePosition = ToLivingFeet(doc.NodeFeet);
        foreach (Vector2 v in doc.CheckpointFeet ?? Array.Empty<Vector2>()) result.Checkpoints.Add(ToLivingFeet(v));
        foreach (Vector2 v in doc.RecoveryFeet ?? Array.Empty<Vector2>()) result.RecoveryAnchors.Add(ToLivingFeet(v));
        foreach (Vector2 v in doc.RescueFeet ?? Array.Empty<Vector2>()) result.RescuePoints.Add(ToLivingFeet(v));
        result.RescueHeroIds.AddRange(doc.RescueHeroIds ?? Array.Empty<string>());
        // SafeRoute gets one point per column, using the y of the route point nearest in x, with
        // ties keeping the earlier point. With route (0,5),(10,8), columns 0 to 5 take y 5 and
        // columns 6 to 10 take y 8.
        for (int x=0;x<doc.Width;x++) { int best=1, delta=int.MaxValue; foreach (Vector2Int p in doc.Route) if (Math.Abs(p.x-x)<delta) { delta=Math.Abs(p.x-x); best=p.y; } result.SafeRoute.Add(new Vector2Int(x,best)); }
        // When the document has no route list, its single route becomes one route with id key +
        // ".initial-main".
        if (doc.Routes != null && doc.Routes.Length > 0) result.AuthoredRoutes.AddRange(doc.Routes);
        else { var fallback = new AuthoredRoute { Id=key+".initial-main" }; fallback.Cells.AddRange(doc.Route); result.AuthoredRoutes.Add(fallback); }
        // SafeRouteLength sums the Euclidean steps between consecutive route points, and
        // Verticality is the route's height span; for (0,5),(10,8) the length is about 10.44 and
        // the verticality is 3.
        int min=int.MaxValue,max=0; for (int i=0;i<doc.Route.Length;i++) { min=Math.Min(min,doc.Route[i].y); max=Math.Max(max,doc.Route[i].y); if (i>0) result.SafeRouteLength+=Vector2Int.Distance(doc.Route[i-1],doc.Route[i]); }
        result.Verticality=max-min;
        // Only placements of Kind "Enemy" become enemy spawns; other placement kinds are not
        // copied into the layout.
        foreach (AlphaActorPlacement p in doc.Placements ?? Array.Empty<AlphaActorPlacement>()) if (p.Kind=="Enemy") result.EnemySpawns.Add(new EnemySpawn(ToLivingFeet(p.Feet),p.CatalogId));
        result.Props.AddRange(doc.Props ?? Array.Empty<LevelProp>()); result.Hazards.AddRange(doc.Hazards ?? Array.Empty<LevelHazard>()); result.Lights.AddRange(doc.Lights ?? Array.Empty<LevelLight>()); result.LightingZones.AddRange(doc.LightingZones ?? Array.Empty<LevelLightingZone>()); result.Equipment.AddRange(doc.Equipment ?? Array.Empty<LevelEquipment>()); result.Loot.AddRange(doc.Loot ?? Array.Empty<LevelLoot>()); result.BarrelPositions.AddRange(doc.Barrels ?? Array.Empty<Vector2>());
        // The floor of 1 avoids division by zero; 2 enemies over a 10.44 route give about 19.2.
        result.EnemiesPer100RouteCells=100f*result.EnemySpawns.Count/Mathf.Max(1f,result.SafeRouteLength);
        // Records one interval per checkpoint: the horizontal distance from the spawn to the first
        // checkpoint, then between consecutive checkpoints in list order.
        float prev=result.Spawn.x; foreach (Vector2 cp in result.Checkpoints) { result.CheckpointRouteIntervals.Add(Mathf.Abs(cp.x-prev)); prev=cp.x; }
        return result;
    }
    /// <summary>
    /// Cells are written before ApplyBeforeRebuild, the world is rebuilt, and only then does
    /// ApplyAfterRebuild run. Air cells are skipped after Configure. Only the current generation is
    /// used.
    /// </summary>
    public static LevelLayout Build(BlockWorld world, string key) { if (world==null) throw new ArgumentNullException("world"); LevelLayout l=Generate(key); world.Configure(l.Width,l.Height); for (int y=0;y<l.Height;y++) for(int x=0;x<l.Width;x++){ int i=y*l.Width+x; if(l.Blocks[i]!=BlockMaterial.Empty) world.SetCell(x,y,l.Blocks[i],l.RequiresSupport[i]); } CampaignGeography.ApplyBeforeRebuild(world,l); world.Rebuild(); CampaignGeography.ApplyAfterRebuild(world,l); return l; }
    /// <summary>
    /// Living feet sit 0.9 above document feet; this pair converts between the two spaces.
    /// </summary>
    internal static Vector2 ToLegacyFeet(Vector2 legacy) => legacy - Vector2.up * 0.9f;
    internal static Vector2 ToLivingFeet(Vector2 feet) => feet + Vector2.up * 0.9f;
}

// Pure damage transition for authored story devices: destroy props always take damage,
// use switches only while their authored health is positive.
public static class AuthoredStoryDeviceDamage {
    public static bool CanTakeDamage(AlphaStoryObject record) => record != null && (record.Kind == "DestroyProp" || (record.Kind == "UseSwitch" && record.Health > 0));
    public static bool IsDestroyed(AlphaStoryObject record, float health) => CanTakeDamage(record) && float.IsFinite(health) && health <= 0f;
    /// <summary>
    /// Outcome of one Apply call: Applied tells whether damage changed anything, Health is the new
    /// value, and CompletionTrigger names the record kind only on the hit that destroys it.
    /// </summary>
    public readonly struct Result {
        public readonly bool Applied;
        public readonly bool Destroyed;
        public readonly bool Used;
        public readonly float Health;
        public readonly string CompletionTrigger;
        public Result(bool applied, bool destroyed, bool used, float health, string trigger) { Applied = applied; Destroyed = destroyed; Used = used; Health = health; CompletionTrigger = trigger; }
    }
    /// <summary>
    /// Health must be finite and non-negative or the call throws. A DestroyProp at 10 health taking
    /// 4 damage returns applied, health 6 and no trigger; taking 15 clamps health to 0, sets
    /// destroyed and returns "DestroyProp".
    /// </summary>
    public static Result Apply(AlphaStoryObject record, float health, bool used, float damage) {
        if (record == null) throw new ArgumentNullException(nameof(record));
        if (!float.IsFinite(health) || health < 0f) throw new ArgumentException("Invalid story device health", nameof(health));
        bool wasDestroyed = IsDestroyed(record, health);
        // Records that cannot take damage, records already destroyed, and non-finite or
        // non-positive damage leave the state unchanged and report Applied false.
        if (!CanTakeDamage(record) || wasDestroyed || !float.IsFinite(damage) || damage <= 0f) return new Result(false, wasDestroyed, used, health, null);
        float next = Math.Max(0f, health - damage);
        bool destroyed = next <= 0f;
        bool uses = record.Kind == "UseSwitch";
        // A UseSwitch destroyed by damage counts as used, and a used flag that was already set
        // stays set.
        return new Result(true, destroyed, used || (destroyed && uses), next, destroyed ? (uses ? "UseSwitch" : "DestroyProp") : null);
    }
}
}
