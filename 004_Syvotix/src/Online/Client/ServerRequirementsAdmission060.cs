/*
 * Admits or rejects a server by checking an expected requirements manifest against the server's
 * reported one and its capability list. Accept first validates both manifests. It then requires
 * equal values for each contract, codec, schema, policy and mode string plus capacity and tick
 * rate. Finally it looks up every capability the expected manifest names. It returns false with a
 * message on the first failure, or true with a null reason.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Online.Client
{
    /// <summary>
    /// Valid requires all fourteen string fields to be non-blank, LocalCapacity in 1..4, TickRate
    /// above zero and a non-null list of unique, non-blank capability names.
    /// </summary>
    public sealed class ServerRequirementsManifest060
    {
        public string ArtifactId;
        public string ContentPair;
        public string PublicContract;
        public string PrivateContract;
        public string WireCodec;
        public string InputCodec;
        public string SnapshotCodec;
        public string RoomSchema;
        public string AdmissionPolicy;
        public string CharacterPolicy;
        public string SettingsSchema;
        public string CheckpointSchema;
        public string WalletSchema;
        public string Mode;
        public string[] RequiredCapabilities;
        public int LocalCapacity;
        public int TickRate;
    }

    /// <summary>
    /// A capability counts only when Supported, Enabled and Verified are all true.
    /// </summary>
    public sealed class ServerCapability060
    {
        public string Name;
        public bool Supported;
        public bool Enabled;
        public bool Verified;
    }

    public static class ServerRequirementsAdmission060
    {
        public static bool Accept(ServerRequirementsManifest060 required, ServerRequirementsManifest060 actual,
            ServerCapability060[] capabilities, out string reason)
        {
            // This generic message stays in reason for every failure except a missing or unusable
            // required capability, which gets a message naming that capability.
            reason = "Несовместимые требования сервера";
            // ArtifactId is validated as non-blank but not compared, so manifests that differ only
            // there pass. String comparisons here are ordinal and case-sensitive.
            if (!Valid(required) || !Valid(actual) || capabilities == null ||
                required.ContentPair != actual.ContentPair ||
                required.PublicContract != actual.PublicContract ||
                required.PrivateContract != actual.PrivateContract ||
                required.WireCodec != actual.WireCodec ||
                required.InputCodec != actual.InputCodec ||
                required.SnapshotCodec != actual.SnapshotCodec ||
                required.RoomSchema != actual.RoomSchema ||
                required.LocalCapacity != actual.LocalCapacity ||
                required.TickRate != actual.TickRate ||
                required.AdmissionPolicy != actual.AdmissionPolicy ||
                required.CharacterPolicy != actual.CharacterPolicy ||
                required.SettingsSchema != actual.SettingsSchema ||
                required.CheckpointSchema != actual.CheckpointSchema ||
                required.WalletSchema != actual.WalletSchema ||
                required.Mode != actual.Mode) return false;
            var byName = new Dictionary<string, ServerCapability060>(StringComparer.Ordinal);
            foreach (var capability in capabilities)
            {
                // A null entry, a blank name or a repeated name (case-sensitive, so "Chat" and
                // "chat" are distinct) rejects the whole list, even when that capability is not
                // required.
                if (capability == null || string.IsNullOrWhiteSpace(capability.Name) || byName.ContainsKey(capability.Name)) return false;
                byName.Add(capability.Name, capability);
            }
            // Only the expected manifest's list is checked here, and the actual manifest's
            // RequiredCapabilities are checked only for shape. An empty required list passes with
            // any capability array, even an empty one.
            foreach (var name in required.RequiredCapabilities)
            {
                ServerCapability060 capability;
                if (!byName.TryGetValue(name, out capability) || !capability.Supported || !capability.Enabled || !capability.Verified)
                {
                    reason = "Возможность сервера недоступна: " + name;
                    return false;
                }
            }
            reason = null;
            return true;
        }

        /// <summary>
        /// Shared shape check for both manifests. For example, a LocalCapacity of 0 or 5 fails,
        /// while 1 through 4 pass.
        /// </summary>
        private static bool Valid(ServerRequirementsManifest060 value)
        {
            if (value == null || value.LocalCapacity < 1 || value.LocalCapacity > 4 || value.TickRate <= 0 ||
                value.RequiredCapabilities == null) return false;
            foreach (var field in new[] { value.ArtifactId, value.ContentPair, value.PublicContract, value.PrivateContract,
                value.WireCodec, value.InputCodec, value.SnapshotCodec, value.RoomSchema, value.AdmissionPolicy,
                value.CharacterPolicy, value.SettingsSchema, value.CheckpointSchema, value.WalletSchema, value.Mode })
                if (string.IsNullOrWhiteSpace(field)) return false;
            var names = new HashSet<string>(StringComparer.Ordinal);
            foreach (var name in value.RequiredCapabilities)
                if (string.IsNullOrWhiteSpace(name) || !names.Add(name)) return false;
            return true;
        }
    }
}
