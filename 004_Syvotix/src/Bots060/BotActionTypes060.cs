/*
 * Defines the values a bot decision pipeline passes around. These are input edges and held input
 * for a frame, points and clock readings, and targets. There are also bounded profiles with a
 * resolver that layers policy overrides onto a fallback, capability resources, and an expiring
 * contact memory of fixed capacity. A seedable shift-xor generator and the candidate, action,
 * decision, outcome and history records complete the set. Many constructors throw on empty
 * identifiers or on non-finite or negative numbers before assigning anything, so later code can
 * rely on those ranges.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Bots060 {
/// <summary>
/// A one-shot input tied to an action; only the six listed kinds are accepted, while movement, aim
/// and held buttons go through BotInputAccumulator060.SetHeld instead.
/// </summary>
public readonly struct BotInputEdge060 {
 public readonly string ActionId,EdgeId;public readonly BotActionKind060 Kind;
 public BotInputEdge060(string action,string edge,BotActionKind060 kind){if(string.IsNullOrEmpty(action)||string.IsNullOrEmpty(edge)||(kind!=BotActionKind060.Jump&&kind!=BotActionKind060.UseSuper&&kind!=BotActionKind060.Melee&&kind!=BotActionKind060.Interact&&kind!=BotActionKind060.Drop&&kind!=BotActionKind060.Build))throw new ArgumentException("Invalid bot input edge");ActionId=action;EdgeId=edge;Kind=kind;}
}
/// <summary>
/// Gathers one frame's input: each SetHeld call overwrites the held values, while edges queue at
/// most one per kind until Consume drains them.
/// </summary>
public sealed class BotInputAccumulator060 {
 private readonly Dictionary<BotActionKind060,BotInputEdge060> pending=new Dictionary<BotActionKind060,BotInputEdge060>();
 public float Move{get;private set;}public BotPoint060 Aim{get;private set;}
 public bool JumpHeld{get;private set;}public bool FireHeld{get;private set;}public bool SecondaryFireHeld{get;private set;}
 /// <summary>
 /// Move must be finite and within [-1,1]; the check runs before any assignment, so a rejected call
 /// changes nothing.
 /// </summary>
 public void SetHeld(float move,BotPoint060 aim,bool jump,bool fire,bool secondary){if(float.IsNaN(move)||float.IsInfinity(move)||move<-1||move>1)throw new ArgumentOutOfRangeException();Move=move;Aim=aim;JumpHeld=jump;FireHeld=fire;SecondaryFireHeld=secondary;}
 /// <summary>
 /// Returns true when the edge is newly queued or exactly repeats the pending one of its kind (same
 /// ActionId and EdgeId), so retries are idempotent; a different edge of the same kind returns
 /// false and the first is kept.
 /// </summary>
 public bool TryQueue(BotInputEdge060 edge){BotInputEdge060 old;if(pending.TryGetValue(edge.Kind,out old)){if(old.ActionId==edge.ActionId&&old.EdgeId==edge.EdgeId)return true;return false;}pending.Add(edge.Kind,edge);return true;}
 /// <summary>
 /// Orders edges by the enum value of Kind, so the result does not depend on dictionary order, and
 /// empties the queue so each edge is delivered once.
 /// </summary>
 public BotInputEdge060[] Consume(){var list=new List<BotInputEdge060>(pending.Values);list.Sort((a,b)=>a.Kind.CompareTo(b.Kind));pending.Clear();return list.ToArray();}
 /// <summary>
 /// Returns to the neutral state: no pending edges, zero move, aim at (0,0) and all buttons
 /// released.
 /// </summary>
 public void ClearLive(){pending.Clear();Move=0f;Aim=new BotPoint060();FireHeld=SecondaryFireHeld=JumpHeld=false;}
}
public readonly struct BotPoint060 {
 public readonly float X,Y;
 public BotPoint060(float x,float y){RequireFinite(x);RequireFinite(y);X=x;Y=y;}
 /// <summary>
 /// Skips the square root, so callers compare it against squared radii; (0,0) to (3,4) gives 25.
 /// </summary>
 public float DistanceSquared(BotPoint060 other){float dx=X-other.X,dy=Y-other.Y;return dx*dx+dy*dy;}
 public static void RequireFinite(float x){if(float.IsNaN(x)||float.IsInfinity(x))throw new ArgumentOutOfRangeException(nameof(x));}
}
public readonly struct BotClockFrame060 {
 public readonly float Game,Control;public readonly uint Tick;public readonly bool Paused;
 /// <summary>
 /// Both clock readings must be finite and non-negative; Tick and Paused are stored as given.
 /// </summary>
 public BotClockFrame060(float game,float control,uint tick,bool paused){BotPoint060.RequireFinite(game);BotPoint060.RequireFinite(control);if(game<0||control<0)throw new ArgumentOutOfRangeException();Game=game;Control=control;Tick=tick;Paused=paused;}
 /// <summary>
 /// Any domain other than Game reads the Control clock.
 /// </summary>
 public float Now(BotClock060 domain)=> domain==BotClock060.Game?Game:Control;
}
/// <summary>
/// The private constructor and the factories keep each target consistent: None and At carry no id,
/// and Known requires the KnownContact or KnownEntity kind with a non-empty id.
/// </summary>
public readonly struct BotTarget060 {
 public readonly BotTargetKind060 Kind;public readonly string KnownId;public readonly BotPoint060 Position;
 private BotTarget060(BotTargetKind060 kind,string id,BotPoint060 position){Kind=kind;KnownId=id;Position=position;}
 public static BotTarget060 None{get{return new BotTarget060(BotTargetKind060.None,null,new BotPoint060());}}
 public static BotTarget060 At(BotPoint060 point){return new BotTarget060(BotTargetKind060.Position,null,point);}
 public static BotTarget060 Known(BotTargetKind060 kind,string id,BotPoint060 observed){if((kind!=BotTargetKind060.KnownContact&&kind!=BotTargetKind060.KnownEntity)||string.IsNullOrEmpty(id))throw new ArgumentException("Known target identity required");return new BotTarget060(kind,id,observed);}
}
public sealed class BotProfile060 {
 public readonly string Reference,Role;
 public readonly int Level,MaxCandidates,MaxContacts,MaxHistory,MaxRetries;
 public readonly float ReactionSeconds,PlanningSeconds,HoldSeconds,SwitchMargin,MemorySeconds,RiskTolerance;
 private readonly HashSet<string> allowed,forbidden;
 public BotProfile060(string reference,string role,int level,float reaction,float planning,float hold,float margin,float memory,float risk,int candidates,int contacts,int history,int retries,IEnumerable<string> allowedScenarios,IEnumerable<string> forbiddenScenarios){
  // Accepted ranges are level 0..4, candidates 1..184, contacts 1..128, history 1..64 and retries
  // 0..16.
  if(string.IsNullOrEmpty(reference)||string.IsNullOrEmpty(role)||level<0||level>4||candidates<1||candidates>184||contacts<1||contacts>128||history<1||history>64||retries<0||retries>16)throw new ArgumentException("Invalid bounded profile");
  foreach(float d in new[]{reaction,planning,hold,margin,memory,risk}){BotPoint060.RequireFinite(d);if(d<0)throw new ArgumentOutOfRangeException();}
  // Planning must also be strictly positive, memory at most 3600 and risk at most 1. A null
  // allowed set throws, while a null forbidden set means none; both sets compare ordinally.
  if(planning<=0||memory>3600||risk>1)throw new ArgumentOutOfRangeException();Reference=reference;Role=role;Level=level;ReactionSeconds=reaction;PlanningSeconds=planning;HoldSeconds=hold;SwitchMargin=margin;MemorySeconds=memory;RiskTolerance=risk;MaxCandidates=candidates;MaxContacts=contacts;MaxHistory=history;MaxRetries=retries;allowed=new HashSet<string>(allowedScenarios??throw new ArgumentNullException("allowedScenarios"),StringComparer.Ordinal);forbidden=new HashSet<string>(forbiddenScenarios??Array.Empty<string>(),StringComparer.Ordinal);
  // Every id in either set goes through ScenarioCatalog060.Require before construction finishes.
  foreach(string item in allowed)ScenarioCatalog060.Require(item);foreach(string item in forbidden)ScenarioCatalog060.Require(item);
 }
 /// <summary>
 /// Requires the id to be allowed, not forbidden, and the profile level to reach the catalog
 /// minimum; forbidden wins over allowed.
 /// </summary>
 public bool Permits(string id){return allowed.Contains(id)&&!forbidden.Contains(id)&&Level>=ScenarioCatalog060.Require(id).MinimumLevel;}
 internal IEnumerable<string> AllowedScenarios{get{return allowed;}}
 internal IEnumerable<string> ForbiddenScenarios{get{return forbidden;}}
}
/// <summary>
/// An override layer: null fields and an empty Allowed set leave the running value unchanged, and
/// the default 0..4 bounds narrow nothing.
/// </summary>
public sealed class BotPolicyLayer060 {
 public int MinLevel=0,MaxLevel=4;
 public int? SelectedLevel;public string Role;public float? ReactionSeconds,PlanningSeconds,HoldSeconds,SwitchMargin,MemorySeconds,RiskTolerance;
 public readonly HashSet<string> Allowed=new HashSet<string>(StringComparer.Ordinal),Forbidden=new HashSet<string>(StringComparer.Ordinal);
}
public static class BotProfileResolver060 {
 public static BotProfile060 Resolve(string reference,BotProfile060 fallback,BotPolicyLayer060 difficulty,BotPolicyLayer060 roleCharacter,BotPolicyLayer060 missionRole,BotPolicyLayer060 episode,ISet<string> hardAllowed){
  // Begins from the fallback's values and the full 0..4 level range.
  if(fallback==null||hardAllowed==null)throw new ArgumentNullException();int min=0,max=4,level=fallback.Level;string role=fallback.Role;float reaction=fallback.ReactionSeconds,planning=fallback.PlanningSeconds,hold=fallback.HoldSeconds,margin=fallback.SwitchMargin,memory=fallback.MemorySeconds,risk=fallback.RiskTolerance;
  // Layers apply in order, so a later non-null value wins. Level bounds only narrow, since they
  // take the max of minimums and the min of maximums. A non-empty Allowed replaces the set, while
  // Forbidden starts from the fallback's and accumulates across all layers.
  var allowed=new HashSet<string>(StringComparer.Ordinal);var forbidden=new HashSet<string>(fallback.ForbiddenScenarios,StringComparer.Ordinal);foreach(string s in fallback.AllowedScenarios)allowed.Add(s);foreach(var layer in new[]{difficulty,roleCharacter,missionRole,episode}){if(layer==null)continue;if(layer.MinLevel<0||layer.MaxLevel>4||layer.MinLevel>layer.MaxLevel)throw new ArgumentException("Invalid profile level range");min=Math.Max(min,layer.MinLevel);max=Math.Min(max,layer.MaxLevel);if(layer.SelectedLevel!=null)level=layer.SelectedLevel.Value;if(layer.Role!=null)role=layer.Role;if(layer.Allowed.Count>0){allowed.Clear();foreach(string s in layer.Allowed){ScenarioCatalog060.Require(s);allowed.Add(s);}}foreach(string s in layer.Forbidden){ScenarioCatalog060.Require(s);forbidden.Add(s);}reaction=layer.ReactionSeconds??reaction;planning=layer.PlanningSeconds??planning;hold=layer.HoldSeconds??hold;margin=layer.SwitchMargin??margin;memory=layer.MemorySeconds??memory;risk=layer.RiskTolerance??risk;}
  // Clamps the chosen level into the narrowed bounds: fallback level 3, with layers giving min 1
  // and max 2, resolves to 2. Allowed is then cut to hardAllowed and stripped of every forbidden
  // id.
  if(min>max)throw new ArgumentException("Incompatible profile bounds");level=Math.Max(min,Math.Min(max,level));allowed.IntersectWith(hardAllowed);allowed.ExceptWith(forbidden);
  // Capacity limits always come from the fallback. The constructor re-validates everything, so a
  // layer that supplies, for example, risk above 1 throws here.
  return new BotProfile060(reference,role,level,reaction,planning,hold,margin,memory,risk,fallback.MaxCandidates,fallback.MaxContacts,fallback.MaxHistory,fallback.MaxRetries,allowed,forbidden);
 }
}
public readonly struct BotResource060 {
 public readonly string Id;public readonly float Current,Capacity,ReadyRemaining;public readonly bool UnlimitedByRule;
 /// <summary>
 /// Current may exceed Capacity only when UnlimitedByRule is set; all three amounts must be finite
 /// and non-negative.
 /// </summary>
 public BotResource060(string id,float current,float capacity,float ready,bool unlimited){foreach(float x in new[]{current,capacity,ready}){BotPoint060.RequireFinite(x);if(x<0)throw new ArgumentOutOfRangeException();}if(string.IsNullOrEmpty(id)||(current>capacity&&!unlimited))throw new ArgumentException("Invalid native resource");Id=id;Current=current;Capacity=capacity;ReadyRemaining=ready;UnlimitedByRule=unlimited;}
}
public sealed class BotCapability060 {
 public readonly string Id,Reference;public readonly BotActionKind060 Action;public readonly float Range;public readonly bool Ready;public readonly BotResource060[] Resources;
 /// <summary>
 /// At most 8 resources; the array is cloned, so the caller's later writes to it do not reach this
 /// capability.
 /// </summary>
 public BotCapability060(string id,string reference,BotActionKind060 action,float range,bool ready,BotResource060[] resources){BotPoint060.RequireFinite(range);if(string.IsNullOrEmpty(id)||string.IsNullOrEmpty(reference)||range<0||resources==null||resources.Length>8)throw new ArgumentException("Invalid actual capability");Id=id;Reference=reference;Action=action;Range=range;Ready=ready;Resources=(BotResource060[])resources.Clone();}
 /// <summary>
 /// Passes only if Ready and every resource has ReadyRemaining of 0 and, unless unlimited, Current
 /// at least amount: amount 5 fails against Current 4. With no resources, any non-negative amount
 /// passes once Ready.
 /// </summary>
 public bool CanConsume(float amount){BotPoint060.RequireFinite(amount);if(amount<0||!Ready)return false;foreach(BotResource060 r in Resources)if(r.ReadyRemaining>0||(!r.UnlimitedByRule&&r.Current<amount))return false;return true;}
}
public readonly struct BotKnownContact060 {
 public readonly string Id,Source;public readonly BotPoint060 Position,Velocity;public readonly float ObservedAt,ExpiresAt,Confidence,Uncertainty;public readonly bool Enemy;
 /// <summary>
 /// Expiry may not precede observation, confidence lies in [0,1] and uncertainty is non-negative.
 /// </summary>
 public BotKnownContact060(string id,string source,BotPoint060 position,BotPoint060 velocity,float observed,float expires,float confidence,float uncertainty,bool enemy){foreach(float x in new[]{observed,expires,confidence,uncertainty})BotPoint060.RequireFinite(x);if(string.IsNullOrEmpty(id)||string.IsNullOrEmpty(source)||observed<0||expires<observed||confidence<0||confidence>1||uncertainty<0)throw new ArgumentException("Invalid known contact");Id=id;Source=source;Position=position;Velocity=velocity;ObservedAt=observed;ExpiresAt=expires;Confidence=confidence;Uncertainty=uncertainty;Enemy=enemy;}
}
/// <summary>
/// Holds at most one contact per Id, up to capacity; Observe, TryKnown and Capture each drop
/// expired contacts first.
/// </summary>
public sealed class BotMemory060 {
 private readonly int capacity;private readonly List<BotKnownContact060> contacts=new List<BotKnownContact060>();
 public BotMemory060(int maxContacts){if(maxContacts<1||maxContacts>128)throw new ArgumentOutOfRangeException();capacity=maxContacts;}
 /// <summary>
 /// Contacts observed after now or already expired are ignored. An existing Id is replaced only by
 /// an observation at least as recent. When memory is full, the oldest observation is evicted, with
 /// ties going to the ordinally smallest Id so eviction is deterministic.
 /// </summary>
 public void Observe(BotKnownContact060 contact,float now){Expire(now);if(contact.ObservedAt>now||contact.ExpiresAt<=now)return;for(int i=0;i<contacts.Count;i++)if(contacts[i].Id==contact.Id){if(contact.ObservedAt>=contacts[i].ObservedAt)contacts[i]=contact;return;}if(contacts.Count==capacity){int evict=0;for(int i=1;i<contacts.Count;i++)if(contacts[i].ObservedAt<contacts[evict].ObservedAt||(contacts[i].ObservedAt==contacts[evict].ObservedAt&&string.CompareOrdinal(contacts[i].Id,contacts[evict].Id)<0))evict=i;contacts.RemoveAt(evict);}contacts.Add(contact);}
 /// <summary>
 /// Expiry is inclusive, so ExpiresAt equal to now removes the contact; the loop runs backwards so
 /// RemoveAt skips nothing.
 /// </summary>
 public void Expire(float now){BotPoint060.RequireFinite(now);for(int i=contacts.Count-1;i>=0;i--)if(contacts[i].ExpiresAt<=now)contacts.RemoveAt(i);}
 /// <summary>
 /// On a miss, contact is the default struct with null ids and zero values.
 /// </summary>
 public bool TryKnown(string id,float now,out BotKnownContact060 contact){Expire(now);foreach(var c in contacts)if(c.Id==id){contact=c;return true;}contact=new BotKnownContact060();return false;}
 public BotKnownContact060[] Capture(float now){Expire(now);return contacts.ToArray();}
 /// <summary>
 /// Clears before validating, so a throw leaves memory empty. Each entry goes through Observe,
 /// which drops expired or future entries and keeps the newest per Id.
 /// </summary>
 public void Restore(BotKnownContact060[] known,float now){contacts.Clear();if(known==null||known.Length>capacity)throw new ArgumentException("Memory exceeds profile budget");foreach(var c in known)Observe(c,now);}
}
/// <summary>
/// A mutable struct: a copy carries its own state, so copies repeat the same sequence
/// independently.
/// </summary>
public struct BotRandom060 {
 private ulong state; public ulong State{get{return state;}}
 /// <summary>
 /// A zero seed is replaced by a fixed non-zero constant, since the shift-xor steps keep a zero
 /// state at zero forever.
 /// </summary>
 public BotRandom060(ulong seed){state=seed==0?unchecked(0x9E3779B97F4A7C15UL):seed;}
 /// <summary>
 /// The state is advanced by three shift-xor steps; the returned value is that state multiplied
 /// with wrapping, and the stored state stays unmultiplied.
 /// </summary>
 public ulong Next(){ulong x=state;x^=x>>12;x^=x<<25;x^=x>>27;state=x;return unchecked(x*2685821657736338717UL);}
 /// <summary>
 /// Keeps the top 24 bits and scales them by 2^-24, giving a float in [0,1).
 /// </summary>
 public float Unit(){return (Next()>>40)*(1f/16777216f);}
}
public sealed class BotCandidate060 {
 public readonly string ScenarioId,StrategyId,CapabilityId,CapabilityReference,MissionReference;public readonly BotActionKind060 Action;public readonly BotTarget060 Target;public readonly BotPriority060 Priority;public readonly BotInterrupt060 Interrupt;public readonly float Utility,Risk,ResourceCost,Deadline;public readonly BotClock060 DeadlineClock;public readonly bool ImmediateDanger,AuthoredPredicatesSatisfied;
 /// <summary>
 /// Capability ids may be null, and utility may be any finite value, negatives included.
 /// </summary>
 public BotCandidate060(string scenario,string strategy,BotActionKind060 action,BotTarget060 target,BotPriority060 priority,float utility,float risk,string capability,string capabilityReference,string missionReference,float cost,float deadline,BotClock060 clock,BotInterrupt060 interrupt,bool danger,bool predicatesSatisfied){ScenarioCatalog060.Require(scenario);foreach(float x in new[]{utility,risk,cost,deadline})BotPoint060.RequireFinite(x);if(string.IsNullOrEmpty(strategy)||string.IsNullOrEmpty(missionReference)||risk<0||risk>1||cost<0||deadline<0)throw new ArgumentException("Invalid action candidate");ScenarioId=scenario;StrategyId=strategy;Action=action;Target=target;Priority=priority;Utility=utility;Risk=risk;CapabilityId=capability;CapabilityReference=capabilityReference;MissionReference=missionReference;ResourceCost=cost;Deadline=deadline;DeadlineClock=clock;Interrupt=interrupt;ImmediateDanger=danger;AuthoredPredicatesSatisfied=predicatesSatisfied;}
}
/// <summary>
/// The stamp and the profile reference are stored unchecked.
/// </summary>
public sealed class BotAction060 { public readonly string Id;public readonly BotCandidate060 Candidate;public readonly BotStamp060 Stamp;public readonly string ProfileReference;public BotAction060(string id,BotCandidate060 candidate,BotStamp060 stamp,string profileReference){if(string.IsNullOrEmpty(id))throw new ArgumentException();Id=id;Candidate=candidate??throw new ArgumentNullException();Stamp=stamp;ProfileReference=profileReference;} }
public readonly struct BotDecision060 { public readonly BotDecisionMode060 Mode;public readonly BotAction060 Action;public readonly BotFailure060 Failure;public BotDecision060(BotDecisionMode060 mode,BotAction060 action,BotFailure060 failure=BotFailure060.None){Mode=mode;Action=action;Failure=failure;}}
public readonly struct BotOutcome060 {
 public readonly string ActionId,NativeStage;public readonly BotOutcomeKind060 Kind;public readonly BotFailure060 Failure;public readonly bool EffectsCommitted,NativeLocked;public readonly string[] ReceiptIds;
 /// <summary>
 /// Only these four kinds are terminal; any other kind leaves the action open to a later outcome.
 /// </summary>
 public bool Terminal{get{return Kind==BotOutcomeKind060.Completed||Kind==BotOutcomeKind060.Rejected||Kind==BotOutcomeKind060.Interrupted||Kind==BotOutcomeKind060.TimedOut;}}
 /// <summary>
 /// Receipts must be distinct and non-empty, at most 16, and at least one when effects were
 /// committed; the array is cloned.
 /// </summary>
 public BotOutcome060(string id,BotOutcomeKind060 kind,BotFailure060 failure,bool committed,bool locked,string stage,string[] receipts){if(string.IsNullOrEmpty(id)||string.IsNullOrEmpty(stage)||receipts==null||receipts.Length>16||(committed&&receipts.Length==0))throw new ArgumentException("Missing executor stage/receipt");var seen=new HashSet<string>(StringComparer.Ordinal);foreach(string r in receipts)if(string.IsNullOrEmpty(r)||!seen.Add(r))throw new ArgumentException("Invalid receipt identity");ActionId=id;Kind=kind;Failure=failure;EffectsCommitted=committed;NativeLocked=locked;NativeStage=stage;ReceiptIds=(string[])receipts.Clone();}
}
public readonly struct BotHistory060 { public readonly string ScenarioId,ActionId;public readonly BotOutcomeKind060 Outcome;public readonly BotFailure060 Failure;public readonly float At;public BotHistory060(string scenario,string action,BotOutcomeKind060 outcome,BotFailure060 failure,float at){ScenarioId=scenario;ActionId=action;Outcome=outcome;Failure=failure;At=at;}}
}
