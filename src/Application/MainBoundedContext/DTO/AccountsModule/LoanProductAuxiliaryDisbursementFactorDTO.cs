/*
 * Holds disbursement settings for a loan product: a grace period, two prorated interest flags, and
 * a lower and upper disbursement day limit.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LoanProductAuxiliaryDisbursementFactorDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanProductId { get; set; }

        public int GracePeriod { get; set; }

        public bool CapitalizeProratedInterest { get; set; }

        public bool RecoverProratedInterestUpfront { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The day limits are ints with no range check here, so nothing in this class stops a lower
        /// limit above the upper one.
        /// </summary>
        public int DisbursementDayLowerLimit { get; set; }

        public int DisbursementDayUpperLimit { get; set; }
    }
}
