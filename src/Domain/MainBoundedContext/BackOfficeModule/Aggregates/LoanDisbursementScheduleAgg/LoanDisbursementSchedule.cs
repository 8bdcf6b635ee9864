using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementScheduleAgg
{
    /// <summary>
    /// A part of a queued loan disbursement paid out on its own (for example by cheque).
    /// </summary>
    public class LoanDisbursementSchedule : Entity
    {
        public Guid LoanDisbursementQueueId { get; set; }

        public string Description { get; set; }

        public decimal Amount { get; set; }
    }
}
