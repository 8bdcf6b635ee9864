/*
 * An immutable link from one product code to a target product, identified by both its Guid and its
 * code. The link also carries a linking status.
 */
using System;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.ValueObjects
{
    public class CustomerAccountType : ValueObject<CustomerAccountType>
    {
        public CustomerAccountType(int productCode, Guid targetProductId, int targetProductCode, CustomerAccountTypeLinkingStatus linkingStatus)
        {
            ProductCode = productCode;
            TargetProductId = targetProductId;
            TargetProductCode = targetProductCode;
            // The enum is stored as its integer value, so LinkingStatus reads back a number and
            // must be cast back to compare with named members.
            LinkingStatus = (int)linkingStatus;
        }

        protected CustomerAccountType()
        {
        }

        public int ProductCode { get; private set; }

        public Guid TargetProductId { get; private set; }

        public int TargetProductCode { get; private set; }

        public int LinkingStatus { get; private set; }
    }
}
