/*
 * Wraps parsed save JSON in typed, read-only views whose properties convert members on demand, and
 * builds or re-encodes such JSON. FrozenSaveDto060.Decode reserves budget, parses the bytes with
 * StrictJson060 and returns a root view that owns a SaveDtoLease060. Every nested view built by
 * the properties here receives that same lease without owning it. Each read goes through Value,
 * which checks the lease first, so once the root is disposed, reads on the root and on any child
 * throw ObjectDisposedException. FrozenValue060 and Create go the other way: they build
 * JsonValue060 trees with no lease, and Encode writes a view out through
 * FrozenSaveShape060.WriteOrdered under its shape key.
 */
using System;

namespace Syvotix.Save060 {
internal static class FrozenField060 {
 /// <summary>
 /// Reads a JSON number as a long only when its literal is a plain integer. A lexeme containing
 /// '.', 'e' or 'E' is refused before parsing, and TryParse allows nothing but an optional leading
 /// sign. So "12" gives 12 and "-7" gives -7, while "12.0", "1e3" and the overflowing
 /// "9223372036854775808" all throw ContractException060 with invalid_metadata.
 /// </summary>
 public static long Int64(Syvotix.Contracts060.JsonValue060 value){string lexeme=value.NumberLexeme; long parsed; if(lexeme.IndexOf('.')>=0 || lexeme.IndexOf('e')>=0 || lexeme.IndexOf('E')>=0 || !long.TryParse(lexeme,System.Globalization.NumberStyles.AllowLeadingSign,System.Globalization.CultureInfo.InvariantCulture,out parsed)) throw new Syvotix.Contracts060.ContractException060("invalid_metadata"); return parsed;
 }
}
/// <summary>
/// Typed view of the body object under doc6 NpcStockHeadRecord. Nothing is converted at
/// construction: each property reads its member from Value on every call, and a missing required
/// member throws invalid_metadata from Field.
/// </summary>
public sealed class SaveData6_NpcStockHeadRecord_body:FrozenSaveDto060 { public SaveData6_NpcStockHeadRecord_body(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc6#/$defs/NpcStockHeadRecord/properties/body",value,lifetime,false){}
 public SaveData6_NpcStockHead_identity identity { get {return new SaveData6_NpcStockHead_identity(Field("identity"),Lifetime);}}
 /// <summary>
 /// revision is read with AsInt64Decimal rather than as a JSON number, the counterpart of
 /// FrozenValue060.Int64Decimal, which stores a long as a JSON string; consumedWatermark below uses
 /// the same form.
 /// </summary>
 public long revision { get {return Field("revision").AsInt64Decimal(Int64.MinValue,Int64.MaxValue);}}
 public int supplies { get {return Field("supplies").AsInt32(Int32.MinValue,Int32.MaxValue);}}
 public int tools { get {return Field("tools").AsInt32(Int32.MinValue,Int32.MaxValue);}}
 public int mischief { get {return Field("mischief").AsInt32(Int32.MinValue,Int32.MaxValue);}}
 public int nativeSequence { get {return Field("nativeSequence").AsInt32(Int32.MinValue,Int32.MaxValue);}}
 /// <summary>
 /// Each get returns a new SaveMappedList060 over the array items. Elements go through AsString
 /// only when indexed or enumerated, not up front.
 /// </summary>
 public System.Collections.Generic.IReadOnlyList<String> tradedItemIds { get {return new SaveMappedList060<String>(Field("tradedItemIds").Items,x=>x.AsString());}}
 /// <summary>
 /// A member holding JSON null, or a null entry, maps to a null Guid?; anything else is passed as a
 /// string to ContractDomains060.Uuid. An absent member still throws in Field, so the member must
 /// exist even when its value is null.
 /// </summary>
 public Nullable<Guid> lastReceiptId { get {Syvotix.Contracts060.JsonValue060 f0=Field("lastReceiptId"); return f0==null||f0.Kind==Syvotix.Contracts060.JsonKind060.Null ? (Nullable<Guid>) null : Syvotix.Contracts060.ContractDomains060.Uuid(f0.AsString());}}
 public long consumedWatermark { get {return Field("consumedWatermark").AsInt64Decimal(Int64.MinValue,Int64.MaxValue);}}
}
/// <summary>
/// Root record view. recordId becomes a Guid on each read, and body is wrapped in the doc6 body
/// view sharing this lease. The two exact-body strings are returned as stored; nothing here decodes
/// them or compares them with body.
/// </summary>
public sealed class SaveData0_AccountNpcEffectMarkerRecord:FrozenSaveDto060 { public SaveData0_AccountNpcEffectMarkerRecord(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/AccountNpcEffectMarkerRecord",value,lifetime,false){}
 public System.Guid recordId { get {return Syvotix.Contracts060.ContractDomains060.Uuid(Field("recordId").AsString());}}
 public SaveData6_NpcEffectMarkerRecord_body body { get {return new SaveData6_NpcEffectMarkerRecord_body(Field("body"),Lifetime);}}
 public String exactBodyBase64 { get {return Field("exactBodyBase64").AsString();}}
 public String exactBodySha256 { get {return Field("exactBodySha256").AsString();}}
}
public sealed class SaveData0_AccountNpcSignedReceiptDelivery:FrozenSaveDto060 { public SaveData0_AccountNpcSignedReceiptDelivery(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/AccountNpcSignedReceiptDelivery",value,lifetime,false){}
 public SaveData6_NpcSignedReceiptDelivery_original original { get {return new SaveData6_NpcSignedReceiptDelivery_original(Field("original"),Lifetime);}}
 /// <summary>
 /// authorization is nullable: JSON null gives null, and any other value is wrapped as anyOf branch
 /// 0 of the delivery schema with the shared lease. The member itself must still be present.
 /// </summary>
 public SaveData6_NpcSignedReceiptDelivery_authorization_anyOf_Branch0 authorization { get {Syvotix.Contracts060.JsonValue060 f0=Field("authorization"); return f0==null||f0.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData6_NpcSignedReceiptDelivery_authorization_anyOf_Branch0(f0,Lifetime);}}
 public String deliveryOutcome { get {return Field("deliveryOutcome").AsString();}}
}
public sealed class SaveData0_ParticipantContinuationPart:FrozenSaveDto060 { public SaveData0_ParticipantContinuationPart(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/ParticipantContinuationPart",value,lifetime,false){}
 public System.Guid participantId { get {return Syvotix.Contracts060.ContractDomains060.Uuid(Field("participantId").AsString());}}
 public SaveData0_ParticipantContinuationPart_continuation continuation { get {return new SaveData0_ParticipantContinuationPart_continuation(Field("continuation"),Lifetime);}}
}
/// <summary>
/// In this continuation view, several members turn JSON null into null. inventorySceneRef has no
/// null test, so it is always passed to its child view's constructor and that constructor's shape
/// check.
/// </summary>
public sealed class SaveData0_ParticipantContinuationPart_continuation:FrozenSaveDto060 { public SaveData0_ParticipantContinuationPart_continuation(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/ParticipantContinuationPart/properties/continuation",value,lifetime,false){}
 public System.Guid participantId { get {return Syvotix.Contracts060.ContractDomains060.Uuid(Field("participantId").AsString());}}
 public String availability { get {return Field("availability").AsString();}}
 public Nullable<Guid> actualActorInstanceId { get {Syvotix.Contracts060.JsonValue060 f0=Field("actualActorInstanceId"); return f0==null||f0.Kind==Syvotix.Contracts060.JsonKind060.Null ? (Nullable<Guid>) null : Syvotix.Contracts060.ContractDomains060.Uuid(f0.AsString());}}
 public SaveData0_ParticipantPart_nativeState_anyOf_Branch1 nativeState { get {Syvotix.Contracts060.JsonValue060 f0=Field("nativeState"); return f0==null||f0.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_ParticipantPart_nativeState_anyOf_Branch1(f0,Lifetime);}}
 public String inventoryOwnerId { get {Syvotix.Contracts060.JsonValue060 f0=Field("inventoryOwnerId"); return f0==null||f0.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : f0.AsString();}}
 public SaveData0_ParticipantPart_inventorySceneRef inventorySceneRef { get {return new SaveData0_ParticipantPart_inventorySceneRef(Field("inventorySceneRef"),Lifetime);}}
 public SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1 nativeContinuation { get {Syvotix.Contracts060.JsonValue060 f0=Field("nativeContinuation"); return f0==null||f0.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_ParticipantPart_nativeContinuation_anyOf_Branch1(f0,Lifetime);}}
 public SaveData0_ParticipantPart_botState_anyOf_Branch1 botState { get {Syvotix.Contracts060.JsonValue060 f0=Field("botState"); return f0==null||f0.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_ParticipantPart_botState_anyOf_Branch1(f0,Lifetime);}}
 public SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1 preferenceRef { get {Syvotix.Contracts060.JsonValue060 f0=Field("preferenceRef"); return f0==null||f0.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_ParticipantPart_preferenceRef_anyOf_Branch1(f0,Lifetime);}}
 public String controlSource { get {return Field("controlSource").AsString();}}
 public String publicActorId { get {Syvotix.Contracts060.JsonValue060 f0=Field("publicActorId"); return f0==null||f0.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : f0.AsString();}}
}

/// <summary>
/// Read-only list that converts each JSON element on access. Nothing is cached: indexing the same
/// position twice calls convert twice. Count comes straight from the source, so an empty source
/// gives Count 0 and an empty enumeration.
/// </summary>
public sealed class SaveMappedList060<T>:System.Collections.Generic.IReadOnlyList<T> { private readonly System.Collections.Generic.IReadOnlyList<Syvotix.Contracts060.JsonValue060> source; private readonly System.Func<Syvotix.Contracts060.JsonValue060,T> convert;
 /// <summary>
 /// Both the source list and the conversion are required; a null for either throws
 /// ArgumentNullException at construction.
 /// </summary>
 public SaveMappedList060(System.Collections.Generic.IReadOnlyList<Syvotix.Contracts060.JsonValue060> values,System.Func<Syvotix.Contracts060.JsonValue060,T> conversion){source=values??throw new ArgumentNullException(); convert=conversion??throw new ArgumentNullException();}
 public int Count {get {return source.Count;}}
 public T this[int index] {get {return convert(source[index]);} }
 /// <summary>
 /// source.Count is read on every step and conversion is lazy, so a conversion that throws surfaces
 /// only when enumeration reaches that element.
 /// </summary>
 public System.Collections.Generic.IEnumerator<T> GetEnumerator(){for(int i=0;i<source.Count;i++) yield return convert(source[i]);}
 System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator(){return GetEnumerator();}
}

/// <summary>
/// Ties one reservation to the views built on it. After Dispose, RequireLive throws
/// ObjectDisposedException, and that is how every view notices its root has been released.
/// </summary>
public sealed class SaveDtoLease060:IDisposable { private IDisposable reservation; private bool disposed;
 internal SaveDtoLease060(IDisposable value){reservation=value??throw new ArgumentNullException();}
 public void RequireLive(){if(disposed)throw new ObjectDisposedException("SaveDtoLease060");}
 /// <summary>
 /// disposed is set before the reservation is released, so a second Dispose returns at once, even
 /// if the first call's reservation.Dispose threw.
 /// </summary>
 public void Dispose(){if(disposed)return; disposed=true; reservation.Dispose(); reservation=null;}
}
/// <summary>
/// Base for every typed view. It holds one parsed JSON value, its shape key and an optional lease,
/// and ownsLifetime decides whether Dispose releases that lease.
/// </summary>
public class FrozenSaveDto060:IDisposable { private readonly Syvotix.Contracts060.JsonValue060 value; private readonly bool ownsLifetime;
 protected internal SaveDtoLease060 Lifetime {get;}
 public string ShapeKey {get;}
 /// <summary>
 /// Every member read passes through here, so once the lease is disposed all access throws. Views
 /// with no lease, such as those from Create, never check.
 /// </summary>
 public Syvotix.Contracts060.JsonValue060 Value {get {Lifetime?.RequireLive(); return value;}}
 /// <summary>
 /// The lease is checked before the shape, so a dead lease fails first. FrozenSaveShape060.Require
 /// receives the key and value before any field is assigned, so a throw there leaves no object
 /// behind.
 /// </summary>
 protected internal FrozenSaveDto060(string key,Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null,bool owns=false){lifetime?.RequireLive(); FrozenSaveShape060.Require(key,value); ShapeKey=key; this.value=value; Lifetime=lifetime; ownsLifetime=owns;}
 /// <summary>
 /// Field treats a missing member as a contract error (invalid_metadata), while OptionalField below
 /// returns null for it. Each property picks one of the two according to whether its member may be
 /// absent.
 /// </summary>
 protected Syvotix.Contracts060.JsonValue060 Field(string name){Syvotix.Contracts060.JsonValue060 result; if(!Value.Members.TryGetValue(name,out result))throw new Syvotix.Contracts060.ContractException060("invalid_metadata"); return result;}
 protected Syvotix.Contracts060.JsonValue060 OptionalField(string name){Syvotix.Contracts060.JsonValue060 result; return Value.Members.TryGetValue(name,out result)?result:null;}
 /// <summary>
 /// The using block disposes the writer even if WriteOrdered or Finish throws. The returned bytes
 /// come from Finish, and maxBytes is handed to the writer's constructor.
 /// </summary>
 public byte[] Encode(int maxBytes){using(OrderedJsonWriter060 writer=new OrderedJsonWriter060(maxBytes)){FrozenSaveShape060.WriteOrdered(ShapeKey,Value,writer); return writer.Finish();}}
 /// <summary>
 /// Order matters here. The allocation is reserved for the body length, node limit and depth limit
 /// before parsing. The lease is created before the try, so any failure in Parse or in the
 /// constructor's shape check disposes it and rethrows. On success the root owns the lease (owns is
 /// true), so disposing it releases the reservation. A null body or budget throws before anything
 /// is reserved.
 /// </summary>
 public static FrozenSaveDto060 Decode(string registeredRoot,byte[] exactBody,SaveDecodeBudget060 budget){if(exactBody==null||budget==null)throw new ArgumentNullException(); SaveDtoLease060 lease=new SaveDtoLease060(budget.Allocation.Reserve(exactBody.Length,budget.Json.MaxNodes,budget.Json.MaxDepth)); try{Syvotix.Contracts060.JsonValue060 Parsed=Syvotix.Contracts060.StrictJson060.Parse(exactBody,budget.Json); return new FrozenSaveDto060(registeredRoot,Parsed,lease,true);}catch{lease.Dispose(); throw;}}
 /// <summary>
 /// Only a lease-owning root releases anything. Child views are built with owns false, so disposing
 /// one leaves the shared lease live for its siblings and root.
 /// </summary>
 public void Dispose(){if(ownsLifetime)Lifetime?.Dispose();}
 /// <summary>
 /// Builds an object with ordinal keys, mapping each null field value to a JSON null node. It
 /// passes no lease, so the result needs no disposal and its Value never checks liveness, but the
 /// constructor's shape check still runs against registeredRoot.
 /// </summary>
 public static FrozenSaveDto060 Create(string registeredRoot,System.Collections.Generic.IReadOnlyDictionary<string,Syvotix.Contracts060.JsonValue060> fields){if(fields==null)throw new ArgumentNullException(); var members=new System.Collections.Generic.Dictionary<string,Syvotix.Contracts060.JsonValue060>(StringComparer.Ordinal); foreach(var pair in fields)members.Add(pair.Key,pair.Value??FrozenValue060.Null()); return new FrozenSaveDto060(registeredRoot,new Syvotix.Contracts060.JsonValue060(Syvotix.Contracts060.JsonKind060.Object,new System.Collections.ObjectModel.ReadOnlyDictionary<string,Syvotix.Contracts060.JsonValue060>(members)));}
}
/// <summary>
/// Factories for JsonValue060 nodes. Numbers are stored as invariant-culture text, so the lexeme
/// does not change with the current culture.
/// </summary>
public static class FrozenValue060 {
 public static Syvotix.Contracts060.JsonValue060 Null(){return new Syvotix.Contracts060.JsonValue060(Syvotix.Contracts060.JsonKind060.Null,null);}
 /// <summary>
 /// A null string becomes a JSON null node rather than a String node with a null payload.
 /// </summary>
 public static Syvotix.Contracts060.JsonValue060 String(string value){return value==null?Null():new Syvotix.Contracts060.JsonValue060(Syvotix.Contracts060.JsonKind060.String,value);}
 public static Syvotix.Contracts060.JsonValue060 Boolean(bool value){return new Syvotix.Contracts060.JsonValue060(Syvotix.Contracts060.JsonKind060.Boolean,value);}
 public static Syvotix.Contracts060.JsonValue060 Int32(int value){return new Syvotix.Contracts060.JsonValue060(Syvotix.Contracts060.JsonKind060.Number,value.ToString(System.Globalization.CultureInfo.InvariantCulture));}
 public static Syvotix.Contracts060.JsonValue060 UInt32(uint value){return new Syvotix.Contracts060.JsonValue060(Syvotix.Contracts060.JsonKind060.Number,value.ToString(System.Globalization.CultureInfo.InvariantCulture));}
 public static Syvotix.Contracts060.JsonValue060 Int64(long value){return new Syvotix.Contracts060.JsonValue060(Syvotix.Contracts060.JsonKind060.Number,value.ToString(System.Globalization.CultureInfo.InvariantCulture));}
 /// <summary>
 /// Int64Decimal and UInt64Decimal emit a JSON string, not a number. Int64Decimal(-42) gives the
 /// string "-42", while Int64(-42) gives a Number node with lexeme -42.
 /// </summary>
 public static Syvotix.Contracts060.JsonValue060 Int64Decimal(long value){return String(value.ToString(System.Globalization.CultureInfo.InvariantCulture));}
 public static Syvotix.Contracts060.JsonValue060 UInt64Decimal(ulong value){return String(value.ToString(System.Globalization.CultureInfo.InvariantCulture));}
 /// <summary>
 /// FiniteSingle runs before formatting, and the "R" round-trip format is used so the text parses
 /// back to the same float.
 /// </summary>
 public static Syvotix.Contracts060.JsonValue060 Single(float value){Syvotix.Contracts060.ContractDomains060.FiniteSingle(value,float.MinValue,float.MaxValue); return new Syvotix.Contracts060.JsonValue060(Syvotix.Contracts060.JsonKind060.Number,value.ToString("R",System.Globalization.CultureInfo.InvariantCulture));}
 /// <summary>
 /// Guid.Empty is refused with invalid_metadata. Any other Guid is written in the hyphenated "D"
 /// form, 36 characters long.
 /// </summary>
 public static Syvotix.Contracts060.JsonValue060 Uuid(Guid value){if(value==Guid.Empty)throw new Syvotix.Contracts060.ContractException060("invalid_metadata"); return String(value.ToString("D"));}
 /// <summary>
 /// The items are copied into a new list when this is called, so later changes to the source
 /// sequence do not reach the node.
 /// </summary>
 public static Syvotix.Contracts060.JsonValue060 Array(System.Collections.Generic.IEnumerable<Syvotix.Contracts060.JsonValue060> items){if(items==null)throw new ArgumentNullException(); return new Syvotix.Contracts060.JsonValue060(Syvotix.Contracts060.JsonKind060.Array,new System.Collections.Generic.List<Syvotix.Contracts060.JsonValue060>(items).AsReadOnly());}
}
/// <summary>
/// Plain holder of schema facts whose members carry JSON Schema keyword names such as Pattern,
/// Required, Minimum and Properties. It has no behavior of its own.
/// </summary>
internal sealed class SaveShape060 { public string Reference,Type,Pattern,Domain,Constant; public string[] Required,Enums,All,Any,One; public bool HasConstant,Closed,Unique,NoControls; public int? MinLength,MaxLength,MinItems,MaxItems,MaxUtf16,MaxUtf8; public double? Minimum,Maximum,ExclusiveMinimum,ExclusiveMaximum; public System.Collections.Generic.Dictionary<string,string> Properties; public string Items,If,Then,Else,Not; }
}
