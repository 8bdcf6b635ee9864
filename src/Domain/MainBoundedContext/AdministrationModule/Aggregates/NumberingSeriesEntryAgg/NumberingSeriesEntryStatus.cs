/*
 * Byte-backed states of a numbering series entry: free or allocated.
 */
namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.NumberingSeriesEntryAgg
{
    public enum NumberingSeriesEntryStatus : byte
    {
        Free = 0,
        Allocated = 1,
    }
}
