/*
 * Tallies points, kills and deaths for four slots from death reports, ignoring any life id already
 * recorded.
 */
using System;using System.Collections.Generic;
namespace Syvotix{
// Local match tally of points, kills and deaths per slot.
[Serializable]public sealed class LocalMatchScore
{
 readonly HashSet<string>receipts=new HashSet<string>(StringComparer.Ordinal);
 public int[]Points=new int[4],Kills=new int[4],Deaths=new int[4];
 public bool RecordDeath(string lifeId,int victim,int killer,bool opposing)
 {
  if(string.IsNullOrEmpty(lifeId)||victim<0||victim>=4||killer<-1||killer>=4||!receipts.Add(lifeId))return false;
  // A self kill or same-team kill costs the killer one point, so points can go negative. A death
  // with killer -1 changes only Deaths.
  Deaths[victim]++;if(killer>=0&&killer!=victim&&opposing){Points[killer]++;Kills[killer]++;}else if(killer>=0)Points[killer==victim?victim:killer]--;
  return true;
 }
}
[Serializable]public sealed class LocalResultSeat{public string ProfileId,Name,CharacterId;public int Team,Points,Kills,Deaths;public bool Bot;public float Power;}
}
