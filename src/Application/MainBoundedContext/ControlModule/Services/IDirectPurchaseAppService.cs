/*
 * Declares the application-service contract for direct purchases and their line items, exchanged
 * as DTOs and keyed by Guid. Every member takes a ServiceHeader as its final argument, so callers
 * must carry one through each call. Purchase-level members cover create, update, lookup, filtered
 * paging, authorization and workflow start. Item-level members are addressed either by the item's
 * own id or by the parent purchase id.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public interface IDirectPurchaseAppService
    {
        Task<DirectPurchaseDTO> AddNewDirectPurchaseAsync(DirectPurchaseDTO directPurchaseDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateDirectPurchaseAsync(DirectPurchaseDTO directPurchaseDTO, ServiceHeader serviceHeader);
        Task<List<DirectPurchaseDTO>> FindDirectPurchasesAsync(ServiceHeader serviceHeader);
        Task<DirectPurchaseDTO> FindDirectPurchaseAsync(Guid directPurchaseId, ServiceHeader serviceHeader);
        /// <summary>
        /// Synchronous counterpart of FindDirectPurchaseAsync with the same arguments; it returns
        /// the DTO itself rather than a Task.
        /// </summary>
        DirectPurchaseDTO FindDirectPurchase(Guid directPurchaseId, ServiceHeader serviceHeader);      
        /// <summary>
        /// This overload of FindDirectPurchasesAsync is selected by its filter arguments: a record
        /// status as an int, a start and end date, search text, and a page index and size. Its
        /// results come back wrapped in PageCollectionInfo rather than as a plain List.
        /// </summary>
        Task<PageCollectionInfo<DirectPurchaseDTO>> FindDirectPurchasesAsync(int recordStatus, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<bool> AuthorizeDirectPurchaseAsync(Guid directPurchaseId, int approvalOption, ServiceHeader serviceHeader);
        Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader);

        Task<DirectPurchaseItemDTO> FindDirectPurchaseItemAsync(Guid directPurchaseItemId, ServiceHeader serviceHeader);
        Task<bool> UpdateDirectPurchaseItemAsync(DirectPurchaseItemDTO directPurchaseItemDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes the parent purchase id plus a list of items, unlike UpdateDirectPurchaseItemAsync,
        /// which takes a single item DTO.
        /// </summary>
        Task<bool> UpdateDirectPurchaseItemsAsync(Guid directPurchaseId, List<DirectPurchaseItemDTO> directPurchaseItems, ServiceHeader serviceHeader);              
        Task<PageCollectionInfo<DirectPurchaseItemDTO>> FindDirectPurchaseItemsAsync(Guid directPurchaseId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<List<DirectPurchaseItemDTO>> FindDirectPurchaseItemsAsync(Guid directPurchaseId, ServiceHeader serviceHeader);
        Task<List<DirectPurchaseItemDTO>> FindDirectPurchaseItemsAsync(ServiceHeader serviceHeader);
        Task<bool> RemoveDirectPurchaseItemsAsync(List<DirectPurchaseItemDTO> directPurchaseItems, ServiceHeader serviceHeader);
    }
}
