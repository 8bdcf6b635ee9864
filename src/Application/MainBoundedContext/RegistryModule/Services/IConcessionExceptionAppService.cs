/*
 * Declares the asynchronous contract for concession exceptions and their entries. An exception can
 * be added or updated on its own or together with a list of entry DTOs. Entries can also be added
 * one at a time, removed as a list, or updated as a collection under a parent exception Guid.
 * Lookups cover all exceptions, a paged text search, a single exception by Guid, and entries by
 * parent exception or by customer.
 */
namespace Application.MainBoundedContext.RegistryModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.RegistryModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IConcessionExceptionAppService
    {
        Task<ConcessionExceptionDTO> AddNewConcessionExceptionAsync(ConcessionExceptionDTO concessionExceptionDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes the entry DTOs together with the exception DTO in one call, while the overload
        /// above takes no entries.
        /// </summary>
        Task<ConcessionExceptionDTO> AddNewConcessionExceptionAsync(ConcessionExceptionDTO concessionExceptionDTO, List<ConcessionExceptionEntryDTO> concessionExceptionEntryDTOs, ServiceHeader serviceHeader);

        Task<bool> UpdateConcessionExceptionAsync(ConcessionExceptionDTO concessionExceptionDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateConcessionExceptionAsync(ConcessionExceptionDTO concessionExceptionDTO, List<ConcessionExceptionEntryDTO> concessionExceptionEntryDTOs, ServiceHeader serviceHeader);

        Task<ConcessionExceptionEntryDTO> AddNewConcessionExceptionEntryAsync(ConcessionExceptionEntryDTO concessionExceptionEntryDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Reports one bool for the whole list rather than a result for each entry.
        /// </summary>
        Task<bool> RemoveConcessionExceptionEntriesAsync(List<ConcessionExceptionEntryDTO> concessionExceptionEntryDTOs, ServiceHeader serviceHeader);
        Task<bool> UpdateConcessionExceptionEntryCollectionAsync(Guid concessionExceptionId, List<ConcessionExceptionEntryDTO> concessionExceptionEntryCollection, ServiceHeader serviceHeader);

        Task<List<ConcessionExceptionDTO>> FindConcessionExceptionsAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<ConcessionExceptionDTO>> FindConcessionExceptionsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<ConcessionExceptionDTO> FindConcessionExceptionAsync(Guid concessionExceptionId, ServiceHeader serviceHeader);
        Task<List<ConcessionExceptionEntryDTO>> FindConcessionExceptionEntriesByConcessionExceptionIdAsync(Guid concessionExceptionId, ServiceHeader serviceHeader);
        /// <summary>
        /// Adds a text filter, an integer customerFilter and paging to the list overload above, and
        /// returns a PageCollectionInfo.
        /// </summary>
        Task<PageCollectionInfo<ConcessionExceptionEntryDTO>> FindConcessionExceptionEntriesByConcessionExceptionIdAsync(Guid concessionExceptionId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<List<ConcessionExceptionEntryDTO>> FindConcessionExceptionEntriesByCustomerIdAsync(Guid customerId, ServiceHeader serviceHeader);
        /// <summary>
        /// Unlike every other member here, it is synchronous and returns a plain list rather than a
        /// Task. It filters by both a customer Guid and a credit type Guid.
        /// </summary>
        List<ConcessionExceptionEntryDTO> FindConcessionExceptionEntriesByCustomerIdAndCreditTypeId(Guid customerId, Guid creditTypeId, ServiceHeader serviceHeader);
    }
}
