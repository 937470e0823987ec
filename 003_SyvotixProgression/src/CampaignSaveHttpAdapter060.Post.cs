using System.Collections.Generic;
using System.Globalization;

namespace Syvotix.Progression
{
    public sealed partial class CampaignSaveHttpAdapter060
    {
        private static string Path(CampaignSaveKey key) { return Prefix + "/" + key.Campaign + "/" + key.Slot; }
        /// <summary>
        /// Sends the pending whole save to its slot after the receipt lookup found none. The body
        /// is the exact payload; the headers carry the operation id, the CAS base revision, the
        /// content, the wire format and the digest that the receipt must echo. The reply keeps the
        /// same serial and continues in PostReply.
        /// </summary>
        private void Post(long serial)
        {
            var pending = active.Pending;
            var headers = new Dictionary<string, string>
            {
                [CampaignSaveRawHttpGuard060.OperationHeader] = pending.Operation.ToString("D"),
                [CampaignSaveRawHttpGuard060.RevisionHeader] = pending.State.Revision.ToString(CultureInfo.InvariantCulture),
                [CampaignSaveRawHttpGuard060.ContentHeader] = content,
                [CampaignSaveRawHttpGuard060.FormatHeader] = wireFormat(pending.State),
                [CampaignSaveRawHttpGuard060.DigestHeader] = pending.State.Sha256
            };
            if (!Start(new CampaignSaveHttpRequest060("POST", Path(active.Key), pending.State.Payload, 16384, headers), serial, PostReply))
                Finish(new CampaignAccountExchangeReply(CampaignAccountExchangeOutcome.Offline, null, null));
        }
    }
}
