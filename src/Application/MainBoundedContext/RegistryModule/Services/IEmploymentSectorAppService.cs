/*
 * Declares a synchronous application-service contract for employment sectors: add, update, paged
 * text search, lookup by identifier and a full list. Each member takes a ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IEmploymentSectorAppService
    {
        EmploymentSectorDTO AddNewEmploymentSector(EmploymentSectorDTO employmentSectorDTO, ServiceHeader serviceHeader);
        bool UpdateEmploymentSector(EmploymentSectorDTO employmentSectorDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Pairs a text filter with pageIndex and pageSize, while the overload without paging
        /// returns a plain List.
        /// </summary>
        PageCollectionInfo<EmploymentSectorDTO> FindEmploymentSectors(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        EmploymentSectorDTO FindEmploymentSector(Guid employmentSectorId, ServiceHeader serviceHeader);
        List<EmploymentSectorDTO> FindEmploymentSectors(ServiceHeader serviceHeader);
    }
}
