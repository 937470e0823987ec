using System;
using System.Threading.Tasks;

namespace Syvotix.Online {
    /// <summary>Observes an obsolete host/broker task only after the captured owner transition has drained without replacing the active host.</summary>
    public static class CampaignBrokerDrain060 {
        public static async Task Observe(Task pending) {
            if (pending == null) return;
            // Ends the obsolete task and swallows its failure, reading its exception so it never
            // goes unobserved; OutOfMemoryException still propagates.
            try { await pending.ConfigureAwait(false); }
            catch (Exception ex) when (!(ex is OutOfMemoryException)) { if (pending.IsFaulted) _ = pending.Exception; }
        }
    }
}
