/*
 * One deduction line on a loan case: int-coded Category, description and decimal amount, with a
 * nullable customer account id.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanCaseDeductionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanCaseId { get; set; }

        public Guid? CustomerAccountId { get; set; }

        public int Category { get; set; }

        public string Description { get; set; }

        public decimal Amount { get; set; }
    }
}
