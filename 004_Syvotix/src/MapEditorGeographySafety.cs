using System.Linq;
using Syvotix.Campaign;

namespace Syvotix {
    public static partial class MapEditorGeographySafety {
        /// <summary>
        /// Moving is refused when the selection holds any machine or water cell, for the same
        /// reason as capture: their links would be torn from the cells they belong to.
        /// </summary>
        public static bool MoveSupported(LevelLayout l, MapEditorSelection selection, out string error) { if (!Valid(l, out error)) return false; if (selection != null && (MachineCells(l).Any(selection.Cells.Contains) || WaterCells(l).Any(selection.Cells.Contains))) { error = "Выделение содержит механизм или водоём: перемещать его по частям нельзя, иначе порвутся его связи."; return false; } return true; }
    }
}
