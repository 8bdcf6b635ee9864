/*
 * Declares the WCF contract for autoshop receivables: recording a receivable together with its
 * entries in one call, searching receivables by date range, text and an integer filter with
 * paging, paging through one receivable's entries, and reversing a single entry by its id.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.ServiceModel;


namespace Application.MainBoundedContext.VehicleFleetModule.Services
{
    [ServiceContract]
    public interface IAutoshopReceivableAppService
    {
        #region Receivables
        [OperationContract]
        bool AddAutoshopReceivable(AutoshopReceivableDTO autoshopReceivableDTO, List<AutoshopReceivableEntryDTO> autoshopReceivableEntries, ServiceHeader serviceHeader);

        /// <summary>
        /// autoshopReceivableFilter is passed as a plain int, so the contract does not limit it to
        /// any named set of values.
        /// </summary>
        [OperationContract]
        PageCollectionInfo<AutoshopReceivableDTO> FindAutoshopReceivables(DateTime startDate, DateTime endDate, string text, int autoshopReceivableFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        #endregion

        #region Receivable Entries

        [OperationContract]
        PageCollectionInfo<AutoshopReceivableEntryDTO> FindAutoshopReceivableEntries(Guid autoshopReceivableId, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract]
        bool ReverseAutoshopReceivableEntry(Guid autoshopReceivableEntryId, ServiceHeader serviceHeader);
        #endregion

    }
}
