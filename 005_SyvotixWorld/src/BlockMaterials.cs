/*
 * Stores one fixed property row per block material and answers lookups by casting the material to
 * an int and indexing that table; values outside the table throw. Health, mass, colour and contact
 * friction all come from the same row, so every accessor goes through the range check in Profile.
 * Palette tints follow their own rules: AllowedPalette decides which of three palettes a material
 * may use, and PaletteTint maps an allowed pair to a tint colour. Physics contact materials are
 * built on first request and cached per material.
 */
using System;
using UnityEngine;
namespace Syvotix.World
{
public static class BlockMaterials
{
 /// <summary>
 /// Rows are looked up by position, so the row at index n serves the material whose integer value
 /// is n; inserting or reordering rows moves every later material onto the wrong properties.
 /// Arguments follow P; for example Mud passes false, 12 and .7f after its colour, so it is
 /// non-cohesive with water 12 and drag .7.
 /// </summary>
 static readonly BlockMaterialProfile[] profiles={
P(BlockMaterial.Empty,0,0,1,0,0,MaterialSurface.Earth,0,true,16),
P(BlockMaterial.Dirt,45,.4f,.65f,.7f,.08f,MaterialSurface.Earth,0x493c32),
P(BlockMaterial.Stone,100,2,.65f,.7f,.12f,MaterialSurface.Rock,0x41474a),
P(BlockMaterial.Wood,35,.65f,.65f,.65f,.04f,MaterialSurface.Timber,0x855230,true,0,0,true),
P(BlockMaterial.Metal,180,3,.3f,.5f,.12f,MaterialSurface.Steel,0x48605c),
P(BlockMaterial.Glass,10,.4f,.9f,.25f,.04f,MaterialSurface.Glass,0x58b8ad),
P(BlockMaterial.Bedrock,0,.4f,0,.8f,0,MaterialSurface.Steel,0x38434a),
P(BlockMaterial.Clay,62,.9f,.58f,.8f,.1f,MaterialSurface.Earth,0x95654e),
P(BlockMaterial.Sand,20,.55f,.82f,.65f,.03f,MaterialSurface.Aggregate,0xc5ac76,false,4),
P(BlockMaterial.Gravel,32,1.05f,.78f,.9f,.05f,MaterialSurface.Aggregate,0x8a8980,false,3),
P(BlockMaterial.Rock,132,2.4f,.53f,.85f,.14f,MaterialSurface.Rock,0x626568),
P(BlockMaterial.Sandstone,74,1.65f,.69f,.8f,.1f,MaterialSurface.Rock,0xb39a70),
P(BlockMaterial.StoneMasonry,108,2.05f,.57f,.7f,.13f,MaterialSurface.Masonry,0x8d9085),
P(BlockMaterial.Mud,18,.6f,.85f,.15f,.02f,MaterialSurface.Earth,0x51483c,false,12,.7f),
P(BlockMaterial.Basalt,160,2.85f,.46f,.9f,.16f,MaterialSurface.Rock,0x41424a),
P(BlockMaterial.Granite,176,3.05f,.42f,.75f,.18f,MaterialSurface.Rock,0x938c88),
P(BlockMaterial.Marble,86,2.15f,.62f,.24f,.09f,MaterialSurface.Masonry,0xc3c4b7),
P(BlockMaterial.Brick,78,1.45f,.66f,.75f,.1f,MaterialSurface.Masonry,0xa56850),
P(BlockMaterial.Concrete,128,2.4f,.49f,.75f,.14f,MaterialSurface.Masonry,0x858b8e),
P(BlockMaterial.ReinforcedConcrete,235,3.25f,.27f,.7f,.2f,MaterialSurface.Masonry,0x727d84),
P(BlockMaterial.Plaster,22,.35f,.86f,.6f,.03f,MaterialSurface.Plaster,0xd5ccba),
P(BlockMaterial.LightPartition,28,.42f,.88f,.55f,.04f,MaterialSurface.Plaster,0xbfc3bd),
P(BlockMaterial.Log,59,.95f,.61f,.8f,.07f,MaterialSurface.Timber,0x88613a,true,0,0,true),
P(BlockMaterial.TimberBeam,72,1.15f,.58f,.75f,.09f,MaterialSurface.Timber,0x785134,true,0,0,true),
P(BlockMaterial.SteelBeam,270,4.4f,.22f,.6f,.22f,MaterialSurface.Steel,0x626e79,true),
P(BlockMaterial.SheetMetal,52,.85f,.74f,.45f,.06f,MaterialSurface.Steel,0x8e9ca0),
P(BlockMaterial.RoofTile,26,.55f,.87f,.65f,.03f,MaterialSurface.Ceramic,0xa76243),
P(BlockMaterial.RoofSlate,42,.8f,.78f,.5f,.05f,MaterialSurface.Rock,0x616974),
P(BlockMaterial.Asphalt,54,1.25f,.72f,.9f,.07f,MaterialSurface.Aggregate,0x45494a),
P(BlockMaterial.CeramicTile,30,.65f,.85f,.3f,.04f,MaterialSurface.Ceramic,0xc9c3a5),
P(BlockMaterial.Snow,12,.18f,.96f,.45f,.02f,MaterialSurface.Snow,0xe3edf0,false,5,.28f),
P(BlockMaterial.Ice,38,.82f,.82f,.025f,.04f,MaterialSurface.Ice,0x83bdcf,true),
P(BlockMaterial.BioWall,67,1.1f,.73f,.65f,.09f,MaterialSurface.Organic,0x697a5b),
P(BlockMaterial.AlienOre,190,3.6f,.35f,.8f,.19f,MaterialSurface.Alien,0x806497,true),
P(BlockMaterial.TechPanel,115,1.8f,.47f,.5f,.11f,MaterialSurface.Steel,0x526f85,true),
P(BlockMaterial.ArcaneStone,146,2.6f,.39f,.7f,.17f,MaterialSurface.Alien,0x6b7394,true),
P(BlockMaterial.Leaves,12,.12f,.94f,.4f,.03f,MaterialSurface.Organic,0x4d884d,true,8,0,true)};
 /// <summary>
 /// Parallel to profiles and indexed the same way; each slot stays empty until ContactMaterial
 /// first asks for that material.
 /// </summary>
 static readonly PhysicsMaterial2D[] contacts=new PhysicsMaterial2D[profiles.Length];
 /// <summary>
 /// Omitted trailing arguments mean cohesive, no water, no drag and not burnable, so most rows stop
 /// at the colour.
 /// </summary>
 static BlockMaterialProfile P(BlockMaterial id,float hp,float mass,float blast,float friction,float delay,MaterialSurface surface,uint color,bool cohesive=true,int water=0,float drag=0,bool burn=false)=>new BlockMaterialProfile(id,hp,mass,blast,friction,delay,surface,color,cohesive,water,drag,burn);
 /// <summary>
 /// Range test on the raw integer, so a value read from stored data that falls past the last row
 /// returns false rather than indexing out of bounds.
 /// </summary>
 public static bool IsKnown(BlockMaterial material)=>(int)material>=0&&(int)material<profiles.Length;
 public static BlockMaterialProfile Profile(BlockMaterial material){
  if(!IsKnown(material)) throw new ArgumentOutOfRangeException(nameof(material),"Unknown persistent MaterialId; migration is required.");
  return profiles[(int)material];
 }
 public static float Health(BlockMaterial m)=>Profile(m).Health;
 public static float Mass(BlockMaterial m)=>Profile(m).Mass;
 /// <summary>
 /// Empty returns a fully transparent colour without reading its row.
 /// </summary>
 public static Color Color(BlockMaterial m)=>m==BlockMaterial.Empty?UnityEngine.Color.clear:Profile(m).Pigment;
 /// <summary>
 /// Palettes 0 to 2 are valid for any known material other than Empty, except that Snow and Ice
 /// reject palette 1.
 /// </summary>
 public static bool AllowedPalette(BlockMaterial material,int palette)=>IsKnown(material)&&material!=BlockMaterial.Empty&&palette>=0&&palette<3
  &&!(material is BlockMaterial.Snow or BlockMaterial.Ice&&palette==1);
 public static Color PaletteTint(BlockMaterial material,int palette){
  if(!AllowedPalette(material,palette)) throw new ArgumentException("Palette is not allowed for this material.");
  // Palette 0 is the untinted default for every allowed material.
  if(palette==0) return UnityEngine.Color.white;
  switch(material){
   case BlockMaterial.Dirt:return palette==1?new Color(1,.78f,.6f):new Color(.65f,.85f,1);
   case BlockMaterial.Stone:return palette==1?new Color(1,.85f,.7f):new Color(.65f,.82f,1);
   case BlockMaterial.Wood:return palette==1?new Color(1,.75f,.52f):new Color(.65f,.88f,.76f);
   case BlockMaterial.Metal:return palette==1?new Color(1,.75f,.45f):new Color(.55f,.88f,1);
   case BlockMaterial.Glass:return palette==1?new Color(1,.7f,.88f):new Color(.6f,1,.7f);
   case BlockMaterial.Bedrock:return palette==1?new Color(1,.85f,.65f):new Color(.8f,.7f,1);
   // Snow and Ice can only reach this point with palette 2, so one colour serves both.
   case BlockMaterial.Snow:case BlockMaterial.Ice:return new Color(.82f,.94f,1);
   case BlockMaterial.Leaves:return palette==1?new Color(.76f,.88f,1):new Color(1,.93f,.63f);
   // Materials without their own case share one tint pair; for example Clay with palette 1 gets
   // (1, .91, .8).
   default:return palette==1?new Color(1,.91f,.8f):new Color(.83f,.93f,1);
  }
 }
 /// <summary>One internally owned contact material instance for each persistent material, created on first use.</summary>
 public static PhysicsMaterial2D ContactMaterial(BlockMaterial material){
  BlockMaterialProfile p=Profile(material);int id=(int)material;
  // Unity's object truth test also treats a destroyed instance as missing, so a destroyed cached
  // material is rebuilt here. Profile runs first, so an unknown material throws before the array
  // is indexed.
  if(!contacts[id])contacts[id]=new PhysicsMaterial2D("Syvotix "+material+" contact"){friction=p.Friction,bounciness=0};
  return contacts[id];
 }
}
}
