/*
 * Turns local kill, pickup and match-end reports into announcer cues, each with an event key,
 * slot, priority and expiry. Per-slot streak and kill-timing state is kept between calls. A
 * receipt string that was seen before makes the report be ignored. After Finish returns its single
 * win cue, every later call yields nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
namespace Syvotix{
public sealed class LocalAnnouncerCue { public string Event; public int Slot = -1, Priority; public float Expires; }
// Owns only local presentation selection: event keys, priorities and expiry of announcer cues.
public sealed class LocalAnnouncerEvents
{
 readonly HashSet<string> receipts=new HashSet<string>(System.StringComparer.Ordinal),pickups=new HashSet<string>(System.StringComparer.Ordinal);
 readonly int[] streak=new int[4],burst=new int[4],deathStreak=new int[4];
 readonly float[] lastKill={float.NegativeInfinity,float.NegativeInfinity,float.NegativeInfinity,float.NegativeInfinity};
 readonly bool[] hadDeficit=new bool[4];
 int lastUniqueLeader=-1;bool first=true,finished;
 public bool RecordDeath(string receipt,int victim,int killer,bool opposing,int[] points,int[] teams,float now,bool confirmedHeadshot,out LocalAnnouncerCue cue,bool killerAlive=true){
  // The receipt is added last in this check, so a call rejected for another reason does not use it
  // up.
  cue=null; if(finished||string.IsNullOrEmpty(receipt)||victim<0||victim>=4||killer<-1||killer>=4||points==null||points.Length!=4||teams==null||teams.Length!=4||float.IsNaN(now)||float.IsInfinity(now)||now<0||!receipts.Add(receipt))return false;
  // Leader is computed from the points as passed in; previousLeader is the last team that led
  // alone.
  int previousLeader=lastUniqueLeader,leader=Leader(points,teams);
  streak[victim]=0;burst[victim]=0;lastKill[victim]=float.NegativeInfinity;deathStreak[victim]++;
  if(killer>=0&&killer!=victim&&opposing){
   streak[killer]=killerAlive?streak[killer]+1:0;
   // Kills at 10, 12 and 15 seconds give burst 1, 2 and 3, because each gap is at most 3.5
   // seconds. The third kill therefore yields triple at priority 85, and a confirmed headshot
   // would outrank it.
   burst[killer]=now-lastKill[killer]<=3.5f?burst[killer]+1:1;lastKill[killer]=now;
   string e=confirmedHeadshot?"headshot":burst[killer]==3?"triple":burst[killer]==2?"double":streak[killer]==5?"streak":first?"first":"bravo";
   int p=e=="triple"?85:e=="double"?75:e=="headshot"?90:e=="streak"?80:e=="first"?65:25;
   // Only a plain bravo is upgraded. When the killer's team has just become sole leader, it
   // becomes comeback if that team trailed in an earlier report, otherwise lead.
   if(e=="bravo"&&leader>=0&&leader!=previousLeader&&leader==teams[killer]){e=previousLeader>=0&&leader<4&&hadDeficit[leader]?"comeback":"lead";p=60;}
   deathStreak[killer]=0;first=false;cue=new LocalAnnouncerCue{Event=e,Slot=killer,Priority=p,Expires=now+9};
  }else if(killer==victim)cue=new LocalAnnouncerCue{Event="oops",Slot=victim,Priority=15,Expires=now+5};
  else if(killer<0&&deathStreak[victim]==3)cue=new LocalAnnouncerCue{Event="rough",Slot=victim,Priority=10,Expires=now+5};
  var scores=Enumerable.Range(0,4).Where(i=>teams[i]>=0&&teams[i]<4).GroupBy(i=>teams[i]).Select(g=>new{Team=g.Key,Score=g.Sum(i=>points[i])}).ToArray();
  if(scores.Length>0){var top=scores.Max(s=>s.Score);foreach(var s in scores)if(s.Score<top)hadDeficit[s.Team]=true;}
  if(leader>=0)lastUniqueLeader=leader;
  return true;
 }
 /// <summary>
 /// Returns -1 when fewer than two teams have members or when the top two scores tie, such as 3
 /// against 3.
 /// </summary>
 static int Leader(int[] points,int[] teams){var s=Enumerable.Range(0,4).Where(i=>teams[i]>=0).GroupBy(i=>teams[i]).Select(g=>new{Team=g.Key,Score=g.Sum(i=>points[i])}).OrderByDescending(v=>v.Score).ToArray();return s.Length<2||s[0].Score==s[1].Score?-1:s[0].Team;}
 public LocalAnnouncerCue Pickup(string receipt,int slot,float now){return finished||slot<0||slot>=4||string.IsNullOrEmpty(receipt)||float.IsNaN(now)||float.IsInfinity(now)||!pickups.Add(receipt)?null:new LocalAnnouncerCue{Event="pickup",Slot=slot,Priority=30,Expires=now+5};}
 public LocalAnnouncerCue Finish(float now){if(finished)return null;finished=true;return new LocalAnnouncerCue{Event="win",Priority=100,Expires=now+30};}
}
}
