/*
 * Declares work on loan aging spools and their entries. It covers searching spools in a date range
 * with text and paging, and finding entries singly, by spool, or paged with status, text and
 * customer filters. It also covers spooling a new run and posting or unposting entries.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ILoanAgingSpoolAppService
    {
        PageCollectionInfo<LoanAgingSpoolDTO> FindLoanAgingSpools(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        LoanAgingSpoolEntryDTO FindLoanAgingSpoolEntry(Guid loanAgingSpoolEntryId, ServiceHeader serviceHeader);

        List<LoanAgingSpoolEntryDTO> FindLoanAgingSpoolEntries(Guid loanAgingSpoolId, ServiceHeader serviceHeader);

        PageCollectionInfo<LoanAgingSpoolEntryDTO> FindLoanAgingSpoolEntries(Guid loanAgingSpoolId, int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the other paged queries, this one takes a page size and a days cap but no page
        /// index or text.
        /// </summary>
        PageCollectionInfo<LoanAgingSpoolEntryDTO> FindQueableLoanAgingSpoolEntries(int pageSize, int daysCap, ServiceHeader serviceHeader);

        bool SpoolLoanAging(LoanAgingSpoolDTO loanAgingSpoolDTO, ServiceHeader serviceHeader);

        bool PostLoanAgingSpoolEntry(Guid loanAgingSpoolEntryId, ServiceHeader serviceHeader);

        bool UnPostLoanAgingSpoolEntry(Guid loanAgingSpoolEntryId, ServiceHeader serviceHeader);

        bool UnPostLoanAgingSpoolEntries(Guid loanAgingSpoolId, ServiceHeader serviceHeader);
    }
}
