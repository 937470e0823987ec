/*
 * Turns a stored debris state into a physical rigid body built from tile sprites, lets it take
 * damage from outside and from its own collisions, and can capture it back into a state.
 * Initialize must run first, because it sets the world, shape and body that every other method
 * reads. FixedUpdate records the velocities from before the physics step, and OnCollisionEnter2D
 * uses them to judge how hard an impact was. When health drops to zero, every tile is emitted as
 * chips and the object is removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.World
{
    public sealed class WorldDebris : MonoBehaviour, IWorldDamageable, IWorldLiquidObstacle
    {
        /// <summary>
        /// The ledger limits repeated hits per target instance ID and per cell, keyed by Time.time.
        /// The pre-physics velocities hold the motion from before the solver resolved the contact.
        /// </summary>
        private readonly ImpactLedger impacts = new(); private Vector2 prePhysicsVelocity; private float prePhysicsAngularVelocity;
        private BlockWorld world; private Rigidbody2D body; private DebrisState shape; private float health;
        public bool BlocksLiquid => true;
        public void Initialize(BlockWorld owner, DebrisState state)
        {
            world=owner; shape=state; health=state.health; transform.position=state.position; transform.rotation=Quaternion.Euler(0,0,state.rotation);
            body=gameObject.AddComponent<Rigidbody2D>(); body.collisionDetectionMode=CollisionDetectionMode2D.Continuous; body.interpolation=RigidbodyInterpolation2D.Interpolate; body.linearDamping=.08f; body.angularDamping=.35f;
            // Offsets are shifted so the first one is the origin and then rounded to grid cells,
            // which makes neighbour lookups exact: (0.5,0.5) and (1.5,0.5) become (0,0) and (1,0).
            float total=0; var occupied=new HashSet<Vector2Int>(); var origin=state.offsets.Length>0?state.offsets[0]:Vector2.zero;
            foreach(var o in state.offsets)occupied.Add(Vector2Int.RoundToInt(o-origin));
            for(int i=0;i<state.offsets.Length;i++)
            {
                var child=new GameObject("Fragment tile"); child.transform.SetParent(transform,false); child.transform.localPosition=state.offsets[i];
                var grid=Vector2Int.RoundToInt(state.offsets[i]-origin);
                // Sets one bit for each missing neighbour (1 up, 2 right, 4 down, 8 left). A lone
                // tile gets 15, and a tile with only a right neighbour gets 1|4|8=13.
                int mask=(occupied.Contains(grid+Vector2Int.up)?0:1)|(occupied.Contains(grid+Vector2Int.right)?0:2)|(occupied.Contains(grid+Vector2Int.down)?0:4)|(occupied.Contains(grid+Vector2Int.left)?0:8);
                var sprite=child.AddComponent<SpriteRenderer>();
                // The variant is (13x+7y)&3, which is always 0 to 3. Grid (1,0) gives 13&3=1.
                sprite.sprite=WorldVisuals.Tile(state.materials[i],1,false,(grid.x*13+grid.y*7)&3,mask);
                sprite.color=state.tints!=null&&i<state.tints.Length?state.tints[i]:Color.white;
                // A separate debris gets one collider per tile, made 0.98 wide so neighbours don't
                // overlap. An aggregate debris instead gets merged row boxes.
                if(!state.aggregate){var contact=child.AddComponent<BoxCollider2D>(); contact.size=Vector2.one*.98f; contact.sharedMaterial=BlockMaterials.ContactMaterial(state.materials[i]);}
                total+=BlockMaterials.Mass(state.materials[i]);
            }
            if(state.aggregate)BuildAggregateColliders(state.offsets);
            // The gravity scale makes the effective gravity 62.5 whatever Physics2D.gravity is;
            // with -9.81 the scale is about 6.37. The .01 floor avoids dividing by zero, and the
            // mass never goes below .1.
            body.gravityScale=62.5f/Mathf.Max(.01f,Mathf.Abs(Physics2D.gravity.y)); body.mass=Mathf.Max(.1f,total); body.linearVelocity=state.velocity; body.angularVelocity=state.angularVelocity;
            // Seeds the pre-physics values so a collision on the very first step still has motion
            // to use.
            prePhysicsVelocity=state.velocity; prePhysicsAngularVelocity=state.angularVelocity;
        }
        /// <summary>
        /// Reapplies the gravity scale every step so it follows any change to the global gravity.
        /// </summary>
        private void FixedUpdate(){if(body){body.gravityScale=62.5f/Mathf.Max(.01f,Mathf.Abs(Physics2D.gravity.y)); prePhysicsVelocity=body.linearVelocity; prePhysicsAngularVelocity=body.angularVelocity;}}
        private void BuildAggregateColliders(Vector2[] offsets)
        {
            // Sorts by row (y values within .01 count as the same row), then by x, so each
            // horizontal run of tiles becomes contiguous.
            var list=new List<Vector2>(offsets); list.Sort((a,b)=>Mathf.Abs(a.y-b.y)>.01f?a.y.CompareTo(b.y):a.x.CompareTo(b.x));
            for(int i=0;i<list.Count;){
                // Extends the run while the next tile is in the same row and exactly one unit to
                // the right. A row at x=0,1,2,4 gives a box centred at 1 and 2.98 wide, plus a .98
                // box at 4.
                int j=i; while(j+1<list.Count&&Mathf.Abs(list[j+1].y-list[i].y)<.01f&&Mathf.Abs(list[j+1].x-list[j].x-1)<.01f)j++;
                var box=gameObject.AddComponent<BoxCollider2D>(); box.offset=(list[i]+list[j])*.5f; box.size=new Vector2(j-i+1-.02f,.98f); i=j+1;
            }
        }
        public void ApplyWorldDamage(float damage, Vector2 impulse)
        {
            // Non-positive damage is ignored. Destruction happens only once health reaches zero or
            // below.
            if(damage<=0)return; health-=damage; if(health>0)return;
            for(int i=0;i<shape.offsets.Length;i++)world.EmitChips(transform.TransformPoint(shape.offsets[i]),shape.materials[i],impulse);
            BlockWorld.Remove(gameObject);
        }
        private void OnCollisionEnter2D(Collision2D collision)
        {
            float worst=0; ContactPoint2D contact=default;
            for(int i=0;i<collision.contactCount;i++)
            {
                var candidate=collision.GetContact(i);
                var lever=candidate.point-body.worldCenterOfMass;
                // The velocity of the contact point is v + ω×r, with ω converted to radians and
                // (-r.y, r.x) as the perpendicular of the lever arm.
                var moving=prePhysicsVelocity+new Vector2(-lever.y,lever.x)*(prePhysicsAngularVelocity*Mathf.Deg2Rad);
                float energy=ImpactLedger.MovingSourceNormalEnergy(collision.relativeVelocity,candidate.normal,moving,body.mass);
                if(energy>worst){worst=energy;contact=candidate;}
            }
            // Impacts with an energy below 6 are ignored.
            if(worst<6)return;
            // Damage is 22% of the energy, capped at 160: an energy of 100 gives 22, and any
            // energy above about 727 hits the cap.
            float hitDamage=Mathf.Min(160,worst*.22f); bool contacted=false;
            // Damages every damageable component on the struck collider or its parents, except
            // this debris, once per instance inside the ledger's window.
            foreach(var component in collision.collider.GetComponentsInParent<MonoBehaviour>()) if(component is IWorldDamageable damageable&&!ReferenceEquals(damageable,this)&&impacts.TryHit(component.GetInstanceID(),Time.time)){damageable.ApplyWorldDamage(hitDamage,Vector2.zero);contacted=true;}
            // Moves the point 0.08 units against the contact normal before flooring it to a cell,
            // so the cell is not chosen from a point sitting on a boundary.
            var point=contact.point-contact.normal*.08f; int x=Mathf.FloorToInt(point.x),y=Mathf.FloorToInt(point.y);
            // Cells are keyed as y*Width+x.
            if(world.Contains(x,y)&&world.IsSolid(x,y)&&impacts.TryHitCell(y*world.Width+x,Time.time)){world.DamageAt(point,hitDamage);contacted=true;}
            // The debris takes 30% of the dealt damage itself, and only when it actually hit
            // something.
            if(contacted)ApplyWorldDamage(hitDamage*.3f,Vector2.zero);
        }
        /// <summary>
        /// The arrays are cloned so the captured state shares no arrays with the live object.
        /// </summary>
        public DebrisState Capture()=>new(){id=shape.id,aggregate=shape.aggregate,position=transform.position,rotation=body.rotation,velocity=body.linearVelocity,angularVelocity=body.angularVelocity,health=health,offsets=(Vector2[])shape.offsets.Clone(),materials=(BlockMaterial[])shape.materials.Clone(),tints=shape.tints==null?null:(Color[])shape.tints.Clone()};
    }
}
