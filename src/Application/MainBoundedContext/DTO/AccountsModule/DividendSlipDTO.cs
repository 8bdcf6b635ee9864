/*
 * One line of a dividend slip: the posting period's id and description, the amount and its
 * creation date; it does not derive from BindingModelBase.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class DividendSlipDTO
    {
        public Guid PostingPeriodId { get; set; }

        public string PostingPeriodDescription { get; set; }

        public decimal Amount { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
