/*
 * Records every edit to a map editor document so it can be undone and redone. Cell painting
 * collects per-cell before and after values in an open stroke, and that stroke becomes one command
 * when it ends. Marker moves and renames push small commands directly, and TryAtomic runs an
 * operation on a clone, checks it and stores whole-document JSON snapshots. Each editing entry
 * point closes any open stroke first, so commands are stored in the order the edits happened. Each
 * pushed command gets a new number from a counter that only grows, and Dirty compares the current
 * number with the one recorded at save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.World;
using Syvotix.Campaign;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// One immutable edit per drag or rename, with linear redo discard after append.
    /// </summary>
    public sealed class MapEditorHistory
    {
        /// <summary>
        /// Undoing back to the command that was current at MarkSaved restores the saved number and
        /// clears this flag. A pending stroke counts as unsaved even before it becomes a command.
        /// </summary>
        public bool Dirty => unsavedCopy || state != savedState || stroke.Count > 0;
        public bool CanUndo => cursor > 0;
        public bool CanRedo => cursor < commands.Count;
        public bool StrokeActive { get; private set; }

        private sealed class CellChange
        {
            public int Index;
            public BlockMaterial Before, After;
            public bool BeforeSupport, AfterSupport;
            public MapEditorCellProperties BeforeProperties, AfterProperties;
        }

        private sealed class Command
        {
            public CellChange[] Cells;
            public bool Marker, Rename;
            public MapEditorMarkerKind Kind;
            public int Index;
            public Vector2 BeforePosition, AfterPosition;
            public string BeforeName, AfterName;
            public long BeforeState, AfterState;
            public string BeforeDocument, AfterDocument;
        }

        private readonly MapEditorDocument document;
        private readonly List<Command> commands = new List<Command>();
        private readonly Dictionary<int, CellChange> stroke = new Dictionary<int, CellChange>();
        /// <summary>
        /// Count of applied commands: entries before it are what Undo walks back through, and
        /// entries from it onward are the redo tail.
        /// </summary>
        private int cursor;
        /// <summary>
        /// nextState only increases, so a new edit made after an undo never reuses the saved
        /// number: saved at 2, undo to 1, a new edit gives 3, and Dirty stays true.
        /// </summary>
        private long state, savedState, nextState;
        private bool unsavedCopy;

        public MapEditorHistory(MapEditorDocument document, bool unsaved = false)
        {
            this.document = document ?? throw new ArgumentNullException(nameof(document));
            unsavedCopy = unsaved;
        }

        private void RequireEditable() { if (document.Original) throw new InvalidOperationException("Original campaign maps are read-only. Create a copy first."); }
        /// <summary>
        /// Ending any open stroke first commits it as its own command before a new stroke starts.
        /// </summary>
        public void BeginStroke() { RequireEditable(); EndStroke(); StrokeActive = true; }
        public bool TryAtomic(Func<MapEditorDocument, bool> operation, out string error)
        {
            // These calls run outside the try, so a read-only document throws here instead of
            // returning false with an error.
            RequireEditable(); EndStroke(); error = null;
            try
            {
                // The operation works on a clone, so any rejection before CopyInto leaves the live
                // document untouched.
                var candidate = MapEditorDocuments.Clone(document);
                // An operation that reports failure ends here with error still null.
                if (!operation(candidate)) return false;
                // Grid operations may not sever or overlap existing user markers.
                foreach (var marker in MapEditorDocuments.Markers(document))
                {
                    var candidateMarker = MapEditorDocuments.Markers(candidate).FirstOrDefault(m => m.Id == marker.Id);
                    // Only a marker whose body was clear before and is blocked afterwards counts,
                    // so a marker that was already blocked does not stop the operation; markers
                    // missing from the clone are not checked.
                    if (candidateMarker != null &&
                        MapEditorValidation.ClearBody(document.Layout, marker.Position.x, marker.Position.y - .9f, false) &&
                        !MapEditorValidation.ClearBody(candidate.Layout, candidateMarker.Position.x, candidateMarker.Position.y - .9f, false))
                    {
                        error = "Операция перекрывает действующий маркер: " + marker.Id; return false;
                    }
                }
                foreach (var actor in document.Placements ?? Array.Empty<AlphaActorPlacement>())
                {
                    var candidateActor = candidate.Placements.FirstOrDefault(a => a.Id == actor.Id);
                    // Actors whose catalog id is not registered, or who are missing from the
                    // clone, are not checked.
                    if (candidateActor != null && AlphaActorRegistry.TryGet(actor.CatalogId, out var definition) &&
                        MapEditorAuthoring.ClearActor(document.Layout, actor.Feet, definition.BodySize) &&
                        !MapEditorAuthoring.ClearActor(candidate.Layout, candidateActor.Feet, definition.BodySize))
                    {
                        error = "Операция перекрывает тело актёра: " + actor.Id; return false;
                    }
                }
                // The two marker codes are left out because the comparisons above already judge
                // marker blocking against the previous layout. Only the first remaining error's
                // message is reported.
                var blocking = MapEditorValidation.Validate(candidate, false)
                    .Where(i => i.Error && i.Code != "marker-blocked" && i.Code != "marker-floor").ToArray();
                if (blocking.Length > 0) { error = blocking[0].MessageRu; return false; }
                string before = JsonUtility.ToJson(document), after = JsonUtility.ToJson(candidate);
                // Identical serialized documents mean nothing changed, so no command is pushed and
                // error stays null.
                if (before == after) return false;
                if (after.Length > 4 * 1024 * 1024) { error = "Операция превышает предел памяти редактора."; return false; }
                MapEditorAuthoring.CopyInto(candidate, document);
                Push(new Command { BeforeDocument = before, AfterDocument = after });
                long total = commands.Sum(c => (long)(c.BeforeDocument?.Length ?? 0) + (c.AfterDocument?.Length ?? 0));
                // Commands are dropped from the oldest end until the stored JSON of all snapshots
                // totals at most 16M characters, always keeping at least one command. Push has
                // already capped the count at 128.
                while (total > 16L * 1024 * 1024 && commands.Count > 1) { var old = commands[0]; total -= (old.BeforeDocument?.Length ?? 0) + (old.AfterDocument?.Length ?? 0); commands.RemoveAt(0); cursor--; }
                return true;
            }
            catch (Exception exception) { error = exception.Message; return false; }
        }
        public bool Paint(int x, int y, BlockMaterial material, bool support)
        {
            RequireEditable();
            var layout = document.Layout;
            // Out-of-grid coordinates return false instead of throwing; only an unknown material
            // throws.
            if (x < 0 || y < 0 || x >= layout.Width || y >= layout.Height) return false;
            if (!BlockMaterials.IsKnown(material)) throw new ArgumentOutOfRangeException(nameof(material));
            // Support is forced off for Empty and Bedrock cells, whatever the caller asked
            // for.
            support = support && material != BlockMaterial.Empty && material != BlockMaterial.Bedrock;
            // Cells are stored row by row: in a layout 10 wide, (3, 2) is index 23.
            int index = y * layout.Width + x;
            // Only material and support are compared here, so repainting an identical cell keeps
            // its properties.
            if (layout.Blocks[index] == material && layout.RequiresSupport[index] == support) return false;
            if (!StrokeActive) BeginStroke();
            // Only the first touch of a cell in a stroke records its Before values. Later touches
            // just overwrite After, so dragging over a cell twice still gives one change.
            if (!stroke.TryGetValue(index, out CellChange change))
                stroke[index] = change = new CellChange
                {
                    Index = index, Before = layout.Blocks[index], BeforeSupport = layout.RequiresSupport[index],
                    BeforeProperties = MapEditorAuthoring.CellProperties(document, x, y)
                };
            change.After = material; change.AfterSupport = support;
            layout.Blocks[index] = material; layout.RequiresSupport[index] = support;
            // Plain painting clears any palette and health on the cell, which the null
            // AfterProperties records.
            MapEditorAuthoring.SetCellProperties(document, x, y, 0, 0f);
            change.AfterProperties = null;
            return true;
        }
        public bool PaintProperties(int x, int y, BlockMaterial material, bool support, int palette, float health)
        {
            RequireEditable();
            var layout = document.Layout;
            if (x < 0 || y < 0 || x >= layout.Width || y >= layout.Height) return false;
            // Palette is checked only for non-empty materials, because Empty always stores palette
            // 0 below.
            if (material != BlockMaterial.Empty && !MapEditorPalettes.Allowed(material, palette) ||
                !MapEditorAuthoring.ValidHealth(health))
                throw new ArgumentException("Invalid cell properties.");
            int index = y * layout.Width + x;
            var before = MapEditorAuthoring.CellProperties(document, x, y);
            var after = new MapEditorCellProperties
            {
                X = x, Y = y,
                Palette = material == BlockMaterial.Empty ? 0 : palette,
                Health = BlockMaterials.Health(material) > 0 ? health : 0f
            };
            support = support && material != BlockMaterial.Empty && material != BlockMaterial.Bedrock;
            // When the new properties are all zero, an unchanged cell must have no stored
            // properties at all; otherwise the stored properties are compared with the new ones.
            if (layout.Blocks[index] == material && layout.RequiresSupport[index] == support &&
                (after.Palette == 0 && after.Health == 0 ? before == null : MapEditorAuthoring.SameProperties(before, after)))
                return false;
            if (!StrokeActive) BeginStroke();
            if (!stroke.TryGetValue(index, out CellChange change))
                stroke[index] = change = new CellChange
                {
                    Index = index, Before = layout.Blocks[index], BeforeSupport = layout.RequiresSupport[index],
                    BeforeProperties = before
                };
            layout.Blocks[index] = material; layout.RequiresSupport[index] = support;
            MapEditorAuthoring.SetCellProperties(document, x, y, after.Palette, after.Health);
            change.After = material; change.AfterSupport = support;
            // After values are read back once they are set, so the command holds exactly what
            // SetCellProperties stored.
            change.AfterProperties = MapEditorAuthoring.CellProperties(document, x, y);
            return true;
        }
        public void EndStroke()
        {
            if (!StrokeActive) return;
            // Cells brought back to their starting material, support and properties during the
            // drag are dropped, and a stroke with no net change pushes nothing.
            var changes = stroke.Values.Where(c => c.Before != c.After ||
                c.BeforeSupport != c.AfterSupport || !MapEditorAuthoring.SameProperties(c.BeforeProperties, c.AfterProperties)).ToArray();
            stroke.Clear(); StrokeActive = false;
            if (changes.Length > 0) Push(new Command { Cells = changes });
        }
        public void MoveMarker(MapEditorMarkerKind kind, int index, Vector2 position)
        {
            RequireEditable(); EndStroke();
            Vector2 before = MapEditorDocuments.MarkerPosition(document, kind, index);
            // Moving a marker to its current position records nothing.
            if (before == position) return;
            MapEditorDocuments.SetMarker(document, kind, index, position);
            Push(new Command { Marker = true, Kind = kind, Index = index, BeforePosition = before, AfterPosition = position });
        }
        public void Rename(string name)
        {
            RequireEditable(); EndStroke();
            if (document.Name == name) return;
            string before = document.Name; document.Name = name;
            Push(new Command { Rename = true, BeforeName = before, AfterName = name });
        }
        private void Push(Command command)
        {
            // Appending after an undo discards the redo tail.
            if (cursor < commands.Count) commands.RemoveRange(cursor, commands.Count - cursor);
            command.BeforeState = state; command.AfterState = ++nextState; state = command.AfterState;
            commands.Add(command); cursor++;
            // At most 128 commands are kept; when the oldest is dropped, the cursor shifts so it
            // still points at the same command.
            if (commands.Count > 128) { commands.RemoveAt(0); cursor--; }
        }
        private void Apply(Command command, bool forward)
        {
            // Revision and SavedUtc are kept aside and restored around the snapshot copy, so undo
            // and redo do not roll back save bookkeeping.
            int revision = document.Revision; string savedUtc = document.SavedUtc;
            if (command.BeforeDocument != null) MapEditorAuthoring.CopyInto(JsonUtility.FromJson<MapEditorDocument>(
                forward ? command.AfterDocument : command.BeforeDocument), document);
            document.Revision = revision; document.SavedUtc = savedUtc;
            if (command.Marker) MapEditorDocuments.SetMarker(document, command.Kind, command.Index,
                forward ? command.AfterPosition : command.BeforePosition);
            if (command.Rename) document.Name = forward ? command.AfterName : command.BeforeName;
            // Only the parts a command carries are replayed: snapshot, marker, name or cells.
            foreach (var cell in command.Cells ?? Array.Empty<CellChange>())
            {
                document.Layout.Blocks[cell.Index] = forward ? cell.After : cell.Before;
                document.Layout.RequiresSupport[cell.Index] = forward ? cell.AfterSupport : cell.BeforeSupport;
                var properties = forward ? cell.AfterProperties : cell.BeforeProperties;
                // The index is split back into coordinates with the current width: 23 at width 10
                // gives (3, 2). Null properties restore as palette 0 and health 0.
                MapEditorAuthoring.SetCellProperties(document, cell.Index % document.Layout.Width, cell.Index / document.Layout.Width,
                    properties != null ? properties.Palette : 0, properties != null ? properties.Health : 0f);
            }
            state = forward ? command.AfterState : command.BeforeState;
        }
        /// <summary>
        /// Undo moves the cursor back and then applies that command backwards; Redo applies the
        /// command at the cursor and then advances.
        /// </summary>
        public bool Undo() { EndStroke(); if (!CanUndo) return false; Apply(commands[--cursor], false); return true; }
        public bool Redo() { EndStroke(); if (!CanRedo) return false; Apply(commands[cursor++], true); return true; }
        public void MarkSaved()
        {
            // Ending the stroke first puts any pending cell edits into the state that is marked as
            // saved.
            EndStroke();
            savedState = state;
            unsavedCopy = false;
        }
    }
}
