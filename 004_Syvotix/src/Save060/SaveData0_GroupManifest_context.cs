using System;
using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property context. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>object</summary>
    public sealed class SaveData0_GroupManifest_context : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_context(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/context", value, lifetime, false) { }
        /// <summary>nullable uuid</summary>
        public Guid? roomId { get { JsonValue060 value = Field("roomId"); return value is not null && value.Kind != JsonKind060.Null ? ContractDomains060.Uuid(value.AsString()) : null; } }
        /// <summary>nullable integer</summary>
        public int? generation { get { JsonValue060 value = Field("generation"); return value is not null && value.Kind != JsonKind060.Null ? value.AsInt32(int.MinValue, int.MaxValue) : null; } }
        /// <summary>nullable uuid</summary>
        public Guid? runId { get { JsonValue060 value = Field("runId"); return value is not null && value.Kind != JsonKind060.Null ? ContractDomains060.Uuid(value.AsString()) : null; } }
        /// <summary>uuid</summary>
        public Guid worldInstanceId => ContractDomains060.Uuid(Field("worldInstanceId").AsString());
        /// <summary>integer uint32</summary>
        public uint levelEpoch => Field("levelEpoch").AsUInt32(0u, uint.MaxValue);
        /// <summary>string</summary>
        public string contentVersion => Field("contentVersion").AsString();
        /// <summary>sha256</summary>
        public string configurationSha256 => Field("configurationSha256").AsString();
        /// <summary>sha256</summary>
        public string selectedContractSha256 => Field("selectedContractSha256").AsString();
        /// <summary>sha256</summary>
        public string sourceInventorySha256 => Field("sourceInventorySha256").AsString();
        /// <summary>object</summary>
        public SaveData0_ContentContext_modeIdentity modeIdentity => new(Field("modeIdentity"), Lifetime);
    }
}
