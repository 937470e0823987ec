/*
 * Typed read-only views over parsed save JSON, one sealed class per schema location, each handing
 * its schema path, the wrapped JsonValue060 and a lease to FrozenSaveDto060. Properties read on
 * every get and cache nothing: required members go through Field and convert with AsString,
 * AsInt32, AsSingle or AsBoolean. Optional members go through OptionalField and fall back to null,
 * 0 or false when it yields null. Nested objects get a fresh view on each access, built with the
 * parent's Lifetime, so a whole tree of views shares one lease. No property has a setter, so these
 * views only read.
 */
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// View of the condition object nested two levels under the allOf/0 then branch of
    /// TargetCurrentHeroMissionEnemyState; here CatalogId is treated as optional.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_if : FrozenSaveDto060
    {
        /// <summary>
        /// The schema path is fixed per class and passed to the base together with the value;
        /// lifetime falls back to default(SaveDtoLease060) when a caller supplies none, while views
        /// created from another view's properties receive that view's Lifetime instead.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/then/allOf/0/if", value, lifetime) { }
        /// <summary>
        /// The `is var` pattern always matches and only binds OptionalField's result so it is
        /// fetched once; the null test then chooses between converting and returning null, so a
        /// value without CatalogId gives null instead of a conversion call on a missing field.
        /// </summary>
        public string CatalogId => (OptionalField("CatalogId")) is var value3 && value3 != null ? value3.AsString() : null;
    }
    /// <summary>
    /// Then-side of the nested condition: exposes Health raw and PortalAction as a typed view, both
    /// optional.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/then/allOf/0/then", value, lifetime) { }
        /// <summary>
        /// Health is returned as the raw JsonValue060 with no conversion, so the caller decides how
        /// to read it; it is null when OptionalField yields null.
        /// </summary>
        public JsonValue060 Health => OptionalField("Health");
        /// <summary>
        /// PortalAction is wrapped only when OptionalField returns a value, and the new view shares
        /// this view's Lifetime; otherwise the property is null. Each get builds a new wrapper
        /// instance.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_then_PortalAction PortalAction => (OptionalField("PortalAction")) is var value6 && value6 != null ? new SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_then_PortalAction(value6, Lifetime) : null;
    }
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_then_PortalAction : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_then_PortalAction(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/then/allOf/0/then/properties/PortalAction", value, lifetime) { }
        public string CatalogId => (OptionalField("CatalogId")) is var value29 && value29 != null ? value29.AsString() : null;
    }
    /// <summary>
    /// Else-side of the same nested condition; it exposes the same two members as the then-side,
    /// differing only in the schema path and the view type of PortalAction.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_else : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_else(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/then/allOf/0/else", value, lifetime) { }
        /// <summary>
        /// Same present-or-null wrapping as the then-side: no PortalAction gives null, a present
        /// one gives a new view bound to Lifetime.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_else_PortalAction PortalAction => (OptionalField("PortalAction")) is var value12 && value12 != null ? new SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_else_PortalAction(value12, Lifetime) : null;
        public JsonValue060 Health => OptionalField("Health");
    }
    /// <summary>
    /// PortalAction view reached through the nested else branch; CatalogId is optional and yields
    /// null when absent.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_else_PortalAction : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_allOf_Branch0_else_PortalAction(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/then/allOf/0/else/properties/PortalAction", value, lifetime) { }
        /// <summary>
        /// Reads CatalogId once via OptionalField and converts it only when non-null, mirroring the
        /// then-side PortalAction view.
        /// </summary>
        public string CatalogId => (OptionalField("CatalogId")) is var value29 && value29 != null ? value29.AsString() : null;
    }
    /// <summary>
    /// Condition view for allOf/0 of TargetCurrentHeroMissionEnemyState.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/if", value, lifetime) { }
        /// <summary>
        /// Unlike the nested condition view above, CatalogId is read with Field and converted
        /// directly, with no null fallback.
        /// </summary>
        public string CatalogId => Field("CatalogId").AsString();
    }
    /// <summary>
    /// Then-side of allOf/0: four optional members, two kept raw, one typed view and one integer.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/then", value, lifetime) { }
        /// <summary>
        /// Brain is handed back as the raw JsonValue060, or null when OptionalField yields null.
        /// </summary>
        public JsonValue060 Brain => OptionalField("Brain");
        /// <summary>
        /// Wraps PortalAction in a view sharing Lifetime when present, otherwise null.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_PortalAction PortalAction => (OptionalField("PortalAction")) is var value6 && value6 != null ? new SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_PortalAction(value6, Lifetime) : null;
        /// <summary>
        /// Armor falls back to 0 when absent: no Armor key gives 0, a stored 3 gives 3, so a stored
        /// 0 and a missing Armor read the same through this property.
        /// </summary>
        public int Armor => (OptionalField("Armor")) is var value3 && value3 != null ? value3.AsInt32() : 0;
        public JsonValue060 Health => OptionalField("Health");
    }
    /// <summary>
    /// PortalAction view for the allOf/0 then branch; it declares no typed members of its own, only
    /// the constructor that binds the schema path.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_PortalAction : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_PortalAction(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/then/properties/PortalAction", value, lifetime) { }
    }
    /// <summary>
    /// Full view of a portal monster action: every member is read with Field, so none of them has a
    /// default.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060 : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        public int Phase => Field("Phase").AsInt32();
        public int Ammunition => Field("Ammunition").AsInt32();
        /// <summary>
        /// Remaining is converted with AsSingle here, whereas the allOf/0 then view reads the same
        /// key with AsInt32, so the view used decides the numeric type.
        /// </summary>
        public float Remaining => Field("Remaining").AsSingle();
        public bool HitSpent => Field("HitSpent").AsBoolean();
        /// <summary>
        /// Anchor and LockedAim each build a new nested view from the required field on every get,
        /// passing this view's Lifetime along.
        /// </summary>
        public SaveData3_TargetPortalMonsterActionState060_Anchor Anchor => new SaveData3_TargetPortalMonsterActionState060_Anchor(Field("Anchor"), Lifetime);
        public SaveData3_TargetPortalMonsterActionState060_LockedAim LockedAim => new SaveData3_TargetPortalMonsterActionState060_LockedAim(Field("LockedAim"), Lifetime);
    }
    /// <summary>
    /// Else-side of allOf/0 for the portal action; Remaining stays raw.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch0_else : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch0_else(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/0/else", value, lifetime) { }
        /// <summary>
        /// Raw Remaining, or null when OptionalField yields null.
        /// </summary>
        public JsonValue060 Remaining => OptionalField("Remaining");
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/0/if", value, lifetime) { }
        /// <summary>
        /// Phase is the value the allOf/0 condition is keyed on, read as a required Int32.
        /// </summary>
        public int Phase => Field("Phase").AsInt32();
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/0/then", value, lifetime) { }
        /// <summary>
        /// Remaining converted with AsInt32, falling back to 0 when absent; for example a stored 2
        /// reads 2 and a missing key reads 0.
        /// </summary>
        public int Remaining => (OptionalField("Remaining")) is var value9 && value9 != null ? value9.AsInt32() : 0;
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch1_else : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch1_else(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/1/else", value, lifetime) { }
        /// <summary>
        /// HitSpent falls back to false when absent, so a missing key and a stored false look the
        /// same.
        /// </summary>
        public bool HitSpent => (OptionalField("HitSpent")) is var value9 && value9 != null ? value9.AsBoolean() : false;
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch1_if : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch1_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/1/if", value, lifetime) { }
        /// <summary>
        /// The allOf/1 condition is keyed on CatalogId alone.
        /// </summary>
        public string CatalogId => Field("CatalogId").AsString();
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch1_then : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch1_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/1/then", value, lifetime) { }
        /// <summary>
        /// Ammunition converted with AsInt32 when present, 0 when absent.
        /// </summary>
        public int Ammunition => (OptionalField("Ammunition")) is var value6 && value6 != null ? value6.AsInt32() : 0;
    }
    /// <summary>
    /// From allOf/2 through allOf/7 every condition view reads both CatalogId and Phase as required
    /// fields.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch2_if : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch2_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/2/if", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        public int Phase => Field("Phase").AsInt32();
    }
    /// <summary>
    /// Then-side of allOf/2: HitSpent defaults to false, Remaining stays raw.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch2_then : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch2_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/2/then", value, lifetime) { }
        public bool HitSpent => (OptionalField("HitSpent")) is var value9 && value9 != null ? value9.AsBoolean() : false;
        /// <summary>
        /// Raw Remaining, or null when OptionalField yields null.
        /// </summary>
        public JsonValue060 Remaining => OptionalField("Remaining");
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch3_if : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch3_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/3/if", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        public int Phase => Field("Phase").AsInt32();
    }
    /// <summary>
    /// Then-side of allOf/3: Remaining and Ammunition are both kept raw and optional, with no
    /// conversion or default.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch3_then : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch3_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/3/then", value, lifetime) { }
        public JsonValue060 Remaining => OptionalField("Remaining");
        public JsonValue060 Ammunition => OptionalField("Ammunition");
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch4_if : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch4_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/4/if", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        public int Phase => Field("Phase").AsInt32();
    }
    /// <summary>
    /// Then-side of allOf/4, exposing the same two raw optional members as allOf/3.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch4_then : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch4_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/4/then", value, lifetime) { }
        public JsonValue060 Remaining => OptionalField("Remaining");
        public JsonValue060 Ammunition => OptionalField("Ammunition");
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch5_if : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch5_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/5/if", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        public int Phase => Field("Phase").AsInt32();
    }
    /// <summary>
    /// Then-sides of allOf/5, /6 and /7 each expose only a raw optional Remaining.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch5_then : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch5_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/5/then", value, lifetime) { }
        /// <summary>
        /// Null when OptionalField yields null, otherwise the unconverted value.
        /// </summary>
        public JsonValue060 Remaining => OptionalField("Remaining");
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch6_if : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch6_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/6/if", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        public int Phase => Field("Phase").AsInt32();
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch6_then : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch6_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/6/then", value, lifetime) { }
        /// <summary>
        /// Same raw optional Remaining as the allOf/5 then view.
        /// </summary>
        public JsonValue060 Remaining => OptionalField("Remaining");
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch7_if : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch7_if(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/7/if", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        public int Phase => Field("Phase").AsInt32();
    }
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch7_then : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch7_then(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/7/then", value, lifetime) { }
        /// <summary>
        /// Same raw optional Remaining, under the allOf/7 path.
        /// </summary>
        public JsonValue060 Remaining => OptionalField("Remaining");
    }
    /// <summary>
    /// View for allOf/0 inside the PortalAction property of the allOf/0 then branch; it declares no
    /// typed members.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_PortalAction_allOf_Branch0 : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_PortalAction_allOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/then/properties/PortalAction/allOf/0", value, lifetime) { }
    }
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_PortalAction_allOf_Branch1 : FrozenSaveDto060
    {
        /// <summary>
        /// View for allOf/1 of that PortalAction; its members match
        /// TargetPortalMonsterActionState060 one for one and reuse its Anchor and LockedAim view
        /// types.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_then_PortalAction_allOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/then/properties/PortalAction/allOf/1", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        public int Phase => Field("Phase").AsInt32();
        public int Ammunition => Field("Ammunition").AsInt32();
        public float Remaining => Field("Remaining").AsSingle();
        public bool HitSpent => Field("HitSpent").AsBoolean();
        /// <summary>
        /// Anchor and LockedAim views take this view's Lifetime, so they share the lease of the
        /// view that built them.
        /// </summary>
        public SaveData3_TargetPortalMonsterActionState060_Anchor Anchor => new SaveData3_TargetPortalMonsterActionState060_Anchor(Field("Anchor"), Lifetime);
        public SaveData3_TargetPortalMonsterActionState060_LockedAim LockedAim => new SaveData3_TargetPortalMonsterActionState060_LockedAim(Field("LockedAim"), Lifetime);
    }
    /// <summary>
    /// View for the not-subschema at allOf/8: CatalogId, Phase and Ammunition are converted, but
    /// Remaining is returned as the raw Field value.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060_allOf_Branch8_not : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_allOf_Branch8_not(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/allOf/8/not", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        /// <summary>
        /// Remaining is read with Field yet left unconverted, so the caller gets the JsonValue060
        /// as stored.
        /// </summary>
        public JsonValue060 Remaining => Field("Remaining");
        public int Phase => Field("Phase").AsInt32();
        public int Ammunition => Field("Ammunition").AsInt32();
    }
    /// <summary>
    /// Two-component position whose x and y are both required and read as single-precision floats.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060_Anchor : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_Anchor(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/properties/Anchor", value, lifetime) { }
        public float x => Field("x").AsSingle();
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Same shape as Anchor, under the LockedAim path.
    /// </summary>
    public sealed class SaveData3_TargetPortalMonsterActionState060_LockedAim : FrozenSaveDto060
    {
        public SaveData3_TargetPortalMonsterActionState060_LockedAim(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetPortalMonsterActionState060/properties/LockedAim", value, lifetime) { }
        public float x => Field("x").AsSingle();
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Else-side of allOf/0 for the enemy state: PortalAction stays raw, while Brain is typed and
    /// can be null.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/else", value, lifetime) { }
        public JsonValue060 PortalAction => OptionalField("PortalAction");
        /// <summary>
        /// Brain has three outcomes: no key gives null, an explicit JSON null (Kind is
        /// JsonKind060.Null) also gives null, and any other value gets a new view sharing Lifetime.
        /// Without the Kind test a stored null would be wrapped like an object.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else_Brain_anyOf_Branch1 Brain => (OptionalField("Brain")) is var value6 && value6 != null && value6.Kind != JsonKind060.Null ? new SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else_Brain_anyOf_Branch1(value6, Lifetime) : null;
    }
    /// <summary>
    /// View for the second anyOf alternative of Brain, returned by the Brain property above; it
    /// declares no typed members.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else_Brain_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else_Brain_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/else/properties/Brain/anyOf/1", value, lifetime) { }
    }
    /// <summary>
    /// View for allOf/0 inside that anyOf alternative; it declares no typed members.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else_Brain_anyOf_Branch1_allOf_Branch0 : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else_Brain_anyOf_Branch1_allOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/else/properties/Brain/anyOf/1/allOf/0", value, lifetime) { }
    }
    /// <summary>
    /// View for allOf/1 inside that anyOf alternative; every member is read with Field, so none
    /// falls back to a default.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else_Brain_anyOf_Branch1_allOf_Branch1 : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0_else_Brain_anyOf_Branch1_allOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = default(SaveDtoLease060)) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0/else/properties/Brain/anyOf/1/allOf/1", value, lifetime) { }
        public string CatalogId => Field("CatalogId").AsString();
        public string BehaviorId => Field("BehaviorId").AsString();
        public int Phase => Field("Phase").AsInt32();
        public int Magazine => Field("Magazine").AsInt32();
        public int Reserve => Field("Reserve").AsInt32();
        public int Capacity => Field("Capacity").AsInt32();
        public int ActionHits => Field("ActionHits").AsInt32();
        public int PatrolSide => Field("PatrolSide").AsInt32();
        /// <summary>
        /// The timers and ShieldHealth are converted with AsSingle, while the counters above are
        /// converted with AsInt32.
        /// </summary>
        public float PhaseRemaining => Field("PhaseRemaining").AsSingle();
        public float SearchRemaining => Field("SearchRemaining").AsSingle();
        public float MemoryRemaining => Field("MemoryRemaining").AsSingle();
        public float PatrolElapsed => Field("PatrolElapsed").AsSingle();
        public float ShieldHealth => Field("ShieldHealth").AsSingle();
        public bool InFlight => Field("InFlight").AsBoolean();
        public float FlightElapsed => Field("FlightElapsed").AsSingle();
        /// <summary>
        /// Tactical is read with Field, yet both a null result and an explicit JSON null give a
        /// null property; any other value is wrapped in a view sharing Lifetime.
        /// </summary>
        public SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0 Tactical => (Field("Tactical")) is var value35 && value35 != null && value35.Kind != JsonKind060.Null ? new SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0(value35, Lifetime) : null;
        /// <summary>
        /// LastSeen, Spawn and LockedAim are wrapped unconditionally, each in a new view of the
        /// TargetMvpEnemyActionState types bound to this view's Lifetime.
        /// </summary>
        public SaveData3_TargetMvpEnemyActionState_LastSeen LastSeen => new SaveData3_TargetMvpEnemyActionState_LastSeen(Field("LastSeen"), Lifetime);
        public SaveData3_TargetMvpEnemyActionState_Spawn Spawn => new SaveData3_TargetMvpEnemyActionState_Spawn(Field("Spawn"), Lifetime);
        public SaveData3_TargetMvpEnemyActionState_LockedAim LockedAim => new SaveData3_TargetMvpEnemyActionState_LockedAim(Field("LockedAim"), Lifetime);
    }
}
