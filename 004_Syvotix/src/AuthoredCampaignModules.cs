/*
 * Loads the built-in cell module snapshots listed in the BuildingModulesCatalog text resource,
 * checks every entry and its file against the catalog, and caches the accepted set in a static
 * field. Each call returns a fresh array built by passing each cached snapshot through
 * MapEditorModules.Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Syvotix
{
public static class AuthoredCampaignModuleCatalog
{
[Serializable] private sealed class Entry { public string ModuleId=""; public string ResourcePath=""; public string SourceFileSha256=""; public int ModuleVersion=1; }
[Serializable] private sealed class Catalog { public int SchemaVersion; public Entry[] Modules = Array.Empty<Entry>(); }
/// <summary>
/// Stays null until a load finishes; a throw partway through leaves it null, so the next call
/// starts over.
/// </summary>
static MapEditorModuleSnapshot[] cached;
public static IReadOnlyList<MapEditorModuleSnapshot> Load()
{ if(cached!=null) return cached.Select(MapEditorModules.Clone).ToArray();
// A missing catalog asset caches an empty array, so later calls return empty without trying again.
var source=Resources.Load<TextAsset>("BuildingModulesCatalog"); if(!source) return cached=Array.Empty<MapEditorModuleSnapshot>();
var catalog=JsonUtility.FromJson<Catalog>(source.text); if(catalog==null||catalog.SchemaVersion!=1||catalog.Modules==null||catalog.Modules.Length>4096) throw new InvalidOperationException("Malformed authored campaign module catalog");
var ids=new HashSet<string>(StringComparer.Ordinal); var loaded=new List<MapEditorModuleSnapshot>();
foreach(var entry in catalog.Modules)
{ if(entry==null||string.IsNullOrWhiteSpace(entry.ModuleId)||!ids.Add(entry.ModuleId)||entry.ModuleVersion<1||string.IsNullOrWhiteSpace(entry.ResourcePath)||!entry.ResourcePath.StartsWith("BuildingModules/",StringComparison.Ordinal)||entry.ResourcePath.Contains("..")||entry.ResourcePath.Contains("\\")) throw new InvalidOperationException("Invalid authored module identity/resource path");
  var asset=Resources.Load<TextAsset>(entry.ResourcePath); if(!asset||MapEditorModules.Hash(asset.text)!=entry.SourceFileSha256) throw new InvalidOperationException("Missing/changed authored module snapshot: "+entry.ModuleId);
  var module=JsonUtility.FromJson<MapEditorModuleSnapshot>(asset.text); if(module==null||module.ModuleId!=entry.ModuleId||module.ModuleVersion!=entry.ModuleVersion||module.Origin!="built-in"||!MapEditorModules.Validate(module,out _)) throw new InvalidOperationException("Invalid authored cell module: "+entry.ModuleId);
  loaded.Add(module);
}
cached=loaded.ToArray(); return cached.Select(MapEditorModules.Clone).ToArray(); }
}
}
