/*
 * Holds one G/L account's closing balance with its id, code and name; it does not derive from
 * BindingModelBase.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class GeneralLegderAccountClosingBalance
    {
        public Guid ChartOfAccountId { get; set; }

        public int AccountCode { get; set; }

        public string AccountName { get; set; }

        public decimal Balance { get; set; }
    }
}
