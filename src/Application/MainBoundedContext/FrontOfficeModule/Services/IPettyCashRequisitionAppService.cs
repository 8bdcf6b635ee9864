/*
 * Declares the contract for petty cash requisitions: creating one, authorizing one or a batch,
 * paying a sundry requisition, and looking requisitions up singly, all at once, or page by page.
 * Every member takes a ServiceHeader as its final argument. The three paged lookups share the same
 * date range, status, text, page index and page size parameters. They differ only in an optional
 * leading scope: none, a list of branch ids, or one petty cashier id.
 */
using Domain.MainBoundedContext.AccountsModule;
using Domain.MainBoundedContext.FrontOfficeModule;
using Domain.Seedwork;

using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Application.MainBoundedContext.AccountsModule.Services;



namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// Provides a unified interafce for handling petty cash requisition operations.
    /// </summary>
    public interface IPettyCashRequisitionAppService
    {
        PettyCashRequisitionDTO AddNewPettyCashRequisition(PettyCashRequisitionDTO pettyCashRequisitionDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// The authorization option is an int, not an enum, so the compiler cannot reject an
        /// out-of-range value here.
        /// </summary>
        bool AuthorizePettyCashRequisition(PettyCashRequisitionDTO pettyCashRequisitionDTO, int pettyCashTransactionAuthOption, ServiceHeader serviceHeader);

        /// <summary>
        /// The batch form adds one remarks string for the whole list, which the single form has no
        /// parameter for, and returns one bool for the whole batch.
        /// </summary>
        bool AuthorizePettyCashRequisitions(List<PettyCashRequisitionDTO> pettyCashRequisitionDTOs, int pettyCashTransactionAuthOption, string authorizationRemarks, ServiceHeader serviceHeader);

        /// <summary>
        /// Payment returns a MediaDTO rather than the requisition and needs a TransactionModel
        /// alongside the requisition.
        /// </summary>
        MediaDTO PaySundryPettyCashRequisition(PettyCashRequisitionDTO pettyCashRequisitionDTO, TransactionModel transactionModel, ServiceHeader serviceHeader);

        List<PettyCashRequisitionDTO> FindPettyCashRequisitions(ServiceHeader serviceHeader);

        PageCollectionInfo<PettyCashRequisitionDTO> FindPettyCashRequisitions(DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// The branch list narrows the same filters used by the unscoped overload above.
        /// </summary>
        PageCollectionInfo<PettyCashRequisitionDTO> FindPettyCashRequisitions(List<Guid> branchIds, DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<PettyCashRequisitionDTO> FindPettyCashRequisitions(Guid pettyCashierId, DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        
        PettyCashRequisitionDTO FindPettyCashRequisition(Guid pettyCashRequisitionId, ServiceHeader serviceHeader);
    }
}
