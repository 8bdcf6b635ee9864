/*
 * Stores one delinquency status lookup: the identity and loan amount asked about, plus the status,
 * codes and raw responses recorded for it.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.DelinquencyStatusQueryAgg
{
    public class DelinquencyStatusQuery : Entity
    {
        public byte Type { get; set; }

        public byte IdentityType { get; set; }

        public string IdentityNumber { get; set; }

        public decimal LoanAmount { get; set; }

        /// <summary>
        /// The specifications compare this with CreditReferenceBureauQueryStatus values cast to
        /// byte.
        /// </summary>
        public byte Status { get; set; }

        public string TransactionId { get; set; }

        public bool HasError { get; set; }

        public string APICode { get; set; }

        public string APICodeDescription { get; set; }

        public string ThirdPartyResponse { get; set; }

        public string ThirdPartyWalletResponse { get; set; }

        public string DelinquencyCode { get; set; }

        public string DelinquencySummary { get; set; }
    }
}
