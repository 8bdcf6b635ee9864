/*
 * Carries a withdrawal settlement mode that names a consolidation investment product and a savings
 * product, each by id and code. It also carries a description and default and lock flags. Its
 * ChargeUnconsolidatedBalance and SuppressNettingOff flags reappear on batch entries under
 * WithdrawalNotificationWithdrawalSettlementMode-prefixed names.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class WithdrawalSettlementModeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid ConsolidationInvestmentProductId { get; set; }

        public int ConsolidationInvestmentProductCode { get; set; }

        public Guid SavingsProductId { get; set; }

        public int SavingsProductCode { get; set; }

        public bool SavingsProductPermitMultipleCustomerAccounts { get; set; }

        public string Description { get; set; }

        public bool ChargeUnconsolidatedBalance { get; set; }

        public bool SuppressNettingOff { get; set; }

        public bool IsDefault { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
