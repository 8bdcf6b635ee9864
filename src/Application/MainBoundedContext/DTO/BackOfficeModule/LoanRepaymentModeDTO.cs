/*
 * Carries one loan repayment mode as a flat record. Through BindingModelBase.ValidateAll, a null,
 * empty or whitespace Description is reported as an error.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanRepaymentModeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CreditTypeId { get; set; }

        [Required]
        public string Description { get; set; }

        /// <summary>
        /// StandingOrderTrigger is a plain int, and nothing here limits its range.
        /// </summary>
        public int StandingOrderTrigger { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
