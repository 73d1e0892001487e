using System;
using UnityEngine.Purchasing;

namespace Evtelio.Purchase.Event
{
    /// <summary>
    /// Data class with information if a product purchase succeeds.
    /// </summary>
    public class PurchaseCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PurchaseCompletedEventArgs"/> class.
        /// If we successfully purchase a product this constructor must be used.
        /// </summary>
        /// <param name="product">The purchased product.</param>
        /// <param name="transaction">The store transaction ID.</param>
        public PurchaseCompletedEventArgs(EvtelioProduct product, string transaction)
        {
            Succeeded = product != null;
            Product = product;
            TransactionId = transaction;
            Reason = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PurchaseCompletedEventArgs"/> class.
        /// If we failed purchasing a product this constructor must be used.
        /// </summary>
        /// <param name="product">The failed purchase product.</param>
        /// <param name="error">The purchase failure reason.</param>
        public PurchaseCompletedEventArgs(EvtelioProduct product, PurchaseFailureReason error)
        {
            Succeeded = false;
            Product = product;
            TransactionId = string.Empty;
            Reason = error;
        }

        /// <summary>
        /// Gets a value indicating whether the purchase succeeds.
        /// </summary>
        public bool Succeeded { get; private set; }

        /// <summary>
        /// Gets the purchased product.
        /// </summary>
        public EvtelioProduct Product { get; private set; }

        /// <summary>
        /// Gets the store transaction ID.
        /// <para>Only valid if <c><see cref="Succeeded"/></c> is <c>true</c>.</para>
        /// </summary>
        public string TransactionId { get; private set; }

        /// <summary>
        /// Gets the purchase failed reason.
        /// <para>Only valid if <c>!<see cref="Succeeded"/></c> is <c>true</c>.</para>
        /// </summary>
        public PurchaseFailureReason? Reason { get; private set; }
    }
}
