/*
 * Read-only typed views over parsed JSON save data for definitions under doc0. Each class passes
 * its schema reference string, the wrapped JsonValue060, an optional SaveDtoLease060 and false to
 * the FrozenSaveDto060 base, and adds only getters. Getters keep no state of their own: each
 * access calls Field with the property's JSON key and converts the result there and then, through
 * AsString, bounded integer readers, or ContractDomains060.Uuid and Utc7. Nested objects and list
 * items become new view objects that receive the parent's Lifetime, so a whole tree of views
 * shares one lease. Union types offer IsBranchN tests and AsBranchN accessors that check Value
 * against a oneOf path with FrozenSaveShape060 and then rewrap that same Value as the branch's
 * class.
 */
namespace Syvotix.Save060
{
    //<schema ref="doc0#/$defs/Completion/allOf/0/then/properties/receipt" dto="SaveData0_Completion_allOf_Branch0_then_receipt">
    public sealed class SaveData0_Completion_allOf_Branch0_then_receipt : FrozenSaveDto060
    {
        /// <summary>
        /// Passes false as the last base argument, as every constructor in this file does; when the
        /// caller omits lifetime, the base receives null.
        /// </summary>
        public SaveData0_Completion_allOf_Branch0_then_receipt(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Completion/allOf/0/then/properties/receipt", value, lifetime, false) { }
        /// <summary>
        /// Reads the receiptId string and turns it into a Guid through ContractDomains060.Uuid; the
        /// text is fetched and converted again on every access, because this class holds no fields
        /// to cache results in.
        /// </summary>
        public System.Guid receiptId { get { return Contracts060.ContractDomains060.Uuid(Field("receiptId").AsString()); } }
        /// <summary>
        /// Builds a new owner view over the nested JSON object on each access, sharing this
        /// receipt's Lifetime; the owner type is the GroupCommitReceipt one, reused here for the
        /// receipt inside Completion.
        /// </summary>
        public SaveData0_GroupCommitReceipt_owner owner { get { return new SaveData0_GroupCommitReceipt_owner(Field("owner"), Lifetime); } }
        public System.Guid operationId { get { return Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public string originalBodySha256 { get { return Field("originalBodySha256").AsString(); } }
        /// <summary>
        /// The bounds given to AsInt64Decimal are long.MinValue and long.MaxValue, so no range
        /// narrower than a long is imposed here, and resultRevision below is read the same way.
        /// This class checks no relation between the base and result revisions.
        /// </summary>
        public long baseRevision { get { return Field("baseRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long resultRevision { get { return Field("resultRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public System.Guid snapshotId { get { return Contracts060.ContractDomains060.Uuid(Field("snapshotId").AsString()); } }
        public string manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        /// <summary>
        /// committedAt is read as a string and converted to DateTime by ContractDomains060.Utc7, so
        /// the text format it accepts is decided in that method and not here.
        /// </summary>
        public System.DateTime committedAt { get { return Contracts060.ContractDomains060.Utc7(Field("committedAt").AsString()); } }
    }
    //</schema ref="doc0#/$defs/Completion/allOf/0/then/properties/receipt">

    //<schema ref="doc0#/$defs/Completion/properties/receipt/anyOf/1" dto="SaveData0_Completion_receipt_anyOf_Branch1">
    public sealed class SaveData0_Completion_receipt_anyOf_Branch1 : FrozenSaveDto060
    {
        /// <summary>
        /// Same nine fields and conversions as the receipt class above, but the base receives the
        /// anyOf/1 path under Completion/properties/receipt instead of the allOf then-branch path,
        /// so two schema locations share one field layout. A change to how one of these fields is
        /// read has to be made in both classes to keep them matching.
        /// </summary>
        public SaveData0_Completion_receipt_anyOf_Branch1(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Completion/properties/receipt/anyOf/1", value, lifetime, false) { }
        public System.Guid receiptId { get { return Contracts060.ContractDomains060.Uuid(Field("receiptId").AsString()); } }
        public SaveData0_GroupCommitReceipt_owner owner { get { return new SaveData0_GroupCommitReceipt_owner(Field("owner"), Lifetime); } }
        public System.Guid operationId { get { return Contracts060.ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public string originalBodySha256 { get { return Field("originalBodySha256").AsString(); } }
        public long baseRevision { get { return Field("baseRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long resultRevision { get { return Field("resultRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public System.Guid snapshotId { get { return Contracts060.ContractDomains060.Uuid(Field("snapshotId").AsString()); } }
        public string manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        public System.DateTime committedAt { get { return Contracts060.ContractDomains060.Utc7(Field("committedAt").AsString()); } }
    }
    //</schema ref="doc0#/$defs/Completion/properties/receipt/anyOf/1">

    //<schema ref="doc0#/$defs/PartPayload" dto="SaveData0_PartPayload">
    public sealed class SaveData0_PartPayload : FrozenSaveDto060
    {
        /// <summary>
        /// Wraps a PartPayload, a oneOf of eight branches; the class reads no fields itself and
        /// only offers branch tests and branch views over the same Value.
        /// </summary>
        public SaveData0_PartPayload(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload", value, lifetime, false) { }
        /// <summary>
        /// Asks FrozenSaveShape060.Is whether Value matches the oneOf/0 subschema; it builds no
        /// object, so a caller can use it to pick a branch before calling the matching AsBranch
        /// method. Each IsBranchN is evaluated separately, with no cached answer.
        /// </summary>
        public bool IsBranch0 { get { return FrozenSaveShape060.Is("doc0#/$defs/PartPayload/oneOf/0", Value); } }
        /// <summary>
        /// Returns a Branch0 view of the very same Value and Lifetime rather than of a child field;
        /// the branch class then reads sectionKind and value from that object.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch0 AsBranch0()
        {
            // Require gets the same path that IsBranch0 tests and runs before the constructor, so
            // the shape check comes ahead of building the view; every AsBranch method here follows
            // that order.
            FrozenSaveShape060.Require("doc0#/$defs/PartPayload/oneOf/0", Value);
            return new SaveData0_PartPayload_oneOf_Branch0(Value, Lifetime);
        }
        /// <summary>
        /// Each IsBranchN and AsBranchN pair repeats one path string, so changing a branch path
        /// means editing both the test and the accessor.
        /// </summary>
        public bool IsBranch1 { get { return FrozenSaveShape060.Is("doc0#/$defs/PartPayload/oneOf/1", Value); } }
        public SaveData0_PartPayload_oneOf_Branch1 AsBranch1()
        {
            FrozenSaveShape060.Require("doc0#/$defs/PartPayload/oneOf/1", Value);
            return new SaveData0_PartPayload_oneOf_Branch1(Value, Lifetime);
        }
        public bool IsBranch2 { get { return FrozenSaveShape060.Is("doc0#/$defs/PartPayload/oneOf/2", Value); } }
        public SaveData0_PartPayload_oneOf_Branch2 AsBranch2()
        {
            FrozenSaveShape060.Require("doc0#/$defs/PartPayload/oneOf/2", Value);
            return new SaveData0_PartPayload_oneOf_Branch2(Value, Lifetime);
        }
        public bool IsBranch3 { get { return FrozenSaveShape060.Is("doc0#/$defs/PartPayload/oneOf/3", Value); } }
        public SaveData0_PartPayload_oneOf_Branch3 AsBranch3()
        {
            FrozenSaveShape060.Require("doc0#/$defs/PartPayload/oneOf/3", Value);
            return new SaveData0_PartPayload_oneOf_Branch3(Value, Lifetime);
        }
        public bool IsBranch4 { get { return FrozenSaveShape060.Is("doc0#/$defs/PartPayload/oneOf/4", Value); } }
        public SaveData0_PartPayload_oneOf_Branch4 AsBranch4()
        {
            FrozenSaveShape060.Require("doc0#/$defs/PartPayload/oneOf/4", Value);
            return new SaveData0_PartPayload_oneOf_Branch4(Value, Lifetime);
        }
        public bool IsBranch5 { get { return FrozenSaveShape060.Is("doc0#/$defs/PartPayload/oneOf/5", Value); } }
        public SaveData0_PartPayload_oneOf_Branch5 AsBranch5()
        {
            FrozenSaveShape060.Require("doc0#/$defs/PartPayload/oneOf/5", Value);
            return new SaveData0_PartPayload_oneOf_Branch5(Value, Lifetime);
        }
        public bool IsBranch6 { get { return FrozenSaveShape060.Is("doc0#/$defs/PartPayload/oneOf/6", Value); } }
        public SaveData0_PartPayload_oneOf_Branch6 AsBranch6()
        {
            FrozenSaveShape060.Require("doc0#/$defs/PartPayload/oneOf/6", Value);
            return new SaveData0_PartPayload_oneOf_Branch6(Value, Lifetime);
        }
        /// <summary>
        /// The last of the eight branches; AsBranch7 checks oneOf/7 and wraps Value in the Branch7
        /// class the same way as the others.
        /// </summary>
        public bool IsBranch7 { get { return FrozenSaveShape060.Is("doc0#/$defs/PartPayload/oneOf/7", Value); } }
        public SaveData0_PartPayload_oneOf_Branch7 AsBranch7()
        {
            FrozenSaveShape060.Require("doc0#/$defs/PartPayload/oneOf/7", Value);
            return new SaveData0_PartPayload_oneOf_Branch7(Value, Lifetime);
        }
    }
    //</schema ref="doc0#/$defs/PartPayload" dto="SaveData0_PartPayload">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/0" dto="SaveData0_PartPayload_oneOf_Branch0">
    public sealed class SaveData0_PartPayload_oneOf_Branch0 : FrozenSaveDto060
    {
        /// <summary>
        /// Branch 0 of PartPayload pairs a sectionKind string with a value object; branches 1
        /// through 6 have the same pair, each with its own value class.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch0(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/0", value, lifetime, false) { }
        public string sectionKind { get { return Field("sectionKind").AsString(); } }
        /// <summary>
        /// Each access wraps the nested value object anew, so a caller reading several of its
        /// fields can keep the returned view instead of calling this getter again.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch0_value value { get { return new SaveData0_PartPayload_oneOf_Branch0_value(Field("value"), Lifetime); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/0">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/0/properties/value" dto="SaveData0_PartPayload_oneOf_Branch0_value">
    public sealed class SaveData0_PartPayload_oneOf_Branch0_value : FrozenSaveDto060
    {
        /// <summary>
        /// Value object for branch 0, whose captureClock, groupRules and groupPreferences items use
        /// the SettingsPart view types.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch0_value(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/0/properties/value", value, lifetime, false) { }
        public System.Guid snapshotId { get { return Contracts060.ContractDomains060.Uuid(Field("snapshotId").AsString()); } }
        public SaveData0_SettingsPart_captureClock captureClock { get { return new SaveData0_SettingsPart_captureClock(Field("captureClock"), Lifetime); } }
        public SaveData0_SettingsPart_groupRules groupRules { get { return new SaveData0_SettingsPart_groupRules(Field("groupRules"), Lifetime); } }
        /// <summary>
        /// SaveMappedList060 gets the Items of the groupPreferences field and a lambda that wraps
        /// each item with this view's Lifetime; a new list object is made on every access, and
        /// wrapping each item is left to that list.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData0_SettingsPart_groupPreferences_items> groupPreferences { get { return new SaveMappedList060<SaveData0_SettingsPart_groupPreferences_items>(Field("groupPreferences").Items, x => new SaveData0_SettingsPart_groupPreferences_items(x, Lifetime)); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/0/properties/value">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/1" dto="SaveData0_PartPayload_oneOf_Branch1">
    public sealed class SaveData0_PartPayload_oneOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_PartPayload_oneOf_Branch1(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/1", value, lifetime, false) { }
        public string sectionKind { get { return Field("sectionKind").AsString(); } }
        public SaveData0_PartPayload_oneOf_Branch1_value value { get { return new SaveData0_PartPayload_oneOf_Branch1_value(Field("value"), Lifetime); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/1">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/1/properties/value" dto="SaveData0_PartPayload_oneOf_Branch1_value">
    public sealed class SaveData0_PartPayload_oneOf_Branch1_value : FrozenSaveDto060
    {
        public SaveData0_PartPayload_oneOf_Branch1_value(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/1/properties/value", value, lifetime, false) { }
        /// <summary>
        /// Value object for branch 1, built on TeamPart types: captureClock and each members entry
        /// use TeamPart view classes.
        /// </summary>
        public System.Guid snapshotId { get { return Contracts060.ContractDomains060.Uuid(Field("snapshotId").AsString()); } }
        /// <summary>
        /// teamRevision uses the full long range as its bounds, as the receipt revisions do.
        /// </summary>
        public long teamRevision { get { return Field("teamRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public SaveData0_TeamPart_captureClock captureClock { get { return new SaveData0_TeamPart_captureClock(Field("captureClock"), Lifetime); } }
        public System.Guid groupId { get { return Contracts060.ContractDomains060.Uuid(Field("groupId").AsString()); } }
        /// <summary>
        /// acceptedCompositionSha256 comes back as the raw string; nothing in this class checks its
        /// length or characters.
        /// </summary>
        public string acceptedCompositionSha256 { get { return Field("acceptedCompositionSha256").AsString(); } }
        public System.Collections.Generic.IReadOnlyList<SaveData0_TeamPart_members_items> members { get { return new SaveMappedList060<SaveData0_TeamPart_members_items>(Field("members").Items, x => new SaveData0_TeamPart_members_items(x, Lifetime)); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/1/properties/value">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/2" dto="SaveData0_PartPayload_oneOf_Branch2">
    public sealed class SaveData0_PartPayload_oneOf_Branch2 : FrozenSaveDto060
    {
        /// <summary>
        /// Branch 2 keeps the sectionKind and value pair; only its value class differs, being a
        /// union instead of a set of fields.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch2(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/2", value, lifetime, false) { }
        public string sectionKind { get { return Field("sectionKind").AsString(); } }
        public SaveData0_PartPayload_oneOf_Branch2_value value { get { return new SaveData0_PartPayload_oneOf_Branch2_value(Field("value"), Lifetime); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/2">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/2/properties/value" dto="SaveData0_PartPayload_oneOf_Branch2_value">
    public sealed class SaveData0_PartPayload_oneOf_Branch2_value : FrozenSaveDto060
    {
        /// <summary>
        /// Unlike the branch 0 and 1 values, this value object is itself a union: it has no fields
        /// of its own and offers six branch tests whose paths point into NativeScenePart rather
        /// than into PartPayload.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch2_value(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/2/properties/value", value, lifetime, false) { }
        /// <summary>
        /// The shape check uses the NativeScenePart/oneOf/0 path, while the base constructor was
        /// given the PartPayload/oneOf/2/properties/value path; the two strings differ, and
        /// AsBranch0 returns a NativeScenePart class.
        /// </summary>
        public bool IsBranch0 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/0", Value); } }
        public SaveData0_NativeScenePart_oneOf_Branch0 AsBranch0()
        {
            // For example, a caller runs IsBranch0 and then AsBranch0, which calls Require on
            // NativeScenePart/oneOf/0 and wraps the unchanged Value as
            // SaveData0_NativeScenePart_oneOf_Branch0 with the same Lifetime.
            FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/0", Value);
            return new SaveData0_NativeScenePart_oneOf_Branch0(Value, Lifetime);
        }
        public bool IsBranch1 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/1", Value); } }
        public SaveData0_NativeScenePart_oneOf_Branch1 AsBranch1()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/1", Value);
            return new SaveData0_NativeScenePart_oneOf_Branch1(Value, Lifetime);
        }
        public bool IsBranch2 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/2", Value); } }
        public SaveData0_NativeScenePart_oneOf_Branch2 AsBranch2()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/2", Value);
            return new SaveData0_NativeScenePart_oneOf_Branch2(Value, Lifetime);
        }
        public bool IsBranch3 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/3", Value); } }
        public SaveData0_NativeScenePart_oneOf_Branch3 AsBranch3()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/3", Value);
            return new SaveData0_NativeScenePart_oneOf_Branch3(Value, Lifetime);
        }
        public bool IsBranch4 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/4", Value); } }
        public SaveData0_NativeScenePart_oneOf_Branch4 AsBranch4()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/4", Value);
            return new SaveData0_NativeScenePart_oneOf_Branch4(Value, Lifetime);
        }
        public bool IsBranch5 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/5", Value); } }
        public SaveData0_NativeScenePart_oneOf_Branch5 AsBranch5()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/5", Value);
            return new SaveData0_NativeScenePart_oneOf_Branch5(Value, Lifetime);
        }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/2/properties/value">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/3" dto="SaveData0_PartPayload_oneOf_Branch3">
    public sealed class SaveData0_PartPayload_oneOf_Branch3 : FrozenSaveDto060
    {
        public SaveData0_PartPayload_oneOf_Branch3(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/3", value, lifetime, false) { }
        public string sectionKind { get { return Field("sectionKind").AsString(); } }
        public SaveData0_PartPayload_oneOf_Branch3_value value { get { return new SaveData0_PartPayload_oneOf_Branch3_value(Field("value"), Lifetime); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/3">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/3/properties/value" dto="SaveData0_PartPayload_oneOf_Branch3_value">
    public sealed class SaveData0_PartPayload_oneOf_Branch3_value : FrozenSaveDto060
    {
        /// <summary>
        /// Branch 3's value is also a union, of six RunPart branches, laid out the same way as the
        /// NativeScenePart one above.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch3_value(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/3/properties/value", value, lifetime, false) { }
        public bool IsBranch0 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/0", Value); } }
        public SaveData0_RunPart_oneOf_Branch0 AsBranch0()
        {
            FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/0", Value);
            return new SaveData0_RunPart_oneOf_Branch0(Value, Lifetime);
        }
        public bool IsBranch1 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/1", Value); } }
        public SaveData0_RunPart_oneOf_Branch1 AsBranch1()
        {
            FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/1", Value);
            return new SaveData0_RunPart_oneOf_Branch1(Value, Lifetime);
        }
        public bool IsBranch2 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/2", Value); } }
        public SaveData0_RunPart_oneOf_Branch2 AsBranch2()
        {
            FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/2", Value);
            return new SaveData0_RunPart_oneOf_Branch2(Value, Lifetime);
        }
        public bool IsBranch3 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/3", Value); } }
        public SaveData0_RunPart_oneOf_Branch3 AsBranch3()
        {
            FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/3", Value);
            return new SaveData0_RunPart_oneOf_Branch3(Value, Lifetime);
        }
        public bool IsBranch4 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/4", Value); } }
        public SaveData0_RunPart_oneOf_Branch4 AsBranch4()
        {
            FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/4", Value);
            return new SaveData0_RunPart_oneOf_Branch4(Value, Lifetime);
        }
        public bool IsBranch5 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/5", Value); } }
        /// <summary>
        /// Last RunPart branch: the Require path ends in oneOf/5 and the result is a
        /// SaveData0_RunPart_oneOf_Branch5 view over the same Value.
        /// </summary>
        public SaveData0_RunPart_oneOf_Branch5 AsBranch5()
        {
            FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/5", Value);
            return new SaveData0_RunPart_oneOf_Branch5(Value, Lifetime);
        }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/3/properties/value">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/4" dto="SaveData0_PartPayload_oneOf_Branch4">
    public sealed class SaveData0_PartPayload_oneOf_Branch4 : FrozenSaveDto060
    {
        public SaveData0_PartPayload_oneOf_Branch4(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/4", value, lifetime, false) { }
        public string sectionKind { get { return Field("sectionKind").AsString(); } }
        public SaveData0_PartPayload_oneOf_Branch4_value value { get { return new SaveData0_PartPayload_oneOf_Branch4_value(Field("value"), Lifetime); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/4">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/4/properties/value" dto="SaveData0_PartPayload_oneOf_Branch4_value">
    public sealed class SaveData0_PartPayload_oneOf_Branch4_value : FrozenSaveDto060
    {
        /// <summary>
        /// Value object for branch 4, read through BotPart types; it mixes required fields,
        /// nullable ones that return null for a missing or JSON-null field, and lists wrapped item
        /// by item.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch4_value(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/4/properties/value", value, lifetime, false) { }
        public System.Guid stateId { get { return Contracts060.ContractDomains060.Uuid(Field("stateId").AsString()); } }
        public System.Guid actorInstanceId { get { return Contracts060.ContractDomains060.Uuid(Field("actorInstanceId").AsString()); } }
        public SaveData0_BotPart_captureClock captureClock { get { return new SaveData0_BotPart_captureClock(Field("captureClock"), Lifetime); } }
        public string profileRef { get { return Field("profileRef").AsString(); } }
        /// <summary>
        /// strategyId returns null both when Field gives null and when the JSON holds an explicit
        /// null; AsString is called only otherwise, so a JSON null never reaches the string
        /// conversion.
        /// </summary>
        public string strategyId { get { var value = Field("strategyId"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : value.AsString(); } }
        /// <summary>
        /// currentAction follows the same null rule, but wraps a present value directly as the
        /// anyOf/1 class for currentAction, with no IsBranch test in this class.
        /// </summary>
        public SaveData0_BotPart_currentAction_anyOf_Branch1 currentAction { get { var value = Field("currentAction"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : new SaveData0_BotPart_currentAction_anyOf_Branch1(value, Lifetime); } }
        public SaveData0_BotPart_nativeContinuationRef nativeContinuationRef { get { return new SaveData0_BotPart_nativeContinuationRef(Field("nativeContinuationRef"), Lifetime); } }
        public string restorePolicy { get { return Field("restorePolicy").AsString(); } }
        /// <summary>
        /// contacts, history and timers are each built from their field's Items with a per-item
        /// wrapper tied to this Lifetime, and a new list comes back on each access.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData0_BotPart_contacts_items> contacts { get { return new SaveMappedList060<SaveData0_BotPart_contacts_items>(Field("contacts").Items, x => new SaveData0_BotPart_contacts_items(x, Lifetime)); } }
        public System.Collections.Generic.IReadOnlyList<SaveData0_BotPart_history_items> history { get { return new SaveMappedList060<SaveData0_BotPart_history_items>(Field("history").Items, x => new SaveData0_BotPart_history_items(x, Lifetime)); } }
        public System.Collections.Generic.IReadOnlyList<SaveData0_BotPart_timers_items> timers { get { return new SaveMappedList060<SaveData0_BotPart_timers_items>(Field("timers").Items, x => new SaveData0_BotPart_timers_items(x, Lifetime)); } }
        /// <summary>
        /// randomState is read with bounds 0 and ulong.MaxValue, the whole unsigned range, so a
        /// value above long.MaxValue still fits.
        /// </summary>
        public ulong randomState { get { return Field("randomState").AsUInt64Decimal(0UL, ulong.MaxValue); } }
        /// <summary>
        /// consumedEdgeIds maps each item straight to a string with AsString, so unlike the other
        /// lists here it passes no Lifetime to its items.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> consumedEdgeIds { get { return new SaveMappedList060<string>(Field("consumedEdgeIds").Items, x => x.AsString()); } }
        /// <summary>
        /// publicActorId is nullable in the same way as strategyId, while profileRef above is not
        /// and calls AsString on whatever Field returns.
        /// </summary>
        public string publicActorId { get { var value = Field("publicActorId"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : value.AsString(); } }
        public SaveData0_BotPart_profileDefinition profileDefinition { get { return new SaveData0_BotPart_profileDefinition(Field("profileDefinition"), Lifetime); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/4/properties/value">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/5" dto="SaveData0_PartPayload_oneOf_Branch5">
    public sealed class SaveData0_PartPayload_oneOf_Branch5 : FrozenSaveDto060
    {
        public SaveData0_PartPayload_oneOf_Branch5(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/5", value, lifetime, false) { }
        public string sectionKind { get { return Field("sectionKind").AsString(); } }
        public SaveData0_PartPayload_oneOf_Branch5_value value { get { return new SaveData0_PartPayload_oneOf_Branch5_value(Field("value"), Lifetime); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/5">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/5/properties/value" dto="SaveData0_PartPayload_oneOf_Branch5_value">
    public sealed class SaveData0_PartPayload_oneOf_Branch5_value : FrozenSaveDto060
    {
        /// <summary>
        /// Value object for branch 5, read through NpcPart types; several catalog, owner and
        /// service fields are optional and use the same null rule as the bot part.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch5_value(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/5/properties/value", value, lifetime, false) { }
        public System.Guid npcInstanceId { get { return Contracts060.ContractDomains060.Uuid(Field("npcInstanceId").AsString()); } }
        public string npcEquipmentUserId { get { return Field("npcEquipmentUserId").AsString(); } }
        public string npcCatalogId { get { var value = Field("npcCatalogId"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : value.AsString(); } }
        public string availability { get { return Field("availability").AsString(); } }
        public SaveData0_NpcPart_captureClock captureClock { get { return new SaveData0_NpcPart_captureClock(Field("captureClock"), Lifetime); } }
        /// <summary>
        /// nativeState is either null or an anyOf/1 view, chosen by the same missing-or-JSON-null
        /// test as currentAction in the bot part.
        /// </summary>
        public SaveData0_NpcPart_nativeState_anyOf_Branch1 nativeState { get { var value = Field("nativeState"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : new SaveData0_NpcPart_nativeState_anyOf_Branch1(value, Lifetime); } }
        public SaveData0_NpcPart_durableResourceLedger durableResourceLedger { get { return new SaveData0_NpcPart_durableResourceLedger(Field("durableResourceLedger"), Lifetime); } }
        public System.Collections.Generic.IReadOnlyList<SaveData0_NpcPart_personalMemory_items> personalMemory { get { return new SaveMappedList060<SaveData0_NpcPart_personalMemory_items>(Field("personalMemory").Items, x => new SaveData0_NpcPart_personalMemory_items(x, Lifetime)); } }
        public System.Collections.Generic.IReadOnlyList<SaveData0_NpcPart_timers_items> timers { get { return new SaveMappedList060<SaveData0_NpcPart_timers_items>(Field("timers").Items, x => new SaveData0_NpcPart_timers_items(x, Lifetime)); } }
        /// <summary>
        /// escortGroupId yields a Guid?, which is null for a missing or JSON-null field and
        /// otherwise the string parsed by Uuid. For example, a JSON null gives null, while a
        /// present string goes through the same Uuid call as npcInstanceId.
        /// </summary>
        public System.Guid? escortGroupId { get { var value = Field("escortGroupId"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : Contracts060.ContractDomains060.Uuid(value.AsString()); } }
        public string escortLeaderEquipmentOwnerId { get { var value = Field("escortLeaderEquipmentOwnerId"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : value.AsString(); } }
        public string deliveryRecipientEquipmentOwnerId { get { var value = Field("deliveryRecipientEquipmentOwnerId"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : value.AsString(); } }
        public SaveData0_NpcPart_currentService_anyOf_Branch1 currentService { get { var value = Field("currentService"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : new SaveData0_NpcPart_currentService_anyOf_Branch1(value, Lifetime); } }
        /// <summary>
        /// queuedServices is a list, while currentService above is a single nullable object, and
        /// the two use different view classes.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData0_NpcPart_queuedServices_items> queuedServices { get { return new SaveMappedList060<SaveData0_NpcPart_queuedServices_items>(Field("queuedServices").Items, x => new SaveData0_NpcPart_queuedServices_items(x, Lifetime)); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/5/properties/value">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/6" dto="SaveData0_PartPayload_oneOf_Branch6">
    public sealed class SaveData0_PartPayload_oneOf_Branch6 : FrozenSaveDto060
    {
        public SaveData0_PartPayload_oneOf_Branch6(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/6", value, lifetime, false) { }
        public string sectionKind { get { return Field("sectionKind").AsString(); } }
        public SaveData0_PartPayload_oneOf_Branch6_value value { get { return new SaveData0_PartPayload_oneOf_Branch6_value(Field("value"), Lifetime); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/6">

    //<schema ref="doc0#/$defs/PartPayload/oneOf/6/properties/value" dto="SaveData0_PartPayload_oneOf_Branch6_value">
    public sealed class SaveData0_PartPayload_oneOf_Branch6_value : FrozenSaveDto060
    {
        /// <summary>
        /// Value object for branch 6, read through ParticipantPart types; four of its five object
        /// fields are nullable anyOf/1 views, while inventorySceneRef is wrapped on every access
        /// without a null test.
        /// </summary>
        public SaveData0_PartPayload_oneOf_Branch6_value(Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/PartPayload/oneOf/6/properties/value", value, lifetime, false) { }
        public System.Guid participantId { get { return Contracts060.ContractDomains060.Uuid(Field("participantId").AsString()); } }
        public string availability { get { return Field("availability").AsString(); } }
        /// <summary>
        /// actualActorInstanceId uses the Guid? pattern: an absent field or JSON null gives null,
        /// and otherwise Uuid parses the string.
        /// </summary>
        public System.Guid? actualActorInstanceId { get { var value = Field("actualActorInstanceId"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : Contracts060.ContractDomains060.Uuid(value.AsString()); } }
        public SaveData0_ParticipantPart_nativeState_anyOf_Branch1 nativeState { get { var value = Field("nativeState"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : new SaveData0_ParticipantPart_nativeState_anyOf_Branch1(value, Lifetime); } }
        public string inventoryOwnerId { get { var value = Field("inventoryOwnerId"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : value.AsString(); } }
        public SaveData0_ParticipantPart_inventorySceneRef inventorySceneRef { get { return new SaveData0_ParticipantPart_inventorySceneRef(Field("inventorySceneRef"), Lifetime); } }
        public SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1 nativeContinuation { get { var value = Field("nativeContinuation"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : new SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1(value, Lifetime); } }
        /// <summary>
        /// botState is its own nullable view class, separate from the BotPart value in branch 4, so
        /// the two are read through different types.
        /// </summary>
        public SaveData0_ParticipantPart_botState_anyOf_Branch1 botState { get { var value = Field("botState"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : new SaveData0_ParticipantPart_botState_anyOf_Branch1(value, Lifetime); } }
        public SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1 preferenceRef { get { var value = Field("preferenceRef"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : new SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1(value, Lifetime); } }
        /// <summary>
        /// controlSource and availability are plain required strings, and this class checks them
        /// against no set of allowed values.
        /// </summary>
        public string controlSource { get { return Field("controlSource").AsString(); } }
        public string publicActorId { get { var value = Field("publicActorId"); return value == null || value.Kind == Contracts060.JsonKind060.Null ? null : value.AsString(); } }
    }
    //</schema ref="doc0#/$defs/PartPayload/oneOf/6/properties/value">
}
