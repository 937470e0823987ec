/*
 * Runs one rift at a rescue point. While a living hero is within 23 units it counts down a spawn
 * delay, and when the delay reaches zero it asks the session to emit a wave. It closes and
 * triggers the rescue when its health is shot down. Progress lives in an MvpRiftState, taken from
 * the run if one exists, and each change is saved through SavePortalProgress.
 */
using System.Linq;
using Syvotix.Progression;
using UnityEngine;
namespace Syvotix{public sealed class PortalWaveOrigin:MonoBehaviour{public int Point;}
public sealed class RuntimeHeroPortal:MonoBehaviour,Syvotix.World.IWorldTriggerDamageable{
/// <summary>
/// Warning is true in the last second before a wave, and only while the rift is open and under its
/// cap of 24 spawned enemies. RemainingSpawnBudget clamps at zero, so 30 spawned still gives 0.
/// </summary>
PrototypeGameSession session;MvpRiftState state;BoxCollider2D target;GameObject visual;SpriteRenderer[] renderers;public const int MaxSpawnedPerPortal=24;public int RemainingSpawnBudget=>Mathf.Max(0,MaxSpawnedPerPortal-state.SpawnedTotal);public int Point=>state.Point;public bool Closed=>state.Closed;public float Health=>state.Health;public bool Warning=>!Closed&&state.SpawnedTotal<MaxSpawnedPerPortal&&state.Delay<=1f;
public static RuntimeHeroPortal Create(PrototypeGameSession game,Transform parent,int point){var gameObject=new GameObject("Unknown hero rift "+point);gameObject.transform.SetParent(parent,false);gameObject.transform.position=game.Layout.RescuePoints[point];var portal=gameObject.AddComponent<RuntimeHeroPortal>();portal.Initialize(game,point);return portal;}
/// <summary>
/// A fresh state starts a full Period away from its first wave. A point already listed as rescued
/// is forced closed at zero health whatever the stored state says, and ApplyClosed then hides the
/// signal and disables the trigger.
/// </summary>
void Initialize(PrototypeGameSession game,int point){session=game;state=game.Run.RiftAt(point)??new MvpRiftState{Level=game.Run.LevelIndex,Point=point,Delay=Period};target=gameObject.AddComponent<BoxCollider2D>();target.isTrigger=true;target.size=new Vector2(1.6f,2.2f);visual=new GameObject("Unidentified civilian signal");visual.transform.SetParent(transform,false);MissionPixelVisuals.Rescue(visual.transform,new Color(.68f,.73f,.72f));renderers=visual.GetComponentsInChildren<SpriteRenderer>();if(game.Run.RescuedPointIds.Contains(point)){state.Closed=true;state.Health=0;}ApplyClosed();}
float Period=>session.EffectiveDifficultyProfile.PortalPeriod;
void Update(){if(!session||!session.Playing||Closed)return;Tick(Time.deltaTime);}
/// <summary>
/// With no living hero within 23 units, the delay is held at 1 or more, so a wave comes at least a
/// second after a hero arrives. An emit of zero enemies retries after 1 second without counting a
/// wave. Otherwise the wave index and spawn total advance and the delay restarts at PortalPeriod.
/// For example, a delay of 0.4 and a 0.5 s tick clamp to 0 and emit.
/// </summary>
public void Tick(float seconds){if(Closed||!session||!session.Playing||!float.IsFinite(seconds)||seconds<=0)return;if(state.SpawnedTotal>=MaxSpawnedPerPortal){foreach(var renderer in renderers)if(renderer)renderer.color=Color.white;return;}if(!PrototypeActor.All.OfType<PrototypeHeroController>().Any(h=>h.Alive&&Vector2.Distance(h.transform.position,transform.position)<23f)){state.Delay=Mathf.Max(1,state.Delay);return;}state.Delay=Mathf.Max(0,state.Delay-seconds);foreach(var renderer in renderers)if(renderer)renderer.color=Warning?new Color(1,.65f,.3f):Color.white;if(state.Delay>0)return;var emitted=session.EmitPortalWave(this,state.WaveIndex);if(emitted==0){state.Delay=1;return;}session.PlaySfx("portal_spawn");PrototypeCombatVisuals.PixelBurst(transform.position,new Color(.3f,.9f,1),10,4f);state.WaveIndex++;state.SpawnedTotal+=emitted;state.Delay=Period;session.SavePortalProgress();}
public void Release(int preferredSlot=-1){if(Closed)return;state.Closed=true;state.Health=0;ApplyClosed();PrototypeCombatVisuals.PixelBurst(transform.position,new Color(.3f,.9f,1),12,6f);session.CompletePortalRescue(Point,preferredSlot);session.SavePortalProgress();}
/// <summary>
/// Damage must be finite and positive. Reaching zero goes through Release, which closes the rift
/// and saves, so only nonfatal hits save here.
/// </summary>
public void ApplyWorldDamage(float damage,Vector2 impulse){if(Closed||!float.IsFinite(damage)||damage<=0)return;state.Health=Mathf.Max(0,state.Health-damage);if(state.Health==0)Release();else session.SavePortalProgress();}
public MvpRiftState CaptureState(){var state=this.state.Clone();state.Enemies=session.CapturePortalEnemies(Point);return state;}
/// <summary>
/// Applies the same rescued-point override as Initialize, so an older save cannot reopen a rescued
/// rift.
/// </summary>
public void RestoreState(MvpRiftState saved){if(saved==null)return;state=saved.Clone();if(session.Run.RescuedPointIds.Contains(Point)){state.Closed=true;state.Health=0;}ApplyClosed();}
void ApplyClosed(){target.enabled=!Closed;visual.SetActive(!Closed);}}}
