using System;
using UnityEngine.Purchasing;

namespace Evtelio.Purchase.Event
{
    /// <summary>
    /// Data class with information if the
    /// <see cref="PurchaseManager"/> is initialized successfully.
    /// <para>
    /// It consists of a <see cref="InitializationFailureReason"/>
    /// which only exists if <see cref="InitializedEventArgs.Succeeded"/>
    /// is false.
    /// </para>
    /// </summary>
    public class InitializedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InitializedEventArgs"/> class.
        /// </summary>
        /// <param name="reason">The initialization failed reason.</param>
        public InitializedEventArgs(InitializationFailureReason? reason)
        {
            Succeeded = !reason.HasValue;
            Reason = reason;
        }

        /// <summary>
        /// Gets a value indicating whether the initialization succeeds.
        /// </summary>
        public bool Succeeded { get; private set; }

        /// <summary>
        /// Gets the initialization failure reason.
        /// <para>Only valid if <c>!<see cref="Succeeded"/></c> is <c>true</c>.</para>
        /// </summary>
        public InitializationFailureReason? Reason { get; private set; }
    }
}
