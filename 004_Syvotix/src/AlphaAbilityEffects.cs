/*
 * Short-lived objects that hero supers spawn: a fused physics bomb, a running decoy that explodes,
 * a temporary shrink on an actor, a field that removes or slows hostile projectiles, and a field
 * that turns hostile projectiles toward enemies. Each one registers an attack for its owning hero
 * through CombatTeams before it deals damage. Each exposes the BlockWorld it belongs to, and
 * AlphaHeroAbilities.ClearWorldObjects uses that to find and remove it when terrain is replaced.
 * Explosions go through BlockWorld.Explode with a source scale taken from the hero's castle-damage
 * multiplier at creation, or 1 when there is no hero.
 */
using UnityEngine;
using Syvotix.World;
namespace Syvotix { public sealed class AlphaRemoteBomb:MonoBehaviour { BlockWorld world;PrototypeHeroController owner;float expires;float radius;float damage;bool exploded;public BlockWorld World{get{return world;}} public float RemainingSeconds{get{return Mathf.Max(0f,expires-Time.time);}} public static AlphaRemoteBomb Create(BlockWorld world,PrototypeHeroController hero,Vector2 point,Vector2 velocity,float fuse,float radius=2.4f,float damage=110f){ CombatTeams.RegisterAttack(hero);var o=new GameObject("Native physical hero bomb"){transform={position=point}};o.transform.SetParent(world.transform,true);var bomb=o.AddComponent<AlphaRemoteBomb>();bomb.world=world;bomb.owner=hero;bomb.expires=fuse>0f?Time.time+fuse:Time.time+20f;bomb.radius=radius;bomb.damage=damage;bomb.sourceScale=hero?hero.CastleDamageMultiplier:1f;
// The body is a small circle with reduced gravity and continuous collision, so a thrown bomb arcs
// and does not pass through thin terrain at speed. A fuse of zero or less became a 20-second
// expiry above, so a remote bomb still has a timer of its own.
o.AddComponent<CircleCollider2D>().radius=.18f;var body=o.AddComponent<Rigidbody2D>();body.gravityScale=.6f;body.linearVelocity=velocity;body.collisionDetectionMode=CollisionDetectionMode2D.Continuous;var renderer=o.AddComponent<SpriteRenderer>();renderer.sprite=Syvotix.Art.NativeSuperPixels.Get("charge");renderer.sortingOrder=10;o.transform.localScale=Vector3.one*.55f;return bomb;}
 /// <summary>
 /// The exploded flag makes the blast happen once even if both the fuse timeout and a remote
 /// trigger call Detonate. The two ranges are the radius and the radius plus one, for example 2.4
 /// and 3.4 for the default bomb. With no world left, the object is only destroyed.
 /// </summary>
 void Update(){if(Time.time>=expires)Detonate();} public void Detonate(){if(exploded)return;exploded=true;if(world){CombatTeams.RegisterAttack(owner);world.Explode(transform.position,radius,radius+1f,damage,10f,owner,sourceScale);}Destroy(gameObject);} float sourceScale=1f;}
/// <summary>
/// Runs horizontally at a fixed speed and explodes 1.8 seconds after it is created.
/// </summary>
public sealed class AlphaRunningDecoy:MonoBehaviour { BlockWorld world;PrototypeHeroController owner;Vector2 direction;Rigidbody2D body;float expires;
 public BlockWorld World{get{return world;}}
 /// <summary>
 /// Only the sign of the horizontal aim is kept, and the hero's facing is used when the aim is
 /// purely vertical, so the decoy always runs straight left or right.
 /// </summary>
 public static void Create(BlockWorld world,PrototypeHeroController hero,Vector2 point,Vector2 direction){CombatTeams.RegisterAttack(hero);var go=new GameObject("Running screaming bomb decoy");go.transform.position=point;go.transform.SetParent(world.transform,true);var decoy=go.AddComponent<AlphaRunningDecoy>();decoy.world=world;decoy.owner=hero;decoy.sourceScale=hero?hero.CastleDamageMultiplier:1f;decoy.direction=new Vector2(Mathf.Sign(direction.x==0f?hero.Facing:direction.x),0f);decoy.expires=Time.time+1.8f;go.AddComponent<BoxCollider2D>().size=new Vector2(.5f,.8f);decoy.body=go.AddComponent<Rigidbody2D>();var renderer=go.AddComponent<SpriteRenderer>();var pack=Art.NativeHeroSpriteFactory.Load("H04");renderer.sprite=pack.Find(Art.HeroSpriteState.Run).Frames[0];renderer.sortingOrder=6;}
 /// <summary>
 /// FixedUpdate replaces only the horizontal velocity with 9 units per second and leaves the
 /// vertical part to gravity. On expiry the decoy explodes with fixed ranges 3 and 4 and damage
 /// 140.
 /// </summary>
 void FixedUpdate(){if(body)body.linearVelocity=new Vector2(direction.x*9f,body.linearVelocity.y);} void Update(){if(Time.time>=expires){CombatTeams.RegisterAttack(owner);world.Explode(transform.position,3f,4f,140f,10f,owner,sourceScale);Destroy(gameObject);}} float sourceScale=1f;}
/// <summary>
/// Scales an actor down to 45% for a set time; if the hero who applied it comes into contact, the
/// actor takes a heavy hit.
/// </summary>
public sealed class AlphaShrunkActor:MonoBehaviour { PrototypeHeroController owner;PrototypeActor actor;Vector3 original;float until;bool initialized;
 public BlockWorld World{get{return owner?owner.GetComponent<AlphaHeroAbilities>().World:null;}}
 /// <summary>
 /// Clears initialized after restoring, so OnDestroy does not apply the original scale a second
 /// time.
 /// </summary>
 public void Restore(){if(initialized&&actor&&actor.Alive)transform.localScale=original;initialized=false;}
 /// <summary>
 /// The original scale is captured only on the first Begin. Shrinking an already shrunk actor
 /// therefore only extends the timer and does not compound 0.45 × 0.45.
 /// </summary>
 public void Begin(PrototypeHeroController hero,float duration){owner=hero;actor=GetComponent<PrototypeActor>();if(!initialized){original=transform.localScale;initialized=true;}transform.localScale=original*.45f;until=Time.time+duration;}
 void Update(){if(!actor||!actor.Alive){Destroy(this);return;}
 // Contact means the two body centres are less than 0.85 apart. The hit deals 250 with upward
 // knockback, and removing the component lets OnDestroy restore the scale.
 if(owner&&owner.Alive&&CombatTeams.CanDamage(owner,actor)&&Vector2.Distance(owner.Body.position,actor.Body.position)<.85f){ CombatTeams.RegisterAttack(owner); actor.TakeHit(250f,Vector2.up*5f,owner); Destroy(this);return;}
 if(Time.time>=until){transform.localScale=original;Destroy(this);}}
 /// <summary>
 /// Restores the scale whenever the component is removed while still initialized and the actor is
 /// alive, whichever path removed it.
 /// </summary>
 void OnDestroy(){if(initialized&&actor&&actor.Alive)transform.localScale=original;}}
/// <summary>
/// A dome parented to the hero. In normal mode it destroys hostile projectiles inside its radius;
/// in slow mode it scales their motion and the action time of enemies instead.
/// </summary>
public sealed class AlphaDefenseField:MonoBehaviour { PrototypeHeroController hero;float until;float radius;bool slow;public BlockWorld World{get;private set;}
 public static void Create(BlockWorld world,PrototypeHeroController hero,float duration,float radius,bool slow){var go=new GameObject(slow?"Witch temporal field":"Chief shield dome");go.transform.SetParent(hero.transform,false);var field=go.AddComponent<AlphaDefenseField>();field.hero=hero;field.World=world;field.until=Time.time+duration;field.radius=radius;field.slow=slow;Art.HeroAbilityCue.Show(go.transform,"gravity",Vector2.zero,duration,radius);}
 void Update(){if(!hero||!hero.Alive||Time.time>=until){Destroy(gameObject);return;}
 // Every projectile is checked on every frame. In slow mode, SetMotionScale is called again on
 // each frame that a projectile stays inside the radius.
 foreach(var p in Object.FindObjectsByType<PrototypeProjectile>(FindObjectsSortMode.None))if(p.IsHostileTo(hero)&&Vector2.Distance(transform.position,p.transform.position)<radius){ if(slow)p.SetMotionScale(hero,.2f,.12f); else Destroy(p.gameObject);}
 // Iterates over a copy of PrototypeActor.All. Only enemies and rival heroes that are not spawn
 // protected are slowed; actors of any other type are left alone.
 if(slow) foreach(var actor in PrototypeActor.All.ToArray()) if(actor&&CombatTeams.IsEnemy(hero,actor)&&!CombatTeams.SpawnProtected(actor)&&Vector2.Distance(transform.position,actor.transform.position)<radius){ var enemy=actor as PrototypeEnemy; if(enemy!=null) enemy.SetActionTimeScale(hero,.2f,.12f); else{var other=actor as PrototypeHeroController; if(other!=null)other.SetActionTimeScale(hero,.2f,.12f);} }
 }}
/// <summary>
/// Portal that redirects hostile projectiles near the hero toward the nearest enemy for a set
/// duration.
/// </summary>
public sealed class AlphaReturnField:MonoBehaviour { PrototypeHeroController hero;float until;float radius;public BlockWorld World{get;private set;}
 public static void Create(BlockWorld world,PrototypeHeroController hero,float duration,float radius){var go=new GameObject("Return-to-sender physical portal");go.transform.SetParent(hero.transform,false);var portal=go.AddComponent<AlphaReturnField>();portal.hero=hero;portal.World=world;portal.until=Time.time+duration;portal.radius=radius;Art.HeroAbilityCue.Show(go.transform,"gravity",Vector2.zero,duration,radius);}
 /// <summary>
 /// Each hostile projectile within the radius is sent toward the nearest enemy actor within 20
 /// units of the projectile, or along the hero's aim if there is none. Its speed is at least 14: a
 /// projectile moving at 9 leaves at 14, and one moving at 20 keeps 20.
 /// </summary>
 void Update(){if(!hero||!hero.Alive||Time.time>=until){Destroy(gameObject);return;} foreach(var projectile in Object.FindObjectsByType<PrototypeProjectile>(FindObjectsSortMode.None))if(projectile.IsHostileTo(hero)&&Vector2.Distance(transform.position,projectile.transform.position)<=radius){PrototypeActor nearest=null;float nearestDistance=20f;foreach(var actor in PrototypeActor.All)if(actor!=null&&CombatTeams.IsEnemy(hero,actor)){float d=Vector2.Distance(projectile.transform.position,actor.transform.position);if(d<nearestDistance){nearest=actor;nearestDistance=d;}} var direction=nearest?(Vector2)(nearest.transform.position-projectile.transform.position):hero.AimDirection;projectile.Redirect(hero,FreeAim.Normalize(direction,hero.Facing)*Mathf.Max(14f,projectile.ReadVelocity.magnitude));}        }}}
