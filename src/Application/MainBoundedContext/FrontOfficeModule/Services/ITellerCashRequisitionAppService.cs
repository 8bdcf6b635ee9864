/*
 * Declares the application-layer operations for teller cash requisitions. A requisition can be
 * created, authorized singly or in a batch, and posted. Requisitions can be looked up by id or
 * listed in full. They can also be fetched as pages filtered by date range, status and text,
 * optionally narrowed to one or several branches. Every operation takes a ServiceHeader along with
 * its data. The authorization choice is passed as a plain int option code.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.FrontOfficeModule;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface ITellerCashRequisitionAppService
    {
        TellerCashRequisitionDTO AddNewTellerCashRequisition(TellerCashRequisitionDTO tellerCashRequisitionDTO,
           ServiceHeader serviceHeader);

        bool AuthorizeTellerCashRequisition(TellerCashRequisitionDTO tellerCashRequisitionDTO,
           int tellerCashTransactionAuthOption, ServiceHeader serviceHeader);

        /// <summary>
        /// The batch form applies one option code and one remarks string to every DTO in the list,
        /// while the single form has no separate remarks parameter.
        /// </summary>
        bool AuthorizeTellerCashRequisitions(List<TellerCashRequisitionDTO> tellerCashRequisitionDTOs,
           int tellerCashTransactionAuthOption, string authorizationRemarks, ServiceHeader serviceHeader);

        bool PostTellerCashRequisition(TellerCashRequisitionDTO tellerCashRequisitionDTO,
           ServiceHeader serviceHeader);

        List<TellerCashRequisitionDTO> FindTellerCashRequisitions(
           ServiceHeader serviceHeader);

        /// <summary>
        /// Paged searches take pageIndex and pageSize and return a PageCollectionInfo, while the
        /// parameterless overload above returns a plain list.
        /// </summary>
        PageCollectionInfo<TellerCashRequisitionDTO> FindTellerCashRequisitions(DateTime startDate, DateTime endDate,
           int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// The two branch overloads below differ only in taking a list of branch ids or a single
        /// branch id.
        /// </summary>
        PageCollectionInfo<TellerCashRequisitionDTO> FindTellerCashRequisitions(List<Guid> branchIds, DateTime startDate,
           DateTime endDate, int status, string text, int pageIndex, int pageSize,
           ServiceHeader serviceHeader);

        PageCollectionInfo<TellerCashRequisitionDTO> FindTellerCashRequisitions(Guid branchId, DateTime startDate,
           DateTime endDate, int status, string text, int pageIndex, int pageSize,
           ServiceHeader serviceHeader);

        TellerCashRequisitionDTO FindTellerCashRequisition(Guid tellerCashRequisitionId,
        ServiceHeader serviceHeader);
    }
}
