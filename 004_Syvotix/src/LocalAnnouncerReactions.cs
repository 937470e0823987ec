/*
 * Derives extra announcer cues from local motion samples, projectile near misses and accepted
 * deaths. It keeps per-slot state that a new life or a death resets. AcceptedDeath receives the
 * cue already chosen for a death and either keeps it or swaps in a self, fall, revenge or
 * dominance cue.
 */
using System;using UnityEngine;
namespace Syvotix{
// Observes local footage only: no hazard, command, score or match authority.
public sealed class LocalAnnouncerReactions
{
 sealed class Motion{public int Life;public float Top,Last,Speed,Started;public bool Falling;}
 readonly Motion[]motion=new Motion[4];readonly int[]streak=new int[4];
 readonly float[]nearMissAt={-100,-100,-100,-100};readonly int[]nearMissProjectile=new int[4];
 public LocalAnnouncerCue MotionSample(int slot,int life,Vector2 position,Vector2 velocity,bool grounded,float now){
  if(slot<0||slot>=4||life==0||!Finite(position)||!Finite(velocity)||float.IsNaN(now)||float.IsInfinity(now)||now<0)return null;
  // The life value marks one life; a new value starts fresh tracking with the current height as
  // top.
  var m=motion[slot];if(m==null||m.Life!=life){motion[slot]=new Motion{Life=life,Top=position.y,Last=now};return null;}
  // A sample earlier than the last one, or more than 0.6 seconds after it, restarts tracking from
  // here.
  if(now<m.Last||now-m.Last>.6f){m.Top=position.y;m.Falling=false;m.Last=now;return null;}
  m.Last=now;
  if(!grounded){m.Top=Mathf.Max(m.Top,position.y);if(velocity.y<-12&&m.Top-position.y>=5.5f){if(!m.Falling)m.Started=now;m.Falling=true;m.Speed=Mathf.Min(m.Speed,velocity.y);}return null;}
  // Example: from a top of 10, falling at -15 past y 4 is a drop of 6. Landing at y 4 within 4
  // seconds of the fall starting gives saved; landing at y 5, a drop of 5, gives nothing.
  bool recover=m.Falling&&now-m.Started<4&&m.Speed<-12&&m.Top-position.y>=5.5f;m.Falling=false;m.Speed=0;m.Top=position.y;
  return recover?new LocalAnnouncerCue{Event="saved",Slot=slot,Priority=38,Expires=now+4}:null;
 }
 public LocalAnnouncerCue NearMiss(int victim,int projectileId,float now){
  // A victim gets at most one close cue per 12 seconds, and never two in a row for the same
  // projectile. The -100 starting values let the first call through.
  if(victim<0||victim>=4||projectileId==0||float.IsNaN(now)||float.IsInfinity(now)||now<0||nearMissProjectile[victim]==projectileId||now-nearMissAt[victim]<12)return null;
  nearMissAt[victim]=now;nearMissProjectile[victim]=projectileId;
  return new LocalAnnouncerCue{Event="close",Slot=victim,Priority=35,Expires=now+3};
 }
 // Self and fall deaths get their own cue; opposing kills keep headshot and multi-kill
 // cues and may otherwise become revenge or dominance.
 public LocalAnnouncerCue AcceptedDeath(int victim,int killer,bool opposing,bool killerAlive,bool fellOut,float now,LocalAnnouncerCue original){
  if(victim<0||victim>=4||killer<-1||killer>=4||float.IsNaN(now)||float.IsInfinity(now)||now<0)return original;
  int victimStreak=streak[victim];
  streak[victim]=0;motion[victim]=null;
  if(killer==victim)return new LocalAnnouncerCue{Event="self",Slot=victim,Priority=22,Expires=now+5};
  if(killer<0){return fellOut?new LocalAnnouncerCue{Event="fall",Slot=victim,Priority=22,Expires=now+5}:original;}
  if(!opposing)return original;
  streak[killer]=killerAlive?streak[killer]+1:0;
  if(original!=null&&(original.Event=="headshot"||original.Event=="double"||original.Event=="triple"))return original;
  if(victimStreak>=4&&killerAlive)return new LocalAnnouncerCue{Event="revenge",Slot=killer,Priority=72,Expires=now+6};
  // Dominance fires at streaks of 8, 12, 16 and so on, using this class's own streak array.
  if(killerAlive&&streak[killer]>=8&&streak[killer]%4==0)return new LocalAnnouncerCue{Event="dominance",Slot=killer,Priority=72,Expires=now+6};
  return original;
 }
 static bool Finite(Vector2 value){return !float.IsNaN(value.x)&&!float.IsNaN(value.y)&&!float.IsInfinity(value.x)&&!float.IsInfinity(value.y);}
}
}
