/*
 * Creates a revenue tax from its description, rate and rounding type, then gives it an identity;
 * the new tax starts unlocked.
 */
namespace Domain.MainBoundedContext.AccountsModule.Aggregates.RevenueTaxAgg
{
    public static class RevenueTaxFactory
    {
        public static RevenueTax CreateRevenueTax(string description, double taxRate, int roundingType)
        {
            var revenueTax = new RevenueTax { Description = description, TaxRate = taxRate, RoundingType = roundingType };

            revenueTax.GenerateNewIdentity();

            return revenueTax;
        }
    }
}
