/*
 * For a refund batch entry that credited an account, finds the standing orders that account funds
 * and measures each order's arrears. It then posts journals that move up to the account's
 * available balance to each beneficiary account. Arrears are paid in the order the standing orders
 * are returned, each taking what the running balance allows. All journals are bulk saved together
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    /// Recovers the arrears of the standing orders that a refunded account funds, from what the refund credited to it.
    /// </summary>
    public class RecurringBatchAppService : IRecurringBatchAppService
    {
        private readonly IStandingOrderAppService _standingOrderAppService;
        private readonly IAgingAnalysisAppService _agingAnalysisAppService;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        /// <summary>
        /// Builds each journal's double entry and saves all journals in one bulk operation.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;

        /// <summary>
        /// All five services are required; a null one throws ArgumentNullException.
        /// </summary>
        public RecurringBatchAppService(IStandingOrderAppService standingOrderAppService, IAgingAnalysisAppService agingAnalysisAppService,
            ICustomerAccountAppService customerAccountAppService, IPostingPeriodAppService postingPeriodAppService,
            IJournalEntryPostingService journalEntryPostingService)
        {
            if (standingOrderAppService == null)
                throw new ArgumentNullException("standingOrderAppService");

            if (agingAnalysisAppService == null)
                throw new ArgumentNullException("agingAnalysisAppService");

            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");

            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");

            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");

            _standingOrderAppService = standingOrderAppService;
            _agingAnalysisAppService = agingAnalysisAppService;
            _customerAccountAppService = customerAccountAppService;
            _postingPeriodAppService = postingPeriodAppService;
            _journalEntryPostingService = journalEntryPostingService;
        }

        public bool RecoverArrears(RefundBatchEntryDTO refundBatchEntryDTO, ServiceHeader serviceHeader)
        {
            // Stays false unless the bulk save reports at least one row.
            var result = false;

            // Without a credited account there is nothing to recover from.
            if (refundBatchEntryDTO == null || !refundBatchEntryDTO.CreditCustomerAccountId.HasValue)
                return result;

            var postingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);

            var benefactorCustomerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(refundBatchEntryDTO.CreditCustomerAccountId.Value, serviceHeader);

            var standingOrderDTOs = _standingOrderAppService.FindStandingOrdersByBenefactorCustomerAccountId(refundBatchEntryDTO.CreditCustomerAccountId.Value, serviceHeader);

            // A missing posting period, benefactor account or standing order list ends with false
            // and posts nothing.
            if (postingPeriodDTO == null || benefactorCustomerAccountDTO == null || standingOrderDTOs == null || !standingOrderDTOs.Any())
                return result;

            // AvailableBalance is read from this same DTO right after the call, so balances must
            // be fetched first.
            _customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { benefactorCustomerAccountDTO }, serviceHeader);

            // A local running balance that each recovery lowers, so the orders together never take
            // more than it started with.
            var availableBalance = benefactorCustomerAccountDTO.AvailableBalance;

            var journals = new List<Journal>();

            // Locked standing orders are skipped.
            foreach (var standingOrderDTO in standingOrderDTOs.Where(x => !x.IsLocked))
            {
                // The arrears position is evaluated as of now, and the next line reads
                // ScheduleDefaultedAmount from the DTO.
                _agingAnalysisAppService.EvaluateStandingOrderArrearsPosition(standingOrderDTO, DateTime.Now, serviceHeader, 0);

                // Each order takes the smaller of what is left and its defaulted amount. With
                // 1,000 available and defaults of 600 then 700, the first order takes 600, the
                // second takes 400, and later orders get 0.
                var amount = Math.Min(availableBalance, standingOrderDTO.ScheduleDefaultedAmount.GetValueOrDefault());

                // A null defaulted amount counts as zero, and once the balance runs out every
                // later order is skipped.
                if (amount <= 0m)
                    continue;

                var beneficiaryCustomerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(standingOrderDTO.BeneficiaryCustomerAccountId, serviceHeader);

                // An order whose beneficiary account can't be found is skipped without using any
                // of the balance.
                if (beneficiaryCustomerAccountDTO == null)
                    continue;

                // The journal is tied to the refund batch entry's id and reference, the current
                // posting period and the benefactor's branch.
                var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, benefactorCustomerAccountDTO.BranchId, refundBatchEntryDTO.Id, amount,
                    "Arrears Recovery", refundBatchEntryDTO.RefundBatchReference, refundBatchEntryDTO.Remarks, 0, (int)FinancialActivityCustomType.BatchedRefund, null, serviceHeader);

                // Entries are made against the target product chart of accounts of the beneficiary
                // and of the benefactor.
                _journalEntryPostingService.PerformDoubleEntry(journal, beneficiaryCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                    benefactorCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, beneficiaryCustomerAccountDTO, benefactorCustomerAccountDTO);

                journals.Add(journal);

                availableBalance -= amount;
            }

            // Journals are saved in bulk only when at least one was built. The result turns true
            // only if the callback sees a positive row count.
            if (journals.Any())
                _journalEntryPostingService.BulkSave(serviceHeader, bulkCopyWrapper => result = bulkCopyWrapper.RowCount > 0, journals);

            return result;
        }
    }
}
