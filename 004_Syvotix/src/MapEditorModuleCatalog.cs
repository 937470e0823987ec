/*
 * Supplies the starter building modules offered by the map editor and filters module lists for
 * search. Each read of Builtins rebuilds the built-in modules, joins them with the authored
 * campaign modules and clones them all, so callers can change the returned snapshots without
 * affecting later reads. Build lays out each shape by passing a cell-placing callback to Author,
 * which turns the placed cells into the module's sorted cell array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Syvotix.World;

namespace Syvotix
{
    // Built-in starter modules.
    public static class MapEditorModuleCatalog
    {
        /// <summary>
        /// Each read runs Build and the campaign loader again and returns a new array.
        /// </summary>
        public static IReadOnlyList<MapEditorModuleSnapshot> Builtins =>
            Build().Concat(AuthoredCampaignModuleCatalog.Load()).Select(MapEditorModules.Clone).ToArray();

        /// <summary>
        /// Empty or null filters match everything, and a null list yields nothing. Category must
        /// match exactly. Region is a case-insensitive substring of RegionStyle. Search is a
        /// case-insensitive substring of name, id, category and region joined with spaces, so
        /// "house" finds builtin.house.wood. Null entries are skipped, and matches are cloned.
        /// </summary>
        public static IEnumerable<MapEditorModuleSnapshot> Filter(IEnumerable<MapEditorModuleSnapshot> modules,
            string search = null, string category = null, string region = null) =>
            (modules ?? Array.Empty<MapEditorModuleSnapshot>()).Where(m => m != null &&
                (string.IsNullOrEmpty(category) || m.Category == category) &&
                (string.IsNullOrEmpty(region) || (m.RegionStyle ?? "").IndexOf(region, StringComparison.OrdinalIgnoreCase) >= 0) &&
                (string.IsNullOrEmpty(search) || (m.Name + " " + m.ModuleId + " " + m.Category + " " + m.RegionStyle)
                    .IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)).Select(MapEditorModules.Clone);

        private static List<MapEditorModuleSnapshot> Build()
        {
            var result = new List<MapEditorModuleSnapshot>();
            // Make adds the module to result as it creates it, so a module is listed even before
            // its cells are authored.
            MapEditorModuleSnapshot Make(string id, string name, string category, int w, int h)
            {
                var module = new MapEditorModuleSnapshot
                {
                    ModuleId = "builtin." + id, Name = name, Category = category, RegionStyle = "universal",
                    Origin = "built-in", Author = "Syvotix", Width = w, Height = h,
                    Status = new MapEditorModuleStatus { Passport = true, CellsAuthored = true }
                };
                result.Add(module);
                return module;
            }
            // Row 0 is concrete and row Height-2 is a wood slab. The left wall starts at row 3,
            // which leaves rows 1 and 2 open, while the right wall is solid. The top row skips the
            // corners and columns 3 and 4. Glass at row 3 replaces the wall cell there, because a
            // later placement overwrites an earlier one; for the 8 by 7 house the top row holds
            // columns 1, 2, 5 and 6.
            void House(MapEditorModuleSnapshot m, BlockMaterial wall)
            {
                Author(m, Put =>
                {
                    for (int x = 0; x < m.Width; x++) { Put(x, 0, BlockMaterial.ReinforcedConcrete); Put(x, m.Height - 2, BlockMaterial.Wood); }
                    for (int y = 1; y < m.Height - 2; y++) { if (y > 2) Put(0, y, wall); Put(m.Width - 1, y, wall); }
                    for (int x = 1; x < m.Width - 1; x++) if (x < 3 || x > 4) Put(x, m.Height - 1, BlockMaterial.Wood);
                    Put(0, 3, BlockMaterial.Glass); Put(m.Width - 1, 3, BlockMaterial.Glass);
                });
            }
            House(Make("house.wood", "Дом с окнами", "house", 8, 7), BlockMaterial.Wood);
            Author(Make("shed", "Сарай с проходом", "shed", 7, 5), Put =>
            {
                for (int x = 0; x < 7; x++) { Put(x, 0, BlockMaterial.ReinforcedConcrete); Put(x, 4, BlockMaterial.Wood); }
                // As in the house, the left wall fills only row 3, so rows 1 and 2 on that side
                // stay open.
                for (int y = 1; y < 4; y++) { if (y > 2) Put(0, y, BlockMaterial.Wood); Put(6, y, BlockMaterial.Wood); }
            });
            Author(Make("bridge", "Мост с двумя опорами", "bridge", 12, 5), Put =>
            {
                for (int x = 0; x < 12; x++) Put(x, 4, BlockMaterial.Wood);
                // Piers two columns wide at each end, in concrete, carry the wood deck on row 4.
                for (int y = 0; y < 4; y++) { Put(0, y, BlockMaterial.ReinforcedConcrete); Put(1, y, BlockMaterial.ReinforcedConcrete); Put(10, y, BlockMaterial.ReinforcedConcrete); Put(11, y, BlockMaterial.ReinforcedConcrete); }
            });
            Author(Make("floor", "Этаж с дверным проходом", "floor", 10, 6), Put =>
            {
                for (int x = 0; x < 10; x++) { Put(x, 0, BlockMaterial.ReinforcedConcrete); Put(x, 5, BlockMaterial.Wood); }
                // The right wall takes glass at row 3, and the left wall again leaves rows 1 and 2
                // open.
                for (int y = 1; y < 5; y++) { if (y > 2) Put(0, y, BlockMaterial.ReinforcedConcrete); Put(9, y, y == 3 ? BlockMaterial.Glass : BlockMaterial.ReinforcedConcrete); }
                Put(5, 1, BlockMaterial.Wood);
            });
            Author(Make("stairs", "Поддерживаемая лестница", "stairs", 8, 8), Put =>
            { for (int x = 0; x < 8; x++) for (int y = 0; y <= x; y++) Put(x, y, BlockMaterial.Wood); });
            Author(Make("tower", "Каменная башня с лестницами", "tower", 9, 15), Put =>
            {
                for (int x = 0; x < 9; x++) Put(x, 0, BlockMaterial.ReinforcedConcrete);
                for (int y = 1; y < 15; y++) { Put(0, y, BlockMaterial.ReinforcedConcrete); Put(8, y, BlockMaterial.ReinforcedConcrete); }
                // Floors at rows 4, 8 and 12 each leave one gap: row 8 (8 / 4 = 2, even) at column
                // 2, and rows 4 and 12 at column 6. For floor 0 the flight fills columns 4, 5 and
                // 6 to heights 1, 2 and 3, so its top step (6, 3) sits under the gap at (6, 4).
                // Floor 4 mirrors this and ends at (2, 7) under (2, 8).
                for (int y = 4; y < 15; y += 4)
                    for (int x = 1; x < 8; x++)
                        if (x != ((y / 4 % 2 == 0) ? 2 : 6)) Put(x, y, BlockMaterial.Wood);
                // Flights start at floors 0, 4 and 8. Flights at 0 and 8 climb rightwards from x
                // 4, and the flight at 4 climbs leftwards from x 4, so each flight ends below its
                // floor's gap.
                for (int floor = 0; floor <= 8; floor += 4)
                    for (int step = 1; step <= 3; step++)
                        for (int rise = 1; rise <= step; rise++)
                            Put(floor % 8 == 0 ? step + 3 : 5 - step, floor + rise, BlockMaterial.Wood);
            });
            // A closed concrete ring 12 by 7 around an open 10 by 5 interior.
            Author(Make("tunnel", "Тоннель с укреплёнными стенками", "tunnel", 12, 7), Put =>
            { for (int x = 0; x < 12; x++) { Put(x, 0, BlockMaterial.ReinforcedConcrete); Put(x, 6, BlockMaterial.ReinforcedConcrete); }
              for (int y = 1; y < 6; y++) { Put(0, y, BlockMaterial.ReinforcedConcrete); Put(11, y, BlockMaterial.ReinforcedConcrete); } });
            // A metal deck on the top row carried by legs at columns 0 and 9.
            Author(Make("gantry", "Металлическая площадка", "industrial", 10, 7), Put =>
            { for (int x = 0; x < 10; x++) Put(x, 6, BlockMaterial.Metal); for (int y = 0; y < 6; y++) { Put(0, y, BlockMaterial.Metal); Put(9, y, BlockMaterial.Metal); } });
            return result;
        }

        /// <summary>
        /// Cells are keyed by y * Width + x, so a later Put to the same cell replaces the earlier
        /// one. Every cell is stored with RequiresSupport set and with its material's enum name,
        /// then sorted by row and then by column.
        /// </summary>
        internal static void Author(MapEditorModuleSnapshot m, Action<Action<int, int, BlockMaterial>> build)
        {
            var cells = new Dictionary<int, MapEditorModuleCell>();
            build((x, y, material) => cells[y * m.Width + x] = new MapEditorModuleCell
            { X = x, Y = y, MaterialId = material.ToString(), RequiresSupport = true });
            m.Cells = cells.Values.OrderBy(c => c.Y).ThenBy(c => c.X).ToArray();
        }
    }
}
