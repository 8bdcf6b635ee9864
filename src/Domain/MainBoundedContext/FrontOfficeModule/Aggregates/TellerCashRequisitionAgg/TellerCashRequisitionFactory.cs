/*
 * Creates a teller cash requisition by setting its branch, teller, treasury, descriptions,
 * reference and denomination from the arguments, then generating its identity. Status, variance,
 * voucher number and the authorization and posting fields keep their default values.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TellerCashRequisitionAgg
{
    public static class TellerCashRequisitionFactory
    {
        public static TellerCashRequisition CreateTellerCashRequisition(Guid branchId, Guid tellerId, Guid treasuryId, string primaryDescription, string secondaryDescription,
            string reference, Denomination denomination)
        {
            var tellerCashRequisition = new TellerCashRequisition
            {
                BranchId = branchId,
                TellerId = tellerId,
                TreasuryId = treasuryId,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference,
                Denomination = denomination
            };

            // Identity generation comes last, after every supplied property is in place.
            tellerCashRequisition.GenerateNewIdentity();

            return tellerCashRequisition;
        }
    }
}
