/*
 * Typed read-only views over conditional and alternative parts of the doc0 schema. They cover the
 * if and then pieces of NativeActorRef's allOf entries, ParticipantPart's allOf entry 2, several
 * ParticipantPart property objects, and the NativeContinuationRegistry oneOf. Each constructor
 * hands a fixed shape key to FrozenSaveDto060, so the value is checked against that key before the
 * view exists. Each property reads through Value, which checks the shared lease on every call. The
 * if views read required members through Field, and the then views read actorIndex through
 * OptionalField with a default. The registry views let a caller test each oneOf branch with
 * IsBranchN before converting with AsBranchN.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// Then part of NativeActorRef allOf entry 0, whose one member is an optional actorIndex.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/0/then", value, lifetime, false) { }
        /// <summary>
        /// When actorIndex is absent, OptionalField returns null, the pattern fails and the getter
        /// yields 0. A missing index therefore reads the same as an explicit 0, and a present value
        /// goes through AsInt32 over the full int range.
        /// </summary>
        public int actorIndex => OptionalField("actorIndex") is JsonValue060 v ? v.AsInt32(int.MinValue, int.MaxValue) : 0;
    }

    /// <summary>
    /// If part of entry 1. actorKind is required, so reading it from an object without that member
    /// throws invalid_metadata from Field.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch1_if : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch1_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/1/if", value, lifetime, false) { }
        public string actorKind => Field("actorKind").AsString();
    }

    /// <summary>
    /// Then part of entry 1. Absent actorIndex gives 0 here too, so callers cannot tell absent from
    /// zero through this property.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch1_then : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch1_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/1/then", value, lifetime, false) { }
        public int actorIndex => OptionalField("actorIndex") is JsonValue060 v ? v.AsInt32(int.MinValue, int.MaxValue) : 0;
    }

    /// <summary>
    /// Entries 2 through 5 repeat the if/then pair of entry 1. The classes differ only in the key
    /// given to the base constructor, and that key decides which shape check the value must pass.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch2_if : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch2_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/2/if", value, lifetime, false) { }
        public string actorKind => Field("actorKind").AsString();
    }

    /// <summary>
    /// Then part of entry 2, with the same 0 default for a missing actorIndex.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch2_then : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch2_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/2/then", value, lifetime, false) { }
        public int actorIndex => OptionalField("actorIndex") is JsonValue060 v ? v.AsInt32(int.MinValue, int.MaxValue) : 0;
    }

    public sealed class SaveData0_NativeActorRef_allOf_Branch3_if : FrozenSaveDto060
    {
        /// <summary>
        /// The key string is all that ties this class to its schema location; changing the entry
        /// number changes which check the constructor runs.
        /// </summary>
        public SaveData0_NativeActorRef_allOf_Branch3_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/3/if", value, lifetime, false) { }
        public string actorKind => Field("actorKind").AsString();
    }

    public sealed class SaveData0_NativeActorRef_allOf_Branch3_then : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch3_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/3/then", value, lifetime, false) { }
        public int actorIndex => OptionalField("actorIndex") is JsonValue060 v ? v.AsInt32(int.MinValue, int.MaxValue) : 0;
    }

    /// <summary>
    /// If part of entry 4, reading actorKind through Field like the other single-member if views.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch4_if : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch4_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/4/if", value, lifetime, false) { }
        public string actorKind => Field("actorKind").AsString();
    }

    /// <summary>
    /// Then part of entry 4; an absent actorIndex reads as 0.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch4_then : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch4_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/4/then", value, lifetime, false) { }
        public int actorIndex => OptionalField("actorIndex") is JsonValue060 v ? v.AsInt32(int.MinValue, int.MaxValue) : 0;
    }

    /// <summary>
    /// If part of entry 5; constructing it on a value that fails the entry 5 shape check never
    /// yields a view.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch5_if : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch5_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/5/if", value, lifetime, false) { }
        public string actorKind => Field("actorKind").AsString();
    }

    /// <summary>
    /// Then part of entry 5, with the shared optional actorIndex rule.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch5_then : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch5_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/5/then", value, lifetime, false) { }
        public int actorIndex => OptionalField("actorIndex") is JsonValue060 v ? v.AsInt32(int.MinValue, int.MaxValue) : 0;
    }

    /// <summary>
    /// If part of entry 6 reads two required members, nativeSceneKind and actorKind, each through
    /// Field, so both must be present. Entry 7 has the same pair.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch6_if : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch6_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/6/if", value, lifetime, false) { }
        public string nativeSceneKind => Field("nativeSceneKind").AsString();
        public string actorKind => Field("actorKind").AsString();
    }

    public sealed class SaveData0_NativeActorRef_allOf_Branch6_then : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch6_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/6/then", value, lifetime, false) { }
        /// <summary>
        /// The then part of entry 6 keeps the optional actorIndex with the 0 default.
        /// </summary>
        public int actorIndex => OptionalField("actorIndex") is JsonValue060 v ? v.AsInt32(int.MinValue, int.MaxValue) : 0;
    }

    public sealed class SaveData0_NativeActorRef_allOf_Branch7_if : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch7_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/7/if", value, lifetime, false) { }
        public string nativeSceneKind => Field("nativeSceneKind").AsString();
        public string actorKind => Field("actorKind").AsString();
    }

    /// <summary>
    /// Then part of entry 7, the last NativeActorRef pair here, with the same actorIndex default.
    /// </summary>
    public sealed class SaveData0_NativeActorRef_allOf_Branch7_then : FrozenSaveDto060
    {
        public SaveData0_NativeActorRef_allOf_Branch7_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeActorRef/allOf/7/then", value, lifetime, false) { }
        public int actorIndex => OptionalField("actorIndex") is JsonValue060 v ? v.AsInt32(int.MinValue, int.MaxValue) : 0;
    }

    /// <summary>
    /// If part of ParticipantPart allOf entry 2; availability is required and read as a string.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_allOf_Branch2_if : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_allOf_Branch2_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/2/if", value, lifetime, false) { }
        public string availability => Field("availability").AsString();
    }

    public sealed class SaveData0_ParticipantPart_allOf_Branch2_then : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_allOf_Branch2_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/allOf/2/then", value, lifetime, false) { }
        /// <summary>
        /// Returns the raw JsonValue060 rather than a typed value. The result is null when the
        /// member is absent, and a node whose Kind is Null when the member holds JSON null, so
        /// callers must check both cases.
        /// </summary>
        public JsonValue060 actualActorInstanceId => OptionalField("actualActorInstanceId") is JsonValue060 v ? v : null;
        /// <summary>
        /// nativeState follows the same raw, two-case rule as actualActorInstanceId.
        /// </summary>
        public JsonValue060 nativeState => OptionalField("nativeState") is JsonValue060 v ? v : null;
    }

    /// <summary>
    /// Object branch 1 of nativeState. All five members go through Field, so each must exist, and
    /// actorIndex here has no default, unlike in the NativeActorRef then views.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_nativeState_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_nativeState_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/properties/nativeState/anyOf/1", value, lifetime, false) { }
        public string nativeSceneSha256 => Field("nativeSceneSha256").AsString();
        public string actorKind => Field("actorKind").AsString();
        public int actorIndex => Field("actorIndex").AsInt32(int.MinValue, int.MaxValue);
        public string equipmentUserId => Field("equipmentUserId").AsString();
        public string nativeSceneKind => Field("nativeSceneKind").AsString();
    }

    /// <summary>
    /// Reference to a stored scene section. blobId goes through ContractDomains060.Uuid, byteCount
    /// is read as an int and required as a boolean. The three hash strings are returned as stored;
    /// nothing here computes a hash.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_inventorySceneRef : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_inventorySceneRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/properties/inventorySceneRef", value, lifetime, false) { }
        public Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString());
        public string sectionKind => Field("sectionKind").AsString();
        public string formatRef => Field("formatRef").AsString();
        public string sha256 => Field("sha256").AsString();
        public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
        public bool required => Field("required").AsBoolean();
        public string schemaSha256 => Field("schemaSha256").AsString();
    }

    /// <summary>
    /// Branch 1 of nativeContinuation, which holds a registry value. Its IsBranch and AsBranch
    /// members use the same seven oneOf keys as SaveData0_NativeContinuationRegistry.
    /// </summary>
    public sealed class SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ParticipantPart/properties/nativeContinuation/anyOf/1", value, lifetime, false) { }
        /// <summary>
        /// IsBranch0 only asks FrozenSaveShape060.Is whether the value fits oneOf entry 0 and
        /// builds nothing. Testing it first lets a caller choose a branch without going through
        /// Require.
        /// </summary>
        public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/0", Value);
        /// <summary>
        /// AsBranch0 passes the value to Require for entry 0, then wraps the same value and lease
        /// in a new view. That view's constructor runs the shape check for the same key again, and
        /// the view does not own the lease.
        /// </summary>
        public SaveData0_NativeContinuationRegistry_oneOf_Branch0 AsBranch0() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/0", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch0(Value, Lifetime); }
        public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/1", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch1 AsBranch1() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/1", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch1(Value, Lifetime); }
        public bool IsBranch2 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/2", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch2 AsBranch2() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/2", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch2(Value, Lifetime); }
        public bool IsBranch3 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/3", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch3 AsBranch3() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/3", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch3(Value, Lifetime); }
        public bool IsBranch4 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/4", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch4 AsBranch4() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/4", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch4(Value, Lifetime); }
        public bool IsBranch5 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/5", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch5 AsBranch5() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/5", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch5(Value, Lifetime); }
        public bool IsBranch6 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/6", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch6 AsBranch6() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/6", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch6(Value, Lifetime); }
    }

    /// <summary>
    /// Registry view under its own key, offering the same seven probes and conversions. Each
    /// conversion reuses this view's Value and Lifetime, so converted views stop working once the
    /// root lease is disposed.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry", value, lifetime, false) { }
        public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/0", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch0 AsBranch0() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/0", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch0(Value, Lifetime); }
        public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/1", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch1 AsBranch1() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/1", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch1(Value, Lifetime); }
        public bool IsBranch2 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/2", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch2 AsBranch2() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/2", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch2(Value, Lifetime); }
        public bool IsBranch3 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/3", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch3 AsBranch3() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/3", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch3(Value, Lifetime); }
        public bool IsBranch4 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/4", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch4 AsBranch4() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/4", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch4(Value, Lifetime); }
        public bool IsBranch5 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/5", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch5 AsBranch5() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/5", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch5(Value, Lifetime); }
        public bool IsBranch6 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/6", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch6 AsBranch6() { FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/6", Value); return new SaveData0_NativeContinuationRegistry_oneOf_Branch6(Value, Lifetime); }
    }

    /// <summary>
    /// Branch 0 of the registry. kind is a required string, and state is wrapped in a nested view
    /// under the same lease; each read of state returns a new wrapper.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch0 : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry_oneOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/0", value, lifetime, false) { }
        public string kind => Field("kind").AsString();
        public SaveData0_NativeContinuationRegistry_oneOf_Branch0_state state => new SaveData0_NativeContinuationRegistry_oneOf_Branch0_state(Field("state"), Lifetime);
    }
}
