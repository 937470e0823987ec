/*
 * Builds a low-poly model of a flat disc carried by four elephants standing on a turtle, and maps
 * between flat map coordinates and points on the disc's top. BuildParts lists every body part as a
 * placed, sized and yawed ellipsoid or box. BuildSurface turns one part into unshared triangles in
 * world space, sorts them into four lighting bands and returns a matching four-shade palette.
 * GeographicSurface and GeographicUV invert each other for points on the disc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Syvotix { [Serializable] public sealed class EarthModelPart { public string Name; public Vector3 Position, Size; public Color Color; public EarthModelShape Shape; public float Yaw; public EarthModelPart(string name,Vector3 p,Vector3 size,Color color,EarthModelShape shape=EarthModelShape.Ellipsoid,float yaw=0){Name=name;Position=p;Size=size;Color=color;Shape=shape;Yaw=yaw;} }
/// <summary>
/// Triangles[g] holds indices into Vertices, three per triangle, and is meant to be drawn with
/// Palette[g].
/// </summary>
public sealed class EarthModelSurface { public Vector3[] Vertices; public int[][] Triangles; public Color[] Palette; }
/// <summary>
/// The disc has radius 8, and its rim lies at height 3.4.
/// </summary>
public static class EarthSelectorModel { public const float DiscRadius=8,DiscTop=3.4f,DiscBottom=2.6f;
 /// <summary>
 /// The map rectangle u in [.0625,.9375], v in [.28125,.71875] is first scaled to the square
 /// [-1,1]², then squeezed onto the unit disc by rescaling each point from its Chebyshev length to
 /// an equal Euclidean length. For example, raw (1,1) gives edge (.707,.707), which lands on the
 /// rim at (5.66, 3.4, 5.66). A larger v gives a smaller z.
 /// </summary>
 public static Vector3 GeographicSurface(Vector2 uv){Vector2 raw=new Vector2((uv.x-.5f)/.4375f,(.5f-uv.y)/.21875f);float raw_length=raw.magnitude,ell_length=Mathf.Max(Mathf.Abs(raw.x),Mathf.Abs(raw.y));Vector2 edge=raw_length>0?raw*(ell_length/raw_length):Vector2.zero;return new Vector3(edge.x*DiscRadius,SurfaceHeight(edge.sqrMagnitude),edge.y*DiscRadius);}
 /// <summary>
 /// The top is a shallow dome: 3.7 at the centre, falling to 3.4 at radius 1 and flat beyond. The
 /// input is the squared normalised radius.
 /// </summary>
 public static float SurfaceHeight(float radiusSquared){return DiscTop+.30f*Mathf.Max(0,1-radiusSquared);}
 /// <summary>
 /// Reverses GeographicSurface: the point is stretched from the disc back to the square, then
 /// unscaled to uv. Height is ignored, and points beyond the rim give uv outside the map rectangle
 /// because nothing is clamped.
 /// </summary>
 public static Vector2 GeographicUV(Vector3 point){Vector2 edge=new Vector2(point.x,point.z)/DiscRadius;float max=Mathf.Max(Mathf.Abs(edge.x),Mathf.Abs(edge.y));Vector2 raw=max>0?edge*(edge.magnitude/max):Vector2.zero;return new Vector2(.5f+raw.x*.4375f,.5f-raw.y*.21875f);}
 /// <summary>
 /// Every part is an ellipsoid (round) or a box (block). Positions are already in model space.
 /// </summary>
 public static List<EarthModelPart> BuildParts(){var parts=new List<EarthModelPart>();Color jade=new Color(.24f,.44f,.32f),jade_dark=new Color(.16f,.31f,.25f);Action<string,Vector3,Vector3,Color,float> round=(name,p,size,color,yaw)=>parts.Add(new EarthModelPart(name,p,size,color,EarthModelShape.Ellipsoid,yaw));Action<string,Vector3,Vector3,Color,float> block=(name,p,size,color,yaw)=>parts.Add(new EarthModelPart(name,p,size,color,EarthModelShape.Box,yaw));
 // Great turtle: a low, wide shell dome under the disc.
 round("Turtle shell",new Vector3(0,-3.28f,0),new Vector3(13.6f,DiscTop,12.3f),jade,0);round("Turtle pale belly",new Vector3(0,-4.31f,0),new Vector3(12.6f,.92f,11.3f),new Color(.46f,.47f,.28f),0);
 // Places shell scutes on a 5×5 grid whose odd rows, including negative ones, shift .8 sideways.
 // Cells outside 76% of the shell ellipse are skipped, and the rest sit just under the dome
 // height. For example, row 0, col 0 gives surface -1.58 and y -1.70, while row 2, col 2 gives ell
 // ≈ .88 and is skipped.
 for(int row=-2;row<=2;row++)for(int col=-2;col<=2;col++)
 {float x=col*2.25f+(row%2==0?0:.8f),z=row*2.05f;double ell=(x*x)/(6.8*6.8)+(z*z)/(6.15*6.15);if(ell>.76)continue;float surface=-3.28f+1.7f*(float)Math.Sqrt(1-ell);round("Turtle shell scute",new Vector3(x,surface-.12f,z),new Vector3(2.22f,.34f,2.08f),((col+row)%3==0)?new Color(.34f,.51f,.33f):new Color(.28f,.46f,.30f),row*7);}
 round("Turtle neck",new Vector3(0,-3.56f,-6.1f),new Vector3(2.24f,1.14f,3),jade_dark,0);round("Turtle head",new Vector3(0,-3.26f,-7.76f),new Vector3(2.7f,1.44f,2.66f),new Color(.32f,.49f,.32f),0);round("Turtle jaw",new Vector3(0,-3.67f,-8),new Vector3(2.5f,.52f,2.3f),new Color(.55f,.56f,.34f),0);
 for(int side=-1;side<=1;side+=2){round("Turtle eye rim",new Vector3(side*1.17f,-3.02f,-8.1f),new Vector3(.37f,.38f,.54f),new Color(.62f,.60f,.37f),0);round("Turtle eye",new Vector3(side*1.31f,-3.00f,-8.17f),new Vector3(.14f,.21f,.24f),new Color(.055f,.08f,.055f),0);
 // The four flippers sit at (±5.55, ±4.25), and diagonally opposite pairs share the same ±28° yaw.
 for(int pair=-1;pair<=1;pair+=2)round("Turtle flipper",new Vector3(side*5.55f,-4.18f,pair*4.25f),new Vector3(4.6f,.6f,2.45f),jade_dark,side*pair*28);}
 round("Turtle tail",new Vector3(0,-4.01f,6.21f),new Vector3(.78f,.58f,3.25f),jade_dark,0);
 // Four elephants stand on the turtle and carry the disc; each has feet, trunk, tusks, ears, eyes,
 // back, saddle and border - all made only from simple primitive forms.
 Color grey=new Color(.53f,.57f,.6f),grey_dark=new Color(.4f,.45f,.49f);
 // Each elephant stands at one corner of the rectangle (±3.22, ±2.68). Its yaw turns its local +z,
 // where head, tusks and trunk are placed, 22° away from the z axis and toward the world z axis at
 // the front or back. The part helper rotates each local offset by that yaw around the elephant's
 // origin.
 for(int x=-1;x<=1;x+=2)for(int z=-1;z<=1;z+=2){Vector3 origin=new Vector3(x*3.22f,0,z*2.68f);float yaw=z<0?(x<0?202:158):(x<0?-22:22);Action<string,Vector3,Vector3,Color> part=(name,p,size,color)=>round(name,origin+Rotate(p,yaw),size,color,yaw);
// The saddle bypasses the helper. Its offset is purely vertical, so adding it unrotated gives the
// same position.
part("Elephant load-bearing back",new Vector3(0,1.37f,0),new Vector3(2.42f,2.38f,3.26f),grey);block("Elephant saddle",origin+new Vector3(0,2.59f,0),new Vector3(2.28f,.24f,2.86f),new Color(.65f,.39f,.23f),yaw);part("Elephant saddle border",new Vector3(0,2.3f,0),new Vector3(DiscBottom,.22f,2.86f),new Color(.8f,.6f,.29f));
for(int a=-1;a<=1;a+=2)for(int b=-1;b<=1;b+=2){part("Elephant leg",new Vector3(a*.73f,-.29f,b*1.04f),new Vector3(.76f,2.86f,.86f),grey_dark);part("Elephant foot",new Vector3(a*.73f,-1.64f,b*1.04f),new Vector3(.90f,.47f,1.04f),grey);part("Elephant toenails",new Vector3(a*.73f,-1.61f,b*1.04f+.44f),new Vector3(.64f,.16f,.17f),new Color(.7f,.7f,.62f));}
part("Elephant head",new Vector3(0,1,1.83f),new Vector3(1.78f,1.89f,1.64f),grey);part("Elephant forehead",new Vector3(0,1.51f,1.87f),new Vector3(1.47f,.96f,1.22f),grey);
for(int side=-1;side<=1;side+=2){part("Elephant ear",new Vector3(side*1.07f,1.11f,1.47f),new Vector3(.4f,1.79f,1.54f),grey_dark);part("Elephant ear inner",new Vector3(side*1.26f,1.15f,1.55f),new Vector3(.09f,1.25f,1.12f),new Color(.53f,.50f,.47f));part("Elephant eye",new Vector3(side*.8f,1.25f,2.22f),new Vector3(.105f,.17f,.22f),new Color(.055f,.065f,.070f));
// Five tusk segments run forward, thinning and dipping by up to .18 in the middle, where the sine
// peaks at u=.5.
for(int segment=0;segment<5;segment++){float u=segment/4f;part("Elephant curved tusk",new Vector3(side*(.57f+.05f*u),.57f-.18f*(float)Math.Sin(u*Math.PI),2.42f+u*.81f),new Vector3(.23f-.10f*u,.22f-.09f*u,.40f),new Color(.89f,.86f,.72f));}}
// Nine trunk segments hang down (-2.18 per unit u), push forward after u=.6 and curl back up after
// u=.72. At u=1 the height is .94-2.18+.7=-.54.
for(int segment=0;segment<9;segment++){float u=segment/8f;part("Elephant curved trunk",new Vector3(.08f*(float)Math.Sin(u*3),.94f-u*2.18f+(u>.72f?(u-.72f)*2.5f:0),2.56f+(u>.6f?(u-.6f)*1.5f:0)),new Vector3(.46f-u*.13f,.48f,.50f-u*.10f),grey);}
part("Elephant tail",new Vector3(0,.69f,-1.71f),new Vector3(.22f,1.1f,.28f),grey_dark);part("Elephant tail tuft",new Vector3(0,.17f,-1.76f),new Vector3(.28f,.3f,.31f),new Color(.20f,.25f,.28f));}
 return parts;}
 /// <summary>
 /// Rotates about the vertical axis by degrees. For example, yaw 90 turns (1,0,0) into (0,0,-1).
 /// </summary>
 private static Vector3 Rotate(Vector3 p,float yaw){double r=yaw*Math.PI/180,c=Math.Cos(r),s=Math.Sin(r);return new Vector3((float)(p.x*c+p.z*s),p.y,(float)(p.z*c-p.x*s));}
 /// <summary>
 /// Vertices are never shared: each triangle appends three fresh ones, so every face keeps its own
 /// flat shade.
 /// </summary>
 public static EarthModelSurface BuildSurface(EarthModelPart part){var vertices=new List<Vector3>();var groups=new List<int>[]{new List<int>(),new List<int>(),new List<int>(),new List<int>()};
  // Unit-space corners are scaled by Size, then yawed, then moved to Position, so the normal and
  // lighting reflect the final orientation. Lighting is the cosine against a fixed, nearly unit
  // direction, and it picks band 3 above .62, band 2 above .12, band 1 above -.4, and band 0
  // otherwise. Zero-area triangles are dropped.
  Action<Vector3,Vector3,Vector3> add=(a,b,c)=>{a=part.Position+Rotate(Vector3.Scale(a,part.Size),part.Yaw);b=part.Position+Rotate(Vector3.Scale(b,part.Size),part.Yaw);c=part.Position+Rotate(Vector3.Scale(c,part.Size),part.Yaw);Vector3 normal=Vector3.Cross(b-a,c-a);double length=Math.Sqrt(normal.x*normal.x+normal.y*normal.y+normal.z*normal.z);if(length<1e-7)return;double lighting=(normal.x*-.35+normal.y*.83+normal.z*-.43)/length;int g=lighting>.62?3:lighting>.12?2:lighting>-.4?1:0;int first=vertices.Count;vertices.Add(a);vertices.Add(b);vertices.Add(c);groups[g].Add(first);groups[g].Add(first+1);groups[g].Add(first+2);};
  // For each face normal n, u and v span the face, so (n±u±v)/2 are the corners of a unit cube
  // face, and two triangles are added per face: 12 in total. Otherwise, an ellipsoid of radius .5
  // is built from 6 rings of 30° and 12 sides. At the poles, two corners coincide, so 12 of its
  // 144 triangles are dropped by the area check.
  if(part.Shape==EarthModelShape.Box)foreach(Vector3 n in new[]{Vector3.right,Vector3.left,Vector3.up,Vector3.down,Vector3.forward,Vector3.back}){Vector3 u=n.y!=0?Vector3.right:Vector3.up,v=Vector3.Cross(n,u),p00=(n-u-v)*.5f,p10=(n+u-v)*.5f,p11=(n+u+v)*.5f,p01=(n-u+v)*.5f;add(p00,p10,p11);add(p00,p11,p01);}
  else{Func<int,int,Vector3> p=(ring,side)=>{double latitude=-Math.PI/2+ring*Math.PI/6,longitude=side*Math.PI*2/12;return new Vector3((float)(Math.Cos(latitude)*Math.Cos(longitude)*.5),(float)(Math.Sin(latitude)*.5),(float)(Math.Cos(latitude)*Math.Sin(longitude)*.5));};for(int ring=0;ring<6;ring++)for(int side=0;side<12;side++){Vector3 p00=p(ring,side),p10=p(ring+1,side),p11=p(ring+1,side+1),p01=p(ring,side+1);add(p00,p10,p11);add(p00,p11,p01);}}
  // Band shades darken or brighten the base colour, and each channel is capped at 1 with alpha
  // forced to 1.
  Color[] palette=new Color[4];float[] shade={.66f,.82f,1,1.14f};for(int i=0;i<4;i++)palette[i]=new Color(Math.Min(1,part.Color.r*shade[i]),Math.Min(1,part.Color.g*shade[i]),Math.Min(1,part.Color.b*shade[i]),1);
  return new EarthModelSurface{Vertices=vertices.ToArray(),Triangles=Array.ConvertAll(groups,g=>g.ToArray()),Palette=palette};}
}}
