/*
 * Declares the service contract for refund batches and the entries inside them. It covers
 * maintaining and approving a batch, maintaining and posting its entries, and finding batches or
 * entries as full lists or as pages. A batch is addressed by its own Guid, and so is each entry.
 * Audit and authorization options and status filters are passed as plain ints, and every member
 * takes a ServiceHeader last.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IRefundBatchAppService
    {
        RefundBatchDTO AddNewRefundBatch(RefundBatchDTO refundBatchDTO, ServiceHeader serviceHeader);
        bool UpdateRefundBatch(RefundBatchDTO refundBatchDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Auditing and authorizing a batch each take their own option int and report their outcome
        /// only as a bool, so callers reload the batch if they need its new state.
        /// </summary>
        bool AuditRefundBatch(RefundBatchDTO refundBatchDTO, int batchAuditOption, ServiceHeader serviceHeader);
        bool AuthorizeRefundBatch(RefundBatchDTO refundBatchDTO, int batchAuthOption, ServiceHeader serviceHeader);
       
        RefundBatchEntryDTO AddNewRefundBatchEntry(RefundBatchEntryDTO refundBatchEntryDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Entries can be removed by passing the entry DTOs themselves or, in the overload below,
        /// by a batch Guid alone.
        /// </summary>
        bool RemoveRefundBatchEntries(List<RefundBatchEntryDTO> refundBatchEntryDTOs, ServiceHeader serviceHeader);
        bool RemoveRefundBatchEntries(Guid refundBatchId, ServiceHeader serviceHeader);
        bool UpdateRefundBatchEntry(RefundBatchEntryDTO refundBatchEntryDTO, ServiceHeader serviceHeader);
        bool UpdateRefundBatchEntries(Guid refundBatchEntryId, List<RefundBatchEntryDTO> refundBatchEntries, ServiceHeader serviceHeader);
        /// <summary>
        /// Posting needs a module navigation item code along with the entry id, while
        /// UnPostRefundBatchEntry below takes the entry id only.
        /// </summary>
        bool PostRefundBatchEntry(Guid refundBatchEntryId, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        bool UnPostRefundBatchEntry(Guid refundBatchEntryId, ServiceHeader serviceHeader);

        List<RefundBatchDTO> FindRefundBatches(ServiceHeader serviceHeader);
        PageCollectionInfo<RefundBatchDTO> FindRefundBatches(int status, DateTime startDate, DateTime endDate,
            string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<RefundBatchDTO> FindRefundBatches(int status, Guid branchId, DateTime startDate, DateTime endDate,
            string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        RefundBatchDTO FindRefundBatch(Guid refundBatchId, ServiceHeader serviceHeader);
        /// <summary>
        /// Has the same input and result type as FindRefundBatch above, so the two differ only in
        /// name.
        /// </summary>
        RefundBatchDTO FindCachedRefundBatch(Guid refundBatchId, ServiceHeader serviceHeader);

        RefundBatchEntryDTO FindRefundBatchEntry(Guid refundBatchEntryId, ServiceHeader serviceHeader);

        List<RefundBatchEntryDTO> FindRefundBatchEntries(Guid refundBatchId, ServiceHeader serviceHeader);
        PageCollectionInfo<RefundBatchEntryDTO> FindRefundBatchEntries(Guid refundBatchId, int status, string text, int customerFilter, int pageIndex, int pageSize,
            ServiceHeader serviceHeader);
        /// <summary>
        /// Takes no batch id and no page index. Entries are selected by a page size and a days cap
        /// instead.
        /// </summary>
        PageCollectionInfo<RefundBatchEntryDTO> FindQueableRefundBatchEntries(int pageSize, int daysCap,
           ServiceHeader serviceHeader);
        /// <summary>
        /// Given a batch id and a file name, returns BatchImportEntryWrapper items rather than
        /// RefundBatchEntryDTOs.
        /// </summary>
        List<BatchImportEntryWrapper> ParseRefundBatchImport(Guid refundBatchId, string fileName, ServiceHeader serviceHeader);


    }


}
