/*
 * Integration test for VoucherSetup's checksum. StartTest drops the first three characters of the
 * configured transaction string, turns the rest into a ticket id and generates the checksum for
 * it, all in the same frame. Preparation and the test both report finished at once, and
 * HasTestSucceeded compares the checksum string with ResultSet.
 */
using UnityEngine;

namespace Tests.Integration.Voucher
{
    public class GenerateCheckSumTest : BaseIntegrationTest
    {
        #region Editor members
        [SerializeField]
        private string TestTicketsSet = "EPV201702088001011ABCDEFGHIJ";

        [SerializeField]
        private string ResultSet = "81";
        #endregion

        #region Members
        private string Result = string.Empty;
        private string TicketID = string.Empty;
        #endregion

        #region Initialization
        /// <summary>
        /// Prepare phase.
        /// </summary>
        protected override void Prepare()
        {
            
        }

        /// <summary>
        /// Returns whether the preporation part is fully executed or not.
        /// </summary>
        /// <value><c>true</c> if preparation phase is finished, otherwise <c>false</c>.</value>
        protected override bool IsPreparationFinished()
        {
            return true;
        }
        #endregion

        #region BasicIntegrationTest implementation
        protected override void StartTest()
        {
            // Substring(3) drops the first three characters and throws if the string is shorter
            // than three characters.
            TicketID = VoucherSetup.GetTicketIdFormTransactionId(TestTicketsSet.Substring(3));
            Result = VoucherSetup.GenerateCheckSum(TicketID);
        }

        protected override bool IsTestFinished()
        {
            return true;
        }

        protected override bool HasTestSucceeded(out string reason)
        {
            // Only the empty string counts as having no checksum; a null Result falls through to
            // the mismatch message below.
            if (Result == string.Empty)
            {
                reason = "Dosn't get a check sum for the given ticketId.";
                return false;
            }

            // This is an exact ordinal comparison, so any difference in case, leading zeros or
            // whitespace counts as a mismatch.
            if (Result == ResultSet)
            {
                reason = string.Empty;
                return true;
            }

            reason = "Get checksum of '" + Result + "' but expected '" + ResultSet + "'";
            return false;
        }
        #endregion
    }
}
