using Syvotix.Contracts060;

namespace Syvotix.Save060;

public sealed class SaveData3_TargetConquestRuntimeMain:FrozenSaveDto060{
public SaveData3_TargetConquestRuntimeMain(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestRuntimeMain",value,lifetime,false){}
public int MapIndex=>Field("MapIndex").AsInt32(int.MinValue,int.MaxValue);
public string GeometryVersion=>Field("GeometryVersion").AsString();
public string GeometryFingerprint=>Field("GeometryFingerprint").AsString();
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Lifts_items>Lifts=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Lifts_items>(Field("Lifts").Items,item=>new global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Lifts_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Transports_items>Transports=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Transports_items>(Field("Transports").Items,item=>new global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Transports_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Platforms_items>Platforms=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Platforms_items>(Field("Platforms").Items,item=>new global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Platforms_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<int>DeadSlots=>new SaveMappedList060<int>(Field("DeadSlots").Items,item=>item.AsInt32(int.MinValue,int.MaxValue));
public string EntryStateJson=>Field("EntryStateJson").AsString();
public string EntryRuntimeJson=>Field("EntryRuntimeJson").AsString();
public global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_World World=>new global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_World(Field("World"),Lifetime);
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Actors_items>Actors=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Actors_items>(Field("Actors").Items,item=>new global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Actors_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Weapons_items>Weapons=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Weapons_items>(Field("Weapons").Items,item=>new global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Weapons_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Equipment_items>Equipment=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Equipment_items>(Field("Equipment").Items,item=>new global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Equipment_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Hazards_items>Hazards=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Hazards_items>(Field("Hazards").Items,item=>new global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_Hazards_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items>PortalAmbient060=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items>(Field("PortalAmbient060").Items,item=>new global::Syvotix.Save060.SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items(item,Lifetime));
}

public sealed class SaveData3_TargetConquestRuntimeMain_Lifts_items:FrozenSaveDto060{
public SaveData3_TargetConquestRuntimeMain_Lifts_items(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestRuntimeMain/properties/Lifts/items",value,lifetime,false){}
public string Id=>Field("Id").AsString();
public float Y=>Field("Y").AsSingle(float.MinValue,float.MaxValue);
public float Health=>Field("Health").AsSingle(float.MinValue,float.MaxValue);
public float Dwell=>Field("Dwell").AsSingle(float.MinValue,float.MaxValue);
public int CurrentStop=>Field("CurrentStop").AsInt32(int.MinValue,int.MaxValue);
public int TargetStop=>Field("TargetStop").AsInt32(int.MinValue,int.MaxValue);
public bool MotorFailed=>Field("MotorFailed").AsBoolean();
public bool StoryBreaker=>Field("StoryBreaker").AsBoolean();
public global::Syvotix.Save060.SaveData3_TargetCampaignElevatorState_Velocity Velocity=>new global::Syvotix.Save060.SaveData3_TargetCampaignElevatorState_Velocity(Field("Velocity"),Lifetime);
public global::System.Collections.Generic.IReadOnlyList<int>Queue=>new SaveMappedList060<int>(Field("Queue").Items,item=>item.AsInt32(int.MinValue,int.MaxValue));
public int FallenDebrisId=>Field("FallenDebrisId").AsInt32(int.MinValue,int.MaxValue);
}

public sealed class SaveData3_TargetConquestRuntimeMain_Transports_items:FrozenSaveDto060{
public SaveData3_TargetConquestRuntimeMain_Transports_items(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestRuntimeMain/properties/Transports/items",value,lifetime,false){}
public string Id=>Field("Id").AsString();
public global::Syvotix.Save060.SaveData3_TargetCampaignTransportState_Drive Drive=>new global::Syvotix.Save060.SaveData3_TargetCampaignTransportState_Drive(Field("Drive"),Lifetime);
public global::System.Collections.Generic.IReadOnlyList<float>CellHealth=>new SaveMappedList060<float>(Field("CellHealth").Items,item=>item.AsSingle(float.MinValue,float.MaxValue));
public global::System.Collections.Generic.IReadOnlyList<bool>CellDetached=>new SaveMappedList060<bool>(Field("CellDetached").Items,item=>item.AsBoolean());
public global::Syvotix.Save060.SaveData3_TargetCampaignTransportState_Position Position=>new global::Syvotix.Save060.SaveData3_TargetCampaignTransportState_Position(Field("Position"),Lifetime);
public global::Syvotix.Save060.SaveData3_TargetCampaignTransportState_Velocity Velocity=>new global::Syvotix.Save060.SaveData3_TargetCampaignTransportState_Velocity(Field("Velocity"),Lifetime);
public float Rotation=>Field("Rotation").AsSingle(float.MinValue,float.MaxValue);
public float AngularVelocity=>Field("AngularVelocity").AsSingle(float.MinValue,float.MaxValue);
public global::System.Collections.Generic.IReadOnlyList<int>DebrisIds=>new SaveMappedList060<int>(Field("DebrisIds").Items,item=>item.AsInt32(int.MinValue,int.MaxValue));
}

public sealed class SaveData3_TargetConquestRuntimeMain_Platforms_items:FrozenSaveDto060{
public SaveData3_TargetConquestRuntimeMain_Platforms_items(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestRuntimeMain/properties/Platforms/items",value,lifetime,false){}
public string Id=>Field("Id").AsString();
public float Clock=>Field("Clock").AsSingle(float.MinValue,float.MaxValue);
public float Warning=>Field("Warning").AsSingle(float.MinValue,float.MaxValue);
public float Health=>Field("Health").AsSingle(float.MinValue,float.MaxValue);
public bool Collapsed=>Field("Collapsed").AsBoolean();
public bool Suppressed=>Field("Suppressed").AsBoolean();
public global::Syvotix.Save060.SaveData3_TargetCampaignPlatformState_Position Position=>new global::Syvotix.Save060.SaveData3_TargetCampaignPlatformState_Position(Field("Position"),Lifetime);
public int FallenDebrisId=>Field("FallenDebrisId").AsInt32(int.MinValue,int.MaxValue);
}

public sealed class SaveData3_TargetConquestRuntimeMain_World:FrozenSaveDto060{
public SaveData3_TargetConquestRuntimeMain_World(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestRuntimeMain/properties/World",value,lifetime,false){}
public int width=>Field("width").AsInt32(int.MinValue,int.MaxValue);
public int height=>Field("height").AsInt32(int.MinValue,int.MaxValue);
public int nextEntityId=>Field("nextEntityId").AsInt32(int.MinValue,int.MaxValue);
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_cells_items>cells=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_cells_items>(Field("cells").Items,item=>new global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_cells_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<int>foundations=>new SaveMappedList060<int>(Field("foundations").Items,item=>item.AsInt32(int.MinValue,int.MaxValue));
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_pendingCollapses_items>pendingCollapses=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_pendingCollapses_items>(Field("pendingCollapses").Items,item=>new global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_pendingCollapses_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_debris_items>debris=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_debris_items>(Field("debris").Items,item=>new global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_debris_items(item,Lifetime));
public global::System.Collections.Generic.IReadOnlyList<global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_barrels_items>barrels=>new SaveMappedList060<global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_barrels_items>(Field("barrels").Items,item=>new global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_barrels_items(item,Lifetime));
public global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0? liquid{get{var item=Field("liquid");return item!=null&&item.Kind!=JsonKind060.Null?new global::Syvotix.Save060.SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0(item,Lifetime):null;}}
}

public sealed class SaveData3_TargetConquestRuntimeMain_Actors_items:FrozenSaveDto060{
public SaveData3_TargetConquestRuntimeMain_Actors_items(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestRuntimeMain/properties/Actors/items",value,lifetime,false){}
public string StableId=>Field("StableId").AsString();
public string CatalogId=>Field("CatalogId").AsString();
public string OwnerId=>Field("OwnerId").AsString();
public int Slot=>Field("Slot").AsInt32(int.MinValue,int.MaxValue);
public bool Hero=>Field("Hero").AsBoolean();
public bool Detached=>Field("Detached").AsBoolean();
public global::Syvotix.Save060.SaveData3_TargetConquestActorState_Position Position=>new global::Syvotix.Save060.SaveData3_TargetConquestActorState_Position(Field("Position"),Lifetime);
public global::Syvotix.Save060.SaveData3_TargetConquestActorState_Velocity Velocity=>new global::Syvotix.Save060.SaveData3_TargetConquestActorState_Velocity(Field("Velocity"),Lifetime);
public float Health=>Field("Health").AsSingle(float.MinValue,float.MaxValue);
public float Armor=>Field("Armor").AsSingle(float.MinValue,float.MaxValue);
public global::Syvotix.Save060.SaveData3_TargetConquestActorState_Native_anyOf_Branch0? Native{get{var item=Field("Native");return item!=null&&item.Kind!=JsonKind060.Null?new global::Syvotix.Save060.SaveData3_TargetConquestActorState_Native_anyOf_Branch0(item,Lifetime):null;}}
public global::System.Collections.Generic.IReadOnlyList<int>HeroCharges=>new SaveMappedList060<int>(Field("HeroCharges").Items,item=>item.AsInt32(int.MinValue,int.MaxValue));
public global::System.Collections.Generic.IReadOnlyList<int>HeroArmor=>new SaveMappedList060<int>(Field("HeroArmor").Items,item=>item.AsInt32(int.MinValue,int.MaxValue));
}

public sealed class SaveData3_TargetConquestActorState:FrozenSaveDto060{
public SaveData3_TargetConquestActorState(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestActorState",value,lifetime,false){}
public string StableId=>Field("StableId").AsString();
public string CatalogId=>Field("CatalogId").AsString();
public string OwnerId=>Field("OwnerId").AsString();
public int Slot=>Field("Slot").AsInt32(int.MinValue,int.MaxValue);
public bool Hero=>Field("Hero").AsBoolean();
public bool Detached=>Field("Detached").AsBoolean();
public global::Syvotix.Save060.SaveData3_TargetConquestActorState_Position Position=>new global::Syvotix.Save060.SaveData3_TargetConquestActorState_Position(Field("Position"),Lifetime);
public global::Syvotix.Save060.SaveData3_TargetConquestActorState_Velocity Velocity=>new global::Syvotix.Save060.SaveData3_TargetConquestActorState_Velocity(Field("Velocity"),Lifetime);
public float Health=>Field("Health").AsSingle(float.MinValue,float.MaxValue);
public float Armor=>Field("Armor").AsSingle(float.MinValue,float.MaxValue);
public global::Syvotix.Save060.SaveData3_TargetConquestActorState_Native_anyOf_Branch0? Native{get{var item=Field("Native");return item!=null&&item.Kind!=JsonKind060.Null?new global::Syvotix.Save060.SaveData3_TargetConquestActorState_Native_anyOf_Branch0(item,Lifetime):null;}}
public global::System.Collections.Generic.IReadOnlyList<int>HeroCharges=>new SaveMappedList060<int>(Field("HeroCharges").Items,item=>item.AsInt32(int.MinValue,int.MaxValue));
public global::System.Collections.Generic.IReadOnlyList<int>HeroArmor=>new SaveMappedList060<int>(Field("HeroArmor").Items,item=>item.AsInt32(int.MinValue,int.MaxValue));
}

public sealed class SaveData3_TargetConquestActorState_allOf_Branch0_if:FrozenSaveDto060{
public SaveData3_TargetConquestActorState_allOf_Branch0_if(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestActorState/allOf/0/if",value,lifetime,false){}
public bool Hero=>Field("Hero").AsBoolean();
}

public sealed class SaveData3_TargetConquestActorState_allOf_Branch0_then:FrozenSaveDto060{
public SaveData3_TargetConquestActorState_allOf_Branch0_then(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestActorState/allOf/0/then",value,lifetime,false){}
public JsonValue060? Native{get{var item=OptionalField("Native");return item==null?null:item;}}
public JsonValue060? HeroCharges{get{var item=OptionalField("HeroCharges");return item==null?null:item;}}
public JsonValue060? HeroArmor{get{var item=OptionalField("HeroArmor");return item==null?null:item;}}
}

public sealed class SaveData3_TargetConquestActorState_allOf_Branch0_else:FrozenSaveDto060{
public SaveData3_TargetConquestActorState_allOf_Branch0_else(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestActorState/allOf/0/else",value,lifetime,false){}
public global::Syvotix.Save060.SaveData3_TargetConquestActorState_allOf_Branch0_else_Native? Native{get{var item=OptionalField("Native");return item==null?null:new global::Syvotix.Save060.SaveData3_TargetConquestActorState_allOf_Branch0_else_Native(item,Lifetime);}}
public JsonValue060? HeroCharges{get{var item=OptionalField("HeroCharges");return item==null?null:item;}}
public JsonValue060? HeroArmor{get{var item=OptionalField("HeroArmor");return item==null?null:item;}}
}

public sealed class SaveData3_TargetConquestActorState_allOf_Branch0_else_Native:FrozenSaveDto060{
public SaveData3_TargetConquestActorState_allOf_Branch0_else_Native(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestActorState/allOf/0/else/properties/Native",value,lifetime,false){}
public int Magazine=>Field("Magazine").AsInt32(int.MinValue,int.MaxValue);
public int Reserve=>Field("Reserve").AsInt32(int.MinValue,int.MaxValue);
public int SuperCharges=>Field("SuperCharges").AsInt32(int.MinValue,int.MaxValue);
public int Armor=>Field("Armor").AsInt32(int.MinValue,int.MaxValue);
public float ActionTime=>Field("ActionTime").AsSingle(float.MinValue,float.MaxValue);
public float FireRemaining=>Field("FireRemaining").AsSingle(float.MinValue,float.MaxValue);
public float ReloadRemaining=>Field("ReloadRemaining").AsSingle(float.MinValue,float.MaxValue);
public float SuperRemaining=>Field("SuperRemaining").AsSingle(float.MinValue,float.MaxValue);
public float JumpRemaining=>Field("JumpRemaining").AsSingle(float.MinValue,float.MaxValue);
}

public sealed class SaveData3_TargetConquestNativeState:FrozenSaveDto060{
public SaveData3_TargetConquestNativeState(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestNativeState",value,lifetime,false){}
public int Magazine=>Field("Magazine").AsInt32(int.MinValue,int.MaxValue);
public int Reserve=>Field("Reserve").AsInt32(int.MinValue,int.MaxValue);
public int SuperCharges=>Field("SuperCharges").AsInt32(int.MinValue,int.MaxValue);
public int Armor=>Field("Armor").AsInt32(int.MinValue,int.MaxValue);
public float ActionTime=>Field("ActionTime").AsSingle(float.MinValue,float.MaxValue);
public float FireRemaining=>Field("FireRemaining").AsSingle(float.MinValue,float.MaxValue);
public float ReloadRemaining=>Field("ReloadRemaining").AsSingle(float.MinValue,float.MaxValue);
public float SuperRemaining=>Field("SuperRemaining").AsSingle(float.MinValue,float.MaxValue);
public float JumpRemaining=>Field("JumpRemaining").AsSingle(float.MinValue,float.MaxValue);
}

public sealed class SaveData3_TargetConquestActorState_Position:FrozenSaveDto060{
public SaveData3_TargetConquestActorState_Position(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestActorState/properties/Position",value,lifetime,false){}
public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

public sealed class SaveData3_TargetConquestActorState_Velocity:FrozenSaveDto060{
public SaveData3_TargetConquestActorState_Velocity(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestActorState/properties/Velocity",value,lifetime,false){}
public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

public sealed class SaveData3_TargetConquestActorState_Native_anyOf_Branch0:FrozenSaveDto060{
public SaveData3_TargetConquestActorState_Native_anyOf_Branch0(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestActorState/properties/Native/anyOf/0",value,lifetime,false){}
public int Magazine=>Field("Magazine").AsInt32(int.MinValue,int.MaxValue);
public int Reserve=>Field("Reserve").AsInt32(int.MinValue,int.MaxValue);
public int SuperCharges=>Field("SuperCharges").AsInt32(int.MinValue,int.MaxValue);
public int Armor=>Field("Armor").AsInt32(int.MinValue,int.MaxValue);
public float ActionTime=>Field("ActionTime").AsSingle(float.MinValue,float.MaxValue);
public float FireRemaining=>Field("FireRemaining").AsSingle(float.MinValue,float.MaxValue);
public float ReloadRemaining=>Field("ReloadRemaining").AsSingle(float.MinValue,float.MaxValue);
public float SuperRemaining=>Field("SuperRemaining").AsSingle(float.MinValue,float.MaxValue);
public float JumpRemaining=>Field("JumpRemaining").AsSingle(float.MinValue,float.MaxValue);
}

public sealed class SaveData3_TargetConquestRuntimeMain_Weapons_items:FrozenSaveDto060{
public SaveData3_TargetConquestRuntimeMain_Weapons_items(JsonValue060 value,SaveDtoLease060?lifetime=null):base("doc3#/$defs/TargetConquestRuntimeMain/properties/Weapons/items",value,lifetime,false){}
public string Id=>Field("Id").AsString();
public string? OwnerId{get{var item=Field("OwnerId");return item!=null&&item.Kind!=JsonKind060.Null?item.AsString():null;}}
public int Kind=>Field("Kind").AsInt32(int.MinValue,int.MaxValue);
public int Magazine=>Field("Magazine").AsInt32(int.MinValue,int.MaxValue);
public int Reserve=>Field("Reserve").AsInt32(int.MinValue,int.MaxValue);
public float ReloadRemaining=>Field("ReloadRemaining").AsSingle(float.MinValue,float.MaxValue);
public float ShotRemaining=>Field("ShotRemaining").AsSingle(float.MinValue,float.MaxValue);
public global::Syvotix.Save060.SaveData3_TargetWeaponPickupSnapshot_Position Position=>new global::Syvotix.Save060.SaveData3_TargetWeaponPickupSnapshot_Position(Field("Position"),Lifetime);
public global::Syvotix.Save060.SaveData3_TargetWeaponPickupSnapshot_Velocity Velocity=>new global::Syvotix.Save060.SaveData3_TargetWeaponPickupSnapshot_Velocity(Field("Velocity"),Lifetime);
}
