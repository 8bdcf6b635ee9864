/*
 * Creates a link between a revenue tax and a levy from their ids and gives it an identity;
 * repeated calls for the same pair make separate links.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.RevenueWithholdingTaxAgg
{
    public static class RevenueWithholdingTaxFactory
    {
        public static RevenueWithholdingTax CreateRevenueWithholdingTax(Guid revenueTaxId, Guid levyId)
        {
            var revenueWithholdingTax = new RevenueWithholdingTax { RevenueTaxId = revenueTaxId, LevyId = levyId };

            revenueWithholdingTax.GenerateNewIdentity();

            return revenueWithholdingTax;
        }
    }
}
