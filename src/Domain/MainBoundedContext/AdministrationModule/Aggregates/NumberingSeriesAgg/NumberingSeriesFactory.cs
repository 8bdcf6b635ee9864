/*
 * Creates a NumberingSeries from all its settings and generates its identity. The next number
 * comes from the caller, not from firstNumber, and no ordering among the first, next and last
 * numbers is enforced.
 */
namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.NumberingSeriesAgg
{
    public static class NumberingSeriesFactory
    {
        public static NumberingSeries CreateNumberingSeries(string description, int firstNumber, int nextNumber, int lastNumber, int padding, string prefix, string suffix)
        {
            var numberingSeries = new NumberingSeries
            {
                Description = description,
                FirstNumber = firstNumber,
                NextNumber = nextNumber,
                LastNumber = lastNumber,
                Padding = padding,
                Prefix = prefix,
                Suffix = suffix,
            };

            numberingSeries.GenerateNewIdentity();

            return numberingSeries;
        }
    }
}
