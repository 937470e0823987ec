using System;

namespace Syvotix.Bots060 {
/// <summary>
/// Identity of one bound bot actor: its actor id and the generation of the binding. Two stamps
/// are equal only for the same actor in the same generation, so a rebound actor reads as stale.
/// </summary>
public readonly struct BotStamp060 : IEquatable<BotStamp060> {
 public readonly string ActorId;public readonly ulong Generation;
 public BotStamp060(string actorId,ulong generation){if(string.IsNullOrEmpty(actorId))throw new ArgumentException("Bot actor id required");ActorId=actorId;Generation=generation;}
 public bool Equals(BotStamp060 other)=>string.Equals(ActorId,other.ActorId,StringComparison.Ordinal)&&Generation==other.Generation;
 public override bool Equals(object obj)=>obj is BotStamp060 other&&Equals(other);
 public override int GetHashCode()=>HashCode.Combine(ActorId,Generation);
}
}
