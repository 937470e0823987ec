/*
 * Turns the live scene into inputs for the pure item-choice logic and then acts on the result.
 * BuildCapabilities combines an actor's type, hero data, mounted equipment and held weapon into
 * one capabilities record. ChooseUpgrade scans every registered pickup and measures its distance,
 * its ground reachability through WalkableTo and its threat-related risk. It packs each pickup
 * into a candidate, hands the candidates to RuntimeBotItemDecisions.ChooseUpgrade and maps the
 * returned id back to a pickup. TryPickup and DropExhausted are the separate steps that claim a
 * nearby loaded pickup or shed an empty held one.
 */
using System.Collections.Generic;
using UnityEngine;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;

namespace Syvotix
{
    /// <summary>Runtime equivalence for shared item-selection logic. Stationary or mounted actors never compare items.</summary>
    public static class RuntimeAIItemDecisions
    {
        /// <summary>
        /// A pickup counts as usable only while magazine plus reserve is above zero; the leading
        /// Unity object test also rejects a destroyed or missing pickup.
        /// </summary>
        public static bool HasAmmo(RuntimeWeaponPickup pickup) => pickup && pickup.State.Magazine + pickup.State.Reserve > 0;
        public static void DropExhausted(PrototypeActor actor)
        {
            var held = RuntimeWeaponPickup.HeldBy(actor);
            // Only a fully empty held weapon is dropped; one with an empty magazine but some
            // reserve is kept.
            if (held && !HasAmmo(held)) RuntimeWeaponPickup.TryDrop(actor);
        }
        public static bool TryPickup(PrototypeActor actor)
        {
            // Claims the first pickup in registry order that is loaded, unowned, within 1.35 units
            // of the body and accepts the claim; a refused claim moves on to the next pickup
            // instead of ending the search.
            foreach (var p in RuntimeWeaponPickup.All)
                if (HasAmmo(p) && !p.Owner && Vector2.Distance(actor.Body.position, p.transform.position) < 1.35f && p.TryClaim(actor)) return true;
            return false;
        }
        public static BotAttackResources WeaponResources(WeaponPickupState state)
        {
            // The kind's integer value drives both the ternary cases and the six-entry damage
            // table, so each table position matches the kind with that value; timing and ammo
            // fields are copied from the pickup's state.
            int i=(int)state.Kind;
            // Range is 9 for the grenade launcher, 8 for the shotgun and 15 otherwise; pellets are
            // 5 for the shotgun, 3 for the air burst and 1 otherwise.
            return new BotAttackResources { Range=i==(int)PickupWeaponKind.GrenadeLauncher?9:i==(int)PickupWeaponKind.Shotgun?8:15, Damage=new[] { 32f,22f,18f,75f,45f,30f }[i], Pellets=i==(int)PickupWeaponKind.AirBurst?3:i==(int)PickupWeaponKind.Shotgun?5:1, Interval=state.Interval, ReloadSeconds=state.ReloadSeconds, Magazine=state.Magazine, Reserve=state.Reserve, Capacity=state.Capacity };
        }
        public static bool ActorQueryIgnores(PrototypeActor actor, Collider2D collider)
        {
            // An actor without a box collider ignores nothing; otherwise the collision is skipped
            // if physics ignores either that collider pair or their two layers.
            var box = actor ? actor.GetComponent<BoxCollider2D>() : null;
            return box && collider && (Physics2D.GetIgnoreCollision(box, collider) || Physics2D.GetIgnoreLayerCollision(actor.gameObject.layer, collider.gameObject.layer));
        }
        /// <summary>Deterministic ground reachability for a probe with the actor's body box: a clear raycast to the pickup,
        /// solid ground under every step and no solid blocks within the body's height.</summary>
        public static bool WalkableTo(PrototypeActor actor, RuntimeWeaponPickup pickup, BlockWorld world)
        {
            var size = actor.GetComponent<BoxCollider2D>();
            if (!size || !world) return false;
            var a = actor.Body.position; var b = (Vector2)pickup.transform.position;
            // Pickups more than 1.2 units above or below the body are rejected, since the walk
            // test below follows a single floor row.
            if (Mathf.Abs(b.y - a.y) > 1.2f) return false;
            var hits = Physics2D.RaycastAll(a, (b - a).normalized, (b - a).magnitude);
            foreach (var hit in hits)
                if (!hit.collider.isTrigger && hit.collider.attachedRigidbody != actor.Body && hit.collider.gameObject != pickup.gameObject && !hit.collider.GetComponentInParent<PrototypeActor>() && !ActorQueryIgnores(actor, hit.collider)) return false;
            // standY is the block row just under the feet: a body at y 2.0 with box height 1 gives
            // 2.0 - 0.5 - 0.08 = 1.42, which floors to row 1.
            int standY=Mathf.FloorToInt(a.y-size.size.y*.5f-.08f);float span=Mathf.Abs(b.x-a.x);
            // Samples every 0.3 units toward the pickup; for a span of 1.0 the steps are 0, 0.3,
            // 0.6 and 0.9, so the end point can fall between samples.
            for(float s=0;s<=span;s+=.3f)
            {
                float x=a.x+Mathf.Sign(b.x-a.x)*s;
                if(!world.IsSolid(Mathf.FloorToInt(x),standY)) return false;
                // Every row from above the floor up to the head, across the box width inset by
                // 0.04 per side, must be empty; in the example the head row is floor(2.46) = 2, so
                // only row 2 is checked.
                for(int y=standY+1;y<=Mathf.FloorToInt(a.y+size.size.y*.5f-.04f);y++) for(int c=Mathf.FloorToInt(x-size.size.x*.5f+.04f);c<=Mathf.FloorToInt(x+size.size.x*.5f-.04f);c++) if(world.IsSolid(c,y)) return false;
            }
            return true;
        }
        public static RuntimeBotCapabilities BuildCapabilities(PrototypeActor actor)
        {
            var enemy=actor as PrototypeEnemy;var civilian=actor as CivilianPilot;
            // Heroes, item-capable civilians and humanoid-item enemies may carry weapons, and for
            // non-civilians this also grants driving and exosuit piloting unless a later block
            // overrides it.
            bool weapon=(actor.IsHero||(civilian&&civilian.CanUseItems)||(enemy&&enemy.UsesHumanoidItems));
            // Heroes are allied, enemies hostile, civilians hostile only when flagged against
            // heroes, and everyone else neutral; jumping starts true for heroes and non-stationary
            // enemy archetypes.
            var caps=new RuntimeBotCapabilities { ActorId=actor.EquipmentUserId, Faction=actor.IsHero?BotFaction.Allied:enemy?BotFaction.Hostile:(civilian&&civilian.HostileToHeroes?BotFaction.Hostile:BotFaction.Neutral), CanCarryWeapon=weapon, CanDrive=civilian?civilian.CanDriveEquipment:weapon, CanPilotExosuit=civilian?civilian.CanDriveEquipment:weapon, CanJump=actor.IsHero||(enemy&&!RuntimeEnemyArchetypes.Get(enemy.Archetype).Stationary), Equipment=new BotMountedResources { Mounted=actor.MountedEquipment } };
            if(enemy)
            {
                // When an enemy has an alpha definition, its profile takes precedence over the
                // archetype for every stat read below.
                var item=enemy.AlphaDefinition?.EnemyProfile()??RuntimeEnemyArchetypes.Get(enemy.Archetype);
                caps.Stationary=item.Stationary;
                caps.NativePattern=(BotNativeAttack)item.Pattern;
                caps.MoveSpeed=item.Speed;
                caps.NativeAttack=new BotAttackResources{Range=item.Range,Damage=1,Interval=item.Shooter?1f:1.1f,Pellets=1,Unlimited=true};
                // The alpha definition then overrides jumping, which hover movers and stationary
                // profiles lose, and sets driving and exosuit piloting together.
                if(enemy.AlphaDefinition!=null){caps.CanJump=enemy.AlphaDefinition.MovementRole!=AlphaMovementRole.Hover&&!item.Stationary;caps.CanDrive=caps.CanPilotExosuit=enemy.AlphaDefinition.CanDriveEquipment;}
            }
            if(actor is PrototypeHeroController hero)
            {
                var info=HeroCatalog.Get(hero.Hero); var cadence=hero.WeaponStatus;
                // The hero's weapon status fills the magazine fields, but Unlimited keeps
                // AttackValue from rejecting this attack when the magazine is empty.
                caps.NativeAttack=new BotAttackResources{Range=info.NativeRange,Damage=info.NativeDamage,Interval=info.NativeCadence,Pellets=1,Magazine=cadence.Remaining,Capacity=cadence.Capacity,ReloadSeconds=info.Recovery,Unlimited=true};
                caps.NativePattern=IsMeleeAttack(info.AttackCategory)?BotNativeAttack.Melee:BotNativeAttack.Shot; caps.HeroSuper=HeroSuper(info.SuperCategory); caps.SuperCharges=hero.SuperCharges; caps.MoveSpeed=hero.NavigationRunSpeed; caps.CanClimb=true;
            }
            if(actor.MountedEquipment)
            {
                // This replaces the earlier record that held only the Mounted flag; the pure
                // decision refuses any upgrade while Mounted is set.
                var exo=actor.MountedEquipment;caps.Equipment=new BotMountedResources{Mounted=true,ArmoredCabin=exo.Profile.ClosedCabin,Health=exo.Health,Fuel=(float)exo.State.Fuel,Ammo=exo.State.Ammo,Seats=exo.State.Definition.Seats,Speed=exo.Speed};
            }
            var held=RuntimeWeaponPickup.HeldBy(actor);caps.HasCurrentWeapon=held;if(held)caps.CurrentWeapon=WeaponResources(held.State);
            return caps;
        }
        static bool IsMeleeAttack(HeroAttackCategory category)=>category==HeroAttackCategory.Crowbar||category==HeroAttackCategory.Pickaxe||category==HeroAttackCategory.ChainBlades||category==HeroAttackCategory.SwordCombo||category==HeroAttackCategory.SwordWave||category==HeroAttackCategory.SpinDash||category==HeroAttackCategory.Katana;
        static BotHeroSuper HeroSuper(HeroSuperCategory category)=>category==HeroSuperCategory.Rocket?BotHeroSuper.Rocket:category==HeroSuperCategory.GravityHold?BotHeroSuper.GravityGrab:category==HeroSuperCategory.InvulnerableContact?BotHeroSuper.ContactStar:category==HeroSuperCategory.TimedDecoy?BotHeroSuper.C4:category==HeroSuperCategory.FreezeBridge?BotHeroSuper.FreezeFracture:category==HeroSuperCategory.BuildExplosive?BotHeroSuper.CraftTnt:category==HeroSuperCategory.ShrinkStomp?BotHeroSuper.ShrinkStomp:category==HeroSuperCategory.RunningBombDecoy?BotHeroSuper.RunningBombDecoy:category==HeroSuperCategory.ShieldDome?BotHeroSuper.ShieldDome:category==HeroSuperCategory.GroundShockwave?BotHeroSuper.GroundShockwave:category==HeroSuperCategory.FireCone?BotHeroSuper.FireCone:category==HeroSuperCategory.RemoteBomb?BotHeroSuper.RemoteBomb:category==HeroSuperCategory.LongDash?BotHeroSuper.LongDash:category==HeroSuperCategory.CopyAmmo?BotHeroSuper.CopyAmmo:category==HeroSuperCategory.MorphBombs?BotHeroSuper.MorphBombs:category==HeroSuperCategory.Grapple?BotHeroSuper.Grapple:category==HeroSuperCategory.DemolitionBundle?BotHeroSuper.DemolitionBundle:category==HeroSuperCategory.RocketLauncher?BotHeroSuper.RocketLauncher:category==HeroSuperCategory.DevilMode?BotHeroSuper.DevilMode:category==HeroSuperCategory.SlowTime?BotHeroSuper.SlowTime:category==HeroSuperCategory.TeleportBlast?BotHeroSuper.TeleportBlast:category==HeroSuperCategory.PenetratingHadouken?BotHeroSuper.PenetratingHadouken:category==HeroSuperCategory.Stasis?BotHeroSuper.Stasis:category==HeroSuperCategory.ReturnPortal?BotHeroSuper.ReturnPortal:category==HeroSuperCategory.BladeStorm?BotHeroSuper.BladeStorm:category==HeroSuperCategory.IncendiaryBurst?BotHeroSuper.IncendiaryBurst:BotHeroSuper.None;
        public static RuntimeWeaponPickup ChooseUpgrade(PrototypeActor actor, PrototypeActor perceivedThreat, BlockWorld world, int difficulty, MvpDifficultyProfile balance=null, System.Func<RuntimeWeaponPickup,bool> candidateFilter=null)
        {
            var caps = BuildCapabilities(actor);
            // Heroes engage, enemies guard and everyone else travels; the search budget applied
            // below also comes from this profile.
            var profile = new RuntimeBotProfile(difficulty, actor.IsHero?BotGoal.Engage:actor is PrototypeEnemy?BotGoal.Guard:BotGoal.Travel, 0, balance);
            // Without a perceived threat, every weapon is scored against a target distance of 6
            // units.
            float threat = perceivedThreat ? Vector2.Distance(actor.Body.position, perceivedThreat.Body.position) : 6;
            var candidates = new List<BotItemCandidate>();
            foreach (var p in RuntimeWeaponPickup.All)
            {
                // Skips empty pickups and any pickup that is held or whose state already records
                // an owner id.
                if (!HasAmmo(p) || p.Owner || p.State.OwnerId!=null) continue;
                if (candidateFilter!=null && !candidateFilter(p)) continue;
                float distance = Vector2.Distance(actor.Body.position, p.transform.position);
                if (distance > profile.SearchBudget) continue;
                // One walkability result fills visibility, line of sight and reachability alike;
                // unwalkable pickups are still passed on and then vetoed by the pure decision.
                bool walkable = WalkableTo(actor,p,world);
                var res = WeaponResources(p.State);
                // A pickup within 2 units of the threat carries a fixed risk of 0.7, which the
                // profile's risk tolerance may veto.
                float risk = perceivedThreat && Vector2.Distance(p.transform.position, perceivedThreat.Body.position) < 2 ? .7f : 0;
                // Deterministic world-state blast veto: placement alone makes this dangerous for the defender, owned or not.
                float friendlyBlastRisk=0;
                if(p.State.Kind==PickupWeaponKind.GrenadeLauncher&&perceivedThreat)
                {
                    if(threat<3)friendlyBlastRisk=1;
                    // Any living actor on the same side as this one, itself included, within 3
                    // units of the threat also raises the veto to 1.
                    foreach(var ally in PrototypeActor.All) if(ally&&ally.Alive&&ally!=perceivedThreat&&ally.IsHero==actor.IsHero&&Vector2.Distance(ally.Body.position,perceivedThreat.Body.position)<3)friendlyBlastRisk=1;
                }
                candidates.Add(new BotItemCandidate { Id=p.Id, Unowned=true, Visible=walkable, LineOfSight=walkable, Reachable=walkable, Distance=distance, Range=res.Range, Damage=res.Damage, Pellets=res.Pellets, Interval=res.Interval, ReloadSeconds=res.ReloadSeconds, Magazine=res.Magazine, Reserve=res.Reserve, Capacity=res.Capacity, Risk=risk, FriendlyBlastRisk=friendlyBlastRisk });
            }
            var decision = RuntimeBotItemDecisions.ChooseUpgrade(profile, caps, candidates.ToArray(), threat);
            if (!decision.HasChoice) return null;
            // The decision returns only an id, so the pickup is looked up again; if it has been
            // destroyed in the meantime, the result is null.
            foreach (var p in RuntimeWeaponPickup.All) if (p && p.Id == decision.Id) return p;
            return null;
        }
    }
}
