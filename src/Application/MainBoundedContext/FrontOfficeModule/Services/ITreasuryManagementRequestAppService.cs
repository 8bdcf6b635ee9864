/*
 * Declares the application-layer operations for treasury management requests. A request is added,
 * authorized with an int option code, and then posted. Posting also takes a module navigation item
 * code and returns a MediaDTO instead of a success flag. Requests can be found by id or paged by
 * date range, status and text. Paged searches can also be narrowed to a treasury trail source or
 * destination id.
 */
using System;
using System.ServiceModel;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO;



namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface ITreasuryManagementRequestAppService
    {
        TreasuryManagementRequestDTO AddNewTreasuryManagementRequest(TreasuryManagementRequestDTO treasuryManagementRequestDTO,
           ServiceHeader serviceHeader);

        bool AuthorizeTreasuryManagementRequest(TreasuryManagementRequestDTO treasuryManagementRequestDTO,
           int treasuryManagementRequestAuthOption, ServiceHeader serviceHeader);

        MediaDTO PostTreasuryManagementRequest(TreasuryManagementRequestDTO treasuryManagementRequestDTO,
           int moduleNavigationItemCode, ServiceHeader serviceHeader);

        PageCollectionInfo<TreasuryManagementRequestDTO> FindTreasuryManagementRequests(DateTime startDate, DateTime endDate,
           int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// The source and destination variants share the same date, status, text and paging
        /// parameters and differ only in which trail id they filter on.
        /// </summary>
        PageCollectionInfo<TreasuryManagementRequestDTO> FindTreasuryManagementRequestsByTreasuryTrailSourceId(Guid treasuryTrailSourcedId, DateTime startDate, DateTime endDate,
           int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<TreasuryManagementRequestDTO> FindTreasuryManagementRequestsByTreasuryTrailDestinationId(Guid treasuryTrailDestinationId, DateTime startDate, DateTime endDate,
           int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        TreasuryManagementRequestDTO FindTreasuryManagementRequest(Guid treasuryManagementRequestId,
        ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the other members, this one returns a GeneralLedgerAccount rather than a DTO,
        /// keyed by the request id plus an int treasury trail category.
        /// </summary>
        GeneralLedgerAccount FindTreasuryManagementRequestGeneralLedgerAccount(Guid treasuryManagementRequestId,
           int treasuryTrailCategory, ServiceHeader serviceHeader);
    }
}
