/*
 * Mirrors the direct debit request contract for log records. Every method is asynchronous. Add
 * returns the DTO and update returns a bool. Lookups come as a full list, a page, a date, text and
 * filter page, or one log by Guid.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IDirectDebitRequestLogAppService
    {
        Task<DirectDebitRequestLogDTO> AddNewDirectDebitRequestLogAsync(DirectDebitRequestLogDTO directDebitRequestLogDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateDirectDebitRequestLogAsync(DirectDebitRequestLogDTO directDebitRequestLogDTO, ServiceHeader serviceHeader);

        Task<List<DirectDebitRequestLogDTO>> FindDirectDebitRequestLogsAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<DirectDebitRequestLogDTO>> FindDirectDebitRequestLogsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the request search, this filtered page takes no status argument, only the date
        /// range, text and directDebitRequestLogFilter.
        /// </summary>
        Task<PageCollectionInfo<DirectDebitRequestLogDTO>> FindDirectDebitRequestLogsAsync(DateTime startDate, DateTime endDate, string text, int directDebitRequestLogFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<DirectDebitRequestLogDTO> FindDirectDebitRequestLogAsync(Guid directDebitRequestLogId, ServiceHeader serviceHeader);
    }
}
