/*
 * Declares asynchronous operations for adding, updating, listing, paging and finding transaction
 * references, each returning a Task and taking a ServiceHeader last.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface ITransactionReferenceAppService
    {
        Task<TransactionReferenceDTO> AddNewTransactionReferenceAsync(TransactionReferenceDTO transactionReferenceDTO, ServiceHeader serviceHeader);

        Task<Boolean> UpdateTransactionReferenceAsync(TransactionReferenceDTO transactionReferenceDTO, ServiceHeader serviceHeader);

        Task<List<TransactionReferenceDTO>> FindTransactionReferencesAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// This is the only overload that filters and pages; pageIndex and pageSize select the
        /// slice returned in the PageCollectionInfo.
        /// </summary>
        Task<PageCollectionInfo<TransactionReferenceDTO>> FindTransactionReferencesAsync(String text,
                                                                                           Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<TransactionReferenceDTO> FindTransactionReferenceAsync(Guid transactionReferenceId, ServiceHeader serviceHeader);
    }
}
