using System;

namespace Evtelio.Purchase.Event
{
    /// <summary>
    /// Data class with information about an error occurring while 
    /// initializing <see cref="PurchaseManager"/>, product fetching 
    /// purchasing a product or restoring already purchased products.
    /// </summary>        
    public class PurchaseErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Defines the possible errors.
        /// </summary>
        public enum ErrorType
        {
            InitialzationIssue,
            PurchaseIssue,
            FetchProductsIssue,
            RestoreIssue
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PurchaseErrorEventArgs"/> class.
        /// </summary>
        /// <param name="error">The error type.</param>
        /// <param name="reason">The exact failure reason.</param>
        public PurchaseErrorEventArgs(ErrorType error, string reason)
        {
            Error = error;
            Reason = reason;
        }

        /// <summary>
        /// Gets error type.
        /// </summary>
        public ErrorType Error { get; private set; }

        /// <summary>
        /// Gets the failure reason.
        /// </summary>
        public string Reason { get; private set; }
    }
}
