/*
 * Runs one hostile actor. One of the Initialize overloads first builds its body, its weapon,
 * warning and badge sprites, and its optional catalog visual, motor and brain. FixedUpdate then
 * walks a fixed priority chain: a fall below the world, a player-driven participant, the portal
 * cycle, a boss controller, freeze, motor lock, shared-equipment AI, gloating, panic, the brain,
 * and any running attack motion, before the built-in chase, telegraph and attack loop. That state
 * lives in absolute Time.time deadlines, which the action clock pushes later when the enemy is
 * slowed, and LateUpdate reads those same deadlines to pick a sprite pose. Damage enters through
 * TakeDamage, and Die reports the kill to the team and session code. InitializePortal060 builds a
 * separate portal-monster variant whose own cycle takes over the ticking, drawing and contact
 * paths.
 */
using System.Collections.Generic;
using Syvotix.Art;
using Syvotix.Audio;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix {
public sealed class PrototypeEnemy:PrototypeActor, IWorldDamageSource {
    /// <summary>
    /// direction is -1 for facing left and +1 for facing right, and it starts at -1 to match the
    /// left-facing default AimDirection. Each float here is an absolute Time.time deadline, not a
    /// duration.
    /// </summary>
    int direction=-1; PrototypeGameSession session; float nextAttack,freezeUntil,gloatUntil,alertUntil,panicUntil,nextJump;
    /// <summary>
    /// Holds slow factors keyed by the source's instance ID. FixedUpdate steps it once per physics
    /// step for the scaled dt, the animation time and the lost time.
    /// </summary>
    readonly RuntimeActorActionClock actionClock=new RuntimeActorActionClock();
    bool preparing,alerted; float attackInterval,telegraphDuration;MvpDifficultyProfile difficultyProfile;AlphaActorVisual alphaVisual;AlphaEnemyMotor alphaMotor;bool pistonLanding;SpriteRenderer weapon,warning,hostileMark; static Texture2D hostileTexture; static Sprite hostileSprite;
    public AlphaActorDefinition AlphaDefinition{get;private set;}
    public string CatalogId=>AlphaDefinition?.Id;
    public bool HostileToHeroes=>true;
    public AlphaBossController BossController{get;private set;}
    public AlphaEnemyBrain Brain{get;private set;}
    /// <summary>
    /// True while frozen or while the shared motor lock is active.
    /// </summary>
    public bool ActionFrozen=>Time.time<freezeUntil||Time.time<MotorLockedUntil;
    public void AttachBossController(AlphaBossController controller){BossController=controller;}
    public float ActionTimeScale=>actionClock.Factor;
    public void SetActionTimeScale(PrototypeActor source,float factor,float seconds){
        // The protection and team checks apply only when a Participant component exists. Without
        // one, any non-null source may set the factor.
        if(Participant!=null&&(PersonalCombatProtected||CombatTeams.SpawnProtected(this)||!CombatTeams.IsEnemy(source,this)))return;
        if(source)actionClock.Set(source.GetInstanceID(),factor,seconds,Time.time);
    }
    /// <summary>
    /// Moves every pending deadline later by the time the slowed clock lost, so cooldowns, windups
    /// and timers stretch in line with the slow. freezeUntil and MotorLockedUntil are not moved. A
    /// Leap's attackMotionUntil is also left alone, so it stays as computed from the jump's flight
    /// time.
    /// </summary>
    void CompensateActionDeadlines(float lost){
        if(lost<=0f)return;
        nextAttack+=lost;nextBurst+=lost;exposedUntil+=lost;gloatUntil+=lost;alertUntil+=lost;
        panicUntil+=lost;nextJump+=lost;if(definition!=null&&definition.Pattern!=EnemyAttackPattern.Leap)attackMotionUntil+=lost;
        nextPatrol+=lost;nextLootSearch+=lost;
    }
    public Vector2 AimDirection{get;private set;}=Vector2.left;
    /// <summary>
    /// Facing flips only when the horizontal part of the aim is above .01, so a straight up or down
    /// aim keeps the current facing.
    /// </summary>
    public void SetFacingAim(Vector2 aim){AimDirection=FreeAim.Normalize(aim,direction);if(Mathf.Abs(AimDirection.x)>.01f)direction=AimDirection.x>0?1:-1;}
    /// <summary>
    /// Clears the cached badge on subsystem registration, so a play session started without a
    /// domain reload builds a fresh texture instead of holding a destroyed one.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetHostileMark(){if(hostileSprite)Destroy(hostileSprite);if(hostileTexture)Destroy(hostileTexture);hostileSprite=null;hostileTexture=null;}
    static Sprite HostileBadge(){
        // Rows are written top to bottom, but texture row 0 is the bottom, so (4-y)*8 flips them
        // vertically. Cells marked '.' keep the default all-zero Color32 and draw transparent. The
        // two other characters map to the two fixed colours.
        if(hostileSprite)return hostileSprite;string[]rows={"000..000","0rr00rr0",".0rrrr0.","..0rr0..","...00..."};var pixels=new Color32[40];for(int y=0;y<5;y++)for(int x=0;x<8;x++)if(rows[y][x]!='.')pixels[(4-y)*8+x]=rows[y][x]=='r'?new Color32(211,66,58,255):new Color32(24,24,31,255);
        // Point filtering keeps the pixels hard. At 16 pixels per unit the 8x5 sprite is 0.5 by
        // 0.3125 world units.
        hostileTexture=new Texture2D(8,5,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp};hostileTexture.SetPixels32(pixels);hostileTexture.Apply(false,false);hostileSprite=Sprite.Create(hostileTexture,new Rect(0,0,8,5),Vector2.one*.5f,16);return hostileSprite;
    }
    /// <summary>
    /// Moves every stored world position by the origin shift delta. The navigator's cached route is
    /// in the old coordinates, so it is invalidated instead.
    /// </summary>
    public void OnFloatingOriginShift(Vector2 delta){
        lastSeen+=delta;patrolGoal+=delta;navigator?.Invalidate();Brain?.OnFloatingOriginShift(delta);alphaMotor?.OnFloatingOriginShift(delta);
        ShiftPortalAnchor060(delta);
    }
    GridEnemyNavigator navigator; Vector2 lastSeen,patrolGoal; float jumpFlightUntil;float nextPatrol;
    EnemyDefinition definition;Color BaseColor=>Shooter?new Color(.68f,.29f,.45f):new Color(.7f,.45f,.26f);
    public bool Shooter{get;private set;}
    public int Facing=>direction;
    /// <summary>
    /// Archetype-only enemies use humanoid items only for the four listed archetypes. Catalog
    /// enemies follow their definition's CanUseItems flag.
    /// </summary>
    public bool UsesHumanoidItems=>AlphaDefinition==null
        ?Archetype==EnemyArchetype.GuardBrawler||Archetype==EnemyArchetype.GuardShooter||Archetype==EnemyArchetype.CardboardCommando||Archetype==EnemyArchetype.AshNinja
        :AlphaDefinition.CanUseItems;
    public EnemyArchetype Archetype{get;private set;}
    public float ArmorRemaining{get;private set;}
    /// <summary>
    /// The caps match the starting values set in Initialize: 40 for ArmoredTurtle, 120 for Bruiser,
    /// or the catalog Armor. Every other archetype gets 0, and non-finite input leaves the armor
    /// unchanged.
    /// </summary>
    public void RestoreArmor(float value){
        if(!float.IsFinite(value))return;
        ArmorRemaining=AlphaDefinition!=null
            ?Mathf.Clamp(value,0f,AlphaDefinition.Armor)
            :Archetype==EnemyArchetype.ArmoredTurtle
            ?Mathf.Clamp(value,0f,40f)
            :Archetype==EnemyArchetype.Bruiser?Mathf.Clamp(value,0f,120f):0;
    }
    float attackMotionUntil,nextBurst,exposedUntil;int burstLeft;bool motionHit;
    /// <summary>
    /// This and FuseArmed dereference definition, so they hold only after Initialize has run.
    /// </summary>
    public bool IsLeaping=>Time.time<attackMotionUntil&&definition.Pattern==EnemyAttackPattern.Leap;
    public bool FuseArmed=>preparing&&definition.Pattern==EnemyAttackPattern.Fuse;
    public bool ArmorExposed=>Archetype==EnemyArchetype.Bruiser&&Time.time<exposedUntil;
    public bool IsGloating=>Alive&&Time.time<gloatUntil; GUIStyle gloatStyle; float nextLootSearch;RuntimeWeaponPickup lootGoal;
    /// <summary>
    /// (int)Archetype%4 picks the same slot from both parallel arrays, and session.Text chooses
    /// between the paired entries. The line is empty when there is no session.
    /// </summary>
    public string GloatLine=>session==null?"":session.Text(new[]{"Ещё монетку!","Пауза навсегда!","Пиксели закончились!","Где кнопка назад?"}[(int)Archetype%4],new[]{"Insert coin!","Permanent pause!","Out of pixels!","Where's undo?"}[(int)Archetype%4]);
    public string PickupQuip=>GetComponent<RuntimeBotQuip>()?.Line??"";
    /// <summary>
    /// Damage of 1000 or more skips only the spawn-protection test, which ParticipantFatalFall
    /// relies on. The other early exits still apply, and damage that is zero, negative or not
    /// finite is dropped.
    /// </summary>
    public override void TakeDamage(float damage){
        if(!Alive||PersonalCombatProtected||(damage<1000f&&CombatTeams.SpawnProtected(this))||Time.time<invulnerableUntil||damage<=0f||!float.IsFinite(damage))return;
        // A participant may absorb the whole hit before the boss filter or armor see it.
        if(Participant&&Participant.AbsorbDamage(damage))return;
        if(BossController)damage=BossController.FilterDamage(damage);
        // Armor takes as much of the hit as it has left but blocks only 65% of that share. For
        // example, 30 damage against 40 armor leaves 10 armor and deals 10.5 damage. 30 damage
        // against 10 armor deals 30-6.5=23.5. While ArmorExposed is true, armor is skipped
        // entirely.
        if(ArmorRemaining>0&&!ArmorExposed){float consumed=Mathf.Min(ArmorRemaining,damage);ArmorRemaining-=consumed;damage-=consumed*.65f;}
        // Any hit that passes the guards disarms a Fuse windup and holds off its next attempt for
        // 0.5 s.
        if(definition!=null&&definition.Pattern==EnemyAttackPattern.Fuse){preparing=false;nextAttack=Time.time+.5f;}
        base.TakeDamage(damage);
    }
    public void Initialize(PrototypeGameSession game,bool shooter=false){Initialize(game,shooter?EnemyArchetype.GuardShooter:EnemyArchetype.GuardBrawler);}
    /// <summary>
    /// AlphaDefinition is set before delegating because the archetype overload reads it to choose
    /// the enemy profile and the armor.
    /// </summary>
    public void Initialize(PrototypeGameSession game,AlphaActorDefinition profile){AlphaDefinition=profile;Initialize(game,profile.BaseArchetype);}
    public void Initialize(PrototypeGameSession game,EnemyArchetype archetype){
        // The catalog profile is used when present, otherwise the archetype table entry.
        Archetype=archetype;definition=AlphaDefinition?.EnemyProfile()??RuntimeEnemyArchetypes.Get(archetype);session=game;Shooter=definition.Shooter;Health=definition.Health;
        ArmorRemaining=AlphaDefinition==null?(archetype==EnemyArchetype.ArmoredTurtle?40:archetype==EnemyArchetype.Bruiser?120:0):AlphaDefinition.Armor;
        difficultyProfile=game.EffectiveDifficultyProfile;attackInterval=difficultyProfile.AttackInterval;
        // Guard archetypes use the difficulty's flat guard telegraph. All others scale their own
        // windup by the difficulty multiplier. FixedUpdate repeats this when the profile changes.
        telegraphDuration=archetype==EnemyArchetype.GuardBrawler||archetype==EnemyArchetype.GuardShooter?difficultyProfile.GuardTelegraph:definition.Windup*difficultyProfile.WindupMultiplier;
        // The helper motion component and every sprite renderer except the torso are removed. Each
        // is disabled first because Destroy only takes effect at the end of the frame.
        CreateBody(BaseColor,definition.Size.x,definition.Size.y);var helperMotion=GetComponent<PrototypeActorMotion>();if(helperMotion){helperMotion.enabled=false;Destroy(helperMotion);}
        foreach(var oldRenderer in GetComponentsInChildren<SpriteRenderer>())if(oldRenderer!=torso){oldRenderer.enabled=false;Destroy(oldRenderer.gameObject);}
        torso.transform.localScale=Vector3.one;torso.transform.localPosition=Vector3.zero;torso.sprite=EnemySpriteVisuals.Body(Archetype,0,0);torso.color=Color.white;
        // The sorting orders (weapon 7, hostile mark 11, warning 12) keep the warning drawn above
        // the mark and the weapon drawn under both.
        var w=new GameObject("Pixel guard weapon");w.transform.SetParent(transform,false);weapon=w.AddComponent<SpriteRenderer>();weapon.sprite=EnemySpriteVisuals.Weapon(Archetype);weapon.sortingOrder=7;
        var note=new GameObject("Attack warning");note.transform.SetParent(transform,false);warning=note.AddComponent<SpriteRenderer>();warning.sprite=CombatPixelArt.Warning();warning.sortingOrder=12;warning.enabled=false;
        var mark=new GameObject("Hostile chevron");mark.transform.SetParent(transform,false);mark.transform.localPosition=Vector2.up*(definition.Size.y*.5f+.2f);hostileMark=mark.AddComponent<SpriteRenderer>();hostileMark.sprite=HostileBadge();hostileMark.sortingOrder=11;
        // The first attack waits one full telegraph. The patrol goal starts 5 units to the left,
        // matching the initial facing. The navigator is sized to the body.
        nextAttack=Time.time+telegraphDuration;navigator=new GridEnemyNavigator(game.World,definition.Size);patrolGoal=Body.position+Vector2.left*5;nextPatrol=Time.time+2.5f;
        // Only catalog definitions add the visual, motor and brain. Brain can still be null when
        // TryAttach declines.
        if(AlphaDefinition!=null){alphaVisual=gameObject.AddComponent<AlphaActorVisual>();alphaVisual.Initialize(AlphaDefinition,torso,weapon);alphaMotor=gameObject.AddComponent<AlphaEnemyMotor>();alphaMotor.Initialize(this,AlphaDefinition);Brain=AlphaEnemyBrain.TryAttach(game,this,AlphaDefinition);}
                RuntimeBotVoiceActivity.Attach(game,this);
    }
    /// <summary>
    /// Draws from the deadlines set in FixedUpdate. Portal monsters return after drawing
    /// themselves.
    /// </summary>
    void LateUpdate(){
        if(!Alive||!torso||!Body)return;
        if(PresentPortal060())return;
        bool frozen=Time.time<freezeUntil;bool reloading=RuntimeWeaponPickup.GetStatus(this).Reloading||(Brain&&Brain.enabled&&Brain.NativeReloading);bool native=Brain&&Brain.enabled&&!frozen&&Time.time>=MotorLockedUntil&&Time.time>=gloatUntil&&Time.time>=panicUntil;
        // Pose priority runs: 8 motor-locked, 5 exposed or reloading, 7 attack motion, 2
        // telegraph, 3 gloat, 4 panic, 6 vertical speed above 2, 1 horizontal speed above .25, 0
        // idle. The frame is the AnimationTime in 0.065 s steps masked to 0..7. For example, 0.5 s
        // gives 7, and 0.52 s gives 8&7=0. A frozen enemy holds frame 0 and is tinted cyan.
        int pose=Time.time<MotorLockedUntil?8:ArmorExposed||reloading?5:Time.time<attackMotionUntil?7:preparing?2:Time.time<gloatUntil?3:Time.time<panicUntil?4:Mathf.Abs(Body.linearVelocity.y)>2?6:Mathf.Abs(Body.linearVelocity.x)>.25f?1:0;int frame=frozen?0:Mathf.FloorToInt(actionClock.AnimationTime/.065f)&7;torso.sprite=EnemySpriteVisuals.Body(Archetype,pose,frame);torso.flipX=direction<0;torso.color=frozen?new Color(.5f,.9f,1):ArmorExposed?new Color(1,.7f,.65f):Color.white;
        // The anchor's x is mirrored by facing. A shooter's weapon follows the aim angle, minus
        // 180 when facing left because the sprite is already flipped: aiming (-1,0) gives
        // 180-180=0. A melee weapon is raised to ±60 degrees while telegraphing and rests at ∓20
        // otherwise.
        weapon.flipX=direction<0;weapon.color=torso.color;var anchor=EnemySpriteVisuals.WeaponAnchor(Archetype);weapon.transform.localPosition=new Vector3(direction*anchor.x,anchor.y+(pose==2?.12f:0),0);weapon.transform.localRotation=Quaternion.Euler(0,0,Shooter?Mathf.Atan2(AimDirection.y,AimDirection.x)*Mathf.Rad2Deg-(direction<0?180:0):(pose==2?direction*60:direction*-20));
        // The warning shows for a windup, a reload or a brain telegraph pose, and is cyan while
        // reloading. The hostile mark sits in the same spot, so it hides whenever the warning
        // shows.
        warning.enabled=(preparing||reloading||(native&&Brain.AnimationPose=="telegraph"))&&!frozen;warning.color=reloading?Color.cyan:Color.white;warning.transform.localPosition=Vector3.up*(definition.Size.y*.5f+.2f);hostileMark.enabled=!warning.enabled;
        // A boss pose wins, then the brain's pose when it is driving. Otherwise the numeric pose
        // is mapped, and poses 0, 4, 5 and 6 all become "idle".
        if(alphaVisual)alphaVisual.Show(BossController?BossController.Pose:native?Brain.AnimationPose:pose==8?"hit":pose==7?"attack":pose==3?"gloat":pose==2?"telegraph":pose==1?"run":"idle",direction,AimDirection,Shooter||BossController!=null,actionClock.AnimationTime);
    }
    public void Freeze(float seconds){
        if(Participant&&(PersonalCombatProtected||CombatTeams.SpawnProtected(this)))return;
        // Keeps the later of the two freeze deadlines and cancels any windup, burst or attack
        // motion. For example, Freeze(2) at t=10 with a 0.8 s telegraph gives freezeUntil 12 and
        // nextAttack 12.8.
        freezeUntil=Mathf.Max(freezeUntil,Time.time+seconds);preparing=false;burstLeft=0;attackMotionUntil=0;nextAttack=freezeUntil+telegraphDuration;
    }
    public void Gloat(Vector2 point){
        // Gloating needs the point within 12 units and in line of sight, and no detectable hero
        // nearby.
        if(!Alive||Vector2.Distance(point,transform.position)>=12f||!HasLineOfSight(point))return;
        var nearest=session==null?null:session.NearestHero(transform.position);
        if(nearest&&CanDetect(nearest))return;
        // This counts the other enemies already gloating. Stopping at two caps simultaneous
        // gloaters at two.
        int gloaters=0;foreach(var item in PrototypeActor.All)if(item is PrototypeEnemy other&&other!=this&&other.IsGloating)gloaters++;
        if(gloaters>=2)return;
        gloatUntil=Time.time+1.1f;preparing=false;burstLeft=0;
        // A scripted speech line is tried first, with a generic victory quip as the fallback.
        if(!RuntimeActorSpeech.TrySay(this,"gloat"))RuntimeBotQuip.Request(this,BotFaction.Hostile,BotQuipContext.Victory,session.Russian);
        session?.PlaySfx("gloat");
    }
    void OnGUI(){
        // The bubble is skipped while mounted or while a pickup quip is showing, so the two lines
        // never overlap.
        if(!IsGloating||!Camera.main||MountedEquipment||!string.IsNullOrEmpty(PickupQuip))return;
        Vector3 point=Camera.main.WorldToScreenPoint(transform.position+Vector3.up*(definition.Size.y*.5f+.5f));
        // Points behind the camera (z<=0) or off screen are not drawn.
        if(point.z<=0||point.x<0||point.x>Screen.width||point.y<0||point.y>Screen.height)return;
        if(gloatStyle==null)gloatStyle=new GUIStyle(GUI.skin.box){alignment=TextAnchor.MiddleCenter,fontStyle=FontStyle.Bold};
        // Text scales with screen height, clamped between 1x and 2x: 360 px gives 12 pt and 720 px
        // or more gives 24 pt. The padding scales the same way.
        float scale=Mathf.Clamp(Screen.height/360f,1,2);gloatStyle.fontSize=Mathf.RoundToInt(12*scale);string text=GloatLine;Vector2 size=gloatStyle.CalcSize(new GUIContent(text))+new Vector2(12,6)*scale;
        // GUI y runs downward, so the screen point is flipped, and the box is placed with its
        // bottom edge at the point.
        GUI.Box(new Rect(point.x-size.x*.5f,Screen.height-point.y-size.y,size.x,size.y),text,gloatStyle);
    }
    public void ReactToExplosion(Vector2 point,float radius){
        // Enemies up to 5 units beyond the blast radius still react.
        if(!Alive||Vector2.Distance(point,transform.position)>radius+5)return;
        panicUntil=Time.time+.65f;preparing=false;
        if(!RuntimeActorSpeech.TrySay(this,"panic"))RuntimeBotQuip.Request(this,BotFaction.Hostile,BotQuipContext.Retreat,session.Russian);
        // Faces away from the blast. Panic movement in FixedUpdate then runs in this direction.
        direction=transform.position.x>=point.x?1:-1;
    }
    /// <summary>
    /// Casts from slightly above centre. Triggers, this enemy's own body, any actor, and this
    /// enemy's own mounted wearable equipment do not block sight. Any other solid hit does.
    /// </summary>
    public bool HasLineOfSight(Vector2 point){
        Vector2 origin=(Vector2)transform.position+Vector2.up*.12f;var delta=point-origin;
        foreach(var hit in Physics2D.RaycastAll(origin,delta.normalized,delta.magnitude))if(!hit.collider.isTrigger&&hit.collider.attachedRigidbody!=Body) {
            var shield=hit.collider.GetComponentInParent<RuntimeSharedEquipment>();if(!shield||shield!=MountedEquipment||!shield.Profile.Wearable)if(hit.collider.GetComponentInParent<PrototypeActor>()==null)return false;
        }
        return true;
    }
    /// <summary>
    /// 196 is 14 squared, so detection reaches 14 units. Hidden or dead heroes are never detected.
    /// </summary>
    public bool CanDetect(PrototypeHeroController hero)=>hero!=null&&hero.Alive&&!hero.Hidden&&((Vector2)(hero.transform.position-transform.position)).sqrMagnitude<196f&&HasLineOfSight(hero.transform.position);
    /// <summary>
    /// Counts as grounded when any contact normal points up more than .55, roughly slopes under 57
    /// degrees. Only the first 8 contacts fill the buffer.
    /// </summary>
    bool Grounded(){int c=Body.GetContacts(contacts);for(int i=0;i<c;i++)if(contacts[i].normal.y>.55f)return true;return false;}
    readonly ContactPoint2D[] contacts=new ContactPoint2D[8];
    /// <summary>
    /// Returns true for any solid collider along the ray that is neither this body nor part of an
    /// actor.
    /// </summary>
    bool TerrainAt(Vector2 point,Vector2 ray,float distance)
    {
        foreach(var hit in Physics2D.RaycastAll(point,ray,distance))
            if(!hit.collider.isTrigger&&hit.collider.attachedRigidbody!=Body&&hit.collider.GetComponentInParent<PrototypeActor>()==null)return true;
        return false;
    }
    /// <summary>
    /// Speed is scaled by the action clock before anything else, and the motor lock stops all
    /// steering.
    /// </summary>
    void Move(float speed,bool chase){
        speed*=ActionTimeScale;
        if(Time.time<MotorLockedUntil)return;
        bool grounded=Grounded();Vector2 position=Body.position;
        // wall probes .65 ahead just below centre. hole is true when ground is found within 1.5
        // below a point .65 ahead.
        bool wall=TerrainAt(position+Vector2.down*.22f,Vector2.right*direction,.65f);
        bool hole=TerrainAt(position+new Vector2(direction*.65f,-.4f),Vector2.down,1.5f);
        // At a wall, or with no ground ahead, a chasing melee enemy jumps (3.2 sideways, 12 up) at
        // most once per second. A patrolling one turns around. Either way the walking speed drops
        // to 0 for this step.
        if(grounded&&(wall||!hole)){if(chase&&!Shooter&&Time.time>=nextJump){Body.linearVelocity=new Vector2(direction*3.2f,12);nextJump=Time.time+1;return;}if(!chase)direction=-direction;speed=0;}
        // Horizontal speed changes by at most 45 units/s² times the action scale. At a 0.02 s
        // fixed step that is 0.9 per step.
        Body.linearVelocity=new Vector2(Mathf.MoveTowards(Body.linearVelocity.x,direction*speed,45*Time.fixedDeltaTime*ActionTimeScale),Body.linearVelocity.y);
    }
    void Navigate(Vector2 goal,float speed)
    {
        speed*=ActionTimeScale;
        // Stationary, motor-locked or still in the short post-launch window, so nothing is steered
        // and the launch velocity is kept.
        if(definition.Stationary||Time.time<MotorLockedUntil||Time.time<jumpFlightUntil)return;
        // The catalog motor gets first claim and returns true when it handled the move.
        if(alphaMotor&&alphaMotor.Navigate(goal,speed))return;
        bool grounded=Grounded();
        if(navigator.Next(Body.position,goal,grounded,out var step))
        {
            var delta=step.Target.x-Body.position.x;direction=delta>=0?1:-1;
            if(step.Jump&&grounded&&Time.time>=nextJump)
            {
                float approach=step.Start.x-Body.position.x;
                // Before a jump step, the body is walked to within .12 of the step's start at up
                // to 2 units/s, using 10 times the offset.
                if(Mathf.Abs(approach)>.12f){Body.linearVelocity=new Vector2(Mathf.Clamp(approach*10f,-2f,2f),Body.linearVelocity.y);return;}
                // Launch uses the step's precomputed velocity. jumpFlightUntil blocks steering for
                // 0.2 s so the next Navigate call does not overwrite it, and ReachedStep advances
                // the route.
                Body.linearVelocity=step.Launch;nextJump=Time.time+.28f;jumpFlightUntil=Time.time+.2f;navigator.ReachedStep();return;
            }
            // Ground steering targets 8 times the offset, clamped to speed. For example, .1 left
            // at speed 3 gives -0.8.
            if(grounded)Body.linearVelocity=new Vector2(Mathf.MoveTowards(Body.linearVelocity.x,Mathf.Clamp(delta*8,-speed,speed),55*Time.fixedDeltaTime*ActionTimeScale),Body.linearVelocity.y);
            return;
        }
        // With no route, the enemy falls back to slow edge-aware walking, turning at walls and
        // drops.
        if(grounded)Move(.9f,false);
    }
    void Patrol()
    {
        if(definition.Stationary){Move(0,false);return;}
        // The patrol direction reverses every 2.5 s or on reaching within .6 of the goal, and a
        // new goal is set 5 units ahead.
        if(Time.time>=nextPatrol||Vector2.Distance(Body.position,patrolGoal)<.6f)
        {direction=-direction;patrolGoal=Body.position+Vector2.right*direction*5;nextPatrol=Time.time+2.5f;}
        Navigate(patrolGoal,definition.Speed*.7f);
    }
    void OnDestroy(){navigator?.Dispose();}
    void FixedUpdate(){
        if(session==null||!session.Playing||!Alive)return;
        // dt is the clock-scaled step. LostTime is applied to the deadlines right away so every
        // timer checked below is already shifted.
        float dt=actionClock.Step(Time.time,Time.fixedDeltaTime,Time.time<freezeUntil);CompensateActionDeadlines(actionClock.LostTime);
        // The profile is compared by reference. On a change, the interval and telegraph are
        // recomputed, but an already scheduled nextAttack keeps its time.
        var profile=session.EffectiveDifficultyProfile;if(!ReferenceEquals(profile,difficultyProfile)){difficultyProfile=profile;attackInterval=profile.AttackInterval;telegraphDuration=Archetype==EnemyArchetype.GuardBrawler||Archetype==EnemyArchetype.GuardShooter?profile.GuardTelegraph:definition.Windup*profile.WindupMultiplier;}
        // Below y -6 the enemy is treated as fallen out of the world and dies.
        if(transform.position.y<-6f){Die();return;}
        // A participant drives this actor entirely, so none of the AI below runs.
        if(Participant){Participant.Tick();return;}
        if(TickPortal060(dt))return;
        if(BossController){
            // While frozen or locked the boss stops horizontally. It also stops vertically when
            // gravityScale is 0, so a floating boss holds still instead of drifting.
            bool locked=Time.time<freezeUntil||Time.time<MotorLockedUntil;BossController.Tick(dt,locked);AimDirection=BossController.AimDirection;if(Mathf.Abs(AimDirection.x)>.01f)direction=AimDirection.x>0?1:-1;if(locked)Body.linearVelocity=new Vector2(0,Body.gravityScale==0?0:Body.linearVelocity.y);return;
        }
        if(Time.time<freezeUntil){
            // Releases the mounted equipment's input so it does not keep acting during the freeze.
            if(MountedEquipment)MountedEquipment.SetInput(this,0,false,false);
            Body.linearVelocity=new Vector2(0,Body.linearVelocity.y);torso.color=Color.cyan;return;
        }
        if(Time.time<MotorLockedUntil)return;
        if(ArmorExposed){Move(0,false);return;}
        // When the shared equipment AI handled this step, the rest is skipped, except for a
        // mounted wearable, which lets the normal AI below keep running.
        if((MountedEquipment||UsesHumanoidItems)&&RuntimeSharedEquipment.UpdateAI(this,session.NearestHero(transform.position),true)&&(!MountedEquipment||!MountedEquipment.Profile.Wearable))return;
        // A hero coming into view ends the gloat at once. Otherwise the enemy stands still, tinted
        // yellow.
        if(Time.time<gloatUntil){var witnessed=session.NearestHero(transform.position);if(witnessed&&CanDetect(witnessed))gloatUntil=0;else{Move(0,false);torso.color=Color.yellow;return;}}
        // Runs at 3.5 in the direction set by ReactToExplosion and turns at walls. A stationary
        // enemy stays put.
        if(Time.time<panicUntil){Move(definition.Stationary?0:3.5f,false);torso.color=new Color(1,.8f,.3f);return;}
        if(Brain&&Brain.enabled){Brain.Tick(dt);SetFacingAim(Brain.AimDirection);return;}
        // During Charge or Dash the horizontal speed (7 or 11) is reapplied every step. Other
        // patterns simply wait out the motion window. The tint is reset only once no motion is
        // running.
        if(Time.time<attackMotionUntil){if(definition.Pattern==EnemyAttackPattern.Charge||definition.Pattern==EnemyAttackPattern.Dash)Body.linearVelocity=new Vector2(direction*(definition.Pattern==EnemyAttackPattern.Dash?11:7)*ActionTimeScale,Body.linearVelocity.y);return;}torso.color=BaseColor;
        var target=session.NearestHero(transform.position);
        RuntimeAIItemDecisions.DropExhausted(this);
        if(UsesHumanoidItems&&!MountedEquipment){
            // Upgrades are searched once per BotPlanning interval, and the target is passed in
            // only when it can be detected.
            if(Time.time>=nextLootSearch){lootGoal=RuntimeAIItemDecisions.ChooseUpgrade(this,target&&CanDetect(target)?target:null,session.World,(int)session.Difficulty,session.EffectiveDifficultyProfile,null);nextLootSearch=Time.time+difficultyProfile.BotPlanning;}
            // A usable, unowned, reachable pickup is claimed when TryClaim succeeds. While the
            // claim fails, the enemy walks toward it and skips combat for this step.
            if(lootGoal&&!lootGoal.Owner&&RuntimeAIItemDecisions.HasAmmo(lootGoal)&&RuntimeAIItemDecisions.WalkableTo(this,lootGoal,session.World)){if(lootGoal.TryClaim(this)){RuntimeBotQuip.Request(this,BotFaction.Hostile,BotQuipContext.WeaponAcquired,session.Russian);lootGoal=null;}else{Navigate(lootGoal.transform.position,definition.Speed);return;}}
        }
        // With no hero, an alerted enemy heads for the last seen position until alertUntil, then
        // patrols.
        if(target==null){preparing=false;burstLeft=0;if(alerted&&Time.time<alertUntil)Navigate(lastSeen,definition.Speed);else Patrol();return;}
        var delta=(Vector2)(target.transform.position-transform.position);
        if(!CanDetect(target)){preparing=false;burstLeft=0;
            // After losing sight, the 2 s alert window keeps the chase toward lastSeen going. Once
            // it expires the alert flag clears.
            if(Time.time>alertUntil){alerted=false;Patrol();}else Navigate(lastSeen,definition.Speed);return;}
        // Each sighting refreshes the 2 s alert window and the last seen position.
        direction=delta.x>=0?1:-1;AimDirection=FreeAim.Normalize(delta,direction);alertUntil=Time.time+2;lastSeen=target.Body.position;
        if(RuntimeWeaponPickup.HeldBy(this)){
            // Holding a picked-up weapon, the enemy closes in beyond 7 units and otherwise holds
            // position.
            if(delta.magnitude>7)Navigate(lastSeen,definition.Speed);else if(Grounded())Move(0,true);
            if(!alerted){alerted=true;nextAttack=Time.time+telegraphDuration;preparing=true;}
            if(Time.time<nextAttack)return;preparing=false;
            // After a successful shot, the wait is the largest of the difficulty pause, the gun's
            // interval and the reload time left. For example, a pause of .5, an interval of .2 and
            // a reload ending 1.3 s from now give 1.3.
            if(RuntimeWeaponPickup.Fire(this,AimDirection)){var gun=RuntimeWeaponPickup.HeldBy(this);nextAttack=Time.time+Mathf.Max(difficultyProfile.HeldShotPause,gun?Mathf.Max(gun.State.Interval,gun.State.ReloadUntil-Time.time):0);}
            return;
        }
        // The first sighting starts a windup that lasts one telegraph.
        if(!alerted){alerted=true;nextAttack=Time.time+telegraphDuration;preparing=true;}
        // Queued burst shots fire every .13 s times the recovery multiplier, separate from the
        // windup cycle.
        if(burstLeft>0&&Time.time>=nextBurst){Shoot(target);burstLeft--;nextBurst=Time.time+.13f*difficultyProfile.RecoveryMultiplier;}
        bool inRange=delta.magnitude<definition.Range;
        // Stand-off distance is 6 for shooters, 1 for melee and 85% of range otherwise. A height
        // difference over 1 also sends the enemy moving.
        if(delta.magnitude>(Shooter?6:definition.Pattern==EnemyAttackPattern.Melee?1:definition.Range*.85f)||Mathf.Abs(delta.y)>1)Navigate(lastSeen,definition.Speed);
        else if(Time.time>=jumpFlightUntil&&Grounded())Move(0,true);
        if(!inRange){preparing=false;burstLeft=0;return;}
        // This is a two-stage timer. First nextAttack acts as the cooldown. Once it has passed, a
        // windup starts and nextAttack becomes the strike time. For example, a cooldown ending at
        // 5 with a 0.6 telegraph gives a strike at 5.6, and the next windup can begin at 5.6 plus
        // attackInterval.
        if(!preparing){if(Time.time<nextAttack)return;preparing=true;nextAttack=Time.time+telegraphDuration;}
        // The body is tinted 70% toward white during the windup.
        torso.color=Color.Lerp(BaseColor,Color.white,.7f);if(Time.time<nextAttack)return;
        preparing=false;nextAttack=Time.time+attackInterval;ExecuteAttack(target,delta);
    }
    void Shoot(PrototypeHeroController target){
        // Aim is recomputed from a point .1 above centre. The muzzle is offset by half the larger
        // body dimension plus .12.
        AimDirection=FreeAim.Normalize(target.Body.position-(Body.position+Vector2.up*.1f),direction);
        var muzzle=FreeAim.Muzzle(Body.position,AimDirection,Mathf.Max(definition.Size.x,definition.Size.y)*.5f+.12f);
        if(alphaVisual)muzzle=alphaVisual.Muzzle(muzzle);
        PrototypeCombatVisuals.Flash(muzzle,.3f,new Color(1,.65f,.3f),.07f);session.PlaySfx("enemy_shoot");bool fireball=definition.Pattern==EnemyAttackPattern.Fireball;
        if(AlphaDefinition?.Ability==AlphaAbility.Shotgun){
            // Five pellets with i from -2 to 2 fan out at i×2.1 spread and speed 22.
            for(int i=-2;i<=2;i++)PrototypeProjectile.Launch(session.World,this,muzzle,AimDirection*22+FreeAim.Spread(AimDirection,i*2.1f),new Color(1,.65f,.35f),1,.28f,false,false,0);
            // The shotgun sets its own cooldown, replacing the one the caller set just before
            // ExecuteAttack.
            nextAttack=Time.time+1.15f*difficultyProfile.RecoveryMultiplier;attackMotionUntil=Time.time+.2f;session.EmitOnlineAudio(Online.OnlineAudioKind.Shot,this,6);return;
        }
        PrototypeProjectile.Launch(session.World,this,muzzle,AimDirection*(fireball?11:22),fireball?new Color(1,.5f,.12f):new Color(1,.25f,.3f),1,fireball?1.2f:.8f,false,false,0);session.EmitOnlineAudio(Online.OnlineAudioKind.Shot,this,6);
    }
    void ExecuteAttack(PrototypeHeroController target,Vector2 delta){
        // Beyond 1.5 units, the stone is thrown with an upward component and the normal pattern is
        // skipped.
        if(AlphaDefinition?.Ability==AlphaAbility.ClubStone&&delta.magnitude>1.5f){PrototypeProjectile.Launch(session.World,this,FreeAim.Muzzle(Body.position,AimDirection,.62f),AimDirection*9+Vector2.up*3,new Color(.65f,.55f,.4f),1,.9f,true,false,0);attackMotionUntil=Time.time+.2f;return;}
        // Cable and PistonJump only add their effect and then fall through to the pattern switch.
        // ColumnSlam ends the attack.
        if(AlphaDefinition?.Ability==AlphaAbility.Cable)AlphaCableTrap.Create(session,this,Body.position+Vector2.down*(definition.Size.y*.5f));
        if(AlphaDefinition?.Ability==AlphaAbility.PistonJump)pistonLanding=true;
        if(AlphaDefinition?.Ability==AlphaAbility.ColumnSlam){exposedUntil=Time.time+1.2f*difficultyProfile.RecoveryMultiplier;session.World.Explode(Body.position+new Vector2(direction*.9f,-definition.Size.y*.5f),1.4f,2.4f,55,6,this);return;}
        switch(definition.Pattern)
        {
            case EnemyAttackPattern.Heavy:
                // Heavy overrides the caller's cooldown and opens a window in which armor is
                // skipped.
                exposedUntil=Time.time+1.15f*difficultyProfile.RecoveryMultiplier;nextAttack=Time.time+1.65f*difficultyProfile.RecoveryMultiplier;
                // Within 2.8 units and on the ground it slams. Otherwise two parallel bolts are
                // fired, offset ±.12 across the aim.
                if(delta.magnitude<2.8f&&Grounded()){session.World.Explode(Body.position+Vector2.down*(definition.Size.y*.5f),1.6f,2.7f,60,5,this);PrototypeCombatVisuals.PixelBurst(Body.position+Vector2.down,Color.red,14,6f);}
                else
                {
                    AimDirection=FreeAim.Normalize(delta,direction);var heavyMuzzle=FreeAim.Muzzle(Body.position,AimDirection,definition.Size.y*.5f+.15f);var heavySide=new Vector2(-AimDirection.y,AimDirection.x);
                    foreach(float side in new float[]{-.12f,.12f})PrototypeProjectile.Launch(session.World,this,heavyMuzzle+heavySide*side,AimDirection*13,new Color(1,.45f,.12f),35,1.4f,false,false,.85f);session.EmitOnlineAudio(Online.OnlineAudioKind.Shot,this,6);session.PlaySfx("enemy_shoot");
                }
                break;
            case EnemyAttackPattern.Shot:
            case EnemyAttackPattern.Fireball:Shoot(target);break;
            // Fires one shot now and queues two more. The cooldown is lengthened by .35 times the
            // recovery multiplier.
            case EnemyAttackPattern.Burst:Shoot(target);burstLeft=2;nextBurst=Time.time+.13f*difficultyProfile.RecoveryMultiplier;nextAttack=Time.time+attackInterval+.35f*difficultyProfile.RecoveryMultiplier;break;
            case EnemyAttackPattern.Fuse:
                // The position is recorded before Die runs, and the blast is centred there.
                Vector2 at=Body.position;Die();session.World.Explode(at,2.3f,3.2f,120,7);break;
            case EnemyAttackPattern.Leap:
                // Flight time is 2v/g. With gravity -9.81 that is 20/9.81≈2.04 s, so a target 6
                // units away gets 6/2.04≈2.94 horizontal speed, clamped to ±10. Max(1,…) keeps the
                // divisor at least 1. motionHit is reset so the leap can land one contact hit.
                if(Grounded()){float jumpVelocity=10;float flight=2*jumpVelocity/Mathf.Max(1,-Physics2D.gravity.y);Body.linearVelocity=new Vector2(Mathf.Clamp(delta.x/flight,-10,10),jumpVelocity);attackMotionUntil=Time.time+flight+.14f;motionHit=false;}
                break;
            case EnemyAttackPattern.Charge:
            case EnemyAttackPattern.Dash:
                Body.linearVelocity=new Vector2(direction*(definition.Pattern==EnemyAttackPattern.Dash?11:7),Body.linearVelocity.y);
                attackMotionUntil=Time.time+.32f;motionHit=false;break;
            default:
                // Plain melee connects only within 1.5 units.
                if(delta.magnitude<1.5f)target.TakeHit(1,new Vector2(direction*5,3));break;
        }
    }
    void OnCollisionEnter2D(Collision2D collision){TryMotionHit(collision);}
    void OnCollisionStay2D(Collision2D collision){TryMotionHit(collision);}
    /// <summary>
    /// Called on both collision enter and stay, so contact during a motion window counts even when
    /// it began earlier.
    /// </summary>
    void TryMotionHit(Collision2D collision){
        if(Participant)return;
        // Portal monsters consume the callback in their own contact handler.
        if(PortalContact060(collision))return;
        if(pistonLanding&&Alive&&Time.time>=freezeUntil)
            for(int index=0;index<collision.contactCount;index++)
                if(collision.GetContact(index).normal.y>.6f){pistonLanding=false;exposedUntil=Time.time+1*difficultyProfile.RecoveryMultiplier;session.World.Explode(Body.position+Vector2.down*(definition.Size.y*.5f),1.2f,2,45,5,this);break;}
        // Only one hit per motion window, cleared again by Leap, Charge or Dash.
        if(!Alive||motionHit||Time.time>=attackMotionUntil||Time.time<freezeUntil)return;
        var hero=collision.collider.GetComponentInParent<PrototypeHeroController>();if(hero==null||!hero.Alive)return;
        motionHit=true;hero.TakeHit(1,new Vector2(direction*5,3));
    }
    protected override void Die(){
        // The Alive check makes repeated calls do nothing, for example when Fuse calls Die itself.
        if(!Alive)return;
        // NotifyDeath's result decides below whether the session is told about the defeat.
        bool replicatedSoloelName=CombatTeams.NotifyDeath(this,LastDamageSource);
        // Alive is cleared only after the drop and the audio, and before the boss is notified.
        RuntimeWeaponPickup.DropOnDeath(this);GetComponentInParent<PrototypeGameSession>()?.EmitOnlineAudio(Online.OnlineAudioKind.Death,this);Alive=false;
        if(BossController)BossController.NotifyDefeated();if(hostileMark)hostileMark.enabled=false;
        PortalDeathPose060();PrototypeCombatVisuals.Corpse(this);PrototypeCombatVisuals.PixelBurst(transform.position,new Color(1,.65f,.35f),10,6f);
        // Bosses report through their controller instead of EnemyDefeated.
        if(session!=null&&!BossController&&!replicatedSoloelName)session.EnemyDefeated(this);
        Destroy(gameObject);
    }
    /// <summary>
    /// Looked up with GetComponent on every access.
    /// </summary>
    public RuntimePlayableInvader Participant=>GetComponent<RuntimePlayableInvader>();
    static Texture2D participantBadgeTexture;static Sprite participantBadgeSprite;
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetParticipantBadge(){if(participantBadgeSprite)Destroy(participantBadgeSprite);if(participantBadgeTexture)Destroy(participantBadgeTexture);participantBadgeSprite=null;participantBadgeTexture=null;}
    /// <summary>
    /// Replaces the hostile mark's sprite. Its pixels are white, so the given colour comes through
    /// unchanged as the tint.
    /// </summary>
    public void SetParticipantBadge(Color color){
        if(!hostileMark)return;
        if(!participantBadgeSprite){
            string[]rows={"00....00",".00..00.","..0000..","...00..."};var pixels=new Color32[32];
            for(int y=0;y<4;y++)for(int x=0;x<8;x++)if(rows[y][x]=='0')pixels[(3-y)*8+x]=new Color32(255,255,255,255);
            // Apply with makeNoLongerReadable true frees the CPU copy once the texture is
            // uploaded.
            participantBadgeTexture=new Texture2D(8,4,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp};participantBadgeTexture.SetPixels32(pixels);participantBadgeTexture.Apply(false,true);
            participantBadgeSprite=Sprite.Create(participantBadgeTexture,new Rect(0,0,8,4),Vector2.one*.5f,16);
        }
        hostileMark.sprite=participantBadgeSprite;hostileMark.color=color;
    }
    float participantDamageMultiplier=1f;
    /// <summary>
    /// With dedicated online authority, the participant multiplier is ignored.
    /// </summary>
    public float WorldDamageMultiplier=>session && session.DedicatedOnlineProfileAuthority ? 1f : participantDamageMultiplier;
    /// <summary>
    /// Non-finite or non-positive values reset the multiplier to 1.
    /// </summary>
    public void SetParticipantDamageMultiplier(float multiplier){participantDamageMultiplier=float.IsFinite(multiplier)&&multiplier>0?multiplier:1;}
    public bool ParticipantGrounded=>Grounded();
    /// <summary>
    /// Extends invulnerability but never shortens it.
    /// </summary>
    public void GrantParticipantProtection(float seconds){if(float.IsFinite(seconds)&&seconds>0)invulnerableUntil=Mathf.Max(invulnerableUntil,Time.time+seconds);}
    /// <summary>
    /// Clears invulnerability, then deals 1000 damage, which passes TakeDamage's spawn-protection
    /// check.
    /// </summary>
    public void ParticipantFatalFall(){GetComponent<RuntimePersonalPauseShield>()?.Cancel();invulnerableUntil=0;TakeDamage(1000);}
    public void FireParticipantPrimary(Vector2 aim){
        // A short attack-motion window is opened for the pose, and the shot profile is looked up
        // by catalog ID.
        aim=FreeAim.Normalize(aim,Facing);SetFacingAim(aim);attackMotionUntil=Time.time+.12f;var shot=AlphaOrdinaryProfiles.Get(CatalogId);
        // A melee profile swings at most 2.2 units, or the definition's range if shorter.
        if(!shot.NativeRanged){ParticipantMelee(aim,Mathf.Min(2.2f,definition.Range),shot.NativeDamage,null);return;}
        int count=shot.NativeProjectiles;
        var muzzle=FreeAim.Muzzle(Body.position,aim,Mathf.Max(definition.Size.x,definition.Size.y)*.5f+.12f);
        if(alphaVisual)muzzle=alphaVisual.Muzzle(muzzle);
        float speed=shot.NativeAction=="sniper"?32:19;float spread=shot.NativeAction=="shotgun"?2.1f:1.3f;
        // Projectiles fan out symmetrically: (i-(count-1)/2)×spread. For example, 3 shots at 1.3
        // spread give -1.3, 0 and +1.3.
        for(int i=0;i<count;i++)PrototypeProjectile.Launch(session.World,this,muzzle,aim*speed+FreeAim.Spread(aim,(i-(count-1)*.5f)*spread),Color.red,shot.DamagePerProjectile,shot.NativeAction=="shotgun"?.35f:1.4f,false,false,0);
        session.EmitOnlineAudio(Online.OnlineAudioKind.Shot,this,6);session.PlaySfx("enemy_shoot");session.ItemWeaponFired(this,muzzle,aim,.45f);
    }
    bool ParticipantClearPath(Vector2 point,RuntimeSharedEquipment intendedEquipment){
        // Points closer than .02 count as clear.
        var origin=Body.position+Vector2.up*.12f;var delta=point-origin;float distance=delta.magnitude;if(distance<.02f)return true;
        // The ray stops .025 short so the target's own surface does not block it. The intended
        // equipment, this enemy's own mounted wearable, and actors are all ignored.
        foreach(var hit in Physics2D.RaycastAll(origin,delta/distance,Mathf.Max(0,distance-.025f)))
            if(hit.collider&&!hit.collider.isTrigger&&hit.rigidbody!=Body){
                var equipment=hit.collider.GetComponentInParent<RuntimeSharedEquipment>();
                if(!equipment||(equipment!=intendedEquipment&&(equipment!=MountedEquipment||!equipment.Profile.Wearable)))if(!hit.collider.GetComponentInParent<PrototypeActor>())return false;
            }
        return true;
    }
    /// <summary>
    /// Records what one swing has already hit. A caller that passes the same ledger to several
    /// calls hits each target, piece of equipment, object or cell only once. Clear resets it.
    /// </summary>
    public sealed class ParticipantHitLedger{
        internal readonly HashSet<PrototypeActor> Actors=new HashSet<PrototypeActor>();
        internal readonly HashSet<RuntimeSharedEquipment> Equipment=new HashSet<RuntimeSharedEquipment>();
        internal readonly HashSet<IWorldDamageable> Objects=new HashSet<IWorldDamageable>();
        internal readonly HashSet<Vector2Int> Cells=new HashSet<Vector2Int>();
        public void Clear(){Actors.Clear();Equipment.Clear();Objects.Clear();Cells.Clear();}
    }
    public void ParticipantMelee(Vector2 aim,float range,float damage,ParticipantHitLedger ledger=null){
        // Does nothing when dead, without a body, session or world, or for a non-finite or
        // non-positive range or damage.
        if(!Alive||!Body||session==null||session.World==null||!float.IsFinite(range)||range<=0||!float.IsFinite(damage)||damage<=0)return;
        aim=FreeAim.Normalize(aim,Facing);ledger=ledger??new ParticipantHitLedger();attackMotionUntil=Time.time+.12f;
        // The overlap circle is centred halfway along the aim with radius 0.6×range, and each
        // collider is then filtered precisely.
        foreach(var collider in Physics2D.OverlapCircleAll(Body.position+aim*range*.5f,range*.6f)){
            if(!collider||collider.isTrigger||collider.attachedRigidbody==Body)continue;Vector2 point=collider.ClosestPoint(Body.position);var delta=point-Body.position;
            // A hit must be within range+.1, not behind (dot ≥ -.05), and within 65 degrees of the
            // aim. Points under .1 away skip the angle test.
            if(delta.magnitude>range+.1f||Vector2.Dot(delta,aim)<-.05f||(delta.sqrMagnitude>.01f&&Vector2.Angle(aim,delta)>65))continue;
            var actor=collider.GetComponentInParent<PrototypeActor>();
            if(actor){
                if(CombatTeams.CanDamage(this,actor)&&!ledger.Actors.Contains(actor)&&ParticipantClearPath(point,null)){
                    ledger.Actors.Add(actor);
                    // Heroes always take 1, and other actors take the full damage.
                    actor.TakeHit(actor.IsHero?1:damage,aim*5+Vector2.up*3,this,false);
                }
                continue;
            }
            var equipment=collider.GetComponentInParent<RuntimeSharedEquipment>();
            if(equipment){
                if(equipment!=MountedEquipment&&!ledger.Equipment.Contains(equipment)&&ParticipantClearPath(point,equipment)){ledger.Equipment.Add(equipment);PrototypeCombatDamage.ApplyWorldDamage(equipment,damage,Vector2.zero,this);}
                continue;
            }
            var other=collider.GetComponentInParent<Syvotix.World.IWorldDamageable>();
            if(other!=null){
                if(!ledger.Objects.Contains(other)&&ParticipantClearPath(point,null)){ledger.Objects.Add(other);PrototypeCombatDamage.ApplyWorldDamage(other,damage,Vector2.zero,this);}
                continue;
            }
            // Only colliders belonging to this session's block world reach the cell damage.
            if(collider.GetComponentInParent<Syvotix.World.BlockWorld>()!=session.World)continue;
            if(!ParticipantClearPath(point,null))continue;
            // The point is pushed .06 past the surface into the block before flooring, so the
            // solid cell is chosen instead of the empty one in front of it.
            Vector2 inside=point+(point-Body.position).normalized*.06f;var cell=new Vector2Int(Mathf.FloorToInt(inside.x),Mathf.FloorToInt(inside.y));
            if(session.World.Contains(cell.x,cell.y)&&session.World.IsSolid(cell.x,cell.y)&&ledger.Cells.Add(cell))session.World.DamageAt(inside,PrototypeCombatDamage.Scale(damage,this));
        }
    }
    /// <summary>
    /// Anchor and aim are world-space state saved in checkpoints. The tether and the eight link
    /// sprites exist only for the IntercomHound.
    /// </summary>
    PortalMonsterCycle060 portalCycle060; Vector2 portalAnchor060; Vector2 portalAim060; SpriteRenderer portalPedestal060; DistanceJoint2D portalTether060; readonly SpriteRenderer[]portalLinks060=new SpriteRenderer[8];
    void SyncPortalTether060(){if(portalTether060)portalTether060.connectedAnchor=portalAnchor060;}
    void ShiftPortalAnchor060(Vector2 delta){portalAnchor060+=delta;SyncPortalTether060();}
    public bool IsPortalMonster060=>portalCycle060!=null;
    public string PortalPose060=>portalCycle060==null?"":portalCycle060.Phase==PortalMonsterPhase060.Telegraph?"telegraph":portalCycle060.Phase==PortalMonsterPhase060.Attack?"attack":portalCycle060.Phase==PortalMonsterPhase060.Recover?"recover":"idle";
    /// <summary>
    /// Throws unless the session has portal save capability, and throws again on a second call or
    /// on a body that is already built.
    /// </summary>
    public void InitializePortal060(PrototypeGameSession game,PortalMonsterKind060 kind){
        if(!game||!game.TryReadPortalSaveCapability060(out _))throw new System.InvalidOperationException("PM actor requires current source-bound successor persistence");
        if(portalCycle060!=null||Body)throw new System.InvalidOperationException("Portal body already initialized");
        portalCycle060=new PortalMonsterCycle060(kind);
        AlphaDefinition=new AlphaActorDefinition{Id=PortalMonsterCatalog060.Id(kind),Name=kind.ToString(),SourceWorld="story-portal",Kind=AlphaActorKind.Enemy,BaseArchetype=EnemyArchetype.GuardBrawler,Width=kind==PortalMonsterKind060.Orchestrant?.7f:1.25f,Height=kind==PortalMonsterKind060.Orchestrant?1.65f:1.25f,Health=kind==PortalMonsterKind060.Orchestrant?36:55,Speed=0,Range=portalCycle060.Reach,Windup=portalCycle060.Windup,AttackPattern=EnemyAttackPattern.Melee};
        var profile=AlphaDefinition;
        // AlphaDefinition is cleared so Initialize takes the plain archetype path, without catalog
        // visual, motor or brain. It is then restored so CatalogId and the checkpoint checks work.
        AlphaDefinition=null;Initialize(game,EnemyArchetype.GuardBrawler);AlphaDefinition=profile;
        // The collider size and health come from the portal definition, replacing the archetype
        // values.
        Body.GetComponent<BoxCollider2D>().size=new Vector2(profile.Width,profile.Height);Health=profile.Health;
        portalAnchor060=Body.position;portalAim060=Vector2.left;weapon.enabled=false;
        if(kind==PortalMonsterKind060.IntercomHound){
            // With no connected body, connectedAnchor is a world point, so the joint acts as a
            // rope of at most 3 units to the anchor. SyncPortalTether060 copies the anchor in.
            portalTether060=gameObject.AddComponent<DistanceJoint2D>();portalTether060.connectedBody=null;portalTether060.enableCollision=true;portalTether060.autoConfigureConnectedAnchor=false;portalTether060.anchor=Vector2.zero;portalTether060.autoConfigureDistance=false;portalTether060.distance=3f;portalTether060.maxDistanceOnly=true;SyncPortalTether060();
            var anchorGo=new GameObject("Owned story intercom tether anchor");anchorGo.transform.SetParent(transform,false);portalPedestal060=anchorGo.AddComponent<SpriteRenderer>();portalPedestal060.sprite=PortalMonsterSprite060.TetherPiece(true);portalPedestal060.sortingOrder=5;
            for(int index=0;index<portalLinks060.Length;index++){var linkGo=new GameObject("Owned tether link "+index);linkGo.transform.SetParent(transform,false);portalLinks060[index]=linkGo.AddComponent<SpriteRenderer>();portalLinks060[index].sprite=PortalMonsterSprite060.TetherPiece(false);portalLinks060[index].sortingOrder=5;}
        }
    }
    /// <summary>
    /// Returns false only when this is not a portal monster. Otherwise it consumes the whole step.
    /// </summary>
    bool TickPortal060(float dt){
        if(portalCycle060==null)return false;
        bool locked=ActionFrozen||Time.time<MotorLockedUntil;PrototypeHeroController target=session.NearestHero(Body.position);
        bool seen=target&&target.Alive&&HasLineOfSight(target.Body.position);
        Vector2 offset=seen?target.Body.position-Body.position:Vector2.zero;bool inReach=seen&&offset.magnitude<=portalCycle060.Reach;
        // The aim is locked only during Search, and only when a target is in reach and not at zero
        // distance. Later phases keep it fixed.
        if(portalCycle060.Phase==PortalMonsterPhase060.Search&&inReach&&offset.sqrMagnitude>.000001f)portalAim060=offset.normalized;
        // The cycle is ticked even while locked, and reports when a shot should fire.
        bool activateShot=portalCycle060.Tick(dt,seen,inReach,locked);
        if(locked){Body.linearVelocity=new Vector2(0,Body.linearVelocity.y);return true;}
        if(activateShot&&portalCycle060.Kind==PortalMonsterKind060.Orchestrant){
            PrototypeProjectile.Launch(session.World,this,FreeAim.Muzzle(Body.position,portalAim060,.85f),portalAim060*10,new Color(1,.45f,.12f),1,1.2f,false,false,0);session.PlaySfx("enemy_shoot");
        }
        if(portalCycle060.Kind==PortalMonsterKind060.IntercomHound){
            var correction=Body.position-portalAnchor060;
            // The hound lunges at 8 along the locked aim during Attack. During Recover it slides
            // back toward the anchor horizontally at 4 times the offset, clamped to ±5, so 2 units
            // right of the anchor gives -5.
            if(portalCycle060.Phase==PortalMonsterPhase060.Attack)Body.linearVelocity=portalAim060*8;
            else if(portalCycle060.Phase==PortalMonsterPhase060.Recover)Body.linearVelocity=new Vector2(Mathf.Clamp(-correction.x*4,-5,5),Body.linearVelocity.y);
            else Body.linearVelocity=new Vector2(0,Body.linearVelocity.y);
        }else Body.linearVelocity=new Vector2(0,Body.linearVelocity.y);
        SetFacingAim(portalAim060);return true;
    }
    bool PresentPortal060(){
        if(portalCycle060==null)return false;
        // Telegraph maps to 2, Attack to 3 and Search to 0. Every other phase maps to 4.
        int pose=portalCycle060.Phase==PortalMonsterPhase060.Telegraph?2:portalCycle060.Phase==PortalMonsterPhase060.Attack?3:portalCycle060.Phase==PortalMonsterPhase060.Search?0:4;
        // Four frames at 0.12 s each.
        torso.sprite=PortalMonsterSprite060.Body(portalCycle060.Kind,pose,Mathf.FloorToInt(actionClock.AnimationTime/.12f)%4);
        torso.color=ActionFrozen?Color.cyan:Color.white;torso.flipX=direction<0;weapon.enabled=false;warning.enabled=portalCycle060.Phase==PortalMonsterPhase060.Telegraph;warning.transform.localPosition=Vector2.up*(AlphaDefinition.Height*.5f+.2f);
        if(portalPedestal060){
            var pedestal=portalAnchor060-Vector2.up*.45f;portalPedestal060.transform.position=pedestal;
            // The eight links sit at 1/9 to 8/9 of the way from the pedestal to the body.
            for(int index=0;index<portalLinks060.Length;index++)portalLinks060[index].transform.position=Vector2.Lerp(pedestal,Body.position,(index+1)/(float)(portalLinks060.Length+1));
        }
        return true;
    }
    bool PortalContact060(Collision2D collision){
        if(portalCycle060==null)return false;
        // Always returns true for portal monsters, so the normal motion hit never runs. Contact is
        // ignored while dead, frozen or locked.
        if(!Alive||ActionFrozen||Time.time<MotorLockedUntil)return true;
        var hero=collision.collider.GetComponentInParent<PrototypeHeroController>();
        // Heroes are hit only when SpendContact allows it.
        if(hero&&hero.Alive&&CombatTeams.IsEnemy(this,hero)&&portalCycle060.SpendContact())hero.TakeHit(1,portalAim060*5+Vector2.up*2,this);
        return true;
    }
    void PortalDeathPose060(){
        // Pose 5 is the death pose, and the tether sprites are hidden.
        if(portalCycle060==null)return;torso.sprite=PortalMonsterSprite060.Body(portalCycle060.Kind,5,0);warning.enabled=false;weapon.enabled=false;
        if(portalPedestal060)portalPedestal060.enabled=false;
        foreach(var link in portalLinks060)if(link)link.enabled=false;
    }
    /// <summary>
    /// Returns null for an ordinary enemy.
    /// </summary>
    public PortalMonsterActionState060 CapturePortalAction060(){return portalCycle060==null?null:new PortalMonsterActionState060{CatalogId=CatalogId,Phase=(int)portalCycle060.Phase,Ammunition=portalCycle060.Ammunition,Remaining=portalCycle060.Remaining,HitSpent=portalCycle060.HitSpent,Anchor=portalAnchor060,LockedAim=portalAim060};}
    public void RestorePortalAction060(PortalMonsterActionState060 state){
        if(!session.TryReadPortalSaveCapability060(out _))throw new System.InvalidOperationException("PM restore capability revoked");
        // Throws on revoked capability, a missing cycle, a catalog ID mismatch or a state rejected
        // for the current position and world size.
        if(portalCycle060==null||state==null||state.CatalogId!=CatalogId||!state.ValidForPosition(Body.position,session.World.Width,session.World.Height))throw new System.ArgumentException("Missing or invalid portal monster checkpoint state");
        // The tether is resynced because the anchor may have changed.
        portalCycle060.Restore(state.Phase,state.Remaining,state.HitSpent,state.Ammunition);portalAnchor060=state.Anchor;portalAim060=state.LockedAim;SyncPortalTether060();
    }
}
}
