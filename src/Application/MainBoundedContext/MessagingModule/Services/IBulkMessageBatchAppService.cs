/*
 * Declares the synchronous contract for bulk message batches and their entries, plus group email
 * and text alerts, all passed as DTOs with a ServiceHeader. Batches and entries are written
 * through separate calls, and entries are added one at a time but removed as a list. Most write
 * operations report only a bool, so callers learn nothing beyond success or failure.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MessagingModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public interface IBulkMessageBatchAppService
    {
        BulkMessageBatchDTO AddNewBulkMessageBatch(BulkMessageBatchDTO bulkMessageBatchDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        /// <summary>
        /// The email and text alert methods mirror each other and differ only in the group DTO type
        /// they take.
        /// </summary>
        bool AddEmailAlertsWithHistory(GroupEmailAlertDTO groupEmailAlertDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        bool AddTextAlertsWithHistory(GroupTextAlertDTO groupTextAlertDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        /// <summary>
        /// Audit and authorize share one signature: the whole batch DTO plus an int batchAuthOption
        /// whose values the type does not constrain.
        /// </summary>
        bool AuditBulkMessageBatch(BulkMessageBatchDTO bulkMessageBatchDTO, int batchAuthOption, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        bool AuthorizeBulkMessageBatch(BulkMessageBatchDTO bulkMessageBatchDTO, int batchAuthOption, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        BulkMessageBatchEntryDTO AddNewBulkMessageBatchEntry(BulkMessageBatchEntryDTO bulkMessageBatchEntryDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        bool RemoveBulkMessageBatchEntries(List<BulkMessageBatchEntryDTO> bulkMessageBatchEntryDTOs, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        /// <summary>
        /// Batch search combines an int status, a DateTime range and free text before paging.
        /// </summary>
        PageCollectionInfo<BulkMessageBatchDTO> FindBulkMessageBatches(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        BulkMessageBatchDTO FindBulkMessageBatch(Guid bulkMessageBatchId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        BulkMessageBatchEntryDTO FindBulkMessageBatchEntry(Guid bulkMessageBatchEntryId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        /// <summary>
        /// This method has the same parameters and return type as FindBulkMessageBatch, so the two
        /// are told apart only by name.
        /// </summary>
        BulkMessageBatchDTO FindCachedBulkMessageBatch(Guid bulkMessageBatchId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        /// <summary>
        /// Entry search is scoped to one batch by its Guid and also takes an int customerFilter
        /// beside the text.
        /// </summary>
        PageCollectionInfo<BulkMessageBatchEntryDTO> FindBulkMessageBatchEntries(Guid bulkMessageBatchId, string text, int customerFilter, int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
    }
}
