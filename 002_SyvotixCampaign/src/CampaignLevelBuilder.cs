/*
 * Builds campaign levels as block grids and loads them into a BlockWorld. Build picks a generator
 * by geometry revision, copies each non-empty cell and its support flag into the world, and runs
 * world.Rebuild between the two CampaignGeography passes. The R01 and R02 generators follow the
 * same steps. They interpolate a floor height per column from knots, fill the ground, and carve
 * tunnels, bridges, towers and galleries, some of which raise the floor array. They then level
 * pads at spawn, checkpoints and exit, and place spawns, props, lights, hazards, equipment and
 * loot on the final floor. The floor array is the shared state, so anything placed with Standing
 * must come after the last step that changes it.
 */
using System; using System.Collections.Generic; using Syvotix.World; using UnityEngine;
namespace Syvotix.Campaign {
public static class CampaignLevelBuilder {
    public static LevelLayout Build(BlockWorld world, string levelId, string revision = null) {
        // The null test goes through BlockWorld's bool conversion rather than a plain reference
        // comparison.
        if (!world) throw new ArgumentNullException("world");
        var l=GenerateForRevision(levelId, revision);
        world.Configure(l.Width,l.Height);
        // Blocks is row-major with y=0 as the bottom row, so cell (x,y) is at index y*Width+x, the
        // same indexing Put uses.
        for(int y=0;y<l.Height;y++)for(int x=0;x<l.Width;x++){
            int i=y*l.Width+x;
            if(l.Blocks[i]!=BlockMaterial.Empty)world.SetCell(x,y,l.Blocks[i],l.RequiresSupport[i]);
        }
        // One geography pass runs on the raw cells before Rebuild and the other on the rebuilt
        // world, so the two calls cannot swap places with Rebuild.
        CampaignGeography.ApplyBeforeRebuild(world,l);
        world.Rebuild();
        CampaignGeography.ApplyAfterRebuild(world,l);
        return l;
    }
    /// <summary>
    /// An authored map for the id always wins. Otherwise region R01 uses GenerateMvp, R02 uses
    /// GenerateSecondRegion, and any other region falls back to the importer.
    /// </summary>
    public static LevelLayout Generate(string levelId) { var d=CampaignCatalog.GetLevel(levelId); if(AlphaCampaignMapImporter.HasAuthored(levelId))return AlphaCampaignMapImporter.Generate(levelId); return d.RegionId=="R01"?GenerateMvp(d):d.RegionId=="R02"?GenerateSecondRegion(d):AlphaCampaignMapImporter.Generate(levelId); }
    /// <summary>
    /// A null or empty revision and "alpha-geography-1" both map to the current generators,
    /// "legacy034" maps to the legacy generator, and any other string throws.
    /// </summary>
    public static LevelLayout GenerateForRevision(string levelId,string revision) { if(string.IsNullOrEmpty(revision)||revision=="alpha-geography-1")return Generate(levelId);if(revision=="legacy034")return GenerateLegacy034(levelId);throw new InvalidOperationException("Unsupported map geometry revision "+revision); }
    public static LevelLayout GenerateLegacy034(string levelId) { var l=Legacy034LevelGenerator.Generate(levelId);l.GeometryVersion="legacy034";return l; }
    /// <summary>
    /// Columns 8 through goalEnd are spread evenly over RouteHeights, with columns outside that
    /// range clamped to the end heights. With three heights and x halfway, u=1, i=min(1,1)=1 and
    /// the result is RouteHeights[1]. The i cap keeps i+1 in range when u reaches the last index,
    /// so RouteHeights needs at least two entries.
    /// </summary>
    static int[] MakeFloor(LevelDefinition d) {
        var f=new int[d.Width]; int goalEnd=d.Width-(string.IsNullOrEmpty(d.BossId)?9:38);
        for(int x=0;x<d.Width;x++){float u=Mathf.Clamp01((x-8f)/(goalEnd-8f))*(d.RouteHeights.Length-1);int i=Mathf.Min((int)u,d.RouteHeights.Length-2);f[x]=Mathf.RoundToInt(Mathf.Lerp(d.RouteHeights[i],d.RouteHeights[i+1],u-i));}return f;
    }
    /// <summary>
    /// Columns within radius of center, clipped to the array, take the center height. Then every
    /// column outside is clamped to within 1 of its inner neighbor all the way to the edges. For
    /// example, heights 5 beside a pad at 10 become 9, 8, 7 and so on until they meet the original
    /// slope.
    /// </summary>
    static void Flatten(int[] floor,int center,int radius){int h=floor[center];int a=Mathf.Max(0,center-radius),b=Mathf.Min(floor.Length-1,center+radius);for(int x=a;x<=b;x++)floor[x]=h;for(int x=a-1;x>=0;x--)floor[x]=Mathf.Clamp(floor[x],floor[x+1]-1,floor[x+1]+1);for(int x=b+1;x<floor.Length;x++)floor[x]=Mathf.Clamp(floor[x],floor[x-1]-1,floor[x-1]+1);}
    /// <summary>
    /// Horizontal center of column x, 1.9 above the top solid block of that column.
    /// </summary>
    static Vector2 Standing(int x,int[] floor)=>new Vector2(x+.5f,floor[x]+1.9f);
    /// <summary>
    /// Out-of-bounds writes are ignored. The support flag is never kept on Empty or
    /// Bedrock cells.
    /// </summary>
    static void Put(LevelLayout l,int x,int y,BlockMaterial material,bool support=false){if(x<0||y<0||x>=l.Width||y>=l.Height)return;int i=y*l.Width+x;l.Blocks[i]=material;l.RequiresSupport[i]=support&&material!=BlockMaterial.Empty&&material!=BlockMaterial.Bedrock;}
    /// <summary>
    /// By operator precedence, a column is protected when it is below 12, above width-10, or within
    /// 8 of either checkpoint. With width 135, column 130 is protected because 130 &gt; 125.
    /// </summary>
    static bool Protected(int x,int[] checkpoints,int width)=>!(x>=12&&x<=width-10&&Mathf.Abs(x-checkpoints[0])>=8)||Mathf.Abs(x-checkpoints[1])<8;
    /// <summary>
    /// Rescue points sit at column+0.5, so this matches columns fewer than 4 away. It only sees
    /// rescue points already added, so callers must add rescues before filtering with it.
    /// </summary>
    static bool NearRescue(int x,LevelLayout l){foreach(var p in l.RescuePoints)if(Mathf.Abs(x+.5f-p.x)<4)return true;return false;}
    /// <summary>
    /// Checks the first checkpoint, then the second. A column within 6 of one moves to 7 past it,
    /// and the result is capped at width-12.
    /// </summary>
    static int AwayFrom(int x,int[] checkpoints,int width){for(int i=0;i<2;i++)if(Mathf.Abs(x-checkpoints[i])<6)x=checkpoints[i]+7;return Mathf.Min(x,width-12);}
    /// <summary>
    /// Puts a main-material block in the top row at the midpoint, a wooden post from the deck up to
    /// just below that row, and an accent-material deck from x0 to x0+length at row y.
    /// </summary>
    static void AddStructure(LevelLayout l,LevelDefinition d,int x0,int length,int y,int section){int mid=x0+length/2;Put(l,mid,l.Height-1,d.MainMaterial);for(int yy=y+1;yy<l.Height-1;yy++)Put(l,mid,yy,BlockMaterial.Wood,true);for(int x=x0;x<=x0+length;x++)Put(l,x,y,d.AccentMaterial,true);
        // Hills adds a sawtooth of 1 to 3 blocks. Descent adds a roof at y+3 on two-block end
        // walls. Ascent adds a stair rising one block every three columns. Terraces adds an inset
        // slab at y+3 on a wooden post.
        switch(d.Geometry){case GeometryKind.Hills:for(int x=x0+1;x<x0+length;x++)for(int h=1;h<=1+(x-x0)%3;h++)Put(l,x,y+h,d.MainMaterial,true);break;case GeometryKind.Descent:for(int x=x0;x<=x0+length;x++)Put(l,x,y+3,d.MainMaterial,true);for(int h=1;h<3;h++){Put(l,x0,y+h,d.MainMaterial,true);Put(l,x0+length,y+h,d.MainMaterial,true);}break;case GeometryKind.Ascent:for(int x=x0;x<=x0+length;x++)Put(l,x,y+1+(x-x0)/3,d.MainMaterial,true);break;case GeometryKind.Terraces:for(int x=x0+2;x<x0+length-1;x++)Put(l,x,y+3,d.MainMaterial,true);for(int h=1;h<3;h++)Put(l,mid,y+h,BlockMaterial.Wood,true);break;
        // Interior gets four-high walls and a ceiling that is reinforced concrete on even section
        // numbers. Arena always gets a reinforced concrete ceiling on three-high walls.
        case GeometryKind.Interior:for(int h=1;h<=4;h++){Put(l,x0,y+h,d.MainMaterial,true);Put(l,x0+length,y+h,d.MainMaterial,true);}for(int x=x0+1;x<x0+length;x++)Put(l,x,y+4,section%2==0?BlockMaterial.ReinforcedConcrete:d.MainMaterial,true);break;case GeometryKind.Arena:for(int h=1;h<=3;h++){Put(l,x0,y+h,d.MainMaterial,true);Put(l,x0+length,y+h,d.MainMaterial,true);}for(int x=x0+1;x<x0+length;x++)Put(l,x,y+3,BlockMaterial.ReinforcedConcrete,true);break;}}
    static LevelLayout GenerateMvp(LevelDefinition d) {
        var l=new LevelLayout{LevelId=d.Id,Width=d.Width,Height=d.Height,BossId=d.BossId,Objective=d.Objective,IsPortalFinale=!string.IsNullOrEmpty(d.BossId),Blocks=new BlockMaterial[d.Width*d.Height],RequiresSupport=new bool[d.Width*d.Height]};
        // Reads the episode number from the id characters after index 4; int.Parse throws if they
        // are not digits. Every value other than 1 or 2 takes the third set of tables.
        int num=int.Parse(d.Id.Substring(4));
        // Flattened (x, height) knot pairs for Profile, with x increasing. Each list ends on a
        // level segment, so any columns past the last knot stay at that height.
        int[] surface=num==1?new[]{0,8,12,8,23,15,34,15,44,9,52,9,62,5,74,5,86,15,98,15,110,22,120,16,135,16}:num==2?new[]{0,18,12,18,28,5,48,5,66,12,80,12,96,7,112,7,128,18,144,18,160,11,171,11}:new[]{0,7,12,7,28,17,40,17,56,8,68,8,82,18,94,18,110,10,159,10};
        // Checkpoint columns. They are reused as the protected zones for enemy and barrel
        // filtering and as the interval ends in Metrics.
        int[] profileAnchors=num==1?new[]{44,92}:num==2?new[]{54,122}:new[]{48,116};

        var floor=Profile(d.Width,surface);
        Flatten(floor,4,4);
        foreach(var x in profileAnchors)Flatten(floor,x,3);
        Flatten(floor,d.Width-5,3);
        for(int i=0;i<d.Width;i++){
            Put(l,i,0,BlockMaterial.Bedrock);
            // Rows 1 and 2 are concrete and higher rows are dirt. None of it needs support, so the
            // base ground never collapses.
            for(int y=1;y<=floor[i];y++)Put(l,i,y,y<3?BlockMaterial.Concrete:BlockMaterial.Dirt);
            // This first route is discarded at the clear step below, once tunnels and grading have
            // raised the floor.
            l.SafeRoute.Add(new Vector2Int(i,floor[i]+1));
        }
        // A short overhead tunnel gives deliberately distinct surface versus breach routes.
        if(num==1){Tunnel(l,floor,52,78,18,"sewer-vs-roof");Bridge(l,floor,23,34,6,"water-main-bridge");Tower(l,floor,96,102,"dispatch-watchtower");BreachableGallery(l,floor,104,117,10,"tower-undercut");}
        else if(num==2){Tunnel(l,floor,25,46,17,"left-service-pipe");Tunnel(l,floor,92,111,20,"right-service-pipe");Bridge(l,floor,66,80,3,"pump-catwalk");Tower(l,floor,134,143,"power-stack");BreachableGallery(l,floor,130,150,8,"power-stack-flank");}
        else {Bridge(l,floor,28,40,4,"furnace-approach");Tunnel(l,floor,55,68,21,"boiler-bypass");Tower(l,floor,83,94,"boiler-tower");int[] ladder=new[]{127,135};foreach(var x in ladder){for(int h=11;h<=12;h++)Put(l,x,h,BlockMaterial.Wood,true);for(int a=x-2;a<=x+2;a++){Put(l,a,13,BlockMaterial.SteelBeam,true);floor[a]=13;}GradeApproaches(l,floor,x-2,x+2);} }
        // Each pad takes the highest floor among the seven columns x-3..x+3, raises all seven to
        // it, and grades the sides. The column ranges stay in bounds because the pads are centered
        // at 4 and Width-5.
        foreach(var x in new[]{4,profileAnchors[0],profileAnchors[1],d.Width-5}){int h=floor[x];for(int n=-3;n<=3;n++)h=Mathf.Max(h,floor[x+n]);for(int n=-3;n<=3;n++)RaiseSurface(l,floor,x+n,h);GradeApproaches(l,floor,x-3,x+3);}
        DressNeighborhood(l,floor,num);
        // Rebuilt here because Tunnel, the ladder decks and the pads changed the floor array.
        // Metrics indexes this list by column.
        l.SafeRoute.Clear();for(int i=0;i<d.Width;i++)l.SafeRoute.Add(new Vector2Int(i,floor[i]+1));
        l.Spawn=Standing(4,floor);l.Exit=Standing(d.Width-5,floor);l.BossSpawn=Standing(d.Width-18,floor);l.PortalNodePosition=Standing(d.Width-9,floor);
        foreach(var x in profileAnchors)l.Checkpoints.Add(Standing(x,floor));
        // These run after the houses, so the cleared three rows above each bedrock pad override
        // any house blocks there.
        foreach(var x in new[]{4,profileAnchors[0],profileAnchors[1],d.Width-5})AddRecoveryAnchor(l,x,floor[x]);

        int[] rescueColumns=num==1?new[]{18,78}:num==2?new[]{18,103}:new[]{19,72};
        var initialRescueHeroes=CampaignCatalog.GetRegion(d.RegionId).HeroIds;
        // Every rescue point gets the region's first hero id, so that region needs at least one
        // hero.
        foreach(var x in rescueColumns){l.RescuePoints.Add(Standing(x,floor));l.RescueHeroIds.Add(initialRescueHeroes[0]);}
        // Concealing props are dropped within 4 columns of an anchor or rescue point, and within 5
        // of the boss spawn on portal finales.
        l.Props.RemoveAll(p=>p.ProvidesConcealment&&(l.RecoveryAnchors.Exists(a=>Mathf.Abs(a.x-p.Position.x)<4)||l.RescuePoints.Exists(a=>Mathf.Abs(a.x-p.Position.x)<4)||(l.IsPortalFinale&&Mathf.Abs(l.BossSpawn.x-p.Position.x)<5)));
        int[] enemies=num==1?new[]{12,17,24,27,30,35,57,60,63,70,73,80,103,108,111,115,123}:num==2?new[]{12,18,25,28,32,35,39,42,65,68,72,75,79,90,93,96,99,103,106,110,132,135,139,143,147,151,155}:new[]{18,25,31,37,60,66,74,81,89,96,104};
        // Tunnel spawns were added earlier and skip this filter. The counter only advances on
        // spawns that are kept, so every third kept spawn is "E09-2", such as kept indexes 2 and
        // 5.
        int e=0;foreach(int x in enemies){if(Protected(x,profileAnchors,d.Width)||NearRescue(x,l))continue;l.EnemySpawns.Add(new EnemySpawn(Standing(x,floor),e++%3==2?"E09-2":"E09-1"));}
        int[] barrels=num==1?new[]{27,60,62,68,100,112}:num==2?new[]{34,69,71,77,98,137,145}:new[]{32,62,85,87,93,129,143};
        foreach(int x in barrels)if(!Protected(x,profileAnchors,d.Width)&&!NearRescue(x,l))l.BarrelPositions.Add(Standing(x,floor));
        // Inserted at index 0 so the main route comes before the routes added by the carved
        // features.
        var mainRoute=new AuthoredRoute{Id="initial-main"};mainRoute.Cells.AddRange(l.SafeRoute);l.AuthoredRoutes.Insert(0,mainRoute);
        // Runs after the enemy placement because it divides by the current EnemySpawns count.
        Metrics(l,floor,profileAnchors);
        AuthorHazards(l,floor,num);
        AuthorLighting(l,floor,num);
        int cityCar=num==1?64:num==2?35:31,antennaX=num==1?73:num==2?139:89;
        // Scans upward for the first row where columns x-1..x+1 are solid and the three rows above
        // are empty, then places the item on top at y+1. The top<0 condition ends the search at
        // the first hit. If no pocket exists, the item is left out.
        foreach(var x in new[]{cityCar,antennaX}){int top=-1;for(int y=1;y<floor[x]-3&&top<0;y++){bool clear=true;for(int a=-1;a<=1;a++){if(l.At(x+a,y)==BlockMaterial.Empty)clear=false;for(int h=1;h<=3;h++)if(l.At(x+a,y+h)!=BlockMaterial.Empty)clear=false;}if(clear)top=y+1;}if(top>=0)l.Equipment.Add(new LevelEquipment{Id=l.LevelId+(x==cityCar?"-car":"-exo"),Kind=x==cityCar?"Car":"Exosuit",Position=new Vector2(x+.5f,top),Style=x==cityCar?0:1});}
        int[] loot=num==1?new[]{25,105}:num==2?new[]{63,145}:new[]{40,110};
        string[] lootKinds=num==1?new[]{"Pistol","Shotgun"}:num==2?new[]{"MachineGun","GrenadeLauncher"}:new[]{"DuckShooter","AirBurst"};
        for(int i=0;i<loot.Length;i++)l.Loot.Add(new LevelLoot{Id=l.LevelId+"-loot-"+i,Kind=lootKinds[i],Position=Standing(loot[i],floor)});
        return l;
    }
    /// <summary>
    /// Lit is read in (start, end) pairs: 52..78 gives a zone 27 wide and 24 tall from y=1. Episode
    /// 3 uses a darker ambient.
    /// </summary>
    static void AuthorLighting(LevelLayout l,int[] floor,int episode){int[] lit=episode==1?new[]{52,78,96,117}:episode==2?new[]{25,46,92,111}:new[]{55,68,83,108};for(int i=0;i<lit.Length;i+=2)l.LightingZones.Add(new LevelLightingZone{Position=new Vector2(lit[i],1),Size=new Vector2(lit[i+1]-lit[i]+1,24),Ambient=episode==3?0.32f:0.38f});
        // Each lamp prop stands on the surface, and its light sits two blocks higher.
        int[] lamps=episode==1?new[]{15,39,59,74,99,121}:episode==2?new[]{16,34,63,97,137,153}:new[]{19,35,61,90,110};foreach(int x in lamps){float top=floor[x]+3;AddProp(l,"lamp",x+.5f,floor[x]+1,episode-1);l.Lights.Add(new LevelLight{Position=new Vector2(x+.5f,top),Radius=6,Intensity=.65f});}
        if(l.IsPortalFinale)l.Lights.Add(new LevelLight{Position=l.PortalNodePosition,Radius=9,Intensity=.85f,R=.25f,G=.85f,B=1,Portal=true});}
    static void AuthorHazards(LevelLayout l,int[] floor,int episode){
        if(episode==1){Add("WaterDrip",10,new Vector2(1.2f,2.2f),default,4,0);Add("MovingPlatform",34,new Vector2(3f,.3f),new Vector2(0,2),6,0);Add("CrumblePlatform",105,new Vector2(3f,.3f),default,7,1);Add("WaterDrip",64,new Vector2(1.2f,2.2f),default,3,1);}
        else if(episode==2){Add("Fan",74,new Vector2(2.5f,2),new Vector2(1,0),6,0);Add("Steam",88,new Vector2(1.2f,2.2f),default,7,2);Add("ChemicalDrip",138,new Vector2(1.2f,2.2f),default,8,4);Add("MovingPlatform",36,new Vector2(3f,.3f),new Vector2(0,2),6,1);}
        else {Add("MovingPlatform",34,new Vector2(3f,.3f),new Vector2(3,0),7,0);Add("CrumblePlatform",89,new Vector2(3f,.3f),default,8,1);Add("Steam",104,new Vector2(1.2f,2.2f),default,8,3);Add("WaterDrip",58,new Vector2(1.2f,2.2f),default,4,2);}
        // Platforms sit 4 above the highest floor within 5 columns, and other hazards sit 1 above
        // their own column. Ids come from the running hazard count, so their order follows the
        // order of the Add calls.
        void Add(string kind,int x,Vector2 size,Vector2 travel,float period,float phase){bool p=kind=="MovingPlatform"||kind=="CrumblePlatform";int top=floor[x];if(p)for(int dx=-5;dx<=5;dx++)top=Mathf.Max(top,floor[x+dx]);l.Hazards.Add(new LevelHazard{Id=l.LevelId+"-hazard-"+l.Hazards.Count,Kind=kind,Position=new Vector2(x+.5f,top+(p?4:1)),Size=size,Travel=travel,Period=period,Phase=phase});}
    }
    static void DressNeighborhood(LevelLayout l,int[] floor,int episode){
        int[] homes=episode==1?new[]{11,82,119}:episode==2?new[]{12,82,151}:new[]{13,99};
        // Each house spans eight columns. Its lower slab is 5 below the lowest floor in that span,
        // but never below row 2.
        foreach(int start in homes){int end=start+7;int roof=floor[start]-5;for(int x=start;x<=end;x++)roof=Mathf.Min(roof,floor[x]-5);roof=Mathf.Max(2,roof);
            // Between the slab and the surface, only the end columns stay wood and the inside is
            // hollowed, while the surface row becomes a wooden cap. With a flat floor of 15, the
            // slab is row 10, the hollow is rows 11 to 14 and the cap is row 15.
            for(int x=start;x<=end;x++){Put(l,x,roof,BlockMaterial.Wood,true);for(int y=roof+1;y<floor[x];y++)Put(l,x,y,(x==start||x==end)?BlockMaterial.Wood:BlockMaterial.Empty,true);Put(l,x,floor[x],BlockMaterial.Wood,true);}
            AddProp(l,episode==2?"shed":episode==3?"house_brick":"house_wood",start+4,roof+1,episode-1,episode==2?2:1);AddProp(l,"door_wood",start+3,roof+1,episode-1);AddProp(l,"window_wood",start+5,roof+3,episode-1);}
        int[] trees=episode==1?new[]{9,21,39,50,83,105,124}:episode==2?new[]{9,22,60,85,115,148,161}:new[]{10,23,46,70,100,112,138};
        // Each tree gets a concealing bush two columns to the right. GenerateMvp may later remove
        // it near anchors or rescues.
        foreach(int x in trees){AddProp(l,episode==2?"tree_bare":episode==3?"tree_oak":"tree_pine",x+.5f,floor[x]+1,episode-1);int sx=x+2;AddProp(l,"bush",sx+.5f,floor[sx]+1,episode-1,1,true);}
        // The x<Width-12 bound keeps the floor[x+5] read in range.
        for(int x=9;x<l.Width-12;x+=11){AddProp(l,episode==2?"fence_wire":"fence_wood",x+.5f,floor[x]+1,episode-1);AddProp(l,"grass",x+3.5f,floor[x+3]+1,episode-1);AddProp(l,episode==2?"tires":episode==3?"crate":"lamp",x+5.5f,floor[x+5]+1,episode-1);}
        AddProp(l,"sign",7.5f,floor[7]+1,episode-1);
    }
    static void AddProp(LevelLayout l,string kind,float x,float y,int variant,float scale=1,bool cover=false)=>l.Props.Add(new LevelProp{Kind=kind,Position=new Vector2(x,y),Variant=variant,Scale=scale,ProvidesConcealment=cover});
    /// <summary>
    /// s marks the current knot pair and advances while another segment exists and x is past its
    /// end. For knots 12,8,23,15 at x=18, t=6/11 and the height rounds from 11.8 to 12. If two
    /// consecutive knot x values were equal, this would divide by zero.
    /// </summary>
    static int[] Profile(int width,int[] knots){var f=new int[width];int s=0;for(int x=0;x<width;x++){while(s+5<knots.Length&&x>knots[s+2])s+=2;float t=(x-knots[s])/(float)(knots[s+2]-knots[s]);f[x]=Mathf.RoundToInt(Mathf.Lerp(knots[s+1],knots[s+3],t));}return f;}
    /// <summary>
    /// The seven-wide bedrock pad sits at floor level and has three empty rows above it. The floor
    /// array is unchanged because the pad replaces the top row.
    /// </summary>
    static void AddRecoveryAnchor(LevelLayout l,int x,int floor){for(int a=-3;a<=3;a++){Put(l,x+a,floor,BlockMaterial.Bedrock);for(int y=1;y<=3;y++)Put(l,x+a,floor+y,BlockMaterial.Empty);}l.RecoveryAnchors.Add(new Vector2(x+.5f,floor+1.9f));}
    static void Tunnel(LevelLayout l,int[] floor,int start,int end,int ceiling,string id){
        var surface=new AuthoredRoute{Id=id+"-surface"};
        var breach=new AuthoredRoute{Id=id+"-breach",RequiresBreach=true};
        for(int x=start;x<=end;x++){
            int oldFloor=floor[x];
            breach.Cells.Add(new Vector2Int(x,oldFloor+1));
            // The roof is always at least 6 above the old surface, even when ceiling is lower.
            int ceilingTop=Mathf.Max(ceiling,oldFloor+6);
            // The roof underside starts 5 above the old surface, or 6 on every fifth column, which
            // leaves a passage 4 or 5 blocks tall.
            int lower=oldFloor+5+((x-start)%5==2?1:0);
            for(int y=lower;y<=ceilingTop;y++)Put(l,x,y,BlockMaterial.Dirt,true);
            if(x==start||x==end)for(int y=oldFloor+1;y<oldFloor+5;y++)Put(l,x,y,BlockMaterial.Wood,true);
            // Later steps see the tunnel roof as the ground here, so grading, pads and Standing
            // all place things on top of it.
            floor[x]=ceilingTop;
            surface.Cells.Add(new Vector2Int(x,ceilingTop+1));
        }
        GradeApproaches(l,floor,start,end);
        l.AuthoredRoutes.Add(surface);
        l.AuthoredRoutes.Add(breach);
        // Breach cells are stored one per column from start, so midpoint-start is the midpoint's
        // index. The barrel read needs midpoint+3 to be no more than end.
        int midpoint=(start+end)/2;var mid=breach.Cells[midpoint-start];
        l.EnemySpawns.Add(new EnemySpawn(new Vector2(midpoint+.5f,mid.y+.9f),"E09-1"));
        l.BarrelPositions.Add(new Vector2(midpoint+3.5f,breach.Cells[midpoint+3-start].y+.9f));
    }
    /// <summary>
    /// Fills dirt without support from the current top up to target. It never lowers a column and
    /// ignores columns outside the grid.
    /// </summary>
    static void RaiseSurface(LevelLayout l,int[] floor,int x,int target){if(x<0||x>=l.Width)return;for(int y=floor[x]+1;y<=target;y++)Put(l,x,y,BlockMaterial.Dirt);floor[x]=Mathf.Max(floor[x],target);}
    // One-block grading makes elevation changes readable without fabricating a cliff.
    static void GradeApproaches(LevelLayout l,int[] floor,int start,int end){for(int x=start-1;x>=0&&floor[x]<floor[x+1]-1;x--)RaiseSurface(l,floor,x,floor[x+1]-1);for(int x=end+1;x<l.Width&&floor[x]<floor[x-1]-1;x++)RaiseSurface(l,floor,x,floor[x-1]-1);}
    static void Bridge(LevelLayout l,int[] floor,int start,int end,int lowerFloor,string id){
        var lower=new AuthoredRoute{Id=id+"-lower-breach",RequiresBreach=true};
        for(int x=start;x<=end;x++){
            // Clears the space between the lower floor and the deck. The floor array stays at the
            // deck top.
            for(int y=lowerFloor+1;y<floor[x];y++)Put(l,x,y,BlockMaterial.Empty);
            Put(l,x,floor[x],BlockMaterial.Wood,true);Put(l,x,floor[x]-1,BlockMaterial.Wood,true);
            // Pillars stand only at the two ends and the middle column.
            if(x==start||x==end||x==(start+end)/2)for(int y=lowerFloor+1;y<floor[x];y++)Put(l,x,y,BlockMaterial.Wood,true);
            lower.Cells.Add(new Vector2Int(x,lowerFloor+1));
        }
        l.AuthoredRoutes.Add(lower);
    }
    static void Tower(LevelLayout l,int[] floor,int start,int end,string id){
        const int cityTop=2;
        for(int x=start;x<=end;x++){
            // Hollows every row above row 2 up to the surface, leaving a two-layer roof of wood
            // over steel beam.
            for(int y=cityTop+1;y<floor[x];y++)Put(l,x,y,BlockMaterial.Empty);
            Put(l,x,floor[x],BlockMaterial.Wood,true);Put(l,x,floor[x]-1,BlockMaterial.SteelBeam,true);
            if(x==start||x==end){for(int y=cityTop+1;y<floor[x];y++)Put(l,x,y,BlockMaterial.Wood,true);}
            // Inner structure is only built in columns taller than 12: a floor at row 7, a floor
            // at row 11 when two blocks of roof remain above it, and a stair in the first three
            // inner columns rising one block per column.
            if(x>start&&x<end&&floor[x]>12)
            {
                if(x<end-2)Put(l,x,7,BlockMaterial.Wood,true);
                if(x>start+2&&11<floor[x]-2)Put(l,x,11,BlockMaterial.Wood,true);
                if(x<=start+3)for(int y=cityTop+1;y<=3+(x-start);y++)Put(l,x,y,BlockMaterial.Wood,true);
            }
        }
        var roof=new AuthoredRoute{Id=id+"-roof"};for(int x=start;x<=end;x++)roof.Cells.Add(new Vector2Int(x,floor[x]+1));l.AuthoredRoutes.Add(roof);
    }
    static void BreachableGallery(LevelLayout l,int[] floor,int start,int end,int y,string id){
        var entrances=new AuthoredRoute{Id=id+"-mine-entrances",RequiresBreach=true};
        // Opens three rows above y in columns start+2..end-2. A row is only cleared when it is at
        // least two below the surface, so the ground above the gallery stays in place.
        for(int x=start+2;x<end-1;x++)for(int h=1;h<=3;h++)if(y+h<floor[x]-1)Put(l,x,y+h,BlockMaterial.Empty);
        for(int x=start;x<=end;x++)entrances.Cells.Add(new Vector2Int(x,y+1));
        l.AuthoredRoutes.Add(entrances);
    }
    static void Metrics(LevelLayout l,int[] floor,int[] checkpoints) {
        int min=floor[0],max=floor[0];
        // Route length adds the distance between cells of neighboring columns: 1 for a flat step
        // and about 1.41 for a one-block step. SafeRoute must hold one cell per column in column
        // order.
        for(int x=0;x<floor.Length;x++){min=Mathf.Min(min,floor[x]);max=Mathf.Max(max,floor[x]);if(x>0)l.SafeRouteLength+=Vector2Int.Distance(l.SafeRoute[x-1],l.SafeRoute[x]);}l.Verticality=max-min;
        // For example, 20 enemies over a route length of 150 gives about 13.3.
        l.EnemiesPer100RouteCells=100*l.EnemySpawns.Count/l.SafeRouteLength;
        // Records three intervals, from spawn to the first checkpoint, between the two
        // checkpoints, and from the second checkpoint to the exit.
        int start=4; foreach(int end in new[]{checkpoints[0],checkpoints[1],l.Width-5}){float d=0;for(int x=start+1;x<=end;x++)d+=Vector2Int.Distance(l.SafeRoute[x-1],l.SafeRoute[x]);l.CheckpointRouteIntervals.Add(d);start=end;}
    }
    static LevelLayout GenerateSecondRegion(LevelDefinition d) {
        var l=new LevelLayout{LevelId=d.Id,Width=d.Width,Height=d.Height,BossId=d.BossId,Objective=d.Objective,IsPortalFinale=!string.IsNullOrEmpty(d.BossId),Blocks=new BlockMaterial[d.Width*d.Height],RequiresSupport=new bool[d.Width*d.Height]};
        int episode=int.Parse(d.Id.Substring(4));
        int[] anchors=episode==1?new[]{0,7,12,7,30,22,44,22,63,10,80,10,101,26,117,26,137,12,163,12}:episode==2?new[]{0,22,18,22,38,8,62,8,83,20,104,20,124,6,145,6,166,24,182,18,199,18}:new[]{0,9,15,9,34,24,51,24,72,12,88,12,110,28,124,28,146,12,187,12};
        int[] checkpoints=episode==1?new[]{50,119}:episode==2?new[]{70,153}:new[]{58,137};
        int[] rescues=episode==1?new[]{20,102}:episode==2?new[]{25,132}:new[]{23,101};
        var floor=Profile(d.Width,anchors);
        // Episode 2 also gets concrete bands on rows 7, 14 and 21. This generator skips Flatten,
        // so only the pad step below levels the key columns.
        for(int x=0;x<d.Width;x++){Put(l,x,0,BlockMaterial.Bedrock);for(int y=1;y<=floor[x];y++)Put(l,x,y,y<4 || (episode==2 && y%7==0)?BlockMaterial.Concrete:BlockMaterial.Dirt);}
        if(episode==1){Bridge(l,floor,31,43,5,"freight-viaduct");Tunnel(l,floor,64,81,20,"orchard-service-cellar");Tower(l,floor,106,115,"sorting-office");BreachableGallery(l,floor,126,143,6,"dock-drain");}
        else if(episode==2){Tunnel(l,floor,37,60,19,"chemical-inlet");Bridge(l,floor,84,102,4,"sorting-conveyor");Tunnel(l,floor,122,144,18,"waste-return");Tower(l,floor,169,178,"dispatch-stack");}
        else {Bridge(l,floor,35,50,6,"dry-dock-crane");Tunnel(l,floor,73,88,23,"cargo-vault");Tower(l,floor,112,123,"portal-control");BreachableGallery(l,floor,151,170,6,"arena-undercut");}
        foreach(var x in new[]{4,checkpoints[0],checkpoints[1],d.Width-5}){int h=floor[x];for(int n=-3;n<=3;n++)h=Mathf.Max(h,floor[x+n]);for(int n=-3;n<=3;n++)RaiseSurface(l,floor,x+n,h);GradeApproaches(l,floor,x-3,x+3);} 
        {int[] homes=episode==1?new[]{10,85,145}:episode==2?new[]{10,108,181}:new[]{10,91,151};
        foreach(int start in homes){
            int minimumRoof=floor[start]-5;
            for(int x=start;x<=start+7;x++)
                minimumRoof=Mathf.Min(minimumRoof,floor[x]-5);
            minimumRoof=Mathf.Max(2,minimumRoof);
            for(int x=start;x<=start+7;x++){
                Put(l,x,minimumRoof,BlockMaterial.Wood,true);
                for(int y=minimumRoof+1;y<floor[x];y++)Put(l,x,y,x==start||x==start+7?BlockMaterial.Wood:BlockMaterial.Empty,true);
                Put(l,x,floor[x],BlockMaterial.Wood,true);
            }
        AddProp(l,episode==1?"house_wood":episode==2?"shed":"house_brick",start+4,minimumRoof+1,episode-1,episode==2?2:1);}}
        l.SafeRoute.Clear();for(int i=0;i<d.Width;i++)l.SafeRoute.Add(new Vector2Int(i,floor[i]+1));
        l.Spawn=Standing(4,floor);l.Exit=Standing(d.Width-5,floor);l.BossSpawn=Standing(d.Width-18,floor);l.PortalNodePosition=Standing(d.Width-9,floor);
        foreach(int i in checkpoints)l.Checkpoints.Add(Standing(i,floor));
        foreach(int x in new[]{4,checkpoints[0],checkpoints[1],d.Width-5})AddRecoveryAnchor(l,x,floor[x]);
        // Rescue points are added before the bush and enemy filters below because NearRescue reads
        // them.
        foreach(int x in rescues){l.RescuePoints.Add(Standing(x,floor));l.RescueHeroIds.Add("H10");}
        for(int x=9;x<d.Width-12;x+=9){AddProp(l,episode==2?"fence_wire":"fence_wood",x+.5f,floor[x]+1,episode-1);AddProp(l,"grass",x+2.5f,floor[x+2]+1,episode-1);AddProp(l,episode==2?"tires":"crate",x+4.5f,floor[x+4]+1,episode-1);}
        for(int x=15;x<d.Width-20;x+=19)
        {
            AddProp(l,episode==1?"tree_pine":episode==2?"tree_bare":"tree_oak",x+.5f,floor[x]+1,episode-1);
            int cover=x+3;
            if(!Protected(cover,checkpoints,d.Width)&&!NearRescue(cover,l))AddProp(l,"bush",cover+.5f,floor[cover]+1,episode-1,1,true);
        }
        // Unlike GenerateMvp, there is no boss-spawn clearance here.
        l.Props.RemoveAll(p=>p.ProvidesConcealment&&(l.RecoveryAnchors.Exists(a=>Mathf.Abs(a.x-p.Position.x)<4)||l.RescuePoints.Exists(a=>Mathf.Abs(a.x-p.Position.x)<4)));
        // Portal finales stop enemies 40 columns before the right edge, which keeps the boss end
        // clear.
        int routeLimit = l.IsPortalFinale?d.Width-40:d.Width-13;
        int enemyIndex=0;
        // Enemies use a fixed stride from column 12 (7 in episode 2, otherwise 8), so they land on
        // columns 12, 20, 28 and so on. Every third kept spawn is "E10-2".
        for(int x=12;x<routeLimit;x+=(episode==2?7:8))
            if(!Protected(x,checkpoints,d.Width)&&!NearRescue(x,l))
                l.EnemySpawns.Add(new EnemySpawn(Standing(x,floor),enemyIndex++%3==2?"E10-2":"E10-1"));
        int[] barrels=episode==1?new[]{34,36,69,71,109,133}:episode==2?new[]{44,46,89,91,125,173}:new[]{39,41,77,79,116,157,165};foreach(int x in barrels)if(!Protected(x,checkpoints,d.Width)&&!NearRescue(x,l))l.BarrelPositions.Add(Standing(x,floor));
        int[] lamps=episode==1?new[]{16,40,69,96,113,148}:episode==2?new[]{20,45,88,128,174,189}:new[]{17,43,78,117,155,173};foreach(int x in lamps){AddProp(l,"lamp",x+.5f,floor[x]+1,episode-1);l.Lights.Add(new LevelLight{Position=new Vector2(x+.5f,floor[x]+3),Radius=7,Intensity=.7f});}
        // The lighting zones use fixed columns, and their tops at 31 and 35 can reach higher than
        // the zones in GenerateMvp.
        l.LightingZones.Add(new LevelLightingZone{Position=new Vector2(episode==2?37:64,1),Size=new Vector2(28,30),Ambient=.38f});l.LightingZones.Add(new LevelLightingZone{Position=new Vector2(episode==2?122:106,1),Size=new Vector2(25,34),Ambient=.32f});
        if(l.IsPortalFinale)l.Lights.Add(new LevelLight{Position=l.PortalNodePosition,Radius=9,Intensity=.85f,Portal=true});
        int[] hazards=episode==1?new[]{36,75,92,133}:episode==2?new[]{47,92,116,174}:new[]{43,80,119,158};
        string[] kinds=episode==1?new[]{"MovingPlatform","WaterDrip","Fan","CrumblePlatform"}:episode==2?new[]{"ChemicalDrip","MovingPlatform","Steam","Fan"}:new[]{"MovingPlatform","WaterDrip","CrumblePlatform","Steam"};
        for(int i=0;i<4;i++){int x=hazards[i];int y=floor[x];bool platform=kinds[i].EndsWith("Platform");if(platform)for(int dx=-5;dx<=5;dx++)y=Mathf.Max(y,floor[x+dx]);
            // Only moving platforms travel. Period and phase grow with the index, so i=3 gives
            // period 10 and phase 0.6. Ids use the level id plus i, so they do not depend on
            // earlier hazards.
            l.Hazards.Add(new LevelHazard{Id=d.Id+"-hazard-"+i,Kind=kinds[i],Position=new Vector2(x+.5f,y+(platform?4:1)),Size=platform?new Vector2(3,.3f):new Vector2(1.2f,2.2f),Travel=kinds[i]=="MovingPlatform"?new Vector2(0,2):default,Period=7+i,Phase=i*.2f});}
        int[] equip=episode==1?new[]{68,77}:episode==2?new[]{43,134}:new[]{77,84};
        // Uses the same pocket search as GenerateMvp but stops at the first match, and a level
        // with no pocket throws instead of leaving the item out.
        for(int n=0;n<2;n++){int x=equip[n];int top=-1;for(int y=1;y<floor[x]-3;y++){bool clear=true;for(int dx=-1;dx<=1;dx++){if(l.At(x+dx,y)==BlockMaterial.Empty)clear=false;for(int h=1;h<=3;h++)if(l.At(x+dx,y+h)!=BlockMaterial.Empty)clear=false;}if(clear){top=y+1;break;}}
            if(top<0)throw new InvalidOperationException("No clear equipment pocket: "+d.Id+" at "+x);
            l.Equipment.Add(new LevelEquipment{Id=d.Id+(n==0?"-car":"-exo"),Kind=n==0?"Car":"Exosuit",Style=n,Position=new Vector2(x+.5f,top)});
        }
        string[] lootKinds=episode==1?new[]{"Shotgun","DuckShooter"}:episode==2?new[]{"MachineGun","GrenadeLauncher"}:new[]{"AirBurst","Pistol"};
        int[] loot=episode==1?new[]{26,130}:episode==2?new[]{31,161}:new[]{29,149};for(int i=0;i<2;i++)l.Loot.Add(new LevelLoot{Id=d.Id+"-loot-"+i,Kind=lootKinds[i],Position=Standing(loot[i],floor)});
        var main=new AuthoredRoute{Id="initial-main"};main.Cells.AddRange(l.SafeRoute);l.AuthoredRoutes.Insert(0,main);
        Metrics(l,floor,checkpoints);return l;
    }
}}
