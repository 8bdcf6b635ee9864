/*
 * Selects every withholding link of one revenue tax by its id, which gives the levies attached to
 * that tax.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.RevenueWithholdingTaxAgg
{
    public static class RevenueWithholdingTaxSpecifications
    {
        public static Specification<RevenueWithholdingTax> RevenueWithholdingTaxWithRevenueTaxId(Guid revenueTaxId)
        {
            return new DirectSpecification<RevenueWithholdingTax>(t => t.RevenueTaxId == revenueTaxId);
        }
    }
}
