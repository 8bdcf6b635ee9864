/*
 * Declares the application-layer contract for external agencies: adding, updating, listing,
 * paging, text search, and lookup by id or by branch and agency type.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface IExternalAgencyAppService
    {
        ExternalAgencyDTO AddNewExternalAgency(ExternalAgencyDTO externalAgencyDTO, ServiceHeader serviceHeader);

        bool UpdateExternalAgency(ExternalAgencyDTO externalAgencyDTO, ServiceHeader serviceHeader);


        List<ExternalAgencyDTO> FindExternalAgencies(ServiceHeader serviceHeader);

        PageCollectionInfo<ExternalAgencyDTO> FindExternalAgencies(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<ExternalAgencyDTO> FindExternalAgencies(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        ExternalAgencyDTO FindExternalAgency(Guid externalAgencyId, ServiceHeader serviceHeader);

        /// <summary>
        /// Pairs a branch id with an integer agency type.
        /// </summary>
        ExternalAgencyDTO FindExternalAgencyByBranchId(Guid branchId, int agencyType, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns nothing and takes the agency DTOs themselves rather than their ids.
        /// </summary>
        void FetchExternalAgencyBalances(List<ExternalAgencyDTO> externalAgencies,  ServiceHeader serviceHeader);
    }
}
