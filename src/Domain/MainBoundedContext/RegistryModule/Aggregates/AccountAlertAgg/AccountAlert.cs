/*
 * Stores one customer's alert settings: type, decimal threshold, priority, text and email delivery
 * flags, and masking flags for transaction values and balances.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.AccountAlertAgg
{
    public class AccountAlert : Entity
    {
        public Guid CustomerId { get; set; }

        public int Type { get; set; }

        public decimal Threshold { get; set; }

        public int Priority { get; set; }

        public bool MaskTransactionValue { get; set; }

        public bool ReceiveTextAlert { get; set; }

        public bool ReceiveEmailAlert { get; set; }

        public bool MaskAccountBalance { get; set; }
    }
}
