/*
 * Integration test that checks VoucherSetup.GetTicketIdFormTransactionId. StartTest passes
 * everything from the 19th character of TicketNumber onward and keeps the result. HasTestSucceeded
 * then requires a non-empty id made only of digits and equal to ExpectedID.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Tests.Integration.Voucher
{
    public class GenerateNumbersTest : BaseIntegrationTest
    {
        #region Editor members
        [SerializeField]
        private string TicketNumber = "EPV201702088001011ABCDEFGHIJ";

        [SerializeField]
        private string ExpectedID = "5678901234";
        #endregion

        #region Members
        private string TicketID = string.Empty;
        /// <summary>
        /// Matches one or more ASCII digits from start to end, so an empty string would fail here
        /// as well.
        /// </summary>
        Regex regex = new Regex(@"^[0-9]+$");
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

        #region BasicIntegrationTest life cycle implementation
        protected override void StartTest()
        {
            // With the default 28-character TicketNumber, Substring(18) passes its last ten
            // characters; a string shorter than 18 characters makes Substring throw.
            TicketID = VoucherSetup.GetTicketIdFormTransactionId(TicketNumber.Substring(18));
        }

        protected override bool IsTestFinished()
        {
            return true;
        }

        protected override bool HasTestSucceeded(out string reason)
        {
            if (TicketID == string.Empty)
            {
                reason = "Dosn't get a check sum for the given ticketId.";
                return false;
            }

            // This is checked before the exact match, so a wrong id that contains other characters
            // gets its own reason.
            if(!regex.IsMatch(TicketID))
            {
                reason = "The ticketID dosen't have only numbers.";
                return false;
            }

            if (TicketID == ExpectedID)
            {
                reason = string.Empty;
                return true;
            }

            reason = "The ticketID '" + TicketID + "'contains no numbers but dosen't fit the expected '" + ExpectedID + "'";
            return false;
        }
        #endregion life cycle implementation
    }
}
