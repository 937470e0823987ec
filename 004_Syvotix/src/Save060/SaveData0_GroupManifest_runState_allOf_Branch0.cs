using System;
using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property runState/allOf/0. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>object</summary>
    public sealed class SaveData0_GroupManifest_runState_allOf_Branch0 : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_runState_allOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/runState/allOf/0", value, lifetime, false) { }
        /// <summary>uuid</summary>
        public Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString());
        /// <summary>string</summary>
        public string sectionKind => Field("sectionKind").AsString();
        /// <summary>contract ref</summary>
        public string formatRef => Field("formatRef").AsString();
        /// <summary>sha256</summary>
        public string sha256 => Field("sha256").AsString();
        /// <summary>integer</summary>
        public int byteCount => Field("byteCount").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>boolean</summary>
        public bool required => Field("required").AsBoolean();
        /// <summary>sha256</summary>
        public string schemaSha256 => Field("schemaSha256").AsString();
    }
}
