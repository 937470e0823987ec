/*
 * Presents one account NPC stock head from a frozen JSON value under the doc0 AccountNpcStockHead
 * pointer. It exposes typed counters, a list of traded item ids and an optional last receipt, each
 * converted on access. identity is a doc6 view that shares this object's Lifetime.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_AccountNpcStockHead : FrozenSaveDto060 {
        public SaveData0_AccountNpcStockHead(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountNpcStockHead", value, lifetime, false) { }
        public SaveData6_NpcStockHead_identity identity { get { return new SaveData6_NpcStockHead_identity(Field("identity"), Lifetime); } }
        public Int64 revision { get { return Field("revision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public Int32 supplies { get { return Field("supplies").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        public Int32 tools { get { return Field("tools").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        public Int32 mischief { get { return Field("mischief").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        public Int32 nativeSequence { get { return Field("nativeSequence").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        /// <summary>
        /// Each access builds a new SaveMappedList060 over the field's Items and maps every element
        /// with AsString.
        /// </summary>
        public IReadOnlyList<String> tradedItemIds { get { return new SaveMappedList060<String>(Field("tradedItemIds").Items, x => x.AsString()); } }
        /// <summary>
        /// An absent value or JSON null gives a Guid? with no value; any other value is parsed by
        /// ContractDomains060.Uuid.
        /// </summary>
        public Nullable<Guid> lastReceiptId { get { JsonValue060 x=Field("lastReceiptId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
        public Int64 consumedWatermark { get { return Field("consumedWatermark").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
    }
}
