/*
 * Describes a mobile loan offer tied to one loan product, with the product's description, section
 * and category copied flat. It also holds its own short code, term in months and annual percentage
 * rate.
 */
using System;

namespace Application.MainBoundedContext.DTO.AlternateChannelsModule
{
    public class MobileLoanDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanProductId { get; set; }

        public string LoanProductDescription { get; set; }

        public int LoanProductLoanRegistrationLoanProductSection { get; set; }

        public int LoanProductLoanRegistrationLoanProductCategory { get; set; }

        /// <summary>
        /// Nullable, so no disbursement mode need be set.
        /// </summary>
        public Guid? LoanDisbursementModeId { get; set; }

        public short Code { get; set; }

        public string Description { get; set; }

        public int TermInMonths { get; set; }

        public decimal AnnualPercentageRate { get; set; }

        public bool DeployToAlternateChannelAccount { get; set; }

        public bool IsLocked { get; set; }
    }
}
