/*
 * Saves journals and carry-forwards first, through the base BulkSave. Only if that save reported
 * rows does it open a second scope, add every fiscal count from the non-null lists, and add that
 * save's row count to the result before calling the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountCarryForwardAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FiscalCountAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.Services
{
    /// <summary>
    /// The posting of cash movements: once their journals are written, the fiscal counts of the cash moved are kept.
    /// </summary>
    public partial class JournalEntryPostingService
    {
        public void BulkSave(ServiceHeader serviceHeader, Action<BulkCopyWrapper> callback, List<Journal> journals, List<CustomerAccountCarryForward> customerAccountCarryForwards, params List<FiscalCount>[] fiscalCounts)
        {
            // This binds to the four-argument BulkSave, not to itself, because C# prefers a
            // candidate that applies without expanding params.
            BulkSave(serviceHeader, result =>
            {
                if (result.RowCount > 0)
                {
                    using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
                    {
                        fiscalCounts.Where(x => x != null).SelectMany(x => x).ToList().ForEach(fiscalCount => _fiscalCountRepository.Add(fiscalCount, serviceHeader));

                        // For example, 6 journal rows and 2 fiscal count rows report 8. An
                        // exception here is not caught, so it reaches the caller and the callback
                        // is never called.
                        result.RowCount += scope.SaveChanges(serviceHeader);
                    }
                }

                if (callback != null)
                    callback(result);
            }, journals, customerAccountCarryForwards);
        }
    }
}
