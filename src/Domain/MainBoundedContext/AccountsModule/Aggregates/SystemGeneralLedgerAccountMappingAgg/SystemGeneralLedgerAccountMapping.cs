/*
 * Links an integer system general ledger account code to a chart-of-accounts entry. It holds both
 * the ChartOfAccountId key and the navigable ChartOfAccount.
 */
using System;
using Domain.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.SystemGeneralLedgerAccountMappingAgg
{
    public class SystemGeneralLedgerAccountMapping : Entity
    {
        public int SystemGeneralLedgerAccountCode { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }
    }
}
