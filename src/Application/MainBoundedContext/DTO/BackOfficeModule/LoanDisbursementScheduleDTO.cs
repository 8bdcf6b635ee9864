/*
 * One scheduled amount with description under a disbursement queue entry, linked by
 * LoanDisbursementQueueId.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanDisbursementScheduleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanDisbursementQueueId { get; set; }

        public string Description { get; set; }

        public decimal Amount { get; set; }
    }
}
