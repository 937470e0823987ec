/*
 * Runs one placed piece of shared equipment in the world. It builds its physics body, colliders
 * and sprites from a placed definition and a catalog profile, and lets actors board seats after a
 * short takeover delay. The seat-0 pilot's input drives movement, fuel, weapons and melee, and the
 * unit absorbs damage until it is destroyed. Seat ownership is kept in step in two places: the
 * pilots dictionary holds live actors with the physics and renderer values to put back, and State
 * holds occupant user IDs, health, fuel, ammo and revision. Boarding goes from TryInteract or
 * UpdateAI into RequestSeat, which only records a pending user, and FixedUpdate completes the
 * mount and sweeps dead seats. After RestoreState, call RestoreOccupant to reattach actors by user
 * ID, because FixedUpdate leaves unmatched occupant IDs alone until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Online;
using UnityEngine;
using Syvotix.World;
namespace Syvotix {
public sealed class RuntimeSharedEquipment : MonoBehaviour, IWorldCombatReceiver, IWorldDamageable {
    /// <summary>
    /// Accepts only a finite value from 1 to 10000, and only while the unit is intact and seat 0
    /// has no pilot. Otherwise it throws. Both the definition health and the current health become
    /// the given value; for example, passing 250 leaves both at 250.
    /// </summary>
    public void SetAuthoredHealth(float health) {
        if (!float.IsFinite(health) || health < 1f || health > 10000f || Destroyed || Occupant) {
            throw new ArgumentException("Authored equipment health is set before use only.");
        }
        // The snapshot is captured before the swap so that fuel, ammo, revision, occupant IDs and
        // appearance carry over onto the rebuilt definition. Only health differs from the previous
        // state.
        Syvotix.Equipment.EquipmentDefinition previous = State.Definition;
        Syvotix.Equipment.EquipmentSnapshot captured = State.Capture();
        Syvotix.Equipment.EquipmentDefinition replacement = new Syvotix.Equipment.EquipmentDefinition(
            previous.Id, previous.Kind, health, previous.ClosedCabin, previous.HullDamageMultiplier,
            previous.WeakPointMultiplier, previous.MaxFuel, previous.FuelBurnPerSecond, previous.MaxAmmo,
            previous.Seats, previous.EjectionCandidates);
        State = Syvotix.Equipment.EquipmentState.Restore(replacement,
            new Syvotix.Equipment.EquipmentSnapshot(captured.DefinitionId, health, captured.Fuel, captured.Ammo,
            captured.Revision, captured.Occupants.ToArray(), captured.StyleID, captured.PaletteID, captured.VariantSeed));
    }
    /// <summary>
    /// Fills value only when every cross-reference agrees. The hero must be mounted here, the
    /// session and world must be the expected ones, and the object must be active under that
    /// session. Definition, state and profile IDs, kinds and seat counts must also line up. On any
    /// mismatch it returns false with value left null.
    /// </summary>
    internal bool TryObserveArenaMounted060(PrototypeGameSession expected, BlockWorld expectedWorld,
        PrototypeHeroController actor, out ArenaMountedObservation060 value) {
        value = null;
        if (!actor || !ReferenceEquals(actor.MountedEquipment, this) || !ReferenceEquals(session, expected)
            || !ReferenceEquals(world, expectedWorld) || !gameObject.activeInHierarchy
            || !transform.IsChildOf(expected.transform) || !Body || Definition == null || State == null
            || State.Definition == null || Profile == null || Destroyed) return false;
        if (string.IsNullOrWhiteSpace(Definition.Id) || string.IsNullOrWhiteSpace(Definition.CatalogId)
            || Definition.CatalogId != Profile.Id || Definition.Kind != Profile.Kind
            || State.Definition.Id != Definition.Id || State.Definition.Seats != Profile.Seats) return false;
        int seat = SeatOf(actor);
        if (seat < 0 || seat >= State.Definition.Seats || State.GetOccupant(seat) != actor.EquipmentUserId)
            return false;
        // Copies the occupant ID of each seat and checks both directions. A seat with a pilot
        // entry needs an active actor mounted here whose user ID equals State's record. A seat
        // without an entry must have no occupant ID in State.
        string[] occupants = new string[State.Definition.Seats];
        for (int i = 0; i < occupants.Length; i++) {
            occupants[i] = State.GetOccupant(i);
            PilotState pilot;
            if (pilots.TryGetValue(i, out pilot)) {
                if (!pilot.Actor || !ReferenceEquals(pilot.Actor.MountedEquipment, this)
                    || !pilot.Actor.gameObject.activeInHierarchy
                    || pilot.Actor.EquipmentUserId != occupants[i]) return false;
            } else if (occupants[i] != null) return false;
        }
        Vector2 body = Body.position, velocity = Body.linearVelocity;
        // Rejects non-finite position, velocity or aim, and health at or below zero. It also
        // rejects negative fuel, ammo or revision, and any facing other than 1 or -1.
        if (!float.IsFinite(body.x) || !float.IsFinite(body.y) || !float.IsFinite(velocity.x)
            || !float.IsFinite(velocity.y) || !float.IsFinite(inputAim.x) || !float.IsFinite(inputAim.y)
            || !double.IsFinite(State.Health) || !double.IsFinite(State.Fuel) || State.Health <= 0d
            || State.Fuel < 0d || State.Ammo < 0 || State.Revision < 0 || (facing != 1 && facing != -1))
            return false;
        value = new ArenaMountedObservation060(this, Body, transform.parent, Definition, State, Profile,
            Definition.Id, Definition.CatalogId, Profile.Id, State.Definition.Id, Definition.Kind,
            body, velocity, inputAim, State.Health, State.Fuel, State.Ammo, State.Revision, seat, facing,
            State.StyleID, State.PaletteID, State.VariantSeed, occupants);
        return true;
    }
    /// <summary>
    /// Registry of enabled instances, filled in OnEnable and emptied in OnDisable. TryInteract and
    /// UpdateAI scan it to find nearby equipment.
    /// </summary>
    public static readonly List<RuntimeSharedEquipment> All = new List<RuntimeSharedEquipment>();
    /// <summary>
    /// Per-seat record of a mounted actor and the values Detach puts back: the original simulated
    /// flag, the gravity scale and each sprite renderer's enabled flag. Region is set only for open
    /// cabins.
    /// </summary>
    private sealed class PilotState { public PrototypeActor Actor; public bool Simulated; public float Gravity; public EquipmentPilotRegion Region; public readonly Dictionary<SpriteRenderer, bool> Renderers = new Dictionary<SpriteRenderer, bool>(); }
    /// <summary>
    /// Keyed by seat index. Seat 0 is the driver, and only the driver's input moves or fires the
    /// unit.
    /// </summary>
    private readonly Dictionary<int, PilotState> pilots = new Dictionary<int, PilotState>();
    /// <summary>
    /// Per-seat user IDs taken by RestoreState and consumed by RestoreOccupant. While this is
    /// non-null, FixedUpdate does not clear occupant IDs that have no live actor.
    /// </summary>
    private string[] restoredOccupants;
    private BlockWorld world; private PrototypeGameSession session;
    private BoxCollider2D hull, wing; private EquipmentAudio equipmentAudio;
    private SpriteRenderer visual, cue, turretVisual; private EquipmentWeakPointRegion weakPoint;
    /// <summary>
    /// Only one boarding can be pending at a time. pendingHealth stores the user's health at
    /// request time, so any damage taken while waiting cancels the boarding.
    /// </summary>
    private PrototypeActor pending; private int pendingSeat; private float pendingSince, pendingHealth;
    /// <summary>
    /// inputTime stamps the last SetInput, and FixedUpdate zeroes inputs older than 0.15 s.
    /// nextShot and nextJump are cooldown deadlines in Time.time. jumpWasHeld turns the held jump
    /// flag into a single press edge.
    /// </summary>
    private float inputMove, inputTime, nextShot, nextJump; private bool inputFire, inputJump, jumpWasHeld;
    private Vector2 inputAim = Vector2.right; private int facing = 1;
    public SharedEquipmentDefinition Definition { get; private set; }
    public Equipment.EquipmentState State { get; private set; }
    public CatalogEquipmentProfile Profile { get; private set; }
    /// <summary>
    /// The driver is the seat-0 entry. A destroyed Unity object in that entry counts as no driver.
    /// </summary>
    public PrototypeActor Occupant { get { return pilots.TryGetValue(0, out PilotState pilot) && pilot.Actor ? pilot.Actor : null; } }
    public PrototypeActor PendingUser { get { return pending; } }
    public Rigidbody2D Body { get; private set; }
    public SpriteRenderer BodyVisual { get { return visual; } }
    public float Health { get { return State == null ? 0 : (float)State.Health; } }
    public bool Destroyed { get { return State == null || State.Destroyed; } }
    public Vector2 Size { get { return Profile.HullSize; } }
    public float Speed { get { return Profile.Speed; } }
    public bool Airborne { get { return Profile.Airborne; } }
    public bool HasEngine { get { return Profile.Engine; } }
    public float BlastRadius { get { return Profile.BlastRadius; } }
    /// <summary>
    /// Counts every pilot entry except a live driver, so an entry whose actor object is already
    /// gone still counts until FixedUpdate clears it.
    /// </summary>
    public int PassengerCount { get { return pilots.Count - (Occupant ? 1 : 0); } }
    /// <summary>
    /// Gives the fraction of the 0.55 s boarding delay that has passed. For example, 0.275 s after
    /// the request gives 0.5. It uses the same threshold as FixedUpdate, so it reaches 1 exactly
    /// when the mount can happen.
    /// </summary>
    public float TakeoverProgress { get { return pending ? Mathf.Clamp01((Time.time - pendingSince) / 0.55f) : 0f; } }
    public Vector2 AimDirection { get { return inputAim; } }
    /// <summary>
    /// Runs at subsystem registration, so entries left from an earlier play session are dropped
    /// when domain reload is disabled.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void ResetRegistry() { All.Clear(); }
    private void OnEnable() { if (!All.Contains(this)) All.Add(this); }
    /// <summary>
    /// Disabling unregisters the unit, releases every seated actor, drops the pending boarding and
    /// stops motion audio. After that it asks the catalog pixel helper to release unused entries.
    /// </summary>
    private void OnDisable() { All.Remove(this); DetachForRemoval(); CatalogEquipmentPixels.ReleaseUnused(); }
    /// <summary>
    /// The placed ID must be non-blank because it names the object and becomes the state definition
    /// ID. If Initialize throws, the half-built object is deactivated first so that OnDisable
    /// unregisters it from All, then destroyed, and the exception is rethrown.
    /// </summary>
    public static RuntimeSharedEquipment Create(BlockWorld world, Transform parent, SharedEquipmentDefinition definition) {
        if (world == null || definition == null || string.IsNullOrWhiteSpace(definition.Id)) throw new ArgumentException("Equipment requires world and stable placed ID.");
        GameObject root = new GameObject("Shared equipment " + definition.Id);
        root.transform.SetParent(parent, false);
        RuntimeSharedEquipment equipment = root.AddComponent<RuntimeSharedEquipment>();
        try { equipment.Initialize(world, definition); return equipment; }
        catch { root.SetActive(false); UnityEngine.Object.Destroy(root); throw; }
    }
    /// <summary>
    /// A blank CatalogId marks legacy equipment, whose profile and state definition are built from
    /// its kind alone. Otherwise the catalog profile supplies both, and a profile kind that differs
    /// from the placed kind throws. The session is looked up in the parents and may be missing, so
    /// every later use checks it.
    /// </summary>
    private void Initialize(BlockWorld terrain, SharedEquipmentDefinition definition) {
        Definition = definition; world = terrain; session = GetComponentInParent<PrototypeGameSession>();
        bool legacy = string.IsNullOrEmpty(definition.CatalogId);
        Profile = legacy ? CatalogEquipmentProfiles.Legacy(definition.Kind, definition.Id) : CatalogEquipmentProfiles.Get(definition.CatalogId);
        if (Profile.Kind != definition.Kind) throw new ArgumentException("Equipment kind does not match catalog ID.");
        // Legacy units get a Car state kind for cars and Exosuit for every other kind. They have a
        // closed cabin, 60 fuel, a burn rate of 1 for cars and 1.5 otherwise, profile ammo and a
        // single seat.
        Syvotix.Equipment.EquipmentDefinition stateDefinition = legacy
            ? new Syvotix.Equipment.EquipmentDefinition(definition.Id,
                definition.Kind == SharedEquipmentKind.Car ? Syvotix.Equipment.EquipmentKind.Car : Syvotix.Equipment.EquipmentKind.Exosuit,
                Profile.Health, true, 0.8, 1.5, 60, definition.Kind == SharedEquipmentKind.Car ? 1 : 1.5,
                Profile.Ammo, 1, true)
            : Profile.Model(definition.Id);
        // Preserve existing saved legacy style values; catalog equipment uses named IDs.
        string style = string.IsNullOrEmpty(definition.StyleId)
            ? legacy ? (definition.Style % 2 == 0
                ? "civilian-retro"
                : "sci-fi-testlab")
                : Syvotix.Equipment.EquipmentAppearance.Styles[Mathf.Abs(definition.Style) % Syvotix.Equipment.EquipmentAppearance.Styles.Count]
            : definition.StyleId;
        // Explicit style and palette IDs win. Without them, legacy units pick one of two fixed
        // names by the parity of Style. Catalog units index the appearance tables by the absolute
        // Style modulo the table size; for example, Style -5 with a four-entry table picks index
        // 1.
        string palette = string.IsNullOrEmpty(definition.PaletteId)
            ? legacy ? (definition.Style % 2 == 0
                ? "safety-orange"
                : "ice-cyan")
                : Syvotix.Equipment.EquipmentAppearance.Palettes[Mathf.Abs(definition.Style) % Syvotix.Equipment.EquipmentAppearance.Palettes.Count]
            : definition.PaletteId;
        // The variant seed is Style clamped at zero, so every negative style shares seed 0.
        State = new Syvotix.Equipment.EquipmentState(stateDefinition, style, palette, Mathf.Max(0, definition.Style));
        // The placed position is treated as the bottom centre, and the body centre is raised by
        // half the hull height. For example, a 2-tall hull spawns 1 unit up.
        transform.position = definition.Position + Vector2.up * Size.y * 0.5f;
        equipmentAudio = gameObject.AddComponent<EquipmentAudio>();
        equipmentAudio.Initialize(this, session, session ? session.GetComponentInChildren<Syvotix.Audio.MvpAudio>(true) : null);
        Body = gameObject.AddComponent<Rigidbody2D>();
        Body.mass = Profile.Mass;
        // Rotation stays frozen because seat, muzzle and weak-point offsets are added to the body
        // position without any rotation.
        Body.freezeRotation = true;
        Body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        Body.interpolation = RigidbodyInterpolation2D.Interpolate;
        // The hull collider matches the profile size. CanApproach and TryInteract measure reach to
        // its closest point, and destruction disables it.
        hull = gameObject.AddComponent<BoxCollider2D>(); hull.size = Size; hull.edgeRadius = 0.04f; hull.sharedMaterial = PrototypeCombatVisuals.ActorMaterial;
        // Gliders get a second solid collider: a wide, thin wing 1.1 units above centre.
        // Destruction and RestoreState toggle it together with the hull.
        if (definition.Kind == SharedEquipmentKind.Glider) {
            GameObject wingObject = new GameObject("Physical glider wing"); wingObject.transform.SetParent(transform, false);
            wingObject.transform.localPosition = Vector2.up * 1.1f; wing = wingObject.AddComponent<BoxCollider2D>();
            wing.size = new Vector2(3.6f, 0.3f); wing.sharedMaterial = PrototypeCombatVisuals.ActorMaterial;
        }
        GameObject artObject = new GameObject("Native equipment body art"); artObject.transform.SetParent(transform, false);
        visual = artObject.AddComponent<SpriteRenderer>(); visual.sortingOrder = 8; RefreshArt();
        // The warning sprite floats just above the hull. It stays hidden until FixedUpdate shows
        // it while a boarding is pending.
        GameObject cueObject = new GameObject("Takeover warning"); cueObject.transform.SetParent(transform, false);
        cueObject.transform.localPosition = Vector2.up * (Size.y * 0.5f + 0.25f); cue = cueObject.AddComponent<SpriteRenderer>();
        cue.sprite = CombatPixelArt.Warning(); cue.sortingOrder = 12; cue.enabled = false;
        GameObject turretObject = new GameObject("Shared directional weapon"); turretObject.transform.SetParent(transform, false);
        turretVisual = turretObject.AddComponent<SpriteRenderer>(); turretVisual.sprite = Syvotix.Art.EnemySpriteVisuals.Weapon(EnemyArchetype.NervousTurret); turretVisual.sortingOrder = 9;
        // Only catalog units get a weak-point trigger. LateUpdate moves it every frame to
        // WeakPointPosition so it follows facing.
        if (!legacy) {
            GameObject pointObject = new GameObject("Equipment weak point"); pointObject.transform.SetParent(transform, false);
            BoxCollider2D pointCollider = pointObject.AddComponent<BoxCollider2D>(); pointCollider.size = new Vector2(0.32f, 0.32f);
            pointCollider.isTrigger = true; weakPoint = pointObject.AddComponent<EquipmentWeakPointRegion>();
            weakPoint.Initialize(this);
        }
    }
    /// <summary>
    /// During an active local match, team rules decide between two different actors. Otherwise, and
    /// for the same actor on both sides, friends share a category: two heroes, two enemies or two
    /// civilian pilots. A missing actor on either side is never friendly, so TryInteract treats an
    /// empty driver seat as a takeover target.
    /// </summary>
    private static bool Friendly(PrototypeActor a, PrototypeActor b) {
        if (!a || !b) return false;
        PrototypeGameSession session = a.GetComponentInParent<PrototypeGameSession>();
        if (session && session.IsLocalMatchActive && !ReferenceEquals(a, b)) return !CombatTeams.IsEnemy(a, b);
        return a.IsHero && b.IsHero || a is PrototypeEnemy && b is PrototypeEnemy || a is CivilianPilot && b is CivilianPilot;
    }
    /// <summary>
    /// In an active local match, damage from an actor to a piloted unit follows the team rule
    /// between that actor and the driver. Other sources, empty units and play outside a match
    /// always hit, unless the unit is already destroyed.
    /// </summary>
    public bool AcceptsWorldDamage(IWorldDamageable source) {
        if (Destroyed) return false;
        if (session && session.IsLocalMatchActive && Occupant && source is PrototypeActor actor)
            return CombatTeams.CanDamage(actor, Occupant);
        return true;
    }
    /// <summary>
    /// Holds the source actor only for the duration of this hit, so that a destroying hit can
    /// credit the killed riders. The earlier value is put back in finally, so a hit nested inside
    /// another still leaves the outer source in place.
    /// </summary>
    public void ApplySourcedWorldDamage(float damage, Vector2 impulse, IWorldDamageable source) {
        if (!AcceptsWorldDamage(source)) return;
        PrototypeActor previous = lastEquipmentDamageSource;
        lastEquipmentDamageSource = source as PrototypeActor;
        try { ApplyWorldDamage(damage, impulse); } finally { lastEquipmentDamageSource = previous; }
    }
    /// <summary>
    /// Returns -1 when the actor holds no seat. Entries are checked in dictionary order, but each
    /// actor holds at most one seat.
    /// </summary>
    public int SeatOf(PrototypeActor actor) { foreach (KeyValuePair<int, PilotState> pair in pilots) if (pair.Value.Actor == actor) return pair.Key; return -1; }
    public PrototypeActor PilotAt(int seat) { return pilots.TryGetValue(seat, out PilotState pilot) && pilot.Actor ? pilot.Actor : null; }
    /// <summary>
    /// One button both mounts and dismounts. A mounted user tries to exit. Otherwise the nearest
    /// intact, approachable unit within 1.35 of its hull is chosen. With a friendly driver, the
    /// user takes the lowest free passenger seat from 1 up. If no seat is free, or the driver is
    /// hostile or absent, it requests seat 0 as a takeover.
    /// </summary>
    public static bool TryInteract(PrototypeActor user) {
        if (!user || !user.Alive) return false;
        if (user.MountedEquipment) return user.MountedEquipment.TryExit(user);
        RuntimeSharedEquipment best = null; float bestDistance = 1.35f;
        foreach (RuntimeSharedEquipment equipment in All) {
            if (!equipment || equipment.Destroyed || !equipment.CanApproach(user)) continue;
            float distance = Vector2.Distance(user.Body.position, equipment.hull.ClosestPoint(user.Body.position));
            if (distance < bestDistance) { best = equipment; bestDistance = distance; }
        }
        if (!best) return false;
        if (Friendly(user, best.Occupant))
            for (int i=1;i<best.State.Definition.Seats;i++)
                if (best.State.GetOccupant(i)==null) return best.RequestSeat(user,i);
        return best.RequestTakeover(user);
    }
    public bool RequestTakeover(PrototypeActor user) { return RequestSeat(user, 0); }
    /// <summary>
    /// Only records intent; FixedUpdate performs the mount after 0.55 s. It rejects bad seats, dead
    /// or mounted users, destroyed units, a different pending user and blocked approaches.
    /// Passenger seats must be empty, and in a local match a seated teammate cannot be displaced. A
    /// repeat call from the pending user succeeds only for the same seat and does not restart the
    /// timer.
    /// </summary>
    public bool RequestSeat(PrototypeActor user, int seat) {
        if (seat < 0 || State == null || seat >= State.Definition.Seats || !user || !user.Alive || user.MountedEquipment || Destroyed || (pending && pending!=user) || !CanApproach(user)) return false;
        if (seat > 0 && State.GetOccupant(seat) != null) return false;
        if (session && session.IsLocalMatchActive && PilotAt(seat) && !CombatTeams.IsEnemy(user, PilotAt(seat))) return false;
        if (pending == user) return pendingSeat == seat;
        pending = user; pendingSeat = seat; pendingSince = Time.time; pendingHealth = user.Health;
        if (session) session.Notify(session.Text(seat == 0 ? "ЗАХВАТ — пилот может уехать или отбиться" : "ПОСАДКА — пассажирское место", seat == 0 ? "TAKEOVER — pilot can drive away or fight back" : "BOARDING — passenger seat"));
        return true;
    }
    /// <summary>
    /// Needs the user within 1.35 of the hull and a clear box sweep, ignoring other actors, from
    /// the user to the driver seat. The driver seat is used even when a passenger seat is
    /// requested.
    /// </summary>
    public bool CanApproach(PrototypeActor user) { return user && user.Body && Body && !Destroyed && Vector2.Distance(user.Body.position, hull.ClosestPoint(user.Body.position)) <= 1.35f && ClearSweep(user, user.Body.position, SeatPosition(0), false); }
    /// <summary>
    /// Wearables seat the rider at the centre. Closed cabins lift the seat 0.2 for cars and 0
    /// otherwise. Open frames place riders half the hull height plus 0.4 above centre. Odd seats
    /// move left and even seats right by 0.3 of hull width, capped at 0.7, and seat 3 goes 1.4
    /// times further. For example, a 3-wide hull puts seat 1 at -0.7, seat 2 at 0.7 and seat 3 at
    /// -0.98.
    /// </summary>
    private Vector2 SeatPosition(int seat) {
        float lift = Profile.Wearable ? 0f : Profile.ClosedCabin ? (Definition.Kind == SharedEquipmentKind.Car ? 0.2f : 0f) : Size.y * 0.5f + 0.4f;
        float spread = seat == 0 ? 0 : ((seat % 2 == 1 ? -1 : 1) * Mathf.Min(Size.x * 0.3f, 0.7f) * (seat == 3 ? 1.4f : 1f));
        return Body.position + new Vector2(spread, lift);
    }
    /// <summary>
    /// Uses the actor's box collider scaled to world size, or a fixed fallback size when the actor
    /// has no box collider.
    /// </summary>
    private Vector2 ActorSize(PrototypeActor actor) { BoxCollider2D collider=actor.GetComponent<BoxCollider2D>(); return collider ? Vector2.Scale(collider.size,(Vector2)actor.transform.lossyScale) : new Vector2(0.625f,1.1875f); }
    /// <summary>
    /// Ignores triggers, this unit's own colliders and the moving actor itself. Other actors block
    /// only when includeActors is set.
    /// </summary>
    private bool Obstacle(Collider2D collider, PrototypeActor actor, bool includeActors) {
        if (!collider || collider.isTrigger || collider.attachedRigidbody == Body || collider.GetComponentInParent<PrototypeActor>() == actor) return false;
        return includeActors || collider.GetComponentInParent<PrototypeActor>() == null;
    }
    /// <summary>
    /// Shrinks the actor box by 0.04 so that merely touching a surface does not block. It casts
    /// along the path and also overlaps at the destination; any obstacle in either fails the sweep.
    /// </summary>
    private bool ClearSweep(PrototypeActor actor, Vector2 from, Vector2 to, bool includeActors) {
        Vector2 size=ActorSize(actor)-Vector2.one*0.04f,delta=to-from;
        foreach (RaycastHit2D hit in Physics2D.BoxCastAll(from,size,0f,delta.normalized,delta.magnitude)) if (Obstacle(hit.collider,actor,includeActors)) return false;
        foreach (Collider2D hit in Physics2D.OverlapBoxAll(to,size,0f)) if (Obstacle(hit,actor,includeActors)) return false;
        return true;
    }
    /// <summary>
    /// A wearable with no pending boarder releases at the seat if that spot is clear. Otherwise the
    /// candidates lie just past the hull edge, preferring the side away from a pending boarder.
    /// Each one sits at floor level or seat height, whichever is higher, raised by 0, 0.35 or 0.7,
    /// and must be reachable by a sweep that also counts actors. For example, a 3-wide hull and a
    /// 0.625-wide actor give 1.5 + 0.3125 + 0.15 = 1.9625 from centre.
    /// </summary>
    private bool FindExit(PrototypeActor actor, out Vector2 position) {
        int seat=SeatOf(actor); Vector2 safe=SeatPosition(Mathf.Max(0,seat)),size=ActorSize(actor);
        int toward=pending && pending.Body.position.x>Body.position.x?-1:1;
        if (Profile.Wearable && !pending && ClearSweep(actor,safe,safe,true)) { position=safe; return true; }
        int[] sides=new[]{toward,-toward};
        float[] heights=new[]{0f,0.35f,0.7f};
        foreach (int side in sides) foreach (float height in heights) {
            Vector2 candidate=new Vector2(Body.position.x+side*(Size.x*0.5f+size.x*0.5f+0.15f),Mathf.Max(safe.y,Body.position.y-Size.y*0.5f+size.y*0.5f+0.03f)+height);
            if (ClearSweep(actor,safe,candidate,true)) { position=candidate; return true; }
        }
        // Broken hulls cannot force a move; release in place rather than strand a live pilot forever.
        if (Destroyed && ClearSweep(actor, safe, safe, true)) { position = safe; return true; }
        position = default; return false;
    }
    /// <summary>
    /// Turns the actor's physics off and snaps it to the seat, where LateUpdate keeps it, and hides
    /// its sprites in closed cabins. Open cabins add a trigger at the seat sized to the actor, or
    /// for wearables to the larger of actor and hull plus 0.06. Only the live side changes here:
    /// FixedUpdate calls TryMount first, and RestoreOccupant relies on the restored snapshot. Seat
    /// 0 starts with cleared input so that old commands do not carry over.
    /// </summary>
    private void Attach(PrototypeActor actor, int seat) { PilotState pilot=new PilotState{Actor=actor,Simulated=actor.Body.simulated,Gravity=actor.Body.gravityScale}; pilots[seat]=pilot; actor.MountedEquipment=this; actor.Body.linearVelocity=Vector2.zero; actor.Body.simulated=false; actor.Body.position=SeatPosition(seat); actor.transform.position=SeatPosition(seat); foreach (SpriteRenderer renderer in actor.GetComponentsInChildren<SpriteRenderer>()) { pilot.Renderers[renderer]=renderer.enabled; if (Profile.ClosedCabin) renderer.enabled=false; }
        if (!Profile.ClosedCabin) { GameObject pilotRegion=new GameObject("Exposed pilot "+seat); pilotRegion.transform.SetParent(transform,false); pilotRegion.transform.position=SeatPosition(seat); BoxCollider2D collider=pilotRegion.AddComponent<BoxCollider2D>(); collider.size=Profile.Wearable?Vector2.Max(ActorSize(actor),Size)+Vector2.one*0.06f:ActorSize(actor); collider.isTrigger=true; pilot.Region=pilotRegion.AddComponent<EquipmentPilotRegion>(); pilot.Region.Initialize(this,actor); }
        if (seat == 0) { inputMove=0; inputFire=inputJump=false; jumpWasHeld=false; } }
    /// <summary>
    /// Reverses Attach for whichever seat holds the actor. Renderers that still exist get their
    /// saved flags back. The region is deactivated before its deferred destroy so it stops acting
    /// at once. Simulated and gravity are restored before the actor is placed with the given
    /// velocity. State's occupant record is left to the caller.
    /// </summary>
    private void Detach(PrototypeActor actor, Vector2 position, Vector2 velocity) { int seat=SeatOf(actor); if (seat<0) return; PilotState pilot=pilots[seat]; foreach(var pair in pilot.Renderers) if(pair.Key) pair.Key.enabled=pair.Value; if(pilot.Region) { pilot.Region.gameObject.SetActive(false); Destroy(pilot.Region.gameObject); } actor.MountedEquipment=null; if(actor.Body) { actor.Body.gravityScale=pilot.Gravity; actor.Body.simulated=pilot.Simulated; actor.Body.position=position; actor.transform.position=position; actor.Body.linearVelocity=velocity; } pilots.Remove(seat); if(seat==0) { inputMove=0; inputFire=inputJump=false; } }
    public bool TryExit() { return Occupant && TryExit(Occupant); }
    /// <summary>
    /// Unlike TryExit, this skips the exit search and leaves the actor at its seat with zero
    /// velocity, so a blocked exit cannot make it fail.
    /// </summary>
    public bool ReleaseSeatForTeamLeave(PrototypeActor actor) {
        int seat = SeatOf(actor);
        if (seat < 0 || !actor) return false;
        if (!Destroyed) State.TryDismount(seat, true);
        Detach(actor, SeatPosition(seat), Vector2.zero);
        if (seat == 0) equipmentAudio.StopMotion();
        return true;
    }
    public bool TryExit(PrototypeActor actor) {
        // Fails with a notice when no exit spot is clear. Non-wearables add a push of 3 toward the
        // exit side and 2 upward to the unit's velocity. For example, exiting to the left of a
        // unit moving at (4,0) gives (1,2). State's occupant is cleared only while the unit is
        // intact.
        int seat=SeatOf(actor); if(seat<0 || !actor) return false; if(!FindExit(actor,out Vector2 exit)) { if(session) session.Notify(session.Text("Выход перекрыт","Exit blocked")); return false; } if(!Destroyed) State.TryDismount(seat,true); Detach(actor,exit,Body.linearVelocity+(Profile.Wearable?Vector2.zero:new Vector2(Mathf.Sign(exit.x-Body.position.x)*3f,2f))); if(seat==0) equipmentAudio.StopMotion(); equipmentAudio.PlayAction("exited"); return true; }
    /// <summary>
    /// The aim defaults to horizontal: the sign of any move larger than 0.1, otherwise the current
    /// facing.
    /// </summary>
    public void SetInput(PrototypeActor user, float move, bool fire, bool jump) { SetInput(user, move, fire, jump, new Vector2(Mathf.Abs(move)>0.1f?Mathf.Sign(move):facing,0f)); }
    /// <summary>
    /// Ignored unless the caller is the driver. The timestamp lets FixedUpdate drop this input if
    /// it is not refreshed within 0.15 s.
    /// </summary>
    public void SetInput(PrototypeActor user, float move, bool fire, bool jump, Vector2 aim) { if(Occupant!=user) return; inputMove=Mathf.Clamp(move,-1f,1f); inputFire=fire; inputJump=jump; inputTime=Time.time; inputAim=FreeAim.Normalize(aim, facing); }
    /// <summary>
    /// Returns true when the AI has acted this step, and a passenger simply reports true. A driver
    /// heads toward a target that is alive, not a hidden hero and in clear line of fire, and holds
    /// position within 5 units of it. With no such target it keeps its current facing.
    /// </summary>
    public static bool UpdateAI(PrototypeActor actor, PrototypeActor target, bool aggressive) {
        if (actor.MountedEquipment) { RuntimeSharedEquipment vehicle=actor.MountedEquipment; if(vehicle.Occupant!=actor) return true; bool reachableTarget=target && target.Alive && (!(target is PrototypeHeroController hidden)||!hidden.Hidden) && vehicle.ClearAim(target.Body.position); float driveDirection=reachableTarget ? Mathf.Sign(target.Body.position.x-vehicle.Body.position.x) : vehicle.facing;
            // Non-aggressive civilian drivers patrol near their placement, turning back once more
            // than 5 units away and moving at 35% input.
            if (actor is CivilianPilot && !aggressive) { float distance=vehicle.Body.position.x-vehicle.Definition.Position.x; if(Mathf.Abs(distance)>5f) driveDirection=-Mathf.Sign(distance); driveDirection*=0.35f; }
            if (reachableTarget && Mathf.Abs(target.Body.position.x - vehicle.Body.position.x) < 5f) driveDirection = 0f;
            // The probe distance scales with the move value, so a slow patrol probes nearer the
            // hull. Ground units stop at a ledge instead of driving off it; airborne ones carry
            // on.
            bool floorAhead=vehicle.FloorAhead(driveDirection);
            if (!floorAhead && !vehicle.Airborne) driveDirection = 0f;
            // Jetpacks thrust only with fuel and while more than 3 below the world top. They
            // thrust to climb toward a target more than 1 higher, or to catch a fall when no floor
            // is ahead and upward speed is under 1.
            bool jump=vehicle.Definition.Kind==SharedEquipmentKind.Jetpack && vehicle.State.Fuel > 0 && ((reachableTarget && target.Body.position.y > vehicle.Body.position.y + 1f) || (!floorAhead && vehicle.Body.linearVelocity.y < 1f)) && vehicle.Body.position.y < vehicle.world.Height - 3;
            vehicle.SetInput(actor, driveDirection, aggressive && reachableTarget, jump, reachableTarget ? FreeAim.Normalize(target.Body.position - vehicle.Body.position, vehicle.facing) : new Vector2(vehicle.facing,0f)); return true; }
        // An unmounted AI looks for units that are intact, have fuel or no engine, and are not
        // pending for someone else. Occupied units are skipped unless the AI is aggressive or an
        // opportunistic civilian. In reach it requests a takeover and stops sideways motion.
        // Otherwise it returns after the first unit it starts walking toward.
        foreach (RuntimeSharedEquipment equipment in All) if (equipment && !equipment.Destroyed && (!equipment.HasEngine || equipment.State.Fuel > 0) && !(equipment.PendingUser && equipment.PendingUser != actor)) { if(equipment.Occupant && !aggressive) { CivilianPilot passenger=actor as CivilianPilot; if(passenger==null || !passenger.Opportunistic) continue; } if (equipment.CanApproach(actor) && equipment.RequestTakeover(actor)) { actor.Body.linearVelocity = new Vector2(0,actor.Body.linearVelocity.y); return true; } if (RuntimeEquipmentApproach.TryWalk(actor, equipment, equipment.world)) return true; }
        return false;
    }
    /// <summary>
    /// Casts 1.25 down from a point past the front edge, near the hull bottom. Only solid colliders
    /// that are not this unit and not actors count as floor.
    /// </summary>
    public bool FloorAhead(float move) { foreach (RaycastHit2D hit in Physics2D.RaycastAll(Body.position+new Vector2(move*(Size.x*0.5f+0.45f),-Size.y*0.5f+0.15f),Vector2.down,1.25f)) if (!hit.collider.isTrigger && hit.collider.attachedRigidbody!=Body && hit.collider.GetComponentInParent<PrototypeActor>()==null) return true; return false; }
    /// <summary>
    /// Fails when any solid collider, other than this unit's or an actor's, lies on the line from
    /// the driver seat. It also needs the target closer than 15 units, compared as 225 squared.
    /// </summary>
    private bool ClearAim(Vector2 target) { Vector2 from=SeatPosition(0),delta=target-from; foreach (RaycastHit2D hit in Physics2D.RaycastAll(from,delta.normalized,delta.magnitude)) if (!hit.collider.isTrigger && hit.collider.attachedRigidbody!=Body && hit.collider.GetComponentInParent<PrototypeActor>()==null) return false; return delta.sqrMagnitude<225f; }
    /// <summary>
    /// Any contact whose normal points mostly up (y above 0.6) counts as ground. Only the first 12
    /// contacts fit in the buffer.
    /// </summary>
    private bool Grounded() { int count=Body.GetContacts(contacts); for(int i=0;i<count;i++) if(contacts[i].normal.y>0.6f) return true; return false; }
    /// <summary>
    /// Order matters: the fall-out check, then the pending boarding, then seat cleanup, then
    /// driving. A missing world releases everyone and disables the component for good.
    /// </summary>
    private void FixedUpdate() {
        if (session && !session.Playing) return; if (!world) { DetachForRemoval(); enabled=false; return; }
        // Falling below -8 destroys the unit through overwhelming damage, which also ejects or
        // kills its riders.
        if (!Destroyed && Body.position.y < -8f) { ApplyWorldDamage(10000f, Vector2.zero); return; }
        // Cancels if the user dies, loses health, mounts elsewhere or leaves reach. After 0.55 s,
        // a teammate in the seat cancels it during a local match, while a hostile occupant
        // registers an attack and must be ejected by TryExit first. The mount needs a free seat
        // and State accepting the user ID, and pending clears whatever the outcome.
        if (pending) { if (!pending.Alive || pending.Health < pendingHealth || pending.MountedEquipment || !CanApproach(pending)) pending=null; else if (Time.time-pendingSince>=0.55f) { PrototypeActor boarding=pending; int boardingSeat=pendingSeat; if(PilotAt(boardingSeat) && session && session.IsLocalMatchActive && !CombatTeams.IsEnemy(boarding,PilotAt(boardingSeat))) { pending=null; return; } if(PilotAt(boardingSeat)) CombatTeams.RegisterAttack(boarding); if((!PilotAt(boardingSeat) || TryExit(PilotAt(boardingSeat))) && State.TryMount(boarding.EquipmentUserId, boardingSeat)) { Attach(boarding,boardingSeat); equipmentAudio.PlayAction("boarded"); } pending=null; } }
        // Blinks between orange and white four times a second while a boarding is pending.
        if (cue) { cue.enabled=pending; cue.color=Color.Lerp(new Color(1f,.45f,.12f),Color.white,Mathf.PingPong(Time.time*8f,1f)); }
        // Removes seat entries whose actor was destroyed or died. Live bodies are dropped at the
        // seat with the unit's velocity, and State's occupant is cleared unless the unit is
        // destroyed. Occupant IDs with no actor are cleared too, unless a restore is still waiting
        // for RestoreOccupant.
        for (int seat = 0; seat < State.Definition.Seats; seat++) {
            PrototypeActor pilot=PilotAt(seat);
            if (pilots.ContainsKey(seat)) {
                if (!pilot || !pilot.Alive) {
                    if (pilot) Detach(pilot,SeatPosition(seat),Body.linearVelocity);
                    else { PilotState staleState=pilots[seat]; if(staleState.Region){staleState.Region.gameObject.SetActive(false);Destroy(staleState.Region.gameObject);} pilots.Remove(seat); }
                    if(Destroyed) continue;
                    State.TryDismount(seat,true); continue;
                }
            }
            if (!pilot && State.GetOccupant(seat) != null && restoredOccupants == null) State.TryDismount(seat,true);
        }
        // A piloted, intact glider falls under 0.24 gravity; anything else uses full gravity.
        Body.gravityScale=Definition.Kind==SharedEquipmentKind.Glider && Occupant && !Destroyed?0.24f:1f;
        if (!Occupant || Destroyed) return;
        // jumpPressed is true only on the first step of a hold, so slams fire once per press.
        // Jetpack and exosuit use the held flag instead.
        if (Time.time-inputTime>0.15f) { inputMove=0; inputFire=false; inputJump=false; } bool jumpPressed=inputJump && !jumpWasHeld; jumpWasHeld=inputJump;
        if (Mathf.Abs(inputMove)>0.1f) facing=inputMove>0?1:-1; float dt=Time.fixedDeltaTime;
        // Horizontal speed moves toward move × Speed by at most 25·dt per step, which is 0.5 per
        // step at 0.02 s. Engines burn fuel while moving, except jetpacks while thrusting, which
        // pay in the block below.
        if (State.Powered) {
            Body.linearVelocity=new Vector2(Mathf.MoveTowards(Body.linearVelocity.x,inputMove*Speed,dt*25f),Body.linearVelocity.y);
            if (HasEngine && Mathf.Abs(inputMove)>0.05f && (Definition.Kind!=SharedEquipmentKind.Jetpack || !inputJump)) State.ConsumeFuel(dt);
        }
        // Thrust scales with the fuel actually drawn this step, so a nearly empty tank pushes
        // weakly. Support cancels gravity. Vertical speed rises by (support + maxClimb)·dt·scale
        // but is capped at baseClimb plus one step of support. The E15 profile uses the lower pair
        // of limits.
        if (Definition.Kind==SharedEquipmentKind.Jetpack && inputJump && State.Powered) { double consumed=State.ConsumeFuel(dt); float climbScale=dt>0f?(float)(consumed/(dt*State.Definition.FuelBurnPerSecond)):0f,support=Mathf.Max(0f,-Physics2D.gravity.y*Body.gravityScale);
            float maxClimb=Profile.Id=="E15"?26f:34f,baseClimb=Profile.Id=="E15"?6f:8f;
            Body.linearVelocity=new Vector2(Body.linearVelocity.x,Mathf.Min(baseClimb+support*dt,Body.linearVelocity.y+(support+maxClimb)*dt*climbScale)); }
        if (Definition.Kind==SharedEquipmentKind.Glider && Body.linearVelocity.y<-2.4f) Body.linearVelocity=new Vector2(Body.linearVelocity.x,-2.4f);
        // The exosuit leaps only from the ground and at most once per 0.8 s, charging ConsumeFuel
        // with 1.
        if (inputJump && Definition.Kind==SharedEquipmentKind.Exosuit && Time.time>=nextJump && Grounded() && State.Powered) { Body.linearVelocity=new Vector2(Body.linearVelocity.x,12f); nextJump=Time.time+.8f; State.ConsumeFuel(1f); }
        // The slam shares nextJump with the exosuit leap, so one cooldown governs both.
        if (jumpPressed && Profile.Weapon==CatalogEquipmentWeapon.EarthShell && Time.time>=nextJump && State.Powered) { MeleeAttack(100f,1.65f); State.ConsumeFuel(.8f); nextJump=Time.time+.8f; equipmentAudio.PlayAction("ground_slam"); }
        if (inputFire && Time.time>=nextShot && State.Powered) FireWeapon();
        // Motion audio follows airtime for gliders, thrust for jetpacks and moving input for the
        // rest. Its intensity is full for jetpacks, speed over Speed for gliders and move
        // magnitude otherwise.
        equipmentAudio.NoteMotion(Definition.Kind==SharedEquipmentKind.Glider ? !Grounded() : (State.Powered&&(Definition.Kind==SharedEquipmentKind.Jetpack?inputJump:Mathf.Abs(inputMove)>.05f)),Definition.Kind==SharedEquipmentKind.Jetpack?1f:Definition.Kind==SharedEquipmentKind.Glider?Mathf.Clamp01(Body.linearVelocity.magnitude/Speed):Mathf.Abs(inputMove));
    }
    /// <summary>
    /// Lets a wearable's driver fire outside the input loop under the same power, cooldown and
    /// weapon checks. It returns true only if FireWeapon changed State's revision.
    /// </summary>
    public bool RequestAuxiliaryFire(PrototypeActor user)
    {
        if (session && !session.Playing || !user || Occupant != user || !Profile.Wearable ||
            !State.Powered || Time.time < nextShot || Profile.Weapon == CatalogEquipmentWeapon.None) return false;
        long beforeShot = State.Revision; FireWeapon(); return State.Revision != beforeShot;
    }
    /// <summary>
    /// Melee weapons spend ammo only when the profile has ammo; ranged ones always need a round.
    /// The muzzle sits on the hull box along the aim at the nearer edge crossing; for example, aim
    /// (1,0) on a 2-wide hull gives 1.18. Pellet offsets are symmetric: five pellets at 1.5 give
    /// -3, -1.5, 0, 1.5 and 3.
    /// </summary>
    private void FireWeapon() {
        CatalogEquipmentWeapon weapon=Profile.Weapon; if(weapon==CatalogEquipmentWeapon.None) return;
        bool melee=weapon==CatalogEquipmentWeapon.Fists||weapon==CatalogEquipmentWeapon.Drill||weapon==CatalogEquipmentWeapon.EnergyBlade;
        if(!melee && !State.TryFire(1)) return;
        if(melee && Profile.Ammo>0 && !State.TryFire(1)) return;
        CombatTeams.RegisterAttack(Occupant); nextShot=Time.time+Profile.ShotInterval;
        if(melee) MeleeAttack(Profile.ShotDamage,weapon==CatalogEquipmentWeapon.EnergyBlade?1.8f:1.5f,weapon);
        else {
            // Block bombs always drop straight down, whatever the aim.
            Vector2 direction=weapon==CatalogEquipmentWeapon.BlockBomb?Vector2.down:inputAim;
            float side=Mathf.Abs(direction.x)>0.01f?(Size.x*0.5f+0.18f)/Mathf.Abs(direction.x):Mathf.Infinity;
            float vertical=Mathf.Abs(direction.y)>0.01f?(Size.y*0.5f+0.18f)/Mathf.Abs(direction.y):Mathf.Infinity;
            Vector2 muzzle=FreeAim.Muzzle(Body.position,direction,Mathf.Min(side,vertical));
            int pellets=weapon==CatalogEquipmentWeapon.IceVolley?3:weapon==CatalogEquipmentWeapon.HornShotgun?5:weapon==CatalogEquipmentWeapon.FirePipe?3:1;
            for(int i=0;i<pellets;i++) {
                float offset=((i-(pellets-1)*.5f))*(weapon==CatalogEquipmentWeapon.FirePipe?2.5f:1.5f);
                PrototypeProjectile.Launch(world,Occupant,muzzle,direction*Profile.ProjectileSpeed+FreeAim.Spread(direction,offset),
                    weapon==CatalogEquipmentWeapon.IceVolley?Color.cyan:new Color(1f,.8f,.3f),Profile.ShotDamage,weapon==CatalogEquipmentWeapon.FirePipe?.4f:1.6f,
                    weapon==CatalogEquipmentWeapon.EarthShell||weapon==CatalogEquipmentWeapon.BlockBomb,weapon==CatalogEquipmentWeapon.IceVolley,Profile.BlastRadius); }
            PrototypeCombatVisuals.Flash(muzzle,.4f,Color.yellow,.07f);
            if(session) session.ItemWeaponFired(Occupant,muzzle,direction,Profile.BlastRadius>1f?1.1f:.55f);
        }
        equipmentAudio.PlayWeapon(weapon);
        // Engines pay 0.45 fuel per melee swing and 0.05 per ranged shot.
        if (HasEngine) State.ConsumeFuel(melee ? .45f : .05f);
    }
    /// <summary>
    /// Strikes a circle of radius 0.65 × reach, centred ahead along the aim. Each damageable object
    /// is hit at most once through the set. Heroes take 1 damage instead of the full amount.
    /// Terrain cells are struck afterwards, and structureHit records whether any of them lost
    /// health.
    /// </summary>
    private void MeleeAttack(float damage, float reach, CatalogEquipmentWeapon weapon = CatalogEquipmentWeapon.None) {
        CombatTeams.RegisterAttack(Occupant);
        bool structureHit=false;
        Vector2 structureOrigin=Body.position;
        Vector2 center=structureOrigin+inputAim*(Size.x*.5f+reach*.45f);
        HashSet<IWorldDamageable> hit=new HashSet<IWorldDamageable>();
        foreach(Collider2D collider in Physics2D.OverlapCircleAll(center,reach*.65f)) if(collider && !collider.isTrigger && collider.attachedRigidbody!=Body) {
            PrototypeActor actor=collider.GetComponentInParent<PrototypeActor>();
            // Hostility follows team rules in a local match and the category rule otherwise. The
            // target also needs a clear line from the driver seat, and civilians are told who
            // attacked them.
            if(actor) { if(actor.MountedEquipment!=this && actor.Alive && !(session && session.IsLocalMatchActive ? !CombatTeams.CanDamage(Occupant,actor) : Friendly(actor,Occupant)) && ClearAim(actor.Body.position)) {
                if(actor is CivilianPilot passenger) passenger.NotifyAggression(Occupant); if(hit.Add(actor)) actor.TakeHit(actor.IsHero?1f:damage, inputAim*5f+Vector2.up*2f, Occupant, false); }
            } else foreach(MonoBehaviour behaviour in collider.GetComponentsInParent<MonoBehaviour>()) if(behaviour && behaviour is IWorldDamageable damageable && !ReferenceEquals(damageable,this) && hit.Add(damageable)) PrototypeCombatDamage.ApplyWorldDamage(damageable,damage,inputAim*4f,Occupant,false); }
        // Scans the square around the centre and keeps cells whose centres fall inside the circle
        // and in front of the body along the aim. The health drop is compared per cell.
        for(int y=Mathf.FloorToInt(center.y-reach*.6f);y<=Mathf.CeilToInt(center.y+reach*.6f);y++) for(int x=Mathf.FloorToInt(center.x-reach*.6f);x<=Mathf.CeilToInt(center.x+reach*.6f);x++) { Vector2 cell=new Vector2(x+.5f,y+.5f); if(Vector2.Distance(cell,center)<=reach*.65f && Vector2.Dot(cell-structureOrigin,inputAim)>0f) { float before=world.GetHealth(x,y); world.DamageAt(cell,damage); structureHit |= world.GetHealth(x,y)<before; } }
        PrototypeCombatVisuals.PixelBurst(center,new Color(.9f,.8f,.45f),8,5f);
        if(structureHit && weapon==CatalogEquipmentWeapon.Drill) equipmentAudio.PlayAction("drill_contact");
    }
    /// <summary>
    /// Runs after physics each frame to pin every rider to its seat and re-hide closed-cabin
    /// renderers. It then aims the turret sprite, moves the weak point and refreshes the art.
    /// </summary>
    private void LateUpdate() { foreach (var pair in pilots) { PilotState pilot=pair.Value; if(pilot.Actor && pilot.Actor.Body) { pilot.Actor.Body.position=SeatPosition(pair.Key); pilot.Actor.transform.position=SeatPosition(pair.Key); if(pilot.Region) pilot.Region.transform.position=SeatPosition(pair.Key);
        if(Profile.ClosedCabin) foreach (var render in pilot.Renderers.Keys) if(render) render.enabled=false; } }
        if (turretVisual) {
            // Melee-only weapons show no turret, and destruction hides it. The sprite flips when
            // aiming left.
            bool armed=Profile.Weapon!=CatalogEquipmentWeapon.None && Profile.Weapon!=CatalogEquipmentWeapon.Fists && Profile.Weapon!=CatalogEquipmentWeapon.Drill && Profile.Weapon!=CatalogEquipmentWeapon.EnergyBlade;
            turretVisual.enabled=!Destroyed && armed; turretVisual.flipY=inputAim.x<0;
            turretVisual.transform.localPosition=Vector2.up*0.15f+inputAim*0.3f;
            turretVisual.transform.localRotation=Quaternion.Euler(0,0,Mathf.Atan2(inputAim.y,inputAim.x)*Mathf.Rad2Deg);
        }
        if (weakPoint) weakPoint.transform.localPosition=WeakPointPosition();
        RefreshArt(); }
    /// <summary>
    /// Legacy art comes from kind and style. Catalog art uses a frame from 0 to 7 that advances at
    /// 12 per second while moving faster than 0.15 or thrusting, and frame 0 otherwise. Legacy
    /// units tint brown when destroyed and pulse red at the critical stage; catalog art stays
    /// white.
    /// </summary>
    private void RefreshArt() { if (!visual) return;
        visual.sprite = string.IsNullOrEmpty(Definition.CatalogId)
            ? SharedEquipmentPixels.Body(Definition.Kind,Definition.Style)
            : CatalogEquipmentPixels.Body(Profile, State, Mathf.Abs(Body ? Body.linearVelocity.x : 0f) > 0.15f || (Definition.Kind==SharedEquipmentKind.Jetpack && inputJump && State.Powered) ? Mathf.FloorToInt(Time.time*12f)%8 : 0);
        visual.flipX=facing<0; visual.transform.localPosition=Definition.Kind==SharedEquipmentKind.Jetpack?new Vector2(-facing*0.35f,0):Definition.Kind==SharedEquipmentKind.Glider?Vector2.up*0.7f:Vector2.zero; visual.color=string.IsNullOrEmpty(Definition.CatalogId)? (Destroyed?new Color(.38f,.32f,.28f):State.Stage==Equipment.EquipmentDamageStage.Critical?Color.Lerp(Color.white,new Color(1f,.4f,.25f),Mathf.PingPong(Time.time*4f,1f)):Color.white):Color.white; }
    /// <summary>
    /// Fails when destroyed, for non-finite or non-positive amounts, and when State reports nothing
    /// repaired.
    /// </summary>
    public bool TryRepair(float amount) {
        if (Destroyed || !float.IsFinite(amount) || amount <= 0f ||
            State.Repair(amount) <= 0d) return false;
        PrototypeCombatVisuals.PixelBurst(Body.position,new Color(.65f,.85f,.7f),4,5f);
        equipmentAudio.PlayAction("repair_committed");
        return true;
    }
    /// <summary>
    /// Local offsets depend on the profile: gliders at the forward wing, a listed group of IDs on
    /// the side opposite facing, two IDs on top, two IDs low at the front, and the rest mid-front.
    /// For example, facing -1 on a 2-wide hull puts the default point at (-1.06, 0).
    /// </summary>
    public Vector2 WeakPointPosition() { bool face=Profile.Id=="E02"||Profile.Id=="E03"||Profile.Id=="E04"||Profile.Id=="E06"||Profile.Id=="E10"||Profile.Id=="E14"||Profile.Id=="E16"||Profile.Id=="E20"; if(Profile.Kind==SharedEquipmentKind.Glider) return new Vector2(facing*1.86f,1.1f); if(face) return new Vector2(-facing*(Size.x*.5f+0.06f),Size.y*.15f); if(Profile.Id=="E05"||Profile.Id=="E07"||Profile.Kind==SharedEquipmentKind.Glider) return Vector2.up*(Size.y*.5f+.04f); if(Profile.Id=="E11"||Profile.Id=="E13") return new Vector2(facing*(Size.x*.5f+0.06f),-Size.y*.3f); return new Vector2(facing*(Size.x*.5f+0.06f),0f); }
    /// <summary>
    /// All world damage lands as a hull hit.
    /// </summary>
    public void ApplyWorldDamage(float damage, Vector2 impulse) { ApplyEquipmentDamage(damage, Equipment.EquipmentHit.Hull); }
    public void ApplySourcedEquipmentDamage(float damage, Equipment.EquipmentHit hit, PrototypeActor source) {
        if (!AcceptsWorldDamage(source)) return;
        PrototypeActor previous = lastEquipmentDamageSource;
        lastEquipmentDamageSource = source;
        try { ApplyEquipmentDamage(damage, hit); }
        finally { lastEquipmentDamageSource = previous; }
    }
    private PrototypeActor lastEquipmentDamageSource;
    /// <summary>
    /// hull_hit plays only when health actually dropped without destroying the unit. The destroying
    /// hit cancels boarding, disables the colliders and clears input. Each rider then ejects
    /// through TryExit if the profile allows it. Otherwise the rider is dropped at its seat,
    /// credited to the last source and killed. The pilot list is copied because Detach removes
    /// entries.
    /// </summary>
    public void ApplyEquipmentDamage(float damage, Equipment.EquipmentHit hit) {
        if (Destroyed || damage <= 0f || !float.IsFinite(damage)) return; float before=Health;
        Equipment.EquipmentDamageResult result=State.ApplyDamage(damage,hit,0);
        if (Health<before && !result.DestroyedNow) equipmentAudio.PlayAction("hull_hit");
        if (result.DestroyedNow) equipmentAudio.StopMotion();
        PrototypeCombatVisuals.PixelBurst(Body.position,new Color(.6f,.75f,.8f),5,5f);
        if (!result.DestroyedNow) return; pending=null; hull.enabled=false; if(wing) wing.enabled=false; inputMove=0; inputFire=false;
        foreach (PilotState pilot in new List<PilotState>(pilots.Values)) { PrototypeActor actor=pilot.Actor; if(!actor) continue; if(Profile.CanEject && TryExit(actor)) continue; Vector2 exit = SeatPosition(Mathf.Max(0, SeatOf(actor))); Detach(actor,exit,Vector2.zero); actor.RecordDamageSource(lastEquipmentDamageSource); actor.TakeDamage(10000f); }
        Body.gravityScale=1f; PrototypeCombatVisuals.PixelBurst(Body.position,new Color(1f,.6f,.15f),Profile.Kind==SharedEquipmentKind.Glider?5:16,7f); if(session) session.PlaySfx("metal_break"); }
    /// <summary>
    /// The impact ledger throttles ram damage per struck instance across collisions.
    /// </summary>
    private readonly ContactPoint2D[] contacts=new ContactPoint2D[12]; private readonly ImpactLedger impactLedger=new ImpactLedger();
    /// <summary>
    /// Only a piloted, intact unit rams. Impact is the largest normal energy across all contacts,
    /// and below 18 nothing happens. Every other damageable behaviour, other than the driver or
    /// this unit's riders, takes min(60, 0.12 × impact). For example, 300 deals 36 and 600 is
    /// capped at 60.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision){if(Destroyed || !Occupant) return;float impact=0;for(int i=0;i<collision.contactCount;i++) impact=Mathf.Max(impact,ImpactLedger.NormalEnergy(collision.relativeVelocity,collision.GetContact(i).normal,Body.mass));if(impact<18) return;
        foreach(MonoBehaviour behaviour in collision.collider.GetComponentsInParent<MonoBehaviour>()) if(behaviour && behaviour is IWorldDamageable damageable && !ReferenceEquals(damageable,this) && behaviour!=Occupant && !(behaviour is PrototypeActor actor && actor.MountedEquipment==this) && impactLedger.TryHit(behaviour.GetInstanceID(),Time.time)) damageable.ApplyWorldDamage(Mathf.Min(60,impact*.12f),Vector2.zero);
    }
    /// <summary>
    /// Cooldowns are stored as time remaining rather than deadlines, so they resume correctly under
    /// a different clock.
    /// </summary>
    public SharedEquipmentSnapshot CaptureState() {
        return new SharedEquipmentSnapshot { Position=Body.position, Velocity=Body.linearVelocity, State=State.Capture(), Facing=facing,
            ShotRemaining=Mathf.Max(0f,nextShot-Time.time), JumpRemaining=Mathf.Max(0f,nextJump-Time.time) };
    }
    public void RestoreState(SharedEquipmentSnapshot snapshot) {
        if (snapshot == null || snapshot.State == null) return;
        if (!float.IsFinite(snapshot.Position.x) || !float.IsFinite(snapshot.Position.y) || !float.IsFinite(snapshot.Velocity.x)
            || !float.IsFinite(snapshot.Velocity.y) || !float.IsFinite(snapshot.ShotRemaining) || !float.IsFinite(snapshot.JumpRemaining)
            || snapshot.ShotRemaining < 0f || snapshot.JumpRemaining < 0f) throw new ArgumentException("Invalid equipment physics snapshot.");
        // State is rebuilt before anything else on the unit changes, so a failure there leaves the
        // unit as it was. The live riders are released next without clearing the restored occupant
        // IDs.
        Equipment.EquipmentState restored = Equipment.EquipmentState.Restore(State.Definition, snapshot.State);
        DetachForRemoval(); pending=null; State=restored;
        Body.position=snapshot.Position; Body.linearVelocity=snapshot.Velocity; facing=snapshot.Facing<0?-1:1;
        nextShot=Time.time+snapshot.ShotRemaining; nextJump=Time.time+snapshot.JumpRemaining;
        // The colliders follow the restored destruction flag. The per-seat IDs are then held until
        // RestoreOccupant matches them to actors.
        hull.enabled=!State.Destroyed; if(wing) wing.enabled=!State.Destroyed;
        restoredOccupants=new string[State.Definition.Seats];
        for (int seat=0;seat<restoredOccupants.Length;seat++) restoredOccupants[seat]=State.GetOccupant(seat);
    }
    /// <summary>
    /// Does nothing unless RestoreState ran. Each saved ID goes to the first living, unmounted
    /// candidate with that ID, attached without the boarding delay. Seats left without a match are
    /// cleared in State unless the unit is destroyed. Clearing restoredOccupants then lets
    /// FixedUpdate resume clearing orphan IDs.
    /// </summary>
    public void RestoreOccupant(IEnumerable<PrototypeActor> actors) {
        if (restoredOccupants == null) return;
        List<PrototypeActor> candidates=new List<PrototypeActor>(actors);
        for (int seat=0;seat<restoredOccupants.Length;seat++) {
            string userId=restoredOccupants[seat]; if(string.IsNullOrEmpty(userId)) continue;
            PrototypeActor match=null;
            foreach (PrototypeActor candidate in candidates) if(candidate && candidate.Alive && candidate.EquipmentUserId==userId && !candidate.MountedEquipment) { match=candidate; break; }
            if (match) Attach(match,seat); else if (!Destroyed) State.TryDismount(seat,true);
        }
        restoredOccupants=null;
    }
    /// <summary>
    /// Releases everyone at their seats with the body's velocity, or zero without a body, and
    /// leaves State's occupant IDs untouched. OnDisable, RestoreState and FixedUpdate, when the
    /// world is gone, all rely on it.
    /// </summary>
    private void DetachForRemoval() {
        if (equipmentAudio) equipmentAudio.StopMotion(); pending=null;
        foreach (PilotState pilot in new List<PilotState>(pilots.Values)) {
            if (pilot.Actor) Detach(pilot.Actor,SeatPosition(Mathf.Max(0,SeatOf(pilot.Actor))),Body?Body.linearVelocity:Vector2.zero);
            else if (pilot.Region) { pilot.Region.gameObject.SetActive(false); Destroy(pilot.Region.gameObject); }
        }
        pilots.Clear();
    }
}}
