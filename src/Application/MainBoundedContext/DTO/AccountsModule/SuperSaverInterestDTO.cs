/*
 * Pairs a customer account with its book balance and the interest payable on it, as a plain result
 * row.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class SuperSaverInterestDTO
    {
        public Guid CustomerAccountId { get; set; }

        public decimal BookBalance { get; set; }

        public decimal InterestPayable { get; set; }
    }
}
