/*
 * Asynchronous contract for cheque truncation requests. Every member returns a Task, so callers
 * must await or otherwise observe it to get the added DTO, the update flag or the found results.
 * Requests are added, updated, listed in full or by page, and fetched singly by Guid.
 */
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IChequeTruncationRequestAppService
    {
        Task<ChequeTruncationRequestDTO> AddNewChequeTruncationRequestAsync(ChequeTruncationRequestDTO chequeTruncationRequestDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateChequeTruncationRequestAsync(ChequeTruncationRequestDTO chequeTruncationRequestDTO, ServiceHeader serviceHeader);

        Task<List<ChequeTruncationRequestDTO>> FindChequeTruncationRequestsAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<ChequeTruncationRequestDTO>> FindChequeTruncationRequestsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// The status filter here is a byte, not an int like the status filters of the other
        /// services, so int values need an explicit cast.
        /// </summary>
        Task<PageCollectionInfo<ChequeTruncationRequestDTO>> FindChequeTruncationRequestsAsync(byte status, DateTime startDate, DateTime endDate, string text, int chequeTruncationRequestFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<ChequeTruncationRequestDTO> FindChequeTruncationRequestAsync(Guid chequeTruncationRequestId, ServiceHeader serviceHeader);
    }
}
