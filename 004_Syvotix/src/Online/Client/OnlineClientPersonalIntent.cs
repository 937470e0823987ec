/*
 * Tracks a locally requested open, close or respawn until server state confirms it, resending the
 * command at most every 0.15 seconds.
 */
using Syvotix.World;
using UnityEngine;
namespace Syvotix.Online.Client {
    public sealed class OnlineClientPersonalIntent {
        bool? requestedOpen;bool respawnPending;double nextSend;
        /// <summary>
        /// Input is blocked as soon as opening is requested, before the server confirms it.
        /// </summary>
        public bool BlocksInput(bool serverOpen)=> (requestedOpen==true)|serverOpen; public bool Pending => requestedOpen.HasValue||respawnPending;
        /// <summary>
        /// The open request clears once the server matches it, and respawn clears once alive or no
        /// longer eligible.
        /// </summary>
        public void Observe(bool serverOpen,bool serverAlive,bool serverRespawnEligible){if(requestedOpen==serverOpen)requestedOpen=null;if(serverAlive||!serverRespawnEligible)respawnPending=false;}
        public void RequestOpen(bool open){requestedOpen=open;respawnPending=false;}
        public void Toggle(bool serverOpen)=>RequestOpen(!(requestedOpen??serverOpen));
        public bool RequestRespawn(bool serverOpen,bool serverAlive,bool serverRespawnEligible){if(!serverOpen||serverAlive||!serverRespawnEligible)return false;respawnPending=true;return true;}
        /// <summary>
        /// Respawn takes priority over open or close. A sent command stays pending and repeats
        /// every 0.15 seconds until Observe clears it, and NaN or infinite time sends nothing.
        /// </summary>
        public bool TryCommand(double now,bool serverOpen,bool serverAlive,bool serverRespawnEligible,out PersonalAction action){action=default;if(double.IsNaN(now)||double.IsInfinity(now)||now<nextSend)return false;Observe(serverOpen,serverAlive,serverRespawnEligible);if(respawnPending)action=PersonalAction.Respawn;else if(requestedOpen.HasValue)action=requestedOpen.Value?PersonalAction.Open:PersonalAction.Close;else return false;nextSend=now+.15;return true;}
        public void Reset(){requestedOpen=null;respawnPending=false;nextSend=0;}
    }
}
