/*
 * Declares an asynchronous contract for point-of-sale agencies, their owners, related outlets and
 * witnesses, and their documents. Every member returns a Task and takes a ServiceHeader last.
 * Owners, related outlets and witnesses are each updated and read as whole lists keyed by
 * pointOfSaleAgencyId, while the agency itself and its documents are added and updated one DTO at
 * a time.
 */
namespace Application.MainBoundedContext.RegistryModule.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DTO;
    using DTO.RegistryModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;

    public interface IPointOfSaleAgencyAppService
    {
        Task<PointOfSaleAgencyDTO> AddNewPointOfSaleAgencyAsync(PointOfSaleAgencyDTO pointOfSaleAgencyDTO, ServiceHeader serviceHeader);

        Task<bool> UpdatePointOfSaleAgencyAsync(PointOfSaleAgencyDTO pointOfSaleAgencyDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the full owner list for one agency in a single call and reports a bool; the
        /// related outlet and witness updates share this shape.
        /// </summary>
        Task<bool> UpdatePointOfSaleAgencyOwnersAsync(Guid pointOfSaleAgencyId, List<PointOfSaleAgencyOwnerDTO> pointOfSaleAgencyOwnerDTOs, ServiceHeader serviceHeader);

        Task<bool> UpdatePointOfSaleAgencyRelatedOutletsAsync(Guid pointOfSaleAgencyId, List<PointOfSaleAgencyRelatedOutletDTO> pointOfSaleAgencyRelatedOutletDTOs, ServiceHeader serviceHeader);

        Task<bool> UpdatePointOfSaleAgencyWitnessesAsync(Guid pointOfSaleAgencyId, List<PointOfSaleAgencyWitnessDTO> pointOfSaleAgencyWitnessDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// Paged search combining free text, an int filter, a page index and a page size.
        /// </summary>
        Task<PageCollectionInfo<PointOfSaleAgencyDTO>> FindPointOfSaleAgenciesAsync(string text, int pointOfSaleAgencyFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<List<PointOfSaleAgencyOwnerDTO>> FindPointOfSaleAgencyOwnersAsync(Guid pointOfSaleAgencyId, ServiceHeader serviceHeader);

        Task<List<PointOfSaleAgencyRelatedOutletDTO>> FindPointOfSaleAgencyRelatedOutletsAsync(Guid pointOfSaleAgencyId, ServiceHeader serviceHeader);

        Task<List<PointOfSaleAgencyWitnessDTO>> FindPointOfSaleAgencyWitnessesAsync(Guid pointOfSaleAgencyId, ServiceHeader serviceHeader);

        Task<PointOfSaleAgencyDocumentDTO> AddNewPointOfSaleAgencyDocumentAsync(PointOfSaleAgencyDocumentDTO pointOfSaleAgencyDocumentDTO, ServiceHeader serviceHeader);

        Task<bool> UpdatePointOfSaleAgencyDocumentAsync(PointOfSaleAgencyDocumentDTO pointOfSaleAgencyDocumentDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Uses the same filter parameter name, pointOfSaleAgencyFilter, as the agency search,
        /// along with text and paging arguments.
        /// </summary>
        Task<PageCollectionInfo<PointOfSaleAgencyDocumentDTO>> FindPointOfSaleAgencyDocumentsAsync(string text, int pointOfSaleAgencyFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PointOfSaleAgencyDocumentDTO> FindPointOfSaleAgencyDocumentAsync(Guid pointOfSaleAgencyDocumentId, ServiceHeader serviceHeader);

        Task<PointOfSaleAgencyDTO> FindPointOfSaleAgencyAsync(Guid pointOfSaleAgencytId, ServiceHeader serviceHeader);
    }
}
