using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json. Do not edit.
namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupManifest : FrozenSaveDto060
    {
        public SaveData0_GroupManifest(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest", value, lifetime, false) { }
        /// <summary>uuid</summary>
        public Guid snapshotId => ContractDomains060.Uuid(Field("snapshotId").AsString());
        /// <summary>uuid</summary>
        public Guid groupId => ContractDomains060.Uuid(Field("groupId").AsString());
        /// <summary>object</summary>
        public SaveData0_GroupManifest_owner owner => new(Field("owner"), Lifetime);
        /// <summary>integer</summary>
        public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
        /// <summary>integer</summary>
        public long expectedRevision => Field("expectedRevision").AsInt64Decimal(long.MinValue, long.MaxValue);
        /// <summary>uuid</summary>
        public Guid originalOperationId => ContractDomains060.Uuid(Field("originalOperationId").AsString());
        /// <summary>object</summary>
        public SaveData0_GroupManifest_context context => new(Field("context"), Lifetime);
        /// <summary>object</summary>
        public SaveData0_GroupManifest_captureClock captureClock => new(Field("captureClock"), Lifetime);
        /// <summary>object</summary>
        public SaveData0_GroupManifest_settings settings => new(Field("settings"), Lifetime);
        /// <summary>object</summary>
        public SaveData0_GroupManifest_team team => new(Field("team"), Lifetime);
        /// <summary>object</summary>
        public SaveData0_GroupManifest_worldNative worldNative => new(Field("worldNative"), Lifetime);
        /// <summary>object</summary>
        public SaveData0_GroupManifest_runState runState => new(Field("runState"), Lifetime);
        /// <summary>array</summary>
        public IReadOnlyList<SaveData0_GroupManifest_participants_items> participants => new SaveMappedList060<SaveData0_GroupManifest_participants_items>(Field("participants").Items, x => new SaveData0_GroupManifest_participants_items(x, Lifetime));
        /// <summary>array</summary>
        public IReadOnlyList<SaveData0_GroupManifest_npcStates_items> npcStates => new SaveMappedList060<SaveData0_GroupManifest_npcStates_items>(Field("npcStates").Items, x => new SaveData0_GroupManifest_npcStates_items(x, Lifetime));
        /// <summary>array</summary>
        public IReadOnlyList<SaveData0_GroupManifest_botStates_items> botStates => new SaveMappedList060<SaveData0_GroupManifest_botStates_items>(Field("botStates").Items, x => new SaveData0_GroupManifest_botStates_items(x, Lifetime));
        /// <summary>sha256</summary>
        public string requiredPartsSha256 => Field("requiredPartsSha256").AsString();
        /// <summary>integer</summary>
        public int totalDecodedBytes => Field("totalDecodedBytes").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>object</summary>
        public SaveData0_GroupManifest_compiledContent compiledContent => new(Field("compiledContent"), Lifetime);
    }
}
