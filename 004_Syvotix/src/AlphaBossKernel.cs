/*
 * Runs a boss encounter. AlphaBossKernel is a timed state machine that, on each Step, cycles
 * Waiting, Warning, Active and Recovery, moves to later phases as the health fraction falls past
 * descending thresholds, and reports each transition as a signal. AlphaBossPhase holds one phase's
 * timings and attack rotation, checked when built. AlphaBossWeakPoint is a trigger whose health
 * drains from hits and world damage, and which tells its controller when it breaks. Snapshots save
 * and restore the kernel's counters.
 */
using System;
using UnityEngine;
namespace Syvotix {
/// <summary>
/// Breakable node on the boss; Initialize must run before any hit, since it sets the owner and
/// maximum and adds the trigger collider and sprite.
/// </summary>
public sealed class AlphaBossWeakPoint:MonoBehaviour,IActorProjectileRegion,Syvotix.World.IWorldTriggerDamageable{private AlphaBossController boss;private float maximum;private SpriteRenderer visual;public float Health{get;private set;}
public void Initialize(AlphaBossController owner,float hp){boss=owner;Health=maximum=hp;var c=gameObject.AddComponent<BoxCollider2D>();c.isTrigger=true;c.size=Vector2.one*.45f;visual=gameObject.AddComponent<SpriteRenderer>();visual.sprite=CombatPixelArt.Warning();visual.sortingOrder=10;}
public void Rearm(){Health=maximum;if(visual)visual.enabled=true;}
public void RestoreHealth(float health){Health=Mathf.Clamp(health,0,maximum);if(visual)visual.enabled=Health>0;}
/// <summary>
/// Rejects the boss's own actor and any source that is neither hero nor civilian pilot; it still
/// returns true when ApplyWorldDamage then ignores the damage.
/// </summary>
public bool TryHit(PrototypeActor source,float damage,Vector2 impulse){if(Health<=0||!boss||!source||source==boss.Actor||!(source.IsHero||source is CivilianPilot))return false;ApplyWorldDamage(damage,impulse);return true;}
/// <summary>
/// No damage counts while the boss resolves its own slam; once health reaches zero the guard blocks
/// further calls, so NodeBroken fires once per arming.
/// </summary>
public void ApplyWorldDamage(float damage,Vector2 impulse){if(!boss||!boss.Actor.Alive||boss.ResolvingOwnSlam||Health<=0||damage<=0||!float.IsFinite(damage))return;Health=Mathf.Max(0,Health-damage);if(Health<=0){if(visual)visual.enabled=false;boss.NodeBroken(this);}}}
[Serializable] public sealed class AlphaBossPhase {
 public float HealthThreshold,Warning,Active,Recovery;public AlphaBossAttack[] Attacks;
 /// <summary>
 /// Warning must be at least 0.2 seconds, recovery at least 0.5, and the threshold must lie in (0,
 /// 1].
 /// </summary>
 public AlphaBossPhase(float threshold,float warning,float active,float recovery,params AlphaBossAttack[] attacks){ if(!float.IsFinite(threshold)||threshold<=0||threshold>1||warning<0.2f||active<=0||recovery<0.5f||attacks==null||attacks.Length==0)throw new ArgumentException("Invalid boss phase");HealthThreshold=threshold;Warning=warning;Active=active;Recovery=recovery;Attacks=attacks; }
}
[Serializable] public sealed class AlphaBossKernelSnapshot { public int Phase,AttackIndex;public AlphaBossStage Stage;public float Remaining;public bool DeathReported; }
public sealed class AlphaBossKernel {
 private readonly AlphaBossPhase[] phases;private int attackIndex;private bool deathReported;
 public int PhaseIndex{get;private set;}public AlphaBossStage Stage{get;private set;}public float Remaining{get;private set;}public bool WeakPointOpen=>Stage==AlphaBossStage.Recovery;
 public AlphaBossAttack Attack=>phases[PhaseIndex].Attacks[attackIndex];
 /// <summary>
 /// Phase 0 must start at full health and later thresholds must fall strictly, e.g. 1, 0.6, 0.3.
 /// </summary>
 public AlphaBossKernel(params AlphaBossPhase[] definitions){ if(definitions==null||definitions.Length==0)throw new ArgumentException("No phases");phases=definitions;for(int i=0;i<phases.Length;i++)if(phases[i]==null||(i==0&&phases[i].HealthThreshold!=1)||(i>0&&phases[i].HealthThreshold>=phases[i-1].HealthThreshold))throw new ArgumentException("Descending phase thresholds required"); }
 public AlphaBossSignal Step(float delta,float healthFraction,bool visibleTarget,bool motorLocked=false){
  // Defeat is signalled only once; motorLocked freezes timers and phase changes.
  if(Stage==AlphaBossStage.Defeated)return AlphaBossSignal.None;if(!float.IsFinite(healthFraction)||!float.IsFinite(delta)||delta<0)return AlphaBossSignal.None;if(healthFraction<=0){Stage=AlphaBossStage.Defeated;Remaining=0;if(deathReported)return AlphaBossSignal.None;deathReported=true;return AlphaBossSignal.Defeated;}if(motorLocked)return AlphaBossSignal.None;
  // Takes the deepest phase reached, so a large drop skips phases: with thresholds 1, 0.6, 0.3,
  // health 0.25 in phase 0 gives next 2.
  int next=PhaseIndex;for(int i=PhaseIndex+1;i<phases.Length;i++)if(healthFraction<=phases[i].HealthThreshold)next=i;
  if(next>PhaseIndex){PhaseIndex=next;attackIndex=0;Stage=AlphaBossStage.Waiting;Remaining=0;}
  // Waiting spends no time; a warning starts only on a step with a visible target.
  if(Stage==AlphaBossStage.Waiting){if(!visibleTarget)return AlphaBossSignal.None;Stage=AlphaBossStage.Warning;Remaining=phases[PhaseIndex].Warning;return AlphaBossSignal.WarningStarted;}
  // With Remaining 0.3 and delta 0.5 the timer clamps to 0 and the transition fires now; the extra
  // 0.2 is dropped.
  Remaining=Math.Max(0,Remaining-delta);if(Remaining>0)return AlphaBossSignal.None;
  // Losing the target as the warning ends returns to Waiting without advancing the rotation, which
  // only moves on after recovery and wraps around.
  switch(Stage){case AlphaBossStage.Warning:if(!visibleTarget){Stage=AlphaBossStage.Waiting;return AlphaBossSignal.None;}Stage=AlphaBossStage.Active;Remaining=phases[PhaseIndex].Active;return AlphaBossSignal.AttackStarted;case AlphaBossStage.Active:Stage=AlphaBossStage.Recovery;Remaining=phases[PhaseIndex].Recovery;return AlphaBossSignal.RecoveryStarted;case AlphaBossStage.Recovery:attackIndex=(attackIndex+1)%phases[PhaseIndex].Attacks.Length;Stage=AlphaBossStage.Waiting;return AlphaBossSignal.None;default:return AlphaBossSignal.None;}
 }
 /// <summary>
 /// Jumps to Recovery, opening the weak point with a full recovery timer; returns false if already
 /// recovering or defeated.
 /// </summary>
 public bool InterruptThroughWeakPoint(){if(Stage!=AlphaBossStage.Waiting&&Stage!=AlphaBossStage.Warning&&Stage!=AlphaBossStage.Active)return false;Stage=AlphaBossStage.Recovery;Remaining=phases[PhaseIndex].Recovery;return true;}
 public AlphaBossKernelSnapshot Capture()=>new AlphaBossKernelSnapshot{Phase=PhaseIndex,AttackIndex=attackIndex,Stage=Stage,Remaining=Remaining,DeathReported=deathReported};
 /// <summary>
 /// A Defeated stage forces deathReported, so a restored defeat is not signalled again.
 /// </summary>
 public void Restore(AlphaBossKernelSnapshot state){if(state==null||state.Phase<0||state.Phase>=phases.Length||state.AttackIndex<0||state.AttackIndex>=phases[state.Phase].Attacks.Length||!Enum.IsDefined(typeof(AlphaBossStage),state.Stage)||!float.IsFinite(state.Remaining)||state.Remaining<0||state.Remaining>60)throw new ArgumentException("Invalid phase snapshot");PhaseIndex=state.Phase;attackIndex=state.AttackIndex;Stage=state.Stage;Remaining=state.Remaining;deathReported=state.DeathReported||Stage==AlphaBossStage.Defeated;}
}
}
