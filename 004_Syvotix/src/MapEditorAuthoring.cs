/*
 * Edits a map editor document in place: schema migration, per-cell and per-object override
 * properties, validation, moving, property changes, adding, resizing and deleting. Objects lists
 * every editable thing under a string key "kind:id" or "kind:index". SetPosition, ApplyProperties,
 * TryMove and DeleteObjects all look objects up by those keys. Index-based keys shift when items
 * are removed, so DeleteObjects renumbers stored property keys to follow. Story beats that target
 * a moved story object, marker or rescue are updated along with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Syvotix.Campaign;
using Syvotix.World;
using MD=Syvotix.MapEditorDocuments;
using MP=Syvotix.MapEditorPalettes;
namespace Syvotix{public static class MapEditorAuthoring{public const float MaximumHealth=10000f;
 /// <summary>
 /// Accepts schemas 1–3, replaces missing property and portal arrays with empty ones, and stamps
 /// the document as 3; anything else throws.
 /// </summary>
 public static void Migrate(MapEditorDocument doc){if(doc.SchemaVersion<1||doc.SchemaVersion>3)throw new InvalidOperationException("Unsupported map schema.");
  doc.CellProperties=doc.CellProperties??Array.Empty<MapEditorCellProperties>();
  doc.ObjectProperties=doc.ObjectProperties??Array.Empty<MapEditorObjectProperties>();
  doc.EnemyPortals=doc.EnemyPortals??Array.Empty<MapEditorEnemyPortal>();
  doc.SchemaVersion=3;
 }
 /// <summary>
 /// Every field is assigned, not duplicated, so arrays are shared with source until one side
 /// replaces them.
 /// </summary>
 public static void CopyInto(MapEditorDocument source,MapEditorDocument target){target.SchemaVersion=source.SchemaVersion;target.Revision=source.Revision;target.MapId=source.MapId;target.Name=source.Name;target.SourceMapId=source.SourceMapId;target.SourceFingerprint=source.SourceFingerprint;target.SourceVersion=source.SourceVersion;target.SavedUtc=source.SavedUtc;target.Original=source.Original;target.Layout=source.Layout;target.Story=source.Story;target.Placements=source.Placements;target.CellProperties=source.CellProperties;target.ObjectProperties=source.ObjectProperties;target.EnemyPortals=source.EnemyPortals;target.ModulePlacements=source.ModulePlacements;}
 /// <summary>
 /// Returns null when the cell has no override entry.
 /// </summary>
 public static MapEditorCellProperties CellProperties(MapEditorDocument doc,int x,int y){var a=doc.CellProperties;return a==null?null:a.FirstOrDefault(p=>p!=null&&p.X==x&&p.Y==y);}
 /// <summary>
 /// Two missing entries count as equal; one missing and one present do not.
 /// </summary>
 public static bool SameProperties(MapEditorCellProperties a,MapEditorCellProperties b){return a==null&&b==null||a!=null&&b!=null&&a.Palette==b.Palette&&a.Health==b.Health;}
 /// <summary>
 /// Any old entry for the cell is dropped. Palette 0 with health 0 means "use defaults", so no new
 /// entry is added in that case.
 /// </summary>
 public static void SetCellProperties(MapEditorDocument doc,int x,int y,int palette,float health){var a=(doc.CellProperties??Array.Empty<MapEditorCellProperties>()).Where(p=>p!=null&&(p.X!=x||p.Y!=y)).ToList();if(palette!=0||health!=0f)a.Add(new MapEditorCellProperties{X=x,Y=y,Palette=palette,Health=health});doc.CellProperties=a.ToArray();}
 public static MapEditorObjectProperties ObjectProperties(MapEditorDocument doc,string key){var a=doc.ObjectProperties;return a==null?null:a.FirstOrDefault(p=>p!=null&&p.Key==key);}
 /// <summary>
 /// Same replace-or-remove rule as cells, keyed by object key.
 /// </summary>
 public static void SetObjectProperties(MapEditorDocument doc,string key,int palette,float health){var a=(doc.ObjectProperties??Array.Empty<MapEditorObjectProperties>()).Where(p=>p!=null&&p.Key!=key).ToList();if(palette!=0||health!=0f)a.Add(new MapEditorObjectProperties{Key=key,Palette=palette,Health=health});doc.ObjectProperties=a.ToArray();}
 /// <summary>
 /// Actors use catalog data when the registry knows the id. Otherwise they fall back to the
 /// placement's own id and size, with base health 0 so no health override is allowed.
 /// </summary>
 public static IEnumerable<MapEditorObjectEntry> Objects(MapEditorDocument doc){var l=doc.Layout;foreach(var p in doc.Placements??Array.Empty<AlphaActorPlacement>())if(p!=null){AlphaActorRegistry.TryGet(p.CatalogId,out var d);yield return new MapEditorObjectEntry{Key="actor:"+p.Id,Name=d?.Name??p.CatalogId,Position=p.Feet,Size=d?.BodySize??p.BodySize,BaseHealth=d!=null?d.Health:0f,Actor=true};}
 // Props are keyed by list index; bushes and concealing props get base health 36.
 for(int i=0;i<l.Props.Count;i++){var p=l.Props[i];if(p!=null)yield return new MapEditorObjectEntry{Key="prop:"+i,Name=p.Kind,Position=p.Position,Size=new Vector2(1,1),BaseHealth=p.Kind=="bush"||p.ProvidesConcealment?36:0};}
 // Emitter hazards get base health 60. A hazard linked from any story object is mandatory and
 // cannot be deleted or cut off by resize.
 for(int i=0;i<l.Hazards.Count;i++){var p=l.Hazards[i];if(p!=null)yield return new MapEditorObjectEntry{Key="hazard:"+p.Id,Name=p.Kind,Position=p.Position,Size=Vector2.one,BaseHealth=DamagedEmitter(p.Kind)?60:0,Mandatory=(doc.Story.Objects??Array.Empty<AlphaStoryObject>()).Any(o=>o.LinkedHazardIds!=null&&o.LinkedHazardIds.Contains(p.Id))};}
 foreach(var p in l.Equipment)if(p!=null)yield return new MapEditorObjectEntry{Key="equipment:"+p.Id,Name=p.Kind,Position=p.Position,Size=EquipmentSize(p),FeetBased=true,BaseHealth=EquipmentHealth(p)};
 foreach(var p in l.Loot)if(p!=null)yield return new MapEditorObjectEntry{Key="loot:"+p.Id,Name=p.Kind,Position=p.Position,Size=Vector2.one};
 // Barrels, lights, lighting zones and enemy spawns are keyed by index.
 for(int i=0;i<l.BarrelPositions.Count;i++)yield return new MapEditorObjectEntry{Key="barrel:"+i,Name="Бочка",Position=l.BarrelPositions[i],Size=Vector2.one,BaseHealth=30};
 for(int i=0;i<l.Lights.Count;i++)yield return new MapEditorObjectEntry{Key="light:"+i,Name="Свет",Position=l.Lights[i].Position,Size=Vector2.one};
 for(int i=0;i<l.LightingZones.Count;i++)yield return new MapEditorObjectEntry{Key="zone:"+i,Name="Освещение",Position=l.LightingZones[i].Position,Size=Vector2.one};
 for(int i=0;i<l.EnemySpawns.Count;i++)yield return new MapEditorObjectEntry{Key="enemy:"+i,Name="Враг",Position=l.EnemySpawns[i].Position,Size=Vector2.one};
 // Every story object is mandatory; DestroyProp targets get at least 1 health.
 foreach(var p in doc.Story.Objects??Array.Empty<AlphaStoryObject>())if(p!=null)yield return new MapEditorObjectEntry{Key="story:"+p.Id,Name=p.Kind,Position=p.Feet,Size=p.Size,Actor=true,BaseHealth=p.Kind=="DestroyProp"?Math.Max(1,p.Health):0,Mandatory=true};
 // Portal size matches the body box Validate checks, so the position is the body centre.
 foreach(var p in doc.EnemyPortals??Array.Empty<MapEditorEnemyPortal>())if(p!=null)yield return new MapEditorObjectEntry{Key="enemyportal:"+p.Id,Name="Портал противников",Position=p.Position,Size=new Vector2(1.6f,2.2f),BaseHealth=p.Health};
 // Rescue markers with index 2 or more are optional unless a story beat targets them; all other
 // markers are mandatory.
 foreach(var p in MD.Markers(doc))yield return new MapEditorObjectEntry{Key="marker:"+p.Id,Name=p.Id,Position=p.Position,Size=new Vector2(.8f,1.8f),Mandatory=p.Kind!=MapEditorMarkerKind.Rescue||p.Index<2||(doc.Story.Beats??Array.Empty<AlphaStoryBeat>()).Any(b=>b.TargetId==p.Id)};
 }
 static bool DamagedEmitter(string kind){return kind=="Steam"||kind=="Fan"||kind=="ChemicalDrip"||kind=="WaterDrip";}
 /// <summary>
 /// Entries without a catalog id go through the legacy profile, with Kind parsed as an enum name.
 /// Any failure, such as an unknown kind, gives 0.
 /// </summary>
 static float EquipmentHealth(LevelEquipment item){try{return string.IsNullOrEmpty(item.CatalogId)?CatalogEquipmentProfiles.Legacy((SharedEquipmentKind)Enum.Parse(typeof(SharedEquipmentKind),item.Kind),item.Id).Health:CatalogEquipmentProfiles.Get(item.CatalogId).Health;}catch(Exception){return 0;}}
 /// <summary>
 /// Same lookup as health; failure falls back to a 1×1 size.
 /// </summary>
 static Vector2 EquipmentSize(LevelEquipment item){try{return string.IsNullOrEmpty(item.CatalogId)?CatalogEquipmentProfiles.Legacy((SharedEquipmentKind)Enum.Parse(typeof(SharedEquipmentKind),item.Kind),item.Id).HullSize:CatalogEquipmentProfiles.Get(item.CatalogId).HullSize;}catch(Exception){return Vector2.one;}}
 /// <summary>
 /// Feet is the bottom centre of the body. The box spans ±width/2 horizontally and height upward,
 /// and must lie inside the map.
 /// </summary>
 public static bool ClearActor(LevelLayout l,Vector2 feet,Vector2 size){if(!float.IsFinite(feet.x)||!float.IsFinite(feet.y)||feet.x-size.x*.5f<0||feet.x+size.x*.5f>l.Width||feet.y<0||feet.y+size.y>l.Height)return false;
  // The 0.025 inset stops bodies that merely touch a cell edge from testing that neighbour. Feet
  // (5,2) with size (1,2) checks x 4–5 and y 2–3.
  for(int y=Mathf.FloorToInt(feet.y+.025f);y<=Mathf.FloorToInt(feet.y+size.y-.025f);y++)for(int x=Mathf.FloorToInt(feet.x-size.x*.5f+.025f);x<=Mathf.FloorToInt(feet.x+size.x*.5f-.025f);x++)if(l.At(x,y)!=BlockMaterial.Empty)return false;return true;}
 /// <summary>
 /// Appends error issues without clearing the list; both message fields carry the same Russian
 /// text.
 /// </summary>
 public static void Validate(MapEditorDocument doc,List<MapEditorIssue> issues)
  {void I(string code,string ru,Vector2? p=null)=>issues.Add(new MapEditorIssue{Error=true,Code=code,MessageRu=ru,MessageEn=ru,Position=p??Vector2.zero,HasPosition=p.HasValue});
   var cells=new HashSet<Vector2Int>();
   foreach(var p in doc.CellProperties??Array.Empty<MapEditorCellProperties>())
    {if(p==null){I("cell-property","Некорректные свойства клетки.");continue;}
     var xy=new Vector2Int(p.X,p.Y);var at=doc.Layout.At(p.X,p.Y);
     // A cell entry is rejected when it is off the map or a repeated coordinate. It is also
     // rejected when its palette is not allowed for the material or its health is invalid, or when
     // it overrides health on a material with no base health.
     if(p.X<0||p.Y<0||p.X>=doc.Layout.Width||p.Y>=doc.Layout.Height||!cells.Add(xy)||!MP.Allowed(at,p.Palette)||!ValidHealth(p.Health)||p.Health>0&&BlockMaterials.Health(at)<=0)
      I("cell-property","Недопустимая палитра или прочность клетки.",(Vector2)xy+Vector2.one*.5f);
    }
   // Duplicate keys collapse to their first entry, which also serves as the lookup for property
   // checks.
   var objects=Objects(doc).GroupBy(e=>e.Key).ToDictionary(g=>g.Key,g=>g.First(),StringComparer.Ordinal);
   var used=new HashSet<string>();
   foreach(var p in doc.ObjectProperties??Array.Empty<MapEditorObjectProperties>())
    if(p==null||string.IsNullOrEmpty(p.Key)||!used.Add(p.Key)||!objects.TryGetValue(p.Key,out var entry)||p.Palette<0||p.Palette>2||!ValidHealth(p.Health)||p.Health>0&&entry.BaseHealth<=0f)
     I("object-property","Недопустимые свойства объекта.");
   // Only editor-added actors (id prefix "editor-") with a known catalog id get the body clearance
   // check.
   foreach(var p in doc.Placements??Array.Empty<AlphaActorPlacement>())
    if(p!=null&&p.Id!=null&&p.Id.StartsWith("editor-",StringComparison.Ordinal)&&AlphaActorRegistry.TryGet(p.CatalogId,out var d)&&!ClearActor(doc.Layout,p.Feet,d.BodySize))
     I("actor-blocked","Тело добавленного актёра перекрыто блоками или выходит за карту.",p.Feet);
   var portals=new HashSet<string>();
   foreach(var p in doc.EnemyPortals??Array.Empty<MapEditorEnemyPortal>())
    if(p==null||string.IsNullOrEmpty(p.Id)||p.Id.Length>40||!portals.Add(p.Id)||p.CatalogIds==null||p.CatalogIds.Length<1||p.CatalogIds.Length>16||p.CatalogIds.Any(id=>!AlphaActorRegistry.TryGet(id,out var d)||d.Kind!=AlphaActorKind.Enemy||!d.RuntimeReady)||!float.IsFinite(p.Health)||p.Health<1||p.Health>MaximumHealth||!float.IsFinite(p.Period)||p.Period<2||p.Period>60||p.WaveSize<1||p.WaveSize>6||p.EnemyLimit<1||p.EnemyLimit>24||!ClearActor(doc.Layout,p.Position-Vector2.up*1.1f,new Vector2(1.6f,2.2f)))
     I("enemy-portal","Портал противников: проверьте место, состав, период и предел врагов.",p?.Position);
   if((doc.EnemyPortals?.Length??0)>64)I("portal-budget","Не более 64 дополнительных порталов противников на карту.");
   // Counts only portals and actor placements toward the 4096 budget.
   if((doc.EnemyPortals?.Length??0)+(doc.Placements?.Length??0)>4096)I("object-budget","Превышен предел объектов редактора.");}
 /// <summary>
 /// Dispatches on the key prefix. Id-based kinds use First, which throws if the id is gone, and
 /// indexed kinds parse the index. Prefixes include the colon, so "enemy:" never matches
 /// "enemyportal:".
 /// </summary>
 public static void SetPosition(MapEditorDocument doc,string key,Vector2 p)
  {var l=doc.Layout;
   if(key.StartsWith("actor:")){doc.Placements.First(a=>a.Id==key.Substring(6)).Feet=p;return;}
   if(key.StartsWith("prop:")){l.Props[Idx(key)].Position=p;return;}
   if(key.StartsWith("hazard:")){l.Hazards.First(a=>a.Id==key.Substring(7)).Position=p;return;}
   if(key.StartsWith("equipment:")){l.Equipment.First(a=>a.Id==key.Substring(10)).Position=p;return;}
   if(key.StartsWith("loot:")){l.Loot.First(a=>a.Id==key.Substring(5)).Position=p;return;}
   if(key.StartsWith("barrel:")){l.BarrelPositions[Idx(key)]=p;return;}
   if(key.StartsWith("light:")){l.Lights[Idx(key)].Position=p;return;}
   if(key.StartsWith("zone:")){l.LightingZones[Idx(key)].Position=p;return;}
   if(key.StartsWith("enemy:")){l.EnemySpawns[Idx(key)].Position=p;return;}
   // Beats targeting the story object move by the same offset, keeping their relative placement.
   if(key.StartsWith("story:")){var story=doc.Story.Objects.First(a=>a.Id==key.Substring(6));var d=p-story.Feet;story.Feet=p;foreach(var b in doc.Story.Beats??Array.Empty<AlphaStoryBeat>())if(b.TargetId==story.Id)b.Feet+=d;return;}
   if(key.StartsWith("enemyportal:")){doc.EnemyPortals.First(a=>a.Id==key.Substring(12)).Position=p;return;}
   if(key.StartsWith("marker:"))
    {var id=key.Substring(7);var m=MD.Markers(doc).First(a=>a.Id==id);MD.SetMarker(doc,m.Kind,m.Index,p);
     // Targeting beats are placed 0.9 below the marker rather than shifted.
     foreach(var b in doc.Story.Beats??Array.Empty<AlphaStoryBeat>())if(b.TargetId==m.Id)b.Feet=p-Vector2.up*.9f;
     return;
    }
   throw new ArgumentException("Unknown selection object.");}
 /// <summary>
 /// Parses everything after the first colon as an integer; a non-numeric suffix throws.
 /// </summary>
 static int Idx(string key){return int.Parse(key.Substring(key.IndexOf(':')+1));}
 public static bool TryMove(MapEditorDocument doc,MapEditorSelection selected,Vector2Int delta,out string error)
  {error=null;var l=doc.Layout;if(delta==Vector2Int.zero||selected.Count==0)return false;
   if(!MapEditorGeographySafety.MoveSupported(l,selected,out error))return false;
   // Expects at most one property entry per coordinate, since ToDictionary throws on duplicates.
   var metadata=(doc.CellProperties??Array.Empty<MapEditorCellProperties>()).ToDictionary(p=>new Vector2Int(p.X,p.Y));
   // Materials, support flags and properties are snapshotted before any cell is cleared, because
   // destinations may overlap sources.
   var cells=selected.Cells.Select(p=>new{Point=p,Material=l.At(p.x,p.y),Support=l.RequiresSupport[p.y*l.Width+p.x],Property=metadata.TryGetValue(p,out var q)?q:null}).ToArray();
   var objects=Objects(doc).Where(e=>selected.Objects.Contains(e.Key)).ToArray();
   // A destination may be occupied only by a cell that is itself being moved.
   foreach(var c in cells){var n=c.Point+delta;if(n.x<0||n.y<0||n.x>=l.Width||n.y>=l.Height||!selected.Cells.Contains(n)&&l.At(n.x,n.y)!=BlockMaterial.Empty)
{error="Группа пересекает занятые клетки или границу карты.";return false;}}
   foreach(var e in objects){var b=e.Bounds;b.center+=(Vector3)(Vector2)delta;if(b.min.x<0||b.min.y<0||b.max.x>l.Width||b.max.y>l.Height)
{error="Объект группы выходит за карту: "+e.Name;return false;}}
   // All sources are cleared before any destination is written. Shifting cells (3,0),(4,0) by
   // (1,0) writes 4 and 5 correctly; writing in one pass would let cell 4's source be cleared
   // after it was filled.
   foreach(var c in cells){int s=c.Point.y*l.Width+c.Point.x;l.Blocks[s]=BlockMaterial.Empty;l.RequiresSupport[s]=false;metadata.Remove(c.Point);}
   foreach(var c in cells){var n=c.Point+delta;int i=n.y*l.Width+n.x;l.Blocks[i]=c.Material;l.RequiresSupport[i]=c.Support;if(c.Property!=null)metadata[n]=new MapEditorCellProperties{X=n.x,Y=n.y,Palette=c.Property.Palette,Health=c.Property.Health};}
   doc.CellProperties=metadata.Values.ToArray();
   // Foundation anchors on moved cells follow them; Distinct merges anchors that land on the same
   // cell.
   l.FoundationAnchors=(l.FoundationAnchors??Array.Empty<Vector2Int>()).Select(p=>selected.Cells.Contains(p)?p+delta:p).Distinct().ToArray();
   foreach(var e in objects)SetPosition(doc,e.Key,e.Position+(Vector2)delta);
   // Moved actors must end clear of blocks and of every other actor body.
   foreach(var a in doc.Placements??Array.Empty<AlphaActorPlacement>())if(selected.Objects.Contains("actor:"+a.Id)&&AlphaActorRegistry.TryGet(a.CatalogId,out var d)&&(!ClearActor(l,a.Feet,d.BodySize)||Objects(doc).Any(e=>e.Actor&&e.Key!="actor:"+a.Id&&e.Bounds.Intersects(new Bounds((Vector3)(a.Feet+Vector2.up*d.Height*.5f),(Vector3)d.BodySize)))))
{error="Перемещение перекрывает тело актёра.";return false;}
   // Only selected markers are checked, with the body 0.9 below the marker position.
   foreach(var m in MD.Markers(doc))if(!MapEditorValidation.ClearBody(l,m.Position.x,m.Position.y-.9f,false)&&selected.Objects.Contains("marker:"+m.Id))
{error="Маркер перекрыт блоками.";return false;}return true;}
 public static bool ApplyProperties(MapEditorDocument doc,MapEditorSelection selected,BlockMaterial? type,int? palette,float? health,bool? support,out string error)
  {error=null;
   if(health.HasValue&&!ValidHealth(health.Value)){error="Прочность: 1–10000, либо 0 для исходного значения.";return false;}
   var metadata=(doc.CellProperties??Array.Empty<MapEditorCellProperties>()).ToDictionary(p=>new Vector2Int(p.X,p.Y));
   foreach(var c in selected.Cells)
    {if(c.x<0||c.y<0||c.x>=doc.Layout.Width||c.y>=doc.Layout.Height){error="Клетка вне карты.";return false;}
     int i=c.y*doc.Layout.Width+c.x;
     metadata.TryGetValue(c,out var old);
     var material=type??doc.Layout.Blocks[i];
     // Setting a cell empty clears its support flag and any override, since empty cells carry no
     // properties.
     if(material==BlockMaterial.Empty){doc.Layout.Blocks[i]=material;doc.Layout.RequiresSupport[i]=false;metadata.Remove(c);continue;}
     var pal=palette??old?.Palette??0;
     var hp=health??old?.Health??0;
     if(!MapEditorPalettes.Allowed(material,pal)){error="Палитра не разрешена для материала.";return false;}
     // Dirt never requires support, whatever is requested.
     doc.Layout.Blocks[i]=material;doc.Layout.RequiresSupport[i]=(support??doc.Layout.RequiresSupport[i])&&material!=BlockMaterial.Dirt;
     // Health overrides are dropped on materials with no base health. With palette 0 left, the
     // entry is removed entirely.
     hp=BlockMaterials.Health(material)>0?hp:0;
     if(pal==0&&hp==0)metadata.Remove(c);else metadata[c]=new MapEditorCellProperties{X=c.x,Y=c.y,Palette=pal,Health=hp};
    }
   doc.CellProperties=metadata.Values.ToArray();
   // Objects with no base health are skipped, so they never get property entries.
   foreach(var e in Objects(doc).Where(e=>selected.Objects.Contains(e.Key))){if(e.BaseHealth<=0f)continue;var o=ObjectProperties(doc,e.Key);SetObjectProperties(doc,e.Key,palette??o?.Palette??0,health??o?.Health??0);}
   // Reports true whenever something was selected, even if nothing actually changed.
   return selected.Count>0;}
 /// <summary>
 /// New actors get an "editor-" id so Validate checks their body clearance, and start with
 /// RuntimeValidated false.
 /// </summary>
 public static bool AddActor(MapEditorDocument doc,string catalogId,Vector2 feet,out string error){error=null;if(!AlphaActorRegistry.TryGet(catalogId,out var d)||!d.RuntimeReady){error="Актёр отсутствует в рабочем каталоге.";return false;}if(!ClearActor(doc.Layout,feet,d.BodySize)){error="Тело не помещается: уберите блоки или выберите другое место.";return false;}
  // Actor bodies are boxes centred half a height above the feet.
  if(Objects(doc).Any(e=>e.Actor&&e.Bounds.Intersects(new Bounds((Vector3)(feet+Vector2.up*d.Height*.5f),(Vector3)d.BodySize)))){error="Тело пересекается с другим актёром.";return false;}
  doc.Placements=(doc.Placements??Array.Empty<AlphaActorPlacement>()).Concat(new[]{new AlphaActorPlacement{Id="editor-"+Guid.NewGuid().ToString("N"),CatalogId=d.Id,Kind=d.Kind==AlphaActorKind.Enemy?"Enemy":"Npc",Feet=feet,BodySize=d.BodySize,RuntimeValidated=false}}).ToArray();return true;}
 /// <summary>
 /// RescueHeroIds is kept index-aligned with RescuePoints by adding a null hero for each new point.
 /// </summary>
 public static bool AddRescue(MapEditorDocument doc,Vector2 position,out string error){error=null;if(!MapEditorValidation.ClearBody(doc.Layout,position.x,position.y-.9f,false)){error="Спасение перекрыто блоками или вне карты.";return false;}doc.Layout.RescuePoints.Add(position);doc.Layout.RescueHeroIds.Add(null);return true;}
 public static MapEditorResizePreview PreviewResize(MapEditorDocument doc,int width,int height)
  {var p=new MapEditorResizePreview{Width=width,Height=height};if(width<8||height<4||width>512||height>192){p.Error="Размер: ширина 8–512, высота 4–192.";return p;}
   if(!MapEditorGeographySafety.ResizeSupported(doc.Layout,width,height,out var geoError)){p.Error=geoError;return p;}
   // An object is removed when any part of its bounds falls outside the new size; one mandatory
   // object blocks the whole resize.
   var removed=Objects(doc).Where(e=>e.Bounds.min.x<0||e.Bounds.min.y<0||e.Bounds.max.x>width||e.Bounds.max.y>height).ToArray();
   var mandatory=removed.FirstOrDefault(e=>e.Mandatory);if(mandatory!=null){p.Error="Сначала переместите обязательную цель: "+mandatory.Name;return p;}
   p.RemovedObjects=removed.Select(e=>e.Key).ToArray();
   // Counts only non-empty cells beyond the new edges; growing removes nothing.
   for(int y=0;y<doc.Layout.Height;y++)for(int x=0;x<doc.Layout.Width;x++)if((x>=width||y>=height)&&doc.Layout.At(x,y)!=BlockMaterial.Empty)p.RemovedCells++;
   return p;}
 public static bool Resize(MapEditorDocument doc,int width,int height,bool confirmed,out string error)
  {var preview=PreviewResize(doc,width,height);error=preview.Error;if(!preview.Allowed)return false;
   if(preview.NeedsConfirmation&&!confirmed){error="Подтвердите удаление: блоков "+preview.RemovedCells+", объектов "+preview.RemovedObjects.Length;return false;}
   if(width==doc.Layout.Width&&height==doc.Layout.Height)return false;
   var l=doc.Layout;int oldW=l.Width,oldH=l.Height;
   var blocks=new BlockMaterial[width*height];var support=new bool[blocks.Length];
   // The overlapping region is copied with the new row stride. Shrinking width 10→8 drops cell
   // (9,0) and moves cell (2,1) from index 12 to 10.
   for(int y=0;y<Math.Min(height,oldH);y++)for(int x=0;x<Math.Min(width,oldW);x++){blocks[y*width+x]=l.Blocks[y*oldW+x];support[y*width+x]=l.RequiresSupport[y*oldW+x];}
   // Objects are deleted before the dimensions change; the preview has already excluded mandatory
   // ones.
   DeleteObjects(doc,new HashSet<string>(preview.RemovedObjects));
   l.Width=width;l.Height=height;l.Blocks=blocks;l.RequiresSupport=support;
   l.FoundationAnchors=(l.FoundationAnchors??Array.Empty<Vector2Int>()).Where(p=>p.x<width&&p.y<height).ToArray();
   doc.CellProperties=(doc.CellProperties??Array.Empty<MapEditorCellProperties>()).Where(p=>p.X<width&&p.Y<height).ToArray();
   l.SafeRoute=l.SafeRoute.Where(p=>p.x<width&&p.y<height).ToList();l.RecoveryAnchors=l.RecoveryAnchors.Where(p=>p.x<width&&p.y<height).ToList();
   foreach(var route in l.AuthoredRoutes)route.Cells=route.Cells.Where(p=>p.x<width&&p.y<height).ToList();
   return true;}
 public static void DeleteObjects(MapEditorDocument doc,HashSet<string> keys)
  {var mandatory=Objects(doc).FirstOrDefault(e=>keys.Contains(e.Key)&&e.Mandatory);if(mandatory!=null)throw new InvalidOperationException("Обязательная цель защищена: "+mandatory.Name);
   doc.ObjectProperties=(doc.ObjectProperties??Array.Empty<MapEditorObjectProperties>()).Where(p=>!keys.Contains(p.Key)).ToArray();
   var removedRescues=new HashSet<int>();
   // Rescues are removed from the end so lower indices stay valid, and both parallel lists shrink
   // together.
   for(int i=doc.Layout.RescuePoints.Count-1;i>=0;i--)if(keys.Contains("marker:rescue:"+i)){removedRescues.Add(i);doc.Layout.RescuePoints.RemoveAt(i);doc.Layout.RescueHeroIds.RemoveAt(i);}
   // Beat targets above a removed rescue shift down by the number removed below them: deleting
   // rescue 1 turns "rescue:3" into "rescue:2". A rescue targeted by a beat is mandatory, so it
   // never reaches here.
   foreach(var b in doc.Story.Beats??Array.Empty<AlphaStoryBeat>())if(b.TargetId!=null&&b.TargetId.StartsWith("rescue:")&&int.TryParse(b.TargetId.Substring(7),out var old))b.TargetId="rescue:"+(old-removedRescues.Count(i=>i<old));
   doc.Placements=(doc.Placements??Array.Empty<AlphaActorPlacement>()).Where(a=>!keys.Contains("actor:"+a.Id)).ToArray();
   doc.EnemyPortals=(doc.EnemyPortals??Array.Empty<MapEditorEnemyPortal>()).Where(p=>!keys.Contains("enemyportal:"+p.Id)).ToArray();
   var l=doc.Layout;
   l.Hazards.RemoveAll(p=>keys.Contains("hazard:"+p.Id));l.Equipment.RemoveAll(p=>keys.Contains("equipment:"+p.Id));l.Loot.RemoveAll(p=>keys.Contains("loot:"+p.Id));
   // Each indexed list is renumbered separately, renaming its property keys to the new indices.
   RemoveIndexed(doc,l.Props,"prop:",keys);RemoveIndexed(doc,l.BarrelPositions,"barrel:",keys);RemoveIndexed(doc,l.Lights,"light:",keys);RemoveIndexed(doc,l.LightingZones,"zone:",keys);RemoveIndexed(doc,l.EnemySpawns,"enemy:",keys);
   var remaining=Objects(doc).Select(e=>e.Key).ToHashSet();
   // Drops any property entry whose key no longer names an object.
   doc.ObjectProperties=(doc.ObjectProperties??Array.Empty<MapEditorObjectProperties>()).Where(p=>remaining.Contains(p.Key)).ToArray();
  }
 static void RemoveIndexed<T>(MapEditorDocument doc,List<T> items,string prefix,HashSet<string> keys)
  {var map=new Dictionary<string,string>();int next=0;for(int i=0;i<items.Count;i++)if(!keys.Contains(prefix+i))map[prefix+i]=prefix+next++;
   foreach(var p in doc.ObjectProperties??Array.Empty<MapEditorObjectProperties>())if(p.Key.StartsWith(prefix)&&map.TryGetValue(p.Key,out var n))p.Key=n;
   // Removes from the end so the remaining indices stay correct during removal.
   for(int i=items.Count-1;i>=0;i--)if(keys.Contains(prefix+i))items.RemoveAt(i);
  }
 /// <summary>
 /// Zero means "use the default"; any other value must be finite and 1–10000.
 /// </summary>
 public static bool ValidHealth(float health){return float.IsFinite(health)&&(health==0||(health>=1&&health<=MaximumHealth));}
}}
