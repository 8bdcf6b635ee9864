/*
 * Creates a mapping with a new identity from a repayment mode id, an employer id and a loan
 * product id, each stored as given. Mappings are later found by their mode or by the employer and
 * product pair.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeMappingAgg
{
    public static class LoanRepaymentModeMappingFactory
    {
        public static LoanRepaymentModeMapping CreateLoanRepaymentModeMapping(Guid loanRepaymentModeId, Guid employerId, Guid loanProductId)
        {
            var loanRepaymentModeMapping = new LoanRepaymentModeMapping();

            loanRepaymentModeMapping.GenerateNewIdentity();

            loanRepaymentModeMapping.LoanRepaymentModeId = loanRepaymentModeId;

            loanRepaymentModeMapping.EmployerId = employerId;

            loanRepaymentModeMapping.LoanProductId = loanProductId;

            return loanRepaymentModeMapping;
        }
    }
}
