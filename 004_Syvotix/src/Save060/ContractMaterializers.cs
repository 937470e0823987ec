/*
 * Read-only views over parsed save JSON. Each sealed class wraps one JsonValue060 object and
 * passes four things to the FrozenSaveDto060 constructor: its schema path, the value, an optional
 * lease and a false flag. It then exposes the object's members as properties. No property caches
 * anything: each access calls Field with the member name and converts the result, so nested
 * objects and lists come back as fresh wrappers on every read. Child wrappers get the parent's
 * Lifetime, so a tree read from one root shares that root's SaveDtoLease060, or none when the root
 * received null. Several classes carry identical members and differ only in the schema path they
 * report.
 */
#nullable disable
namespace Syvotix.Save060;

/// <summary>
/// State object of the RunPart alternative at index 1. Its seven members match
/// SaveData0_CampaignInvadersRun and SaveData3_TargetConquestRunState exactly, so a change to this
/// shape has to be made in all three or the views drift apart.
/// </summary>
public sealed class SaveData0_RunPart_oneOf_Branch1_state : FrozenSaveDto060 {
    /// <summary>
    /// The lifetime argument defaults to null, so a view built straight from a value carries no
    /// lease. The schema path string is the only thing that tells this class apart from its
    /// identical siblings.
    /// </summary>
    public SaveData0_RunPart_oneOf_Branch1_state(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/1/properties/state", value, lifetime, false) { }
    /// <summary>
    /// Campaign and Portal build a new wrapper around the same field on every read, so two reads
    /// give distinct objects and reference equality between them does not hold.
    /// </summary>
    public SaveData3_TargetConquestRunState_Campaign Campaign => new(Field("Campaign"), Lifetime);
    /// <summary>
    /// Each read creates a new SaveMappedList060 over the field's Items, with AsString as the
    /// per-element conversion. Whether elements are converted eagerly or on access is up to
    /// SaveMappedList060.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<string> NativeCharacters => new SaveMappedList060<string>(Field("NativeCharacters").Items, x => x.AsString());
    /// <summary>
    /// The bounds int.MinValue and int.MaxValue cover the whole Int32 range, so this layer adds no
    /// narrower limit; only what AsInt32 itself rejects is refused.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<int> CapturedMaps => new SaveMappedList060<int>(Field("CapturedMaps").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
    public SaveData3_TargetConquestRunState_Portal Portal => new(Field("Portal"), Lifetime);
    public string MapContentVersion => Field("MapContentVersion").AsString();
    /// <summary>
    /// Completed is read as a JSON boolean through AsBoolean, with no fallback value for a missing
    /// field.
    /// </summary>
    public bool Completed => Field("Completed").AsBoolean();
    public int Revision => Field("Revision").AsInt32(int.MinValue, int.MaxValue);
}

/// <summary>
/// Top-level CampaignInvadersRun definition from doc0. It has the same members and conversions as
/// the RunPart index 1 state but reports its own schema path.
/// </summary>
public sealed class SaveData0_CampaignInvadersRun : FrozenSaveDto060 {
    public SaveData0_CampaignInvadersRun(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CampaignInvadersRun", value, lifetime, false) { }
    public SaveData3_TargetConquestRunState_Campaign Campaign => new(Field("Campaign"), Lifetime);
    public System.Collections.Generic.IReadOnlyList<string> NativeCharacters => new SaveMappedList060<string>(Field("NativeCharacters").Items, x => x.AsString());
    public System.Collections.Generic.IReadOnlyList<int> CapturedMaps => new SaveMappedList060<int>(Field("CapturedMaps").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
    public SaveData3_TargetConquestRunState_Portal Portal => new(Field("Portal"), Lifetime);
    public string MapContentVersion => Field("MapContentVersion").AsString();
    public bool Completed => Field("Completed").AsBoolean();
    public int Revision => Field("Revision").AsInt32(int.MinValue, int.MaxValue);
}

/// <summary>
/// Third copy of this run shape, taken from doc3. The two doc0 classes above reuse this
/// definition's nested Campaign and Portal view types.
/// </summary>
public sealed class SaveData3_TargetConquestRunState : FrozenSaveDto060 {
    public SaveData3_TargetConquestRunState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetConquestRunState", value, lifetime, false) { }
    public SaveData3_TargetConquestRunState_Campaign Campaign => new(Field("Campaign"), Lifetime);
    public System.Collections.Generic.IReadOnlyList<string> NativeCharacters => new SaveMappedList060<string>(Field("NativeCharacters").Items, x => x.AsString());
    public System.Collections.Generic.IReadOnlyList<int> CapturedMaps => new SaveMappedList060<int>(Field("CapturedMaps").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
    public SaveData3_TargetConquestRunState_Portal Portal => new(Field("Portal"), Lifetime);
    public string MapContentVersion => Field("MapContentVersion").AsString();
    public bool Completed => Field("Completed").AsBoolean();
    public int Revision => Field("Revision").AsInt32(int.MinValue, int.MaxValue);
}

/// <summary>
/// Campaign section of a conquest run state. Most members are scalar reads; the list and object
/// members wrap nested TargetMvpRunState definitions under this view's lease.
/// </summary>
public sealed class SaveData3_TargetConquestRunState_Campaign : FrozenSaveDto060 {
    public SaveData3_TargetConquestRunState_Campaign(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetConquestRunState/properties/Campaign", value, lifetime, false) { }
    public string campaignRunId => Field("campaignRunId").AsString();
    /// <summary>
    /// Optional member: when Field returns a null reference or a value whose Kind is
    /// JsonKind060.Null, the property yields null instead of a wrapper. hasMissionSnapshot is a
    /// separate field that the code never ties to this one, so callers must null-check here
    /// regardless of that flag.
    /// </summary>
    public SaveData3_TargetMvpRunState_missionSnapshot_anyOf_Branch0 missionSnapshot => Field("missionSnapshot") is { } a && a.Kind != Syvotix.Contracts060.JsonKind060.Null ? new(a, Lifetime) : null;
    public bool hasMissionSnapshot => Field("hasMissionSnapshot").AsBoolean();
    /// <summary>
    /// resources is wrapped without a null check, unlike missionSnapshot above.
    /// </summary>
    public SaveData3_TargetMvpRunState_resources resources => new(Field("resources"), Lifetime);
    public int campaignRevision => Field("campaignRevision").AsInt32(int.MinValue, int.MaxValue);
    public string mapGeometryVersion => Field("mapGeometryVersion").AsString();
    /// <summary>
    /// completedMaps and companionSlots convert each array element with AsInt32 over the full Int32
    /// range.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<int> completedMaps => new SaveMappedList060<int>(Field("completedMaps").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
    public System.Collections.Generic.IReadOnlyList<int> companionSlots => new SaveMappedList060<int>(Field("companionSlots").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
    /// <summary>
    /// detachedMask is read as a plain Int32; no bit layout is checked at this layer.
    /// </summary>
    public int detachedMask => Field("detachedMask").AsInt32(int.MinValue, int.MaxValue);
    public int difficulty => Field("difficulty").AsInt32(int.MinValue, int.MaxValue);
    public int mode => Field("mode").AsInt32(int.MinValue, int.MaxValue);
    public int playerCount => Field("playerCount").AsInt32(int.MinValue, int.MaxValue);
    public int levelIndex => Field("levelIndex").AsInt32(int.MinValue, int.MaxValue);
    public int encounterSeed => Field("encounterSeed").AsInt32(int.MinValue, int.MaxValue);
    public bool completed => Field("completed").AsBoolean();
    public bool failed => Field("failed").AsBoolean();
    /// <summary>
    /// players, selectedCampaignHeroIds, alive and lost are independent string arrays. Nothing here
    /// keeps them consistent with one another or with playerCount.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<string> players => new SaveMappedList060<string>(Field("players").Items, x => x.AsString());
    public System.Collections.Generic.IReadOnlyList<string> selectedCampaignHeroIds => new SaveMappedList060<string>(Field("selectedCampaignHeroIds").Items, x => x.AsString());
    public System.Collections.Generic.IReadOnlyList<string> alive => new SaveMappedList060<string>(Field("alive").Items, x => x.AsString());
    public System.Collections.Generic.IReadOnlyList<string> lost => new SaveMappedList060<string>(Field("lost").Items, x => x.AsString());
    /// <summary>
    /// Object arrays map each element to a new item wrapper that shares this view's Lifetime, so
    /// element views stay tied to the same lease as the campaign view.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<SaveData3_TargetMvpRunState_rescueDrops_items> rescueDrops => new SaveMappedList060<SaveData3_TargetMvpRunState_rescueDrops_items>(Field("rescueDrops").Items, x => new(x, Lifetime));
    public System.Collections.Generic.IReadOnlyList<SaveData3_TargetMvpRunState_rifts_items> rifts => new SaveMappedList060<SaveData3_TargetMvpRunState_rifts_items>(Field("rifts").Items, x => new(x, Lifetime));
    public System.Collections.Generic.IReadOnlyList<SaveData3_TargetMvpRunState_stories_items> stories => new SaveMappedList060<SaveData3_TargetMvpRunState_stories_items>(Field("stories").Items, x => new(x, Lifetime));
    public System.Collections.Generic.IReadOnlyList<SaveData3_TargetMvpRunState_npcResources_items> npcResources => new SaveMappedList060<SaveData3_TargetMvpRunState_npcResources_items>(Field("npcResources").Items, x => new(x, Lifetime));
}

/// <summary>
/// Portal state nested in a conquest run. It has the same members as
/// SaveData3_TargetConquestPortalState but reports the nested property path.
/// </summary>
public sealed class SaveData3_TargetConquestRunState_Portal : FrozenSaveDto060 {
    public SaveData3_TargetConquestRunState_Portal(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetConquestRunState/properties/Portal", value, lifetime, false) { }
    public int MapIndex => Field("MapIndex").AsInt32(int.MinValue, int.MaxValue);
    public int ZoneIndex => Field("ZoneIndex").AsInt32(int.MinValue, int.MaxValue);
    public int WaveIndex => Field("WaveIndex").AsInt32(int.MinValue, int.MaxValue);
    public int WaveSize => Field("WaveSize").AsInt32(int.MinValue, int.MaxValue);
    public int SpawnedInWave => Field("SpawnedInWave").AsInt32(int.MinValue, int.MaxValue);
    public int ConfirmedHeroDeaths => Field("ConfirmedHeroDeaths").AsInt32(int.MinValue, int.MaxValue);
    public int AlliesPurchased => Field("AlliesPurchased").AsInt32(int.MinValue, int.MaxValue);
    public int Stage => Field("Stage").AsInt32(int.MinValue, int.MaxValue);
    /// <summary>
    /// Position wraps a two-float object and uses the standalone portal definition's position type.
    /// </summary>
    public SaveData3_TargetConquestPortalState_Position Position => new(Field("Position"), Lifetime);
    /// <summary>
    /// Float members pass float.MinValue and float.MaxValue to AsSingle, a range that spans every
    /// finite float; infinities and NaN are left to AsSingle.
    /// </summary>
    public float Health => Field("Health").AsSingle(float.MinValue, float.MaxValue);
    public float WaveDelay => Field("WaveDelay").AsSingle(float.MinValue, float.MaxValue);
    /// <summary>
    /// LiveDefenderIds is a string list with no uniqueness check, so duplicate ids pass through as
    /// stored.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<string> LiveDefenderIds => new SaveMappedList060<string>(Field("LiveDefenderIds").Items, x => x.AsString());
}

/// <summary>
/// Standalone portal definition in doc3, identical member for member to the nested Portal view
/// above.
/// </summary>
public sealed class SaveData3_TargetConquestPortalState : FrozenSaveDto060 {
    public SaveData3_TargetConquestPortalState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetConquestPortalState", value, lifetime, false) { }
    public int MapIndex => Field("MapIndex").AsInt32(int.MinValue, int.MaxValue);
    public int ZoneIndex => Field("ZoneIndex").AsInt32(int.MinValue, int.MaxValue);
    public int WaveIndex => Field("WaveIndex").AsInt32(int.MinValue, int.MaxValue);
    public int WaveSize => Field("WaveSize").AsInt32(int.MinValue, int.MaxValue);
    public int SpawnedInWave => Field("SpawnedInWave").AsInt32(int.MinValue, int.MaxValue);
    public int ConfirmedHeroDeaths => Field("ConfirmedHeroDeaths").AsInt32(int.MinValue, int.MaxValue);
    public int AlliesPurchased => Field("AlliesPurchased").AsInt32(int.MinValue, int.MaxValue);
    public int Stage => Field("Stage").AsInt32(int.MinValue, int.MaxValue);
    public SaveData3_TargetConquestPortalState_Position Position => new(Field("Position"), Lifetime);
    public float Health => Field("Health").AsSingle(float.MinValue, float.MaxValue);
    public float WaveDelay => Field("WaveDelay").AsSingle(float.MinValue, float.MaxValue);
    public System.Collections.Generic.IReadOnlyList<string> LiveDefenderIds => new SaveMappedList060<string>(Field("LiveDefenderIds").Items, x => x.AsString());
}

/// <summary>
/// Planar position with x and y read as Single; both portal views build it.
/// </summary>
public sealed class SaveData3_TargetConquestPortalState_Position : FrozenSaveDto060 {
    public SaveData3_TargetConquestPortalState_Position(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetConquestPortalState/properties/Position", value, lifetime, false) { }
    public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
    public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
}

/// <summary>
/// RunPart alternative at index 2: a kind string beside a state object. kind is read as a plain
/// string, and nothing here checks it against the branch this class represents.
/// </summary>
public sealed class SaveData0_RunPart_oneOf_Branch2 : FrozenSaveDto060 {
    public SaveData0_RunPart_oneOf_Branch2(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/2", value, lifetime, false) { }
    public string kind => Field("kind").AsString();
    public SaveData0_RunPart_oneOf_Branch2_state state => new(Field("state"), Lifetime);
}

/// <summary>
/// State for RunPart index 2. It matches SaveData0_CastleRun member for member while reporting the
/// branch path.
/// </summary>
public sealed class SaveData0_RunPart_oneOf_Branch2_state : FrozenSaveDto060 {
    public SaveData0_RunPart_oneOf_Branch2_state(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/2/properties/state", value, lifetime, false) { }
    /// <summary>
    /// runId goes through ContractDomains060.Uuid applied to the raw string, so the JSON holds the
    /// identifier as text and the parsing rules live in that method.
    /// </summary>
    public System.Guid runId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("runId").AsString());
    public int seed => Field("seed").AsInt32(int.MinValue, int.MaxValue);
    /// <summary>
    /// coinsThisRun and pendingFloor are read with AsInt64Decimal over the full Int64 range rather
    /// than AsInt32, so values beyond Int32 still fit.
    /// </summary>
    public long coinsThisRun => Field("coinsThisRun").AsInt64Decimal(long.MinValue, long.MaxValue);
    public int humans => Field("humans").AsInt32(int.MinValue, int.MaxValue);
    public int companions => Field("companions").AsInt32(int.MinValue, int.MaxValue);
    public bool randomHeroes => Field("randomHeroes").AsBoolean();
    public string selectedHero => Field("selectedHero").AsString();
    /// <summary>
    /// Each pendingRewards element becomes a SaveData0_CastleRun_pendingRewards_items view under
    /// this state's lease.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<SaveData0_CastleRun_pendingRewards_items> pendingRewards => new SaveMappedList060<SaveData0_CastleRun_pendingRewards_items>(Field("pendingRewards").Items, x => new(x, Lifetime));
    public long pendingFloor => Field("pendingFloor").AsInt64Decimal(long.MinValue, long.MaxValue);
    public float saveRetryRemaining => Field("saveRetryRemaining").AsSingle(float.MinValue, float.MaxValue);
    /// <summary>
    /// armorBudget is an array of arrays. The outer list maps each element to an inner
    /// SaveMappedList060 over that element's Items, and each inner element goes through AsInt32.
    /// For example, [[1,2],[3]] is seen as an outer list whose two elements wrap [1,2] and [3].
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<System.Collections.Generic.IReadOnlyList<int>> armorBudget => new SaveMappedList060<System.Collections.Generic.IReadOnlyList<int>>(Field("armorBudget").Items, x => new SaveMappedList060<int>(x.Items, a => a.AsInt32(int.MinValue, int.MaxValue)));
    public bool armorBudgetReady => Field("armorBudgetReady").AsBoolean();
    /// <summary>
    /// openReceipt is wrapped without a null check. floorReceipt and closeReceipt below instead
    /// become null when their field is missing or holds JSON null.
    /// </summary>
    public SaveData0_CastleRun_openReceipt openReceipt => new(Field("openReceipt"), Lifetime);
    public SaveData0_CastleRun_floorReceipt_anyOf_Branch1 floorReceipt => Field("floorReceipt") is { } a && a.Kind != Syvotix.Contracts060.JsonKind060.Null ? new(a, Lifetime) : null;
    public SaveData0_CastleRun_closeReceipt_anyOf_Branch1 closeReceipt => Field("closeReceipt") is { } a && a.Kind != Syvotix.Contracts060.JsonKind060.Null ? new(a, Lifetime) : null;
}

/// <summary>
/// Standalone CastleRun definition with the same fields and conversions as the index 2 state above.
/// </summary>
public sealed class SaveData0_CastleRun : FrozenSaveDto060 {
    public SaveData0_CastleRun(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleRun", value, lifetime, false) { }
    public System.Guid runId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("runId").AsString());
    public int seed => Field("seed").AsInt32(int.MinValue, int.MaxValue);
    public long coinsThisRun => Field("coinsThisRun").AsInt64Decimal(long.MinValue, long.MaxValue);
    public int humans => Field("humans").AsInt32(int.MinValue, int.MaxValue);
    public int companions => Field("companions").AsInt32(int.MinValue, int.MaxValue);
    public bool randomHeroes => Field("randomHeroes").AsBoolean();
    public string selectedHero => Field("selectedHero").AsString();
    public System.Collections.Generic.IReadOnlyList<SaveData0_CastleRun_pendingRewards_items> pendingRewards => new SaveMappedList060<SaveData0_CastleRun_pendingRewards_items>(Field("pendingRewards").Items, x => new(x, Lifetime));
    public long pendingFloor => Field("pendingFloor").AsInt64Decimal(long.MinValue, long.MaxValue);
    public float saveRetryRemaining => Field("saveRetryRemaining").AsSingle(float.MinValue, float.MaxValue);
    public System.Collections.Generic.IReadOnlyList<System.Collections.Generic.IReadOnlyList<int>> armorBudget => new SaveMappedList060<System.Collections.Generic.IReadOnlyList<int>>(Field("armorBudget").Items, x => new SaveMappedList060<int>(x.Items, a => a.AsInt32(int.MinValue, int.MaxValue)));
    public bool armorBudgetReady => Field("armorBudgetReady").AsBoolean();
    public SaveData0_CastleRun_openReceipt openReceipt => new(Field("openReceipt"), Lifetime);
    public SaveData0_CastleRun_floorReceipt_anyOf_Branch1 floorReceipt => Field("floorReceipt") is { } a && a.Kind != Syvotix.Contracts060.JsonKind060.Null ? new(a, Lifetime) : null;
    public SaveData0_CastleRun_closeReceipt_anyOf_Branch1 closeReceipt => Field("closeReceipt") is { } a && a.Kind != Syvotix.Contracts060.JsonKind060.Null ? new(a, Lifetime) : null;
}

/// <summary>
/// Element view for pendingRewards arrays. Its originalBody uses the CastlePendingReward body type,
/// so item views and standalone reward views share one body class.
/// </summary>
public sealed class SaveData0_CastleRun_pendingRewards_items : FrozenSaveDto060 {
    public SaveData0_CastleRun_pendingRewards_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleRun/properties/pendingRewards/items", value, lifetime, false) { }
    /// <summary>
    /// spawnId takes the wider Int64 path, while coins stays Int32.
    /// </summary>
    public long spawnId => Field("spawnId").AsInt64Decimal(long.MinValue, long.MaxValue);
    public int coins => Field("coins").AsInt32(int.MinValue, int.MaxValue);
    public System.Guid originalOperation => Syvotix.Contracts060.ContractDomains060.Uuid(Field("originalOperation").AsString());
    public SaveData0_CastlePendingReward_originalBody originalBody => new(Field("originalBody"), Lifetime);
}

/// <summary>
/// Standalone CastlePendingReward definition with the same four members as the array element view.
/// </summary>
public sealed class SaveData0_CastlePendingReward : FrozenSaveDto060 {
    public SaveData0_CastlePendingReward(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastlePendingReward", value, lifetime, false) { }
    public long spawnId => Field("spawnId").AsInt64Decimal(long.MinValue, long.MaxValue);
    public int coins => Field("coins").AsInt32(int.MinValue, int.MaxValue);
    public System.Guid originalOperation => Syvotix.Contracts060.ContractDomains060.Uuid(Field("originalOperation").AsString());
    public SaveData0_CastlePendingReward_originalBody originalBody => new(Field("originalBody"), Lifetime);
}

/// <summary>
/// Blob reference made of a GUID id, a format reference string, a sha256 string and a byte count.
/// The digest is returned as stored text; nothing here compares it with any bytes or checks
/// byteCount against them.
/// </summary>
public sealed class SaveData0_CastlePendingReward_originalBody : FrozenSaveDto060 {
    public SaveData0_CastlePendingReward_originalBody(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastlePendingReward/properties/originalBody", value, lifetime, false) { }
    public System.Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
    public string formatRef => Field("formatRef").AsString();
    public string sha256 => Field("sha256").AsString();
    public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
}

/// <summary>
/// Receipt shape identical to originalBody. Four such classes differ only in the schema path they
/// report.
/// </summary>
public sealed class SaveData0_CastleRun_openReceipt : FrozenSaveDto060 {
    public SaveData0_CastleRun_openReceipt(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleRun/properties/openReceipt", value, lifetime, false) { }
    public System.Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
    public string formatRef => Field("formatRef").AsString();
    public string sha256 => Field("sha256").AsString();
    public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
}

/// <summary>
/// Non-null alternative of floorReceipt's anyOf. The CastleRun properties that create it in this
/// file return null instead of building it for a JSON null.
/// </summary>
public sealed class SaveData0_CastleRun_floorReceipt_anyOf_Branch1 : FrozenSaveDto060 {
    public SaveData0_CastleRun_floorReceipt_anyOf_Branch1(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleRun/properties/floorReceipt/anyOf/1", value, lifetime, false) { }
    public System.Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
    public string formatRef => Field("formatRef").AsString();
    public string sha256 => Field("sha256").AsString();
    public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
}

/// <summary>
/// Non-null alternative of closeReceipt's anyOf, reached the same guarded way as floorReceipt.
/// </summary>
public sealed class SaveData0_CastleRun_closeReceipt_anyOf_Branch1 : FrozenSaveDto060 {
    public SaveData0_CastleRun_closeReceipt_anyOf_Branch1(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CastleRun/properties/closeReceipt/anyOf/1", value, lifetime, false) { }
    public System.Guid blobId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString());
    public string formatRef => Field("formatRef").AsString();
    public string sha256 => Field("sha256").AsString();
    public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
}

/// <summary>
/// RunPart alternative at index 3: again a kind string with a state object under the same lease,
/// and the state view is rebuilt on every read.
/// </summary>
public sealed class SaveData0_RunPart_oneOf_Branch3 : FrozenSaveDto060 {
    public SaveData0_RunPart_oneOf_Branch3(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/3", value, lifetime, false) { }
    public string kind => Field("kind").AsString();
    public SaveData0_RunPart_oneOf_Branch3_state state => new(Field("state"), Lifetime);
}
