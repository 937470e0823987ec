/*
 * Provides read-only typed views over a saved companion continuation record held as a
 * JsonValue060. Each property looks up one named field through the inherited Field method and
 * converts it on every read, and nothing is cached between reads. The state object of the first
 * oneOf branch of NativeContinuationRegistry and CompanionContinuation itself read the same field
 * names with the same conversions. Nested objects come back as new view objects that receive the
 * parent's Lifetime, so every view in a tree carries the lease handed to its root. The small x/y
 * views each expose one coordinate pair as two floats.
 */
using Syvotix.Contracts060;
using UnityEngine;

namespace Syvotix.Save060
{
    /// <summary>
    /// View over the state property of the first oneOf branch of NativeContinuationRegistry. Its
    /// members match SaveData0_CompanionContinuation one for one, and its nested getters return the
    /// same CompanionContinuation_* wrapper types, so a nested value read through this class
    /// behaves like one read through the other root.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch0_state : FrozenSaveDto060
    {
        /// <summary>
        /// Hands the schema pointer for this shape, the raw value and the optional lease to the
        /// base. When lifetime is omitted, the base receives null, and the nested getters below
        /// pass on whatever the base exposes as Lifetime.
        /// </summary>
        public SaveData0_NativeContinuationRegistry_oneOf_Branch0_state(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/NativeContinuationRegistry/oneOf/0/properties/state", value, lifetime, false) { }
        /// <summary>
        /// Optional string. The guard maps both a null result from Field and an explicit JSON null
        /// to a C# null, so callers see null instead of AsString being handed a null kind.
        /// </summary>
        public string leader
        {
            get
            {
                // The field is read once into raw, so the null test and the conversion act on the
                // same value and Field is not called twice.
                JsonValue060 raw = Field("leader");
                // raw == null is tested first, and the short-circuit || then skips raw.Kind, so
                // Kind is never read through a null reference.
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable like leader: an absent or JSON-null target reads as null, and any other kind
        /// goes to AsString.
        /// </summary>
        public string target
        {
            get
            {
                JsonValue060 raw = Field("target");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string read with the same two-step guard as leader.
        /// </summary>
        public string pickup
        {
            get
            {
                JsonValue060 raw = Field("pickup");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string. A JSON null and a null Field result give the same C# null, so a caller
        /// cannot tell the two cases apart from this getter.
        /// </summary>
        public string equipment
        {
            get
            {
                JsonValue060 raw = Field("equipment");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string following the leader pattern.
        /// </summary>
        public string previousHeld
        {
            get
            {
                JsonValue060 raw = Field("previousHeld");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string, read with the same guard.
        /// </summary>
        public string previousMount
        {
            get
            {
                JsonValue060 raw = Field("previousMount");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string. It has a float counterpart, rejectedPickupUntil, further down, which is
        /// read independently of it.
        /// </summary>
        public string rejectedPickup
        {
            get
            {
                JsonValue060 raw = Field("rejectedPickup");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string with the same null mapping as the getters above.
        /// </summary>
        public string trackedPickup
        {
            get
            {
                JsonValue060 raw = Field("trackedPickup");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Each access builds a fresh wrapper around the current lastSeen sub-value, so two reads
        /// give two distinct objects and equal data should be compared by x and y, not by
        /// reference. The wrapper receives this view's Lifetime, tying it to the same lease as its
        /// parent.
        /// </summary>
        public SaveData0_CompanionContinuation_lastSeen lastSeen => new SaveData0_CompanionContinuation_lastSeen(Field("lastSeen"), Lifetime);
        /// <summary>
        /// The Field result goes straight into the wrapper constructor with no null check here, so
        /// how an absent flightMove behaves is decided by the base that the wrapper calls.
        /// </summary>
        public SaveData0_CompanionContinuation_flightMove flightMove => new SaveData0_CompanionContinuation_flightMove(Field("flightMove"), Lifetime);
        public SaveData0_CompanionContinuation_progressPosition progressPosition => new SaveData0_CompanionContinuation_progressPosition(Field("progressPosition"), Lifetime);
        /// <summary>
        /// Same fresh-wrapper pattern. The resulting object reads its own x and y lazily, only when
        /// those properties are touched.
        /// </summary>
        public SaveData0_CompanionContinuation_jumpStrikeObstacle jumpStrikeObstacle => new SaveData0_CompanionContinuation_jumpStrikeObstacle(Field("jumpStrikeObstacle"), Lifetime);
        public SaveData0_CompanionContinuation_warnedRefuge warnedRefuge => new SaveData0_CompanionContinuation_warnedRefuge(Field("warnedRefuge"), Lifetime);
        /// <summary>
        /// Wrapper of the materialMission sub-value. Its type is the x/y view defined near the end
        /// of this file.
        /// </summary>
        public SaveData0_CompanionContinuation_materialMission materialMission => new SaveData0_CompanionContinuation_materialMission(Field("materialMission"), Lifetime);
        public SaveData0_CompanionContinuation_ownMaterialStrike ownMaterialStrike => new SaveData0_CompanionContinuation_ownMaterialStrike(Field("ownMaterialStrike"), Lifetime);
        public SaveData0_CompanionContinuation_materialProgressPosition materialProgressPosition => new SaveData0_CompanionContinuation_materialProgressPosition(Field("materialProgressPosition"), Lifetime);
        /// <summary>
        /// Creates a new wrapper on every read. Callers that read it in a loop can hold the
        /// returned view instead of repeating the lookup.
        /// </summary>
        public SaveData0_CompanionContinuation_materialTargetGoal materialTargetGoal => new SaveData0_CompanionContinuation_materialTargetGoal(Field("materialTargetGoal"), Lifetime);
        public SaveData0_CompanionContinuation_materialTargetStrike materialTargetStrike => new SaveData0_CompanionContinuation_materialTargetStrike(Field("materialTargetStrike"), Lifetime);
        public SaveData0_CompanionContinuation_knownMaterialArea knownMaterialArea => new SaveData0_CompanionContinuation_knownMaterialArea(Field("knownMaterialArea"), Lifetime);
        public SaveData0_CompanionContinuation_materialReturnGoal materialReturnGoal => new SaveData0_CompanionContinuation_materialReturnGoal(Field("materialReturnGoal"), Lifetime);
        /// <summary>
        /// Nested wrapper that shares the parent's lease, like the other object-valued getters.
        /// </summary>
        public SaveData0_CompanionContinuation_measuredGoal measuredGoal => new SaveData0_CompanionContinuation_measuredGoal(Field("measuredGoal"), Lifetime);
        /// <summary>
        /// Floats are read with bounds float.MinValue to float.MaxValue, the full finite range of
        /// the type, so the call itself sets no narrower limit. A tighter range for one field would
        /// go in these two arguments.
        /// </summary>
        public float nextPlan => Field("nextPlan").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Same full-range float read. For example, a stored 12.5 comes back as 12.5f, and
        /// conversion details are left to AsSingle.
        /// </summary>
        public float reactAt => Field("reactAt").AsSingle(float.MinValue, float.MaxValue);
        public float memoryUntil => Field("memoryUntil").AsSingle(float.MinValue, float.MaxValue);
        public float nextJump => Field("nextJump").AsSingle(float.MinValue, float.MaxValue);
        public float jumpHeldUntil => Field("jumpHeldUntil").AsSingle(float.MinValue, float.MaxValue);
        public float flightUntil => Field("flightUntil").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float read, evaluated again on every access rather than stored.
        /// </summary>
        public float nextInteract => Field("nextInteract").AsSingle(float.MinValue, float.MaxValue);
        public float nextSuper => Field("nextSuper").AsSingle(float.MinValue, float.MaxValue);
        public float retreatUntil => Field("retreatUntil").AsSingle(float.MinValue, float.MaxValue);
        public float starUntil => Field("starUntil").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float. It sits beside the gravityPending and gravityCharges fields, which are
        /// read separately and not cross-checked here.
        /// </summary>
        public float gravityReleaseAt => Field("gravityReleaseAt").AsSingle(float.MinValue, float.MaxValue);
        public float progressAt => Field("progressAt").AsSingle(float.MinValue, float.MaxValue);
        public float breachRetreatUntil => Field("breachRetreatUntil").AsSingle(float.MinValue, float.MaxValue);
        public float dodgeUntil => Field("dodgeUntil").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float. Nothing here relates it to jumpStrikeUntil below; each getter reads
        /// only its own field.
        /// </summary>
        public float jumpStrikeStartedAge => Field("jumpStrikeStartedAge").AsSingle(float.MinValue, float.MaxValue);
        public float jumpStrikeUntil => Field("jumpStrikeUntil").AsSingle(float.MinValue, float.MaxValue);
        public float pickupProgressAge => Field("pickupProgressAge").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float, independent of the nullable rejectedPickup string above.
        /// </summary>
        public float rejectedPickupUntil => Field("rejectedPickupUntil").AsSingle(float.MinValue, float.MaxValue);
        public float breachDamageAge => Field("breachDamageAge").AsSingle(float.MinValue, float.MaxValue);
        public float nextCover => Field("nextCover").AsSingle(float.MinValue, float.MaxValue);
        public float coverPeekUntil => Field("coverPeekUntil").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float. The boolean materialJob further down is read separately, and no getter
        /// checks them against each other.
        /// </summary>
        public float materialJobUntil => Field("materialJobUntil").AsSingle(float.MinValue, float.MaxValue);
        public float materialProgressAge => Field("materialProgressAge").AsSingle(float.MinValue, float.MaxValue);
        public float ownMaterialStrikeUntil => Field("ownMaterialStrikeUntil").AsSingle(float.MinValue, float.MaxValue);
        public float materialTargetAge => Field("materialTargetAge").AsSingle(float.MinValue, float.MaxValue);
        public float knownMaterialUntil => Field("knownMaterialUntil").AsSingle(float.MinValue, float.MaxValue);
        public float materialReturnAge => Field("materialReturnAge").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float. The excavationAge and excavationUntil pair and the hasExcavationStep
        /// flag are each read on their own.
        /// </summary>
        public float excavationAge => Field("excavationAge").AsSingle(float.MinValue, float.MaxValue);
        public float excavationUntil => Field("excavationUntil").AsSingle(float.MinValue, float.MaxValue);
        public float missionProgressAge => Field("missionProgressAge").AsSingle(float.MinValue, float.MaxValue);
        public float nextWarningRoute => Field("nextWarningRoute").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Booleans take no bounds, so conversion of the raw value is left wholly to AsBoolean.
        /// </summary>
        public bool gravityPending => Field("gravityPending").AsBoolean();
        public bool jumping => Field("jumping").AsBoolean();
        public bool hasWarnedRefuge => Field("hasWarnedRefuge").AsBoolean();
        /// <summary>
        /// Flag read directly. This class does not enforce any link between it and
        /// materialJobUntil.
        /// </summary>
        public bool materialJob => Field("materialJob").AsBoolean();
        /// <summary>
        /// Read on its own. The materialTargetGoal and materialTargetStrike wrappers above are
        /// built whatever this flag holds.
        /// </summary>
        public bool hasMaterialTarget => Field("hasMaterialTarget").AsBoolean();
        public bool materialTargetTerrain => Field("materialTargetTerrain").AsBoolean();
        public bool hasMaterialReturn => Field("hasMaterialReturn").AsBoolean();
        public bool hasExcavationStep => Field("hasExcavationStep").AsBoolean();
        /// <summary>
        /// Integers use the full Int32 range as bounds, so the call allows any value that fits an
        /// int. A stored -1 reads as -1, and AsInt32 alone decides other cases.
        /// </summary>
        public int retreatDirection => Field("retreatDirection").AsInt32(int.MinValue, int.MaxValue);
        public int gravityCharges => Field("gravityCharges").AsInt32(int.MinValue, int.MaxValue);
        public int dodgeDirection => Field("dodgeDirection").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// Full-range int read, the only integer-typed field in the material group.
        /// </summary>
        public int materialProgressInventory => Field("materialProgressInventory").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// Back to full-range floats after the integer block. The three values from here are stored
        /// as floats, not ints.
        /// </summary>
        public float pickupBestDistance => Field("pickupBestDistance").AsSingle(float.MinValue, float.MaxValue);
        public float breachHealth => Field("breachHealth").AsSingle(float.MinValue, float.MaxValue);
        public float missionBestDistance => Field("missionBestDistance").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Nullable string, guarded the same way as leader.
        /// </summary>
        public string spottedItemId
        {
            get
            {
                JsonValue060 raw = Field("spottedItemId");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string guarded like the others. The non-null intent field further down is read
        /// without this guard.
        /// </summary>
        public string previousIntent
        {
            get
            {
                JsonValue060 raw = Field("previousIntent");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string with the null mapping.
        /// </summary>
        public string warnedRockfall
        {
            get
            {
                JsonValue060 raw = Field("warnedRockfall");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string. The measuredGoal wrapper above is built independently of it.
        /// </summary>
        public string measuredObjective
        {
            get
            {
                JsonValue060 raw = Field("measuredObjective");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// observedHero, like intent, constructionIntent and restorePolicy below, has no null
        /// guard. The Field result goes straight to AsString, so for an absent or JSON-null field
        /// the result is whatever AsString gives, not the null the guarded getters return.
        /// </summary>
        public string observedHero => Field("observedHero").AsString();
        /// <summary>
        /// Object-valued getter. It builds a new wrapper each time and passes on the shared
        /// Lifetime.
        /// </summary>
        public SaveData0_CompanionContinuation_objective objective => new SaveData0_CompanionContinuation_objective(Field("objective"), Lifetime);
        public SaveData0_CompanionContinuation_activeJump activeJump => new SaveData0_CompanionContinuation_activeJump(Field("activeJump"), Lifetime);
        public SaveData0_CompanionContinuation_excavationStep excavationStep => new SaveData0_CompanionContinuation_excavationStep(Field("excavationStep"), Lifetime);
        public SaveData0_CompanionContinuation_observedBreachCell observedBreachCell => new SaveData0_CompanionContinuation_observedBreachCell(Field("observedBreachCell"), Lifetime);
        /// <summary>
        /// Fresh wrapper on every read, bound to the same lease as this view.
        /// </summary>
        public SaveData0_CompanionContinuation_navigation navigation => new SaveData0_CompanionContinuation_navigation(Field("navigation"), Lifetime);
        /// <summary>
        /// Read like observedHero, with no null mapping.
        /// </summary>
        public string intent => Field("intent").AsString();
        public string constructionIntent => Field("constructionIntent").AsString();
        /// <summary>
        /// Unguarded string read, the same as intent and constructionIntent.
        /// </summary>
        public string restorePolicy => Field("restorePolicy").AsString();
        /// <summary>
        /// Last nested wrapper. It is created per access like the rest.
        /// </summary>
        public SaveData0_CompanionContinuation_actionClock actionClock => new SaveData0_CompanionContinuation_actionClock(Field("actionClock"), Lifetime);
    }
    /// <summary>
    /// View over the CompanionContinuation definition itself. Each getter uses the same field name
    /// and conversion as the Branch0 state class, so the same JSON gives the same values through
    /// either root.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation : FrozenSaveDto060
    {
        /// <summary>
        /// Passes the CompanionContinuation schema pointer, the value and the optional lease to the
        /// base. Omitting lifetime passes null, and the nested getters forward the base's Lifetime.
        /// </summary>
        public SaveData0_CompanionContinuation(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation", value, lifetime, false) { }
        /// <summary>
        /// Optional string. A JSON null or a null Field result becomes a C# null, and other kinds
        /// go through AsString.
        /// </summary>
        public string leader
        {
            get
            {
                // Field is called once so that the test and the conversion see one value.
                JsonValue060 raw = Field("leader");
                // The null test comes before the Kind test, so Kind is only read on a non-null
                // raw.
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string using the same guard as leader.
        /// </summary>
        public string target
        {
            get
            {
                JsonValue060 raw = Field("target");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string with the leader guard.
        /// </summary>
        public string pickup
        {
            get
            {
                JsonValue060 raw = Field("pickup");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string. Absent and JSON-null both read as null.
        /// </summary>
        public string equipment
        {
            get
            {
                JsonValue060 raw = Field("equipment");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string following the same pattern.
        /// </summary>
        public string previousHeld
        {
            get
            {
                JsonValue060 raw = Field("previousHeld");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        public string previousMount
        {
            get
            {
                JsonValue060 raw = Field("previousMount");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string, unrelated in this code to rejectedPickupUntil below.
        /// </summary>
        public string rejectedPickup
        {
            get
            {
                JsonValue060 raw = Field("rejectedPickup");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        public string trackedPickup
        {
            get
            {
                JsonValue060 raw = Field("trackedPickup");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// New wrapper per access, sharing this view's Lifetime. Compare such wrappers by their x
        /// and y, not by reference.
        /// </summary>
        public SaveData0_CompanionContinuation_lastSeen lastSeen => new SaveData0_CompanionContinuation_lastSeen(Field("lastSeen"), Lifetime);
        public SaveData0_CompanionContinuation_flightMove flightMove => new SaveData0_CompanionContinuation_flightMove(Field("flightMove"), Lifetime);
        public SaveData0_CompanionContinuation_progressPosition progressPosition => new SaveData0_CompanionContinuation_progressPosition(Field("progressPosition"), Lifetime);
        /// <summary>
        /// Wraps the jumpStrikeObstacle sub-value without checking it first, leaving absent-field
        /// behaviour to the wrapper's base.
        /// </summary>
        public SaveData0_CompanionContinuation_jumpStrikeObstacle jumpStrikeObstacle => new SaveData0_CompanionContinuation_jumpStrikeObstacle(Field("jumpStrikeObstacle"), Lifetime);
        public SaveData0_CompanionContinuation_warnedRefuge warnedRefuge => new SaveData0_CompanionContinuation_warnedRefuge(Field("warnedRefuge"), Lifetime);
        /// <summary>
        /// The returned object exposes only x and y, read as floats when accessed.
        /// </summary>
        public SaveData0_CompanionContinuation_materialMission materialMission => new SaveData0_CompanionContinuation_materialMission(Field("materialMission"), Lifetime);
        public SaveData0_CompanionContinuation_ownMaterialStrike ownMaterialStrike => new SaveData0_CompanionContinuation_ownMaterialStrike(Field("ownMaterialStrike"), Lifetime);
        public SaveData0_CompanionContinuation_materialProgressPosition materialProgressPosition => new SaveData0_CompanionContinuation_materialProgressPosition(Field("materialProgressPosition"), Lifetime);
        public SaveData0_CompanionContinuation_materialTargetGoal materialTargetGoal => new SaveData0_CompanionContinuation_materialTargetGoal(Field("materialTargetGoal"), Lifetime);
        public SaveData0_CompanionContinuation_materialTargetStrike materialTargetStrike => new SaveData0_CompanionContinuation_materialTargetStrike(Field("materialTargetStrike"), Lifetime);
        /// <summary>
        /// Built fresh on every read. Hold the result if it is needed more than once.
        /// </summary>
        public SaveData0_CompanionContinuation_knownMaterialArea knownMaterialArea => new SaveData0_CompanionContinuation_knownMaterialArea(Field("knownMaterialArea"), Lifetime);
        public SaveData0_CompanionContinuation_materialReturnGoal materialReturnGoal => new SaveData0_CompanionContinuation_materialReturnGoal(Field("materialReturnGoal"), Lifetime);
        public SaveData0_CompanionContinuation_measuredGoal measuredGoal => new SaveData0_CompanionContinuation_measuredGoal(Field("measuredGoal"), Lifetime);
        /// <summary>
        /// Full-range float bounds: the call permits any finite float, and AsSingle does the
        /// conversion.
        /// </summary>
        public float nextPlan => Field("nextPlan").AsSingle(float.MinValue, float.MaxValue);
        public float reactAt => Field("reactAt").AsSingle(float.MinValue, float.MaxValue);
        public float memoryUntil => Field("memoryUntil").AsSingle(float.MinValue, float.MaxValue);
        public float nextJump => Field("nextJump").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float, read again on each access.
        /// </summary>
        public float jumpHeldUntil => Field("jumpHeldUntil").AsSingle(float.MinValue, float.MaxValue);
        public float flightUntil => Field("flightUntil").AsSingle(float.MinValue, float.MaxValue);
        public float nextInteract => Field("nextInteract").AsSingle(float.MinValue, float.MaxValue);
        public float nextSuper => Field("nextSuper").AsSingle(float.MinValue, float.MaxValue);
        public float retreatUntil => Field("retreatUntil").AsSingle(float.MinValue, float.MaxValue);
        public float starUntil => Field("starUntil").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float, read independently of gravityPending and gravityCharges.
        /// </summary>
        public float gravityReleaseAt => Field("gravityReleaseAt").AsSingle(float.MinValue, float.MaxValue);
        public float progressAt => Field("progressAt").AsSingle(float.MinValue, float.MaxValue);
        public float breachRetreatUntil => Field("breachRetreatUntil").AsSingle(float.MinValue, float.MaxValue);
        public float dodgeUntil => Field("dodgeUntil").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float. No ordering against jumpStrikeUntil is checked here.
        /// </summary>
        public float jumpStrikeStartedAge => Field("jumpStrikeStartedAge").AsSingle(float.MinValue, float.MaxValue);
        public float jumpStrikeUntil => Field("jumpStrikeUntil").AsSingle(float.MinValue, float.MaxValue);
        public float pickupProgressAge => Field("pickupProgressAge").AsSingle(float.MinValue, float.MaxValue);
        public float rejectedPickupUntil => Field("rejectedPickupUntil").AsSingle(float.MinValue, float.MaxValue);
        public float breachDamageAge => Field("breachDamageAge").AsSingle(float.MinValue, float.MaxValue);
        public float nextCover => Field("nextCover").AsSingle(float.MinValue, float.MaxValue);
        public float coverPeekUntil => Field("coverPeekUntil").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float. The materialJob flag is read separately.
        /// </summary>
        public float materialJobUntil => Field("materialJobUntil").AsSingle(float.MinValue, float.MaxValue);
        public float materialProgressAge => Field("materialProgressAge").AsSingle(float.MinValue, float.MaxValue);
        public float ownMaterialStrikeUntil => Field("ownMaterialStrikeUntil").AsSingle(float.MinValue, float.MaxValue);
        public float materialTargetAge => Field("materialTargetAge").AsSingle(float.MinValue, float.MaxValue);
        public float knownMaterialUntil => Field("knownMaterialUntil").AsSingle(float.MinValue, float.MaxValue);
        public float materialReturnAge => Field("materialReturnAge").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float, one of a pair with excavationUntil that is read field by field.
        /// </summary>
        public float excavationAge => Field("excavationAge").AsSingle(float.MinValue, float.MaxValue);
        public float excavationUntil => Field("excavationUntil").AsSingle(float.MinValue, float.MaxValue);
        public float missionProgressAge => Field("missionProgressAge").AsSingle(float.MinValue, float.MaxValue);
        public float nextWarningRoute => Field("nextWarningRoute").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Boolean with no bounds, converted by AsBoolean alone.
        /// </summary>
        public bool gravityPending => Field("gravityPending").AsBoolean();
        public bool jumping => Field("jumping").AsBoolean();
        public bool hasWarnedRefuge => Field("hasWarnedRefuge").AsBoolean();
        public bool materialJob => Field("materialJob").AsBoolean();
        /// <summary>
        /// Flag read on its own. The target wrappers above are built whatever it holds.
        /// </summary>
        public bool hasMaterialTarget => Field("hasMaterialTarget").AsBoolean();
        public bool materialTargetTerrain => Field("materialTargetTerrain").AsBoolean();
        public bool hasMaterialReturn => Field("hasMaterialReturn").AsBoolean();
        public bool hasExcavationStep => Field("hasExcavationStep").AsBoolean();
        /// <summary>
        /// Full Int32 bounds, so any value that fits an int is accepted by the call. For example, a
        /// stored 2 reads as 2.
        /// </summary>
        public int retreatDirection => Field("retreatDirection").AsInt32(int.MinValue, int.MaxValue);
        public int gravityCharges => Field("gravityCharges").AsInt32(int.MinValue, int.MaxValue);
        public int dodgeDirection => Field("dodgeDirection").AsInt32(int.MinValue, int.MaxValue);
        public int materialProgressInventory => Field("materialProgressInventory").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// Float-typed despite following the integer block, with the same full-range bounds.
        /// </summary>
        public float pickupBestDistance => Field("pickupBestDistance").AsSingle(float.MinValue, float.MaxValue);
        public float breachHealth => Field("breachHealth").AsSingle(float.MinValue, float.MaxValue);
        public float missionBestDistance => Field("missionBestDistance").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Nullable string with the leader-style guard.
        /// </summary>
        public string spottedItemId
        {
            get
            {
                JsonValue060 raw = Field("spottedItemId");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string. The intent getter below does not map null in this way.
        /// </summary>
        public string previousIntent
        {
            get
            {
                JsonValue060 raw = Field("previousIntent");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        public string warnedRockfall
        {
            get
            {
                JsonValue060 raw = Field("warnedRockfall");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// Nullable string, separate from the measuredGoal wrapper.
        /// </summary>
        public string measuredObjective
        {
            get
            {
                JsonValue060 raw = Field("measuredObjective");
                return raw == null || raw.Kind==JsonKind060.Null ? null : raw.AsString();
            }
        }
        /// <summary>
        /// No null guard here or on intent, constructionIntent and restorePolicy. For an absent or
        /// JSON-null field, the result is whatever AsString yields, unlike the guarded getters
        /// above.
        /// </summary>
        public string observedHero => Field("observedHero").AsString();
        /// <summary>
        /// Fresh wrapper per access, carrying the shared lease.
        /// </summary>
        public SaveData0_CompanionContinuation_objective objective => new SaveData0_CompanionContinuation_objective(Field("objective"), Lifetime);
        public SaveData0_CompanionContinuation_activeJump activeJump => new SaveData0_CompanionContinuation_activeJump(Field("activeJump"), Lifetime);
        public SaveData0_CompanionContinuation_excavationStep excavationStep => new SaveData0_CompanionContinuation_excavationStep(Field("excavationStep"), Lifetime);
        public SaveData0_CompanionContinuation_observedBreachCell observedBreachCell => new SaveData0_CompanionContinuation_observedBreachCell(Field("observedBreachCell"), Lifetime);
        /// <summary>
        /// Wrapper around the navigation sub-value, created on every read.
        /// </summary>
        public SaveData0_CompanionContinuation_navigation navigation => new SaveData0_CompanionContinuation_navigation(Field("navigation"), Lifetime);
        public string intent => Field("intent").AsString();
        public string constructionIntent => Field("constructionIntent").AsString();
        /// <summary>
        /// Unguarded string read, like intent.
        /// </summary>
        public string restorePolicy => Field("restorePolicy").AsString();
        /// <summary>
        /// Final nested wrapper, built per access with the parent's Lifetime.
        /// </summary>
        public SaveData0_CompanionContinuation_actionClock actionClock => new SaveData0_CompanionContinuation_actionClock(Field("actionClock"), Lifetime);
    }
    /// <summary>
    /// Coordinate pair for lastSeen. Both the CompanionContinuation root and the Branch0 state view
    /// return this type for that field.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_lastSeen : FrozenSaveDto060
    {
        /// <summary>
        /// The pointer names the lastSeen property under CompanionContinuation even when the
        /// Branch0 state view hands in the value.
        /// </summary>
        public SaveData0_CompanionContinuation_lastSeen(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation/properties/lastSeen", value, lifetime, false) { }
        /// <summary>
        /// Read on every access with full float bounds. For example, a stored x of -3 reads as -3f.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Read independently of x, so reading both calls Field twice.
        /// </summary>
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Coordinate pair for flightMove, with the same two float getters as lastSeen.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_flightMove : FrozenSaveDto060
    {
        /// <summary>
        /// Passes the flightMove pointer, the value and the parent's lease to the base.
        /// </summary>
        public SaveData0_CompanionContinuation_flightMove(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation/properties/flightMove", value, lifetime, false) { }
        /// <summary>
        /// Full-range float x, read per access.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Coordinate pair for progressPosition, laid out like the other x/y views.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_progressPosition : FrozenSaveDto060
    {
        /// <summary>
        /// Uses the progressPosition pointer. Otherwise it matches the other coordinate
        /// constructors.
        /// </summary>
        public SaveData0_CompanionContinuation_progressPosition(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation/properties/progressPosition", value, lifetime, false) { }
        /// <summary>
        /// Full-range float, looked up again each time.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Coordinate pair for jumpStrikeObstacle. It holds no state beyond the wrapped value and
    /// lease.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_jumpStrikeObstacle : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_jumpStrikeObstacle(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation/properties/jumpStrikeObstacle", value, lifetime, false) { }
        /// <summary>
        /// x read with full float bounds, y read separately below.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Coordinate pair for warnedRefuge. This class does not check the hasWarnedRefuge flag on the
    /// root.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_warnedRefuge : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_warnedRefuge(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation/properties/warnedRefuge", value, lifetime, false) { }
        /// <summary>
        /// Full-range float x, read per access.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Coordinate pair for materialMission, used by both root views.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_materialMission : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_materialMission(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation/properties/materialMission", value, lifetime, false) { }
        /// <summary>
        /// Full-range float. Nothing here ties it to missionBestDistance on the root.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Coordinate pair for ownMaterialStrike, read the same way as the rest.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_ownMaterialStrike : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_ownMaterialStrike(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation/properties/ownMaterialStrike", value, lifetime, false) { }
        /// <summary>
        /// Full-range float x, looked up on every read.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Coordinate pair for materialProgressPosition, separate from the progressPosition pair above.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_materialProgressPosition : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_materialProgressPosition(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation/properties/materialProgressPosition", value, lifetime, false) { }
        /// <summary>
        /// Full-range float x, converted by AsSingle.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Coordinate pair for materialTargetGoal. This class does not consult hasMaterialTarget on the
    /// root.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_materialTargetGoal : FrozenSaveDto060
    {
        /// <summary>
        /// Last constructor in this set. It passes the materialTargetGoal pointer, the value and
        /// the lease to the base.
        /// </summary>
        public SaveData0_CompanionContinuation_materialTargetGoal(
            JsonValue060 value,
            SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CompanionContinuation/properties/materialTargetGoal", value, lifetime, false) { }
        /// <summary>
        /// Full-range float x, read on each access.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Full-range float y, read separately from x with its own Field call.
        /// </summary>
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
}
