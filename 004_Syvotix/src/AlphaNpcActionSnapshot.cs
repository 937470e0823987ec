/*
 * Plain serializable records that hold an NPC's action state for saving and restoring: stock
 * counts, traded and remembered actors, reaction timers, travel target and structure cells. There
 * is no logic here.
 */
using System;
using UnityEngine;
using Syvotix.World;

namespace Syvotix
{
[Serializable] public sealed class AlphaNpcMemorySnapshot { public string ActorId; public int DeliberateActs; public float LastActAge; }
[Serializable] public sealed class AlphaNpcActionSnapshot
{
 public int Supplies,Tools,MischiefRemaining,ActionSequence; public string[] TradedIds; public string AggressorId; public AlphaNpcMemorySnapshot[] Memories;
 public int Reaction; public float ReactionRemaining,ActionCooldown,MischiefCooldown;
 public bool EscortActive,CourierActive; public Vector2 TravelTarget; public Vector2Int[] Structures;
}
}
