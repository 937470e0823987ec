/*
 * Serializes one normal-save capability entry, with its optional association, as compact JSON text
 * into a caller's StringBuilder. Fields are appended in a fixed order with no whitespace.
 */
using System.Globalization;
using System.Text;

namespace Syvotix
{
    internal static partial class NormalSaveCapabilityCodec060
    {
        /// <summary>
        /// Writes one capability entry in exactly the member order and spelling that Reader.Entry
        /// accepts, so a decoded reply re-encodes to the bytes it came from.
        /// </summary>
        private static void Write(StringBuilder b, NormalSaveEntry060 e)
        {
            b.Append("{\"id\":"); Q(b, e.Id); b.Append(",\"namespace\":"); Q(b, e.Namespace);
            b.Append(",\"format\":"); Q(b, e.Format);
            // Numbers use the invariant culture so the text never depends on the machine's locale.
            b.Append(",\"formatSchema\":").Append(e.Schema.ToString(CultureInfo.InvariantCulture));
            b.Append(",\"slots\":").Append(e.Slots.ToString(CultureInfo.InvariantCulture));
            b.Append(",\"maximumBytes\":").Append(e.MaximumBytes.ToString(CultureInfo.InvariantCulture));
            // Booleans are written as the JSON literals true and false.
            b.Append(",\"supported\":").Append(e.Supported ? "true" : "false");
            b.Append(",\"enabled\":").Append(e.Enabled ? "true" : "false");
            b.Append(",\"verified\":").Append(e.Verified ? "true" : "false");
            b.Append(",\"reason\":"); Q(b, e.Reason);
            b.Append(",\"association\":");
            NormalSaveAssociation060 a = e.Association;
            // A missing association is written as the JSON literal null rather than left out.
            if (a == null) b.Append("null");
            else
            {
                b.Append("{\"contentVersion\":"); Q(b, a.Content);
                b.Append(",\"sourceInventorySha256\":"); Q(b, a.Source);
                b.Append(",\"canonicalCatalogSha256\":"); Q(b, a.Catalog);
                b.Append(",\"ownerContractSha256\":"); Q(b, a.Owner);
                b.Append(",\"backendDeploymentSha256\":"); Q(b, a.Deployment);
                b.Append(",\"verificationEvidenceSha256\":"); Q(b, a.Evidence);
                b.Append(",\"revision\":").Append(a.Revision.ToString(CultureInfo.InvariantCulture));
                // Both timestamps are converted to UTC before formatting with Utc, so the offset
                // of the stored value does not change the text.
                b.Append(",\"observedAtUtc\":"); Q(b, a.Observed.UtcDateTime.ToString(Utc, CultureInfo.InvariantCulture));
                b.Append(",\"expiresAtUtc\":"); Q(b, a.Expires.UtcDateTime.ToString(Utc, CultureInfo.InvariantCulture));
                b.Append('}');
            }
            // Closes the entry object opened at its start.
            b.Append('}');
        }
    }
}
