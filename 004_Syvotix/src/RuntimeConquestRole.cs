/*
 * Plain data tag giving an actor's session, faction, stable id and slot.
 */
using UnityEngine;

namespace Syvotix
{
    public sealed class RuntimeConquestRole : MonoBehaviour
    {
        public PrototypeGameSession Session;
        public ConquestFaction Faction;
        public string StableId;
        public int Slot = -1;
    }
}
