/*
 * Typed read-only views over the save JSON, one per schema definition, each handing its pointer
 * string, the wrapped JsonValue060 and an optional SaveDtoLease060 to the FrozenSaveDto060 base.
 * Scalar getters read a named member through Field and convert it on each access. UUIDs are parsed
 * by ContractDomains060.Uuid from the member's string. Object-valued members are wrapped in a new
 * child view that receives the parent's Lifetime, so a whole tree of views shares one lease. oneOf
 * definitions expose IsBranchN tests and AsBranchN conversions that re-wrap the same value as the
 * branch view.
 */
using System;

namespace Syvotix.Save060
{
    // Typed read-only views over the save JSON Schema definitions.
    public sealed class SaveData0_Vec2 : FrozenSaveDto060
    {
        public SaveData0_Vec2(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/Vec2", value, lifetime, false) { }
        /// <summary>
        /// Bounds are the full float range, so AsSingle gets no narrower limit than the type
        /// itself; y reads the same way.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    public sealed class SaveData0_ProfileOwner : FrozenSaveDto060
    {
        public SaveData0_ProfileOwner(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/ProfileOwner", value, lifetime, false) { }
        /// <summary>
        /// IsBranch0 only asks FrozenSaveShape060 whether Value fits the first oneOf shape and
        /// builds nothing, so callers can test both branches before choosing a conversion.
        /// </summary>
        public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", Value);
        /// <summary>
        /// AsBranch0 runs Require against the branch pointer before constructing the view. The view
        /// wraps the same Value and Lifetime rather than a sub-member, because a oneOf branch
        /// describes the whole object.
        /// </summary>
        public SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0()
        {
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", Value);
            return new SaveData0_ProfileOwner_oneOf_Branch0(Value, Lifetime);
        }
        public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", Value);
        public SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1()
        {
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", Value);
            return new SaveData0_ProfileOwner_oneOf_Branch1(Value, Lifetime);
        }
    }
    public sealed class SaveData0_ProfileOwner_oneOf_Branch0 : FrozenSaveDto060
    {
        public SaveData0_ProfileOwner_oneOf_Branch0(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/ProfileOwner/oneOf/0", value, lifetime, false) { }
        public string kind => Field("kind").AsString();
        /// <summary>
        /// ownerId reads the string member and hands it to ContractDomains060.Uuid, so its text
        /// must satisfy that parser on every read.
        /// </summary>
        public Guid ownerId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("ownerId").AsString());
    }
    public sealed class SaveData0_ProfileOwner_oneOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_ProfileOwner_oneOf_Branch1(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/ProfileOwner/oneOf/1", value, lifetime, false) { }
        public string kind => Field("kind").AsString();
        public string localProfileId => Field("localProfileId").AsString();
    }
    public sealed class SaveData0_ContentContext : FrozenSaveDto060
    {
        public SaveData0_ContentContext(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/ContentContext", value, lifetime, false) { }
        /// <summary>
        /// roomId returns null when Field yields null or the member holds a JSON null. Otherwise
        /// its string goes through Uuid; generation and runId follow the same pattern with their
        /// own conversions.
        /// </summary>
        public Guid? roomId { get { var value = Field("roomId"); return value == null || value.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); } }
        public int? generation { get { var value = Field("generation"); return value == null || value.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : value.AsInt32(int.MinValue, int.MaxValue); } }
        public Guid? runId { get { var value = Field("runId"); return value == null || value.Kind == Syvotix.Contracts060.JsonKind060.Null ? null : Syvotix.Contracts060.ContractDomains060.Uuid(value.AsString()); } }
        /// <summary>
        /// Unlike roomId and runId, worldInstanceId has no null check, so its member is read as a
        /// string unconditionally.
        /// </summary>
        public Guid worldInstanceId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("worldInstanceId").AsString());
        /// <summary>
        /// levelEpoch is read as unsigned 32-bit with bounds 0 to uint.MaxValue, the full range of
        /// the type.
        /// </summary>
        public uint levelEpoch => Field("levelEpoch").AsUInt32(0, uint.MaxValue);
        public string contentVersion => Field("contentVersion").AsString();
        public string configurationSha256 => Field("configurationSha256").AsString();
        public string selectedContractSha256 => Field("selectedContractSha256").AsString();
        public string sourceInventorySha256 => Field("sourceInventorySha256").AsString();
        /// <summary>
        /// Each access builds a fresh modeIdentity view over Field("modeIdentity") and passes this
        /// view's Lifetime on, so no child view is cached.
        /// </summary>
        public SaveData0_ContentContext_modeIdentity modeIdentity => new SaveData0_ContentContext_modeIdentity(Field("modeIdentity"), Lifetime);
    }
    public sealed class SaveData0_ContentContext_modeIdentity : FrozenSaveDto060
    {
        public SaveData0_ContentContext_modeIdentity(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/ContentContext/properties/modeIdentity", value, lifetime, false) { }
        public string kind => Field("kind").AsString();
        public Guid id => Syvotix.Contracts060.ContractDomains060.Uuid(Field("id").AsString());
    }
    public sealed class SaveData0_CaptureClock : FrozenSaveDto060
    {
        public SaveData0_CaptureClock(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/CaptureClock", value, lifetime, false) { }
        public uint tick => Field("tick").AsUInt32(0, uint.MaxValue);
        /// <summary>
        /// The 64-bit counters are read through the Decimal variant with the full ulong range as
        /// bounds, while tick, a 32-bit value, uses AsUInt32.
        /// </summary>
        public ulong tickEpoch => Field("tickEpoch").AsUInt64Decimal(0, ulong.MaxValue);
        public ulong terrainRevision => Field("terrainRevision").AsUInt64Decimal(0, ulong.MaxValue);
        public ulong originRevision => Field("originRevision").AsUInt64Decimal(0, ulong.MaxValue);
        public ulong rosterRevision => Field("rosterRevision").AsUInt64Decimal(0, ulong.MaxValue);
        public float stepSeconds => Field("stepSeconds").AsSingle(float.MinValue, float.MaxValue);
        public bool paused => Field("paused").AsBoolean();
    }
    public sealed class SaveData0_SectionRef : FrozenSaveDto060
    {
        public SaveData0_SectionRef(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/SectionRef", value, lifetime, false) { }
        public Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
        public string sectionKind => Field("sectionKind").AsString();
        public string formatRef => Field("formatRef").AsString();
        public string sha256 => Field("sha256").AsString();
        /// <summary>
        /// byteCount accepts the full int range here, negative values included, because no narrower
        /// bounds are passed.
        /// </summary>
        public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// The @ prefix lets the member name required appear verbatim as a property; it reads the
        /// JSON member "required" as a boolean.
        /// </summary>
        public bool @required => Field("required").AsBoolean();
        public string schemaSha256 => Field("schemaSha256").AsString();
    }
    public sealed class SaveData0_RawBodyRef : FrozenSaveDto060
    {
        public SaveData0_RawBodyRef(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/RawBodyRef", value, lifetime, false) { }
        public Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
        public string formatRef => Field("formatRef").AsString();
        public string sha256 => Field("sha256").AsString();
        public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
    }
    public sealed class SaveData0_RawRequestRef : FrozenSaveDto060
    {
        public SaveData0_RawRequestRef(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/RawRequestRef", value, lifetime, false) { }
        public Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
        public string sha256 => Field("sha256").AsString();
        public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
    }
    public sealed class SaveData0_Operation : FrozenSaveDto060
    {
        public SaveData0_Operation(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/Operation", value, lifetime, false) { }
        public Guid operationId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString());
        public SaveData0_Operation_owner owner => new SaveData0_Operation_owner(Field("owner"), Lifetime);
        /// <summary>
        /// expectedRevision is signed 64-bit read through AsInt64Decimal with the full long range.
        /// </summary>
        public long expectedRevision => Field("expectedRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    }
    public sealed class SaveData0_Operation_owner : FrozenSaveDto060
    {
        public SaveData0_Operation_owner(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/Operation/properties/owner", value, lifetime, false) { }
        /// <summary>
        /// Operation_owner tests against the ProfileOwner oneOf pointers, not a pointer of its own.
        /// Its branches therefore produce the same SaveData0_ProfileOwner_oneOf_Branch0 and Branch1
        /// views as ProfileOwner itself.
        /// </summary>
        public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", Value);
        public SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0()
        {
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", Value);
            return new SaveData0_ProfileOwner_oneOf_Branch0(Value, Lifetime);
        }
        public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", Value);
        public SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1()
        {
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", Value);
            return new SaveData0_ProfileOwner_oneOf_Branch1(Value, Lifetime);
        }
    }
    public sealed class SaveData0_OriginalRequestRecord : FrozenSaveDto060
    {
        public SaveData0_OriginalRequestRecord(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/OriginalRequestRecord", value, lifetime, false) { }
        /// <summary>
        /// operation and originalBody each wrap a sub-member in a new view per access. Both receive
        /// this record's Lifetime.
        /// </summary>
        public SaveData0_OriginalRequestRecord_operation operation => new SaveData0_OriginalRequestRecord_operation(Field("operation"), Lifetime);
        public string kind => Field("kind").AsString();
        public SaveData0_OriginalRequestRecord_originalBody originalBody => new SaveData0_OriginalRequestRecord_originalBody(Field("originalBody"), Lifetime);
        public string state => Field("state").AsString();
    }
    public sealed class SaveData0_OriginalRequestRecord_operation : FrozenSaveDto060
    {
        public SaveData0_OriginalRequestRecord_operation(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/OriginalRequestRecord/properties/operation", value, lifetime, false) { }
        public Guid operationId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString());
        /// <summary>
        /// owner reuses SaveData0_Operation_owner, so the operation nested in a request record
        /// resolves owner branches exactly as a top-level Operation does.
        /// </summary>
        public SaveData0_Operation_owner owner => new SaveData0_Operation_owner(Field("owner"), Lifetime);
        public long expectedRevision => Field("expectedRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
    }
    public sealed class SaveData0_OriginalRequestRecord_originalBody : FrozenSaveDto060
    {
        public SaveData0_OriginalRequestRecord_originalBody(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/OriginalRequestRecord/properties/originalBody", value, lifetime, false) { }
        public Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
        public string sha256 => Field("sha256").AsString();
        public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
    }
    public sealed class SaveData0_PreferenceRef : FrozenSaveDto060
    {
        public SaveData0_PreferenceRef(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/PreferenceRef", value, lifetime, false) { }
        public Guid participantId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("participantId").AsString());
        /// <summary>
        /// PreferenceRef has its own owner view type, but its branch checks below still use the
        /// ProfileOwner oneOf pointers.
        /// </summary>
        public SaveData0_PreferenceRef_owner owner => new SaveData0_PreferenceRef_owner(Field("owner"), Lifetime);
        public long preferenceRevision => Field("preferenceRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
        public SaveData0_PreferenceRef_settingsPayload settingsPayload => new SaveData0_PreferenceRef_settingsPayload(Field("settingsPayload"), Lifetime);
        public string accessScope => Field("accessScope").AsString();
        /// <summary>
        /// captureClock is wrapped in a view bound to the PreferenceRef property pointer, not to
        /// the CaptureClock definition, even though its member names match.
        /// </summary>
        public SaveData0_PreferenceRef_captureClock captureClock => new SaveData0_PreferenceRef_captureClock(Field("captureClock"), Lifetime);
    }
    public sealed class SaveData0_PreferenceRef_owner : FrozenSaveDto060
    {
        public SaveData0_PreferenceRef_owner(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/PreferenceRef/properties/owner", value, lifetime, false) { }
        public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", Value);
        public SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0()
        {
            // Require runs before the view is built, matching the other AsBranch methods so a
            // branch view is only created after the shape check has been called.
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", Value);
            return new SaveData0_ProfileOwner_oneOf_Branch0(Value, Lifetime);
        }
        public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", Value);
        public SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1()
        {
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", Value);
            return new SaveData0_ProfileOwner_oneOf_Branch1(Value, Lifetime);
        }
    }
}
