/*
 * Holds credit and debit totals plus a count as settable properties.
 */
namespace Application.MainBoundedContext.Services
{
    public class GLAccountStatisticsBag
    {
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public int Count { get; set; }
    }
}
