/*
 * Marks which grid cells stay supported by flooding out from anchor cells to their four
 * neighbours, with cohesion deciding which links the flood may cross.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.World
{
/// <summary>Platform-independent cohesive support flood.  Any deserialized array must already be length W*H.</summary>
public static class BlockSupportGraph
{
 public static bool[] Supported(int width,int height,BlockMaterial[] materials,IEnumerable<int> anchors)
 {
  // Widening to long keeps a huge width times height from overflowing.
  if(width<1||height<1||materials==null||materials.Length!=(long)width*height||anchors==null) throw new ArgumentException("Invalid support grid.");
  bool[] supported=new bool[materials.Length];var queue=new Queue<int>();
  // Out-of-range, Empty and repeated anchors are skipped. Each cell is marked before it is queued,
  // so no cell is processed twice.
  foreach(int i in anchors) if(i>=0&&i<materials.Length&&materials[i]!=BlockMaterial.Empty&&!supported[i]){supported[i]=true;queue.Enqueue(i);}
  while(queue.Count>0)
  {
   int at=queue.Dequeue(),ax=at%width,ay=at/width;
   if(ax>0) Link(at,at-1); if(ax+1<width) Link(at,at+1);
   if(ay>0) Link(at,at-width); if(ay+1<height) Link(at,at+width);
  }
  return supported;
  void Link(int at,int next){
   if(supported[next]||materials[next]==BlockMaterial.Empty) return;
   // The link to the next row (at+width) always spreads; any other link needs both materials
   // cohesive.
   if(next==at+width||(BlockMaterials.Profile(materials[at]).Cohesive&&BlockMaterials.Profile(materials[next]).Cohesive)){supported[next]=true;queue.Enqueue(next);}
  }
 }
}
}
