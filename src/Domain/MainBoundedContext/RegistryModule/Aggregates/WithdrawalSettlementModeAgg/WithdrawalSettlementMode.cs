/*
 * Settlement mode configuration naming a consolidation investment product and a savings product,
 * with a description and two behaviour flags. IsDefault and IsLocked change only through the four
 * methods below, and each method sets one flag with no other checks.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementModeAgg
{
    public class WithdrawalSettlementMode : Entity
    {
        public Guid ConsolidationInvestmentProductId { get; set; }

        public virtual InvestmentProduct ConsolidationInvestmentProduct { get; set; }

        public Guid SavingsProductId { get; set; }

        public virtual SavingsProduct SavingsProduct { get; set; }

        public string Description { get; set; }

        public bool ChargeUnconsolidatedBalance { get; set; }

        public bool SuppressNettingOff { get; set; }

        public bool IsDefault { get; private set; }

        public bool IsLocked { get; private set; }

        /// <summary>
        /// This affects only this instance. Another mode keeps its IsDefault until ResetAsDefault
        /// is called on it, and DefaultWithdrawalSettlementMode matches every mode that has the
        /// flag set.
        /// </summary>
        public void SetAsDefault()
        {
            IsDefault = true;
        }

        public void ResetAsDefault()
        {
            IsDefault = false;
        }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
