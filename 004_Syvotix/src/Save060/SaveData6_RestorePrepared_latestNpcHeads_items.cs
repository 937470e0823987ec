/*
 * Wraps one element of RestorePrepared.latestNpcHeads from a frozen JSON value, with the same
 * fields and conversions as SaveData0_AccountNpcStockHead but bound to the doc6 RestorePrepared
 * items pointer instead.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_RestorePrepared_latestNpcHeads_items : FrozenSaveDto060 {
        public SaveData6_RestorePrepared_latestNpcHeads_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/RestorePrepared/properties/latestNpcHeads/items", value, lifetime, false) { }
        public SaveData6_NpcStockHead_identity identity { get { return new SaveData6_NpcStockHead_identity(Field("identity"), Lifetime); } }
        public Int64 revision { get { return Field("revision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        /// <summary>
        /// The four counters are Int32, while revision and consumedWatermark are Int64, and each is
        /// read over its type's full range.
        /// </summary>
        public Int32 supplies { get { return Field("supplies").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        public Int32 tools { get { return Field("tools").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        public Int32 mischief { get { return Field("mischief").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        public Int32 nativeSequence { get { return Field("nativeSequence").AsInt32(System.Int32.MinValue,System.Int32.MaxValue); } }
        /// <summary>
        /// A new SaveMappedList060 is created on every access, with AsString applied to each JSON
        /// item.
        /// </summary>
        public IReadOnlyList<String> tradedItemIds { get { return new SaveMappedList060<String>(Field("tradedItemIds").Items, x => x.AsString()); } }
        /// <summary>
        /// lastReceiptId has no value when the field is absent or a JSON null.
        /// </summary>
        public Nullable<Guid> lastReceiptId { get { JsonValue060 x=Field("lastReceiptId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
        public Int64 consumedWatermark { get { return Field("consumedWatermark").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
    }
}
