using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Evtelio.Purchase.Event
{
    /// <summary>
    /// Data class with information if the products fetching 
    /// by <see cref="IPurchaseController.FetchAdditionalProducts(HashSet{ProductDefinition})"/> 
    /// succeeds.
    /// </summary>
    public class ProductsFetchedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductsFetchedEventArgs"/> class.
        /// If we successfully fetched products this constructor must be used.
        /// </summary>
        /// <param name="products">The fetched products.</param>
        public ProductsFetchedEventArgs(List<EvtelioProduct> products)
        {
            Succeeded = (products != null);
            Products = products;
            Reason = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductsFetchedEventArgs"/> class.
        /// If we fail fetching products <after calling <see cref="IPurchaseController.FetchAdditionalProducts(HashSet{ProductDefinition})"/>>
        /// this constructor must be used.
        /// </summary>
        /// <param name="reason">The fetching failure reason.</param>
        public ProductsFetchedEventArgs(InitializationFailureReason reason)
        {
            Succeeded = false;
            Products = null;
            Reason = reason;
        }

        /// <summary>
        /// Gets a value indicating whether the fetching succeeds.
        /// </summary>
        public bool Succeeded { get; private set; }

        /// <summary>
        /// Gets the fetching of products failed reason.
        /// <para>Only valid if <c>!<see cref="Succeeded"/></c> is <c>true</c>.</para>
        /// </summary>
        public InitializationFailureReason? Reason { get; private set; }

        /// <summary>
        /// Gets the successfully fetched products.
        /// <para>Only valid if <c><see cref="Succeeded"/></c> is <c>true</c>.</para>
        /// </summary>
        public List<EvtelioProduct> Products { get; private set; }
    }
}
