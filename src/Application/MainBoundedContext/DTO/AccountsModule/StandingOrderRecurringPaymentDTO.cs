/*
 * Holds one row of a payment schedule, with its balances and the payment split into interest and
 * principal.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class StandingOrderRecurringPaymentDTO : BindingModelBase
    {
        public int Period { get; set; }

        public DateTime DueDate { get; set; }

        public decimal StartingBalance { get; set; }

        public decimal Payment { get; set; }

        public decimal InterestPayment { get; set; }

        public decimal PrincipalPayment { get; set; }

        /// <summary>
        /// Nothing here ties the fields together. For example, a consistent row with
        /// StartingBalance 1000 and PrincipalPayment 90 ends at 910.
        /// </summary>
        public decimal EndingBalance { get; set; }
    }
}
