/*
 * Ties a loan product to a target loan product through an integer condition code with its
 * description, and a maximum eligible percentage held as double.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LoanProductAuxiliaryConditionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanProductId { get; set; }

        public int Condition { get; set; }

        public string ConditionDescription { get; set; }

        /// <summary>
        /// TargetLoanProductId is a non-nullable Guid, so an unset target reads Guid.Empty.
        /// </summary>
        public Guid TargetLoanProductId { get; set; }

        public string TargetLoanProductDescription { get; set; }

        public double MaximumEligiblePercentage { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
