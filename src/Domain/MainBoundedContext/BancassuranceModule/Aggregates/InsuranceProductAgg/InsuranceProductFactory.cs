/*
 * Creates an insurance product from its type, account and description, then generates its
 * identity. The product starts unlocked because IsLocked keeps its default.
 */
using System;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceProductAgg
{
    public static class InsuranceProductFactory
    {
        public static InsuranceProduct CreateInsuranceProduct(Guid insuranceTypeId, Guid chartOfAccountId, string description)
        {
            var insuranceProduct = new InsuranceProduct
            {
                InsuranceTypeId = insuranceTypeId,
                ChartOfAccountId = chartOfAccountId,
                Description = description
            };

            insuranceProduct.GenerateNewIdentity();

            return insuranceProduct;
        }
    }
}
