/*
 * Declares the asynchronous operations on pay-to-FOSA events and their entries. An event can be
 * created alone or with an initial entry list, then updated, audited, reconciled, posted or
 * unposted, and its entries can be added, removed, replaced and queried. Every method returns a
 * Task and takes a ServiceHeader as its last argument. List queries come in unpaged and paged
 * forms; the paged forms take pageIndex and pageSize and return a PageCollectionInfo.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IPayToFosaEventAppService
    {
        Task<PayToFosaEventDTO> AddNewPayToFosaEventAsync(PayToFosaEventDTO payToFosaEventDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes the event and its entry DTOs in one call, whereas the overload above takes the
        /// event alone.
        /// </summary>
        Task<PayToFosaEventDTO> AddNewPayToFosaEventAsync(PayToFosaEventDTO payToFosaEventDTO, List<PayToFosaEventEntryDTO> payToFosaEventEntryDTOs, ServiceHeader serviceHeader);
        Task<Boolean> UpdatePayToFosaEventAsync(PayToFosaEventDTO payToFosaEventDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// requestAuthOption is a plain Int32; this contract does not fix which values it accepts.
        /// </summary>
        Task<Boolean> AuditPayToFosaEventReconciliationAsync(PayToFosaEventDTO payToFosaEventDTO, Int32 requestAuthOption, ServiceHeader serviceHeader);
        Task<Boolean> ReconcilePayToFosaEventAsync(PayToFosaEventDTO payToFosaEventDTO, ServiceHeader serviceHeader);

        Task<Boolean> UnPostPayToFosaEventAsync(Guid payToFosaEventId, ServiceHeader serviceHeader);
        Task<List<PayToFosaEventDTO>> FindPayToFosaEventsAsync(ServiceHeader serviceHeader);
        /// <summary>
        /// The three paged overloads differ only in their status filters (status alone, status with
        /// recordStatus, or neither); all share the date range, text and paging arguments.
        /// </summary>
        Task<PageCollectionInfo<PayToFosaEventDTO>> FindPayToFosaEventsAsync(Int32 status, DateTime startDate, DateTime endDate, String text,
                                                                                  Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<PayToFosaEventDTO>> FindPayToFosaEventsAsync(Int32 status, Int32 recordStatus,
                                                                                  DateTime startDate, DateTime endDate, String text,
                                                                                  Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<PayToFosaEventDTO>> FindPayToFosaEventsAsync(DateTime startDate, DateTime endDate, String text,
                                                                                  Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);
        Task<PayToFosaEventDTO> FindPayToFosaEventAsync(Guid payToFosaEventId, ServiceHeader serviceHeader);

        /// <summary>
        /// Posting is keyed by the event's Guid and also takes a moduleNavigationItemCode, which is
        /// passed through to the implementation.
        /// </summary>
        Task<Boolean> PostPayToFosaEventAsync(Guid payToFosaEventId, Int32 moduleNavigationItemCode, ServiceHeader serviceHeader);

        Task<PayToFosaEventEntryDTO> AddNewPayToFosaEventEntryAsync(PayToFosaEventEntryDTO payToFosaEventEntryDTO, ServiceHeader serviceHeader);

        Task<Boolean> RemovePayToFosaEventEntriesAsync(List<PayToFosaEventEntryDTO> payToFosaEventEntryDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// Applies the given entry collection to the event identified by payToFosaEventId.
        /// </summary>
        Task<Boolean> UpdatePayToFosaEventEntryCollectionAsync(Guid payToFosaEventId, List<PayToFosaEventEntryDTO> payToFosaEventEntryCollection, ServiceHeader serviceHeader);

        Task<List<PayToFosaEventEntryDTO>> FindPayToFosaEventEntriesByPayToFosaEventIdAsync(Guid payToFosaEventId, ServiceHeader serviceHeader);

        /// <summary>
        /// The paged entry lookup adds a status, a text filter and an Int32
        /// payToFosaEventEntryFilter to the event id.
        /// </summary>
        Task<PageCollectionInfo<PayToFosaEventEntryDTO>> FindPayToFosaEventEntriesByPayToFosaEventIdAsync(Guid payToFosaEventId, Int32 status, String text, 
                                                                                                     Int32 payToFosaEventEntryFilter,
                                                                                                     Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes pageSize and daysCap but no pageIndex, unlike the other paged queries, so a caller
        /// cannot ask this method for a later page.
        /// </summary>
        Task<PageCollectionInfo<PayToFosaEventDTO>> FindQueablePayToFosaEventsAsync(Int32 pageSize, Int32 daysCap, ServiceHeader serviceHeader);
    }
}
