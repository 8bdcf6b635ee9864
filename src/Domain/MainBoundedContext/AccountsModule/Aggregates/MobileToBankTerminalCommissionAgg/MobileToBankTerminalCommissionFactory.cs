/*
 * Creates a terminal-commission link from the two ids and gives it an identity; nothing here
 * checks for an existing pair, so two calls make two links.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalCommissionAgg
{
    public static class MobileToBankTerminalCommissionFactory
    {
        public static MobileToBankTerminalCommission CreateMobileToBankTerminalCommission(Guid mobileToBankTerminalId, Guid commissionId)
        {
            var mobileToBankTerminalCommission = new MobileToBankTerminalCommission { MobileToBankTerminalId = mobileToBankTerminalId, CommissionId = commissionId };

            mobileToBankTerminalCommission.GenerateNewIdentity();

            return mobileToBankTerminalCommission;
        }
    }
}
