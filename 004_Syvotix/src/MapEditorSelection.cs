/*
 * Holds the map editor's editable data shapes, builds and edits a selection of cells and objects,
 * and colours cells by palette. MapEditorSelection keeps the selected cells and object keys as
 * sets. It fills them from a clamped rectangle drag, or flips single members, against a
 * MapEditorDocument's layout and objects. MapEditorPalettes names each palette and multiplies the
 * material, regional and cell palette tints into the colour a cell is drawn with.
 */
using System; using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Syvotix.Campaign; using Syvotix.Progression;
using Syvotix.World;
using System.Security.Cryptography;
using Syvotix.Audio;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;
namespace Syvotix
{
[Serializable] public sealed class MapEditorCellProperties
{
    public int X, Y; public int Palette; public float Health;
}
[Serializable] public sealed class MapEditorObjectProperties
{
    public string Key; public int Palette; public float Health;
}
[Serializable] public sealed class MapEditorEnemyPortal
{
    public string Id;
    public Vector2 Position;
    public float Health=72f;
    public float Period=8f;
    public int WaveSize=2,EnemyLimit=6;
    public string[] CatalogIds=Array.Empty<string>();
}
public sealed class MapEditorObjectEntry
{
    public string Key,Name; public Vector2 Position,Size; public float BaseHealth;
    public bool Mandatory,Actor,FeetBased;
    /// <summary>
    /// For actors and feet-based objects, Position is the bottom edge, so the box centre is lifted
    /// by half the height: Position (3,2) with Size (1,2) gives a centre of (3,3).
    /// </summary>
    public Bounds Bounds=>new(Position+(Actor||FeetBased?Vector2.up*Size.y*.5f:Vector2.zero),Size);
}
public sealed class MapEditorResizePreview
{
    public int Width,Height,RemovedCells; public string[] RemovedObjects=Array.Empty<string>();
    /// <summary>
    /// A resize with an Error is refused outright, and one that would drop any cell or object must
    /// be confirmed first.
    /// </summary>
    public string Error; public bool Allowed=>Error==null; public bool NeedsConfirmation=>RemovedCells>0||RemovedObjects.Length>0;
}
public sealed class MapEditorSelection
{
    public readonly HashSet<Vector2Int> Cells=new();
    public readonly HashSet<string> Objects=new(StringComparer.Ordinal);
    /// <summary>
    /// Rectangle is cleared by Clear and by each toggle, because after a single-cell edit the
    /// selection no longer matches a rectangle.
    /// </summary>
    public RectInt? Rectangle; public int Count=>Cells.Count+Objects.Count;
    public void Clear(){Cells.Clear();Objects.Clear();Rectangle=null;}
    public void SelectRectangle(MapEditorDocument doc,Vector2Int a,Vector2Int b,bool add=false)
    {
        if(!add)Clear();
        // Corners are ordered and clamped into the layout. In a 10x10 layout, a=(-2,5) and b=(3,1)
        // give left 0, bottom 1, right 3 and top 5, so the rectangle is (0,1) with size 4x5.
        int left=Mathf.Clamp(Math.Min(a.x,b.x),0,doc.Layout.Width-1),bottom=Mathf.Clamp(Math.Min(a.y,b.y),0,doc.Layout.Height-1);
        int right=Mathf.Clamp(Math.Max(a.x,b.x),0,doc.Layout.Width-1),top=Mathf.Clamp(Math.Max(a.y,b.y),0,doc.Layout.Height-1);
        Rectangle=new RectInt(left,bottom,right-left+1,top-bottom+1);
        // Only non-empty cells join the selection; empty cells inside the rectangle are left out
        // of Cells.
        for(int y=bottom;y<=top;y++)for(int x=left;x<=right;x++)if(doc.Layout.At(x,y)!=BlockMaterial.Empty)Cells.Add(new(x,y));
        // The world box spans whole cells from their lower edges: for the 4x5 example its centre
        // is (2,3.5), covering x 0..4 and y 1..6.
        Bounds rect=new(new Vector2((left+right+1)*.5f,(bottom+top+1)*.5f),new Vector2(right-left+1,top-bottom+1));
        foreach(var o in MapEditorAuthoring.Objects(doc))if(rect.Intersects(o.Bounds))Objects.Add(o.Key);
    }
    /// <summary>
    /// Remove returns false when the cell was absent, so the same call selects or deselects.
    /// </summary>
    public void ToggleCell(Vector2Int cell){Rectangle=null;if(!Cells.Remove(cell))Cells.Add(cell);}
    public void ToggleObject(string key){Rectangle=null;if(!Objects.Remove(key))Objects.Add(key);}
}
public static class MapEditorPalettes
{
    public const int Count=3;
    /// <summary>
    /// Leaves have their own three names and every other material shares one set; any palette other
    /// than 0 or 1 gets the third name.
    /// </summary>
    public static string Name(BlockMaterial material,int palette)=>material==BlockMaterial.Leaves
        ?palette==1?"Тёмно-зелёная":palette==0?"Зелёная":"Оливковая"
        :palette==1?"Тёплая":palette==0?"Исходная":"Холодная";
    public static bool Allowed(BlockMaterial material,int palette)=>BlockMaterials.AllowedPalette(material,palette);
    public static Color Tint(BlockMaterial material,int palette)=>BlockMaterials.PaletteTint(material,palette);
    public static Color CellColor(MapEditorDocument doc,int x,int y)
    {
        // The drawn colour is the material's base colour times the layout's regional tint times
        // the cell's own palette tint.
        var m=doc.Layout.At(x,y);
        // Cells with no stored properties use palette 0; an empty cell has no palette and stays clear.
        return m==BlockMaterial.Empty?Color.clear:BlockMaterials.Color(m)*WorldRegionalPalette.Tint(m,doc.Layout.RegionalPaletteId)*Tint(m,MapEditorAuthoring.CellProperties(doc,x,y)?.Palette??0);
    }
}
}
