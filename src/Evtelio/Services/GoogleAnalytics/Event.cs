/*
 * Each public method maps one app action to a fixed category and action pair and sends it through
 * Log, which builds an EventHitBuilder hit. The label joins the store, item and transaction texts
 * with single spaces. The numeric value is the cancel reason, or 0. Log drops the event without an
 * error when EvtelioGame or its Analytics component is absent, so calls made before setup are lost
 * rather than failing.
 */
namespace Evtelio.Services.GoogleAnalytics
{
    /// <summary>
    /// The app's analytics events, sent through the game's GoogleAnalytics component.
    /// </summary>
    public static class Event
    {
        public static void AppReviewLikedButNoRating() { Log("AppReview", "LikedButNoRating", string.Empty, 0); }
        public static void AppReviewWithNoFeedback() { Log("AppReview", "NoFeedback", string.Empty, 0); }
        /// <summary>
        /// For example, store "GooglePlay", ticket "7" and reason 2 give the label "GooglePlay 7"
        /// with the value 2.
        /// </summary>
        public static void BuyTicketCanceled(string store, string ticket, int reason) { Log("BuyTicket", "Canceled", store + " " + ticket, reason); }
        public static void BuyTicketSucceeded(string store, string ticket, string transactionId) { Log("BuyTicket", "Succeeded", store + " " + ticket + " " + transactionId, 0); }
        public static void BuyVideoCanceled(string store, string video, int reason) { Log("BuyVideo", "Canceled", store + " " + video, reason); }
        public static void BuyVideoSucceeded(string store, string video) { Log("BuyVideo", "Succeeded", store + " " + video, 0); }
        public static void DeleteBoughtVoucher(string ticketId) { Log("Voucher", "Delete", ticketId, 0); }
        public static void GiftCodeClaimAccepted(string code) { Log("GiftCode", "Accepted", code, 0); }
        public static void GiftCodeClaimAlreadyClaimed(string code) { Log("GiftCode", "AlreadyClaimed", code, 0); }
        public static void GiftCodeClaimExpired(string code) { Log("GiftCode", "Expired", code, 0); }
        public static void GiftCodeClaimMissing(string code) { Log("GiftCode", "Missing", code, 0); }
        public static void PreloadAssetsFailed() { Log("LoadAssets", "Failed", string.Empty, 0); }
        public static void RestoreTransaction() { Log("Purchase", "Restore", string.Empty, 0); }

        private static void Log(string category, string action, string label, long value)
        {
            if (EvtelioGame.Instance == null || EvtelioGame.Instance.Analytics == null) {
                return;
            }

            // Category, action, label and value are set on one builder chain, which is then passed
            // to LogEvent as a single hit.
            EvtelioGame.Instance.Analytics.LogEvent(new EventHitBuilder()
                .SetEventCategory(category)
                .SetEventAction(action)
                .SetEventLabel(label)
                .SetEventValue(value));
        }
    }
}
