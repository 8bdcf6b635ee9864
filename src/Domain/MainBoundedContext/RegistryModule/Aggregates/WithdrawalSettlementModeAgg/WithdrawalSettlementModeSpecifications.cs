/*
 * Filters for settlement modes: all modes, modes flagged as default, modes for one savings
 * product, and a case-insensitive description search.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementModeAgg
{
    public static class WithdrawalSettlementModeSpecifications
    {
        public static Specification<WithdrawalSettlementMode> DefaultSpec()
        {
            // The blank-text branch of WithdrawalSettlementModeFullText also returns this, so
            // changing it changes that search too.
            return new TrueSpecification<WithdrawalSettlementMode>();
        }

        public static Specification<WithdrawalSettlementMode> DefaultWithdrawalSettlementMode()
        {
            return new DirectSpecification<WithdrawalSettlementMode>(c => c.IsDefault);
        }

        public static Specification<WithdrawalSettlementMode> WithdrawalSettlementModeWithSavingsProductId(Guid savingsProductId)
        {
            return new DirectSpecification<WithdrawalSettlementMode>(c => c.SavingsProductId == savingsProductId);
        }

        public static Specification<WithdrawalSettlementMode> WithdrawalSettlementModeFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // For example, " Cash " becomes "cash" and matches a description of "Cash Payout".
            return new DirectSpecification<WithdrawalSettlementMode>(c => c.Description.ToLower().Contains(text));
        }
    }
}
