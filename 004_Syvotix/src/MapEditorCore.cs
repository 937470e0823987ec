/*
 * Checks a custom map document and its source campaign map, collecting issues that each carry an
 * error flag, a code, Russian and English text and an optional position. Validate runs structural
 * checks first and returns early on faults that would make later checks unreliable. It then runs
 * ValidateObjects and MapEditorAuthoring.Validate, and only if no error has been recorded does it
 * go on to the support flood fill and, optionally, the route search. The route search runs a
 * breadth-first search over standing cells, where Edge tests walks, drops, ladder climbs and jump
 * arcs by sampling ClearBody along each path. The file also declares data shapes for legacy map
 * payloads and a storage backend whose members all report failure or throw
 * PlatformNotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public static class MapEditorValidation
    {
        /// <summary>
        /// Rejects NaN and both infinities so bounds comparisons later are not fooled by values
        /// that compare false against every limit.
        /// </summary>
        private static bool Finite(float value) => !float.IsNaN(value) && !float.IsInfinity(value);
        private static bool Finite(Vector2 point) => Finite(point.x) && Finite(point.y);

        /// <summary>
        /// Tests whether a 0.625 by 1.1875 body, centred horizontally on x with its bottom at feet,
        /// fits inside the map and overlaps no blocking cell. With allowBreach set, non-empty cells
        /// pass only when their material has positive health, so the body may pass through
        /// breakable terrain but never through cells with zero or negative health.
        /// </summary>
        public static bool ClearBody(LevelLayout layout, double x, double feet, bool allowBreach)
        {
            double width = 0.625, height = 1.1875;
            if (x - width / 2 < 0 || x + width / 2 > layout.Width || feet < 0 || feet + height > layout.Height) return false;
            // The 0.001 nudges stop a body edge lying exactly on a cell boundary from counting the
            // next cell. For x = 2.5 the span is 2.1875 to 2.8125, so only column 2 is tested, and
            // feet = 1 covers rows 1 to floor(2.1865) = 2.
            for (int col = (int)Math.Floor(x - width / 2 + 0.001); col <= (int)Math.Floor(x + width / 2 - 0.001); col++)
                for (int row = (int)Math.Floor(feet + 0.001); row <= (int)Math.Floor(feet + height - 0.001); row++)
                {
                    var material = layout.At(col, row);
                    if (material != BlockMaterial.Empty && (!allowBreach || BlockMaterials.Health(material) <= 0f)) return false;
                }
            return true;
        }

        /// <summary>
        /// Returns every issue found, in check order. Passing routes = false skips only the route
        /// search; all other checks still run.
        /// </summary>
        public static List<MapEditorIssue> Validate(MapEditorDocument document, bool routes = true)
        {
            var issues = new List<MapEditorIssue>();
            // Every check reports through this helper, which sets HasPosition from whether a point
            // was given and stores Vector2.zero when it was not.
            void Add(bool error, string code, string ru, string en, Vector2? point = null) => issues.Add(new MapEditorIssue
            {
                Error = error,
                Code = code,
                MessageRu = ru,
                MessageEn = en,
                HasPosition = point.HasValue,
                Position = point ?? Vector2.zero
            });

            // With no document or layout nothing else can be checked, so this is the only issue
            // returned.
            if (document == null || document.Layout == null) { Add(true, "document", "Нет данных карты.", "Map data is missing."); return issues; }
            if (document.SchemaVersion != 3) Add(true, "schema", "Версия карты не поддерживается.", "Map version is unsupported.");
            // Both lookups serve only as existence tests: their results are discarded and any
            // exception from either one becomes the single "source" error.
            try
            {
                AlphaCampaignMapImporter.IndexForMapKey(document.SourceMapId);
                CampaignCatalog.GetLevel(document.SourceMapId);
            }
            catch (Exception)
            {
                Add(true, "source", "Исходная карта отсутствует в каталоге.", "Source map is not in the campaign catalog.");
            }
            // Only copies are held to the identity rule: the ID must parse as a GUID in the
            // 32-hex-digit "N" format, and the name must be non-blank and at most 100 characters.
            if (!document.Original)
            {
                if (!Guid.TryParseExact(document.MapId, "N", out _) || string.IsNullOrWhiteSpace(document.Name) || document.Name.Length > 100)
                    Add(true, "identity", "Нужны действительный ID копии и название до 100 символов.", "Copy needs a valid ID and a name of at most 100 characters.");
            }

            var layout = document.Layout;
            // Bad dimensions end validation here, because the grid length check and every index
            // computed later depend on Width and Height.
            if (layout.Width < 8 || layout.Height < 4 || layout.Width > 512 || layout.Height > 192)
            {
                Add(true, "dimensions", "Размер карты выходит за допустимые пределы 8–512 × 4–192.", "Map dimensions exceed 8–512 by 4–192.");
                return issues;
            }
            int count = layout.Width * layout.Height;
            if (layout.Blocks == null || layout.RequiresSupport == null || layout.Blocks.Length != count || layout.RequiresSupport.Length != count)
            {
                Add(true, "grid", "Длина сетки или данных опоры неверна.", "Grid or support data length is invalid.");
                return issues;
            }
            // A mismatch is recorded but validation goes on, since the grid itself is still
            // usable.
            if (layout.LevelId != document.SourceMapId)
                Add(true, "source-identity", "ID геометрии не совпадает с исходной картой.", "Layout identity differs from its source map.");

            // Counts are made in a single pass over the grid. If the loop breaks early, they cover
            // only the cells read so far.
            int solid = 0, breakable = 0;
            for (int i = 0; i < count; i++)
            {
                var material = layout.Blocks[i];
                // Only the first unknown material is reported, at the centre of its cell. For
                // index 13 in a width-8 grid that is column 5, row 1, so the point is (5.5, 1.5).
                if (!Enum.IsDefined(typeof(BlockMaterial), material))
                {
                    Add(true, "material", "Неизвестный материал клетки.", "Unknown cell material.", new Vector2(i % layout.Width + 0.5f, i / layout.Width + 0.5f));
                    break;
                }
                if (material != BlockMaterial.Empty) solid++;
                if (BlockMaterials.Health(material) > 0f) breakable++;
                // A support flag is only meaningful on a block that can fall. Only the first bad
                // flag is reported.
                if (layout.RequiresSupport[i] && (material == BlockMaterial.Empty || material == BlockMaterial.Bedrock))
                {
                    Add(true, "support-data", "Пустая клетка или коренная порода не могут требовать опору.", "Empty cells and bedrock cannot require support.");
                    break;
                }
            }

            // All later checks enumerate these collections without null checks, so any missing one
            // stops validation.
            if (layout.Checkpoints == null || layout.RescuePoints == null || layout.RescueHeroIds == null || layout.SafeRoute == null ||
                layout.RecoveryAnchors == null || layout.EnemySpawns == null || layout.Props == null || layout.Hazards == null ||
                layout.Lights == null || layout.LightingZones == null || layout.Equipment == null || layout.Loot == null ||
                layout.BarrelPositions == null || layout.AuthoredRoutes == null || layout.CheckpointRouteIntervals == null)
            {
                Add(true, "collections", "Отсутствуют данные объектов или маркеров.", "Object or marker data is missing.");
                return issues;
            }
            if (layout.RescuePoints.Count < 2 || layout.RescueHeroIds.Count != layout.RescuePoints.Count)
                Add(true, "rescues", "Нужны минимум два спасения и совпадающие ID героев.", "At least two rescues and matching hero IDs are required.");
            // Null or empty hero IDs are accepted. Any other ID must match a hero in
            // HeroCatalog.Prototype by exact equality.
            if (layout.RescueHeroIds.Any(id => !string.IsNullOrEmpty(id) && !HeroCatalog.Prototype.Any(hero => hero.Id == id)))
                Add(true, "rescue-hero", "Спасение ссылается на неизвестного героя.", "Rescue references an unknown hero.");
            // Placements may be null and then count as zero. Going past 4096 in total stops
            // validation before any per-object work is done.
            if (layout.Props.Count + layout.Hazards.Count + layout.Lights.Count + layout.LightingZones.Count + layout.Equipment.Count +
                layout.Loot.Count + layout.EnemySpawns.Count + layout.BarrelPositions.Count + layout.Checkpoints.Count + layout.RescuePoints.Count +
                (document.Placements?.Length ?? 0) > 4096)
            {
                Add(true, "object-budget", "Превышен предел 4096 объектов.", "The 4096-object limit is exceeded.");
                return issues;
            }

            foreach (var marker in MapEditorDocuments.Markers(document))
            {
                // Marker positions sit 0.9 above the feet. Bounds then require the feet to be at
                // least 0.4 from each side, at row 1 or higher, and low enough that the 1.1875
                // body stays below the top edge.
                Vector2 feet = marker.Position - Vector2.up * 0.9f;
                if (!Finite(marker.Position) || feet.x < 0.4f || feet.x >= layout.Width - 0.4f ||
                    feet.y < 1 || feet.y + 1.1875 >= layout.Height)
                    Add(true, "marker-bounds", "Маркер вне границ: " + marker.Id, "Marker outside map bounds: " + marker.Id, marker.Position);
                else
                {
                    // Blocked terrain and a missing floor are errors only for Spawn markers; for
                    // every other kind of marker they are warnings.
                    if (!ClearBody(layout, feet.x, feet.y, false))
                        Add(marker.Kind == MapEditorMarkerKind.Spawn, "marker-blocked", "Маркер перекрыт блоками: " + marker.Id, "Terrain blocks marker: " + marker.Id, marker.Position);
                    int floorColumn = Mathf.FloorToInt(feet.x);
                    // Sampling 0.05 below the feet reads the cell directly beneath the body, even
                    // when the feet rest exactly on a row boundary.
                    int floorRow = Mathf.FloorToInt(feet.y - 0.05f);
                    if (layout.At(floorColumn, floorRow) == BlockMaterial.Empty)
                        Add(marker.Kind == MapEditorMarkerKind.Spawn, "marker-floor", "Нет пола под маркером: " + marker.Id, "Marker has no supporting floor: " + marker.Id, marker.Position);
                }
            }
            // This is a warning only. With 200 solid cells, at least 30 must have positive health
            // to avoid it.
            if (solid == 0 || breakable < solid * 0.15)
                Add(false, "matter", "Мало разрушаемой материи: проверьте бой и альтернативные пути.", "Little destructible matter: test combat and alternative routes.");

            ValidateObjects(document, Add);
            MapEditorAuthoring.Validate(document, issues);
            // The support and route searches run only when no error has been recorded so far,
            // including errors appended by MapEditorAuthoring.Validate.
            if (issues.Any(issue => issue.Error)) return issues;
            FindUnsupported(layout, Add);
            if (routes) ValidateRoutes(document, Add);
            return issues;
        }

        /// <summary>
        /// Seen is indexed row * Width + column by the feet cell. Truncated records that the search
        /// stopped at its node budget.
        /// </summary>
        sealed class Reachability { public bool[] Seen; public bool Truncated; }

        /// <summary>
        /// Reports each bad object as an error at its position when it has one. Within is
        /// half-open, so a point exactly on Width or Height counts as outside.
        /// </summary>
        private static void ValidateObjects(MapEditorDocument document, Action<bool, string, string, string, Vector2?> add)
        {
            var layout = document.Layout;
            bool Within(Vector2 point) => Finite(point) && point.x >= 0 && point.y >= 0 && point.x < layout.Width && point.y < layout.Height;
            var actors = new HashSet<string>(StringComparer.Ordinal);
            foreach (var actor in document.Placements ?? Array.Empty<AlphaActorPlacement>())
            {
                // Actor IDs must be unique under ordinal comparison. The Kind must be exactly
                // "Enemy", "Npc" or "NPC", and the registry entry must exist and be RuntimeReady.
                if (actor == null || string.IsNullOrEmpty(actor.Id) || !actors.Add(actor.Id) || !Within(actor.Feet) ||
                    !Finite(actor.BodySize) || actor.BodySize.x <= 0 || actor.BodySize.y <= 0 || (actor.Kind != "Enemy" && actor.Kind != "Npc" && actor.Kind != "NPC") ||
                    !AlphaActorRegistry.TryGet(actor.CatalogId, out var definition) || !definition.RuntimeReady)
                    add(true, "actor", "Неверное размещение или ID актёра.", "Invalid actor placement or catalog ID.", actor?.Feet);
            }
            // An empty CatalogId is allowed; any other one must resolve to an equipment profile.
            foreach (var equipment in layout.Equipment)
                if (equipment == null || !Within(equipment.Position) || (!string.IsNullOrEmpty(equipment.CatalogId) && !CatalogEquipmentProfiles.TryGet(equipment.CatalogId, out _)))
                    add(true, "equipment", "Неверная техника или её позиция.", "Invalid equipment or position.", equipment?.Position);
            foreach (var spawn in layout.EnemySpawns)
                if (spawn == null || !Within(spawn.Position)) add(true, "enemy", "Неверная позиция противника.", "Invalid enemy position.", spawn?.Position);
            foreach (var light in layout.Lights)
                if (light == null || !Within(light.Position) || !Finite(light.Radius) || !Finite(light.Intensity) || light.Radius <= 0 || light.Intensity < 0)
                    add(true, "light", "Неверный источник света.", "Invalid light source.", light?.Position);
            foreach (var zone in layout.LightingZones)
                if (zone == null || !Within(zone.Position) || !Finite(zone.Size) || !Finite(zone.Ambient)) add(true, "light-zone", "Неверная область освещения.", "Invalid lighting zone.", zone?.Position);
            foreach (var loot in layout.Loot)
                if (loot == null || !Within(loot.Position)) add(true, "loot", "Неверная позиция предмета.", "Invalid loot position.", loot?.Position);
            foreach (var barrel in layout.BarrelPositions)
                if (!Within(barrel)) add(true, "barrel", "Неверная позиция бочки.", "Invalid barrel position.", barrel);
            foreach (var prop in layout.Props)
                if (prop == null || !Within(prop.Position) || !Finite(prop.Scale) || prop.Scale <= 0) add(true, "prop", "Неверная декорация.", "Invalid scenery object.", prop?.Position);
            // Hazard IDs gathered here are reused below to resolve the hazard links in story
            // objects.
            var hazards = new HashSet<string>(StringComparer.Ordinal);
            foreach (var hazard in layout.Hazards)
                if (hazard == null || !Within(hazard.Position) || !Finite(hazard.Size) || !Finite(hazard.Travel) || !Finite(hazard.Period) || hazard.Period <= 0 || string.IsNullOrEmpty(hazard.Id) || !hazards.Add(hazard.Id))
                    add(true, "hazard", "Неверная опасность или повтор ID.", "Invalid hazard or duplicate ID.", hazard?.Position);
            // Without a story matching the source map, none of the story checks below can run.
            if (document.Story == null || document.Story.MapKey != document.SourceMapId || document.Story.Beats == null || document.Story.Objects == null)
            {
                add(true, "story", "Сюжет карты отсутствует или не совпадает с источником.", "Story data is missing or differs from source.", null);
                return;
            }
            if (document.Story.Beats.Length + document.Story.Objects.Length > 4096)
            {
                add(true, "story-budget", "Превышен предел сюжетных объектов.", "Story object limit is exceeded.", null);
                return;
            }
            // Marker IDs and story object IDs share one set, so a story object that reuses any
            // marker ID or another story object's ID is rejected, and beats may target either
            // kind.
            var markerIds = new HashSet<string>(MapEditorDocuments.Markers(document).Select(marker => marker.Id), StringComparer.Ordinal);
            foreach (var storyObject in document.Story.Objects)
            {
                if (storyObject == null || string.IsNullOrEmpty(storyObject.Id) || !markerIds.Add(storyObject.Id) || !Within(storyObject.Feet) || !Finite(storyObject.Size))
                    add(true, "story-object", "Неверный сюжетный объект или повтор ID.", "Invalid story object or duplicate ID.", storyObject?.Feet);
                // A null story object yields no links. Each unknown hazard ID gets its own issue.
                foreach (string id in storyObject?.LinkedHazardIds ?? Array.Empty<string>())
                    if (!hazards.Contains(id)) add(true, "story-link", "Сюжет ссылается на отсутствующую опасность: " + id, "Story references a missing hazard: " + id, storyObject.Feet);
            }
            var beats = new HashSet<string>(StringComparer.Ordinal);
            // Beat feet only need to be finite and are not bounded to the map. A beat with no
            // TargetId is allowed.
            foreach (var beat in document.Story.Beats)
                if (beat == null || string.IsNullOrEmpty(beat.Id) || !beats.Add(beat.Id) ||
                    (!string.IsNullOrEmpty(beat.TargetId) && !markerIds.Contains(beat.TargetId)) ||
                    (!Finite(beat.Feet) || !Finite(beat.Radius) || beat.Radius <= 0))
                    add(true, "story-target", "Неверная сюжетная цель или ссылка.", "Invalid story objective or reference.", beat?.Feet);
        }

        /// <summary>
        /// Yields the 4-connected neighbours of a row-major index, and the column checks stop a
        /// move from wrapping onto the adjacent row.
        /// </summary>
        private static IEnumerable<int> Neighbors(int index, int width, int height)
        {
            int x = index % width, y = index / width;
            if (x > 0) yield return index - 1;
            if (x + 1 < width) yield return index + 1;
            if (y > 0) yield return index - width;
            if (y + 1 < height) yield return index + width;
        }

        /// <summary>
        /// Flood-fills each 4-connected group of non-empty cells. A group counts as grounded if any
        /// of its cells is bedrock or lacks the support flag. All cells in ungrounded groups are
        /// summed into one warning, placed at the first cell scanned in the first such group.
        /// </summary>
        private static void FindUnsupported(LevelLayout layout, Action<bool, string, string, string, Vector2?> add)
        {
            var visited = new bool[layout.Blocks.Length]; int unsupported = 0; Vector2 first = default;
            for (int start = 0; start < visited.Length; start++)
            {
                if (visited[start] || layout.Blocks[start] == BlockMaterial.Empty) continue;
                bool grounded = false;
                int size = 0;
                var queue = new Queue<int>(); queue.Enqueue(start); visited[start] = true;
                while (queue.Count > 0)
                {
                    int current = queue.Dequeue(); size++;
                    grounded |= layout.Blocks[current] == BlockMaterial.Bedrock || !layout.RequiresSupport[current];
                    foreach (int next in Neighbors(current, layout.Width, layout.Height))
                        if (!visited[next] && layout.Blocks[next] != BlockMaterial.Empty) { visited[next] = true; queue.Enqueue(next); }
                }
                if (!grounded)
                {
                    if (unsupported == 0) first = new Vector2(start % layout.Width + 0.5f, start / layout.Width + 0.5f);
                    unsupported += size;
                }
            }
            if (unsupported > 0) add(false, "unsupported", "Блоки без основания: " + unsupported + ". Проверьте обрушение.", "Blocks without a foundation: " + unsupported + ". Test collapse behavior.", first);
        }

        /// <summary>
        /// A standing spot needs a non-empty cell below it and a clear body centred in the column.
        /// Row 0 and the top row are excluded.
        /// </summary>
        private static bool Standing(LevelLayout l, int x, int y, bool breach) => x >= 0 && x < l.Width && y > 0 && y < l.Height - 1 && l.At(x, y - 1) != BlockMaterial.Empty && ClearBody(l, x + .5, y, breach);
        /// <summary>
        /// Tests three move types in turn, and any one that succeeds makes an edge. A walk or drop
        /// moves to an adjacent column falling up to 3 rows: 8 samples across, then 4 samples per
        /// row fallen. A climb goes up 2 to 12 rows beside a solid column. A jump goes up to 3 rows
        /// up or 8 rows down.
        /// </summary>
        private static bool Edge(LevelLayout l, int ax, int ay, int bx, int by, bool breach)
        {
            int dx = bx - ax, dy = by - ay;
            if (Math.Abs(dx) == 1 && dy <= 0 && dy >= -3)
            {
                bool flat = true;
                for (int step = 1; step <= 8; step++) if (!ClearBody(l, ax + .5 + dx * step / 8.0, ay, breach)) flat = false;
                // For a drop of 2 rows this takes 8 samples straight down the target column,
                // starting from the start height.
                for (int step = 1; step <= Math.Max(1, -dy * 4); step++) if (!ClearBody(l, bx + .5, ay + dy * step / (double)Math.Max(1, -dy * 4), breach)) flat = false;
                if (flat) return true;
            }
            if (Math.Abs(dx) == 1 && dy >= 2 && dy <= 12)
            {
                bool ladder = true;
                // Each row in the target column from the start row up to the row below the
                // destination must be non-empty to act as a wall. The body must also be clear at
                // that row in the source column.
                for (int row = ay; row < by; row++) if (l.At(bx, row) == BlockMaterial.Empty || !ClearBody(l, ax + .5, row, breach)) ladder = false;
                if (ladder) return true;
            }
            if (dy > 3 || dy < -8) return false;
            // Two jumps are tried: a plain jump, and one that rises at constant speed for 0.123 s
            // before gravity acts.
            foreach (double plunge in new[] { 0.0, 0.123 })
            {
                double speed = 16.25, gravity = 68.75;
                // This is the discriminant for the landing time, obtained by solving rise +
                // speed·s − ½·gravity·s² = dy. A negative value means the arc never reaches dy.
                // For dy = 3 the plain jump gives 264.06 − 412.5 < 0, but the 0.123 variant gives
                // about 126.4.
                double terminal = speed * speed + 2 * gravity * (speed * plunge - dy);
                if (terminal < 0) continue;
                // The larger root is taken, so the landing happens on the way down. For dy = 0
                // with no plunge, time = 32.5 / 68.75 ≈ 0.473 s, which allows up to 3.25 columns
                // at 6.875 per second.
                double time = plunge + (speed + Math.Sqrt(terminal)) / gravity;
                if (Math.Abs(dx) / time > 6.875) continue;
                bool clear = true;
                // The arc is sampled about 120 times per second, and horizontal progress is linear
                // in t.
                int samples = (int)Math.Ceiling(time * 120);
                for (int step = 0; step <= samples; step++)
                {
                    double t = time * step / samples;
                    double offset = t <= plunge ? speed * t : speed * plunge + speed * (t - plunge) - .5 * gravity * (t - plunge) * (t - plunge);
                    if (!ClearBody(l, ax + .5 + dx * t / time, ay + offset, breach)) { clear = false; break; }
                }
                if (clear) return true;
            }
            return false;
        }

        /// <summary>
        /// Searches breadth-first from the spawn's feet cell across standing spots. Those spots are
        /// precomputed per column, with targets up to 5 columns away, 12 rows up or 8 rows down. If
        /// the spawn is not standing, nothing is seen.
        /// </summary>
        private static Reachability Reach(LevelLayout l, bool breach)
        {
            var result = new Reachability { Seen = new bool[l.Blocks.Length] };
            var floors = new List<int>[l.Width];
            for (int x = 0; x < l.Width; x++) { floors[x] = new List<int>(); for (int y = 1; y < l.Height - 1; y++) if (Standing(l, x, y, breach)) floors[x].Add(y); }
            int spawnX = Mathf.FloorToInt(l.Spawn.x), spawnY = Mathf.RoundToInt(l.Spawn.y - 0.9f);
            if (!Standing(l, spawnX, spawnY, breach)) return result;
            var queue = new Queue<int>(); int start = spawnY * l.Width + spawnX; queue.Enqueue(start); result.Seen[start] = true;
            int visited = 0;
            while (queue.Count > 0)
            {
                // After 20000 dequeued cells the search stops and marks itself truncated, so the
                // cells seen so far are a partial result.
                if (++visited > 20000) { result.Truncated = true; break; }
                int current = queue.Dequeue(), x = current % l.Width, y = current / l.Width;
                for (int nx = Math.Max(0, x - 5); nx <= Math.Min(l.Width - 1, x + 5); nx++)
                {
                    // Same-column targets are skipped, so no edge is ever purely vertical.
                    if (nx == x) continue;
                    foreach (int ny in floors[nx])
                    {
                        int next = ny * l.Width + nx;
                        if (result.Seen[next] || ny - y > 12 || ny - y < -8) continue;
                        // Moves wider than one column may rise at most 3 rows. Taller rises are
                        // reachable only by the ladder climb to an adjacent column.
                        if ((Math.Abs(nx - x) > 1 && ny - y > 3) || !Edge(l, x, y, nx, ny, breach)) continue;
                        result.Seen[next] = true; queue.Enqueue(next);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the marker to its feet cell in the same way as the spawn. It accepts a hit anywhere
        /// in the surrounding 3 by 3 cells to tolerate rounding.
        /// </summary>
        private static bool Reached(LevelLayout l, Reachability reach, Vector2 position)
        {
            int x = Mathf.FloorToInt(position.x), y = Mathf.RoundToInt(position.y - 0.9f);
            for (int yy = -1; yy <= 1; yy++)
                for (int xx = -1; xx <= 1; xx++)
                    if (x + xx >= 0 && x + xx < l.Width && y + yy >= 0 && y + yy < l.Height && reach.Seen[(y + yy) * l.Width + x + xx]) return true;
            return false;
        }

        /// <summary>
        /// Every result here is a warning. The breach search is built only once, and only when some
        /// non-spawn marker cannot be reached by ordinary moves.
        /// </summary>
        private static void ValidateRoutes(MapEditorDocument document, Action<bool, string, string, string, Vector2?> add)
        {
            var l = document.Layout;
            var ordinary = Reach(l, false);
            Reachability breached = null;
            foreach (var marker in MapEditorDocuments.Markers(document).Where(m => m.Kind != MapEditorMarkerKind.Spawn))
            {
                if (Reached(l, ordinary, marker.Position)) continue;
                // Markers reachable only by passing through breakable cells get "route-breach";
                // markers reachable by neither search get "route-unreachable".
                breached ??= Reach(l, true);
                bool destructible = Reached(l, breached, marker.Position);
                add(false, destructible ? "route-breach" : "route-unreachable",
                    destructible ? "Путь требует разрушения: " + marker.Id + ". Проверьте устойчивость в бою." : "Обычный маршрут не найден: " + marker.Id + ". Проверьте прыжки и проходы.",
                    destructible ? "Route needs destruction: " + marker.Id + ". Test support stability." : "No ordinary route found: " + marker.Id + ". Test jumps and passages.",
                    marker.Position);
            }
            // A single warning covers truncation of either search, since unreached markers may
            // then be false alarms.
            if (ordinary.Truncated || (breached != null && breached.Truncated))
                add(false, "route-budget", "Достигнут предел поиска маршрута; нужен игровой тест.", "Route search limit reached; a gameplay test is required.", null);
        }
    }

    /// <summary>
    /// Carries one legacy map entry as plain fields. ExpectedSha256 travels with Json, but nothing
    /// in this class computes or compares it.
    /// </summary>
    [Serializable] public sealed class MapEditorLegacyBlob
    {
        public string SourcePath;
        public string FileKey;
        public string Json;
        public string ExpectedSha256;
        public string MapId;
        public string SourceMapId;
        public int Revision;
    }
    /// <summary>
    /// Groups legacy map entries with a schema version and warning strings for transfer as one
    /// unit.
    /// </summary>
    [Serializable] public sealed class MapEditorLegacyPayload
    {
        public int SchemaVersion;
        public MapEditorLegacyBlob[] Maps;
        public string[] Warnings;
    }

    /// <summary>
    /// Every storage operation throws PlatformNotSupportedException, the legacy read reports Failed
    /// with no payload, and Supported is false, so callers can test it before use.
    /// </summary>
    public sealed class MapEditorWebGLStorage : IMvpSaveBackend, IMapEditorLegacySource, IMapEditorBackendKeyCatalog
    {
        public const string OriginPrefix = "SyvotixCustomMapsShared/v1/";
        public static bool Supported => false;
        public MapEditorLegacyReadStatus LegacyStatus => MapEditorLegacyReadStatus.Failed;
        public string LegacyError => "Shared browser map storage is available only in a WebGL player.";
        public void BeginLegacyRead() { }
        public bool TryTakeLegacyPayload(out MapEditorLegacyPayload payload) { payload = null; return false; }
        public string Read(string key) { throw Unsupported(); }
        /// <summary>
        /// A null value gets ArgumentNullException before the platform error, so argument checking
        /// comes first.
        /// </summary>
        public void Write(string key, string value) { if (value == null) throw new ArgumentNullException(nameof(value)); throw Unsupported(); }
        public void Delete(string key) { throw Unsupported(); }
        public string[] EnumerateKeys() { throw Unsupported(); }
        static PlatformNotSupportedException Unsupported() => new PlatformNotSupportedException("Shared custom map storage requires a WebGL player.");
        [Serializable] sealed class KeysEnvelope { public string[] Keys; }
    }
}
