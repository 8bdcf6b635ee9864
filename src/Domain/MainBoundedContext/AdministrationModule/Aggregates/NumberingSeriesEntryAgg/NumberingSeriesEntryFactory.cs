/*
 * Creates an entry for a series and sequential number with a new identity. Status keeps its
 * default of zero, the value of NumberingSeriesEntryStatus.Free. The reference and modification
 * fields stay unset.
 */
using System;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.NumberingSeriesEntryAgg
{
    public static class NumberingSeriesEntryFactory
    {
        public static NumberingSeriesEntry CreateNumberingSeriesEntry(Guid numberingSeriesId, int sequentialNumber)
        {
            var numberingSeriesEntry = new NumberingSeriesEntry
            {
                NumberingSeriesId = numberingSeriesId,
                SequentialNumber = sequentialNumber,
            };

            numberingSeriesEntry.GenerateNewIdentity();

            return numberingSeriesEntry;
        }
    }
}
