/*
 * Moves a catalog equipment spawn to the nearest spot where its hull box stands on solid blocks
 * with empty cells and no solid colliders inside. Resolve tests the original position first, then
 * searches outward by column and row. Clearance sizes the box and Fits tests it. The profile class
 * holds fixed stats and converts them into an equipment definition.
 */
using UnityEngine;
using Syvotix.World;
namespace Syvotix
{
    public static class CatalogEquipmentPlacement
    {
        public static SharedEquipmentDefinition Resolve(BlockWorld world,SharedEquipmentDefinition source)
        {
            // Definitions without a catalog id pass through unchanged. SyncTransforms makes the
            // overlap queries in Fits see transforms moved since the last physics step.
            if(string.IsNullOrEmpty(source.CatalogId))return source;var p=CatalogEquipmentProfiles.Get(source.CatalogId);if(p.Kind!=source.Kind)throw new System.ArgumentException("Catalog placement kind mismatch: "+source.Id);Physics2D.SyncTransforms();
            var clearance=Clearance(p);if(Fits(world,source.Position,clearance))return source;int ox=Mathf.FloorToInt(source.Position.x),oy=Mathf.RoundToInt(source.Position.y);
            // Pass 0 accepts only rows at or below the original row, and pass 1 also allows higher
            // rows. Columns alternate outward, so ox=10 checks 10, 9, 11, 8, 12 and so on up to 24
            // away. Rows alternate below and above by distance. A hit returns a copy with only
            // Position changed.
            for(int pass=0;pass<2;pass++)for(int radius=0;radius<=24;radius++)foreach(int dx in radius==0?new[]{0}:new[]{-1,1}){int x=ox+radius*dx;if(x<2||x>=world.Width-2)continue;for(int dy=0;dy<world.Height;dy++)foreach(int sign in dy==0?new[]{0}:new[]{-1,1}){int y=oy+dy*sign;if(y<1||y>=world.Height-2||(pass==0&&y>oy))continue;var feet=new Vector2(x+0.5f,y);if(Fits(world,feet,clearance))return new SharedEquipmentDefinition{Id=source.Id,CatalogId=source.CatalogId,Kind=source.Kind,Position=feet,Style=source.Style,StyleId=source.StyleId,PaletteId=source.PaletteId};}}
            throw new System.InvalidOperationException("No genuine clear equipment pocket within 24 columns: "+source.Id+" / "+source.CatalogId);
        }
        /// <summary>
        /// Gliders use a fixed 3.6 by 1.95 box. Non-wearable equipment without a closed cabin gets
        /// one extra unit of height.
        /// </summary>
        public static Vector2 Clearance(CatalogEquipmentProfile p){return new Vector2(p.Kind==SharedEquipmentKind.Glider?3.6f:p.HullSize.x,p.Kind==SharedEquipmentKind.Glider?1.95f:p.HullSize.y+(p.Wearable||p.ClosedCabin?0:1f));}        
        public static bool Fits(BlockWorld world,Vector2 feet,Vector2 size)
        {
            if(!world||!float.IsFinite(feet.x)||!float.IsFinite(feet.y)||feet.x-size.x*.5f<.10f||feet.x+size.x*.5f>world.Width-.10f||feet.y<1||feet.y+size.y>world.Height-.10f)return false;
            // Small offsets keep a box edge lying exactly on a block boundary from claiming the
            // neighbouring column. The floor is the row just under the feet.
            int left=Mathf.FloorToInt(feet.x-size.x*.5f+.04f),right=Mathf.FloorToInt(feet.x+size.x*.5f-.04f),floor=Mathf.FloorToInt(feet.y-.06f);
            // Every covered column needs a solid floor block and empty cells for the full height.
            for(int x=left;x<=right;x++){if(!world.IsSolid(x,floor))return false;for(int y=Mathf.FloorToInt(feet.y+.04f);y<=Mathf.FloorToInt(feet.y+size.y-.04f);y++)if(world.IsSolid(x,y))return false;}
            // The box is centred half its height above the feet and shrunk slightly, so touching
            // colliders do not count. Any non-trigger overlap rejects the spot.
            foreach(var o in Physics2D.OverlapBoxAll(feet+Vector2.up*(size.y*.5f+.015f),size-Vector2.one*.04f,0))if(o&&!o.isTrigger)return false;
            return true;
        }
    }
    public sealed class CatalogEquipmentProfile
    {
        public readonly string Id,NameRu,NameEn;public readonly SharedEquipmentKind Kind;public readonly float Health,Speed,Fuel,FuelBurn,Mass;public readonly bool ClosedCabin,CanEject;public readonly int Ammo,Seats,CanvasWidth,CanvasHeight;public readonly Vector2 HullSize;
        public readonly CatalogEquipmentWeapon Weapon;public readonly float ShotInterval,ShotDamage,ProjectileSpeed,BlastRadius;
        public bool Wearable{get{return Kind==SharedEquipmentKind.Jetpack||Kind==SharedEquipmentKind.Glider;}}public bool Airborne{get{return Wearable;}}public bool Engine{get{return Fuel>0;}}
        /// <summary>
        /// Mass is set by kind: 9 for tanks, 6 for exosuits, 1 for wearables and 4 otherwise.
        /// FuelBurn is 1 only when fuel is positive.
        /// </summary>
        public CatalogEquipmentProfile(string id,string ru,string en,SharedEquipmentKind kind,float hp,bool closed,float speed,float fuel,int ammo,int seats,int w,int h,Vector2 hull,CatalogEquipmentWeapon weapon,float interval=1,float damage=0,float projectileSpeed=20,float blast=0,bool eject=true){Id=id;NameRu=ru;NameEn=en;Kind=kind;Health=hp;ClosedCabin=closed;Speed=speed;Fuel=fuel;FuelBurn=fuel>0?1:0;Ammo=ammo;Seats=seats;CanvasWidth=w;CanvasHeight=h;HullSize=hull;Weapon=weapon;ShotInterval=interval;ShotDamage=damage;ProjectileSpeed=projectileSpeed;BlastRadius=blast;CanEject=eject;Mass=kind==SharedEquipmentKind.Tank?9:kind==SharedEquipmentKind.Exosuit?6:Wearable?1:4;}
        /// <summary>
        /// Any kind other than Car, Tank, Exosuit or Jetpack maps to Glider. A closed cabin passes
        /// 0.65 in place of 1.
        /// </summary>
        public Syvotix.Equipment.EquipmentDefinition Model(string instanceId){return new Syvotix.Equipment.EquipmentDefinition(instanceId,Kind==SharedEquipmentKind.Car?Syvotix.Equipment.EquipmentKind.Car:Kind==SharedEquipmentKind.Tank?Syvotix.Equipment.EquipmentKind.Tank:Kind==SharedEquipmentKind.Exosuit?Syvotix.Equipment.EquipmentKind.Exosuit:Kind==SharedEquipmentKind.Jetpack?Syvotix.Equipment.EquipmentKind.Jetpack:Syvotix.Equipment.EquipmentKind.Glider,Health,ClosedCabin,ClosedCabin?.65:1,2,Fuel,FuelBurn,Ammo,Seats,CanEject);}
    }
}
