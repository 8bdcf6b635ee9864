/*
 * Declares the application-service contract for bank reconciliation. Periods are created, updated
 * and closed, and within a period, entries and discrepancies are added, bulk-updated and queried.
 * Each operation takes a ServiceHeader as its last required argument, and entries and
 * discrepancies are looked up by their period's Guid. Adds of periods return the stored DTO, other
 * writes return a bool, and reads return either a full List or a PageCollectionInfo page.
 */
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IBankReconciliationPeriodAppService
    {
        BankReconciliationPeriodDTO AddNewBankReconciliationPeriod(BankReconciliationPeriodDTO bankReconciliationPeriodDTO, ServiceHeader serviceHeader);

        bool UpdateBankReconciliationPeriod(BankReconciliationPeriodDTO bankReconciliationPeriodDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Besides the period DTO, closing takes two plain int codes, an authorisation option and a
        /// navigation item code, whose allowed values this contract does not constrain.
        /// </summary>
        bool CloseBankReconciliationPeriod(BankReconciliationPeriodDTO bankReconciliationPeriodDTO, int bankReconciliationPeriodAuthOption, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        bool AddNewBankReconciliationEntry(BankReconciliationEntryDTO bankReconciliationEntryDTO, ServiceHeader serviceHeader);

        bool UpdateBankReconciliationEntries(List<BankReconciliationEntryDTO> bankReconciliationEntryDTOs, int bankReconciliationEntryStatus, ServiceHeader serviceHeader);

        bool AddNewBankReconciliationDiscrepancy(BankReconciliationDiscrepancyDTO bankReconciliationDiscrepancyDTO, ServiceHeader serviceHeader);

        bool UpdateBankReconciliationDiscrepancies(List<BankReconciliationDiscrepancyDTO> bankReconciliationDiscrepancyDTOs, int bankReconciliationEntryStatus, ServiceHeader serviceHeader);

        List<BankReconciliationPeriodDTO> FindBankReconciliationPeriods(ServiceHeader serviceHeader);

        /// <summary>
        /// A call passing only serviceHeader binds to the one-argument overload above, because C#
        /// prefers the candidate that needs no omitted optional parameters. To reach this overload,
        /// a caller must pass at least updateDepth explicitly.
        /// </summary>
        List<BankReconciliationPeriodDTO> FindBankReconciliationPeriods(ServiceHeader serviceHeader, bool updateDepth = false, bool traverseTree = true);

        PageCollectionInfo<BankReconciliationPeriodDTO> FindBankReconciliationPeriods(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<BankReconciliationPeriodDTO> FindBankReconciliationPeriods(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        BankReconciliationPeriodDTO FindBankReconciliationPeriod(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader);

        List<BankReconciliationEntryDTO> FindUnreconciledBankReconciliationEntries(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader);

        PageCollectionInfo<BankReconciliationEntryDTO> FindBankReconciliationEntries(Guid bankReconciliationPeriodId, string text, int journalEntryFilter, int pageIndex, int pageSize, bool tallyDebitsCredits, ServiceHeader serviceHeader);

        List<BankReconciliationDiscrepancyDTO> FindBankReconciliationDiscrepancies(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader);

        List<BankReconciliationDiscrepancyDTO> FindUnreconciledBankReconciliationDiscrepancies(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader);
    }
}
