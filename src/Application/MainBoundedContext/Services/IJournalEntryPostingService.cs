/*
 * Declares the posting contract. PerformDoubleEntry and PerformSingleEntry add entries to a
 * journal, and BulkSave reports its outcome through a callback rather than a return value. A
 * lookup returns a system general ledger account mapping summary by its integer code.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountCarryForwardAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.Services
{
    /// <summary>
    /// Adds the entries of a journal (credits positive, debits negative) and saves journals in bulk.
    /// </summary>
    public partial interface IJournalEntryPostingService
    {
        /// <summary>
        /// The overloads differ in what each side carries: two customer account DTOs, two nullable
        /// ids, one customer account with a side flag, or a reference type and id per side.
        /// </summary>
        void PerformDoubleEntry(Journal journal, Guid creditChartOfAccountId, Guid debitChartOfAccountId, CustomerAccountDTO creditCustomerAccountDTO = null, CustomerAccountDTO debitCustomerAccountDTO = null, Guid? creditCostCenterId = null, Guid? debitCostCenterId = null, string remarks = null);

        void PerformDoubleEntry(Journal journal, Guid creditChartOfAccountId, Guid debitChartOfAccountId, Guid? creditId, Guid? debitId, string remarks);

        void PerformDoubleEntry(Journal journal, Guid creditChartOfAccountId, Guid debitChartOfAccountId, CustomerAccountDTO customerAccountDTO, int customerAccountSide, Guid? creditCostCenterId = null, Guid? debitCostCenterId = null, string remarks = null);

        void PerformDoubleEntry(Journal journal, Guid creditChartOfAccountId, Guid debitChartOfAccountId, int creditReferenceType, int debitReferenceType, Guid creditReferenceId, Guid debitReferenceId);

        void PerformSingleEntry(Journal journal, Guid chartOfAccountId, decimal amount, Guid? costCenterId = null, string remarks = null);

        void PerformSingleEntry(Journal journal, Guid chartOfAccountId, Guid customerAccountId, decimal amount, Guid? costCenterId = null, string remarks = null);

        /// <summary>
        /// customerAccountCarryForwards defaults to null, so a call with only a header, a callback
        /// and journals binds here; the fiscal count overload needs the carry-forward list to be
        /// passed.
        /// </summary>
        void BulkSave(ServiceHeader serviceHeader, Action<BulkCopyWrapper> callback, List<Journal> journals, List<CustomerAccountCarryForward> customerAccountCarryForwards = null);

        SystemGeneralLedgerAccountMappingSummaryDTO GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(int systemGeneralLedgerAccountCode, ServiceHeader serviceHeader);
    }
}
