/*
 * Wraps one element of RestorePrepared.acceptedPreferenceRefs from a frozen JSON value. It exposes
 * an owner Guid, two revisions, a session generation, a hash string and a preferenceBlob view, and
 * none of these fields is treated as optional.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_RestorePrepared_acceptedPreferenceRefs_items : FrozenSaveDto060 {
        public SaveData6_RestorePrepared_acceptedPreferenceRefs_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/RestorePrepared/properties/acceptedPreferenceRefs/items", value, lifetime, false) { }
        public Guid ownerId { get { return ContractDomains060.Uuid(Field("ownerId").AsString()); } }
        public Int64 profileRevision { get { return Field("profileRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public Int64 settingsRevision { get { return Field("settingsRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        /// <summary>
        /// The preferenceBlob view reuses the PreferenceOwnerRef wrapper type and is built on each
        /// get with this object's Lifetime.
        /// </summary>
        public SaveData6_PreferenceOwnerRef_preferenceBlob preferenceBlob { get { return new SaveData6_PreferenceOwnerRef_preferenceBlob(Field("preferenceBlob"), Lifetime); } }
        public String authorizationPublicationSha256 { get { return Field("authorizationPublicationSha256").AsString(); } }
        public Int64 acceptedSessionGeneration { get { return Field("acceptedSessionGeneration").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
    }
}
