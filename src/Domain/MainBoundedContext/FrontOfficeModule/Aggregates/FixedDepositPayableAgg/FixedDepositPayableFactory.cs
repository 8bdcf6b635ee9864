/*
 * Creates a payable and calls GenerateNewIdentity on the still-empty object first, and only then
 * assigns the fixed deposit and customer account ids before returning it.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositPayableAgg
{
    public static class FixedDepositPayableFactory
    {
        public static FixedDepositPayable CreateFixedDepositPayable(Guid fixedDepositId, Guid customerAccountId)
        {
            var fixedDepositPayable = new FixedDepositPayable();

            fixedDepositPayable.GenerateNewIdentity();

            fixedDepositPayable.FixedDepositId = fixedDepositId;

            fixedDepositPayable.CustomerAccountId = customerAccountId;

            return fixedDepositPayable;
        }
    }
}
