/*
 * Carries one computed dividend amount for a customer in a posting period, with who created it and
 * when.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class DividendComputationDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public decimal Amount { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
