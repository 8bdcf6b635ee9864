/*
 * Holds the minimum number of guarantors for a loan product together with the lower and upper
 * applied amount limits it is recorded against, plus creation details.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LoanProductAuxiliaryGuarantorFactorDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanProductId { get; set; }

        public int MinimumGuarantors { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public decimal AmountAppliedLowerLimit { get; set; }

        public decimal AmountAppliedUpperLimit { get; set; }
    }
}
