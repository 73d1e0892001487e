using System;

namespace Evtelio.Purchase.Event
{
    /// <summary>
    /// Data class with information if the restoration 
    /// of already purchased products succeeds.
    /// </summary>
    public class RestoreProductsEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreProductsEventArgs"/> class.
        /// </summary>
        /// <param name="succeeded">true if the restore process succeeds, otherwise false</param>
        public RestoreProductsEventArgs(bool succeeded)
        {
            Succeeded = succeeded;
        }

        /// <summary>
        /// Gets a value indicating whether the restoration succeeds.
        /// </summary>
        public bool Succeeded { get; private set; }
    }
}
