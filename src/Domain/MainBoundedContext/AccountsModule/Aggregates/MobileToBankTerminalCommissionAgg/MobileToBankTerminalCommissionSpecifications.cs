/*
 * Selects every commission link of one terminal by its id, which lists the commissions attached to
 * that terminal.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalCommissionAgg
{
    public static class MobileToBankTerminalCommissionSpecifications
    {
        public static Specification<MobileToBankTerminalCommission> MobileToBankTerminalCommissionWithMobileToBankTerminalId(Guid mobileToBankTerminalId)
        {
            return new DirectSpecification<MobileToBankTerminalCommission>(c => c.MobileToBankTerminalId == mobileToBankTerminalId);
        }
    }
}
