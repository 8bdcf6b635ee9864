/*
 * Declares the asynchronous contract for insurance clients. It covers add and update, a separate
 * update of a client's third-party response text, full listing and lookup by id, and two paged
 * queries. Every member returns a Task and takes a ServiceHeader.
 */
namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BancassuranceModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IInsuranceClientAppService
    {
        Task<InsuranceClientDTO> AddInsuranceClientAsync(InsuranceClientDTO insuranceClientDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateInsuranceClientAsync(InsuranceClientDTO insuranceClientDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// This changes only the response string of the client named by id, rather than taking a
        /// whole DTO.
        /// </summary>
        Task<bool> UpdateInsuranceClientThirdPartyResponseAsync(Guid insuranceClientId, string thirdPartyResponse, ServiceHeader serviceHeader);
        Task<List<InsuranceClientDTO>> FindInsuranceClientsAsync(ServiceHeader serviceHeader);
        Task<InsuranceClientDTO> FindInsuranceClientAsync(Guid insuranceClientId, ServiceHeader serviceHeader);
        /// <summary>
        /// The page is bounded by pageSize and daysCap, with no pageIndex.
        /// </summary>
        Task<PageCollectionInfo<InsuranceClientDTO>> FindThirdPartyNotifiableInsuranceClientsAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);
        /// <summary>
        /// Unlike the other insurance searches, this one takes an extra leading int type, as well
        /// as an int filter, text and paging.
        /// </summary>
        Task<PageCollectionInfo<InsuranceClientDTO>> FindInsuranceClientsAsync(int type, string text, int insuranceClientFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
