/*
 * Describes one tariff line: an amount, a description and an int type, with its debit and credit
 * ledger accounts each given by id, code and name. The optional DynamicChargeDTO stays null unless
 * it is set.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class TariffWrapper
    {
        public decimal Amount { get; set; }

        public int CreditGLAccountCode { get; set; }

        public Guid CreditGLAccountId { get; set; }

        public string CreditGLAccountName { get; set; }

        public int DebitGLAccountCode { get; set; }

        public Guid DebitGLAccountId { get; set; }

        public string DebitGLAccountName { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public DynamicChargeDTO DynamicCharge { get; set; }
    }
}
