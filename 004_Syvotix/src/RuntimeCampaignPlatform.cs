/*
 * Runs one finite campaign platform: a kinematic body with plank sprites that either glides along
 * a cosine path or, as a crumble platform, starts a short warning once a dynamic body stands on it
 * and then falls. Create checks the support cells and builds the object, and FixedUpdate drives
 * motion and collapse. Damage, loss of a support cell or an expired warning all lead to
 * ReleaseMatter, which switches the body off and hands the planks to the world as one moving
 * debris piece. Capture, ValidateState and Restore round-trip CampaignPlatformState, and the
 * world's debris must be restored before the platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Syvotix.Campaign;
using Syvotix.World;

namespace Syvotix
{
    [Serializable] public sealed class CampaignPlatformState
    {
        public string Id;public float Clock,Warning,Health;public bool Collapsed,Suppressed;
        public UnityEngine.Vector2 Position;public int FallenDebrisId;
    }

    public sealed class RuntimeCampaignPlatform:MonoBehaviour,IWorldDamageable,IWorldLiquidObstacle
    {
        private readonly List<SpriteRenderer> panels=new List<SpriteRenderer>();
        private readonly HashSet<Rigidbody2D> riders=new HashSet<Rigidbody2D>();
        private CampaignPlatformDefinition definition;
        private BlockWorld world;
        private Rigidbody2D body;
        private BoxCollider2D floor;
        private PrototypeGameSession session;
        private WorldDebris fallen;
        private Action<string,BlockMaterial,UnityEngine.Vector2,float,bool> receipt;
        private BlockMaterial material;
        /// <summary>
        /// A warning below zero means no countdown is running, and a running countdown starts at
        /// .65 seconds and falls toward zero.
        /// </summary>
        private float clock,warning=-1f,health;
        private bool collapsed,suppressed;
        public string Id=>definition.Id;public BlockMaterial Material=>material;public float Health=>health;
        internal float AuthoredMaximumObserved060=>definition.Health;
        public bool Collapsed=>collapsed;public bool BlocksLiquid=>!collapsed;

        public static RuntimeCampaignPlatform Create(
            BlockWorld world,Transform parent,CampaignPlatformDefinition definition,
            Action<string,BlockMaterial,UnityEngine.Vector2,float,bool> sourceReceipt)
        {
            definition.Validate();if(sourceReceipt==null)throw new ArgumentNullException(nameof(sourceReceipt));
            // Every support cell must be solid, not bedrock and above zero health, because
            // FixedUpdate treats the loss of any of them as a collapse.
            foreach(var support in definition.SupportCells)if(!world.IsSolid(support.x,support.y)||
                world.GetMaterial(support.x,support.y)==BlockMaterial.Bedrock||
                world.GetHealth(support.x,support.y)<=0f)
                    throw new ArgumentException("Finite platform support is missing or immortal: "+definition.Id);
            var gameObject=new GameObject("Finite platform "+definition.Id);gameObject.transform.SetParent(parent,false);
            var platform=gameObject.AddComponent<RuntimeCampaignPlatform>();
            platform.Initialize(world,definition,sourceReceipt);return platform;
        }

        private void Initialize(BlockWorld owner,CampaignPlatformDefinition value,
            Action<string,BlockMaterial,UnityEngine.Vector2,float,bool> sourceReceipt)
        {
            world=owner;definition=value;receipt=sourceReceipt;health=value.Health;
            // Enum.Parse throws when MaterialId names no BlockMaterial, so a bad definition fails
            // at creation.
            material=(BlockMaterial)Enum.Parse(typeof(BlockMaterial),value.MaterialId);
            session=GetComponentInParent<PrototypeGameSession>();
            body=gameObject.AddComponent<Rigidbody2D>();body.bodyType=RigidbodyType2D.Kinematic;body.freezeRotation=true;
            body.interpolation=RigidbodyInterpolation2D.Interpolate;body.collisionDetectionMode=CollisionDetectionMode2D.Continuous;
            // Mass scales with the plank count, so a width of 2.3 counts as 3 planks, and the .1
            // floor stops a zero-mass material from giving a zero mass.
            body.position=MotionPosition();body.mass=Mathf.Max(.1f,BlockMaterials.Mass(material)*Mathf.CeilToInt(value.Size.x));
            floor=gameObject.AddComponent<BoxCollider2D>();floor.size=value.Size;
            floor.sharedMaterial=BlockMaterials.ContactMaterial(material);
            int planks=Mathf.CeilToInt(value.Size.x);
            for(int i=0;i<planks;i++)
            {
                var child=new GameObject("Finite platform plank");child.transform.SetParent(transform,false);
                // For width 2.3 there are 3 planks, each 2.3/3 wide and centred at
                // -1.15+(i+.5)*0.767, so together they tile the collider exactly.
                child.transform.localPosition=new Vector2(-value.Size.x*.5f+(i+.5f)*value.Size.x/planks,0f);
                child.transform.localScale=new Vector3(value.Size.x/planks,value.Size.y,1);
                var renderer=child.AddComponent<SpriteRenderer>();renderer.sprite=WorldVisuals.Tile(material,0,false,0,0);
                renderer.sortingOrder=3;panels.Add(renderer);
            }Refresh();
        }

        private Vector2 MotionPosition()
        {
            // Crumble platforms stay put, and every other kind eases between Position and
            // Position+Travel.
            if(definition.Kind=="CrumblePlatform")return definition.Position;
            float phase=clock/definition.Period+definition.Phase;
            // The cosine ease gives no offset at phase 0, the full Travel at phase .5 and none
            // again at 1, so with Period 4, Phase 0 and clock 1 the offset is half of Travel.
            return definition.Position+definition.Travel*(.5f-.5f*Mathf.Cos(phase*Mathf.PI*2f));
        }

        public void SetSuppressed(bool value){suppressed=value;if(value)body.linearVelocity=Vector2.zero;}

        private void FixedUpdate()
        {
            // Support cells are checked before the suppressed flag, so a suppressed platform still
            // falls when its supports are destroyed.
            if(collapsed||(session&&!session.Playing))return;
            foreach(var support in definition.SupportCells)
                if(!world.IsSolid(support.x,support.y)||world.GetHealth(support.x,support.y)<=0f)
                {ReleaseMatter(Vector2.zero);return;}
            if(suppressed)return;
            // The clock wraps at Period and also times the warning flash in Refresh, crumble
            // platforms included.
            clock=Mathf.Repeat(clock+Time.fixedDeltaTime,definition.Period);
            if(definition.Kind=="MovingPlatform")
            {body.MovePosition(MotionPosition());return;}
            if(warning<0f)
            {
                riders.Clear();
                // The probe is a .16-tall strip across the full width resting on top of the
                // collider, and only non-trigger colliders on other dynamic bodies count as
                // riders.
                foreach(var collider in Physics2D.OverlapBoxAll(body.position+Vector2.up*(definition.Size.y*.5f+.08f),
                    new Vector2(definition.Size.x,.16f),0f))
                    if(!collider.isTrigger&&collider.attachedRigidbody&&collider.attachedRigidbody!=body&&
                        collider.attachedRigidbody.bodyType==RigidbodyType2D.Dynamic)
                        riders.Add(collider.attachedRigidbody);
                // Once the warning starts it keeps counting down even if every rider steps off.
                if(riders.Count>0)warning=.65f;
            }
            if(warning<0f)return;
            warning-=Time.fixedDeltaTime;Refresh();
            if(warning<=0f)ReleaseMatter(Vector2.down);
        }

        private void Refresh()
        {
            var tint=WorldRegionalPalette.Tint(material,definition.RegionalPaletteId);
            // Below half the authored health the tint darkens, and during a warning it flashes
            // orange for the first half of each 0.1 seconds of clock.
            if(health<definition.Health*.5f)tint*=new Color(.76f,.68f,.59f,1);
            if(warning>=0f&&Mathf.Repeat(clock*10f,1f)<.5f)tint*=new Color(1f,.7f,.4f,1f);
            foreach(var panel in panels){panel.enabled=!collapsed;panel.color=tint;}
        }

        public void ApplyWorldDamage(float damage,UnityEngine.Vector2 impulse)
        {
            // Non-finite, zero or negative damage is ignored, and a hit the platform survives
            // reports its remaining health through the receipt with collapsed false.
            if(collapsed||!float.IsFinite(damage)||damage<=0f)return;health=Mathf.Max(0f,health-damage);Refresh();
            if(health<=0f)ReleaseMatter(impulse);else receipt(Id,material,body.position,health,false);
        }

        private void ReleaseMatter(UnityEngine.Vector2 impulse)
        {
            // The collapsed flag is set first, so later calls from damage, support loss or restore
            // return early and no second debris piece spawns.
            if(collapsed)return;collapsed=true;health=0f;floor.enabled=false;body.simulated=false;Refresh();
            int planks=Mathf.CeilToInt(definition.Size.x);var offsets=new Vector2[planks];
            var materials=new BlockMaterial[planks];var tints=new Color[planks];
            for(int i=0;i<planks;i++)
            {offsets[i]=new Vector2(i-(planks-1)*.5f,0f);materials[i]=material;
                tints[i]=WorldRegionalPalette.Tint(material,definition.RegionalPaletteId);}
            // Debris health is a quarter of the material's block health per plank, at least 1, and
            // its velocity adds the impulse to the body's current velocity.
            fallen=world.SpawnMovingMatter(new DebrisState{position=body.position,
                velocity=body.linearVelocity+impulse,health=Mathf.Max(1f,BlockMaterials.Health(material)*planks*.25f),
                offsets=offsets,materials=materials,tints=tints});
            ApplyFallenDimensions();
            receipt(Id,material,body.position,0f,true);
        }

        private void ApplyFallenDimensions()
        {
            if(fallen)fallen.transform.localScale=new Vector3(definition.Size.x/Mathf.CeilToInt(definition.Size.x),definition.Size.y,1f);
        }

        public void RestoreResourceHealth(float value)
        {
            // The value must lie between 0 and the authored health, and zero collapses the
            // platform rather than leaving it standing with no health.
            if(!float.IsFinite(value)||value<0f||value>definition.Health)throw new ArgumentException("Invalid finite platform resource HP.");
            if(collapsed)return;if(value<=0f)ReleaseMatter(Vector2.zero);else{health=value;Refresh();}
        }

        public CampaignPlatformState Capture()=>new CampaignPlatformState{Id=Id,Clock=clock,Warning=warning,
            Health=health,Collapsed=collapsed,Suppressed=suppressed,Position=body.position,
            FallenDebrisId=world.MovingMatterId(fallen)};
        public void ValidateState(CampaignPlatformState saved)
        {
            // The warning must lie between -1 and .65, Collapsed must agree with Health being
            // zero, and the position may lie up to 8 units outside the world on each axis.
            if(saved==null||saved.Id!=Id||!float.IsFinite(saved.Clock)||saved.Clock<0||saved.Clock>86400f||
                !float.IsFinite(saved.Warning)||saved.Warning<-1f||saved.Warning>.65f||
                !float.IsFinite(saved.Health)||saved.Health<0||saved.Health>definition.Health||
                saved.Collapsed!=saved.Health<=0||!float.IsFinite(saved.Position.x)||!float.IsFinite(saved.Position.y)||
                Mathf.Abs(saved.Position.x)>world.Width+8||Mathf.Abs(saved.Position.y)>world.Height+8||
                saved.FallenDebrisId<0)throw new ArgumentException("Invalid finite platform checkpoint.");
            // A positive id must resolve to existing debris of a collapsed platform, with exactly
            // one piece of the platform's material per plank.
            if(saved.FallenDebrisId>0)
            {
                var original=world.FindMovingMatter(saved.FallenDebrisId);
                if(!original||!saved.Collapsed)
                    throw new ArgumentException("Restore shared world before its platform debris reference.");
                var state=original.Capture();MovingMatterPolicy.Validate(state);
                if(state.materials.Length!=Mathf.CeilToInt(definition.Size.x)||
                    state.materials.Any(value=>value!=material))
                    throw new ArgumentException("Platform debris disagrees with authored finite planks.");
            }
        }

        public void Restore(CampaignPlatformState saved)
        {
            ValidateState(saved);
            clock=saved.Clock;warning=saved.Warning;health=saved.Health;
            collapsed=saved.Collapsed;suppressed=saved.Suppressed;
            // This lookup depends on the world having been restored first, which ValidateState
            // enforces.
            fallen=world.FindMovingMatter(saved.FallenDebrisId);
            body.position=saved.Position;body.simulated=!collapsed;body.linearVelocity=Vector2.zero;
            floor.enabled=!collapsed;
            // SyncTransforms pushes the restored position into the physics scene at once instead
            // of waiting for the next simulation step.
            Refresh();ApplyFallenDimensions();Physics2D.SyncTransforms();
        }
    }
}
