/*
 * Links one income adjustment to a loan case with an amount, int-coded Type and description;
 * CustomerAccountId is nullable, so a factor need not name an account.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanAppraisalFactorDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanCaseId { get; set; }

        public Guid IncomeAdjustmentId { get; set; }

        public int Type { get; set; }

        public string Description { get; set; }

        public decimal Amount { get; set; }

        public Guid? CustomerAccountId { get; set; }
    }
}
