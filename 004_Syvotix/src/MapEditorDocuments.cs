/*
 * Turns a campaign level into an editable map document, stamped with a SHA-256 fingerprint of its
 * JSON, and makes renamed copies of it under a fresh id. The same class lists and moves the named
 * markers, and compiles a validated clone into a test request with refreshed route hints, story
 * object health and beat positions. Copies are deep and go through JsonUtility, so edits never
 * reach the document they came from. The geography checks refuse a capture or resize that would
 * include or cut off elevators, platforms, transports, reservoirs, liquid sources or drains, or a
 * region transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Syvotix.Campaign;
using UnityEngine;

namespace Syvotix {
    public readonly struct MapEditorNativeGuiContext {
        public readonly UnityEngine.Object Owner;
        public readonly Vector2Int ViewportSize;
        public MapEditorNativeGuiContext(UnityEngine.Object owner, Vector2Int viewportSize) {
            // `!owner` uses UnityEngine.Object's bool conversion, so an owner that has been
            // destroyed is rejected the same as null.
            if (!owner) throw new ArgumentNullException("owner");
            if (viewportSize.x <= 0 || viewportSize.y <= 0) throw new ArgumentOutOfRangeException("viewportSize");
            Owner = owner; ViewportSize = viewportSize;
        }
    }

    [Serializable]
    public sealed class MapEditorDocument {
        public const int CurrentSchema = 3, MaxWidth = 512, MaxHeight = 192, MaxObjects = 4096;
        public int Revision;
        public string MapId, Name, SourceMapId, SourceFingerprint, SourceVersion, SavedUtc;
        public bool Original;
        public LevelLayout Layout;
        public AlphaStoryEpisode Story;
        public int SchemaVersion = CurrentSchema;
        /// <summary>
        /// The collections start as empty arrays, so a document built in code has no null arrays
        /// before it is filled.
        /// </summary>
        public AlphaActorPlacement[] Placements = Array.Empty<AlphaActorPlacement>();
        public MapEditorCellProperties[] CellProperties = Array.Empty<MapEditorCellProperties>();
        public MapEditorObjectProperties[] ObjectProperties = Array.Empty<MapEditorObjectProperties>();
        public MapEditorEnemyPortal[] EnemyPortals = Array.Empty<MapEditorEnemyPortal>();
        public MapEditorModulePlacement[] ModulePlacements = Array.Empty<MapEditorModulePlacement>();
    }

    public sealed class MapEditorTestRequest {
        public LevelLayout Layout;
        public AlphaStoryEpisode Story;
        public AlphaActorPlacement[] Placements;
        public MapEditorCellProperties[] CellProperties;
        public MapEditorObjectProperties[] ObjectProperties;
        public MapEditorEnemyPortal[] EnemyPortals;
        public string SourceMapId, CustomMapId;
    }

    public sealed class MapEditorMarker {
        public MapEditorMarkerKind Kind;
        public int Index;
        public Vector2 Position;
        public string Id;
    }

    public static class MapEditorDocuments {
        public static MapEditorDocument OpenOriginal(string sourceMapId) {
            var definition = CampaignCatalog.GetLevel(sourceMapId);
            var layout = CampaignLevelBuilder.Generate(sourceMapId);
            var document = new MapEditorDocument {
                SourceMapId = sourceMapId,
                Name = definition.Title,
                Original = true,
                SourceVersion = Application.version,
                Layout = layout,
                Story = AlphaCampaignMapImporter.GetStory(sourceMapId, layout),
                Placements = AlphaCampaignMapImporter.GetPlacements(sourceMapId, null).ToArray()
            };
            // The JSON round trip gives new objects, so the document shares no references with the
            // generated layout or importer data. The hash below is taken while SourceFingerprint,
            // MapId and SavedUtc are still null and Revision is 0.
            document = Clone(document);
            // SHA-256 gives 32 bytes, which become 64 lowercase hex characters once the dashes are
            // removed.
            using (var sha = SHA256.Create()) document.SourceFingerprint = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(JsonUtility.ToJson(document)))).Replace("-", "").ToLowerInvariant();
            return document;
        }

        /// <summary>
        /// Only the source's Layout is required to be non-null. SourceMapId, SourceFingerprint and
        /// SourceVersion carry over, so the copy still refers to the level it came from.
        /// </summary>
        public static MapEditorDocument CreateCopy(MapEditorDocument source, string name = null) {
            if (source?.Layout == null) throw new ArgumentNullException("source");
            var copy = Clone(source);
            // The "N" format gives 32 hex digits with no hyphens. This is the id that Compile uses
            // as CustomMapId for copies.
            copy.MapId = Guid.NewGuid().ToString("N");
            copy.Original = false;
            copy.Revision = 0;
            copy.SavedUtc = null;
            copy.Name = string.IsNullOrWhiteSpace(name) ? source.Name + " — копия" : name.Trim();
            return copy;
        }

        /// <summary>
        /// Only what JsonUtility serializes survives the round trip, so any field it skips comes
        /// back at its default value.
        /// </summary>
        public static MapEditorDocument Clone(MapEditorDocument document) {
            if (document == null) throw new ArgumentNullException("document");
            return JsonUtility.FromJson<MapEditorDocument>(JsonUtility.ToJson(document));
        }

        /// <summary>
        /// Markers are produced lazily, in this order: spawn, exit, checkpoints, rescue points,
        /// then boss and portal only for portal finales. The ids, such as "checkpoint:2", are what
        /// Compile matches against beat TargetId.
        /// </summary>
        public static IEnumerable<MapEditorMarker> Markers(MapEditorDocument document) {
            var l = document.Layout;
            yield return new MapEditorMarker { Kind = MapEditorMarkerKind.Spawn, Id = "spawn", Position = l.Spawn };
            yield return new MapEditorMarker { Kind = MapEditorMarkerKind.Exit, Id = "exit", Position = l.Exit };
            for (var i = 0; i < l.Checkpoints.Count; i++) yield return new MapEditorMarker { Kind = MapEditorMarkerKind.Checkpoint, Index = i, Id = "checkpoint:" + i, Position = l.Checkpoints[i] };
            for (var i = 0; i < l.RescuePoints.Count; i++) yield return new MapEditorMarker { Kind = MapEditorMarkerKind.Rescue, Index = i, Id = "rescue:" + i, Position = l.RescuePoints[i] };
            if (l.IsPortalFinale) {
                yield return new MapEditorMarker { Kind = MapEditorMarkerKind.Boss, Id = "boss", Position = l.BossSpawn };
                yield return new MapEditorMarker { Kind = MapEditorMarkerKind.Portal, Id = "node", Position = l.PortalNodePosition };
            }
        }

        /// <summary>
        /// Index is read only for checkpoints and rescue points, and must be within that list. The
        /// default branch returns the portal node for Portal and for any other kind.
        /// </summary>
        public static Vector2 MarkerPosition(MapEditorDocument document, MapEditorMarkerKind kind, int index) {
            var l = document.Layout;
            switch (kind) {
                case MapEditorMarkerKind.Spawn: return l.Spawn;
                case MapEditorMarkerKind.Exit: return l.Exit;
                case MapEditorMarkerKind.Checkpoint: return l.Checkpoints[index];
                case MapEditorMarkerKind.Rescue: return l.RescuePoints[index];
                case MapEditorMarkerKind.Boss: return l.BossSpawn;
                default: return l.PortalNodePosition;
            }
        }

        /// <summary>
        /// Writes into the document's own layout, not a copy. Unlike MarkerPosition, a kind not
        /// listed here changes nothing.
        /// </summary>
        public static void SetMarker(MapEditorDocument document, MapEditorMarkerKind kind, int index, Vector2 position) {
            var l = document.Layout;
            switch (kind) {
                case MapEditorMarkerKind.Spawn: l.Spawn = position; break;
                case MapEditorMarkerKind.Exit: l.Exit = position; break;
                case MapEditorMarkerKind.Checkpoint: l.Checkpoints[index] = position; break;
                case MapEditorMarkerKind.Rescue: l.RescuePoints[index] = position; break;
                case MapEditorMarkerKind.Boss: l.BossSpawn = position; break;
                case MapEditorMarkerKind.Portal: l.PortalNodePosition = position; break;
            }
        }

        /// <summary>
        /// Works on a clone, so the caller's document keeps its own route, health and beat values.
        /// </summary>
        public static MapEditorTestRequest Compile(MapEditorDocument document) {
            var issues = MapEditorValidation.Validate(document, true);
            // Only issues with Error set stop compilation, and their MessageRu texts are joined
            // with "; ". Other issues pass.
            if (issues.Any(issue => issue.Error)) throw new InvalidOperationException(string.Join("; ", issues.Where(issue => issue.Error).Select(issue => issue.MessageRu)));
            var copy = Clone(document);
            RefreshRouteHints(copy.Layout);
            var objects = copy.ObjectProperties ?? Array.Empty<MapEditorObjectProperties>();
            for (var i = 0; i < objects.Length; i++) {
                var property = objects[i];
                // Only positive health overrides a story object whose key is "story:" plus its id.
                // Mathf.RoundToInt rounds halves to even, so 12.5 becomes 12 and 13.5 becomes 14.
                if (property.Health > 0f && property.Key.StartsWith("story:")) {
                    var storyObject = copy.Story.Objects.FirstOrDefault(o => "story:" + o.Id == property.Key);
                    if (storyObject != null) storyObject.Health = Mathf.RoundToInt(property.Health);
                }
            }
            var beats = copy.Story.Beats ?? Array.Empty<AlphaStoryBeat>();
            for (var i = 0; i < beats.Length; i++) {
                var beat = beats[i];
                // Markers are read from the clone after its route refresh. A beat whose TargetId
                // matches a marker gets feet 0.9 units below it, so a marker at (10, 5) gives (10,
                // 4.1). Beats that match nothing keep their feet.
                var marker = Markers(copy).FirstOrDefault(item => item.Id == beat.TargetId);
                if (marker != null) beat.Feet = marker.Position - Vector2.up * 0.9f;
            }
            // Documents from OpenOriginal never get a MapId, so they compile as
            // "original-preview-" plus the source map id.
            return new MapEditorTestRequest {
                Layout = copy.Layout, Story = copy.Story, Placements = copy.Placements,
                CellProperties = copy.CellProperties, ObjectProperties = copy.ObjectProperties,
                EnemyPortals = copy.EnemyPortals, SourceMapId = copy.SourceMapId,
                CustomMapId = string.IsNullOrEmpty(copy.MapId) ? "original-preview-" + copy.SourceMapId : copy.MapId
            };
        }

        /// <summary>
        /// For each column x, picks the row y in 1..Height-2 that has a non-empty block below it
        /// and passes ClearBody, and is closest to the old route's row. The strict `&lt;` keeps the
        /// lower row on ties. If no row passes, the clamped old row stays. Example: old row 7 with
        /// candidates 4 and 9 gives distances 3 and 2, so 9 is chosen. Columns past the old route
        /// start from row 1.
        /// </summary>
        private static void RefreshRouteHints(LevelLayout layout) {
            var oldRoute = layout.SafeRoute.ToArray();
            layout.SafeRoute.Clear();
            for (var x = 0; x < layout.Width; x++) {
                var oldY = x < oldRoute.Length ? oldRoute[x].y : 1;
                var nearest = Mathf.Clamp(oldY, 1, layout.Height - 2);
                var distance = int.MaxValue;
                for (var y = 1; y < layout.Height - 1; y++) {
                    if (layout.At(x, y - 1) != Syvotix.World.BlockMaterial.Empty && MapEditorValidation.ClearBody(layout, x + 0.5f, y, false) && Math.Abs(y - oldY) < distance) {
                        nearest = y; distance = Math.Abs(y - oldY);
                    }
                }
                layout.SafeRoute.Add(new Vector2Int(x, nearest));
            }
            // The length is the sum of straight distances between neighbouring points, so (3,5) to
            // (4,6) adds about 1.414.
            layout.SafeRouteLength = 0f;
            for (var i = 1; i < layout.SafeRoute.Count; i++) layout.SafeRouteLength += Vector2Int.Distance(layout.SafeRoute[i - 1], layout.SafeRoute[i]);
            // Each interval is the horizontal gap from the previous point, starting at spawn.
            // Spawn x 2 with checkpoints at x 10 and 6 gives 8 and 4.
            layout.CheckpointRouteIntervals.Clear();
            var previousX = layout.Spawn.x;
            foreach (var checkpoint in layout.Checkpoints) { layout.CheckpointRouteIntervals.Add(Mathf.Abs(checkpoint.x - previousX)); previousX = checkpoint.x; }
        }
    }

    public static partial class MapEditorGeographySafety {
        /// <summary>
        /// Each definition runs its own Validate before the bounds tests read its Stops or Cells.
        /// Elevators are checked by their first and last stop, platforms by both ends of their
        /// travel, and transports by every cell at every stop.
        /// </summary>
        private static void ValidateDefinitions(LevelLayout l) {
            if (l == null || l.Width < 1 || l.Width > 1024 || l.Height < 1 || l.Height > 512) throw new ArgumentException("Некорректный размер карты.");
            foreach (var e in l.Elevators ?? Array.Empty<CampaignElevatorDefinition>()) { if (e == null) throw new ArgumentException("Повреждено описание лифта."); e.Validate(); if (e.Stops[0] < 0 || e.Stops[e.Stops.Length - 1] >= l.Height || e.X < 0f || e.X >= l.Width) throw new ArgumentException("Лифт выходит за размер карты."); }
            foreach (var p in l.Platforms ?? Array.Empty<CampaignPlatformDefinition>()) { if (p == null) throw new ArgumentException("Повреждено описание платформы."); p.Validate(); foreach (var t in new[] { p.Position, p.Position + p.Travel }) if (t.x < 0 || t.y < 0 || t.x >= l.Width || t.y >= l.Height) throw new ArgumentException("Путь платформы выходит за размер карты."); }
            foreach (var transport in l.Transports ?? Array.Empty<CampaignTransportDefinition>()) {
                if (transport == null) throw new ArgumentException("Повреждено описание транспорта.");
                transport.Validate();
                foreach (var stop in transport.Stops) foreach (var cell in transport.Cells) { var c = transport.Origin + stop + (Vector2)cell.Cell; if (c.x < 0 || c.y < 0 || c.x >= l.Width || c.y >= l.Height) throw new ArgumentException("Путь транспорта выходит за размер карты."); }
            }
            // `r.Width > l.Width - r.X` is written as a subtraction so large sizes can't overflow
            // int addition. X and Y are already known to be non-negative at this point.
            foreach (var r in l.LiquidReservoirs ?? Array.Empty<Syvotix.World.LiquidReservoirDefinition>()) if (r == null || r.X < 0 || r.Y < 0 || r.Width < 1 || r.Height < 1 || r.Width > l.Width - r.X || r.Height > l.Height - r.Y) throw new ArgumentException("Водоём выходит за размер карты.");
            if ((l.LiquidSources ?? Array.Empty<Syvotix.World.LiquidSourceDefinition>()).Any(s => s == null) || (l.LiquidDrains ?? Array.Empty<Syvotix.World.LiquidDrainDefinition>()).Any(d => d == null)) throw new ArgumentException("Повреждено описание источника или стока воды.");
        }
        /// <summary>
        /// Only ArgumentException becomes a returned message. Any other exception from a
        /// definition's Validate still propagates.
        /// </summary>
        private static bool Valid(LevelLayout l, out string error) { try { ValidateDefinitions(l); error = null; return true; } catch (ArgumentException ex) { error = ex.Message; return false; } }

        private static IEnumerable<Vector2Int> MachineCells(LevelLayout l) {
            // The elevator shaft spans from the first stop to the last, and its width is rounded
            // outward. X 10.5 with width 2 covers columns 9 through 12.
            foreach (var e in l.Elevators ?? Array.Empty<CampaignElevatorDefinition>()) { yield return e.PowerCell; foreach (var c in e.Calls ?? Array.Empty<CampaignElevatorCall>()) yield return c.PanelCell; for (var y = e.Stops[0]; y <= e.Stops[e.Stops.Length - 1]; y++) for (var x = Mathf.FloorToInt(e.X - e.Width * .5f); x <= Mathf.CeilToInt(e.X + e.Width * .5f); x++) yield return new Vector2Int(x, y); }
            foreach (var p in l.Platforms ?? Array.Empty<CampaignPlatformDefinition>()) {
                foreach (var c in p.SupportCells ?? Array.Empty<Vector2Int>()) yield return c;
                // This box covers the platform over its whole travel. Position (5,3), size (2,1)
                // and travel (4,0) give min (4,2.5) and max (10,3.5), so cells x 4..10, y 2..4.
                var min = p.Position - p.Size * .5f + Vector2.Min(Vector2.zero, p.Travel); var max = p.Position + p.Size * .5f + Vector2.Max(Vector2.zero, p.Travel);
                for (var y = Mathf.FloorToInt(min.y); y <= Mathf.CeilToInt(max.y); y++) for (var x = Mathf.FloorToInt(min.x); x <= Mathf.CeilToInt(max.x); x++) yield return new Vector2Int(x, y);
            }
            foreach (var t in l.Transports ?? Array.Empty<CampaignTransportDefinition>()) {
                foreach (var c in t.GuideCells ?? Array.Empty<Vector2Int>()) yield return c;
                var min = t.Stops[0]; var max = t.Stops[0];
                foreach (var s in t.Stops) { min = Vector2.Min(min, s); max = Vector2.Max(max, s); }
                var localMin = (Vector2)t.Cells[0].Cell; var localMax = localMin;
                foreach (var c in t.Cells) { localMin = Vector2.Min(localMin, c.Cell); localMax = Vector2.Max(localMax, c.Cell); }
                // The stop extents are widened by the transport's origin and by its cells' local
                // extents. Both ends are floored below, unlike the platform box, which uses
                // ceiling at the top.
                min += t.Origin + localMin; max += t.Origin + localMax;
                for (var y = Mathf.FloorToInt(min.y); y <= Mathf.FloorToInt(max.y); y++) for (var x = Mathf.FloorToInt(min.x); x <= Mathf.FloorToInt(max.x); x++) yield return new Vector2Int(x, y);
            }
        }
        private static IEnumerable<Vector2Int> WaterCells(LevelLayout l) {
            // Reservoir rectangles are half-open: X to X+Width-1 and Y to Y+Height-1.
            foreach (var r in l.LiquidReservoirs ?? Array.Empty<Syvotix.World.LiquidReservoirDefinition>()) for (var y = r.Y; y < r.Y + r.Height; y++) for (var x = r.X; x < r.X + r.Width; x++) yield return new Vector2Int(x, y);
            foreach (var s in l.LiquidSources ?? Array.Empty<Syvotix.World.LiquidSourceDefinition>()) yield return new Vector2Int(s.X, s.Y);
            foreach (var d in l.LiquidDrains ?? Array.Empty<Syvotix.World.LiquidDrainDefinition>()) yield return new Vector2Int(d.X, d.Y);
        }
        /// <summary>
        /// Broken definitions fail with their own message first. RectInt.Contains excludes xMax and
        /// yMax, so a machine cell on the far edge does not block capture.
        /// </summary>
        public static bool CaptureSupported(LevelLayout l, RectInt area, out string error) { if (!Valid(l, out error)) return false; if (MachineCells(l).Any(area.Contains) || WaterCells(l).Any(area.Contains)) { error = "Выделение содержит механизм или водоём: их полные связи пока сохраняются только в копии карты, а не в модуле построек."; return false; } return true; }
        /// <summary>
        /// Every machine and water cell must stay within 0..width-1 and 0..height-1. Each
        /// transition zone is centred on Feet.x and rises Size.y above Feet.y, so feet (3,0) with
        /// size (8,4) starts at x -1 and is rejected.
        /// </summary>
        public static bool ResizeSupported(LevelLayout l, int width, int height, out string error) { if (!Valid(l, out error)) return false; bool outside(Vector2Int p) => p.x < 0 || p.y < 0 || p.x >= width || p.y >= height; if (MachineCells(l).Any(outside) || WaterCells(l).Any(outside)) { error = "Новый размер обрежет механизм, его путь или водоём. Копия карты сохранена; связанные объекты нужно сначала переработать целиком."; return false; } if (l.RegionTransition != null) foreach (var z in new[] { l.RegionTransition.Forward, l.RegionTransition.Reverse }.Where(z => z != null)) if (z.Feet.x - z.Size.x * .5f < 0f || z.Feet.x + z.Size.x * .5f > width || z.Feet.y < 0f || z.Feet.y + z.Size.y > height) { error = "Новый размер обрежет сюжетный переход между подуровнями."; return false; } return true; }
    }
}
