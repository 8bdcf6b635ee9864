/*
 * Declares the application-layer contract for emolument batches and their entries. It covers
 * creating and updating a batch, auditing and authorizing it, and managing its entries. It also
 * covers moving single entries through posting, reversal and unposting by id, recording
 * third-party and callback payloads, and querying batches and entries. Create and update calls
 * take DTOs, while the posting-stage calls take only an entry Guid. Every member takes a
 * ServiceHeader as its last parameter.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;


namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface IEmolumentBatchAppService
    {


        EmolumentBatchDTO AddNewEmolumentBatch(EmolumentBatchDTO emolumentBatchDTO, ServiceHeader serviceHeader);

        bool UpdateEmolumentBatch(EmolumentBatchDTO emolumentBatchDTO, ServiceHeader serviceHeader);


        /// <summary>
        /// Audit and authorize share one signature, and the batch DTO is paired with an integer
        /// option whose values the contract leaves to implementations.
        /// </summary>
        bool AuditEmolumentBatch(EmolumentBatchDTO emolumentBatchDTO, int batchAuthOption, ServiceHeader serviceHeader);

        bool AuthorizeEmolumentBatch(EmolumentBatchDTO emolumentBatchDTO, int batchAuthOption, ServiceHeader serviceHeader);


        EmolumentBatchEntryDTO AddNewEmolumentBatchEntry(EmolumentBatchEntryDTO emolumentBatchEntryDTO, ServiceHeader serviceHeader);


        /// <summary>
        /// Removal takes a whole list of entries but reports a single bool, so callers cannot tell
        /// from the result which entry failed.
        /// </summary>
        bool RemoveEmolumentBatchEntries(List<EmolumentBatchEntryDTO> emolumentBatchEntryDTOs, ServiceHeader serviceHeader);


        bool UpdateEmolumentBatchEntry(EmolumentBatchEntryDTO emolumentBatchEntryDTO, ServiceHeader serviceHeader);


        bool PostEmolumentBatchEntry(Guid emolumentBatchEntryId, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        /// <summary>
        /// Reversal differs from posting only by the extra daysCap argument.
        /// </summary>
        bool ReverseEmolumentBatchEntry(Guid emolumentBatchEntryId, int daysCap, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        bool UnPostEmolumentBatchEntry(Guid emolumentBatchEntryId, ServiceHeader serviceHeader);


        /// <summary>
        /// Stores the outgoing plain-text and cipher-text forms of a payload next to the third
        /// party's response for one entry.
        /// </summary>
        bool UpdateEmolumentBatchEntryThirdPartyNotification(Guid emolumentBatchEntryId, string thirdPartyResponse, string outgoingPlainTextPayload, string outgoingCipherTextPayload, ServiceHeader serviceHeader);

        /// <summary>
        /// The incoming counterpart of the previous method, holding the callback payload with its
        /// plain-text and cipher-text forms.
        /// </summary>
        bool UpdateEmolumentBatchEntryCallbackPayload(Guid emolumentBatchEntryId, string callbackPayload, string incomingPlainTextPayload, string incomingCipherTextPayload, ServiceHeader serviceHeader);



        List<EmolumentBatchDTO> FindEmolumentBatches(ServiceHeader serviceHeader);

        PageCollectionInfo<EmolumentBatchDTO> FindEmolumentBatches(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Matches the previous overload except for the leading list of branch ids.
        /// </summary>
        PageCollectionInfo<EmolumentBatchDTO> FindEmolumentBatches(List<Guid> branchIds, int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        EmolumentBatchDTO FindEmolumentBatch(Guid emolumentBatchId, ServiceHeader serviceHeader);

        EmolumentBatchDTO FindCachedEmolumentBatch(Guid emolumentBatchId, ServiceHeader serviceHeader);

        EmolumentBatchEntryDTO FindEmolumentBatchEntry(Guid emolumentBatchEntryId, ServiceHeader serviceHeader);

        int CountEmolumentBatchEntries(Guid emolumentBatchId, Guid customerId, ServiceHeader serviceHeader);

        /// <summary>
        /// The entry search adds an integer customerFilter to the status and text filters.
        /// </summary>
        PageCollectionInfo<EmolumentBatchEntryDTO> FindEmolumentBatchEntriesByEmolumentBatchId(Guid emolumentBatchId, int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);


        /// <summary>
        /// Neither queue query takes a page index, only a page size and a daysCap.
        /// </summary>
        PageCollectionInfo<EmolumentBatchEntryDTO> FindQueableEmolumentBatchEntries(int pageSize, int daysCap, ServiceHeader serviceHeader);

        PageCollectionInfo<EmolumentBatchEntryDTO> FindAutowireQueableEmolumentBatchEntries(int pageSize, int daysCap, ServiceHeader serviceHeader);

    }
}
