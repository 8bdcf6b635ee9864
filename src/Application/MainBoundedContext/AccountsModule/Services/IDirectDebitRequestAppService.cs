/*
 * Declares an asynchronous contract for direct debit requests, so every method returns a Task for
 * callers to await. Requests can be added or updated. Lookups come as an unpaged list, a plain
 * page, a filtered page, or a single request by Guid.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IDirectDebitRequestAppService
    {
        Task<DirectDebitRequestDTO> AddNewDirectDebitRequestAsync(DirectDebitRequestDTO directDebitRequestDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateDirectDebitRequestAsync(DirectDebitRequestDTO directDebitRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// The overload without paging parameters returns a List rather than a PageCollectionInfo.
        /// </summary>
        Task<List<DirectDebitRequestDTO>> FindDirectDebitRequestsAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<DirectDebitRequestDTO>> FindDirectDebitRequestsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// status is a byte here, unlike the int status in the spool entry search, and it combines
        /// with the date range, text and directDebitRequestFilter before paging.
        /// </summary>
        Task<PageCollectionInfo<DirectDebitRequestDTO>> FindDirectDebitRequestsAsync(byte status, DateTime startDate, DateTime endDate, string text, int directDebitRequestFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<DirectDebitRequestDTO> FindDirectDebitRequestAsync(Guid directDebitRequestId, ServiceHeader serviceHeader);
    }
}
