using System;
using System.Collections.Generic;

using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;

// ReSharper disable once CheckNamespace
namespace Application.MainBoundedContext.AccountsModule.Services
{
    /// <summary>
    /// Contract for accrued interest batches. A batch is created and updated, then audited and
    /// authorized. Its entries are posted or unposted one at a time by entry id, not as a whole
    /// batch. Posting needs a module navigation item code; unposting does not. The audit and
    /// authorization options are plain ints, so nothing in this contract rejects a value outside
    /// the documented range. customerFilter and status in the entry search are also plain ints.
    /// Every call carries a ServiceHeader. FindCachedAccruedInterestBatch takes exactly the same
    /// arguments as FindAccruedInterestBatch, so the caller chooses between them.
    /// FindQueableAccruedInterestBatchEntries takes a page size and a days cap but no page index,
    /// so a caller has no way to ask for a particular page. The batch searches, by contrast, take
    /// both pageIndex and pageSize.
    /// </summary>
    public interface IAccruedInterestBatchAppService
    {
        /// <summary>
        /// Adds a new AccruedInterestBatch.
        /// </summary>
        /// <param name="accruedInterestBatchDTO">The AccruedInterestBatch DTO.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>The AccruedInterestBatch DTO.</returns>
        AccruedInterestBatchDTO AddNewAccruedInterestBatch(AccruedInterestBatchDTO accruedInterestBatchDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Updates the AccruedInterestBatch.
        /// </summary>
        /// <param name="accruedInterestBatchDTO">The AccruedInterestBatch DTO.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns><c>true</c> if AccruedInterestBatch is updated successfully, otherwise <c>false</c>.</returns>
        bool UpdateAccruedInterestBatch(AccruedInterestBatchDTO accruedInterestBatchDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Audits the AccruedInterestBatch.
        /// </summary>
        /// <param name="accruedInterestBatchDTO">The AccruedInterestBatch DTO.</param>
        /// <param name="batchAuthOption">
        /// The AccruedInterestBatch approval status.
        /// Pending = 0
        /// Rejected = 1
        /// </param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns><c>true</c> if AccruedInterestBatch is audited successfully, otherwise <c>false</c>.</returns>
        bool AuditAccruedInterestBatch(AccruedInterestBatchDTO accruedInterestBatchDTO, int batchAuthOption, ServiceHeader serviceHeader);

        /// <summary>
        /// Authorizes the accrued interest batch.
        /// </summary>
        /// <param name="accruedInterestBatchDTO">The accrued interest batch DTO.</param>
        /// <param name="batchAuthOption">The batch authentication option.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns> <c>true</c> if accrued interest batch is authorised successfully, otherwise <c>false</c></returns>
        bool AuthorizeAccruedInterestBatch(AccruedInterestBatchDTO accruedInterestBatchDTO, int batchAuthOption, ServiceHeader serviceHeader);
        
        /// <summary>
        /// Removes the AccruedInterestBatchEntries.
        /// </summary>
        /// <param name="accruedInterestBatchEntryDTOs">The collection of AccruedInterestBatchEntryDTOs.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns><c>true</c> if the AccruedInterestBatchEntryDTOs are removed successfully, otherwise <c>false</c>.</returns>
        bool RemoveAccruedInterestBatchEntries(List<AccruedInterestBatchEntryDTO> accruedInterestBatchEntryDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// Posts the AccruedInterestBatchEntry.
        /// </summary>
        /// <param name="accruedInterestBatchEntryId">The AccruedInterestBatchEntry ID to post.</param>
        /// <param name="moduleNavigationItemCode">The module navigation item code.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        bool PostAccruedInterestBatchEntry(Guid accruedInterestBatchEntryId, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        /// <summary>
        /// UnPosts the AccruedInterestBatchEntry.
        /// </summary>
        /// <param name="accruedInterestBatchEntryId">The AccruedInterestBatchEntry ID to post.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        bool UnPostAccruedInterestBatchEntry(Guid accruedInterestBatchEntryId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds all AccruedInterestBatch objects.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A <see cref="List{AccruedInterestBatchDTO}"/> of all <see cref="AccruedInterestBatchDTO"/> objects.</returns>
        List<AccruedInterestBatchDTO> FindAccruedInterestBatches(ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the AccruedInterestBatch list.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="text">The text.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        PageCollectionInfo<AccruedInterestBatchDTO> FindAccruedInterestBatches(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Branch-scoped form of the paged search above. A list of branch ids comes first, then the
        /// same status, date range, text and paging arguments. The two overloads differ only by
        /// that leading list, so a change to the shared filters has to be made in both to keep them
        /// in step.
        /// </summary>
        PageCollectionInfo<AccruedInterestBatchDTO> FindAccruedInterestBatches(List<Guid> branchIds, int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);


        /// <summary>
        /// Finds the AccruedInterestBatchDTO.
        /// </summary>
        /// <param name="accruedInterestBatchId">The AccruedInterestBatch ID.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A <see cref="AccruedInterestBatchDTO"/> of all <see cref="AccruedInterestBatchDTO"/> objects.</returns>
        AccruedInterestBatchDTO FindAccruedInterestBatch(Guid accruedInterestBatchId, ServiceHeader serviceHeader);


        /// <summary>
        /// Finds the cached accrued interest batch.
        /// </summary>
        /// <param name="accruedInterestBatchId">The accrued interest batch id.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        AccruedInterestBatchDTO FindCachedAccruedInterestBatch(Guid accruedInterestBatchId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds a AccruedInterestBatchEntryDTO.
        /// </summary>
        /// <param name="accruedInterestBatchEntryId">The AccruedInterestBatch item ID.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A collection of <see cref="AccruedInterestBatchEntryDTO"/> objects.</returns>
        AccruedInterestBatchEntryDTO FindAccruedInterestBatchEntry(Guid accruedInterestBatchEntryId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the AccruedInterestBatchEntry by  AccruedInterestBatch ID
        /// </summary>
        /// <param name="accruedInterestBatchId">The AccruedInterestBatch ID.</param>
        /// <param name="status">The status</param>
        /// <param name="text">The text.</param>
        /// <param name="customerFilter">  
        ///  Mature = 0,
        ///  Immature = 1
        /// </param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A <see cref="PageCollectionInfo{AccruedInterestBatchEntryDTO}"/> of <see cref="AccruedInterestBatchEntryDTO"/> objects.</returns>
        PageCollectionInfo<AccruedInterestBatchEntryDTO> FindAccruedInterestBatchEntriesByAccruedInterestBatchId(
           Guid accruedInterestBatchId, 
           int status,
           string text,
           int customerFilter,
           int pageIndex, 
           int pageSize,
           ServiceHeader serviceHeader);

     

        /// <summary>
        /// Finds the queable accrued interest batch entries.
        /// </summary>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="daysCap">The days cap.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        PageCollectionInfo<AccruedInterestBatchEntryDTO> FindQueableAccruedInterestBatchEntries(int pageSize, int daysCap, ServiceHeader serviceHeader);
    }
}
