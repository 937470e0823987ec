/*
 * Two immutable result records with internal constructors. Each reports whether successive stages
 * of a local successor restore or portal successor save were reached or matched, plus an error
 * string. The save outcome also carries the write kind and a payload digest.
 */
using Syvotix.Progression;

namespace Syvotix
{
    public sealed class OwnedLocalSuccessorRestoreOutcome060
    {
        public bool NativePreparationAttempted { get; }
        public bool NativeRestoreSucceeded { get; }
        public bool FinalSourceFenceMatched { get; }
        public string Error { get; }
        internal OwnedLocalSuccessorRestoreOutcome060(bool attempted, bool success,
            bool final, string error)
        {
            NativePreparationAttempted = attempted;
            NativeRestoreSucceeded = success;
            FinalSourceFenceMatched = final;
            Error = error;
        }
    }
    public sealed class PortalSuccessorSaveOutcome060
    {
        public bool SinkInvoked { get; }
        public bool SinkReportedCommitted { get; }
        public bool FinalContextMatched { get; }
        public PortalSuccessorLocalWriteKind060 Kind { get; }
        public string PayloadSha256 { get; }
        public string Error { get; }
        /// <summary>
        /// The parameter order differs from the property order. Kind comes last and digest comes
        /// before error, so callers must pass arguments positionally in this order.
        /// </summary>
        internal PortalSuccessorSaveOutcome060(bool invoked, bool committed, bool matched,
            string digest, string error, PortalSuccessorLocalWriteKind060 kind)
        {
            Kind = kind;
            SinkInvoked = invoked;
            SinkReportedCommitted = committed;
            FinalContextMatched = matched;
            PayloadSha256 = digest;
            Error = error;
        }
    }
}
