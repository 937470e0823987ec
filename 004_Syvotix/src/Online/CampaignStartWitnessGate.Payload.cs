using System.Globalization;
using System.Text;

namespace Syvotix.Online {
public sealed partial class CampaignStartWitnessGate060 {
    /// <summary>
    /// The grant's immutable identity as one canonical text: authorization, barrier epoch, roster
    /// hash, expiry and the frozen facts in order. A committed grant only validates again with
    /// this same text.
    /// </summary>
    static string Payload(CampaignStartGrant060 grant){
        var b=new StringBuilder();
        b.Append(grant.Authorization.ToString("D")).Append('|').Append(grant.BarrierEpoch.ToString(CultureInfo.InvariantCulture)).Append('|').Append(grant.RosterHash)
         .Append('|').Append(grant.ExpiresAt.UtcTicks.ToString(CultureInfo.InvariantCulture));
        foreach(var fact in grant.FrozenRoster)
            b.Append('|').Append(fact.Seat.ToString(CultureInfo.InvariantCulture)).Append(',').Append(fact.Role).Append(',').Append(fact.Receipt.ToString("D")).Append(',')
             .Append(fact.Connection.ToString(CultureInfo.InvariantCulture)).Append(',').Append(fact.AppliedIdentity);
        return b.ToString();
    }
}
}
