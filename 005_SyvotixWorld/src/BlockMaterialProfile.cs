/*
 * Holds a fixed set of per-material block values, all set once in the constructor. The constructor
 * also turns a packed RGB integer into a Unity color.
 */
using UnityEngine;
namespace Syvotix.World{
public sealed class BlockMaterialProfile
{
    public readonly BlockMaterial Id;
    public readonly float Health;
    public readonly float Mass;
    public readonly float BlastTransmission;
    public readonly float Friction;
    public readonly float CollapseDelay;
    public readonly float ContactDrag;
    public readonly bool Cohesive;
    public readonly bool Flammable;
    public readonly int WaterCapacity;
    public readonly MaterialSurface Surface;
    public readonly Color Pigment;
    public BlockMaterialProfile(BlockMaterial id,float hp,float mass,float blast,float friction,float delay,MaterialSurface surface,uint pigment,bool cohesive=true,int waterCapacity=0,float contactDrag=0f,bool flammable=false)
    {
        Id=id;Health=hp;Mass=mass;BlastTransmission=blast;Friction=friction;CollapseDelay=delay;Surface=surface;
        // Reads the pigment as 0xRRGGBB and ignores any bits above 24, so 0x336699 gives r=0.2,
        // g=0.4, b=0.6.
        float r=((pigment>>16)&255)/255f,g=((pigment>>8)&255)/255f,b=(pigment&255)/255f;
        // Alpha comes from the material id, not the pigment: Glass and Ice are partly transparent,
        // and every other material is opaque.
        float alpha=id switch{BlockMaterial.Glass=>.65f,BlockMaterial.Ice=>.82f,_=>1f};
        Pigment=new Color(r,g,b,alpha);Cohesive=cohesive;WaterCapacity=waterCapacity;ContactDrag=contactDrag;Flammable=flammable;
    }
}}
