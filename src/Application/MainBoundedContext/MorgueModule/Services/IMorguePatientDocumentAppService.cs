/*
 * Declares the application-service contract for documents filed against morgue patients. Documents
 * can be added, updated, fetched by id, listed in full, or searched by text in pages. The paged
 * search can run across all patients or within one patient's documents, and each call is
 * asynchronous with a ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public interface IMorguePatientDocumentAppService
    {
        Task<MorguePatientDocumentDTO> AddNewMorguePatientDocumentAsync(MorguePatientDocumentDTO morguePatientDocumentDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateMorguePatientDocumentAsync(MorguePatientDocumentDTO morguePatientDocumentDTO, ServiceHeader serviceHeader);
        Task<List<MorguePatientDocumentDTO>> FindMorguePatientDocumentsAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<MorguePatientDocumentDTO>> FindMorguePatientDocumentsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Narrows the paged text search above to the documents of the patient given by
        /// morguePatientId.
        /// </summary>
        Task<PageCollectionInfo<MorguePatientDocumentDTO>> FindMorguePatientDocumentsAsync(Guid morguePatientId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<MorguePatientDocumentDTO> FindMorguePatientDocumentAsync(Guid morguePatientDocumentId, ServiceHeader serviceHeader);
    }   
}
