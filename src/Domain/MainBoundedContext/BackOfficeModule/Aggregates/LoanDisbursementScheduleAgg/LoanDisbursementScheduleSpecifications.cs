/*
 * Supplies the one filter that selects every schedule line belonging to a single disbursement
 * queue entry, matched by its queue id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementScheduleAgg
{
    public static class LoanDisbursementScheduleSpecifications
    {
        public static Specification<LoanDisbursementSchedule> LoanDisbursementScheduleWithLoanDisbursementQueueId(Guid loanDisbursementQueueId)
        {
            return new DirectSpecification<LoanDisbursementSchedule>(c => c.LoanDisbursementQueueId == loanDisbursementQueueId);
        }
    }
}
