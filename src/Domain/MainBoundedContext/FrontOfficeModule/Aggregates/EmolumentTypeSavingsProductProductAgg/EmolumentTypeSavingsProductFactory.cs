/*
 * Creates the link between an emolument type and a savings product from the two ids and calls
 * GenerateNewIdentity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeSavingsProductProductAgg
{
    public static class EmolumentTypeSavingsProductFactory
    {
        public static EmolumentTypeSavingsProduct CreateEmolumentTypeSavingsProduct(Guid emolumentTypeId, Guid savingsProductId)
        {
            var emolumentTypeSavingsProduct = new EmolumentTypeSavingsProduct { EmolumentTypeId = emolumentTypeId, SavingsProductId = savingsProductId };

            emolumentTypeSavingsProduct.GenerateNewIdentity();

            return emolumentTypeSavingsProduct;
        }
    }
}
