/*
 * Checks signed fighter entitlements with an HMAC-SHA256 key derived from a master secret.
 * NativeFighterHmac056 checks an envelope's key id and its signature over the raw payload bytes,
 * parses the payload, and accepts it only if Canonical reproduces the signed text exactly.
 * Entitlement then copies the fields and the signature into a NativeFighterEntitlement056. Verify
 * runs the same decode on an entitlement's embedded payload and requires each copied field to
 * equal the signed one, so an edited field fails.
 */
namespace Syvotix.Online
{
    using System;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Text;
    using UnityEngine;

    [Serializable]
    public sealed class NativeSignedFighter056
    {
        public string signedPayload;
        public string keyId;
        public string signature;
    }

    [Serializable]
    public sealed class NativePrebindFighter056
    {
        public int formatVersion;
        public string receiptId;
        public string ownerUserId;
        public string roomId;
        public uint generation;
        public string leaseId;
        public string configurationHash;
        public string contentVersion;
        public int localSlot;
        public int globalSeat;
        public string characterId;
        public long profileRevision;
        public string profileHash;
        public string provenance;
        public int damageRank;
        public int armorRank;
        public ulong authorityEpoch;
        public uint life;
        public long expiresAtUnixMilliseconds;
        /// <summary>
        /// Fields come in a fixed order with no whitespace, and formatVersion is always written as
        /// 1 and life as 0. Strings are placed between quotes as they are, so for receiptId r1 the
        /// output holds "receiptId":"r1".
        /// </summary>
        public string Canonical()
        {
            string Q(string s) { return "\"" + s + "\""; }
            return "{\"formatVersion\":1,\"receiptId\":" + Q(receiptId) + ",\"ownerUserId\":" + Q(ownerUserId) +
",\"roomId\":" + Q(roomId) +
",\"generation\":" + generation.ToString() + ",\"leaseId\":" + Q(leaseId) +
",\"configurationHash\":" + Q(configurationHash) +
",\"contentVersion\":" + Q(contentVersion) +
",\"localSlot\":" + localSlot.ToString() +
",\"globalSeat\":" + globalSeat.ToString() +
",\"characterId\":" + Q(characterId) + ",\"profileRevision\":" + profileRevision.ToString() +
",\"profileHash\":" + Q(profileHash) +
",\"provenance\":" + Q(provenance) +
",\"damageRank\":" + damageRank.ToString() + ",\"armorRank\":" + armorRank.ToString() +
",\"authorityEpoch\":" + authorityEpoch.ToString() + ",\"life\":0,\"expiresAtUnixMilliseconds\":" + expiresAtUnixMilliseconds.ToString() + "}";
        }
        /// <summary>
        /// Expiry becomes an ISO 8601 round-trip string in invariant culture, and the key id,
        /// signature and payload come from e, so Verify can recheck them later.
        /// </summary>
        public NativeFighterEntitlement056 Entitlement(NativeSignedFighter056 e)
        {
            return new NativeFighterEntitlement056 {
            receiptId = receiptId,
            ownerUserId = ownerUserId,
            roomId = roomId,
            leaseId = leaseId,
            configurationHash = configurationHash,
            contentVersion = contentVersion,
            characterId = characterId,
            profileHash = profileHash,
            provenance = provenance,
            generation = generation,
            life = life,
            localSlot = localSlot,
            globalSeat = globalSeat,
            damageRank = damageRank,
            armorRank = armorRank,
            profileRevision = profileRevision,
            authorityEpoch = authorityEpoch,
            expiresAt = DateTimeOffset.FromUnixTimeMilliseconds(expiresAtUnixMilliseconds)
                .ToString("O", CultureInfo.InvariantCulture),
            signatureKeyId = e.keyId,
            signature = e.signature,
            signedPayload = e.signedPayload };
        }
    }

    public sealed class NativeFighterHmac056 : IOwnerFighterEntitlementVerifier056
    {
        private const string KeyId = "internal-hmac056-v1";
        private const string Purpose = "Syvotix.Rooms056.AcceptedFighter.v1";
        private readonly byte[] derived;
        /// <summary>
        /// The stored key is HMAC-SHA256 of the fixed purpose string keyed by the UTF-8 master, so
        /// the master itself is not kept; a master shorter than 32 characters is refused.
        /// </summary>
        public NativeFighterHmac056(string master)
        {
            if (master == null || master.Length < 32) throw new ArgumentException("Private master key unavailable");
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(master)))
                derived = hmac.ComputeHash(Encoding.UTF8.GetBytes(Purpose));
        }
        /// <summary>
        /// The key id must equal the constant and the signature must pass
        /// TrustedRoomConfiguration.Hash before any hex is parsed. A payload that fails strict
        /// UTF-8 encoding or falls outside 1 to 2048 bytes is rejected.
        /// </summary>
        public bool VerifyRaw(NativeSignedFighter056 envelope)
        {
            if (envelope == null || envelope.keyId != KeyId || !TrustedRoomConfiguration.Hash(envelope.signature) ||
                envelope.signedPayload == null) return false;
            byte[] raw;
            try { raw = new UTF8Encoding(false, true).GetBytes(envelope.signedPayload); }
            catch (EncoderFallbackException) { return false; }
            if (raw.Length < 1 || raw.Length > 2048) return false;
            byte[] expected;
            using (HMACSHA256 hmac = new HMACSHA256(derived)) expected = hmac.ComputeHash(raw);
            int diff = 0;
            // The first 64 characters of the signature are read as 32 hex bytes. Each difference
            // is OR-ed in with no early exit, so the loop runs all 32 steps whatever the mismatch
            // position.
            for (int i = 0; i < 32; i++)
            {
                byte actual = Convert.ToByte(envelope.signature.Substring(i * 2, 2), 16);
                diff |= expected[i] ^ actual;
            }
            return diff == 0;
        }
        public bool TryDecode(NativeSignedFighter056 envelope, out NativeFighterEntitlement056 result)
        {
            result = null;
            if (!VerifyRaw(envelope)) return false;
            try
            {
                NativePrebindFighter056 payload = JsonUtility.FromJson<NativePrebindFighter056>(envelope.signedPayload);
                // An expiry of 0 or less, or above 253402300799999, is refused before conversion.
                // The canonical comparison rejects reordered fields, added whitespace and extra
                // properties.
                if (payload == null || payload.formatVersion != 1 || payload.life != 0 ||
                    payload.expiresAtUnixMilliseconds <= 0 || payload.expiresAtUnixMilliseconds > 253402300799999L ||
                    payload.Canonical() != envelope.signedPayload) return false;
                result = payload.Entitlement(envelope);
                return true;
            }
            catch (Exception e) when (!(e is OutOfMemoryException)) { return false; }
        }
        public bool Verify(NativeFighterEntitlement056 x)
        {
            NativeFighterEntitlement056 inner;
            // Rebuilds the envelope from the entitlement's own payload, key id and signature, then
            // compares expiresAt as the string that Entitlement produced.
            if (x == null || !TryDecode(new NativeSignedFighter056 { signedPayload = x.signedPayload,
            keyId = x.signatureKeyId, signature = x.signature }, out inner)) return false;
            return inner.receiptId == x.receiptId && inner.ownerUserId == x.ownerUserId &&
            inner.roomId == x.roomId && inner.leaseId == x.leaseId &&
            inner.configurationHash == x.configurationHash && inner.contentVersion == x.contentVersion &&
            inner.characterId == x.characterId && inner.profileHash == x.profileHash && inner.provenance == x.provenance &&
            inner.generation == x.generation && inner.life == x.life && inner.localSlot == x.localSlot &&
            inner.globalSeat == x.globalSeat && inner.damageRank == x.damageRank && inner.armorRank == x.armorRank &&
            inner.profileRevision == x.profileRevision && inner.authorityEpoch == x.authorityEpoch &&
            inner.expiresAt == x.expiresAt;
        }
    }

    [Serializable]
    public sealed class NativeRoomCard056
    {
        public int card;
        public string role;
        /// <summary>
        /// A new card starts at -1, not slot 0.
        /// </summary>
        public int localSlot = -1;
        public string requiredHero;
    }
}
