/*
 * Declares the application-service contract for withdrawal settlement batches and the entries
 * inside them. It covers creating and editing a batch, auditing and authorizing it, adding,
 * changing and removing entries, posting and unposting single entries, and reading batches and
 * entries back as full lists or filtered pages. Every operation takes a ServiceHeader as its last
 * argument. Add calls return a DTO, while change, audit, authorize, post and remove calls return a
 * bool.
 */
using System;
using System.Collections.Generic;

using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;

using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IWithdrawalSettlementBatchAppService
    {
        WithdrawalSettlementBatchDTO AddNewWithdrawalSettlementBatch(WithdrawalSettlementBatchDTO withdrawalSettlementBatchDTO, ServiceHeader serviceHeader);

        bool UpdateWithdrawalSettlementBatch(WithdrawalSettlementBatchDTO withdrawalSettlementBatchDTO, ServiceHeader serviceHeader);
        
        /// <summary>
        /// The audit and authorize calls take the whole batch DTO plus an Int32 option, so the
        /// caller chooses the outcome by number rather than through separate methods.
        /// </summary>
        bool AuditWithdrawalSettlementBatch(WithdrawalSettlementBatchDTO withdrawalSettlementBatchDTO, Int32 batchAuditOption, ServiceHeader serviceHeader);

        bool AuthorizeWithdrawalSettlementBatch(WithdrawalSettlementBatchDTO withdrawalSettlementBatchDTO, Int32 batchAuthOption, ServiceHeader serviceHeader);

        WithdrawalSettlementBatchEntryDTO AddNewWithdrawalSettlementBatchEntry(WithdrawalSettlementBatchEntryDTO withdrawalSettlementBatchEntryDTO, ServiceHeader serviceHeader);
       
        /// <summary>
        /// Two removal overloads: this one takes the specific entry DTOs to remove, and the next
        /// one takes only a batch Guid.
        /// </summary>
        bool RemoveWithdrawalSettlementBatchEntries(List<WithdrawalSettlementBatchEntryDTO> withdrawalSettlementBatchEntryDTOs, ServiceHeader serviceHeader);

        bool RemoveWithdrawalSettlementBatchEntries(Guid withdrawalSettlementBatchId, ServiceHeader serviceHeader);

        bool UpdateWithdrawalSettlementBatchEntry(WithdrawalSettlementBatchEntryDTO withdrawalSettlementBatchEntryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the single-entry update above, this takes a Guid plus a list of entry DTOs, so
        /// several entries go in one call.
        /// </summary>
        bool UpdateWithdrawalSettlementBatchEntries(Guid withdrawalSettlementBatchEntryId, List<WithdrawalSettlementBatchEntryDTO> withdrawalSettlementBatchEntries, ServiceHeader serviceHeader);

        /// <summary>
        /// Posting works on one entry at a time by its Guid and also needs an Int32 module
        /// navigation item code; unposting takes only the Guid.
        /// </summary>
        bool PostWithdrawalSettlementBatchEntry(Guid withdrawalSettlementBatchEntryId, Int32 moduleNavigationItemCode, ServiceHeader serviceHeader);

        bool UnPostWithdrawalSettlementBatchEntry(Guid withdrawalSettlementBatchEntryId, ServiceHeader serviceHeader);

        List<WithdrawalSettlementBatchDTO> FindWithdrawalSettlementBatches(ServiceHeader serviceHeader);

        PageCollectionInfo<WithdrawalSettlementBatchDTO> FindWithdrawalSettlementBatches(Int32 status, DateTime startDate, DateTime endDate, String text,
                                                                                         Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Same filters as the overload above, with a branchId added to narrow the page.
        /// </summary>
        PageCollectionInfo<WithdrawalSettlementBatchDTO> FindWithdrawalSettlementBatches(Int32 status, Guid branchId, DateTime startDate, DateTime endDate, String text,
                                                                                         Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        WithdrawalSettlementBatchDTO FindWithdrawalSettlementBatch(Guid withdrawalSettlementBatchId, ServiceHeader serviceHeader);

        /// <summary>
        /// A cached counterpart of FindWithdrawalSettlementBatch with the same arguments and result
        /// type.
        /// </summary>
        WithdrawalSettlementBatchDTO FindCachedWithdrawalSettlementBatch(Guid withdrawalSettlementBatchId, ServiceHeader serviceHeader);

        WithdrawalSettlementBatchEntryDTO FindWithdrawalSettlementBatchEntry(Guid withdrawalSettlementBatchEntryId, ServiceHeader serviceHeader);
        
        List<WithdrawalSettlementBatchEntryDTO> FindWithdrawalSettlementBatchEntries(Guid withdrawalSettlementBatchId, ServiceHeader serviceHeader);

        /// <summary>
        /// The paged entry query filters by batch, Int32 status, free text and an Int32 customer
        /// filter.
        /// </summary>
        PageCollectionInfo<WithdrawalSettlementBatchEntryDTO> FindWithdrawalSettlementBatchEntries(Guid withdrawalSettlementBatchId, Int32 status, String text, Int32 customerFilter,
                                                                                                   Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);
        
        /// <summary>
        /// Takes a page size and a day cap but no page index or batch id, so the caller cannot
        /// choose a page or a batch.
        /// </summary>
        PageCollectionInfo<WithdrawalSettlementBatchEntryDTO> FindQueableWithdrawalSettlementBatchEntries(Int32 pageSize, Int32 daysCap, ServiceHeader serviceHeader);
    }
}
