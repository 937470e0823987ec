/*
 * Drives gamepad rumble as timed pulses, keyed by device id. Play starts or strengthens a pulse,
 * and Tick zeroes the motors of pulses that have ended or whose pad was removed. Tick must
 * therefore run regularly, or motors keep their last speed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
namespace Syvotix { public sealed class MvpGamepadFeedback {
 sealed class Pulse { public Gamepad Pad; public float Low; public float High; public float Until; }
 readonly Dictionary<int,Pulse> pulses=new Dictionary<int,Pulse>(); readonly List<int> expired=new List<int>();
 public void Play(Gamepad pad,float low,float high,float duration){ if(Application.isBatchMode||pad==null||!pad.added)return;
  if(!pulses.TryGetValue(pad.deviceId,out Pulse pulse)) pulses[pad.deviceId]=pulse=new Pulse{Pad=pad};
  // Overlapping pulses merge by maximum and use real time. For example, a .3 pulse ending in .1 s
  // that receives a .2 pulse of 1 s stays at .3 and ends .35 s from now, the duration cap.
  pulse.Low=Mathf.Max(pulse.Low,Mathf.Clamp01(low)); pulse.High=Mathf.Max(pulse.High,Mathf.Clamp01(high)); pulse.Until=Mathf.Max(pulse.Until,Time.realtimeSinceStartup+Mathf.Clamp(duration,.015f,.35f));Set(pad,pulse.Low,pulse.High);} 
 static void Set(Gamepad pad,float low,float high){ if(pad==null||!pad.added)return; try{pad.SetMotorSpeeds(low,high);}catch(System.NotSupportedException){}catch(System.InvalidOperationException){} }
 /// <summary>
 /// Expired ids are collected first because the dictionary cannot be changed while it is being
 /// enumerated.
 /// </summary>
 public void Tick(bool allowed){ if(!allowed){Stop();return;} expired.Clear(); foreach(var pair in pulses){ if(!pair.Value.Pad.added||Time.realtimeSinceStartup>=pair.Value.Until){Set(pair.Value.Pad,0,0);expired.Add(pair.Key);}} foreach(int id in expired)pulses.Remove(id);}
 public void Stop(){foreach(var pulse in pulses.Values)Set(pulse.Pad,0,0);pulses.Clear();}
}}
