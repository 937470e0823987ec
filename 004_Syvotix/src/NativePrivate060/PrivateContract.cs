/*
 * Holds fixed size limits, deadlines, endpoint paths and purpose strings for a native campaign
 * collect exchange and a lifetime revoke exchange.
 */
namespace Syvotix.NativePrivate060
{
    internal static class PrivateContract
    {
        public const int Schema = 1;
        /// <summary>
        /// The request, response and report caps are 8 KiB, 4 KiB and 16 KiB respectively.
        /// </summary>
        public const int RequestBytes = 8192;
        public const int ResponseBytes = 4096;
        public const int ReportBytes = 16384;
        public const int PendingRequests = 8;
        public const int PendingEvents = 64;
        /// <summary>
        /// 2000 ms is two seconds; the lifetime below is 120000 ms, or two minutes, and is held as
        /// a long.
        /// </summary>
        public const int ExchangeDeadlineMilliseconds = 2000;
        public const long MaximumOriginalLifetimeMilliseconds = 120000L;
        public const string PullPath = "/internal/economy060-campaign-collect-pull-v1";
        public const string AckPath = "/internal/economy060-campaign-collect-ack-v1";
        public const string NativePurpose = "syvotix-economy060-native-campaign-collect-v1";
        public const string ReportPurpose = "syvotix-economy060-manager-campaign-report-v1";
        public const string RevokeAckPath = "/internal/economy060-lifetime-revoke-ack-v1";
        public const string NativeRevokePurpose = "syvotix-economy060-native-lifetime-revoke-v1";
        public const string RevokeReceiptPurpose = "syvotix-economy060-manager-lifetime-revoke-receipt-v1";
        public const string CatalogKey = "upgrade-coins-v1";
    }
}
