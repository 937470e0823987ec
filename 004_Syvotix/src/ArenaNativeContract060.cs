/*
 * Records per-seat actor state for the arena and guards a bot's stamp behind a binding.
 * NativeBotBinding060 pairs a PrototypeActor with a BotStamp060 and the equipment owner id
 * captured at construction. Its Stamp getter hands out the stamp only while the binding is still
 * current.
 */
using System;
using System.Security.Cryptography;
using Syvotix.Bots060;
using Syvotix.Online;
using Syvotix.Progression;
using UnityEngine;
namespace Syvotix
{
    [Serializable]
    public sealed class ArenaNativeCapture060
    {
        public int GlobalSeat;
        public int LocalSlot;
        public int NativeId;
        public int Materials;
        public int Parts;
        public int PrimaryRemaining;
        public uint Life;
        public string ActorId;
        public ArenaControllerKind060 Controller;
        public Vector2 Position;
        public Vector2 Velocity;
        public float Health;
        public bool Alive;
        public bool BodyPresent;
    }
    public sealed class NativeBotBinding060
    {
        private readonly PrototypeActor actor;
        private readonly BotStamp060 stamp;
        private bool invalid;
        public readonly string EquipmentOwnerId;
        public BotStamp060 Stamp
        {
            get
            {
                // The binding counts as stale after Invalidate, once the actor is destroyed
                // (Unity's overloaded bool), or when the actor's EquipmentUserId no longer equals
                // the captured owner.
                if (invalid || !actor || actor.EquipmentUserId != EquipmentOwnerId) throw new InvalidOperationException("Native bot binding is stale");
                return stamp;
            }
        }
        internal NativeBotBinding060(PrototypeActor actual, string owner, BotStamp060 value)
        {
            actor = actual;
            EquipmentOwnerId = owner;
            stamp = value;
        }
        /// <summary>
        /// This is one-way, since no member clears the flag again.
        /// </summary>
        internal void Invalidate()
        {
            invalid = true;
        }
    }

}
