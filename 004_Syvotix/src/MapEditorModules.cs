/*
 * Defines a portable, serializable building module (cells, objects, sections and foundation
 * anchors), checks it, and stamps it into a map editor document. Validate checks the schema, the
 * passport fields, the size budgets and every cell, object and section. Preview runs Validate and
 * then tests the target map: grid consistency, bounds, overlap with existing matter and objects,
 * support connectivity and object footing. TryInsert clones the module and runs Apply through the
 * history's atomic operation. Apply runs Preview again, then writes blocks, anchors and objects,
 * and appends a placement record that holds a SHA-256 hash of the module JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Syvotix.Campaign; using Syvotix.World;

// Portable authored-module transaction. Insertion consumes existing region
// coordinates; it never shifts/recolors existing material or objects.
namespace Syvotix
{
/// <summary>
/// Coordinates are module-local. Validate requires Palette in 0..2, and Bedrock cells must have
/// Health 0 and RequiresSupport false. RequiresSupport defaults to true, so a cell whose JSON omits
/// the field still needs support.
/// </summary>
[Serializable] public sealed class MapEditorModuleCell { public int X, Y, Palette; public string MaterialId; public float Health; public bool RequiresSupport = true; }
/// <summary>
/// Kind must be "prop", "barrel" or "light". Position is module-local in cell units and must stay
/// at least half a cell inside the module edges.
/// </summary>
[Serializable] public sealed class MapEditorModuleObject { public string Id, Kind; public Vector2 Position; public int Palette; public float Health; public LevelProp Prop; public LevelLight Light; }
/// <summary>
/// Validate only accepts a section whose rectangle lies entirely inside the module.
/// </summary>
[Serializable] public sealed class MapEditorModuleSection { public string Id, Name; public int X, Y, Width, Height; }
[Serializable] public sealed class MapEditorModuleStatus { public bool Passport, CellsAuthored, Imported, PhysicsValidated, ArtistAccepted; }
[Serializable] public sealed class MapEditorModuleSnapshot {
    /// <summary>
    /// MaxSide limits Width and Height, and MaxCells and MaxObjects limit the array lengths.
    /// Validate caps Sections separately at 64.
    /// </summary>
    public const int CurrentSchema = 1, MaxSide = 96, MaxCells = 4096, MaxObjects = 128;
    /// <summary>
    /// Validate keeps GroundLine within 0..Height and FoundationDepth within 0..GroundLine. A
    /// placement stores GroundY as origin.y plus GroundLine.
    /// </summary>
    public int SchemaVersion = CurrentSchema, ModuleVersion = 1, Width, Height, GroundLine, FoundationDepth;
    public string ModuleId, Name, Category, RegionStyle, Origin, Author;
    /// <summary>
    /// Must lie inside the module rectangle. Insertion does not read it.
    /// </summary>
    public Vector2Int Anchor;
    public MapEditorModuleCell[] Cells = Array.Empty<MapEditorModuleCell>();
    public MapEditorModuleObject[] Objects = Array.Empty<MapEditorModuleObject>();
    public MapEditorModuleSection[] Sections = Array.Empty<MapEditorModuleSection>();
    // Local-coordinate final bearing blocks. Validation requires membership in
    // Cells, so side walls/props cannot accidentally emit an empty contract.
    public Vector2Int[] FoundationAnchors = Array.Empty<Vector2Int>();
    public MapEditorModuleStatus Status = new MapEditorModuleStatus();
}
/// <summary>
/// ObjectIds and ObjectKeys are parallel arrays. Each key is a kind plus the index the object
/// received in its layout list at insertion, for example "barrel:3".
/// </summary>
[Serializable] public sealed class MapEditorModulePlacement { public string Id, ModuleId, SnapshotHash; public int ModuleVersion, X, Y, GroundY, FoundationDepth; public string[] ObjectIds = Array.Empty<string>(), ObjectKeys = Array.Empty<string>(); }

public static partial class MapEditorModules
{
    /// <summary>
    /// Deep copy by a JsonUtility round trip, so only fields JsonUtility serializes carry over. A
    /// null source returns null.
    /// </summary>
    public static MapEditorModuleSnapshot Clone(MapEditorModuleSnapshot source) => source == null ? null : JsonUtility.FromJson<MapEditorModuleSnapshot>(JsonUtility.ToJson(source));
    /// <summary>
    /// Returns the SHA-256 of the UTF-8 bytes as 64 lowercase hex characters, with the dashes from
    /// BitConverter removed.
    /// </summary>
    public static string Hash(string json) { using (var sha = SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(json))).Replace("-", "").ToLowerInvariant(); }
    /// <summary>
    /// The leading-digit check stops a numeric string such as "3" from parsing into an enum value.
    /// IsDefined rejects combined or undefined values. The parse is case-sensitive, and the zero
    /// value is never accepted.
    /// </summary>
    public static bool Material(string id, out BlockMaterial material)
    {
        // The out value is set before the checks so it is defined on every failure path.
        material = 0;
        return !string.IsNullOrEmpty(id) && !char.IsDigit(id[0])
            && Enum.TryParse(id, false, out material) && Enum.IsDefined(typeof(BlockMaterial), material) && material != 0;
    }
    public static bool Validate(MapEditorModuleSnapshot module, out string error)
    {
        error = null;
        if (module == null) return Fail(out error, "Нет данных модуля.");
        // A portable program artifact must definitively know its schema and
        // every length bound. Zero valued old/confused JSON cannot be inferred
        // as v1, and a huge label must not survive schema/file/pack validation.
        if (module.SchemaVersion != MapEditorModuleSnapshot.CurrentSchema) return Fail(out error, "Версия модуля не поддерживается.");
        // ModuleId and Name must not be blank. Category, RegionStyle and Author may be empty but
        // not null. Origin is not checked.
        if (string.IsNullOrWhiteSpace(module.ModuleId) || module.ModuleId.Length > 100 || module.ModuleVersion < 1 || string.IsNullOrWhiteSpace(module.Name) || module.Name.Length > 100 || module.Category == null || module.Category.Length > 50 || module.RegionStyle == null || module.RegionStyle.Length > 100 || module.Author == null || module.Author.Length > 100 || module.Width < 1 || module.Height < 1 || module.Width > MapEditorModuleSnapshot.MaxSide || module.Height > MapEditorModuleSnapshot.MaxSide || module.Anchor.x < 0 || module.Anchor.y < 0 || module.Anchor.x >= module.Width || module.Anchor.y >= module.Height || module.GroundLine < 0 || module.GroundLine > module.Height || module.FoundationDepth < 0 || module.FoundationDepth > module.GroundLine) return Fail(out error, "Некорректный паспорт или размер модуля.");
        // A module needs at least one cell, while Objects and Sections may be empty.
        if (module.Cells == null || module.Objects == null || module.Sections == null || module.Cells.Length == 0 || module.Cells.Length > MapEditorModuleSnapshot.MaxCells || module.Objects.Length > MapEditorModuleSnapshot.MaxObjects || module.Sections.Length > 64) return Fail(out error, "Превышен бюджет или отсутствует геометрия модуля.");
        // Detects duplicate coordinates here and is reused later to confirm that each foundation
        // anchor is a real cell.
        var cells = new HashSet<Vector2Int>();
        foreach (var c in module.Cells)
        {
            // JsonUtility can materialize null. Structural number checks are
            // necessary but not sufficient; a module with neither cells nor
            // objects is an empty style brush, not an authored portable file.
            if (c == null || c.X < 0 || c.Y < 0 || c.X >= module.Width || c.Y >= module.Height || !cells.Add(new Vector2Int(c.X, c.Y)) || !Material(c.MaterialId, out var m) || c.Palette < 0 || c.Palette >= 3 || !MapEditorPalettes.Allowed(m, c.Palette) || !MapEditorAuthoring.ValidHealth(c.Health) || (m == BlockMaterial.Bedrock ? c.Health != 0f || c.RequiresSupport : BlockMaterials.Health(m) <= 0f)) return Fail(out error, "Неизвестный материал, повтор клетки или неверные HP/опоры.");
        }
        // Ordinal comparison, so ids that differ only in case count as distinct.
        var ids = new HashSet<string>(StringComparer.Ordinal);
        foreach (var o in module.Objects)
        {
            // With Width 4, x must lie in [0.5, 3.5]. The 0.98-wide box Preview builds around such
            // a point then spans at most 0.01..3.99, inside the module.
            if (o == null || string.IsNullOrEmpty(o.Id) || o.Id.Length > 100 || !ids.Add(o.Id) || !float.IsFinite(o.Position.x) || !float.IsFinite(o.Position.y) || o.Position.x < 0.5f || o.Position.y < 0.5f || o.Position.x > module.Width - 0.5f || o.Position.y > module.Height - 0.5f || o.Palette < 0 || o.Palette >= 3 || !MapEditorAuthoring.ValidHealth(o.Health)) return Fail(out error, "Некорректный объект модуля.");
            // A prop must be a "bush" with a finite Scale in (0, 4].
            if (o.Kind == "prop") { if (o.Prop == null || o.Prop.Kind != "bush" || !float.IsFinite(o.Prop.Scale) || o.Prop.Scale <= 0f || o.Prop.Scale > 4f) return Fail(out error, "В модуле поддерживается только разрушаемый куст, а не цельный дом-спрайт."); }
            else if (o.Kind == "light")
            {
                var light = o.Light;
                // Radius must be in (0, 30], Intensity in [0, 4] and each colour channel in [0,
                // 1]. A light's Health must be exactly 0.
                if (light == null || !float.IsFinite(light.Radius) || light.Radius <= 0f || light.Radius > 30f || !float.IsFinite(light.Intensity) || light.Intensity < 0f || light.Intensity > 4f || !float.IsFinite(light.R) || !float.IsFinite(light.G) || !float.IsFinite(light.B) || light.R < 0f || light.R > 1f || light.G < 0f || light.G > 1f || light.B < 0f || light.B > 1f || o.Health != 0f) return Fail(out error, "Некорректный авторский источник света.");
            }
            else if (o.Kind != "barrel") return Fail(out error, "Этот тип объекта нельзя сохранять в модуле.");
        }
        // With module Width 10, a section at X 7 with Width 3 fits, but X 8 with Width 3 fails
        // because 11 > 10.
        foreach (var s in module.Sections) if (s == null || string.IsNullOrEmpty(s.Id) || s.X < 0 || s.Y < 0 || s.Width < 1 || s.Height < 1 || s.X + s.Width > module.Width || s.Y + s.Height > module.Height) return Fail(out error, "Секция выходит за границы модуля.");
        var anchors = new HashSet<Vector2Int>();
        // A null anchor array counts as empty. Each anchor must be unique and must coincide with a
        // module cell.
        foreach (var c in module.FoundationAnchors ?? Array.Empty<Vector2Int>()) if (!anchors.Add(c) || !cells.Contains(c)) return Fail(out error, "Конечная опора модуля должна быть уникальным реальным блоком.");
        return true;
    }
    /// <summary>
    /// Sets the message and returns false, so callers can write return Fail(...).
    /// </summary>
    static bool Fail(out string error, string message) { error = message; return false; }
}

public static class MapEditorModuleInsertion
{
    /// <summary>
    /// Read-only check that leaves the document unchanged. TryInsert calls it on the caller's
    /// document, and Apply calls it on the document it is about to write.
    /// </summary>
    public static bool Preview(MapEditorDocument document, MapEditorModuleSnapshot module, Vector2Int origin, out string error)
    {
        error = null;
        if (!MapEditorModules.Validate(module, out error)) return false;
        // An Original document or one without a layout is refused before any grid access.
        if (document?.Layout == null || document.Original) return Fail(out error, "Оригинал защищён. Сначала создайте копию.");
        var l = document.Layout;
        // A pack-shaped artifact can be edited on disk into dimensions/grid
        // arrays that disagree. Treat the mutable arrays as hostile, not as
        // trusted editor invariants.
        if (l.Width < 1 || l.Height < 1 || l.Blocks == null || l.RequiresSupport == null || l.Blocks.Length != l.Width * l.Height || l.RequiresSupport.Length != l.Blocks.Length || document.Story == null) return Fail(out error, "Повреждённая сетка карты.");
        // The module's local (0,0) lands at origin. With layout Width 100 and module Width 8,
        // origin.x may be at most 92.
        if (origin.x < 0 || origin.y < 0 || origin.x + module.Width > l.Width || origin.y + module.Height > l.Height) return Fail(out error, "Модуль выходит за границы карты.");
        // Allows at most 1023 existing placements, and the combined object count after insertion
        // must not exceed 4096.
        if ((document.ModulePlacements?.Length ?? 0) >= 1024 || MapEditorAuthoring.Objects(document).Count() + module.Objects.Length > 4096) return Fail(out error, "Превышен бюджет объектов / экземпляров карты.");
        // Empty cells are not overwritten, so only blocks/markers need overlap checks.
        var added = new HashSet<int>(); bool Solid(int x, int y) => x >= 0 && y >= 0 && x < l.Width && y < l.Height && (added.Contains(y*l.Width+x) || l.At(x,y) != BlockMaterial.Empty);
        // Solid, above, treats out-of-range coordinates as empty and counts cells already accepted
        // into added as solid. That lets the later checks see the module's own blocks.
        var existing = MapEditorAuthoring.Objects(document).ToArray();
        foreach (var c in module.Cells)
        {
            // Row-major index: with Width 100, cell (4, 2) is 204.
            int x = c.X + origin.x, y = c.Y + origin.y, index = y*l.Width+x;
            // Any module cell landing on non-empty matter rejects the whole insertion.
            if (l.At(x, y) != BlockMaterial.Empty) return Fail(out error, "Блоки пересекают существующую материю. Вставка ничего не заменяет.");
            // The 0.98 box sits just inside the cell, so an object merely touching the cell edge
            // does not count as overlapping.
            var b=new Bounds(new Vector2(x+.5f,y+.5f),new Vector2(.98f,.98f));
            if (existing.Any(e=>e.Bounds.Intersects(b))) return Fail(out error, "Блок перекрывает существующий объект / маркер.");
            added.Add(index);
        }
        // Structural preview before a pick. Connectivity must include existing
        // grounded/engaged geometry, or a floater nested in a cavity could hover
        // while each visit is erroneously rejected as “not ground-rooted”.
        var ground=new HashSet<int>();
        // Flood fill over solid 4-neighbours from each added cell, crossing both new and existing
        // blocks. The shared ground set makes a component reached earlier skip its later start
        // cells.
        foreach(var start in added) if(!ground.Contains(start)){
            bool rooted=false;var q=new Queue<int>();q.Enqueue(start);ground.Add(start);
            while(q.Count>0){int n=q.Dequeue();int x0=n%l.Width,y0=n/l.Width;
                // A neighbour already in the layout roots the component if it is Bedrock or does
                // not itself need support; row 0 always roots. Added cells never root each other,
                // so a module must touch bearing geometry.
                if(y0==0 || (!added.Contains(n) && (l.At(x0,y0)==BlockMaterial.Bedrock || !l.RequiresSupport[n]))) rooted=true;
                // Out-of-range neighbours never get an index enqueued, because Solid rejects them
                // before ground.Add runs.
                foreach(var o in new[]{Vector2Int.left,Vector2Int.right,Vector2Int.up,Vector2Int.down}){int nx=x0+o.x,ny=y0+o.y,id=ny*l.Width+nx;if(Solid(nx,ny)&&ground.Add(id))q.Enqueue(id);}}
            // A single unrooted component fails the preview, even when other components are
            // rooted.
            if(!rooted) return Fail(out error, "Нет связи с опорой. Поставьте основание на землю или свяжите пролёт с опорами.");
        }
        // Holds boxes of module objects already accepted, so two module objects cannot overlap
        // each other.
        var bounds = new List<Bounds>();
        foreach (var o in module.Objects)
        {
            // Lights get no overlap, block or footing checks. Every other object is shifted into
            // map coordinates and given a 0.98 box.
            if(o.Kind == "light") continue; var p = o.Position + origin; var b = new Bounds(new Vector3(p.x, p.y), new Vector2(.98f, .98f));
            if (existing.Any(e => e.Bounds.Intersects(b)) || bounds.Any(a=>a.Intersects(b))) return Fail(out error, "Объекты пересекаются.");
            // Props/bushes are gameplay targets with collision whose bounds
            // overlap footprint cells. Allowing a blind transaction would give
            // the player/bullets a phantom target intersecting dirt/path.
            for(int y=Mathf.FloorToInt(b.min.y),maxY=Mathf.FloorToInt(b.max.y);y<=maxY;y++)for(int x=Mathf.FloorToInt(b.min.x),maxX=Mathf.FloorToInt(b.max.x);x<=maxX;x++) if(Solid(x,y)) return Fail(out error, "Объект перекрыт блоками.");
            // Checks the cell just below the barrel's centre: p.y 3.5 gives floor(2.99) = 2, which
            // must be solid, existing or newly added.
            if (o.Kind == "barrel" && !Solid(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y - .51f))) return Fail(out error, "Бочка должна опираться на материю.");
            bounds.Add(b);
        }
        return true;
    }
    /// <summary>
    /// The first Preview returns early errors without touching history. The clone keeps later
    /// caller edits to the module out of the transaction and out of the stored hash.
    /// </summary>
    public static bool TryInsert(MapEditorHistory history, MapEditorDocument document, MapEditorModuleSnapshot module, Vector2Int origin, out string error)
    {
        error = null; if (history == null || !Preview(document, module, origin, out error)) return false;
        var snapshot = MapEditorModules.Clone(module); string operationError = null;
        // The lambda writes operationError, so Apply's own failure message reaches the caller when
        // the history reports none.
        bool ok = history.TryAtomic(candidate => Apply(candidate, snapshot, origin, out operationError), out error);
        if (!ok && error == null) error = operationError;
        return ok;
    }
    static bool Apply(MapEditorDocument doc, MapEditorModuleSnapshot module, Vector2Int origin, out string error)
    {
        // Rerunning Preview here makes the checks hold for the exact document being written.
        error=null; if(!Preview(doc,module,origin,out error)) return false;
        var l=doc.Layout;
        // Only placed cells are overwritten (empty air never erases existing).
        foreach(var c in module.Cells){int x=origin.x+c.X,y=origin.y+c.Y,index=y*l.Width+x;
            // The parse result is not rechecked here because Preview's validation already accepted
            // every MaterialId.
            MapEditorModules.Material(c.MaterialId,out var material);l.Blocks[index]=material;l.RequiresSupport[index]=c.RequiresSupport;
            MapEditorAuthoring.SetCellProperties(doc,x,y,c.Palette,c.Health);}
        // Anchors are moved into map coordinates and merged with the existing ones, and Distinct
        // drops repeats.
        l.FoundationAnchors=(l.FoundationAnchors??Array.Empty<Vector2Int>()).Concat((module.FoundationAnchors??Array.Empty<Vector2Int>()).Select(p=>p+origin)).Distinct().ToArray();
        var keys=new List<string>();var ids=new List<string>();
        foreach(var o in module.Objects){string key=null;var p=o.Position+origin;
            // The JSON copy gives the layout its own prop instance. The key uses the count before
            // Add, which is the new prop's index.
            if(o.Kind=="prop"){var prop=JsonUtility.FromJson<LevelProp>(JsonUtility.ToJson(o.Prop));prop.Position=p;key="prop:"+l.Props.Count.ToString();l.Props.Add(prop);}
            if(o.Kind=="barrel"){key="barrel:"+l.BarrelPositions.Count.ToString();l.BarrelPositions.Add(p);}            if(o.Kind=="light"){var light=JsonUtility.FromJson<LevelLight>(JsonUtility.ToJson(o.Light));light.Position=p;key="light:"+l.Lights.Count.ToString();l.Lights.Add(light);}
            // Every object kind gets a key, a fresh GUID and its palette and health properties, so
            // ObjectKeys and ObjectIds stay aligned.
            if(key!=null){keys.Add(key);ids.Add(Guid.NewGuid().ToString("N"));MapEditorAuthoring.SetObjectProperties(doc,key,o.Palette,o.Health);}        }
        // Persist the exact placement-owned authoring contract.
        var maps=(doc.ModulePlacements??Array.Empty<MapEditorModulePlacement>()).ToList();maps.Add(new MapEditorModulePlacement{Id=Guid.NewGuid().ToString("N"),ModuleId=module.ModuleId,ModuleVersion=module.ModuleVersion,X=origin.x,Y=origin.y,GroundY=origin.y+module.GroundLine,FoundationDepth=module.FoundationDepth,SnapshotHash=MapEditorModules.Hash(JsonUtility.ToJson(module)),ObjectIds=ids.ToArray(),ObjectKeys=keys.ToArray()});doc.ModulePlacements=maps.ToArray();
        // The appended placement records GroundY as origin.y plus GroundLine, and its hash is
        // taken from the cloned snapshot's JSON.
        return true;
    }
    /// <summary>
    /// Same helper as in MapEditorModules: stores the message and returns false.
    /// </summary>
    static bool Fail(out string error, string message) { error = message; return false; }
}
}
