/*
 * Declares the application-service contract for general ledgers and their entries. It covers
 * creating and updating a ledger; adding, replacing and removing entries; audit and authorization
 * steps; lookups in full or by page; parsing an import file; and posting or unposting a single
 * entry. Every member takes a ServiceHeader last, the per-call context that the services in this
 * module hand on to each repository call.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IGeneralLedgerAppService
    {
        /// <summary>
        /// Two overloads add a ledger. This one hands back a GeneralLedgerDTO, while the next also
        /// takes the entries and reports only success as a bool.
        /// </summary>
        GeneralLedgerDTO AddNewGeneralLedger(GeneralLedgerDTO generalLedgerDTO, ServiceHeader serviceHeader);

        bool AddNewGeneralLedger(GeneralLedgerDTO generalLedgerDTO, List<GeneralLedgerEntryDTO> generalLedgerEntryDTOs, ServiceHeader serviceHeader);

        bool UpdateGeneralLedger(GeneralLedgerDTO generalLedgerDTO, ServiceHeader serviceHeader);

        GeneralLedgerEntryDTO AddNewGeneralLedgerEntry(GeneralLedgerEntryDTO generalLedgerEntryDTO, ServiceHeader serviceHeader);

        bool RemoveGeneralLedgerEntries(List<GeneralLedgerEntryDTO> generalLedgerEntryDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// Audit and authorization both take an int generalLedgerAuthOption. Authorization also
        /// takes a moduleNavigationItemCode, the same kind of int that PostGeneralLedgerEntry and
        /// JournalAppService.ReverseJournals carry.
        /// </summary>
        bool AuditGeneralLedger(GeneralLedgerDTO generalLedgerDTO, int generalLedgerAuthOption, ServiceHeader serviceHeader);

        bool AuthorizeGeneralLedger(GeneralLedgerDTO generalLedgerDTO, int generalLedgerAuthOption, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the ledger's Guid separately from the list of entries, and reports the outcome
        /// only as a bool.
        /// </summary>
        bool UpdateGeneralLedgerEntries(Guid generalLedgerId, List<GeneralLedgerEntryDTO> generalLedgerEntries, ServiceHeader serviceHeader);

        List<GeneralLedgerDTO> FindGeneralLedgers(ServiceHeader serviceHeader);

        /// <summary>
        /// The FindGeneralLedgers overloads step from all ledgers, to a page by pageIndex and
        /// pageSize, to a page narrowed by date range and text, and finally by an int status as
        /// well.
        /// </summary>
        PageCollectionInfo<GeneralLedgerDTO> FindGeneralLedgers(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<GeneralLedgerDTO> FindGeneralLedgers(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<GeneralLedgerDTO> FindGeneralLedgers(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        GeneralLedgerDTO FindGeneralLedger(Guid generalLedgerId, ServiceHeader serviceHeader);

        /// <summary>
        /// In signature this mirrors FindGeneralLedger, the same way FindCachedInvestmentProduct
        /// mirrors FindInvestmentProduct in this module.
        /// </summary>
        GeneralLedgerDTO FindCachedGeneralLedger(Guid generalLedgerId, ServiceHeader serviceHeader);

        GeneralLedgerEntryDTO FindGeneralLedgerEntry(Guid generalLedgerEntryId, ServiceHeader serviceHeader);

        List<GeneralLedgerEntryDTO> FindGeneralLedgerEntriesByGeneralLedgerId(Guid generalLedgerId, ServiceHeader serviceHeader);

        PageCollectionInfo<GeneralLedgerEntryDTO> FindGeneralLedgerEntriesByGeneralLedgerId(Guid generalLedgerId, int status, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a pageSize and a daysCap but no pageIndex, unlike the other paged lookups here.
        /// </summary>
        PageCollectionInfo<GeneralLedgerEntryDTO> FindQueableGeneralLedgerEntries(int pageSize, int daysCap, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the target ledger's id and a file name and returns one BatchImportEntryWrapper per
        /// parsed item.
        /// </summary>
        List<BatchImportEntryWrapper> ParseGeneralLedgerImport(Guid generalLedgerId, string fileName, ServiceHeader serviceHeader);

        /// <summary>
        /// Posting takes a moduleNavigationItemCode, while UnPostGeneralLedgerEntry below needs
        /// only the entry id.
        /// </summary>
        bool PostGeneralLedgerEntry(Guid generalLedgerEntryId, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        bool UnPostGeneralLedgerEntry(Guid generalLedgerEntryId, ServiceHeader serviceHeader);
    }
}
