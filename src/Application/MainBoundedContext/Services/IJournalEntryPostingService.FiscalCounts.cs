/*
 * Declares the BulkSave overload that takes any number of fiscal count lists through params; here
 * the carry-forward list has no default, unlike in the base overload.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountCarryForwardAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FiscalCountAgg;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.Services
{
    public partial interface IJournalEntryPostingService
    {
        void BulkSave(ServiceHeader serviceHeader, Action<BulkCopyWrapper> callback, List<Journal> journals, List<CustomerAccountCarryForward> customerAccountCarryForwards, params List<FiscalCount>[] fiscalCounts);
    }
}
