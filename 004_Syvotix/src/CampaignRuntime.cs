/*
 * Checks and shapes restored campaign data before it is used. Saved lift, transport and platform
 * states are cross-checked against the authored layout and the world snapshot, and a shared debris
 * record may be claimed by at most one machine. Save JSON is walked against the reflected field
 * shape of a root type, rejecting unknown, duplicate, missing or out-of-range values without
 * building any objects. A fixed upgrade coin total is split across playable maps and their leading
 * resource sources, and receipt strings are formed for the resulting drops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public static class CampaignMachineSnapshotValidation
    {
        /// <summary>
        /// Any mismatch throws ArgumentException. Null state arrays count as empty and must then
        /// match an empty definition list.
        /// </summary>
        public static void Validate(LevelLayout layout, WorldSnapshot world, CampaignElevatorState[] lifts, CampaignTransportState[] transports, CampaignPlatformState[] platforms)
        {
            if (layout == null || world == null || layout.Width != world.width || layout.Height != world.height)
                throw new ArgumentException("Machine/world identity mismatch.");
            // ToDictionary throws if two debris records share an id. The referenced set persists
            // across all three machine loops, so claims are counted over the whole snapshot.
            BlockWorld.ValidateSnapshot(world); var matter = (world.debris ?? Array.Empty<DebrisState>()).ToDictionary(d => d.id); var referenced = new HashSet<int>();
            DebrisState Resolve(int id)
            {
                // The id is added to referenced before the lookup, so a second claim fails whether
                // or not the record exists. The result is that one debris record backs at most one
                // lift, transport or platform.
                if (id <= 0 || !referenced.Add(id) || !matter.TryGetValue(id, out var state)) throw new ArgumentException("Missing or multiply owned shared machine debris.");
                MovingMatterPolicy.Validate(state); return state;
            }
            lifts ??= Array.Empty<CampaignElevatorState>(); transports ??= Array.Empty<CampaignTransportState>(); platforms ??= Array.Empty<CampaignPlatformState>();
            var liftDefs = layout.Elevators ?? Array.Empty<CampaignElevatorDefinition>(); var transportDefs = layout.Transports ?? Array.Empty<CampaignTransportDefinition>(); var platformDefs = layout.Platforms ?? Array.Empty<CampaignPlatformDefinition>();
            // Equal counts plus distinct saved ids let each definition find its state by Id.
            // Checking distinctness first keeps SingleOrDefault below from throwing
            // InvalidOperationException in place of the ArgumentException callers expect.
            if (lifts.Length != liftDefs.Length || transports.Length != transportDefs.Length || platforms.Length != platformDefs.Length || lifts.Any(s => s == null) || transports.Any(s => s == null) || platforms.Any(s => s == null) || lifts.Select(s => s.Id).Distinct().Count() != lifts.Length || transports.Select(s => s.Id).Distinct().Count() != transports.Length || platforms.Select(s => s.Id).Distinct().Count() != platforms.Length) throw new ArgumentException("Saved machine set differs from its authored map.");

            foreach (var def in liftDefs)
            {
                def.Validate(); var s = lifts.SingleOrDefault(x => x.Id == def.Id);
                // Y must lie in [-height, height+8]; with height 64 that is [-64, 72]. The
                // squared-velocity cap of 1,000,000 limits speed to 1000. Stop indexes and up to 8
                // queued stops must index def.Stops. A StoryBreaker lift holds no queue, and zero
                // health requires MotorFailed.
                if (s == null || !Finite(s.Y, -world.height, world.height + 8) || !Finite(s.Health, 0, def.Health) || !Finite(s.Dwell, 0, 20) || s.CurrentStop < 0 || s.CurrentStop >= def.Stops.Length || s.TargetStop < 0 || s.TargetStop >= def.Stops.Length || s.Queue == null || s.Queue.Length > 8 || s.Queue.Any(i => i < 0 || i >= def.Stops.Length) || !Point(s.Velocity) || s.Velocity.sqrMagnitude > 1_000_000f || (s.StoryBreaker && s.Queue.Length != 0) || ((s.Health <= 0f && !s.MotorFailed) || (s.FallenDebrisId < 0)))
                    throw new ArgumentException("Invalid saved callable lift.");
                if (s.FallenDebrisId > 0)
                {
                    // A fallen floor is only valid for a dead lift. It must be 1 to 12 wood blocks
                    // forming a centred row of ceil(Width) planks; a width of 3.2 needs exactly 4.
                    var state = Resolve(s.FallenDebrisId); if (s.Health > 0f || state.offsets.Length < 1 || state.offsets.Length > 12 || state.materials.Any(m => m != BlockMaterial.Wood) || !StraightPlanks(state, Mathf.CeilToInt(def.Width))) throw new ArgumentException("Invalid shared lift floor.");
                }
            }
            foreach (var def in transportDefs)
            {
                def.Validate(); var s = transports.SingleOrDefault(x => x.Id == def.Id);
                // Per-cell arrays must match the definition's cell count. The position may stray
                // up to 512 beyond the world size, and there can be no more debris records than
                // cells, with no repeats.
                if (s == null || s.CellHealth == null || s.CellHealth.Length != def.Cells.Length || s.CellDetached == null || s.CellDetached.Length != def.Cells.Length || !Point(s.Position) || !Point(s.Velocity) || s.Velocity.sqrMagnitude > 1_000_000f || !float.IsFinite(s.Rotation) || !Finite(s.AngularVelocity, -100000f, 100000f) || Mathf.Abs(s.Position.x) > world.width + 512 || Mathf.Abs(s.Position.y) > world.height + 512 || s.DebrisIds == null || s.DebrisIds.Length > def.Cells.Length || s.DebrisIds.Distinct().Count() != s.DebrisIds.Length)
                    throw new ArgumentException("Invalid saved finite transport.");
                // The drive state is checked by a drive built from this definition. lostBearing
                // becomes true once any bearing cell is detached.
                new CampaignTransportDrive(def).ValidateState(s.Drive); bool lostBearing = false;
                // Cell health lies between 0 and the authored cell health, and a cell at zero
                // health must also be detached.
                for (int i = 0; i < def.Cells.Length; i++) { if (!Finite(s.CellHealth[i], 0, def.Cells[i].Health) || s.CellHealth[i] <= 0 && !s.CellDetached[i]) throw new ArgumentException("Invalid saved transport cell."); lostBearing |= def.Cells[i].Bearing && s.CellDetached[i]; }
                // && binds tighter than ||, so there are two separate rules. Losing a bearing cell
                // forces a failed drive. A working drive keeps the body within 0.05 of origin plus
                // drive offset.
                if (lostBearing && !s.Drive.Failed || !s.Drive.Failed && Vector2.Distance(s.Position, def.Origin + s.Drive.Offset) > 0.05f) throw new ArgumentException("Saved transport drive disagrees with finite supports.");
                // This builds a pool of detached cell counts per MaterialId. Each debris block's
                // material name then draws one from its pool. With two detached Stone cells,
                // debris holding three Stone blocks throws.
                var detached = def.Cells.Where((_, i) => s.CellDetached[i]).GroupBy(c => c.MaterialId).ToDictionary(g => g.Key, g => g.Count());
                foreach (int id in s.DebrisIds) foreach (var g in Resolve(id).materials.GroupBy(m => m.ToString()))
                    { if (!detached.TryGetValue(g.Key, out int available) || g.Count() > available) throw new ArgumentException("Saved transport debris exceeds its detached finite material."); detached[g.Key] = available - g.Count(); }
            }
            foreach (var def in platformDefs)
            {
                def.Validate(); var s = platforms.SingleOrDefault(x => x.Id == def.Id);
                // The clock must lie in 0 to 86400 and the warning in -1 to 0.65. Collapsed must
                // equal health ≤ 0. The position may exceed the world size by at most 8.
                if (s == null || !Finite(s.Clock, 0, 86400) || !Finite(s.Warning, -1, .65f) || !Finite(s.Health, 0, def.Health) || s.Collapsed != s.Health <= 0 || !Point(s.Position) || Mathf.Abs(s.Position.x) > world.width + 8 || Mathf.Abs(s.Position.y) > world.height + 8 || s.FallenDebrisId < 0)
                    throw new ArgumentException("Invalid saved finite platform.");
                // Planks require a collapsed platform and ceil(Size.x) straight offsets, all of
                // the definition's material. Enum.Parse throws ArgumentException if MaterialId
                // names no BlockMaterial.
                if (s.FallenDebrisId > 0) { var state = Resolve(s.FallenDebrisId); var material = (BlockMaterial)Enum.Parse(typeof(BlockMaterial), def.MaterialId); if (!s.Collapsed || !StraightPlanks(state, Mathf.CeilToInt(def.Size.x)) || state.materials.Any(m => m != material)) throw new ArgumentException("Invalid shared finite platform planks."); }
            }
        }
        static bool Point(Vector2 p) => float.IsFinite(p.x) && float.IsFinite(p.y);
        static bool StraightPlanks(DebrisState state, int count)
        {
            if (state.offsets.Length != count) return false;
            // Offsets must sit on y = 0 at unit spacing, centred on zero: count 4 gives -1.5,
            // -0.5, 0.5, 1.5, each within 0.0001.
            for (int i = 0; i < count; i++) if (Vector2.Distance(state.offsets[i], new Vector2(i - (count - 1) * .5f, 0)) > .0001f) return false;
            return true;
        }
        /// <summary>
        /// IsFinite rejects infinities that a loose bound would admit; NaN fails it as well.
        /// </summary>
        static bool Finite(float value, float min, float max) => float.IsFinite(value) && value >= min && value <= max;
    }

    public static class CampaignTypedSaveGuard060
    {
        /// <summary>
        /// The byte count uses a throwing UTF-8 encoder, so text with a lone surrogate fails here.
        /// Exactly one value of rootType must follow, with only whitespace after it.
        /// </summary>
        public static void Check(string json, Type rootType, int maximumBytes) { if (json == null || rootType == null || maximumBytes < 1 || new UTF8Encoding(false, true).GetByteCount(json) > maximumBytes) throw new InvalidDataException("Typed save byte bound"); var reader = new Reader(json); reader.Value(rootType, 0); reader.End(); }
        /// <summary>
        /// The legacy reader leaves PortalAction and PortalAmbient060 out of each object's field
        /// set. Older saves lacking them pass the missing-field check, while a save that contains
        /// them fails as an unknown field.
        /// </summary>
        public static void CheckFrozenLegacy(string json, Type rootType, int maximumBytes) { if (json == null || rootType == null || maximumBytes < 1 || new UTF8Encoding(false, true).GetByteCount(json) > maximumBytes) throw new InvalidDataException("Typed legacy byte bound"); var reader = new Reader(json, true); reader.Value(rootType, 0); reader.End(); }
        sealed class Reader
        {
            /// <summary>
            /// at is the read cursor. nodes counts every value visited across the whole document,
            /// capped at MaxNodes.
            /// </summary>
            readonly string text; readonly bool frozenLegacy; int at, nodes; const int MaxNodes = 4000000;
            public Reader(string s, bool legacy = false) { text = s; frozenLegacy = legacy; }
            void White() { while (at < text.Length && (text[at] == ' ' || text[at] == '\t' || text[at] == '\n' || text[at] == '\r')) at++; }
            bool Take(char c) { White(); if (at < text.Length && text[at] == c) { at++; return true; } return false; }
            void Need(char c) { if (!Take(c)) throw new InvalidDataException("Typed JSON delimiter"); }
            public void End() { White(); if (at != text.Length) throw new InvalidDataException("Typed JSON trailing bytes"); }
            bool Null() { White(); if (at + 4 <= text.Length && text.Substring(at, 4) == "null") { at += 4; return true; } return false; }
            string String()
            {
                Need('"'); var b = new StringBuilder(); while (at < text.Length)
                {
                    char ch = text[at++]; if (ch == '"') { string value=b.ToString(); new UTF8Encoding(false, true).GetBytes(value); return value; } if (ch < 32) throw new InvalidDataException("Typed JSON control"); if (ch == '\\') { if (at >= text.Length) throw new InvalidDataException("Typed JSON escape"); switch (text[at++]) { case '"': ch = '"'; break; case '\\': ch = '\\'; break; case '/': ch = '/'; break; case 'b': ch = '\b'; break; case 'f': ch = '\f'; break; case 'n': ch = '\n'; break; case 'r': ch = '\r'; break; case 't': ch = '\t'; break; case 'u': if (at + 4 > text.Length || !ushort.TryParse(text.Substring(at, 4), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var e)) throw new InvalidDataException("Typed JSON unicode"); at += 4; ch = (char)e; break; default: throw new InvalidDataException("Typed JSON escape"); } } b.Append(ch);
                }
                throw new InvalidDataException("Typed JSON unterminated string");
            }
            string Number()
            {
                // This follows the JSON number grammar and returns the raw slice. A single leading
                // 0 stops the integer part, so "01" returns "0" and leaves '1' for the caller's
                // delimiter check to reject. "1." and "2e" throw.
                White(); int start = at; if (at < text.Length && text[at] == '-') at++; if (at >= text.Length) throw new InvalidDataException("Typed JSON number"); if (text[at] == '0') at++; else if (text[at] >= '1' && text[at] <= '9') { while (at < text.Length && text[at] >= '0' && text[at] <= '9') at++; } else throw new InvalidDataException("Typed JSON number"); if (at < text.Length && text[at] == '.') { at++; int digits = at; while (at < text.Length && text[at] >= '0' && text[at] <= '9') at++; if (at == digits) throw new InvalidDataException("Typed JSON fraction"); } if (at < text.Length && (text[at] == 'e' || text[at] == 'E')) { at++; if (at < text.Length && (text[at] == '+' || text[at] == '-')) at++; int digits = at; while (at < text.Length && text[at] >= '0' && text[at] <= '9') at++; if (at == digits) throw new InvalidDataException("Typed JSON exponent"); } return text.Substring(start, at - start);
            }
            static bool Integral(Type t) => t == typeof(byte) || t == typeof(sbyte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int) || t == typeof(uint) || t == typeof(long) || t == typeof(ulong);
            public void Value(Type t, int depth)
            {
                // Nesting beyond 48 levels or more than MaxNodes values throws before any parsing.
                if (depth > 48 || ++nodes > MaxNodes) throw new InvalidDataException("Typed JSON shape bound");
                // Nullable value types and reference types accept a literal null, while plain
                // value types must carry a value.
                var nullable = Nullable.GetUnderlyingType(t); if (nullable != null) { if (Null()) return; t = nullable; } else if (!t.IsValueType && Null()) return;
                if (t == typeof(string)) { String(); return; } if (t == typeof(bool)) { White(); if (at + 4 <= text.Length && text.Substring(at, 4) == "true") { at += 4; return; } if (at + 5 <= text.Length && text.Substring(at, 5) == "false") { at += 5; return; } throw new InvalidDataException("Typed JSON bool"); }
                // Integers and enums must be written as plain integers. Convert.ChangeType detects
                // range errors, so 300 for a byte becomes an overflow error. Enums are read by
                // their underlying number and must be a defined member.
                if (t.IsEnum || Integral(t)) { string raw = Number(); if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) throw new InvalidDataException("Typed JSON integer required"); try { object value = Convert.ChangeType(raw, t.IsEnum ? Enum.GetUnderlyingType(t) : t, System.Globalization.CultureInfo.InvariantCulture); if (t.IsEnum && !Enum.IsDefined(t, value)) throw new InvalidDataException("Typed JSON enum"); } catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException) { throw new InvalidDataException("Typed JSON integer overflow", ex); } return; }
                // Floats are parsed as double and must also fit float, so 1e39 fails. Any value
                // parsing to infinity or overflowing double is rejected as well.
                if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) { string raw = Number(); try { if (t == typeof(decimal)) decimal.Parse(raw, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture); else { double d = double.Parse(raw, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture); if (double.IsNaN(d) || double.IsInfinity(d) || (t == typeof(float) && (d > float.MaxValue || d < -float.MaxValue))) throw new InvalidDataException("Typed JSON finite number required"); } } catch (Exception ex) when (ex is FormatException || ex is OverflowException) { throw new InvalidDataException("Typed JSON numeric overflow", ex); } return; }
                // Arrays and List<T> are read as JSON arrays, with each element checked one level
                // deeper. [] is allowed, but a trailing comma fails on the missing element.
                var element = t.IsArray ? t.GetElementType() : (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null); if (element != null) { Need('['); if (Take(']')) return; do { Value(element, depth + 1); } while (Take(',')); Need(']'); return; }
                if (typeof(System.Collections.IDictionary).IsAssignableFrom(t) || t == typeof(object) || t.IsInterface || t.IsAbstract || t == typeof(char)) throw new InvalidDataException("Unsupported typed save field");
                var fields = new Dictionary<string, Type>(StringComparer.Ordinal);
                // Vector2Int is given fixed integer x and y fields. Other types gather instance
                // fields up the base chain that are public or marked SerializeField, skipping
                // static, readonly, const and NonSerialized ones. A name repeated between a base
                // and a derived class throws.
                if (t == typeof(Vector2Int)) { fields.Add("x", typeof(int)); fields.Add("y", typeof(int)); } else for (var current = t; current != null && current != typeof(object); current = current.BaseType) foreach (var field in current.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) { if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false)) continue; bool serialized = field.IsPublic; foreach (var attr in field.GetCustomAttributes(false)) if (attr.GetType().FullName == "UnityEngine.SerializeField") serialized = true; if (frozenLegacy && (field.Name == "PortalAction" || field.Name == "PortalAmbient060")) continue; if (serialized) { if (fields.ContainsKey(field.Name)) throw new InvalidDataException("Ambiguous typed field"); fields.Add(field.Name, field.FieldType); } }
                // Types with no serialized fields or more than 256 are refused, so such a type
                // cannot stand in as an empty object.
                if (fields.Count == 0 || fields.Count > 256) throw new InvalidDataException("Unsupported typed object: " + t.FullName);
                // Keys may come in any order, but each must name a known field and appear once.
                // The final count check means every field must be present.
                Need('{'); var seen = new HashSet<string>(StringComparer.Ordinal); if (!Take('}')) { do { string name = String(); if (!seen.Add(name) || !fields.TryGetValue(name, out var ft)) throw new InvalidDataException("Unknown or duplicate typed field"); Need(':'); Value(ft, depth + 1); } while (Take(',')); Need('}'); } if (seen.Count != fields.Count) throw new InvalidDataException("Missing typed field");
            }
        }
    }

    public static class CampaignUpgradeCoinBudget
    {
        public const string SourcePrefix = "upgrade-coins-v1:";
        public const string DropPrefix = "upgrade-v1-";
        public const int SourcesPerMap = 16;
        /// <summary>
        /// The product is checked, so an overflow of int throws OverflowException here rather than
        /// wrapping.
        /// </summary>
        public static int Total => checked((int)(CastleProgression.FullUpgradeCostPerCharacter * CastleProgression.SupportedCharacterCount));
        public static int MapAmount(int index)
        {
            if (index < 0 || index >= 69) throw new ArgumentOutOfRangeException(nameof(index));
            // The total is split over 69 map slots, with the first Total % 69 slots getting one
            // more. For 1000: 34 slots get 15 and 35 get 14, summing to 1000.
            return Total / 69 + (index < (Total % 69) ? 1 : 0);
        }
        public static int MapIndex(string map)
        {
            // This returns the map's position in the playable list, or -1 when the map is absent.
            for (int i = 0; i < CampaignCatalog.PlayableLevelIds.Count; i++)
                if (CampaignCatalog.PlayableLevelIds[i] == map) return i;
            return -1;
        }
        public static void Apply(List<ResourceSource> sources, string map)
        {
            // Maps outside the playable list keep their sources unchanged.
            int index = MapIndex(map); if (index < 0) return;
            int budgeted = SourcesPerMap, total = MapAmount(index);
            if (sources.Count < budgeted) throw new InvalidOperationException("Campaign hidden coin source budget cannot fit authored terrain.");
            for (int i = 0; i < sources.Count; i++)
            {
                var source = sources[i];
                if (i < budgeted) {
                    source.Id = SourcePrefix + source.Id;
                    source.Kind = MvpResourceKind.Coins;
                    // The first SourcesPerMap sources become coins with prefixed ids and share the
                    // map's amount the same way maps share the total. A map amount of 15 gives 1
                    // coin to each of the first fifteen and 0 to the sixteenth.
                    source.Amount = total / budgeted + (i < total % budgeted ? 1 : 0);
                } else if (source.Kind == MvpResourceKind.Coins) {
                    // Coin sources past the first sixteen become two materials so a map never yields
                    // coins beyond its budgeted share.
                    source.Kind = MvpResourceKind.Materials; source.Amount = 2;
                }
            }
        }
        public static CampaignUpgradeSourceProof[] ExportSourceProof(BlockWorld world, string map)
        {
            // Only coin entries from the terrain table are exported. ordinal counts among those
            // entries, and cell coordinates truncate the position. Receipt throws if the map is
            // not playable.
            return ResourceLootLedger.TerrainTable(world, map, true).Where(s => s.Kind == MvpResourceKind.Coins).Select((s,i) => new CampaignUpgradeSourceProof {
                map = map, sourceId = s.Id, ordinal = i, amount = s.Amount, cellX = (int)s.Position.x, cellY = (int)s.Position.y,
                dropId = DropPrefix + ResourceLootLedger.DropId(s.Id,0),
                receipt = Receipt(map, DropPrefix + ResourceLootLedger.DropId(s.Id,0))
            }).ToArray();
        }
        /// <summary>
        /// The prefix test is ordinal, so culture settings cannot change the match.
        /// </summary>
        public static bool IsBudgetDrop(string id) => id != null && id.StartsWith(DropPrefix, StringComparison.Ordinal);
        public static string Receipt(string map, string drop)
        {
            if (MapIndex(map) < 0 || !IsBudgetDrop(drop)) throw new ArgumentException("Invalid campaign upgrade receipt.");
            // The receipt is the source prefix, the map id, a colon and the drop id, joined in
            // that order.
            return SourcePrefix + map + ":" + drop;
        }
    }
}
