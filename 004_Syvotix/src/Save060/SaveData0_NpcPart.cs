/*
 * Wraps parsed JSON save values (JsonValue060) in read-only typed views, with one sealed
 * FrozenSaveDto060 subclass per schema location: NPC parts and ledgers, NPC memory, bot profile
 * settings, budgets and the capture clock. Each constructor passes the base a schema id
 * ("doc0#/..." or "doc5#/...") along with the value and an optional SaveDtoLease060. Getters keep
 * no state of their own. Each call reads a field and converts it, and child views and
 * SaveMappedList060 lists are built on demand and given the parent's Lifetime, so a whole tree of
 * views shares one lease. Nullable members turn both a null result from Field and a JSON null into
 * C# null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Syvotix.Save060
{
    /// <summary>
    /// Bot profile settings bound to "doc0#/$defs/BotPart/properties/profileDefinition". Its
    /// members, field names and conversions match SaveData5_ProfilePayload one for one, and its
    /// budget getter returns the doc5 budget view, so both profile shapes lead to the same budget
    /// type.
    /// </summary>
    public sealed class SaveData0_BotPart_profileDefinition : FrozenSaveDto060
    {
        /// <summary>
        /// The lease defaults to null and goes to the base constructor; getters that build child
        /// views pass the base's Lifetime on instead of creating a new lease.
        /// </summary>
        public SaveData0_BotPart_profileDefinition(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/BotPart/properties/profileDefinition", value, lifetime, false) { }

        public string profileRef
        {
            // Nothing is cached: every access goes back to the wrapped JSON through Field and
            // converts again.
            get { return Field("profileRef").AsString(); }
        }

        public string contentRef
        {
            get { return Field("contentRef").AsString(); }
        }

        public int intelligenceLevel
        {
            // The bounds passed are int.MinValue and int.MaxValue, the full range of the return
            // type, so any value that fits an int is accepted, negatives included.
            get { return Field("intelligenceLevel").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int minLevel
        {
            // minLevel and maxLevel are read independently. Nothing here checks that minLevel is
            // not above maxLevel, or that intelligenceLevel lies between them.
            get { return Field("minLevel").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int maxLevel
        {
            get { return Field("maxLevel").AsInt32(int.MinValue, int.MaxValue); }
        }

        public string role
        {
            get { return Field("role").AsString(); }
        }

        public System.Collections.Generic.IReadOnlyList<string> allowedScenarios
        {
            // Each access builds a new SaveMappedList060 over the field's Items with a converter
            // that calls AsString on each element, so two reads return two distinct list objects.
            get { return new SaveMappedList060<string>(Field("allowedScenarios").Items, x => x.AsString()); }
        }

        public System.Collections.Generic.IReadOnlyList<string> forbiddenScenarios
        {
            // Read separately from allowedScenarios; this view does not check whether a scenario
            // appears in both lists.
            get { return new SaveMappedList060<string>(Field("forbiddenScenarios").Items, x => x.AsString()); }
        }

        public float reactionSeconds
        {
            // The float bounds span every finite float, so zero and negative durations pass
            // through unchanged.
            get { return Field("reactionSeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float planningSeconds
        {
            get { return Field("planningSeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float holdSeconds
        {
            get { return Field("holdSeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float switchMargin
        {
            get { return Field("switchMargin").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float memorySeconds
        {
            get { return Field("memorySeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        /// <summary>
        /// aimError is returned as a bare float; its unit is held separately in aimErrorUnit, and
        /// this view does not combine the two.
        /// </summary>
        public float aimError
        {
            get { return Field("aimError").AsSingle(float.MinValue, float.MaxValue); }
        }

        public string aimErrorUnit
        {
            get { return Field("aimErrorUnit").AsString(); }
        }

        public float riskTolerance
        {
            // No 0..1 or other narrower range is applied here; the value comes back exactly as the
            // conversion produced it.
            get { return Field("riskTolerance").AsSingle(float.MinValue, float.MaxValue); }
        }

        public Syvotix.Save060.SaveData5_ProfilePayload_budget budget
        {
            // A fresh budget view is made on each access over the "budget" field and shares this
            // object's Lifetime. Unlike the nullable getters elsewhere in the file, there is no
            // null guard here.
            get { return new Syvotix.Save060.SaveData5_ProfilePayload_budget(Field("budget"), Lifetime); }
        }

        public string overrideSource
        {
            // Read as a required string through Field, without the null-or-JSON-null guard used by
            // the optional strings in this file.
            get { return Field("overrideSource").AsString(); }
        }
    }

    /// <summary>
    /// Profile payload bound to "doc5#/$defs/ProfilePayload". It carries the same members and
    /// conversions as SaveData0_BotPart_profileDefinition, so code holding either type reads the
    /// same field names in the same way.
    /// </summary>
    public sealed class SaveData5_ProfilePayload : FrozenSaveDto060
    {
        public SaveData5_ProfilePayload(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/ProfilePayload", value, lifetime, false) { }

        public string profileRef
        {
            get { return Field("profileRef").AsString(); }
        }

        public string contentRef
        {
            get { return Field("contentRef").AsString(); }
        }

        public int intelligenceLevel
        {
            // Full int range as bounds, the same as the other int getters here; negative levels
            // are not rejected by this view.
            get { return Field("intelligenceLevel").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int minLevel
        {
            get { return Field("minLevel").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int maxLevel
        {
            get { return Field("maxLevel").AsInt32(int.MinValue, int.MaxValue); }
        }

        public string role
        {
            get { return Field("role").AsString(); }
        }

        public System.Collections.Generic.IReadOnlyList<string> allowedScenarios
        {
            // A new list object is created per access, with a converter that maps each element
            // through AsString.
            get { return new SaveMappedList060<string>(Field("allowedScenarios").Items, x => x.AsString()); }
        }

        public System.Collections.Generic.IReadOnlyList<string> forbiddenScenarios
        {
            get { return new SaveMappedList060<string>(Field("forbiddenScenarios").Items, x => x.AsString()); }
        }

        public float reactionSeconds
        {
            get { return Field("reactionSeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float planningSeconds
        {
            get { return Field("planningSeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float holdSeconds
        {
            get { return Field("holdSeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float switchMargin
        {
            get { return Field("switchMargin").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float memorySeconds
        {
            get { return Field("memorySeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float aimError
        {
            // aimError and aimErrorUnit are separate fields; a consumer has to read both to use
            // the value with its unit.
            get { return Field("aimError").AsSingle(float.MinValue, float.MaxValue); }
        }

        public string aimErrorUnit
        {
            get { return Field("aimErrorUnit").AsString(); }
        }

        public float riskTolerance
        {
            get { return Field("riskTolerance").AsSingle(float.MinValue, float.MaxValue); }
        }

        public Syvotix.Save060.SaveData5_ProfilePayload_budget budget
        {
            // Returns the same budget type as the profileDefinition view, built over "budget" and
            // carrying this payload's Lifetime.
            get { return new Syvotix.Save060.SaveData5_ProfilePayload_budget(Field("budget"), Lifetime); }
        }

        public string overrideSource
        {
            get { return Field("overrideSource").AsString(); }
        }
    }

    /// <summary>
    /// Budget nested under ProfilePayload's properties: five int limits with the same names and
    /// reads as SaveData5_Budget, which is bound to the top-level "$defs/Budget" id. Even though
    /// the fields match, the two types are not interchangeable.
    /// </summary>
    public sealed class SaveData5_ProfilePayload_budget : FrozenSaveDto060
    {
        public SaveData5_ProfilePayload_budget(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/ProfilePayload/properties/budget", value, lifetime, false) { }

        public int candidateLimit
        {
            // A zero or negative limit comes back as it is stored; nothing here requires limits to
            // be positive.
            get { return Field("candidateLimit").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int chainLimit
        {
            get { return Field("chainLimit").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int retryLimit
        {
            get { return Field("retryLimit").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int navNodeLimit
        {
            // navNodeLimit and the other limits are each read on demand; changing one field name
            // string alters only that getter.
            get { return Field("navNodeLimit").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int historyLimit
        {
            get { return Field("historyLimit").AsInt32(int.MinValue, int.MaxValue); }
        }
    }

    /// <summary>
    /// Budget bound to "doc5#/$defs/Budget". Its fields and conversions match
    /// SaveData5_ProfilePayload_budget, but the schema id passed to the base differs.
    /// </summary>
    public sealed class SaveData5_Budget : FrozenSaveDto060
    {
        public SaveData5_Budget(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Budget", value, lifetime, false) { }

        public int candidateLimit
        {
            // Bounds are int.MinValue to int.MaxValue, so any int value, including negatives, is
            // returned.
            get { return Field("candidateLimit").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int chainLimit
        {
            get { return Field("chainLimit").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int retryLimit
        {
            get { return Field("retryLimit").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int navNodeLimit
        {
            get { return Field("navNodeLimit").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int historyLimit
        {
            get { return Field("historyLimit").AsInt32(int.MinValue, int.MaxValue); }
        }
    }

    /// <summary>
    /// Memory entry bound to "doc0#/$defs/NpcMemory", keyed by an equipment owner id string and
    /// carrying source, confidence, ages, a counter and attitude. All seven fields are read through
    /// Field with no null guard.
    /// </summary>
    public sealed class SaveData0_NpcMemory : FrozenSaveDto060
    {
        public SaveData0_NpcMemory(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcMemory", value, lifetime, false) { }

        public string knownEquipmentOwnerId
        {
            get { return Field("knownEquipmentOwnerId").AsString(); }
        }

        public string source
        {
            get { return Field("source").AsString(); }
        }

        public float confidence
        {
            // confidence uses the full float range as bounds; no 0..1 range is applied by this
            // view.
            get { return Field("confidence").AsSingle(float.MinValue, float.MaxValue); }
        }

        public float observedAgeSeconds
        {
            get { return Field("observedAgeSeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        public int aggressionCount
        {
            // aggressionCount is a plain int over the full range; a negative count is not rejected
            // here.
            get { return Field("aggressionCount").AsInt32(int.MinValue, int.MaxValue); }
        }

        public string attitude
        {
            get { return Field("attitude").AsString(); }
        }

        public float forgetRemainingSeconds
        {
            // Returned unchanged. A value at or below zero reaches callers as is, and this getter
            // makes no decision about forgetting.
            get { return Field("forgetRemainingSeconds").AsSingle(float.MinValue, float.MaxValue); }
        }
    }

    /// <summary>
    /// Ledger bound to "doc0#/$defs/NpcLedger". It holds an owner choice view, a run Guid, a map
    /// key, equipment and catalog ids, a long revision, optional resources, a list of committed
    /// receipts and an optional last reconciled receipt hash.
    /// </summary>
    public sealed class SaveData0_NpcLedger : FrozenSaveDto060
    {
        public SaveData0_NpcLedger(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcLedger", value, lifetime, false) { }

        public Syvotix.Save060.SaveData0_NpcLedger_owner owner
        {
            // Builds the owner view on every access. Branch selection is left to the caller
            // through the owner's IsBranch and AsBranch members.
            get { return new Syvotix.Save060.SaveData0_NpcLedger_owner(Field("owner"), Lifetime); }
        }

        public System.Guid runId
        {
            // Parsed from the field's string through ContractDomains060.Uuid on every access; the
            // Guid is not stored.
            get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("runId").AsString()); }
        }

        public string mapKey
        {
            get { return Field("mapKey").AsString(); }
        }

        public string npcEquipmentUserId
        {
            get { return Field("npcEquipmentUserId").AsString(); }
        }

        public string npcCatalogId
        {
            get
            {
                var v = Field("npcCatalogId");
                // Returns null both when Field yields null and when the JSON holds an explicit
                // null, so callers cannot tell those two cases apart through this property.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? v.AsString() : null;
            }
        }

        public long revision
        {
            // Read with AsInt64Decimal over the full long range.
            get { return Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue); }
        }

        public Syvotix.Save060.SaveData0_NpcLedger_resources_anyOf_Branch1 resources
        {
            get
            {
                var v = Field("resources");
                // The anyOf/1 view is built only for a non-null value; for a null result or a JSON
                // null the property returns null rather than a view.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new Syvotix.Save060.SaveData0_NpcLedger_resources_anyOf_Branch1(v, Lifetime) : null;
            }
        }

        public System.Collections.Generic.IReadOnlyList<Syvotix.Save060.SaveData0_NpcLedger_committedServiceReceipts_items> committedServiceReceipts
        {
            // Each element becomes a new receipt view sharing this ledger's Lifetime, in the order
            // of the field's Items.
            get { return new SaveMappedList060<Syvotix.Save060.SaveData0_NpcLedger_committedServiceReceipts_items>(Field("committedServiceReceipts").Items, x => new Syvotix.Save060.SaveData0_NpcLedger_committedServiceReceipts_items(x, Lifetime)); }
        }

        public string lastReconciledReceiptSha256
        {
            get
            {
                var v = Field("lastReconciledReceiptSha256");
                // Same null rule as npcCatalogId: a missing result and a JSON null both give null,
                // and any other value goes through AsString.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? v.AsString() : null;
            }
        }
    }

    /// <summary>
    /// Owner of a ledger, bound to "doc0#/$defs/NpcLedger/properties/owner". Its branch tests use
    /// the "$defs/ProfileOwner/oneOf" pointers, not this class's own id. IsBranch0 and IsBranch1
    /// only report whether FrozenSaveShape060 accepts the value. AsBranch0 and AsBranch1 call
    /// Require with the same pointer before wrapping, so a caller can test first and then convert.
    /// </summary>
    public sealed class SaveData0_NpcLedger_owner : FrozenSaveDto060
    {
        public SaveData0_NpcLedger_owner(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcLedger/properties/owner", value, lifetime, false) { }

        public bool IsBranch0
        {
            // Builds no view; it only returns FrozenSaveShape060.Is for the branch-0 pointer
            // against the wrapped Value.
            get { return FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", Value); }
        }

        public Syvotix.Save060.SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0()
        {
            // Require runs with the same pointer IsBranch0 checks, before the view is created; the
            // new view wraps the same Value and shares this object's Lifetime.
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", Value);
            return new Syvotix.Save060.SaveData0_ProfileOwner_oneOf_Branch0(Value, Lifetime);
        }

        public bool IsBranch1
        {
            // Independent of IsBranch0: both tests run separately on each call, and nothing here
            // prevents both from returning true or both false.
            get { return FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", Value); }
        }

        public Syvotix.Save060.SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1()
        {
            // Same order as AsBranch0, with the branch-1 pointer: Require first, then a Branch1
            // view over the same Value.
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", Value);
            return new Syvotix.Save060.SaveData0_ProfileOwner_oneOf_Branch1(Value, Lifetime);
        }
    }

    /// <summary>
    /// Non-null alternative of NpcLedger.resources, bound to ".../resources/anyOf/1". Its field
    /// names are PascalCase strings as written, unlike the camelCase names of the ledger itself.
    /// </summary>
    public sealed class SaveData0_NpcLedger_resources_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_NpcLedger_resources_anyOf_Branch1(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcLedger/properties/resources/anyOf/1", value, lifetime, false) { }

        public int Level
        {
            get { return Field("Level").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int Supplies
        {
            get { return Field("Supplies").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int Tools
        {
            get { return Field("Tools").AsInt32(int.MinValue, int.MaxValue); }
        }

        /// <summary>
        /// MischiefRemaining and ActionSequence are plain ints over the full range; a negative
        /// value is returned unchanged.
        /// </summary>
        public int MischiefRemaining
        {
            get { return Field("MischiefRemaining").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int ActionSequence
        {
            get { return Field("ActionSequence").AsInt32(int.MinValue, int.MaxValue); }
        }

        public string UserId
        {
            // UserId and CatalogId here are required strings read through Field, unlike the
            // ledger's null-guarded npcCatalogId.
            get { return Field("UserId").AsString(); }
        }

        public string CatalogId
        {
            get { return Field("CatalogId").AsString(); }
        }

        public System.Collections.Generic.IReadOnlyList<string> TradedIds
        {
            // A new list is built on each access, with AsString applied to each element of
            // TradedIds.
            get { return new SaveMappedList060<string>(Field("TradedIds").Items, x => x.AsString()); }
        }
    }

    /// <summary>
    /// One committed service receipt, bound to ".../committedServiceReceipts/items". It holds Guid
    /// ids, a body hash string, long revision and boundary counters, effect receipt ids, result
    /// entity ids, a commit time, a scope string and an optional protected original reference.
    /// </summary>
    public sealed class SaveData0_NpcLedger_committedServiceReceipts_items : FrozenSaveDto060
    {
        public SaveData0_NpcLedger_committedServiceReceipts_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcLedger/properties/committedServiceReceipts/items", value, lifetime, false) { }

        public System.Guid receiptId
        {
            // receiptId and operationId are each parsed from their string through
            // ContractDomains060.Uuid on every read.
            get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("receiptId").AsString()); }
        }

        public System.Guid operationId
        {
            get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); }
        }

        public string originalBodySha256
        {
            get { return Field("originalBodySha256").AsString(); }
        }

        public string nativeSourceEquipmentOwnerId
        {
            get { return Field("nativeSourceEquipmentOwnerId").AsString(); }
        }

        public long sourceBoundaryId
        {
            get { return Field("sourceBoundaryId").AsInt64Decimal(long.MinValue, long.MaxValue); }
        }

        /// <summary>
        /// stockBaseRevision and stockResultRevision are read independently; this view does not
        /// check their ordering.
        /// </summary>
        public long stockBaseRevision
        {
            get { return Field("stockBaseRevision").AsInt64Decimal(long.MinValue, long.MaxValue); }
        }

        public long stockResultRevision
        {
            get { return Field("stockResultRevision").AsInt64Decimal(long.MinValue, long.MaxValue); }
        }

        public System.Collections.Generic.IReadOnlyList<System.Guid> effectReceiptIds
        {
            // The list converter runs ContractDomains060.Uuid on each element's AsString result,
            // so every element becomes a Guid rather than a string.
            get { return new SaveMappedList060<System.Guid>(Field("effectReceiptIds").Items, x => Syvotix.Contracts060.ContractDomains060.Uuid(x.AsString())); }
        }

        public System.Collections.Generic.IReadOnlyList<string> resultEntityIds
        {
            get { return new SaveMappedList060<string>(Field("resultEntityIds").Items, x => x.AsString()); }
        }

        public System.DateTime committedAt
        {
            // Converted from the stored string by ContractDomains060.Utc7 on each access; no
            // parsed DateTime is kept.
            get { return Syvotix.Contracts060.ContractDomains060.Utc7(Field("committedAt").AsString()); }
        }

        public string durabilityScope
        {
            get { return Field("durabilityScope").AsString(); }
        }

        public Syvotix.Save060.SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1 protectedOriginalReceiptRef
        {
            get
            {
                var v = Field("protectedOriginalReceiptRef");
                // Built as the anyOf/1 view only when the field is neither null nor a JSON null;
                // otherwise the property returns null.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new Syvotix.Save060.SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1(v, Lifetime) : null;
            }
        }
    }

    /// <summary>
    /// NPC instance record bound to "doc0#/$defs/NpcPart". Required parts (id, equipment user id,
    /// availability, captureClock, durableResourceLedger and the lists) are read straight through
    /// Field. Optional parts (catalog id, nativeState, escort fields, delivery recipient,
    /// currentService) go through a guard that turns both a null result and a JSON null into null.
    /// </summary>
    public sealed class SaveData0_NpcPart : FrozenSaveDto060
    {
        public SaveData0_NpcPart(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart", value, lifetime, false) { }

        public System.Guid npcInstanceId
        {
            // Parsed from its string form through ContractDomains060.Uuid on each read.
            get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("npcInstanceId").AsString()); }
        }

        public string npcEquipmentUserId
        {
            get { return Field("npcEquipmentUserId").AsString(); }
        }

        public string npcCatalogId
        {
            get
            {
                var v = Field("npcCatalogId");
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? v.AsString() : null;
            }
        }

        public string availability
        {
            get { return Field("availability").AsString(); }
        }

        public Syvotix.Save060.SaveData0_NpcPart_captureClock captureClock
        {
            // A new captureClock view is created per access and shares this part's Lifetime.
            get { return new Syvotix.Save060.SaveData0_NpcPart_captureClock(Field("captureClock"), Lifetime); }
        }

        public Syvotix.Save060.SaveData0_NpcPart_nativeState_anyOf_Branch1 nativeState
        {
            get
            {
                var v = Field("nativeState");
                // For a non-null value the anyOf/1 view is returned; this is the same field shape
                // that SaveData0_NpcPart_nativeState_anyOf_Branch1 describes below.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new Syvotix.Save060.SaveData0_NpcPart_nativeState_anyOf_Branch1(v, Lifetime) : null;
            }
        }

        public Syvotix.Save060.SaveData0_NpcPart_durableResourceLedger durableResourceLedger
        {
            get { return new Syvotix.Save060.SaveData0_NpcPart_durableResourceLedger(Field("durableResourceLedger"), Lifetime); }
        }

        public System.Collections.Generic.IReadOnlyList<Syvotix.Save060.SaveData0_NpcPart_personalMemory_items> personalMemory
        {
            // Each memory entry is wrapped in a new personalMemory_items view carrying this part's
            // Lifetime, in the order of the field's Items.
            get { return new SaveMappedList060<Syvotix.Save060.SaveData0_NpcPart_personalMemory_items>(Field("personalMemory").Items, x => new Syvotix.Save060.SaveData0_NpcPart_personalMemory_items(x, Lifetime)); }
        }

        public System.Collections.Generic.IReadOnlyList<Syvotix.Save060.SaveData0_NpcPart_timers_items> timers
        {
            // timers follows the same pattern: a new list whose converter makes a timers_items
            // view per element.
            get { return new SaveMappedList060<Syvotix.Save060.SaveData0_NpcPart_timers_items>(Field("timers").Items, x => new Syvotix.Save060.SaveData0_NpcPart_timers_items(x, Lifetime)); }
        }

        public System.Guid? escortGroupId
        {
            get
            {
                var v = Field("escortGroupId");
                // Returns a Guid? with no value for a null result or a JSON null; otherwise the
                // string is parsed through Uuid and wrapped in a Nullable.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new System.Guid?(Syvotix.Contracts060.ContractDomains060.Uuid(v.AsString())) : null;
            }
        }

        public string escortLeaderEquipmentOwnerId
        {
            get
            {
                var v = Field("escortLeaderEquipmentOwnerId");
                // Optional owner id: null for a missing result or a JSON null, otherwise AsString.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? v.AsString() : null;
            }
        }

        public string deliveryRecipientEquipmentOwnerId
        {
            get
            {
                var v = Field("deliveryRecipientEquipmentOwnerId");
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? v.AsString() : null;
            }
        }

        public Syvotix.Save060.SaveData0_NpcPart_currentService_anyOf_Branch1 currentService
        {
            get
            {
                var v = Field("currentService");
                // The currentService_anyOf_Branch1 view is built only for a non-null value, so a
                // null return means no current service is stored.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new Syvotix.Save060.SaveData0_NpcPart_currentService_anyOf_Branch1(v, Lifetime) : null;
            }
        }

        public System.Collections.Generic.IReadOnlyList<Syvotix.Save060.SaveData0_NpcPart_queuedServices_items> queuedServices
        {
            // queuedServices is read through Field without a null guard, and each element becomes
            // a new queuedServices_items view.
            get { return new SaveMappedList060<Syvotix.Save060.SaveData0_NpcPart_queuedServices_items>(Field("queuedServices").Items, x => new Syvotix.Save060.SaveData0_NpcPart_queuedServices_items(x, Lifetime)); }
        }
    }

    /// <summary>
    /// View for "doc0#/$defs/NpcPart/allOf/0/if". In JSON Schema, an allOf entry with if/then
    /// applies its then subschema only to instances that the if subschema accepts; this view
    /// exposes just availability, the one property that entry names.
    /// </summary>
    public sealed class SaveData0_NpcPart_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData0_NpcPart_allOf_Branch0_if(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/allOf/0/if", value, lifetime, false) { }

        public string availability
        {
            // Read as a required string; the same field that NpcPart.availability returns.
            get { return Field("availability").AsString(); }
        }
    }

    /// <summary>
    /// View for "doc0#/$defs/NpcPart/allOf/0/then", which exposes nativeState as an optional
    /// property.
    /// </summary>
    public sealed class SaveData0_NpcPart_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData0_NpcPart_allOf_Branch0_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/allOf/0/then", value, lifetime, false) { }

        public Syvotix.Save060.SaveData0_NpcPart_allOf_Branch0_then_nativeState nativeState
        {
            get
            {
                // OptionalField is used here instead of Field. Only a null from OptionalField
                // gives null; the Kind of a returned value is not inspected before wrapping.
                var v = OptionalField("nativeState");
                return v is null ? null : new Syvotix.Save060.SaveData0_NpcPart_allOf_Branch0_then_nativeState(v, Lifetime);
            }
        }
    }

    /// <summary>
    /// nativeState as seen under allOf/0/then. It has the same members and conversions as
    /// SaveData0_NpcPart_nativeState_anyOf_Branch1 and reuses the
    /// SaveData3_TargetCivilianPilotSnapshot types for Position, Velocity, Actions and Decoys.
    /// </summary>
    public sealed class SaveData0_NpcPart_allOf_Branch0_then_nativeState : FrozenSaveDto060
    {
        public SaveData0_NpcPart_allOf_Branch0_then_nativeState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/allOf/0/then/properties/nativeState", value, lifetime, false) { }

        public string Id
        {
            get { return Field("Id").AsString(); }
        }

        public string CatalogId
        {
            get
            {
                var v = Field("CatalogId");
                // CatalogId may be absent or a JSON null, and both give null; Id, by contrast, is
                // required.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? v.AsString() : null;
            }
        }

        public Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Position Position
        {
            // Position and Velocity are fresh views over their fields on each access, sharing this
            // object's Lifetime.
            get { return new Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Position(Field("Position"), Lifetime); }
        }

        public Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Velocity Velocity
        {
            get { return new Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Velocity(Field("Velocity"), Lifetime); }
        }

        public float Health
        {
            get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); }
        }

        public int Style
        {
            get { return Field("Style").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int AlphaSupplies
        {
            get { return Field("AlphaSupplies").AsInt32(int.MinValue, int.MaxValue); }
        }

        public bool Opportunistic
        {
            // Read through AsBoolean with no null guard.
            get { return Field("Opportunistic").AsBoolean(); }
        }

        public Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0 Actions
        {
            get
            {
                var v = Field("Actions");
                // Non-null values are wrapped as the Actions anyOf/0 view, not anyOf/1 as in most
                // nullable members of this file.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0(v, Lifetime) : null;
            }
        }

        public System.Collections.Generic.IReadOnlyList<Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Decoys_items> Decoys
        {
            // A new Decoys list is built on each access, with one Decoys_items view per element.
            get { return new SaveMappedList060<Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Decoys_items>(Field("Decoys").Items, x => new Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Decoys_items(x, Lifetime)); }
        }
    }

    /// <summary>
    /// View for "doc0#/$defs/NpcPart/allOf/1/if", exposing only npcCatalogId.
    /// </summary>
    public sealed class SaveData0_NpcPart_allOf_Branch1_if : FrozenSaveDto060
    {
        public SaveData0_NpcPart_allOf_Branch1_if(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/allOf/1/if", value, lifetime, false) { }

        public Syvotix.Contracts060.JsonValue060 npcCatalogId
        {
            // Returns the raw JsonValue060 with no conversion, so the caller sees its Kind,
            // including a JSON null.
            get { return Field("npcCatalogId"); }
        }
    }

    /// <summary>
    /// View for "doc0#/$defs/NpcPart/allOf/1/then". currentService and queuedServices are handed
    /// back as unconverted JsonValue060 values from OptionalField.
    /// </summary>
    public sealed class SaveData0_NpcPart_allOf_Branch1_then : FrozenSaveDto060
    {
        public SaveData0_NpcPart_allOf_Branch1_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/allOf/1/then", value, lifetime, false) { }

        public Syvotix.Contracts060.JsonValue060 currentService
        {
            get
            {
                var v = OptionalField("currentService");
                // The result is whatever OptionalField returned, null included, with no typed
                // wrapper and no Kind check.
                return v is null ? null : v;
            }
        }

        public Syvotix.Contracts060.JsonValue060 queuedServices
        {
            get
            {
                var v = OptionalField("queuedServices");
                return v is null ? null : v;
            }
        }
    }

    /// <summary>
    /// Capture clock bound to ".../NpcPart/properties/captureClock": a uint tick, four ulong
    /// counters read with AsUInt64Decimal, a float step length and a paused flag. The lower bounds
    /// of 0u and 0ul match the unsigned return types.
    /// </summary>
    public sealed class SaveData0_NpcPart_captureClock : FrozenSaveDto060
    {
        public SaveData0_NpcPart_captureClock(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/properties/captureClock", value, lifetime, false) { }

        public uint tick
        {
            // The bounds are 0u to uint.MaxValue, covering every uint.
            get { return Field("tick").AsUInt32(0u, uint.MaxValue); }
        }

        public ulong tickEpoch
        {
            // tickEpoch is read independently of tick; nothing here relates the two or checks for
            // wraparound.
            get { return Field("tickEpoch").AsUInt64Decimal(0ul, ulong.MaxValue); }
        }

        public ulong terrainRevision
        {
            get { return Field("terrainRevision").AsUInt64Decimal(0ul, ulong.MaxValue); }
        }

        public ulong originRevision
        {
            get { return Field("originRevision").AsUInt64Decimal(0ul, ulong.MaxValue); }
        }

        public ulong rosterRevision
        {
            get { return Field("rosterRevision").AsUInt64Decimal(0ul, ulong.MaxValue); }
        }

        public float stepSeconds
        {
            // stepSeconds uses the full float range, so zero or negative steps are not excluded by
            // this view.
            get { return Field("stepSeconds").AsSingle(float.MinValue, float.MaxValue); }
        }

        public bool paused
        {
            // Required boolean read through AsBoolean, without a null guard.
            get { return Field("paused").AsBoolean(); }
        }
    }

    /// <summary>
    /// Non-null alternative of NpcPart.nativeState, bound to ".../nativeState/anyOf/1". Its members
    /// mirror the allOf/0/then nativeState view but use this schema id.
    /// </summary>
    public sealed class SaveData0_NpcPart_nativeState_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_NpcPart_nativeState_anyOf_Branch1(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/properties/nativeState/anyOf/1", value, lifetime, false) { }

        public string Id
        {
            get { return Field("Id").AsString(); }
        }

        public string CatalogId
        {
            get
            {
                var v = Field("CatalogId");
                // A JSON null and a null result both map to null; any other value is read with
                // AsString.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? v.AsString() : null;
            }
        }

        public Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Position Position
        {
            // Position and Velocity reuse the SaveData3 snapshot views and pass this object's
            // Lifetime to them.
            get { return new Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Position(Field("Position"), Lifetime); }
        }

        public Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Velocity Velocity
        {
            get { return new Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Velocity(Field("Velocity"), Lifetime); }
        }

        public float Health
        {
            get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); }
        }

        public int Style
        {
            get { return Field("Style").AsInt32(int.MinValue, int.MaxValue); }
        }

        public int AlphaSupplies
        {
            // AlphaSupplies is a plain int over the full range; negatives are returned as stored.
            get { return Field("AlphaSupplies").AsInt32(int.MinValue, int.MaxValue); }
        }

        public bool Opportunistic
        {
            get { return Field("Opportunistic").AsBoolean(); }
        }

        public Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0 Actions
        {
            get
            {
                var v = Field("Actions");
                // Only a non-null, non-JSON-null value produces the Actions anyOf/0 view;
                // otherwise the result is null.
                return v != null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0(v, Lifetime) : null;
            }
        }

        public System.Collections.Generic.IReadOnlyList<Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Decoys_items> Decoys
        {
            // Every access creates a new list whose converter wraps each element in a Decoys_items
            // view sharing this Lifetime.
            get { return new SaveMappedList060<Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Decoys_items>(Field("Decoys").Items, x => new Syvotix.Save060.SaveData3_TargetCivilianPilotSnapshot_Decoys_items(x, Lifetime)); }
        }
    }
}
