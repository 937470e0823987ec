/*
 * Typed read-only view of a doc6 NpcServiceCommitRequest held in a frozen JSON value. original and
 * preparedMutation are nested wrappers built on each access and passed this object's Lifetime,
 * while the two hash fields are returned as raw strings.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_NpcServiceCommitRequest : FrozenSaveDto060 {
        public SaveData6_NpcServiceCommitRequest(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceCommitRequest", value, lifetime, false) { }
        public SaveData6_NpcServiceCommitRequest_original original { get { return new SaveData6_NpcServiceCommitRequest_original(Field("original"), Lifetime); } }
        public SaveData6_NpcServiceCommitRequest_preparedMutation preparedMutation { get { return new SaveData6_NpcServiceCommitRequest_preparedMutation(Field("preparedMutation"), Lifetime); } }
        public String nativePreparedEvidenceSha256 { get { return Field("nativePreparedEvidenceSha256").AsString(); } }
        public String currentAuthoritySha256 { get { return Field("currentAuthoritySha256").AsString(); } }
    }
}
