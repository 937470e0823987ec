/*
 * Converts the liquid section of a replicated world snapshot into per-cell water patches after
 * checking that the section is internally consistent. A missing or all-zero section yields no
 * patches. Any other inconsistency throws InvalidDataException, so no partial geometry is
 * returned.
 */
using System;using System.Collections.Generic;using Syvotix.World;
namespace Syvotix.Online.Client{
    public static class OnlineClientLiquidGeometry{
        public static OnlineLiquidPatch[] Read(WorldSnapshot world){LiquidSnapshot s=world?.liquid; if(s==null)return Array.Empty<OnlineLiquidPatch>();
            // An all-zero section with no cells, sources or drains and an absent or all-zero
            // budget counts as no liquid.
            LiquidSimulationBudget b=s.Budget; bool emptyOmitted=s.Width==0&&s.Height==0&&s.Cursor==0&&s.Step==0&&s.InitialUnits==0&&s.InjectedUnits==0&&s.DrainedUnits==0&&(b==null||(b.MaxTotalUnits==0&&b.MaxActiveCells==0&&b.MaxReservoirs==0&&b.MaxSources==0&&b.MaxDrains==0&&b.MaxWorkPerStep==0))&&(s.Cells==null||s.Cells.Length==0)&&(s.Sources==null||s.Sources.Length==0)&&(s.Drains==null||s.Drains.Length==0);
            if(emptyOmitted)return Array.Empty<OnlineLiquidPatch>();
            // The ArgumentException from Validate is rethrown as InvalidDataException, so callers
            // handle one exception type.
            if(world==null||s.Width!=world.width||s.Height!=world.height||b==null||s.Cells==null||s.Cursor<0||s.Step<0)throw new System.IO.InvalidDataException("Replica water dimensions");try{b.Validate();}catch(ArgumentException){throw new System.IO.InvalidDataException("Replica water budget");}
            if(s.Cells.Length>b.MaxActiveCells||(s.Sources?.Length??0)>b.MaxSources||(s.Drains?.Length??0)>b.MaxDrains||s.InitialUnits<0||s.InitialUnits>b.MaxTotalUnits||s.InjectedUnits<0||s.InjectedUnits>(long)b.MaxTotalUnits*b.MaxSources||s.DrainedUnits<0||s.DrainedUnits>s.InitialUnits+s.InjectedUnits)throw new System.IO.InvalidDataException("Replica water ledger");
            // Cell indices must be unique and inside width*height, each cell holds 1 to 16 units,
            // and the cell total must equal initial plus injected minus drained units.
            var seen=new HashSet<int>();long cellUnits=0;foreach(var c in s.Cells){if(c.Index<0||c.Index>=(long)world.width*world.height||!seen.Add(c.Index)||c.Units<1||c.Units>16)throw new System.IO.InvalidDataException("Replica water cell");cellUnits+=c.Units;}if(cellUnits>b.MaxTotalUnits||cellUnits!=s.InitialUnits+s.InjectedUnits-s.DrainedUnits)throw new System.IO.InvalidDataException("Replica water balance");
            var ids=new HashSet<string>(StringComparer.Ordinal);
            // Sources and drains share one id set, so an id may not repeat across the two lists.
            foreach(var src in s.Sources??Array.Empty<LiquidSourceDefinition>()){if(src==null||!Add(src.Id,ref ids)||!Bound(src.X,src.Y)||src.Liquid!=LiquidKind.Water||src.UnitsPerStep<1||src.UnitsPerStep>16||src.ReserveUnits<0||src.ReserveUnits>b.MaxTotalUnits)throw new System.IO.InvalidDataException("Replica water source");}
            foreach(var dr in s.Drains??Array.Empty<LiquidDrainDefinition>()){if(dr==null||!Add(dr.Id,ref ids)||!Bound(dr.X,dr.Y)||dr.UnitsPerStep<1||dr.UnitsPerStep>16)throw new System.IO.InvalidDataException("Replica water drain");}
            // The per-step work budget must cover every source and drain plus 3.
            if((s.Sources?.Length??0)+(s.Drains?.Length??0)+3>b.MaxWorkPerStep)throw new System.IO.InvalidDataException("Replica water work budget");
            // Indices are row-major: with width 10, index 23 gives X 3 and Y 2. Height is units
            // over 16, so 8 units is 0.5. A patch is a surface when it is in the last row or the
            // cell at index + width holds no water.
            var result=new OnlineLiquidPatch[s.Cells.Length];for(int i=0;i<result.Length;i++){var c=s.Cells[i];int y=c.Index/world.width;result[i]=new OnlineLiquidPatch{X=c.Index%world.width,Y=y,Height=c.Units/16f,Surface=y+1>=world.height||!seen.Contains(c.Index+world.width)};}return result;
            bool Add(string id,ref HashSet<string> set)=>!string.IsNullOrWhiteSpace(id)&&id.Length<=96&&set.Add(id);bool Bound(int x,int y)=>x>=0&&x<world.width&&y>=0&&y<world.height;
        }
    }
}
