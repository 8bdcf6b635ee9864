/*
 * Builds a MembershipClassObligatoryProduct from the class id, the product code and the target
 * product id, then assigns its identity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassObligatoryProductAgg
{
    public static class MembershipClassObligatoryProductFactory
    {
        public static MembershipClassObligatoryProduct CreateMembershipClassProduct(Guid membershipClassId, int productCode, Guid targetProductId)
        {
            var membershipClassObligatoryProduct = new MembershipClassObligatoryProduct { MembershipClassId = membershipClassId, ProductCode = productCode, TargetProductId = targetProductId };

            membershipClassObligatoryProduct.GenerateNewIdentity();

            return membershipClassObligatoryProduct;
        }
    }
}
