/*
 * Declares adding, updating and finding data attachment remarks, with each call carrying a
 * ServiceHeader. Lookups come unpaged, paged, paged with a text filter, or by id.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IDataAttachmentRemarkAppService
    {
        DataAttachmentRemarkDTO AddNewDataAttachmentRemark(DataAttachmentRemarkDTO dataAttachmentRemarkDTO, ServiceHeader serviceHeader);

        bool UpdateDataAttachmentRemark(DataAttachmentRemarkDTO dataAttachmentRemarkDTO, ServiceHeader serviceHeader);

        List<DataAttachmentRemarkDTO> FindDataAttachmentRemarks(ServiceHeader serviceHeader);

        /// <summary>
        /// The paged overloads return a PageCollectionInfo for the given page index and page size
        /// instead of a plain List.
        /// </summary>
        PageCollectionInfo<DataAttachmentRemarkDTO> FindDataAttachmentRemarks(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<DataAttachmentRemarkDTO> FindDataAttachmentRemarks(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        DataAttachmentRemarkDTO FindDataAttachmentRemark(Guid dataAttachmentRemarkId, ServiceHeader serviceHeader);
    }
}
