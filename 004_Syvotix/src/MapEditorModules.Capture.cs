using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Syvotix.Campaign; using Syvotix.World;

namespace Syvotix
{
public static partial class MapEditorModules
{
    /// <summary>
    /// Captures the selected cells, and the selected bushes, barrels and lights inside their
    /// bounding box, as a new independent user module. The box's lower-left cell becomes the
    /// module's (0, 0). Areas holding machines or water are refused (CaptureSupported), and the
    /// result must pass Validate.
    /// </summary>
    public static bool TryCapture(MapEditorDocument document, MapEditorSelection selection, string name, out MapEditorModuleSnapshot module, out string error)
    {
        module = null;
        if (document?.Layout == null) return Fail(out error, "Нет данных карты.");
        var l = document.Layout;
        // Cells outside the layout and empty cells are dropped, so a selection holding only empty
        // cells fails here.
        var cells = (selection?.Cells ?? new HashSet<Vector2Int>()).Where(c => c.x >= 0 && c.y >= 0 && c.x < l.Width && c.y < l.Height && l.At(c.x, c.y) != BlockMaterial.Empty).ToArray();
        if (cells.Length == 0) return Fail(out error, "Выделите блоки, из которых состоит модуль.");
        int left = cells.Min(c => c.x), bottom = cells.Min(c => c.y), right = cells.Max(c => c.x), top = cells.Max(c => c.y);
        // The bounds are inclusive: cells in columns 2 to 4 give a width of 3.
        var area = new RectInt(left, bottom, right - left + 1, top - bottom + 1);
        if (!MapEditorGeographySafety.CaptureSupported(l, area, out error)) return false;
        var origin = new Vector2(left, bottom);
        var captured = new MapEditorModuleSnapshot
        {
            ModuleId = Guid.NewGuid().ToString("N"), Name = name?.Trim(), Category = "custom", RegionStyle = "universal",
            Origin = "user", Author = "", Width = area.width, Height = area.height,
            Status = new MapEditorModuleStatus { CellsAuthored = true }
        };
        // Ordering by row, then column makes the same selection always produce the same cell
        // order.
        captured.Cells = cells.OrderBy(c => c.y).ThenBy(c => c.x).Select(c =>
        {
            var properties = MapEditorAuthoring.CellProperties(document, c.x, c.y);
            // RequiresSupport is a row-major array, indexed y * Width + x.
            return new MapEditorModuleCell { X = c.x - left, Y = c.y - bottom, MaterialId = l.At(c.x, c.y).ToString(), Palette = properties?.Palette ?? 0, Health = properties?.Health ?? 0f, RequiresSupport = l.RequiresSupport[c.y * l.Width + c.x] };
        }).ToArray();
        var objects = new List<MapEditorModuleObject>();
        // The far limits are right + 1 and top + 1, the outer edges of the last cells, so an
        // object on that boundary is kept.
        bool Inside(Vector2 p) => p.x >= left && p.y >= bottom && p.x <= right + 1 && p.y <= top + 1;
        // Selection is non-null here, because an empty cell set already returned. Keys are
        // "kind:index" and are sorted ordinally for a stable object order.
        foreach (var key in (selection.Objects ?? new HashSet<string>()).OrderBy(k => k, StringComparer.Ordinal))
        {
            // Malformed keys, unknown kinds and indices past the end of their lists are skipped,
            // not reported.
            int colon = key.IndexOf(':'); if (colon < 0 || !int.TryParse(key.Substring(colon + 1), out int index) || index < 0) continue;
            string kind = key.Substring(0, colon); var properties = MapEditorAuthoring.ObjectProperties(document, key);
            var item = new MapEditorModuleObject { Id = Guid.NewGuid().ToString("N"), Kind = kind, Palette = properties?.Palette ?? 0, Health = properties?.Health ?? 0f };
            // The JSON round trip gives the module its own object, separate from the layout's
            // prop.
            if (kind == "prop" && index < l.Props.Count && l.Props[index] != null) { item.Prop = JsonUtility.FromJson<LevelProp>(JsonUtility.ToJson(l.Props[index])); item.Position = l.Props[index].Position; }
            else if (kind == "barrel" && index < l.BarrelPositions.Count) item.Position = l.BarrelPositions[index];
            else if (kind == "light" && index < l.Lights.Count && l.Lights[index] != null) { item.Light = JsonUtility.FromJson<LevelLight>(JsonUtility.ToJson(l.Lights[index])); item.Position = l.Lights[index].Position; }
            else continue;
            if (!Inside(item.Position)) continue;
            // Positions become relative to the box's lower-left corner.
            item.Position -= origin; objects.Add(item);
        }
        captured.Objects = objects.ToArray();
        // On failure the out module stays null.
        if (!Validate(captured, out error)) return false;
        module = captured; return true;
    }
}
}
