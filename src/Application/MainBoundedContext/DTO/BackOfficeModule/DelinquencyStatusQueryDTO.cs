/*
 * Records one delinquency status lookup. It holds the identity and loan amount queried, byte type
 * and status codes, the third party's transaction id, API code and raw responses, and the
 * delinquency code and summary, plus who created it and when.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class DelinquencyStatusQueryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public byte Type { get; set; }

        public byte IdentityType { get; set; }

        public string IdentityNumber { get; set; }

        public decimal LoanAmount { get; set; }

        public byte Status { get; set; }

        public string TransactionId { get; set; }

        public bool HasError { get; set; }

        public string APICode { get; set; }

        public string APICodeDescription { get; set; }

        public string ThirdPartyResponse { get; set; }

        public string ThirdPartyWalletResponse { get; set; }

        public string DelinquencyCode { get; set; }

        public string DelinquencySummary { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
