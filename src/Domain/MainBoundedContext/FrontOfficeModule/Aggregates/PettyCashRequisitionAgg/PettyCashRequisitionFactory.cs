/*
 * Creates a requisition from cashier id, amount, descriptions and reference and calls
 * GenerateNewIdentity; status, voucher number and the authorization and payment fields keep their
 * defaults, so Status starts at 0.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequisitionAgg
{
    public static class PettyCashRequisitionFactory
    {
        public static PettyCashRequisition CreatePettyCashRequisition(Guid pettyCashierId, decimal amount, string primaryDescription, string secondaryDescription, string reference)
        {
            var pettyCashRequisition = new PettyCashRequisition
            {
                PettyCashierId = pettyCashierId,
                Amount = amount,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference
            };

            pettyCashRequisition.GenerateNewIdentity();

            return pettyCashRequisition;
        }
    }
}
