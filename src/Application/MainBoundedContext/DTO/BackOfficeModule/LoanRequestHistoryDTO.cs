/*
 * Records one status step of a loan request, with an optional Amount that stays null when the step
 * carries none.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanRequestHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanRequestId { get; set; }

        public int Status { get; set; }

        public string Description { get; set; }

        public decimal? Amount { get; set; }

        public string Remarks { get; set; }
    }
}
